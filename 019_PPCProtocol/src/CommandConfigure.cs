/*
 * Holds process-wide read-only settings: message format CLASSIC and communication port COM1.
 */
namespace PPC.Protocol
{
	public static class CommandConfigure
	{
		public static MessageFormat Format { get; private set; } = MessageFormat.CLASSIC;

		public static CommunicatrionPort Port { get; private set; } = CommunicatrionPort.COM1;
	}
}

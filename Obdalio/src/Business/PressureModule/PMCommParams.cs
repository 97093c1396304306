using Obdalio.Protocols.Ascii;

namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// How a module is reached: the ASCII dispatcher (through the control board's proxy) and the
    /// module's address on it.
    /// </summary>
    public class PMCommParams
    {
        public PMCommParams(AsciiWithCppiProxyDispatcher? dispatcher, byte address, bool isProxy)
        {
            Dispatcher = dispatcher;
            Address = address;
            IsProxy = isProxy;
        }

        public AsciiWithCppiProxyDispatcher? Dispatcher { get; }

        public byte Address { get; }

        /// <summary>true when the module is reached through the board's proxy code</summary>
        public bool IsProxy { get; }
    }

    /// <summary>
    /// Proxy addresses of the controlling modules: internal high, internal low, first external.
    /// </summary>
    public static class PressureModuleCommParams
    {
        public const byte ADDR_HIGH = 0x81;
        public const byte ADDR_LOW = 0x82;
        public const byte ADDR_EXT_HIGH = 0x83;
    }
}

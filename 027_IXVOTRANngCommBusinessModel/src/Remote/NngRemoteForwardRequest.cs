/*
 * Pairs a command string with a byte address, so the address ranges from 0 to 255.
 */
namespace IXVOTRA.NngComm.BusinessModel.Remote
{
    public class NngRemoteForwardRequest
    {
        public Byte Address{ get; set; }

        public string? Cmd { get; set; }
    }
}

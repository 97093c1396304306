/*
 * Holds one block of raw bytes tagged with an index, a 16-bit address and a length.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngControllerFramData
    {
        public byte Index { get; set; }
        public ushort Addr { get; set; }
        public ushort Length { get; set; }
        public byte[] bytes { get; set; }
    }
}

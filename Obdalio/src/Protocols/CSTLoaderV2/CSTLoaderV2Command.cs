using Obdalio.Check.CRC;

namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>
    /// A CST loader V2 frame; a command and the loader's response have the same layout, the
    /// response's DATA starting with a status byte (0 = OK). Multi-byte fields big-endian:
    /// <code>
    /// offset  size  field
    /// 0       2     HEADER 0xA5 0x5A
    /// 2       1     MASTER address (the host, 0xC0)
    /// 3       1     SLAVE address (the loader)
    /// 4       1     CODE (CSTLoaderV2CommandType); a response repeats its command's
    /// 5       2     LEN: number of DATA bytes
    /// 7       LEN   DATA
    /// 7+LEN   2     CRC-16/CCITT-FALSE over MASTER .. DATA (bytes 2 .. 6+LEN)
    /// </code>
    /// </summary>
    public class CSTLoaderV2Command
    {
        public const byte Header1 = 0xA5;
        public const byte Header2 = 0x5A;
        public const int HeaderLength = 7;

        public byte MasterAddress { get; private set; }
        public byte SlaveAddress { get; private set; }
        public byte Code { get; private set; }
        public byte[] Data { get; private set; }

        public CSTLoaderV2Command(byte masterAddress, byte slaveAddress, byte code, byte[] data = null)
        {
            MasterAddress = masterAddress;
            SlaveAddress = slaveAddress;
            Code = code;
            Data = data ?? Array.Empty<byte>();
        }

        /// <summary>The whole frame.</summary>
        public byte[] Telegram => Frame(MasterAddress, SlaveAddress, Code, Data);

        internal static byte[] Frame(byte masterAddress, byte slaveAddress, byte code, byte[] data)
        {
            var frame = new List<byte> { Header1, Header2, masterAddress, slaveAddress, code, (byte)(data.Length >> 8), (byte)data.Length };
            frame.AddRange(data);
            ushort crc = Crc(frame, frame.Count);
            frame.Add((byte)(crc >> 8));
            frame.Add((byte)crc);
            return frame.ToArray();
        }

        /// <summary>CRC of bytes 2 .. end-1 of a frame.</summary>
        internal static ushort Crc(IList<byte> frame, int end)
        {
            return CRC16.CCITT_FALSE.CheckSum(frame.Skip(2).Take(end - 2).ToArray());
        }
    }
}

using Obdalio.Check.CRC;

namespace Obdalio.Protocols.CppiV3
{
    /// <summary>
    /// A CppiV3 telegram (electrical module): a request carries a function code and data; the
    /// reply goes back from target to source with the same function code and serial number, its
    /// first data byte the result (0 = success) and the rest ResponseData. Frame, all fields
    /// little-endian:
    /// <code>
    /// offset  size  field
    /// 0       1     SOF 0x68
    /// 1       1     VER (CppiV3TelegramVersion)
    /// 2       2     LEN: number of DATA bytes
    /// 4       4     TARGET address
    /// 8       4     SOURCE address
    /// 12      2     FUNC: function code
    /// 14      1     SN: telegram serial number
    /// 15      LEN   DATA
    /// 15+LEN  2     CRC-16/CCITT-FALSE over VER .. DATA (bytes 1 .. 14+LEN)
    /// </code>
    /// </summary>
    public class CppiV3Telegram
    {
        public const byte SOF = 0x68;
        public const int HeaderLength = 15;
        public const int MaxDataLength = 4096;

        public CppiV3TelegramVersion Version { get; private set; }
        public uint TargetAddress { get; private set; }
        public uint SourceAddress { get; private set; }
        public ushort FunctionCode { get; private set; }
        public byte SerialNumber { get; private set; }
        public byte[] Data { get; private set; } = Array.Empty<byte>();

        /// <summary>The whole frame as sent or received.</summary>
        public byte[] Telegram { get; private set; }

        private readonly bool _IsOK;

        public CppiV3Telegram(CppiV3TelegramVersion version, uint targetAddress, uint sourceAddress, ushort functionCode, byte serialNumber, byte[] data = null)
        {
            Version = version;
            TargetAddress = targetAddress;
            SourceAddress = sourceAddress;
            FunctionCode = functionCode;
            SerialNumber = serialNumber;
            Data = data ?? Array.Empty<byte>();

            var frame = new List<byte> { SOF, (byte)Version, (byte)Data.Length, (byte)(Data.Length >> 8) };
            frame.AddRange(BitConverter.GetBytes(TargetAddress));
            frame.AddRange(BitConverter.GetBytes(SourceAddress));
            frame.AddRange(BitConverter.GetBytes(FunctionCode));
            frame.Add(SerialNumber);
            frame.AddRange(Data);
            ushort crc = CRC16.CCITT_FALSE.CheckSum(frame.Skip(1).ToArray());
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            Telegram = frame.ToArray();
            _IsOK = true;
        }

        /// <summary>A telegram from its raw frame; IsOK() tells whether it is one whole frame with a matching CRC.</summary>
        public CppiV3Telegram(byte[] telegram)
        {
            Telegram = telegram;
            if (FrameLength(telegram, telegram.Length) != telegram.Length) return;
            Version = (CppiV3TelegramVersion)telegram[1];
            TargetAddress = BitConverter.ToUInt32(telegram, 4);
            SourceAddress = BitConverter.ToUInt32(telegram, 8);
            FunctionCode = BitConverter.ToUInt16(telegram, 12);
            SerialNumber = telegram[14];
            Data = telegram.Skip(HeaderLength).Take(telegram.Length - HeaderLength - 2).ToArray();
            _IsOK = true;
        }

        /// <summary>
        /// Length of the frame at the start of buffer when its first count bytes hold it whole with
        /// a matching CRC; 0 when more bytes are needed; -1 when no frame starts there.
        /// </summary>
        internal static int FrameLength(byte[] buffer, int count)
        {
            if (count < 1) return 0;
            if (buffer[0] != SOF) return -1;
            if (count < 4) return 0;
            int dataLength = buffer[2] | buffer[3] << 8;
            if (dataLength > MaxDataLength) return -1;
            int length = HeaderLength + dataLength + 2;
            if (count < length) return 0;
            ushort crc = (ushort)(buffer[length - 2] | buffer[length - 1] << 8);
            return CRC16.CCITT_FALSE.CheckSum(buffer.Skip(1).Take(length - 3).ToArray()) == crc ? length : -1;
        }

        /// <summary>True for a well-formed telegram (built here, or received whole with a matching CRC).</summary>
        public bool IsOK() => _IsOK;

        /// <summary>True for a reply whose result byte reports success.</summary>
        public bool IsResponseSuccess() => _IsOK && Data.Length > 0 && Data[0] == 0;

        /// <summary>A reply's data after its result byte.</summary>
        public byte[] ResponseData => Data.Length > 0 ? Data.Skip(1).ToArray() : Array.Empty<byte>();
    }
}

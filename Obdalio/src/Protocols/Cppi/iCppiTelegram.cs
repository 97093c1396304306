using Obdalio.Check.CRC;

namespace Obdalio.Protocols.Cppi
{
    /// <summary>
    /// An iCppi telegram: a request (board address, u16 command code, data block) or the board's
    /// reply (status, error code, the request's code and a data block). Frame, all fields
    /// big-endian; the header, the code's place and the trailer are the ones the forward tool (024)
    /// cuts board frames by:
    /// <code>
    /// offset  size  field
    /// 0       4     HEAD AA BB CC DD
    /// 4       2     LEN: number of BLOCK bytes
    /// 6       2     CODE: command code (a reply repeats the request's code; live data 0x0205)
    /// 8       1     ADDR: board bus address
    /// 9       1     STATUS: 0x00 request, 0x01 OK, 0x02 C-class error (ERR holds a CPPIC_ERR), 0x03 other error
    /// 10      2     ERR: error code (i16), 0 unless STATUS is an error
    /// 12      LEN   BLOCK
    /// 12+LEN  2     CRC-16/CCITT-FALSE over LEN .. BLOCK (bytes 4 .. 11+LEN)
    /// 14+LEN  4     TAIL DD CC BB AA
    /// </code>
    /// </summary>
    public class iCppiTelegram
    {
        public static readonly byte[] Head = { 0xAA, 0xBB, 0xCC, 0xDD };
        public static readonly byte[] Tail = { 0xDD, 0xCC, 0xBB, 0xAA };
        public const int HeaderLength = 12;
        public const int FrameOverhead = HeaderLength + 2 + 4;
        /// <summary>A LEN above this is taken as a false HEAD.</summary>
        public const int MaxBlockLength = 4096;

        public const byte STATUS_REQUEST = 0x00;
        public const byte STATUS_OK = 0x01;
        public const byte STATUS_CERROR = 0x02;
        public const byte STATUS_ERROR = 0x03;

        public byte Address { get; private set; }
        public ushort Code { get; private set; }
        public byte Status { get; private set; }
        public short ErrorCode { get; private set; }
        public byte[] Block { get; private set; } = Array.Empty<byte>();
        public int Length => Block.Length;

        /// <summary>The whole frame as sent or received.</summary>
        public byte[] Telegram { get; private set; }

        /// <summary>False for bytes that are not one whole frame with a matching CRC.</summary>
        public bool IsValid { get; private set; }

        /// <summary>A request, or with a status (and error code) the board's reply.</summary>
        public iCppiTelegram(byte address, int code, byte[] block = null, byte status = STATUS_REQUEST, short errorCode = 0)
        {
            Address = address;
            Code = (ushort)code;
            Status = status;
            ErrorCode = errorCode;
            Block = block ?? Array.Empty<byte>();
            Telegram = Build();
            IsValid = true;
        }

        /// <summary>A telegram from its raw frame (as Telegram gives it).</summary>
        public iCppiTelegram(byte[] telegram) : this(telegram, -1) { }

        /// <summary>A telegram from its raw frame; not valid unless it carries the code given (-1: any code).</summary>
        public iCppiTelegram(IList<byte> telegram, int code)
        {
            Telegram = telegram?.ToArray() ?? Array.Empty<byte>();
            if (FrameLength(Telegram, 0, Telegram.Length) != Telegram.Length)
                return;
            Code = (ushort)(Telegram[6] << 8 | Telegram[7]);
            Address = Telegram[8];
            Status = Telegram[9];
            ErrorCode = (short)(Telegram[10] << 8 | Telegram[11]);
            Block = new byte[Telegram.Length - FrameOverhead];
            Array.Copy(Telegram, HeaderLength, Block, 0, Block.Length);
            IsValid = code < 0 || Code == code;
        }

        private byte[] Build()
        {
            var frame = new byte[FrameOverhead + Block.Length];
            Head.CopyTo(frame, 0);
            frame[4] = (byte)(Block.Length >> 8);
            frame[5] = (byte)Block.Length;
            frame[6] = (byte)(Code >> 8);
            frame[7] = (byte)Code;
            frame[8] = Address;
            frame[9] = Status;
            frame[10] = (byte)(ErrorCode >> 8);
            frame[11] = (byte)ErrorCode;
            Block.CopyTo(frame, HeaderLength);
            ushort crc = Crc(frame, frame.Length - 6);
            frame[frame.Length - 6] = (byte)(crc >> 8);
            frame[frame.Length - 5] = (byte)crc;
            Tail.CopyTo(frame, frame.Length - 4);
            return frame;
        }

        private static ushort Crc(byte[] frame, int end)
        {
            var covered = new byte[end - 4];
            Array.Copy(frame, 4, covered, 0, covered.Length);
            return CRC16.CCITT_FALSE.CheckSum(covered);
        }

        /// <summary>
        /// Length of the whole frame starting at index when the bytes up to end hold it and its CRC
        /// matches; 0 when more bytes are needed; -1 when no frame starts there.
        /// </summary>
        internal static int FrameLength(byte[] buffer, int index, int end)
        {
            if (index >= end) return 0;
            for (int i = 0; i < Head.Length && index + i < end; i++)
                if (buffer[index + i] != Head[i]) return -1;
            if (end - index < 6) return 0;
            int blockLength = buffer[index + 4] << 8 | buffer[index + 5];
            if (blockLength > MaxBlockLength) return -1;
            int length = FrameOverhead + blockLength;
            if (end - index < length) return 0;
            var frame = new byte[length];
            Array.Copy(buffer, index, frame, 0, length);
            ushort crc = (ushort)(frame[length - 6] << 8 | frame[length - 5]);
            if (Crc(frame, length - 6) != crc) return -1;
            for (int i = 0; i < Tail.Length; i++)
                if (frame[length - 4 + i] != Tail[i]) return -1;
            return length;
        }

        public static bool IsStatusOk(iCppiTelegram telegram)
        {
            return telegram != null && telegram.IsValid && telegram.Status == STATUS_OK;
        }

        /// <summary>True for a reply whose status is a C-class error (ErrorCode tells which).</summary>
        public static bool IsStatusCError(iCppiTelegram telegram)
        {
            return telegram != null && telegram.IsValid && telegram.Status == STATUS_CERROR;
        }

        /// <summary>
        /// The whole telegrams in buffer from index up to count (the end of the filled part).
        /// newIndex is where the next call resumes: after the last whole telegram and any bytes
        /// that start none, at the start of an incomplete one.
        /// </summary>
        public static List<iCppiTelegram> Parse(byte[] buffer, int index, int count, out int newIndex)
        {
            var telegrams = new List<iCppiTelegram>();
            int end = Math.Min(count, buffer.Length);
            while (index < end)
            {
                int length = FrameLength(buffer, index, end);
                if (length == 0) break;
                if (length < 0)
                {
                    index++;
                    continue;
                }
                telegrams.Add(new iCppiTelegram(new ArraySegment<byte>(buffer, index, length), -1));
                index += length;
            }
            newIndex = index;
            return telegrams;
        }
    }
}

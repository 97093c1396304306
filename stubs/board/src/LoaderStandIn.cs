// Stand-in for a device's boot loader (CST loader V2): the control board's own, a pressure module's and the electrical module's.
using Obdalio.Check.CRC;
using Obdalio.DotNetEx;
using Obdalio.Protocols.CSTLoaderV2;

namespace BoardStandIn
{
    /// <summary>
    /// A CST loader V2 (frame at Obdalio's CSTLoaderV2Command) over a device's flash: the vector
    /// table (0x200 bytes) and the inner flash after it, each at the address of its offset in the
    /// image. Answers the handshake, the download parameters (type 0), erase (to 0xFF), write (it
    /// only clears bits, as NOR flash does), the CRC-16/CCITT-FALSE of a region, the baud rate
    /// change, complete and exit; it hears only bytes sent at its own baud rate.
    /// </summary>
    public class LoaderStandIn
    {
        const uint VectorTableLength = 0x200;
        const ushort PackageLength = 256, PackageResponseTime = 100, EraseTime = 500;
        const byte Ok = 0, Refused = 1;

        readonly byte[] _Flash;
        readonly List<byte> _Received = new List<byte>();

        public LoaderStandIn(byte[] flash, int baudRate)
        {
            _Flash = flash;
            BaudRate = baudRate;
        }

        public int BaudRate { get; private set; }

        /// <summary>set by the handshake; before it (the window after a reset) other commands go unanswered</summary>
        public bool IsConnected { get; private set; }

        /// <summary>set once the host has told the loader to start the firmware</summary>
        public bool IsExited { get; private set; }

        /// <summary>the reply bytes to bytes that came on the line at lineBaudRate</summary>
        public byte[] Receive(IEnumerable<byte> bytes, int lineBaudRate)
        {
            var reply = new List<byte>();
            if (lineBaudRate != BaudRate || IsExited) return reply.ToArray();
            _Received.AddRange(bytes);
            while (TakeFrame(out byte master, out byte slave, out byte code, out byte[] data))
            {
                IsConnected |= code == (byte)CSTLoaderV2CommandType.HandShake;
                if (IsConnected) reply.AddRange(new CSTLoaderV2Command(master, slave, code, Answer(code, data)).Telegram);
            }
            return reply.ToArray();
        }

        /// <summary>the first whole frame with a matching CRC in the bytes received (bytes before it dropped)</summary>
        bool TakeFrame(out byte master, out byte slave, out byte code, out byte[] data)
        {
            master = slave = code = 0;
            data = null;
            while (_Received.Count >= CSTLoaderV2Command.HeaderLength)
            {
                if (_Received[0] != CSTLoaderV2Command.Header1 || _Received[1] != CSTLoaderV2Command.Header2)
                {
                    _Received.RemoveAt(0);
                    continue;
                }
                int length = CSTLoaderV2Command.HeaderLength + (_Received[5] << 8 | _Received[6]) + 2;
                if (_Received.Count < length) return false;
                var frame = _Received.GetRange(0, length).ToArray();
                if (CRC16.CCITT_FALSE.CheckSum(frame.Skip(2).Take(length - 4).ToArray()) != (frame[length - 2] << 8 | frame[length - 1]))
                {
                    _Received.RemoveAt(0);
                    continue;
                }
                _Received.RemoveRange(0, length);
                master = frame[2];
                slave = frame[3];
                code = frame[4];
                data = frame.Skip(CSTLoaderV2Command.HeaderLength).Take(length - CSTLoaderV2Command.HeaderLength - 2).ToArray();
                return true;
            }
            return false;
        }

        /// <summary>status byte and data of the reply to one command</summary>
        byte[] Answer(byte code, byte[] data)
        {
            var reply = new List<byte> { Ok };
            switch ((CSTLoaderV2CommandType)code)
            {
                case CSTLoaderV2CommandType.HandShake:
                case CSTLoaderV2CommandType.Complete:
                    return reply.ToArray();
                case CSTLoaderV2CommandType.GetDownloadParams:
                    if (data.Length < 1 || data[0] != 0) break;
                    foreach (var value in new[] { PackageLength, PackageResponseTime, EraseTime }) reply.AddRange(XBitConverter.GetBytes(value));
                    foreach (var value in new uint[] { 0, VectorTableLength, 0, VectorTableLength, (uint)_Flash.Length - VectorTableLength, VectorTableLength })
                        reply.AddRange(XBitConverter.GetBytes(value));
                    return reply.ToArray();
                case CSTLoaderV2CommandType.GetFirmwareCheckSum:
                    {
                        if (data.Length < 8 || !InFlash(data, out uint start, out uint length)) break;
                        reply.AddRange(XBitConverter.GetBytes(CRC16.CCITT_FALSE.CheckSum(_Flash.Skip((int)start).Take((int)length).ToArray())));
                        return reply.ToArray();
                    }
                case CSTLoaderV2CommandType.SetBaudRate:
                    if (data.Length < 4) break;
                    BaudRate = XBitConverter.ToInt32(data, 0);
                    return reply.ToArray();
                case CSTLoaderV2CommandType.FlashErase:
                    {
                        if (data.Length < 8 || !InFlash(data, out uint start, out uint length)) break;
                        for (uint i = start; i < start + length; i++) _Flash[i] = 0xFF;
                        return reply.ToArray();
                    }
                case CSTLoaderV2CommandType.FlashWrite:
                    {
                        if (data.Length < 4) break;
                        uint address = XBitConverter.ToUInt32(data, 0);
                        int count = data.Length - 4;
                        if (address > _Flash.Length || count > _Flash.Length - address) break;
                        for (int i = 0; i < count; i++)
                            if ((_Flash[address + i] & data[4 + i]) != data[4 + i]) return new[] { Refused };
                        Array.Copy(data, 4, _Flash, address, count);
                        return reply.ToArray();
                    }
                case CSTLoaderV2CommandType.LoaderExit:
                    IsExited = true;
                    return reply.ToArray();
            }
            return new[] { Refused };
        }

        /// <summary>start and length (u32 each) of a region, and whether it lies in the flash</summary>
        bool InFlash(byte[] data, out uint start, out uint length)
        {
            start = XBitConverter.ToUInt32(data, 0);
            length = XBitConverter.ToUInt32(data, 4);
            return start <= _Flash.Length && length <= _Flash.Length - start;
        }
    }
}

// Stand-in for the electrical measurement module: answers CppiV3 on its serial line from its own model of the signal at its terminals.
using System.Text;
using BoardStandIn;
using Obdalio.Comm.Client;
using Obdalio.DotNetEx;
using Obdalio.Protocols.CppiV3;

namespace ElectricalStandIn
{
    /// <summary>
    /// The module at CppiV3 address 0x012000. It measures what is wired to it (InputVolts on the
    /// voltage terminals, InputAmperes in the current loop) under the selected item (0 voltage,
    /// 1 current, 2 HART on the current loop, 3 automatic: the loop when it carries current, else
    /// the voltage terminals), less the offset taken at zeroing, and keeps the calibration tables
    /// written to it (an item and type with none reads as type 'O' with no points). Live data:
    /// item, value (f64), AD = the reading before the zero offset (f64), config, little-endian.
    /// A reply's first data byte is 0 on success, 1 on a refused request. Reset (0x0101) starts its
    /// boot loader (CST loader V2 over Flash, at 115200), which takes the line once handshaken
    /// until it is told to exit. Its versions read as its firmware images name them (category and
    /// numbers, e.g. "IXVOTRA-EM V1.0.0.0", hardware "IXVOTRA-EM V1.0").
    /// </summary>
    public class ElectricalModule
    {
        public const uint Address = 0x012000;
        const byte ItemVoltage = 0, ItemCurrent = 1, ItemAuto = 3, AllItems = 0xFF, AllTypes = 0xFF, NoTableType = 0x4F;
        static readonly byte[] Empty = new byte[0];

        readonly ICommClient _Line;
        readonly object _Lock = new object();
        readonly Dictionary<ushort, byte[]> _CalibrationTables = new Dictionary<ushort, byte[]>();
        byte _Item = ItemVoltage, _Config;
        double _ZeroOffset;
        LoaderStandIn _Loader;

        public string SerialNumber { get; set; } = "EM-STANDIN-0001";
        public string FirmwareVersion { get; set; } = "IXVOTRA-EM V1.0.0.0";
        public string HardwareVersion { get; set; } = "IXVOTRA-EM V1.0";
        public string BootLoaderVersion { get; set; } = "V1.0";
        public double InputVolts { get; set; }
        public double InputAmperes { get; set; }

        /// <summary>the module's program memory, as its boot loader writes it</summary>
        public byte[] Flash { get; } = Enumerable.Repeat((byte)0xFF, 0x20000).ToArray();

        public ElectricalModule(ICommClient line)
        {
            _Line = line;
        }

        /// <summary>Reads requests from the line and answers each one while running() holds.</summary>
        public void Serve(Func<bool> running)
        {
            var received = new List<byte>();
            var chunk = new byte[256];
            while (running())
            {
                if (_Line.Available <= 0)
                {
                    Thread.Sleep(1);
                    continue;
                }
                int count = _Line.Receive(chunk, 0, Math.Min(chunk.Length, _Line.Available));
                received.AddRange(chunk.Take(count));
                if (_Loader != null)
                {
                    var reply = _Loader.Receive(chunk.Take(count), 115200);
                    if (_Loader.IsConnected)
                    {
                        _Line.Send(reply);
                        received.Clear();
                        if (_Loader.IsExited) _Loader = null;
                        continue;
                    }
                }
                while (TakeTelegram(received) is CppiV3Telegram request)
                    Answer(request);
            }
        }

        /// <summary>The first whole telegram at the front of received (bytes before it dropped), or null.</summary>
        static CppiV3Telegram TakeTelegram(List<byte> received)
        {
            while (received.Count > 0)
            {
                int dataLength = received.Count >= 4 ? received[2] | received[3] << 8 : 0;
                if (received[0] != CppiV3Telegram.SOF || dataLength > CppiV3Telegram.MaxDataLength)
                {
                    received.RemoveAt(0);
                    continue;
                }
                int length = CppiV3Telegram.HeaderLength + dataLength + 2;
                if (received.Count < CppiV3Telegram.HeaderLength || received.Count < length) return null;
                var telegram = new CppiV3Telegram(received.Take(length).ToArray());
                if (!telegram.IsOK())
                {
                    received.RemoveAt(0);
                    continue;
                }
                received.RemoveRange(0, length);
                return telegram;
            }
            return null;
        }

        void Answer(CppiV3Telegram request)
        {
            if (request.TargetAddress != Address) return;
            byte[] data;
            lock (_Lock)
            {
                data = Handle(request.FunctionCode, request.Data);
            }
            var reply = new List<byte> { (byte)(data == null ? 1 : 0) };
            reply.AddRange(data ?? Empty);
            _Line.Send(new CppiV3Telegram(request.Version, request.SourceAddress, Address, request.FunctionCode, request.SerialNumber, reply.ToArray()).Telegram);
        }

        /// <summary>The reply data for a request, or null to refuse it.</summary>
        byte[] Handle(ushort functionCode, byte[] data)
        {
            switch (functionCode)
            {
                case 0x0101:
                    _Loader = new LoaderStandIn(Flash, 115200);
                    return Empty;
                case 0x0104: return Encoding.ASCII.GetBytes(SerialNumber);
                case 0x0106: return Encoding.ASCII.GetBytes(FirmwareVersion);
                case 0x0108: return Encoding.ASCII.GetBytes(HardwareVersion);
                case 0x01F0: return Encoding.ASCII.GetBytes(BootLoaderVersion);
                case 0x0210:
                    if (data.Length < 2 || data[0] > ItemAuto) return null;
                    _Item = data[0] == ItemAuto ? (InputAmperes != 0 ? ItemCurrent : ItemVoltage) : data[0];
                    _Config = data[1];
                    return Empty;
                case 0x0212:
                    double reading = Reading();
                    var live = new List<byte> { _Item };
                    live.AddRange(XBitConverter.GetBytes(reading - _ZeroOffset, true));
                    live.AddRange(XBitConverter.GetBytes(reading, true));
                    live.Add(_Config);
                    return live.ToArray();
                case 0x0213:
                    if (data.Length < 1) return null;
                    _ZeroOffset = data[0] != 0 ? Reading() : 0;
                    return Empty;
                case 0x0230:
                    if (data.Length < 3 || data.Length < 3 + data[2] * 16 + 4) return null;
                    _CalibrationTables[TableKey(data[0], data[1])] = data;
                    return Empty;
                case 0x0231:
                    if (data.Length < 2) return null;
                    return _CalibrationTables.TryGetValue(TableKey(data[0], data[1]), out var table) ? table : new byte[] { data[0], NoTableType, 0 };
                case 0x0232:
                    if (data.Length < 2) return null;
                    foreach (var key in _CalibrationTables.Keys.ToList())
                        if ((data[0] == AllItems || data[0] == key >> 8) && (data[1] == AllTypes || data[1] == (key & 0xFF)))
                            _CalibrationTables.Remove(key);
                    return Empty;
                default:
                    return null;
            }
        }

        /// <summary>What the selected item reads at the terminals (volts, or amperes in the loop).</summary>
        double Reading() => _Item == ItemVoltage ? InputVolts : InputAmperes;

        static ushort TableKey(byte item, byte type) => (ushort)(item << 8 | type);
    }
}

// Stand-in for the gas/liquid control board: its serial side, device information, module proxy and controlling state.
using System.Text;
using System.Text.RegularExpressions;
using Obdalio.Check.CRC;
using Obdalio.Comm.Client;
using Obdalio.DotNetEx;
using Obdalio.Protocols.Cppi;
using Obdalio.Protocols.CSTLoaderV2;

namespace BoardStandIn
{
    /// <summary>
    /// A control board at bus address 1: reads iCppi requests from its serial line and answers
    /// each one. What every board answers is here: device information (code 6 + selector 1
    /// firmware, 2 hardware, 3 serial number, 7 extended firmware text; code 5 + 3 writes the
    /// serial number), the pressure modules behind the proxy code, FeRAM; the gas and liquid
    /// command sets are in the subclasses. Pressures on the wire are kPa in the controlling
    /// pressure type, the barometer absolute. The updater's side: the board's boot loader (CST
    /// loader V2 over Flash, taken as just reset when its handshake comes; its firmware version is
    /// then the one in the image written), and a pressure module's loader (after the module's
    /// power-on) through the forwarding modes: forward (request bytes in a write telegram, the
    /// module's reply in reply telegrams of at most the trigger size) and transparent (raw bytes
    /// both ways until the board is restarted), each at a baud rate the module must be set to.
    /// </summary>
    public abstract class ControlBoardStandIn
    {
        public const byte Address = 1;
        const ushort WriteDeviceInfoCode = 5, ReadDeviceInfoCode = 6;

        protected static readonly byte[] Empty = new byte[0];
        const int BoardBaudRate = 115200, ModuleLoaderBaudRate = 9600, FlashSize = 0x40000, ModuleFlashSize = 0x10000;

        readonly ushort _ProxyCode;
        readonly ushort[] _ForwardingCodes;
        readonly Dictionary<byte, byte[]> _FeRam = new Dictionary<byte, byte[]>();
        LoaderStandIn _BootLoader;
        readonly Dictionary<byte, byte[]> _ModuleFlash = new Dictionary<byte, byte[]>();
        readonly Dictionary<byte, LoaderStandIn> _ModuleLoaders = new Dictionary<byte, LoaderStandIn>();
        /// <summary>the module the board forwards to and at which baud rate; the reply telegrams' size trigger</summary>
        byte _LinkedModule;
        int _LinkBaudRate, _ForwardTriggerBytes;
        bool _IsForwarding, _IsTransparent;
        /// <summary>frames to send after the reply to the current request</summary>
        readonly List<byte[]> _AfterReply = new List<byte[]>();

        /// <summary>forwardingCodes: transparent, forward enter, forward exit, forward write, forwarded reply</summary>
        protected ControlBoardStandIn(string category, string hardwareVersion, ushort proxyCode, ushort[] forwardingCodes, PressureModel model)
        {
            _ForwardingCodes = forwardingCodes;
            _BootLoader = new LoaderStandIn(Flash, BoardBaudRate);
            FirmwareVersion = $"{category} V1.0.0.0";
            HardwareVersion = $"{category} {hardwareVersion}";
            _ProxyCode = proxyCode;
            Model = model;
            FixedAtmosphere_kPa_Abs = model.Atmosphere_kPa_Abs;
        }

        public static ControlBoardStandIn Create(string kind)
            => kind == "liquid" ? new LiquidBoardStandIn() : (ControlBoardStandIn)new GasBoardStandIn();

        public string FirmwareVersion { get; private set; }
        public string HardwareVersion { get; }
        public string SerialNumber { get; private set; } = "BRD" + Environment.TickCount.ToString("X8");
        public PressureModel Model { get; }

        /// <summary>the board's program memory, as its boot loader writes it</summary>
        public byte[] Flash { get; } = Enumerable.Repeat((byte)0xFF, FlashSize).ToArray();

        /// <summary>a module's program memory, as its boot loader writes it</summary>
        public byte[] ModuleFlash(byte address)
            => _ModuleFlash.TryGetValue(address, out var flash) ? flash : _ModuleFlash[address] = Enumerable.Repeat((byte)0xFF, ModuleFlashSize).ToArray();

        /// <summary>the modules on the module bus by proxy address, and those whose supply is switched off</summary>
        protected Dictionary<byte, ModuleStandIn> Modules { get; } = new Dictionary<byte, ModuleStandIn>();
        protected HashSet<byte> UnpoweredModules { get; } = new HashSet<byte>();

        protected bool IsAbsoluteControl { get; set; }
        /// <summary>index of the controlling module (proxy address - 0x81), and whether the host left it to the board</summary>
        protected byte ControllingModuleIndex { get; set; }
        protected bool IsControllingModuleAuto { get; set; }
        /// <summary>the target register (controlling type, kPa)</summary>
        protected float Target_kPa { get; set; }
        protected float ExternalVentRatio { get; set; }
        protected double FixedAtmosphere_kPa_Abs { get; set; }
        bool _IsAbsZeroEnabled;
        double _AbsZeroOffset_kPa;

        protected ModuleStandIn Module(byte address)
            => Modules.TryGetValue(address, out var m) && !UnpoweredModules.Contains(address) ? m : null;

        protected byte PresenceBits(params byte[] addressesByBit)
        {
            byte bits = 0;
            for (int i = 0; i < addressesByBit.Length; i++)
                if (Module(addressesByBit[i]) != null) bits |= (byte)(1 << i);
            return bits;
        }

        protected void Power(bool on, params byte[] addresses)
        {
            foreach (var address in addresses)
            {
                // a module powered on listens for its boot loader's handshake
                if (on && UnpoweredModules.Remove(address) && Modules.ContainsKey(address))
                    _ModuleLoaders[address] = new LoaderStandIn(ModuleFlash(address), ModuleLoaderBaudRate);
                if (!on && UnpoweredModules.Add(address))
                    _ModuleLoaders.Remove(address);
            }
        }

        /// <summary>a present module's reading in the controlling type, its untrimmed reading (0 when absent)</summary>
        protected float Value(byte address) => Module(address) is ModuleStandIn m ? InControlType(m) : 0;

        protected double Raw(byte address) => Module(address)?.Raw_kPa ?? 0;

        protected abstract byte BarometerAddress { get; }

        /// <summary>the atmosphere the board refers gauge values to: its barometer, else the fixed value</summary>
        protected double ReferenceAtmosphere_kPa_Abs => Module(BarometerAddress)?.Read_kPa ?? FixedAtmosphere_kPa_Abs;

        protected ModuleStandIn ControllingModule => Module((byte)(0x81 + ControllingModuleIndex));

        /// <summary>a module's reading in the controlling pressure type (NaN when it is absent)</summary>
        protected float InControlType(ModuleStandIn module)
        {
            if (module == null) return float.NaN;
            double abs = module.IsAbsolute ? module.Read_kPa : module.Read_kPa + ReferenceAtmosphere_kPa_Abs;
            if (module.IsAbsolute && _IsAbsZeroEnabled) abs -= _AbsZeroOffset_kPa;
            return (float)(IsAbsoluteControl ? abs : abs - ReferenceAtmosphere_kPa_Abs);
        }

        protected float ControlPressure => InControlType(ControllingModule);

        /// <summary>drives the controlling module's reading to target (controlling type, kPa) at slewRate (0: max)</summary>
        protected bool StartControl(float target_kPa, double slewRate_kPa_s)
        {
            if (ControllingModule == null) return false;
            Target_kPa = target_kPa;
            Model.Goal_kPa_Abs = ControlGoal_kPa_Abs();
            Model.SetMode(PressureModel.Control, slewRate_kPa_s);
            return true;
        }

        /// <summary>the true pressure at which the controlling module reads the target</summary>
        double ControlGoal_kPa_Abs()
        {
            var module = ControllingModule;
            double abs = IsAbsoluteControl ? Target_kPa : Target_kPa + ReferenceAtmosphere_kPa_Abs;
            if (module.IsAbsolute && _IsAbsZeroEnabled) abs += _AbsZeroOffset_kPa;
            return module.PressureFor_kPa_Abs(module.IsAbsolute ? abs : abs - ReferenceAtmosphere_kPa_Abs);
        }

        /// <summary>zeroing an absolute controlling module against the barometer (enable) or dropping that offset</summary>
        protected void SetAbsZero(bool enable)
        {
            var module = ControllingModule;
            if (enable && module != null && module.IsAbsolute)
                _AbsZeroOffset_kPa = module.Read_kPa - ReferenceAtmosphere_kPa_Abs;
            _IsAbsZeroEnabled = enable;
        }

        /// <summary>answers requests on client until token is cancelled or the line closes</summary>
        public void Serve(ICommClient client, CancellationToken token)
        {
            var buffer = new byte[2 * (iCppiTelegram.FrameOverhead + iCppiTelegram.MaxBlockLength)];
            int filled = 0;
            try
            {
                while (!token.IsCancellationRequested && client.IsOpen)
                {
                    int available = client.Available;
                    if (available <= 0)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    filled += client.Receive(buffer, filled, Math.Min(available, buffer.Length - filled));
                    if (_IsTransparent)
                    {
                        client.Send(ModuleLoaderReceive(buffer.Take(filled)));
                        filled = 0;
                        continue;
                    }
                    // the boot loader: its handshake (a frame of its own, not in a telegram) after a reset, then all until it exits
                    if (_BootLoader.IsConnected || filled >= 2 && buffer[0] == CSTLoaderV2Command.Header1 && buffer[1] == CSTLoaderV2Command.Header2)
                    {
                        var loaderReply = _BootLoader.Receive(buffer.Take(filled), BoardBaudRate);
                        if (_BootLoader.IsConnected)
                        {
                            filled = 0;
                            if (_BootLoader.IsExited) StartFirmware();
                            client.Send(loaderReply);
                            continue;
                        }
                    }
                    var requests = iCppiTelegram.Parse(buffer, 0, filled, out int next);
                    filled -= next;
                    Array.Copy(buffer, next, buffer, 0, filled);
                    foreach (var request in requests)
                        if (request.Status == iCppiTelegram.STATUS_REQUEST && request.Address == Address)
                        {
                            client.Send(Answer(request));
                            foreach (var frame in _AfterReply) client.Send(frame);
                            _AfterReply.Clear();
                        }
                    if (filled == buffer.Length) filled = 0;
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>the reply frame to one request</summary>
        public byte[] Answer(iCppiTelegram request)
        {
            Reply reply;
            lock (Model)
            {
                // the board keeps controlling on the module's reading, whatever changed it (zero, calibration)
                if (Model.Mode == PressureModel.Control && ControllingModule != null) Model.Goal_kPa_Abs = ControlGoal_kPa_Abs();
                Model.Advance();
                try
                {
                    reply = Execute(request.Code, request.Block) ?? Reply.Error;
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException)
                {
                    reply = Reply.Error;
                }
            }
            return Frame(request.Address, request.Code, reply);
        }

        static byte[] Frame(byte address, ushort code, Reply reply)
            => new iCppiTelegram(address, code, reply.Block, reply.Status, reply.ErrorCode).Telegram;

        /// <summary>the kind's own commands; null for a code it does not know</summary>
        protected virtual Reply Execute(ushort code, byte[] block)
        {
            if (code == ReadDeviceInfoCode)
            {
                switch (block[0])
                {
                    case 1: return Reply.Ok(Encoding.ASCII.GetBytes(FirmwareVersion));
                    case 2: return Reply.Ok(Encoding.ASCII.GetBytes(HardwareVersion));
                    case 3: return Reply.Ok(Encoding.ASCII.GetBytes(SerialNumber));
                    case 7:
                        {
                            string build = File.GetLastWriteTime(typeof(ControlBoardStandIn).Assembly.Location).ToString("yyyy-MM-dd HH:mm:ss");
                            ushort crc = CRC16.CCITT_FALSE.CheckSum(Encoding.ASCII.GetBytes(FirmwareVersion + build));
                            return Reply.Ok(Encoding.ASCII.GetBytes($"{FirmwareVersion} CRC={crc:X4} {build}"));
                        }
                }
                return null;
            }
            if (code == WriteDeviceInfoCode && block[0] == 3 && block.Length > 1)
            {
                SerialNumber = Encoding.ASCII.GetString(block, 1, block.Length - 1);
                return Reply.Ok();
            }
            if (code == _ProxyCode)
            {
                // block: module address, then the module-bus text "<address>:<command>" + NUL
                var module = Module(block[0]);
                if (module == null) return null;
                return Reply.Ok(Encoding.ASCII.GetBytes(module.Answer(Encoding.ASCII.GetString(block, 1, block.Length - 1))));
            }
            int forwarding = Array.IndexOf(_ForwardingCodes, code);
            switch (forwarding)
            {
                case 0:
                case 1:
                    // module address, baud rate u32, 8, 2, 0, 0, and to forward: trigger bytes, trigger ms
                    if (Module(block[0]) == null || block.Length < (forwarding == 0 ? 9 : 11)) return null;
                    _LinkedModule = block[0];
                    _LinkBaudRate = XBitConverter.ToInt32(block, 1, false);
                    _IsTransparent = forwarding == 0;
                    _IsForwarding = forwarding == 1;
                    _ForwardTriggerBytes = _IsForwarding ? Math.Max((int)block[9], 1) : 0;
                    return Reply.Ok();
                case 2:
                    _IsForwarding = false;
                    return Reply.Ok();
                case 3:
                    {
                        if (!_IsForwarding) return null;
                        var answer = ModuleLoaderReceive(block);
                        for (int i = 0; i < answer.Length; i += _ForwardTriggerBytes)
                            _AfterReply.Add(Frame(Address, _ForwardingCodes[4], Reply.Ok(answer.Skip(i).Take(_ForwardTriggerBytes).ToArray())));
                        return Reply.Ok();
                    }
            }
            return null;
        }

        /// <summary>the linked module's loader's reply to bytes forwarded to it (none when it is not in its loader)</summary>
        byte[] ModuleLoaderReceive(IEnumerable<byte> bytes)
        {
            if (Module(_LinkedModule) == null || !_ModuleLoaders.TryGetValue(_LinkedModule, out var loader)) return Empty;
            var reply = loader.Receive(bytes, _LinkBaudRate);
            if (loader.IsExited) _ModuleLoaders.Remove(_LinkedModule);
            return reply;
        }

        /// <summary>after the boot loader: the board runs the image written, whose version text it reports</summary>
        void StartFirmware()
        {
            var version = Regex.Match(Encoding.ASCII.GetString(Flash), @"IXVOTRA-\S+ V\d+(\.\d+){3}");
            if (version.Success) FirmwareVersion = version.Value;
            _BootLoader = new LoaderStandIn(Flash, BoardBaudRate);
        }

        /// <summary>FeRAM read: index u8, address u16, length u16</summary>
        protected Reply ReadFeRam(byte[] block)
        {
            var ram = FeRam(block[0]);
            int addr = XBitConverter.ToUInt16(block, 1, false), length = XBitConverter.ToUInt16(block, 3, false);
            if (addr + length > ram.Length) return null;
            var data = new byte[length];
            Array.Copy(ram, addr, data, 0, length);
            return Reply.Ok(data);
        }

        /// <summary>FeRAM write: index u8, address u16, length i16, data</summary>
        protected Reply WriteFeRam(byte[] block)
        {
            var ram = FeRam(block[0]);
            int addr = XBitConverter.ToUInt16(block, 1, false), length = (short)XBitConverter.ToUInt16(block, 3, false);
            if (length < 0 || addr + length > ram.Length || block.Length < 5 + length) return null;
            Array.Copy(block, 5, ram, addr, length);
            return Reply.Ok();
        }

        byte[] FeRam(byte index) => _FeRam.TryGetValue(index, out var ram) ? ram : _FeRam[index] = new byte[0x10000];

        protected static float F(byte[] block, int index) => XBitConverter.ToSingle(block, index, false);

        /// <summary>status, error code and block of a reply</summary>
        protected class Reply
        {
            public byte Status = iCppiTelegram.STATUS_OK;
            public short ErrorCode;
            public byte[] Block = Empty;

            public static Reply Ok(byte[] block = null) => new Reply { Block = block ?? Empty };
            public static Reply Ok(BlockWriter block) => Ok(block.ToArray());
            public static Reply CError(CPPIC_ERR error) => new Reply { Status = iCppiTelegram.STATUS_CERROR, ErrorCode = (short)error };
            public static Reply Error => new Reply { Status = iCppiTelegram.STATUS_ERROR, ErrorCode = 1 };
        }

        /// <summary>a reply block: bytes and big-endian numbers</summary>
        protected class BlockWriter
        {
            readonly List<byte> _Bytes = new List<byte>();

            public BlockWriter B(params byte[] values) { _Bytes.AddRange(values); return this; }
            public BlockWriter F(params double[] values) { foreach (var v in values) _Bytes.AddRange(XBitConverter.GetBytes((float)v, false)); return this; }
            public BlockWriter U16(int value) { _Bytes.AddRange(XBitConverter.GetBytes((ushort)value, false)); return this; }
            public byte[] ToArray() => _Bytes.ToArray();
        }
    }
}

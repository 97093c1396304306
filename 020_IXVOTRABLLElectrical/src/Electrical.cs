/*
 * Drives a serial-attached measuring device over CppiV3 request telegrams. ElectricalManager
 * creates an Electrical for each inserted USB port. Its Initialize opens the port, reads the
 * bootloader, firmware, hardware and serial identity through ElectricalCommands, then starts a
 * background thread that requests live data about every 100 ms. ElectricalCommands builds each
 * request from fixed addresses and a function code, sends it through one dispatcher and returns
 * the reply's data bytes. ElectricalLiveData and ElectricalCalibrationData parse those bytes from,
 * or write them to, fixed layouts. Each successful poll replaces Livedata and invokes the
 * manager's LoadConfig callback, while the manager keeps initialized devices in a locked list
 * keyed by USB device ID.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IXVOTRA.BLL.Electrical.Enums;
using IXVOTRA.Common.Enum;
using Obdalio.Comm;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.Protocols.CppiV3;

namespace IXVOTRA.BLL.Electrical
{
    /// <summary>
    /// One attached device: the identity read during Initialize, the latest live-data snapshot and
    /// the polling thread that keeps that snapshot current. The lifecycle is constructor, then
    /// Initialize, then UnInitialize, and ElectricalManager drives both ends.
    /// </summary>
    public class Electrical
    {
        /// <summary>
        /// Filled only by the last of the four identity reads in Initialize, so it stays empty if
        /// any earlier read fails.
        /// </summary>
        public string SN { get; internal set; } = string.Empty;
        public XVersion FirmwareVersion { get; internal set; }
        public XVersion HardwareVersion { get; internal set; }
        public string BootLoaderVersion { get; internal set; } = string.Empty;
        /// <summary>
        /// The key ElectricalManager matches when this device's USB device is removed.
        /// </summary>
        public string UsbDeviceID { get; private set; }
        public string PortName { get; internal set; }
        /// <summary>
        /// Shared with Commands. The constructor creates it closed, and Initialize connects it.
        /// </summary>
        public ICommClient CommClient { get; private set; }
        public ElectricalCommands Commands { get; set; }
        /// <summary>
        /// The polling thread replaces the whole object on each successful read, so a reader sees
        /// one reading rather than a mix of two. Before the first poll it is an empty instance.
        /// </summary>
        public ElectricalLiveData Livedata { get; private set; } = new ElectricalLiveData();        

        #region Communicating

        /// <summary>
        /// Target cycle length of the polling loop, measured from the start of one request to the
        /// start of the next.
        /// </summary>
        private readonly int _CommunicationMilliseconds = 100;
        /// <summary>
        /// The loop waits on this event instead of sleeping, so setting it would start the next
        /// poll at once.
        /// </summary>
        private readonly AutoResetEvent _CommunicatingIntervalEvent = new AutoResetEvent(false);
        private Thread _CommunicatingThread = null;
        /// <summary>
        /// Start and Stop write this flag on the caller's thread. The polling loop reads it once
        /// per pass and exits only after its current request finishes.
        /// </summary>
        private bool _IsExitCommunicatingThreadFlag = false;

        #endregion

        public Electrical(string usbDeviceID, string portName)
        {
            UsbDeviceID = usbDeviceID;
            PortName = portName;
            // The port settings are fixed at 115200 baud, no parity, 8 data bits and one stop bit.
            // Constructing the client does not open the port.
            CommClient = new XSerialClient(portName, 115200, Parity.None, 8, StopBits.One);
            Commands = new ElectricalCommands(CommClient);
        }

        /// <summary>
        /// Returns false as soon as connecting or any identity read fails, leaving polling
        /// unstarted and the port possibly open. ElectricalManager calls UnInitialize in that case.
        /// </summary>
        public bool Initialize()
        {
            // An already open client skips Connect, so Initialize reuses an existing connection.
            if (!CommClient.IsOpen)
            {
                if (!CommClient.Connect())
                {
                    return false;
                }
            }

            // The four reads run in this fixed order, and each stores its value only on success. A
            // failure midway leaves the earlier properties filled and the later ones at their
            // defaults.
            if (!Commands.GetBootLoaderVersion(out var bootLoaderVersion)) return false;
            BootLoaderVersion = bootLoaderVersion;

            if (!Commands.GetFirmwareVersion(out var firmwareVersion)) return false;
            FirmwareVersion = firmwareVersion;

            if (!Commands.GetHardwareVersion(out var hardwareVersion)) return false;
            HardwareVersion = hardwareVersion;

            if (!Commands.GetSerialNumber(out var sn)) return false;
            SN = sn;

            // Polling starts only after every identity read succeeds, so LoadConfig calls from the
            // thread see a filled SN and versions.
            Start();
            return true;
        }

        /// <summary>
        /// Always returns true. Stop runs first so the polling thread is told to exit before
        /// Disconnect closes the port.
        /// </summary>
        public bool UnInitialize()
        {
            Stop();
            if (CommClient.IsOpen)
            {
                CommClient.Disconnect();
            }
            return true;
        }

        /// <summary>
        /// Calling this while the thread is still alive does not start a second thread. It only
        /// clears the exit flag, so that thread goes on polling.
        /// </summary>
        private void Start()
        {
            _IsExitCommunicatingThreadFlag = false;
            if (_CommunicatingThread == null || !_CommunicatingThread.IsAlive)
            {
                _CommunicatingThread = new Thread(OnCommunicating);
                _CommunicatingThread.IsBackground = true;
                _CommunicatingThread.Priority = ThreadPriority.AboveNormal;
                _CommunicatingThread.Start();
            }
        }

        /// <summary>
        /// The wait is bounded to 100 ms. If the thread is still inside a request at that point, it
        /// finishes that request, sees the flag and exits by itself; its reference is cleared only
        /// once it has exited.
        /// </summary>
        private void Stop()
        {
            _IsExitCommunicatingThreadFlag = true;
            if (_CommunicatingThread == null || _CommunicatingThread.Join(100))
                _CommunicatingThread = null;
        }

        /// <summary>
        /// Body of the polling thread. Each pass sends one live-data request, stores the result on
        /// success, counts consecutive failures, then waits out the rest of the 100 ms cycle.
        /// </summary>
        private void OnCommunicating()
        {
            var failedCount = 0;
            while (!_IsExitCommunicatingThreadFlag)
            {
                var currentTicks = Environment.TickCount;
                if (Commands.GetLiveData(out var liveData))
                {
                    failedCount = 0;
                    Livedata = liveData;
                    // Runs on the polling thread after every successful read, so a LoadConfig
                    // handler is called about ten times a second per device. It can fire before
                    // the manager has added this device to its list.
                    ElectricalManager.Instance.LoadConfig?.Invoke(this);
                }
                else
                {
                    failedCount++;
                }
                // Only consecutive failures count, because any success resets the count. After
                // five failures one error is logged and counting restarts, so a silent device logs
                // once per five attempts.
                if (failedCount >= 5)
                {
                    failedCount = 0;
                    LogHelper.Error("Electrical communication failed count >= 5");
                }
                // Example: a request taking 30 ms leaves a 70 ms wait. A request that runs into
                // the 200 ms default timeout gives a negative wait, which is clamped to 0 so the
                // next request goes out at once.
                var duringTicks = Environment.TickCount - currentTicks;
                var waitTicks = _CommunicationMilliseconds - (int)duringTicks;
                _CommunicatingIntervalEvent.WaitOne(waitTicks < 0 ? 0 : waitTicks);
            }
        }
    }

    /// <summary>
    /// One calibration record: the item and data type, PointNumber pairs of sample and actual
    /// values, and a date. GetTelegramBlock writes the record in the device's byte layout, and
    /// TryParse reads it back.
    /// </summary>
    public class ElectricalCalibrationData
    {
        public CalibrationItem Item { get; set; }
        public CalibrationDataType DataType { get; set; }
        /// <summary>
        /// Number of point pairs on the wire. Points and Actuals must each hold at least this many
        /// values before GetTelegramBlock runs, and any extra entries are not sent.
        /// </summary>
        public byte PointNumber { get; set; }
        public List<double> Points { get; set; }
        public List<double> Actuals { get; set; }
        public DateTime Date { get; set; }

        /// <summary>
        /// The layout is item byte, data-type byte, point count, then PointNumber doubles of
        /// Points, the same count of Actuals, then the 4-byte date. With 8-byte doubles, as
        /// TryParse reads them, PointNumber 3 gives 3 + 24 + 24 + 4 = 55 bytes.
        /// </summary>
        public byte[] GetTelegramBlock()
        {
            var block = new List<byte>();

            block.Add((byte)Item);

            // The data type goes through the byte mapping rather than a cast, because the enum
            // values 0 to 3 differ from the bytes the device uses.
            block.Add(CalibrationDataTypeToByte(DataType));

            block.Add(PointNumber);

            for (var index = 0; index < PointNumber; index++)
            {
                var bytes = XBitConverter.GetBytes(Points[index], true);
                block.AddRange(bytes);
            }

            for (var index = 0; index < PointNumber; index++)
            {
                var bytes = XBitConverter.GetBytes(Actuals[index], true);
                block.AddRange(bytes);
            }

            block.AddRange(Helpers.DateToBytes(Date));

            return block.ToArray();
        }

        /// <summary>
        /// Always assigns a new object to calibrationData, even when it returns false. At least 3
        /// bytes are needed to read the header.
        /// </summary>
        public static bool TryParse(byte[] block, out ElectricalCalibrationData calibrationData)
        {
            calibrationData = new ElectricalCalibrationData();

            if (block == null || block.Length < 3)
            {
                return false;
            }

            var bytesRead = 0;

            calibrationData.Item = (CalibrationItem)block[bytesRead];
            bytesRead++;

            calibrationData.DataType = ByteToCalibrationDataType(block[bytesRead]);
            bytesRead++;
            // A data-type byte that maps to Unknown ends parsing early with true. Only Item and
            // DataType are set, Points and Actuals stay null and Date stays default, so callers
            // must check DataType before using the lists.
            if (calibrationData.DataType == CalibrationDataType.Unknown)
            {
                return true;
            }

            calibrationData.PointNumber = block[bytesRead];
            bytesRead++;
            // The bound covers 3 header bytes, 16 bytes per point pair and 4 date bytes. With
            // PointNumber 2 the block must hold at least 39 bytes, and any block that passes
            // covers every double and the date read below.
            if (block.Length < 4 + 3 + calibrationData.PointNumber * 8 * 2)
            {
                return false;
            }

            // 采样点
            calibrationData.Points = new List<double>();
            for (int index = 0; index < calibrationData.PointNumber; index++)
            {
                var value = XBitConverter.ToDouble(block, bytesRead, true);
                calibrationData.Points.Add(value);
                bytesRead += 8;
            }

            // 实际点
            calibrationData.Actuals = new List<double>();
            for (int index = 0; index < calibrationData.PointNumber; index++)
            {
                var value = XBitConverter.ToDouble(block, bytesRead, true);
                calibrationData.Actuals.Add(value);
                bytesRead += 8;
            }

            // 校准日期
            calibrationData.Date = Helpers.BytesToDate(block, bytesRead);
            bytesRead += 4;

            return true;
        }

        /// <summary>
        /// Unknown and any undefined value both become 0x4F, which ByteToCalibrationDataType maps
        /// back to Unknown.
        /// </summary>
        public static byte CalibrationDataTypeToByte(CalibrationDataType dataType)
        {
            switch (dataType)
            {
                case CalibrationDataType.Factory:
                    return 0x46;
                case CalibrationDataType.FieldRealtime:
                    return 0x55;
                case CalibrationDataType.Unknown:
                    return 0x4F;
                case CalibrationDataType.All:
                    return 0xFF;
                default:
                    return 0x4F;
            }
        }

        /// <summary>
        /// Any unknown byte parses as Unknown (the O byte). TryParse then stops early for it.
        /// </summary>
        public static CalibrationDataType ByteToCalibrationDataType(byte dataTypeByte)
        {
            switch (dataTypeByte)
            {
                case 0x46:
                    return CalibrationDataType.Factory;
                case 0x55:
                    return CalibrationDataType.FieldRealtime;
                case 0x4f:
                    return CalibrationDataType.Unknown;
                case 0xff:
                    return CalibrationDataType.All;
                default:
                    return CalibrationDataType.Unknown;
            }
        }
    }

    /// <summary>
    /// Builds request telegrams and runs them through one CppiV3Dispatcher over the shared client,
    /// with one public method per function code. Out values are set to defaults first, so they hold
    /// defined values even when a method returns false.
    /// </summary>
    public class ElectricalCommands
    {
        public CppiV3Dispatcher Dispatcher => _Dispatcher;

        /// <summary>
        /// Sent as the serial number field of every request telegram. Nothing in this class assigns
        /// it, so every request carries 0.
        /// </summary>
        private byte _SerialNumber = 0;

        private const CppiV3TelegramVersion _Version = CppiV3TelegramVersion.GS;

        private const uint _TargetAddress = 0x012000;

        private const uint _SourceAddress = 0x012100;

        /// <summary>
        /// Every command uses this timeout except SetZero (2000 ms) and SetCalibrationData (4000
        /// ms).
        /// </summary>
        private const int _DefaultTimeoutMilliseconds = 200;

        private CppiV3Dispatcher _Dispatcher = null;

        public ElectricalCommands(ICommClient client)
        {
            _Dispatcher = new CppiV3Dispatcher(client);
        }

        /// <summary>
        /// block is null for commands that send no data and is passed to the telegram as is.
        /// </summary>
        private CppiV3Telegram CreateRequestTelegram(ushort functionCode, byte[] block = null)
        {
            var cmd = new CppiV3Telegram(_Version, _TargetAddress, _SourceAddress, functionCode, _SerialNumber, block);
            return cmd;
        }

        /// <summary>
        /// Succeeds only when the reply is a CppiV3Telegram that passes both IsOK and
        /// IsResponseSuccess. Any exception, including the one from a reply that casts to null, is
        /// caught and becomes false. responseData is then empty, never null.
        /// </summary>
        private bool Execute(CppiV3Telegram cmd, int timeoutMilliseconds, out byte[] responseData)
        {
            responseData = Array.Empty<byte>();
            try
            {
                var response = _Dispatcher.Execute(cmd, new CppiV3Policy(timeoutMilliseconds)) as CppiV3Telegram;
                if (!response.IsOK() || !response.IsResponseSuccess()) return false;
                // A successful reply with no data yields an empty array, so callers can check
                // Length without testing for null.
                responseData = response.ResponseData ?? Array.Empty<byte>();
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// These three overloads supply the default timeout or discard the reply data, and all end
        /// in the first Execute.
        /// </summary>
        private bool Execute(CppiV3Telegram cmd, int timeoutMilliseconds)
        {
            return Execute(cmd, timeoutMilliseconds, out _);
        }

        private bool Execute(CppiV3Telegram cmd, out byte[] responseData)
        {
            return Execute(cmd, _DefaultTimeoutMilliseconds, out responseData);
        }

        private bool Execute(CppiV3Telegram cmd)
        {
            return Execute(cmd, out _);
        }

        public bool EnterUpgradeMode()
        {
            const ushort functionCode = 0x0101;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetModel(out string model)
        {
            const ushort functionCode = 0x0102;

            model = string.Empty;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            // Decoded as ASCII with no trimming, unlike the version reads. An empty reply gives an
            // empty string.
            model = Encoding.ASCII.GetString(block);

            return true;
        }

        public bool SetModel(string model)
        {
            const ushort functionCode = 0x0103;
            // A null model is sent as an empty block instead of throwing. Encoding.ASCII turns any
            // non-ASCII character into '?'.
            model ??= string.Empty;
            var block = Encoding.ASCII.GetBytes(model);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetSerialNumber(out string sn)
        {
            const ushort functionCode = 0x0104;

            sn = string.Empty;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            sn = Encoding.ASCII.GetString(block);

            return true;
        }

        public bool SetSerialNumber(string sn)
        {
            const ushort functionCode = 0x0105;
            sn ??= string.Empty;
            var block = Encoding.ASCII.GetBytes(sn);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetFirmwareVersion(out XVersion version)
        {
            const ushort functionCode = 0x0106;
            version = new XVersion();

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            var versionString = Encoding.ASCII.GetString(block);

            // Strips NUL, CR and LF from both ends only. Spaces and any characters inside the text
            // stay.
            version.Text = versionString.Trim(new char[] { '\0', '\r', '\n' });

            return true;
        }

        public bool GetHardwareVersion(out XVersion version)
        {
            const ushort functionCode = 0x0108;
            version = new XVersion();

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            var versionString = Encoding.ASCII.GetString(block);

            version.Text = versionString.Trim(new char[] { '\0', '\r', '\n' });

            return true;
        }

        public bool GetTag(out string tag)
        {
            const ushort functionCode = 0x010A;
            tag = string.Empty;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            tag = Encoding.ASCII.GetString(block);

            return true;
        }

        public bool SetTag(string tag)
        {
            const ushort functionCode = 0x010B;
            tag ??= string.Empty;
            var block = Encoding.ASCII.GetBytes(tag);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetMfrDate(out DateTime date)
        {
            const ushort functionCode = 0x010E;
            date = default;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            // A reply shorter than four bytes fails. Four or more bytes always return true, with
            // date left at default when the bytes do not form a valid date.
            if (block.Length < 4) return false;

            date = Helpers.BytesToDate(block, 0);

            return true;
        }

        /// <summary>
        /// Sends the 4-byte year, month, day layout from Helpers.DateToBytes, so the time of day is
        /// dropped.
        /// </summary>
        public bool SetMfrDate(DateTime date)
        {
            const ushort functionCode = 0x010F;
            var block = Helpers.DateToBytes(date);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetLfrDate(out DateTime date)
        {
            const ushort functionCode = 0x0110;
            date = default;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            if (block.Length < 4) return false;

            date = Helpers.BytesToDate(block, 0);

            return true;
        }

        public bool SetLfrDate(DateTime date)
        {
            const ushort functionCode = 0x0111;
            var block = Helpers.DateToBytes(date);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetBootLoaderVersion(out string bootLoaderVersion)
        {
            const ushort functionCode = 0x01F0;
            bootLoaderVersion = string.Empty;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            bootLoaderVersion = Encoding.ASCII.GetString(block);

            return true;
        }

        public bool SetAtuoUpload(bool isStart)
        {
            const ushort functionCode = 0x0201;
            // The first byte is 1 to start and 0 to stop. The second byte is always 0.
            var block = new byte[2] { (byte)(isStart ? 0x01 : 0x00), 0x00 };

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool SetAtuoUploadInterval(ushort interval_ms)
        {
            const ushort functionCode = 0x0202;
            var block = XBitConverter.GetBytes(interval_ms, true);

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool SetMeasurementItem(MeasurementItem item, byte configInfo)
        {
            const ushort functionCode = 0x0210;
            // The item is sent as its numeric value in one byte, followed by the raw config byte
            // that ElectricalLiveData.Category later interprets.
            var block = new byte[2] { (byte)item, configInfo };

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }

        public bool GetMeasurementItem(out MeasurementItem item, out byte configInfo)
        {
            const ushort functionCode = 0x0211;

            item = MeasurementItem.DCV;
            configInfo = 0;

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            // A reply with fewer than two data bytes fails, leaving item at DCV and configInfo at
            // 0.
            if (block.Length < 2) return false;

            item = (MeasurementItem)block[0];
            configInfo = block[1];

            return true;
        }

        /// <summary>
        /// The polling thread calls this every cycle. A reply is accepted only if
        /// ElectricalLiveData.TryParse finds at least 18 bytes.
        /// </summary>
        public bool GetLiveData(out ElectricalLiveData liveData)
        {
            const ushort functionCode = 0x0212;
            liveData = new ElectricalLiveData();

            var cmd = CreateRequestTelegram(functionCode);

            if (!Execute(cmd, out var block)) return false;

            if (!ElectricalLiveData.TryParse(block, out liveData)) return false;

            return true;
        }

        public bool SetZero(bool isZero)
        {
            const ushort functionCode = 0x0213;
            var block = new byte[1] { (byte)(isZero ? 0x01 : 0x00) };

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd, timeoutMilliseconds: 2000)) return false;

            return true;
        }

        public bool SetCalibrationData(ElectricalCalibrationData calibrationData)
        {
            const ushort functionCode = 0x0230;

            if (calibrationData == null) return false;

            var block = calibrationData.GetTelegramBlock();

            var cmd = CreateRequestTelegram(functionCode, block);

            // A null record fails before anything is sent.
            if (!Execute(cmd, timeoutMilliseconds: 4000)) return false;

            return true;
        }

        public bool GetCalibrationData(CalibrationItem item, CalibrationDataType dataType, out ElectricalCalibrationData calibrationData)
        {
            const ushort functionCode = 0x0231;

            calibrationData = new ElectricalCalibrationData();

            // The request carries only the item and type bytes, but the reply is parsed as a full
            // record. A reply with an unrecognized type byte therefore still succeeds, with no
            // points.
            var block = new byte[2] { (byte)item, ElectricalCalibrationData.CalibrationDataTypeToByte(dataType) };

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd, out var responseBlock)) return false;

            if (!ElectricalCalibrationData.TryParse(responseBlock, out calibrationData)) return false;

            return true;
        }

        public bool ClearCalibrationData(CalibrationItem item, CalibrationDataType dataType)
        {
            const ushort functionCode = 0x0232;

            var block = new byte[2] { (byte)item, ElectricalCalibrationData.CalibrationDataTypeToByte(dataType) };

            var cmd = CreateRequestTelegram(functionCode, block);

            if (!Execute(cmd)) return false;

            return true;
        }
    }

    /// <summary>
    /// One live-data sample, read from an 18-byte reply: item byte, measured value, AD value and
    /// config byte.
    /// </summary>
    public class ElectricalLiveData
    {
        public MeasurementItem Item { get; private set; }
        public double MeasuringValue { get; private set; }
        public double ADValue { get; private set; }
        public byte ConfigInfo { get; private set; }

        /// <summary>
        /// Only DCV with config 0, 1 or 2 and DCmA with config 0 or 1 map to a range. HART, Auto
        /// and any unlisted config byte give the enum's default value.
        /// </summary>
        public ElectricalCategory Category
        {
            get
            {
                if (Item == MeasurementItem.DCV && ConfigInfo == 0) return ElectricalCategory._100mV;
                if (Item == MeasurementItem.DCV && ConfigInfo == 1) return ElectricalCategory._1V;
                if (Item == MeasurementItem.DCV && ConfigInfo == 2) return ElectricalCategory._10V;
                if (Item == MeasurementItem.DCmA && ConfigInfo == 0) return ElectricalCategory._22mA;
                if (Item == MeasurementItem.DCmA && ConfigInfo == 1) return ElectricalCategory._22mA_24V;
                return default;
            }
        }

        public static bool TryParse(byte[] block, out ElectricalLiveData liveData)
        {
            liveData = new ElectricalLiveData();

            // 18 bytes is 1 item byte, two 8-byte doubles and 1 config byte. Longer blocks are
            // accepted, and the extra bytes are ignored.
            if (block == null || block.Length < 18)
            {
                return false;
            }

            var bytesRead = 0;

            // The item byte is cast without a range check, so an undefined byte gives an unnamed
            // MeasurementItem value, which Category maps to default.
            liveData.Item = (MeasurementItem)block[bytesRead];
            bytesRead++;

            liveData.MeasuringValue = XBitConverter.ToDouble(block, bytesRead, true);
            bytesRead += 8;

            liveData.ADValue = XBitConverter.ToDouble(block, bytesRead, true);
            bytesRead += 8;

            liveData.ConfigInfo = block[bytesRead];
            bytesRead++;

            return true;
        }
    }

    /// <summary>
    /// Process-wide registry of initialized devices, reached through Instance. USB insert and
    /// remove events each do their work on a thread-pool task, so both methods return at once and
    /// the list changes later.
    /// </summary>
    public class ElectricalManager
    {
        /// <summary>
        /// Called once after a device initializes, then again from that device's polling thread
        /// after every successful read. The field is read at each call, so replacing it takes
        /// effect on the next call.
        /// </summary>
        public Action<Electrical> LoadConfig;

        /// <summary>
        /// Lazy creates the single instance on first access, once, even if several threads access
        /// it at the same moment.
        /// </summary>
        public static ElectricalManager Instance => _Instance.Value;

        public List<Electrical> GetElectricals()
        {
            // Returns a copy, so the caller can enumerate it while insert and remove tasks change
            // the list.
            return new List<Electrical>(_ElectricalList);
        }

        public void OnUsbDeviceInserted(string deviceID, string portName)
        {
            Task.Run(() =>
            {
                var electrical = new Electrical(deviceID, portName);
                // A device is added only after Initialize succeeds. On failure UnInitialize closes
                // the port and the object is dropped. Polling is already running when LoadConfig
                // is called here.
                if (electrical.Initialize())
                {
                    LoadConfig?.Invoke(electrical);
                    // The lock guards the list against the remove task. Two inserts with the same
                    // deviceID are both added.
                    lock (_ElectricalList)
                    {
                        _ElectricalList.Add(electrical);
                    }
                }
                else
                {
                    electrical.UnInitialize();
                }
            });
        }

        public void OnUsbDeviceRemoved(string deviceID)
        {
            Task.Run(() =>
            {
                lock (_ElectricalList)
                {
                    // Only the first entry with an ordinally equal ID is removed. An unknown ID
                    // does nothing.
                    var index = _ElectricalList.FindIndex(t =>
                    {
                        if (string.Equals(t.UsbDeviceID, deviceID)) return true;
                        return false;
                    });
                    if (index != -1)
                    {
                        // UnInitialize runs inside the lock, so other list operations wait through
                        // Stop's join of up to 100 ms.
                        _ElectricalList[index].UnInitialize();
                        _ElectricalList.RemoveAt(index);
                    }
                }
            });
        }

        private List<Electrical> _ElectricalList = new List<Electrical>();

        private static readonly Lazy<ElectricalManager> _Instance = new Lazy<ElectricalManager>(() => new ElectricalManager());
    }

    /// <summary>
    /// Packs and unpacks dates as four bytes: year low byte, year high byte, month, day.
    /// </summary>
    internal class Helpers
    {
        internal static DateTime BytesToDate(byte[] bytes, int offset)
        {
            DateTime value = default(DateTime);
            // Null bytes, a negative offset or fewer than four bytes after the offset return
            // default(DateTime).
            if (bytes == null || offset < 0 || bytes.Length < (offset + 4))
            {
                return value;
            }

            try
            {
                // The year is little-endian, so bytes 0x02 0x01 give year 0x0102. Values DateTime
                // rejects, such as month 0 or day 31 in a 30-day month, throw and are caught,
                // returning default.
                value = new DateTime(
                         (ushort)((bytes[offset + 0] << 0) | (bytes[offset + 1] << 8)),
                         (ushort)((0 << 0) | (bytes[offset + 2] << 0)),
                         (ushort)((0 << 0) | (bytes[offset + 3] << 0)));
            }
            catch (Exception)
            {
            }

            return value;
        }

        internal static byte[] DateToBytes(DateTime date)
        {
            var bytes = new byte[4];

            // Only the low 16 bits of the year are kept, low byte first, to match BytesToDate. The
            // time of day is not stored.
            bytes[0] = (byte)((date.Year >> 0) & 0xff);
            bytes[1] = (byte)((date.Year >> 8) & 0xff);
            bytes[2] = (byte)((date.Month >> 0) & 0xff);
            bytes[3] = (byte)((date.Day >> 0) & 0xff);

            return bytes;
        }
    }
}

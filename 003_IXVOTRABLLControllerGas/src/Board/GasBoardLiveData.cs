/*
 * Decodes one fixed-layout live-data block from the gas controller board into a value snapshot.
 * TryParse walks the bytes with a running index, filling status bytes, a series of 4-byte floats
 * read by XBitConverter, output and input bit bytes, and a 6-byte module exception field. It then
 * hands the rest of the block to the calibration, voltage or temperature parser chosen by the
 * first byte. The computed properties decode bit masks in ModulesStatus, DI, DO1 and
 * SwitchStatusByte, and the explicit ILiveData members expose the main values to code that works
 * through that interface.
 */
using Obdalio.DotNetEx;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common.Enum;
using System;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    /// <summary>
    /// Because this is a struct, each parsed snapshot is copied by value, but the three
    /// type-specific data objects below are static and shared by every copy.
    /// </summary>
    public struct GasBoardLiveData : ILiveData
    {
        /// <summary>
        /// These instances are created once and refilled in place by TryParse. CalibrationData,
        /// VoltageData and TemperatureData on any snapshot, old or new, therefore show the last
        /// block of that kind that was parsed, or their initial values if none has arrived yet.
        /// </summary>
        static GasCalibrationLiveData _CalibrationLiveData = new GasCalibrationLiveData();
        static GasVoltageLiveData _VoltageLiveData = new GasVoltageLiveData();
        static GasTemperatureLiveData _TemperatureLiveData = new GasTemperatureLiveData();

        #region Live Data Type
        private GasBoardLiveDataType _liveDataType;
        public GasBoardLiveDataType LiveDataType
        {
            get { return this._liveDataType; }
            private set { this._liveDataType = value; }
        }
        #endregion

        #region Running Status
        private ControllerRunningStatus _ctrlStatus;
        public ControllerRunningStatus CtrlStatus
        {
            get { return this._ctrlStatus; }
            private set { this._ctrlStatus = value; }
        }
        #endregion

        #region Executing Progress
        /// <summary>
        /// Read by IsCtrlModuleChanging, where a value below 100 counts as still in progress.
        /// </summary>
        private byte _ctrlExecutingProgress;
        public byte CtrlExecutingProgress
        {
            get { return this._ctrlExecutingProgress; }
            set { this._ctrlExecutingProgress = value; }
        }
        #endregion

        #region Ctrl Module Index
        private byte _currentCtrlModuleIndex;
        /// <summary>
        /// TryParse stores this with the top bit cleared, so it ranges 0 to 127.
        /// </summary>
        public byte CurrentCtrlModuleIndex
        {
            get { return this._currentCtrlModuleIndex; }
            set { this._currentCtrlModuleIndex = value; }
        }

        /// <summary>
        /// Index 0 means auto. Since TryParse masks off the top bit, a raw byte of 0x80 also reads
        /// as auto.
        /// </summary>
        public bool IsCtrlModuleAuto
        {
            get { return this._currentCtrlModuleIndex == 0; }
        }
        #endregion

        #region Modules Status
        /// <summary>
        /// Bit mask of online modules, decoded by the properties in the Continuous region: bit 0
        /// IPMH, bit 1 IPML, bit 2 EPM, bit 3 outer BPM, bit 4 PSupply, bit 5 VSupply, bit 6 inner
        /// BPM. Bit 7 is not read here.
        /// </summary>
        private byte _modulesStatus;
        public byte ModulesStatus
        {
            get { return this._modulesStatus; }
            private set { this._modulesStatus = value; }
        }
        #endregion

        #region Pressure Type
        private PressureType _pType;
        public PressureType CtrllingPressureType
        {
            get { return this._pType; }
            private set { this._pType = value; }
        }
        #endregion

        #region Pressure
        private float _pressure;
        public float Pressure
        {
            get { return this._pressure; }
            internal set { this._pressure = value; }
        }
        #endregion

        #region Target
        /// <summary>
        /// Stored in the block before Pressure, even though the properties are declared in the
        /// other order.
        /// </summary>
        private float _target;
        public float Target
        {
            get { return this._target; }
            private set { this._target = value; }
        }
        #endregion

        #region HighPMPressure_kPa
        private float _HighPMPressure_kPa;
        public float HighPMPressure_kPa
        {
            get => this._HighPMPressure_kPa;
            internal set => this._HighPMPressure_kPa = value;
        }
        #endregion

        #region LowPMPressure_kPa
        private float _LowPMPressure_kPa;
        public float LowPMPressure_kPa
        {
            get => this._LowPMPressure_kPa;
            internal set => this._LowPMPressure_kPa = value;
        }
        #endregion

        #region PSupply_kPa
        private float _PSupply_kPa;
        public float PSupply_kPa
        {
            get => this._PSupply_kPa;
            internal set => this._PSupply_kPa = value;
        }
        #endregion

        #region VSupply_kPa
        private float _VSupply_kPa;
        public float VSupply_kPa
        {
            get => this._VSupply_kPa;
            internal set => this._VSupply_kPa = value;
        }
        #endregion

        #region ExtPMPressure_kPa
        private float _ExtPMPressue_kPa;
        public float ExtPMPressure_kPa
        {
            get => this._ExtPMPressue_kPa;
            internal set => this._ExtPMPressue_kPa = value;
        }
        #endregion

        #region BPMPressure_kPa_Abs
        private float _BPMPressure_kPa_Abs;
        public float BPMPressure_kPa_Abs
        {
            get => this._BPMPressure_kPa_Abs;
            internal set => this._BPMPressure_kPa_Abs = value;
        }
        #endregion

        #region Vin
        private float _VIn;
        public float VIn
        {
            get => this._VIn;
            private set => this._VIn = value;
        }
        #endregion

        #region VOut
        private float _VOut;
        public float VOut
        {
            get => this._VOut;
            private set => this._VOut = value;
        }
        #endregion

        #region Pump PWM(20%~90%)
        private float _PumpPWM;
        public float PumpPWM
        {
            get => this._PumpPWM;
            private set => this._PumpPWM = value;
        }
        #endregion

        #region DO1
        /// <summary>
        /// Bits are decoded by the properties in the TMP DO region. DO2 is only stored.
        /// </summary>
        private byte _DO1;
        public byte DO1
        {
            get => this._DO1;
            private set => this._DO1 = value;
        }
        #endregion

        #region DO2
        private byte _DO2;
        public byte DO2
        {
            get => this._DO2;
            private set => this._DO2 = value;
        }
        #endregion

        #region DI
        /// <summary>
        /// Only bit 0 is decoded, by IsFrontDoorOpened.
        /// </summary>
        private byte _DI;
        public byte DI
        {
            get => this._DI;
            private set => this._DI = value;
        }
        #endregion

        #region SwitchStatus
        /// <summary>
        /// Bit 0 is the test signal level and bits 1 to 2 the switching value type. The remaining
        /// bits are not read.
        /// </summary>
        private byte _switchStatusByte;
        public byte SwitchStatusByte
        {
            get { return this._switchStatusByte; }
            private set { this._switchStatusByte = value; }
        }
        #endregion

        #region SwitchActionValue
        private float _SwitchActionValue;
        public float SwitchActionValue
        {
            get { return this._SwitchActionValue; }
            private set { this._SwitchActionValue = value; }
        }
        #endregion

        #region External Vent Valve Opened Ratio (0~1)
        /// <summary>
        /// Also exposed as ExternalVentValveOpendRatio. The liquid separator interface uses that
        /// value to choose how, or whether, to probe the separator.
        /// </summary>
        private float _ExtVentValveOpenedRatio;
        public float ExtVentValveOpenedRatio
        {
            get => this._ExtVentValveOpenedRatio;
            private set => this._ExtVentValveOpenedRatio = value;
        }
        #endregion

        #region Calibration Ex
        /// <summary>
        /// Private static accessors that TryParse passes to each Parse method, while the public
        /// instance properties return the same shared objects.
        /// </summary>
        private static GasCalibrationLiveData CalibrationLiveData { get { return _CalibrationLiveData; } }
        public GasCalibrationLiveData CalibrationData { get => _CalibrationLiveData; }
        #endregion

        #region Voltage  Ex
        private static GasVoltageLiveData VoltageLiveData { get { return _VoltageLiveData; } }
        public GasVoltageLiveData VoltageData { get => _VoltageLiveData; }
        #endregion

        #region Temperature  Ex
        private static GasTemperatureLiveData TemperatureLiveData { get { return _TemperatureLiveData; } }
        public GasTemperatureLiveData TemperatureData { get => _TemperatureLiveData; }
        #endregion

        #region Continuous
        public bool IPMHOnline
        {
            get { return (this.ModulesStatus & 0x01) == 0x01; }
        }
        public bool IPMLOnline
        {
            get { return (this.ModulesStatus & 0x02) == 0x02; }
        }
        public bool EPMOnline
        {
            get { return (this.ModulesStatus & 0x04) == 0x04; }
        }
        public bool BPMOuterOnline
        {
            get { return (this.ModulesStatus & 0x08) == 0x08; }
        }
        public bool PSupplyOnline
        {
            get { return (this.ModulesStatus & 0x10) == 0x10; }
        }
        public bool VSupplyOnline
        {
            get { return (this.ModulesStatus & 0x20) == 0x20; }
        }
        public bool BPMInnerOnline
        {
            get { return (this.ModulesStatus & 0x40) == 0x40; }
        }
        /// <summary>
        /// True if either BPM bit is set. For example, ModulesStatus 0x40 gives true even though
        /// bit 3 (outer) is clear.
        /// </summary>
        public bool BPMOnline
        {
            get { return this.BPMOuterOnline || this.BPMInnerOnline; }
        }

        /// <summary>
        /// True only while the status is CtrlModuleChanging and the progress byte is below 100. A
        /// progress of 100 or more counts as finished.
        /// </summary>
        public bool IsCtrlModuleChanging
        {
            get { return this.CtrlStatus == ControllerRunningStatus.CtrlModuleChanging && this.CtrlExecutingProgress >= 0 && this.CtrlExecutingProgress < 100; }
        }

        public bool IsFrontDoorOpened
        {
            get { return (DI & 0x01) == 0x01; }
        }

        /// <summary>
        /// Example: SwitchStatusByte 0x05 gives level 1.
        /// </summary>
        public byte SwitchTestSignalLevel
        {
            get { return (byte)(SwitchStatusByte & 0x01); }
        }

        /// <summary>
        /// Takes bits 1 to 2. For example, 0x05 &gt;&gt; 1 = 0x02, and 0x02 &amp; 0x03 = 2, which
        /// is cast to the enum.
        /// </summary>
        public SwitchingValueType SwitchingValueType
        {
            get { return (SwitchingValueType)((SwitchStatusByte >> 1) & 0x03); }
        }
        #endregion

        #region TMP DO
        /// <summary>
        /// DO1 layout: bit 0 is the vent valve, bits 1 to 6 are V1 to V6, and bit 7 is IV. Example:
        /// DO1 0x81 gives VVentState and IVState true and the rest false.
        /// </summary>
        public bool VVentState => (DO1 & 0x01) == 0x01;
        public bool V1State => (DO1 & 0x02) == 0x02;
        public bool V2State => (DO1 & 0x04) == 0x04;
        public bool V3State => (DO1 & 0x08) == 0x08;
        public bool V4State => (DO1 & 0x10) == 0x10;
        public bool V5State => (DO1 & 0x20) == 0x20;
        public bool V6State => (DO1 & 0x40) == 0x40;
        public bool IVState => (DO1 & 0x80) == 0x80;
        #endregion


        /// <summary>
        /// Builds a new array on each read, with the high module first and the low module second.
        /// </summary>
        public bool[] IPMOnlineStatuses
        {
            get
            {
                return new bool[]
                {
                    this.IPMHOnline,
                    this.IPMLOnline,
                };
            }
        }

        /// <summary>
        /// Built during TryParse from the six exception bytes together with the online flags
        /// decoded from ModulesStatus.
        /// </summary>
        public GasBoardLiveDataException Exception
        {
            get { return this._exception; }
            private set { this._exception = value; }
        }

        private GasBoardLiveDataException _exception;

        /// <summary>
        /// When s_IsTest is true, Pressure ignores the block and takes s_Pressure_kPa, which grows
        /// by 0.0001 on each parse, and the exception bytes come from s_TestExceptionBytes.
        /// </summary>
        private static bool s_IsTest = false;
        private static byte[] s_TestExceptionBytes = new byte[6];
        private static float s_Pressure_kPa = 5.41f;

        /// <summary>
        /// Reads the block in order: bytes 0 to 5 are the header bytes, and bytes 6 to 61 hold
        /// Target, Pressure, eight further floats, DO1, DO2, DI, the switch status byte and two
        /// more floats. Bytes 62 to 67 are the exception bytes, and the type-specific part starts
        /// at 68. Any exception, such as a null or short block, makes it return false, and live
        /// then keeps whatever fields were set before the failing read.
        /// </summary>
        public static bool TryParse(byte[] block, out GasBoardLiveData live)
        {
            bool result = true;
            live = new GasBoardLiveData();
            try
            {
                // Every read advances index by the width it consumed, so inserting or removing a
                // field shifts all later offsets.
                int index = 0;

                #region Live Data Type
                live.LiveDataType = (GasBoardLiveDataType)block[index++];
                #endregion

                #region Running Status
                live.CtrlStatus = (ControllerRunningStatus)block[index++];
                #endregion

                #region Executing Progress
                live.CtrlExecutingProgress = block[index++];
                #endregion

                #region Ctrl Module Index
                var ctrlIndex = block[index++];
                // The mask 0xFF >> 1 is 0x7F, so the top bit is dropped. For example, 0x83 becomes
                // 3.
                live.CurrentCtrlModuleIndex = (byte)(ctrlIndex & (0xFF >> 1));
                #endregion

                #region Modules Status
                live.ModulesStatus = block[index++];
                #endregion

                #region Pressure Type
                live.CtrllingPressureType = (PressureType)block[index++];
                #endregion

                #region Target
                live.Target = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region Pressure
                // Pressure sits at bytes 10 to 13.
                if (s_IsTest)
                {
                    live.Pressure = s_Pressure_kPa;
                    s_Pressure_kPa += 0.0001f;
                }
                else
                    live.Pressure = XBitConverter.ToSingle(block, index, false);
                // Index advances in the test branch as well, so later fields stay aligned with the
                // block.
                index += 4;
                #endregion

                #region HighPMPressure_kPa
                live.HighPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region LowPMPressure_kPa
                live.LowPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region PSupply_kPa
                live.PSupply_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region VSupply_kPa
                live.VSupply_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region ExtPMPressure
                live.ExtPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region BPMPressure_kPa_Abs
                live.BPMPressure_kPa_Abs = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region Vin
                live.VIn = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region VOut
                live.VOut = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region Pump PWM(20%~90%)
                live.PumpPWM = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region DO1 DO2 DI    
                // These are bytes 50, 51 and 52. The switch status byte follows at 53.
                live.DO1 = (byte)block[index++];
                live.DO2 = (byte)block[index++];
                live.DI = (byte)block[index++];
                #endregion

                #region SwitchStatus
                live.SwitchStatusByte = block[index++];
                #endregion

                #region SwitchActionValue
                live.SwitchActionValue = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region External Vent Valve Opened Ratio (0~1)
                live.ExtVentValveOpenedRatio = XBitConverter.ToSingle(block, index, false);
                index += 4;
                #endregion

                #region Modules Exception
                // A fresh 6-byte buffer from byte 62, so the exception object does not hold a
                // reference into block.
                byte[] exBytes = new byte[6];
                if (s_IsTest)
                    Array.Copy(s_TestExceptionBytes, 0, exBytes, 0, exBytes.Length);
                else
                    Array.Copy(block, index, exBytes, 0, exBytes.Length);
                // Relies on ModulesStatus having been parsed above, because these online flags are
                // computed from it.
                live.Exception = new GasBoardLiveDataException(exBytes,
                                                               live.IPMHOnline,
                                                               live.IPMLOnline,
                                                               live.EPMOnline,
                                                               live.PSupplyOnline,
                                                               live.VSupplyOnline,
                                                               live.BPMOuterOnline);
                index += 6;
                #endregion

                // The byte at offset 0 selects the tail. A full block needs 92 bytes for
                // calibration, 108 for voltage and 76 for temperature. Any other type parses no
                // tail, leaves the shared objects unchanged and still returns true.
                switch (live.LiveDataType)
                {
                    case GasBoardLiveDataType.Calibration:
                        {
                            // Six floats, 24 bytes, starting at offset 68.
                            GasCalibrationLiveData.Parse(GasBoardLiveData.CalibrationLiveData, block, index);
                            index += 6 * 4;
                        }
                        break;
                    case GasBoardLiveDataType.Voltage:
                        {
                            // Ten floats, 40 bytes, starting at offset 68.
                            GasVoltageLiveData.Parse(GasBoardLiveData.VoltageLiveData, block, index);
                            index += 10 * 4;
                        }
                        break;
                    case GasBoardLiveDataType.Temperature:
                        {
                            // Two floats, 8 bytes, starting at offset 68.
                            GasTemperatureLiveData.Parse(GasBoardLiveData.TemperatureLiveData, block, index);
                            index += 2 * 4;
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // The out value is not reset here, so on false it may be partly filled. A shared
                // tail object may also be partly updated if its Parse threw midway.
                result = false;
            }
            return result;
        }
        #region ILiveData 成员
        /// <summary>
        /// The explicit interface members widen the stored byte to int and float to double, so
        /// callers typed as ILiveData see the same readings.
        /// </summary>
        ControllerRunningStatus ILiveData.ControlStatus
        {
            get { return this.CtrlStatus; }
        }

        PressureType ILiveData.ControllingPressureType
        {
            get { return this.CtrllingPressureType; }
        }

        int ILiveData.ControlExecutinngProgress
        {
            get { return this.CtrlExecutingProgress; }
        }

        double ILiveData.Pressure_kPa
        {
            get { return this.Pressure; }
        }

        double ILiveData.Target_kPa
        {
            get { return this.Target; }
        }

        double ILiveData.Supply_kPa
        {
            get { return this.PSupply_kPa; }
        }

        double ILiveData.VSupply_kPa
        {
            get { return this.VSupply_kPa; }
        }

        double ILiveData.BPMPressure_kPa_Abs
        {
            get { return this.BPMPressure_kPa_Abs; }
        }

        /// <summary>
        /// This member is public rather than explicit. GasLiquidSeparatorInterface reads it through
        /// the controller board's current live data.
        /// </summary>
        public float ExternalVentValveOpendRatio
        {
            get => this.ExtVentValveOpenedRatio;
        }
        #endregion
    }
}

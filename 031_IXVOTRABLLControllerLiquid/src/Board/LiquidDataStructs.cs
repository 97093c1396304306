/*
 * Decodes the liquid controller board's live-data frame from a byte array into a
 * LiquidBoardLiveData struct, plus a type-specific tail into one of five shared sub-data objects.
 * TryParse walks a fixed header field by field with a running index and builds the exception
 * record from six bytes. The frame's first byte then chooses which sub-parser reads the rest. The
 * sub-data objects are static, so every struct instance sees the tail most recently parsed for
 * each type, not one tied to its own frame. Many getters derive flags from packed bytes, and
 * LiquidLiveDataToString renders a parsed frame as one comma-separated line.
 */
using System;

using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    /// <summary>
    /// Holds five raw calibration readings; every setter except ATM_Raw_kPa is private, so only
    /// Parse fills them from a frame.
    /// </summary>
    public class CalibrationLiveData
    {
        #region field

        private float _IPMHRaw;

        private float _IPMLRaw;

        private float _ATM_Raw;//环境压力原始值

        private float _pumpSourcePinRaw;

        private float _superchargeFrontPctlRaw;

        #endregion

        #region property

        public float IPMHRaw_kPa
        {
            get
            {
                return this._IPMHRaw;
            }
            private set
            {
                this._IPMHRaw = value;
            }
        }

        public float IPMLRaw_kPa
        {
            get
            {
                return this._IPMLRaw;
            }
            private set
            {
                this._IPMLRaw = value;
            }
        }


        public float ATM_Raw_kPa
        {
            get
            {
                return this._ATM_Raw;
            }
            set
            {
                this._ATM_Raw = value;
            }
        }

        public float PumpSourcePinRaw
        {
            get
            {
                return this._pumpSourcePinRaw;
            }
            private set
            {
                this._pumpSourcePinRaw = value;
            }
        }

        public float SuperchargeFrontPctlRaw
        {
            get
            {
                return this._superchargeFrontPctlRaw;
            }
            private set
            {
                this._superchargeFrontPctlRaw = value;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Reads five consecutive 4-byte floats through the ToSingle extension, each 4 bytes after
        /// the last; for startIndex 64 they come from offsets 64, 68, 72, 76 and 80. A null target
        /// does nothing and the block is not read. Whatever ToSingle throws on a short block is not
        /// caught here, so in TryParse it becomes a false result.
        /// </summary>
        public static void Parse(CalibrationLiveData calLiveData, byte[] block, int startIndex)
        {
            if (calLiveData != null)
            {
                calLiveData.IPMHRaw_kPa = block.ToSingle(startIndex, false);
                calLiveData.IPMLRaw_kPa = block.ToSingle(startIndex + 4, false);
                calLiveData.ATM_Raw_kPa = block.ToSingle(startIndex + 8, false);
                calLiveData.PumpSourcePinRaw = block.ToSingle(startIndex + 12, false);
                calLiveData.SuperchargeFrontPctlRaw = block.ToSingle(startIndex + 16, false);
            }
        }

        #endregion
    }

    /// <summary>
    /// Value type, so each copy carries its own header fields, while the five sub-data objects
    /// behind CalibrationData, VoltageData and the others are static and shared by all copies.
    /// </summary>
    public struct LiquidBoardLiveData : ILiveData
    {
        #region constant

        #endregion

        #region static

        #endregion

        #region field

        private LiquidBoardLiveDataType _liveDataType;//1 - Calibration, 2 - Voltage, 3 - Temperature, 4 - Current, 5 - CtrlInformation

        private ControllerRunningStatus _ctrlStatus;

        private byte _ctrlExecutingProgress;
        /// <summary>
        /// _isCtrlModuleAuto and _currentCtrlModuleIndex both come from one frame byte: bit 7 and
        /// bits 0-6 respectively.
        /// </summary>
        private bool _isCtrlModuleAuto;
        private byte _currentCtrlModuleIndex;
        /// <summary>
        /// One online bit per module in bits 0 to 6, read by the getters from IPMHOnline to
        /// HPBoosterOnline.
        /// </summary>
        private byte _modulesStatus;

        /// <summary>
        /// 主控计算压力，即被控压力对应的原始值
        /// </summary>
        private float _currentCtrlModulePressureRaw;
        private PressureType _pType;
        private float _pressure;
        private float _target;

        private float _pumpSourcePressure;
        private float _superchargeFrontPressure;
        private float _pistonPosition;

        /// <summary>
        /// Filled from the frame field after PistonPosition and exposed as IPMH_kPa_InnerPType.
        /// </summary>
        private float _IPMH_kPa_OrgPType;
        private float _extAPressure;
        private float _extBPressure;

        private float _atmosphere;
        /// <summary>
        /// Raw byte that ATMReferenceType casts straight to the enum.
        /// </summary>
        private byte _atmosphereRef;

        /// <summary>
        /// Packed: bit 0 is the test signal level, bits 1-2 the switching value type.
        /// </summary>
        private byte _switchByte;
        private float _SwitchActionValue;

        private float _ExtVentValveOpenedRatio;

        /// <summary>
        /// Packed: bits 0-3 are four independent flags and bits 4-7 an error code, split apart by
        /// the getters below.
        /// </summary>
        private byte _ExpanderInfo;
        private byte _ExpanderStep;

        private bool _IsToolTrans;

        private LiquidBoardLivedataException _exception;

        /// <summary>
        /// Static: one instance per payload type for the whole process. Each TryParse of a matching
        /// frame overwrites it in place, and the instance properties below return these same
        /// objects.
        /// </summary>
        private static CalibrationLiveData _CalibrationLiveData = new CalibrationLiveData();

        private static VoltageLiveData _VoltageLiveData = new VoltageLiveData();

        private static TemperatureLiveData _TemperatureLiveData = new TemperatureLiveData();

        private static CurrentLiveData _CurrentLiveData = new CurrentLiveData();

        private static CtrlInformationLiveData _CtrlInformation = new CtrlInformationLiveData();

        #endregion

        #region property

        public LiquidBoardLiveDataType LiveDataType
        {
            get
            {
                return this._liveDataType;
            }
            private set
            {
                this._liveDataType = value;
            }
        }

        public ControllerRunningStatus CtrlStatus
        {
            get
            {
                return this._ctrlStatus;
            }
            private set
            {
                this._ctrlStatus = value;
            }
        }

        public byte CtrlExecutingProgress
        {
            get
            {
                return this._ctrlExecutingProgress;
            }
            set
            {
                this._ctrlExecutingProgress = value;
            }
        }

        public bool IsCtrlModuleAuto
        {
            get
            {
                return this._isCtrlModuleAuto;
            }
            set
            {
                this._isCtrlModuleAuto = value;
            }
        }

        public byte CurrentCtrlModuleIndex
        {
            get
            {
                return this._currentCtrlModuleIndex;
            }
            set
            {
                this._currentCtrlModuleIndex = value;
            }
        }

        public byte ModulesStatus
        {
            get
            {
                return this._modulesStatus;
            }
            private set
            {
                this._modulesStatus = value;
            }
        }

        public float CurrentCtrlModulePressureRaw
        {
            get
            {
                return this._currentCtrlModulePressureRaw;
            }
            private set
            {
                this._currentCtrlModulePressureRaw = value;
            }
        }

        public PressureType CtrllingPressureType
        {
            get
            {
                return this._pType;
            }
            private set
            {
                this._pType = value;
            }
        }

        public float Pressure
        {
            get
            {
                return this._pressure;
            }
            internal set
            {
                this._pressure = value;
            }
        }

        public float Target
        {
            get
            {
                return this._target;
            }
            private set
            {
                this._target = value;
            }
        }

        public float PumpSourcePressure
        {
            get
            {
                return this._pumpSourcePressure;
            }
            internal set
            {
                this._pumpSourcePressure = value;
            }
        }

        public float SuperchargeFrontPressure
        {
            get
            {
                return this._superchargeFrontPressure;
            }
            internal set
            {

                this._superchargeFrontPressure = value;
            }
        }

        public float PistonPosition
        {
            get
            {
                return this._pistonPosition;
            }
            private set
            {
                this._pistonPosition = value;
            }
        }

        public float IPMH_kPa_InnerPType
        {
            get
            {
                return this._IPMH_kPa_OrgPType;
            }
            internal set
            {
                this._IPMH_kPa_OrgPType = value;
            }
        }

        public float ExtAPressure
        {
            get
            {
                return this._extAPressure;
            }
            internal set
            {
                this._extAPressure = value;
            }
        }

        public float ExtBPressure
        {
            get
            {
                return this._extBPressure;
            }
            private set
            {
                this._extBPressure = value;
            }
        }

        public float Atmosphere
        {
            get
            {
                return this._atmosphere;
            }
            internal set
            {
                this._atmosphere = value;
            }
        }

        public byte AtmReferenceValue
        {
            get
            {
                return this._atmosphereRef;
            }
            private set
            {
                this._atmosphereRef = value;
            }
        }

        /// <summary>
        /// No range check is made; a byte with no matching member still casts and yields an unnamed
        /// enum value.
        /// </summary>
        public ATMReferenceType ATMReferenceType
        {
            get
            {
                return (ATMReferenceType)this.AtmReferenceValue;
            }
        }

        public byte SwitchByte
        {
            get
            {
                return this._switchByte;
            }
            private set
            {
                this._switchByte = value;
            }
        }

        public float SwitchActionValue
        {
            get
            {
                return this._SwitchActionValue;
            }
            private set
            {
                this._SwitchActionValue = value;
            }
        }

        public float ExternalVentValveOpendRatio
        {
            get => this._ExtVentValveOpenedRatio;
            private set => this._ExtVentValveOpenedRatio = value;
        }

        public byte ExpanderInfo
        {
            get
            {
                return this._ExpanderInfo;
            }
            private set
            {
                this._ExpanderInfo = value;
            }
        }

        /// <summary>
        /// Bit 0 of ExpanderInfo. For 0x35, bits 0 and 2 are set, so this and IsBoardStopOutput are
        /// true and the other two flags are false.
        /// </summary>
        public bool ExpanderByCtrlBoard
        {
            get
            {
                return (this.ExpanderInfo & 0x01) == 0x01;
            }
        }

        public bool ExpanderValveRuningState
        {
            get
            {
                return (this.ExpanderInfo & 0x02) == 0x02;
            }
        }

        public bool IsBoardStopOutput
        {
            get
            {
                return (this.ExpanderInfo & 0x04) == 0x04;
            }
        }

        public bool ExpanderPistonPositionIsOffline
        {
            get
            {
                return (this.ExpanderInfo & 0x08) == 0x08;
            }
        }

        /// <summary>
        /// The high nibble shifted down, so the range is 0 to 15; 0x35 gives error code 3.
        /// </summary>
        public int ExpanderErrorCode
        {
            get
            {
                return this.ExpanderInfo >> 4;
            }
        }

        public byte ExpanderStep
        {
            get
            {
                return this._ExpanderStep;
            }
            private set
            {
                this._ExpanderStep = value;
            }
        }

        public bool IsToolTrans
        {
            get
            {
                return this._IsToolTrans;
            }
            set
            {
                this._IsToolTrans = value;
            }
        }

        public LiquidBoardLivedataException Exception
        {
            get
            {
                return this._exception;
            }
            private set
            {
                this._exception = value;
            }
        }

        /// <summary>
        /// Shares its name with its type. In TryParse, CalibrationLiveData.Parse binds to the
        /// type's static method while the argument binds to this property.
        /// </summary>
        private static CalibrationLiveData CalibrationLiveData
        {
            get
            {
                return _CalibrationLiveData;
            }
        }

        /// <summary>
        /// Returns the shared static object, so its values are those of the last Calibration frame
        /// parsed by any TryParse call, which may be newer than this struct.
        /// </summary>
        public CalibrationLiveData CalibrationData
        {
            get
            {
                return _CalibrationLiveData;
            }
        }

        private static VoltageLiveData VoltageLiveData
        {
            get
            {
                return _VoltageLiveData;
            }
        }

        public VoltageLiveData VoltageData
        {
            get
            {
                return _VoltageLiveData;
            }
        }

        private static TemperatureLiveData TemperatureLiveData
        {
            get
            {
                return _TemperatureLiveData;
            }
        }

        public TemperatureLiveData TemperatureData
        {
            get
            {
                return _TemperatureLiveData;
            }
        }

        private static CurrentLiveData CurrentLiveData
        {
            get
            {
                return _CurrentLiveData;
            }
        }

        public CurrentLiveData CurrentData
        {
            get
            {
                return _CurrentLiveData;
            }
        }

        private static CtrlInformationLiveData CtrlInformation
        {
            get
            {
                return _CtrlInformation;
            }
        }

        public CtrlInformationLiveData CtrlInformationData
        {
            get
            {
                return _CtrlInformation;
            }
        }

        /// <summary>
        /// Bit 0 of ModulesStatus. With 0x05, IPMH and EPMA read online and every other module
        /// reads offline.
        /// </summary>
        public bool IPMHOnline
        {
            get
            {
                return ((ModulesStatus & 0x01) == 0x01);
            }
        }

        public bool IPMLOnline
        {
            get
            {
                return (ModulesStatus & 0x02) == 0x02;
            }
        }

        public bool EPMAOnline
        {
            get
            {
                return (ModulesStatus & 0x04) == 0x04;
            }
        }

        public bool EPMBOnline
        {
            get
            {
                return (ModulesStatus & 0x08) == 0x08;
            }
        }

        public bool HighBarmometerOnline
        {
            get
            {
                return (ModulesStatus & 0x10) == 0x10;
            }
        }

        public bool LowBarmometerOnline
        {
            get
            {
                return (ModulesStatus & 0x20) == 0x20;
            }
        }

        public bool HPBoosterOnline
        {
            get
            {
                return (ModulesStatus & 0x40) == 0x40;
            }
        }

        /// <summary>
        /// A CtrlModuleChanging status with progress from 0 to 100 is treated as a module switch. The byte
        /// is never below 0, so only the upper bound matters.
        /// </summary>
        public bool IsCtrlModuleChanging
        {
            get
            {
                return (this.CtrlStatus == ControllerRunningStatus.CtrlModuleChanging)
                    && (this.CtrlExecutingProgress >= 0) && (this.CtrlExecutingProgress <= 100);
            }
        }

        public bool IsFrontDoorOpened
        {
            get
            {
                return this.Exception.IsFrontDoorOpened;
            }
        }

        /// <summary>
        /// Returns 0 or 1. For SwitchByte 0x05 the level is 1, and SwitchingValueType is (0x05
        /// &gt;&gt; 1) &amp; 0x03 = 2.
        /// </summary>
        public byte SwitchTestSignalLevel
        {
            get
            {
                return (byte)(this.SwitchByte & 0x01);
            }
        }

        public SwitchingValueType SwitchingValueType
        {
            get
            {
                return (SwitchingValueType)((this.SwitchByte >> 1) & 0x03);
            }
        }

        /// <summary>
        /// True only when the status is Control and ZeroState casts to Stabled; ZeroState itself
        /// can only hold the members numbered 0 or 1.
        /// </summary>
        public bool IsAutoZeroConditionMatched
        {
            get
            {
                return ((this.ZeroState == ZeroPointState.Stabled) && (this.CtrlStatus == ControllerRunningStatus.Control));
            }
        }

        /// <summary>
        /// Produces 1 when the status is Control and progress is exactly 100, otherwise 0, and
        /// casts that to ZeroPointState. Progress 99 in Control gives 0.
        /// </summary>
        public ZeroPointState ZeroState
        {
            get
            {
                int isAutoZero = (this.CtrlStatus == ControllerRunningStatus.Control) && (this.CtrlExecutingProgress == 100) ? 1 : 0;
                return (ZeroPointState)isAutoZero;
            }
        }

        /// <summary>
        /// Reads the shared CtrlInformation object, so it reflects the last ControlInformation
        /// frame parsed rather than this struct's frame. An output of 0 or less counts as not
        /// running.
        /// </summary>
        public bool IsPumpRunning
        {
            get
            {
                return CtrlInformation.PumpSourceOutput > 0;
            }
        }

        /// <summary>
        /// Bit 0 of OpenCloseValves from the same shared object; being static, it needs no
        /// instance.
        /// </summary>
        public static bool IsIsolationValveOn
        {
            get
            {
                return ((CtrlInformation.OpenCloseValves & 0x01) == 0x01 ? 1 : 0) == 1;
            }
        }

        /// <summary>
        /// Builds a new array on each call, IPMH first, then IPML.
        /// </summary>
        public bool[] IPMOnlineStatuses
        {
            get
            {
                return new bool[2]
                {
                    this.IPMHOnline,
                    this.IPMLOnline
                };
            }
        }

        /// <summary>
        /// Holds EPMA only; EPMB's bit is exposed through EPMBOnline but is not part of this array.
        /// </summary>
        public bool[] EPMOnlineStatuses
        {
            get
            {
                return new bool[] { this.EPMAOnline };
            }
        }

        #endregion

        #region method

        #region static

        /// <summary>
        /// Always assigns a fresh struct to live and returns false if anything throws, such as a
        /// null block or an index past the end of a short one. In that case live keeps whatever
        /// fields were set before the failure.
        /// </summary>
        public static bool TryParse(byte[] block, out LiquidBoardLiveData live)
        {
            bool result = true;
            live = new LiquidBoardLiveData();
            try
            {
                int index = 0;
                // Header offsets that index reaches: 0 type, 1 status, 2 progress, 3 auto flag and
                // module index, 4 module bits, 5 raw pressure, 9 pressure type, 10 pressure, 14
                // target, 18 to 45 seven floats, 46 atmosphere reference, 47 switch byte, 48 and
                // 52 two floats, 56 and 57 expander bytes, 58 exception bytes, 64 type-specific
                // payload.
                live.LiveDataType = (LiquidBoardLiveDataType)block[index++];
                live.CtrlStatus = (ControllerRunningStatus)block[index++];
                live.CtrlExecutingProgress = block[index++];
                byte temp = block[index++];
                // Bit 7 is the auto flag and bits 0-6 the index. 0x83 gives index 3 with auto on,
                // and 0x03 gives the same index with auto off.
                live.CurrentCtrlModuleIndex = (byte)(temp & ~0x80);
                live.IsCtrlModuleAuto = ((temp & 0x80) == 0x80 ? 1 : 0) == 1;

                // Must be set before the exception record is built, because that record takes the
                // online flags derived from this byte.
                live.ModulesStatus = block[index++];
                live.CurrentCtrlModulePressureRaw = block.ToSingle(index, false);
                index += 4;
                live.CtrllingPressureType = (PressureType)block[index++];

                live.Pressure = block.ToSingle(index, false);
                index += 4;
                live.Target = block.ToSingle(index, false);
                index += 4;

                live.PumpSourcePressure = block.ToSingle(index, false);
                index += 4;
                live.SuperchargeFrontPressure = block.ToSingle(index, false);
                index += 4;
                live.PistonPosition = block.ToSingle(index, false);
                index += 4;

                live.IPMH_kPa_InnerPType = block.ToSingle(index, false);
                index += 4;
                live.ExtAPressure = block.ToSingle(index, false);
                index += 4;
                live.ExtBPressure = block.ToSingle(index, false);
                index += 4;

                live.Atmosphere = block.ToSingle(index, false);
                index += 4;
                live.AtmReferenceValue = block[index++];

                live.SwitchByte = block[index++];
                live.SwitchActionValue = block.ToSingle(index, false);
                index += 4;
                live.ExternalVentValveOpendRatio = block.ToSingle(index, false);
                index += 4;
                live.ExpanderInfo = block[index++];
                live.ExpanderStep = block[index++];

                // When the diagnosis test switch is on, configured bytes replace the frame's six
                // exception bytes. Index still steps past those frame bytes, so the payload offset
                // stays 64.
                byte[] exceptionData = new byte[6];
                if (IXVOTRA.Common.ConfigDefine.DiagnosisTest)
                    Array.Copy(IXVOTRA.Common.ConfigDefine.DiagnosisTestExceptionBytes, 0, exceptionData, 0, exceptionData.Length);
                else
                    Array.Copy(block, index, exceptionData, 0, exceptionData.Length);

                live.Exception = new LiquidBoardLivedataException(exceptionData,
                    live.IPMHOnline, live.IPMLOnline, live.EPMAOnline, live.EPMBOnline);
                index += 6;
                // The first byte chooses which shared object receives the payload from offset 64.
                // An unknown type leaves all of them unchanged and the call still returns true.
                switch (live.LiveDataType)
                {
                    case LiquidBoardLiveDataType.Calibration:
                        CalibrationLiveData.Parse(CalibrationLiveData, block, index);
                        index += 16;
                        break;
                    case LiquidBoardLiveDataType.Voltage:
                        VoltageLiveData.Parse(VoltageLiveData, block, index);
                        index += 32; //4x8
                        break;
                    case LiquidBoardLiveDataType.Temperature:
                        TemperatureLiveData.Parse(TemperatureLiveData, block, index);
                        index += 20; //4x5
                        break;
                    case LiquidBoardLiveDataType.Current:
                        CurrentLiveData.Parse(CurrentLiveData, block, index);
                        index += 32; //4x8
                        break;
                    case LiquidBoardLiveDataType.ControlInformation:
                        CtrlInformationLiveData.Parse(CtrlInformation, block, index);
                        index += 41; //4x10+1
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Taking the struct by ref avoids copying it. Writes twenty header fields, with the
        /// exception rendered by its own ToString, then a payload suffix for the frame's type read
        /// from the shared static objects, so the suffix shows the latest parsed values for that
        /// type. If the header formatting throws, the result is null; if only the suffix throws,
        /// the header alone is returned.
        /// </summary>
        public static string LiquidLiveDataToString(ref LiquidBoardLiveData live)
        {
            string result = null;
            try
            {
                result = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18},{19}",
                    live.LiveDataType, live.CtrlStatus, live.CtrlExecutingProgress, live.IsCtrlModuleAuto, live.CurrentCtrlModuleIndex, live.ModulesStatus, live.CurrentCtrlModulePressureRaw,
                    live.CtrllingPressureType, live.Pressure, live.Target,
                    live.PumpSourcePressure, live.SuperchargeFrontPressure, live.PistonPosition,
                    live.ExtAPressure, live.ExtBPressure,
                    live.Atmosphere, live.AtmReferenceValue,
                    live.SwitchByte, live.SwitchActionValue,
                    live.Exception.ToString());

                string dataString = null;
                // An unknown type leaves dataString null, and appending null to a string adds
                // nothing.
                switch (live.LiveDataType)
                {
                    case LiquidBoardLiveDataType.Calibration:
                        dataString = string.Format(",{0},{1},{2},{3}",
                            CalibrationLiveData.IPMHRaw_kPa, CalibrationLiveData.IPMLRaw_kPa,
                            CalibrationLiveData.PumpSourcePinRaw, CalibrationLiveData.SuperchargeFrontPctlRaw);
                        break;
                    case LiquidBoardLiveDataType.Voltage:
                        dataString = string.Format(",{0},{1},{2},{3},{4},{5},{6},{7}",
                            VoltageLiveData.PowerVoltage, VoltageLiveData.P24V, VoltageLiveData.P12V, VoltageLiveData.P7V, VoltageLiveData.P5VForCtrlingModule,
                            VoltageLiveData.P7VForExtModule, VoltageLiveData.P5V, VoltageLiveData.Grating5V);
                        break;
                    case LiquidBoardLiveDataType.Temperature:
                        dataString = string.Format(",{0},{1},{2},{3},{4}",
                            TemperatureLiveData.CtrlBoardTemperature, TemperatureLiveData.SensorValveTerminalTemperature, TemperatureLiveData.PumpTemperature,
                            TemperatureLiveData.McuTem, TemperatureLiveData.AdTem);
                        break;
                    case LiquidBoardLiveDataType.Current:
                        dataString = string.Format(",{0},{1},{2},{3},{4},{5},{6},{7}",
                            CurrentLiveData.PumpCurrent, CurrentLiveData.IsolationValveCurrent,
                            CurrentLiveData.LinValveCurrent, CurrentLiveData.LoutValveCurrent, CurrentLiveData.HinValveCurrent, CurrentLiveData.HoutValveCurrent,
                            CurrentLiveData.PinExcitationCurrent, CurrentLiveData.PctlExcitationCurrent);
                        break;
                    case LiquidBoardLiveDataType.ControlInformation:
                        dataString = string.Format(",{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
                            CtrlInformation.ControlPMLPressure, CtrlInformation.ControlPMHPressure,
                            CtrlInformation.OpenCloseValves, CtrlInformation.ControlValveVinL, CtrlInformation.ControlValveVoutL, CtrlInformation.ControlValveVinH,
                            CtrlInformation.ControlValveVoutH, CtrlInformation.PumpSourceOutput, CtrlInformation.PistonOutput, CtrlInformation.PumpSpeed,
                            CtrlInformation.PistonSpeed);
                        break;
                    default:
                        break;
                }
                result += dataString;
            }
            catch (Exception)
            {
            }

            return result;
        }

        #endregion

        #region override with LiveDataInterface

        /// <summary>
        /// Explicit ILiveData members, reachable only through the interface. Float and byte values
        /// widen to double or int, and Supply maps to SuperchargeFrontPressure.
        /// </summary>
        ControllerRunningStatus ILiveData.ControlStatus => CtrlStatus;
        PressureType ILiveData.ControllingPressureType => CtrllingPressureType;
        int ILiveData.ControlExecutinngProgress => CtrlExecutingProgress;
        double ILiveData.Pressure_kPa => Pressure;
        double ILiveData.Target_kPa => Target;
        double ILiveData.Supply_kPa => SuperchargeFrontPressure;
        /// <summary>
        /// The frame carries no such value; NaN is returned instead.
        /// </summary>
        double ILiveData.VSupply_kPa => double.NaN;
        /// <summary>
        /// Atmosphere is reported as the absolute barometric reading.
        /// </summary>
        double ILiveData.BPMPressure_kPa_Abs => Atmosphere;

        float ILiveData.ExternalVentValveOpendRatio => ExternalVentValveOpendRatio;

        #endregion

        #endregion
    }
}

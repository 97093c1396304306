/*
 * Holds what is known about one pressure control board: its firmware and hardware versions, a
 * board category derived from the firmware version, supply-port pressure limits, slew-rate bounds,
 * module enable flags and front-door protection settings. The constructor stores both versions and
 * then derives BoardCategory through ParseCategory. The CRC code and build time start empty and
 * are filled in afterwards only through SetFirmwareMoreInfo. Almost every other member is a plain
 * settable value with a default; the only one that adjusts its input is the lower supply-ability
 * setter, which clamps negatives to zero.
 */
using IXVOTRA.Common.Enum;
using Obdalio.DotNetEx;
using System;
using Obdalio.Core;

namespace IXVOTRA.BLL.Controller.Board
{
    public class ControlBoardFeature
    {
        /// <summary>
        /// Chains to the main constructor with the default versions, so BoardCategory is still
        /// produced by ParseCategory, here from XVersion.Default.
        /// </summary>
        public ControlBoardFeature() : this(XVersion.Default, XHardwareVersion.Default) { }

        public ControlBoardFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion)
        {
            this.FirmwareVersion = firmwareVersion;
            this.HardwareVersion = hardwareVersion;

            // FirmwareVersion has a private setter, so in this class the category is derived only
            // here; subclasses can still overwrite BoardCategory through its protected setter.
            this.BoardCategory = ParseCategory(firmwareVersion);
        }

        /// <summary>
        /// The constructor body runs after this initializer, so the version passed in always
        /// replaces this default.
        /// </summary>
        public XVersion FirmwareVersion { get; private set; } = XVersion.Default;

        public XHardwareVersion HardwareVersion { get; private set; } = XHardwareVersion.Default;

        /// <summary>
        /// Stays empty unless SetFirmwareMoreInfo is called on this instance.
        /// </summary>
        public string FirmwareCrcCheckCode { get; private set; } = string.Empty;
        public string FirmwareBuildTime { get; private set; } = string.Empty;

        public ControlBoardCategory BoardCategory { get; protected set; }

        private PressureMedium _Medium = PressureMedium.Gas;
        public PressureMedium Medium
        {
            get { return _Medium; }
            set { _Medium = value; }
        }

        public bool IsSupplyExternalPMControl
        {
            get
            {
                // Only the two CPPI_DOUBLE_LOW "B" categories report external pressure-module
                // control; every other category, Unkown included, gets false.
                if (this.BoardCategory == ControlBoardCategory.CPPI_DOUBLE_LOW_V01_B
                    || this.BoardCategory == ControlBoardCategory.CPPI_DOUBLE_LOW_V02_B)
                {
                    return true;
                }

                return false;
            }
        }

        private double _PressureSupplyAbility_Lower_kPa_Abs = 0;

        /// <summary>
        /// 供源口的压力能力的下限（绝对值）
        ///     单位：千帕（kPa）
        /// </summary>
        public double PressureSupplyAbility_Lower_kPa_Abs
        {
            get { return _PressureSupplyAbility_Lower_kPa_Abs; }
            // Only negatives are corrected: for example -5 is stored as 0. There is no upper
            // bound, and no check against PressureSupplyAbility_Upper_kPa_Abs.
            set
            {
                #region 规范数据边界

                //检查数据与边界
                if (value < 0)
                {
                    value = 0;
                }

                #endregion

                _PressureSupplyAbility_Lower_kPa_Abs = value;
            }
        }

        private double _PressureSupplyAbility_Upper_kPa_Abs = 100100;

        /// <summary>
        /// 供源口的压力能力的上限（绝对值）
        /// </summary>
        public double PressureSupplyAbility_Upper_kPa_Abs
        {
            get { return _PressureSupplyAbility_Upper_kPa_Abs; }
            // Stores the value unchecked, so it can end up below the lower limit or negative.
            set
            {
                _PressureSupplyAbility_Upper_kPa_Abs = value;
            }
        }

        /// <summary>
        /// These two bounds are only stored here; nothing in this class keeps Min below Max.
        /// </summary>
        public double SlewRatekPaPerSecond_Max { get; set; } = 7100;

        public double SlewRatekPaPerSecond_Min { get; set; } = 0.001;

        public PressureUnit NominalControlPressureUnit { get; set; } = PressureUnit.kPa;
        public PressureType NominalControlPressurePType { get; set; } = PressureType.Gauge;

        private bool _HPMEnable = true;
        /// <summary>
        /// 高压模块状态
        /// </summary>
        public bool IPMHEnable
        {
            get
            {
                return this._HPMEnable;
            }
            set
            {
                _HPMEnable = value;
            }
        }

        private bool _LPMEnable = true;
        /// <summary>
        ///低压模块状态
        /// </summary>
        public bool IPMLEnable
        {
            get
            {
                return this._LPMEnable;
            }
            set
            {
                _LPMEnable = value;
            }
        }

        /// <summary>
        /// Both supply limits default to NaN. Every comparison with NaN is false, so readers must
        /// test double.IsNaN before using them.
        /// </summary>
        public double SupplySourceUpperLimit_kPa { get; set; } = Double.NaN;

        public bool DeadBandSelfAdaptiveEnable { get; set; } = false;

        public double SupplySourceTestUpperLimit_kPa { get; set; } = Double.NaN;

        /// <summary>
        /// 标称的控制压力-下限（表压）-单位：千帕（kPa）
        /// </summary>
        public double NominalControlPressureLower { get; set; }

        /// <summary>
        /// 标称的控制压力-上限（表压）-单位：千帕（kPa）
        /// </summary>
        public double NominalControlPressureUpper { get; set; }

        private double _ExternalPressureModuleContrableRange_LowLimit_kPa = 6000;

        public double ExternalPressureModuleContrableRange_LowLimit_kPa
        {
            get { return _ExternalPressureModuleContrableRange_LowLimit_kPa; }
            set { _ExternalPressureModuleContrableRange_LowLimit_kPa = value; }
        }

        private double _ExternalPressureModuleContrableRange_HighLimit_kPa = 70000;

        public double ExternalPressureModuleContrableRange_HighLimit_kPa
        {
            get { return _ExternalPressureModuleContrableRange_HighLimit_kPa; }
            set { _ExternalPressureModuleContrableRange_HighLimit_kPa = value; }
        }


        /// <summary>
        /// 是否支持电子减压器快速排空
        /// </summary>
        public bool IsSupportElectronicDecompressorShootThrough { get; set; } = false;

        /// <summary>
        /// 管路放空阀是否打开（否/是）
        /// </summary>
        public bool ElectronicDecompressorShootThrough { get; set; } = false;

        #region 前门保护

        /// <summary>
        /// 前门保护是否支持
        /// </summary>
        public bool FrontDoor_CheckEnable { get; set; } = false;

        /// <summary>
        /// 前门保护-检测延迟时间，单位：毫秒（ms）
        /// </summary>
        public int FrontDoor_DampingWithMilliseconds { get; set; } = 1000;

        /// <summary>
        /// 前门保护-打开等待时间，单位：秒（s）
        /// </summary>
        public int FrontDoor_OpenWaitingTimeSeconds { get; set; } = 10;

        #endregion

        /// <summary>
        /// Turns the firmware's Category text into the enum by replacing each '-' with '_' and
        /// parsing case-insensitively. For example "cppi-double-low-v01-b" becomes
        /// "cppi_double_low_v01_b", which matches CPPI_DOUBLE_LOW_V01_B. An invalid version, an
        /// empty category or any parse exception gives Unkown.
        /// </summary>
        public static ControlBoardCategory ParseCategory(XVersion firmwareVersion)
        {
            ControlBoardCategory boardCategory = ControlBoardCategory.Unkown;

            try
            {
                if (XVersion.IsValid(firmwareVersion)
                    && !string.IsNullOrEmpty(firmwareVersion.Category))
                {
                    string cateStr = firmwareVersion.Category.Replace("-", "_");
                    boardCategory = (ControlBoardCategory)Enum.Parse(typeof(ControlBoardCategory), cateStr, true);
                }
            }
            catch (Exception ex)
            {
            }
            return boardCategory;
        }

        /// <summary>
        /// A null feature is ignored without error. Otherwise both strings are stored exactly as
        /// given, because the properties have private setters and this is the only way to set them
        /// from outside.
        /// </summary>
        public static void SetFirmwareMoreInfo(ControlBoardFeature feature, string crcCheck, string buildTimeStr)
        {
            if (feature != null)
            {
                feature.FirmwareCrcCheckCode = crcCheck;
                feature.FirmwareBuildTime = buildTimeStr;
            }
        }
    }
}

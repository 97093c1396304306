/*
 * Holds the controller's configuration types. ControllerHelper applies height and tare corrections
 * in both directions. ControlOption groups the control settings, and ControlStabilityOption turns
 * module span into stability tolerances. SetpointLimits keeps gauge kPa bounds clamped by a
 * SetpointLimitsOption and reports them in a chosen pressure type and unit. Gauge and absolute
 * values differ by a fixed 100 kPa throughout, and absolute results are floored at zero. Cloning
 * uses a JSON round trip for ControlOption and SetpointLimits, and a memberwise copy for the
 * others.
 */
using System;
using System.Collections.Generic;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.Common.Enum;
using Obdalio.Business.Config;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.DotNetEx;
using static IXVOTRA.BLL.Controller.Calculator.SetpointRangeCalculator;
using Obdalio.Business.ProcessFunctions;

namespace IXVOTRA.BLL.Controller
{
    public static class ControllerHelper
    {
        /// <summary>
        /// 返回控制器内（正常模式：绝压；工厂模式：内部单位 绝压）目标压力的反补偿（绝压）
        /// </summary>
        public static double CalculateReverseCorrectedValue_kPa_ForHeightAndTare(bool isLiquid, PressureType pType, PressureFunctionalItem pFuncItem, double target_kPa, double atmosphere_kPa_Abs)
        {
            // Turns a target into the value the controller needs. It undoes the height correction
            // first and then adds the tare, the reverse order of
            // CalculateForwardCorrectedValue_kPa_ForHeightAndTare. With no functional item, the
            // target is returned unchanged.
            double correctValue_kPa = target_kPa;

            if (pFuncItem == null) return correctValue_kPa;


            // 高度补偿相关计算
            HeightCorrectionConfig heightCfg = pFuncItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
            if (heightCfg.Enable)
            {
                //计算高度补偿的温度
                TemperatureUnit temperatureUnit = heightCfg.TemperatureUnit as TemperatureUnit;
                if (temperatureUnit == null)
                    temperatureUnit = TemperatureUnit.C;

                double temperature_C = TemperatureUnit.ConvertToCelsius(heightCfg.TemperatureValue, temperatureUnit);

                bool pTypeIsAbsolute = pType == PressureType.Absolute;
                // The last argument is true for every pressure type other than Absolute.
                correctValue_kPa = HeightCorrection.CalculateReverseHeightCorrection(isLiquid, pType,
                   correctValue_kPa, heightCfg.GetDensity_SI(), heightCfg.GetGravity_SI(),
                   heightCfg.GetHeight_SI(), temperature_C,
                   atmosphere_kPa_Abs, !pTypeIsAbsolute);
            }

            //补偿
            TareConfig tareConfig = pFuncItem.FuncMgr.configHelper.GetTareConfig();

            if (tareConfig.Enable)
            {
                // For example, a target of 50 after height correction and a tare of 2 give 52.
                correctValue_kPa = correctValue_kPa + tareConfig.TareValue;
            }
            return correctValue_kPa;
        }


        /// <summary>
        /// 返回控制器内（绝压）压力值（将模组值减去高度补偿和前级补偿）
        /// </summary>
        public static double CalculateForwardCorrectedValue_kPa_ForHeightAndTare(bool isLiquid, PressureType pType, PressureFunctionalItem pFuncItem, double value_kPa, double atmosphere_kPa_Abs)
        {
            // Mirrors the reverse method. It subtracts the tare first, then applies the forward
            // height correction, so that a value passed through both methods returns to roughly
            // where it started.
            double correctValue_kPa = value_kPa;
            if (pFuncItem == null) return correctValue_kPa;

            //计算前级补偿
            TareConfig tareConfig = pFuncItem.FuncMgr.configHelper.GetTareConfig();

            if (tareConfig.Enable)
            {
                correctValue_kPa -= tareConfig.TareValue;
            }

            // 高度补偿相关计算
            HeightCorrectionConfig heightCfg = pFuncItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
            if (heightCfg.Enable)
            {
                //计算高度补偿的温度
                TemperatureUnit temperatureUnit = heightCfg.TemperatureUnit as TemperatureUnit;
                if (temperatureUnit == null)
                    temperatureUnit = TemperatureUnit.C;

                double temperature_C = TemperatureUnit.ConvertToCelsius(heightCfg.TemperatureValue, temperatureUnit);

                bool pTypeIsAbsolute = pType == PressureType.Absolute;

                correctValue_kPa = HeightCorrection.CalculateHeightCorrection(isLiquid, pType,
                   correctValue_kPa, heightCfg.GetDensity_SI(), heightCfg.GetGravity_SI(),
                   heightCfg.GetHeight_SI(), temperature_C,
                   atmosphere_kPa_Abs, !pTypeIsAbsolute);
            }
            return correctValue_kPa;
        }

        /// <summary>
        /// 判断放空配置能否支持零点
        /// </summary>
        public static bool CheckSetpointRangeInfoSupportZeroInput(ControlOption ctrlOption, SetpointRangeInfo setpointRangeInfo)
        {
            // Returns true only when limits are enabled, the pressure type is not absolute, the
            // range unit's type is ENGLISH, and the range lies wholly on one side of zero in kPa.
            // For example, an Lrv of 5 gives a positive kPa value and so true; a range from -5 to
            // 5 gives false.
            bool isInfoSupportZero = false;
            if (ctrlOption.SetpointLimits.Enabled &&
                ctrlOption.PressureType != PressureType.Absolute &&
                setpointRangeInfo.PUnit.PUnitType == PressureUnitType.ENGLISH &&
                (PressureUnit.ConverttoKPa(setpointRangeInfo.Lrv, setpointRangeInfo.PUnit) > 0 ||
                PressureUnit.ConverttoKPa(setpointRangeInfo.Urv, setpointRangeInfo.PUnit) < 0))
            {
                isInfoSupportZero = true;
            }

            return isInfoSupportZero;
        }
    }

    /// <summary>
    /// 控制器配置选项
    /// </summary>
    public class ControlOption : ICloneable
    {
        private PressureType _PressureType = PressureType.Gauge;

        public PressureType PressureType
        {
            get
            {
                return _PressureType;
            }
            set
            {
                // Unknown is stored as Gauge, so the getter never returns Unknown.
                _PressureType = value == PressureType.Unknown ? PressureType.Gauge : value;
            }
        }

        /// <summary>
        /// The control and vent slew rates both start at the class's 10000 kPa/s maximum, with the
        /// maximum rate enabled.
        /// </summary>
        public SlewRateOption ControlSlewRateOption
        {
            get;
            set;
        } = new SlewRateOption(SlewRateOption.MAXRATE_KPA_SEC);


        public SlewRateOption VentSlewRateOption
        {
            get;
            set;
        } = new SlewRateOption(SlewRateOption.MAXRATE_KPA_SEC);

        /// <summary> 量程选取方式（自动 / 手动）</summary>
        private RangeSelectionMode _RangeSelectionMode = RangeSelectionMode.Auto;
        /// <summary> 用来选取主量程方式（自动/手动）</summary>
        public RangeSelectionMode RangeSelectionMode
        {
            get
            {
                return _RangeSelectionMode;
            }
            set
            {
                _RangeSelectionMode = value;
            }
        }


        /// <summary> 控制器模式 </summary>
        private ControlWorkingPattern _ControllerMode = ControlWorkingPattern.Custom;
        /// <summary> 控制器模式 </summary>
        public ControlWorkingPattern ControllerMode
        {
            get
            {
                return _ControllerMode;
            }
            set
            {
                _ControllerMode = value;
            }
        }


        /// <summary> 稳定性选项(含稳定时间、稳定大幅值) </summary>
        private ControlStabilityOption _StabilityOption = new ControlStabilityOption();
        /// <summary> 稳定性选项(含稳定时间、稳定大幅值) </summary>
        public ControlStabilityOption StabilityOption { get => _StabilityOption; set => _StabilityOption = value; }

        /// <summary> 气体放空至大气限制压力kPa </summary>
        private double _AutoVentPressurekPa = 100;
        /// <summary> 气体放空至大气限制压力kPa </summary>
        public double AutoVentPressurekPa
        {
            get
            {
                return _AutoVentPressurekPa;
            }
            set
            {
                _AutoVentPressurekPa = value;
            }
        }

        /// <summary> 液体开放级零点选项 </summary>
        public GasLiquidSeparatorOption GasLiquidSeparatorOption { get; set; } = new GasLiquidSeparatorOption();

        /// <summary> 液体零点自动回归选项 </summary>
        public ZeroReturnerOption ZeroReturnerOption { get; set; } = ZeroReturnerOption.GetDefaultOption(PressureMedium.Water, 500);


        private bool _IsAutoZero = false;
        /// <summary> 自动调零 </summary>
        public bool IsAutoZero
        {
            get
            {
                return _IsAutoZero;
            }
            set
            {
                _IsAutoZero = value;
            }
        }

        /// <summary> 设定点极限选项 </summary>
        private SetpointLimits _SetpointLimits = SetpointLimits.Empty;
        /// <summary> 设定点极限选项 </summary>
        public SetpointLimits SetpointLimits { get => _SetpointLimits; set => _SetpointLimits = value; }

        /// <summary> 放空转测量 </summary>
        public bool VentConvertMeasure_Enable { get; set; } = false;

        /// <summary> 放空转测量-放空停留时间s </summary>
        public int VentConvertMeasure_DwellSeconds { get; set; } = 120;

        /// <summary> 零点控制策略 </summary>
        private ZeroPointControlStrategy _ZeroPointCtrlStrategy = ZeroPointControlStrategy.NotUseZeroCtrl;
        /// <summary>
        /// 零点控制策略
        /// </summary>
        public ZeroPointControlStrategy ZeroPointCtrlStrategy
        {
            get
            {
                return _ZeroPointCtrlStrategy;
            }
            set
            {
                _ZeroPointCtrlStrategy = value;
            }
        }


        /// <summary> 气瓶、真空类型 </summary>
        private VesselVolumeType _VolumeType = VesselVolumeType.Adaption;

        /// <summary> 气瓶、真空类型 </summary>
        public VesselVolumeType VolumeType { get => _VolumeType; set => _VolumeType = value; }

        /// <summary> 固定气量 </summary>
        public double VolumeML_Fixed { get; set; } = 0;

        /// <summary> 系统大气压 差压场景的参考类型 </summary>
        private ATMReferenceType _ATMRefType = ATMReferenceType.InternalBMP;
        /// <summary> 系统大气压 差压场景的参考类型 </summary>
        public ATMReferenceType ATMRefType { get => _ATMRefType; set => _ATMRefType = value; }

        /// <summary> 系统大气压 固定绝对压力kPa </summary>
        public float FixedATMPV_kPa_Abs { get; set; } = 100;


        /// <summary> 静音控制选项，默认不开启 </summary>
        public bool MuteControlEnable { get; set; } = false;

        /// <summary> 油稳压至放空大气限制压力kPa </summary>
        public double OilZeroReturnerLimitPressurekPa { get; set; } = 60;

        /// <summary> 水稳压至放空大气限制压力kPa </summary>
        public double WaterZeroReturnerLimitPressurekPa { get; set; } = 500;

        /// <summary> 工作压力介质 </summary>
        public PressureMedium PressureMedium { get; set; }

        /// <summary> 源表萃取时目标源表压力是标准值还是源表 </summary>
        public SetPointStrategy SetPointStrategy { get; set; } = SetPointStrategy.SourceMeasure;

        /// <summary> 需要界面展示的一些控制信息，也属于控制条件的一部分 </summary>
        public List<string> AuxiliaryInfo { get; set; } = new List<string>();

        /// <summary>
        /// The limits start disabled, with bounds taken from the board's absolute supply range; see
        /// the three-argument SetpointLimits constructor. The medium comes from the feature.
        /// </summary>
        public ControlOption(ControlBoardFeature feature)
        {
            SetpointLimits = new SetpointLimits(false, feature.PressureSupplyAbility_Lower_kPa_Abs, feature.PressureSupplyAbility_Upper_kPa_Abs);
            PressureMedium = feature.Medium;
        }

        /// <summary> 根据介质获取稳压大气限制压力kPa </summary>
        public double ZeroReturnerLimitPressurekPa
        {
            get
            {
                // Water uses the water limit (default 500); every other medium uses the oil limit
                // (default 60).
                if (PressureMedium == PressureMedium.Water)
                    return WaterZeroReturnerLimitPressurekPa;

                return OilZeroReturnerLimitPressurekPa;
            }
        }


        public ControlOption() { }

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public ControlOption Clone()
        {
            // Newtonsoft's PopulateObject fills an existing non-null member object in place.
            // Giving the copy its own SetpointLimits therefore keeps the JSON from being written
            // into the shared SetpointLimits.Empty, which the field initializer would otherwise
            // hold.
            var copy = new ControlOption { SetpointLimits = new SetpointLimits() };
            Newtonsoft.Json.JsonConvert.PopulateObject(Newtonsoft.Json.JsonConvert.SerializeObject(this), copy);
            return copy;
        }
        #endregion
    }


    /// <summary>
    /// 控制稳定性
    /// </summary>
    public class ControlStabilityOption : ICloneable
    {
        /// <summary> 稳定时间（秒）</summary>
        private int _StabilityTimeSeconds = 5;
        /// <summary> 稳定时间（秒）</summary>
        public int StabilityTimeSeconds
        {
            get
            {
                return _StabilityTimeSeconds;
            }
            set
            {
                _StabilityTimeSeconds = value;
            }
        }

        /// <summary> 稳定容差百分比 </summary>
        private double _StablilityToleranceByFSPercent = 0.005;
        /// <summary> 稳定容差百分比 </summary>
        public double StablilityToleranceByFSPercent
        {
            get
            {
                return _StablilityToleranceByFSPercent;
            }
            set
            {
                _StablilityToleranceByFSPercent = value;
            }
        }

        /// <summary>大幅度变化判定裕量的单侧值（kPa为单位） </summary>
        private double _StablilityValuekPaInSingleSide;
        /// <summary> 大幅度变化判定裕量的的单侧值（kPa为单位） </summary>
        public double StablilityValuekPaInSingleSide { get => _StablilityValuekPaInSingleSide; set => _StablilityValuekPaInSingleSide = value; }


        /// <summary> 大幅度变化判定裕量是否指定为百分比 或者指订具体数值 </summary>
        private bool _IsStabilityValueInPercent = true;
        /// <summary>大幅度变化判定裕量是否指定为量程的百分比 或者指订具体数值 </summary>
        public bool IsStabilityValueInPercent { get => _IsStabilityValueInPercent; set => _IsStabilityValueInPercent = value; }


        /// <summary>
        /// 根据模组量程，返回大幅度变化判定裕量值
        /// </summary>
        public double GetStabilityValuekPaInSingleSide(double moduleSpan_kPa)
        {
            // In percent mode the tolerance is span × percent × 0.01; for example, a span of 1000
            // kPa at 0.005 % gives 0.05 kPa. Otherwise the fixed kPa value is used. Either way the
            // result is floored at 5e-05.
            double temp_StablilityValuekPaInSingleSide;
            if (IsStabilityValueInPercent)
                temp_StablilityValuekPaInSingleSide = moduleSpan_kPa * StablilityToleranceByFSPercent * 0.01;
            else
                temp_StablilityValuekPaInSingleSide = StablilityValuekPaInSingleSide;

            //返回无穷小
            return Math.Max(temp_StablilityValuekPaInSingleSide, 5e-05);
        }

        /// <summary>
        /// 根据模组量程，返回稳定判断是稳定的单侧变化值
        /// </summary>
        public double CalculateStabilityTolerancekPa(double moduleSpan_kPa)
        {
            // Always uses the percentage, whatever IsStabilityValueInPercent says, with the same
            // 5e-05 floor.
            return Math.Max(moduleSpan_kPa * StablilityToleranceByFSPercent * 0.01, 5e-05);
        }

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public ControlStabilityOption Clone()
        {
            return (ControlStabilityOption)MemberwiseClone();
        }

        #endregion
    }

    /// <summary>
    /// 设定点极限
    /// </summary>
    public class SetpointLimits : ICloneable
    {
        #region Equals/GetHashCode的实现

        public override int GetHashCode()
        {
            // Equals and GetHashCode keep the inherited behaviour; only the == and != operators
            // compare values.
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        #endregion

        #region 操作符 ==

        public static bool operator ==(SetpointLimits limits1, SetpointLimits limits2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (ReferenceEquals(limits1, null) || ReferenceEquals(limits2, null))
            {
                return ReferenceEquals(limits1, limits2);
            }

            // Compares Enabled and both gauge bounds with XMath.IsEqual. Option is not part of the
            // comparison.
            if (limits1.Enabled == limits2.enabled &&
                XMath.IsEqual(limits1._Upper_kPa, limits2._Upper_kPa) &&
                XMath.IsEqual(limits1._Lower_kPa, limits2._Lower_kPa))
            { return true; }

            return false;
        }

        public static bool operator !=(SetpointLimits limits1, SetpointLimits limits2)
        {
            return !(limits1 == limits2);
        }

        #endregion


        /// <summary> 设定点极限选项 </summary>
        public SetpointLimitsOption Option { get; set; }

        #region 静态字段/属性

        /// <summary> 空设定点极限 </summary>
        public static readonly SetpointLimits Empty = new SetpointLimits(false, double.NegativeInfinity, double.PositiveInfinity, PressureType.Gauge, SetpointLimitsOption.Empty);
        #endregion

        #region 公共字段/属性

        /// <summary> 设定点极限是否有效 </summary>
        private bool enabled;
        /// <summary> 设定点极限是否有效 </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        /// <summary> 下限（压力，kPa ，表压） </summary>
        private double _Lower_kPa;
        /// <summary> 下限（压力，kPa ，表压） </summary>
        [Newtonsoft.Json.JsonProperty]
        public double Lower_kPa
        {
            get
            {
                return _Lower_kPa;
            }
            private set
            {
                // Values below the option's lower limit are raised to it. With a null Option
                // nothing is clamped.
                if (Option != null && value < Option.LowerLimit_kPa) value = Option.LowerLimit_kPa;
                _Lower_kPa = value;
            }
        }

        /// <summary> 上限（压力，kPa ，表压） </summary>
        private double _Upper_kPa;
        /// <summary> 上限（压力，kPa ，表压） </summary>
        [Newtonsoft.Json.JsonProperty]
        public double Upper_kPa
        {
            get
            {
                return _Upper_kPa;
            }
            private set
            {
                // Any value outside the option's range, above or below it, is replaced by the
                // option's upper limit. For example, with an option range of 0 to 700 gauge, both
                // 900 and -50 are stored as 700.
                if (Option != null && (value < Option.LowerLimit_kPa || value > Option.UpperLimit_kPa)) value = Option.UpperLimit_kPa;
                _Upper_kPa = value;
            }
        }
        #endregion

        #region 构造函数

        #region 公共
        public SetpointLimits(bool enable, double lowerkPa, double upperkPa, PressureType pType, SetpointLimitsOption option)
        {
            // Option is assigned before the bounds because the private setters clamp against it.
            Option = option;
            Enabled = enable;

            SetLowerValue(lowerkPa, pType);
            SetUpperValue(upperkPa, pType);
        }


        /// <summary>
        /// 利用压力范围创建设定点极限
        /// </summary>
        /// <param name="enable">是否启用薄膜量程系统</param>
        /// <param name="pressureSupplyAbility_lower_kPa_abs">供气能力下限（单位绝压，kPa）</param>
        /// <param name="pressureSupplyAbility_upper_kPa_abs">供气能力上限（单位绝压，kPa）</param>
        public SetpointLimits(bool enable, double pressureSupplyAbility_lower_kPa_abs, double pressureSupplyAbility_upper_kPa_abs)
        {
            // The alarm bounds are infinite. For example, a supply range of 0 to 800 kPa absolute
            // is stored in the option as -100 to 700 gauge.
            Option = new SetpointLimitsOption(PressureType.Absolute, pressureSupplyAbility_lower_kPa_abs, pressureSupplyAbility_upper_kPa_abs, double.NegativeInfinity, double.PositiveInfinity);

            Enabled = enable;

            // The limits start equal to the option's own gauge bounds, so no clamping happens.
            SetLowerValue(Option.GetLowerLimitValue(PressureType.Gauge), PressureType.Gauge);
            SetUpperValue(Option.GetUpperLimitValue(PressureType.Gauge), PressureType.Gauge);
        }

        /// <summary>
        /// Leaves Option null, so the setters do not clamp, but GetSetpointLimits needs Option set.
        /// </summary>
        public SetpointLimits() { }
        #endregion

        #endregion

        #region 公共方法

        public static double ConvertValue_G_To_PType(double value_G, PressureType pType)
        {
            // Absolute adds 100 and floors at zero; for example, -150 gauge gives 0. Any other
            // type returns the value unchanged.
            if (pType == PressureType.Absolute)
            {
                double value_p = value_G + 100;
                return value_p < 0 ? 0 : value_p;
            }
            else
            {
                return value_G;
            }
        }

        public static double ConvertValue_PType_To_G(double value_pType, PressureType pType)
        {
            if (pType == PressureType.Absolute)
            {
                // Subtracts 100 with no floor, so a round trip through both conversions changes
                // gauge values below -100.
                return value_pType - 100;
            }
            else
            {
                return value_pType;
            }
        }

        /// <summary>
        /// 获取下限（表/绝压，kPa）
        /// </summary>
        public double GetLowerValue(PressureType pType)
        {
            return ConvertValue_G_To_PType(Lower_kPa, pType);
        }

        /// <summary>
        /// 获取上限（表/绝压，kPa）
        /// </summary>
        public double GetUpperValue(PressureType pType)
        {
            return ConvertValue_G_To_PType(Upper_kPa, pType);
        }

        /// <summary>
        /// 设置下限（表/绝压，kPa）
        /// </summary>
        public void SetLowerValue(double lowerkPa, PressureType pType)
        {
            Lower_kPa = ConvertValue_PType_To_G(lowerkPa, pType);
        }

        /// <summary>
        /// 设置上限（表/绝压，kPa）
        /// </summary>
        public void SetUpperValue(double upperkPa, PressureType pType)
        {
            Upper_kPa = ConvertValue_PType_To_G(upperkPa, pType);
        }

        /// <summary>
        /// 获取设定点极限（根据压力类型自动换算）
        /// </summary>
        /// <param name="targetPType">目标压力类型</param>
        /// <param name="targetUnit">目标单位</param>
        /// <param name="decimals">小数点后几位</param>
        /// <returns>（设定点下限，设定点上限，告警下限，告警上限）</returns>
        public (double Lrv, double Urv, double AlarmLrv, double AlarmUrv) GetSetpointLimits(PressureType targetPType, PressureUnit targetUnit, int decimals)
        {
            double setpointLowLimit, setpointUpLimit, alarmLowLimit, alarmUpLimit;

            // Intersects the stored limits with the option's limits in the target pressure type.
            var lower_kPa = Math.Max(GetLowerValue(targetPType), Option.GetLowerLimitValue(targetPType));
            var upper_kPa = Math.Min(GetUpperValue(targetPType), Option.GetUpperLimitValue(targetPType));

            setpointLowLimit = Math.Round(PressureUnit.ConvertFromKPa(lower_kPa, targetUnit), decimals);
            setpointUpLimit = Math.Round(PressureUnit.ConvertFromKPa(upper_kPa, targetUnit), decimals);

            // The alarm bounds come straight from the option, in its absolute or gauge form, and
            // are not intersected with the limits.
            if (targetPType == PressureType.Absolute)
            {
                alarmLowLimit = Math.Round(PressureUnit.ConvertFromKPa(Option.AlarmLowerAbs_kPa, targetUnit), decimals);
                alarmUpLimit = Math.Round(PressureUnit.ConvertFromKPa(Option.AlarmUpperAbs_kPa, targetUnit), decimals);
            }
            else
            {
                alarmLowLimit = Math.Round(PressureUnit.ConvertFromKPa(Option.AlarmLower_kPa, targetUnit), decimals);
                alarmUpLimit = Math.Round(PressureUnit.ConvertFromKPa(Option.AlarmUpper_kPa, targetUnit), decimals);
            }

            //规划量程下限远小于告警范围，设定值变化过程中压力超过量程会导致校准失败，所以下限取较小值，上限取较大值
            if (setpointLowLimit > setpointUpLimit)
            {
                var t = setpointLowLimit;
                setpointLowLimit = setpointUpLimit;
                setpointUpLimit = t;
            }

            if (alarmLowLimit > alarmUpLimit)
            {
                var t = alarmLowLimit;
                alarmLowLimit = alarmUpLimit;
                alarmUpLimit = t;
            }

            return (setpointLowLimit, setpointUpLimit, alarmLowLimit, alarmUpLimit);
        }
        #endregion

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SetpointLimits Clone()
        {
            // A JSON round trip gives a copy whose Option is also new rather than shared.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SetpointLimits>(Newtonsoft.Json.JsonConvert.SerializeObject(this));
        }

        #endregion
    }
}

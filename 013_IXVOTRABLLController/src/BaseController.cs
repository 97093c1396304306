/*
 * Turns high-level pressure requests into board commands and exposes the board's live state in the
 * user's chosen unit. Hardware communication is left to derived classes through the abstract
 * Board, Initialize, UnInitialize and SetControlOption members. Most read-only properties forward
 * to Board or to SelectedControllingFuncItem, which is Board.ControllingFunctionItem, and several
 * fall back to fixed defaults when the controlling module is offline. SetControl validates and
 * clamps a target against the range from CalculateSetpointRangeForFunctionItem, then sends the
 * target and vent settings to Board. ControlOption, built in the constructor from the board's
 * feature data, supplies the pressure type, range-selection mode and setpoint limits that these
 * commands read.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System;
using System.Collections.Generic;
using Obdalio.Business.Output;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller
{
    /// <summary>
    /// 控制器抽象类，其中处理了电脑端与控制板端数据协议层的操作定义，
    /// 但不包括与硬件通讯的功能，各子类只需要实现其与硬件相关的抽象接口即可实现跨平台接口
    /// </summary>
    public abstract class BaseController : IOutputable
    {
        /// <summary>
        /// 初始化操作
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        public abstract bool Initialize(Action<PressureModule, ControlBoard> pressureModuleConfigLoadingHandle);

        /// <summary>
        /// 与控制器断开连接
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        public abstract bool UnInitialize();

        /// <summary>
        /// 控制选项的选择集合
        /// 目前只会同一个整机中的可调模块线性打包成的功能模块
        /// </summary>
        public IReadOnlyList<PressureFunctionalItem> ControlableFuncItems { get => _ControlableFuncItems; }

        /// <summary>
        /// 可选择的功能模块集合
        /// </summary>
        protected List<PressureFunctionalItem> _ControlableFuncItems = new List<PressureFunctionalItem>();

        /// <summary>
        /// 当前选中的控制功能模块
        /// </summary>
        public PressureFunctionalItem SelectedControllingFuncItem { get => Board.ControllingFunctionItem; }

        /// <summary>
        /// ATM功能模块
        /// </summary>
        public PressureFunctionalItem ATMRefFuncItem { get => _ATMRefFuncItem; protected set => _ATMRefFuncItem = value; }

        /// <summary>
        /// ATM功能模块
        /// </summary>
        private PressureFunctionalItem _ATMRefFuncItem = PressureFunctionalItem.Empty;

        /// <summary>
        /// 控制板的自动模式下选择的量程范围
        /// </summary>
        public TPressureRange AutoRange { get; protected set; } = TPressureRange.Empty;

        /// <summary>
        /// 返回当前控制板
        /// </summary>
        public abstract ControlBoard Board { get; }


        /// <summary>
        /// 控制板参数设置
        /// </summary>
        public abstract bool SetControlOption(ControlOption ctrlOption, bool forcedSendBoard = false);

        /// <summary>
        /// 构造函数，主要确定控制板版本信息和功能数据
        /// </summary>
        protected BaseController(XVersion firmwareVersion, XHardwareVersion hardwareVersion)
        {
            // Board is abstract and is read here inside the base constructor, so a derived class
            // must have Board return a usable board before its own constructor body runs.
            // SetFeature has to come first because the next line builds ControlOption from
            // Board.Feature.
            Board.SetFeature(firmwareVersion, hardwareVersion);
            ControlOption = new ControlOption(this.Board.Feature);
        }

        /// <summary>
        /// 底板固件版本范围
        /// </summary>
        public XVersion FirmwareVersion { get => Board.FirmwareVersion; }

        /// <summary>
        /// 底板硬件版本范围
        /// </summary>
        public XHardwareVersion HardwareVersion { get => Board.HardwareVersion; }

        /// <summary>
        /// Category checks run in order and use Contains, so "IXVOTRA-HPL" must be tested before
        /// "IXVOTRA-HP", or an HPL category would map to the HP code. Any unmatched category yields
        /// "P25x".
        /// </summary>
        public string ProductID
        {
            get
            {
                // Matching is by substring, so extra text around a marker still matches; the
                // APC-HPL marker maps to the same code as IXVOTRA-HPL.
                if (FirmwareVersion.Category.Contains("APC-HPL") || FirmwareVersion.Category.Contains("IXVOTRA-HPL"))
                    return "P25a";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-DP"))
                    return "P25b";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-LP"))
                    return "P25c";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-MP"))
                    return "P25d";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-HP"))
                    return "P25e";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-HHP"))
                    return "P25f";
                else if (FirmwareVersion.Category.Contains("IXVOTRA-IDP"))
                    return "P25g";
                else
                    return "P25x";
            }
            private set
            {
            }
        }

        /// <summary>
        /// 当前选择的工作模块的压力量程范围
        /// </summary>
        public TPressureRange SelectedRange { get => SelectedControllingFuncItem.PRange; }

        /// <summary>
        /// 目标压力，为内部值，单位始终为kPa
        /// </summary>
        public double TargetPresssure_kPa
        {
            get
            {
                return Board.TargetParams.NominalTargetPressure_kPa;
            }
        }

        /// <summary>
        /// 目标压力值，以当前控制单位为单位的目标压力；目标压力可能会为0（表内控外放等相关功能引起），
        /// 也就是说，目标压力数值可能会与IsControlling不一致（外部目标压力不一定会在自动气路满足的情况下输出）
        /// </summary>
        public double TargetPressure
        {
            get
            {
                // Converts the kPa nominal target into the selected item's unit, or keeps it in
                // kPa when no item is selected; for example, 100 kPa shows as 1 when the unit is
                // bar.
                return PressureUnit.ConvertFromKPa(TargetPresssure_kPa, PressureUnit);
            }
        }

        /// <summary>
        /// 目标压力值文本值，以控制单位显示
        /// </summary>
        public string TargetPressureText
        {
            get
            {
                return XConvert.ToString(TargetPressure, Decimals, true);
            }
        }

        /// <summary>
        /// 显示位数
        /// </summary>
        public int Digits
        {
            get
            {
                // When the controlling module is offline or no item is selected, fixed defaults
                // apply: 6 digits here, 7 for MaxDigits and 3 for Decimals, so text formatting
                // still has values to work with.
                return Board.ControllingModule.IsOnline && SelectedControllingFuncItem != null ? SelectedControllingFuncItem.Digits : 6;
            }
        }

        /// <summary>
        /// 最大显示位数
        /// </summary>
        public int MaxDigits
        {
            get
            {
                return Board.ControllingModule.IsOnline && SelectedControllingFuncItem != null ? SelectedControllingFuncItem.VarMgr.Ref.PV.MaxDigits : 7;
            }
        }

        /// <summary>
        /// 显示小数位数
        /// </summary>
        public int Decimals
        {
            get
            {
                return Board.ControllingModule.IsOnline && SelectedControllingFuncItem != null ? SelectedControllingFuncItem.Decimals : 3;
            }
        }

        /// <summary>
        /// 返回受控模块的过程变量（在当前控制单位下）
        /// </summary>
        public double Pressure
        {
            get
            {
                // Gives NaN rather than 0 when there is no live reading, so callers can tell an
                // offline module from a real zero; PressurekPa follows the same rule.
                return Board.ControllingModule.IsOnline && SelectedControllingFuncItem != null ? SelectedControllingFuncItem.VarMgr.Ref.PV.Value : double.NaN;
            }
        }

        /// <summary>
        /// 返回受控模块的过程变量，kPa单位
        /// </summary>
        public double PressurekPa
        {
            get
            {
                // Only a process variable of type TPressureVar carries a kPa value; any other
                // variable type yields NaN even when the module is online.
                if (Board.ControllingModule.IsOnline && SelectedControllingFuncItem != null && SelectedControllingFuncItem.VarMgr.Ref.PV is TPressureVar pVar)
                {
                    return pVar.Value_kPa;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// 返回受控模块的显示值（文本形式）
        /// </summary>
        public string PressureText
        {
            get
            {
                return XConvert.ToString(Pressure, Digits, Decimals, 7);
            }
        }

        /// <summary>
        /// 返回当前受控模块的工作单位（可任意设置为模块允许的任何压力单位）
        /// </summary>
        public PressureUnit PressureUnit
        {
            get
            {
                return SelectedControllingFuncItem == null ? PressureUnit.kPa : SelectedControllingFuncItem.PUnit;
            }
        }

        /// <summary>
        /// 压力单位的名称
        /// </summary>
        public string PressureUnitName
        {
            get
            {
                // The ".a" suffix is added only when the option asks for absolute pressure and the
                // unit is a gauge type, so a gauge unit named X is shown as "X.a"; units that are
                // already absolute keep their own name. This reads ControlOption.PressureType,
                // while the PressureType property below reads the board.
                if (ControlOption.PressureType == PressureType.Absolute &&
                    PressureUnit.PUnitType == PressureUnitType.Gauge)
                {
                    return ($"{PressureUnit.Name}.a");
                }
                else
                {
                    return PressureUnit.Name;
                }
            }
        }

        /// <summary>
        /// 压力单位的通讯名称
        /// </summary>
        public string PressureUnitCommunicationName
        {
            get
            {
                // Same rule as PressureUnitName, applied to the name used in communication.
                if (ControlOption.PressureType == PressureType.Absolute &&
                    PressureUnit.PUnitType == PressureUnitType.Gauge)
                {
                    return $"{PressureUnit.CommunicationName}.a";
                }
                else
                {
                    return PressureUnit.CommunicationName;
                }
            }
        }

        /// <summary>
        /// 返回当前控制器的压力类型
        /// </summary>
        public PressureType PressureType
        {
            get
            {
                return Board.PressureType;
            }
        }

        /// <summary>
        /// 当前控制模块是否为绝对模式
        /// </summary>
        public bool IsAbsolute
        {
            get
            {
                return PressureType == PressureType.Absolute;
            }
        }

        /// <summary>
        /// 返回当前控制器的运行状态
        /// </summary>
        public ControllerRunningStatus Status
        {
            get
            {
                return Board.Status;
            }
        }

        /// <summary>
        /// 当前控制器的运行状态是否为受控
        /// </summary>
        public bool IsControlling => Status == ControllerRunningStatus.Control;

        /// <summary>
        /// 当前控制器的运行状态是否为排气状态
        /// </summary>
        public bool IsVenting => Status == ControllerRunningStatus.Vent;

        /// <summary>
        /// 当前控制器的运行状态是否为测量状态
        /// </summary>
        public bool IsMeasuring => Status == ControllerRunningStatus.Measure;

        /// <summary>
        /// 当前控制进度
        /// </summary>
        public int ControlExecutingProgress
        {
            get
            {
                return Board.ControlExecutingProgress;
            }
        }

        /// <summary>
        /// true时表示受控或排气状态下已经稳定
        /// </summary>
        public bool IsControlStable
        {
            get
            {
                // True once either the control phase or the vent phase has settled, so it does not
                // say which one is active; Status tells them apart.
                return Board.IsControllingStabled || Board.IsVentingStabled;
            }
        }

        /// <summary>
        /// 当前受控模块是否超压
        /// </summary>
        public bool IsOverRange
        {
            get => SelectedControllingFuncItem.IsOverRange;
        }

        /// <summary>
        /// 当前正压方向的供气压力是否超量程
        /// </summary>
        public bool IsPositiveSupplyPressureOverRange
        {
            get => this.Board.IsPositiveSupplyPressureOverRange;
        }

        /// <summary>
        ///  当前负压方向的供气压力是否超量程
        /// </summary>
        public bool IsVaccumSupplyPressureOverRange
        {
            get => this.Board.IsVaccumSupplyPressureOverRange;
        }

        /// <summary>
        /// 返回控制器的功能定义
        /// </summary>
        public ControlBoardFeature Feature => Board.Feature;

        /// <summary>
        /// 返回控制器的控制参数选项
        /// </summary>
        public ControlOption ControlOption { get; protected set; }

        /// <summary>
        /// 压力类型修改事件
        /// </summary>
        public event Action<PressureType> PressureTypeChanged;
        protected virtual void OnPressureTypeChanged(PressureType newPressureType)
        {
            // Protected virtual so derived classes can raise or extend the event; with no handler
            // attached the call does nothing.
            PressureTypeChanged?.Invoke(newPressureType);
        }

        /// <summary>
        /// 固件版本是否支持自主控制任务
        /// </summary>
        public static bool IsPressureModuleControlableByVersion(XVersion firmVersion)
        {
            string category = firmVersion.Category;
            // A null or empty category counts as not controllable.
            if (string.IsNullOrEmpty(category)) return false;
            bool controlAble = true;
            // Only categories starting with CDP are restricted, by major version: CDP major 4
            // returns false and CDP major 5 returns true. Every other non-empty category returns
            // true.
            if (category.StartsWith("CDP"))
            {
                switch (firmVersion.Major)
                {
                    case 1:
                    case 4:
                    case 6: controlAble = false;
                        break;
                    default:
                        break;
                }
            }
            return controlAble;
        }

        /// <summary>
        /// The Statistics instance is built in kPa on the first read of Statistics and reused after
        /// that; Lazy's default mode lets only one thread run the factory.
        /// </summary>
        public Lazy<Statistics> _LazyStatistics = new Lazy<Statistics>(() =>
        {
            return new Statistics(PressureUnit.kPa);
        });
        #region IOutputable成员

        bool IOutputable.IsAutoSource => true;

        /// <summary>
        /// The output interface reports values in the current control unit, not in kPa.
        /// </summary>
        double IOutputable.Value => Pressure;

        string IOutputable.ValueText => PressureText;

        Obdalio.Core.Unit IOutputable.Unit => PressureUnit;

        string IOutputable.UnitText => PressureUnitName;

        double IOutputable.TargetValue => TargetPressure;

        string IOutputable.TargetValueText => TargetPressureText;

        bool IOutputable.IsTargetStabled => IsControlStable;

        /// <summary>
        /// Stopping output switches to measure mode; venting is done by ResetOutput.
        /// </summary>
        bool IOutputable.StopOutput()
        {
            return SetMeasure();
        }

        bool IOutputable.ResetOutput()
        {
            return SetVent();
        }

        bool IOutputable.StartOuput(Unit targetUnit, double targetValue)
        {
            // A unit that is not a pressure unit is refused with false. The controller's own
            // PressureType is passed along, so SetControl's type-mismatch check always passes on
            // this path.
            if (targetUnit is PressureUnit pres_u)
                return XResult.IsSuccess(SetControl(PressureType, targetValue, pres_u));
            return false;
        }

        bool IOutputable.StartOutput(Unit targetUnit, double targetValue, OutputOption option)
        {
            if (targetUnit is PressureUnit pres_u)
            {
                var controlOption=ControlOption.StabilityOption;
                controlOption.StablilityValuekPaInSingleSide = option.Stability;
                controlOption.StabilityTimeSeconds = option.StabilityTimeSeconds;
                return XResult.IsSuccess(SetControl(PressureType, targetValue, pres_u));
            }
            return false;
        }
        #endregion

        #region 命令

        /// <summary>
        /// 重新按现有参数设定受控
        /// </summary>
        public virtual XResult SetControl()
        {
            // Re-sends the board's last nominal target in the unit it was given, with
            // isStartControl true, so control can restart without the caller repeating the target.
            return SetControl(PressureType, this.Board.TargetParams.NominalTargetPressure, this.Board.TargetParams.NominalTargetPressureUnit);
        }
        /// <summary>
        /// 设定受控
        /// </summary>
        /// <param name="targetPressure">以pUnit为单位的数值</param>
        public virtual XResult SetControl(PressureType pType, double targetPressure, PressureUnit pUnit)
        {
            return SetControl(pType, targetPressure, pUnit, true);
        }

        public XResult SetControl(PressureType pType, double targetPressure, PressureUnit pUnit, bool isStartControl)
        {
            // Fails when exactly one of the two types is absolute (absolute against gauge, or
            // gauge against absolute); two non-absolute types pass even if they differ.
            if (PressureType != PressureType.Absolute && pType == PressureType.Absolute
                || PressureType == PressureType.Absolute && pType != PressureType.Absolute)
                return XResult.Failed_By_Execute;
            if (double.IsNaN(targetPressure))
            {
                return XResult.Failed_By_Execute;
            }
            // Negative targets are refused only for the absolute type; gauge targets may be
            // negative.
            if (pType == PressureType.Absolute && XMath.IsLess(targetPressure, 0))
            {
                return XResult.Failed_By_Execute;
            }
            // The setpoint range comes in its own unit and is converted into pUnit so it can be
            // compared with the caller's target.
            var srInfo = CalculateSetpointRangeForSelectedControllingFuncItem();
            double lrv = Unit.Convert(srInfo.Lrv, srInfo.PUnit, pUnit);
            double urv = Unit.Convert(srInfo.Urv, srInfo.PUnit, pUnit);
            // A zero target outside the range is never clamped: it is kept only if the helper says
            // this option and range accept zero input, and otherwise the call fails. Any other
            // out-of-range value is clamped; with a range of 10..100, 5 becomes 10, 150 becomes
            // 100, and 0 depends on the helper.
            if (XMath.IsEqual(targetPressure, 0) && (targetPressure < lrv || targetPressure > urv))
            {
                if (!ControllerHelper.CheckSetpointRangeInfoSupportZeroInput(this.ControlOption, srInfo))
                {
                    return XResult.Failed_By_Execute;
                }
            }
            else if (targetPressure < lrv)
            {
                targetPressure = lrv;
            }
            else if (targetPressure > urv)
            {
                targetPressure = urv;
            }

            // The nominal target keeps the caller's unit, while the zero-point strategy and slew
            // rate are taken from ControlOption.
            TargetSettings tSettings = new TargetSettings();
            tSettings.NominalTargetPressure = targetPressure;
            tSettings.NominalTargetPressureUnit = pUnit;
            tSettings.IsStartControl = isStartControl;
            tSettings.ZeroPointCtrlStrategy = this.ControlOption.ZeroPointCtrlStrategy;
            tSettings.ControlSlewRate = this.ControlOption.ControlSlewRateOption;
            double targetPressure_kPa = PressureUnit.ConverttoKPa(targetPressure, pUnit);
            if(SelectedControllingFuncItem !=null)
            {
                // With a selected item, the kPa target is reverse-corrected for height and tare
                // against the board's absolute atmosphere. This is the counterpart of the forward
                // correction applied to the range limits in CalculateSetpointRangeForFunctionItem.
                // With no item selected, the plain kPa value is used.
                double reverseCoordedValue = ControllerHelper.CalculateReverseCorrectedValue_kPa_ForHeightAndTare(this.Board.IsLiquidControl,pType,
                    SelectedControllingFuncItem,targetPressure_kPa,
                    this.Board.GetAtmosphere_kPa_Abs());
                tSettings.InternalTargetPressure_kPa = reverseCoordedValue;
            }
            else
            {
                tSettings.InternalTargetPressure_kPa = targetPressure_kPa;
            }
            VentSettings ventSettings = new VentSettings(this.ControlOption);

            // Returns the board's result unchanged; every earlier failure returns
            // Failed_By_Execute without contacting the board.
            return Board.SetControl(tSettings, ventSettings);
        }

        /// <summary>
        /// 设定测量
        /// </summary>
        public virtual bool SetMeasure()
        {
            return Board.SetMeasure();
        }

        /// <summary>
        /// 设定快速排气
        /// </summary>
        public virtual bool SetVent()
        {
            VentSettings ventSettings = new VentSettings(this.ControlOption);
            return this.Board.SetVent(ventSettings);
        }

        /// <summary>
        /// 设定完全排气
        /// </summary>
        public virtual bool SetExhaust()
        {
            return Board.SetExhaust();
        }

        /// <summary>
        /// 设定当前控制要素的量程
        /// </summary>
        public virtual bool SetSelectedPressureFunctionItem(PressureFunctionalItem pressureFuncItem)
        {
            // Range switching uses the internal-vent form of the vent settings, whereas SetVent
            // and SetControl build VentSettings straight from ControlOption; the auto flag follows
            // RangeSelectionMode.
            VentSettings ventSettings = VentSettings.CreateVentSettingsForInternalVent(this.ControlOption);
            return Board.SetControllingModuleRange(ControlOption.RangeSelectionMode == RangeSelectionMode.Auto, pressureFuncItem, ventSettings);
        }

        /// <summary>
        /// 设定要素压力单位
        /// </summary>
        public virtual bool SetPressureUnit(PressureUnit targetUnit)
        {
            PressureModule pm = Board.ControllingModule;
            // Nothing changes if the module is offline or the selected range does not accept the
            // unit; otherwise only the unit changes, and type and digits are passed back as they
            // were.
            if (!pm.IsOnline)
            {
                return false;
            }
            //确认已发通讯量程中包含该要素单位
            if (!SelectedControllingFuncItem.PRange.IsQualifiedPressureUnit(targetUnit))
            {
                return false;
            }
            return SelectedControllingFuncItem.SetParameters(
                SelectedControllingFuncItem.PType, targetUnit, SelectedControllingFuncItem.Digits);
        }

        /// <summary>
        /// 设定去皮功能
        /// </summary>
        public virtual bool Zero()
        {
            // Taring is refused for the absolute pressure type, and also when the selected item's
            // zero limits are not matched (the final return false).
            if (PressureType == PressureType.Absolute)
            {
                return false;
            }
            if (SelectedControllingFuncItem.IsZeroLimitedMatched)
            {
                // An absolute inner range uses a dedicated enable command instead of a zero value.
                if (SelectedControllingFuncItem.InnerRange.IsAbsolute)
                {
                    return Board.ControlCommands.SetZeroEnableForAbs(true);
                }
                else if (ControlOption.RangeSelectionMode == RangeSelectionMode.Auto && !Board.IsLiquidControl)
                {
                    // Auto mode on a gas controller: a high controlling module is zeroed through
                    // the board, and a low one by zeroing each online internal module in turn. The
                    // loop stops at the first failure, so modules before it stay zeroed. A module
                    // that is neither high nor low leaves the branch and the method returns false.
                    if (this.Board.IsHighControllingModule)
                    {
                        return this.Board.Zero(0);
                    }
                    else if (this.Board.IsLowControllingModule)
                    {
                        foreach (TelveriaPressureModule glm in this.Board.InternalModules)
                        {
                            if (glm.IsOnline)
                            {
                                if (!glm.PMCommands.Zero(0))
                                    return false;
                            }
                        }
                        return true;
                    }
                }
                else
                {
                    // Manual range mode, or liquid control, zeroes through the board directly.
                    return Board.Zero(0);
                }

            }
            return false;
        }

        /// <summary>
        /// 判断手动去皮是否满足条件
        /// </summary>
        public bool IsManaualZeroConditionMatched()
        {
            return Board.IsManaualZeroConditionMatched();
        }
        #endregion

        #region Setponit range calculating
        /// <summary>
        /// 计算当前的设定量程信息
        /// </summary>
        public SetpointRangeCalculator.SetpointRangeInfo CalculateSetpointRangeForSelectedControllingFuncItem()
        {
            return CalculateSetpointRangeForFunctionItem(SelectedControllingFuncItem);
        }

        /// <summary>
        /// 计算指定要素的设定量程信息，不负责检查isAuto下可能的问题
        /// </summary>
        public SetpointRangeCalculator.SetpointRangeInfo CalculateSetpointRangeForFunctionItem(PressureFunctionalItem pFuncItem)
        {
            // The auto flag comes from ControlOption.RangeSelectionMode.
            return CalculateSetpointRangeForFunctionItem(pFuncItem, ControlOption.RangeSelectionMode == RangeSelectionMode.Auto);
        }

        /// <summary>
        /// 计算指定要素的设定量程信息
        /// </summary>
        public SetpointRangeCalculator.SetpointRangeInfo CalculateSetpointRangeForFunctionItem(PressureFunctionalItem pFuncItem, bool isAuto)
        {
            SetpointRangeCalculator.SetpointRangeInfo srInfo = new();
            var pType = this.ControlOption.PressureType;
            var pUnit = PressureUnit;
            PressureSupplyAbilityCalculator pac = new PressureSupplyAbilityCalculator(
                this.Board.IsLiquidControl, Feature.PressureSupplyAbility_Lower_kPa_Abs, Feature.PressureSupplyAbility_Upper_kPa_Abs);
            var atm = this.Board.GetAtmosphere_kPa_Abs();
            // In auto mode the range is the union of the ranges the board can switch between, not
            // only the item's own range.
            if (isAuto)
            {
                TPressureRange unionRange = null;
                var channel = pFuncItem.Channel as PressureChannel;
                if (this.Board.IsLiquidControl)
                {
                    unionRange = channel?.UnionRange;
                }
                else
                {
                    // For a gas board with exactly two online internal modules, each union range
                    // is copied, converted to the current type, unit and digits, and merged to the
                    // lowest LRV and highest URV; 0..100 and -50..20 give -50..100. In every other
                    // case the item's channel union range is used.
                    if (this.Board.InternalModules.Count == 2 && this.Board.InternalModules[0].IsOnline && this.Board.InternalModules[1].IsOnline)
                    {
                        var item0UnionRange = new TPressureRange(this.Board.InternalModules[0].Channel.UnionRange);
                        item0UnionRange.Update(item0UnionRange, pType, pUnit, Digits);
                        double i0MergeLrv = item0UnionRange.LRV;
                        double i0MergeUrv = item0UnionRange.URV;

                        var item1UnionRange = new TPressureRange(this.Board.InternalModules[1].Channel.UnionRange);
                        item1UnionRange.Update(item1UnionRange, pType, pUnit, Digits);
                        double i1MergeLrv = item1UnionRange.LRV;
                        double i1MergeUrv = item1UnionRange.URV;

                        double mergeLrv = XMath.IsLess(i1MergeLrv, i0MergeLrv) ? i1MergeLrv : i0MergeLrv;
                        double mergeUrv = XMath.IsGreater(i0MergeUrv, i1MergeUrv) ? i0MergeUrv : i1MergeUrv;
                        unionRange = new TPressureRange("", pType, pUnit, mergeLrv, mergeUrv, Digits);
                    }
                    else
                    {
                        unionRange = channel?.UnionRange;
                    }
                }
                // If the item's channel is not a PressureChannel, the item's own range is used
                // even in auto mode.
                srInfo = SetpointRangeCalculator.CalculateSetpointRange(pac, channel == null ? pFuncItem.PRange : unionRange,
                    pType, pUnit, atm, this.ControlOption.SetpointLimits);
            }
            else
            {
                srInfo = SetpointRangeCalculator.CalculateSetpointRange(pac, pFuncItem.PRange, pType, pUnit, atm, this.ControlOption.SetpointLimits);
            }
            // The supply-limited bounds are converted to kPa, forward-corrected for height and
            // tare, converted back and rounded to the range's decimals. Lrv and Urv are then reset
            // to these corrected bounds, replacing whatever setpoint-limited values the calculator
            // returned.
            double backup_setpoint_lwrv = ControllerHelper.CalculateForwardCorrectedValue_kPa_ForHeightAndTare(this.Board.IsLiquidControl,pType,
                pFuncItem,PressureUnit.ConverttoKPa(srInfo.LrvWithoutSetpointLimit,srInfo.PUnit),atm);
            double backup_setpoint_urwv = ControllerHelper.CalculateForwardCorrectedValue_kPa_ForHeightAndTare(this.Board.IsLiquidControl, pType,
                pFuncItem, PressureUnit.ConverttoKPa(srInfo.UrvWithouSetpointLimit, srInfo.PUnit), atm);
            srInfo.LrvWithoutSetpointLimit = Math.Round(PressureUnit.ConvertFromKPa(backup_setpoint_lwrv,srInfo.PUnit),srInfo.Decimals);
            srInfo.UrvWithouSetpointLimit = Math.Round(PressureUnit.ConvertFromKPa(backup_setpoint_urwv, srInfo.PUnit), srInfo.Decimals);
            srInfo.Lrv = srInfo.LrvWithoutSetpointLimit;
            srInfo.Urv = srInfo.UrvWithouSetpointLimit;

            var setPointLimits = this.ControlOption.SetpointLimits;
            // User setpoint limits narrow the range only when they overlap it. With a range of
            // -50..100, limits of 0..200 give 0..100, while limits of 150..200 do not overlap and
            // the range stays -50..100.
            if (setPointLimits is not null && setPointLimits.Enabled)
            {
                var limits = setPointLimits.GetSetpointLimits(pType, pUnit, srInfo.Decimals);
                if (XMath.IsLess(limits.Lrv, srInfo.Urv) && XMath.IsGreater(limits.Urv, srInfo.Lrv))
                {
                    srInfo.Lrv = Math.Max(limits.Lrv, srInfo.Lrv);
                    srInfo.Urv = Math.Min(limits.Urv, srInfo.Urv);
                }
            }
            return srInfo;
        }
        #endregion

        public virtual void StartPowerOnDiagnosis(Func<int, int> setProgress, int min, int max, int timeoutMilliseconds)
        {
            // The base version runs no diagnosis and reports 100 straight away; it is virtual so a
            // derived class can replace it.
            setProgress(100);
        }

        public Statistics Statistics { get => _LazyStatistics.Value; }
    }

}

/*
 * Loads and saves the controller's persistent settings, moving values between the manufacturer and
 * user config stores, the controller's Feature and ControlOption objects, and the gas or liquid
 * control boards. Load methods read a config, clamp or convert values against the board-category
 * limits returned by GetSpecialBoardFeatureConfig, and push the result to the controller or board;
 * Save methods read the live controller state back into config objects.
 * LoadCommonBoardFeatureConfig must set the nominal pressure fields before the two Calculate
 * methods run, because those methods read them from Controller.Feature. The Save methods store the
 * same units and flag codes that the Load methods expect.
 */
using System;
using System.Linq;
using Core = Obdalio.Core;
using DotNetEx = Obdalio.DotNetEx;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    /// <summary>
    /// 控制器相关的配置文件读写帮助类
    /// </summary>
    internal class ControllerConfigHelper
    {
        /// <summary>
        /// Fetches ServiceManager.Controller on every access rather than caching it, so every
        /// method here acts on whichever controller ServiceManager holds at call time.
        /// </summary>
        private static BLL.Controller.BaseController Controller
        {
            get { return ServiceManager.Controller; }
        }

        #region Load
        /// <summary>
        /// 读取板子特性配置
        /// </summary>
        internal static void LoadCommonBoardFeatureConfig()
        {
            #region CommonBoardFeatureConfig
            // The common config is read once here and reused for the rest of the method; it may be
            // written back below when the board reports a pressure range.
            var commonBoardFeatureConfig = ConfigCenter.MfrConfigManager.GetCommonBoardFeatureConfig();

            //读取工业机型下的工作气体
            if (Controller.Board.IsLiquidControl && Controller.Board.GetControllerPressureRange(out var lower, out var upper, out var chmode))
            {
                if (chmode == 1)
                    Controller.Feature.Medium = Common.Enum.PressureMedium.Gas;
                else
                    Controller.Feature.Medium = Common.Enum.PressureMedium.Gas;
            }
            else
            {
                // Reached for non-liquid boards, and for liquid boards whose range query returns
                // false; the medium then comes straight from the stored common config.
                Controller.Feature.Medium = commonBoardFeatureConfig.Medium;
            }

            //如果是液体控制板不管是否是工控机型都需要为控制板下发参数
            var newControlOption = Controller.ControlOption.Clone();
            // The chosen medium goes into the option returned by Clone. That option is sent to the
            // liquid board only when the board is liquid, and is applied with SetControlOption for
            // every board type.
            newControlOption.PressureMedium = Controller.Feature.Medium;
            if (Controller.Board.IsLiquidControl)
                BLL.Controller.Liquid.Board.LiquidControlBoard.Commands.SetControlParameters(new BLL.Controller.Liquid.Board.LiquidControlSettingParameters(newControlOption));
            Controller.SetControlOption(newControlOption, false);

            //前门
            Controller.Feature.FrontDoor_OpenWaitingTimeSeconds = commonBoardFeatureConfig.FrontDoor_OpenWaitingTimeSeconds;
            Controller.Feature.FrontDoor_CheckEnable = commonBoardFeatureConfig.CheckFrontDoorEnable;
            // When the front-door check flag is on, the door manager is initialized with the
            // current controller; otherwise it is uninitialized, so reloading the config can
            // switch the check either way.
            if (Controller.Feature.FrontDoor_CheckEnable)
            {
                BLL.Controller.FrontDoorManager.Instance.Initialize(ServiceManager.Controller);
            }
            else
            {
                BLL.Controller.FrontDoorManager.Instance.Uninitialize();
            }

            //低功耗
            Platform.InterfaceManager.DrvLowpowerPWM = commonBoardFeatureConfig.DRVLowPowerPWM;

            //CPS自动检测
            ExtInterface.ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable = commonBoardFeatureConfig.CPSAutoCheckEnable;

            //标称控制压力 如果是工控机型从边界返回的压力线得到
            Controller.Feature.NominalControlPressureUnit = commonBoardFeatureConfig.NominalControlPressureUnit;
            Controller.Feature.NominalControlPressurePType = commonBoardFeatureConfig.NominalControlPressurePType;

            //标称压力线
            if (ServiceManager.Controller.Board.GetControllerPressureRange(out var controllerRangeMin, out var controllerRangeMax, out var _))
            {
                // The board reports its range in kPa absolute; both ends are converted into the
                // configured nominal unit and pressure type, with 100d as the last argument,
                // before being trimmed.
                var trange_min = Common.CommonMethod.ConvertPValueByPUnitAndPType(controllerRangeMin, Core.PressureUnit.kPa, Core.PressureType.Absolute, commonBoardFeatureConfig.NominalControlPressureUnit, commonBoardFeatureConfig.NominalControlPressurePType, 100d);
                var trange_max = Common.CommonMethod.ConvertPValueByPUnitAndPType(controllerRangeMax, Core.PressureUnit.kPa, Core.PressureType.Absolute, commonBoardFeatureConfig.NominalControlPressureUnit, commonBoardFeatureConfig.NominalControlPressurePType, 100d);

                Controller.Feature.NominalControlPressureLower = Common.CommonMethod.ConvertDoubleTrim(trange_min, 7);
                Controller.Feature.NominalControlPressureUpper = Common.CommonMethod.ConvertDoubleTrim(trange_max, 7);

                // The board-derived nominal range is written back into the common config and
                // saved, so the stored nominal limits follow the board whenever it reports a
                // range.
                commonBoardFeatureConfig.NominalControlPressureLower = Controller.Feature.NominalControlPressureLower;
                commonBoardFeatureConfig.NominalControlPressureUpper = Controller.Feature.NominalControlPressureUpper;
                ConfigCenter.MfrConfigManager.SetCommonBoardFeatureConfig(commonBoardFeatureConfig);
            }
            else
            {
                // When the board gives no range, the stored nominal limits are used after the same
                // trim.
                Controller.Feature.NominalControlPressureLower = Common.CommonMethod.ConvertDoubleTrim(commonBoardFeatureConfig.NominalControlPressureLower, 7);
                Controller.Feature.NominalControlPressureUpper = Common.CommonMethod.ConvertDoubleTrim(commonBoardFeatureConfig.NominalControlPressureUpper, 7);
            }
            // Must follow the nominal assignments above, because both Calculate methods read
            // NominalControlPressureLower/Upper, their unit and their pressure type from
            // Controller.Feature.
            Controller.Feature.PressureSupplyAbility_Lower_kPa_Abs = CalculateControlPressureLower_kPa_Abs();
            Controller.Feature.PressureSupplyAbility_Upper_kPa_Abs = CalculateControlPressureUpper_kPa_Abs();
            #endregion


            #region SpecialBoardFealtConfig
            // Per-category limits (supply ability, rate bounds, stability bounds) for the current
            // board category.
            var specialBoardFeatureConfig = GetSpecialBoardFeatureConfig();

            Controller.Feature.SupplySourceUpperLimit_kPa = specialBoardFeatureConfig.SupplySourceUpperLimit_kPa;
            Controller.Feature.SupplySourceTestUpperLimit_kPa = specialBoardFeatureConfig.SupplySourceTestUpperLimit_kPa;

            // The setpoint-limit lower end is fixed at -110, and the upper end is the supply upper
            // limit minus 100. For example, a supply upper of 730 kPa abs gives an upper setpoint
            // limit of 630, which the existing comment marks as kPaG.
            var sptarget = Controller.ControlOption.SetpointLimits.Option.Clone();
            sptarget.LowerLimit_kPa = -110;
            sptarget.UpperLimit_kPa = Controller.Feature.PressureSupplyAbility_Upper_kPa_Abs - 100;//传入到板卡中的都是kPaG
            Controller.ControlOption.SetpointLimits.Option = sptarget;

            //死区自适应
            Controller.Board.SetDeadBandSelfAdaptiveEnable(commonBoardFeatureConfig.DeadBandSelfAdaptiveEnable);

            //电子减压阀特性以及气体SGU特性 控制通道60-600KPa的含有电子减压阀的控制单元支持[电子减压阀嵌入]
            Controller.Feature.IsSupportElectronicDecompressorShootThrough = 
                !Controller.Board.IsLiquidControl
                && BLL.Controller.Gas.Board.GasControlBoard.Instance.GasFeature.HardwareInfo.Major >= 5
                && BLL.Controller.Gas.Board.GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator;
            // The stored shoot-through value is always copied into Feature, even on boards where
            // support is false; only the board command below depends on support.
            Controller.Feature.ElectronicDecompressorShootThrough = commonBoardFeatureConfig.ElectronicDecompressorShootThrough;
            if (Controller.Feature.IsSupportElectronicDecompressorShootThrough)//防止在不支持的情况下下发参数造成下位机出问题
            {
                BLL.Controller.Gas.Board.GasControlBoard.Commands.SetElectronicDecompressorShootThrough(Controller.Feature.ElectronicDecompressorShootThrough);
            }

            #endregion
        }

        /// <summary>
        /// 根据标称控制压力限值计算控制源下限
        /// </summary>
        /// <returns></returns>
        internal static double CalculateControlPressureLower_kPa_Abs()
        {
            // Result is the larger of the nominal lower limit in kPa abs and the category's
            // PressureSupplyAbility_Lower_kPa_Abs.
            var boardconfig = GetSpecialBoardFeatureConfig();

            // Starts at double.MinValue so that, when no usable nominal lower limit exists, the
            // comparison below always returns the board config's lower value.
            var rslower = double.MinValue;

            // A NaN limit or an Empty unit means no nominal limit is set. Otherwise the value is
            // converted to kPa, and 100 is added when the type is not Absolute. For example, 50
            // kPa gauge becomes 150.
            if (!double.IsNaN(Controller.Feature.NominalControlPressureLower) && (Core.Unit)Controller.Feature.NominalControlPressureUnit != Core.Unit.Empty)
            {
                if (Controller.Feature.NominalControlPressurePType == Core.PressureType.Absolute)
                    rslower = Core.PressureUnit.ConverttoKPa(Controller.Feature.NominalControlPressureLower, Controller.Feature.NominalControlPressureUnit);
                else
                    rslower = Core.PressureUnit.ConverttoKPa(Controller.Feature.NominalControlPressureLower, Controller.Feature.NominalControlPressureUnit) + 100;
            }

            // For example, a nominal lower of 150 kPa abs against a board lower of 20 gives 150;
            // with no nominal value, the board's 20 is returned.
            return DotNetEx.XMath.IsGreater(rslower, boardconfig.PressureSupplyAbility_Lower_kPa_Abs) ? rslower : boardconfig.PressureSupplyAbility_Lower_kPa_Abs;
        }
        /// <summary>
        /// 根据标称控制压力限值计算控制源上限
        /// </summary>
        /// <returns></returns>
        internal static double CalculateControlPressureUpper_kPa_Abs()
        {
            // Takes the smaller of the nominal upper and the board's supply upper, then widens the
            // span above 100 kPa by 5%, capped at an extra 1000 kPa.
            var boardconfig = GetSpecialBoardFeatureConfig();

            // Starts at double.MaxValue so that, without a usable nominal upper limit, the board's
            // supply upper wins the comparison below.
            var rsmax = double.MaxValue;
            //控制源上限t与标称控制压力上限二者取小 如果控制压力未提供则只取该值
            if (!double.IsNaN(Controller.Feature.NominalControlPressureUpper) && (Core.Unit)Controller.Feature.NominalControlPressureUnit != Core.Unit.Empty)
            {
                if (Controller.Feature.NominalControlPressurePType == Core.PressureType.Absolute)
                    rsmax = Core.PressureUnit.ConverttoKPa(Controller.Feature.NominalControlPressureUpper, Controller.Feature.NominalControlPressureUnit);
                else
                    rsmax = Core.PressureUnit.ConverttoKPa(Controller.Feature.NominalControlPressureUpper, Controller.Feature.NominalControlPressureUnit) + 100;
            }
            // XMath.IsLess picks the smaller value, so the nominal upper can only lower the
            // board's supply limit, never raise it.
            var upper = DotNetEx.XMath.IsLess(rsmax, boardconfig.PressureSupplyAbility_Upper_kPa_Abs) ? rsmax : boardconfig.PressureSupplyAbility_Upper_kPa_Abs;
            //由于控制源上限要比标称控制压力上限大5% 这里需要进行计算
            var upperDiffer = upper - 100;
            // Worked examples: upper 700 gives a span of 600; 600 × 0.05 = 30 is not above 1000,
            // so the span becomes 630 and the method returns 730. Upper 30100 gives a span of
            // 30000; 30000 × 0.05 = 1500 is above 1000, so the span becomes 31000 and the method
            // returns 31100.
            if (upperDiffer * 0.05 > 1000)
            {
                upperDiffer += 1000;
            }
            else
            {
                upperDiffer *= (1 + 0.05);
            }
            return upperDiffer + 100;
        }

        #endregion

        #region Save
        #region (Save and Load)

        /// <summary>
        /// 保存板子特性配置
        /// </summary>
        internal static void SaveCommonBoardFeatureConfig()
        {
            // Read-modify-write: fields not assigned here keep their stored values. These include
            // the supply-ability values, which Load derives rather than saves.
            var commonBoardFeatureConfig = ConfigCenter.MfrConfigManager.GetCommonBoardFeatureConfig();
            commonBoardFeatureConfig.Medium = Controller.Feature.Medium;
            commonBoardFeatureConfig.CheckFrontDoorEnable = Controller.Feature.FrontDoor_CheckEnable;
            commonBoardFeatureConfig.NominalControlPressureLower = Controller.Feature.NominalControlPressureLower;
            commonBoardFeatureConfig.NominalControlPressureUpper = Controller.Feature.NominalControlPressureUpper;
            commonBoardFeatureConfig.NominalControlPressureUnit = Controller.Feature.NominalControlPressureUnit;
            commonBoardFeatureConfig.NominalControlPressurePType = Controller.Feature.NominalControlPressurePType;
            commonBoardFeatureConfig.FrontDoor_OpenWaitingTimeSeconds = Controller.Feature.FrontDoor_OpenWaitingTimeSeconds;
            commonBoardFeatureConfig.DRVLowPowerPWM = Platform.InterfaceManager.DrvLowpowerPWM;
            commonBoardFeatureConfig.CPSAutoCheckEnable = ExtInterface.ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable;
            // Saved from Controller.Feature, whereas the load path sends the stored flag straight
            // to the board without assigning Feature.DeadBandSelfAdaptiveEnable.
            commonBoardFeatureConfig.DeadBandSelfAdaptiveEnable = Controller.Feature.DeadBandSelfAdaptiveEnable;
            commonBoardFeatureConfig.ElectronicDecompressorShootThrough  = Controller.Feature.ElectronicDecompressorShootThrough;
            ConfigCenter.MfrConfigManager.SetCommonBoardFeatureConfig(commonBoardFeatureConfig);
        }

        /// <summary>
        /// 获取当前板子对应的特性配置三级特性
        /// </summary>
        /// <returns></returns>
        internal static ConfigCenter.Config.SpecialBoardFeatureConfig GetSpecialBoardFeatureConfig()
        {
            // Each of the seven listed categories has its own getter; any other category value
            // falls through to the default config.
            ConfigCenter.Config.SpecialBoardFeatureConfig config = null;
            switch (Controller.Board.Feature.BoardCategory)
            {
                case Common.Enum.ControlBoardCategory.IXVOTRA_HHP:
                    config = ConfigCenter.MfrConfigManager.GetHHP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_HP:
                    config = ConfigCenter.MfrConfigManager.GetHP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_MP:
                    config = ConfigCenter.MfrConfigManager.GetMP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_IDP:
                    config = ConfigCenter.MfrConfigManager.GetIDP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_DP:
                    config = ConfigCenter.MfrConfigManager.GetDP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_LP:
                    config = ConfigCenter.MfrConfigManager.GetLP_BoardFeatureConfig();
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_HPL:
                    config = ConfigCenter.MfrConfigManager.GetHPL_BoardFeatureConfig();
                    break;
                default:
                    config = ConfigCenter.MfrConfigManager.GetDefault_BoardFealtConfig();
                    break;
            }
            return config;
        }

        /// <summary>
        /// 保存三级特性
        /// </summary>
        /// <param name="config"></param>
        internal static void SaveSpecialBoardFealtConfig(ConfigCenter.Config.SpecialBoardFeatureConfig config)
        {
            // Mirrors the category mapping of GetSpecialBoardFeatureConfig, so a config saved here
            // is read back by that method for the same category; unlisted categories map to
            // Feature_Special_None.
            switch (Controller.Board.Feature.BoardCategory)
            {
                case Common.Enum.ControlBoardCategory.IXVOTRA_HHP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_HHP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_HP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_HP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_MP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_MP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_IDP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_IDP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_DP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_DP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_LP:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_LP, config);
                    break;
                case Common.Enum.ControlBoardCategory.IXVOTRA_HPL:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_HPL, config);
                    break;
                default:
                    ConfigCenter.MfrConfigManager.SetSpecialBoardFealtConfig(Common.Enum.ConfigFileName.Feature_Special_None, config);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 加载控制器配置
        /// </summary>
        internal static void LoadControlOptionConfig()
        {
            // Builds a full new option from the user configs on top of the current one and applies
            // it only once, at the end, through SetControlOption.
            var option = Controller.ControlOption.Clone();
            var config = ConfigCenter.UserConfigManager.GetControllerConfig();
            var boardconfig = GetSpecialBoardFeatureConfig();

            // FixedATMPV_kPa_Abs is clamped to the range 60 to 120: a stored 150 becomes 120, and
            // a stored 50 becomes 60.
            const float maximum = 120;//最大值
            const float minimum = 60;//最小值

            #region 2024-04-07
            option.PressureType = config.PressureType;
            option.IsAutoZero = config.IsAutoZero;
            option.AuxiliaryInfo = config.AuxiliaryInfo;

            option.ControllerMode = config.ControllerMode;

            // The range-selection mode is set both on the board and on the option, so the two
            // agree once the option is applied.
            Controller.Board.RangeSelectionMode = config.RangeSelectionMode;
            option.RangeSelectionMode = config.RangeSelectionMode;

            Controller.Board.PMFilterEnable = config.PMFilterEnable;
            Controller.Board.PMFilterSeconds = config.PMFilterSeconds;
            // The PM filter goes to the board immediately through SetPMFilter instead of through
            // the option; SaveControllerConfig reads it back from the board properties.
            Controller.Board.SetPMFilter(Controller.Board.PMFilterEnable, Controller.Board.PMFilterSeconds);

            option.OilZeroReturnerLimitPressurekPa = config.OilZeroReturnerLimitPressurekPa;
            option.WaterZeroReturnerLimitPressurekPa = config.WaterZeroReturnerLimitPressurekPa;


            option.SetPointStrategy = config.SetPointStrategy;

            var value = config.FixedATMPV_kPa_Abs;
            if (value > maximum)
            {
                value = maximum;
            }
            if (value < minimum)
            {
                value = minimum;
            }

            option.FixedATMPV_kPa_Abs = DotNetEx.XConvert.ToFloat(value);
            option.MuteControlEnable = config.MuteControlEnable;
            option.ZeroPointCtrlStrategy = config.ZeroPointCtrlStrategy;
            option.AutoVentPressurekPa = config.VentPressure_kPa;
            #endregion
            #region 控制速率
            var slewrateConfig = ConfigCenter.UserConfigManager.GetControllerSlewRateConfig();
            double rate = slewrateConfig.SlewRatekPaPerSeconds;

            // The stored rate is clamped into the category's control-rate bounds. For example,
            // with bounds 0.1 to 50, a stored 80 becomes 50 and a stored 0.05 becomes 0.1.
            if (rate < boardconfig.ControlRateLower_kPaPreSecond) rate = boardconfig.ControlRateLower_kPaPreSecond;
            if (rate > boardconfig.ControlRateUpper_kPaPreSecond) rate = boardconfig.ControlRateUpper_kPaPreSecond;
            // SlewRateType 0 passes true as the first argument of Set; SaveSlewRateConfig stores 0
            // when MaxRateEnable is true, so the flag round-trips.
            option.ControlSlewRateOption.Set(slewrateConfig.SlewRateType == 0, rate);
            // The maximum slew rate always comes from the board category, whatever the user config
            // holds.
            option.ControlSlewRateOption.MaxSlewRate_kPa_sec = boardconfig.ControlRateUpper_kPaPreSecond;
            #endregion

            #region 放空速率
            var ventSlewRateConfig = ConfigCenter.UserConfigManager.GetVentSlewRateConfig();
            double ventRate = ventSlewRateConfig.SlewRatekPaPerSeconds;

            // The vent rate is clamped with the same control-rate bounds as the control slew rate;
            // no separate vent bounds are read.
            if (ventRate < boardconfig.ControlRateLower_kPaPreSecond) ventRate = boardconfig.ControlRateLower_kPaPreSecond;
            if (ventRate > boardconfig.ControlRateUpper_kPaPreSecond) ventRate = boardconfig.ControlRateUpper_kPaPreSecond;
            option.VentSlewRateOption.Set(ventSlewRateConfig.SlewRateType == 0, ventRate);
            option.VentSlewRateOption.MaxSlewRate_kPa_sec = boardconfig.ControlRateUpper_kPaPreSecond;
            #endregion

            #region 稳定性
            var steddyConfig = ConfigCenter.UserConfigManager.GetControllerStabilityConfig();

            option.StabilityOption.IsStabilityValueInPercent = steddyConfig.IsStabilityValueInPercent;
            option.StabilityOption.StablilityToleranceByFSPercent = steddyConfig.StabilityValueInPercent;

            #region 计算稳定性值
            // The stored stability value is converted to kPa from its own unit before clamping.
            // Below the lower bound, it becomes the lower bound plus 0.1 × Decimals; for example,
            // a bound of 0.01 with Decimals 3 gives 0.31. Above the upper bound, it becomes the
            // upper bound exactly.
            double stabilityValuekPa = Core.PressureUnit.ConverttoKPa(steddyConfig.StabilityValue, steddyConfig.StabilityUnit as Core.PressureUnit);
            if (stabilityValuekPa < boardconfig.StabilityValueInSingleSideLower_kPa) stabilityValuekPa = boardconfig.StabilityValueInSingleSideLower_kPa + 0.1 * ServiceManager.Controller.Decimals;
            if (stabilityValuekPa > boardconfig.StabilityValueInSingleSideUpper_kPa) stabilityValuekPa = boardconfig.StabilityValueInSingleSideUpper_kPa;
            option.StabilityOption.StablilityValuekPaInSingleSide = stabilityValuekPa;
            #endregion

            option.StabilityOption.StabilityTimeSeconds = steddyConfig.StabilityTimeSeconds;

            // The Fast and Standard modes override the user slew rate and stability values set
            // above with category presets. Only other modes keep the user's stability and rate
            // settings.
            if (option.ControllerMode == Common.Enum.ControlWorkingPattern.Fast)
            {
                option.ControlSlewRateOption.Set(true, boardconfig.ControlRateUpper_kPaPreSecond);
                option.StabilityOption.IsStabilityValueInPercent = true;
                option.StabilityOption.StablilityToleranceByFSPercent = boardconfig.FastModeStabilityInPercent;
                option.StabilityOption.StabilityTimeSeconds = boardconfig.FastModeStabilitySeconds;
            }
            else if (option.ControllerMode == Common.Enum.ControlWorkingPattern.Standard)
            {
                option.ControlSlewRateOption.Set(true, boardconfig.ControlRateUpper_kPaPreSecond);
                option.StabilityOption.IsStabilityValueInPercent = true;
                option.StabilityOption.StablilityToleranceByFSPercent = boardconfig.StandardModeStabilityInPercent;
                option.StabilityOption.StabilityTimeSeconds = boardconfig.StandardModeStablilitySeconds;
            }
            #endregion
            #region 目标限制
            var limitConfig = ConfigCenter.UserConfigManager.GetControllerTargetLimitConfig();
            option.SetpointLimits.Enabled = limitConfig.Enabled;
            // Target limits are stored and restored in kPa gauge; SaveTargetLimitConfig reads them
            // back with the same pressure type.
            option.SetpointLimits.SetLowerValue(limitConfig.Lrv_kPa_G, Core.PressureType.Gauge);
            option.SetpointLimits.SetUpperValue(limitConfig.Urv_kPa_G, Core.PressureType.Gauge);
            #endregion

            //设置高度修正参数
            var hcConfig = ConfigCenter.UserConfigManager.GetHeightCorrectionConfig();
            // Height correction goes to the board through ServiceManager; the stored temperature
            // unit is cast with "as", which yields null if the stored unit is not a
            // TemperatureUnit.
            ServiceManager.SetBoardHeightCorrection(hcConfig.Enable, hcConfig.UnitsType, hcConfig.Height, hcConfig.Density, hcConfig.Gravity, hcConfig.TemperatureValue, hcConfig.TemperatureUnit as Core.TemperatureUnit);

            //设置清零值
            var tareConfig = ConfigCenter.UserConfigManager.GetTareConfig();
            // Tare is applied to the board directly; SaveTareConfig stores the value in kPa with
            // unit kPa, matching what is passed here.
            ServiceManager.SetBoardTare(tareConfig.Enable, tareConfig.TareValue, tareConfig.Unit as Core.PressureUnit);

            //注入器体积
            var volumeOptionConfig = ConfigCenter.UserConfigManager.GetVolumeOptionConfig();
            option.VolumeType = volumeOptionConfig.VolumeType;
            option.VolumeML_Fixed = volumeOptionConfig.VolumeML_Fixed;

            //放空转测量
            var vcmConfig = ConfigCenter.UserConfigManager.GetVentConvertMeasureConfig();
            option.VentConvertMeasure_Enable = vcmConfig.Enable;
            option.VentConvertMeasure_DwellSeconds = vcmConfig.DwellSeconds;

            // Applied last, after every field of the option has been filled, so the controller
            // receives one complete option.
            Controller.SetControlOption(option, true);
        }


        /// <summary>
        /// 保存控制器配置
        /// </summary>
        internal static void SaveControllerConfig()
        {
            // A new config object is filled, so any ControllerConfig field not assigned below is
            // saved with the object's initial value rather than the previously stored one.
            var config = new ConfigCenter.Config.ControllerConfig();
            var option = Controller.ControlOption;
            config.ControllerMode = option.ControllerMode;
            config.RangeSelectionMode = option.RangeSelectionMode;
            config.PressureType = option.PressureType;
            config.IsAutoZero = option.IsAutoZero;
            config.AuxiliaryInfo = option.AuxiliaryInfo;
            
            config.VentPressure_kPa = option.AutoVentPressurekPa;
            config.ZeroPointCtrlStrategy = option.ZeroPointCtrlStrategy;
            config.FixedATMPV_kPa_Abs = option.FixedATMPV_kPa_Abs;
            config.MuteControlEnable = option.MuteControlEnable;
            // The PM filter values come from the board properties, matching where
            // LoadControlOptionConfig writes them.
            config.PMFilterEnable = Controller.Board.PMFilterEnable;
            config.PMFilterSeconds = Controller.Board.PMFilterSeconds;

            config.OilZeroReturnerLimitPressurekPa = option.OilZeroReturnerLimitPressurekPa;
            config.WaterZeroReturnerLimitPressurekPa = option.WaterZeroReturnerLimitPressurekPa;
            config.SetPointStrategy = option.SetPointStrategy;
            ConfigCenter.UserConfigManager.SetControllerConfig(config);
        }
        /// <summary>
        /// 保存控制器速率配置
        /// </summary>
        internal static void SaveSlewRateConfig()
        {
            var config = new ConfigCenter.Config.SlewRateConfig();
            var option = Controller.ControlOption;
            // Codes 0 for max-rate enabled and 1 for custom rate; the load path treats only 0 as
            // max rate.
            config.SlewRateType = (byte)(option.ControlSlewRateOption.MaxRateEnable ? 0 : 1);
            config.SlewRatekPaPerSeconds = option.ControlSlewRateOption.CustomSlewRate_kPa_sec;
            ConfigCenter.UserConfigManager.SetControllerSlewRateConfig(config);
        }
        /// <summary>
        /// 保存放空速率配置
        /// </summary>
        internal static void SaveVentSlewRateConfig()
        {
            var config = new ConfigCenter.Config.SlewRateConfig();
            var option = Controller.ControlOption;
            // The vent slew rate uses the same 0/1 coding as the control slew rate.
            config.SlewRateType = (byte)(option.VentSlewRateOption.MaxRateEnable ? 0 : 1);
            config.SlewRatekPaPerSeconds = option.VentSlewRateOption.CustomSlewRate_kPa_sec;
            ConfigCenter.UserConfigManager.SetVentSlewRateConfig(config);
        }
        /// <summary>
        /// 保存目标限制配置
        /// </summary>
        internal static void SaveTargetLimitConfig()
        {
            var config = new ConfigCenter.Config.TargetLimitConfig();
            var option = Controller.ControlOption;
            config.Enabled = option.SetpointLimits.Enabled;
            // Both limits are read as kPa gauge, the type LoadControlOptionConfig uses to set
            // them.
            config.Lrv_kPa_G = option.SetpointLimits.GetLowerValue(Core.PressureType.Gauge);
            config.Urv_kPa_G = option.SetpointLimits.GetUpperValue(Core.PressureType.Gauge);
            ConfigCenter.UserConfigManager.SetControllerTargetLimitConfig(config);
        }
        /// <summary>
        /// 保存稳定性配置
        /// </summary>
        internal static void SaveStabilityConfig()
        {
            var config = new Obdalio.Business.Config.StabilityConfig();
            var option = Controller.ControlOption;
            // Enable is always true and the stability type is always Fixed, whatever the option
            // holds.
            config.Enable = true;
            config.StabilityType = Obdalio.Business.ProcessFunctions.StabilityType.Fixed;
            config.IsStabilityValueInPercent = option.StabilityOption.IsStabilityValueInPercent;
            config.StabilityValueInPercent = option.StabilityOption.StablilityToleranceByFSPercent;
            // The single-side value is already in kPa, so the unit is set to kPa; on load, the
            // conversion to kPa then leaves it unchanged.
            config.StabilityValue = option.StabilityOption.StablilityValuekPaInSingleSide;
            config.StabilityUnit = Core.PressureUnit.kPa;
            config.StabilityTimeSeconds = option.StabilityOption.StabilityTimeSeconds;
            ConfigCenter.UserConfigManager.SetControllerStabilityConfig(config);
        }

        /// <summary>
        /// 保存高度修正
        /// </summary>
        /// <param name="nngHeightCorrection"></param>
        internal static void SaveHeightCorrectionConfig(NngComm.BusinessModel.Controller.NngHeightCorrection nngHeightCorrection)
        {
            // Read-modify-write: when correction is disabled, only Enable changes, and the
            // previously stored height, density, gravity and temperature are kept.
            var config = ConfigCenter.UserConfigManager.GetHeightCorrectionConfig();

            config.Enable = nngHeightCorrection.Enabled;
            if (config.Enable)
            {
                config.UnitsType = nngHeightCorrection.IsMetric ? Obdalio.Business.Config.UnitsType.Metric : Obdalio.Business.Config.UnitsType.Imperial;
                config.Height = nngHeightCorrection.Height;
                config.Density = nngHeightCorrection.Density;
                config.Gravity = nngHeightCorrection.Gravity;

                // The temperature is converted to Celsius from the unit found by TemperatureUnitId
                // and stored with unit C, so later loads pass a Celsius value.
                config.TemperatureValue = Core.TemperatureUnit.ConvertToCelsius(nngHeightCorrection.Temperature, Core.Units.GetUnitById(nngHeightCorrection.TemperatureUnitId) as Core.TemperatureUnit);
                config.TemperatureUnit = Core.TemperatureUnit.C;
            }
            ConfigCenter.UserConfigManager.SetHeightCorrectionConfig(config);
        }
        /// <summary>
        /// 保存清零值
        /// </summary>
        /// <param name="nngTare"></param>
        internal static void SaveTareConfig(NngComm.BusinessModel.Controller.NngTare nngTare)
        {
            var config = ConfigCenter.UserConfigManager.GetTareConfig();
            config.Enable = nngTare.Enabled;
            // The tare value is converted to kPa from the unit found by TareUnitId; the stored
            // unit is always kPa.
            config.TareValue = Core.PressureUnit.ConverttoKPa(nngTare.TareValue, Core.Units.GetUnitById(nngTare.TareUnitId) as Core.PressureUnit);
            config.Unit = Core.PressureUnit.kPa;
            ConfigCenter.UserConfigManager.SetTareConfig(config);
        }


        /// <summary>
        /// 保存注入器体积
        /// </summary>
        internal static void SaveVolumeOptionConfig()
        {
            // Read-modify-write, so volume config fields not assigned here are kept.
            var config = ConfigCenter.UserConfigManager.GetVolumeOptionConfig();
            var option = Controller.ControlOption;
            config.VolumeType = option.VolumeType;
            config.VolumeML_Fixed = (int)option.VolumeML_Fixed;
            ConfigCenter.UserConfigManager.SetVolumeOptionConfig(config);
        }

        /// <summary>
        /// 保存放空转测量
        /// </summary>
        internal static void SaveVentConvertMeasureConfig()
        {
            // Read-modify-write of the stored config; only the enable flag and dwell seconds are
            // replaced.
            var config = ConfigCenter.UserConfigManager.GetVentConvertMeasureConfig();
            var option = Controller.ControlOption;
            config.Enable = option.VentConvertMeasure_Enable;
            config.DwellSeconds = option.VentConvertMeasure_DwellSeconds;
            ConfigCenter.UserConfigManager.SetVentConvertMeasureConfig(config);
        }

        /// <summary>
        /// 加载量程选择配置
        /// </summary>
        internal static void LoadRangeSelectionConfig()
        {
            // Reads the mode from the controller's current control option; in any mode other than
            // Manual, the method does nothing.
            var config = ConfigCenter.UserConfigManager.GetRangeSelectionConfig();
            //手动量程模式的时候 设置模块量程
            if (ServiceManager.Controller.ControlOption.RangeSelectionMode == Common.Enum.RangeSelectionMode.Manual)
            {
                #region 自动定义模式
                // Liquid boards restore up to three modules (IPMH, IPML and the first external
                // module); gas boards restore only IPMH and IPML. Offline modules are skipped.
                if (Controller.Board.IsLiquidControl)
                {
                    if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.IsOnline)
                    {
                        SetPMRangeSelectionByLogicId(BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH, config.ManualMode_IPMH_LogicId);
                    }
                    if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.IsOnline)
                    {
                        SetPMRangeSelectionByLogicId(BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML, config.ManualMode_IPML_LogicId);
                    }
                    if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IsExternalModuleOnline)
                    {
                        SetPMRangeSelectionByLogicId(BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.ExternalModules[0], config.ManualMode_Ext_LogicId);
                    }
                }
                else
                {
                    if (BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH.IsOnline)
                    {
                        SetPMRangeSelectionByLogicId(BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH, config.ManualMode_IPMH_LogicId);
                    }
                    if (BLL.Controller.Gas.Board.GasControlBoard.Instance.IPML.IsOnline)
                    {
                        SetPMRangeSelectionByLogicId(BLL.Controller.Gas.Board.GasControlBoard.Instance.IPML, config.ManualMode_IPML_LogicId);
                    }
                }
                // The control-module id is passed on in manual mode whether or not any module was
                // online.
                RepMgr.SetRangeSelectedIndex(config.CtrlModuleLogicId);
                #endregion
            }
        }


        /// <summary>
        /// 保存量程选择配置
        /// </summary>
        internal static void SaveRangeSlectionConfig(int ctrlModuleLogicId)
        {
            // Read-modify-write: ids of modules that are offline now keep their previously stored
            // values, while the control-module id is always overwritten.
            var config = ConfigCenter.UserConfigManager.GetRangeSelectionConfig();

            #region 手动量程控制器压力量程集合
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    config.ManualMode_IPMH_LogicId = BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.Channel.SelectedFunctionalItem.LogicalId;
                }
                if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.IsOnline)
                {
                    config.ManualMode_IPML_LogicId = BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.Channel.SelectedFunctionalItem.LogicalId;
                }
                if (BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IsExternalModuleOnline)
                {
                    // Only the first external module's selection is stored, matching the single
                    // external id that LoadRangeSelectionConfig restores.
                    config.ManualMode_Ext_LogicId = BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.ExternalModules[0].Channel.SelectedFunctionalItem.LogicalId;
                }
            }
            else
            {
                if (BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH.IsOnline)
                {
                    config.ManualMode_IPMH_LogicId = BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH.Channel.SelectedFunctionalItem.LogicalId;
                }
                if (BLL.Controller.Gas.Board.GasControlBoard.Instance.IPML.IsOnline)
                {
                    config.ManualMode_IPML_LogicId = BLL.Controller.Gas.Board.GasControlBoard.Instance.IPML.Channel.SelectedFunctionalItem.LogicalId;
                }
            }
            #endregion
            config.CtrlModuleLogicId = ctrlModuleLogicId;
            ConfigCenter.UserConfigManager.SetRangeSelectionConfig(config);
        }

        /// <summary>
        /// 根据量程的LogicId设置压力量程选择
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="logicId"></param>
        internal static void SetPMRangeSelectionByLogicId(Obdalio.Business.PressureModule.TelveriaPressureModule pm, int logicId)
        {
            try
            {
                //寻找到给定的量程集
                var functionalItem = pm.Channel.PressureFunctionalItems.FirstOrDefault(o => o.LogicalId == logicId);
                if (functionalItem != null)
                {
                    pm.Channel.SetFunctionalItem(functionalItem);
                }
                else//呢么就取其量程最高的那个
                {
                    // When no item matches, for example because a stored id does not exist on this
                    // module, ServiceManager picks the item set instead.
                    var functionalItem_Max_Urv = ServiceManager.GetMaxUrvPressureFunctionalItem(pm);
                    pm.Channel.SetFunctionalItem(functionalItem_Max_Urv);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

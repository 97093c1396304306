/*
 * Handles controller commands that arrive as NNG messages. Each handler unpacks a typed model from
 * the message with GetNngModel where it needs input, then acts on the shared
 * ServiceManager.Controller (its Board, Feature and ControlOption) or on the gas or liquid board
 * singleton, and wraps the outcome in a boolean or result model. Most option setters clone
 * ControlOption, change the clone and apply it through SetControlOption, and they persist through
 * ControllerConfigHelper only when that call succeeds. Getters build transfer models from current
 * state without changing it. The liquid valve presets read the current valve status, overwrite
 * some fields and write the whole status back.
 */
using IXVOTRA.BLL.App;
using Obdalio.Core;
using Obdalio.DotNetEx;
using IXVOTRA.BLL.ExtInterface.Modes;
using NngCommLib = IXVOTRA.NngComm;
using CommLibrary = Obdalio.Message.NNG;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// Builds a snapshot of user and manufacturing settings from controller state,
        /// personalization config and the logo directory. It only reads state and fills new models;
        /// nothing on the controller is changed.
        /// </summary>
        private static NngCommLib.BusinessModel.Controller.NngParameterSetting GetParameterSetting(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Controller.NngParameterSetting nngParameterSetting = new NngCommLib.BusinessModel.Controller.NngParameterSetting();

            // Supplies the warning window strategy and close delay copied into the user settings
            // below.
            ConfigCenter.Config.PersonalizationConfig personalizationConfig = IXVOTRA.ConfigCenter.UserConfigManager.GetPersonalizationConfig();

            nngParameterSetting.UserParameterSetting = new NngCommLib.BusinessModel.Controller.NngUserParameterSetting();
            // The zero returner limit is offered for editing only on liquid boards. If the medium
            // there is neither Oil nor Water, the enable flag is still set but the pressure keeps
            // the value the new settings object starts with.
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                nngParameterSetting.UserParameterSetting.EditZeroReturnerLimitEnable = true;
                if (ServiceManager.Controller.Feature.Medium == Common.Enum.PressureMedium.Oil)
                {
                    nngParameterSetting.UserParameterSetting.ZeroReturnerLimitPressurekPa = ServiceManager.Controller.ControlOption.OilZeroReturnerLimitPressurekPa;
                }
                else if (ServiceManager.Controller.Feature.Medium == Common.Enum.PressureMedium.Water)
                {
                    nngParameterSetting.UserParameterSetting.ZeroReturnerLimitPressurekPa = ServiceManager.Controller.ControlOption.WaterZeroReturnerLimitPressurekPa;
                }
            }
            nngParameterSetting.UserParameterSetting.WarningWindowSetting.WarningWindowStrategy = personalizationConfig.WarningWindowStrategy;
            nngParameterSetting.UserParameterSetting.WarningWindowSetting.DelayCloseWarningSecond = personalizationConfig.DelayCloseWarningSecond;
            // The manufacturing part mixes values from Feature, Board, ControlOption, the platform
            // interface manager and the external interface service.
            NngCommLib.BusinessModel.Controller.NngMftParametersSetting mftParametersSetting = new NngCommLib.BusinessModel.Controller.NngMftParametersSetting();
            mftParametersSetting.Medium = ServiceManager.Controller.Feature.Medium;
            mftParametersSetting.CheckFrontDoor = ServiceManager.Controller.Feature.FrontDoor_CheckEnable;
            mftParametersSetting.FrontDoor_OpenWaitingTimeSeconds = ServiceManager.Controller.Feature.FrontDoor_OpenWaitingTimeSeconds;
            mftParametersSetting.DrvLowPower = IXVOTRA.Platform.InterfaceManager.DrvLowpowerPWM;
            mftParametersSetting.CPSAutoCheckEnable = IXVOTRA.BLL.ExtInterface.ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable;
            BLL.Controller.ControlOption controlOption = ServiceManager.Controller.ControlOption.Clone();
            // Any volume type other than Variable counts as fixed.
            mftParametersSetting.VolumeTypeIsFixed = controlOption.VolumeType != Common.Enum.VesselVolumeType.Adaption;
            mftParametersSetting.VolumeML = (int)controlOption.VolumeML_Fixed;
            // Editing the control pressure range is disabled for only one board category,
            // BuildinModuleNoSupportVariableVolume. Every other category allows it.
            mftParametersSetting.EditControlPressureRangeEnable = ServiceManager.Controller.Board.Feature.BoardCategory != Common.Enum.ControlBoardCategory.BuildinModuleNoSupportVariableVolume;
            mftParametersSetting.SystemControlPressureRange.ControlPressureLower = ServiceManager.Controller.Feature.NominalControlPressureLower;
            mftParametersSetting.SystemControlPressureRange.ControlPressureUpper = ServiceManager.Controller.Feature.NominalControlPressureUpper;
            mftParametersSetting.SystemControlPressureRange.ControlPressureUnitId = ServiceManager.Controller.Feature.NominalControlPressureUnit.Id;
            mftParametersSetting.SystemControlPressureRange.ControlPressureUnitText = ServiceManager.Controller.Feature.NominalControlPressureUnit.Name;
            mftParametersSetting.SystemControlPressureRange.ControlPressurePType = ServiceManager.Controller.Feature.NominalControlPressurePType;

            // The display text needs both bounds to be numbers. For example, lower 0, upper 2000
            // and unit text "kPa" give "(0~2000) kPa", while a NaN on either side gives "----".
            // The numbers are formatted with the current culture.
            if (!double.IsNaN(mftParametersSetting.SystemControlPressureRange.ControlPressureLower) && !double.IsNaN(mftParametersSetting.SystemControlPressureRange.ControlPressureUpper))
            {
                mftParametersSetting.SystemControlPressureRange.ControlPressureRange = $"({ mftParametersSetting.SystemControlPressureRange.ControlPressureLower}~{mftParametersSetting.SystemControlPressureRange.ControlPressureUpper}) {mftParametersSetting.SystemControlPressureRange.ControlPressureUnitText}";
            }
            else
            {
                mftParametersSetting.SystemControlPressureRange.ControlPressureRange = "----";
            }
            mftParametersSetting.CurrentLogoName = ServiceManager.GetSystemLogeMatchedName();
            // Logo names are the file names, without extension, of files in the logo folder that
            // end with LogoFileSuffix. If the folder does not exist, LogoNames is left as the new
            // settings object created it.
            if (System.IO.Directory.Exists(Common.ConfigDefine.Path_resources_logo))
            {
                var logoFiles = System.IO.Directory.GetFiles(Common.ConfigDefine.Path_resources_logo, "*" + Common.ConfigDefine.LogoFileSuffix);

                foreach (var logoFile in logoFiles)
                {
                    mftParametersSetting.LogoNames.Add(System.IO.Path.GetFileNameWithoutExtension(logoFile));
                }
            }
            mftParametersSetting.DeadBandSelfAdaptiveEnable = ServiceManager.Controller.Feature.DeadBandSelfAdaptiveEnable;
            // The PM filter block is a new object filled from the board's cached values, which
            // SetBoardPMFilter keeps in step with the board.
            mftParametersSetting.BoarPMFilter = new NngCommLib.BusinessModel.Controller.NngBoarPMFilter();
            mftParametersSetting.BoarPMFilter.Enable = ServiceManager.Controller.Board.PMFilterEnable;
            mftParametersSetting.BoarPMFilter.Seconds = ServiceManager.Controller.Board.PMFilterSeconds;

            mftParametersSetting.IsSupportElectronicDecompressorShootThrough = ServiceManager.Controller.Feature.IsSupportElectronicDecompressorShootThrough;
            mftParametersSetting.ElectronicDecompressorShootThrough = ServiceManager.Controller.Feature.ElectronicDecompressorShootThrough;
            nngParameterSetting.MftParameterSetting = mftParametersSetting;
            return nngParameterSetting;
        }
        /// <summary>
        /// Entry point for the message. It unpacks the range model, delegates to the overload below
        /// and wraps its boolean.
        /// </summary>
        public static NngCommLib.BusinessModel.NngBooleanModel SetSystemControlPressureRange(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Controller.NngSystemControlPressureRange p = msg.GetNngModel<NngCommLib.BusinessModel.Controller.NngSystemControlPressureRange>();
            bool rst = SetSystemControlPressureRange(p);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }

        /// <summary>
        /// Applies a new nominal control pressure range. The board receives the bounds converted to
        /// gauge kPa as floats, while Feature stores the bounds, unit and pressure type exactly as
        /// the client sent them. Supply ability and setpoint limits are then derived, and the
        /// common board feature config is saved. The method returns true once all steps have run.
        /// </summary>
        internal static bool SetSystemControlPressureRange(NngCommLib.BusinessModel.Controller.NngSystemControlPressureRange para)
        {
            // The unit is looked up by id with an as-cast, so an id that does not resolve to a
            // PressureUnit leaves this null.
            PressureUnit controlPressureUnit = Obdalio.Core.Units.GetUnitById(para.ControlPressureUnitId) as PressureUnit;
            float controlPressureLower = Obdalio.DotNetEx.XConvert.ToFloat(IXVOTRA.Common.CommonMethod.ConvertPValueByPUnitAndPType(para.ControlPressureLower, controlPressureUnit, para.ControlPressurePType, Obdalio.Core.PressureUnit.kPa, Obdalio.Core.PressureType.Gauge, 100));
            float controlPressureUpper = Obdalio.DotNetEx.XConvert.ToFloat(IXVOTRA.Common.CommonMethod.ConvertPValueByPUnitAndPType(para.ControlPressureUpper, controlPressureUnit, para.ControlPressurePType, Obdalio.Core.PressureUnit.kPa, Obdalio.Core.PressureType.Gauge, 100));

            // The mode byte passed to the board is chosen as follows. On a liquid board it is 1
            // for Water and 2 for any other medium. On a gas board it is 1 with pump assembly
            // support and 6 without.
            byte setpointModeForControlPressureRange = 0;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (ServiceManager.Controller.Feature.Medium == Common.Enum.PressureMedium.Water)
                    setpointModeForControlPressureRange = 1;
                else
                    setpointModeForControlPressureRange = 2;
            }
            else
            {
                if(IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport)
                    setpointModeForControlPressureRange = 1;
                else
                    setpointModeForControlPressureRange = 6;
            }

            // The board command comes before the Feature fields are updated. The nominal values
            // stored afterwards are in client units, not in the converted kPa.
            ServiceManager.Controller.Board.SetControllerPressureRange(controlPressureLower, controlPressureUpper, setpointModeForControlPressureRange);
            ServiceManager.Controller.Feature.NominalControlPressureLower = para.ControlPressureLower;
            ServiceManager.Controller.Feature.NominalControlPressureUpper = para.ControlPressureUpper;
            ServiceManager.Controller.Feature.NominalControlPressureUnit = controlPressureUnit;
            ServiceManager.Controller.Feature.NominalControlPressurePType = para.ControlPressurePType;

            // Supply ability bounds are recomputed only after the nominal range fields above hold
            // the new values.
            ServiceManager.Controller.Feature.PressureSupplyAbility_Lower_kPa_Abs = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.CalculateControlPressureLower_kPa_Abs();
            ServiceManager.Controller.Feature.PressureSupplyAbility_Upper_kPa_Abs = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.CalculateControlPressureUpper_kPa_Abs();

            // Setpoint limits are rebuilt on a clone. The lower limit is fixed at -110 kPa and the
            // upper limit follows the absolute supply upper bound. For example, 2100 kPa abs gives
            // an upper limit of 2000.
            BLL.Controller.SetpointLimitsOption setpointLimits =  ServiceManager.Controller.ControlOption.SetpointLimits.Option.Clone();
            setpointLimits.LowerLimit_kPa = -110;
            setpointLimits.UpperLimit_kPa = ServiceManager.Controller.Feature.PressureSupplyAbility_Upper_kPa_Abs - 100; 

            // The new limits take effect by assigning the clone back to the live option before the
            // config is saved.
            ServiceManager.Controller.ControlOption.SetpointLimits.Option = setpointLimits;
            IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            return true;
        }

        /// <summary>
        /// Changes the board's PM filter only if the model is present and Seconds lies within
        /// SecondsLower to SecondsUpper inclusive. Both bounds come from the same message. For
        /// example, with bounds 0 and 10, a value of 10 is accepted and 11 is rejected with nothing
        /// changed.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetBoardPMFilter(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool rst = false;
            NngCommLib.BusinessModel.Controller.NngBoarPMFilter boarPMFilter = msg.GetNngModel<NngCommLib.BusinessModel.Controller.NngBoarPMFilter>();
            if(boarPMFilter is not null)
            {
                if (boarPMFilter.Seconds >= boarPMFilter.SecondsLower && boarPMFilter.Seconds <= boarPMFilter.SecondsUpper)
                {
                    // The board is commanded first. The cached properties, which
                    // GetParameterSetting reports, are updated next and then saved to controller
                    // config.
                    ServiceManager.Controller.Board.SetPMFilter(boarPMFilter.Enable, boarPMFilter.Seconds);
                    ServiceManager.Controller.Board.PMFilterEnable = boarPMFilter.Enable;
                    ServiceManager.Controller.Board.PMFilterSeconds = boarPMFilter.Seconds;

                    IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
                    rst = true;
                }
            }
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }

        /// <summary>
        /// Applies only on gas boards whose feature reports support for electronic decompressor
        /// shoot-through. The feature flag is stored and saved only after the gas board command
        /// returns true. Otherwise the result is false and nothing is stored.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetElectronicDecompressorShootThrough(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.NngBooleanModel boolModel = msg.GetNngModel<NngCommLib.BusinessModel.NngBooleanModel>();
            bool rst = false;
            if (!ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (ServiceManager.Controller.Feature.IsSupportElectronicDecompressorShootThrough)
                {
                    if (IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Commands.SetElectronicDecompressorShootThrough(boolModel.BooleanValue))
                    {
                        ServiceManager.Controller.Feature.ElectronicDecompressorShootThrough = boolModel.BooleanValue;
                        rst = true;
                        IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveCommonBoardFeatureConfig();
                    }
                }
            }

            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }

        /// <summary>
        /// Sets the zero returner limit in kPa on liquid boards only. The value goes into the Water
        /// or Oil field of a cloned option, chosen by the option's own PressureMedium. Any other
        /// medium returns false at once.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetZeroReturnerLimitPressurekPa(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.NngDoubleModel p = msg.GetNngModel<NngCommLib.BusinessModel.NngDoubleModel>();
            bool rst = false;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                BLL.Controller.ControlOption controlOption = ServiceManager.Controller.ControlOption.Clone();
                if (controlOption.PressureMedium == Common.Enum.PressureMedium.Water)
                    controlOption.WaterZeroReturnerLimitPressurekPa = p.DoubleValue;
                else if (controlOption.PressureMedium == Common.Enum.PressureMedium.Oil)
                    controlOption.OilZeroReturnerLimitPressurekPa = p.DoubleValue;
                else
                {
                    return new NngCommLib.BusinessModel.NngBooleanModel(false);
                }
                // Only after the option is accepted is the value also pushed into the running mode
                // of the CPS interface, when that mode is a zero returner mode. The controller
                // config is then saved.
                if (ServiceManager.Controller.SetControlOption(controlOption))
                {
                    if(IXVOTRA.BLL.ExtInterface.ExtendInterfaceService.Instance.CPSInterface.RunningMode is ZeroReturnerRunningMode zeroReturnerRunningMode)
                    {
                        zeroReturnerRunningMode.Option.OpenedLimitPressurekPa = p.DoubleValue;
                    }
                   
                    rst = true;
                    IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
                }
            }
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }

        /// <summary>
        /// Sets the board's live data mode to 1 and always reports success. StopBoardLiveData sets
        /// it back to 0.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel StartBoardLiveData(CommLibrary.CommMsg.NngCommMsg msg)
        {
            ServiceManager.Controller.Board.LiveDataRunningMode = 1;
            return new NngCommLib.BusinessModel.NngBooleanModel(true);
        }

        private static NngCommLib.BusinessModel.NngBooleanModel StopBoardLiveData(CommLibrary.CommMsg.NngCommMsg msg)
        {
            ServiceManager.Controller.Board.LiveDataRunningMode = 0;
            return new NngCommLib.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Combines the controller setup fields from GetNngControlSetupInfo with one filter entry
        /// for each controllable module.
        /// </summary>
        private static NngCommLib.BusinessModel.Controller.NngParametersPreview GetParametersPreview(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Controller.NngParametersPreview nngParametersPreview = new NngCommLib.BusinessModel.Controller.NngParametersPreview();
            var controlInfo = GetNngControlSetupInfo();
            nngParametersPreview.ControllerMode = controlInfo.ControllerMode;
            nngParametersPreview.SlewRate = controlInfo.ControlSlewRate;
            nngParametersPreview.ControlStability = controlInfo.Stability;
            nngParametersPreview.HeightCorrection = controlInfo.HeightCorrection;
            nngParametersPreview.Tare = controlInfo.Tare;
            nngParametersPreview.VentSlewRate = controlInfo.VentSlewRate;

            // The null-conditional chain means a missing controller, board or module list, or an
            // empty list, leaves FilterList as the preview object created it.
            if (ServiceManager.Controller?.Board?.ControllableModules?.Count > 0)
            {
                foreach (var module in ServiceManager.Controller.Board.ControllableModules)
                {
                    // Each entry's filter comes from the module channel's selected pressure
                    // functional item, and its RangeId is taken from that filter.
                    var functionalItem = module.Channel.SelectedPressureFunctionalItem;
                    var moduleFilterInfo = GetNngMeasureSetupInfo(functionalItem);

                    nngParametersPreview.FilterList.Add(new NngCommLib.BusinessModel.Controller.NngModelFilterInfo()
                    {
                        RangeId = moduleFilterInfo.Filter.RangeId,
                        BoardPMType = moduleFilterInfo.BoardPMType,
                        Filter = moduleFilterInfo.Filter
                    });
                }
            }
            return nngParametersPreview;
        }


        /// <summary>
        /// Passes through to the controller's vent action and returns its boolean. SetMeasure and
        /// SetExhaust follow the same pattern for their own actions.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetVent(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.SetVent();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }

        private static NngCommLib.BusinessModel.NngBooleanModel SetMeasure(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.SetMeasure();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }
        /// <summary>
        /// Before starting control, a liquid board needs both IPMH and IPML online, checked in that
        /// order, while a gas board needs only IPMH. The first offline module returns false with a
        /// code that names it. After that, the controller's XResult is reduced to a boolean through
        /// XResult.IsSuccess.
        /// </summary>
        private static NngCommLib.BusinessModel.NngResultModel SetControl(CommLibrary.CommMsg.NngCommMsg msg)
        {
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (!IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.HPM_IsOffLine);
                }
                if (!IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.LPM_IsOffLine);
                }
            }
            else
            {
                if (!IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.HPM_IsOffLine);
                }
            }

            bool res = Common.XResult.IsSuccess(ServiceManager.Controller.SetControl());
            return new NngCommLib.BusinessModel.NngResultModel(res);
        }
        private static NngCommLib.BusinessModel.NngBooleanModel SetExhaust(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = false;
            res = ServiceManager.Controller.SetExhaust();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }
        /// <summary>
        /// Uses the same module-online checks as SetControl, then validates the target before
        /// starting control towards it.
        /// </summary>
        private static NngCommLib.BusinessModel.NngResultModel SetTarget(CommLibrary.CommMsg.NngCommMsg msg)
        {
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (!IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.HPM_IsOffLine);
                }
                if (!IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.LPM_IsOffLine);
                }
            }
            else
            {
                if (!IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.IPMH.IsOnline)
                {
                    return new NngCommLib.BusinessModel.NngResultModel(false, Common.Enum.APIResultCode.HPM_IsOffLine);
                }
            }

            NngCommLib.BusinessModel.Controller.NngSetTarget setTarget = msg.GetNngModel<NngCommLib.BusinessModel.Controller.NngSetTarget>();

            // NaN and either infinity are rejected with a plain false and no result code.
            if (double.IsNaN(setTarget.TargetValue) || double.IsPositiveInfinity(setTarget.TargetValue) || double.IsNegativeInfinity(setTarget.TargetValue))
            {
                return new NngCommLib.BusinessModel.NngResultModel(false);
            }
            // The direct cast throws when the id resolves to a unit that is not a PressureUnit.
            PressureUnit pUnit = (PressureUnit)Obdalio.Core.Units.GetUnitById(setTarget.UnitId);
            // The type is mapped by enum name rather than by numeric value, so the client's and
            // Obdalio's PressureType must share member names. A name missing from PressureType
            // makes Enum.Parse throw.
            PressureType pType = (PressureType)System.Enum.Parse(typeof(PressureType), setTarget.PType.ToString());

             bool resetVolumn = true;
            // The volume is kept only when the client asks for the strategy, the option is
            // StayCurrent, and control is not already running. In every other case the
            // volume is reset.
            if (setTarget.setPointStrategyEnable && ServiceManager.Controller.ControlOption.SetPointStrategy == Common.Enum.SetPointStrategy.StayCurrent && !ServiceManager.Controller.IsControlling)
            {
                resetVolumn = false;
            }

            // resetVolumn, decided above, is passed as the last argument together with the parsed
            // type, value and unit.
            bool res = Common.XResult.IsSuccess(ServiceManager.Controller.SetControl(pType, setTarget.TargetValue, pUnit, resetVolumn));
            return new NngCommLib.BusinessModel.NngResultModel(res);
        }

        /// <summary>
        /// Reports the current target and its allowed setpoint range for the selected controlling
        /// functional item.
        /// </summary>
        private static NngCommLib.BusinessModel.Controller.NngTargetInfo GetTargetInfo(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Controller.NngTargetInfo nngTargetInfo = new NngCommLib.BusinessModel.Controller.NngTargetInfo();
            BLL.Controller.ControlOption controlOptionTemp = ServiceManager.Controller.ControlOption.Clone();
           
            // The target is rounded to the controller's decimal count before it becomes text. For
            // example, 101.3256 with 2 decimals becomes "101.33".
            nngTargetInfo.TargetValueText = System.Math.Round(ServiceManager.Controller.TargetPressure, ServiceManager.Controller.Decimals).ToString();

            var ccInfo = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();
            nngTargetInfo.PType = ccInfo.PType;
            nngTargetInfo.UnitId = ccInfo.PUnit.Id;
            nngTargetInfo.UnitText = ccInfo.PressureUnitName;
            nngTargetInfo.UnitCommunicationText = ccInfo.PressureUnitCommunicationText;
            nngTargetInfo.Lrv = ccInfo.Lrv;
            nngTargetInfo.Urv = ccInfo.Urv;
            nngTargetInfo.LrvWithoutSetpointLimit = ccInfo.LrvWithoutSetpointLimit;
            nngTargetInfo.UrvWithouSetpointLimit = ccInfo.UrvWithouSetpointLimit;
            nngTargetInfo.Alarm_Lrv = ccInfo.Alarm_Lrv;
            nngTargetInfo.Alarm_Urv =ccInfo.Alarm_Urv;
            // InputZeroEnable is set only when the helper accepts the range info for the cloned
            // option; otherwise it keeps its initial value.
            if(BLL.Controller.ControllerHelper.CheckSetpointRangeInfoSupportZeroInput(controlOptionTemp, ccInfo))
            {
                nngTargetInfo.InputZeroEnable = true;
            }
            return nngTargetInfo;
        }

        /// <summary>
        /// Persists the target limit config only when applying the limits succeeded.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetTargetLimit(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Controller.NngTargetLimit nngTargetLimit = msg.GetNngModel<NngCommLib.BusinessModel.Controller.NngTargetLimit>();
            bool rst = SetTargetLimit(nngTargetLimit);
            if (rst)
            {
                IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveTargetLimitConfig();
            }

            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// Converts Lrv and Urv from the client unit to kPa and maps the client pressure type by
        /// enum name. It then sets both limits on a cloned option and applies it. The Enabled flag
        /// is copied whatever the bounds are.
        /// </summary>
        private static bool SetTargetLimit(NngCommLib.BusinessModel.Controller.NngTargetLimit paras)
        {
            BLL.Controller.ControlOption controlOption = ServiceManager.Controller.ControlOption.Clone();

            controlOption.SetpointLimits.Enabled = paras.Enabled;
            double lowerKPa = PressureUnit.ConverttoKPa(paras.Lrv, Obdalio.Core.Units.GetUnitById(paras.UnitId) as PressureUnit);
            double upperKPa = PressureUnit.ConverttoKPa(paras.Urv, Obdalio.Core.Units.GetUnitById(paras.UnitId) as PressureUnit);
            Obdalio.Core.PressureType pInputType = (PressureType)System.Enum.Parse(typeof(PressureType), paras.PType.ToString());
            controlOption.SetpointLimits.SetLowerValue(lowerKPa, pInputType);
            controlOption.SetpointLimits.SetUpperValue(upperKPa, pInputType);
            bool rst = ServiceManager.Controller.SetControlOption(controlOption);
            return rst;
        }
        /// <summary>
        /// Passes through to the controller's zero action and returns its boolean.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetZero(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.Zero();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }
        private static NngCommLib.BusinessModel.NngBooleanModel SetGasExtPMZero(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = SetGasExtPMZero();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }

        /// <summary>
        /// Zeroes the first external pressure module on a gas board. It returns false on liquid
        /// boards, when the control option's pressure type is Gauge, or when no external module is
        /// online.
        /// </summary>
        private static bool SetGasExtPMZero()
        {
            bool res = false;
            if (ServiceManager.Controller.Board.IsLiquidControl || ServiceManager.Controller.ControlOption.PressureType == Obdalio.Core.PressureType.Gauge)
            {
                return res;
            }
            if (IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.IsExternalModuleOnline)
            {
                var module = IXVOTRA.BLL.Controller.Gas.Board.GasControlBoard.Instance.ExternalModules[0];
                // This path runs when the selected range is absolute and the functional item's
                // VarMgr holds both named pressure variables as TPressureVar. If any of these does
                // not hold, the module's own Zero command is used instead.
                if (module.Channel.SelectedPressureFunctionalItem.InnerRange.IsAbsolute && module.Channel.SelectedFunctionalItem.VarMgr["Atm"] is Obdalio.Business.Pressure.TPressureVar tpressureAtm&& module.Channel.SelectedFunctionalItem.VarMgr["SensorTrimmed_InnerTypeAndUnit"] is Obdalio.Business.Pressure.TPressureVar tpressureInner)
                {
                    // The offset is the inner reading minus the atmospheric reading. For example,
                    // 101.8 kPa and 101.3 kPa give 0.5 kPa, which is applied to every pressure
                    // functional item of the channel.
                    double deltaAbsPressure_kPa = tpressureInner.Value_kPa - tpressureAtm.Value_kPa;

                    foreach (var item in module.Channel.PressureFunctionalItems)
                    {
                        item.SetAbsDelta_kPa(deltaAbsPressure_kPa);
                    }
                    res = true;
                }
                else
                {
                    res = module.PMCommands.Zero();
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the controller's check on whether manual zero may be done now.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel GetIsManaualZeroConditionMatched(CommLibrary.CommMsg.NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.IsManaualZeroConditionMatched();
            return new NngCommLib.BusinessModel.NngBooleanModel(res);
        }

        /// <summary>
        /// Follows the clone, apply, then save pattern. Controller config is written only when
        /// SetControlOption accepts the new auto-zero flag.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetAutoZero(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.NngBooleanModel boolModel = msg.GetNngModel<NngCommLib.BusinessModel.NngBooleanModel>();
            BLL.Controller.ControlOption controlOptionTemp = ServiceManager.Controller.ControlOption.Clone();
            controlOptionTemp.IsAutoZero = boolModel.BooleanValue;

            bool rst = ServiceManager.Controller.SetControlOption(controlOptionTemp);
            if (rst)
            {
                IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveControllerConfig();
            }
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }

        /// <summary>
        /// Any value other than 1 turns live data off. For example, 2 gives 0. The handler always
        /// reports success.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetLiveDataRunningMode(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.NngIntgerModel intgerModel = msg.GetNngModel<NngCommLib.BusinessModel.NngIntgerModel>();

            ServiceManager.Controller.Board.LiveDataRunningMode = intgerModel.IntgerValue == 1 ? 1 : 0;
            return new NngCommLib.BusinessModel.NngBooleanModel(true);
        }

        /// <summary>
        /// Reads the liquid board singleton's high and low pressure modules. Each maximum absolute
        /// value is given both in its channel unit and converted to kPa.
        /// </summary>
        private static NngCommLib.BusinessModel.Module.NngIPMLIPMH GetNngIPMLIPMH(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.Module.NngIPMLIPMH nng = new NngCommLib.BusinessModel.Module.NngIPMLIPMH();

            nng.IPMH_IsOnline = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.IsOnline;
            nng.IPMH_MaxAbsValue = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.Channel.Range.MaxAbsValue;
            nng.IPMH_MaxAbsValue_KPa = PressureUnit.ConverttoKPa(IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.Channel.Range.MaxAbsValue, IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPMH.Channel.PUnit);
            nng.IPML_IsOnline = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.IsOnline;
            nng.IPML_MaxAbsValue = IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.Channel.Range.MaxAbsValue;
            nng.IPML_MaxAbsValue_KPa = PressureUnit.ConverttoKPa(IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.Channel.Range.MaxAbsValue, IXVOTRA.BLL.Controller.Liquid.Board.LiquidControlBoard.Instance.IPML.Channel.PUnit);
            return nng;
        }
        private static NngCommLib.BusinessModel.NngBooleanModel SetBoosterReturn(CommLibrary.CommMsg.NngCommMsg msg)
        {
            // Each preset starts from the current valve status and overwrites switchingValve and Item2 to
            // Item7. Fields outside that list keep their current values.
            var status = GetLiquidValvesStatus();
            // Assigning 1 replaces the whole switchingValve byte, unlike SetLiquidCircuitViso,
            // which changes only bit 0.
            status.switchingValve = 1;
            status.Item2 = 1;
            status.Item3 = 0;
            status.Item4 = 0;
            status.Item5 = 1;
            status.Item6 = 0.5f;
            status.Item7 = 1;
            // The preset's outcome is whatever SetLiquidValvesStatus reports for writing the whole
            // status back.
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// This is the only preset here with Item2 and Item5 at 0, Item3 and Item4 at 1, and Item6
        /// at 1.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetForwardPush(CommLibrary.CommMsg.NngCommMsg msg)
        {
            var status = GetLiquidValvesStatus();
            status.switchingValve = 1;
            status.Item2 = 0;
            status.Item3 = 1;
            status.Item4 = 1;
            status.Item5 = 0;
            status.Item6 = 1;
            status.Item7 = 1;
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// Writes exactly the same values as SetBoosterReturn.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetReversePush(CommLibrary.CommMsg.NngCommMsg msg)
        {
            var status = GetLiquidValvesStatus();
            status.switchingValve = 1;
            status.Item2 = 1;
            status.Item3 = 0;
            status.Item4 = 0;
            status.Item5 = 1;
            status.Item6 = 0.5f;
            status.Item7 = 1;
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// Also writes the same values as SetBoosterReturn and SetReversePush.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetForwardStart(CommLibrary.CommMsg.NngCommMsg msg)
        {
            var status = GetLiquidValvesStatus();
            status.switchingValve = 1;
            status.Item2 = 1;
            status.Item3 = 0;
            status.Item4 = 0;
            status.Item5 = 1;
            status.Item6 = 0.5f;
            status.Item7 = 1;
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// Matches SetForwardStart except that Item6 is set to 0 instead of 0.5.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetForwardStop(CommLibrary.CommMsg.NngCommMsg msg)
        {
            var status = GetLiquidValvesStatus();
            status.switchingValve = 1;
            status.Item2 = 1;
            status.Item3 = 0;
            status.Item4 = 0;
            status.Item5 = 1;
            status.Item6 = 0;
            status.Item7 = 1;
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
        /// <summary>
        /// Toggles bit 0 of the current switchingValve byte according to the boolean model and
        /// writes the status back. For example, 0x06 with true becomes 0x07, and 0x07 with false
        /// becomes 0x06.
        /// </summary>
        private static NngCommLib.BusinessModel.NngBooleanModel SetLiquidCircuitViso(CommLibrary.CommMsg.NngCommMsg msg)
        {
            NngCommLib.BusinessModel.NngBooleanModel nngBooleanModel= msg.GetNngModel<NngCommLib.BusinessModel.NngBooleanModel>();
            var status = GetLiquidValvesStatus();
            if (nngBooleanModel.BooleanValue)
            {
                // Only bit 0 of switchingValve is set or cleared. The other bits of the current byte are
                // kept.
                status.switchingValve = (byte)(status.switchingValve | 0x01);
            }
            else
            {
                status.switchingValve = (byte)(status.switchingValve & 0xFE);
            }
            var rst = SetLiquidValvesStatus(status);
            return new NngCommLib.BusinessModel.NngBooleanModel(rst);
        }
    }
}

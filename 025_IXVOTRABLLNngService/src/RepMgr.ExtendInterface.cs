/*
 * Handles request messages for the extension-interface outputs (CPS, DRV1, DRV2, DO1 to DO3),
 * electrical digital values and pressure-module range settings, each returning an NNG model.
 * InitHandler_ExtendInterface and InitHandler_Module register the handlers with RepService by
 * method name, and a name is dispatched only after its registration has run. Get handlers build
 * option models from the stored configuration, the live outputs in
 * ExtendInterfaceService.Instance.DOs and the board type. Set handlers build a fresh
 * configuration, apply it to the live output through SetDORunningMode and then persist it through
 * UserConfigManager. Test start and test end work as a pair: start suspends the service and forces
 * CPS closed, and end resumes it and reloads the saved configuration.
 */
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.BLL.AuthoriaztionManager;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.Platform;
using System;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core.Switch;
using Obdalio.Message.NNG.CommMsg;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// Copies the digital values from the request into the one field of the stored electrical
        /// configuration that matches the request's category, then saves the whole configuration.
        /// Returns true once saved and false for an unrecognised category.
        /// </summary>
        static NngBooleanModel SetElectricalDigitals(NngCommMsg msg)
        {
            var electricalDigitals = msg.GetNngModel<NngElectricalDigitals>();
            var electricalConfig = UserConfigManager.GetElectricalConfig();
            // The 22 mA and 22 mA & 24 V categories share one stored value, Digitals_22mA. An unknown
            // category returns false without saving anything.
            if (electricalDigitals.ElectricalCategory == ElectricalCategory._22mA
                || electricalDigitals.ElectricalCategory == ElectricalCategory._22mA_24V)
            {
                electricalConfig.Digitals_22mA = electricalDigitals.Digitals;
            }
            else if (electricalDigitals.ElectricalCategory == ElectricalCategory._10V)
            {
                electricalConfig.Digitals_10V = electricalDigitals.Digitals;
            }
            else if (electricalDigitals.ElectricalCategory == ElectricalCategory._1V)
            {
                electricalConfig.Digitals_1V = electricalDigitals.Digitals;
            }
            else
            {
                return new NngBooleanModel(false);
            }

            // The configuration is written back in full, so fields for the other categories keep
            // the values that were just read.
            UserConfigManager.SetElectricalConfig(electricalConfig);

            return new NngBooleanModel(true);
        }
        /// <summary>
        /// Binds each extension-interface method name to its handler below, so that a request with
        /// one of these names is routed to the matching method in this class.
        /// </summary>
        private static void InitHandler_ExtendInterface()
        {
            RepService.RegisterMessageHandler(MethodName.ExtendInterfaceTestStart, ExtendInterfaceTestStart);
            RepService.RegisterMessageHandler(MethodName.ExtendInterfaceTestEnd, ExtendInterfaceTestEnd);

            RepService.RegisterMessageHandler(MethodName.SetExtendInterfaceDOIsOn, SetExtendInterfaceDOIsOn);
            RepService.RegisterMessageHandler(MethodName.SetExtendInterfaceOptionReset, SetExtendInterfaceOptionReset);
            // CPS
            RepService.RegisterMessageHandler(MethodName.GetExtendInterfaceCPSOption, GetExtendInterfaceCPSOption); 
            RepService.RegisterMessageHandler(MethodName.SetExtendInterfaceCPSOption, SetExtendInterfaceCPSOption);

            RepService.RegisterMessageHandler(MethodName.GetExtendInterfaceDRVOption, GetExtendInterfaceDRVOption);
            RepService.RegisterMessageHandler(MethodName.SetExtendInterfaceDRVOption, SetExtendInterfaceDRVOption);

            RepService.RegisterMessageHandler(MethodName.GetExtendInterfaceDOOption, GetExtendInterfaceDOOption);
            RepService.RegisterMessageHandler(MethodName.SetExtendInterfaceDOOption, SetExtendInterfaceDOOption);
        }

        /// <summary>
        /// Returns true on every call, whether or not the reset and reload changed anything.
        /// </summary>
        private static NngBooleanModel SetExtendInterfaceOptionReset(NngCommMsg msg)
        {
            // The configuration is reset before it is reloaded, so the running outputs pick up the
            // reset values and not the previous ones.
            ExtendInterfaceConfigHelper.ExtensionInterfaceConfigReset();
            ExtendInterfaceConfigHelper.LoadExtendInterfaceConfig();
            return new NngBooleanModel(true);
        }

        private static NngBooleanModel ExtendInterfaceTestStart(NngCommMsg msg)
        {
            // The service is suspended first, so local switch requests are accepted for every
            // output during the test. The CPS output is then forced into manual mode with the
            // switch closed. The stored CPS configuration is only read here and is not written
            // back.
            ExtendInterfaceService.Instance.Suspend();

            var cpsConfig = UserConfigManager.GetCPSConfig();
            cpsConfig.OutputMode = ExtendInterfaceOutputMode.Manual;
            cpsConfig.CPSOutputParameter.SwitchStatus = SwitchStatus.Closed;
            // GetCPSByConfig turns the adjusted configuration into a running mode, which is
            // applied to the live output keyed "CPS" in DOs.
            ExtendInterfaceService.Instance.SetDORunningMode("CPS", ExtendInterfaceConfigHelper.GetCPSByConfig(cpsConfig));

            return new NngBooleanModel(true);
        }
        private static NngBooleanModel ExtendInterfaceTestEnd(NngCommMsg msg)
        {
            // Test end resumes the service and reloads the saved extension-interface
            // configuration. This replaces the temporary CPS running mode applied at test start.
            ExtendInterfaceService.Instance.Resume();
            ExtendInterfaceConfigHelper.LoadExtendInterfaceConfig();
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Switches one output on or off. The request's type is mapped to the string key used in
        /// DOs, and the returned value is whatever SetStatus reports, or false when the request is
        /// refused.
        /// </summary>
        private static NngBooleanModel SetExtendInterfaceDOIsOn(NngCommMsg msg)
        {
            bool result = false;
            var type = msg.GetNngModel<NngExtendInterfaceType>();
            string name = string.Empty;
            // These key strings must match the keys of ExtendInterfaceService.Instance.DOs
            // exactly; the other handlers in this class index DOs with the same literals.
            switch (type.Type)
            {
                case ExtendInterfaceType.CPS:
                    name = "CPS";
                    break;
                case ExtendInterfaceType.DRV1:
                    name = "DRV1";
                    break;
                case ExtendInterfaceType.DRV2:
                    name = "DRV2";
                    break;
                case ExtendInterfaceType.DO1:
                    name = "DO1";
                    break;
                case ExtendInterfaceType.DO2:
                    name = "DO2";
                    break;
                case ExtendInterfaceType.DO3:
                    name = "DO3";
                    break;
                default:
                    name = string.Empty;
                    break;
            }

            // An unknown type leaves the name empty, and an output missing from DOs is skipped.
            // Both cases return false instead of throwing.
            if (!string.IsNullOrEmpty(name) && ExtendInterfaceService.Instance.DOs.ContainsKey(name))
            {
                var doItem = ExtendInterfaceService.Instance.DOs[name];
                if (type.IsRemoteMode)
                {
                    // In remote mode, a switch request only succeeds when the output is already
                    // running in remote-controlling mode. In every other case it is refused, even
                    // while the service is suspended.
                    if (doItem.RunningMode.Mode == ExtendInterfaceRunningMode.RemoteControl)
                        result =  doItem.SetStatus(type.IsOn);
                    else 
                        result = false;
                }
                else
                {
                    // In local mode, the output can be switched when it is in manual mode or when
                    // the service is suspended, as it is between test start and test end.
                    // Otherwise the request is refused and false is returned.
                    if (doItem.RunningMode.Mode == ExtendInterfaceRunningMode.Manual ||
                        ExtendInterfaceService.Instance.IsSuspend)
                        result = doItem.SetStatus(type.IsOn);
                    else
                        result = false;
                }
            }
            
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Reads the stored CPS configuration and hands it to the builder below, which forms the
        /// reply from the live CPS output and the service's automatic-checking flag.
        /// </summary>
        private static NngExtendInterfaceCPSOption GetExtendInterfaceCPSOption(NngCommMsg msg)
        {
            var config = UserConfigManager.GetCPSConfig();
            return GetNngExtendInterfaceCPSOptionByConfig(config);
        }

        /// <summary>
        /// Builds the CPS option model. The output list is always Manual followed by CPSOutput. The
        /// active states reflect the live output, or are fixed to closed, and the enable flags are
        /// set to false.
        /// </summary>
        private static NngExtendInterfaceCPSOption GetNngExtendInterfaceCPSOptionByConfig(CPSConfig config)
        {
            // The mode is Manual only when the live running mode is Manual. A null RunningMode
            // makes the ?. expression null, which does not equal Manual, so it is reported as
            // CPSOutput, as is any other mode.
            var result = new NngExtendInterfaceCPSOption
            {
                Type = ExtendInterfaceType.CPS, 
                OutputMode = ExtendInterfaceService.Instance.DOs["CPS"].RunningMode?.Mode == ExtendInterfaceRunningMode.Manual ? ExtendInterfaceOutputMode.Manual : ExtendInterfaceOutputMode.CPSOutput
            };
           
            result.OutputModeList.Add(ExtendInterfaceOutputMode.Manual);
            result.OutputModeList.Add(ExtendInterfaceOutputMode.CPSOutput);
            // The manual state mirrors the live output: IsOn true gives Closed, false gives
            // Opened.
            result.ManualActiveState = ExtendInterfaceService.Instance.DOs["CPS"].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            result.ManualActiveStateEnable = false;
            result.CPSActiveState = SwitchStatus.Closed;
            result.CPSActiveStateEnable = false;
            // Reported from the service's current flag, not from any stored configuration.
            result.CPSAutoCheckEnable = ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable;

            return result;
        }

        /// <summary>
        /// Builds a new CPS configuration from the request. Only OutputMode is taken from the
        /// client, and the switch states are derived here.
        /// </summary>
        private static NngBooleanModel SetExtendInterfaceCPSOption(NngCommMsg msg)
        {
            bool result = false;
            var model = msg.GetNngModel<NngExtendInterfaceCPSOption>();
            var config = new CPSConfig();
            config.OutputMode = model.OutputMode;
            // Only manual and CPS modes are accepted. Any other mode returns false before anything
            // is applied or saved.
            if (model.OutputMode != ExtendInterfaceOutputMode.Manual && 
                model.OutputMode != ExtendInterfaceOutputMode.CPSOutput) return new NngBooleanModel(false);
            // The manual switch state records the CPS output's present on/off state, so saving the
            // new mode keeps the current switch position.
            config.ManualParameter = new ManualParameter
            {
                SwitchStatus = ExtendInterfaceService.Instance.DOs["CPS"].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened
            };
            config.CPSOutputParameter = new CPSOutputParameter
            {
                SwitchStatus = SwitchStatus.Closed
            };

           
            // The new running mode is applied to the live output before the configuration is
            // persisted.
            ExtendInterfaceService.Instance.SetDORunningMode("CPS", ExtendInterfaceConfigHelper.GetCPSByConfig(config));
            UserConfigManager.SetCPSConfig(config);

            // True is returned whenever the mode check above passes. Apply and save are not
            // checked for success here.
            result = true;
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Reads only the output type from the request and delegates to the builder below.
        /// </summary>
        private static NngExtendInterfaceDRVOption GetExtendInterfaceDRVOption(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngExtendInterfaceType>();
            return GetNngExtendInterfaceDRVOptionByConfig(model.Type);
        }

        /// <summary>
        /// Builds the DRV option model. Any type other than DRV1 or DRV2 returns a model with only
        /// Type set. OutputMode comes from the stored file, and the offered modes depend on the
        /// board. For example, a liquid board with DRV1 lists Manual, RemoteControl and
        /// ReciprocationControl. A gas board without pump-assembly support, with DRV2, lists
        /// Manual, RemoteControl, VacuumPump and PositiveSupply. A gas board with pump-assembly
        /// support lists only Manual and RemoteControl.
        /// </summary>
        private static NngExtendInterfaceDRVOption GetNngExtendInterfaceDRVOptionByConfig(ExtendInterfaceType type)
        {
            var result = new NngExtendInterfaceDRVOption
            {
                Type = type
            };
            DRVConfig config = null;
            string name = string.Empty;
            if (type == ExtendInterfaceType.DRV1)
            {
                config = UserConfigManager.GetDRVConfig(ConfigFileName.DRV1);
                name = "DRV1";
            }
            else if (type == ExtendInterfaceType.DRV2)
            {
                config = UserConfigManager.GetDRVConfig(ConfigFileName.DRV2);
                name = "DRV2";
            }
            else
                return result;

            result.OutputMode = config.OutputMode;
            result.OutputModeList.Add(ExtendInterfaceOutputMode.Manual);
            // The manual and remote-control active states below both mirror the same live IsOn
            // value of this output.
            result.ManualActiveState = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            result.ManualActiveStateEnable = false;

            result.OutputModeList.Add(ExtendInterfaceOutputMode.RemoteControl);
            result.RemoteControlActiveState = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            result.RemoteControlStateActiveEnable = false;


            // Vacuum-pump and positive-supply modes are offered only on a gas control board
            // without pump-assembly support.
            result.ExistVacuumPumpAndPositiveSupply = !ServiceManager.Controller.Board.IsLiquidControl &&
                                                      !GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport;
            if (result.ExistVacuumPumpAndPositiveSupply)
            {
                result.OutputModeList.Add(ExtendInterfaceOutputMode.VacuumPump);
                result.VacuumPumpActiveState = SwitchStatus.Closed;
                result.VacuumPumpActiveStateEnable = false;

                result.OutputModeList.Add(ExtendInterfaceOutputMode.PositiveSupply);
                result.PositiveSupplyActiveState = SwitchStatus.Closed;
                result.PositiveSupplyActiveStateEnable = false;
            }
            // Reciprocation control is offered only on a liquid control board, and only for DRV1.
            if (ServiceManager.Controller.Board.IsLiquidControl && type == ExtendInterfaceType.DRV1)
            {
                result.OutputModeList.Add(ExtendInterfaceOutputMode.ReciprocationControl);
                result.ReciprocationControlActiveState = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
                result.ReciprocationControlStateActiveEnable = false;
            }

            return result;
        }

        /// <summary>
        /// Applies and saves a DRV output mode. Only Type and OutputMode come from the request, and
        /// the OutputMode value is stored as given. An unknown type returns false before anything
        /// is built.
        /// </summary>
        private static NngBooleanModel SetExtendInterfaceDRVOption(NngCommMsg msg)
        {
            bool result = false;
            var model = msg.GetNngModel<NngExtendInterfaceDRVOption>();

            string name = string.Empty;
            if (model.Type == ExtendInterfaceType.DRV1)
                name = "DRV1";
            else if (model.Type == ExtendInterfaceType.DRV2)
                name = "DRV2";
            else return new NngBooleanModel(false);
        
            var config = new DRVConfig();
            config.OutputMode = model.OutputMode;
            // The manual and remote switch states mirror the output's current state. The
            // mode-specific states are fixed to closed, so a client cannot choose them.
            config.ManualParameter.SwitchStatus = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            config.RemoteParameter.SwitchStatus = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            config.VacuumPumpParameter.SwitchStatus = SwitchStatus.Closed;
            config.PositiveSupplyParameter.SwitchStatus = SwitchStatus.Closed;
            config.ReciprocationControlModeParameter.SwitchStatus = SwitchStatus.Closed;

            // The live output is updated first, then the configuration is written to the DRV1 or
            // DRV2 file. The earlier type check means one of the two branches below always runs.
            ExtendInterfaceService.Instance.SetDORunningMode(name, ExtendInterfaceConfigHelper.GetDRVByConfig(config));
            if (model.Type == ExtendInterfaceType.DRV1)
            {
                UserConfigManager.SetDRVConfig(ConfigFileName.DRV1, config);
            }
            else if (model.Type == ExtendInterfaceType.DRV2)
            {
                UserConfigManager.SetDRVConfig(ConfigFileName.DRV2, config);
            }
            result = true;

            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Reads only the output type from the request and delegates to the builder below.
        /// </summary>
        private static NngExtendInterfaceDOOption GetExtendInterfaceDOOption(NngCommMsg msg)
        {
            var model = msg.GetNngModel<NngExtendInterfaceType>();
            return GetNngExtendInterfaceDOOptionByConfig(model.Type);
        }

        /// <summary>
        /// Builds the DO option model for DO1, DO2 or DO3. Other types return a model with only
        /// Type set. The list is always Manual then Status. The manual state mirrors the live
        /// output. The status-mode state comes from the stored file, and it is the only active
        /// state here marked enabled.
        /// </summary>
        private static NngExtendInterfaceDOOption GetNngExtendInterfaceDOOptionByConfig(ExtendInterfaceType type)
        {
            var result = new NngExtendInterfaceDOOption
            {
                Type = type
            };
            DOConfig config = null;
            string name = string.Empty;
            if (type == ExtendInterfaceType.DO1)
            {
                config = UserConfigManager.GetDOConfig(ConfigFileName.DO1);
                name = "DO1";
            }
            else if (type == ExtendInterfaceType.DO2)
            {
                config = UserConfigManager.GetDOConfig(ConfigFileName.DO2);
                name = "DO2";
            }
            else if (type == ExtendInterfaceType.DO3)
            {
                config = UserConfigManager.GetDOConfig(ConfigFileName.DO3);
                name = "DO3";
            }
            else
                return result;

            result.OutputMode = config.OutputMode;
            result.OutputModeList.Add(ExtendInterfaceOutputMode.Manual);
            result.ManualActiveState = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            result.ManualActiveStateEnable = false;

            result.OutputModeList.Add(ExtendInterfaceOutputMode.Status);
            result.StatusModeActiveState = config.StatusModeParameter.SwitchStatus;
            result.StatusModeActiveStateEnable = true;

            // True on any non-liquid board. It matches the filtering below, where a liquid board
            // omits the two supply-pressure statuses.
            result.StatusModeExistVaccumAndSupply = !ServiceManager.Controller.Board.IsLiquidControl;

            // Walks every value of ExtendInterfaceSystemStatus in the order returned by
            // Enum.GetValues. For example, on a liquid board each value except
            // VaccumSupplyPressureOverrange and PositiveSupplyPressureOverrange is listed, and a
            // value is marked Selected when the stored SystemStatusOption contains it.
            foreach (ExtendInterfaceSystemStatus v in Enum.GetValues(typeof(ExtendInterfaceSystemStatus)))
            {
                // On a liquid control board, the VACUUM and POSITIVE_SUPPLY statuses are not
                // offered. Every other value of the enum is listed, and it is marked selected when
                // the stored status option contains it.
                if (ServiceManager.Controller.Board.IsLiquidControl && 
                    (v == ExtendInterfaceSystemStatus.VaccumSupplyPressureOverrange || v == ExtendInterfaceSystemStatus.PositiveSupplyPressureOverrange))
                    continue;
                else
                    result.StatusModeSystemStatusList.Add(new NngStatusModeSystemStatus
                        { Status = v, Selected = config.StatusModeParameter.SystemStatusOption.Contains(v) });
            }

            return result;
        }

        /// <summary>
        /// Applies and saves a DO output. The output mode, the status-mode switch state and the
        /// selected system statuses come from the request. The manual switch state comes from the
        /// live output. An unknown type returns false before anything is built.
        /// </summary>
        private static NngBooleanModel SetExtendInterfaceDOOption(NngCommMsg msg)
        {
            bool result = false;
            var model = msg.GetNngModel<NngExtendInterfaceDOOption>();

            string name = string.Empty;
            if (model.Type == ExtendInterfaceType.DO1)
                name = "DO1";
            else if (model.Type == ExtendInterfaceType.DO2)
                name = "DO2";
            else if (model.Type == ExtendInterfaceType.DO3)
                name = "DO3";
            else return new NngBooleanModel(false);
  
            var config = new DOConfig();
            config.OutputMode = model.OutputMode;
            config.ManualParameter.SwitchStatus = ExtendInterfaceService.Instance.DOs[name].IsOn ? SwitchStatus.Closed : SwitchStatus.Opened;
            // The client's chosen active state for status mode is stored as sent.
            config.StatusModeParameter.SwitchStatus = model.StatusModeActiveState;

            // Only entries marked as selected are stored. An empty or all-unselected list saves a
            // status mode with no system statuses.
            foreach (var modeSystemStatus in model.StatusModeSystemStatusList)
            {
                if (modeSystemStatus.Selected)
                {
                    config.StatusModeParameter.SystemStatusOption.Add(modeSystemStatus.Status);
                }
            }

            // As with DRV, the live output is updated before the matching DO1, DO2 or DO3 file is
            // written.
            ExtendInterfaceService.Instance.SetDORunningMode(name, ExtendInterfaceConfigHelper.GetDOByConfig(config));
            if (model.Type == ExtendInterfaceType.DO1)
                UserConfigManager.SetDOConfig(ConfigFileName.DO1, config);
            else if (model.Type == ExtendInterfaceType.DO2)
                UserConfigManager.SetDOConfig(ConfigFileName.DO2, config);
            else if (model.Type == ExtendInterfaceType.DO3)
                UserConfigManager.SetDOConfig(ConfigFileName.DO3, config);
            result = true;

            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Binds the pressure-module method names to their handlers. Several names differ from
        /// their handler, for example GetHeightCorrectionValue is routed to
        /// CaculateHeightCorrectionValue and GetModuleAltitudeCorrection to
        /// GetModuleHeightCorrection.
        /// </summary>
        private static void InitHandler_Module()
        {
            RepService.RegisterMessageHandler(MethodName.GetCurrentRangeUnits, GetCurrentRangeUnits);
            RepService.RegisterMessageHandler(MethodName.SetCurrentRangeUnit, SetCurrentRangeUnit);
            RepService.RegisterMessageHandler(MethodName.GetRangeUnits, GetRangeUnits);
            RepService.RegisterMessageHandler(MethodName.SetRangeUnit, SetRangeUnit);
            RepService.RegisterMessageHandler(MethodName.GetCurrentRangeDecimals, GetCurrentRangeDecimals);

            RepService.RegisterMessageHandler(MethodName.GetModuleInfoByIndex, GetModuleInfoByIndex);
            RepService.RegisterMessageHandler(MethodName.SetModuleInfoByIndex, SetModuleInfoByIndex);
            RepService.RegisterMessageHandler(MethodName.GetMeasureSetupInfo, GetMeasureSetupInfo);
            RepService.RegisterMessageHandler(MethodName.SetRangeResolution, SetRangeResolution);

            RepService.RegisterMessageHandler(MethodName.SetRangeFilter, SetRangeFilter);

            RepService.RegisterMessageHandler(MethodName.SetCustomPressurUnit, SetCustomPressureUnit);
            RepService.RegisterMessageHandler(MethodName.GetCustomPressurUnitList, GetCustomPressureUnitList);

            RepService.RegisterMessageHandler(MethodName.GetRateUnit, GetRateUnits);
            RepService.RegisterMessageHandler(MethodName.SetSystemRateUnit, SetRateUnit);
            RepService.RegisterMessageHandler(MethodName.GetTUnits, GetTUnits);
            RepService.RegisterMessageHandler(MethodName.SetSystemTemperatureUnit, SetSystemTemperatureUnit);

            RepService.RegisterMessageHandler(MethodName.GetCurrentModuleIndex, GetCurrentModuleIndex);
            RepService.RegisterMessageHandler(MethodName.SetCurrentModuleIndex, SetCurrentModuleIndex);
            RepService.RegisterMessageHandler(MethodName.GetModuleAltitudeCorrection, GetModuleHeightCorrection);
            RepService.RegisterMessageHandler(MethodName.SetModuleAltitudeCorrection, SetModuleHeightCorrection);
            RepService.RegisterMessageHandler(MethodName.GetHeightCorrectionValue, CaculateHeightCorrectionValue);
            RepService.RegisterMessageHandler(MethodName.SetModuleFunctionItem, SetModuleFunctionItem);
        }


        /// <summary>
        /// Unpacks the range parameters from the request and wraps the boolean result of the
        /// overload below.
        /// </summary>
        private static NngBooleanModel SetModuleFunctionItem(NngCommMsg msg)
        {
            bool result = false;
            var nngRangeFilter = msg.GetNngModel<NngModuleRangePara>();
            result = SetModuleFunctionItem(nngRangeFilter);
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Selects a functional item (range) on the module at para.ModuleIndex and sets its
        /// auto-range flag. Returns false, changing nothing, when no module has that index or none
        /// of its functional items has LogicalId equal to para.SelectRangeLogicalId.
        /// </summary>
        internal static bool SetModuleFunctionItem(NngModuleRangePara para)
        {
            bool result = false;
            var nowModule = ServiceManager.GetPressureModuleByModuleIndex(para.ModuleIndex);
            if (nowModule != null)
            {
                // FirstOrDefault takes the first matching item if several share the logical id,
                // and it yields null when none match.
                var nowRange = nowModule.Channel.PressureFunctionalItems.FirstOrDefault(o => o.LogicalId == para.SelectRangeLogicalId);
                if (nowRange != null)
                {
                    // The functional item is set before the auto-range flag, so the flag is
                    // applied to the range that has just been chosen.
                    nowModule.Channel.SetFunctionalItem(nowRange);
                    nowModule.Channel.SetIsAutoRangeEnabled(para.IsAutoRange);
                    result = true;
                }
            }
            return result;
        }

        private static NngDoubleModel CaculateHeightCorrectionValue(NngCommMsg arg)
        {
            var height = arg.GetNngModel<NngACHeightCorrection>();
            // Every input is passed through from the request unchanged: the liquid flag, pressure
            // type, pressure, density, gravity, height, temperature, atmospheric pressure and the
            // atmospheric-reference flag.
            var heighCorrectionValue = HeightCorrection.CalculateHeightCorrection(height.IsLiquid, height.PressureType,
                height.Pressure_Kpa, height.Density, height.Gravity, height.Height, height.Temperature_Celsius, height.ATM_Kpa, height.IsATMRefEnable);
            // Returns the correction, not the corrected pressure: CalculateHeightCorrection gives
            // the corrected pressure, which is taken from the supplied pressure. For example, 100
            // kPa corrected to 99.5 kPa gives 0.5 kPa. All pressures here are in kPa and the
            // temperature is in degrees Celsius.
            return new NngDoubleModel(height.Pressure_Kpa - heighCorrectionValue);
        }
    }
}

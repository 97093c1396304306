/*
 * Handles request-reply messages for stopping calibration and exhaust processes, for reading and
 * writing stability and slew-rate thresholds, and for a few system queries. Each handler decodes
 * its payload from the NngCommMsg with GetNngModel, acts on ServiceManager.Controller, the board
 * or a configuration store, and returns a reply model. The threshold handlers share the special
 * board feature config: getters convert its kPa values into the controller's current pressure unit
 * and round them to the controller's decimals, and setters convert the client's unit back to kPa
 * before saving the whole config. The InitHandler_ methods bind each MethodName to its handler in
 * RepService, so a handler is reachable by message only after its registration method has run.
 */
using Microsoft.Win32;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Core;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.OS;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        private static NngBooleanModel SCPICalibrationSensorStop(NngCommMsg msg)
        {
            bool res = false;
            // The payload's integer is cast to NngCalibrationRole twice, once to choose the role
            // for the board command and once to tag the UI stop event, so both always refer to the
            // same role.
            NngIntgerModel intgerModel = msg.GetNngModel<NngIntgerModel>();
            var controller = ServiceManager.Controller;

            // Stopping a sensor calibration takes one of two paths. If the controller is still in
            // SupplyPressureModuleCalibration and the board reports progress at or above 100, the
            // calibration has already finished and only measure mode is restored. Otherwise the
            // board is told to stop the self calibration for the requested role.
            if (controller.Status == ControllerRunningStatus.SupplyPressureModuleCalibration && controller.Board.BoardLiveData.ControlExecutinngProgress >= 100)
            {
                res = ServiceManager.Controller.SetMeasure();
            }
            else
            {
                // In this branch, res is whatever the board's self-calibration command reports. A
                // failed stop therefore skips the cleanup below and returns false.
                res = LiquidControlBoard.Commands.SelfCalibration(1, false, GetCalibrationRole((NngCalibrationRole)intgerModel.IntgerValue));
            }

            if (res)
            {
                // The live-data running mode is reset only after a successful stop. A failed stop
                // leaves the board's mode untouched.
                ServiceManager.Controller.Board.LiveDataRunningMode = 0;

                // The UI stop event carries the requested role and the CalibrationSourceModule
                // item, so the UI can match it to the process that was started for that role.
                NngSCPIProcessItem item = new NngSCPIProcessItem()
                {
                    Role = (NngCalibrationRole)intgerModel.IntgerValue,
                    Item = ProcessItem.CalibrationSourceModule
                };

                SystemPubService.SCPIProcessUIStop(item);
            }
            return new NngBooleanModel(res);
        }

        /// <summary>
        /// The message payload is ignored. The controller is switched to exhaust, and the UI start
        /// event is published only if that switch succeeds. The event always uses the User role.
        /// </summary>
        private static NngBooleanModel SCPIExhaustStart(NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.SetExhaust();
            if (res)
            {
                SystemPubService.SCPIProcessUIStart(new NngSCPIProcessItem()
                {
                    Role = NngCalibrationRole.User,
                    Item = ProcessItem.Exhaust
                });
            }

            return new NngBooleanModel(res);
        }

        /// <summary>
        /// Exhaust is ended by switching the controller to vent. The UI stop event uses the same
        /// role and item as SCPIExhaustStart, so the two events pair up, and it is published only
        /// when SetVent succeeds.
        /// </summary>
        private static NngBooleanModel SCPIExhaustStop(NngCommMsg msg)
        {
            bool res = ServiceManager.Controller.SetVent();

            if (res)
            {
                SystemPubService.SCPIProcessUIStop(new NngSCPIProcessItem()
                {
                    Role = NngCalibrationRole.User,
                    Item = ProcessItem.Exhaust
                });
            }

            return new NngBooleanModel(res);
        }

        /// <summary>
        /// Binds the get/set pairs for fast, standard and custom stability and for slew-rate limits
        /// to their MethodName entries. Messages with these names reach the handlers below only
        /// after this method has run.
        /// </summary>
        private static void InitHandler_SettingThreshold()
        {
            RepService.RegisterMessageHandler(MethodName.GetFastStabilitySetting, GetFastStabilitySetting);
            RepService.RegisterMessageHandler(MethodName.SetFastStabilitySetting, SetFastStabilitySetting);
            RepService.RegisterMessageHandler(MethodName.GetStandardStabilitySetting, GetStandardStabilitySetting);
            RepService.RegisterMessageHandler(MethodName.SetStandardStabilitySetting, SetStandardStabilitySetting);
            RepService.RegisterMessageHandler(MethodName.GetCustomStabilityThreshold, GetCustomStabilityThreshold);
            RepService.RegisterMessageHandler(MethodName.SetCustomStabilityThreshold, SetCustomStabilityThreshold);
            RepService.RegisterMessageHandler(MethodName.GetSlewRateLimitThreshold, GetSlewRateLimitThreshold);
            RepService.RegisterMessageHandler(MethodName.SetSlewRateLimitThreshold, SetSlewRateLimitThreshold);
        }

        /// <summary>
        /// Stores new lower and upper slew-rate limits. The client sends them in a pressure unit of
        /// its choice, and both values are converted to kPa per second before saving.
        /// </summary>
        private static NngBooleanModel SetSlewRateLimitThreshold(NngCommMsg msg)
        {
            // The full config is read first, two fields are changed, and the whole object is
            // saved, so every other field keeps the value it had when read.
            var specialFeatureConfig = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();

            var con = msg.GetNngModel<NngSlewRateThreshold>();

            // An id that resolves to nothing, or to a unit that is not a PressureUnit, fails this
            // pattern. The request is then rejected with false and nothing is saved.
            if (Units.GetUnitById(con.PressureUnitId) is not PressureUnit punit)
                return new NngBooleanModel(false);

            specialFeatureConfig.ControlRateLower_kPaPreSecond = PressureUnit.ConverttoKPa(con.SlewRateLower, punit);
            specialFeatureConfig.ControlRateUpper_kPaPreSecond = PressureUnit.ConverttoKPa(con.SlewRateUpper, punit);

            IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveSpecialBoardFealtConfig(specialFeatureConfig);

            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Reports the stored slew-rate limits in the controller's current pressure unit rather
        /// than in kPa. The unit's id and name are included so the client can tell how to read the
        /// numbers.
        /// </summary>
        private static NngSlewRateThreshold GetSlewRateLimitThreshold(NngCommMsg msg)
        {
            int decimals = ServiceManager.Controller.Decimals;
            NngSlewRateThreshold unit = new NngSlewRateThreshold();
            var specialFeatureConfig = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            Obdalio.Core.PressureUnit punit = ServiceManager.Controller.PressureUnit;

            // Rounding uses the controller's decimals. For example, with 3 decimals a converted
            // value of 1.23456 is returned as 1.235.
            unit.SlewRateLower = Math.Round(PressureUnit.ConvertFromKPa(specialFeatureConfig.ControlRateLower_kPaPreSecond, punit), decimals);
            unit.SlewRateUpper = Math.Round(PressureUnit.ConvertFromKPa(specialFeatureConfig.ControlRateUpper_kPaPreSecond, punit), decimals);
            unit.PressureUnitId = punit.Id;
            unit.PressureUnitText = punit.Name;

            return unit;
        }

        /// <summary>
        /// Builds the custom stability reply from three kinds of stored values, each handled
        /// differently, as the steps below show.
        /// </summary>
        private static NngCustomStabilityThreshold GetCustomStabilityThreshold(NngCommMsg msg)
        {
            int decimals = ServiceManager.Controller.Decimals;
            Obdalio.Core.PressureUnit punit = ServiceManager.Controller.PressureUnit;

            NngCustomStabilityThreshold unit = new NngCustomStabilityThreshold();

            var specialFeatureConfig = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();

            // The percent bounds are only rounded, never converted, because they are not tied to a
            // pressure unit.
            unit.StabilityValueInPercentLower = Math.Round(specialFeatureConfig.StabilityInPercentLower, decimals);
            unit.StabilityValueInPercentUpper = Math.Round(specialFeatureConfig.StabilityInPercentUpper, decimals);

            // The single-side bounds are stored in kPa and converted to the controller's current
            // unit before rounding. That unit's id and name go out with them.
            unit.StabilityValueLower = Math.Round(PressureUnit.ConvertFromKPa(specialFeatureConfig.StabilityValueInSingleSideLower_kPa, punit), decimals);
            unit.StabilityValueUpper = Math.Round(PressureUnit.ConvertFromKPa(specialFeatureConfig.StabilityValueInSingleSideUpper_kPa, punit), decimals);
            unit.StabilityValueUnitId = punit.Id;
            unit.StabilityValueUnitText = punit.Name;

            // The second-count bounds are copied as stored, with no rounding.
            unit.StabilitySecondLower = specialFeatureConfig.StabilitySecondLower;
            unit.StabilitySeccondUpper = specialFeatureConfig.StabilitySecondUpper;

            return unit;
        }

        /// <summary>
        /// Mirrors GetCustomStabilityThreshold. The percent and second bounds are stored exactly as
        /// received, and only the single-side value bounds are converted to kPa using the unit the
        /// client names.
        /// </summary>
        private static NngBooleanModel SetCustomStabilityThreshold(NngCommMsg msg)
        {
            int decimals = ServiceManager.Controller.Decimals;
            NngCustomStabilityThreshold unit = msg.GetNngModel<NngCustomStabilityThreshold>();

            // An unknown or non-pressure unit id rejects the whole request before the config is
            // read, so none of the fields change.
            if (Units.GetUnitById(unit.StabilityValueUnitId) is not PressureUnit punit)
                return new NngBooleanModel(false);

            SpecialBoardFeatureConfig cfg = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();

            cfg.StabilityInPercentLower = unit.StabilityValueInPercentLower;
            cfg.StabilityInPercentUpper = unit.StabilityValueInPercentUpper;

            cfg.StabilityValueInSingleSideLower_kPa = PressureUnit.ConverttoKPa(unit.StabilityValueLower, punit);
            cfg.StabilityValueInSingleSideUpper_kPa = PressureUnit.ConverttoKPa(unit.StabilityValueUpper, punit);

            cfg.StabilitySecondLower = unit.StabilitySecondLower;
            cfg.StabilitySecondUpper = unit.StabilitySeccondUpper;

            IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveSpecialBoardFealtConfig(cfg);

            return new NngBooleanModel(true);
        }

        /// <summary>
        /// The fast-mode percentage is returned unrounded, and the unit text is fixed to "%FS"
        /// whatever the controller's pressure unit is.
        /// </summary>
        private static NngStabilitySetting GetFastStabilitySetting(NngCommMsg msg)
        {
            NngStabilitySetting nss = new NngStabilitySetting();
            var cfg = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            nss.StabilityValueInPercent = cfg.FastModeStabilityInPercent;
            nss.UnitText = "%FS";
            nss.StabilitySecond = cfg.FastModeStabilitySeconds;
            return nss;
        }

        /// <summary>
        /// The received percentage and seconds are written without any range checks, and the reply
        /// is true once SaveSpecialBoardFealtConfig returns.
        /// </summary>
        private static NngBooleanModel SetFastStabilitySetting(NngCommMsg msg)
        {
            NngStabilitySetting nss = msg.GetNngModel<NngStabilitySetting>();
            var cfg = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            cfg.FastModeStabilityInPercent = nss.StabilityValueInPercent;
            cfg.FastModeStabilitySeconds = nss.StabilitySecond;
            IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveSpecialBoardFealtConfig(cfg);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Same shape as GetFastStabilitySetting, but it reads the standard-mode fields. The unit
        /// text is again fixed to "%FS".
        /// </summary>
        private static NngStabilitySetting GetStandardStabilitySetting(NngCommMsg msg)
        {
            NngStabilitySetting nss = new NngStabilitySetting();
            var cfg = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            nss.StabilityValueInPercent = cfg.StandardModeStabilityInPercent;
            nss.UnitText = "%FS";
            nss.StabilitySecond = cfg.StandardModeStablilitySeconds;
            return nss;
        }

        /// <summary>
        /// Same shape as SetFastStabilitySetting, but it writes the standard-mode fields. The
        /// values are not validated, and the reply is true once the save call returns.
        /// </summary>
        private static NngBooleanModel SetStandardStabilitySetting(NngCommMsg msg)
        {
            NngStabilitySetting nss = msg.GetNngModel<NngStabilitySetting>();
            var cfg = IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.GetSpecialBoardFeatureConfig();
            cfg.StandardModeStabilityInPercent = nss.StabilityValueInPercent;
            cfg.StandardModeStablilitySeconds = nss.StabilitySecond;
            IXVOTRA.BLL.NngService.ConfigHelper.ControllerConfigHelper.SaveSpecialBoardFealtConfig(cfg);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Binds every system-level MethodName to its handler. The regions group them by area:
        /// accumulator, reset and restart, diagnostics, authorization, screen saver and versions.
        /// </summary>
        private static void InitHandler_System()
        {
            RepService.RegisterMessageHandler(MethodName.GetUDisks, GetUDisks);

            RepService.RegisterMessageHandler(MethodName.GetProductInfo, GetProductInfo);
            RepService.RegisterMessageHandler(MethodName.SetProductModel, SetProductModel);
            RepService.RegisterMessageHandler(MethodName.SetProductSN, SetProductSN);
            RepService.RegisterMessageHandler(MethodName.SetProductTag, SetProductTag);
            RepService.RegisterMessageHandler(MethodName.SetProductName, SetProductName);
            RepService.RegisterMessageHandler(MethodName.SetBoardID, SetBoardID);
            RepService.RegisterMessageHandler(MethodName.SetProductFactoryName, SetProductFactoryName);
            RepService.RegisterMessageHandler(MethodName.SetProductManufactureDate, SetProductManufactureDate);
            RepService.RegisterMessageHandler(MethodName.SetProductExfactoryDate, SetProductExfactoryDate);

            RepService.RegisterMessageHandler(MethodName.GetPMCabinInfo, GetPMCabinInfo);

            RepService.RegisterMessageHandler(MethodName.GetIsCheckFrontDoor, GetIsCheckFrontDoor);
            RepService.RegisterMessageHandler(MethodName.SetIsCheckFrontDoor, SetIsCheckFrontDoor);
            RepService.RegisterMessageHandler(MethodName.BreakOpenedWaiting, BreakOpenedWaiting);
            RepService.RegisterMessageHandler(MethodName.SetFrontDoorOpenWaitingSeconds, SetFrontDoorOpenWaitingSeconds);
            RepService.RegisterMessageHandler(MethodName.SetReciprocationDrvLowPowerPWM, SetReciprocationDrvLowPowerPWM);
            RepService.RegisterMessageHandler(MethodName.SetDeadBandSelfAdaptiveEnable, SetDeadBandSelfAdaptiveEnable);
            RepService.RegisterMessageHandler(MethodName.SetCPSAuteCheckEnable, SetCPSAuteCheckEnable);

            #region 储能器
            RepService.RegisterMessageHandler(MethodName.CheckAccumulato, CheckAccumulato);
            RepService.RegisterMessageHandler(MethodName.GetCheckAccumulatoResult, GetCheckAccumulatoResult);
            RepService.RegisterMessageHandler(MethodName.GetAccumulatoInfo, GetAccumulatoInfo);
            #endregion

            RepService.RegisterMessageHandler(MethodName.GetAuxiliaryLiquidSuctionResut, GetAuxiliaryLiquidSuctionResut);
            RepService.RegisterMessageHandler(MethodName.AuxiliaryLiquidSuction, AuxiliaryLiquidSuction);
            RepService.RegisterMessageHandler(MethodName.GetCleaningValveResut, GetCleaningValveResut);
            RepService.RegisterMessageHandler(MethodName.DOCleaningValve, DOCleaningValve);

            RepService.RegisterMessageHandler(MethodName.LoadVolumeExpanderReset, LoadVolumeExpanderReset);

            #region 复位机台/重启软件
            RepService.RegisterMessageHandler(MethodName.SetFactoryDataReset, SetFactoryDataReset);
            RepService.RegisterMessageHandler(MethodName.SetIXVOTRARestart, SetIXVOTRARestart);
            #endregion

            #region 诊断管理
            RepService.RegisterMessageHandler(MethodName.GetUsersDiagnosis, GetUsersDiagnosis);
            RepService.RegisterMessageHandler(MethodName.GetFactorysDiagnosis, GetFactorysDiagnosis);
            RepService.RegisterMessageHandler(MethodName.SetDiagnosisTest, SetDiagnosisTest);
            RepService.RegisterMessageHandler(MethodName.GetUsersDiagnosticPath, GetUsersDiagnosticPath);
            RepService.RegisterMessageHandler(MethodName.GetFactoryDiagnosticPath, GetFactoryDiagnosticPath);
            RepService.RegisterMessageHandler(MethodName.GetFactoryDiagnosticLiveData, GetFactoryDiagnosticLiveData);
            RepService.RegisterMessageHandler(MethodName.SetPressureMedium, SetPressureMedium);
            RepService.RegisterMessageHandler(MethodName.GetPressureMedium, GetPressureMedium);

            RepService.RegisterMessageHandler(MethodName.ProcessDiagnosticUIOpen, ProcessDiagnosticUIOpen);
            RepService.RegisterMessageHandler(MethodName.ProcessDiagnosticUIClose, ProcessDiagnosticUIClose);
            RepService.RegisterMessageHandler(MethodName.ProcessDiagnosticUIStartOrStop, ProcessDiagnosticUIStartOrStop);

            RepService.RegisterMessageHandler(MethodName.SetPressureSwitchCategory, SetPressureSwitchCategory);
            RepService.RegisterMessageHandler(MethodName.SetSwitchValueRest, SetSwitchValueRest);

            #endregion


            RepService.RegisterMessageHandler(MethodName.GetPowerOnSeflTestProgress, GetPowerOnSeflTestProgress);


            #region 授权
            RepService.RegisterMessageHandler(MethodName.GetAuthorizationIDCode, GetAuthorizationIDCode);
            RepService.RegisterMessageHandler(MethodName.GetAuthorizationID, GetAuthorizationID);
            RepService.RegisterMessageHandler(MethodName.IsNeedAuthorizationPassword, IsNeedAuthorizationPassword);
            RepService.RegisterMessageHandler(MethodName.IsNeedAuthorizationPrompt, IsNeedAuthorizationPrompt);
            RepService.RegisterMessageHandler(MethodName.ResetAuthorizationDate, ResetAuthorizationDate);
            RepService.RegisterMessageHandler(MethodName.ReadAuthorizationInfo, ReadAuthorizationInfo);
            RepService.RegisterMessageHandler(MethodName.SetAuthorizationInfo, SetAuthorizationInfo);
            RepService.RegisterMessageHandler(MethodName.AuthorizeRemindDate, AuthorizeRemindDate);
            #endregion

            #region 屏保
            RepService.RegisterMessageHandler(MethodName.SetLockScreenState, SetLockScreenState);
            RepService.RegisterMessageHandler(MethodName.GetLockScreenState, GetLockScreenState);
            RepService.RegisterMessageHandler(MethodName.SetHomeScreenState, SetHomeScreenState);
            RepService.RegisterMessageHandler(MethodName.GetHomeScreenState, GetHomeScreenState);
            #endregion

            RepService.RegisterMessageHandler(MethodName.SetIgnoreDiagnosisCode, SetIgnoreDiagnosisCode);

            #region 版本
            RepService.RegisterMessageHandler(MethodName.GetBaseBoardVersion, GetBaseBoardVersion);
            RepService.RegisterMessageHandler(MethodName.GetBaseBoardBiosVersion, GetBaseBoardBiosVersion);
            RepService.RegisterMessageHandler(MethodName.SetComponentPowerStatus, SetComponentPowerStatus);
            RepService.RegisterMessageHandler(MethodName.GetFirmwareBuildInfo, GetFirmwareBuildInfo);
            #endregion

            RepService.RegisterMessageHandler(MethodName.SetBoardFan, SetBoardFan);

            RepService.RegisterMessageHandler(MethodName.SetBgLogo, SetBgLogo);

            RepService.RegisterMessageHandler(MethodName.GetControllerPMs, GetControllerPMs);

            RepService.RegisterMessageHandler(MethodName.GetSSDModel, GetSSDModel);
            RepService.RegisterMessageHandler(MethodName.GetSSDSerialNumber, GetSSDSerialNumber);
            RepService.RegisterMessageHandler(MethodName.GetSystemSoftwareVersion, GetSystemSoftwareVersion);


            RepService.RegisterMessageHandler(MethodName.GetAppList, GetAppList);
            RepService.RegisterMessageHandler(MethodName.SetAppList, SetAppList);

            RepService.RegisterMessageHandler(MethodName.StartVerifyWindow, StartVerifyWindow);
            RepService.RegisterMessageHandler(MethodName.ShutdownVerifyWindow, ShutdownVerifyWindow);
        }

        /// <summary>
        /// Publishes the cloud service's request to close the verify window and replies true
        /// without waiting for any result.
        /// </summary>
        private static NngBooleanModel ShutdownVerifyWindow(NngCommMsg msg)
        {
            SystemPubService.PubCloudServiceShutdownVerifyWindow();
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// The payload's string is passed unchanged to the cloud service's open-verify-window
        /// publication. The reply is true whatever happens afterwards.
        /// </summary>
        private static NngBooleanModel StartVerifyWindow(NngCommMsg msg)
        {
            var nng = msg.GetNngModel<NngStringModel>();
            SystemPubService.PubCloudServiceOpenVerifyWindow(nng.StringValue);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Returns the manufacturer config's app list as enum member names, in the order they are
        /// stored.
        /// </summary>
        private static NngListStringModel GetAppList(NngCommMsg msg)
        {
            IXVOTRA.ConfigCenter.Config.ProductFeatureConfig productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();

            NngListStringModel nlsm = new NngListStringModel(new List<string>());

            foreach (AppName appName in productFeatureConfig.AppList)
            {
                nlsm.ListStringValue.Add(appName.ToString());
            }

            return nlsm;
        }

        /// <summary>
        /// Replaces the stored app list. The update is all or nothing: the config is saved only if
        /// every string in the request names a defined AppName.
        /// </summary>
        private static NngBooleanModel SetAppList(NngCommMsg msg)
        {
            NngListStringModel nlsm = msg.GetNngModel<NngListStringModel>();

            List<AppName> appList = new List<AppName>();

            // This null check covers a payload that fails to decode. An empty list passes it and
            // is saved as an empty app list.
            if (nlsm == null) { return new NngBooleanModel(false); }

            foreach (string str in nlsm.ListStringValue)
            {
                // Enum.TryParse also accepts numeric strings, so a value such as "99" parses;
                // IsDefined then rejects it unless 99 is a declared member. Names are matched
                // case-sensitively, and a single bad entry returns false before anything is saved.
                if (Enum.TryParse(str, out AppName appName)
                    && Enum.IsDefined(appName))
                {
                    // Duplicates are dropped, so a request that names the same app twice stores it
                    // once.
                    if (!appList.Contains(appName))
                    {
                        appList.Add(appName);
                    }
                }
                else
                {
                    return new NngBooleanModel(false);
                }
            }

            // The list is sorted by each member's underlying numeric value, so the stored order
            // does not depend on the order the client sent.
            appList.Sort();

            var productFeatureConfig = MfrConfigManager.GetProductFeatureConfig();

            productFeatureConfig.AppList = appList;

            // The reply reports whether the manufacturer config store accepted the new feature
            // config.
            var result = MfrConfigManager.SetProductFeatureConfig(productFeatureConfig);

            return new NngBooleanModel(result);
        }

        /// <summary>
        /// Reads the software version from the OEM information registry key. The reply is "?" when
        /// the value is missing or empty, or when reading it throws.
        /// </summary>
        private static NngStringModel GetSystemSoftwareVersion(NngCommMsg arg)
        {
            string version = "?";
            try
            {
                // Registry.GetValue returns the supplied default, null here, when the value name
                // is absent. The check below then keeps "?".
                object value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\OEMInformation\", "SotfwareVersion", null);
                if (value != null && !string.IsNullOrEmpty(value?.ToString()))
                {
                    version = value.ToString();
                }
            }
            catch
            {
                version = "?";
            }

            return new NngStringModel(version);
        }

        /// <summary>
        /// Sends the first entry's Item1 from SSDManagement's list. If the list is empty,
        /// FirstOrDefault yields a default tuple whose Item1 is null, so the reply's string is
        /// null. If the lookup fails, the reply's string is left unset.
        /// </summary>
        private static NngStringModel GetSSDSerialNumber(NngCommMsg arg)
        {
            NngStringModel nngStringModel = new NngStringModel();
            if (SSDManagement.GetSSDModelName(out List<(string, string)> info))
                nngStringModel.StringValue = info.FirstOrDefault().Item1;
            return nngStringModel;
        }

        /// <summary>
        /// Sends the first entry's Item2 from the same SSDManagement lookup that GetSSDSerialNumber
        /// uses. A null or empty list leaves the reply's string unset rather than throwing.
        /// </summary>
        private static NngStringModel GetSSDModel(NngCommMsg arg)
        {
            NngStringModel nngStringModel = new NngStringModel();
            if (SSDManagement.GetSSDModelName(out List<(string, string)> info))
            {
                if (null != info && info.Count > 0)
                    nngStringModel.StringValue = info[0].Item2;
            }
            return nngStringModel;
        }
    }
}

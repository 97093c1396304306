/*
 * Remote SCPI handlers for controller diagnostics, liquid valve control, auto tuning, stability
 * and slew-rate thresholds, firmware queries and periodic sampling, together with
 * GetUploadLivedata, which assembles an ALinkLiveData snapshot from the two live-data views. Each
 * handler reads request.ParameterInfo.Params, calls one ControllerAPI, ServiceAPI, SystemAPI or
 * SettingThresholdAPI method, and maps a bool or object result to CommandResponse.Success, a
 * comma-separated reply, or an error code. The auto-tuning handlers share the same role check,
 * which turns the accepted role strings into a NngCalibrationRole before ServiceAPI is called.
 * SetControllerSample keeps state across calls in s_ControllerSampleRequest and a timer whose
 * Elapsed handler pushes the live value to the requesting client until it is stopped.
 */
using Obdalio.Protocols.Scpi;
using IXVOTRA.NngClient.Model;
using ProtoData;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.DataCenter;
using Obdalio.Core;
using IXVOTRA.Common.Enum;
using IXVOTRA.Common.Dictionary;
using System.Text;
using System.Timers;
namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// 组装采样数据
        /// </summary>
        /// <returns></returns>
        private static ALinkLiveData GetUploadLivedata()
        {
            // nngLivedata supplies most fields and must be non-null here; livedata is optional,
            // and every use of it below goes through ?. or an explicit null test.
            var nngLivedata = ControllerAPI.GetNngLiveData();
            var livedata = ControllerAPI.GetLiveData();
            // CPS is true when bit 0x80 of ExtendInterfaceStatus is set. Step is parsed from the
            // manual step text with double.Parse, so non-numeric text throws here.
            // SetPointLimitsEnable and IsExtModuleOnline read false when livedata is null.
            var uploadData = new ALinkLiveData()
            {
                ControlState = nngLivedata.ControlStatus,
                CPS = (nngLivedata.ExtendInterfaceStatus & 0x80) != 0 ? true : false,//是否是CPS的
                Step = double.Parse(nngLivedata.ManualStepInfo.ValueStep.ValueStepText),
                DoorState = nngLivedata.FrontDoorInfo.IsOpen,
                Decimal = nngLivedata.Decimals,
                UnitName = nngLivedata.UnitName,
                UnitId = nngLivedata.UnitID,
                SetPoint = nngLivedata.TargetValue,
                IsExtModuleOnline = livedata?.IsExternalModuleOnline == true,
                ControlMode = nngLivedata.ControllerMode,
                IsAutoRange = nngLivedata.RangeSelectionMode == IXVOTRA.Common.Enum.RangeSelectionMode.Auto,
                IsRunCPS = livedata?.ExtendInterfaceStatus.VentMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.CPSOutput,
                SystemStatus = nngLivedata.SystemStatus,
                CurrentModuleInfo = new ProtoData.ControlModuleInfo
                {
                    ModuleType = nngLivedata.ControllerPMType,
                    Range = nngLivedata.RangeText,
                    Value = nngLivedata.Value,
                    Stable = nngLivedata.IsStabled,
                    PressureType = nngLivedata.PType,
                    IsFilterEnable = nngLivedata.FilterEnable,
                    IsTareEnable = nngLivedata.TareEnable,
                    IsHeightCorrection = nngLivedata.HeightCorrectionEnable,
                    TareValue = nngLivedata.TareValue,
                    RawValueText = nngLivedata.ControllerPMType == IXVOTRA.Common.Enum.BoardPMType.PMH ? nngLivedata.RealTimeInfo.IPMH_FilterPValueText : nngLivedata.RealTimeInfo.IPML_FilterPValueText,
                    SlewRateLimitEnable = nngLivedata.SlewRateLimitEnable,
                    VentSlewRateLimitEnable = nngLivedata.VentSlewRateLimitEnable,
                    SetPointLimitsEnable = livedata?.SetPointLimitsEnable == true,
                },
                Measure = new MeasureChannel(),
            };

            // Only the first electrical channel is sent, and only when the electrical side is
            // online with at least one entry; otherwise Measure stays a freshly constructed
            // MeasureChannel.
            if (livedata?.ElectricalIsOnline == true && livedata.ElectricalInfo.Count > 0)
            {
                uploadData.Measure.Value = livedata.ElectricalInfo[0].Value;
                uploadData.Measure.Decimals = livedata.ElectricalInfo[0].ExectricalDecimals;
                // The category is mapped by name, so its ToString text must equal a
                // ProtoData.MeasureType member name or Enum.Parse throws.
                uploadData.Measure.Type = (ProtoData.MeasureType)Enum.Parse(typeof(ProtoData.MeasureType), livedata.ElectricalInfo[0].CurrentCategory.ToString());
            }

            // Overrides the RawValueText chosen in the initializer. PMH and PML give the same text
            // as before, ExtA replaces it with the external module's filtered value, and any other
            // module type keeps the PML text set above.
            switch (nngLivedata.ControllerPMType)
            {
                case IXVOTRA.Common.Enum.BoardPMType.PMH:
                    uploadData.CurrentModuleInfo.RawValueText = nngLivedata.RealTimeInfo.IPMH_FilterPValueText;
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.PML:
                    uploadData.CurrentModuleInfo.RawValueText = nngLivedata.RealTimeInfo.IPML_FilterPValueText;
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.ExtA:
                    uploadData.CurrentModuleInfo.RawValueText = nngLivedata.RealTimeInfo.ExtPM_FilterPValueText;
                    break;
            }

            // A live diagnosis alarm gives MA even when the value is also over range; OR applies
            // only without an alarm, and None otherwise.
            if (nngLivedata.LiveDiagnosisAlarm)
                uploadData.CurrentModuleInfo.MesaureState = MesaureState.MA;
            else if (nngLivedata.IsOverRange)
                uploadData.CurrentModuleInfo.MesaureState = MesaureState.OR;
            else
                uploadData.CurrentModuleInfo.MesaureState = MesaureState.None;

            var rtinfo = nngLivedata.RealTimeInfo;
            var statistics = nngLivedata.StatisticsInfo;

            #region extend
            // Extend entries are built only when livedata exists; without it ExtendInfos is not
            // assigned here.
            if (livedata != null)
            {
                uploadData.ExtendInfos = new List<ProtoData.ExtendInfo>();
                // Statistics entries are added first and real-time entries after them, so the list
                // order follows those two collections.
                foreach (var item in livedata.StatisticsInfo)
                {
                    uploadData.ExtendInfos.Add(new ProtoData.ExtendStatistics()
                    {
                        ExtendType = item.Type,
                        Value = item.ValueText,
                        UnitText = item.UnitText,
                        IsSelctive = item.IsChecked
                    });
                }
                foreach (var item in livedata.RealTimeInfo)
                {
                    // Switch items are sent as ExtendSwitch with separate open and close values
                    // and the pressure switch category; every other real-time type is sent in the
                    // same shape as a statistic.
                    if (item.Type != IXVOTRA.Common.Enum.ExtendInfoType.Switch)
                    {
                        uploadData.ExtendInfos.Add(new ProtoData.ExtendStatistics()
                        {
                            ExtendType = item.Type,
                            Value = item.ValueText,
                            UnitText = item.UnitText,
                            IsSelctive = item.IsChecked
                        });
                    }
                    else
                    {
                        uploadData.ExtendInfos.Add(new ProtoData.ExtendSwitch()
                        {
                            ExtendType = item.Type,
                            Current_Status = item.SwitchStatus,
                            IsSelctive = item.IsChecked,
                            SwitchValue1 = new SwitchValue()
                            {
                                Value = item.SwitchOpenValueText,
                                Status = ProtoData.SwitchState.Open
                            },
                            SwitchValue2 = new SwitchValue()
                            {
                                Value = item.SwitchCloseValueText,
                                Status = ProtoData.SwitchState.Close
                            },
                            Category = livedata.PressureSwitchCategory
                        });
                    }
                }
            }
            #endregion

            return uploadData;
        }

        /// <summary>
        /// 获取底板固件版本
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetBaseBoardVersion(CommandRequest request)
        {
            // The board version gets a fixed prefix, e.g. version text "1.2" replies
            // "IXVOTRA-GK1.2".
            string id = "IXVOTRA-GK" + SystemAPI.GetBaseBoardVersion();
            return new CommandResponse(id);
        }

        /// <summary>
        /// 获取底板 CPU的BIOS固件版本
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetBaseBoardBiosVersion(CommandRequest request)
        {
            string id = SystemAPI.GetBaseBoardBiosVersion();
            return new CommandResponse(id);
        }

        /// <summary>
        /// 停止当前上位机-控制器的在线状态
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse StopBoardLiveData(CommandRequest request)
        {
            return ControllerAPI.StopBoardLiveData() ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 开始当前上位机-控制器的在线状态
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse StartBoardLiveData(CommandRequest request)
        {
            return ControllerAPI.StartBoardLiveData() ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 设置液压阀信息值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetControllerValveInfo(CommandRequest request)
        {
            string[] liquidvalves = request.ParameterInfo.Params;

            // Exactly seven values in this order: switching valve as a byte (0 to 255), then VinL,
            // VinH, VoutL, VoutH, pump source and piston output as floats; any other count is
            // ParameterInvalid.
            if (liquidvalves.Length == 7)
            {
                // A parse failure, such as "256" for the byte or a non-number for a float, is
                // caught here and answered as ExecutionError rather than as a parameter error.
                try
                {
                    byte switchingValve = byte.Parse(liquidvalves[0]);
                    float vinlValue = float.Parse(liquidvalves[1]);
                    float vinhValue = float.Parse(liquidvalves[2]);
                    float voutlValue = float.Parse(liquidvalves[3]);
                    float vouthValue = float.Parse(liquidvalves[4]);
                    float pumpSourceValue = float.Parse(liquidvalves[5]);
                    float pistonOutputValue = float.Parse(liquidvalves[6]);

                    return ControllerAPI.SetControllerLiquidValveStatus(switchingValve, vinlValue, vinhValue, voutlValue,
                                                                        vouthValue, pumpSourceValue, pistonOutputValue) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
                }
                catch (Exception)
                {
                    return new CommandResponse(ExecutionError.ExecutionError);
                }
            }
            return new CommandResponse(CommandError.ParameterInvalid);
        }

        /// <summary>
        /// 获取控制器液压阀信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetControllerValveInfo(CommandRequest request)
        {
            NngControllerValveStatus status = ControllerAPI.GetControllerLiquidValveStatus();
            if (status != null)
            {
                string results = string.Empty;
                // Eleven comma-separated fields: the PML and PMH pressures first, then the
                // switching valve and the four valve values in the setter's order, then pump
                // output and speed, then piston output and speed.
                results =
                    $"{status.ControllerPressurePML}," +
                    $"{status.ControllerPressurePMH}," +
                    $"{status.SwitchingValve}," +
                    $"{status.ControllerValveVinL}," +
                    $"{status.ControllerValveVinH}," +
                    $"{status.ControllerValveVoutL}," +
                    $"{status.ControllerValveVoutH}," +
                    $"{status.ControllerPumpSourceOutput}," +
                    $"{status.ControllerPumpSpeed}," +
                    $"{status.ControllerPistonOutput}," +
                    $"{status.ControllerPistonSpeed}";
                return new CommandResponse(results);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 获取Operation模块选中的列
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetOperationInfo(CommandRequest request)
        {
            var value = ControllerAPI.GetNngLiveData();
            // AuxiliaryInfo holds type names; each is kept only if it parses as an ExtendInfoType
            // that is a defined member, and is then sent as its numeric value.
            List<string> selectedType = value.AuxiliaryInfo;
            List<int> ex_types = new List<int>();
            foreach (string type in selectedType)
            {
                // Enum.TryParse also accepts numeric text, so IsDefined is what drops numbers that
                // match no member, such as "999".
                if (Enum.TryParse(type, out ExtendInfoType ex_type) && Enum.IsDefined(ex_type))
                {
                    ex_types.Add((int)ex_type);
                }
            }
            string results = string.Empty;
            // An empty selection, or one in which no name parses, replies "0", the same token
            // SetOperationInfo reads as clearing the selection.
            if (ex_types.Count > 0)
            {
                results = string.Join(",", ex_types);
            }
            else
                results = "0";

            return new CommandResponse(results);
        }


        /// <summary>
        /// 设置Operation模块选中的列
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetOperationInfo(CommandRequest request)
        {
            // One to four types are allowed; no parameters or five and more answer
            // ParameterInvalid.
            if (request.ParameterInfo.Params.Length < 1 || request.ParameterInfo.Params.Length > 4)
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
            // A leading "0" clears the selection and any further parameters are ignored.
            if (request.ParameterInfo.Params.Length != 0 && request.ParameterInfo.Params[0] == "0")
            {
                return ControllerAPI.SetOperationInfo(new List<string>()) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }

            List<string> types = new List<string>();
            foreach (string type in request.ParameterInfo.Params)
            {
                // Types may be given by name or by number and are stored as member names, e.g. a
                // number that parses to a member is saved under that member's name. One invalid
                // type rejects the whole request and nothing is saved.
                if (Enum.TryParse(type, out ExtendInfoType ex_type) && Enum.IsDefined(ex_type))
                {
                    types.Add(ex_type.ToString());
                }
                else
                {
                    return new CommandResponse(ExecutionError.ParameterInvalid);
                }
            }

            return ControllerAPI.SetOperationInfo(types) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Autotune Start: 3721
        /// Autotune Start: 123456
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse StartAutoTune(CommandRequest request)
        {
            // Exactly one parameter, the role string; any other count is ExecutionError.
            if (request.ParameterInfo.Params.Length != 1)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }

            string role = request.ParameterInfo.Params[0];
            IXVOTRA.Common.Enum.NngCalibrationRole opt;
            // Either of the two accepted role strings, after trimming, selects Manufacturer; any
            // other string is refused before ServiceAPI is reached.
            if (role.Trim() == "123456")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else if (role.Trim() == "3721")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            return ServiceAPI.StartAutoTune(opt) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Autotune Stop: 3721
        /// Autotune Stop: 123456
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse StopAutoTune(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }

            string role = request.ParameterInfo.Params[0];
            IXVOTRA.Common.Enum.NngCalibrationRole opt;
            // Same role check as StartAutoTune: both accepted strings map to Manufacturer.
            if (role.Trim() == "123456")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else if (role.Trim() == "3721")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            return ServiceAPI.StopAutoTune(opt) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Autotune state
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetAutoTuneState(CommandRequest request)
        {
            // Reads ControllerAPI.GetLiveData rather than the Nng view, because the progress and
            // control status come from there.
            var value = ControllerAPI.GetLiveData();
            string results = string.Empty;
            if (value == null)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            // Unit is resolved from the live data's unit id; an unknown id or the empty unit
            // answers ExecutionError.
            PressureUnit unit = Obdalio.Core.Units.GetUnitById(value.UnitID) as PressureUnit;
            if (unit == null || unit == Obdalio.Core.Unit.Empty)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            // Gauge readings in a special unit get ".a" appended to the unit's communication name;
            // every other case uses the name unchanged.
            string currentUnit =
                 (value.PType == Obdalio.Core.PressureType.Gauge && unit != null && unit.PUnitType == Obdalio.Core.PressureUnitType.SpecialUnit) ?
                 $"{unit.CommunicationName}.a" : unit.CommunicationName;
            // Progress is reported only while valve calibration runs; in any other status the
            // second field is 0, e.g. value text "12.345" replies "12.345 <unit name>,0".
            if (value.ControlStatus == IXVOTRA.Common.Enum.ControllerRunningStatus.CtrlValveCalibration)
            {
                results = $"{value.ValueText} {currentUnit},{value.ControlExecutinngProgress}";
            }
            else
            {
                results = $"{value.ValueText} {currentUnit},0";
            }
            return new CommandResponse(results);
        }

        /// <summary>
        /// Set controller autotune maintenance plan
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetAutoTuningTime(CommandRequest request)
        {
            // Four parameters: role, then year, month and day.
            if (request.ParameterInfo.Params.Length != 4)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            // 角色
            string role = request.ParameterInfo.Params[0];
            IXVOTRA.Common.Enum.NngCalibrationRole opt;
            if (role.Trim() == "123456")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else if (role.Trim() == "3721")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }


            bool isCount = false;
            // Year, month and day are joined with dashes and parsed by DateTime.TryParse under the
            // current culture; a date that does not parse returns ExecutionError without calling
            // ServiceAPI.
            if (DateTime.TryParse($"{request.ParameterInfo.Params[1]}-{request.ParameterInfo.Params[2]}-{request.ParameterInfo.Params[3]}", out DateTime datetime))
            {
                isCount = ServiceAPI.SetAutoTuningTime(opt, datetime);
            }
            return isCount ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Query controller autotune maintenance plan
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetAutoTuningTime(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            // 角色
            string role = request.ParameterInfo.Params[0];
            IXVOTRA.Common.Enum.NngCalibrationRole opt;
            if (role.Trim() == "123456")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else if (role.Trim() == "3721")
            {
                opt = IXVOTRA.Common.Enum.NngCalibrationRole.Manufacturer;
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }

            var datetime = ServiceAPI.GetAutoTuningTime(opt);
            string time = string.Empty;
            // With no stored time the reply is ",,", so it still has the three fields year, month
            // and day that the setter takes.
            if (!datetime.HasValue)
            {
                time = ",,";
            }
            else
            {
                time = $"{datetime.Value.Year},{datetime.Value.Month},{datetime.Value.Day}";
            }
            return new CommandResponse(time);
        }

        /// <summary>
        /// 获取压力变化速率阈值
        /// 压力范围（-100~100%FS），速率范围（0~0.111%FS/ms）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetSlewRateLimitThreshold(CommandRequest request)
        {
            NngSlewRateThreshold results = SettingThresholdAPI.GetSlewRateLimitThreshold();
            if (results != null)
            {
                PressureUnit pUnit = Obdalio.Core.Units.GetUnitById(results.PressureUnitId) as PressureUnit;
                if (pUnit == null || pUnit == Obdalio.Core.Unit.Empty)
                {
                    return new CommandResponse(ExecutionError.ExecutionError);
                }

                // Reply is lower, upper, then the unit's communication name; the rate bounds are
                // the stored values as they are, and a space follows the second comma.
                string threshold = $"{results.SlewRateLower},{results.SlewRateUpper}, {pUnit.CommunicationName}";
                return new CommandResponse(threshold);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 设置压力变化速率阈值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetSlewRateLimitThreshold(CommandRequest request)
        {
            // Only the first two parameters are read; any extra ones are ignored, and a
            // non-numeric bound is ParameterInvalid.
            if (request.ParameterInfo.Params.Length >= 2 &&
                double.TryParse(request.ParameterInfo.Params[0], out double lower) &&
                double.TryParse(request.ParameterInfo.Params[1], out double upper))
            {
                return SettingThresholdAPI.SetSlewRateLimitThreshold(lower, upper) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
        }

        /// <summary>
        /// 获取自定义快速稳定度阈值
        /// 百分比范围（0~10%FS），不稳定时间范围（0.5~30s）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetCustomStabilityThreshold(CommandRequest request)
        {
            NngCustomStabilityThreshold results = SettingThresholdAPI.GetCustomStabilityThreshold();
            if (results != null)
            {
                PressureUnit pUnit = Obdalio.Core.Units.GetUnitById(results.StabilityValueUnitId) as PressureUnit;
                if (pUnit == null || pUnit == Obdalio.Core.Unit.Empty)
                {
                    return new CommandResponse(ExecutionError.ExecutionError);
                }

                // Eight fields: the percent bounds followed by a literal "%FS", the value bounds
                // followed by the unit's communication name, then the lower and upper seconds.
                string threshold = $"{results.StabilityValueInPercentLower},{results.StabilityValueInPercentUpper},%FS,{results.StabilityValueLower},{results.StabilityValueUpper},{pUnit.CommunicationName},{results.StabilitySecondLower},{results.StabilitySeccondUpper}";
                return new CommandResponse(threshold);
            }

            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 设置自定义快速稳定度阈值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetCustomStabilityThreshold(CommandRequest request)
        {
            // Six parameters in the same order as the getter's numbers: percent lower and upper,
            // value lower and upper, seconds lower and upper. Seconds must be whole numbers, so
            // "0.5" answers ParameterInvalid.
            if (request.ParameterInfo.Params.Length >= 6 &&
                double.TryParse(request.ParameterInfo.Params[0], out double percentLower) &&
                double.TryParse(request.ParameterInfo.Params[1], out double percentUpper) &&
                double.TryParse(request.ParameterInfo.Params[2], out double lower) &&
                double.TryParse(request.ParameterInfo.Params[3], out double upper) &&
                int.TryParse(request.ParameterInfo.Params[4], out int sLower) &&
                int.TryParse(request.ParameterInfo.Params[5], out int sUpper))
            {
                return SettingThresholdAPI.SetCustomStabilityThreshold(percentLower, percentUpper, lower, upper, sLower, sUpper) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
        }

        /// <summary>
        /// 获取Fast稳定度阈值
        /// 百分比范围（0~10%FS），不稳定时间range(0.5~3)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetFastStabilitySetting(CommandRequest request)
        {
            NngStabilitySetting results = SettingThresholdAPI.GetFastStabilitySetting();
            if (results != null)
            {
                // Percent, unit text, seconds, the same reply shape as
                // GetStandardStabilitySetting.
                string threshold = $"{results.StabilityValueInPercent},{results.UnitText},{results.StabilitySecond}";
                return new CommandResponse(threshold);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// 设置Fast稳定度阈值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetFastStabilitySetting(CommandRequest request)
        {
            // Percentage first, then whole seconds; fewer than two parameters or a value that does
            // not parse answers ParameterInvalid.
            if (request.ParameterInfo.Params.Length < 2)
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
            else if (double.TryParse(request.ParameterInfo.Params[0], out double percentage) &&
                     int.TryParse(request.ParameterInfo.Params[1], out int seconds))
            {
                return SettingThresholdAPI.SetFastStabilitySetting(percentage, seconds) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
        }
        
        /// <summary>
        /// 获取固件版本
        /// 仪表控制器（底板）（固件编号 | 全局序列号）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetFirmwareVersion(CommandRequest request)
        {
            string id = string.Empty;
            // Product info must be non-null here; the reply is the firmware version and the
            // product ID separated by a comma.
            NngProductInfo info = SystemAPI.GetProductInfo();
            return new CommandResponse(info.Host.FirmwareVersion + "," + info.Host.ProductID);
        }

        /// <summary>
        /// 获取标准快速稳定度阈值
        /// 百分比范围（0~10%FS），不稳定时间range（0.5~3）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetStandardStabilitySetting(CommandRequest request)
        {
            NngStabilitySetting results = SettingThresholdAPI.GetStandardStabilitySetting();
            if (results != null)
            {
                string threshold = $"{results.StabilityValueInPercent},{results.UnitText},{results.StabilitySecond}";
                return new CommandResponse(threshold);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Request of the latest accepted SetControllerSample call; the timer handler reads this
        /// field on every tick, so the newest request decides which client receives samples.
        /// </summary>
        private static CommandRequest s_ControllerSampleRequest;

        private static CommandResponse SetControllerSample(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 2)
            {
                // Both parameters must be integers; int.Parse throws on anything else.
                int sampleControl = int.Parse(request.ParameterInfo.Params[0]);
                int sample = int.Parse(request.ParameterInfo.Params[1]);

                // Control 0 stops and 1 starts sampling; the period is in milliseconds from 20 to
                // 60000 inclusive, so 19 or 60001 answers ParameterInvalid.
                if (sampleControl == 0 || sampleControl == 1)
                {
                    if (sample >= 20 && sample <= 60000)
                    {
                        s_ControllerSampleRequest = request;
                        // The timer is created and subscribed only on the first accepted call;
                        // later calls reuse it and change only its interval and running state.
                        if (s_ControllerSampleTimer == null)
                        {
                            s_ControllerSampleTimer = new System.Timers.Timer(sample);
                            s_ControllerSampleTimer.AutoReset = true;
                            s_ControllerSampleTimer.Enabled = true;
                            s_ControllerSampleTimer.Elapsed -= (s, e) => ControllerSampleUploader(s, e, s_ControllerSampleRequest);
                            if (s_ControllerSampleTimer.Enabled)
                            {
                                // The lambda reads s_ControllerSampleRequest when it fires, not
                                // the request current at subscription, so a later call redirects
                                // the samples.
                                s_ControllerSampleTimer.Elapsed += (s, e) => ControllerSampleUploader(s, e, s_ControllerSampleRequest);
                            }
                        }


                        // Set on every call, so a sampler that is already running picks up a new
                        // period without being recreated.
                        s_ControllerSampleTimer.Interval = sample;

                        // Start or Stop decides the final state, whatever Enabled was set to when
                        // the timer was created.
                        bool enabled = sampleControl == 1;
                        if (enabled)
                        {
                            s_ControllerSampleTimer.Start();
                        }
                        else
                            s_ControllerSampleTimer.Stop();

                        return CommandResponse.Success;
                    }
                }
            }

            return new CommandResponse(CommandError.ParameterInvalid);
        }

        private static void ControllerSampleUploader(object sender, ElapsedEventArgs e, CommandRequest request)
        {
            try
            {
                // Each tick sends only the numeric live value as text; any exception is logged
                // and, since AutoReset is on, the timer keeps firing.
                var value = ControllerAPI.GetNngLiveData().Value;
                // Sends only while the client is open; a closed client's tick is skipped without
                // an error.
                if (request.Request.Client != null && request.Request.Client.IsOpen) request.Request.Send(value.ToString());
            }
            catch (Exception err)
            {
                IXVOTRA.DataCenter.ProgramLogHelper.ErrorRemote("Controller sample upload datas error!" + err.ToString());
            }
        }

        /// <summary>
        /// 设置标准快速稳定度阈值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetStandardStabilitySetting(CommandRequest request)
        {
            // Same checks as SetFastStabilitySetting: percentage, then whole seconds.
            if (request.ParameterInfo.Params.Length < 2)
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
            else if (double.TryParse(request.ParameterInfo.Params[0], out double percentage) &&
                     int.TryParse(request.ParameterInfo.Params[1], out int seconds))
            {
                return SettingThresholdAPI.SetStandardStabilitySetting(percentage, seconds) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
            {
                return new CommandResponse(ExecutionError.ParameterInvalid);
            }
        }

        //(诊断读取) 返回以&分隔的诊断名称，无诊断时直接返回成功
        private static CommandResponse DiagnosticFactoryData(CommandRequest request)
        {
            NngDiagnosisCollections nngDiagnosisCollections = SystemAPI.GetFactoryDiagnosticLiveData();
            // No collection, no list, or an empty list all answer plain success with no text.
            if (!(nngDiagnosisCollections != null && nngDiagnosisCollections.DiagnosisList != null) || nngDiagnosisCollections.DiagnosisList.Count == 0)
            {
                return CommandResponse.Success;
            }

            StringBuilder stringBuilder = new StringBuilder();
            foreach (var diag in nngDiagnosisCollections.DiagnosisList)
            {
                // Each code is named from the liquid diagnosis dictionary first, falling back to
                // the gas exception message; every name is written with a leading "&".
                stringBuilder.Append("&").Append(DiagnosisDic.LiquidDiagnosisDic.TryGetValue(diag.ExceptionCode, out var name) ? name : GasDiagnosicException.GetMessage(diag.ExceptionCode));
            }
            if (stringBuilder.Length > 0)
            {
                // Drops the first "&", so codes named A and B reply "A&B".
                stringBuilder.Remove(0, 1);
            }
            else
            {
                stringBuilder.Append("0");
            }
            return new CommandResponse(stringBuilder.ToString());
        }

        private static CommandResponse DIAGnosticExtendTestStart(CommandRequest request)
        {
            // Starts the extended interface test; DIAGnosticExtendTestStop ends it through
            // ExtendInterfaceTestEnd.
            return SystemAPI.ExtendInterfaceTestStart() ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        private static CommandResponse DIAGnosticExtendTestStop(CommandRequest request)
        {
            return SystemAPI.ExtendInterfaceTestEnd() ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        
    }
}

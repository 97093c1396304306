/*
 * Handlers for remote SCPI commands on pressure output, zero and tare settings, height correction,
 * slew rate, pressure switches and extension interfaces. Each handler takes a CommandRequest,
 * reads its text arguments from ParameterInfo.Params, and either reads current values or forwards
 * new ones through ControllerAPI, SystemAPI or ServiceAPI. Query handlers join the values into
 * comma-separated text, and some also use '&' between groups. Setters answer Success, or
 * ExecutionError320 for bad arguments, or ExecutionError300 when data is missing or the API call
 * returns false. Several setters first read the current setup to get limits, unit ids or option
 * objects, then send those values back with the one field they change.
 */
using System;
using System.Collections.Generic;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Commands
{
    static partial class SCPICommonCommand
    {
        #region 查询 压力区间
        /// <summary>
        /// Answers with the step-mode range as lower and upper values, then a space and the unit
        /// text. If no range is available, the response is an empty string, not an error code.
        /// </summary>
        private static CommandResponse GetPressureStepRange(CommandRequest request)
        {
            string result = string.Empty;
            // The same range object supplies the limits that SetPressureStep checks against.
            var range = ControllerAPI.GetValueStepModeRange();
            if (range != null)
            {
                // Output format: LRV,URV engineeringUnit
                result = $"{range.LRV},{range.URV} {range.UnitCommunicationText}";
            }
            return new CommandResponse(result);
        }
        #endregion

        #region 设置 通气压力
        /// <summary>
        /// Sets the vent pressure from one numeric argument, using the limits, unit id and pressure
        /// type of the current vent settings.
        /// </summary>
        private static CommandResponse SetVentPressure(CommandRequest request)
        {
            string[] commandParams = request.ParameterInfo.Params;

            if (commandParams.Length >= 1)
            {
                try
                {
                    // double.Parse throws on text that is not a number. The catch below turns that
                    // into InvalidCharacter, unlike the TryParse checks in most other handlers
                    // here.
                    double value = double.Parse(commandParams[0]);
                    // 是否在设置范围
                    var infotest = ControllerAPI.GetControlSetupInfo();
                    if (infotest != null)
                    {
                        // The bounds are inclusive. For example, with limits 0 and 10, the value
                        // 10 is accepted and 10.01 is not.
                        if (value >= infotest.VentPressure.VentPressureLower && value <= infotest.VentPressure.VentPressureUpper)
                        {
                            // The unit and pressure type come from the stored settings, so the
                            // value is read in whatever unit the device is set to now.
                            var state = ControllerAPI.SetVentPressure(value, infotest.VentPressure.UnitId, infotest.VentPressure.PType);
                            return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
                        }
                    }
                }
                catch (System.Exception)
                {
                    return new CommandResponse(CommandError.InvalidCharacter);
                }
            }
            return new CommandResponse(CommandError.MissingParameter);
        }
        #endregion

        #region 查询 通气压力
        /// <summary>
        /// Answers with the vent pressure value and its unit text, separated by a comma.
        /// </summary>
        private static CommandResponse GetVentPressure(CommandRequest request)
        {
            NngControlSetupInfo info = ControllerAPI.GetControlSetupInfo();

            if (info != null)
            {
                NngVentPressure ventPressure = info.VentPressure;
                string result = $"{ventPressure.VentPressureValue},{ventPressure.UnitCommunicationText}";
                return new CommandResponse(result);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询压力：上下调整
        /// <summary>
        /// Answers with the step size text of the manual step mode, taken from the live data
        /// snapshot and not from the setup info.
        /// </summary>
        private static CommandResponse GetPressureStep(CommandRequest request)
        {
            var live = ControllerAPI.GetNngLiveData();
            return new CommandResponse(live.ManualStepInfo.ValueStep.ValueStepText);
        }
        #endregion

        #region 设置压力:上下调整
        /// <summary>
        /// Sets the manual step size. The call needs exactly one numeric argument that lies inside
        /// the step-mode range.
        /// </summary>
        private static CommandResponse SetPressureStep(CommandRequest request)
        {
            string[] commandParams = request.ParameterInfo.Params;

            // TryParse keeps non-numeric text from throwing. A second argument fails the Length
            // check and the request is refused.
            if (commandParams.Length == 1 && double.TryParse(commandParams[0], out double pressureStep))
            {
                var range = ControllerAPI.GetValueStepModeRange();
                // If the range is null, or the value is outside LRV..URV (both ends allowed), the
                // request ends with ExecutionError320 below.
                if (range != null && pressureStep >= range.LRV && pressureStep <= range.URV)
                {
                    // The step is sent in the unit id of the range, the same unit that
                    // GetPressureStepRange reports.
                    var state = ControllerAPI.SetValueStepModeStep(pressureStep, range.UnitId);
                    return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError320);
        }
        #endregion

        #region 设置压力：按上调
        /// <summary>
        /// Moves the output to the next step. The call result has an IsSuccess flag rather than the
        /// plain bool the other setters return.
        /// </summary>
        private static CommandResponse PressureStepUp(CommandRequest request)
        {
            var result = ControllerAPI.SetMoveToTheNext();
            return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 设置压力：按下调
        /// <summary>
        /// Moves the output to the previous step. It pairs with PressureStepUp and uses the same
        /// success check.
        /// </summary>
        private static CommandResponse SetPressureDown(CommandRequest request)
        {
            var result = ControllerAPI.SetMoveToThePrevious();
            return result.IsSuccess ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询零点控制方式
        /// <summary>
        /// Answers with the zero point control strategy as its integer enum value, not as its name.
        /// </summary>
        private static CommandResponse GetZeroPointCtrlStrategy(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null)
            {
                return new CommandResponse((string)string.Format("{0}", (int)info.ZeroPointCtrlStrategy));
            }
            return new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 设置零点控制方式
        /// <summary>
        /// Sets the zero point control strategy from the first argument. Any further arguments are
        /// ignored.
        /// </summary>
        private static CommandResponse SetZeroPointCtrlStrategy(CommandRequest request)
        {
            //使用传入参数Params[0] 开启关闭零点控制
            if (request.ParameterInfo.Params.Length < 1)
                return new CommandResponse(ExecutionError.ExecutionError320);

            // Enum.TryParse accepts a member name or a number. Enum.IsDefined then rejects numbers
            // that parse but match no member, so a text like "99" gives ExecutionError320 unless
            // 99 is a defined value.
            if (Enum.TryParse(request.ParameterInfo.Params[0], out ZeroPointControlStrategy strategy) && Enum.IsDefined(strategy))
            {
                bool action = ControllerAPI.SetZeroPointControlStrategy(strategy);
                return action ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError320);
        }
        #endregion

        #region 设置零点修正值
        /// <summary>
        /// Turns auto zero on or off. Exactly one argument is required, and it must be the literal
        /// "0" or "1".
        /// </summary>
        private static CommandResponse SetPressureAutoZero(CommandRequest request)
        {
            string[] cmdParam = request.ParameterInfo.Params;
            // Only these two exact strings pass, so "true", " 1" or "01" are refused with
            // ExecutionError320.
            if (cmdParam.Length == 1 && (cmdParam[0] == "0" || cmdParam[0] == "1"))
            {
                bool param = cmdParam[0].Equals("1") ? true : false;
                var action = ControllerAPI.SetAutoZero(param);
                return action ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError320);
        }
        #endregion

        #region 查询零点修正值
        /// <summary>
        /// Answers with "1" when auto zero is on and "0" when it is off. This is the same encoding
        /// that SetPressureAutoZero accepts.
        /// </summary>
        private static CommandResponse GetPressureAutoZero(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null)
                return new CommandResponse(ExecutionError.ExecutionError300);
            string result = info.IsAutoZero ? "1" : "0";
            return new CommandResponse(result);
        }
        #endregion

        #region 设置接口 扩展状态
        /// <summary>
        /// Switches the output of a DRV extension interface on or off. It takes two arguments: the
        /// interface type and "0" or "1".
        /// </summary>
        private static CommandResponse SetExtendRemodeState(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 2)
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            if (!Enum.TryParse(request.ParameterInfo.Params[0], out ExtendInterfaceType type) || !Enum.IsDefined(type))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // Only DRV1 and DRV2 are allowed here. Any other defined type, such as CPS or DO1, is
            // refused before the live data is read.
            if (type != ExtendInterfaceType.DRV1 && type != ExtendInterfaceType.DRV2)
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            var live = ControllerAPI.GetNngLiveData();

            // The output may be driven only while that interface's mode is RemoteControl. DRV1
            // uses index 1 of ExtendInterfaceDOMode and DRV2 uses index 2. A null mode array gives
            // ExecutionError300.
            if (type == ExtendInterfaceType.DRV1 && ((live.ExtendInterfaceDOMode == null) || (live.ExtendInterfaceDOMode[1] != ExtendInterfaceOutputMode.RemoteControl)))
                return new CommandResponse(ExecutionError.ExecutionError300);

            if (type == ExtendInterfaceType.DRV2 && ((live.ExtendInterfaceDOMode == null) || (live.ExtendInterfaceDOMode[2] != ExtendInterfaceOutputMode.RemoteControl)))
                return new CommandResponse(ExecutionError.ExecutionError300);

            // The on/off argument is checked only after the mode checks. So a DRV that is not in
            // remote mode gives ExecutionError300 even when this argument is also invalid.
            if (request.ParameterInfo.Params[1] != "0" && request.ParameterInfo.Params[1] != "1")
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // "1" means on. Any other text that reaches this point is "0" and means off.
            var state = SystemAPI.SetExtendInterfaceRemoteModeDOIsOn(type, request.ParameterInfo.Params[1] == "1");
            return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询接口模式
        /// <summary>
        /// Answers with the current output mode of one extension interface and the modes it
        /// supports. For example, current mode 2 with modes 0, 1 and 2 gives "2&amp;0,1,2".
        /// </summary>
        private static CommandResponse GetExtendMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            if (!Enum.TryParse(request.ParameterInfo.Params[0], out ExtendInterfaceType type) || !Enum.IsDefined(type))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // Every case that falls through to the final response sets currentMode, so this "0"
            // never reaches the output.
            string currentMode = "0";
            List<string> options = new List<string>();

            switch (type)
            {
                // CPS has a single option object, so its getter takes no interface type.
                case ExtendInterfaceType.CPS:
                    var cpsOption = SystemAPI.GetExtendInterfaceCPSOption();
                    currentMode = $"{(int)cpsOption.OutputMode}";
                    foreach (var mode in cpsOption.OutputModeList)
                    {
                        options.Add(((int)mode).ToString());
                    }
                    break;
                // DRV1 and DRV2 share one getter, which is told apart by the type passed to it.
                case ExtendInterfaceType.DRV1:
                case ExtendInterfaceType.DRV2:
                    var drvOption = SystemAPI.GetExtendInterfaceDRVOption(type);
                    currentMode = $"{(int)drvOption.OutputMode}";
                    foreach (var mode in drvOption.OutputModeList)
                    {
                        options.Add(((int)mode).ToString());
                    }
                    break;
                // The three digital outputs share one getter in the same way.
                case ExtendInterfaceType.DO1:
                case ExtendInterfaceType.DO2:
                case ExtendInterfaceType.DO3:
                    var doOption = SystemAPI.GetExtendInterfaceDOOption(type);
                    currentMode = $"{(int)doOption.OutputMode}";
                    foreach (var mode in doOption.OutputModeList)
                    {
                        options.Add(((int)mode).ToString());
                    }
                    break;
                // AIO, Unknown and any other value get ExecutionError320, because this handler has
                // no option source for them.
                case ExtendInterfaceType.AIO: // 目前不支持模拟量接口
                case ExtendInterfaceType.Unknown:
                default:
                    return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // Modes are written as integer enum values. This is the same form that SetExtendMode
            // parses back through Enum.TryParse.
            return new CommandResponse($"{currentMode}&{string.Join(",", options)}");
        }
        #endregion

        #region 设置接口模式
        /// <summary>
        /// Changes the output mode of one extension interface. It reads the interface's option
        /// object, replaces its OutputMode, and writes the whole object back.
        /// </summary>
        private static CommandResponse SetExtendMode(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 2)
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            if (!Enum.TryParse(request.ParameterInfo.Params[0], out ExtendInterfaceType type) || !Enum.IsDefined(type))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // The mode must be a defined member of ExtendInterfaceOutputMode. Whether this
            // interface supports it is checked separately in each case below.
            if (!Enum.TryParse(request.ParameterInfo.Params[1], out ExtendInterfaceOutputMode outputMode) || !Enum.IsDefined(outputMode))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            bool success = false;

            switch (type)
            {
                case ExtendInterfaceType.CPS:
                    var cpsOption = SystemAPI.GetExtendInterfaceCPSOption();
                    // A mode that exists but is missing from this interface's OutputModeList is
                    // refused before anything is written.
                    if (!cpsOption.OutputModeList.Contains(outputMode))
                    {
                        return new CommandResponse(ExecutionError.ExecutionError320);
                    }
                    // Only OutputMode is changed. Every other field of the option object goes back
                    // unchanged to the setter.
                    cpsOption.OutputMode = outputMode;
                    success = SystemAPI.SetExtendInterfaceCPSOption(cpsOption);
                    break;

                case ExtendInterfaceType.DRV1:
                case ExtendInterfaceType.DRV2:
                    // The same interface type selects the DRV option to read, and the setter
                    // writes that object back.
                    var drvOption = SystemAPI.GetExtendInterfaceDRVOption(type);
                    if (!drvOption.OutputModeList.Contains(outputMode))
                    {
                        return new CommandResponse(ExecutionError.ExecutionError320);
                    }
                    drvOption.OutputMode = outputMode;
                    success = SystemAPI.SetExtendInterfaceDRVOption(drvOption);
                    break;

                case ExtendInterfaceType.DO1:
                case ExtendInterfaceType.DO2:
                case ExtendInterfaceType.DO3:
                    // The same read-change-write order applies to DO1 to DO3, using the type
                    // passed to the getter.
                    var doOption = SystemAPI.GetExtendInterfaceDOOption(type);
                    if (!doOption.OutputModeList.Contains(outputMode))
                    {
                        return new CommandResponse(ExecutionError.ExecutionError320);
                    }
                    doOption.OutputMode = outputMode;
                    success = SystemAPI.SetExtendInterfaceDOOption(doOption);
                    break;

                // AIO, Unknown and any other value are refused without reading any options.
                case ExtendInterfaceType.AIO: // 已知 AIO 不支持设置模式，直接返回错误
                case ExtendInterfaceType.Unknown:
                default:
                    return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // success stays false only if the option setter returns false, since every case that
            // does not set it has already returned.
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询接口状态
        /// <summary>
        /// Splits the extension interface status byte into eight comma-separated 0/1 flags, highest
        /// bit first. For example, 0xA1 (binary 10100001) gives "1,0,1,0,0,0,0,1".
        /// </summary>
        private static CommandResponse GetExtendInterfaceState(CommandRequest request)
        {
            var live = ControllerAPI.GetNngLiveData();
            byte extendInterfaceStatus = live.ExtendInterfaceStatus;
            List<int> stateList = new List<int>();
            // Each line tests one bit, from 0x80 down to 0x01, so the position in the list matches
            // the bit position counted from the top.
            if ((extendInterfaceStatus & 0x80) == 0x80) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x40) == 0x40) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x20) == 0x20) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x10) == 0x10) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x08) == 0x08) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x04) == 0x04) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x02) == 0x02) stateList.Add(1); else stateList.Add(0);
            if ((extendInterfaceStatus & 0x01) == 0x01) stateList.Add(1); else stateList.Add(0);
            return new CommandResponse(string.Join(",", stateList));
        }
        #endregion

        #region 查询压力开关类型
        /// <summary>
        /// Answers with the pressure switch category from live data as its integer enum value.
        /// </summary>
        private static CommandResponse GetSwitchType(CommandRequest request)
        {
            var live = ControllerAPI.GetNngLiveData();
            return new CommandResponse(((int)live.PressureSwitchCategory).ToString());
        }
        #endregion

        #region 设置压力开关类型
        /// <summary>
        /// Sets the pressure switch category from its integer value given as the first argument.
        /// </summary>
        private static CommandResponse SetSwitchType(CommandRequest request)
        {
            // Parsing as int first means only numeric text is accepted. A category name such as a
            // member name fails here even though Enum.TryParse would take it.
            if (request.ParameterInfo.Params.Length != 0 && int.TryParse(request.ParameterInfo.Params[0], out int type))
            {
                // The number is turned back into text so Enum.TryParse can read it. IsDefined then
                // rejects integers with no matching category.
                if (Enum.TryParse(type.ToString(), out SwitchCategory categoryType) && Enum.IsDefined(categoryType))
                {
                    var state = ServiceAPI.SetPressureSwitchCategory(categoryType);
                    return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
                }
                else
                    return new CommandResponse(ExecutionError.ExecutionError320);
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }
        }
        #endregion

        #region 设置 偏置
        /// <summary>
        /// Turns the tare on or off with "0" or "1". An optional second argument sets a new tare
        /// value. For example, "1,2.5" turns the tare on with the value 2.5 in the stored tare
        /// unit.
        /// </summary>
        private static CommandResponse SetTare(CommandRequest request)
        {
            string[] commandParams = request.ParameterInfo.Params;

            if (commandParams.Length < 1 || (commandParams[0] != "0" && commandParams[0] != "1"))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            var info = ControllerAPI.GetControlSetupInfo();
            // The current setup is needed even when a new value is given, because the tare unit id
            // comes only from the stored settings.
            if (info == null || info.Tare == null)
            {
                return new CommandResponse(ExecutionError.ExecutionError300);
            }

            // Without a second argument, the stored TareValue is sent again unchanged, so only the
            // on/off state changes.
            if (commandParams.Length > 1)
            {
                // 允许通过传入新的偏压值来设置
                if (double.TryParse(commandParams[1], out double tareValue) && tareValue >= -999999 && tareValue <= 999999)
                {
                    // The new value is written into the setup object just read, and then passed to
                    // SetTare below. The unit stays TareUnitId.
                    info.Tare.TareValue = tareValue;
                }
                else
                {
                    return new CommandResponse(ExecutionError.ExecutionError320);
                }
            }

            // Enabled state, value and unit are always sent together. Arguments past the second
            // are ignored.
            var state = ControllerAPI.SetTare(commandParams[0] == "1" ? true : false, info.Tare.TareValue, info.Tare.TareUnitId);
            return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询 偏置
        /// <summary>
        /// Answers with "1" or "0" for the tare state, then the formatted tare value text.
        /// </summary>
        private static CommandResponse GetTare(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null && info.Tare != null)
            {
                var enabled = info.Tare.Enabled ? "1" : "0";
                var result = $"{enabled},{info.Tare.TareValueText}";
                return new CommandResponse(result);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询 固定大气压值
        /// <summary>
        /// Answers with the fixed atmospheric pressure text and its unit text, separated by a
        /// comma.
        /// </summary>
        private static CommandResponse GetFixedATMPV(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            // The null-conditional check covers both missing setup info and missing
            // FixedATMPVInfo, and both give ExecutionError300.
            if (info?.FixedATMPVInfo != null)
            {
                return new CommandResponse(info.FixedATMPVInfo.FixedATMPVText + "," + info.FixedATMPVInfo.UnitText);
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError300);
            }
        }
        #endregion

        #region 设置 固定大气压值
        /// <summary>
        /// Sets the fixed atmospheric pressure from one numeric argument, which must lie within the
        /// stored lower and upper limits.
        /// </summary>
        private static CommandResponse SetFixedATMPV(CommandRequest request)
        {
            bool state = false;
            // The null-conditional chain treats a missing ParameterInfo or Params the same as no
            // arguments: the comparison with a null length is false.
            if (request.ParameterInfo?.Params?.Length > 0 && double.TryParse(request.ParameterInfo.Params[0], out var value))
            {
                NngControlSetupInfo controlSetupInfo = ControllerAPI.GetControlSetupInfo();

                // If FixedATMPVInfo is null, the left side compares against a null nullable and is
                // false. The upper bound is then never read, and the request gets
                // ExecutionError320.
                if (value >= controlSetupInfo.FixedATMPVInfo?.FixedATMPV_Lower && value <= controlSetupInfo.FixedATMPVInfo.FixedATMPV_Upper)
                {
                    state = ControllerAPI.SetFixedATMPV(value);
                    return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
                }
                else
                {
                    return new CommandResponse(ExecutionError.ExecutionError320);
                }
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }
        }
        #endregion

        #region 设置 高度修正
        /// <summary>
        /// Sets height correction from exactly six arguments in this order: enabled, metric flag,
        /// height, density, gravity, temperature. The two flags must be "0" or "1".
        /// </summary>
        private static CommandResponse SetHeightCorrection(CommandRequest request)
        {
            string[] commandParams = request.ParameterInfo.Params;
            if (commandParams.Length != 6)
                return new CommandResponse(ExecutionError.ExecutionError320);

            // 校验各个参数是否合法
            if ((commandParams[0] != "0" && commandParams[0] != "1") ||
                (commandParams[1] != "0" && commandParams[1] != "1") ||
                !double.TryParse(commandParams[2], out double height) ||
                !double.TryParse(commandParams[3], out double density) ||
                !double.TryParse(commandParams[4], out double gravity) ||
                !double.TryParse(commandParams[5], out double temperature))
            {
                return new CommandResponse(ExecutionError.ExecutionError320);
            }

            // If the setup info or its HeightCorrection part is missing, state stays false and the
            // response is ExecutionError300, even though the arguments were valid.
            var state = false;
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null && info.HeightCorrection != null)
            {
                // The flags were already limited to "0" or "1" above, so anything other than "0"
                // here means "1".
                var enabled = commandParams[0].Equals("0") ? false : true;
                var isMetric = commandParams[1].Equals("0") ? false : true;
                // The temperature argument is always taken as Celsius, whatever the metric flag
                // says. This matches the Celsius value that GetHeightCorrection reports.
                var temperatureUnitId = TemperatureUnit.C.Id;
                state = ControllerAPI.SetHeightCorrection(enabled, isMetric, height, density, gravity, temperature, temperatureUnitId);
            }

            return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询 高度修正
        /// <summary>
        /// Answers with the six height correction fields in the same order that SetHeightCorrection
        /// takes them, so a reply can be sent back as a set command.
        /// </summary>
        private static CommandResponse GetHeightCorrection(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null || info.HeightCorrection == null)
            {
                return new CommandResponse(ExecutionError.ExecutionError300);
            }

            var heightCorrection = info.HeightCorrection;
            var enabled = heightCorrection.Enabled ? "1" : "0";
            var isMetric = heightCorrection.IsMetric ? "1" : "0";
            var height = heightCorrection.Height;
            var density = heightCorrection.Density;
            var gravity = heightCorrection.Gravity;
            // The Celsius field is reported, which matches the fixed Celsius unit used when the
            // value is set.
            var temperature = heightCorrection.Temperature_Celsius;
            var result = $"{enabled},{isMetric},{height},{density},{gravity},{temperature}";
            return new CommandResponse(result);
        }
        #endregion

        #region 查询：压力开关的动作点
        /// <summary>
        /// Answers with the switch close and open values, each followed by the live unit text and
        /// separated by '&amp;'. For example: "1.25,bar&amp;1.1,bar".
        /// </summary>
        private static CommandResponse GetSwitchValue(CommandRequest request)
        {
            var live = ControllerAPI.GetNngLiveData();
            // Each value is rounded to its own decimal count before formatting. A close value of
            // 1.2468 with 2 decimals becomes "1.25".
            var closeValue = Math.Round(live.RealTimeInfo.SwitchCloseValue, live.RealTimeInfo.SwitchCloseValueDecimals).ToString();
            var openValue = Math.Round(live.RealTimeInfo.SwitchOpenValue, live.RealTimeInfo.SwitchOpenValueDecimals).ToString();
            return new CommandResponse($"{closeValue},{live.UnitCommunicationText}&{openValue},{live.UnitCommunicationText}");
        }
        #endregion

        #region 设置：压力开关值:恢复默认
        /// <summary>
        /// Asks the service layer to reset the switch values to defaults. It takes no arguments and
        /// gives no value back.
        /// </summary>
        private static CommandResponse SetSwitchValueRest(CommandRequest request)
        {
            var state = ServiceAPI.SetSwitchValueRest();
            return state ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 查询过程斜率：斜率类型斜率值斜率单位
        /// <summary>
        /// Answers with the slew rate type as its enum name, then the rate, then the pressure unit
        /// text. When the type is MAX, the rate field is the word "MAX" instead of a number.
        /// </summary>
        private static CommandResponse GetSlewRate(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info != null)
            {
                var rateType = info.ControlSlewRate.SlewRateType.ToString(); // 斜率类型
                var rateValue = string.Empty;
                if (info.ControlSlewRate.SlewRateType == SlewRateType.MAX)
                {
                    rateValue = "MAX";
                }
                else
                {
                    rateValue = info.ControlSlewRate.SlewRateValuePerSecond.ToString();
                }

                // A null unit text becomes an empty string, so the reply still has three fields
                // ending in a trailing comma.
                var pressureUnit = info.PressureUnitCommucationText ?? ""; // 斜率 单位
                var result = $"{rateType},{rateValue},{pressureUnit}";
                return new CommandResponse(result);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion

        #region 调整过程斜率为最大值
        /// <summary>
        /// Sets the slew rate type to MAX. Along with it, it sends the stored per-second upper rate
        /// limit and the stored pressure and rate unit ids.
        /// </summary>
        private static CommandResponse SetSlewRateMAX(CommandRequest request)
        {
            var info = ControllerAPI.GetControlSetupInfo();
            if (info == null)
            {
                return new CommandResponse(ExecutionError.ExecutionError300);
            }
            var rate = info.ControlSlewRate;
            // The type goes through a byte cast because SetSlewRate takes the type as a byte. The
            // other values are sent as they are stored.
            var action = ControllerAPI.SetSlewRate((byte)SlewRateType.MAX, rate.ControlPressureRateUpperPerSecond, rate.PressureUnitId, rate.RateUnitId);
            return action ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError300);
        }
        #endregion
    }
}

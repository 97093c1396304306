/*
 * These handlers carry out one group of SCPI commands. Each one reads the string parameters of a
 * CommandRequest and checks them before calling SystemAPI, ControllerAPI or RemoteAPI. It returns
 * a CommandResponse that holds either text, Success, or an ExecutionError or CommandError code.
 * Getters turn live data or settings into comma-separated text, or serialize protobuf messages to
 * Base64. The periodic upload uses shared static state: SetUploadLiveData stores the latest
 * request in s_UploadLiveDataRequest and sets up s_UploadTimer, and on every tick LiveDataUploader
 * reads that field and pushes Base64 live data back to the client that made the request.
 */
using System;
using System.Linq;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using ProtoData;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.Common.Model.Config;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Text;
using System.Collections.Generic;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// Builds the whole list before calling SystemAPI, so one bad name rejects the command and
        /// nothing is applied. A null request or a null parameter array is treated as an empty
        /// list, so SetAppList is then called with no names.
        /// </summary>
        private static CommandResponse SetAppList(CommandRequest request)
        {
            var p = request?.ParameterInfo?.Params;
            List<AppName> appNames = new List<AppName>();
            foreach (var item in p ?? new string[] { })
            {
                AppName vType;
                // Enum.TryParse also accepts numeric text such as "99", so IsDefined is needed to
                // reject numbers that match no AppName member.
                if (Enum.TryParse<AppName>(item, out vType) && Enum.IsDefined(vType))
                {
                    appNames.Add(vType);
                    continue;
                }
                else
                {
                    return new CommandResponse(ExecutionError.InvalidParameterFormat);
                }
            }
            return SystemAPI.SetAppList(appNames) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        private static CommandResponse GetSystemSoftwareVersion(CommandRequest request)
        {
            var resultObj = SystemAPI.GetSystemSoftwareVersion();
            // A null or empty version is reported as "?" rather than as an error, so this query
            // never fails.
            return new CommandResponse(string.IsNullOrEmpty(resultObj) ? "?" : resultObj);
        }

        private static CommandResponse GetSSDSerialNumber(CommandRequest request)
        {
            var resultObj = SystemAPI.GetSSDSN();
            // Only null counts as a failure; an empty serial string is still returned as a normal
            // result.
            if (resultObj is not null) return new CommandResponse(resultObj);
            else return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetSSDModel(CommandRequest request)
        {
            var resultObj = SystemAPI.GetSSDModel();
            // Same rule as the serial query: null gives ExecutionError, and any string, even an
            // empty one, is passed through.
            if (resultObj is not null) return new CommandResponse(resultObj);
            else return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetAuxiliaryLiquidSuctionResut(CommandRequest request)
        {
            // Replies "status,progress". Status is 0 with progress 0 unless the controller status
            // is exactly 1 << 8 (256). When it is, status is 1 while progress is below 100 and 2
            // once it reaches 100 or more. For example, 256 with progress 40 gives "1,40".
            var liveDataObj = ControllerAPI.GetNngLiveData();
            int status = 0;
            int progress = 0;
            // This is an equality test on the whole cast value, so a status that has any other bit
            // set as well is reported as "0,0".
            if ((int)liveDataObj.ControlStatus == 1 << 8)
            {
                progress = liveDataObj.ControlExecutinngProgress;
                if (progress >= 100)
                {
                    status = 2;
                }
                else
                {
                    status = 1;
                }
            }
            return new CommandResponse($"{status},{progress}");
        }

        private static CommandResponse AuxiliaryLiquidSuction(CommandRequest request)
        {
            // Unlike SetAppList, this accesses ParameterInfo and Params directly, with no
            // null-conditional guard.
            if (request.ParameterInfo.Params.Length >= 1)
            {
                string code = request.ParameterInfo.Params[0];
                bool res = false;
                // "1" starts the suction through SystemAPI and "0" vents through ControllerAPI.
                // Any other text, or no parameter at all, returns InvalidParameterFormat, and a
                // false result from either call returns ExecutionError.
                if (code == "1")
                {
                    res = SystemAPI.AuxiliaryLiquidSuction();
                }
                else if (code == "0")
                {
                    res = ControllerAPI.SetVent();
                }
                else
                {
                    return new CommandResponse(ExecutionError.InvalidParameterFormat);
                }
                return res ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
        }

        private static CommandResponse GetFeRAMData(CommandRequest request)
        {
            var p = request.ParameterInfo.Params;
            // Needs at least four parameters: the format ("B64" or "HEX", in any case), the
            // address as a byte (0–255), then the offset and length as ushort (0–65535). Any
            // parameters beyond the fourth are ignored.
            if (p.Length > 3)
            {
                bool isBase64;
                if (p[0].Equals("B64", StringComparison.CurrentCultureIgnoreCase)) isBase64 = true;
                else if (p[0].Equals("HEX", StringComparison.CurrentCultureIgnoreCase)) isBase64 = false;
                else return new CommandResponse(CommandError.InvalidParamType);
                if (byte.TryParse(p[1], out var address) && ushort.TryParse(p[2], out var offset) && ushort.TryParse(p[3], out var length))
                {
                    var data = ControllerAPI.GetControllerFeRamData(address, offset, length);
                    if (data != null)
                    {
                        // The hex text is built even in B64 mode. HEX output is uppercase
                        // two-digit bytes joined by single spaces, so bytes 0x0A,0xFF become "0A
                        // FF", while B64 gives "Cv8=".
                        var sb = new StringBuilder();
                        for (int i = 0; i < data.Length; i++)
                        {
                            sb.Append(data[i].ToString("X2") + " ");
                        }
                        string res = isBase64 ? Convert.ToBase64String(data) : sb.ToString().Trim();
                        return new CommandResponse(res);
                    }
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse SetFeRamData(CommandRequest request)
        {
            var p = request.ParameterInfo.Params;
            // Takes the same first three parameters as GetFeRAMData, but the fourth is the data to
            // write, and no length is parsed because the byte count comes from the decoded data.
            if (p.Length > 3)
            {
                bool isBase64;
                if (p[0].Equals("B64", StringComparison.CurrentCultureIgnoreCase)) isBase64 = true;
                else if (p[0].Equals("HEX", StringComparison.CurrentCultureIgnoreCase)) isBase64 = false;
                else return new CommandResponse(CommandError.InvalidParamType);
                if (byte.TryParse(p[1], out var address) && ushort.TryParse(p[2], out var offset))
                {
                    byte[] res = null;
                    if (isBase64) res = Convert.FromBase64String(p[3]);
                    else res = Convert.FromHexString(p[3].Replace(" ", ""));
                    return ControllerAPI.SetControllerFeRamData(address, offset, res) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetSystemControlRange(CommandRequest request)
        {
            // Replies "lower,upper,unitText". If MftParameterSetting is null, every interpolation
            // is empty and the reply is ",,".
            var parameter = ControllerAPI.GetParameterSetting();
            if (parameter is null)
                return new CommandResponse(ExecutionError.ExecutionError);
            var data = $"{parameter?.MftParameterSetting?.SystemControlPressureRange.ControlPressureLower}" +
               $",{parameter?.MftParameterSetting?.SystemControlPressureRange.ControlPressureUpper}" +
               $",{parameter?.MftParameterSetting?.SystemControlPressureRange.ControlPressureUnitText}";
            return new CommandResponse(data);
        }

        private static CommandResponse SetSystemControlRange(CommandRequest request)
        {
            // More than four parameters returns ExecutionError. The expected order is lower,
            // upper, unit name, and an optional pressure type.
            if (request.ParameterInfo.Params.Length > 4) return new CommandResponse(ExecutionError.ExecutionError);
            // The lower limit must be strictly below the upper one, so "10,10,…" is rejected with
            // InvalidParameterFormat.
            if (!(double.TryParse(request.ParameterInfo.Params[0], out var lower) && double.TryParse(request.ParameterInfo.Params[1], out var upper)) || lower >= upper)
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            // An unknown unit name returns ExecutionError. A known unit that is missing from
            // SystemAPI's pressure-unit list, matched by Id, returns InvalidParameterFormat
            // instead.
            var unit = Units.GetUnitByName(request.ParameterInfo.Params[2]);
            if (unit is null)
                return new CommandResponse(ExecutionError.ExecutionError);
            var units = SystemAPI.GetAllPressureUnits();
            var pressureUnit = units?.Units?.FirstOrDefault(o => o.Id == unit.Id);
            if (pressureUnit is null)
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            PressureType type = PressureType.Gauge;
            // A fourth parameter that does not parse, or names no defined PressureType, is ignored
            // without error and Gauge is kept.
            if (request.ParameterInfo.Params.Length >= 4)
            {
                if (Enum.TryParse<PressureType>(request.ParameterInfo.Params[3], out var vType) && Enum.IsDefined(vType))
                {
                    type = vType;
                }
            }
            return ControllerAPI.SetSystemControlPressureRange(lower, upper, unit.Id,type) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetLogo(CommandRequest request)
        {
            var parameter = ControllerAPI.GetParameterSetting()?.MftParameterSetting;
            if (parameter is null)
                return new CommandResponse(ExecutionError.ExecutionError);
            // Replies "current&list". For example, current "A" with names A and B gives "A&A,B".
            var data = parameter.CurrentLogoName + "&" + string.Join(",", parameter.LogoNames);
            return new CommandResponse(data);
        }

        private static CommandResponse SetLogo(CommandRequest request)
        {
            // The logo name must be non-empty and must appear in the LogoNames of the controller's
            // parameter settings.
            if (request.ParameterInfo.Params.Length < 1 || string.IsNullOrEmpty(request.ParameterInfo.Params[0]))
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            var parameter = ControllerAPI.GetParameterSetting()?.MftParameterSetting;
            var logoName = request.ParameterInfo.Params[0];
            // When the settings are null, the comparison is null == false, which is false, so this
            // check is skipped and SetBgLogo is still attempted.
            if (parameter?.LogoNames.Contains(logoName) == false)
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            bool isSuccess = false;
            // Choosing the logo that is already current returns Success without calling SystemAPI.
            if (parameter?.CurrentLogoName == logoName)
            {
                isSuccess = true;
            }
            else
            {
                isSuccess = SystemAPI.SetBgLogo(logoName);
            }
            return isSuccess? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse ControllerTransparent(CommandRequest request)
        {
            // Forwards the first parameter to the control board only when it is longer than two
            // characters. The board's reply becomes the response text, and anything else gives
            // ExecutionError.
            if (request.ParameterInfo.Params.Length > 0)
            {
                var data = request.ParameterInfo.Params[0];
                if (data.Length > 2)
                {
                    // Substring(0, data.Length) is the whole string, so d equals data.
                    var d = data.Substring(0, data.Length);
                    if (RemoteAPI.ForwardControlBoard(d, out var res))
                    {
                        return new CommandResponse(res);
                    }
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse ModuleTransparent(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var data = request.ParameterInfo.Params[0];
                // The parameter has the form "handle:payload". Only the first colon splits it, so
                // "3:A:B" sends "A:B" to handle 3.
                var index = data.IndexOf(':');
                // A missing colon, a colon at position 0, or a handle outside 0–255 returns
                // InvalidParamType. A failed forward returns ExecutionError.
                if (index > 0 && byte.TryParse(data.Substring(0, index), out var handle))
                {
                    var d = data.Substring(index + 1);
                    if (RemoteAPI.Forward(handle, d, out var _, out var res))
                    {
                        return new CommandResponse(res);
                    }
                    return new CommandResponse(ExecutionError.ExecutionError);
                }
            }
            return new CommandResponse(CommandError.InvalidParamType);
        }

        private static CommandResponse GetDeviceInfoProto(CommandRequest request)
        {
            var productInfo = SystemAPI.GetProductInfo();
            if(productInfo is not null)
            {
                var host = productInfo.Host;
                var controller = productInfo.Controller;
                // component_version is JSON object text made from three key/value pairs, for
                // example {"SystemVersion_Hardware":"1.0",…}. The first key takes the host's
                // FirmwareVersion.
                var componentVersion = $"{{{ConvertJsonKeyValue("SystemVersion_Hardware", host.FirmwareVersion)}," +
                    $"{ConvertJsonKeyValue("ControlBoardVersion_Hardware", controller.HardWareVersion)}," +
                    $"{ConvertJsonKeyValue("ControlBoardVersion_Firmware", controller.FirmwareVersion)}}}";
                // host.SN fills both serial_number and id. range is a JSON array with one
                // "Pressure" entry whose text is the host's ControlPressureRange.
                DeviceInfo deviceInfo = new DeviceInfo
                {
                    main_version = host.FirmwareVersion,
                    serial_number = host.SN,
                    name = host.Name,
                    model = host.Model,
                    id = host.SN,
                    manufacturer = host.FactoryName,
                    date_of_manufacture_string = "------",
                    range = $"[{{\"Key\":\"Pressure\",\"Range\":\"{host.ControlPressureRange}\"}}]",
                    component_version = componentVersion,
                    product_key = host.ProductID,
                };
                try
                {
                    // Serialization failures are logged and then fall through to ExecutionError. A
                    // null productInfo skips straight to that error.
                    byte[] protoBuf = CommonMethod.ProtobufSerialize(deviceInfo);
                    var base64 = Convert.ToBase64String(protoBuf);
                    return new CommandResponse(base64);
                }
                catch (Exception ex)
                {
                    ProgramLogHelper.ErrorRemote("Controller sample upload datas error!" + ex.ToString());
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static string ConvertJsonKeyValue(string key,string value)
        {
            // Wraps both strings in double quotes and inserts them as they are, so ("A","1") gives
            // "A":"1".
            return string.Format("\"{0}\":\"{1}\"", key, value);
        }
        private static CommandResponse GetLiveData(CommandRequest request)
        {
            // Uses the same GetUploadLivedata and Base64 protobuf encoding as the timer uploader,
            // so a single read and the periodic upload give the same format.
            ALinkLiveData upload = GetUploadLivedata();
            try
            {
                byte[] data = CommonMethod.ProtobufSerialize(upload);
                var base64 = Convert.ToBase64String(data);
                return new CommandResponse(base64);
            }
            catch (Exception ex)
            {
                ProgramLogHelper.ErrorRemote("Controller sample upload datas error!" + ex.ToString());
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetLiveDataValue(CommandRequest request)
        {
            // Live data is fetched before the parameter check. The name is trimmed and matched
            // without regard to case, and only "PISTON" is recognised. Any other name returns an
            // empty string, not an error.
            var liveData = ControllerAPI.GetNngLiveData();
            if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            string nameData = request.ParameterInfo.Params[0];
            string value = string.Empty;
            if (nameData.Trim().ToUpper() == "PISTON")
            {
                value = liveData.RealTimeInfo.PistonPosition.ToString();
            }
            return new CommandResponse(value);
        }

        private static CommandResponse SetGasBoardValve(CommandRequest request)
        {
            var p = request.ParameterInfo.Params;
            // Exactly 11 parameters: three floats (in, out, pump) followed by eight flags. Each
            // flag must be "1" or "0" and is passed on in order as a bool.
            if (p.Length != 11)
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            // float.TryParse uses the current culture, so the decimal separator follows the host's
            // locale.
            if (!float.TryParse(p[0], out var gasIn) || !float.TryParse(p[1], out var gasOut) || !float.TryParse(p[2], out var pumpV))
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            // && binds tighter than ||, so each line is its own test that the flag is "1" or "0",
            // and any single failure rejects the command.
            if (p[3] != "1" && p[3] != "0" ||
                p[4] != "1" && p[4] != "0" ||
                p[5] != "1" && p[5] != "0" ||
                p[6] != "1" && p[6] != "0" ||
                p[7] != "1" && p[7] != "0" ||
                p[8] != "1" && p[8] != "0" ||
                p[9] != "1" && p[9] != "0" ||
                p[10] != "1" && p[10] != "0")
            {
                return new CommandResponse(ExecutionError.InvalidParameterFormat);
            }
            return ControllerAPI.SetGasControlOutput_All(gasIn, gasOut, pumpV,
                p[3] == "1", p[4] == "1", p[5] == "1", p[6] == "1", p[7] == "1",
                p[8] == "1", p[9] == "1", p[10] == "1") ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetGasBoardValve(CommandRequest request)
        {
            var liveDataObj = ControllerAPI.GetNngLiveData();
            // Only answers on a gas board whose gas-control info is present. Otherwise it returns
            // ExecutionError.
            if (liveDataObj.BoardType == ControllerBoardType.Gas && liveDataObj.NngGasCtrlInfo is not null)
            {
                // Builds 11 comma-separated fields: VIn, VOut, Pump, then VVent, V1–V6 and IV as
                // "1" or "0". This is the same count and layout SetGasBoardValve accepts.
                List<string> datas = new List<string>();
                datas.Add(liveDataObj.NngGasCtrlInfo.VIn.ToString());
                datas.Add(liveDataObj.NngGasCtrlInfo.VOut.ToString());
                datas.Add(liveDataObj.NngGasCtrlInfo.Pump.ToString());
                datas.Add(liveDataObj.NngGasCtrlInfo.VVent ? "1" :"0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V1 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V2 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V3 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V4 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V5 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.V6 ? "1" : "0");
                datas.Add(liveDataObj.NngGasCtrlInfo.IV ? "1": "0");
                return new CommandResponse(string.Join(",", datas));
            }
            else
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
        }
       
        private static CommandResponse GetValveTerminalTemperature(CommandRequest request)
        {
            var liveDataObj = ControllerAPI.GetNngLiveData();
            // If any link in the null-conditional chain is null, tem is null and the command
            // fails. Otherwise the value's default ToString text is returned.
            string tem = liveDataObj?.GasBoardLiveData?.TemperatureLiveData?.SensorValveTerminalTemperature.ToString();
            if (tem is null)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            return new CommandResponse(tem);
        }
        private static CommandResponse SetControlState(CommandRequest reqest)
        {
            // The state is accepted by name or by number, but IsDefined rejects numbers outside
            // the enum.
            if (reqest.ParameterInfo.Params.Length < 1) return new CommandResponse(ExecutionError.InvalidParameterFormat);
            var p = reqest.ParameterInfo.Params[0];
            if (Enum.TryParse<ControllerRunningStatus>(p, out var status) && Enum.IsDefined(status))
            {
                bool b = false;
                // Only Measure, Control, Vent and Exhaust call the controller. Every other defined
                // state leaves b false, so it is reported as ExecutionError.
                switch (status)
                {
                    case ControllerRunningStatus.Wait:
                        break;
                    case ControllerRunningStatus.Measure:
                        b = ControllerAPI.SetMeasure();
                        break;
                    case ControllerRunningStatus.Control:
                        // SetControl returns a result object, and only its IsSuccess flag is used
                        // here.
                        b = ControllerAPI.SetControl().IsSuccess;
                        break;
                    case ControllerRunningStatus.Vent:
                        b = ControllerAPI.SetVent();
                        break;
                    case ControllerRunningStatus.AdjustPress:
                        break;
                    case ControllerRunningStatus.LeakageTest:
                        break;
                    case ControllerRunningStatus.SwitchingValves:
                        break;
                    case ControllerRunningStatus.Exhaust:
                        b = ControllerAPI.SetExhaust();
                        break;
                    case ControllerRunningStatus.Ready:
                        break;
                    case ControllerRunningStatus.ProcessTest:
                        break;
                    default:
                        break;
                }
                return b ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            return new CommandResponse(ExecutionError.InvalidParameterFormat);
        }


        private static CommandResponse SetComponentPowerStatus(CommandRequest request)
        {
            int maxP = 0;
            // The number of switches expected depends on the board. Liquid boards need more than
            // (int)NngPowerType.Purge2V parameters and read the first Purge2V+1 of them. Other
            // boards use GasBoard12V in the same way. Extra parameters are ignored.
            if (ControllerAPI.GetNngLiveData().BoardType == ControllerBoardType.Liquid)
            {
                if (request.ParameterInfo.Params.Length > (int)NngPowerType.Purge2V)
                {
                    maxP = (int)NngPowerType.Purge2V + 1;
                }
            }
            else
            {
                if (request.ParameterInfo.Params.Length > (int)NngPowerType.GasBoard12V)
                {
                    maxP = (int)NngPowerType.GasBoard12V + 1;
                }
            }
            // maxP stays 0 when there are too few parameters, which returns InvalidParameterFormat
            // before any value is read.
            if (maxP == 0) return new CommandResponse(ExecutionError.InvalidParameterFormat);
            List<bool> power = new List<bool>();
            for (int i = 0; i < maxP; i++)
            {
                string p = request.ParameterInfo.Params[i];
                // Each switch must be exactly "1" or "0". The bools keep the parameter order,
                // which is the NngPowerType order.
                if (p != "1" && p != "0")
                {
                    return new CommandResponse(ExecutionError.InvalidParameterFormat);
                }
                power.Add(p == "1");
            }
            return SystemAPI.SetComponentPowerStatus(power) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse GetControlSerialNumber(CommandRequest request)
        {
            var resultObj = ControllerAPI.GetControlSerialNumber();
            // A null serial gives ExecutionError, and any string is returned as it is.
            return resultObj is not null ? new CommandResponse(resultObj) : new CommandResponse(ExecutionError.ExecutionError);
        }

        private static CommandResponse SetControlSerialNumber(CommandRequest request)
        {
            // No parameter returns CommandError.MissingParam. Only the first parameter is sent,
            // without further checks.
            if (request.ParameterInfo.Params.Length == 0) return new CommandResponse(CommandError.MissingParam);
            var param = request.ParameterInfo.Params[0];
            return ControllerAPI.SetControlSerialNumber(param) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }



        /// <summary>
        /// Holds the most recent upload request. The Elapsed lambda reads this field on every tick,
        /// so replies go to whichever client last called SetUploadLiveData.
        /// </summary>
        private static CommandRequest s_UploadLiveDataRequest;

        /// <summary>
        /// Upload datas for MFT control, start for 1, stop for 0, then interval for milliseconds
        /// </summary>
        private static CommandResponse SetUploadLiveData(CommandRequest request)
        {
            // Needs exactly two parameters: the switch (1 starts, 0 stops) and the interval in
            // milliseconds, from 20 to 60000. Anything else returns InvalidParamType.
            if (request.ParameterInfo.Params.Length == 2)
            {
                // int.Parse throws on non-numeric text instead of returning an error response.
                int sampleSwitch = int.Parse(request.ParameterInfo.Params[0]);
                int interval = int.Parse(request.ParameterInfo.Params[1]);
                if (sampleSwitch == 0 || sampleSwitch == 1)
                {
                    if (interval >= 20 && interval <= 60000)
                    {
                        s_UploadLiveDataRequest = request;
                        // The timer is created and subscribed only on the first valid call. Later
                        // calls only replace the stored request, update Interval, and start or
                        // stop the timer.
                        if (s_UploadTimer == null)
                        {
                            s_UploadTimer = new System.Timers.Timer(interval);
                            s_UploadTimer.AutoReset = true;
                            // Setting Enabled starts the timer at once. The Stop call below covers
                            // a first call that has switch 0.
                            s_UploadTimer.Enabled = true;
                            s_UploadTimer.Elapsed -= new System.Timers.ElapsedEventHandler((s, e) => LiveDataUploader(s, e, s_UploadLiveDataRequest));
                            if (s_UploadTimer.Enabled)
                            {
                                s_UploadTimer.Elapsed += new System.Timers.ElapsedEventHandler((s, e) => LiveDataUploader(s, e, s_UploadLiveDataRequest));
                            }
                        }
                        // AutoReset is true, so Elapsed keeps firing at this interval until Stop
                        // is called.
                        s_UploadTimer.Interval = interval;
                        bool isSampleStart = sampleSwitch == 1 ? true : false;
                        if (isSampleStart)
                        {
                            s_UploadTimer.Start();
                        }
                        else
                            s_UploadTimer.Stop();
                        return CommandResponse.Success;
                    }
                }
            }
            return new CommandResponse(CommandError.InvalidParamType);
        }

        /// <summary>
        /// Runs on every timer tick. System.Timers.Timer raises Elapsed on a thread-pool thread
        /// because no SynchronizingObject is set.
        /// </summary>
        private static void LiveDataUploader(object sender, System.Timers.ElapsedEventArgs e, CommandRequest request)
        {
            ALinkLiveData upload = GetUploadLivedata();
            try
            {
                byte[] data = CommonMethod.ProtobufSerialize(upload);
                // Sends only when the requesting client exists and is open. Otherwise the tick's
                // data is dropped and nothing is logged.
                if (request.Request.Client != null && request.Request.Client.IsOpen)
                    request.Request.Send(Convert.ToBase64String(data));
            }
            catch (Exception ex)
            {
                // Catching here keeps serialization or send errors from escaping the timer
                // callback, and the timer keeps running.
                ProgramLogHelper.ErrorRemote("Controller sample upload datas error!" + ex.ToString());
            }
        }
    }
}

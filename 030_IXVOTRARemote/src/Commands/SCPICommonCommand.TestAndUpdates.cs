/*
 * Handles SCPI remote commands by turning each CommandRequest into calls on the NngClient system,
 * personalization and controller APIs. It covers system settings such as home screen, language,
 * firmware versions, tones, volume, date and time formats, clock and pressure medium, plus factory
 * test commands and update-package extraction. Each handler checks its parameter count and text,
 * makes one or more API calls, and maps a boolean outcome to Success or an error code, or puts a
 * query result into the response text. The test and update handlers are reached only after
 * InitializeTest and InitializeUpdates add them to s_SCPIEntity. Starting an extraction and
 * querying its state share the fields b_IsStartExtract, d_ExtractPercentage and b_IsUnzip.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System.Collections.Concurrent;
using IXVOTRA.DataCenter;
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using IXVOTRA.NngClient;
using Obdalio.Log;
using Obdalio.OS;
using Obdalio.Core;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using System.Text;

namespace IXVOTRA.Remote.Commands
{
    /// <summary>
    /// 系统通过指令类 -- 包含所有控制器执行结果通过指令
    /// </summary>
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// The request parameters are ignored, and both flags are always passed as true, so this
        /// command can only turn the home-screen state on.
        /// </summary>
        static CommandResponse SetSystemHomeState(CommandRequest request)
        {
            bool result = NngClient.API.SystemAPI.SetHomeScreenState(true, true);
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// The boolean state is reported as "1" or "0".
        /// </summary>
        static CommandResponse GetSystemHomeState(CommandRequest request)
        {
            return new CommandResponse(NngClient.API.SystemAPI.GetHomeScreenState() ? "1" : "0");
        }

        /// <summary>
        /// Exactly one parameter is required, and it must match one of three culture names exactly,
        /// with case counting, so "en-us" is rejected with ParameterError. A valid name that the
        /// API refuses gives ExecutionError instead.
        /// </summary>
        static CommandResponse SetSystemLanguage(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string language = request.ParameterInfo.Params[0];
                if (language.Equals("en-US") || language.Equals("zh-CN") || language.Equals("zh-TW"))
                {
                    bool result = NngClient.API.SystemAPI.SetLanguage(language, true, false);
                    return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
                }
            }
            return new CommandResponse(ExecutionError.ParameterError);
        }

        /// <summary>
        /// A null or empty language string from the API is treated as a failure rather than
        /// returned as an empty reply.
        /// </summary>
        static CommandResponse GetSystemLanguage(CommandRequest request)
        {
            string result = NngClient.API.SystemAPI.GetCurrentLanguage();
            if (!String.IsNullOrEmpty(result))
            {
                return new CommandResponse(result);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The product info is read before the parameter count is checked. Query names are compared
        /// with exact case, so a client must send the mixed-case form, for example
        /// "CONTroller:FIRMware". Module queries return the version of the first module with a
        /// matching board type, and MODUle6 accepts either an ATM or a BPM board.
        /// </summary>
        static CommandResponse GetSystemVersion(CommandRequest request)
        {
            string version = string.Empty;
            NngProductInfo model = NngClient.API.SystemAPI.GetProductInfo();
            if (request.ParameterInfo.Params.Length == 1 && model is not null)
            {
                string queryname = request.ParameterInfo.Params[0];
                if (queryname.Equals("APPLication"))
                    version = model.Host.FirmwareVersion;
                else if (queryname.Equals("CONTroller:FIRMware"))
                    version = model.Controller.FirmwareVersion;
                else if (queryname.Equals("CONTroller:HARDware"))
                    version = model.Controller.HardWareVersion;
                else if (queryname.Equals("MODUle2:FIRMware") && model.Modules.Count > 0)
                    version = model.Modules.FirstOrDefault(o => o.PMType == BoardPMType.PMH)?.Version;
                else if (queryname.Equals("MODUle3:FIRMware") && model.Modules.Count > 0)
                    version = model.Modules.FirstOrDefault(o => o.PMType == BoardPMType.PML)?.Version;
                else if (queryname.Equals("MODUle4:FIRMware") && model.Modules.Count > 0)
                    version = model.Modules.FirstOrDefault(o => o.PMType == BoardPMType.ExtA)?.Version;
                else if (queryname.Equals("MODUle6:FIRMware") && model.Modules.Count > 0)
                    version = model.Modules.FirstOrDefault(o => o.PMType == BoardPMType.ATM || o.PMType == BoardPMType.BPM)?.Version;
            }
            // A module query that finds no board leaves version null, which is reported as an
            // error just like an empty string.
            return !string.IsNullOrEmpty(version) ? new CommandResponse(version) : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// Any integer other than zero enables the over-range tone, so "2" also enables it. A
        /// missing or non-integer parameter gives ExecutionError rather than ParameterError.
        /// </summary>
        static CommandResponse SetSystemVolumeOverrage(CommandRequest request)
        {
            bool result = false;
            if (request.ParameterInfo.Params.Length == 1)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    bool enable = value == 0 ? false : true;
                    result = NngClient.API.PersonalizationAPI.SetOverrangeToneEnable(enable);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// A missing volume info object is the only error case. Otherwise the flag is reported as
        /// "1" or "0".
        /// </summary>
        static CommandResponse GetSystemVolumeOverrage(CommandRequest request)
        {
            NngVolumeInfo model = NngClient.API.PersonalizationAPI.GetVolumeInfo();
            int value = 0;
            if (model is not null)
            {
                value = model.OverrangeToneEnable ? 1 : 0;
                return new CommandResponse(value.ToString());
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// This follows the same rule as the over-range setter: zero disables the prompt tone and
        /// any other integer enables it.
        /// </summary>
        static CommandResponse SetSystemVolumePrompt(CommandRequest request)
        {
            bool result = false;
            if (request.ParameterInfo.Params.Length == 1)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    bool enable = value == 0 ? false : true;
                    result = NngClient.API.PersonalizationAPI.SetPromptToneEnable(enable);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// This reads the same volume info object as the other tone queries and reports only the
        /// prompt-tone flag.
        /// </summary>
        static CommandResponse GetSystemVolumePrompt(CommandRequest request)
        {
            NngVolumeInfo model = NngClient.API.PersonalizationAPI.GetVolumeInfo();
            int value = 0;
            if (model is not null)
            {
                value = model.PromptToneEnable ? 1 : 0;
                return new CommandResponse(value.ToString());
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// Zero disables the touch tone and any other integer enables it. Non-numeric input is not
        /// sent to the API.
        /// </summary>
        static CommandResponse SetSystemTouch(CommandRequest request)
        {
            bool result = false;
            if (request.ParameterInfo.Params.Length == 1)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    bool enable = value == 0 ? false : true;
                    result = NngClient.API.PersonalizationAPI.SetTouchToneEnable(enable);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// Reports the touch-tone flag as "1" or "0", or ExecutionError if no volume info is
        /// returned.
        /// </summary>
        static CommandResponse GetSystemTouch(CommandRequest request)
        {
            NngVolumeInfo model = NngClient.API.PersonalizationAPI.GetVolumeInfo();
            int value = 0;
            if (model is not null)
            {
                value = model.TouchToneEnable ? 1 : 0;
                return new CommandResponse(value.ToString());
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The integer is passed through without a range check here, so whether a value such as 150
        /// is accepted is left to SetVolumeValue.
        /// </summary>
        static CommandResponse SetSystemVolume(CommandRequest request)
        {
            bool result = false;
            if (request.ParameterInfo.Params.Length == 1)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    result = NngClient.API.PersonalizationAPI.SetVolumeValue(value);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// Reports the raw Volume number from the volume info as decimal text.
        /// </summary>
        static CommandResponse GetSystemVolume(CommandRequest request)
        {
            NngVolumeInfo model = NngClient.API.PersonalizationAPI.GetVolumeInfo();
            int value = 0;
            if (model is not null)
            {
                value = model.Volume;
                return new CommandResponse(value.ToString());
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The current format object is read first so that its date format is kept when the time
        /// format is written back. Code 0 selects a 12-hour pattern with an AM/PM marker, and 1
        /// selects a 24-hour pattern. Any other integer leaves the time format as it was but still
        /// writes the object back.
        /// </summary>
        static CommandResponse SetSystemTimeFormat(CommandRequest request)
        {
            bool result = false;
            NngDateTimeFormat model = NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            if (request.ParameterInfo.Params.Length == 1)
            {
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    if (value == 0) model!.TimeFormat = "hh:mm:ss tt";
                    else if (value == 1) model!.TimeFormat = "HH:mm:ss";
                    result = NngClient.API.PersonalizationAPI.SetDateTimeFormat(model);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The code is chosen from the leading letters after trimming: "HH" gives "1" and "hh"
        /// gives "0". A format that starts with neither produces an empty reply, not an error.
        /// </summary>
        static CommandResponse GetSystemTimeFormat(CommandRequest request)
        {
            NngDateTimeFormat model = NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            string value = string.Empty;
            bool result = false;
            if (model is not null)
            {
                if (model.TimeFormat.Trim().StartsWith("HH"))
                    value = "1";
                else if (model.TimeFormat.Trim().StartsWith("hh"))
                    value = "0";
                result = NngClient.API.PersonalizationAPI.SetDateTimeFormat(model);
            }
            return new CommandResponse(value);
        }
        /// <summary>
        /// The date format is read first so that the time format is kept when the object is written
        /// back.
        /// </summary>
        static CommandResponse SetSystemDateFormat(CommandRequest request)
        {
            bool result = false;
            string format = string.Empty;
            NngDateTimeFormat model = NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            if (request.ParameterInfo.Params.Length == 1)
            {
                // Codes 1, 2 and 3 mean year, month or day first. Any other code leaves the format
                // empty, and nothing is written.
                if (request.ParameterInfo.Params[0].Equals("1"))
                    format = "yyyy/MM/dd";
                else if (request.ParameterInfo.Params[0].Equals("2"))
                    format = "MM/dd/yyyy";
                else if (request.ParameterInfo.Params[0].Equals("3"))
                    format = "dd/MM/yyyy";
                // An empty format here means the code was not 1, 2 or 3, so nothing is written and
                // the reply is ExecutionError.
                if (!string.IsNullOrEmpty(format))
                {
                    model.DateFormat = format;
                    result = NngClient.API.PersonalizationAPI.SetDateTimeFormat(model);
                }
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The prefix checks ignore case, so "yyyy/MM/dd" gives "1" and "MM/dd/yyyy" gives "2". A
        /// format with none of the three prefixes gives an empty reply.
        /// </summary>
        static CommandResponse GetSystemDateFormat(CommandRequest request)
        {
            NngDateTimeFormat model = NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            string value = string.Empty;
            if (model is not null)
            {
                if (model.DateFormat.StartsWith("yyyy", true, System.Globalization.CultureInfo.CurrentCulture))
                    value = "1";
                else if (model.DateFormat.StartsWith("MM", true, System.Globalization.CultureInfo.CurrentCulture))
                    value = "2";
                else if (model.DateFormat.StartsWith("dd", true, System.Globalization.CultureInfo.CurrentCulture))
                    value = "3";
            }
            return new CommandResponse(value);
        }
        /// <summary>
        /// Exactly three parameters are expected, in the order year, month, day. int.Parse throws
        /// on non-numeric text instead of producing an error response, and the ranges are left to
        /// the API.
        /// </summary>
        static CommandResponse SetSystemDate(CommandRequest request)
        {
            NngSystemDate sdate = new NngSystemDate();
            bool result = false;
            if (request.ParameterInfo.Params.Length == 3)
            {
                sdate.Year = int.Parse(request.ParameterInfo.Params[0]);
                sdate.Month = int.Parse(request.ParameterInfo.Params[1]);
                sdate.Day = int.Parse(request.ParameterInfo.Params[2]);
                result = NngClient.API.PersonalizationAPI.SetSystemDate(sdate);
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The reply is year, month and day as unpadded numbers, for example "2024,3,7" style
        /// output with no leading zeros.
        /// </summary>
        static CommandResponse GetSystemDate(CommandRequest request)
        {
            NngDateTimeInfo model = NngClient.API.SystemAPI.GetDateTime();
            return new CommandResponse($"{model!.DateTimeNow.Year},{model!.DateTimeNow.Month},{model!.DateTimeNow.Day}");
        }
        /// <summary>
        /// The current time is formatted with the stored time pattern under en-US rules and then
        /// split on colons. With "hh:mm:ss tt", 15:07:09 becomes "03:07:09 PM", so the reply is
        /// "03,07,09 PM", with the marker attached to the seconds field.
        /// </summary>
        static CommandResponse GetSystemTime(CommandRequest request)
        {
            NngDateTimeInfo dtinfo = NngClient.API.SystemAPI.GetDateTime();

            NngDateTimeFormat dtformat = NngClient.API.PersonalizationAPI.GetDateTimeFormat();
            if (dtformat is not null && dtinfo is not null)
            {
                string actual = dtinfo.DateTimeNow.ToString(dtformat.TimeFormat, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                string[] time = actual.Split(':');
                if (time.Length >= 3)
                {
                    return new CommandResponse($"{time[0]},{time[1]},{time[2]}");
                }
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// Exactly three parameters are expected, in the order hour, minute, second. int.Parse
        /// throws on non-numeric text, and range checks are left to the API.
        /// </summary>
        static CommandResponse SetSystemTime(CommandRequest request)
        {
            NngSystemTime systemTime = new NngSystemTime();
            bool result = false;
            if (request.ParameterInfo.Params.Length == 3)
            {
                systemTime.Hour = int.Parse(request.ParameterInfo.Params[0]);
                systemTime.Minute = int.Parse(request.ParameterInfo.Params[1]);
                systemTime.Second = int.Parse(request.ParameterInfo.Params[2]);
                result = NngClient.API.PersonalizationAPI.SetSystemTime(systemTime);
            }
            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
        }

        /// <summary>
        /// Only indices 0 to 2 are accepted. A wrong parameter count or an out-of-range index gives
        /// CommandError.InvalidCharacter, while non-numeric text makes int.Parse throw.
        /// </summary>
        static CommandResponse SetPressureMedium(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                int mediumIndex = int.Parse(request.ParameterInfo.Params[0]);
                if (mediumIndex >= 0 && mediumIndex <= 2)
                {
                    return NngClient.API.SystemAPI.SetPressureMedium(mediumIndex) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
                }
            }
            return new CommandResponse(CommandError.InvalidCharacter);
        }

        /// <summary>
        /// The medium index from the API is returned as its decimal text.
        /// </summary>
        static CommandResponse GetPressureMedium(CommandRequest request)
        {
            return new CommandResponse(NngClient.API.SystemAPI.GetPressureMedium().ToString());
        }

        /// <summary>
        /// Registers the six test command patterns. The null-conditional call means nothing is
        /// registered if s_SCPIEntity has not been set yet, so this must run after it exists.
        /// </summary>
        public static void InitializeTest()
        {
            s_SCPIEntity?.Commands.AddCommands(new Obdalio.Protocols.Scpi.Command.SCPICommand("TEST:FAN?", GetFanInfo),
                new Obdalio.Protocols.Scpi.Command.SCPICommand("TEST:FAN <Mode>,<Ratio>", SetFanInfo),
                new Obdalio.Protocols.Scpi.Command.SCPICommand("TEST:DiagnosisTest <IsOpen>,<byte1>,<byte2>,<byte3>,<byte4>,<byte5>,<byte6>", SetDiagnosisTest),
                new Obdalio.Protocols.Scpi.Command.SCPICommand("SWITch:MODE <Numeric>,<Numeric>,<Numeric>,<Numeric>", SwitchModeTest),
                new Obdalio.Protocols.Scpi.Command.SCPICommand("TEST:BOARd:FAN <ishost>,<ratio>", SetBoardFan),
                new Obdalio.Protocols.Scpi.Command.SCPICommand("TEST:ElsaRo:BOARd:INFO?", GetElsaroInfo)
   );
        }
        /// <summary>
        /// Both checks short-circuit in order. The count must be 2, the first value must be 0 or 1,
        /// and the ratio must be a float between 0 and 1 inclusive. For example "1,0.5" passes
        /// host=true and ratio 0.5, while "2,0.5" or "0,1.5" gives ParameterError.
        /// </summary>
        static CommandResponse SetBoardFan(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 2 || !int.TryParse(request.ParameterInfo.Params[0], out int ishost) || (ishost != 0 && ishost != 1)
                || !float.TryParse(request.ParameterInfo.Params[1], out float ratio) || ratio < 0 || ratio > 1)
                return new CommandResponse(ExecutionError.ParameterError);//命令格是不正确
            return NngClient.API.SystemAPI.SetBoardFan(ishost == 1, ratio) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);

        }
        /// <summary>
        /// The parameters are channel index, switch index, low limit and high limit. The bytes and
        /// floats use Parse, so bad text throws rather than returning an error.
        /// </summary>
        static CommandResponse SwitchModeTest(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 4)
            {
                byte channel_index = byte.Parse(request.ParameterInfo.Params[0]), switch_index = byte.Parse(request.ParameterInfo.Params[1]);
                float low_limit = float.Parse(request.ParameterInfo.Params[2]), high_limit = float.Parse(request.ParameterInfo.Params[3]);
                // The target's range bounds, read without the setpoint limits, are converted from
                // their own unit to kPa so they can be compared with the requested limits.
                var targerInfo = NngClient.API.ControllerAPI.GetTargetInfo();
                var unit = Obdalio.Core.Units.GetUnitById(targerInfo.UnitId);
                var lrv = Obdalio.Core.Units.Convert(targerInfo.LrvWithoutSetpointLimit, unit, PressureUnit.kPa);
                var urv = Obdalio.Core.Units.Convert(targerInfo.UrvWithouSetpointLimit, unit, PressureUnit.kPa);
                // When the requested window overlaps the target range, it is clipped to that
                // range. For example, range 0–100 kPa and request -10..50 becomes 0..50. A request
                // with no overlap, such as 200..300, is sent unchanged.
                if (lrv < high_limit && urv > low_limit)
                {//区间有交集
                    low_limit = Convert.ToSingle(Math.Max(lrv, low_limit));
                    high_limit = Convert.ToSingle(Math.Min(urv, high_limit));
                }
                return NngClient.API.ControllerAPI.SetSwitchTest(channel_index, switch_index, low_limit, high_limit) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);

            }
            return new CommandResponse(CommandError.InvalidCharacter);
        }
        /// <summary>
        /// Only the exact text "0" selects Manual mode, and any other first parameter, including
        /// "1", selects Auto. A non-numeric ratio makes float.Parse throw.
        /// </summary>
        static CommandResponse SetFanInfo(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 2)
            {
                NngFanRunningMode fanRunningMode = request.ParameterInfo.Params[0].Equals("0") ? NngFanRunningMode.Manual : NngFanRunningMode.Auto;
                float fanRatio = float.Parse(request.ParameterInfo.Params[1]);
                return NngClient.API.SystemAPI.SetFanInfo(fanRunningMode, fanRatio) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            return new CommandResponse(CommandError.InvalidCharacter);
        }
        /// <summary>
        /// The reply is "&lt;mode&gt;,&lt;ratio&gt;", where mode is "0" for Manual and "1" for
        /// anything else, matching the encoding SetFanInfo accepts.
        /// </summary>
        static CommandResponse GetFanInfo(CommandRequest request)
        {
            NngFanInfo model = NngClient.API.SystemAPI.GetFanInfo();
            if (model != null)
            {
                string value = string.Empty;
                string fanRunningMode = model.FanRunningMode == NngFanRunningMode.Manual ? "0" : "1";
                value = fanRunningMode + "," + model.FanRatio.ToString();
                return new CommandResponse(value);
            }
            return new CommandResponse(ExecutionError.ExecutionError);
        }
        /// <summary>
        /// The first parameter must be "0" or "1" and sets IsOpen. Only when exactly seven
        /// parameters are present are the six following values parsed as bytes from 0 to 255.
        /// </summary>
        static CommandResponse SetDiagnosisTest(CommandRequest request)
        {
            var paramters = request.ParameterInfo.Params;

            if (paramters == null || paramters.Length < 1)
            {
                return new CommandResponse(ExecutionError.ExecutionError);
            }
            NngDiagnosisTest obj = new NngDiagnosisTest();
            if (paramters[0] == "0" || paramters[0] == "1")
            {
                obj.IsOpen = paramters[0] == "1";

                // Any other count after the flag, for example "1" alone or "1,2,3", sends six zero
                // bytes instead of failing, so the API always receives six test values.
                if (paramters.Length == 7)
                {
                    if (byte.TryParse(paramters[1], out byte par1) && byte.TryParse(paramters[2], out byte par2) && byte.TryParse(paramters[3], out byte par3)
                        && byte.TryParse(paramters[4], out byte par4) && byte.TryParse(paramters[5], out byte par5) && byte.TryParse(paramters[6], out byte par6))
                    {
                        obj.TestValues.Add(par1);
                        obj.TestValues.Add(par2);
                        obj.TestValues.Add(par3);
                        obj.TestValues.Add(par4);
                        obj.TestValues.Add(par5);
                        obj.TestValues.Add(par6);
                    }
                    else return new CommandResponse(ExecutionError.ParameterError);

                }
                else
                {
                    // The array of six bytes starts as all zeros.
                    obj.TestValues.AddRange(new byte[6]);
                }
                return NngClient.API.SystemAPI.SetDiagnosisTest(obj) ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionError);
            }
            else
                return new CommandResponse(ExecutionError.ParameterError);
        }

        /// <summary>
        /// Builds a comma-separated list of twelve readings: three temperatures followed by nine
        /// voltage values, in the fixed order appended below.
        /// </summary>
        static CommandResponse GetElsaroInfo(CommandRequest request)
        {

            var result = NngClient.API.ControllerAPI.GetNngLiveData();
            StringBuilder build = new StringBuilder();

            // Each value is appended with a leading comma so that the appends look the same. The
            // extra first comma is removed afterwards.
            build.Append($",{result.ELSAROInfo.ELSAROTemperatures.CpuCelsius}");
            build.Append($",{result.ELSAROInfo.ELSAROTemperatures.ChipsetCelsius}");
            build.Append($",{result.ELSAROInfo.ELSAROTemperatures.SystemCelsius}");

            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VCORE_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VCC5V_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VCC3V_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VBAT}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.V5_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VSB5V_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.V12_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VDIMM_mV}");
            build.Append($",{result.ELSAROInfo.ELSAROVoltages.VSB3V_mV}");
            // After twelve appends the builder is never empty here, so the first comma is always
            // removed.
            if (build.Length > 0)
            {
                build.Remove(0, 1);
            }

            return new CommandResponse(build.ToString());
        }
        /// <summary>
        /// Registers the three update commands on s_SCPIEntity. As with the test commands, nothing
        /// is registered while s_SCPIEntity is null.
        /// </summary>
        public static void InitializeUpdates()
        {
            s_SCPIEntity?.Commands.AddCommands(new Obdalio.Protocols.Scpi.Command.SCPICommand("UPDAte:EXTRact:STARt", Update_StartExtract),//开启解压升级包程序
                new Obdalio.Protocols.Scpi.Command.SCPICommand("UPDAte:EXTRact:STATe?", Update_ExtractState),//解压进度状态反馈接口
                new Obdalio.Protocols.Scpi.Command.SCPICommand("UPDAte:STARt", Update_StartUpgrade) //开始更新的指令
            );
        }

        /// <summary>
        /// b_IsStartExtract works as a simple re-entry guard. A second start while an extraction is
        /// running reports Success without starting another one, and every failure path clears the
        /// flag so that a later start is possible.
        /// </summary>
        static CommandResponse Update_StartExtract(CommandRequest request)
        {
            if (b_IsStartExtract)
                return CommandResponse.Success;
            b_IsStartExtract = true;

            int length = request.ParameterInfo.Params.Length;
            string upgradePackagePath = string.Empty;
            if (length >= 1)
            {
                // The package name is resolved against the update folder under the home path. It
                // is accepted only if its full path still lies inside that folder, so a name such
                // as "../x.zip" or a rooted path gives ParameterError.
                string updateFolder = Path.GetFullPath(Path.Combine(ConfigDefine.Path_IXVOTRA_Home, @"update"));
                string candidatePath = Path.GetFullPath(Path.Combine(updateFolder, request.ParameterInfo.Params[0]));
                // A trailing separator is added to the prefix so that a sibling folder whose name
                // only begins with "update" does not pass the StartsWith check.
                string folderPrefix = Path.EndsInDirectorySeparator(updateFolder) ? updateFolder : updateFolder + Path.DirectorySeparatorChar;
                if (candidatePath.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase))
                    upgradePackagePath = candidatePath;
            }
            if (string.IsNullOrEmpty(upgradePackagePath))
            {
                b_IsStartExtract = false;
                return new CommandResponse(ExecutionError.ParameterError);
            }
            // This existence check runs before the background task so that a missing package is
            // reported at once as FileNameNotFound.
            if (!File.Exists(upgradePackagePath))
            {
                b_IsStartExtract = false;
                return new CommandResponse(ExecutionError.FileNameNotFound);
            }

            // The three steps run in order on a thread-pool task: delete the old extracted
            // package, back up the given package, then extract from the backup copy. The command
            // itself returns Success as soon as the task is queued.
            Task.Run(() =>
            {
                try
                {
                    // Each failed step sets d_ExtractPercentage to 110, a value above 100 that
                    // marks failure for the state query, and stops the later steps.
                    bool isOk = DeleteOldUpdatePackage();
                    if (!isOk)
                    {
                        d_ExtractPercentage = 110;
                        return;
                    }

                    // The backup must both return a name and exist on disk before extraction is
                    // attempted.
                    string backupFile = BackupUpdatePackage(upgradePackagePath);
                    if (string.IsNullOrEmpty(backupFile) || !File.Exists(backupFile))
                    {
                        d_ExtractPercentage = 110;
                        return;
                    }

                    isOk = ExtractToCurrentFolder(backupFile);
                    if (!isOk)
                    {
                        d_ExtractPercentage = 110;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and sets the failure value, like the failure returns.
                    ProgramLogHelper.ErrorRemote(ex);
                    d_ExtractPercentage = 110;
                }
                finally
                {
                    // The finally block clears the guard on success, failure and exception alike,
                    // which allows a new start after any outcome.
                    b_IsStartExtract = false;
                }
            });
            return CommandResponse.Success;
        }
        /// <summary>
        /// The reply is "0%" until b_IsUnzip is set, and after that it is d_ExtractPercentage with
        /// a percent sign. A failed extraction therefore reads "110%" once b_IsUnzip is true.
        /// </summary>
        static CommandResponse Update_ExtractState(CommandRequest request)
        {
            string value = string.Empty;
            if (!b_IsUnzip)
            {
                value = "0%";
            }
            else
            {
                value = $"{d_ExtractPercentage}%";
            }
            return new CommandResponse(value);
        }
    }
}

/*
 * SCPI command handlers covering customer authorization dates and their enable flag, factory reset
 * and restart, USB disk listing, serial pass-through and electrical measurement and calibration.
 * Each handler takes the request's string parameters, validates and parses them, calls SystemAPI,
 * ElectricalAPI, ModuleAPI or ServerManager, and turns the result into a CommandResponse with a
 * value, Success or an error code. InitializeElectric registers the electrical handlers on
 * s_SCPIEntity, so that field must be set before it is called or nothing is registered. The
 * electrical handlers act on the first entry of the live data's ElectricalInfo list and fail when
 * that list is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Comm;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        #region 客户授权

        /// <summary>
        /// 设置客户授权
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetAuthoriaztion(CommandRequest request)
        {
            // Exactly three parameters are expected, in order: a password, an authorization type
            // index, and a date string whose layout depends on the type.
            string[] strArry = request.ParameterInfo.Params;

            if (strArry.Length == 3)
            {
                try
                {
                    //校验密码
                    string passwd = strArry[0];

                    // A password not found in mfc_Pwds is rejected with QueryProtected before any
                    // parsing, so the device's authorization info is neither read nor written.
                    if (!mfc_Pwds.Contains(passwd))
                        return new CommandResponse(ExecutionError.QueryProtected);

                    //日期类型（ 0 = 所有类型，1-6 = 授权类型 1-6 )
                    int type = int.Parse(strArry[1]);

                    //量程日期类型  yyyy-MM-dd&yyyy-MM-dd&yyyy-MM-dd&yyyy-MM-dd&yyyy-MM-dd&yyyy-MM-dd
                    string dateArryStr = strArry[2];

                    //取出设备上的授权信息
                    NngAuthorizationInfo info = SystemAPI.ReadAuthorizationInfo();
                    // Type 0 rewrites every authorized date slot from an '&'-separated list. A
                    // type from 1 to the slot count replaces only slot type-1 with a single date.
                    // Any other type changes nothing, but the unchanged info is still written
                    // back. A null info from the read throws inside the try and ends as
                    // ExecutionFailed.
                    if (type == 0)
                    {
                        //找出时间
                        string[] ymdArry = dateArryStr.Split('&');
                        // The slot count comes from the device info, not from the input. With six
                        // slots and input "a&&b", slot 0 gets a, slot 1 is blank and becomes
                        // MaxValue, slot 2 gets b, and slots 3 to 5 lie beyond the list and also
                        // become MaxValue.
                        for (int i = 0; i < info.AuthorizedDates.Count; i++)
                        {
                            // A blank or missing entry clears the slot to DateTime.MaxValue. An
                            // entry present but not split into exactly three parts leaves the slot
                            // unchanged.
                            if (i < ymdArry.Length && !string.IsNullOrEmpty(ymdArry[i].Trim()))
                            {
                                string[] oneDate = ymdArry[i].Trim().Split('-');
                                if (oneDate.Length == 3)
                                {
                                    // Parts are read as year, month and day. A non-numeric part or
                                    // an impossible date throws, and the catch turns it into
                                    // ExecutionFailed, so none of the slots already assigned are
                                    // saved.
                                    DateTime date1 = new DateTime(int.Parse(oneDate[0]), int.Parse(oneDate[1]), int.Parse(oneDate[2]));
                                    info.AuthorizedDates[i] = date1;
                                }
                            }
                            else
                                info.AuthorizedDates[i] = DateTime.MaxValue;
                        }
                    }
                    else if (type > 0 && type <= info.AuthorizedDates.Count)
                    {
                        //找出时间
                        string[] oneDate = dateArryStr.Trim().Split('-');
                        // For a single-slot update, a date string without exactly three '-' parts
                        // leaves the slot as read, and the info is still saved.
                        if (oneDate.Length == 3)
                        {
                            DateTime date1 = new DateTime(int.Parse(oneDate[0]), int.Parse(oneDate[1]), int.Parse(oneDate[2]));
                            info.AuthorizedDates[type - 1] = date1;
                        }
                    }

                    //将授权信息写入设备
                    if (SystemAPI.SetAuthorizationInfo(info))
                        return CommandResponse.Success;
                    else
                        return new CommandResponse(ExecutionError.ExecutionFailed);
                }
                catch (Exception)
                {
                    // Any parse failure, invalid date or exception from the device calls ends
                    // here, so the caller cannot tell the cause apart.
                    return new CommandResponse(ExecutionError.ExecutionFailed);
                }
            }
            else
                return new CommandResponse(ExecutionError.InconsistentParameters);
        }

        /// <summary>
        /// 获取客户授权
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetAuthoriaztionEnable(CommandRequest request)
        {
            //取出设备上的授权信息
            NngAuthorizationInfo info = SystemAPI.ReadAuthorizationInfo();

            // A null authorization read is reported as ExecutionFailed rather than as a value.
            if (info != null)
            {
                // The enable flag is returned as "1" for enabled and "0" for disabled.
                string result = (info.Enabled ? 1 : 0).ToString();
                return new CommandResponse(result);
            }
            else
                return new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 设置客户授权启用状态
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetAuthoriaztionEnable(CommandRequest request)
        {
            string[] strArry = request.ParameterInfo.Params;
            // The && binds tighter than ||, so this rejects a missing parameter or any first
            // parameter other than exactly "0" or "1". Forms such as " 1" or "true" are refused.
            if (strArry.Length < 1 || strArry[0] != "0" && strArry[0] != "1")
            {
                return new CommandResponse(ExecutionError.InconsistentParameters);
            }
            else
            {
                // Maps "1" to true and "0" to false. Only those two values can reach this line.
                bool enable = (strArry[0] == "0" ? 0 : 1) == 1;
                //取出设备上的授权信息
                NngAuthorizationInfo info = SystemAPI.ReadAuthorizationInfo();
                if (info != null)
                {
                    // Only the enable flag is changed on the info just read. All other
                    // authorization data is written back as it was.
                    info.Enabled = enable;
                    if (SystemAPI.SetAuthorizationInfo(info))
                        return CommandResponse.Success;
                    else
                        return new CommandResponse(ExecutionError.ExecutionFailed);
                }
                else
                    return new CommandResponse(ExecutionError.ExecutionFailed);
            }
        }

        /// <summary>
        /// 重置客户授权日期
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse RestAuthoriaztion(CommandRequest request)
        {
            string[] strArry = request.ParameterInfo.Params;
            // Exactly two parameters are required: the password and the authorization type passed
            // to ResetAuthorizationDate.
            if (strArry.Length == 2)
            {
                try
                {
                    //校验密码
                    string passwd = strArry[0];

                    // The password is checked against the same mfc_Pwds set as SetAuthoriaztion,
                    // and a mismatch returns QueryProtected.
                    if (!mfc_Pwds.Contains(passwd))
                        return new CommandResponse(ExecutionError.QueryProtected);

                    //授权类型
                    int type = int.Parse(strArry[1]);

                    //重置设备上的授权日期
                    if (SystemAPI.ResetAuthorizationDate(type))
                        return CommandResponse.Success;
                    else
                        return new CommandResponse(ExecutionError.ExecutionFailed);
                }
                catch (Exception)
                {
                    // A non-numeric type makes int.Parse throw, which lands here as
                    // ExecutionFailed.
                    return new CommandResponse(ExecutionError.ExecutionFailed);
                }
            }
            else
                return new CommandResponse(ExecutionError.InconsistentParameters);
        }

        #endregion

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse FactoryReset(CommandRequest request)
        {
            // Maps the boolean from SetFactoryDataReset straight to Success or ExecutionFailed. No
            // parameters are read.
            return SystemAPI.SetFactoryDataReset() ?
                CommandResponse.Success :
                new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 重新启动
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse IXVOTRARestart(CommandRequest request)
        {
            // Maps the boolean from SetIXVOTRARestart to Success or ExecutionFailed in the same
            // way as FactoryReset.
            return SystemAPI.SetIXVOTRARestart() ?
                CommandResponse.Success :
                new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 获取U盘
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetUDisks(CommandRequest request)
        {
            // Each drive string from SystemAPI is emitted in list order.
            List<string> diskList = SystemAPI.GetUDisks();

            StringBuilder resultStr = new StringBuilder();
            // Every drive is prefixed with a comma, so two drives A and B build ",A,B".
            foreach (string drive in diskList)
            {
                resultStr.Append(",");
                resultStr.Append(drive.ToString());
            }

            // The leading comma is removed only when something was appended. ",A,B" becomes "A,B",
            // and an empty list returns an empty string.
            if (resultStr.Length > 0)
            {
                resultStr.Remove(0, 1);
            }

            return new CommandResponse(resultStr.ToString());
        }

        /// <summary>
        /// 转发串口数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse ForwardSerial(CommandRequest request)
        {
            string response = string.Empty;
            // With no parameters, the handler skips sending and returns an empty-string response
            // rather than an error.
            if (request.ParameterInfo.Params.Length > 0)
            {
                // Detaches the serial server's receive handler before sending. ForwardSerialStop
                // re-attaches it, so the handler stays detached across repeated ForwardSerial
                // calls until that stop command arrives.
                ServerManager.s_SerialServer?.RemoveOnDataReceived();
                string commandText = request.ParameterInfo.Params[0];
                // An empty command text is rejected only after the handler has already been
                // detached, so that detach is not undone here.
                if (string.IsNullOrEmpty(commandText))
                {
                    return new CommandResponse(ExecutionError.InconsistentParameters);
                }

                // A newline is appended to the command, and "\n" is passed as the terminator for
                // reading the reply together with the value 100. Whatever text SerialSendCommand
                // returns is sent back unchanged.
                response = ServerManager.SerialSendCommand(commandText + "\n", "\n", 100);
            }

            // The serial reply goes back as a plain value. It is never turned into an error, even
            // when empty.
            return new CommandResponse(response);
        }

        /// <summary>
        /// 停止转发串口数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse ForwardSerialStop(CommandRequest request)
        {
            // Re-attaches the serial receive handler removed by ForwardSerial. If the serial
            // server is null this does nothing and still reports Success.
            ServerManager.s_SerialServer?.AddOnDataReceived();
            return CommandResponse.Success;
        }

        #region 电测

        /// <summary>
        /// 电测类命令注册
        /// </summary>
        public static void InitializeElectric()
        {
            // Registers each electrical pattern with its handler. The <...> placeholders name the
            // parameters that the handlers read positionally from ParameterInfo.Params.
            s_SCPIEntity?.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("MEASure:FUNCtion <Channel>", new OnCommandExecuteHandler(SetEleMeasureFunction)),
                new SCPICommand("MEASure:FUNCtion? <ALL>", new OnCommandExecuteHandler(GetEleMeasureFunction)),
                new SCPICommand("MEASure:CONFig:RESOlution <Channel>,<digital>", new OnCommandExecuteHandler(SetEleMeasureResolution)),
                new SCPICommand("MEASure:CONFig:RESOlution? <Channel>", new OnCommandExecuteHandler(GetEleMeasureResolution)),
                new SCPICommand("MEASure:ZERO", new OnCommandExecuteHandler(ZeroEleMeasureFunction)),
                new SCPICommand("MEASure:ZERO:CANCel", new OnCommandExecuteHandler(CancelZeroEleMeasureFunction)),
                new SCPICommand("MEASure?", new OnCommandExecuteHandler(GetEleMeasureValue)),

                new SCPICommand("CALIbration:MEASure:POINts? <Channel>,<Role>", new OnCommandExecuteHandler(GetEleCalibrationPoits)),
                new SCPICommand("CALIbration:MEASure:DATA:VALue? <Channel>,<Role>", new OnCommandExecuteHandler(GetEleCalibrationDataValues)),
                new SCPICommand("CALIbration:MEASure:DATA:VALue <Channel>,<Role>,<Datas>", new OnCommandExecuteHandler(SetEleCalibrationDataValues)),
                new SCPICommand("CALIbration:MEASure:ZERO <Channel>,<Role>", new OnCommandExecuteHandler(ClearEleCalibrationDataValues)),
            });
        }

        /// <summary>
        /// 将校准系数置为默认值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse ClearEleCalibrationDataValues(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            string[] parms = request.ParameterInfo.Params;
            // Needs at least two parameters: a calibration channel type and a calibration role,
            // both parsed by enum name or numeric value. Any failed check, like a false result
            // from the API, returns InvalidCharacter.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 1
                && Enum.TryParse(parms[0], out ElectricalCalibrationChannelType channelType)
                && Enum.TryParse(parms[1], out NngCalibrationRole type))
            {
                // Calibration always targets the first electrical device in the live data. Any
                // further entries are never addressed.
                ExtendInfo electricInfo = data.ElectricalInfo[0];


                // Restores the calibration data for that device, role and channel to their
                // defaults through ElectricalAPI.
                result = ElectricalAPI.ClearElectricalCalibrationData(electricInfo.ElectricalUsbDeviceID, type, channelType);
            }

            return result ? CommandResponse.Success : new CommandResponse(CommandError.InvalidCharacter);
        }


        /// <summary>
        /// 写入校准系数
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetEleCalibrationDataValues(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            //确定通道类型
            string[] parms = request.ParameterInfo.Params;
            // Needs at least three parameters: channel type, role, and a ':'-separated list of
            // "standard&real" pairs.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 2
                && Enum.TryParse(parms[0], out ElectricalCalibrationChannelType channelType)
                && Enum.TryParse(parms[1], out NngCalibrationRole type))
            {
                // Only the first electrical device's USB ID is used for the write.
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                NngElectricalWriteCalibrationData param = new NngElectricalWriteCalibrationData()
                {
                    ElectricalUsbDeviceID = electricInfo.ElectricalUsbDeviceID,
                    ChannelType = channelType,
                    Role = type,
                    Points = new List<NngElectricalWriteCalibrationPoint>(),
                };

                // Splits the data into pairs. For example, "0&0.01:10&10.02" yields the points (0,
                // 0.01) and (10, 10.02).
                string[] dataStrs = parms[2].Split(':');

                if (dataStrs.Length > 0)
                {
                    foreach (string dataStr in dataStrs)
                    {
                        // Each pair is split on '&'. A pair with fewer than two parts, or a part
                        // that fails double.TryParse, is skipped without an error.
                        string[] firstSecondStr = dataStr.Split("&");
                        if (firstSecondStr.Length > 1 &&
                            double.TryParse(firstSecondStr[0], out double standardValue) &&
                            double.TryParse(firstSecondStr[1], out double realV))
                        {
                            param.Points.Add(new NngElectricalWriteCalibrationPoint(standardValue, realV));
                        }
                    }
                }

                // The write happens even if no pair parsed, in which case an empty point list is
                // sent, and the API result alone decides the response.
                result = ElectricalAPI.WriteElectricalCalibrationData(param);
            }

            // Both a failed validation and a false return from WriteElectricalCalibrationData are
            // reported as InvalidCharacter.
            return result ? CommandResponse.Success : new CommandResponse(CommandError.InvalidCharacter);
        }

        /// <summary>
        /// 获取当前档位当前类型计算方式的校准系数
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetEleCalibrationDataValues(CommandRequest request)
        {
            string result = string.Empty;
            LiveData data = ControllerAPI.GetLiveData();
            //确定通道类型
            string[] parms = request.ParameterInfo.Params;
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 1
                && Enum.TryParse(parms[0], out ElectricalCalibrationChannelType channelType)
                && Enum.TryParse(parms[1], out NngCalibrationRole type))
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                NngElectricalCalibrationParameter param = new NngElectricalCalibrationParameter();
                param.ElectricalUsbDeviceID = electricInfo.ElectricalUsbDeviceID;
                param.ChannelType = channelType;
                param.Role = type;
                NngElectricalHistoricalCalibrationData value = ElectricalAPI.GetElectricalHistoricalCalibrationData(electricInfo.ElectricalUsbDeviceID, type, channelType);

                // Data is returned only when the device reports stored calibration data with a
                // non-null point list. Otherwise the handler falls through to ExecutionFailed.
                if (value.HasCalibrationData && value.Points != null)
                {
                    // Each point is formatted as "standard&real" and the points are joined with
                    // ':'. This matches the input format of the calibration write command, so the
                    // output can be sent back unchanged.
                    string[] pointsStr = value.Points.Select(o => $"{o.StandardValue}&{o.RealValue}").ToArray();
                    //按照":"连接
                    result = string.Join(':', pointsStr);
                    return new CommandResponse(result);
                }
            }

            // This single error covers bad parameters, missing electrical data and absent
            // calibration data alike.
            return new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 获取电测校准点
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetEleCalibrationPoits(CommandRequest request)
        {
            string result = string.Empty;
            LiveData data = ControllerAPI.GetLiveData();
            //确定通道类型
            string[] parms = request.ParameterInfo.Params;
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 1
                && Enum.TryParse(parms[0], out ElectricalCalibrationChannelType channelType)
                && Enum.TryParse(parms[1], out NngCalibrationRole type))
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                NngElectricalCalibrationParameter param = new NngElectricalCalibrationParameter();
                param.ElectricalUsbDeviceID = electricInfo.ElectricalUsbDeviceID;
                param.ChannelType = channelType;
                param.Role = type;

                NngElectricalCalibrationPoints nngElectricalCalibrationPoints = ElectricalAPI.GetElectricalCalibrationPoints(electricInfo.ElectricalUsbDeviceID, type, channelType);
                // Only a null points object is treated as failure. Each returned point is joined
                // into a ':'-separated string using its default ToString form.
                if (nngElectricalCalibrationPoints is not null)
                {
                    result = string.Join(':', nngElectricalCalibrationPoints.Points.ToArray());
                    return new CommandResponse(result);
                }
            }

            return new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 取消电测归零功能
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse CancelZeroEleMeasureFunction(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            // Cancelling zero applies to whatever category the first electrical device is
            // currently measuring.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0)
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                // Passes the device's current category, so the cancel affects only that
                // measurement function.
                result = ElectricalAPI.SetElectricalCancelZero(electricInfo.ElectricalUsbDeviceID, electricInfo.CurrentCategory);
            }

            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 获取电测测量值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetEleMeasureValue(CommandRequest request)
        {
            string result = string.Empty;
            LiveData data = ControllerAPI.GetLiveData();
            string[] parms = request.ParameterInfo.Params;
            // The request parameters are read but not used. The response always reflects the first
            // device's live reading.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0)
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                // Returns ValueText as reported in the live data, without further formatting.
                result = electricInfo.ValueText;
                return new CommandResponse(result);
            }

            return new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 执行电测归零功能
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse ZeroEleMeasureFunction(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            // Zeroing applies to the first electrical device's current measurement category. The
            // cancel command undoes it for the same category.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0)
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                // Reports Success only when SetElectricalZero returns true.
                result = ElectricalAPI.SetElectricalZero(electricInfo.ElectricalUsbDeviceID, electricInfo.CurrentCategory);
            }

            return result ? CommandResponse.Success : new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 获取电测分辨率
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetEleMeasureResolution(CommandRequest request)
        {
            //获取当前量程ID
            string curRange = ControllerAPI.GetLiveData().RangeId;
            //获取参数信息
            string[] parms = request.ParameterInfo.Params;
            //获取整机的计算配置
            NngMeasureSetupInfo setupInfo = ModuleAPI.GetMeasureSetupInfo(curRange);

            // Resolution is looked up in the measure setup for the current range ID. Only the
            // _22mA, _10V and _1V categories are accepted, and every other category returns
            // InvalidCharacter.
            if (setupInfo.ElectricalMeasureSetupInfo is not null &&
                parms.Length > 0 &&
                Enum.TryParse(parms[0], out ElectricalCategory category) &&
                (category == ElectricalCategory._22mA || category == ElectricalCategory._10V || category == ElectricalCategory._1V))
            {
                // Takes the CurrentDigitals of the first setup entry matching the category. If no
                // entry matches, the result is null.
                int? digital = setupInfo.ElectricalMeasureSetupInfo.CategorySetupInfoList.FirstOrDefault(o => o.Category == category)?.CurrentDigitals;
                // When no matching entry exists, the response is built with a null value instead
                // of an error.
                return new CommandResponse(digital.HasValue ? digital.Value.ToString() : null);
            }

            return new CommandResponse(CommandError.InvalidCharacter);
        }

        /// <summary>
        /// 设置电测分辨率
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetEleMeasureResolution(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            //确定通道类型
            string[] parms = request.ParameterInfo.Params;
            // Requires a category among _22mA, _10V and _1V and a digit count from 5 to 7
            // inclusive. For example, "_10V,6" passes, while "_10V,8" or any other category fails
            // with InvalidCharacter.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 1
                && Enum.TryParse(parms[0], out ElectricalCategory channelType)
                && int.TryParse(parms[1], out int channelStatus) &&
                (channelStatus >= 5 && channelStatus <= 7)
                && (channelType == ElectricalCategory._22mA || channelType == ElectricalCategory._10V || channelType == ElectricalCategory._1V)
                )
            {
                // Unlike the other setters, this call passes only the category and digit count. No
                // device ID is taken from the live data entry.
                result = ElectricalAPI.SetElectricalDigitals(channelType, channelStatus);
            }

            return result ? CommandResponse.Success : new CommandResponse(CommandError.InvalidCharacter);
        }

        /// <summary>
        /// 获取电测测量功能
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse GetEleMeasureFunction(CommandRequest request)
        {
            LiveData data = ControllerAPI.GetLiveData();
            string[] parms = request.ParameterInfo.Params;
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0)
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                // "ALL" is matched case-insensitively. Any other parameter, or none, returns the
                // current function instead.
                if (parms.Length != 0 && parms[0].ToLower().Equals("all"))
                {
                    StringBuilder sb = new StringBuilder();
                    // Lists every measurement item's category as its integer value, joined by '&'.
                    // For example, items with category values 1 and 4 give "1&4".
                    int[] functions = electricInfo.ExectricalItems.Select(o => (int)o.Category).ToArray();
                    sb.AppendJoin("&", functions);
                    return new CommandResponse(sb.ToString());
                }
                else
                {
                    // The current category is returned as its integer value, not its enum name.
                    return new CommandResponse(((int)electricInfo.CurrentCategory).ToString());
                }
            }

            return new CommandResponse(ExecutionError.ExecutionFailed);
        }

        /// <summary>
        /// 设置电测测量功能
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private static CommandResponse SetEleMeasureFunction(CommandRequest request)
        {
            bool result = false;
            LiveData data = ControllerAPI.GetLiveData();
            //确定通道类型
            string[] parms = request.ParameterInfo.Params;
            // Needs one parameter that parses as an ElectricalCategory by name or number. Unlike
            // the resolution commands, no category is excluded here.
            if (data.ElectricalInfo is not null && data.ElectricalInfo.Count > 0
                && parms.Length > 0
                && Enum.TryParse(parms[0], out ElectricalCategory channelType))
            {
                ExtendInfo electricInfo = data.ElectricalInfo[0];
                // Switches the first electrical device's measurement item to the parsed category.
                result = ElectricalAPI.SetElectricalMeasurementItem(electricInfo.ElectricalUsbDeviceID, channelType);
            }

            // Both a failed parse and a false API result are reported as InvalidCharacter.
            return result ? CommandResponse.Success : new CommandResponse(CommandError.InvalidCharacter);
        }

        #endregion
    }
}

/*
 * Request handlers in the RepMgr partial class answer NNG messages. Each one unpacks a typed model
 * from an NngCommMsg with GetNngModel, acts either on the shared controller board from
 * ServiceManager.Controller or on an electrical meter picked by USB device ID from
 * ServiceManager.ElectricalManager, and wraps the outcome in an Nng result model. Initialize has
 * to run before any request is served, because it registers every handler group with RepService by
 * MethodName. The fan, switch-test and FeRAM handlers branch on whether the board is the liquid or
 * the gas type. The electrical handlers map the client's channel type and role onto the device's
 * calibration item and data type, and report a failed lookup as false or as an empty model.
 */
using System;
using System.Collections.Generic;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.DotNetEx;
using IXVOTRA.Platform;
using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.Electrical.Enums;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config.Electrical;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.OS;
using IXVOTRA.NngComm.BusinessModel.Remote;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.BLL.ExtInterface;
using System.Linq;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.Common.Model;
using IXVOTRA.BLL.App.Steps;
using Obdalio.Platform;
namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    /// 管理请求处理
    /// </summary>
    internal partial class RepMgr
    {
        /// <summary>
        /// 设置风扇信息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        static NngBooleanModel SetFanInfo(NngCommMsg msg)
        {
            NngFanInfo fanInfo = msg.GetNngModel<NngFanInfo>();
            // Any running mode other than Auto is treated as Manual.
            FanManager.SystemFanRunningMode model = fanInfo.FanRunningMode == NngFanRunningMode.Auto ? FanManager.SystemFanRunningMode.Auto : FanManager.SystemFanRunningMode.Manual;
            // The duty ratio is written only after the mode switch succeeds. If SetRunningMode
            // fails, the ratio is left untouched and false is returned.
            if (FanManager.SetRunningMode(model))
            {
                return new NngBooleanModel(FanManager.SetFan1DutyRatio(fanInfo.FanRatio));
            }
            return new NngBooleanModel(false);
        }
        /// <summary>
        /// 开关阀测试命令处理
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetSwitchTest(NngCommMsg arg)
        {
            var para = arg.GetNngModel<NngSwitchTestPara>();
            byte state = para.State;
            byte mode = para.Mode;
            var lowerPressure = 0F;//开阀点压力
            var upperPressure = 0F;//关阀点压力
            var differentialPressure = 0F;//回差压力

            // Only whether the cloned controller options are non-null is checked. When the clone
            // is null, nothing is sent to the board and false is returned.
            var cnofig = ServiceManager.Controller.ControlOption.Clone();
            if (cnofig != null)
            {
                lowerPressure = XConvert.ToFloat(para.PressureLower);
                upperPressure = XConvert.ToFloat(para.PressureUpper);
                // The hysteresis is always a tenth of the span from the open point to the close
                // point. For example, a lower value of 100 and an upper value of 200 give 10. If
                // the upper value is below the lower one, the result is negative and is passed on
                // unchanged.
                differentialPressure = (upperPressure - lowerPressure) * 0.1F;
                // A liquid board handles the test through its own instance method. Every other
                // board type, not only gas boards, goes through the static GasControlBoard
                // command.
                if (ServiceManager.Controller.Board is LiquidControlBoard liquidControlBoard)
                {
                    return new NngBooleanModel(liquidControlBoard.SetSwitchTest(state, mode, lowerPressure, upperPressure, differentialPressure));
                }
                else
                {
                    return new NngBooleanModel(GasControlBoard.Commands.SetSwichTestParameters(state, mode, lowerPressure, upperPressure, differentialPressure));
                }
            }
            return new NngBooleanModel(false);
        }
        /// <summary>
        /// 获取FeRAM数据
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngByteArrayModel GetFeRAMData(NngCommMsg arg)
        {
            NngControllerFramData framPara = arg.GetNngModel<NngControllerFramData>();
            var cnofig = ServiceManager.Controller.ControlOption.Clone();
            if (cnofig != null)
            {
                // Null options, a board that is neither gas nor liquid, and a failed read all end
                // in the parameterless NngByteArrayModel.
                if (ServiceManager.Controller.Board is GasControlBoard gasControlBoard)
                {
                    if (GasControlBoard.Commands.GetControllerFeRAMData(framPara.Index, framPara.Addr, framPara.Length, out byte[] data))
                        return new NngByteArrayModel(data);
                }
                else if (ServiceManager.Controller.Board is LiquidControlBoard liquidControlBoard)
                {
                    if (LiquidControlBoard.Commands.GetControllerFeRAMData(framPara.Index, framPara.Addr, framPara.Length, out byte[] data))
                        return new NngByteArrayModel(data);
                }
            }
            return new NngByteArrayModel();
        }
        /// <summary>
        /// 设置FeRAM数据
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetFeRAMData(NngCommMsg arg)
        {
            NngControllerFramData framPara = arg.GetNngModel<NngControllerFramData>();
            var cnofig = ServiceManager.Controller.ControlOption.Clone();
            if (cnofig != null)
            {
                if (ServiceManager.Controller.Board is GasControlBoard gasControlBoard)
                {
                    // The write sends framPara.bytes at Index and Addr. The Length field used by
                    // the read is not passed here.
                    return new NngBooleanModel(GasControlBoard.Commands.SetControllerFeRAMData(framPara.Index, framPara.Addr, framPara.bytes));
                }
                else if (ServiceManager.Controller.Board is LiquidControlBoard liquidControlBoard)
                {
                    return new NngBooleanModel(LiquidControlBoard.Commands.SetControllerFeRAMData(framPara.Index, framPara.Addr, framPara.bytes));
                }
            }
            return new NngBooleanModel(false);
        }
        /// <summary>
        /// Pushes client-supplied live data into the liquid control board. A null message, a
        /// missing model or a non-liquid board all give false without touching any board. The data
        /// goes to the LiquidControlBoard.Instance singleton, not to the Controller.Board
        /// reference.
        /// </summary>
        static NngBooleanModel SetBoardLivedata(NngCommMsg msg)
        {
            bool rtn = false;
            var model = msg?.GetNngModel<NngByteArrayModel>();
            if (model != null)
            {
                if (ServiceManager.Controller.Board.IsLiquidControl)
                {
                    LiquidControlBoard liquidControlBoard = LiquidControlBoard.Instance;
                    rtn = liquidControlBoard.SetInternalLiveData(model.ByteValue);
                }
            }
            return new NngBooleanModel(rtn);
        }
        /// <summary>
        /// Must be called once at startup so that RepService can route incoming MethodName requests
        /// to the handlers in this class.
        /// </summary>
        internal static void Initialize()
        {
            RegisterMessageHandler();
        }
        /// <summary>
        /// 注册消息服务
        /// </summary>
        private static void RegisterMessageHandler()
        {
            // Each InitHandler call registers one group of MethodName handlers with RepService.
            // The electrical group below is registered last.
            InitHandler_Controller();
            InitHandler_System();//系统信息
            InitHandler_Communication();
            InitHandler_Personalization();
            InitHandler_Remote();//Remote
            InitHandler_Module();
            InitHandler_Calibration();
            InitHandler_ExtendInterface();
            //AUTO Step
            InitHandler_APP_AutoStep();
            InitHandler_APP_PressureUnitConverter();
            InitHandler_APP_PressureSwitchTest();
            InitHandler_APP_ErrorCalculation();
            InitializeSCRepMgr();

            InitHandler_ConfigurationManagement();//配置管理参数
            InitHandler_SettingThreshold();
            InitHandler_Electrical();

        }
        /// <summary>
        /// Binds nine electrical-measurement method names to their handlers. Most of those handlers
        /// are in this file.
        /// </summary>
        static void InitHandler_Electrical()
        {
            //电性测量
            RepService.RegisterMessageHandler(MethodName.SetElectricalMeasurementItem, SetElectricalMeasurementItem);
            RepService.RegisterMessageHandler(MethodName.SetElectricalZero, SetElectricalZero);
            RepService.RegisterMessageHandler(MethodName.SetElectricalCancelZero, SetElectricalCancelZero);
            RepService.RegisterMessageHandler(MethodName.GetElectricalCalibrationChannelInfos, GetElectricalCalibrationChannelInfos);
            RepService.RegisterMessageHandler(MethodName.ClearElectricalCalibrationData, ClearElectricalCalibrationData);
            RepService.RegisterMessageHandler(MethodName.GetElectricalHistoricalCalibrationData, GetElectricalHistoricalCalibrationData);
            RepService.RegisterMessageHandler(MethodName.GetElectricalCalibrationPoints, GetElectricalCalibrationPoints);
            RepService.RegisterMessageHandler(MethodName.WriteElectricalCalibrationData, WriteElectricalCalibrationData);
            RepService.RegisterMessageHandler(MethodName.SetElectricalDigitals, SetElectricalDigitals);
        }
        /// <summary>
        /// Finds the meter whose UsbDeviceID matches the request. It translates the requested
        /// Category into a MeasurementItem and a config byte, then sends them to the device. The
        /// category is stored through SetElectricalCategory only after the device accepts it, so
        /// the stored value always reflects the last setting that succeeded. An unknown device, an
        /// unmapped category or a device refusal all return false.
        /// </summary>
        private static NngBooleanModel SetElectricalMeasurementItem(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalMeasureItem nngParam = msg.GetNngModel<NngElectricalMeasureItem>();
            var electricals = ServiceManager.ElectricalManager.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == nngParam.ElectricalUsbDeviceID);
            if (electrical != null)
            {
                if (ElectricalConfigHelper.GetMeasurementItemAndConfigInfo(nngParam.Category, out MeasurementItem item, out byte value))
                {
                    if (electrical.Commands.SetMeasurementItem(item, value))
                    {
                        result = true;
                        ElectricalConfigHelper.SetElectricalCategory(nngParam.Category);
                    }
                }
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Zeroes the meter reading. If the requested category differs from the meter's current
        /// one, the meter is switched first. A failed mapping or switch returns false and no zero
        /// command is sent.
        /// </summary>
        private static NngBooleanModel SetElectricalZero(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalMeasureItem nngParam = msg.GetNngModel<NngElectricalMeasureItem>();
            var electricals = ServiceManager.ElectricalManager.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == nngParam.ElectricalUsbDeviceID);
            if (electrical != null)
            {
                //Category属性为软件缓存的上一个成功设置到仪表的测量项目类型
                if (nngParam.Category != electrical.Livedata.Category)
                {
                    if (ElectricalConfigHelper.GetMeasurementItemAndConfigInfo(nngParam.Category, out MeasurementItem item, out byte value))
                    {
                        if (electrical.Commands.SetMeasurementItem(item, value))
                        {
                            ElectricalConfigHelper.SetElectricalCategory(nngParam.Category);
                        }
                        else
                        {
                            return new NngBooleanModel(false);//原来的程序，如果装置设置测量项目失败，不会继续发送清零指令。
                        }
                    }
                    else
                    {
                        return new NngBooleanModel(false);//原来的程序，如果装置设置测量项目失败，不会继续发送清零指令。
                    }
                }
                // SetZero(true) starts zeroing. SetElectricalCancelZero takes the same path and
                // then sends SetZero(false).
                result = electrical.Commands.SetZero(true);
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Mirrors SetElectricalZero, including switching the measurement item first when the
        /// category differs, but cancels zeroing instead of applying it.
        /// </summary>
        private static NngBooleanModel SetElectricalCancelZero(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalMeasureItem nngParam = msg.GetNngModel<NngElectricalMeasureItem>();
            var electricals = ServiceManager.ElectricalManager.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == nngParam.ElectricalUsbDeviceID);
            if (electrical != null)
            {
                //Category属性为软件缓存的上一个成功设置到仪表的测量项目类型
                if (nngParam.Category != electrical.Livedata.Category)
                {
                    if (ElectricalConfigHelper.GetMeasurementItemAndConfigInfo(nngParam.Category, out MeasurementItem item, out byte value))
                    {
                        if (electrical.Commands.SetMeasurementItem(item, value))
                        {
                            ElectricalConfigHelper.SetElectricalCategory(nngParam.Category);
                        }
                        else
                        {
                            return new NngBooleanModel(false);//原来的程序，如果装置设置测量项目失败，不会继续发送清零指令。
                        }
                    }
                    else
                    {
                        return new NngBooleanModel(false);//原来的程序，如果装置设置测量项目失败，不会继续发送清零指令。
                    }
                }
                result = electrical.Commands.SetZero(false);
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// The request carries only the device ID as a string. When the meter is found, the reply
        /// always lists the same three channels (1V, 10V and 22mA) whatever the device is. When it
        /// is not found, the reply has no device ID and Channels keeps the model's default.
        /// </summary>
        private static NngElectricalCalibrationChannelInfos GetElectricalCalibrationChannelInfos(NngCommMsg msg)
        {
            NngStringModel nngParam = msg.GetNngModel<NngStringModel>();
            var electricals = ServiceManager.ElectricalManager?.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == nngParam.StringValue);
            NngElectricalCalibrationChannelInfos channelInfos = new NngElectricalCalibrationChannelInfos();
            if (electrical != null)
            {
                channelInfos.ElectricalUsbDeviceID = electrical.UsbDeviceID;
                //校准不同通道只需要少数字段用于界面凉显示，不需要创建更多的校准通道。因此就不重复创建ElectricalCalibrationChannel实例了。
                channelInfos.Channels = new List<NngElectricalCalibrationChannel>
                {
                    new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._1V,ElectricalCategory._1V,"1V",0,1,ElectricUnit.V,6),
                    new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._10V,ElectricalCategory._10V,"10V",0,10,ElectricUnit.V,6),
                    new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._22mA,ElectricalCategory._22mA,"22mA",0,22,ElectricUnit.mA,6),
                    };
            }
            return channelInfos;
        }
        private static NngBooleanModel ClearElectricalCalibrationData(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalCalibrationParameter para = msg.GetNngModel<NngElectricalCalibrationParameter>();
            var electricals = ServiceManager.ElectricalManager?.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == para.ElectricalUsbDeviceID);
            if (electrical != null)
            {
                CalibrationDataType dataType;
                // The User role selects FieldRealtime data, and every other role selects Factory
                // data. The same mapping is repeated in the read and write handlers below.
                if (para.Role == NngCalibrationRole.User)
                {
                    dataType = CalibrationDataType.FieldRealtime;
                }
                else
                {
                    dataType = CalibrationDataType.Factory;
                }
                CalibrationItem item;
                // Only the three known channel types map to a CalibrationItem. Any other type
                // returns false before the device is contacted.
                if (para.ChannelType == ElectricalCalibrationChannelType._1V)
                {
                    item = CalibrationItem.Calibration1V;
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._10V)
                {
                    item = CalibrationItem.Calibration10V;
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                {
                    item = CalibrationItem.Calibration22mA;
                }
                else
                {
                    return new NngBooleanModel(result);
                }
                result = electrical.Commands.ClearCalibrationData(item, dataType);
            }
            return new NngBooleanModel(result);
        }
        /// <summary>
        /// Reads stored calibration data for one channel and role. Channel is filled in before the
        /// device is queried, so a failed read still returns the channel and the device ID with
        /// HasCalibrationData left false. An unknown channel type returns a fresh empty model with
        /// no device ID.
        /// </summary>
        private static NngElectricalHistoricalCalibrationData GetElectricalHistoricalCalibrationData(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalCalibrationParameter para = msg.GetNngModel<NngElectricalCalibrationParameter>();
            NngElectricalHistoricalCalibrationData data = new NngElectricalHistoricalCalibrationData();
            var electricals = ServiceManager.ElectricalManager?.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == para.ElectricalUsbDeviceID);
            CalibrationDataType dataType;
            CalibrationItem item;
            ElectricalCalibrationData calibrationData = new ElectricalCalibrationData();
            if (electrical != null)
            {
                if (para.Role == NngCalibrationRole.User)
                {
                    dataType = CalibrationDataType.FieldRealtime;
                }
                else
                {
                    dataType = CalibrationDataType.Factory;
                }
                if (para.ChannelType == ElectricalCalibrationChannelType._1V)
                {
                    item = CalibrationItem.Calibration1V;
                    data.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._1V, ElectricalCategory._1V, "1V", 0, 1, ElectricUnit.V, 6);
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._10V)
                {
                    item = CalibrationItem.Calibration10V;
                    data.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._10V, ElectricalCategory._10V, "10V", 0, 10, ElectricUnit.V, 6);
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                {
                    item = CalibrationItem.Calibration22mA;
                    data.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._22mA, ElectricalCategory._22mA, "22mA", 0, 22, ElectricUnit.mA, 6);
                }
                else
                {
                    return new NngElectricalHistoricalCalibrationData();
                }
                // Data counts as present only when the read succeeds, the returned type is not
                // Unknown and at least one point is recorded.
                if (electrical.Commands.GetCalibrationData(item, dataType, out calibrationData))
                {
                    if (calibrationData.DataType != CalibrationDataType.Unknown && calibrationData.PointNumber > 0)
                    {
                        data.HasCalibrationData = true;
                        data.CalibrationDateTime = calibrationData.Date.ToString("yyyy-MM-dd");
                        data.Points = new List<NngElectricalHistoricalCalibrationPoint>();
                        for (int i = 0; i < calibrationData.PointNumber; i++)
                        {
                            // Both lists must hold at least PointNumber entries. If either is
                            // short, no points are added, yet HasCalibrationData stays true with
                            // an empty list.
                            if (calibrationData.Actuals?.Count >= calibrationData.PointNumber && calibrationData.Points.Count >= calibrationData.PointNumber)
                            {
                                if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                                {
                                    // 22mA values are multiplied by 1000 on read, which reverses
                                    // the 0.001 factor applied in WriteElectricalCalibrationData.
                                    // A stored 0.02 comes back as 20.
                                    data.Points.Add(new NngElectricalHistoricalCalibrationPoint { StandardValue = calibrationData.Points[i] * 1000, RealValue = calibrationData.Actuals[i] * 1000 });
                                }
                                else
                                {
                                    data.Points.Add(new NngElectricalHistoricalCalibrationPoint { StandardValue = calibrationData.Points[i], RealValue = calibrationData.Actuals[i] });
                                }
                            }
                        }
                    }
                }
                data.ElectricalUsbDeviceID = electrical.UsbDeviceID;
            }
            return data;
        }
        /// <summary>
        /// Builds the calibration setup the client should use for one channel: the channel
        /// description, check factors and target points. The user electrical config is read even
        /// when no meter matches, and the digit count comes from that config for each channel.
        /// </summary>
        private static NngElectricalCalibrationPoints GetElectricalCalibrationPoints(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalCalibrationParameter para = msg.GetNngModel<NngElectricalCalibrationParameter>();
            NngElectricalCalibrationPoints points = new NngElectricalCalibrationPoints();
            var electricals = ServiceManager.ElectricalManager?.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == para.ElectricalUsbDeviceID);
            var config = UserConfigManager.GetElectricalConfig();
            if (electrical != null)
            {
                if (para.ChannelType == ElectricalCalibrationChannelType._1V)
                {
                    points.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._1V, ElectricalCategory._1V, "1V", 0, 1, ElectricUnit.V, config.Digitals_1V);
                    // Every channel uses the same real and standard check factor of 0.1.
                    points.CheckRealFactor = 0.1;
                    points.CheckStandardFactor = 0.1;
                    points.Points = new List<double> { 0, 1 };
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._10V)
                {
                    points.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._10V, ElectricalCategory._10V, "10V", 0, 10, ElectricUnit.V, config.Digitals_10V);
                    points.CheckRealFactor = 0.1;
                    points.CheckStandardFactor = 0.1;
                    points.Points = new List<double> { 0, 10 };
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                {
                    points.Channel = new NngElectricalCalibrationChannel(ElectricalCalibrationChannelType._22mA, ElectricalCategory._22mA, "22mA", 0, 22, ElectricUnit.mA, config.Digitals_22mA);
                    points.CheckRealFactor = 0.1;
                    points.CheckStandardFactor = 0.1;
                    // The 22mA channel is calibrated at three points, including a negative one.
                    // The voltage channels use two points each, from 0 to their full range.
                    points.Points = new List<double> { -20, 0, 20 };
                }
                else
                {
                    return new NngElectricalCalibrationPoints();
                }
                points.ElectricalUsbDeviceID = electrical.UsbDeviceID;
            }
            return points;
        }
        /// <summary>
        /// Writes calibration points to the meter. It requires a matching device and at least one
        /// point; otherwise it returns false. Role and channel type are mapped exactly as in
        /// ClearElectricalCalibrationData.
        /// </summary>
        private static NngBooleanModel WriteElectricalCalibrationData(NngCommMsg msg)
        {
            bool result = false;
            NngElectricalWriteCalibrationData para = msg.GetNngModel<NngElectricalWriteCalibrationData>();
            var electricals = ServiceManager.ElectricalManager?.GetElectricals();
            var electrical = electricals?.FirstOrDefault(o => o.UsbDeviceID == para.ElectricalUsbDeviceID);
            if (electrical != null && para?.Points?.Count > 0)
            {
                CalibrationDataType dataType;
                if (para.Role == NngCalibrationRole.User)
                {
                    dataType = CalibrationDataType.FieldRealtime;
                }
                else
                {
                    dataType = CalibrationDataType.Factory;
                }
                CalibrationItem item;
                if (para.ChannelType == ElectricalCalibrationChannelType._1V)
                {
                    item = CalibrationItem.Calibration1V;
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._10V)
                {
                    item = CalibrationItem.Calibration10V;
                }
                else if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                {
                    item = CalibrationItem.Calibration22mA;
                }
                else
                {
                    result = false;
                    return new NngBooleanModel(result);
                }
                ElectricalCalibrationData data = new ElectricalCalibrationData();
                // The calibration date is stamped with the service's local clock, not with a value
                // sent by the client. GetElectricalHistoricalCalibrationData later returns it
                // formatted as yyyy-MM-dd.
                data.Date = DateTime.Now;
                data.Item = item;
                data.DataType = dataType;
                // The byte cast keeps only the low 8 bits of the count, so 256 points would be
                // recorded as 0.
                data.PointNumber = (byte)para.Points.Count;
                List<double> points = new List<double>();
                List<double> actuals = new List<double>();
                foreach (var point in para.Points)
                {
                    // 22mA values are scaled by 0.001 before storage. A client value of 20 is
                    // written as 0.02, and the historical read multiplies it back to 20. Voltage
                    // values are stored as given.
                    if (para.ChannelType == ElectricalCalibrationChannelType._22mA)
                    {
                        points.Add(point.StandardValue * 0.001);
                        actuals.Add(point.RealValue * 0.001);
                    }
                    else
                    {
                        points.Add(point.StandardValue);
                        actuals.Add(point.RealValue);
                    }
                }
                data.Actuals = actuals;
                data.Points = points;
                data.PointNumber = (byte)para.Points.Count;
                // The result is the device's acknowledgement of the whole data set; no partial
                // write is reported.
                result = electrical.Commands.SetCalibrationData(data);
            }
            return new NngBooleanModel(result);
        }
    }
}

/*
 * Static client facade for a device service reached over NNG request/reply messaging. Most methods
 * wrap their arguments in an Nng model, send it with ReqClient.SendAndReceive under a MethodName,
 * and decode the reply with GetNngModel or ReqClient.AnalyzeBooleanMsg. A few getters skip the
 * round trip and return values cached in NngSystemData. The internal handler methods re-raise
 * their arguments as public static events, and UpdateLanguage, UpdateHomeScreen and
 * UpdateLockScreen do the same but are public. Null replies are handled per method: some use `?.`
 * and return null or 0, while the rest dereference the reply directly.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.NngData;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API
{
    //订阅推送获取信息 
    public static class SystemAPI
    {
        /// <summary>
        /// Raised by UDiskInsertedHandle with its payload unchanged. Because the event is static,
        /// SystemAPI keeps a reference to each subscriber until that subscriber removes its
        /// handler.
        /// </summary>
        public static event Action<NngUDisksInserted> UDiskInserted;
        public static event Action<NngUDisksDelete> UDiskDeleted;
        //系统时间推送
        public static event Action<NngDateTimeInfo> SystemDateTimeChange;
        //诊断信息
        public static event Action<NngDiagnosisCollections> LiveDiagnosisCollectionsChange;
        //进程诊断界面
        public static event Action<byte> ProcessDiagnosticUIOpenEvent;
        /// <summary>
        /// These two events carry no payload, so subscribers get only the signal and must query any
        /// state they need with the request methods below.
        /// </summary>
        public static event Action ProcessDiagnosticUICloseEvent;
        public static event Action ProcessDiagnosticUIStartOrStopEvent;
        //语言推送
        public static event Action<string,bool> LanguageChangedHandle;
        //锁屏\解锁\home界面\auto界面
        public static event Action<bool> LockScreenChangedHandle;
        /// <summary>
        /// HomeScreenChangedHandle and LockScreenChangedHandle receive only the BooleanValue that
        /// UpdateHomeScreen and UpdateLockScreen take from the pushed model.
        /// </summary>
        public static event Action<bool> HomeScreenChangedHandle;
        //SCPI 流程界面
        public static event Action<ProcessItem, NngCalibrationRole> SCPIProcessUIStartEvent;
        /// <summary>
        /// Start and stop both carry the same ProcessItem and role pair that CloseProcessItem
        /// accepts, so a subscriber can pass a stop notification's arguments straight to it.
        /// </summary>
        public static event Action<ProcessItem, NngCalibrationRole> SCPIProcessUIStopEvent;
        //开启云服务验证码窗口
        public static event Action<string> OpenCloudServiceVirifyWindowEvent;
        /// <summary>
        /// Raised by ShutdownCloudServiceVirifyWindowHandler without data, while the open event
        /// carries the info string given to OpenCloudServiceVirifyWindowHandler.
        /// </summary>
        public static event Action CloseCloudServiceVirifyWindowEvent;

        /// <summary>
        /// Each internal raiser forwards its argument to the matching event. `?.` skips the call
        /// when nobody is subscribed. It also reads the delegate field once, so if another thread
        /// unsubscribes between the check and the call, the invocation cannot hit a null.
        /// </summary>
        internal static void OpenCloudServiceVirifyWindowHandler(string info)
        {
            OpenCloudServiceVirifyWindowEvent?.Invoke(info);
        }

        internal static void ShutdownCloudServiceVirifyWindowHandler()
        {
            CloseCloudServiceVirifyWindowEvent?.Invoke();
        }



        /// <summary>
        /// Item and role are forwarded unchanged. No request is sent, so this only notifies local
        /// subscribers.
        /// </summary>
        internal static void SCPIProcessUIStartHandler(ProcessItem item,NngCalibrationRole role)
        {
            SCPIProcessUIStartEvent?.Invoke(item,role);
        }
        internal static void SCPIProcessUIStopHandler(ProcessItem item, NngCalibrationRole role)
        {
            SCPIProcessUIStopEvent?.Invoke(item, role);
        }
        /// <summary>
        /// The byte arrives as the same value that ProcessDiagnosticUIOpen sends outward in an
        /// NngByteModel.
        /// </summary>
        internal static void ProcessDiagnosticUIOpenHandler(byte processDiagnosticType)
        {
            ProcessDiagnosticUIOpenEvent?.Invoke(processDiagnosticType);
        }
        internal static void ProcessDiagnosticUICloseHandler()
        {
            ProcessDiagnosticUICloseEvent?.Invoke();
        }
        internal static void ProcessDiagnosticUIStartOrStopHandler()
        {
            ProcessDiagnosticUIStartOrStopEvent?.Invoke();
        }
        /// <summary>
        /// Unlike the internal raisers, the three Update methods are public, so code outside this
        /// assembly can fire these events too. Each one dereferences its model without a check, so
        /// a null argument throws NullReferenceException before any subscriber runs.
        /// </summary>
        public static void UpdateLanguage(NngLanguage language)
        {
            LanguageChangedHandle?.Invoke(language.CurrentLanguage, language.IsCustom);
        }
        public static void UpdateHomeScreen(NngBooleanModel isHome)
        {
            HomeScreenChangedHandle?.Invoke(isHome.BooleanValue);
        }
        public static void UpdateLockScreen(NngBooleanModel isLock)
        {
            LockScreenChangedHandle?.Invoke(isLock.BooleanValue);
        }

        //设置语言
        public static bool SetLanguage(string language,bool isUpdateUI=false, bool isCustom = false)
        {
            // isUpdateUI and isCustom default to false. The result is the reply's BooleanValue,
            // read directly instead of through ReqClient.AnalyzeBooleanMsg as most setters here
            // do, so a reply whose model is null throws.
            NngLanguage model = new NngLanguage();
            model.CurrentLanguage = language;
            model.IsUpdateUI=isUpdateUI;
            model.IsCustom = isCustom;
            NngCommMsg recv = ReqClient.SendAndReceive<NngLanguage>(MethodName.SetLanguage, model);
            return recv.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        //获取所有语言
        public static List<NngLanguage> GetLanguages()
        {
            // Parameterless requests like this send only the MethodName. The whole reply is
            // decoded as a list of NngLanguage.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetLanguages);
            return recv.GetNngModel<List<NngLanguage>>();
        }

        //获取屏幕状态（黑屏锁屏，工作页面）
        public static bool GetHomeScreenState()
        {
           // Home and lock state are fetched with separate round trips. Calling both gives two
           // snapshots that can disagree if the state changes between the calls.
           NngCommMsg recv= ReqClient.SendAndReceive(MethodName.GetHomeScreenState);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取屏幕状态（运行页面，自定义页面）
        public static bool GetLockScreenState()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetLockScreenState);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置屏幕状态（工作页面）
        public static bool SetHomeScreenState(bool isHome,bool isUpdateUI=false)
        {
            // Only IsHomeScreen and IsUpdateUI are set; IsScreenLocked keeps its default.
            // SetLockScreenState below does the reverse and leaves IsHomeScreen at its default.
            NngScreenState state = new NngScreenState();
            state.IsUpdateUI = isUpdateUI;//是否本地界面也需要一起更新
            state.IsHomeScreen = isHome;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetHomeScreenState, state);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置屏幕状态（运行画面）
        public static bool SetLockScreenState(bool isLock, bool isUpdateUI = false)
        {
            NngScreenState state = new NngScreenState();
            state.IsUpdateUI = isUpdateUI;//是否本地界面也需要一起更新   true==需要
            state.IsScreenLocked = isLock;//true==锁定
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetLockScreenState, state);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }


        //实时诊断信息
        public static NngDiagnosisCollections GetLiveDiagnosisCollections()
        {
            // Returns the NngSystemData cache with no request, so the value is only as fresh as
            // the last update to that cache. LiveDiagnosisCollectionsRefresh pushes the same
            // reference to subscribers.
            return NngSystemData.LiveDiagnosisCollections;
        }
        internal static void LiveDiagnosisCollectionsRefresh()
        {
            LiveDiagnosisCollectionsChange?.Invoke(NngSystemData.LiveDiagnosisCollections);
        }


        //获取当前语言
        public static string GetCurrentLanguage()
        {
            // GetCurrentLanguage and GetIsCustomLanguage both send MethodName.GetLanguage and read
            // different fields of the NngLanguage reply. Getting both takes two round trips, and
            // the two values can come from different replies.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetLanguage);
            return recv.GetNngModel<NngLanguage>().CurrentLanguage;
        }

        //获取自定义语言状态
        public static bool GetIsCustomLanguage()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetLanguage);
            return recv.GetNngModel<NngLanguage>().IsCustom;
        }
        //获取产品相关信息
        public static NngProductInfo GetProductInfo()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetProductInfo);
            // `recv?.` returns null when no reply message comes back instead of throwing, so
            // callers receive a null NngProductInfo in that case.
            return recv?.GetNngModel<NngProductInfo>();
        }
        //设置产品名称
        public static bool SetProductName(string productName)
        {
            // The product-info setters below share one shape: wrap the string in NngStringModel,
            // send it under a field-specific MethodName, and turn the reply into a bool with
            // AnalyzeBooleanMsg. Each field is a separate request with its own result, and nothing
            // here undoes earlier fields when a later call returns false.
            NngStringModel model = new NngStringModel(productName);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductName, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置仪表id
        public static bool SetBoardID(string ID)
        {
            NngStringModel model = new NngStringModel(ID);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetBoardID, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置产品型号
        public static bool SetProductMode(string productModel)
        {
            NngStringModel model = new NngStringModel(productModel);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductModel, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置产品标签
        public static bool SetProductTag(string productTag)
        {
            NngStringModel model = new NngStringModel(productTag);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductTag, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置产品注册的厂家
        public static bool SetProductFactory(string Factory)
        {
            NngStringModel model = new NngStringModel(Factory);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductFactoryName, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置序列号
        public static bool SetProductSN(string producSN)
        {
            NngStringModel model = new NngStringModel(producSN);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductSN, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置出厂日期
        public static bool SetProductManufactureDate(string data)
        {
            // The date travels as the caller's string. No format is checked or converted on this
            // side.
            NngStringModel model = new NngStringModel(data);
            NngCommMsg recv = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetProductManufactureDate, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置发货日期
        public static bool SetProductExfactoryDate(string data)
        {
            NngStringModel model = new NngStringModel(data);
            // The payload type is inferred here, whereas the sibling setters name it explicitly as
            // <NngStringModel>.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetProductExfactoryDate, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        //获取U盘信息
        public static List<string> GetUDisks()
        {
            // Returns the reply model's UDisks list directly. A null model throws, and a model
            // without a list yields null.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetUDisks);
            return recv.GetNngModel<NngUDisks>().UDisks;
        }
        //获取当前系统时间
        public static NngDateTimeInfo GetDateTime()
        {
            // GetDateTime and GetVolumeInfo read NngSystemData caches and send no request.
            return NngSystemData.NngDateTimeInfo;
        }

        //获取音量(主机)
        public static NngVolumeInfo GetVolumeInfo()
        {
            return NngSystemData.NngVolumeInfo;
        }

        //SystemDateTimeChange推送刷新
        internal static void SystemTimeRefresh()
        {
            // Pushes the current cached value, so at that moment subscribers and GetDateTime see
            // the same object.
            SystemDateTimeChange?.Invoke(NngSystemData.NngDateTimeInfo);
        }

        /// <summary>
        /// Both U-disk handlers pass their payload through untouched and send no request.
        /// </summary>
        internal static void UDiskInsertedHandle(NngUDisksInserted para)
        {
            UDiskInserted?.Invoke(para);
        }
        internal static void UDiskDeletedHandle(NngUDisksDelete para)
        {
            UDiskDeleted?.Invoke(para);
        }


        //获取风扇信息 
        public static NngFanInfo GetFanInfo()
        {
          // The fan state is returned as decoded, with no null check on the reply.
          NngCommMsg recv=  ReqClient.SendAndReceive(MethodName.GetFanInfo);
            return recv.GetNngModel<NngFanInfo>();
        }
        //设置风扇信息
        public static bool SetFanInfo(NngFanRunningMode fanRunningMode,float ratio)
        {
            // ratio is stored as given. The client side does no range check, so any float,
            // negative or NaN included, is sent.
            NngFanInfo info = new NngFanInfo();
                info.FanRatio = ratio;
                info.FanRunningMode = fanRunningMode;
           NngCommMsg recv= ReqClient.SendAndReceive<NngFanInfo>(MethodName.SetFanInfo, info);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        //获取机柜状态
        public static NngPMCollection GetPMCabinInfo()
        {
           NngCommMsg recv= ReqClient.SendAndReceive(MethodName.GetPMCabinInfo);
            return recv.GetNngModel<NngPMCollection>();
        }


        //开关门限制
        public static bool SetIsCheckFrontDoor(bool checkFrontDoor)
        {
          // The flag is wrapped inline in a new NngBooleanModel. GetIsCheckFrontDoor decodes its
          // reply with the same AnalyzeBooleanMsg helper.
          NngCommMsg comm=  ReqClient.SendAndReceive(MethodName.SetIsCheckFrontDoor, new NngBooleanModel(checkFrontDoor));
            return ReqClient.AnalyzeBooleanMsg(comm);
        }
        //查询前舱门检查状态
        public static bool GetIsCheckFrontDoor()
        {
            NngCommMsg comm = ReqClient.SendAndReceive(MethodName.GetIsCheckFrontDoor);
            return ReqClient.AnalyzeBooleanMsg(comm);
        }
        //退出等待开门（检查前门）
        public static bool BreakOpenedWaiting()
        {
            // Sends no arguments, only the MethodName. The returned bool is whatever
            // AnalyzeBooleanMsg derives from the reply.
            NngCommMsg comm = ReqClient.SendAndReceive(MethodName.BreakOpenedWaiting);
            return ReqClient.AnalyzeBooleanMsg(comm);
        }


        //设置门等待开门的延时时间
        public static bool SetFrontDoorOpenWaitingSeconds(int seconds)
        {
            // seconds is sent as given. Zero and negative values are not rejected here.
            NngIntgerModel model = new NngIntgerModel(seconds);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetFrontDoorOpenWaitingSeconds, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置Reciprocation驱动上的低功耗PWM波值
        public static bool SetReciprocationDrvLowPowerPWM(float pwm)
        {
            // The PWM value goes out as a bare float in NngFloatModel, with no limits applied on
            // this side.
            NngFloatModel model = new NngFloatModel(pwm);
            NngCommMsg recv = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetReciprocationDrvLowPowerPWM, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //开启或关闭软件设定死区自动适应
        public static bool SetDeadBandSelfAdaptiveEnable(bool enable)
        {
            // SetDeadBandSelfAdaptiveEnable and SetCPSAuteCheckEnable both send a single
            // NngBooleanModel and differ only in MethodName.
            NngBooleanModel model = new NngBooleanModel(enable);
            NngCommMsg recv = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetDeadBandSelfAdaptiveEnable, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置SPC与输出隔离阀漏气检查的开关
        public static bool SetCPSAuteCheckEnable(bool enable)
        {
            NngBooleanModel model = new NngBooleanModel(enable);
            NngCommMsg recv = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetCPSAuteCheckEnable,model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }


        //气路部分检查
        //气路检查
        public static bool CheckAccumulato()
        {
            // Returns only a boolean. The detailed outcome comes from the separate requests
            // GetCheckAccumulatoResult and GetAccumulatoInfo, which decode to different model
            // types.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.CheckAccumulato);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

       //气路检查结果
        public static NngCheckAccumulatoResult GetCheckAccumulatoResult()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetCheckAccumulatoResult);
            return recv.GetNngModel<NngCheckAccumulatoResult>();
        }
        //气源检测结果//新的方法
        public static NngAccumulatoInfo GetAccumulatoInfo()
        {
            // Decodes to NngAccumulatoInfo, a different model from GetCheckAccumulatoResult's,
            // although both concern the same check.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetAccumulatoInfo);
            return recv.GetNngModel<NngAccumulatoInfo>();
        }

        //恢复出厂配置
        public static bool SetFactoryDataReset()
        {
            // Sent with no payload or confirmation step. The single call is the whole request, and
            // the result comes from AnalyzeBooleanMsg.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetFactoryDataReset);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        
        //重启
        public static bool SetIXVOTRARestart()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetIXVOTRARestart);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取工程师诊断信息
        public static NngDiagnosisCollections GetUsersDiagnosis()
        {
            // The users and factory diagnostics use separate MethodNames but decode to the same
            // NngDiagnosisCollections type as the cached live collection. Unlike
            // GetLiveDiagnosisCollections, they make a round trip on every call.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetUsersDiagnosis);
            return recv.GetNngModel<NngDiagnosisCollections>();
        }
        //获取工厂诊断信息
        public static NngDiagnosisCollections GetFactorysDiagnosis()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetFactorysDiagnosis);
            return recv.GetNngModel<NngDiagnosisCollections>();
        }
        //诊断测试
        public static bool SetDiagnosisTest(NngDiagnosisTest test)
        {
           // The caller's NngDiagnosisTest object is sent as the payload with no changes.
           NngCommMsg recv=ReqClient.SendAndReceive(MethodName.SetDiagnosisTest, test);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //保存诊断信息导出的文件Users.xlsx的路径
        public static string GetUsersDiagnosisPath()
        {
           // The path arrives as StringValue. There is no `?.` here, so a null reply or model
           // throws.
           NngCommMsg recv= ReqClient.SendAndReceive(MethodName.GetUsersDiagnosticPath);
            return recv.GetNngModel<NngStringModel>().StringValue;
        }
        //保存诊断信息导出的文件Factorys.xlsx的路径
        public static string GetFactoryDiagnosisPath()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetFactoryDiagnosticPath);
            return recv.GetNngModel<NngStringModel>().StringValue;
        }
        //恢复压力单位
        public static bool ResetPressureUnitsConfig()
        {
            // Reset takes no arguments. GetPressureUnitsConfig below can then fetch the resulting
            // configuration.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ResetPressureUnitsConfig);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取所有压力单位
        public static NngUnits GetAllPressureUnits()
        {
            // GetAllPressureUnits and GetPressureUnitsConfig decode to the same NngUnits type and
            // differ only in MethodName.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetAllPressureUnits);
            return recv.GetNngModel<NngUnits>();
        }
        //获取当前的压力单位配置信息
        public static NngUnits GetPressureUnitsConfig()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetPressureUnitsConfig);
            return recv.GetNngModel<NngUnits>();
        }
        //设置压力单位配置信息
        public static bool SetPressureUnitsConfig(List<string> list)
        {
            NngListStringModel model = new NngListStringModel(list); 
            NngCommMsg recv = ReqClient.SendAndReceive<NngListStringModel>(MethodName.SetPressureUnitsConfig, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置测量介质
        public static bool SetPressureMedium(int medium)
        {
            // medium is a plain int with no enum check, so any value is sent. GetPressureMedium
            // returns it as IntgerValue.
            NngIntgerModel model=new NngIntgerModel(medium); 
            NngCommMsg recv = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.SetPressureMedium, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取测量介质
        public static int GetPressureMedium()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetPressureMedium);
            return recv.GetNngModel<NngIntgerModel>().IntgerValue;
        }

        //进程诊断界面打开
        public static bool ProcessDiagnosticUIOpen(byte processDiagnosticType)
        {
            // The diagnostic type byte is wrapped in NngByteModel; ProcessDiagnosticUIOpenEvent
            // carries the same kind of byte.
            NngByteModel byteModel = new NngByteModel(processDiagnosticType);
            NngCommMsg recv = ReqClient.SendAndReceive<NngByteModel>(MethodName.ProcessDiagnosticUIOpen, byteModel);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //进程诊断界面关闭
        public static bool ProcessDiagnosticUIClose()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ProcessDiagnosticUIClose);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //进程诊断界面（开始流程、结束流程）
        public static bool ProcessDiagnosticUIStartOrStop()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ProcessDiagnosticUIStartOrStop);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //SCPI自动标定进程（启动，停止）
        public static bool SCPICALibrationAutoStart(NngCalibrationRole role)
        {
            // NngCalibrationRole is sent as its underlying int through the cast. All four
            // calibration start/stop methods encode the role this way, and the stop must name the
            // role it is stopping.
            NngIntgerModel intger = new NngIntgerModel((int)role);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPICALibrationAutoStart, intger);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //SCPI自动标定进程（结束）
        public static bool SCPICALibrationAutoStop(NngCalibrationRole role)
        {
            NngIntgerModel intger = new NngIntgerModel((int)role);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPICALibrationAutoStop, intger);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //传感器校准流程（开始，结束）
        public static bool SCPICalibrationSensorStart(NngCalibrationRole role)
        {
            NngIntgerModel intger = new NngIntgerModel((int)role);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPICalibrationSensorStart, intger);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //传感器校准流程结束
        public static bool SCPICalibrationSensorStop(NngCalibrationRole role)
        {
            NngIntgerModel intger = new NngIntgerModel((int)role);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPICalibrationSensorStop, intger);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //排气（开始，结束）
        public static bool SCPIExhaustStart()
        {
            // The exhaust start/stop pair takes no role, unlike the calibration pairs.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPIExhaustStart);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //排气结束
        public static bool SCPIExhaustStop()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SCPIExhaustStop);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        //关闭单个进程
        public static bool CloseProcessItem(ProcessItem item, NngCalibrationRole role)
        {
            // Maps a ProcessItem to its stop request. CalibrationAuto sends
            // SCPICALibrationAutoStop(role), CalibrationSourceModule sends
            // SCPICalibrationSensorStop(role), and Exhaust sends SCPIExhaustStop() and ignores
            // role. For example, (Exhaust, any role) sends only the exhaust stop.
            switch (item)
            {
                case ProcessItem.CalibrationAuto:return SCPICALibrationAutoStop(role);
                case ProcessItem.CalibrationSourceModule:return SCPICalibrationSensorStop(role);
                case ProcessItem.Exhaust:return SCPIExhaustStop();
                // Any other ProcessItem returns false without sending anything. A false result can
                // therefore mean either an unmapped item or a stop request that failed.
                default: return false;
            }
        }

        //诊断工厂诊断实时数据
        public static NngDiagnosisCollections GetFactoryDiagnosticLiveData()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetFactoryDiagnosticLiveData);
            return recv.GetNngModel<NngDiagnosisCollections>();
        }
        //获取上电加速进程（开机自检进度）
        public static int GetPowerOnSeflTestProgress()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetPowerOnSeflTestProgress);
            // A missing reply returns 0, the same value as progress at zero, so the return value
            // alone cannot tell the two apart. A non-null reply whose model is null still throws.
            if (recv == null)
            {
                return 0;
            }
            else
            {
                return recv.GetNngModel<NngIntgerModel>().IntgerValue;
            }
        }

        //获取产品授权信息
        public static NngProductAuthorizationInfo GetProductAuthorizationInfo()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetProductAuthorizationInfo);
            return recv.GetNngModel<NngProductAuthorizationInfo>();
        }
        //获取授权ID代码(permanently, date)
        public static string GetAuthorizationIDCode(bool isExpire, string sn,string mainModel)
        {
            // isExpire goes into IsAuthorized, sn into SN and mainModel into Model. The generated
            // ID code comes back as the StringValue of an NngStringModel.
            NngAuthorizationID authorization = new NngAuthorizationID();
            authorization.IsAuthorized = isExpire;
            authorization.SN = sn;
            authorization.Model= mainModel;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetAuthorizationIDCode, authorization);
            NngStringModel model = recv.GetNngModel<NngStringModel>();
            return model.StringValue;
        }
        //获取授权代码
        public static string GetAuthorizationCode(string id)
        {
            // The id is sent under MethodName.GetAuthorizationID, and the reply's StringValue is
            // returned as the code. A null model throws.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetAuthorizationID, new NngStringModel(id));
            NngStringModel model = recv.GetNngModel<NngStringModel>();
            return model.StringValue;
        }
        //是否需要输入授权确认码
        public static bool IsNeedAuthorizationPassword()
        {
            // This and the other authorization queries read BooleanValue straight from the reply
            // model, bypassing AnalyzeBooleanMsg, so a null model throws NullReferenceException.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.IsNeedAuthorizationPassword);
            NngBooleanModel model = recv.GetNngModel<NngBooleanModel>();
            return model.BooleanValue;
        }
        //授权过期后提示
        public static bool IsNeedAuthorizationPrompt()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.IsNeedAuthorizationPrompt);
            NngBooleanModel model = recv.GetNngModel<NngBooleanModel>();
            return model.BooleanValue;
        }

        //恢复授权默认日期
        public static bool ResetAuthorizationDate(int id)
        {
            // The model is built with the parameterless constructor and id is placed in
            // IntgerValue afterwards. The result is read from the reply's boolean model, not
            // through AnalyzeBooleanMsg.
            NngIntgerModel model = new NngIntgerModel();
            model.IntgerValue = id;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ResetAuthorizationDate,model);
            NngBooleanModel mo=recv.GetNngModel<NngBooleanModel>();
            return mo.BooleanValue;
        }
        
        //读取授权信息
        public static NngAuthorizationInfo ReadAuthorizationInfo()
        {   NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ReadAuthorizationInfo);
            NngAuthorizationInfo model = recv.GetNngModel<NngAuthorizationInfo>();
            return model;
        }
        //更新授权信息
        public static bool SetAuthorizationInfo(NngAuthorizationInfo info)
        {
           // The caller's NngAuthorizationInfo is sent whole. It is the same type
           // ReadAuthorizationInfo returns, so a read, edit and write round trip uses one object.
           NngCommMsg recv=   ReqClient.SendAndReceive(MethodName.SetAuthorizationInfo,info);
        NngBooleanModel model=   recv.GetNngModel<NngBooleanModel>();
            return model.BooleanValue;
        }
        //是否需要授权提示
        public static bool AuthorizeRemindDate()
        {
             NngCommMsg recv = ReqClient.SendAndReceive(MethodName.AuthorizeRemindDate);
            var model = recv.GetNngModel<NngBooleanModel>();
            return model.BooleanValue;      
        }
        //诊断信息过滤
        public static bool SetIgnoreDiagnosisCode(List<int> codes)
        {
            // All filter codes go out as one list in a single request.
            NngListIntgerModel model = new NngListIntgerModel(codes);
            NngCommMsg recv = ReqClient.SendAndReceive<NngListIntgerModel>(MethodName.SetIgnoreDiagnosisCode, model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置系统时区
        public static bool SetTimeZone(string name)
        {
            // The time-zone name is sent as given; it is not validated on this side.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetTimeZone,new NngStringModel(name));
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取基板主版本

        public static string GetBaseBoardVersion()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetBaseBoardVersion);
            // `??` only covers a null StringValue, which becomes empty. A null model still throws
            // here, unlike GetBaseBoardBiosVersion below, where `?.` also maps a null model to an
            // empty string.
            return recv.GetNngModel<NngStringModel>().StringValue??string.Empty;
        }
        //获取基板主板BIOS版本

        public static string GetBaseBoardBiosVersion()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetBaseBoardBiosVersion);
            return recv.GetNngModel<NngStringModel>()?.StringValue??string.Empty;
        }
        //设置psu下的电源
        public static bool SetComponentPowerStatus(List<bool> status)
        {
            // The whole list of power flags is sent in one request.
            NngListBooleanModel model=new NngListBooleanModel(status);
            NngCommMsg recv= ReqClient.SendAndReceive(MethodName.SetComponentPowerStatus,model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //获取固件信息
        public static NngFirmwareBuildInfo GetFirmwareBuildInfo()
        {
            NngCommMsg recv=ReqClient.SendAndReceive(MethodName.GetFirmwareBuildInfo);
            return recv.GetNngModel<NngFirmwareBuildInfo>();
        }
        //获取辅助吸液
        public static NngAuxiliaryLiquidSuctionResut GetAuxiliaryLiquidSuctionResut()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetAuxiliaryLiquidSuctionResut);
            return recv.GetNngModel<NngAuxiliaryLiquidSuctionResut>();
        }
        //辅助吸液
        public static bool AuxiliaryLiquidSuction()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.AuxiliaryLiquidSuction);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //执行主板风扇
        public static bool SetBoardFan(bool isHost, float ratio)
        {
            // isHost is stored as IsControlerByHost and ratio is stored unchecked, as in
            // SetFanInfo.
            NngBoardFan fan = new NngBoardFan();
            fan.IsControlerByHost=isHost;
            fan.Ratio = ratio;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetBoardFan, fan);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //设置背景logo
        public static bool SetBgLogo(string fileName)
        {
            NngCommMsg recv=  ReqClient.SendAndReceive(MethodName.SetBgLogo, new NngStringModel(fileName));
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        /// <summary>
        /// 获取清洗阀信息
        /// </summary>
        /// <returns></returns>
        public static NngCleaningValveResult GetCleaningValveResut()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetCleaningValveResut);
            // `?.` makes a missing reply return null instead of throwing.
            return recv?.GetNngModel<NngCleaningValveResult>();
        }
        /// <summary>
        /// 清洗阀动作
        /// </summary>
        /// <returns></returns>
        public static bool DOCleaningValve()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.DOCleaningValve);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }


        //获取4U原子层（第三层）
        public static NngModuleInfoList GetControllerPMs()
        {
            NngCommMsg recv= ReqClient.SendAndReceive(MethodName.GetControllerPMs);
            // A missing reply yields null. Otherwise the reply is decoded as NngModuleInfoList.
            return recv?.GetNngModel<NngModuleInfoList>();
        }


        //获取SSD的型号
        public static string GetSSDModel()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetSSDModel);
            // `?.` short-circuits the whole chain only when recv is null, returning null. If recv
            // exists but its model is null, the `.StringValue` access throws. The same holds for
            // GetSSDSN and GetSystemSoftwareVersion.
            return recv?.GetNngModel<NngStringModel>().StringValue;
        }
        //获取SSD的SN码
        public static string GetSSDSN()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetSSDSerialNumber);
            return recv?.GetNngModel<NngStringModel>().StringValue;
        }
        //获取系统版本信息
        public static string GetSystemSoftwareVersion()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetSystemSoftwareVersion);
            return recv?.GetNngModel<NngStringModel>().StringValue;
        }
        //加载拓展器复位
        public static bool LoadVolumeExpanderReset()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.LoadVolumeExpanderReset);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        public static List<AppName> GetAppList()
        {
            // The result list is always non-null. It is empty when the reply has no names or none
            // of them map to an AppName.
            List<AppName> appNames = new List<AppName>();
            NngCommMsg recv= ReqClient.SendAndReceive(MethodName.GetAppList);
            NngListStringModel model = recv.GetNngModel<NngListStringModel>();
            // A null model or a null ListStringValue falls back to an empty list, so both give an
            // empty result instead of throwing. A null recv itself still throws at the GetNngModel
            // call above.
            foreach(string appName in model?.ListStringValue??new List<string>())
            {
                // Enum.TryParse also accepts numeric strings and comma-joined names, so IsDefined
                // is the filter. For example, "7" parses to (AppName)7 but is kept only if 7 is a
                // declared member. Matching is case-sensitive, so a name in another case is
                // dropped.
                if (Enum.TryParse<AppName>(appName, out AppName name)&&Enum.IsDefined(typeof(AppName), name))
                {
                    appNames.Add(name);
                }
            }
            return appNames;
        }
        public static bool SetAppList(List<AppName> appList)
        {
            // The outgoing model starts from a fresh empty list, and names are appended one by
            // one.
            NngListStringModel model = new NngListStringModel(new List<string>());
            // A null appList is treated as empty, so an empty name list is still sent.
            foreach(AppName name in appList ?? new List<AppName>())
            {
                // ToString gives the member name for declared values. An undeclared numeric value
                // is written as digits, which GetAppList drops on read-back unless that number is
                // a declared member.
                model.ListStringValue.Add(name.ToString());
            }
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetAppList,model);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //开启验证码secret key的窗口
        public static bool OpenVerificationCodeWindow(string showInfo)
        {
            // The show text is sent as given, and the reply's BooleanValue is read directly; a
            // null model throws.
            NngStringModel model = new NngStringModel(showInfo);
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.StartVerifyWindow,model);
            return recv.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        //关闭验证码secret key的窗口
        public static bool ShutdownVerificationCodeWindow()
        {
            // Like OpenVerificationCodeWindow, this reads BooleanValue directly instead of using
            // AnalyzeBooleanMsg.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ShutdownVerifyWindow);
            return recv.GetNngModel<NngBooleanModel>().BooleanValue;
        }






        //拓展IO
        //获取CPS选项
        public static NngExtendInterfaceCPSOption GetExtendInterfaceCPSOption()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetExtendInterfaceCPSOption);
            return recv.GetNngModel<NngExtendInterfaceCPSOption>();
        }
        //设置CPS选项
        public static bool SetExtendInterfaceCPSOption(NngExtendInterfaceCPSOption option)
        {
            // The option object round-trips: GetExtendInterfaceCPSOption returns the same type
            // that is sent back here.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceCPSOption, option);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //拓展接口DRV部分（P-CAL中）
        //读取DRV选项
        public static NngExtendInterfaceDRVOption GetExtendInterfaceDRVOption(ExtendInterfaceType type)
        {
            // The DRV and DO option reads send an NngExtendInterfaceType with only Type set. IsOn
            // and IsRemoteMode keep their defaults.
            NngExtendInterfaceType extend=new NngExtendInterfaceType();
            extend.Type = type;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetExtendInterfaceDRVOption, extend);
            return recv.GetNngModel<NngExtendInterfaceDRVOption>();
        }
        //设置DRV选项
        public static bool SetExtendInterfaceDRVOption(NngExtendInterfaceDRVOption option)
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceDRVOption,option);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //拓展接口DO部分（P-CAL中）
        //读取DO选项
        public static NngExtendInterfaceDOOption GetExtendInterfaceDOOption(ExtendInterfaceType type)
        {
            NngExtendInterfaceType extend = new NngExtendInterfaceType();
            extend.Type = type;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.GetExtendInterfaceDOOption, extend);
            return recv.GetNngModel<NngExtendInterfaceDOOption>();
        }
        //设置DO选项
        public static bool SetExtendInterfaceDOOption(NngExtendInterfaceDOOption option)
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceDOOption, option);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }


        //拓展接口IO测试(开始，结束)
        public static bool ExtendInterfaceTestStart()
        {
            // Test start and end are separate parameterless requests. SetExtendInterfaceDOIsOn is
            // listed between them as the DO write used during the test.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ExtendInterfaceTestStart);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //拓展接口IO测试结束
        public static bool ExtendInterfaceTestEnd()
        {
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.ExtendInterfaceTestEnd);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }

        //拓展接口IO测试写DO项的值
        public static bool SetExtendInterfaceDOIsOn(ExtendInterfaceType type, bool isOn)
        {
            // Both DO writers send MethodName.SetExtendInterfaceDOIsOn and differ only in
            // IsRemoteMode: false here, true in SetExtendInterfaceRemoteModeDOIsOn.
            NngExtendInterfaceType extend = new NngExtendInterfaceType();
            extend.Type = type;
            extend.IsOn = isOn;
            extend.IsRemoteMode = false;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceDOIsOn, extend);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //拓展接口远程模式下，设置DO值
        public static bool SetExtendInterfaceRemoteModeDOIsOn(ExtendInterfaceType type, bool isOn)
        {
            NngExtendInterfaceType extend = new NngExtendInterfaceType();
            extend.Type = type;
            extend.IsOn = isOn;
            // IsRemoteMode set to true is the only difference from the test-mode write above.
            extend.IsRemoteMode = true;
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceDOIsOn, extend);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
        //复位拓展选项为默认值
        public static bool SetExtendInterfaceOptionReset()
        {
            // Sends no payload; the defaults are whatever the other end applies.
            NngCommMsg recv = ReqClient.SendAndReceive(MethodName.SetExtendInterfaceOptionReset);
            return ReqClient.AnalyzeBooleanMsg(recv);
        }
    }

}

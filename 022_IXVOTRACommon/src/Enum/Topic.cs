namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Broadcast topics. The numbers follow declaration order from Unkown at 0, so new topics go at
    /// the end. Several names match members of MethodName, such as MenuPage and the test commands,
    /// but their numbers differ, so convert by name, not by value.
    /// </summary>
    public enum Topic
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown,
        /// <summary>
        /// 实时数据
        /// </summary>
        LiveData,
        /// <summary>
        /// 车厢模块信息
        /// </summary>
        MoudelInfo,
        /// <summary>
        /// 以太网卡
        /// </summary>
        Ethernet,
        /// <summary>
        /// 板卡气压计信息
        /// </summary>
        ATMData,
        /// <summary>
        /// 电池更新
        /// </summary>
        BatteryInfoUpdated,
        /// <summary>
        /// 电池实时数据
        /// </summary>
        BatteryOnlineStatusChanged,
        /// <summary>
        /// 无线网卡
        /// </summary>
        Wlan,

        /// <summary>
        /// Wifi is separate from Wlan above and has its own value. USB insert and remove events
        /// come in a pair.
        /// </summary>
        Wifi,
        UsbStorageInserted,
        UsbStorageRemoved,
        RS232,
        SystemDateTime,
        LiveDiagnosis,
        UpdateLanguage,
        /// <summary>
        /// 进入过程诊断界面
        /// </summary>
        ProcessDiagnosticUIOpen,
        /// <summary>
        /// 退出过程诊断界面
        /// </summary>
        ProcessDiagnosticUIClose,
        /// <summary>
        /// 过程诊断开始或结束
        /// </summary>
        ProcessDiagnosticUIStartOrStop,
        /// <summary>
        /// 执行菜单栏跳转
        /// </summary>
        MenuPage,
        /// <summary>
        /// 执行坏点测试
        /// </summary>
        DeadPixelsTest,
        /// <summary>
        /// 执行音频测试
        /// </summary>
        AudioTest,
        /// <summary>
        /// 执行颜色和亮度测试
        /// </summary>
        LightTest,
        /// <summary>
        /// 执行触摸测试
        /// </summary>
        TouchTest,
        /// <summary>
        /// 读取全部自动测试结果
        /// </summary>
        ReadTestResult,
        /// <summary>
        /// SCPI过程UI开始
        /// </summary>
        SCPIProcessUIStart,
        /// <summary>
        /// SCPI过程UI结束
        /// </summary>
        SCPIProcessUIStop,

        /// <summary>
        /// Update and window topics follow. OpenCloudserviceVerifyWindow and
        /// ShutdownCloudserviceVerifyWindow pair with StartVerifyWindow and ShutdownVerifyWindow in
        /// MethodName.
        /// </summary>
        UpdateProtocol,
        UpdateHomeScreen,
        UpdateLockScreen,
        SystemInfo,
        GPIB,
        Bluetooth,
        PressureCustomUnitChanged,
        OpenCloudserviceVerifyWindow,
        ShutdownCloudserviceVerifyWindow
    }
}

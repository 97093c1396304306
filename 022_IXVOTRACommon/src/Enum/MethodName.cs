/*
 * Enumerates named operations, one member per operation, from modules, units, calibration,
 * network, time and backup through control, range, auto-step, diagnostics, authorization,
 * electrical calibration and board settings. No member has an explicit value, so each takes its
 * position counting from 0: Unkown is 0 and the last member, SetModuleFunctionItem, is 375, giving
 * 376 members. The System.ComponentModel import lets some members carry a Description attribute
 * whose Chinese label can be read back by reflection. Position alone fixes each number, so
 * reordering, inserting or removing a member renumbers every member after the change.
 */
using System.ComponentModel;

namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Unkown, the first member, is 0 and so is also default(MethodName): a field never assigned,
    /// or an integer 0 cast to this type, reads as Unkown. Casting an integer outside 0 to 375
    /// still succeeds in C# but gives a value with no name, for which Enum.IsDefined returns false.
    /// </summary>
    public enum MethodName
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown,
        #region 系统服务 3001
        /// <summary>
        /// 回复结果
        /// </summary>
        ReplyResult,
        /// <summary>
        /// 初始化车厢模块
        /// </summary>
        InitModules,
        /// <summary>
        /// 配置模块信息
        /// </summary>
        SetModuleInfo,
        /// <summary>
        /// 通过车厢模块获取压力单位
        /// </summary>
        GetPUnitsByModuleId,
        /// <summary>
        /// 指定模块清零
        /// </summary>
        SetZeroByModuleId,
        /// <summary>
        /// 压力单位转换
        /// </summary>
        PUnitsConverter,
        /// <summary>
        /// 配置产品汇总页设置
        /// </summary>
        SetOperationInfo,
        /// <summary>
        /// 获取产品信息
        /// </summary>
        GetProductInfo,
        /// <summary>
        /// 获取温度单位
        /// </summary>
        GetTUnits,
        /// <summary>
        /// 获取指定模块的温度单位
        /// </summary>
        GetTUnitsByModuleId,
        /// <summary>
        /// 配置产品的功能选项包
        /// </summary>
        SetFunctionItemIndex,
        /// <summary>
        /// 拓展信息归位
        /// </summary>
        ResetExtendInfo,
        /// <summary>
        /// 获取模块版本信息
        /// </summary>
        GetModuleVersions,
        /// <summary>
        /// 获取指定车厢模块编号信息
        /// </summary>
        GetModuleByModuleId,
        /// <summary>
        /// 获取系统内部容积信息
        /// </summary>
        GetVolumeInfo,
        /// <summary>
        /// 系统内部容积信息设置
        /// </summary>
        SetVolume,
        /// <summary>
        /// 获取屏幕亮度
        /// </summary>
        GetBright,
        /// <summary>
        /// 屏幕亮度设置
        /// </summary>
        SetBright,
        /// <summary>
        /// 获取所有的网络
        /// </summary>
        GetEthernets,
        /// <summary>
        /// 归零
        /// </summary>
        ResetZero,
        /// <summary>
        /// 校正模块归零值
        /// </summary>
        SetMoudleZero,
        /// <summary>
        /// 模块归零值还原
        /// </summary>
        Restore,
        /// <summary>
        /// 获取校准状态
        /// </summary>
        GetCalState,
        /// <summary>
        /// 开始校准
        /// </summary>
        CalStart,
        /// <summary>
        /// 最小校准点
        /// </summary>
        CalLowpoint,
        /// <summary>
        /// 中间校准点
        /// </summary>
        CalMidpoint,
        /// <summary>
        /// 最大校准点
        /// </summary>
        CalHighpoint,
        /// <summary>
        /// 终止校准
        /// </summary>
        CalAbort,
        /// <summary>
        /// 完成校准
        /// </summary>
        CalSubmit,
        /// <summary>
        /// 设置校准日期
        /// </summary>
        SetCalDate,
        /// <summary>
        /// 完成校准(带校准日期)
        /// </summary>
        CalSubmitWithDate,
        /// <summary>
        /// 绝对归零
        /// </summary>
        AbsZero,
        /// <summary>
        /// 获取校准日期
        /// </summary>
        GetCalDate,
        /// <summary>
        /// 设置网络信息
        /// </summary>
        SetEthernet,
        /// <summary>
        /// 配置指定模块的压力单位
        /// </summary>
        SetPUnitConfig,
        /// <summary>
        /// 获取指定模块的压力单位默认配置
        /// </summary>
        GetPUnitConfig,
        /// <summary>
        /// 配置指定模块的温度单位
        /// </summary>
        SetTUnitConfig,
        /// <summary>
        /// 获取指定模块的温度单位默认配置
        /// </summary>
        GetTUnitConfig,
        /// <summary>
        /// 获取当前车厢指定模块的压力单位
        /// </summary>
        GetPUnitConfigByModuleId,
        /// <summary>
        /// 获取当前车厢指定模块的温度单位
        /// </summary>
        GetTUnitConfigByModuleId,
        /// <summary>
        /// 获取系统升级信息
        /// </summary>
        GetSystemInfo,
        /// <summary>
        /// 设置气压计相关参数
        /// </summary>
        SetATMSetting,
        /// <summary>
        /// WlanTurnOnOrOff has no summary and sits between documented members; it takes 43, one
        /// past SetATMSetting at 42, and GetWlanPoints after it is 44.
        /// </summary>
        WlanTurnOnOrOff,
        /// <summary>
        /// 获取Wlan下所有的热点信息
        /// </summary>
        GetWlanPoints,
        /// <summary>
        /// WlanDisconnect (45) and WlanDeleteProfile (46) are bare members between GetWlanPoints
        /// (44) and WlanConnect (47); removing either would move WlanConnect and every later member
        /// down by one.
        /// </summary>
        WlanDisconnect,
        WlanDeleteProfile,
        /// <summary>
        /// 连接Wlan热点
        /// </summary>
        WlanConnect,
        /// <summary>
        /// 获取大气压的列表
        /// </summary>
        GetATMSettingList,
        /// <summary>
        /// 全部备份
        /// </summary>
        ConfigBackup,
        /// <summary>
        /// 全部还原
        /// </summary>
        ConfigRestore,
        /// <summary>
        ///  恢复上一个版本
        /// </summary>
        ConfigRestoreFromLast,
        /// <summary>
        /// 解压恢复
        /// </summary>
        ConfigUnZip,
        /// <summary>
        /// 设置无线网卡地址
        /// </summary>
        SetWlanEthernet,
        /// <summary>
        /// 设置温度的滤波配置
        /// </summary>
        SetTempFilter,
        /// <summary>
        /// 恢复温度的滤波配置出厂配置
        /// </summary>
        ResetFilterConfig,
        /// <summary>
        /// 设置温度的稳定性配置
        /// </summary>
        SetTempStablility,
        /// <summary>
        /// 恢复温度稳定性配置出厂配置
        /// </summary>
        ResetStablilityConfig,
        /// <summary>
        /// 设置温度采样频率
        /// </summary>
        SetTempReadingRate,
        /// <summary>
        /// 恢复温度采样频率配置出厂配置
        /// </summary>
        ResetReadingRateConfig,
        /// <summary>
        /// 获取高级配置
        /// </summary>
        GetAdvancedConfig,
        /// <summary>
        /// 获取系统日期时间格式
        /// </summary>
        GetDateTimeFormat,
        /// <summary>
        /// 设置系统时间
        /// </summary>
        SetSystemTime,
        /// <summary>
        /// 获取系统时间
        /// </summary>
        GetSystemTime,
        /// <summary>
        /// 设置系统日期时间格式
        /// </summary>
        SetDateTimeFormat,
        /// <summary>
        /// 设置系统日期
        /// </summary>
        SetSystemDate,
        /// <summary>
        /// 获取系统日期
        /// </summary>
        GetSystemDate,
        /// <summary>
        /// 读取校准点
        /// </summary>
        ReadCalData,
        /// <summary>
        /// 写入校准点
        /// </summary>
        WriteCalData,
        /// <summary>
        /// 获取超压记录支持的模块
        /// </summary>
        GetOverPressureModuleList,
        /// <summary>
        /// 获取指定模块的超压记录
        /// </summary>
        GetOverPressureRecords,
        /// <summary>
        /// 设置系统统一的压力变化率单位
        /// </summary>
        SetSystemRateUnit,
        /// <summary>
        /// 设置系统统一的温度单位
        /// </summary>
        SetSystemTemperatureUnit,
        /// <summary>
        /// 获取压力变化率
        /// </summary>
        GetRateUnit,
        /// <summary>
        /// 自定义单位
        /// </summary>
        GetCustomPressurUnitList,
        /// <summary>
        /// 设置归零值
        /// </summary>
        SetCustomPressurUnit,
        /// <summary>
        /// 系统重启
        /// </summary>
        SystemReset,
        /// <summary>
        /// The undocumented run starts here with GetCalPointList at 77, one past SystemReset at 76;
        /// each member up to SetPressureMedium is one past the previous, so ReadCalPointList is 78
        /// and WriteCalPoint is 80.
        /// </summary>
        GetCalPointList,
        ReadCalPointList,
        ReadModuleCalPointList,
        WriteCalPoint,
        RemoteCommand,
        /// <summary>
        /// SetVent (82), SetMeasure (83) and SetControl (84) have other numbers than
        /// ControllerRunningStatus, where Measure is 0, Control 1 and Vent 2, so a cast between the
        /// two enums does not map these names onto each other.
        /// </summary>
        SetVent,
        SetMeasure,
        SetControl,
        GetTargetInfo,
        SetTarget,
        SetTargetLimit,
        GetTargetLimit,
        SetZero,
        SetAutoZero,
        SetLiveDataRunningMode,
        /// <summary>
        /// The SetLiquidCircuit members run from Viso at 92 to PistonOut at 98;
        /// SetLiquidCircuitVinLAndVoutL is a separate member much further down, at 295.
        /// </summary>
        SetLiquidCircuitViso,
        SetLiquidCircuitVInL,
        SetLiquidCircuitVOutL,
        SetLiquidCircuitVInH,
        SetLiquidCircuitVOutH,
        SetLiquidCircuitPumpOut,
        SetLiquidCircuitPistonOut,
        /// <summary>
        /// The SetGasControlOutput_ group runs in declaration order from _All at 99 through _IV at
        /// 110: _VIn 100, _VOut 101, _Pump 102, _Vent 103, then _V1 to _V6 at 104 to 109.
        /// </summary>
        SetGasControlOutput_All,
        SetGasControlOutput_VIn,
        SetGasControlOutput_VOut,
        SetGasControlOutput_Pump,
        SetGasControlOutput_Vent,
        SetGasControlOutput_V1,
        SetGasControlOutput_V2,
        SetGasControlOutput_V3,
        SetGasControlOutput_V4,
        SetGasControlOutput_V5,
        SetGasControlOutput_V6,
        SetGasControlOutput_IV,
        SetSelfCalibration,
        RestoreSelfCalibration,
        SetSelfCalibrationDate,
        GetSelfCalibrationDate,
        GetRangeInfo,
        SetRangeSelectedIndex,
        GetControlSetupInfo,
        RestoreControlSetupInfo,
        SetPressureType,
        SetSlewRate,
        SetStability,
        SetTouchToneEnable,
        SetPromptToneEnable,
        SetOverrangeToneEnable,
        GetRS232,
        SetRS232,
        GetCloudService,
        SetCloudService,
        GetRemoteProtocolConfig,
        SetRemoteProtocolConfig,
        GetCurrentRangeUnits,
        SetCurrentRangeUnit,
        GetRangeUnits,
        SetRangeUnit,
        GetCurrentRangeDecimals,
        GetMeasureSetupInfo,
        SetRangeResolution,
        SetHeightCorrection,
        SetRangeFilter,
        SetTare,
        SetRangeStability,
        SetValueStepModeStep,
        SetMoveToThePrevious,
        SetMoveToTheNext,
        SetManualStepMode,
        SetProcessDiagnosticItem,
        GetProcessDiagnosticMessages,
        GetUDisks,
        SetExhaust,
        SetBoosterReturn,
        SetForwardPush,
        SetReversePush,
        SetForwardStop,
        SetForwardStart,
        GetNngIPMLIPMH,
        GetCalibrationPMs,
        GetCurrentPM,
        SetProductModel,
        SetProductSN,
        SetProductTag,
        SetProductName,
        SetBoardID,
        SetProductFactoryName,
        GetModuleInfoByIndex,
        SetModuleInfoByIndex,
        SetWlanTurnOnOff,
        GetExtendInterfaceCPSOption,
        GetExtendinterfaceCollectionsMode,
        SetExtendInterfaceCPSOption,
        ExtendInterfaceTestStart,
        ExtendInterfaceTestEnd,
        SetExtendInterfaceDOIsOn,
        SetExtendInterfaceOptionReset,
        GetCurrentModuleIndex,
        SetCurrentModuleIndex,
        GetFanInfo,
        SetFanInfo,
        GetAutoStepSettting,
        SetAutoStepOption,
        AutoStepStart,
        AutoStepPause,
        AutoStepContinue,
        AutoStepStop,
        GetCalculateAutoStepPoints,
        EnterAutoStep,
        ExitAutoStep,
        GetPMCabinInfo,
        AutoStepNext,
        AutoStepPrevious,
        /// <summary>
        /// SetControllerMode (190) and SetControllerMode_NotSave (191) are distinct members with
        /// their own values; the same suffix appears later in SetVentSlewRate_Max_NotSave at 291.
        /// </summary>
        SetControllerMode,
        SetControllerMode_NotSave,
        SetRangeSelectionMode,
        GetParametersPreview,
        GetIsCheckFrontDoor,
        SetIsCheckFrontDoor,
        GetLanguage,
        SetLanguage,
        GetLanguages,
        SetOperationInfoReset,
        SetFactoryDataReset,
        GetUsersDiagnosis,
        GetFactorysDiagnosis,
        SetDiagnosisTest,
        GetUsersDiagnosticPath,
        GetFactoryDiagnosticPath,
        GetAllPressureUnits,
        GetPressureUnitsConfig,
        SetPressureUnitsConfig,
        SetCustomAutoStepPoints,
        SetPressureMedium,
        /// <summary>
        /// SetPressureMedium, 211, closes the bare run; the next member is the first with a
        /// Description attribute.
        /// </summary>
        GetPressureMedium,
        /// <summary>
        /// Description stores its label as metadata and does not change the member's value, so
        /// ProcessDiagnosticUIOpen is 212 with or without it. Topic has a member of the same name
        /// at 15, so casting 212 to Topic would not give that member; a conversion between the two
        /// has to go by name.
        /// </summary>
        [Description("进入过程诊断界面")]
        ProcessDiagnosticUIOpen,
        [Description("退出过程诊断界面")]
        ProcessDiagnosticUIClose,
        [Description("过程诊断控制开始或结束")]
        ProcessDiagnosticUIStartOrStop,
        [Description("开机切屏检查")]
        StartUpScreenCheck,
        [Description("关机切屏检查")]
        ShutdownScreenCheck,
        [Description("执行菜单栏跳转")]
        MenuPage,
        [Description("执行坏点测试")]
        DeadPixelsTest,
        [Description("执行音频测试")]
        AudioTest,
        [Description("执行颜色和亮度测试")]
        LightTest,
        [Description("执行触摸测试")]
        TouchTest,
        [Description("读取全部自动测试结果")]
        ReadTestResult,
        [Description("写入板卡主机屏幕检查结果")]
        WriteTestResult,
        [Description("SCPI自动校准开始")]
        SCPICALibrationAutoStart,
        [Description("SCPI自动校准开始")]
        SCPICALibrationAutoStop,
        [Description("SCPI手动校准开始")]
        SCPICalibrationSensorStart,
        [Description("SCPI手动校准结束")]
        SCPICalibrationSensorStop,
        /// <summary>
        /// SCPIExhaustStart (228) and SCPIExhaustStop (229) end the attributed run that began at
        /// 212; every member from 212 to 229 carries its own label.
        /// </summary>
        [Description("SCPI排气开始")]
        SCPIExhaustStart,
        [Description("SCPI排气结束")]
        SCPIExhaustStop,
        /// <summary>
        /// GetFactoryDiagnosticLiveData, 230, has no Description, so a reflection lookup of
        /// DescriptionAttribute on it returns null.
        /// </summary>
        GetFactoryDiagnosticLiveData,
        GetCommunicationProtocolList,
        SetCommunicationProtocol,
        GetCommunicationProtocolInfo,
        GetIsManaualZeroConditionMatched,
        /// <summary>
        /// SwitchTest is 235 here, while ControllerRunningStatus.SwitchTest is 4 and
        /// SystemStatus.SwitchAutoTest is 5, so the shared name carries no shared number.
        /// </summary>
        [Description("执行气路测试")]
        SwitchTest,
        /// <summary>
        /// GetPowerOnSeflTestProgress is 236; from here to the end every member is bare and one
        /// past the one before, ending at 375.
        /// </summary>
        GetPowerOnSeflTestProgress,
        GetProductAuthorizationInfo,
        GetAuthorizationIDCode,
        GetAuthorizationID,
        IsNeedAuthorizationPassword,
        IsNeedAuthorizationPrompt,
        ResetAuthorizationDate,
        ReadAuthorizationInfo,
        SetAuthorizationInfo,
        AuthorizeRemindDate,
        GetExtendInterfaceDRVOption,
        SetExtendInterfaceDRVOption,
        GetExtendInterfaceDOOption,
        SetExtendInterfaceDOOption,
        SetPressureSwitchCategory,
        RemoteForward,
        SetLockScreenState,
        GetLockScreenState,
        SetHomeScreenState,
        GetHomeScreenState,
        SetIgnoreDiagnosisCode,
        GetFastStabilitySetting,
        SetFastStabilitySetting,
        GetStandardStabilitySetting,
        SetStandardStabilitySetting,
        GetCustomStabilityThreshold,
        SetCustomStabilityThreshold,
        SaveCalibrationRecord,
        ReadCalibrationRecords,
        GetSlewRateLimitThreshold,
        SetSlewRateLimitThreshold,
        DeleteCalibrationRecords,
        StartAutoTune,
        StopAutoTune,
        /// <summary>
        /// StartBoardLiveData (270) and StopBoardLiveData (271) are a pair separate from
        /// SetBoardLivedata at 333 further down; the names differ in letter case as well as
        /// wording.
        /// </summary>
        StartBoardLiveData,
        StopBoardLiveData,
        SetAutoTuningTime,
        GetAutoTuningTime,
        /// <summary>
        /// CheckingAccumulato (274) and CheckAccumulato (278) are two members with close names and
        /// different values, followed by GetCheckAccumulatoResult at 279 and GetAccumulatoInfo at
        /// 280; a lookup by name must use the exact spelling.
        /// </summary>
        CheckingAccumulato,
        SetSwitchValueRest,
        GetModuleAltitudeCorrection,
        SetModuleAltitudeCorrection,
        CheckAccumulato,
        GetCheckAccumulatoResult,
        GetAccumulatoInfo,
        GetModuleCalibrationRemindConfig,
        SetModuleCalibrationRemindConfig,
        SetPressureSwichTestParameters,
        GetControllerLiquidValveStatus,
        SetControllerLiquidValveStatus,
        GetValueStepModeRange,
        SetTimeZone,
        GetBaseBoardVersion,
        GetPressureUnitsConvert,
        SetVentSlewRate,
        SetVentSlewRate_Max_NotSave,
        SetVentPressure,
        GetParameterSetting,
        SetControlParameters,
        SetLiquidCircuitVinLAndVoutL,
        SetSafetyGasControlOutPut_V5,
        SetVolumeOption,
        GetControlBoardSerialNumber,
        SetControlBoardSerialNumber,
        SetZeroPointControlStrategy,
        GetEnableSetPType,
        GetCalDateWithoutRole,
        SetComponentPowerStatus,
        WriteCalPointCount_MultiRange,
        ReadCalPointCount_MultiRange,
        SetPressureSwitchToneEnable,
        GetFirmwareBuildInfo,
        GetAuxiliaryLiquidSuctionResut,
        AuxiliaryLiquidSuction,
        SetBoardFan,
        ResetPressureUnitsConfig,
        GetGasSourceModule,
        SetGasSourcePMZero,
        SetGasPumpExhaustProcess,
        SetGPIBInfo,
        RestoreAutoTune,
        BreakOpenedWaiting,
        SetSystemControlPressureRange,
        SetBgLogo,
        RemoteForwardController,
        SetGasExtPMZero,
        GetAutoTuneSupplyRange,
        GetAutoTuneVaccumRange,
        GetControllerFeRAM,
        SetControllerFeRAM,
        SetProductExfactoryDate,
        SetProductManufactureDate,
        SetBluetoothSwitch,
        SetFrontDoorOpenWaitingSeconds,
        SetReciprocationDrvLowPowerPWM,
        GetErrorCalculationPMCollections,
        SetCPSAuteCheckEnable,
        SetBoardLivedata,
        GetCleaningValveResut,
        DOCleaningValve,
        SetIXVOTRARestart,
        SetDeadBandSelfAdaptiveEnable,
        GetControllerPMs,
        SetVentConvertMeasure,
        SetFixedATMPV,
        SetMuteControl,
        GetCustomStepPointsSetting,
        SetCustomStepPoints,
        GetBaseBoardBiosVersion,
        /// <summary>
        /// WlanScan is 345; the Wlan operations are spread over the list, with WlanTurnOnOrOff at
        /// 43 and SetWlanTurnOnOff at 166.
        /// </summary>
        WlanScan,
        SetTheme,
        GetTheme,
        GetSSDModel,
        GetSSDSerialNumber,
        SetBoardPMFilter,
        GetSystemSoftwareVersion,
        SetElectronicDecompressorShootThrough,
        LoadVolumeExpanderReset,
        GetAppList,
        SetAppList,
        SetZeroReturnerLimitPressurekPa,
        SetLoadExpanderProcessStartOrStop,
        SetSetPointStrategy,
        SetWarningWindowSetting,
        GetHeightCorrectionValue,
        CheckAutoCalibrationAccuracy,
        /// <summary>
        /// The electrical members run from SetElectricalMeasurementItem at 362 to
        /// SetElectricalDigitals at 371, one value each in declaration order.
        /// </summary>
        SetElectricalMeasurementItem,
        SetElectricalZero,
        SetElectricalCancelZero,
        GetElectricalCalibrationChannelInfos,
        ClearElectricalCalibrationData,
        GetElectricalHistoricalCalibrationData,
        GetElectricalCalibrationPoints,
        WriteElectricalCalibrationData,
        GetControllerBoardConnectionState,
        SetElectricalDigitals,
        GetCalculatePressureSupplyAbility,
        StartVerifyWindow,
        ShutdownVerifyWindow,
        /// <summary>
        /// SetModuleFunctionItem is the last member, at 375. A member added after it and before
        /// #endregion takes 376 and leaves every existing value unchanged, while one inserted
        /// anywhere earlier shifts all members below it.
        /// </summary>
        SetModuleFunctionItem
        #endregion
    }
}

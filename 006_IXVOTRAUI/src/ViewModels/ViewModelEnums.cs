namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 稳定判据：相对误差 / 波动值
    /// </summary>
    public enum StabilitySetting
    {
        RelativeError,
        FluctuationValue,
    }

    /// <summary>
    /// 活塞维护当前执行的动作
    /// </summary>
    public enum PistonMaintenanceTestState
    {
        None,
        Vent,
        BoosterReturn,
        ForwardPush,
        ReversePush,
        SetVent,
    }

    /// <summary>
    /// 升级包类型
    /// </summary>
    public enum UpgradePackageType
    {
        Firmware,
    }

    /// <summary>
    /// 多点校准的点数（值即点数）
    /// </summary>
    public enum CalibrationPointMode
    {
        OnePointCal = 1,
        TwoPointsCal = 2,
    }

    /// <summary>
    /// 密封性测试运行状态
    /// </summary>
    public enum PressureLeakTestRunningState
    {
        Stop,
        Prepare,
        Waiting,
        Testing,
        Complete,
    }

    /// <summary>
    /// 密封性测试记录列表的操作模式
    /// </summary>
    public enum PressureLeakOperateMode
    {
        Browse,
        Delete,
        Export,
    }

    /// <summary>
    /// 压力开关测试记录列表的操作模式
    /// </summary>
    public enum PressureSwitchOperateMode
    {
        Browse,
        Delete,
        Export,
    }

    /// <summary>
    /// 压力开关测试时控制板的状态
    /// </summary>
    public enum SWTestBoardState
    {
        Stop,
        Running,
        Vent,
    }

    /// <summary>
    /// 备份配置界面的操作模式
    /// </summary>
    public enum BackupConfigOperateMode
    {
        Browse,
        Restore,
        Export,
        Import,
        Delete,
    }

    /// <summary>
    /// 浏览的配置：当前配置 / 备份配置
    /// </summary>
    public enum ConfigType
    {
        CurrentConfig,
        BackupConfig,
    }

    /// <summary>
    /// 配置浏览列表项的类型
    /// </summary>
    public enum ConfigFileType
    {
        Folder,
        File,
    }
}

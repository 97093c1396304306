using System.ComponentModel;

namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 系统运行状态
    /// </summary>
    public enum SystemStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 系统初始化中
        /// </summary>
        Initializing,
        /// <summary>
        /// 自检
        /// </summary>
        PowerOnSelfTest,
        /// <summary>
        /// 诊断模式中
        /// </summary>
        Diagnosing,
        /// <summary>
        /// 正门打开
        /// </summary>
        FrontDoorOpen,
        /// <summary>
        /// The only member here with a Description. Its text reads the same as the summary of
        /// SwitchTest in ControllerRunningStatus.
        /// </summary>
        [Description("气路测试中")]
        SwitchAutoTest,
        /// <summary>
        /// AutoStep has no summary. It marks the system as running an auto step sequence.
        /// </summary>
        AutoStep,
        /// <summary>
        /// 检漏测试中
        /// </summary>
        LeakTest,
        /// <summary>
        /// 程序测试
        /// </summary>
        ProgramTest
    }
}

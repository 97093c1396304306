using System.ComponentModel;

namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 报警窗口策略
    /// </summary>
    public enum WarningWindowStrategy
    {
        /// <summary>
        /// 右下角提示，用户手动点击关闭按钮关闭
        /// </summary>
        [Description("手动关闭")]
        ManualClose = 0,

        /// <summary>
        /// 自动控制窗口已打开，长按菜单中dit键关闭
        /// </summary>
        [Description("延时关闭")]
        DelayClose = 1,

        /// <summary>
        /// 不提示
        /// </summary>
        [Description("不提示")]
        NotPrompt = 2
    }
}

using IXVOTRA.Common.Enum;
using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// DO的配置描述
    /// </summary>
    public class DOConfig
    {
        /// <summary>
        /// 配置数据输出类型
        /// </summary>
        public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.Manual;

        /// <summary>
        /// 配置手动数据
        /// </summary>
        public ManualParameter ManualParameter { get; set; } = new ManualParameter();

        /// <summary>
        /// 配置状态模式数据
        /// </summary>
        public StatusModeParameter StatusModeParameter { get; set; } = new StatusModeParameter();
    }
}

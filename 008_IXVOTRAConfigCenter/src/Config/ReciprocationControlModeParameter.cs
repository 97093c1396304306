using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 反复控制参数
    /// </summary>
    public class ReciprocationControlModeParameter
    {
        /// <summary>
        /// 开关状态的配置
        /// </summary>
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Opened;
    }
}

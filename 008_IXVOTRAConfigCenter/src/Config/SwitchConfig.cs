using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 开关模块的配置
    /// </summary>
    public class SwitchConfig
    {
        /// <summary>
        /// 开关的基底
        /// </summary>
        public SwitchCategory SwitchCategory { get; set; } = SwitchCategory.OnOffFeedback;
    }
}

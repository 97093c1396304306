using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 状态开关的配置
    /// </summary>
    public class StatusModeParameter
    {
        /// <summary>
        /// 开关状态的配置
        /// </summary>
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Closed;


        /// <summary>
        /// 用户选择的外总线系统状态字
        /// </summary>
        public List<ExtendInterfaceSystemStatus> SystemStatusOption { get; set; } = new List<ExtendInterfaceSystemStatus>();
    }
}

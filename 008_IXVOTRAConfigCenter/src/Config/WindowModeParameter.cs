using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 窗口开关的配置
    /// </summary>
    public class WindowModeParameter
    {
        /// <summary>
        /// 开关状态的配置
        /// </summary>
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Closed;


        /// <summary>
        /// 参考量配置
        /// </summary>
        public ExtendInterfaceRefProcessVariable RefProcessVariable { get; set; } = ExtendInterfaceRefProcessVariable.Pressure;


        /// <summary>
        /// 开关窗口区间下限值
        /// </summary>
        public double Lower_kPa = 0;

        /// <summary>
        /// 开关窗口一段的上限值
        /// </summary>
        public double Upper_kPa = 0;

        /// <summary>
        /// 开关窗口滞后量
        /// </summary>
        public double Hysteresis_kPa = 0;

        /// <summary>
        /// 多个系统状态的勾选集合
        /// </summary>
        public List<string> SystemStatusOption { get; set; } = new List<string>();
    }

}

using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// SW开关参数的配置
    /// </summary>
    public class SwitchModeParameter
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
        /// 触发点数值配置
        /// </summary>
        public double Setpoint_kPa { get; set; } = 0;


        /// <summary>
        /// 触发点缓冲配置
        /// </summary>
        public double Resetpoint_kPa { get; set; } = 0;


        /// <summary>
        /// 多个系统状态的勾选集合
        /// </summary>
        public List<string> SystemStatusOption { get; set; } = new List<string>();
    }
}

using System.Collections.Generic;

namespace Configuration.MasterSetting.Model
{
    /// <summary>
    /// 自动步进功能的用户配置
    /// </summary>
    public class AutoStepConfig
    {
        /// <summary>
        /// 触发模式
        /// </summary>
        public TripMode TripMode { get; set; }

        /// <summary>
        /// 循环次数(int.MaxValue 表示无限)
        /// </summary>
        public int CycleCount { get; set; } = 1;

        /// <summary>
        /// 驻留时间,单位秒
        /// </summary>
        public double DwellTime { get; set; }

        /// <summary>
        /// 设定点列表
        /// </summary>
        public List<string> PointList { get; set; }
    }
}

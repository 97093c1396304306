using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// Settings for generating automatic pressure steps between RangeLower_kPa and RangeUpper_kPa.
    /// StepMode picks which of PointCount, PercentValue, StepValue_kPa or CustomPoints_kPa sets the
    /// points, and all of them are stored whatever the mode. Times are in seconds.
    /// </summary>
    public class AutoStepConfig
    {
        /// <summary>
        /// 每一步生成方法
        /// </summary>
        public StepMode StepMode { get; set; } = StepMode.Point;

        /// <summary>
        /// 趋近方式
        /// </summary>
        public TravelMode TravelMode { get; set; } = TravelMode.RoundTrip;

        /// <summary>
        /// 循环次数
        /// </summary>
        public int Cycles { get; set; } = 0;

        /// <summary>
        /// 停留时间
        /// </summary>
        public int DwellTimeSeconds { get; set; } = 2;

        /// <summary>
        /// 循环间隔时间
        /// </summary>
        public int CyclesIntervalTimeSeconds { get; set; } = 2;

        /// <summary>
        /// 范围下限 单位kPa
        /// </summary>
        public double RangeLower_kPa { get; set; } = 0;

        /// <summary>
        /// 范围上限 单位kPa
        /// </summary>
        public double RangeUpper_kPa { get; set; } = 100;

        /// <summary>
        /// 正常模式的点数
        /// </summary>
        public int PointCount { get; set; } = 2;
        /// <summary>
        /// 百分比模式的百分比值
        /// </summary>
        public double PercentValue { get; set; } = 10;

        /// <summary>
        /// 设置值模式的设置值,单位是Kpa
        /// </summary>
        public double StepValue_kPa { get; set; } = 0;

        /// <summary>
        /// 自定义点的情况
        /// 格式是 第1个点,第2个点,...,第n个点;第1个点,第2个点,...,第n个点; 分隔符的方式，一维为分步测试用,二维为自动步进用
        /// </summary>
        public List<double> CustomPoints_kPa { get; set; } = new List<double>() { 0, 0 };

    }
}

using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    /// <summary>
    /// The first region carries values that describe the controller's range. The second is set only
    /// from the app. Defaults: ValueMode, EqualDivision, Cycles 0, dwell 2 s, cycle interval 2 s,
    /// and step value 1. PointCount starts at 5, within 2 to 21. PercentValue starts at 5, its own
    /// lower bound, within 5 to 100. Nothing here clamps PointCount or PercentValue into their
    /// bounds.
    /// </summary>
    public class NngAutoStepOption
    {
        #region  阶梯的自动数据

        /// <summary>
        /// 当前量程选择模式;
        /// <br />AutoRanging:表示自动量程
        /// <br />ManualRanging:表示手动量程
        /// <br />AutoRangingRemainHigh：表示自动量程保持2000kPA
        /// </summary>
        public RangeSelectionMode RangeSelectionMode { get; set; }

        /// <summary>
        /// 当前档位逻辑编号(1,2,3...12); 
        /// </summary>
        public int SelectedRangeLogicalId { get; set; }

        /// <summary>
        /// 压力单位ID
        /// </summary>
        public int PUnitId { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 压力单位文本
        /// </summary>
        public string PUnitName { get; set; }

        /// <summary>
        /// 总位数
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// 小数位
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// 量程的下限
        /// </summary>
        public double RangeLower { get; set; }

        /// <summary>
        /// 量程的上限
        /// </summary>
        public double RangeUpper { get; set; }

        /// <summary>
        /// 控制的最低值
        /// </summary>
        public double ControlRangeLower { get; set; }

        /// <summary>
        /// 控制的最高值
        /// </summary>
        public double ControlRangeUpper { get; set; }

        #endregion

        #region  只能由APP端设置

        /// <summary>
        /// 当前的阶梯模式
        /// </summary>
        public StepMode StepMode { get; set; } = StepMode.Value;

        /// <summary>
        /// 当前的阶梯移动模式
        /// </summary>
        public TravelMode TravelMode { get; set; } = TravelMode.EqualDivision;

        /// <summary>
        /// 阶梯的循环的次数
        /// </summary>
        public int Cycles { get; set; } = 0;

        /// <summary>
        /// 每个阶梯的停留时间
        /// </summary>
        public int DwellTimeSeconds { get; set; } = 2;

        /// <summary>
        /// 完整一个循环后，下一个循环开始的间隔
        /// </summary>
        public int CyclesIntervalTimeSeconds { get; set; } = 2;

        /// <summary>
        /// 阶梯的点数下限[default:2]
        /// </summary>
        public int PintCountLower { get; set; } = 2;

        /// <summary>
        /// 阶梯的点数上限[default:21]
        /// </summary>
        public int PointCountUpper { get; set; } = 21;

        /// <summary>
        /// 当前的点数
        /// </summary>
        public int PointCount { get; set; } = 5;

        /// <summary>
        /// 阶梯的百分比点设置下限[default:5%]
        /// </summary>
        public double PercentValueLower { get; set; } = 5;

        /// <summary>
        /// 阶梯的百分比点设置上限[default:100%]
        /// </summary>
        public double PercentValueUpper { get; set; } = 100;

        /// <summary>
        /// 阶梯的百分比点设置[default:5%]
        /// </summary>
        public double PercentValue { get; set; } = 5;

        /// <summary>
        /// 数值阶梯设置[default:1]
        /// </summary>
        public double StepValue { get; set; } = 1;

        #endregion  
    }
}

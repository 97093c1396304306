using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    /// <summary>
    /// Inputs for computing auto-step points. RangeLower and RangeUpper are the bounds shown in the
    /// app, in the unit given by PUnitId.
    /// </summary>
    public class NngCalculateAutoStepPointsParameter
    {
        /// <summary>
        /// 模式
        /// </summary>
        public RangeSelectionMode RangeSelectionMode { get; set; }

        /// <summary>
        /// 逻辑量程ID
        /// </summary>
        public int SelectedRangeLogicalId { get; set; }

        /// <summary>
        /// 阶梯模式
        /// </summary>
        public StepMode StepMode { get; set; }

        /// <summary>
        /// APP下显示的量程下限
        /// </summary>
        public double RangeLower { get; set; }

        /// <summary>
        /// APP下显示的量程上限
        /// </summary>
        public double RangeUpper { get; set; }

        /// <summary>
        /// 百分比模式下步进值
        /// </summary>
        public double StepValue { get; set; }

        /// <summary>
        /// 压力单位ID
        /// </summary>
        public int PUnitId { get; set; }
    }
}

using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngAutoStepRunningInfo
    {
        /// <summary>
        /// 当前阶梯运行状态
        /// </summary>
        public AutoStepRunningState RunningState { get; set; }

        /// <summary>
        /// 当前的阶梯索引
        /// </summary>
        public int PointIndex { get; set; }

        /// <summary>
        /// 阶梯的总数
        /// </summary>
        public int PointCount { get; set; }

        /// <summary>
        /// 当前的循环的索引
        /// </summary>
        public int CyclesIndex { get; set; }

        /// <summary>
        /// 循环的总数
        /// </summary>
        public int CyclesCount { get; set; }

        /// <summary>
        /// 向上/向下
        /// <br />True表示正向运行,False表示反向运行
        /// </summary>
        public bool IsUpProcess { get; set; }

        /// <summary>
        /// Both start empty rather than null, so display code can show them without a null check.
        /// </summary>
        public string NextPoint { get; set; } = string.Empty;

        public string PreviousPoint { get; set; } = string.Empty;
    }
}

/*
 * Reports the load volume expander state: an execute stage that starts at Stop, two display texts
 * that start null, an error code, a step number and a board-output flag.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngLoadVolumeExpanderInfo
    {
        public ReciprocationExecuteStage ExecuteStage { get; set; } = ReciprocationExecuteStage.Stop;

        public string ExternalPVText { get; set; }
        public string InternalPVText { get; set; }

        public int ExpanderErrorCode { get; set; }

        public int ExpanderStep { get; set; }

        /// <summary>
        /// 指示当前控制板输出压力到0位，且不在等待接受扩容停止输出的报文
        /// </summary>
        public bool IsBoardStopOutput { get; set; }


    }
}

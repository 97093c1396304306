using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngFrontDoorInfo
    {
        /// <summary>
        /// 前门是否已经打开
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// 前门需要开启的时间
        /// </summary>
        public int OpenWaitingSeconds { get; set; }

        /// <summary>
        /// Together with OpenWaitingSeconds, this feeds Progress. This type only stores that result
        /// and computes nothing itself.
        /// </summary>
        public FrontDoorExecuteStage ExecuteStage { get; set; }

        /// <summary>
        /// 由 OpenWaitingSeconds 和 ExecuteState 计算得出前门进度
        /// </summary>
        public int Progress { get; set; }
    }
}

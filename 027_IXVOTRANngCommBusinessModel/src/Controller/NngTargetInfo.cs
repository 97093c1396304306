using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Three bound pairs, all in the same unit: Lrv and Urv, the pair without set-point limits, and
    /// the alarm pair. Their doc comments are identical, so tell them apart by name. The target
    /// itself is carried only as text.
    /// </summary>
    public class NngTargetInfo
    {
        /// <summary>
        /// 目标压力值(文本)
        /// </summary>
        public string TargetValueText { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 压力单位ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 单位文本
        /// </summary>
        public string UnitText { get; set; }

        /// <summary>
        /// 单位文本
        /// </summary>
        public string UnitCommunicationText { get; set; }

        /// <summary>
        /// 控制器下限
        /// </summary>
        public double Lrv { get; set; }

        /// <summary>
        /// 控制器上限
        /// </summary>
        public double Urv { get; set; }

        /// <summary>
        /// 控制器下限
        /// </summary>
        public double LrvWithoutSetpointLimit { get; set; }

        /// <summary>
        /// 控制器上限
        /// </summary>
        public double UrvWithouSetpointLimit { get; set; }

        /// <summary>
        /// 控制器下限
        /// </summary>
        public double Alarm_Lrv { get; set; }

        /// <summary>
        /// 控制器上限
        /// </summary>
        public double Alarm_Urv { get; set; }

        /// <summary>
        /// 支持真空设置0压力值
        /// </summary>
        public bool InputZeroEnable { get; set; }
    }
}

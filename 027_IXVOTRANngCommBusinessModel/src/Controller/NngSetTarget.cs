using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// TargetValue is read in the unit given by UnitId and the pressure type PType, so send all
    /// three together.
    /// </summary>
    public class NngSetTarget
    {
        /// <summary>
        /// 本应用端的压力范围录入最小值，与实际设备的压力范围不一定相同(进行运算时是相同的参照基准)
        /// </summary>
        public double TargetValue { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 目标设置量程设置满足目标压力范围设置策略时，为false，否则为true
        /// </summary>
        public bool setPointStrategyEnable { get; set; }
    }
}

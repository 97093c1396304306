using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Value and text carry the same target. VentPressureLower and VentPressureUpper bound it in
    /// the unit given by UnitId. Nothing here clamps the value into that range.
    /// </summary>
    public class NngVentPressure
    {
        /// <summary>
        /// 卸压目标压力
        /// </summary>
        public double VentPressureValue { get; set; }

        /// <summary>
        /// Pressure type of the target and its bounds.
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 卸压目标压力(字符)
        /// </summary>
        public string VentPressureValueText { get; set; }

        /// <summary>
        /// 压力单位
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 压力单位文本
        /// </summary>
        public string UnitText { get; set; }

        /// <summary>
        /// 压力通讯单位文本
        /// </summary>
        public string UnitCommunicationText { get; set; }

        /// <summary>
        /// 设置下限
        /// </summary>
        public double VentPressureLower { get; set; }

        /// <summary>
        /// 设置上限
        /// </summary>
        public double VentPressureUpper { get; set; }
    }
}

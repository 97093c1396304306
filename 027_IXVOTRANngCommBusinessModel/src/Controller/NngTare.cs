/*
 * Holds a tare value with its text and unit, plus an Enabled flag that starts false.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngTare
    {
        /// <summary>
        /// 去皮值
        /// </summary>
        public double TareValue { get; set; }

        /// <summary>
        /// 去皮值的文本
        /// </summary>
        public string TareValueText { get; set; }
        /// <summary>
        /// Unit id for TareValue, set separately from TareUnitText.
        /// </summary>
        public int TareUnitId { get; set; }
        public string TareUnitText { get; set; }
        /// <summary>
        /// 如果不为true则表示不允许修改
        /// </summary>
        public bool Enabled { get; set; } = false;
    }
}

using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// An untouched instance has NaN bounds, kPa and gauge type. Any comparison with NaN is false,
    /// so bound checks must test double.IsNaN rather than compare directly.
    /// </summary>
    public class NngSystemControlPressureRange
    {
        /// <summary>
        /// 总控压力界面的可调范围
        /// ""或null表示无范围限制
        /// <br />格式1(文本型):   -2000 kPaG TO 2000.00 kPaG
        /// <br />格式2(数字型):   需要分为控制压力上限，控制压力下限，压力类型，量程单位
        /// </summary>
        public string ControlPressureRange { get; set; }

        /// <summary>
        /// double.NaN表示无范围限制
        /// </summary>
        public double ControlPressureLower { get; set; } = double.NaN;

        /// <summary>
        /// double.NaN表示无范围限制
        /// </summary>
        public double ControlPressureUpper { get; set; } = double.NaN;

        public int ControlPressureUnitId { get; set; } = PressureUnit.kPa.Id;

        /// <summary>
        /// 压力范围界面的压力文本
        /// </summary>
        public string ControlPressureUnitText { get; set; }

        public PressureType ControlPressurePType { get; set; } = PressureType.Gauge;
    }
}

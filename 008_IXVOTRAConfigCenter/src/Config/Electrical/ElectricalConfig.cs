using IXVOTRA.Common.Enum;

namespace IXVOTRA.ConfigCenter.Config.Electrical
{
    public class ElectricalConfig
    {
        /// <summary>
        /// 类型
        /// </summary>
        public ElectricalCategory Category { get; set; } = ElectricalCategory._10V;

        /// <summary>
        /// 4-20mA电流通道数量
        /// </summary>
        public int Digitals_22mA { get; set; } = 6;
        /// <summary>
        /// 1-5V电压通道数量
        /// </summary>
        public int Digitals_1V { get; set; } = 6;
        /// <summary>
        /// 0-10V电压通道数量
        /// </summary>
        public int Digitals_10V { get; set; } = 6;
    }
}

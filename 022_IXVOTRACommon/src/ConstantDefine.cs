namespace IXVOTRA.Common
{
    /// <summary>
    /// Fixed physical constants used for pressure-head calculations.
    /// </summary>
    public class ConstantDefine
    {
        #region 介质密度与重力加速度

        /// <summary>
        /// 氮气密度，单位：kg/m3
        /// </summary>
        public const double NitrogenDensityInMetric = 1.251;
        /// <summary>
        /// 空气密度，单位：kg/m3
        /// </summary>
        public const double AirDensityInMetric = 1.293;
        /// <summary>
        /// 水密度
        /// </summary>
        public const double WaterDensityInMetric = 1000;
        /// <summary>
        /// 油的密度 915
        /// </summary>
        public const double OilDensityInMetric = 915;

        /// <summary>
        /// 氮气密度，单位：lb/ft3
        /// </summary>
        public const double NitrogenDensityInImperial = 0.078;

        /// <summary>
        /// 空气密度，单位：lb/ft3
        /// </summary>
        public const double AirDensityInImperial = 0.081;

        /// <summary>
        /// 水密度
        /// </summary>
        public const double WaterDensityInImperialc = 62.422;

        /// <summary>
        /// 油的密度
        /// </summary>
        public const double OilDensityInImperial = 57.116;

        /// <summary>
        /// 重力加速度,单位:m/s2
        /// </summary>
        public const double G = 9.8;

        #endregion

        #region USB

        /// <summary>
        /// USB设备产品描述
        /// </summary>

        public const string EM_USBProductStr = "FT230X Basic UART";


        #endregion



    }
}

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// Disabled by default. Bounds are kPa gauge, from -100 to 7700.
    /// </summary>
    public class TargetLimitConfig
    {
        /// <summary>
        /// 打开还是关闭的配置
        /// </summary>
        public bool Enabled { get; set; } = false;

        /// <summary>
        /// 范围下限
        /// </summary>
        public double Lrv_kPa_G { get; set; } = -100;

        /// <summary>
        /// 范围上限
        /// </summary>
        public double Urv_kPa_G { get; set; } = 7700;

    }
}

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 斜率相关的配置项目
    /// </summary>
    public class SlewRateConfig
    {
        /// <summary>
        /// 当前的按kPa/s控制的斜率数值
        /// </summary>
        public double SlewRatekPaPerSeconds { get; set; } = 100;

        /// <summary>
        /// 自定义斜率的类型 0 是曲线形 1 是直线形
        /// </summary>
        public byte SlewRateType { get; set; } = 0;
    }
}

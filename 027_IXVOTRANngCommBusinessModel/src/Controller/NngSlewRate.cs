namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// SlewRateType 0 means percent and 1 means a numeric value. In percent mode, 10 percent of a
    /// 1000 kPa span gives 100 kPa per second. Each rate is held twice, as PerTime and as
    /// PerSecond, and nothing here converts between them, so the sender must keep both consistent.
    /// The upper control rates cannot be set.
    /// </summary>
    public class NngSlewRate
    {
        /// <summary>
        /// 升泄速率类型(0百分比1数值)
        /// </summary>
        public byte SlewRateType { get; set; }

        /// <summary>
        /// 百分比*量程/秒
        /// </summary>
        public double SlewRateValuePerTime { get; set; }

        /// <summary>
        /// 百分比*量程/秒
        /// </summary>
        public double SlewRateValuePerSecond { get; set; }

        /// <summary>
        /// 百分比*量程/秒的文本显示
        /// </summary>
        public string SlewRateValuePerTimeText { get; set; }

        /// <summary>
        /// 压力单位
        /// </summary>
        public int PressureUnitId { get; set; }

        /// <summary>
        /// 压力单位文本
        /// </summary>
        public string PressureUnitText { get; set; }

        /// <summary>
        /// 速率单位
        /// </summary>
        public int RateUnitId { get; set; }

        /// <summary>
        /// 速率的文本
        /// </summary>
        public string RateUnitText { get; set; }

        /// <summary>
        /// 压力单位文本
        /// </summary>
        public string UnitText { get; set; }

        /// <summary>
        /// 压力通讯单位文本
        /// </summary>
        public string UnitCommunicationText { get; set; }

        /// <summary>
        /// 控制压力下限速率(kPa/Sec)
        /// </summary>
        public double ControlPressureRateLowerPerTime { get; set; }

        /// <summary>
        /// 控制压力下限速率(kPa/Sec)
        /// </summary>
        public double ControlPressureRateLowerPerSecond { get; set; }

        /// <summary>
        /// 控制压力上限速率(kPa/Sec)<br />不支持设定
        /// </summary>
        public double ControlPressureRateUpperPerTime { get; set; }

        /// <summary>
        /// 控制压力上限速率(kPa/Sec)<br />不支持设定
        /// </summary>
        public double ControlPressureRateUpperPerSecond { get; set; }
    }
}

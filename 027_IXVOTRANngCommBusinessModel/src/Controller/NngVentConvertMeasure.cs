namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// DwellSecondsUpper has no setter, so it is 180 for every instance. The lower bound starts at
    /// 1.
    /// </summary>
    public class NngVentConvertMeasure
    {
        /// <summary>
        /// 功能开关
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// 驻留时间
        /// </summary>
        public int DwellSeconds { get; set; }

        /// <summary>
        /// 驻留时间下限
        /// </summary>
        public int DwellSecondsLower { get; set; } = 1;

        /// <summary>
        /// 驻留时间上限
        /// </summary>
        public int DwellSecondsUpper { get; } = 180;
    }
}

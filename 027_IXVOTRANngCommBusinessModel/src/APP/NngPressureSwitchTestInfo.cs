namespace IXVOTRA.NngComm.BusinessModel.APP
{
    /// <summary>
    /// Same four values as NngSwitchTestPara, under these exact names, which matter wherever names
    /// are matched case-sensitively.
    /// </summary>
    public class NngPressureSwitchTestInfo
    {
        /// <summary>
        /// 是否为运行模式
        /// </summary>
        public byte state { get; set; }

        /// <summary>
        /// 哪种类型(开阀，关阀)
        /// </summary>
        public byte mode { get; set; }

        /// <summary>
        /// 压力下限
        /// </summary>
        public double pressureLower { get; set; }

        /// <summary>
        /// 压力上限
        /// </summary>
        public double PressureUpper { get; set; }
    }
}

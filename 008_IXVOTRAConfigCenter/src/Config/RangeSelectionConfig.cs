namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// All four logic channel ids default to 0x7FFFFFFF, which is int.MaxValue, so a default id
    /// never equals channel 0.
    /// </summary>
    public class RangeSelectionConfig
    {

        /// <summary>
        /// 正驱动通道绑定的量程逻辑通道号
        /// </summary>
        public int ManualMode_IPMH_LogicId { get; set; } = 0x7FFFFFFF;

        /// <summary>
        /// 负驱动通道绑定的量程逻辑通道号
        /// </summary>
        public int ManualMode_IPML_LogicId { get; set; } = 0x7FFFFFFF;

        /// <summary>
        /// Exit的量程逻辑通道号
        /// </summary>
        public int ManualMode_Ext_LogicId { get; set; } = 0x7FFFFFFF;

        /// <summary>
        /// 压力计算模块的通道逻辑号
        /// </summary>
        public int CtrlModuleLogicId { get; set; } = 0x7FFFFFFF;


    }
}

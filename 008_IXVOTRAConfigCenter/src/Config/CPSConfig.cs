using IXVOTRA.Common.Enum;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 压力控制输出的配置描述
    /// </summary>
    public class CPSConfig
    {
        /// <summary>
        /// 配置数据输出类型
        /// </summary>
        public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.Manual;

        /// <summary>
        /// 配置手动数据
        /// </summary>
        public ManualParameter ManualParameter { get; set; } = new ManualParameter();

        /// <summary>
        /// 配置CPS数据
        /// </summary>
        public CPSOutputParameter CPSOutputParameter { get; set; } = new CPSOutputParameter();
    }
}

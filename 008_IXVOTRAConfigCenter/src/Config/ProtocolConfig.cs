namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 协议相关的设置配置
    /// </summary>
    public class ProtocolConfig
    {

        /// <summary>
        /// 选中的协议名称
        /// </summary>
        public string Selected { get; set; } = "SCPI";

    }
}

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// 云平台相关的设置
    /// </summary>
    public class CloudServiceConfig
    {
        /// <summary>
        /// 使能开关
        /// </summary>
        public bool Enable { get; set; } = false;

        /// <summary>
        /// 上次填写的组名称 
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// 上次填写的租户名称 
        /// </summary>
        public string TenantName { get; set; } = string.Empty;
    }
}

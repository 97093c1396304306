namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// WLAN的配置
    /// </summary>
    public class WLANConfig
    {
        /// <summary>
        /// 使能WLAN
        /// </summary>
        public bool Enable { get; set; } = true;

        /// <summary>
        /// 最近一次连接的名称, 如果自动连接的开关的话，就将会优先使用这个名称连接一次
        /// </summary>
        public string LastConnectWifiName { get; set; } = string.Empty;

        /// <summary>
        /// Keeps the property defaults: enabled, with no remembered network name.
        /// </summary>
        public WLANConfig()
        {
        }

        /// <summary>
        /// 复制出一个新的对象来
        /// </summary>
        /// <param name="config">配置文件</param>
        public WLANConfig(WLANConfig config) : this(config.Enable, config.LastConnectWifiName)
        {
        }

        /// <summary>
        /// 使用这个对象快速生成一个对象
        /// </summary>
        /// <param name="enable">使能开关</param>
        /// <param name="lastConnectWifiName">最近一次连接的名称</param>
        public WLANConfig(bool enable, string lastConnectWifiName)
        {
            // The name is stored exactly as passed, so null replaces the empty-string default.
            this.LastConnectWifiName = lastConnectWifiName;
            this.Enable = enable;
        }
    }
}

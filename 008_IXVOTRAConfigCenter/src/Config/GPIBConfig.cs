namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// GPIB配置存储
    /// </summary>
    public class GPIBConfig
    {
        /// <summary>
        /// GPIB通讯的地址
        /// </summary>
        public int Address { get; set; } = 10;

    }
}

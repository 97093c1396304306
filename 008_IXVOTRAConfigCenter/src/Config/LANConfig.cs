/*
 * Empty LAN settings holder; the copy constructor only chains to the default one.
 */
namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// LAN的配置
    /// </summary>
    public class LANConfig
    {
        public LANConfig()
        {
        }

        public LANConfig(LANConfig config) : this()
        {
        }


    }
}

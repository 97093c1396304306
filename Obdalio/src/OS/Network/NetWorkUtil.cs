using System.Net.NetworkInformation;

namespace Obdalio.OS.Network
{
    public static class NetWorkUtil
    {
        /// <summary>Names of the machine's Ethernet adapters.</summary>
        public static List<string> GetEthernetAdapterList()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet)
                .Select(n => n.Name)
                .ToList();
        }
    }
}

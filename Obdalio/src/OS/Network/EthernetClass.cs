using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Obdalio.OS.Network
{
    /// <summary>
    /// One network adapter (found by name or id) as it is configured now. The Set methods collect
    /// a new configuration; RestartAdapter applies it (netsh on Windows, ip/dhclient on Linux) and
    /// restarts the adapter.
    /// </summary>
    public class EthernetClass
    {
        private bool? _NewDhcpEnabled;
        private string _NewIpAddress;
        private string _NewSubnetMask;
        private string _NewGateway;

        public string AdapterName { get; private set; }
        public bool AdapterEnabled { get; private set; }
        public bool IPEnabled { get; private set; }
        public bool DhcpEnabled { get; private set; }
        public string IpAddress { get; private set; } = string.Empty;
        public string SubnetMask { get; private set; } = string.Empty;
        public string Gateway { get; private set; } = string.Empty;
        public string PhysicalAddress { get; private set; } = string.Empty;

        /// <summary>The address in use when DHCP gave it, else empty.</summary>
        public string DhcpIpAddress => DhcpEnabled ? IpAddress : string.Empty;
        public string DhcpSubnetMask => DhcpEnabled ? SubnetMask : string.Empty;
        public string DhcpGateway => DhcpEnabled ? Gateway : string.Empty;

        public EthernetClass(string adapterName)
        {
            AdapterName = adapterName;
            var adapter = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.Name == adapterName || string.Equals(n.Id, adapterName, StringComparison.OrdinalIgnoreCase));
            if (adapter == null) return;

            AdapterName = adapter.Name;
            AdapterEnabled = adapter.OperationalStatus == OperationalStatus.Up;
            PhysicalAddress = string.Join("-", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            var properties = adapter.GetIPProperties();
            var address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            IPEnabled = address != null;
            if (address != null)
            {
                IpAddress = address.Address.ToString();
                SubnetMask = address.IPv4Mask?.ToString() ?? string.Empty;
            }
            Gateway = properties.GatewayAddresses.Select(g => g.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
            try
            {
                DhcpEnabled = properties.GetIPv4Properties()?.IsDhcpEnabled ?? false;
            }
            catch (Exception)
            {
                // Not every platform reports it.
            }
        }

        public void SetDHCPEnabled(bool enabled) => _NewDhcpEnabled = enabled;

        public void SetIpAddress(string ipAddress) => _NewIpAddress = ipAddress;

        public void SetSubnetMask(string subnetMask) => _NewSubnetMask = subnetMask;

        public void SetDefaultGateway(string gateway) => _NewGateway = gateway;

        /// <summary>Applies the collected configuration and restarts the adapter; false when a step failed.</summary>
        public bool RestartAdapter()
        {
            bool dhcp = _NewDhcpEnabled ?? DhcpEnabled;
            string ip = _NewIpAddress ?? IpAddress, mask = _NewSubnetMask ?? SubnetMask, gateway = _NewGateway ?? Gateway;
            if (Shell.IsWindows)
            {
                string name = $"name=\"{AdapterName}\"";
                return Shell.Run("netsh", dhcp ? $"interface ip set address {name} dhcp" : $"interface ip set address {name} static {ip} {mask} {gateway}")
                    && Shell.Run("netsh", $"interface set interface {name} admin=disabled")
                    && Shell.Run("netsh", $"interface set interface {name} admin=enabled");
            }
            if (!Shell.Run("ip", $"link set dev {AdapterName} down") || !Shell.Run("ip", $"link set dev {AdapterName} up"))
                return false;
            if (dhcp)
                return Shell.Run("dhclient", AdapterName);
            int prefix = IPAddress.TryParse(mask, out var maskAddress)
                ? maskAddress.GetAddressBytes().Sum(b => Convert.ToString(b, 2).Count(c => c == '1')) : 24;
            return Shell.Run("ip", $"addr flush dev {AdapterName}")
                && Shell.Run("ip", $"addr add {ip}/{prefix} dev {AdapterName}")
                && (string.IsNullOrEmpty(gateway) || Shell.Run("ip", $"route replace default via {gateway} dev {AdapterName}"));
        }
    }
}

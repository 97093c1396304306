/*
 * Describes one network adapter: its name, enabled flags and physical address; the DHCP-assigned
 * address, mask, gateway, DNS and server; the DHCP flag; and the static address, mask and gateway.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData
{
    public class NngEthernet
    {

        public string? AdapterName { get; set; }
        public bool AdapterEnabled { get; set; }
        public bool IPEnabled { get; set; }
        public string? PhysicalAddress { get; set; }
        /// <summary>
        /// All addresses are plain strings, so no parsing or format check happens here.
        /// </summary>
        public string? DhcpIpAddress { get; set; }
        public string? DhcpSubnetMask { get; set; }
        public string? DhcpGateway { get; set; }
        public string? DhcpDNS { get; set; }
        public string? DhcpServer { get; set; }
        public bool DhcpEnabled { get; set; }
        public string? IpAddress { get; set; }
        public string? SubnetMask { get; set; }
        public string? Gateway { get; set; }

    }
}

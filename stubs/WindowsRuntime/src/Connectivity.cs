// Stand-in for Windows.Networking.Connectivity: network adapters are Linux interfaces, connection profiles NetworkManager's (nmcli).
using System.Security.Cryptography;
using System.Text;
using Windows.Foundation;

namespace Windows.Networking.Connectivity
{
    public enum NetworkAuthenticationType
    {
        None = 0,
        Unknown = 1,
        Open80211 = 2,
        SharedKey80211 = 3,
        Wpa = 4,
        WpaPsk = 5,
        WpaNone = 6,
        Rsna = 7,
        RsnaPsk = 8,
        Ihv = 9,
    }

    public enum NetworkEncryptionType
    {
        None = 0,
        Unknown = 1,
        Wep = 2,
        Wep40 = 3,
        Wep104 = 4,
        Tkip = 5,
        Ccmp = 6,
        WpaUseGroup = 7,
        RsnUseGroup = 8,
        Ihv = 9,
    }

    public sealed class NetworkSecuritySettings
    {
        internal NetworkSecuritySettings(NetworkAuthenticationType authentication, NetworkEncryptionType encryption)
        {
            NetworkAuthenticationType = authentication;
            NetworkEncryptionType = encryption;
        }

        public NetworkAuthenticationType NetworkAuthenticationType { get; }

        public NetworkEncryptionType NetworkEncryptionType { get; }
    }

    /// <summary>
    /// A Linux network interface. Its id is a GUID made from the interface name, so one interface
    /// always has the same id.
    /// </summary>
    public sealed class NetworkAdapter
    {
        internal NetworkAdapter(string interfaceName)
        {
            InterfaceName = interfaceName;
            using var md5 = MD5.Create();
            // Windows reports the adapter's own GUID. Here it is the MD5 hash of the interface
            // name, so one name gives the same id on every run, and two adapters with the same
            // name share it.
            NetworkAdapterId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(interfaceName)));
        }

        internal string InterfaceName { get; }

        public Guid NetworkAdapterId { get; }

        /// <summary>
        /// The connection NetworkManager has active on this interface, or null.
        /// </summary>
        public IAsyncOperation<ConnectionProfile> GetConnectedProfileAsync()
        {
            return AsyncOperation<ConnectionProfile>.Run(() =>
            {
                var (exitCode, output) = LinuxTools.Run("nmcli", "-t -f GENERAL.CONNECTION device show " + LinuxTools.Quote(InterfaceName));
                string line = output.Split('\n').FirstOrDefault(l => l.StartsWith("GENERAL.CONNECTION:")) ?? string.Empty;
                string name = line.Length > 0 ? line.Substring("GENERAL.CONNECTION:".Length).Trim() : string.Empty;
                if (exitCode != 0 || name.Length == 0 || name == "--")
                    return null;
                return new ConnectionProfile(this, name);
            });
        }
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile(NetworkAdapter adapter, string profileName)
        {
            NetworkAdapter = adapter;
            ProfileName = profileName;
            // Every profile gets these details here, Wi-Fi or not, whereas Windows gives them only
            // for a WLAN profile and null otherwise.
            WlanConnectionProfileDetails = new WlanConnectionProfileDetails(adapter);
        }

        public NetworkAdapter NetworkAdapter { get; }

        public string ProfileName { get; }

        public WlanConnectionProfileDetails WlanConnectionProfileDetails { get; }
    }

    public sealed class WlanConnectionProfileDetails
    {
        private readonly NetworkAdapter _Adapter;

        internal WlanConnectionProfileDetails(NetworkAdapter adapter)
        {
            _Adapter = adapter;
        }

        /// <summary>
        /// The SSID the interface is associated with, or an empty string.
        /// </summary>
        public string GetConnectedSsid()
        {
            var (_, output) = LinuxTools.Run("nmcli", "-t -f ACTIVE,SSID device wifi list --rescan no ifname " + LinuxTools.Quote(_Adapter.InterfaceName));
            return output.Split('\n').Select(LinuxTools.SplitTerse).FirstOrDefault(f => f.Length >= 2 && f[0] == "yes")?[1] ?? string.Empty;
        }
    }

    public static class NetworkInformation
    {
        /// <summary>
        /// NetworkManager's saved connections. One not bound to an interface belongs, if it is a
        /// Wi-Fi one, to the first wireless interface.
        /// </summary>
        public static IReadOnlyList<ConnectionProfile> GetConnectionProfiles()
        {
            var (exitCode, output) = LinuxTools.Run("nmcli", "-t -f NAME,DEVICE,TYPE connection show");
            var profiles = new List<ConnectionProfile>();
            if (exitCode != 0)
                return profiles;
            foreach (string[] fields in output.Split('\n').Select(LinuxTools.SplitTerse).Where(f => f.Length >= 3))
            {
                string device = fields[1];
                if (device.Length == 0 && fields[2] == "802-11-wireless")
                    device = LinuxTools.WirelessInterfaces().FirstOrDefault() ?? string.Empty;
                profiles.Add(new ConnectionProfile(new NetworkAdapter(device), fields[0]));
            }
            return profiles;
        }
    }
}

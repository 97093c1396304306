// Stand-in for Windows.Devices.WiFi: the adapters are Linux's wireless interfaces, scanned and connected through NetworkManager (nmcli).
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Security.Credentials;

namespace Windows.Devices.WiFi
{
    public enum WiFiReconnectionKind
    {
        Automatic = 0,
        Manual = 1,
    }

    public enum WiFiConnectionStatus
    {
        UnspecifiedFailure = 0,
        Success = 1,
        AccessRevoked = 2,
        InvalidCredential = 3,
        NetworkNotAvailable = 4,
        Timeout = 5,
        UnsupportedAuthenticationProtocol = 6,
    }

    public sealed class WiFiConnectionResult
    {
        internal WiFiConnectionResult(WiFiConnectionStatus status)
        {
            ConnectionStatus = status;
        }

        public WiFiConnectionStatus ConnectionStatus { get; }
    }

    public sealed class WiFiAvailableNetwork
    {
        internal WiFiAvailableNetwork(string ssid, byte signalBars, NetworkSecuritySettings securitySettings)
        {
            Ssid = ssid;
            SignalBars = signalBars;
            SecuritySettings = securitySettings;
        }

        public string Ssid { get; }

        public byte SignalBars { get; }

        public NetworkSecuritySettings SecuritySettings { get; }
    }

    public sealed class WiFiNetworkReport
    {
        internal WiFiNetworkReport(IReadOnlyList<WiFiAvailableNetwork> networks)
        {
            AvailableNetworks = networks;
        }

        public IReadOnlyList<WiFiAvailableNetwork> AvailableNetworks { get; }
    }

    public sealed class WiFiAdapter
    {
        private WiFiAdapter(string interfaceName)
        {
            NetworkAdapter = new NetworkAdapter(interfaceName);
        }

        public NetworkAdapter NetworkAdapter { get; }

        /// <summary>
        /// The networks of the last scan (NetworkManager's list, without scanning again).
        /// </summary>
        public WiFiNetworkReport NetworkReport
        {
            get
            {
                var (exitCode, output) = LinuxTools.Run("nmcli", "-t -f SSID,SIGNAL,SECURITY device wifi list --rescan no ifname " + Interface);
                var networks = new List<WiFiAvailableNetwork>();
                if (exitCode == 0)
                {
                    foreach (string[] f in output.Split('\n').Select(LinuxTools.SplitTerse).Where(f => f.Length >= 3))
                    {
                        int.TryParse(f[1], out int signal);
                        networks.Add(new WiFiAvailableNetwork(f[0], (byte)Math.Min(4, signal * 5 / 100), Security(f[2])));
                    }
                }
                return new WiFiNetworkReport(networks);
            }
        }

        private string Interface => LinuxTools.Quote(NetworkAdapter.InterfaceName);

        /// <summary>
        /// nmcli's SECURITY column ("", "WEP", "WPA1", "WPA2", "WPA1 WPA2", "WPA3", ...).
        /// </summary>
        private static NetworkSecuritySettings Security(string security)
        {
            if (security.Length == 0 || security == "--")
                return new NetworkSecuritySettings(NetworkAuthenticationType.Open80211, NetworkEncryptionType.None);
            // Any WPA2 or WPA3 network, enterprise ones included, becomes RsnaPsk with Ccmp here,
            // whereas Windows reports an 802.1X network as Rsna rather than a pre-shared-key one.
            if (security.Contains("WPA2") || security.Contains("WPA3"))
                return new NetworkSecuritySettings(NetworkAuthenticationType.RsnaPsk, NetworkEncryptionType.Ccmp);
            if (security.Contains("WPA"))
                return new NetworkSecuritySettings(NetworkAuthenticationType.WpaPsk, NetworkEncryptionType.Tkip);
            return new NetworkSecuritySettings(NetworkAuthenticationType.SharedKey80211, NetworkEncryptionType.Wep);
        }

        public static IAsyncOperation<IReadOnlyList<WiFiAdapter>> FindAllAdaptersAsync()
        {
            return AsyncOperation<IReadOnlyList<WiFiAdapter>>.Run(() => LinuxTools.WirelessInterfaces().Select(n => new WiFiAdapter(n)).ToList());
        }

        public IAsyncAction ScanAsync()
        {
            return AsyncOperation<int>.Run(() => LinuxTools.Run("nmcli", "device wifi rescan ifname " + Interface).exitCode);
        }

        public void Disconnect()
        {
            LinuxTools.Run("nmcli", "device disconnect " + Interface);
        }

        public IAsyncOperation<WiFiConnectionResult> ConnectAsync(WiFiAvailableNetwork availableNetwork, WiFiReconnectionKind reconnectionKind)
        {
            return ConnectAsync(availableNetwork, reconnectionKind, null);
        }

        /// <summary>
        /// Connects with nmcli (which reconnects automatically); a refused password is
        /// InvalidCredential.
        /// </summary>
        public IAsyncOperation<WiFiConnectionResult> ConnectAsync(WiFiAvailableNetwork availableNetwork, WiFiReconnectionKind reconnectionKind, PasswordCredential? passwordCredential)
        {
            // reconnectionKind is never read: nmcli's connection reconnects on its own even for
            // Manual, which on Windows means no automatic reconnection.
            return AsyncOperation<WiFiConnectionResult>.Run(() =>
            {
                string args = "device wifi connect " + LinuxTools.Quote(availableNetwork.Ssid) + " ifname " + Interface;
                if (!string.IsNullOrEmpty(passwordCredential?.Password))
                    args += " password " + LinuxTools.Quote(passwordCredential.Password);
                var (exitCode, output) = LinuxTools.Run("nmcli", args);
                if (exitCode == 0)
                    return new WiFiConnectionResult(WiFiConnectionStatus.Success);
                if (output.Contains("Secrets were required") || output.Contains("password"))
                    return new WiFiConnectionResult(WiFiConnectionStatus.InvalidCredential);
                // Only Success, InvalidCredential, NetworkNotAvailable and UnspecifiedFailure come
                // out of this stub; Timeout, AccessRevoked and UnsupportedAuthenticationProtocol,
                // which Windows can report, never do.
                return new WiFiConnectionResult(exitCode == 10 ? WiFiConnectionStatus.NetworkNotAvailable : WiFiConnectionStatus.UnspecifiedFailure);
            });
        }
    }
}

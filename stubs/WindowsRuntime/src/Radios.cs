// Stand-in for Windows.Devices.Radios: the radios are Linux's rfkill switches (/sys/class/rfkill).
using System.IO;
using Windows.Foundation;

namespace Windows.Devices.Radios
{
    public enum RadioKind
    {
        Other = 0,
        WiFi = 1,
        MobileBroadband = 2,
        Bluetooth = 3,
        FM = 4,
    }

    public enum RadioState
    {
        Unknown = 0,
        On = 1,
        Off = 2,
        Disabled = 3,
    }

    public enum RadioAccessStatus
    {
        Unspecified = 0,
        Allowed = 1,
        DeniedByUser = 2,
        DeniedBySystem = 3,
    }

    /// <summary>
    /// One rfkill switch. A Wi-Fi radio is named after its network interface (as Windows names it
    /// after the adapter), any other after the switch.
    /// </summary>
    public sealed class Radio
    {
        private const string RfkillDir = "/sys/class/rfkill";
        private readonly string _Path;

        private Radio(string path)
        {
            _Path = path;
            string netDir = Path.Combine(path, "device", "net");
            Name = Directory.Exists(netDir) && Directory.GetDirectories(netDir).Length > 0
                ? Path.GetFileName(Directory.GetDirectories(netDir)[0])
                : LinuxTools.ReadText(Path.Combine(path, "name"));
            Kind = LinuxTools.ReadText(Path.Combine(path, "type")) switch
            {
                "wlan" => RadioKind.WiFi,
                "bluetooth" => RadioKind.Bluetooth,
                "wwan" => RadioKind.MobileBroadband,
                "fm" => RadioKind.FM,
                _ => RadioKind.Other,
            };
        }

        public string Name { get; }

        public RadioKind Kind { get; }

        /// <summary>
        /// Read from the switch each time: a hard block is Disabled, a soft block Off.
        /// </summary>
        public RadioState State
        {
            get
            {
                if (!Directory.Exists(_Path))
                    return RadioState.Unknown;
                if (LinuxTools.ReadText(Path.Combine(_Path, "hard")) == "1")
                    return RadioState.Disabled;
                return LinuxTools.ReadText(Path.Combine(_Path, "soft")) == "1" ? RadioState.Off : RadioState.On;
            }
        }

        /// <summary>
        /// Sets the soft block; a switch that cannot be written (no right, or gone) is DeniedBySystem.
        /// </summary>
        public IAsyncOperation<RadioAccessStatus> SetStateAsync(RadioState value)
        {
            return AsyncOperation<RadioAccessStatus>.Run(() =>
            {
                try
                {
                    File.WriteAllText(Path.Combine(_Path, "soft"), value == RadioState.On ? "0" : "1");
                    return RadioAccessStatus.Allowed;
                }
                catch (Exception)
                {
                    return RadioAccessStatus.DeniedBySystem;
                }
            });
        }

        public static IAsyncOperation<IReadOnlyList<Radio>> GetRadiosAsync()
        {
            return AsyncOperation<IReadOnlyList<Radio>>.Run(() =>
            {
                if (!Directory.Exists(RfkillDir))
                    return new List<Radio>();
                return Directory.GetDirectories(RfkillDir).OrderBy(d => d, StringComparer.Ordinal).Select(d => new Radio(d)).ToList();
            });
        }
    }
}

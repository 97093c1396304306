// Stand-in for Windows.Devices.Bluetooth and Obdalio.Windows.Devices.Bluetooths: the adapter is Linux's hci0 (/sys/class/bluetooth), named and queried with bluetoothctl.
using System.IO;
using System.Threading;
using Windows.Devices.Bluetooth;
using Windows.Devices.Radios;

namespace Windows.Devices.Bluetooth
{
    /// <summary>
    /// Empty here. Windows' BluetoothAdapter has no public constructor: it comes from
    /// GetDefaultAsync or FromIdAsync and carries the adapter's address and capabilities, none of
    /// which this stub has.
    /// </summary>
    public sealed class BluetoothAdapter
    {
    }
}

namespace Obdalio.Windows.Devices.Bluetooths
{
    public sealed class UsbBluetoothDevice
    {
        /// <summary>
        /// The adapter's alias, the name it advertises.
        /// </summary>
        public string LocalName => Bluetooth.Show("Alias:");

        public bool SetLoacalName(string name)
        {
            return global::Windows.LinuxTools.Run("bluetoothctl", "system-alias " + global::Windows.LinuxTools.Quote(name)).exitCode == 0;
        }
    }

    public sealed class LEDeviceInfo
    {
        internal LEDeviceInfo(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; }

        public string Name { get; }
    }

    public sealed class LEDeviceConnectionWatcher
    {
        /// <summary>
        /// The devices connected now ("Device ADDRESS NAME" lines of bluetoothctl).
        /// </summary>
        public List<LEDeviceInfo> DeviceInfoList
        {
            get
            {
                var (exitCode, output) = global::Windows.LinuxTools.Run("bluetoothctl", "devices Connected");
                var list = new List<LEDeviceInfo>();
                if (exitCode != 0)
                    return list;
                foreach (string line in output.Split('\n').Where(l => l.StartsWith("Device ")))
                {
                    string[] parts = line.Split(new[] { ' ' }, 3);
                    list.Add(new LEDeviceInfo(parts[1], parts.Length > 2 ? parts[2].Trim() : string.Empty));
                }
                return list;
            }
        }

        public bool HasConnected => DeviceInfoList.Count > 0;
    }

    /// <summary>
    /// The machine's Bluetooth adapter. Its state is polled every 2 s, and a change raises
    /// OnAdapterOnlineStatusChanged (adapter present or gone) or OnRadioStateChanged (radio on/off).
    /// </summary>
    public static class Bluetooth
    {
        private const string BluetoothClassDir = "/sys/class/bluetooth";
        private static bool s_LastOnline;
        private static bool s_LastRadioOn;
        private static readonly Timer s_PollTimer;

        static Bluetooth()
        {
            s_LastOnline = IsOnline;
            s_LastRadioOn = Radio?.State == RadioState.On;
            s_PollTimer = new Timer(_ => Poll(), null, 2000, 2000);
        }

        public static event Action<BluetoothAdapter, bool>? OnAdapterOnlineStatusChanged;
        public static event Action<Radio, bool>? OnRadioStateChanged;

        public static bool IsOnline => Directory.Exists(BluetoothClassDir) && Directory.GetDirectories(BluetoothClassDir, "hci*").Length > 0;

        public static Radio? Radio => Radio.GetRadiosAsync().AsTask().Result.FirstOrDefault(r => r.Kind == RadioKind.Bluetooth);

        public static UsbBluetoothDevice? UsbBluetoothDevice => IsOnline ? new UsbBluetoothDevice() : null;

        public static LEDeviceConnectionWatcher? LEDeviceConnectionWatcher => IsOnline ? new LEDeviceConnectionWatcher() : null;

        /// <summary>
        /// The controller's address, from bluetoothctl's "Controller ADDRESS ..." line.
        /// </summary>
        public static string BroadcastMACAddress
        {
            get
            {
                string line = global::Windows.LinuxTools.Run("bluetoothctl", "show").output.Split('\n').FirstOrDefault(l => l.StartsWith("Controller ")) ?? string.Empty;
                string[] parts = line.Split(' ');
                return parts.Length > 1 ? parts[1] : string.Empty;
            }
        }

        internal static string Show(string key)
        {
            string line = global::Windows.LinuxTools.Run("bluetoothctl", "show").output.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(key)) ?? string.Empty;
            return line.Length > 0 ? line.Substring(key.Length).Trim() : string.Empty;
        }

        private static void Poll()
        {
            bool online = IsOnline;
            if (online != s_LastOnline)
            {
                s_LastOnline = online;
                OnAdapterOnlineStatusChanged?.Invoke(new BluetoothAdapter(), online);
            }
            Radio? radio = Radio;
            bool radioOn = radio?.State == RadioState.On;
            if (radio != null && radioOn != s_LastRadioOn)
            {
                s_LastRadioOn = radioOn;
                OnRadioStateChanged?.Invoke(radio, radioOn);
            }
        }
    }
}

namespace Obdalio.OS.USB
{
    /// <summary>
    /// A USB serial adapter (GPIB adapter, FT230X UART, ...) attached to the machine. Found in
    /// sysfs (the USB device's product name, its tty); the environment variable
    /// OBDALIO_USB_SERIAL_DEVICES ("Product=Port;Product=Port", e.g. "GPIB-USB=COM5;FT230X Basic UART=COM6")
    /// names stand-in devices instead, each attached while its port (file or link) exists.
    /// </summary>
    public class UsbGPIBDevice
    {
        public const string SettingName = "OBDALIO_USB_SERIAL_DEVICES";

        public string DeviceID { get; private set; }
        public string PortName { get; private set; }
        public string Product { get; private set; }

        private UsbGPIBDevice(string deviceId, string portName, string product)
        {
            DeviceID = deviceId;
            PortName = portName;
            Product = product;
        }

        /// <summary>The attached devices whose product name contains productName.</summary>
        public static List<UsbGPIBDevice> GetAttachedGPIBDevices(string productName)
        {
            return GetAttachedDevices().Where(d => d.Product.IndexOf(productName, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public static UsbGPIBDevice GetAttachedGPIBDevice(string productName)
        {
            return GetAttachedGPIBDevices(productName).FirstOrDefault();
        }

        public static UsbGPIBDevice GetAttachedGPIBDevice(string deviceId, string productName)
        {
            return GetAttachedGPIBDevices(productName).FirstOrDefault(d => d.DeviceID == deviceId);
        }

        internal static List<UsbGPIBDevice> GetAttachedDevices()
        {
            var devices = new List<UsbGPIBDevice>();
            string setting = Environment.GetEnvironmentVariable(SettingName);
            if (setting != null)
            {
                foreach (var entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int split = entry.LastIndexOf('=');
                    if (split <= 0) continue;
                    string product = entry.Substring(0, split).Trim(), port = entry.Substring(split + 1).Trim();
                    if (File.Exists(port))
                        devices.Add(new UsbGPIBDevice($@"USB\{product}\{port}", port, product));
                }
                return devices;
            }
            if (!Directory.Exists("/sys/class/tty")) return devices;
            foreach (var tty in Directory.GetDirectories("/sys/class/tty"))
            {
                // The tty's device is a USB interface; its parent, the USB device, names the product.
                string device = Path.Combine(tty, "device");
                if (!Directory.Exists(device)) continue;
                var usbDevice = new DirectoryInfo(device).Parent;
                string product = Shell.ReadText(Path.Combine(usbDevice?.FullName ?? string.Empty, "product"));
                if (product.Length > 0)
                    devices.Add(new UsbGPIBDevice(usbDevice.Name, "/dev/" + Path.GetFileName(tty), product));
            }
            return devices;
        }
    }
}

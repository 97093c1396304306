using System.Collections.Specialized;

namespace Obdalio.OS.USB
{
    /// <summary>
    /// Reports USB serial devices (as UsbGPIBDevice finds them) and removable drives that come and
    /// go, by comparing what is attached every second.
    /// </summary>
    public class UsbDeviceWatcher
    {
        public class UsbDeviceStatusChangedEventArgs : EventArgs
        {
            public string DeviceID { get; internal set; }
        }

        public class UsbStorageCreatEventArgs : EventArgs
        {
            public StringCollection DiskRoot { get; internal set; }
            public DriveType DriveType { get; internal set; }
            public string PNPDeviceID { get; internal set; }
        }

        public class UsbStorageDeleteEventArgs : EventArgs
        {
            public string PNPDeviceID { get; internal set; }
        }

        private static readonly Lazy<UsbDeviceWatcher> s_Instance = new Lazy<UsbDeviceWatcher>(() => new UsbDeviceWatcher());

        public static UsbDeviceWatcher Instance => s_Instance.Value;

        public event EventHandler<UsbDeviceStatusChangedEventArgs> OnUsbDeviceInserted;
        public event EventHandler<UsbDeviceStatusChangedEventArgs> OnUsbDeviceRemoved;
        public event EventHandler<UsbStorageCreatEventArgs> OnUsbStorageInserted;
        public event EventHandler<UsbStorageDeleteEventArgs> OnUsbStorageRemoved;

        private UsbDeviceWatcher()
        {
            new Thread(Watch) { IsBackground = true, Name = "UsbDeviceWatcher" }.Start();
        }

        private void Watch()
        {
            // What is attached at the start is not reported; the callers scan for it themselves.
            var devices = DeviceIds();
            var drives = RemovableDrives();
            while (true)
            {
                Thread.Sleep(1000);
                var nowDevices = DeviceIds();
                foreach (var id in nowDevices.Except(devices))
                    OnUsbDeviceInserted?.Invoke(this, new UsbDeviceStatusChangedEventArgs { DeviceID = id });
                foreach (var id in devices.Except(nowDevices))
                    OnUsbDeviceRemoved?.Invoke(this, new UsbDeviceStatusChangedEventArgs { DeviceID = id });
                devices = nowDevices;

                var nowDrives = RemovableDrives();
                foreach (var drive in nowDrives.Where(d => !drives.Any(o => o.Name == d.Name)))
                    OnUsbStorageInserted?.Invoke(this, new UsbStorageCreatEventArgs { DiskRoot = new StringCollection { drive.RootDirectory.FullName }, DriveType = drive.DriveType, PNPDeviceID = drive.Name });
                foreach (var drive in drives.Where(d => !nowDrives.Any(o => o.Name == d.Name)))
                    OnUsbStorageRemoved?.Invoke(this, new UsbStorageDeleteEventArgs { PNPDeviceID = drive.Name });
                drives = nowDrives;
            }
        }

        private static List<string> DeviceIds() => UsbGPIBDevice.GetAttachedDevices().Select(d => d.DeviceID).ToList();

        private static List<DriveInfo> RemovableDrives() => DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).ToList();
    }
}

/*
 * Finds the touch screen through WMI and offers two ways to reset it, both calling the device's
 * Disable method and then its Enable method. The device is looked up once, in the constructor. If
 * none is found both commands do nothing, and WMI errors are logged instead of thrown.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.DataCenter;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Management;
using System.Windows.Media.TextFormatting;

namespace IXVOTRA.UI.ViewModels
{
    public class TouchTestViewModel : WindowViewModelBase
    {
        private ManagementObject _TouchDevice = null;

        public IRelayCommand ResetTouchCommand { get; private set; }
        public IRelayCommand Reset2TouchCommand { get; private set; }

        public TouchTestViewModel()
        {
            ResetTouchCommand = new RelayCommand(ResetTouch);
            Reset2TouchCommand = new RelayCommand(Reset2Touch);

            GetTouchDevice();
        }

        private void ResetTouch()
        {
            DisableTouch();
            EnableTouch();
        }

        private void Reset2Touch()
        {
            DisableTouch();
            // Sleep blocks the calling thread for two seconds between the two calls; when run from
            // the command this is normally the UI thread.
            System.Threading.Thread.Sleep(2 * 1000);
            EnableTouch();
        }

        private void EnableTouch()
        {
            if (_TouchDevice == null)
                return;

            try
            {
                _TouchDevice.InvokeMethod("Enable", null);
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
            }
        }

        private void DisableTouch()
        {
            if (_TouchDevice == null)
                return;

            try
            {
                _TouchDevice.InvokeMethod("Disable", null);
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
            }
        }

        /// <summary>
        /// Compares each device name exactly with the given text. If several devices match, the
        /// last one in the query result is kept.
        /// </summary>
        private void GetTouchDevice()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM win32_PnPEntity");

            foreach (ManagementObject item in searcher.Get())
            {
                string scrName = Convert.ToString(item["Name"]);
                if (scrName == "HID-compliant touch screen")
                {
                    _TouchDevice = item;
                }
            }

        }
    }
}

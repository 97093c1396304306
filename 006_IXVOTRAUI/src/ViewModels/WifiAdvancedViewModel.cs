/*
 * Edits the IP settings of the Wi-Fi adapter. The user picks DHCP or static addressing and types
 * the IP address, subnet mask and gateway. The constructor fills the fields from
 * CommunicationAPI.Wifi and subscribes to WifiReceivedChanged for later updates. When DHCP is
 * selected, those updates refresh the shown DHCP addresses. Save sends the fields as an
 * NngSetEthernet request on a background task. GoBack and GoHomepage unsubscribe from the event
 * before leaving.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using API = IXVOTRA.NngClient.API;

namespace IXVOTRA.UI.ViewModels
{
    public class WifiAdvancedViewModel : WindowViewModelBase
    {
        public WifiAdvancedViewModel()
        {
            SelectedDHCPCommand = new RelayCommand(SelectedDHCP);
            SetIPAddressCommand = new RelayCommand(SetIPAddress);
            SetSubnetMaskCommand = new RelayCommand(SetSubnetMask);
            SetGateWayCommand = new RelayCommand(SetGateWay);


            if (API.CommunicationAPI.Wifi == null || API.CommunicationAPI.Wifi.Ethernet == null)
            {
                IsWait = true;
                DataCenter.ProgramLogHelper.Warn("CommunicationAPI.Wifi Error", "UI");
                return;
            }
            var eth = API.CommunicationAPI.Wifi;
            if (eth?.Ethernet != null)
            {
                AdapterName = eth.WlanInterfaceGuid;

                // DHCP-enabled adapters show the addresses assigned by DHCP. Otherwise the
                // configured static addresses are shown.
                if (eth.Ethernet.DhcpEnabled)
                {
                    IsSelectedDHCP = eth.Ethernet.DhcpEnabled;
                    IPAddress = eth.Ethernet.DhcpIpAddress;
                    SubnetMask = eth.Ethernet.DhcpSubnetMask;
                    GateWay = eth.Ethernet.DhcpGateway;
                }
                else
                {
                    IsSelectedDHCP = eth.Ethernet.DhcpEnabled;
                    IPAddress = eth.Ethernet.IpAddress;
                    SubnetMask = eth.Ethernet.SubnetMask;
                    GateWay = eth.Ethernet.Gateway;
                }
            }

            API.CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;
        }

        /// <summary>
        /// Runs on each Wi-Fi update. Addresses are refreshed only when both the adapter and the
        /// screen are in DHCP mode, so values typed in static mode are not overwritten.
        /// </summary>
        private void CommunicationAPI_WifiReceivedChanged(NngWifi wifi)
        {
            if (wifi?.Ethernet != null)
            {
                // AdapterName is updated on every update that carries Ethernet data, even when the
                // addresses are left alone.
                AdapterName = wifi.WlanInterfaceGuid;

                if (wifi.Ethernet.DhcpEnabled && IsSelectedDHCP)
                {
                    IsSelectedDHCP = wifi.Ethernet.DhcpEnabled;
                    IPAddress = wifi.Ethernet.DhcpIpAddress;
                    SubnetMask = wifi.Ethernet.DhcpSubnetMask;
                    GateWay = wifi.Ethernet.DhcpGateway;
                }
            }
        }

        private bool _IsSelectedDHCP = false;

        public bool IsSelectedDHCP
        {
            get { return _IsSelectedDHCP; }
            set { SetProperty(ref _IsSelectedDHCP, value); }
        }

        private string _IPAddress = "0.0.0.0";

        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetProperty(ref _IPAddress, value); }
        }

        private string _SubnetMask = "0.0.0.0";

        public string SubnetMask
        {
            get { return _SubnetMask; }
            set { SetProperty(ref _SubnetMask, value); }
        }

        private string _GateWay = "0.0.0.0";

        public string GateWay
        {
            get { return _GateWay; }
            set { SetProperty(ref _GateWay, value); }
        }

        /// <summary>
        /// Holds the Wi-Fi interface GUID. SelectedDHCP compares it with Ethernet.AdapterName and
        /// Save sends it. Its setter raises no change notification.
        /// </summary>
        private string _AdapterName;

        public string AdapterName
        {
            get { return _AdapterName; }
            set { _AdapterName = value; }
        }

        /// <summary>
        /// True while the constructor finds no Wifi data and while Save waits for the device.
        /// </summary>
        private bool _IsWait = false;

        public bool IsWait
        {
            get { return _IsWait; }
            set { SetProperty(ref _IsWait, value); }
        }

        public IRelayCommand SelectedDHCPCommand { get; private set; }
        public IRelayCommand SetIPAddressCommand { get; private set; }
        public IRelayCommand SetSubnetMaskCommand { get; private set; }
        public IRelayCommand SetGateWayCommand { get; private set; }


        /// <summary>
        /// Reads IsSelectedDHCP as it already stands and shows the matching address set from the
        /// last Wifi data. It does nothing if the Ethernet data is missing or belongs to another
        /// adapter.
        /// </summary>
        public void SelectedDHCP()
        {
            var value = API.CommunicationAPI.Wifi.Ethernet;
            if (value == null || value.AdapterName != AdapterName)
            {
                return;
            }
            if (IsSelectedDHCP)
            {
                IPAddress = value.DhcpIpAddress;
                SubnetMask = value.DhcpSubnetMask;
                GateWay = value.DhcpGateway;
            }
            else
            {
                IPAddress = value.IpAddress;
                SubnetMask = value.SubnetMask;
                GateWay = value.Gateway;
            }
        }

        private void SetIPAddress()
        {
            var rd = LanguageHelper.LanguageResource;
            // The keyboard opens pre-filled with the current text. Cancelling keeps the old
            // address.
            DigitalKeyboard keyboard = new DigitalKeyboard(rd["LAN_IPAddress"].ToString(), IPAddress);
            if (keyboard.ShowDialog() == true)
            {
                IPAddress = keyboard.ReturnValue;
            }
        }

        private void SetSubnetMask()
        {
            var rd = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new DigitalKeyboard(rd["LAN_Netmask"].ToString(), SubnetMask);
            if (keyboard.ShowDialog() == true)
            {
                SubnetMask = keyboard.ReturnValue;
            }
        }

        private void SetGateWay()
        {
            var rd = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new DigitalKeyboard(rd["LAN_Gateway"].ToString(), GateWay);
            if (keyboard.ShowDialog() == true)
            {
                GateWay = keyboard.ReturnValue;
            }
        }

        /// <summary>
        /// async void, so exceptions from SetWlanEthernet are not returned to the caller.
        /// </summary>
        public async override void Save()
        {
            var txdata = new NngSetEthernet
            {
                AdapterName = AdapterName,
                IsSelectedDHCP = IsSelectedDHCP,
                IPAddress = IPAddress,
                SubnetMask = SubnetMask,
                Gateway = GateWay
            };
            IsWait = true;

            // SetWlanEthernet runs on a thread-pool task so the UI stays responsive. The code
            // after await resumes on the captured context to update IsWait and show dialogs.
            var isSucceed = await Task.Run(() =>
            {
                return API.CommunicationAPI.SetWlanEthernet(txdata);
            });

            IsWait = false;

            // A success dialog is shown, but the window stays open.
            if (isSucceed)
            {
                var rd = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string>() { rd["LAN_Save"], rd["LAN_Successful"], }), true);
                dialog.ShowDialog();
            }
            else
            {
                IsWait = false;
                var rd = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string>() { rd["LAN_Save"], rd["LAN_Failed"], }), false);
                dialog.ShowDialog();
            }
        }
        public override void GoBack()
        {
            // Unsubscribes so the static event no longer holds this view model after the window
            // closes.
            API.CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            RaiseCloseRequest(true);
        }
        public override void GoHomepage()
        {
            // Unsubscribes here too, because leaving for the home page does not pass through
            // GoBack.
            API.CommunicationAPI.WifiReceivedChanged -= CommunicationAPI_WifiReceivedChanged;
            base.GoHomepage();
        }
    }
}

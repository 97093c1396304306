/*
 * Edits the settings of one Ethernet adapter, identified by the adapter name passed in. The
 * constructor loads the adapter's MAC and, depending on whether DHCP is on, its DHCP-assigned or
 * static address, subnet mask and gateway from the latest CommunicationAPI snapshot. It then
 * subscribes to snapshot updates through RefreshEthernet. The address fields are edited locally
 * through numeric keyboard dialogs and sent only when Save runs, on a worker thread while
 * IsLoading is set. GoBack and GoHomepage remove the update subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Configuration;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using Framework;
using System.Windows.Threading;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class EthernetViewModel : WindowViewModelBase
    {
        //网卡名
        private string _AdapterName;
        // 可配置 IP
        private string _IPAddress="";
        // 可配置 子网掩码
        private string _SubnetMask="";
        // 可配置 网关
        private string _GateWay="";
        // 不可配置 mac 地址
        private string _MAC;
        //DHCP
        private bool _IsSelectedDHCP;
        public EthernetViewModel(string adapterName)
        {
            _AdapterName = adapterName;

            SelectedDHCPCommand = new RelayCommand(SelectedDHCP);
            SetIPAddressCommand = new RelayCommand(SetIPAddress);
            SetSubnetMaskCommand = new RelayCommand(SetSubnetMask);
            SetGateWayCommand = new RelayCommand(SetGateWay);
            // With no snapshot, the fields keep their empty defaults and no update subscription is
            // made.
            if (CommunicationAPI.NngEthernets == null)
            {
                ProgramLogHelper.Warn($"CommunicationAPI.NngEthernets Error", "UI");
            }
            else
            {
                // Matched by exact adapter name; an unknown name leaves the fields empty but still
                // subscribes.
                var ethernet = CommunicationAPI.NngEthernets.Enthernets.FirstOrDefault(o => o.AdapterName == _AdapterName);
                if (ethernet != null)
                {
                    this.IsSelectedDHCP = ethernet.DhcpEnabled;
                    this.MAC = ethernet?.PhysicalAddress;
                    // The address set shown at load time follows the adapter's own DHCP flag.
                    if (ethernet.DhcpEnabled)
                    {
                        this.IPAddress = ethernet.DhcpIpAddress;
                        this.SubnetMask = ethernet.DhcpSubnetMask;
                        this.GateWay = ethernet.DhcpGateway;
                    }
                    else
                    {
                        this.IPAddress = ethernet.IpAddress;
                        this.SubnetMask = ethernet.SubnetMask;
                        this.GateWay = ethernet.Gateway;
                    }
                }
                // The event is reached through the type name, so it is static and its handler
                // keeps this instance reachable until GoBack or GoHomepage removes it.
                CommunicationAPI.NngEthernetsReceived += RefreshEthernet;
            }
        }

        public string IPAddress
        {
            get => _IPAddress;
            set
            {
                SetProperty(ref _IPAddress, value);
            }
        }
        public string SubnetMask
        {
            get => _SubnetMask;
            set
            {
                SetProperty(ref _SubnetMask, value);
            }
        }
        public string GateWay
        {
            get => _GateWay;
            set
            {
                SetProperty(ref _GateWay, value);
            }
        }
        public string MAC
        {
            get => _MAC;
            set
            {
                SetProperty(ref _MAC, value);
            }
        }
        public bool IsSelectedDHCP
        {
            get => _IsSelectedDHCP;
            set
            {
                SetProperty(ref _IsSelectedDHCP, value);
            }
        }
        /// <summary>
        /// Set by Save for the whole of its worker task, including the result dialog.
        /// </summary>
        private bool _IsLoading=false;
        public  bool IsLoading
        {
            get => _IsLoading;
            set
            {
                SetProperty(ref _IsLoading, value);
            }
        }

        public IRelayCommand SelectedDHCPCommand { get; private set; }
        public IRelayCommand SetIPAddressCommand { get; private set; }
        public IRelayCommand SetSubnetMaskCommand { get; private set; }
        public IRelayCommand SetGateWayCommand { get; private set; }

        /// <summary>
        /// 刷新获取的网口列表
        /// </summary>
        /// <param name="nngEthernets"></param>
        private void RefreshEthernet(NngEthernets nngEthernets)
        {
            // When the adapter is in the update, its MAC is refreshed. Addresses are overwritten
            // only when both the adapter and the user's selection are DHCP, so static values being
            // typed in are not replaced by incoming snapshots.
            var ethernet = nngEthernets.Enthernets.FirstOrDefault(o => o.AdapterName == _AdapterName);
            if (ethernet != null)
            {
                this.MAC = ethernet?.PhysicalAddress;
                if (ethernet.DhcpEnabled && this.IsSelectedDHCP)
                {
                    this.IsSelectedDHCP = ethernet.DhcpEnabled;
                    this.IPAddress = ethernet.DhcpIpAddress;
                    this.SubnetMask = ethernet.DhcpSubnetMask;
                    this.GateWay = ethernet.DhcpGateway;
                }
            }
        }

        /// <summary>
        /// 选择DHCP
        /// </summary>
        public void SelectedDHCP()
        {
            // Reads IsSelectedDHCP as it stands when the command runs and loads the matching
            // address set from the latest snapshot; a missing snapshot or adapter leaves the
            // fields unchanged. Switching to static shows the stored static values, discarding any
            // typed ones.
            NngEthernets nngEthernets = CommunicationAPI.NngEthernets;
            var ethernet = nngEthernets?.Enthernets.FirstOrDefault(o => o.AdapterName == _AdapterName);
            if (ethernet != null)
            {
                if (this.IsSelectedDHCP)
                {
                    this.IPAddress = ethernet.DhcpIpAddress;
                    this.SubnetMask = ethernet.DhcpSubnetMask;
                    this.GateWay = ethernet.DhcpGateway;
                }
                else
                {
                    this.IPAddress = ethernet.IpAddress;
                    this.SubnetMask = ethernet.SubnetMask;
                    this.GateWay = ethernet.Gateway;
                }
            }
        }

        private void SetIPAddress()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            // The keyboard opens with the current value; only an explicit true result replaces it,
            // so cancelling leaves the field unchanged. Nothing reaches the device until Save.
            DigitalKeyboard window = new DigitalKeyboard(LanResource["LAN_IPAddress"].ToString(), this.IPAddress);
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                this.IPAddress = window.ReturnValue;
            }
        }

        private void SetSubnetMask()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            // Same flow as SetIPAddress, for the subnet mask.
            DigitalKeyboard window = new DigitalKeyboard(LanResource["LAN_Netmask"].ToString(), this.SubnetMask);
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                this.SubnetMask = window.ReturnValue;
            }
        }

        private void SetGateWay()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;
            // Same flow as SetIPAddress, for the gateway.
            DigitalKeyboard window = new DigitalKeyboard(LanResource["LAN_Gateway"].ToString(), this.GateWay);
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                this.GateWay = window.ReturnValue;
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        private void SaveData()
        {
            // Sends the same request as Save, but synchronously on the calling thread, and reports
            // only a failure.
            NngSetEthernet setEthernet = new NngSetEthernet();
            setEthernet.AdapterName = this._AdapterName;
            setEthernet.IsSelectedDHCP = this.IsSelectedDHCP;
            setEthernet.IPAddress = this.IPAddress;
            setEthernet.SubnetMask = this.SubnetMask;
            setEthernet.Gateway = this.GateWay;

            if (!CommunicationAPI.SetEthernet(setEthernet))
            {
                LanguageResource LanResource = LanguageHelper.LanguageResource;

                InformationDialog inform = new InformationDialog(LanResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanResource["LAN_Save"], LanResource["LAN_Failed"] }), false);
                inform.ShowDialog();
                return;
            }
        }
        /// <summary>
        /// As an async void override, this keeps the UI thread free while SetEthernet runs on the
        /// thread pool; the await resumes on the UI thread to clear IsLoading.
        /// </summary>
        public async override void Save()
        {
            //异步保存
            IsLoading = true;
            await Task.Run(() =>
            {
                // The bound properties are read on the worker thread at the moment the task runs.
                NngSetEthernet setEthernet = new NngSetEthernet();
                setEthernet.AdapterName = this._AdapterName;
                setEthernet.IsSelectedDHCP = this.IsSelectedDHCP;
                setEthernet.IPAddress = this.IPAddress;
                setEthernet.SubnetMask = this.SubnetMask;
                setEthernet.Gateway = this.GateWay;

                if (CommunicationAPI.SetEthernet(setEthernet))
                {
                    // WPF windows must be created on the UI thread, so the result dialog goes
                    // through the dispatcher. Invoke waits for the modal dialog to close, so
                    // IsLoading stays true until the user dismisses it.
                    Application.Current.Dispatcher.Invoke(() => {
                        LanguageResource LanResource = LanguageHelper.LanguageResource;
                        InformationDialog inform = new InformationDialog(LanResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanResource["LAN_Save"], LanResource["LAN_Successful"] }), true);
                        inform.ShowDialog();
                        return;
                    });
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() => {
                        LanguageResource LanResource = LanguageHelper.LanguageResource;
                        InformationDialog inform = new InformationDialog(LanResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanResource["LAN_Save"], LanResource["LAN_Failed"] }), false);
                        inform.ShowDialog();
                        return;
                    });
                }
            });
            IsLoading = false;

        }

        public override void GoBack()
        {
            // Unsubscribed before closing so later snapshots no longer reach this instance.
            CommunicationAPI.NngEthernetsReceived -= RefreshEthernet;
            base.RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            CommunicationAPI.NngEthernetsReceived -= RefreshEthernet;
            base.GoHomepage();
        }

    }
}

/*
 * Lets the user switch the device's cloud client on or off, shows whether it is online and which
 * organisation and tenant it is bound to, and stores those choices when the window closes. The
 * constructor registers RefreshGroupHandle as ClientWrapper.RefreshGroupAction before
 * InitCloudSetting runs. InitCloudSetting then loads the stored setting and the product serial and
 * product ID from CommunicationAPI and SystemAPI. Enabling goes through EnableCloudService, which
 * starts the client off the UI thread with SN and ProductID and then queries the organisation;
 * group and tenant names are copied in only from a successful MQResult message. Without an
 * Ethernet or Wi-Fi link, Enable is forced back to false.
 */
using Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.CloudClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class CloudServiceViewModel : WindowViewModelMainBase
    {
        private bool _IsRefresh = false;
        public bool IsRefresh
        {
            get { return _IsRefresh; }
            set
            {
                SetProperty(ref _IsRefresh, value);
            }
        }

        private string SN { get; set; } = string.Empty;
        private string ProductID { get; set; } = string.Empty;

        private CloudServiceSetting _CloudServiceInfo;
        public CloudServiceSetting CloudServiceInfo
        {
            get => _CloudServiceInfo;
            set
            {
                SetProperty(ref _CloudServiceInfo, value);
            }
        }

        public ICommand ChangeEnabledCommand { get; private set; }
        public ICommand CheckGroupListCommand { get; private set; }

        public CloudServiceViewModel()
        {
            ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            CheckGroupListCommand = new RelayCommand(CheckGroupList);
            ClientWrapper.RefreshGroupAction = RefreshGroupHandle;
            InitCloudSetting();
        }

        /// <summary>
        /// Enable is flipped first and then checked. Turning it on with no network shows a warning
        /// and reverts it to false, so the client is not started; turning it off calls
        /// EnableCloudService(false) straight away.
        /// </summary>
        private void ChangeEnabled()
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            CloudServiceInfo.Enable = !CloudServiceInfo.Enable;
            if (!CommunicationAPI.IsEthernetOrWifiConnect && CloudServiceInfo.Enable)
            {
                WarningInfoDialog warningInfoDialog = new WarningInfoDialog(language["LAN_Warning"], language["LAN_ConnetNetAndRetry"], true);
                warningInfoDialog.ShowDialog();
                CloudServiceInfo.Enable = false;
            }
            else
            {
                IsRefresh = true;
                EnableCloudService(CloudServiceInfo.Enable);
                IsRefresh = false;
            }
        }

        /// <summary>
        /// CloudServiceInfo is always replaced, so it is non-null even when either query returns
        /// null. In that case SN and ProductID stay empty, the stored Enable is not read, and no
        /// group query is sent.
        /// </summary>
        private void InitCloudSetting()
        {
            var cloudService = CommunicationAPI.GetCloudService();
            var productinfo = SystemAPI.GetProductInfo();
            CloudServiceInfo = new CloudServiceSetting();
            if (cloudService != null && productinfo != null)
            {
                SN = productinfo.Host.SN;
                ProductID = productinfo.Host.ProductID;
                CloudServiceInfo.IsConnected = ClientWrapper.IsOnline;
                CloudServiceInfo.Enable = cloudService.Enable;
                RefreshGroup();
            }
            if (!CommunicationAPI.IsEthernetOrWifiConnect) CloudServiceInfo.Enable = false;
            if (CloudServiceInfo.Enable)
            {
                EnableCloudService(CloudServiceInfo.Enable);
            }
        }

        /// <summary>
        /// Enabling runs ClientWrapper.Enable on the thread pool; the code after the await reads
        /// IsOnline and queries the organisation once that call has finished. Disabling calls
        /// OffOline only when the client reports itself online.
        /// </summary>
        private async void EnableCloudService(bool enable)
        {
            if (enable)
            {
                await Task.Run(() =>
                {
                    ClientWrapper.Enable(SN, ProductID);
                });
                CloudServiceInfo.IsConnected = ClientWrapper.IsOnline;
                RefreshGroup();
            }
            else
            {
                if (ClientWrapper.IsOnline) ClientWrapper.OffOline();
            }
        }

        /// <summary>
        /// Decodes param.Message as an MQResult; a null result or any code other than Success
        /// leaves Group and Tenant at their previous values.
        /// </summary>
        private void RefreshGroupHandle(MqttSubscribeParm param)
        {
            var res = MQResult.Parser.ParseFrom(param.Message);
            if (res != null)
            {
                if (res.Code == MQResultCode.Success)
                {
                    CloudServiceInfo.Group = res.DeviceBindingInfo.OrgName;
                    CloudServiceInfo.Tenant = res.DeviceBindingInfo.TenantName;
                }
            }
        }

        private void RefreshGroup()
        {
            ClientWrapper.QueryOrg();
        }

        /// <summary>
        /// The group list opens modally with the serial and current names, and the organisation is
        /// queried again after it closes.
        /// </summary>
        private void CheckGroupList()
        {
            CloudGroupListWindow window = new CloudGroupListWindow(SN, CloudServiceInfo.Group, CloudServiceInfo.Tenant);
            window.ShowDialog();
            RefreshGroup();
        }

        /// <summary>
        /// Writes the final Enable, Group and Tenant back through CommunicationAPI before the base
        /// close handling runs.
        /// </summary>
        public override void OnClosed(EventArgs e)
        {
            //保存配置
            CommunicationAPI.SetCloudService(new IXVOTRA.NngComm.BusinessModel.SysData.NngCloudService()
            {
                Enable = CloudServiceInfo.Enable,
                GroupName = CloudServiceInfo.Group,
                TenantName = CloudServiceInfo.Tenant
            });
            base.OnClosed(e);
        }
    }

    /// <summary>
    /// 云服务
    /// </summary>
    public class CloudServiceSetting : ObservableObject
    {
        private bool _Enable = false;
        /// <summary>
        /// 云服务是否开启
        /// </summary>
        public bool Enable
        {
            get { return _Enable; }
            set { SetProperty(ref _Enable, value); }
        }

        private bool _IsConnected = false;
        /// <summary>
        /// 是否连接
        /// </summary>
        public bool IsConnected
        {
            get => _IsConnected;
            set
            {
                SetProperty(ref _IsConnected, value);
                // The icon key is reassigned on every set, even when the value is unchanged;
                // ConnectImageSource stays null until IsConnected is first assigned.
                ConnectImageSource = _IsConnected ? "CloudServise_Connect_DrawingImage" : "CloudServise_Unconnect_DrawingImage";
            }
        }

        private string _ConnectImageSource;
        /// <summary>
        /// 是否连接图标
        /// </summary>
        public string ConnectImageSource
        {
            get => _ConnectImageSource;
            set { SetProperty(ref _ConnectImageSource, value); }
        }

        private string _Group = string.Empty;
        /// <summary>
        /// 组织名称
        /// </summary>
        public string Group
        {
            get { return _Group; }
            set { SetProperty(ref _Group, value); }
        }

        private string _Tenant = string.Empty;
        /// <summary>
        /// 租户名称
        /// </summary>
        public string Tenant
        {
            get => _Tenant;
            set { SetProperty(ref _Tenant, value); }
        }
    }
}

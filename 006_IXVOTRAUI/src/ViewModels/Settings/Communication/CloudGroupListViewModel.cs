/*
 * Shows the cloud group and tenant that the device with serial SN is bound to, and handles binding
 * and unbinding. The constructor builds a 300×300 QR code from SN and registers three callbacks on
 * ClientWrapper. It also wires commands for delete, refresh, QR toggling and exit. RefreshGroup
 * only asks ClientWrapper.QueryOrg. CloudGroup and CloudTenant change only when RefreshGroupHandle
 * receives a successful MQResult. On close, the current group and tenant are written back through
 * CommunicationAPI.SetCloudService.
 */
using Base;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.CloudClient;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.NngClient.API;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;



namespace IXVOTRA.UI.ViewModels.Settings.Communication
{
    public class CloudGroupListViewModel : WindowViewModelMainBase
    {
        private string _CloudGroup;
        private string _CloudTenant;
        private bool _IsShowQRcode = false;
        /// <summary>
        /// Serial passed in by the caller; it is the only variable part of the QR payload built in
        /// InitialQRCode.
        /// </summary>
        private string SN { get; set; } = string.Empty;
        public ICommand DeleteGroupCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        public ICommand ShowQRcodeCommand { get; private set; }
        
        public ICommand ExitCommand { get; private set; }
        public ICommand HideQRcodeCommand { get; private set; }

        public string CloudGroup
        {
            get { return _CloudGroup; }
            set { SetProperty(ref _CloudGroup, value); }
        }

        public string CloudTenant
        {
            get { return _CloudTenant; }
            set { SetProperty(ref _CloudTenant, value); }
        }

        public bool IsShowQRcode
        {
            get { return _IsShowQRcode; }
            set { SetProperty(ref _IsShowQRcode, value); }
        }
        private System.Windows.Media.ImageSource _QRcodeSource;
        public System.Windows.Media.ImageSource QRcodeSource
        {
            get { return _QRcodeSource; }
            set { SetProperty(ref _QRcodeSource, value); }
        }



        public CloudGroupListViewModel(string sn,string group, string tenant)
        {
            SN = sn;
            CloudTenant = tenant;
            CloudGroup = group;
            DeleteGroupCommand = new RelayCommand(DeleteGroup);
            RefreshCommand = new RelayCommand(RefreshGroup);
            ShowQRcodeCommand = new RelayCommand(ShowQRcode);
            HideQRcodeCommand = new RelayCommand(HideQRcode);
            ExitCommand = new RelayCommand(Exit);
            // These are assignments, not subscriptions, so each new instance replaces whatever
            // handlers an earlier instance set on ClientWrapper.
            ClientWrapper.BindingVerifyAction = BindingVerify;
            ClientWrapper.UnBindAction = UnBindGroupHandle;
            ClientWrapper.RefreshGroupAction = RefreshGroupHandle;
            // Runs after SN is set, because the QR payload is built from SN.
            InitialQRCode();
        }

        private void Exit()
        {
            RaiseCloseRequest(false);
        }
        private void InitialQRCode()
        {
            // The payload is this fixed prefix followed by SN, so an empty SN still yields a valid
            // code that holds only the prefix.
            string qrStr = "/p?Id=" + SN;
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Height = 300,
                    Width = 300,
                }
            };
            var encoded = writer.Write(qrStr);

            // The pixel data is 32-bit BGRA, so each row is Width × 4 bytes long. For a
            // 300-pixel-wide code, the stride is 1200.
            BitmapSource bitmapSource = BitmapSource.Create(encoded.Width, encoded.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null, encoded.Pixels, encoded.Width * 4);
            QRcodeSource = bitmapSource;
        }
        private void HideQRcode()
        {
            IsShowQRcode = false;
            // Hiding the QR code also re-queries the organisation, so a binding made while the
            // code was shown gets picked up.
            RefreshGroup();
        }
        private void BindingVerify(MqttSubscribeParm param)
        {
            Base.MQRequest mQRequest = MQRequest.Parser.ParseFrom(param.Message);
            // Dispatcher.Invoke runs the dialog on the UI thread and blocks this callback until
            // the user answers. The answer is then sent back with the same param.
            Application.Current.Dispatcher.Invoke(() =>
            {

                var language = LanguageHelper.LanguageResource;
                var w = new QuestionDialog(language[LanguageConstant.LAN_Tip], language[LanguageConstant.LAN_bindGroupWarn], "", "");
                var OK = w.ShowDialog().Value;
                ClientWrapper.ConfirmBinding(param, OK);
                RefreshGroup();
            });
        }
        /// <summary>
        /// Reacts to an unbind reply; only a Success code triggers a new query, and other codes are
        /// ignored.
        /// </summary>
        private void UnBindGroupHandle(MqttSubscribeParm param)
        {
            MQResult mQResult = MQResult.Parser.ParseFrom(param.Message);
            if (mQResult != null)
            {
                if (mQResult.Code == MQResultCode.Success)
                {
                    RefreshGroup();
                }
            }
        }
        /// <summary>
        /// Only place that changes CloudGroup and CloudTenant after construction; both come from
        /// DeviceBindingInfo of a successful reply.
        /// </summary>
        private void RefreshGroupHandle(MqttSubscribeParm param)
        {
            MQResult mQResult = MQResult.Parser.ParseFrom(param.Message);
            if (mQResult != null)
            {
                if (mQResult.Code == MQResultCode.Success)
                {
                    CloudGroup = mQResult.DeviceBindingInfo.OrgName;
                    CloudTenant = mQResult.DeviceBindingInfo.TenantName;
                }
            }
        }

        private void DeleteGroup()
        {
            {
                var language = LanguageHelper.LanguageResource;
                var w = new QuestionDialog(language[LanguageConstant.LAN_Tip], language[LanguageConstant.LAN_UnbindGroupWarn], "", "");
                var OK = w.ShowDialog().Value;
                if (OK)
                    ClientWrapper.Unbind();
                // Re-queries whether or not the user confirmed, so the displayed group reflects
                // the current server state either way.
                RefreshGroup();
            }
        }
        private void RefreshGroup()
        {
            ClientWrapper.QueryOrg();
        }
        private void ShowQRcode()
        {
            IsShowQRcode = !IsShowQRcode;
        }

        /// <summary>
        /// Persists the group and tenant shown at close time with Enable set to true, however the
        /// window was closed, then lets the base class finish closing.
        /// </summary>
        public override void OnClosed(EventArgs e)
        {
            NngCloudService cloud = new NngCloudService
            {
                Enable = true,
                GroupName = CloudGroup,
                TenantName = CloudTenant
            };
            CommunicationAPI.SetCloudService(cloud);
            base.OnClosed(e);
        }
    }
}

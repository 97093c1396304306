/*
 * Shows the live on/off state of six expansion interface outputs and lets the user flip any of
 * them. The constructor subscribes ReceiveLiveData to ControllerAPI.LiveDataReceived, and GoBack
 * removes that subscription. Each update copies the controller's flags into LiveData and rewrites
 * six status strings. ClickInterface reads the last received flag for the chosen output and asks
 * SystemAPI to set the opposite value. The shown text changes only when a later live update
 * reports the new state.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using CommunityToolkit.Mvvm.Input;

using Window = System.Windows.Window;

using Configuration;

using Framework;

using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.NngComm.BusinessModel;

namespace IXVOTRA.UI.ViewModels.Backup
{
    /// <summary>
    /// Holds the latest received interface flags in LiveData. ClickInterface bases each toggle
    /// request on those flags.
    /// </summary>
    public class InterfaceTestViewModel : WindowViewModelBase
    {
        #region 属性

        private string _Title;

        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value, nameof(Title));
        }

        private string _VENTStatusText = string.Empty;

        public string VENTStatusText
        {
            get => _VENTStatusText;
            set => SetProperty(ref _VENTStatusText, value, nameof(VENTStatusText));
        }

        private string _DRV1StatusText = string.Empty;

        public string DRV1StatusText
        {
            get => _DRV1StatusText;
            set => SetProperty(ref _DRV1StatusText, value, nameof(DRV1StatusText));
        }

        private string _DRV2StatusText = string.Empty;

        public string DRV2StatusText
        {
            get => _DRV2StatusText;
            set => SetProperty(ref _DRV2StatusText, value, nameof(DRV2StatusText));
        }

        private string _DO1StatusText = string.Empty;

        public string DO1StatusText
        {
            get => _DO1StatusText;
            set => SetProperty(ref _DO1StatusText, value, nameof(DO1StatusText));
        }

        private string _DO2StatusText = string.Empty;

        public string DO2StatusText
        {
            get => _DO2StatusText;
            set => SetProperty(ref _DO2StatusText, value, nameof(DO2StatusText));
        }

        private string _DO3StatusText = string.Empty;

        public string DO3StatusText
        {
            get => _DO3StatusText;
            set => SetProperty(ref _DO3StatusText, value, nameof(DO3StatusText));
        }

        private LiveData _LiveData= new ();

        public LiveData LiveData
        {
            get => _LiveData;
            set => SetProperty(ref _LiveData, value, nameof(LiveData));
        }

        #endregion

        #region ICommand

        /// <summary>
        /// 接口选择
        /// </summary>
        public IRelayCommand<string> ClickInterfaceCommand { get; private set; }

        #endregion
        /// <summary>
        /// The handler is registered once per instance and removed only in GoBack.
        /// </summary>
        public InterfaceTestViewModel()
        {
            ClickInterfaceCommand = new RelayCommand<string>(ClickInterface);
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Copies eight flags, including DC24V and Switch, but builds text for only six of them. A
        /// true flag shows the LAN_CloseSwitch text and false shows LAN_OpenSwitch; for example,
        /// DRV1 true gives the close-switch text.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.LiveData.ExpansionInterfaceStatus.Vent = liveData.ExtendInterfaceStatus.Vent;
            this.LiveData.ExpansionInterfaceStatus.DRV1 = liveData.ExtendInterfaceStatus.DRV1;
            this.LiveData.ExpansionInterfaceStatus.DRV2 = liveData.ExtendInterfaceStatus.DRV2;
            this.LiveData.ExpansionInterfaceStatus.DO1 = liveData.ExtendInterfaceStatus.DO1;
            this.LiveData.ExpansionInterfaceStatus.DO2 = liveData.ExtendInterfaceStatus.DO2;
            this.LiveData.ExpansionInterfaceStatus.DO3 = liveData.ExtendInterfaceStatus.DO3;
            this.LiveData.ExpansionInterfaceStatus.DC24V = liveData.ExtendInterfaceStatus.DC24V;
            this.LiveData.ExpansionInterfaceStatus.Switch = liveData.ExtendInterfaceStatus.Switch;

            var language = LanguageHelper.LanguageResource;
            VENTStatusText = this.LiveData.ExpansionInterfaceStatus.Vent ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
            DRV1StatusText = this.LiveData.ExpansionInterfaceStatus.DRV1 ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
            DRV2StatusText = this.LiveData.ExpansionInterfaceStatus.DRV2 ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
            DO1StatusText = this.LiveData.ExpansionInterfaceStatus.DO1 ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
            DO2StatusText = this.LiveData.ExpansionInterfaceStatus.DO2 ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
            DO3StatusText = this.LiveData.ExpansionInterfaceStatus.DO3 ? language["LAN_CloseSwitch"] : language["LAN_OpenSwitch"];
        }

        #region 重写
        /// <summary>
        /// Unsubscribes before base.GoBack, so the handler is released when the screen is left.
        /// </summary>
        public override void GoBack()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoBack();
        }
        #endregion
        /// <summary>
        /// The command parameter must be an ExtendInterfaceType member name. Enum.Parse here is
        /// case-sensitive and throws ArgumentException for an unknown name. CPS reads the Vent
        /// flag. A type with no case keeps value false, so the request sent is true. Before any
        /// live data arrives, the flags keep the defaults of a new LiveData.
        /// </summary>
        private void ClickInterface(string strInterfaceType)
        {
            ExtendInterfaceType type = (ExtendInterfaceType)Enum.Parse(typeof(ExtendInterfaceType), strInterfaceType);
           
            bool isSuccess = false;
            bool value = false;
            switch (type)
            {
                case ExtendInterfaceType.CPS:
                    value = this.LiveData.ExpansionInterfaceStatus.Vent;
                    break;
                case ExtendInterfaceType.DRV1:
                    value = this.LiveData.ExpansionInterfaceStatus.DRV1;
                    break;
                case ExtendInterfaceType.DRV2:
                    value = this.LiveData.ExpansionInterfaceStatus.DRV2;
                    break;
                case ExtendInterfaceType.DO1:
                    value = this.LiveData.ExpansionInterfaceStatus.DO1;
                    break;
                case ExtendInterfaceType.DO2:
                    value = this.LiveData.ExpansionInterfaceStatus.DO2;
                    break;
                case ExtendInterfaceType.DO3:
                    value = this.LiveData.ExpansionInterfaceStatus.DO3;
                    break;
            }
            // Requests the inverse of the cached flag; the cached flag is not updated here. A
            // false result shows a setting-failed dialog, and a true result waits for the next
            // live update.
            isSuccess = SystemAPI.SetExtendInterfaceDOIsOn(type,!value);
            if (!isSuccess)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new(language["LAN_Setting"],
                    CombineMultiLanguage(new List<string>() { language["LAN_Setting"], language["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
        }
    }
}

/*
 * Mirrors the controller's extension-interface status into a bindable LiveData and provides
 * commands to edit one interface's settings, open a test window and reset the interface options.
 * The constructor subscribes ReceiveLiveData to ControllerAPI.LiveDataReceived. GoBack and
 * GoHomepage detach it for good, while ControlCenter and the two dialog commands detach it only
 * while the other screen or dialog runs and attach it again afterwards. Each frame copies the
 * on/off flags, picks the switch text and translates every output mode through GetInterfaceMode.
 */
using System;
using System.Collections.Generic;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using Configuration;
using CommunityToolkit.Mvvm.Input;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class ExpansionInterfaceViewModel : WindowViewModelBase
    {
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        private string _SwitchStatusText = string.Empty;

        public string SwitchStatusText
        {
            get => _SwitchStatusText;
            set => SetProperty(ref _SwitchStatusText, value);
        }

        /// <summary>
        /// ReceiveLiveData never replaces this instance; it writes into its nested
        /// ExpansionInterfaceStatus field by field, so bindings keep pointing at the same object.
        /// </summary>
        private LiveData _LiveData = new LiveData();

        public LiveData LiveData
        {
            get => _LiveData;
            set => SetProperty(ref _LiveData, value);
        }

        public IRelayCommand<string> OpenInterfaceSettingCommand { get; private set; }
        public IRelayCommand ResetCommand { get; private set; }
        public IRelayCommand TestCommand { get; private set; }

        public ExpansionInterfaceViewModel()
        {
            OpenInterfaceSettingCommand = new RelayCommand<string>(OpenInterfaceSetting);
            ResetCommand = new RelayCommand(Reset);
            TestCommand = new RelayCommand(Test);

            // The overrides and dialog commands below rely on -= removing this same delegate, so
            // every detach there is paired with a later += unless the page is being left.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            LiveData.ExpansionInterfaceStatus.Vent = liveData.ExtendInterfaceStatus.Vent;
            LiveData.ExpansionInterfaceStatus.DRV1 = liveData.ExtendInterfaceStatus.DRV1;
            LiveData.ExpansionInterfaceStatus.DRV2 = liveData.ExtendInterfaceStatus.DRV2;
            LiveData.ExpansionInterfaceStatus.DO1 = liveData.ExtendInterfaceStatus.DO1;
            LiveData.ExpansionInterfaceStatus.DO2 = liveData.ExtendInterfaceStatus.DO2;
            LiveData.ExpansionInterfaceStatus.DO3 = liveData.ExtendInterfaceStatus.DO3;
            LiveData.ExpansionInterfaceStatus.DC24V = liveData.ExtendInterfaceStatus.DC24V;
            LiveData.ExpansionInterfaceStatus.Switch = liveData.ExtendInterfaceStatus.Switch;
            // The text follows the Switch flag just copied: true picks the LAN_CloseSwitch
            // resource and false picks LAN_OpenSwitch.
            SwitchStatusText = LiveData.ExpansionInterfaceStatus.Switch ? LanguageHelper.LanguageResource["LAN_CloseSwitch"] : LanguageHelper.LanguageResource["LAN_OpenSwitch"];

            // Each output's mode arrives as an ExtendInterfaceOutputMode and is translated
            // separately, one GetInterfaceMode call per output.
            LiveData.ExpansionInterfaceStatus.VentMode = GetInterfaceMode(liveData.ExtendInterfaceStatus.VentMode);
            LiveData.ExpansionInterfaceStatus.DRV1Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DRV1Mode);
            LiveData.ExpansionInterfaceStatus.DRV2Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DRV2Mode);
            LiveData.ExpansionInterfaceStatus.DO1Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO1Mode);
            LiveData.ExpansionInterfaceStatus.DO2Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO2Mode);
            LiveData.ExpansionInterfaceStatus.DO3Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO3Mode);
        }

        private ExpansionInterfaceMode GetInterfaceMode(ExtendInterfaceOutputMode mode)
        {
            // RefreshList runs before every lookup, so with six outputs it runs six times per
            // received frame.
            ExpansionInterfaceMode.RefreshList();
            // Any mode without a case below stays Unknown; note that PVReset maps to ZeroMode
            // rather than to a same-named mode.
            var temp = ExpansionInterfaceMode.Unknown;
            switch (mode)
            {
                case ExtendInterfaceOutputMode.Switch:
                    temp = ExpansionInterfaceMode.SwitchMode;
                    break;
                case ExtendInterfaceOutputMode.Window:
                    temp = ExpansionInterfaceMode.WindowMode;
                    break;
                case ExtendInterfaceOutputMode.Status:
                    temp = ExpansionInterfaceMode.StatusMode;
                    break;
                case ExtendInterfaceOutputMode.Manual:
                    temp = ExpansionInterfaceMode.ManualMode;
                    break;
                case ExtendInterfaceOutputMode.PVReset:
                    temp = ExpansionInterfaceMode.ZeroMode;
                    break;
            }
            return temp;
        }

        public override void ControlCenter()
        {
            // The handler is off while base.ControlCenter runs and is re-added afterwards; -= does
            // nothing when not subscribed, so starting from one subscription this ends with
            // exactly one.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.ControlCenter();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        public override void GoHomepage()
        {
            // Leaving the page detaches the handler without re-adding it, so this instance stops
            // receiving frames after navigation.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoHomepage();
        }

        public override void GoBack()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoBack();
        }

        private void OpenInterfaceSetting(string strInterfaceType)
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            // The command parameter must equal an ExtendInterfaceType member name; Enum.Parse here
            // is case-sensitive and throws for any other string.
            var type = (ExtendInterfaceType)Enum.Parse(typeof(ExtendInterfaceType), strInterfaceType);
            var interfaceSettingWindow = new InterfaceSettingWindow(type);
            // ShowDialog returns only when the settings window closes, so live updates stay paused
            // while it is open and resume on the next line.
            interfaceSettingWindow.ShowDialog();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void Test()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            var testDialog = new InterfaceTestWindow();
            testDialog.ShowDialog();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void Reset()
        {
            // Only a failed reset is reported; on success nothing is shown and the status stays as
            // last received until the next frame arrives.
            bool result = SystemAPI.SetExtendInterfaceOptionReset();
            if (!result)
            {
                LanguageResource lang = LanguageHelper.LanguageResource;
                var dialog = new InformationDialog(lang["LAN_Reset"], CombineMultiLanguage(new List<string> { lang["LAN_Reset"], lang["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
    }
}

/*
 * Shows the live state of the expansion interface outputs and opens dialogs to configure, test or
 * reset them. ReceiveLiveData, subscribed in the constructor, is the only path that fills the
 * bound LiveData. On each event it copies the raw status, converts each output's mode into an
 * ExpansionInterfaceMode, and refreshes the CPS, switch type and theme-dependent values. The
 * switch type text can also be refreshed on demand after its selection dialog closes, by pulling a
 * snapshot with ControllerAPI.GetLiveData.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using MaterialDesignThemes.Wpf;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using Framework;

namespace IXVOTRA.UI.ViewModels
{
    public class ExpansionInterfaceViewModel : WindowViewModelBase
    {
        private String _Title;
        public String Title
        {
            get { return _Title; }
            set { this.SetProperty(ref _Title, value); }
        }

        private string _SwitchStatusText = string.Empty;
        public string SwitchStatusText
        {
            get { return _SwitchStatusText; }
            set { this.SetProperty(ref _SwitchStatusText, value); }
        }

        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { this.SetProperty(ref _LiveData, value); }
        }

        /// <summary>
        /// The default is the light theme colour; ReceiveLiveData switches it to the dark value
        /// when UserConfig selects the dark theme.
        /// </summary>
        private string _SwitchTextColor = "#333333";
        public string SwitchTextColor
        {
            get { return _SwitchTextColor; }
            set { this.SetProperty(ref _SwitchTextColor, value); }
        }

        private string _CPSModeText = string.Empty;
        public string CPSModeText
        {
            get { return _CPSModeText; }
            set { this.SetProperty(ref _CPSModeText, value); }
        }

        /// <summary>
        /// CPSEnableAndTurnOn and CPSEnableAndTurnOff are exclusive: both are false unless the vent
        /// mode is CPS output, and then exactly one of them is true, depending on Vent.
        /// </summary>
        private bool _CPSEnableAndTurnOn;
        public bool CPSEnableAndTurnOn
        {
            get { return _CPSEnableAndTurnOn; }
            set { this.SetProperty(ref _CPSEnableAndTurnOn, value); }
        }

        private bool _CPSEnableAndTurnOff;
        public bool CPSEnableAndTurnOff
        {
            get { return _CPSEnableAndTurnOff; }
            set { this.SetProperty(ref _CPSEnableAndTurnOff, value); }
        }

        public IRelayCommand<string> OpenInterfaceSettingCommand { get; private set; }
        public IRelayCommand ResetCommand { get; private set; }
        public IRelayCommand TestCommand { get; private set; }
        public IRelayCommand OpenSwitchTypeCommand { get; private set; }

        public ExpansionInterfaceViewModel()
        {
            this.OpenInterfaceSettingCommand = new RelayCommand<string>(OpenInterfaceSetting);
            this.ResetCommand = new RelayCommand(Reset);
            this.TestCommand = new RelayCommand(Test);
            this.OpenSwitchTypeCommand = new RelayCommand(OpenSwitchType);

            // This is the single subscription; every method below that removes the handler either
            // adds it back or leaves the page.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            CPSEnableAndTurnOn = liveData.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.CPSOutput && liveData.ExtendInterfaceStatus.Vent;
            CPSEnableAndTurnOff = liveData.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.CPSOutput && !liveData.ExtendInterfaceStatus.Vent;

            // Copies field by field into the view's existing LiveData object instead of replacing
            // it, so bindings to ExpansionInterfaceStatus keep pointing at the same instance.
            this.LiveData.ExpansionInterfaceStatus.Vent = liveData.ExtendInterfaceStatus.Vent;
            this.LiveData.ExpansionInterfaceStatus.DRV1 = liveData.ExtendInterfaceStatus.DRV1;
            this.LiveData.ExpansionInterfaceStatus.DRV2 = liveData.ExtendInterfaceStatus.DRV2;
            this.LiveData.ExpansionInterfaceStatus.DO1 = liveData.ExtendInterfaceStatus.DO1;
            this.LiveData.ExpansionInterfaceStatus.DO2 = liveData.ExtendInterfaceStatus.DO2;
            this.LiveData.ExpansionInterfaceStatus.DO3 = liveData.ExtendInterfaceStatus.DO3;
            this.LiveData.ExpansionInterfaceStatus.DC24V = liveData.ExtendInterfaceStatus.DC24V;
            this.LiveData.ExpansionInterfaceStatus.Switch = liveData.ExtendInterfaceStatus.Switch;

            // The switch text is refreshed on each event, and OpenSwitchType also refreshes it
            // directly.
            RefreshSwitchType(liveData);         
            // CPS counts as connected exactly when the vent output runs in CPS output mode.
            this.CPSModeText = liveData.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.CPSOutput ? LanguageHelper.LanguageResource["LAN_Connected"] : LanguageHelper.LanguageResource["LAN_NotConnected"];

            this.LiveData.ExpansionInterfaceStatus.DRV1Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DRV1Mode);
            this.LiveData.ExpansionInterfaceStatus.DRV2Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DRV2Mode);

            this.LiveData.ExpansionInterfaceStatus.DO1Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO1Mode);
            this.LiveData.ExpansionInterfaceStatus.DO2Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO2Mode);
            this.LiveData.ExpansionInterfaceStatus.DO3Mode = GetInterfaceMode(liveData.ExtendInterfaceStatus.DO3Mode);

            // Recomputed on every event, so a theme change shows here at the next live data
            // update.
            this.SwitchTextColor = UserConfig.Instance.Theme == ThemeType.Dark ? "#F7F7F7" : "#333333";
        }

        /// <summary>
        /// None maps to ManualOutput, and any mode without a case below yields Unknown.
        /// </summary>
        private ExpansionInterfaceMode GetInterfaceMode(ExtendInterfaceOutputMode mode)
        {
            // Runs on each call, which means five times per live data event, once for each of
            // DRV1, DRV2, DO1, DO2 and DO3.
            ExpansionInterfaceMode.RefreshList();

            ExpansionInterfaceMode selectedMode = ExpansionInterfaceMode.Unknown;
            switch (mode)
            {
                case ExtendInterfaceOutputMode.None:
                    selectedMode = ExpansionInterfaceMode.ManualOutput;
                    break;
                case ExtendInterfaceOutputMode.VacuumPump:
                    selectedMode = ExpansionInterfaceMode.VacuumPumpControlOutput;
                    break;
                case ExtendInterfaceOutputMode.CPSOutput:
                    selectedMode = ExpansionInterfaceMode.CPSControlOutput;
                    break;
                case ExtendInterfaceOutputMode.Status:
                    selectedMode = ExpansionInterfaceMode.StatusOutput;
                    break;
                case ExtendInterfaceOutputMode.RemoteControl:
                    selectedMode = ExpansionInterfaceMode.RemoteControl;
                    break;
                case ExtendInterfaceOutputMode.PositiveSupply:
                    selectedMode = ExpansionInterfaceMode.SupplySwitch;
                    break;
                case ExtendInterfaceOutputMode.ReciprocationControl:
                    selectedMode = ExpansionInterfaceMode.ReciprocationControl;
                    break;
            }

            return selectedMode;
        }

        /// <summary>
        /// Navigation detaches the live data handler for the duration of the base call and
        /// re-attaches it afterwards. This avoids updates while navigating and keeps exactly one
        /// subscription. The same pattern is used in the dialogs below; GoHomepage and GoBack
        /// leave the page, so they only detach it.
        /// </summary>
        public override void ControlCenter()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.ControlCenter();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        public override void GoHomepage()
        {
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

            ExtendInterfaceType interfaceType = (ExtendInterfaceType)Enum.Parse(typeof(ExtendInterfaceType), strInterfaceType);

            // Only the three DO outputs open the full InterfaceSettingWindow; every other
            // interface type uses the simple window.
            if (interfaceType == ExtendInterfaceType.DO1 ||
                interfaceType == ExtendInterfaceType.DO2 ||
                interfaceType == ExtendInterfaceType.DO3
                )
            {
                InterfaceSettingWindow window = new InterfaceSettingWindow(interfaceType);
                window.ShowDialog();
            }
            else
            {
                SimpleInterfaceSettingWindow simpleWindow = new SimpleInterfaceSettingWindow(interfaceType);
                simpleWindow.ShowDialog();
            }

            // Reattached only after the modal dialog returns, so status updates resume once the
            // setting window is closed.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// The handler stays detached while the test window is open and is attached again when it
        /// closes.
        /// </summary>
        private void Test()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            InterfaceTestWindow window = new InterfaceTestWindow();
            window.ShowDialog();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Reset leaves live updates running; success is silent, and only a failed SystemAPI call
        /// shows a dialog.
        /// </summary>
        private void Reset()
        {
            bool result = SystemAPI.SetExtendInterfaceOptionReset();
            if (!result)
            {
                LanguageResource lan = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(lan["LAN_Reset"], CombineMultiLanguage(new List<string> { lan["LAN_Reset"], lan["LAN_Failed"] }));
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 打开选择切换类型的界面
        /// </summary>
        private void OpenSwitchType()
        {
            SelectSwitchTypeWindow window = new SelectSwitchTypeWindow();
            window.ShowDialog();
            // The live data handler stays attached during this dialog; afterwards a fresh snapshot
            // from GetLiveData updates the switch text without waiting for the next event.
            RefreshSwitchType(ControllerAPI.GetLiveData());
        }

        private void RefreshSwitchType(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // Only the three listed categories set the text; any other category keeps the previous
            // SwitchStatusText, which starts out empty.
            switch (liveData.PressureSwitchCategory)
            {
                case Obdalio.Core.Switch.SwitchCategory.MechanicalSwitch:
                    this.SwitchStatusText = LanguageHelper.LanguageResource["LAN_MechanicalSwitch"];
                    break;
                case Obdalio.Core.Switch.SwitchCategory.ElectronicNpn:
                    this.SwitchStatusText = LanguageHelper.LanguageResource["LAN_ElectronicSwitchNPN"];
                    break;
                case Obdalio.Core.Switch.SwitchCategory.ElectronicPnp:
                    this.SwitchStatusText = LanguageHelper.LanguageResource["LAN_ElectronicSwitchPNP"];
                    break;
            }
           
        }
    }
}

/*
 * Mirrors the expansion-interface outputs reported in live data onto a test page and lets the user
 * toggle each output. The constructor subscribes ReceiveLiveData to
 * ControllerAPI.LiveDataReceived. On each event it copies the on/off flags into the bound LiveData
 * object, then derives a localized status text, a text color and an enabled flag for every output.
 * ClickInterface reads the stored flag for the chosen output and asks SystemAPI for the opposite
 * state, so it relies on at least one event having arrived to know the current state. GoBack and
 * GoHomepage switch the Vent output off when it is on and in manual mode, then detach the handler
 * before navigating.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using Framework;
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common;

namespace IXVOTRA.UI.ViewModels
{
    public class InterfaceTestViewModel : WindowViewModelBase
    {
        #region String

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value, nameof(Title)); }
        }

        /// <summary>
        /// Status texts start empty and are filled from the language resource on the first live
        /// data event. VENT, DRV1 and DRV2 get the on/off labels, and DO1 to DO3 get the
        /// closed/open switch labels.
        /// </summary>
        private string _VENTStatusText = string.Empty;
        public string VENTStatusText
        {
            get { return _VENTStatusText; }
            set { SetProperty(ref _VENTStatusText, value, nameof(VENTStatusText)); }
        }

        private string _DRV1StatusText = string.Empty;
        public string DRV1StatusText
        {
            get { return _DRV1StatusText; }
            set { SetProperty(ref _DRV1StatusText, value, nameof(DRV1StatusText)); }
        }

        private string _DRV2StatusText = string.Empty;
        public string DRV2StatusText
        {
            get { return _DRV2StatusText; }
            set { SetProperty(ref _DRV2StatusText, value, nameof(DRV2StatusText)); }
        }

        private string _DO1StatusText = string.Empty;
        public string DO1StatusText
        {
            get { return _DO1StatusText; }
            set { SetProperty(ref _DO1StatusText, value, nameof(DO1StatusText)); }
        }

        private string _DO2StatusText = string.Empty;
        public string DO2StatusText
        {
            get { return _DO2StatusText; }
            set { SetProperty(ref _DO2StatusText, value, nameof(DO2StatusText)); }
        }

        private string _DO3StatusText = string.Empty;
        public string DO3StatusText
        {
            get { return _DO3StatusText; }
            set { SetProperty(ref _DO3StatusText, value, nameof(DO3StatusText)); }
        }

        #endregion

        #region Object

        /// <summary>
        /// Holds the last received interface flags under ExpansionInterfaceStatus, while the
        /// incoming model names them ExtendInterfaceStatus. ReceiveLiveData overwrites the fields
        /// of this instance rather than replacing it. ClickInterface, GoBack and GoHomepage read
        /// it, so what they see is only as fresh as the last event.
        /// </summary>
        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value, nameof(LiveData)); }
        }

        /// <summary>
        /// Each color starts at the same string the handler uses for the off state, so an output
        /// shows as off until live data says otherwise.
        /// </summary>
        private string _VENTTextColor = "#788AAE";
        public string VENTTextColor
        {
            get { return _VENTTextColor; }
            set { SetProperty(ref _VENTTextColor, value, nameof(VENTTextColor)); }
        }

        private string _DRV1TextColor = "#788AAE";
        public string DRV1TextColor
        {
            get { return _DRV1TextColor; }
            set { SetProperty(ref _DRV1TextColor, value, nameof(DRV1TextColor)); }
        }

        private string _DRV2TextColor = "#788AAE";
        public string DRV2TextColor
        {
            get { return _DRV2TextColor; }
            set { SetProperty(ref _DRV2TextColor, value, nameof(DRV2TextColor)); }
        }

        private string _DO1TextColor = "#788AAE";
        public string DO1TextColor
        {
            get { return _DO1TextColor; }
            set { SetProperty(ref _DO1TextColor, value, nameof(DO1TextColor)); }
        }

        private string _DO2TextColor = "#788AAE";
        public string DO2TextColor
        {
            get { return _DO2TextColor; }
            set { SetProperty(ref _DO2TextColor, value, nameof(DO2TextColor)); }
        }

        private string _DO3TextColor = "#788AAE";
        public string DO3TextColor
        {
            get { return _DO3TextColor; }
            set { SetProperty(ref _DO3TextColor, value, nameof(DO3TextColor)); }
        }

        /// <summary>
        /// Enable flags start true and are recomputed on every event. An output is enabled only
        /// while the controller reports its mode as Manual. GoBack and GoHomepage also read
        /// VENTIsEnable to decide whether to switch Vent off.
        /// </summary>
        private bool _VENTIsEnable = true;
        public bool VENTIsEnable
        {
            get { return _VENTIsEnable; }
            set { SetProperty(ref _VENTIsEnable, value, nameof(VENTIsEnable)); }
        }

        private bool _DRV1IsEnable = true;
        public bool DRV1IsEnable
        {
            get { return _DRV1IsEnable; }
            set { SetProperty(ref _DRV1IsEnable, value, nameof(DRV1IsEnable)); }
        }

        private bool _DRV2IsEnable = true;
        public bool DRV2IsEnable
        {
            get { return _DRV2IsEnable; }
            set { SetProperty(ref _DRV2IsEnable, value, nameof(DRV2IsEnable)); }
        }

        private bool _DO1IsEnable = true;
        public bool DO1IsEnable
        {
            get { return _DO1IsEnable; }
            set { SetProperty(ref _DO1IsEnable, value, nameof(DO1IsEnable)); }
        }

        private bool _DO2IsEnable = true;
        public bool DO2IsEnable
        {
            get { return _DO2IsEnable; }
            set { SetProperty(ref _DO2IsEnable, value, nameof(DO2IsEnable)); }
        }

        private bool _DO3IsEnable = true;
        public bool DO3IsEnable
        {
            get { return _DO3IsEnable; }
            set { SetProperty(ref _DO3IsEnable, value, nameof(DO3IsEnable)); }
        }

        #endregion

        #region Command

        /// <summary>
        /// The parameter is an interface name that must parse as an ExtendInterfaceType member, for
        /// example "CPS" for the output shown as Vent.
        /// </summary>
        public IRelayCommand<string> ClickInterfaceCommand { get; private set; }

        #endregion

        #region Constructors

        public InterfaceTestViewModel()
        {
            ClickInterfaceCommand = new RelayCommand<string>(ClickInterface);
            // This subscription is paired with the removals in GoBack and GoHomepage.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        #endregion

        #region Method

        /// <summary>
        /// Runs once per live data event. The flags are copied first because the texts and colors
        /// below are derived from the copied LiveData values, while the enable flags are read
        /// straight from the incoming modes.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.ExpansionInterfaceStatus.Vent = liveData.ExtendInterfaceStatus.Vent;
            LiveData.ExpansionInterfaceStatus.DRV1 = liveData.ExtendInterfaceStatus.DRV1;
            LiveData.ExpansionInterfaceStatus.DRV2 = liveData.ExtendInterfaceStatus.DRV2;
            LiveData.ExpansionInterfaceStatus.DO1 = liveData.ExtendInterfaceStatus.DO1;
            LiveData.ExpansionInterfaceStatus.DO2 = liveData.ExtendInterfaceStatus.DO2;
            LiveData.ExpansionInterfaceStatus.DO3 = liveData.ExtendInterfaceStatus.DO3;
            // DC24V and Switch are copied but get no text, color or enable flag on this page.
            LiveData.ExpansionInterfaceStatus.DC24V = liveData.ExtendInterfaceStatus.DC24V;
            LiveData.ExpansionInterfaceStatus.Switch = liveData.ExtendInterfaceStatus.Switch;

            // Looked up on every event rather than kept in a field. Example: Vent true gives the
            // LAN_On text and the on color string; DO1 true gives LAN_CloseSwitch, and DO1 false
            // gives LAN_OpenSwitch with the off color.
            var currentLanResource = Configuration.LanguageHelper.LanguageResource;
            VENTStatusText= LiveData.ExpansionInterfaceStatus.Vent ? currentLanResource["LAN_On"] : currentLanResource["LAN_Off"];
            DRV1StatusText= LiveData.ExpansionInterfaceStatus.DRV1 ? currentLanResource["LAN_On"] : currentLanResource["LAN_Off"];
            DRV2StatusText= LiveData.ExpansionInterfaceStatus.DRV2 ? currentLanResource["LAN_On"] : currentLanResource["LAN_Off"];
            DO1StatusText = LiveData.ExpansionInterfaceStatus.DO1 ? currentLanResource["LAN_CloseSwitch"] : currentLanResource["LAN_OpenSwitch"];
            DO2StatusText = LiveData.ExpansionInterfaceStatus.DO2 ? currentLanResource["LAN_CloseSwitch"] : currentLanResource["LAN_OpenSwitch"];
            DO3StatusText = LiveData.ExpansionInterfaceStatus.DO3 ? currentLanResource["LAN_CloseSwitch"] : currentLanResource["LAN_OpenSwitch"];

            VENTTextColor = LiveData.ExpansionInterfaceStatus.Vent ? "#008F42" : "#788AAE";
            DRV1TextColor = LiveData.ExpansionInterfaceStatus.DRV1 ? "#008F42" : "#788AAE";
            DRV2TextColor = LiveData.ExpansionInterfaceStatus.DRV2 ? "#008F42" : "#788AAE";
            DO1TextColor = LiveData.ExpansionInterfaceStatus.DO1 ? "#008F42" : "#788AAE";
            DO2TextColor = LiveData.ExpansionInterfaceStatus.DO2 ? "#008F42" : "#788AAE";
            DO3TextColor = LiveData.ExpansionInterfaceStatus.DO3 ? "#008F42" : "#788AAE";

            // Example: DRV1Mode equal to Manual gives DRV1IsEnable true; any other mode gives
            // false.
            VENTIsEnable = liveData.ExtendInterfaceStatus.VentMode == Common.Enum.ExtendInterfaceOutputMode.Manual;
            DRV1IsEnable = liveData.ExtendInterfaceStatus.DRV1Mode == Common.Enum.ExtendInterfaceOutputMode.Manual;
            DRV2IsEnable = liveData.ExtendInterfaceStatus.DRV2Mode == Common.Enum.ExtendInterfaceOutputMode.Manual;
            DO1IsEnable = liveData.ExtendInterfaceStatus.DO1Mode == Common.Enum.ExtendInterfaceOutputMode.Manual;
            DO2IsEnable = liveData.ExtendInterfaceStatus.DO2Mode == Common.Enum.ExtendInterfaceOutputMode.Manual;
            DO3IsEnable = liveData.ExtendInterfaceStatus.DO3Mode == Common.Enum.ExtendInterfaceOutputMode.Manual;
        }

        /// <summary>
        /// Before leaving, turns off the output addressed as CPS, which this page shows as Vent.
        /// This happens only when that output is both reported on and in Manual mode. The call's
        /// result is not checked, so navigation continues either way.
        /// </summary>
        public override void GoBack()
        {
            if (VENTIsEnable && LiveData.ExpansionInterfaceStatus.Vent)
            {
                SystemAPI.SetExtendInterfaceDOIsOn(Common.Enum.ExtendInterfaceType.CPS, false);
            }
            // Detaching before the base navigation stops further events from updating the page
            // being left.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoBack();
        }

        /// <summary>
        /// Uses the same switch-off and detach sequence as GoBack, then navigates home.
        /// </summary>
        public override void GoHomepage()
        {
            if (VENTIsEnable && LiveData.ExpansionInterfaceStatus.Vent)
            {
                SystemAPI.SetExtendInterfaceDOIsOn(Common.Enum.ExtendInterfaceType.CPS, false);
            }
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoHomepage();
        }

        /// <summary>
        /// Toggles one output by reading its last known state and requesting the inverse. Example:
        /// DO2 last reported false leads to SetExtendInterfaceDOIsOn(DO2, true).
        /// </summary>
        private void ClickInterface(string strInterfaceType)
        {
            // Enum.Parse here is case-sensitive and throws for a name that is not an
            // ExtendInterfaceType member, so the command parameter must match a member name
            // exactly.
            var interfaceType = (IXVOTRA.Common.Enum.ExtendInterfaceType)Enum.Parse(typeof(IXVOTRA.Common.Enum.ExtendInterfaceType), strInterfaceType);
            bool optResult = false;
            bool interfaceStatus = false;
            // An enum value with no case here leaves interfaceStatus false, so the request is to
            // switch that output on.
            switch (interfaceType)
            {
                case IXVOTRA.Common.Enum.ExtendInterfaceType.CPS:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.Vent;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV1:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.DRV1;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV2:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.DRV2;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO1:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.DO1;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO2:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.DO2;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO3:
                    interfaceStatus = LiveData.ExpansionInterfaceStatus.DO3;
                    break;
            }
           
            // The new state is not written back to LiveData. The shown state changes only when a
            // later live data event reports it.
            optResult = SystemAPI.SetExtendInterfaceDOIsOn(interfaceType, !interfaceStatus);

            // On failure, a modal dialog titled LAN_Setting shows the combined setting/failed
            // message, and no retry is made.
            if (!optResult)
            {
                var currentLanResource = Configuration.LanguageHelper.LanguageResource;
                var settingFail = new InformationDialog(
                    currentLanResource["LAN_Setting"],
                    CombineMultiLanguage(new List<string>() { currentLanResource["LAN_Setting"], currentLanResource["LAN_Failed"] }),
                    false);
                settingFail.ShowDialog();
            }
        }

        #endregion
    }
}

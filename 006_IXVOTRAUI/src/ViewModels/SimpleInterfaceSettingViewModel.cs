/*
 * Edits the output mode of one expansion interface (CPS, DRV1 or DRV2) and saves it when the page
 * is left. The constructor stores the interface type and loads its option rows and current mode
 * from SystemAPI. The chosen mode is held in _CurrentInterfaceOutputMode and is sent to the
 * controller only by SaveSetting, which GoBack and GoHomepage call. For CPS with automatic
 * checking on, a background loop polls the controller every 500 ms and overwrites the pending mode
 * until the token source is cancelled on leaving. ExtendInterfaceOption is one selectable mode
 * row, and the converter turns a mode into its localized label.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System.Collections.ObjectModel;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using CommunityToolkit.Mvvm.ComponentModel;
using Framework;
using Configuration;
using System.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class SimpleInterfaceSettingViewModel : WindowViewModelMainBase
    {

        #region Field

        /// <summary>
        /// Fixed at construction. SaveSetting switches on it to choose which option type to send.
        /// </summary>
        private ExtendInterfaceType _ExtendInterfaceType;
        /// <summary>
        /// The pending mode. It is set from the loaded options, the option command, the CPS toggle
        /// and the poller, and written out by SaveSetting.
        /// </summary>
        private ExtendInterfaceOutputMode _CurrentInterfaceOutputMode;

        /// <summary>
        /// Cancelled by GoBack and GoHomepage. The poller checks it only at the start of each
        /// cycle, so one more sleep and read can follow the cancellation.
        /// </summary>
        private CancellationTokenSource _CPSCheckCancelTokenSource = new CancellationTokenSource();

        #endregion

        #region Property

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value, nameof(Title)); }
        }

        private ObservableCollection<ExtendInterfaceOption> _InterfaceOptionList= new ObservableCollection<ExtendInterfaceOption>();
        public ObservableCollection<ExtendInterfaceOption> InterfaceOptionList
        {
            get { return _InterfaceOptionList; }
            set { SetProperty(ref _InterfaceOptionList, value, nameof(InterfaceOptionList)); }
        }

        private bool _IsCPSType;
        public bool IsCPSType
        {
            get { return _IsCPSType; }
            set { SetProperty(ref _IsCPSType, value, nameof(IsCPSType)); }
        }

        /// <summary>
        /// True when the pending CPS mode is CPSOutput, and updated together with
        /// _CurrentInterfaceOutputMode wherever that changes for CPS.
        /// </summary>
        private bool _IsCPSEnabled;
        public bool IsCPSEnabled
        {
            get { return _IsCPSEnabled; }
            set { SetProperty(ref _IsCPSEnabled, value, nameof(IsCPSEnabled)); }
        }

        /// <summary>
        /// Read once when the options load. While it is true, ChangeCPSEnabled ignores the toggle
        /// and the poller keeps the mode in step with the controller.
        /// </summary>
        private bool _CPSAutoCheckEnable;
        public bool CPSAutoCheckEnable
        {
            get { return _CPSAutoCheckEnable; }
            set { SetProperty(ref _CPSAutoCheckEnable, value, nameof(CPSAutoCheckEnable)); }
        }

        #endregion

        #region Command

        public IRelayCommand<ExtendInterfaceOption> SelectInterfaceOptionCommand { get; private set; }
        public IRelayCommand ChangeCPSEnabledCommand { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The type decides the title: CPS uses a localized title, and other types show the enum
        /// name, for example "DRV1".
        /// </summary>
        public SimpleInterfaceSettingViewModel(ExtendInterfaceType type)
        {
            SelectInterfaceOptionCommand = new RelayCommand<ExtendInterfaceOption>(SelectInterfaceOption);
            ChangeCPSEnabledCommand = new RelayCommand(ChangeCPSEnabled);

            var currentLanResource = LanguageHelper.LanguageResource;

            _ExtendInterfaceType = type;
            Title = type == ExtendInterfaceType.CPS ? currentLanResource["LAN_CPSConnectionStatus"] : type.ToString();
            IsCPSType = type == ExtendInterfaceType.CPS;
            GetInterfaceSettingOption(type);
        }

        #endregion

        #region Method


        /// <summary>
        /// Only CPS, DRV1 and DRV2 produce rows. Any other type leaves InterfaceOptionList empty
        /// and the pending mode at its default enum value.
        /// </summary>
        private void GetInterfaceSettingOption(ExtendInterfaceType type)
        {
            switch (type)
            {
                case ExtendInterfaceType.CPS:
                    NngExtendInterfaceCPSOption optionCPS = SystemAPI.GetExtendInterfaceCPSOption();
                    // CPS offers exactly two modes, Manual and CPSOutput, with the controller's
                    // current mode checked.
                    InterfaceOptionList.Add(new ExtendInterfaceOption() { OutputMode = ExtendInterfaceOutputMode.Manual, IsChecked = optionCPS.OutputMode == ExtendInterfaceOutputMode.Manual });
                    InterfaceOptionList.Add(new ExtendInterfaceOption() { OutputMode = ExtendInterfaceOutputMode.CPSOutput, IsChecked = optionCPS.OutputMode == ExtendInterfaceOutputMode.CPSOutput });
                    _CurrentInterfaceOutputMode = optionCPS.OutputMode;
                    IsCPSEnabled = optionCPS.OutputMode == ExtendInterfaceOutputMode.CPSOutput;
                    CPSAutoCheckEnable = optionCPS.CPSAutoCheckEnable;
                    if (CPSAutoCheckEnable)
                    {
                        // The poller starts only when automatic checking is on. Each cycle sleeps
                        // 500 ms, then reads the CPS option again, until cancellation is seen.
                        Task.Run(() =>
                        {
                            while (true)
                            {
                                if (_CPSCheckCancelTokenSource.IsCancellationRequested)
                                {
                                    break;
                                }
                                Thread.Sleep(500);
                                NngExtendInterfaceCPSOption optionCPS = SystemAPI.GetExtendInterfaceCPSOption();
                                // Set from a worker thread; the UI sees it through the property
                                // change notification. The pending mode follows the controller.
                                _CurrentInterfaceOutputMode = optionCPS.OutputMode;
                                IsCPSEnabled = optionCPS.OutputMode == ExtendInterfaceOutputMode.CPSOutput;
                            }

                        });
                    }
                    break;
                case ExtendInterfaceType.DRV1:
                case ExtendInterfaceType.DRV2:
                    // DRV options carry their own list of allowed modes. Each becomes a row,
                    // checked where it equals the current mode.
                    NngExtendInterfaceDRVOption optionDRV = SystemAPI.GetExtendInterfaceDRVOption(type);
                    foreach (ExtendInterfaceOutputMode item in optionDRV.OutputModeList)
                    {
                        InterfaceOptionList.Add(new ExtendInterfaceOption() { OutputMode = item, IsChecked = optionDRV.OutputMode == item });
                    }
                    _CurrentInterfaceOutputMode = optionDRV.OutputMode;
                    break;
            }
        }

        /// <summary>
        /// Accepts a row only if its IsChecked is already true when the command runs. An unchecked
        /// row leaves the pending mode unchanged.
        /// </summary>
        private void SelectInterfaceOption(ExtendInterfaceOption option)
        {
            if(option.IsChecked)
            {
                _CurrentInterfaceOutputMode = option.OutputMode;
            }
        }

        /// <summary>
        /// Toggles the CPS pending mode. From Manual it asks a yes/no question with
        /// LAN_CPSOutputEnableTip, and Yes switches to CPSOutput. From CPSOutput it switches
        /// straight back to Manual without asking. Any other mode does nothing.
        /// </summary>
        private void ChangeCPSEnabled()
        {
            if (CPSAutoCheckEnable)
            {
                return;
            }
            if(_CurrentInterfaceOutputMode== ExtendInterfaceOutputMode.Manual)
            {
                var currentLanResource = LanguageHelper.LanguageResource;
                string text = currentLanResource["LAN_CPSOutputEnableTip"];

                var dialog = new QuestionDialog(currentLanResource["LAN_Tip"], text, currentLanResource["LAN_Yes"], currentLanResource["LAN_No"]);
                if (dialog.ShowDialog().Value)
                {
                    _CurrentInterfaceOutputMode = ExtendInterfaceOutputMode.CPSOutput;
                    IsCPSEnabled = true;
                }
            }
            else if (_CurrentInterfaceOutputMode == ExtendInterfaceOutputMode.CPSOutput)
            {  
                _CurrentInterfaceOutputMode = ExtendInterfaceOutputMode.Manual;
                IsCPSEnabled = false;
            }
        }

        /// <summary>
        /// Builds a new option object carrying only Type and the pending OutputMode, and returns
        /// the controller's result. For types other than CPS, DRV1 and DRV2 it returns false
        /// without calling anything.
        /// </summary>
        private bool SaveSetting()
        {
            bool optResult = false;
            switch (_ExtendInterfaceType)
            {
                case ExtendInterfaceType.CPS:
                    NngExtendInterfaceCPSOption optionCPS = new NngExtendInterfaceCPSOption();
                    optionCPS.Type = _ExtendInterfaceType;
                    optionCPS.OutputMode = _CurrentInterfaceOutputMode;
                    optResult = SystemAPI.SetExtendInterfaceCPSOption(optionCPS);
                    break;
                case ExtendInterfaceType.DRV1:
                case ExtendInterfaceType.DRV2:
                    NngExtendInterfaceDRVOption optionDRV = new NngExtendInterfaceDRVOption();
                    optionDRV.Type = _ExtendInterfaceType;
                    optionDRV.OutputMode = _CurrentInterfaceOutputMode;
                    optResult = SystemAPI.SetExtendInterfaceDRVOption(optionDRV);
                    break;
            }
            return optResult;
        }

        /// <summary>
        /// Saves first. A failed save shows a modal message, but the page still stops the poller
        /// and requests its close.
        /// </summary>
        public override void GoBack()
        {
            if (!SaveSetting())
            {
                var currentLanResource = LanguageHelper.LanguageResource;
                var settingFail = new InformationDialog(
                currentLanResource["LAN_Save"],
                CombineMultiLanguage(new List<string>() { currentLanResource["LAN_Save"], currentLanResource["LAN_Failed"] }),
                false);
                settingFail.ShowDialog();
            }
            _CPSCheckCancelTokenSource.Cancel();
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Uses the same save-then-cancel order as GoBack, then hands navigation to the base.
        /// </summary>
        public override void GoHomepage()
        {
            if (!SaveSetting())
            {
                var currentLanResource = LanguageHelper.LanguageResource;
                var settingFail = new InformationDialog(
                currentLanResource["LAN_Save"],
                CombineMultiLanguage(new List<string>() { currentLanResource["LAN_Save"], currentLanResource["LAN_Failed"] }),
                false);
                settingFail.ShowDialog();
            }
            _CPSCheckCancelTokenSource.Cancel();
            base.GoHomepage();
        }

        #endregion
    }

    /// <summary>
    /// One mode row: OutputMode is the value and IsChecked is its selection state, both raising
    /// change notification.
    /// </summary>
    public class ExtendInterfaceOption: ObservableObject
    {
        private ExtendInterfaceOutputMode _OutputMode;
        public ExtendInterfaceOutputMode OutputMode
        {
            get { return _OutputMode; }
            set { SetProperty(ref _OutputMode, value, nameof(OutputMode)); }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value, nameof(IsChecked)); }
        }
    }

    /// <summary>
    /// Turns an ExtendInterfaceOutputMode into its localized label for display, in one direction
    /// only.
    /// </summary>
    public class InterfaceOutputModeToLanguageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws if value is null or not an ExtendInterfaceOutputMode.
            var outputMode = (ExtendInterfaceOutputMode)value;
            var currentLanResource = LanguageHelper.LanguageResource;
            string outputName = string.Empty;
            // Modes without a case here produce an empty string.
            switch (outputMode)
            {
                case ExtendInterfaceOutputMode.Manual:
                    outputName = currentLanResource["LAN_ManualOutput"];
                    break;
                case ExtendInterfaceOutputMode.CPSOutput:
                    outputName = currentLanResource["LAN_CPSControlOutput"];
                    break;
                case ExtendInterfaceOutputMode.VacuumPump:
                    outputName = currentLanResource["LAN_VacuumPumpControlOutput"];
                    break;
                case ExtendInterfaceOutputMode.PositiveSupply:
                    outputName = currentLanResource["LAN_SupplySwitch"];
                    break;
                case ExtendInterfaceOutputMode.RemoteControl:
                    outputName = currentLanResource["LAN_RemoteControl"];
                    break;
                case ExtendInterfaceOutputMode.Status:
                    outputName = currentLanResource["LAN_StatusOutput"];
                    break;
                case ExtendInterfaceOutputMode.ReciprocationControl:
                    outputName = currentLanResource["LAN_ReciprocatingPressureControl"];
                    break;
            }
            return outputName;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting a label back to a mode is not supported.
            throw new NotSupportedException();
        }
    }
}

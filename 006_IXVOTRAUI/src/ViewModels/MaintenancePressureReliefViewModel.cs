/*
 * Runs a manual maintenance pressure relief and shows live circuit readings while it runs. Start
 * sets the controller to exhaust and subscribes to live data. Each update copies the unit, the
 * status and either the liquid or the gas circuit readings; the constructor picks which from
 * ControllerAPI.IsLiquidControl. When the virtual process test reaches 100 or more, the test stops
 * and a success or error dialog opens. An opened front door during a run also stops it. StopTest
 * vents the controller, clears the tip and detaches the handler, and leaving the page mid-run
 * requires confirmation.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.UI.MasterStyle;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public  class MaintenancePressureReliefViewModel : WindowViewModelBase
    {
        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }

        private string _TipText = string.Empty;
        public string TipText
        {
            get { return _TipText; }
            set { SetProperty(ref _TipText, value); }
        }

        private bool _IsInProgress;
        public bool IsInProgress
        {
            get { return _IsInProgress; }
            set { SetProperty(ref _IsInProgress, value); }
        }

        /// <summary>
        /// One instance, updated field by field in ReceiveLiveData. This class never reassigns the
        /// property itself.
        /// </summary>
        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value); }
        }

        /// <summary>
        /// Set once in the constructor. It decides whether each update fills LiquidCircuitInfo or
        /// GasCircuitInfo; the other keeps its initial values.
        /// </summary>
        private bool _IsLiquidControl;
        public bool IsLiquidControl
        {
            get { return _IsLiquidControl; }
            set { SetProperty(ref _IsLiquidControl, value); }
        }

        private LiquidCircuitInfo _LiquidCircuitInfo = new LiquidCircuitInfo();
        public LiquidCircuitInfo LiquidCircuitInfo
        {
            get { return _LiquidCircuitInfo; }
            set { SetProperty(ref _LiquidCircuitInfo, value); }
        }

        private GasCircuitInfo _GasCircuitInfo = new GasCircuitInfo();
        public GasCircuitInfo GasCircuitInfo
        {
            get { return _GasCircuitInfo; }
            set { SetProperty(ref _GasCircuitInfo, value); }
        }

        public MaintenancePressureReliefViewModel()
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);

            // Starts at zero, and StopTest resets it to zero, so each run's >= 100 check begins
            // from a clean value.
            LiveData.ControlExecutinngProgress = 0;

            IsLiquidControl = ControllerAPI.IsLiquidControl;
        }

        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.UnitID = liveData.UnitID;
            LiveData.UnitText = liveData.UnitText;
            LiveData.ControlStatus = liveData.ControlStatus;

            // Only the circuit type matching the controller is read. A null section for that type
            // leaves the previous readings on screen.
            if (IsLiquidControl)
            {
                if (liveData.LiquidCircuitInfo != null)
                {
                    ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
                }
            }
            else
            {
                if (liveData.GasControlInfo != null)
                {
                    ReceiveGasCircuitInfo(liveData.GasControlInfo);
                }
            }

            // Progress is copied only while the status is VirtualProcessTest, so a stale value from another
            // state never reaches the dialog check below.
            if (LiveData.ControlStatus == ControllerRunningStatus.VirtualProcessTest)
                LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            // Example: progress 100 shows the success tip, and 101 shows the error message with
            // success false. There is no once-only flag here. StopTest runs before the modal
            // dialog and detaches this handler, which keeps the dialog from repeating.
            if (LiveData.ControlStatus == ControllerRunningStatus.VirtualProcessTest && LiveData.ControlExecutinngProgress >= 100)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LanguageResource languageResource = LanguageHelper.LanguageResource;
                    string title = languageResource["LAN_SystemPressureRelief"];
                    string message = string.Empty;
                    bool success = true;
                    if (LiveData.ControlExecutinngProgress == 100)
                    {
                        message = languageResource["LAN_DiagnoseSuccessTip"];
                        success = true;
                    }
                    else if (LiveData.ControlExecutinngProgress > 100)
                    {
                        message = languageResource["ErrorMessage_1001"];
                        success = false;
                    }

                    StopTest();
                    InformationDialog dialog = new InformationDialog(title, message, success);
                    dialog.ShowDialog();
                });
            }
            // liveData is the incoming message, not the LiveData property. After the dialog
            // branch, IsInProgress is already false, so StopTest is not called a second time.
            if(IsInProgress && liveData.FrontDoorIsOpened) 
            {
                StopTest();
            }
        }

        private void ReceiveLiquidCircuitInfo(IXVOTRA.NngComm.BusinessModel.Controller.LiquidCircuitInfo info)
        {
            LiquidCircuitInfo.VinH = info.VinHText;
            LiquidCircuitInfo.VoutH = info.VoutHText;
            LiquidCircuitInfo.VinL = info.VinLText;
            LiquidCircuitInfo.VoutL = info.VoutLText;
            LiquidCircuitInfo.Pctl = info.PctlText;
            LiquidCircuitInfo.PMH = info.PMHText;
            LiquidCircuitInfo.PML = info.PMLText;
            LiquidCircuitInfo.Pin = info.PinText;
        }

        private void ReceiveGasCircuitInfo(GasControlInfo info)
        {
            GasCircuitInfo.S1Text = info.S1Text;
            GasCircuitInfo.S2Text = info.S2Text;
            GasCircuitInfo.VInText = info.VInText;
            GasCircuitInfo.VOutText = info.VOutText;
        }

        private void Start()
        {
            ControllerAPI.SetExhaust();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            IsInProgress = true;
            TipText = LanguageHelper.LanguageResource["LAN_MaintenancePressureReliefDoingTip"];
        }

        private void Stop()
        {
            StopTest();
        }

        /// <summary>
        /// Vents rather than setting measure. It resets the flag, tip, subscription and progress so
        /// a later Start begins clean.
        /// </summary>
        private void StopTest(bool isBack = false)
        {
            ControllerAPI.SetVent();

            IsInProgress = false;
            TipText = string.Empty;
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            LiveData.ControlExecutinngProgress = 0;
        }

        /// <summary>
        /// Leaving mid-run needs confirmation, and declining keeps both the page and the run. When
        /// not in progress it navigates at once.
        /// </summary>
        public override void GoBack()
        {
            if(IsInProgress)
            {
                LanguageResource resource = Configuration.LanguageHelper.LanguageResource;

                QuestionDialog questionDialog = new QuestionDialog(resource["LAN_MaintenancePressureRelief"], resource["LAN_MaintenancePressureReliefReturnTip"]);
                if(questionDialog.ShowDialog() == true)
                {
                    StopTest(true);
                    base.GoBack();
                }
            }
            else
            {
                base.GoBack();
            }
        }

        /// <summary>
        /// Same confirmation rule as GoBack, applied to the home page.
        /// </summary>
        public override void GoHomepage()
        {
            if (IsInProgress)
            {
                LanguageResource resource = Configuration.LanguageHelper.LanguageResource;

                QuestionDialog questionDialog = new QuestionDialog(resource["LAN_MaintenancePressureRelief"], resource["LAN_MaintenancePressureReliefReturnTip"]);
                if (questionDialog.ShowDialog() == true)
                {
                    StopTest(true);
                    base.GoHomepage();
                }
            }
            else
            {
                base.GoHomepage();
            }
        }
    }
}

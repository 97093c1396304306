/*
 * Runs the accumulator replacement dialog. On creation it sets the controller to exhaust and
 * watches live data until the virtual process test reaches 100, which clears IsInProgress.
 * Progress above 100 stops the test, shows a failure dialog and closes with false. CurrentStep
 * moves from Step1 to Step2 only through NextStep. StartTest closes with true. Closing asks for
 * confirmation only after relief has finished; during relief it stops the test and closes at once.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using System.Windows;
using System.Windows.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class AccumulatorReplacementViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// This class only ever sets Step1, at start, and Step2, from NextStep.
        /// </summary>
        public enum OperatingStep
        {
            None,
            Step1,
            Step2,
        }

        private bool _IsInProgress;
        public bool IsInProgress
        {
            get { return _IsInProgress; }
            set { SetProperty(ref _IsInProgress, value); }
        }

        OperatingStep _CurrentStep = OperatingStep.Step1;
        public OperatingStep CurrentStep
        {
            get { return _CurrentStep; }
            set { SetProperty(ref _CurrentStep, value); }
        }


        private ControllerRunningStatus _ControlStatus;
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }

        private int _ControlExecutinngProgress;
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        public IRelayCommand NextStepCommand { get; private set; }

        public IRelayCommand StartTestCommand { get; private set; }

        public AccumulatorReplacementViewModel()
        {
            NextStepCommand = new RelayCommand(NextStep);
            StartTestCommand = new RelayCommand(StartTest);

            Start();
        }

        /// <summary>
        /// Limits the &gt;= 100 handling to once, because live data may keep reporting the same
        /// progress.
        /// </summary>
        private bool isFirst = true;
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            ControlStatus = liveData.ControlStatus;

            // Progress follows live data only in VirtualProcessTest, so another status cannot
            // trigger the end-of-relief check.
            if (ControlStatus == ControllerRunningStatus.VirtualProcessTest)
                ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            if (isFirst && ControlStatus == ControllerRunningStatus.VirtualProcessTest && ControlExecutinngProgress >= 100)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ControlExecutinngProgress == 100)
                    {
                        // Clearing IsInProgress also switches WindowClose from closing directly to
                        // asking first. The handler stays attached here.
                        isFirst = false;
                        IsInProgress = false;
                    }
                    else if (ControlExecutinngProgress > 100)
                    {
                        LanguageResource resource = LanguageHelper.LanguageResource;

                        StopTest();
                        isFirst = false;
                        InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], resource["LAN_Failed"], false);
                        dialog.ShowDialog();
                        RaiseCloseRequest(false);
                    }
                });
            }
        }

        private void Start()
        {
            ControlExecutinngProgress = 0;

            IsInProgress = true;

            ControllerAPI.SetExhaust();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void StopTest()
        {
            ControllerAPI.SetMeasure();
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControlExecutinngProgress = 0;
        }

        private void NextStep()
        {
            CurrentStep = OperatingStep.Step2;
        }

        /// <summary>
        /// A true result marks a completed replacement, unlike the false results from failure or
        /// closing.
        /// </summary>
        private void StartTest()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// During relief the test stops without a prompt. After relief the user must confirm, and
        /// declining keeps the window open. Either way, StopTest sets measure and detaches the
        /// handler before the window closes with false.
        /// </summary>
        public override void WindowClose()
        {
            if (IsInProgress)
            {
                StopTest();
                RaiseCloseRequest(false);
            }
            else
            {
                LanguageResource resource = LanguageHelper.LanguageResource;

                QuestionDialog questionDialog = new QuestionDialog(resource["Tip"], resource["LAN_ConfirmToStopAccumulatorReplacement"], resource["LAN_Yes"], resource["LAN_No"]);
                if (questionDialog.ShowDialog() == true)
                {
                    StopTest();
                    RaiseCloseRequest(false);
                }
            }
        }
    }
}

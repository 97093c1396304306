/*
 * Runs the accumulator check in two phases. First it sets the controller to exhaust and watches
 * live data until the virtual process test reaches 100. Then it stops listening, starts the
 * accumulator check and polls its result on a background task until the check finishes. Both
 * phases write to ControlExecutinngProgress, which is reset to 0 between them. Progress above 100
 * in the first phase counts as failure: the test stops, a failure dialog opens and the window
 * closes with false. Finish closes with true, Restart reruns the first phase, and closing mid-run
 * asks for confirmation.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IXVOTRA.NngComm.BusinessModel.Controller;

namespace IXVOTRA.UI.ViewModels
{
    public class AccumulatorDetectionViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Each Start creates a new source, so a run after a cancelled one gets a token that is not
        /// yet cancelled. Without that, the new polling loop would return at once. WindowClose and
        /// a finished check both cancel it.
        /// </summary>
        private CancellationTokenSource _DetectionCancelTokenSource;

        /// <summary>
        /// Start sets this to true and a finished polled check sets it to false. WindowClose uses
        /// it to decide whether to ask before closing.
        /// </summary>
        private bool _IsInProgress;
        public bool IsInProgress
        {
            get { return _IsInProgress; }
            set { SetProperty(ref _IsInProgress, value); }
        }


        private string _ProgressText = string.Empty;
        public string ProgressText
        {
            get { return _ProgressText; }
            set { SetProperty(ref _ProgressText, value); }
        }


        private ControllerRunningStatus _ControlStatus;
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }

        /// <summary>
        /// Holds live-data progress during the relief phase and polled check progress during
        /// detection. A value of 100 or more ends only the relief phase.
        /// </summary>
        private int _ControlExecutinngProgress;
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        private double _AccumulatorValue = 0;
        public double AccumulatorValue
        {
            get { return _AccumulatorValue; }
            set { SetProperty(ref _AccumulatorValue, value); }
        }

        private string _PUnitText = string.Empty;
        public string PUnitText
        {
            get { return _PUnitText; }
            set { SetProperty(ref _PUnitText, value); }
        }

        private bool _IsOverWorkRange = false;
        public bool IsOverWorkRange
        {
            get { return _IsOverWorkRange; }
            set { SetProperty(ref _IsOverWorkRange, value); }
        }

        public IRelayCommand FinishCommand { get; private set; }

        public IRelayCommand RestartCommand { get; private set; }

        public AccumulatorDetectionViewModel()
        {
            FinishCommand = new RelayCommand(Finish);
            RestartCommand = new RelayCommand(Restart);

            Start();
        }
        /// <summary>
        /// Makes the &gt;= 100 branch in ReceiveLiveData act once per run, because live data can
        /// keep reporting the same progress. Restart sets it back to true.
        /// </summary>
        private bool isFirst = true;
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            ControlStatus = liveData.ControlStatus;

            // Progress is copied only in the VirtualProcessTest status. In any other status the
            // last value stays, so it cannot trigger the check below.
            if (ControlStatus == ControllerRunningStatus.VirtualProcessTest)
                ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            // Example: progress 100 starts detection, and a value such as 101 counts as failure.
            // The UI work goes through Dispatcher.Invoke, which blocks the caller until it
            // completes.
            if (isFirst && ControlStatus == ControllerRunningStatus.VirtualProcessTest && ControlExecutinngProgress >= 100)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ControlExecutinngProgress == 100)
                    {
                        // The flag is cleared before AccumulatorDetection, so a repeated 100 from
                        // the same run is ignored.
                        isFirst = false;
                        AccumulatorDetection();
                        ProgressText = LanguageHelper.LanguageResource["LAN_DetectingRelief"];
                    }
                    else if (ControlExecutinngProgress > 100)
                    {
                        LanguageResource resource = LanguageHelper.LanguageResource;

                        // StopTest puts the controller back to measure and detaches this handler
                        // before the modal dialog blocks.
                        StopTest();
                        isFirst = false;
                        InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], resource["LAN_Failed"], false);
                        dialog.ShowDialog();
                        RaiseCloseRequest(false);
                    }
                });
            }
        }

        /// <summary>
        /// Detaches the live-data handler so that only the polled result drives progress from here
        /// on, then starts the check. The first poll comes about 1.5 s later (1000 ms plus 500 ms),
        /// then one every 500 ms. Each poll runs on the dispatcher. When a result is finished, the
        /// shown values are refreshed, IsInProgress is cleared, the token is cancelled and the
        /// controller returns to measure. The loop then returns at its next cancellation check.
        /// </summary>
        private void AccumulatorDetection()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControlExecutinngProgress = 0;

            SystemAPI.CheckAccumulato();
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                while (true)
                {
                    if (_DetectionCancelTokenSource.IsCancellationRequested)
                        return;
                    Thread.Sleep(500);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var result = SystemAPI.GetCheckAccumulatoResult();
                        if (result.IsFinish)
                        {
                            UpdateShowData();
                            if (result.IsSuccess)
                            {
                                IsInProgress = false;

                                _DetectionCancelTokenSource.Cancel();
                                ControllerAPI.SetMeasure();
                            }
                            else
                            {
                                IsInProgress = false;

                                _DetectionCancelTokenSource.Cancel();
                                ControllerAPI.SetMeasure();
                            }
                        }
                        else
                        {
                            ControlExecutinngProgress = result.Progress;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Copies the stored reading, its unit text and the over-range flag from SystemAPI into the
        /// bound properties once a polled check finishes.
        /// </summary>
        private void UpdateShowData()
        {
            NngAccumulatoInfo info = SystemAPI.GetAccumulatoInfo();
            AccumulatorValue = info.AccumulatoValue;
            PUnitText = info.PUnitText;
            IsOverWorkRange = info.OverWorkRange;
        }

        /// <summary>
        /// Sets up the token, zero progress and the in-progress flag before subscribing, so the
        /// first live-data call finds a ready state.
        /// </summary>
        private void Start()
        {
            _DetectionCancelTokenSource = new CancellationTokenSource();

            ControlExecutinngProgress = 0;
            IsInProgress = true;

            ControllerAPI.SetExhaust();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            ProgressText = LanguageHelper.LanguageResource["LAN_RelievingPressureTip"];
        }

        /// <summary>
        /// Returns the controller to measure, detaches the handler and zeroes progress. It does not
        /// cancel the polling token; WindowClose does that separately.
        /// </summary>
        private void StopTest()
        {
            ControllerAPI.SetMeasure();
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControlExecutinngProgress = 0;
        }

        private void Finish()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Re-arms the once-per-run flag, then repeats the relief phase with a new token.
        /// </summary>
        private void Restart()
        {
            isFirst = true;
            Start();
        }

        /// <summary>
        /// While a run is active the user must confirm. Declining leaves the window open and the
        /// run going. Confirming stops the test and cancels polling, and every close here reports
        /// false.
        /// </summary>
        public override void WindowClose()
        {
            if (IsInProgress)
            {
                LanguageResource resource = LanguageHelper.LanguageResource;

                QuestionDialog questionDialog = new QuestionDialog(resource["Tip"], resource["LAN_ConfirmToStopAccumulatorDetection"]);
                if (questionDialog.ShowDialog() == true)
                {
                    StopTest();
                    _DetectionCancelTokenSource.Cancel();
                    RaiseCloseRequest(false);
                }
            }
            else
            {
                RaiseCloseRequest(false);
            }
        }
    }
}

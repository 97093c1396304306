/*
 * Runs a system purge and shows the controller's live readings while it runs. Controller live data
 * is mirrored into bindable LiveData and LiquidCircuitInfo objects through a static event
 * subscription. Starting needs confirmation, then a cleaning-valve command is sent and a
 * background task polls its result on the UI thread, updating progress and reporting success or
 * failure once. IsInProgress and the cancellation token source are shared between that loop, Stop,
 * and the navigation overrides. Leaving the page while running requires confirming the stop;
 * leaving always restores measure mode and unsubscribes from live data first.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemPurgeViewModel : WindowViewModelMainBase
    {
        #region 命令

        ///<summary>开始检测命令</summary>
		public IRelayCommand StartCommand { get; private set; }
        ///<summary>停止检测命令</summary>
		public IRelayCommand StopCommand { get; private set; }

        #endregion

        #region 属性

        /// <summary>
        /// A fresh source is created for each run, and cancelling it ends the polling loop at its
        /// next check. The initial instance lets Stop or navigation cancel before any run has
        /// started.
        /// </summary>
        private CancellationTokenSource _DetectionCancelTokenSource = new CancellationTokenSource();

        /// <summary>是否正在测试中</summary>
        public bool IsInProgress { get => _IsInProgress; set => SetProperty(ref _IsInProgress, value); }
        bool _IsInProgress;
        /// <summary>实时数值变化 </summary>
        public LiveData LiveData { get => _LiveData; set => SetProperty(ref _LiveData, value); }
        LiveData _LiveData = new LiveData();
        public LiquidCircuitInfo LiquidCircuitInfo { get => _LiquidCircuitInfo; set => SetProperty(ref _LiquidCircuitInfo, value); }
        LiquidCircuitInfo _LiquidCircuitInfo = new LiquidCircuitInfo();

        #endregion


        public SystemPurgeViewModel()
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            // The handler is attached to a static event, so it is removed in GoBack and
            // GoHomepage; otherwise this instance would keep receiving updates after the page is
            // left.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Fields are copied into the existing LiveData object rather than replacing it, so
        /// bindings to that object stay attached. Progress is not touched here because the purge
        /// loop owns it.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.LiveData.UnitID = liveData.UnitID;
            this.LiveData.UnitText = liveData.UnitText;
            this.LiveData.ControlStatus = liveData.ControlStatus;

            // Liquid circuit details are optional in a live-data message and are skipped when
            // absent.
            if (liveData.LiquidCircuitInfo is not null) ReceiveLiquidCircuitInfo(liveData.LiquidCircuitInfo);
        }

        private void ReceiveLiquidCircuitInfo(IXVOTRA.NngComm.BusinessModel.Controller.LiquidCircuitInfo info)
        {
            // PistonOut is filled from the piston output text.
            this.LiquidCircuitInfo.PistonOut = info.PistonOutText;
            this.LiquidCircuitInfo.PistonPos = info.PistonPosText;
            this.LiquidCircuitInfo.PistonRpm = info.PistonRpm;
            this.LiquidCircuitInfo.PumpOut = info.PumpOutText;
            this.LiquidCircuitInfo.PumpRpm = info.PumpRpm;
            this.LiquidCircuitInfo.PumpCurrent = info.PumpCurrentText;
            this.LiquidCircuitInfo.Viso = info.Viso;
            // The on/off text is derived from the boolean so the view can show it directly.
            this.LiquidCircuitInfo.VisoText = info.Viso ? "on" : "off";
            this.LiquidCircuitInfo.VinH = info.VinHText;
            this.LiquidCircuitInfo.VoutH = info.VoutHText;
            this.LiquidCircuitInfo.VinL = info.VinLText;
            this.LiquidCircuitInfo.VoutL = info.VoutLText;
            this.LiquidCircuitInfo.Pctl = info.PctlText;
            this.LiquidCircuitInfo.PMH = info.PMHText;
            this.LiquidCircuitInfo.PML = info.PMLText;
            this.LiquidCircuitInfo.Pin = info.PinText;
        }

        private void Start()
        {
            var resources = LanguageHelper.LanguageResource;

            // Measure mode is set before the confirmation dialog, so it runs even if the user
            // declines to start.
            ControllerAPI.SetMeasure();

            var info = new WarningInfoDialog(resources["LAN_SystemPurge"], resources["LAN_SelfCalibrationStartTip"], true);
            if (info.ShowDialog().Value)
            {
                IsInProgress = true;
                // Progress is reset, and the token source is replaced before the loop starts so
                // that a token cancelled by an earlier run does not end the new loop immediately.
                this.LiveData.ControlExecutinngProgress = 0;
                _DetectionCancelTokenSource = new CancellationTokenSource();
                DetectionProcess();
            }
        }
        /// <summary>
        /// Measure mode is restored only when the user confirms the stop.
        /// </summary>
        private void Stop() { if (StopTest()) ControllerAPI.SetMeasure(); }

        private void DetectionProcess()
        {
            // The valve command is sent on the calling thread, and the background loop waits one
            // second before its first poll.
            SystemAPI.DOCleaningValve();
            Task.Run(() =>
            {
                Thread.Sleep(1_000);

                // The loop polls about every 100 ms and exits only when the token has been
                // cancelled.
                while (true)
                {
                    if (_DetectionCancelTokenSource.IsCancellationRequested) return;

                    Thread.Sleep(100);
                    // Invoke runs each poll synchronously on the UI thread, so dialogs and bound
                    // properties are touched there and the background thread waits for each poll
                    // to finish.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        var result = SystemAPI.GetCleaningValveResut();
                        // When the result is finished, the IsInProgress guard makes the dialog
                        // appear once; clearing the flag and cancelling the token stops the loop
                        // at its next check. On success, progress ends at 100.
                        if (result.IsFinish)
                        {
                            var resources = LanguageHelper.LanguageResource;
                            if (result.IsSuccess)
                            {
                                if (IsInProgress)
                                {
                                    var info = new InformationDialog(resources["LAN_SystemPurge"], resources["LAN_DiagnoseSuccessTip"], true);
                                    info.ShowDialog();
                                    IsInProgress = false;
                                    _DetectionCancelTokenSource.Cancel();
                                }

                                this.LiveData.ControlExecutinngProgress = 100;
                            }
                            else
                            {
                                // On failure, the same one-time guard shows the error dialog, and
                                // progress drops back to 0.
                                if (IsInProgress)
                                {
                                    var info = new InformationDialog(resources["LAN_SystemPurge"], resources["ErrorMessage_1001"], false);
                                    info.ShowDialog();
                                    IsInProgress = false;
                                    _DetectionCancelTokenSource.Cancel();
                                }

                                this.LiveData.ControlExecutinngProgress = 0;
                            }
                        }
                        else if (IsInProgress) this.LiveData.ControlExecutinngProgress = result.Progress;
                    });
                }
            });
        }

        /// <summary>
        /// Asks the user whether to stop. On yes, it cancels the loop and clears the flag and
        /// progress. It returns the answer so callers can decide whether to continue.
        /// </summary>
        private bool StopTest()
        {
            var resources = LanguageHelper.LanguageResource;
            var info = new QuestionDialog(resources["LAN_SystemPurge"], resources["LAN_SystemPurgeStopTip"]);
            bool result = info.ShowDialog().Value;
            if (result)
            {
                _DetectionCancelTokenSource.Cancel();
                IsInProgress = false;
                LiveData.ControlExecutinngProgress = 0;
            }
            return result;
        }


        /// <summary>
        /// While running, the page is left only after a confirmed stop; declining keeps the page,
        /// the purge, and the subscription as they are. When not running, it restores measure mode,
        /// unsubscribes, and navigates back.
        /// </summary>
        public override void GoBack()
        {
            if (IsInProgress)
            {
                if (StopTest())
                {
                    ControllerAPI.SetMeasure();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoBack();
                }
            }
            else
            {
                ControllerAPI.SetMeasure();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoBack();
            }
        }
        /// <summary>
        /// Follows the same rules as GoBack, but navigates to the home page instead.
        /// </summary>
        public override void GoHomepage()
        {
            if (IsInProgress)
            {
                if (StopTest())
                {
                    ControllerAPI.SetMeasure();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoHomepage();
                }
            }
            else
            {
                ControllerAPI.SetMeasure();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoHomepage();
            }
        }
    }
}

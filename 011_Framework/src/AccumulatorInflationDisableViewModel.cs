/*
 * Runs an accumulator check from a dialog and shows the stored result. On open it reads the last
 * value, unit, check date and time, and StartCommand begins a new check. A background loop passes
 * the check's progress to ControlExecutinngProgress while it runs, then re-reads the stored info
 * when it finishes. GoBack aborts a running check first and closes the window only when none runs.
 * A reported closed front door cancels the check and closes with false.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.Common.Enum;

namespace Framework
{
    /// <summary>
    /// 雖然名稱為Inflation(充氣)，但實際上是方便本地端操作的對話窗設計，當作檢測之用
    /// </summary>
    public class AccumulatorInflationDisableViewModel : WindowViewModelMainBase
    {
        #region 命令
        public ICommand StartCommand { get; private set; }
        #endregion
        #region 字段
        /// <summary>
        /// Replaced by Start for every run; cancelling it ends the poll loop.
        /// </summary>
        private CancellationTokenSource _DetectionCancelTokenSource = new CancellationTokenSource();
        private double _AccumulatorValue = 0;
        private string _PUnitText = string.Empty;
        /// <summary>
        /// Placeholders stay until UpdateShowData supplies the stored check date and time.
        /// </summary>
        private string _UpdateDate = "----/--/--";
        private string _UpdateTime = "--:--:--";
        /// <summary>
        /// True from Start until the check finishes or GoBack aborts it. GoBack uses it to choose
        /// between aborting and closing.
        /// </summary>
        private bool _IsInProgress = false;
        private bool isFirst = true;
        private ControllerRunningStatus _ControlStatus;
        private int _ControlExecutinngProgress;
        #endregion
        public double AccumulatorValue
        {
            get
            {
                return _AccumulatorValue;
            }
            set
            {
                SetProperty(ref _AccumulatorValue, value);
            }
        }
        public string PUnitText
        {
            get
            {
                return _PUnitText;
            }
            set
            {
                SetProperty(ref _PUnitText, value);
            }
        }
        public string UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetProperty(ref _UpdateDate, value);
            }
        }
        public string UpdateTime
        {
            get
            {
                return _UpdateTime;
            }
            set
            {
                SetProperty(ref _UpdateTime, value);
            }
        }
        public bool IsInProgress
        {
            get
            {
                return _IsInProgress;
            }
            set
            {
                SetProperty(ref _IsInProgress, value);
            }
        }

        /// <summary>
        /// 控制狀態
        /// </summary>
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }
        /// <summary>
        /// 指令進度
        /// </summary>
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }
        public AccumulatorInflationDisableViewModel()
        {
            StartCommand = new RelayCommand(Start);
            ControlExecutinngProgress = 0;
            // Fills the display with the stored result before any check runs.
            UpdateShowData();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void ReceiveLiveData(LiveData liveData)
        {
            if (!liveData.FrontDoorIsOpened)
            {
                // Runs on the UI thread. It stops the poll, unsubscribes and resets progress
                // through StopTest, then closes with false.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _DetectionCancelTokenSource.Cancel();
                    StopTest();
                    RaiseCloseRequest(false);
                });
            }

        }
        private void Start()
        {
            IsInProgress = true;
            // The source cancelled by the last run would make the loop return at once, so each run
            // gets a new one.
            _DetectionCancelTokenSource = new CancellationTokenSource();
            ControlExecutinngProgress = 0;
            AccumulatorDetection();
        }

        /// <summary>
        /// Removes the live-data handler and clears progress on each path that closes the window.
        /// </summary>
        private void StopTest()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControlExecutinngProgress = 0;
        }
        private void UpdateShowData()
        {
            // Values come from the stored info rather than the check result, so after a check they
            // show what the system saved.
            NngAccumulatoInfo info = SystemAPI.GetAccumulatoInfo();
            AccumulatorValue = info.AccumulatoValue;
            PUnitText = info.PUnitText;
            UpdateDate = info.CheckDate;
            UpdateTime = info.CheckTime;
        }
        /// <summary>
        /// 儲能器檢測
        /// </summary>
        private void AccumulatorDetection()
        {
            SystemAPI.CheckAccumulato();

            Task.Run(() =>
            {
                // Waits 1 s before the first read, then reads about every 500 ms on the UI thread
                // until the token is cancelled.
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
                            // Success and failure end the run alike: the display is refreshed,
                            // IsInProgress is cleared and the token is cancelled, so the loop
                            // returns on its next pass.
                            UpdateShowData();
                            if (result.IsSuccess)
                            {
                                IsInProgress = false;
                                _DetectionCancelTokenSource.Cancel();
                            }
                            else
                            {
                                IsInProgress = false;
                                _DetectionCancelTokenSource.Cancel();
                            }
                        }
                        else
                        {
                            // Unfinished checks report progress here; Start, StopTest and GoBack
                            // reset it to 0.
                            ControlExecutinngProgress = result.Progress;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// 如果在执行检测就取消
        /// </summary>
        public override void GoBack()
        {
            // With a run active, back only aborts it: the poll stops, progress goes to 0, the
            // controller vents and the dialog stays open. A second back press then closes it.
            if (IsInProgress)
            {
                _DetectionCancelTokenSource.Cancel();
                ControlExecutinngProgress = 0;
                ControllerAPI.SetVent();
                IsInProgress = false;
            }
            else
            {
                _DetectionCancelTokenSource.Cancel();
                StopTest();
                base.GoBack();
            }
        }
    }
}

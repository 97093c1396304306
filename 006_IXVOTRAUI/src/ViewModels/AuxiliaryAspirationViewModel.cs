/*
 * Runs the auxiliary liquid-suction procedure on the controller and shows its progress and outcome
 * on this page. Start resets the state, creates a fresh cancellation source and calls
 * DetectionProcess. DetectionProcess sends the command, then polls the result on a background task
 * and does each read and every UI change through the dispatcher. IsInProgress and the cancellation
 * source are shared by that loop, StopTest and the navigation overrides: the loop ends when the
 * source is canceled, and a result dialog appears only while IsInProgress is still true. Stop
 * always asks for confirmation through StopTest, and GoBack and GoHomepage do so while a run is
 * active.
 */
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class AuxiliaryAspirationViewModel : WindowViewModelMainBase
    {
		#region Properties
		/// <summary>
		/// 正在检测
		/// </summary>
		private bool _IsInProgress;

		/// <summary>
		/// 正在检测
		/// </summary>
		public bool IsInProgress
		{
			get { return _IsInProgress; }
			set { SetProperty(ref _IsInProgress, value); }
		}

		/// <summary>
		/// 控制进度量
		/// </summary>
		public int ControlExecutinngProgress
		{
			get { return _ControlExecutinngProgress; }
			set { SetProperty(ref _ControlExecutinngProgress, value); }
		}
		#endregion

		#region Property

		/// <summary>
		/// 开始
		/// </summary>
		public ICommand StartCommand
        {
            get; private set;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public ICommand StopCommand
        {
            get; private set;
        }

        /// <summary>
        /// 检测过程信号
        /// </summary>
        CancellationTokenSource _DetectionCancelTokenSource = new CancellationTokenSource();

		/// <summary>
		/// 控制进度量
		/// </summary>
		private int _ControlExecutinngProgress = 0;
		#endregion

		#region Construction

		/// <summary>
		/// 页面初始化
		/// </summary>
		public AuxiliaryAspirationViewModel()
        {
            StartCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Start);
            StopCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(Stop);
        }
		#endregion

		#region Event
		/// <summary>
		/// 开始
		/// </summary>
		private void Start()
        {
            IsInProgress = true;
            ControlExecutinngProgress = 0;
            // A canceled source cannot be reused, so each run gets a new one. The polling loop
            // reads this field on every pass, so it must be replaced before DetectionProcess
            // starts the loop.
            _DetectionCancelTokenSource = new CancellationTokenSource();
            DetectionProcess();
        }

        /// <summary>
        /// 停止
        /// </summary>
        private void Stop()
        {
            // The confirmation result is ignored here; if the user declines, the run simply
            // continues.
            StopTest();
        }

        private bool StopTest()
        {
            var resource = LanguageHelper.LanguageResource;
            QuestionDialog question = new QuestionDialog(resource["LAN_AuxiliaryAspiration"], resource["LAN_AuxiliaryAspirationStopTip"], "", "");
            bool? result = question.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true counts as confirmation, so
            // closing the dialog any other way leaves the run going.
            if (result == true)
            {
                // Cancel makes the polling loop return at its next 100 ms check. Clearing
                // IsInProgress keeps a result read before then from showing a finish or error
                // dialog.
                _DetectionCancelTokenSource.Cancel();
                IsInProgress = false;
                ControllerAPI.SetMeasure();
                ControlExecutinngProgress = 0;
            }

            return (result == true);
        }
		#endregion

		#region Method
		private void DetectionProcess()
        {
            // The command is sent on the calling thread before the poller starts, and the first
            // result query follows about one second later.
            SystemAPI.AuxiliaryLiquidSuction();
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                // Each pass waits 100 ms, so the result is polled about ten times a second. The
                // loop has no exit other than the cancellation check.
                while (true)
                {
                    Thread.Sleep(100);
                    if (_DetectionCancelTokenSource.IsCancellationRequested)
                        return;

                    // Invoke runs the query and the UI updates on the UI thread and blocks this
                    // task until they finish. While a dialog is open, no further polls happen.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var result = SystemAPI.GetAuxiliaryLiquidSuctionResut();
                        // Worked case: a successful finish with IsInProgress true shows the finish
                        // dialog, clears the flag, cancels and then sets progress to 100. The next
                        // pass sees the cancellation and returns. A failure takes the same path,
                        // using ErrorMessage_1001 and progress 0.
                        if (result.IsFinish)
                        {
                            var resource = LanguageHelper.LanguageResource;
                            if (result.IsSuccess)
                            {
                                if (IsInProgress)
                                {
                                    InformationDialog dialog = new InformationDialog(resource["LAN_AuxiliaryAspiration"], resource["LAN_AuxiliaryAspirationFinishTip"], true);
                                    dialog.ShowDialog();
                                    IsInProgress = false;
                                    _DetectionCancelTokenSource.Cancel();
                                }

                                ControlExecutinngProgress = 100;
                            }
                            else
                            {
                                if (IsInProgress)
                                {
                                    InformationDialog dialog = new InformationDialog(resource["LAN_AuxiliaryAspiration"], resource["ErrorMessage_1001"], false);
                                    dialog.ShowDialog();
                                    IsInProgress = false;
                                    _DetectionCancelTokenSource.Cancel();
                                }

                                ControlExecutinngProgress = 0;
                            }
                        }
                        else
                        {
                            // Intermediate progress is copied straight from the controller result,
                            // and only while a run is active.
                            if (IsInProgress)
                                ControlExecutinngProgress = result.Progress;
                        }
                    });
                }
            });
        }
        #endregion

        #region 页面事件
        public override void GoBack()
        {
            // With a run active, leaving needs confirmation through StopTest; if the user
            // declines, the page stays. On every path that leaves, SetMeasure is called before
            // navigating.
            if (IsInProgress)
            {
                if (StopTest())
                {
                    ControllerAPI.SetMeasure();
                    base.GoBack();
                }
            }
            else
            {
                ControllerAPI.SetMeasure();
                base.GoBack();
            }
        }

        public override void GoHomepage()
        {
            // This follows the same confirmation rule as GoBack but ends on the home page.
            if (IsInProgress)
            {
                if (StopTest())
                {
                    ControllerAPI.SetMeasure();
                    base.GoHomepage();
                }
            }
            else
            {
                ControllerAPI.SetMeasure();
                base.GoHomepage();
            }
        }
        #endregion
    }
}

/*
 * Drives an automatic set-point sequence on the controller and shows its progress. Settings come
 * from the user configuration through RefreshAutoStep, and live readings arrive through
 * ControllerAPI.LiveDataReceived into LiveData. Start launches a background worker that sends each
 * target, waits for the reading to settle and dwell, and repeats for the configured cycles. Pause,
 * resume and Stop steer that worker through a shared ManualResetEvent and CancellationTokenSource.
 * Leaving the page cancels the worker and unsubscribes from live data.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.ViewModels.Backup;
using IXVOTRA.UI.Views.Backup;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class AutoStepViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Cancelling this token ends the running sequence; Stop swaps in a fresh source so the
        /// next Start gets an uncancelled token.
        /// </summary>
        private CancellationTokenSource _SetPointCancelTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Created signalled so the worker runs freely; Pause resets it so the worker blocks at its
        /// next WaitOne, and resume or Stop sets it again.
        /// </summary>
        private ManualResetEvent _SetPointResetEvent = new ManualResetEvent(true);

        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value); }
        }

        private AutoStepModel _AutoStep = new AutoStepModel();
        public AutoStepModel AutoStep
        {
            get { return _AutoStep; }
            set { SetProperty(ref _AutoStep, value); }
        }

        private bool _IsShowPause = false;
        public bool IsShowPause
        {
            get { return _IsShowPause; }
            set { SetProperty(ref _IsShowPause, value); }
        }

        private bool _IsShowStop = false;
        public bool IsShowStop
        {
            get { return _IsShowStop; }
            set { SetProperty(ref _IsShowStop, value); }
        }

        private int _CurrentCycleNum = 1;
        public int CurrentCycleNum
        {
            get { return _CurrentCycleNum; }
            set { SetProperty(ref _CurrentCycleNum, value); }
        }

        private int _CurrentPointNum = 1;
        public int CurrentPointNum
        {
            get { return _CurrentPointNum; }
            set { SetProperty(ref _CurrentPointNum, value); }
        }

        private int _CycleCount = 1;
        public int CycleCount
        {
            get { return _CycleCount; }
            set { SetProperty(ref _CycleCount, value); }
        }

        private string _CycleCountText = "1";
        public string CycleCountText
        {
            get { return _CycleCountText; }
            set { SetProperty(ref _CycleCountText, value); }
        }

        private int _PointCount = 1;
        public int PointCount
        {
            get { return _PointCount; }
            set { SetProperty(ref _PointCount, value); }
        }

        private bool _IsShowDownArrow = false;
        public bool IsShowDownArrow
        {
            get { return _IsShowDownArrow; }
            set { SetProperty(ref _IsShowDownArrow, value); }
        }

        public ICommand SettingCommand { get; set; }
        public ICommand VentCommand { get; set; }
        public ICommand StartCommand { get; set; }
        public ICommand PauseCommand { get; set; }
        public ICommand StopCommand { get; set; }

        /// <summary>
        /// Tells Start whether to launch a new run or resume the paused one.
        /// </summary>
        private bool isPause = false;
        public AutoStepViewModel()
        {
            SettingCommand = new RelayCommand(Setting);
            VentCommand = new RelayCommand(Vent);
            StartCommand = new RelayCommand(Start);
            PauseCommand = new RelayCommand(Pause);
            StopCommand = new RelayCommand(Stop);

            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            RefreshAutoStep();
        }
        /// <summary>
        /// Copies the saved AutoStep settings into the model and resets the counters; it does
        /// nothing when no AutoStep configuration exists.
        /// </summary>
        private void RefreshAutoStep()
        {
            if (Configuration.UserConfig.Instance.AutoStep != null)
            {
                AutoStep.CurrentTripMode = Configuration.UserConfig.Instance.AutoStep.TripMode;
                AutoStep.CycleCount = Configuration.UserConfig.Instance.AutoStep.CycleCount;
                // A cycle count of int.MaxValue is shown as "+∞".
                AutoStep.CycleCountText = AutoStep.CycleCount == int.MaxValue ? "+∞" : AutoStep.CycleCount.ToString();
                AutoStep.DwellTime = Configuration.UserConfig.Instance.AutoStep.DwellTime;
                AutoStep.DwellTimeText = AutoStep.DwellTime.ToString() + " s";
                if (Configuration.UserConfig.Instance.AutoStep.PointList == null)
                {
                    // A missing point list is replaced with a default list written back into the
                    // configuration, so the next read finds it.
                    Configuration.UserConfig.Instance.AutoStep.PointList = new List<string> { "0", "3.75", "7.5", "11.25", "15" };
                }
                AutoStep.PointList = Configuration.UserConfig.Instance.AutoStep.PointList;
                AutoStep.PointListText = string.Join(", ", AutoStep.PointList.ToArray());

                CurrentCycleNum = 1;
                CurrentPointNum = 1;
                CycleCount = AutoStep.CycleCount;
                CycleCountText = AutoStep.CycleCountText;
                // PointCount is the one-way length; in UpAndDown mode the worker also walks the
                // list backwards.
                PointCount = AutoStep.PointList.Count;
            }
        }
        private void Setting()
        {
            AutoStepSettingWindow settingWindow = new AutoStepSettingWindow();
            settingWindow.ShowDialog();
            // Reloads afterwards so changes saved in the dialog show up at once.
            RefreshAutoStep();
        }
        /// <summary>
        /// Handler for ControllerAPI.LiveDataReceived, which copies the reading into the bound
        /// LiveData and picks the value color.
        /// </summary>
        private void ReceiveLiveData(NngClient.Model.LiveData liveData)
        {
            this.LiveData.RangeText = liveData.RangeText;
            this.LiveData.SetPoint = liveData.TargetValue;
            this.LiveData.SetPointText = liveData.TargetValueText;
            this.LiveData.UnitID = liveData.UnitID;
            this.LiveData.UnitText = liveData.UnitText;
            this.LiveData.ValueText = liveData.ValueText;
            this.LiveData.ControlStatus = liveData.ControlStatus;
            this.LiveData.IsStabled = liveData.IsStabled;
            // Color priority is over-range first, then stable, then neither, with each case using
            // a different shade for the Common theme.
            if (liveData.IsOverRange)
            {
                if (UserConfig.Instance.Theme == Common.Enum.ThemeType.Common)
                    this.LiveData.ValueTextColor = "#A30014";
                else
                    this.LiveData.ValueTextColor = "#C9353F";
            }
            else
            {
                if (liveData.IsStabled)
                {
                    if (UserConfig.Instance.Theme == Common.Enum.ThemeType.Common)
                        this.LiveData.ValueTextColor = "#02803C";
                    else
                        this.LiveData.ValueTextColor = "#009143";
                }
                else
                {
                    if (UserConfig.Instance.Theme == Common.Enum.ThemeType.Common)
                        this.LiveData.ValueTextColor = "#111111";
                    else
                        this.LiveData.ValueTextColor = "#FFFFFF";
                }
            }
        }
        /// <summary>
        /// Shows a failure dialog only when SetVent reports false; success gives no feedback.
        /// </summary>
        private void Vent()
        {
            bool result = ControllerAPI.SetVent();
            if (!result)
            {
                LanguageResource Resource = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(Resource["LAN_Evacuate"], base.CombineMultiLanguage(new List<string> { Resource["LAN_Evacuate"], Resource["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
        private void Start()
        {
            // A fresh run starts the worker; after a pause the controller is put back into control
            // mode and the event is set so the blocked worker carries on.
            if (!isPause)
            {
                IsShowPause = true;
                Task.Factory.StartNew(SetPointTask, _SetPointCancelTokenSource.Token);
            }
            else
            {
                ControllerAPI.SetControl();
                _SetPointResetEvent.Set();

                IsShowPause = true;
                isPause = false;
            }
        }
        private void Pause()
        {
            IsShowPause = false;
            isPause = true;

            // Resetting the event before switching to measure mode makes the worker stop at its
            // next WaitOne instead of sending a new target.
            _SetPointResetEvent.Reset();
            ControllerAPI.SetMeasure();
        }
        private void Stop()
        {
            LanguageResource Resource = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(Resource["LAN_Tip"], Resource["LAN_StopOrNot"]);
            // The ShowDialog result is cast straight to bool, so nothing happens unless the user
            // confirms.
            if ((bool)dialog.ShowDialog())
            {
                _SetPointCancelTokenSource.Cancel();
                ControllerAPI.SetMeasure();

                IsShowPause = false;
                IsShowDownArrow = false;
                IsShowStop = false;

                CurrentCycleNum = 1;
                CurrentPointNum = 1;
                isPause = false;
                // Setting the event releases a worker blocked by a pause so it can reach its next
                // cancellation check and return.
                _SetPointResetEvent.Set();
                _SetPointCancelTokenSource = new CancellationTokenSource();
            }
        }
        /// <summary>
        /// Captures the current token, then runs the sequence on another task, so this method
        /// returns at once.
        /// </summary>
        private void SetPointTask()
        {
            CancellationToken token = _SetPointCancelTokenSource.Token;
            Task.Run(() =>
            {
                // An empty point list ends the run before the controller is switched to control
                // mode.
                if (AutoStep.PointList.Count == 0)
                    return;

                IsShowStop = true;

                ControllerAPI.SetControl();

                // Works on a copy so appending the reverse leg leaves AutoStep.PointList
                // unchanged. Example: points 0, 7.5, 15 in UpAndDown mode become 0, 7.5, 15, 15,
                // 7.5, 0.
                List<string> dataInfos = Clone(AutoStep.PointList);
                if (AutoStep.CurrentTripMode == TripMode.UpAndDown)
                {
                    List<string> reverseList = Clone(dataInfos);
                    reverseList.Reverse();
                    dataInfos.AddRange(reverseList);
                }

                // Falls back to kPa when the live unit is not a PressureUnit, so the tolerance
                // below always has a unit.
                PressureUnit unit = Units.GetUnitById(LiveData.UnitID) as PressureUnit;
                if (unit == null)
                {
                    unit = PressureUnit.kPa;
                }

                LanguageResource Resource = LanguageHelper.LanguageResource;

                for (int cycle = 0; cycle < AutoStep.CycleCount; cycle++)
                {
                    CurrentCycleNum = cycle + 1;
                    IsShowDownArrow = false;
                    for (int point = 0; point < dataInfos.Count; point++)
                    {
                        CurrentPointNum = point + 1;
                        // On the return leg the shown number counts back down. With 5 points,
                        // index 5 shows 10 − 5 = 5 and index 9 shows 1, and the down arrow is
                        // shown.
                        if (point >= AutoStep.PointList.Count)
                        {
                            CurrentPointNum = AutoStep.PointList.Count * 2 - point;
                            IsShowDownArrow = true;
                        }

                        DateTime startTime = DateTime.Now;
                        bool setPointFlag = true;
                        // Polls every 200 ms until the point is reached and has dwelt, or the
                        // per-point time limit runs out.
                        while (true)
                        {
                            if (token.IsCancellationRequested)
                                return;

                            _SetPointResetEvent.WaitOne();

                            Thread.Sleep(200);

                            // The target is sent only on the first pass for each point; later
                            // passes only check the reading.
                            if (setPointFlag)
                            {
                                NngResultModel response = ControllerAPI.SetTarget(double.Parse(dataInfos[point]), LiveData.UnitID, false);
                                if (!response.IsSuccess)
                                {
                                    // The error dialog must be created on the UI thread; after it
                                    // closes the run ends without sending SetMeasure.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        ErrorInfoDialog dialog = new ErrorInfoDialog(Resource["LAN_SetPoint"], NngMutualInfoHelper.GetSystemErrorMessage(response.Code));
                                        dialog.ShowDialog();
                                    });

                                    return;
                                }
                            }

                            // A point counts as reached when the controller reports stable and the
                            // reading is within 1% of 70000 kPa, converted to the live unit, from
                            // the target.
                            if (LiveData.IsStabled && Math.Abs(double.Parse(LiveData.ValueText) - double.Parse(dataInfos[point])) < 0.01 * PressureUnit.ConvertFromKPa(70000f, unit))
                            {
                                DateTime arriveTime = DateTime.Now;
                                // Waits for the dwell time without sleeping, still honouring
                                // cancellation and pause. A DwellTime of 5 gives 5000 ms.
                                while (true)
                                {
                                    if (token.IsCancellationRequested)
                                        return;

                                    _SetPointResetEvent.WaitOne();

                                    DateTime now = DateTime.Now;
                                    if ((now - arriveTime).TotalMilliseconds >= int.Parse((AutoStep.DwellTime * 1000).ToString()))
                                    {
                                        break;
                                    }
                                }

                                break;
                            }

                            DateTime nowTime = DateTime.Now;
                            // After 600000 ms (ten minutes) without reaching the point, the worker
                            // moves on to the next point.
                            if ((nowTime - startTime).TotalMilliseconds >= 600000)
                            {
                                break;
                            }

                            setPointFlag = false;
                        }
                    }
                }
                // Reached only when every cycle finishes; the buttons are reset and the controller
                // goes back to measure mode.
                IsShowPause = false;
                IsShowDownArrow = false;
                IsShowStop = false;

                ControllerAPI.SetMeasure();
            });
        }
        public override void GoBack()
        {
            // IsShowPause is true only while a run is active and not paused, so only then does the
            // user need to confirm leaving.
            if (IsShowPause)
            {
                LanguageResource Resource = LanguageHelper.LanguageResource;
                QuestionDialog dialog = new QuestionDialog(Resource["LAN_Tip"], Resource["LAN_StopOrNot"]);
                if ((bool)dialog.ShowDialog())
                {
                    _SetPointCancelTokenSource.Cancel();
                    ControllerAPI.SetMeasure();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoBack();
                }
                else
                {
                    return;
                }
            }
            else
            {
                // With no active run, or a paused one that has already sent SetMeasure, the worker
                // is cancelled without another SetMeasure.
                _SetPointCancelTokenSource.Cancel();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoBack();
            }
        }
        /// <summary>
        /// Mirrors GoBack, but navigates to the home page.
        /// </summary>
        public override void GoHomepage()
        {
            if (IsShowPause)
            {
                LanguageResource Resource = LanguageHelper.LanguageResource;
                QuestionDialog dialog = new QuestionDialog(Resource["LAN_Tip"], Resource["LAN_StopOrNot"]);
                if ((bool)dialog.ShowDialog())
                {
                    _SetPointCancelTokenSource.Cancel();
                    ControllerAPI.SetMeasure();
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    base.GoHomepage();
                }
                else
                {
                    return;
                }
            }
            else
            {
                _SetPointCancelTokenSource.Cancel();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoHomepage();
            }
        }
        /// <summary>
        /// Copies the list by serializing it to JSON and back, so the result shares no list
        /// instance with the input.
        /// </summary>
        public List<T> Clone<T>(List<T> list)
        {
            string listStr = JsonConvert.SerializeObject(list);
            return JsonConvert.DeserializeObject<List<T>>(listStr);
        }
    }
}

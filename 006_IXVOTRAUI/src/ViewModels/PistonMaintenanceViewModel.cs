/*
 * Runs a staged piston-maintenance procedure on the pump controller. Start checks that both the
 * IPML and IPMH sensors are online, enters maintenance mode, subscribes to live-data callbacks and
 * begins the vent stage. Each callback reads _TestState and compares pressures and piston position
 * with thresholds. From that it either moves to the next stage (vent, booster return, forward
 * push, reverse push, final vent), sends boost on/off commands, updates the progress percentage,
 * or stops with a dialog. In parallel, a self-rearming timer resends the current stage's
 * controller commands every 3 s. Leaving the view stops a running test after confirmation and
 * disposes the timer.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class PistonMaintenanceViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Pressure each push stage must exceed. Start sets it to 80% of the IPML maximum absolute
        /// value in kPa, so a 10000 kPa maximum gives a limit of 8000.
        /// </summary>
        private double _LimitPressure = 0;

        /// <summary>
        /// Shared by the live-data callback and the timer thread. It is written inside lock(this)
        /// by the stage methods and StopTest. In the None state, callbacks do nothing and the timer
        /// sends nothing.
        /// </summary>
        private PistonMaintenanceTestState _TestState = PistonMaintenanceTestState.None;

        //连续增压次数
        private int _PushCount = 0;

        /// <summary>
        /// Stage timeouts are in seconds; each case multiplies them by 1000 and compares the result
        /// with the elapsed milliseconds, so 50 means 50000 ms.
        /// </summary>
        private const double VentTime = 50;

        private const double BoosterReturnTime = 80;

        private const double ForwardPushTime = 240;

        private const double ReversePushTime = 240;

        private const double SetVentTime = 40;

        /// <summary>
        /// Reset on entry to every stage; _EndTime minus this gives the elapsed time used both for
        /// the timeout and for the progress percentage.
        /// </summary>
        private DateTime _StartTime;

        private DateTime _EndTime;

        //压力单位
        private PressureUnit _PressureUnit = PressureUnit.kPa;

        #region Command

        public ICommand StartCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public ICommand RemindSettingCommand { get; private set; }

        private Timer _SystemTimer;

        #endregion

        #region Notification Properties

        /// <summary>
        /// Holds the localized prompt for the current stage; StopTest clears it.
        /// </summary>
        private string _TipText = string.Empty;
        public string TipText
        {
            get { return _TipText; }
            set { SetProperty(ref _TipText, value); }
        }

        /// <summary>
        /// Gates stage transitions: the process methods set the new state only while this is true.
        /// GoBack and GoHomepage ask for confirmation while it is set.
        /// </summary>
        private bool _IsInProgress;
        public bool IsInProgress
        {
            get { return _IsInProgress; }
            set { SetProperty(ref _IsInProgress, value); }
        }

        /// <summary>
        /// Model bound to the view; ControlExecutinngProgress carries the 0–100 progress of the
        /// current stage and UnitID is copied from the controller in Start.
        /// </summary>
        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get { return _LiveData; }
            set { SetProperty(ref _LiveData, value); }
        }

        #endregion

        public PistonMaintenanceViewModel()
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            RemindSettingCommand = new RelayCommand(RemindSetting);

            // Created disabled and then started to fire once immediately; the callback re-arms
            // itself instead of using a period.
            _SystemTimer = new Timer(SystemMonitor, null, Timeout.Infinite, Timeout.Infinite);
            _SystemTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        #region 泵送阶段状态切换

        //放空口开放
        private void SetVent()
        {
            // Monitor.Enter(this) takes the same lock as the lock(this) blocks, so commands from
            // the timer thread and the callback are serialized with each other and with state
            // changes.
            Monitor.Enter(this);
            ControllerAPI.SetVent();
            Monitor.Exit(this);
        }

        //助推器回位
        private void SetBoosterReturn()
        {
            Monitor.Enter(this);
            ControllerAPI.SetBoosterReturn();
            Monitor.Exit(this);
        }

        //助推器增压开始
        private void SetForwardStart()
        {
            Monitor.Enter(this);
            ControllerAPI.SetForwardStart();
            Monitor.Exit(this);
        }

        //助推器增压停止
        private void SetForwardStop()
        {
            Monitor.Enter(this);
            ControllerAPI.SetForwardStop();
            Monitor.Exit(this);
        }

        //助推器增压推进
        private void SetForwardPush()
        {
            Monitor.Enter(this);
            ControllerAPI.SetForwardPush();
            Monitor.Exit(this);
        }

        //助推器减压推进
        private void SetReversePush()
        {
            Monitor.Enter(this);
            ControllerAPI.SetReversePush();
            Monitor.Exit(this);
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. Booster return resends return plus forward
        /// start, and forward push resends forward push. Reverse push resends reverse push plus
        /// forward start, and the vent stages resend nothing.
        /// </summary>
        private void SystemMonitor(object state)
        {
            //助推器回位条件下周期性发送以太网报文
            if (_TestState == PistonMaintenanceTestState.BoosterReturn)
            {
                SetBoosterReturn();

                SetForwardStart();
            }
            //助推器增压推进条件下周期性发送以太网报文
            else if (_TestState == PistonMaintenanceTestState.ForwardPush)
            {
                SetForwardPush();
            }
            //助推器减压推进条件下周期性发送以太网报文
            else if (_TestState == PistonMaintenanceTestState.ReversePush)
            {
                SetReversePush();

                SetForwardStart();
            }

            // The timer is one-shot and re-armed here every 3000 ms, so commands for the current
            // stage are resent periodically and a slow callback never overlaps with the next one.
            // Once the view is left the timer is disposed and the rearm is skipped.
            try
            {
                _SystemTimer.Change(3000, -1);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        //接收实时压力回调
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            double PMH = 0;
            bool viso = false;

            double pin = 0;
            double pctl = 0;
            double pos = 0;

            double PML = 0;

            if (liveData.LiquidCircuitInfo != null)
            {
                viso = liveData.LiquidCircuitInfo.Viso;

                pin = liveData.LiquidCircuitInfo.Pin_KPa;
                pctl = liveData.LiquidCircuitInfo.Pctl_KPa;
                pos = double.Parse(liveData.LiquidCircuitInfo.PistonPosText);

                PML = liveData.LiquidCircuitInfo.PML_KPa;

                PMH = liveData.LiquidCircuitInfo.PMH_KPa;
            }

            // In each active stage, passing the timeout stops the test and shows a dialog on the
            // UI thread. Otherwise the stage's exit condition is checked; if it is not met,
            // progress is updated.
            switch (_TestState)
            {
                case PistonMaintenanceTestState.None:
                    break;
                //放空阶段
                case PistonMaintenanceTestState.Vent:
                    {
                        _EndTime = DateTime.Now;

                        var timeSpan = _EndTime - _StartTime;

                        if (timeSpan.TotalMilliseconds > VentTime * 1000)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                LanguageResource language = LanguageHelper.LanguageResource;
                                string title = language["LAN_PistonMaintenance"];
                                // At vent timeout, an inlet pressure above 30 kPa selects the
                                // isolation-valve message instead of the plain vent-timeout
                                // message.
                                string content = pin > 30 ? language["LAN_IsolationValveClosedStateError"] : language["LAN_VentTimeoutBeforeTest"];
                                bool isPop = false;
                                //显示停止界面
                                StopTest();
                                InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                inforDialog.ShowDialog();
                            });
                        }
                        else
                        {
                            // For gauge readings, 100 is subtracted from PMH before the
                            // comparison, so a reading of 125 becomes 25 and passes the under-30
                            // test.
                            if (liveData.PType == PressureType.Gauge)
                            {
                                PMH = PMH - 100;
                            }

                            // Vent completes only when PMH is below 30 and Viso is true. The state
                            // is set to None first so this stage's checks stop; the next process
                            // method then sets the new state only if the test is still running.
                            if (PMH < 30 & viso)
                            {
                                _TestState = PistonMaintenanceTestState.None;
                                BoosterReturnProcess();
                            }
                            else
                            {
                                // Progress is elapsed over limit as a percentage: 25000 ms of a
                                // 50000 ms vent gives 50.
                                Application.Current.Dispatcher.Invoke(() => { LiveData.ControlExecutinngProgress = Convert.ToInt32(timeSpan.TotalMilliseconds / (VentTime * 1000) * 100); });
                            }
                        }
                        break;
                    }
                //助推器回位阶段
                case PistonMaintenanceTestState.BoosterReturn:
                    {
                        _EndTime = DateTime.Now;

                        var timeSpan = _EndTime - _StartTime;

                        if (timeSpan.TotalMilliseconds > BoosterReturnTime * 1000)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                LanguageResource language = LanguageHelper.LanguageResource;
                                string title = language["LAN_PistonMaintenance"];
                                string content = language["LAN_ThePumpCannotReach7MPa"];
                                bool isPop = false;
                                //显示停止界面
                                StopTest();
                                InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                inforDialog.ShowDialog();
                            });
                        }
                        else
                        {
                            // Booster return ends once inlet pressure passes the limit and hands
                            // over to forward push.
                            if (pin > _LimitPressure)
                            {
                                _TestState = PistonMaintenanceTestState.None;

                                ForwardPushProcess();
                            }
                            else
                            {
                                // With the piston position above 10, boost is switched with a
                                // band: stop above 4000 kPa, start below 2000. Between them no
                                // command is sent, so pin 3000 at position 20 changes nothing. At
                                // position 10 or less, boost is always started.
                                if (pos > 10)
                                {
                                    if (pin > 4000)
                                    {
                                        SetForwardStop();
                                    }
                                    else if (pin < 2000)
                                    {
                                        SetForwardStart();
                                    }
                                }
                                else
                                {
                                    SetForwardStart();
                                }

                                Application.Current.Dispatcher.Invoke(() => { LiveData.ControlExecutinngProgress = Convert.ToInt32(timeSpan.TotalMilliseconds / (BoosterReturnTime * 1000) * 100); });
                            }
                        }
                        break;
                    }
                //助推器增压推进
                case PistonMaintenanceTestState.ForwardPush:
                    {
                        _EndTime = DateTime.Now;

                        var timeSpan = _EndTime - _StartTime;

                        if (timeSpan.TotalMilliseconds > ForwardPushTime * 1000)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                LanguageResource language = LanguageHelper.LanguageResource;
                                string title = language["LAN_PistonMaintenance"];
                                string content = language["LAN_BoosterCylinderForwardPropulsionTimeout"];
                                bool isPop = false;
                                StopTest();
                                InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                inforDialog.ShowDialog();
                            });
                        }
                        else
                        {
                            // Forward push watches the control pressure pctl, not the inlet
                            // pressure, against the same limit.
                            if (pctl > _LimitPressure)
                            {
                                if (_PushCount >= 3)
                                {
                                    _TestState = PistonMaintenanceTestState.None;

                                    ReversePushProcess();
                                }
                                else
                                {
                                    _PushCount += 1;
                                }
                            }
                            else
                            {
                                _PushCount = 0;
                                Application.Current.Dispatcher.Invoke(() => { LiveData.ControlExecutinngProgress = Convert.ToInt32(timeSpan.TotalMilliseconds / (ForwardPushTime * 1000) * 100); });
                            }
                        }
                        break;
                    }
                //助推器减压推进
                case PistonMaintenanceTestState.ReversePush:
                    {
                        _EndTime = DateTime.Now;

                        var timeSpan = _EndTime - _StartTime;

                        if (timeSpan.TotalMilliseconds > ReversePushTime * 1000)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                LanguageResource language = LanguageHelper.LanguageResource;
                                string title = language["LAN_PistonMaintenance"];
                                string content = language["LAN_BoosterCylinderReversePropulsionTimeout"];
                                bool isPop = false;
                                StopTest();
                                InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                inforDialog.ShowDialog();
                            });
                        }
                        else
                        {
                            // Reverse push uses the inlet pressure and the same four-sample rule
                            // before moving to the final vent.
                            if (pin > _LimitPressure)
                            {
                                if (_PushCount >= 3)
                                {
                                    _TestState = PistonMaintenanceTestState.None;

                                    SetVentProcess();
                                }
                                else
                                {
                                    _PushCount += 1;
                                }
                            }
                            else
                            {
                                _PushCount = 0;

                                // Same 2000–4000 kPa boost band as in booster return, applied
                                // while reverse push is still building pressure.
                                if (pos > 10)
                                {
                                    if (pin > 4000)
                                    {
                                        SetForwardStop();
                                    }
                                    else if (pin < 2000)
                                    {
                                        SetForwardStart();
                                    }
                                }
                                else
                                {
                                    SetForwardStart();
                                }

                                Application.Current.Dispatcher.Invoke(() => { LiveData.ControlExecutinngProgress = Convert.ToInt32(timeSpan.TotalMilliseconds / (ReversePushTime * 1000) * 100); });
                            }
                        }
                        break;
                    }
                //测试结束放空阶段
                case PistonMaintenanceTestState.SetVent:
                    {
                        _EndTime = DateTime.Now;

                        var timeSpan = _EndTime - _StartTime;

                        if (timeSpan.TotalMilliseconds > SetVentTime * 1000)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                LanguageResource language = LanguageHelper.LanguageResource;
                                string title = language["LAN_PistonMaintenance"];
                                string content = language["LAN_VentTimeoutAfterTest"];
                                bool isPop = false;
                                StopTest(); InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                inforDialog.ShowDialog();
                            });
                        }
                        else
                        {
                            // The final vent completes when PML drops below 30 with no gauge
                            // adjustment. Only this completion dialog is created with isPop true;
                            // every timeout dialog passes false.
                            if (PML < 30)
                            {
                                _TestState = PistonMaintenanceTestState.None;

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    LanguageResource language = LanguageHelper.LanguageResource;
                                    string title = language["LAN_PistonMaintenance"];
                                    string content = language["LAN_PistonMaintenanceCompleted"];
                                    bool isPop = true;
                                    StopTest(); InformationDialog inforDialog = new InformationDialog(title, content, isPop);
                                    inforDialog.ShowDialog();
                                });
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() => { LiveData.ControlExecutinngProgress = Convert.ToInt32(timeSpan.TotalMilliseconds / (SetVentTime * 1000) * 100); });
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        #endregion

        #region 试验流程

        /// <summary>
        /// The warning dialog is shown first and its result is not used. If either sensor is
        /// offline, Start returns without entering maintenance. IsInProgress is set before
        /// subscribing and before VentProcess, because VentProcess only sets the state while it is
        /// true.
        /// </summary>
        private void Start()
        {
            LanguageResource language = LanguageHelper.LanguageResource;

            WarningInfoDialog warningDialog = new WarningInfoDialog(language["LAN_PistonMaintenance"], language["LAN_SelfCalibrationStartTip"], true);
            warningDialog.ShowDialog();

            var nngIPMLIPMH = ControllerAPI.GetNngIPMLIPMH();

            if (!nngIPMLIPMH.IPML_IsOnline || !nngIPMLIPMH.IPMH_IsOnline)
            {
                return;
            }

            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();

            LiveData.UnitID = liveData.UnitID;

            _PressureUnit = Units.GetUnitById(LiveData.UnitID) as PressureUnit;

            // For example, an IPML maximum of 5000 kPa gives a limit of 4000 kPa.
            _LimitPressure = nngIPMLIPMH.IPML_MaxAbsValue_KPa * 0.8;

            ControllerAPI.EntryPistonMaintenance();

            IsInProgress = true;

            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            //放空阶段开始
            VentProcess();
        }

        //放空阶段
        private void VentProcess()
        {
            // Sends the vent command, then resets the times and progress before setting the state.
            // This way the first callback of the stage measures from the new start time rather
            // than the previous stage's.
            SetVent();
            TipText = LanguageHelper.LanguageResource["LAN_VentBeforeTest"];
            _StartTime = System.DateTime.Now;
            _EndTime = System.DateTime.Now;
            LiveData.ControlExecutinngProgress = 0;
            lock (this)
            {
                if (IsInProgress) _TestState = PistonMaintenanceTestState.Vent;
            }
        }

        //助推器回位
        private void BoosterReturnProcess()
        {
            SetBoosterReturn();
            TipText = LanguageHelper.LanguageResource["LAN_BoosterCylinderReset"];
            _StartTime = System.DateTime.Now;
            _EndTime = System.DateTime.Now;
            LiveData.ControlExecutinngProgress = 0;
            lock (this)
            {
                if (IsInProgress) _TestState = PistonMaintenanceTestState.BoosterReturn;
            }
        }

        /// <summary>
        /// 助推器增压推进
        /// </summary>
        private void ForwardPushProcess()
        {
            SetForwardPush();
            TipText = LanguageHelper.LanguageResource["LAN_BoosterCylinderIsPushingForward"];
            _StartTime = System.DateTime.Now;
            _EndTime = System.DateTime.Now;
            LiveData.ControlExecutinngProgress = 0;
            // Cleared so that over-limit samples counted in an earlier stage do not count toward
            // this one.
            _PushCount = 0;
            lock (this)
            {
                if (IsInProgress) _TestState = PistonMaintenanceTestState.ForwardPush;
            }
        }

        /// <summary>
        /// 助推器减压推进
        /// </summary>
        private void ReversePushProcess()
        {
            SetReversePush();
            TipText = LanguageHelper.LanguageResource["LAN_BoosterCylinderIsPushingReverse"];
            _StartTime = System.DateTime.Now;
            _EndTime = System.DateTime.Now;
            LiveData.ControlExecutinngProgress = 0;
            _PushCount = 0;
            lock (this)
            {
                if (IsInProgress) _TestState = PistonMaintenanceTestState.ReversePush;
            }
        }

        /// <summary>
        /// 放空阶段
        /// </summary>
        private void SetVentProcess()
        {
            SetVent();
            TipText = LanguageHelper.LanguageResource["LAN_VentAfterTest"];
            _StartTime = System.DateTime.Now;
            _EndTime = System.DateTime.Now;
            LiveData.ControlExecutinngProgress = 0;
            lock (this)
            {
                if (IsInProgress) _TestState = PistonMaintenanceTestState.SetVent;
            }
        }

        /// <summary>
        /// 终止(停止继续)
        /// </summary>
        private void Stop()
        {
            StopTest();
        }

        //停止测试
        private void StopTest()
        {
            // Clearing the state and IsInProgress under the lock means a stage method whose lock
            // block runs afterwards leaves the state at None. After that the handler is detached,
            // the UI is reset, maintenance is exited and the controller is put back into
            // measuring. This runs on the UI thread when called from the dialog lambdas.
            lock (this)
            {
                _TestState = PistonMaintenanceTestState.None;
                IsInProgress = false;
            }

            ControllerAPI.LiveDataReceived -= ReceiveLiveData;

            LiveData.ControlExecutinngProgress = 0;
            IsInProgress = false;
            TipText = string.Empty;
            ControllerAPI.ExitPistonMaintenance();
            ControllerAPI.SetMeasure();
        }

        #endregion 试验流程

        #region RemindSetting

        //提示设置
        private void RemindSetting()
        {
            // Opens the reminder settings window modally; nothing here reads its result.
            IXVOTRA.UI.Views.PistonMaintenanceRemindWindow window = new IXVOTRA.UI.Views.PistonMaintenanceRemindWindow();
            window.ShowDialog();
        }
        #endregion

        #region override
        /// <summary>
        /// While a test runs, only a confirmed dialog stops it, disposes the timer and navigates
        /// back; declining leaves the test running on this view. Disposing the timer makes the next
        /// re-arm throw ObjectDisposedException, which SystemMonitor swallows.
        /// </summary>
        public override void GoBack()
        {
            if (IsInProgress)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                string title = language["LAN_PistonMaintenance"];
                string content = language["LAN_PistonMaintenanceReturnTip"];
                string confimText = string.Empty;
                string cancelText = string.Empty;
                QuestionDialog questionDialog = new QuestionDialog(title, content, confimText, cancelText);
                if (questionDialog.ShowDialog().Value)
                {
                    StopTest();
                    _SystemTimer.Dispose();
                    base.GoBack();
                }

                return;
            }

            _SystemTimer.Dispose();
            base.GoBack();
        }

        /// <summary>
        /// Same confirm, stop, dispose and navigate sequence as GoBack, but leading to the home
        /// page.
        /// </summary>
        public override void GoHomepage()
        {
            if (IsInProgress)
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                string title = language["LAN_PistonMaintenance"];
                string content = language["LAN_PistonMaintenanceReturnTip"];
                string confimText = string.Empty;
                string cancelText = string.Empty;
                QuestionDialog questionDialog = new QuestionDialog(title, content, confimText, cancelText);
                if (questionDialog.ShowDialog().Value)
                {
                    StopTest();
                    _SystemTimer.Dispose();
                    base.GoHomepage();
                }

                return;
            }

            _SystemTimer.Dispose();
            base.GoHomepage();
        }
        #endregion
    }
}

/*
 * Tracks device status for a status bar and opens or closes the popups that follow the
 * controller's live data. It covers time, USB drive, Ethernet, Wi-Fi, Bluetooth, CPS and
 * vacuum-pump icons, a blinking diagnosis-alarm flag, front-door stage windows and diagnosis
 * warning dialogs. Unless an upgrade is running, construction first sets up USB state and the lock
 * and home screen handlers, then starts three self-rearming one-shot timers and subscribes to live
 * data, Ethernet and Wi-Fi events. The icon properties hold resource-key strings for the view to
 * resolve. The popup fields are shared between the live-data handler and the home-screen handler,
 * and every window operation is marshalled to the UI dispatcher.
 */
using Configuration;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Platform;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.Model;

namespace Framework
{
    /// <summary>
    /// Derives from ObservableObject, so each SetProperty call below raises PropertyChanged only
    /// when the new value differs from the stored one.
    /// </summary>
    public class SystemStatusManager : ObservableObject
    {
        private bool _IsChineseInputMethod;
        /// <summary>
        /// Only stored and announced to bindings here; no code in this class reads it.
        /// </summary>
        public bool IsChineseInputMethod { 
            get => _IsChineseInputMethod;
            set => SetProperty(ref _IsChineseInputMethod, value);
        }

        #region Instacnse
        /// <summary>
        /// Created on the first read of Instance. The constructor is public, so other instances can
        /// still be made, and each one subscribes its own handlers and starts its own timers.
        /// </summary>
        private static SystemStatusManager _Instance = null;
        public static SystemStatusManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SystemStatusManager();
                }
                return _Instance;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Created in StartListener. The time and alarm callbacks re-arm only while this has not
        /// been cancelled; nothing in this class cancels it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private Timer _WIFIStatusTimer;
        private Timer _EthernetStatusTimer;
        private Timer _SystemTimeTimer;
        private Timer _DiagnosisAlarmTimer;
        private Timer _BluetoothTimer;

        //前门检测弹窗
        public bool _IsShowFrontDoor = true;
        /// <summary>
        /// Each popup field holds the window currently shown for one front-door stage, and null
        /// means none is shown. The live-data handler checks for null so that repeated samples of a
        /// stage show a window at most once. It sets a field back to null after Close so a later
        /// stage can open a fresh window, and the home-screen handler clears all of them.
        /// </summary>
        private OpenFrontDoorDetectionWindow doorDetectionWindow = null;
        private VentCountdownWindow ventCountdownWindow = null;
        private FrontDoorDetectionLiquidWindow doorDetectionLiquidWindow = null;
        private FrontDoorDetectionGasWindow doorDetectionGasWindow = null;

        //系统告警弹窗
        private SystemWarningDialog systemWarningDialog = null;
        /// <summary>
        /// The dialogs for important-user and common-user diagnosis lists. The important one takes
        /// precedence in ReceiveLiveData.
        /// </summary>
        private SystemImportentWarningDialog systemImportentWarningDialog = null;

        //锁屏窗口
        private LockScreenWindow lockScreenWindow = null;
        #endregion

        #region Constructor
        /// <summary>
        /// When SystemConfig reports an upgrade in progress, nothing is initialised. No timers
        /// start, no events are subscribed, and every property keeps its field default. Otherwise
        /// USB and screen handlers are set up before the listeners start.
        /// </summary>
        public SystemStatusManager()
        {
            if (!SystemConfig.Instance.IsUpgrading)
            {
                InitStatusManger();
                StartListener();
            }
        }
        #endregion

        #region Listener
        /// <summary>
        /// Re-arm delays in milliseconds for the one-shot timers. The clock uses 1000, the alarm
        /// blink toggles every 500, and Bluetooth polls every 500.
        /// </summary>
        private int _OneSecondInterval = 1000;
        private int _TwoSecondInterval = 2000;
        private int _ThreeSecondInterval = 3000;
        private int _DiagnosisAlarmInterval = 500;
        private int _BluetoothInterval = 500;

        /// <summary>
        /// Each timer is created disarmed and then fired once with zero due time and an infinite
        /// period. Its callback schedules the next single run when it finishes, so runs of one
        /// timer never overlap and each gap is counted from the end of the previous run. Ethernet
        /// and Wi-Fi get one call with the cached current value before subscribing, so the icons
        /// reflect the present state without waiting for a change event.
        /// </summary>
        private void StartListener()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            //启动系统时间数据监听服务
            _SystemTimeTimer = new Timer(RefreshTime, null, Timeout.Infinite, Timeout.Infinite);
            // Zero due time with an infinite period means one run as soon as a thread-pool thread
            // is free, with no repetition unless the callback calls Change again.
            _SystemTimeTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            //启动系统告警监听服务
            _DiagnosisAlarmTimer = new Timer(RefreshDiagnosisAlarm, null, Timeout.Infinite, Timeout.Infinite);
            _DiagnosisAlarmTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            //启动蓝牙信息监听服务
            _BluetoothTimer = new Timer(RefreshBluetoothData, null, Timeout.Infinite, Timeout.Infinite);
            _BluetoothTimer.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);

            //注册监听变化事件
            ControllerAPI.LiveDataReceived += ReceiveLiveData;

            // Seeds the Ethernet icon from the cached value, then follows later updates through
            // the event.
            RefreshEthernetStatus(CommunicationAPI.NngEthernets);
            CommunicationAPI.NngEthernetsReceived += RefreshEthernetStatus;

            // Seeds the Wi-Fi state the same way before subscribing to changes.
            CommunicationAPI_WifiReceivedChanged(CommunicationAPI.Wifi);
            CommunicationAPI.WifiReceivedChanged += CommunicationAPI_WifiReceivedChanged;
        }

        /// <summary>
        /// Runs on the thread that raises LiveDataReceived. Property setters notify from that
        /// thread, while each window operation goes through Dispatcher.Invoke, which blocks this
        /// handler until the UI thread has finished it. The order is status flags, then the CPS and
        /// pump icons, then front-door popups (only while _IsShowFrontDoor is true), then diagnosis
        /// dialogs.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            //外接模块
            IsExternalModule = liveData.IsExternalModuleOnline;

            //系统告警
            IsDiagnosisAlarm = liveData.LiveDiagnosisAlarm;

            //CPS
            IsShowCPS = liveData.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.CPSOutput;
            // The CPS icon is updated only while CPS output is shown. When hidden, it keeps its
            // last key for the next time it appears.
            if (IsShowCPS)
            {
                if (liveData.ExtendInterfaceStatus.Vent)
                    CpsIconSource = "markCPS_Electrify_StaBar_DrawingImage";
                else
                    CpsIconSource = "markCPS_StaBar_DrawingImage";
            }

            //真空泵
            if (ControllerAPI.IsLiquidControl)
            {
                // Under liquid control the pump icon follows DRV1 only, and only when it is in ReciprocationControl
                // mode, using the reciprocation icons.
                if (liveData.ExtendInterfaceStatus.DRV1Mode == ExtendInterfaceOutputMode.ReciprocationControl)
                {
                    IsShowVacuumPump = true;
                }
                else
                {
                    IsShowVacuumPump = false;
                }

                // Reciprocation icons: DRV1 off gives the plain key and DRV1 on gives the
                // Electrify key. While hidden, the icon key is left unchanged.
                if (IsShowVacuumPump)
                {
                    if (!liveData.ExtendInterfaceStatus.DRV1)
                        VacuumPumpIconSource = "markReciprocationControl_StaBar_DrawingImage";
                    else
                        VacuumPumpIconSource = "markReciprocationControl_Electrify_StaBar_DrawingImage";
                }
            }
            else
            {
                // Without liquid control, either output in VacuumPump mode is enough to show the
                // pump icon.
                if (liveData.ExtendInterfaceStatus.DRV1Mode == ExtendInterfaceOutputMode.VacuumPump || liveData.ExtendInterfaceStatus.DRV2Mode == ExtendInterfaceOutputMode.VacuumPump)
                {
                    IsShowVacuumPump = true;
                }
                else
                {
                    IsShowVacuumPump = false;
                }

                if (IsShowVacuumPump)
                {
                    // DRV1 is checked first, so if both outputs are in VacuumPump mode only DRV1's
                    // state picks the icon. For example, DRV1Mode=VacuumPump, DRV1=false,
                    // DRV2Mode=VacuumPump, DRV2=true gives the plain markVacuumPump key.
                    if (liveData.ExtendInterfaceStatus.DRV1Mode == ExtendInterfaceOutputMode.VacuumPump)
                    {
                        if (!liveData.ExtendInterfaceStatus.DRV1)
                        {
                            VacuumPumpIconSource = "markVacuumPump_StaBar_DrawingImage";
                        }
                        else
                        {
                            VacuumPumpIconSource = "markVacuumPump_Electrify_StaBar_DrawingImage";
                        }
                    }
                    else if (liveData.ExtendInterfaceStatus.DRV2Mode == ExtendInterfaceOutputMode.VacuumPump)
                    {
                        if (!liveData.ExtendInterfaceStatus.DRV2)
                        {
                            VacuumPumpIconSource = "markVacuumPump_StaBar_DrawingImage";
                        }
                        else
                        {
                            VacuumPumpIconSource = "markVacuumPump_Electrify_StaBar_DrawingImage";
                        }
                    }
                }
            }


            //前门检测是否惰性气体
            if (_IsShowFrontDoor)
            {
                // Refreshed from every sample. It selects which set of stages is acted on: with
                // the door open, only the open-side stages and CloseFinished; with it closed, only
                // CloseAccumulatorChecking and CloseFinished.
                _IsFrontDoorOpened = liveData.FrontDoorIsOpened;
                if (_IsFrontDoorOpened)
                {
                    // Stages not listed in this switch change no window here. The blocks after the
                    // switch still close the countdown window unless the stage is OpenVenting, and
                    // close all front-door windows when the stage is None.
                    switch (liveData.FrontDoorExecuteStage)
                    {
                        case FrontDoorExecuteStage.None:
                            break;
                        case FrontDoorExecuteStage.OpenVenting:
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // The null check keeps one countdown window alive across the many
                                // samples that repeat OpenVenting.
                                if (ventCountdownWindow == null)
                                {
                                    ventCountdownWindow = new VentCountdownWindow();
                                    ventCountdownWindow.Show();
                                }
                            });
                            break;
                        case FrontDoorExecuteStage.OpenAccumulatorChecking:
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (doorDetectionWindow != null)
                                {
                                    // An already open detection window is reused. Every sample of
                                    // this stage gives it a new view model, and the stage is set
                                    // on that view model, so no second window is created.
                                    doorDetectionWindow._ViewModel = new OpenFrontDoorDetectionViewModel();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.OpenAccumulatorChecking);
                                }
                                else
                                {
                                    // A new window is shown only when none is open. Its view model
                                    // is cast to OpenFrontDoorDetectionViewModel to set the stage
                                    // before Show.
                                    doorDetectionWindow = new OpenFrontDoorDetectionWindow();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.OpenAccumulatorChecking);
                                    doorDetectionWindow.Show();
                                }
                            });
                            break;
                        case FrontDoorExecuteStage.OpenFinished:
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (doorDetectionWindow != null)
                                {
                                    // Same reuse rule as the accumulator-checking stage, but with
                                    // the OpenFinished state.
                                    doorDetectionWindow._ViewModel = new OpenFrontDoorDetectionViewModel();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.OpenFinished);
                                }
                                else
                                {
                                    doorDetectionWindow = new OpenFrontDoorDetectionWindow();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.OpenFinished);
                                    doorDetectionWindow.Show();
                                }
                            });
                            break;
                        case FrontDoorExecuteStage.CloseFinished:
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // ControllerAPI.IsLiquidControl, read at this moment, chooses
                                // between the liquid and gas follow-up windows. Only the chosen
                                // one is opened, and only if it is not already shown.
                                if (ControllerAPI.IsLiquidControl)
                                {
                                    if (doorDetectionLiquidWindow == null)
                                    {
                                        doorDetectionLiquidWindow = new FrontDoorDetectionLiquidWindow();
                                        doorDetectionLiquidWindow.Show();
                                    }
                                }
                                else
                                {
                                    if (doorDetectionGasWindow == null)
                                    {
                                        doorDetectionGasWindow = new FrontDoorDetectionGasWindow();
                                        doorDetectionGasWindow.Show();
                                    }
                                }

                                // Once the follow-up window is up, the detection window from the
                                // earlier stages is closed.
                                if (doorDetectionWindow != null)
                                {
                                    doorDetectionWindow.Close();

                                    // Window.GetWindow on a window returns that window, so this
                                    // reads the detection window's own Owner. Activating the owner
                                    // hands focus back to it after the popup closes.
                                    Window parent = Window.GetWindow(doorDetectionWindow).Owner;
                                    if (parent != null)
                                    {
                                        parent.Activate();
                                    }
                                    // Clearing the field lets a later checking stage create a new
                                    // detection window instead of updating a closed one.
                                    doorDetectionWindow = null;
                                }
                            });
                            break;
                    }
                }
                else
                {
                    // With the door closed, only these two stages act on windows. Any others fall
                    // through to the common close checks below.
                    switch (liveData.FrontDoorExecuteStage)
                    {
                        case FrontDoorExecuteStage.CloseAccumulatorChecking:
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (doorDetectionWindow != null)
                                {
                                    // Reuses an open detection window with a fresh view model, as
                                    // in the open-door stages, now with the
                                    // CloseAccumulatorChecking state.
                                    doorDetectionWindow._ViewModel = new OpenFrontDoorDetectionViewModel();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.CloseAccumulatorChecking);
                                }
                                else
                                {
                                    doorDetectionWindow = new OpenFrontDoorDetectionWindow();
                                    (doorDetectionWindow._ViewModel as OpenFrontDoorDetectionViewModel).SetFrontDoorState(FrontDoorExecuteStage.CloseAccumulatorChecking);
                                    doorDetectionWindow.Show();
                                }
                            });
                            break;
                        case FrontDoorExecuteStage.CloseFinished:
                            // Closes the detection window and then the follow-up window, focusing
                            // each owner in turn.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (doorDetectionWindow != null)
                                {
                                    doorDetectionWindow.Close();

                                    Window parent = Window.GetWindow(doorDetectionWindow).Owner;
                                    if (parent != null)
                                    {
                                        parent.Activate();
                                    }
                                    doorDetectionWindow = null;
                                }

                                // Only the follow-up window that matches the current control mode
                                // is closed. A window opened under the other mode stays referenced
                                // until stage None arrives or the home screen clears the fields.
                                if (ControllerAPI.IsLiquidControl)
                                {
                                    if (doorDetectionLiquidWindow != null)
                                    {
                                        doorDetectionLiquidWindow.Close();

                                        Window parent = Window.GetWindow(doorDetectionLiquidWindow).Owner;
                                        if (parent != null)
                                        {
                                            parent.Activate();
                                        }
                                        doorDetectionLiquidWindow = null;
                                    }
                                }
                                else
                                {
                                    if (doorDetectionGasWindow != null)
                                    {
                                        doorDetectionGasWindow.Close();

                                        Window parent = Window.GetWindow(doorDetectionGasWindow).Owner;
                                        if (parent != null)
                                        {
                                            parent.Activate();
                                        }
                                        doorDetectionGasWindow = null;
                                    }
                                }
                            });
                            break;
                    }
                }

                //关闭放气倒计时弹窗
                if (liveData.FrontDoorExecuteStage != FrontDoorExecuteStage.OpenVenting)
                {
                    // Any stage other than OpenVenting closes the countdown window. It therefore
                    // lives only while successive samples keep reporting venting.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ventCountdownWindow != null)
                        {
                            ventCountdownWindow.Close();

                            Window parent = Window.GetWindow(ventCountdownWindow).Owner;
                            if (parent != null)
                            {
                                parent.Activate();
                            }
                            ventCountdownWindow = null;
                        }
                    });
                }

                //关闭前门操作弹窗
                if (liveData.FrontDoorExecuteStage == FrontDoorExecuteStage.None)
                {
                    // Stage None, whether the door is open or closed, closes the detection window
                    // and the follow-up window for the current control mode.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (doorDetectionWindow != null)
                        {
                            doorDetectionWindow.Close();

                            Window parent = Window.GetWindow(doorDetectionWindow).Owner;
                            if (parent != null)
                            {
                                parent.Activate();
                            }
                            doorDetectionWindow = null;
                        }

                        if (ControllerAPI.IsLiquidControl)
                        {
                            if (doorDetectionLiquidWindow != null)
                            {
                                doorDetectionLiquidWindow.Close();

                                Window parent = Window.GetWindow(doorDetectionLiquidWindow).Owner;
                                if (parent != null)
                                {
                                    parent.Activate();
                                }
                                doorDetectionLiquidWindow = null;
                            }
                        }
                        else
                        {
                            if (doorDetectionGasWindow != null)
                            {
                                doorDetectionGasWindow.Close();

                                Window parent = Window.GetWindow(doorDetectionGasWindow).Owner;
                                if (parent != null)
                                {
                                    parent.Activate();
                                }
                                doorDetectionGasWindow = null;
                            }
                        }
                    });
                }
            }

            #region 系统诊断提示弹窗
            //优先弹出要害用户组的告警窗口
            if (liveData.ImportanceUsersDiagnosis.DiagnosisList.Count > 0)
            {
                //不再提示
                if (liveData.ImportanceUsersDiagnosis.WarningWindowStrategy == WarningWindowStrategy.NotPrompt)
                    return;

                // Important-user diagnosis takes precedence. When its list is non-empty and its
                // strategy is NotPrompt, the return above leaves the whole handler, so no dialog
                // is opened or closed and the final common-list check is skipped for that sample.
                // Otherwise the open dialog is reloaded with the new list, strategy and close
                // delay, or a new one is created, loaded and shown. It passes true where the
                // common dialog passes false.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (systemImportentWarningDialog != null)
                    {
                        (systemImportentWarningDialog._ViewModel as SystemImportentWarningDialogViewModel).LoadSystemWarningInfos(liveData.ImportanceUsersDiagnosis.DiagnosisList, true, liveData.ImportanceUsersDiagnosis.WarningWindowStrategy, liveData.ImportanceUsersDiagnosis.DelayCloseWarningSecond);
                    }
                    else
                    {
                        systemImportentWarningDialog = new SystemImportentWarningDialog();
                        (systemImportentWarningDialog._ViewModel as SystemImportentWarningDialogViewModel).LoadSystemWarningInfos(liveData.ImportanceUsersDiagnosis.DiagnosisList, true, liveData.ImportanceUsersDiagnosis.WarningWindowStrategy, liveData.ImportanceUsersDiagnosis.DelayCloseWarningSecond);
                        systemImportentWarningDialog.Show();
                    }
                });
            }
            else
            {
                // An empty important list closes the important dialog and only then evaluates the
                // common-user list.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (systemImportentWarningDialog != null)
                    {
                        systemImportentWarningDialog.Close();

                        Window parent = Window.GetWindow(systemImportentWarningDialog).Owner;
                        if (parent != null)
                        {
                            parent.Activate();
                        }
                        systemImportentWarningDialog = null;
                    }
                });

                #region 系统告警窗口逻辑
                //再提示普通用户组告警窗口
                if (liveData.CommonUserDiagnosis.DiagnosisList.Count > 0)
                {
                    //不再提示
                    if (liveData.CommonUserDiagnosis.WarningWindowStrategy == WarningWindowStrategy.NotPrompt)
                        return;

                    // Same reload-or-create logic for the common dialog, passing false as the
                    // second argument. Its NotPrompt return also skips the rest of the handler.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (systemWarningDialog != null)
                        {
                            (systemWarningDialog._ViewModel as SystemWarningDialogViewModel).LoadSystemWarningInfos(liveData.CommonUserDiagnosis.DiagnosisList, false, liveData.CommonUserDiagnosis.WarningWindowStrategy, liveData.CommonUserDiagnosis.DelayCloseWarningSecond);
                        }
                        else
                        {
                            systemWarningDialog = new SystemWarningDialog();
                            (systemWarningDialog._ViewModel as SystemWarningDialogViewModel).LoadSystemWarningInfos(liveData.CommonUserDiagnosis.DiagnosisList, false, liveData.CommonUserDiagnosis.WarningWindowStrategy, liveData.CommonUserDiagnosis.DelayCloseWarningSecond);
                            systemWarningDialog.Show();
                        }
                    });
                }
                else
                {
                    // An empty common list closes the common dialog and refocuses its owner.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (systemWarningDialog != null)
                        {
                            systemWarningDialog.Close();

                            Window parent = Window.GetWindow(systemWarningDialog).Owner;
                            if (parent != null)
                            {
                                parent.Activate();
                            }
                            systemWarningDialog = null;
                        }
                    });

                }
                #endregion
            }

            // This also runs after the important branch. For example, with two important entries
            // and no common entries, the important dialog is shown and any open common dialog is
            // closed here. If both lists have entries, an already open common dialog stays open
            // but is not reloaded.
            if (liveData.CommonUserDiagnosis.DiagnosisList.Count == 0)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (systemWarningDialog != null)
                    {
                        systemWarningDialog.Close();

                        Window parent = Window.GetWindow(systemWarningDialog).Owner;
                        if (parent != null)
                        {
                            parent.Activate();
                        }
                        systemWarningDialog = null;
                    }
                });
            }
            #endregion
        }
        #endregion

        #region Initialize
        /// <summary>
        /// UDiskInit is async void, so this method continues once UDiskInit reaches its first
        /// await. With a drive present at startup, the lock and home screen handlers can therefore
        /// be subscribed before the USB insert and delete handlers.
        /// </summary>
        private void InitStatusManger()
        {
            UDiskInit();

            //页面切换事件
            SystemAPI.LockScreenChangedHandle += SystemAPI_LockScreenChangedHandle;
            SystemAPI.HomeScreenChangedHandle += SystemAPI_HomeScreenChangedHandle;
        }

        /// <summary>
        /// A true state creates and shows a new lock window without checking the stored one. A
        /// false state closes the stored window, if any, and clears the field.
        /// </summary>
        private void SystemAPI_LockScreenChangedHandle(bool state)
        {
            if (state)
            {
                //开启锁屏
                Application.Current.Dispatcher.Invoke(() =>
                {
                    lockScreenWindow = new LockScreenWindow();
                    lockScreenWindow.Show();
                });
            }
            else
            {
                //关闭锁屏
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (lockScreenWindow != null)
                    {
                        lockScreenWindow.Close();
                        lockScreenWindow = null;
                    }
                });
            }
        }

        /// <summary>
        /// The state argument is not read. When live data has step info whose running state is
        /// neither Unkown nor Running, the auto step is stopped. Then every window not named
        /// "HomeWindow" is closed, and the popup fields are cleared, so the next live-data sample
        /// recreates whatever its stage still requires.
        /// </summary>
        private void SystemAPI_HomeScreenChangedHandle(bool state)
        {
            var report =  IXVOTRA.NngClient.API.ControllerAPI.GetLiveData()?.AutoStepInfo;
            if (report!=null && (report.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Unkown && report.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Running))
            {
                APPAPI.AutoStepStop();
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Copied to a list first because closing a window removes it from
                // Application.Current.Windows, which would break enumeration of the live
                // collection.
                List<Window> windows = Application.Current.Windows.Cast<Window>().ToList();
                foreach (var item in windows)
                {
                    if (item.Name != "HomeWindow")
                    {
                        item.Close();
                    }
                }
                doorDetectionWindow = null;
                ventCountdownWindow = null;
                doorDetectionLiquidWindow = null;
                doorDetectionGasWindow = null;
                systemWarningDialog = null;
                systemImportentWarningDialog = null;
            });
        }

        /// <summary>
        /// Falls back to "yyyy/MM/dd", "HH:mm:ss" and "/" when PersonalizationAPI returns no
        /// format. The chosen values are written into UserConfig and saved.
        /// </summary>
        private void InitDateTime()
        {
            string dateFromat = "yyyy/MM/dd";
            string timeFormat = "HH:mm:ss";
            string dateSeparator = "/";

            NngDateTimeFormat dateTimeFormat = PersonalizationAPI.GetDateTimeFormat();
            if (dateTimeFormat != null)
            {
                dateFromat = dateTimeFormat.DateFormat;
                timeFormat = dateTimeFormat.TimeFormat;
                dateSeparator = dateTimeFormat.DateSeparator;
            }


            UserConfig.Instance.DateFormat = dateFromat;
            UserConfig.Instance.TimeFormat = timeFormat;
            UserConfig.Instance.DateSeparator = dateSeparator;
            UserConfig.Instance.Save();
        }
        #endregion

        #region Properties

        #region 系统时间
        private string _CurrentTime;
        public string CurrentTime
        {
            get { return _CurrentTime; }
            set { SetProperty(ref _CurrentTime, value); }
        }

        private string _CurrentDate;
        public string CurrentDate
        {
            get { return _CurrentDate; }
            private set { SetProperty(ref _CurrentDate, value); }
        }
        #endregion

        #region Listener
        
        /// <summary>
        /// Timer callback on a thread-pool thread. It removes ":ss" from the configured time format
        /// so only hours and minutes are displayed. For example, "HH:mm:ss" becomes "HH:mm" and
        /// shows 14:05:09 as "14:05", while "hh:mm:ss tt" becomes "hh:mm tt". The en-US culture
        /// fixes the AM/PM designators. Errors are logged, and the timer still re-arms.
        /// </summary>
        private void RefreshTime(object state)
        {
            try
            {
                DateTime currentDateTime = SystemAPI.GetDateTime().DateTimeNow;
                CurrentTime = currentDateTime.ToString(SystemAPI.GetDateTime().TimeFormat.Replace(":ss", ""),CultureInfo.GetCultureInfo("en-US"));
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
            }

            // Re-arms for one second after this run finishes, for as long as the token source
            // exists and has not been cancelled.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _SystemTimeTimer.Change(_OneSecondInterval, -1);
            }
        }
        #endregion
        #endregion

        #region UDisk
        private bool _UDiskIsOnline;
        public bool UDiskIsOnline
        {
            get => _UDiskIsOnline;
            set
            {
                SetProperty(ref _UDiskIsOnline, value);
            }
        }

        private bool _UDiskIsNeedRepair = false;
        public bool UDiskIsNeedRepair
        {
            get { return _UDiskIsNeedRepair; }
            set { SetProperty(ref _UDiskIsNeedRepair, value); }
        }

        private string _UDiskDrive;
        public string UDiskDrive
        {
            get => _UDiskDrive;
            set
            {
                SetProperty(ref _UDiskDrive, value);
            }
        }

        /// <summary>
        /// Resource key for the USB icon. The handlers below switch it between usb_Open, usb_Close
        /// and usb_Repair.
        /// </summary>
        private string _UDiskConnection = "usb_Open_DrawingImage";
        public string UDiskConnection
        {
            get => _UDiskConnection;
            set
            {
                SetProperty(ref _UDiskConnection, value);
            }
        }

        /// <summary>
        /// Drives currently known to be attached. Entries added at startup carry only a drive.
        /// Entries added by the insertion event also carry the PNP device id, which removal matches
        /// first.
        /// </summary>
        private List<UDiskInfo> _uDiskInfos = new List<UDiskInfo>();


        /// <summary>
        /// UDiskInsterted reports the drive chosen for display, and it is also raised after a
        /// removal when other drives remain. UDiskRemoved reports each drive dropped from the list.
        /// </summary>
        public event EventHandler<UDiskInstertedEventArgs> UDiskInsterted;
        public event EventHandler<UDiskRemovedEventArgs> UDiskRemoved;

        /// <summary>
        /// Records every drive reported at startup and, if any exist, shows the alphabetically
        /// first one. For example, drives "F:\" and "E:\" give UDiskDrive "E:\". The write probe is
        /// awaited before UDiskInsterted is raised and before the insert and delete handlers are
        /// subscribed, so device events that arrive during the probe are not seen by this class.
        /// </summary>
        private async void UDiskInit()
        {
            //初始化U盘盘符数量和显示
            var uDisks = SystemAPI.GetUDisks();
            for (int i = 0; i < uDisks.Count; i++)
            {
                _uDiskInfos.Add(new UDiskInfo() { Drive = uDisks[i] });
            }

            if (_uDiskInfos != null && _uDiskInfos.Count > 0)
            {
                UDiskIsOnline = true;
                UDiskConnection = "usb_Open_DrawingImage";
                UDiskDrive = _uDiskInfos.OrderBy(p => p.Drive).FirstOrDefault().Drive;
                
                UDiskIsNeedRepair = await CheckUDiskIsNeedRepair(UDiskDrive);

                UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));
            }
            else
            {
                UDiskIsOnline = false;
                UDiskConnection = "usb_Close_DrawingImage";
            }

            SystemAPI.UDiskInserted += UsbStorageInsertedHandler;
            SystemAPI.UDiskDeleted += UsbStorageRemovedHandler;
        }

        /// <summary>
        /// Display state changes only when no drive is shown yet. A second drive is just recorded
        /// in the list below. Dispatcher.Invoke returns as soon as the async lambda reaches its
        /// first await, so the list update below can run before the repair check finishes and
        /// before UDiskInsterted is raised.
        /// </summary>
        private async void UsbStorageInsertedHandler(NngUDisksInserted e)
        {
            try
            {
                if (!UDiskIsOnline)
                {
                    Application.Current?.Dispatcher.Invoke(async () =>
                    {
                        UDiskIsOnline = true;
                        UDiskConnection = "usb_Open_DrawingImage";
                        // An insertion that reports no root directory is shown as needing repair,
                        // with an empty drive name and the repair icon.
                        if (e.DiskRoot.Count == 0)
                        {
                            UDiskDrive = string.Empty;
                            UDiskIsNeedRepair = true;
                            UDiskConnection = "usb_Repair_DrawingImage";
                        }
                        else
                        {
                            // Takes the first reported root as the displayed drive and probes it
                            // for writability.
                            UDiskDrive = e.DiskRoot[0].ToString();
                            var isRepair = await CheckUDiskIsNeedRepair(UDiskDrive);
                            UDiskIsNeedRepair = isRepair;
                        }
                        UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));

                        // 播放插入音效
                        SoundManager.PlayDeviceOnline();
                    });
                }

                //设置
                if (e != null && e.DiskRoot != null && e.DiskRoot.Count > 0 && !_uDiskInfos.Any(p => p.Drive == e.DiskRoot[0].ToString()))
                {
                    // Adds the drive with its PNP id only when a root is reported and no entry
                    // already has that drive string, so repeated events for the same drive do not
                    // create duplicates.
                    _uDiskInfos.Add(new UDiskInfo() { Guid = e.PNPDeviceID, Drive = e.DiskRoot[0].ToString() });
                }
            }
            catch (Exception ex)
            {
                // The catch resets the icon and drive display but leaves UDiskIsOnline unchanged.
                UDiskDrive = string.Empty;
                UDiskIsNeedRepair = false;
                UDiskConnection = "usb_Close_DrawingImage";
                ProgramLogHelper.Error(ex, "UI");
            }
        }

        /// <summary>
        /// Looks for the removed device by PNP id first. If none matches, as with entries added at
        /// startup that have no id, it re-queries the attached drives and drops every entry that is
        /// no longer present, raising UDiskRemoved for each. If drives remain, the alphabetically
        /// first becomes the displayed drive and UDiskIsNeedRepair is not recomputed for it. If
        /// none remain, the icon goes to closed.
        /// </summary>
        private void UsbStorageRemovedHandler(NngUDisksDelete e)
        {
            try
            {
                if (_uDiskInfos.Any(p => p.Guid == e.PNPDeviceID))
                {
                    var u = _uDiskInfos.Where(p => p.Guid == e.PNPDeviceID).FirstOrDefault();

                    UDiskRemoved?.Invoke(this, new UDiskRemovedEventArgs(u.Drive));

                    _uDiskInfos.Remove(u);
                }
                else
                {
                    var uDisks = SystemAPI.GetUDisks();
                    // Entries whose drive string is missing from the fresh GetUDisks result are
                    // collected into a separate list, so removing them does not alter the list
                    // being enumerated.
                    var notUDisks = _uDiskInfos.Where(p => !uDisks.ToList().Any(u => u == p.Drive)).ToList();

                    foreach (var u in notUDisks)
                    {
                        UDiskRemoved?.Invoke(this, new UDiskRemovedEventArgs(u.Drive));
                        _uDiskInfos.Remove(u);
                    }
                }


                if (_uDiskInfos != null && _uDiskInfos.Count > 0)
                {
                    UDiskDrive = _uDiskInfos.OrderBy(p => p.Drive).FirstOrDefault().Drive;

                    UDiskInsterted?.Invoke(this, new UDiskInstertedEventArgs(UDiskDrive));

                    // 播放插入音效
                    SoundManager.PlayDeviceOnline();
                }
                else
                {
                    UDiskIsOnline = false;
                    UDiskConnection = "usb_Close_DrawingImage";
                    UDiskDrive = string.Empty;
                }
            }
            catch (Exception ex)
            {
                UDiskDrive = string.Empty;
                UDiskIsNeedRepair = false;
                UDiskConnection = "usb_Close_DrawingImage";
                ProgramLogHelper.Error(ex, "UI");
            }
            
        }

        /// <summary>
        /// Probes writability by creating an empty file at the drive root, named from the current
        /// time to millisecond precision. Returns false when the file exists afterwards and is
        /// deleted. Returns true, and switches the icon to the repair key, when creation fails, the
        /// file is missing, or deletion throws. Task.Run only lets callers await the result: the
        /// file work itself is marshalled back onto the UI thread by Dispatcher.Invoke.
        /// </summary>
        private async Task<bool> CheckUDiskIsNeedRepair(string drive)
        {
            try
            {
                return await Task.Run(() =>
                {
                    return Application.Current.Dispatcher.Invoke(() =>
                    {
                        string uTXTName = $"{DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss-fff")}.txt";
                        string path = Path.Combine(drive, uTXTName);
                        try
                        {
                            // The using block closes the handle at once, so the following Exists
                            // and Delete calls are not blocked by an open stream.
                            using (var fs = File.Create(path)) //创建文件
                            {
                            }
                            if (!File.Exists(path))
                            {
                                UDiskConnection = "usb_Repair_DrawingImage";
                                return true;
                            }
                            File.Delete(path);//删除文件
                            return false ;
                        }
                        catch (Exception ex)
                        {
                            UDiskConnection = "usb_Repair_DrawingImage";
                            ProgramLogHelper.Error(ex, "UI");
                            return true;
                        }

                    });
                });
            }
            catch (Exception ex)
            {
                UDiskConnection = "usb_Repair_DrawingImage";
                ProgramLogHelper.Error(ex, "UI");
                return true;
            }
        }
        #endregion

        #region Ethernet
        private bool _IsShowEthernet = true;
        public bool IsShowEthernet
        {
            get { return _IsShowEthernet; }
            set { SetProperty(ref _IsShowEthernet, value); }
        }

        private bool _IsShowEthernet2 = true;
        public bool IsShowEthernet2
        {
            get { return _IsShowEthernet2; }
            set { SetProperty(ref _IsShowEthernet2, value); }
        }

        private bool _EthernetIsOnline;
        public bool EthernetIsOnline
        {
            get { return _EthernetIsOnline; }
            set { SetProperty(ref _EthernetIsOnline, value); }
        }

        private bool _Ethernet2IsOnline;
        public bool Ethernet2IsOnline
        {
            get { return _Ethernet2IsOnline; }
            set { SetProperty(ref _Ethernet2IsOnline, value); }
        }

        private string _EthernetConnection = "internet1Disconnected_CC_DrawingImage";
        public string EthernetConnection
        {
            get { return _EthernetConnection; }
            set { SetProperty(ref _EthernetConnection, value); }
        }

        private string _Ethernet2Connection = "internet2Disconnected_CC_DrawingImage";
        public string Ethernet2Connection
        {
            get { return _Ethernet2Connection; }
            set { SetProperty(ref _Ethernet2Connection, value); }
        }

        

        /// <summary>
        /// Only adapter index 0 is read, with index 1 being the test port per the comment above.
        /// Its IPEnabled flag sets both the online flag and the icon key. A null or empty adapter
        /// list leaves the previous values in place.
        /// </summary>
        private void RefreshEthernetStatus(NngEthernets nngEthernets)
        {
            //0以太网，1测试口
            if (nngEthernets != null && nngEthernets.Enthernets.Count > 0)
            {
                EthernetIsOnline = nngEthernets.Enthernets[0].IPEnabled;

                EthernetConnection = EthernetIsOnline ? "internet_CC_DrawingImage" : "internetDisconnected_CC_DrawingImage";
            }
        }
        #endregion

        #region Wifi
        private bool _WiFiIsShow;
        public bool WiFiIsShow
        {
            get => _WiFiIsShow;
            set => SetProperty(ref _WiFiIsShow, value);
        }

        private bool _WiFiIsConnected;
        public bool WiFiIsConnected
        {
            get => _WiFiIsConnected;
            set => SetProperty(ref _WiFiIsConnected, value);
        }

        private string _WifiName;
        public string WifiName
        {
            get { return _WifiName; }
            set { SetProperty(ref _WifiName, value); }
        }

        private string _WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";
        public string WiFiSignalStrength
        {
            get => _WiFiSignalStrength;
            set => SetProperty(ref _WiFiSignalStrength, value);
        }

        /// <summary>
        /// An empty WlanInterfaceGuid means no Wi-Fi adapter, so the indicator is hidden. With the
        /// radio on and connected, strength 0 to 3 maps to the matching icon and any larger value
        /// to Strength4, so a reported 7 shows Strength4. With the radio on but not connected, the
        /// name falls back to "WLAN" with the Strength0 icon. With the radio off, the name is
        /// "WLAN" with the closed icon.
        /// </summary>
        private void CommunicationAPI_WifiReceivedChanged(NngWifi wifi)
        {
            if (!string.IsNullOrEmpty(wifi.WlanInterfaceGuid))
            {
                WiFiIsShow = true;
                if (wifi.WlanIsTurnOn && wifi.IsConnected)
                {
                    WiFiIsConnected = true;
                    WifiName = wifi.ConnectedSsid;
                    uint strength = wifi.SignalStrength;
                    if (strength == 0) WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                    else if (strength == 1) WiFiSignalStrength = "wifi_Open_Strength1_DrawingImage";
                    else if (strength == 2) WiFiSignalStrength = "wifi_Open_Strength2_DrawingImage";
                    else if (strength == 3) WiFiSignalStrength = "wifi_Open_Strength3_DrawingImage";
                    else WiFiSignalStrength = "wifi_Open_Strength4_DrawingImage";
                }
                else if (wifi.WlanIsTurnOn && !wifi.IsConnected)
                {
                    WiFiIsConnected = false;
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Open_Strength0_DrawingImage";
                }
                else
                {
                    WiFiIsConnected = false;
                    WifiName = "WLAN";
                    WiFiSignalStrength = "wifi_Close_DrawingImage";
                }
            }
            else
            {
                WiFiIsShow = false;
                WiFiIsConnected = false;
                WifiName = "WLAN";
                WiFiSignalStrength = "wifi_Close_DrawingImage";
            }
        }
        #endregion

        #region Battery
        private bool _BatteryIsOnline;
        public bool BatteryIsOnline
        {
            get => _BatteryIsOnline;
            set => SetProperty(ref _BatteryIsOnline, value);
        }

        private bool _BatteryIsDefault;
        public bool BatteryIsDefault
        {
            get { return _BatteryIsDefault; }
            set { SetProperty(ref _BatteryIsDefault, value); }
        }

        private bool _BatteryIsCharging;
        public bool BatteryIsCharging
        {
            get => _BatteryIsCharging;
            set => SetProperty(ref _BatteryIsCharging, value);
        }

        private bool _BatteryIsLowAllowance;
        public bool BatteryIsLowAllowance
        {
            get { return _BatteryIsLowAllowance; }
            set { SetProperty(ref _BatteryIsLowAllowance, value); }
        }

        private string _BatteryAllowance;
        public string BatteryAllowance
        {
            get { return _BatteryAllowance; }
            set { SetProperty(ref _BatteryAllowance, value); }
        }

        private double _BatteryAllowanceLength;
        public double BatteryAllowanceLength
        {
            get { return _BatteryAllowanceLength; }
            set { SetProperty(ref _BatteryAllowanceLength, value); }
        }
        #endregion

        #region Bluetooth
        private bool _BluetoothIsOnline;
        public bool BluetoothIsOnline
        {
            get => _BluetoothIsOnline;
            set => SetProperty(ref _BluetoothIsOnline, value);
        }

        private bool _BluetoothIsOpen;
        public bool BluetoothIsOpen
        {
            get => _BluetoothIsOpen;
            set => SetProperty(ref _BluetoothIsOpen, value);
        }

        private bool _BluetoothIsConnected;
        public bool BluetoothIsConnected
        {
            get => _BluetoothIsConnected;
            set => SetProperty(ref _BluetoothIsConnected, value);
        }

        private string _BluetoothConnection = "bluetooth_Close_DrawingImage";
        public string BluetoothConnection
        {
            get => _BluetoothConnection;
            set
            {
                SetProperty(ref _BluetoothConnection, value);
            }
        }

        #region Listener
        
        /// <summary>
        /// Polls the cached Bluetooth state every 500 ms. For the icon, connected takes precedence
        /// over open, and open over closed. When the adapter is offline, the icon key is left at
        /// its previous value. This timer re-arms on every run without checking the cancellation
        /// token.
        /// </summary>
        private void RefreshBluetoothData(object state)
        {
            NngBluetooth nngBluetooth = CommunicationAPI.NngBluetooth;

            BluetoothIsOnline = nngBluetooth.IsOnline;
            BluetoothIsOpen = nngBluetooth.IsTurnON;
            BluetoothIsConnected = nngBluetooth.IsConnected;

            if (BluetoothIsOnline)
            {
                if (BluetoothIsConnected)
                {
                    BluetoothConnection = "bluetooth_Connected_DrawingImage";
                }
                else
                {
                    if (BluetoothIsOpen)
                    {
                        BluetoothConnection = "bluetooth_Open_DrawingImage";
                    }
                    else
                    {
                        BluetoothConnection = "bluetooth_Close_DrawingImage";
                    }
                }
            }

            _BluetoothTimer.Change(_BluetoothInterval, -1);
        }
        #endregion
        #endregion

        #region System Alarm

        /// <summary>
        /// Set from each live-data sample to whether an external module is online.
        /// </summary>
        private bool _IsExternalModule;
        public bool IsExternalModule
        {
            get => _IsExternalModule;
            set => SetProperty(ref _IsExternalModule, value);
        }

        /// <summary>
        /// Mirrors the controller's diagnosis-alarm flag from live data. The blink phase is kept
        /// separately in IsShowDiagnosisAlarm.
        /// </summary>
        private bool _IsDiagnosisAlarm;
        public bool IsDiagnosisAlarm
        {
            get => _IsDiagnosisAlarm;
            set => SetProperty(ref _IsDiagnosisAlarm, value);
        }

        private bool _IsShowDiagnosisAlarm;
        public bool IsShowDiagnosisAlarm
        {
            get => _IsShowDiagnosisAlarm;
            set => SetProperty(ref _IsShowDiagnosisAlarm, value);
        }

        private bool _IsShowCPS;
        public bool IsShowCPS
        {
            get => _IsShowCPS;
            set => SetProperty(ref _IsShowCPS, value);
        }

        private string _CpsIconSource = "markCPS_StaBar_DrawingImage";
        public string CpsIconSource
        {
            get => _CpsIconSource;
            set => SetProperty(ref _CpsIconSource, value);
        }
        
        /// <summary>
        /// Set by the live-data handler from the DRV output modes, and read there again to decide
        /// whether the icon key is updated.
        /// </summary>
        private bool _IsShowVacuumPump;
        public bool IsShowVacuumPump
        {
            get => _IsShowVacuumPump;
            set => SetProperty(ref _IsShowVacuumPump, value);
        }

        private string _VacuumPumpIconSource = "markVacuumPump_StaBar_DrawingImage";
        public string VacuumPumpIconSource
        {
            get => _VacuumPumpIconSource;
            set => SetProperty(ref _VacuumPumpIconSource, value);
        }

        #region Listener
        /// <summary>
        /// Written from each live-data sample while front-door handling is enabled, and read only
        /// in that handler to split open and closed stages.
        /// </summary>
        private bool _IsFrontDoorOpened = false;
        private bool _IsFrontDoorFirstOpened = true;

        /// <summary>
        /// Flips the blink phase unconditionally every 500 ms, whether or not an alarm is active,
        /// giving a full on-off cycle of 1000 ms. It re-arms while the token source is not
        /// cancelled.
        /// </summary>
        private void RefreshDiagnosisAlarm(object state)
        {
            IsShowDiagnosisAlarm = !IsShowDiagnosisAlarm;

            if (_cancellationTokenSource != null && !_cancellationTokenSource.Token.IsCancellationRequested)
            {
                _DiagnosisAlarmTimer.Change(_DiagnosisAlarmInterval, -1);
            }
        }
        #endregion

        #endregion
    }
}

/*
 * Drives the CPS digital output through the controller board's external vent valve opening ratio:
 * 0 is off, 1 is fully open, and a configurable ratio counts as low power. A background task, run
 * only while automatic checking is enabled, debounces the CPS connection and switches between a
 * manual mode and a zero-returner mode built from the medium's pressure limit. Execute, called
 * with the controller, starts a low-power cycle task when the zero-returner mode is active and the
 * controller is in Control, and stops it when control ends. These paths share _RunningState and
 * the exit flag and event, serialised by _LockingObj.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Common.Enum;
using IXVOTRA.BLL.Controller;
using Obdalio.Core.Switch;

using IXVOTRA.Platform;

namespace IXVOTRA.BLL.Controller.Liquid
{
    public class ZeroReturnerInterface : DOInterface
    {
        #region static
        /// <summary>
        /// IsRunning relies on this order: both running states are 1 or higher, and Stopped is 0.
        /// </summary>
        public enum ZeroReturnerRunningState
        {
            Stopped = 0,
            RunningNormal = 1,
            RunningLowPower = 2
        }

        /// <summary>
        /// Static, so every instance shares one manual mode object built with SwitchStatus.Opened,
        /// used whenever no CPS is detected.
        /// </summary>
        private static readonly ManualRunningMode _CPSNonconnectedRunningMode
            = new ManualRunningMode(SwitchStatus.Opened);

        #endregion

        #region variable

        /// <summary>
        /// True while no low-power cycle task is running. Execute clears it before starting one,
        /// and every stop path sets it together with _LowPowerExitEvent so the task ends at its
        /// next wait or loop test.
        /// </summary>
        private bool _LowPowerExitFlag = true;
        private ManualResetEvent _LowPowerExitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Volatile because the checking task and the cycle task read it outside the lock.
        /// </summary>
        private volatile ZeroReturnerRunningState _RunningState = ZeroReturnerRunningState.Stopped;

        private object _LockingObj = new object();
        private Timer _LowPowerTimer;

        private ZeroReturnerRunningMode _CPSConnectedRunningMode = null;
        private Task _AutomaticCheckingTask = null;
        /// <summary>
        /// Auto-reset, so a single Set from StopCPSAutomaticCheckingTask is consumed by the task
        /// wait that ends it.
        /// </summary>
        private AutoResetEvent _TaskExitEvent = null;

        #endregion

        #region property

        private bool IsRunning
        {
            get
            {
                return _RunningState >= ZeroReturnerRunningState.RunningNormal;
            }
        }

        public LiquidController Controller { get; private set; }
        /// <summary>
        /// Reads the ratio back from the board's live data; with no controller it is 0, which
        /// GetStatus reports as off.
        /// </summary>
        private float ExternlVentValveOpendRatio => this.Controller?.Board.BoardLiveData.ExternalVentValveOpendRatio ?? 0;
        /// <summary>
        /// Ratio used in the low-power phases; the default 0.8 is four fifths of the ratio
        /// SetStatus(true) writes.
        /// </summary>
        public float _ValveOpenedRatioInLowPowerState = 0.8f;

        private bool IsAutomaticChecking => ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable;

        #endregion

        #region method
        /// <summary>
        /// Controller must be set before SetRunningMode, which returns false when it is null. The
        /// handler is then run once directly, so the current enable setting takes effect at
        /// construction and may start the checking task.
        /// </summary>
        public ZeroReturnerInterface(LiquidController controller) : base(-1, "CPS", _CPSNonconnectedRunningMode)
        {
            Controller = controller;
            _LowPowerTimer = new Timer(OutPutLowPowerTimer_Tick);

            SetRunningMode(_CPSNonconnectedRunningMode);

            ExtendInterfaceService.Instance.OnCPSAutomaticCheckingEnableChangedEvent
                += Instance_OnCPSAutomaticCheckingEnableChangedEvent;
            Instance_OnCPSAutomaticCheckingEnableChangedEvent(IsAutomaticChecking);
        }

        private void Instance_OnCPSAutomaticCheckingEnableChangedEvent(bool cpsAutomaticCheckingEnable)
        {
            // Oil and 60.0 are used only when there is no controller.
            IXVOTRA.Common.Enum.PressureMedium pType = IXVOTRA.Common.Enum.PressureMedium.Oil;
            double pressure = 60.0;
            if (Controller != null)
            {
                pType = Controller.Feature.Medium;
                if (pType == IXVOTRA.Common.Enum.PressureMedium.Oil)
                {
                    pressure = Controller.ControlOption.OilZeroReturnerLimitPressurekPa;
                }
                else
                {
                    pressure = Controller.ControlOption.WaterZeroReturnerLimitPressurekPa;
                }
            }
            // A new connected mode is built on every call, so later polls pick up the current
            // limit pressure. The mode already in force is replaced only by the branch below.
            _CPSConnectedRunningMode = new ZeroReturnerRunningMode(
                ZeroReturnerOption.GetDefaultOption(pType, pressure));

            if (cpsAutomaticCheckingEnable)
            {
                StartCPSAutomaticCheckingTask();
            }
            else
            {
                StopCPSAutomaticCheckingTask();
                // With checking off, the gas-liquid separator option alone decides the mode.
                if (Controller != null && Controller.ControlOption.GasLiquidSeparatorOption.Enable)
                    SetRunningMode(_CPSConnectedRunningMode);
                else
                    SetRunningMode(_CPSNonconnectedRunningMode);
            }
        }

        public void StartCPSAutomaticCheckingTask()
        {
            if (_AutomaticCheckingTask == null)
            {
                if (_TaskExitEvent == null)
                    _TaskExitEvent = new AutoResetEvent(false);

                // Polls only while stopped with the output off. It reads IsCPSOnline twice, 100 ms
                // apart, acts only if both reads agree, and sets the mode only when its Mode
                // differs from the current one. The outer state test skips the lock, the inner
                // test repeats it under the lock, and the 100 ms wait happens while _LockingObj is
                // held.
                _AutomaticCheckingTask = new Task(() =>
                {
                    while (true)
                    {
                        if (_RunningState == ZeroReturnerRunningState.Stopped)
                        {
                            lock (_LockingObj)
                            {
                                if (_RunningState == ZeroReturnerRunningState.Stopped)
                                {
                                    if (!GetStatus())
                                    {
                                        bool connectedStatus_a = InterfaceManager.IsCPSOnline();
                                        if (_TaskExitEvent.WaitOne(100))
                                        { return; }
                                        if (!GetStatus())
                                        {
                                            bool connectedStatus_b = InterfaceManager.IsCPSOnline();
                                            if (connectedStatus_a == connectedStatus_b)
                                            {
                                                BaseRunningMode currentRunningMode = _CPSNonconnectedRunningMode;
                                                if (connectedStatus_a && _CPSConnectedRunningMode != null)
                                                {
                                                    currentRunningMode = _CPSConnectedRunningMode;
                                                }
                                                if (RunningMode == null
                                                    || (RunningMode != null && (RunningMode.Mode != currentRunningMode.Mode)))
                                                {
                                                    SetRunningMode(currentRunningMode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Waits 1 s between checks while stopped and 3 s otherwise; a signalled
                        // exit event ends the loop at any of its waits.
                        int waitTimeMs = _RunningState == ZeroReturnerRunningState.Stopped ? 1000 : 3000;
                        if (_TaskExitEvent.WaitOne(waitTimeMs))
                        {
                            return;
                        }
                    }
                }, TaskCreationOptions.LongRunning);
                _AutomaticCheckingTask.Start();
            }
        }

        public void StopCPSAutomaticCheckingTask()
        {
            if (_AutomaticCheckingTask != null)
            {
                _TaskExitEvent?.Set();

                // Blocks the caller until the loop returns at its next wait. The field is then
                // cleared so StartCPSAutomaticCheckingTask can create a new task with the same
                // event.
                _AutomaticCheckingTask.Wait();
                _AutomaticCheckingTask.Dispose();
                _AutomaticCheckingTask = null;
            }
        }


        private bool SetControllerBoardExternalVentValveOpenedRatio(bool isControledByHost, float ratio)
        {
            lock (_LockingObj)
            {
                if(this.Controller != null)
                {
                    return this.Controller.Board.ControlCommands.SetExternalVentValveOpenedRatio(isControledByHost, ratio);
                }

                return false;
            }
        }

        public override bool GetStatus()
        {
            // Any non-zero ratio, including the low-power ratio, counts as on.
            bool isBoardDOStatusOn = ExternlVentValveOpendRatio == 0;
            return !isBoardDOStatusOn;
        }

        public override bool SetStatus(bool isOn)
        {
            lock (_LockingObj)
            {
                if(this.Controller != null)
                {
                    // Passes true as isControledByHost with a ratio of 1 or 0. The nested lock in
                    // the helper does not block, because C# locks are re-entrant on the same
                    // thread.
                    float ratio = isOn ? 1 : 0;
                    return SetControllerBoardExternalVentValveOpenedRatio(true, ratio);
                }

                return false;
            }
        }



        /// <summary>
        /// Only Manual (not connected), ZeroReturnerAutomatic and ZeroReturnerPump are passed to the base class. Any other
        /// mode leaves RunningMode unchanged and returns false.
        /// </summary>
        public override bool SetRunningMode(BaseRunningMode runningMode)
        {
            if (this.Controller == null) return false;

            lock (_LockingObj)
            {
                bool result = false;
                bool isModeChanged = true;
                // With no previous mode, any new mode counts as a change.
                if (RunningMode != null)
                    isModeChanged = !(RunningMode.Mode == runningMode.Mode);
                if (runningMode.Mode == ExtendInterfaceRunningMode.Manual
                    || runningMode.Mode == ExtendInterfaceRunningMode.ZeroReturner
                    || runningMode.Mode == ExtendInterfaceRunningMode.ZeroReturnerPump)
                {
                    result = base.SetRunningMode(runningMode);
                }

                // Entering the zero-returner mode from another mode resets the cycle: the timer is
                // stopped (-1 is Timeout.Infinite), any running cycle task is told to exit, the
                // output is switched off and the state goes to Stopped. Setting the same mode
                // again does none of this.
                if (isModeChanged && RunningMode?.Mode == ExtendInterfaceRunningMode.ZeroReturner)
                {
                    _LowPowerTimer.Change(-1, -1);
                    lock (_LockingObj)
                    {
                        _LowPowerExitFlag = true;
                        _LowPowerExitEvent.Set();
                        this.SetStatus(false);
                        _RunningState = ZeroReturnerRunningState.Stopped;
                    }
                }

                return result;
            }
        }

        public override void Execute(BaseController controller)
        {
            // IsAutoExecute comes from the base class; modes other than ZeroReturnerRunningMode
            // are ignored below.
            if (!IsAutoExecute) return;

            var rm = RunningMode as ZeroReturnerRunningMode;
            if (rm != null)
            {
                ControllerRunningStatus ctrlingStatus = controller.Status;
                if (IsRunning)// current status is running
                {
                    // controller status is not running
                    if (ctrlingStatus != ControllerRunningStatus.Control)
                    {
                        lock (_LockingObj)
                        {
                            _LowPowerTimer.Change(-1, -1);
                            this.SetStatus(false);
                            _RunningState = ZeroReturnerRunningState.Stopped;
                            _LowPowerExitFlag = true;
                            _LowPowerExitEvent.Set();
                        }
                    }
                }
                else // _RunningState == ZeroReturnerRunningState.Stopped
                {
                    if (ctrlingStatus == ControllerRunningStatus.Control)
                    {
                        if (RunningMode.IsActive(controller))
                        {
                            lock (_LockingObj)
                            {
                                // The flag, not _RunningState, prevents a second task. The cycle
                                // task spends its off phases in Stopped while still alive, but the
                                // flag stays false throughout, so repeated Execute calls start at
                                // most one task.
                                if (_LowPowerExitFlag)
                                {
                                    _LowPowerExitFlag = false;
                                    _LowPowerExitEvent.Reset();
                                    Task.Run(OutPutLowPowerTask);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside Control, the output is forced off and any cycle task is
                        // signalled to exit.
                        if(GetStatus())
                        {
                            this.SetStatus(false);
                        }

                        _LowPowerExitFlag = true;
                        _LowPowerExitEvent.Set();
                        _RunningState = ZeroReturnerRunningState.Stopped;
                    }
                }
            }
        }

        /// <summary>
        /// Only moves RunningNormal to RunningLowPower; in any other state the tick does nothing.
        /// </summary>
        private void OutPutLowPowerTimer_Tick(object state)
        {
            lock (_LockingObj)
            {
                if (_RunningState == ZeroReturnerRunningState.RunningNormal)
                {
                    this.SetControllerBoardExternalVentValveOpenedRatio(true, _ValveOpenedRatioInLowPowerState);
                    _RunningState = ZeroReturnerRunningState.RunningLowPower;
                }
            }
        }

        /// <summary>
        /// Runs a timed cycle until the exit event is set: fully open for 2 s, low-power ratio for
        /// 178 s, off, then repeating bursts of 2 s open and 8 s low power, each followed by 20 s
        /// off, so one repeat lasts 30 s. A wait that returns true means the event was set, and the
        /// task returns without changing the output.
        /// </summary>
        private void OutPutLowPowerTask()
        {
            lock (_LockingObj)
            {
                _RunningState = ZeroReturnerRunningState.RunningNormal;
                SetStatus(true);
            }

            if (_LowPowerExitEvent.WaitOne(2000))
            {
                return;
            }
            lock (_LockingObj)
            {
                SetControllerBoardExternalVentValveOpenedRatio(true, _ValveOpenedRatioInLowPowerState);
                _RunningState = ZeroReturnerRunningState.RunningLowPower;
            }

            if (_LowPowerExitEvent.WaitOne(178000))
            {
                return;
            }

            lock (_LockingObj)
            {
                SetStatus(false);
                _RunningState = ZeroReturnerRunningState.Stopped;
            }

            // Starting at false sends the first pass to the burst branch, so the off state set
            // just above is followed at once by reopening; the first 20 s off phase comes after
            // that burst.
            bool isFromNormalState = false;
            // The flag is tested only between phases; inside a phase, the event wait is what ends
            // the task.
            while (!_LowPowerExitFlag)
            {
                if (isFromNormalState)
                {
                    isFromNormalState = false;

                    lock (_LockingObj)
                    {
                        SetStatus(false);
                        _RunningState = ZeroReturnerRunningState.Stopped;
                    }

                    if (_LowPowerExitEvent.WaitOne(20000))
                    {
                        return;
                    }
                }
                else
                {
                    isFromNormalState = true;

                    lock (_LockingObj)
                    {
                        _RunningState = ZeroReturnerRunningState.RunningNormal;
                        SetStatus(true);
                    }
                    if (_LowPowerExitEvent.WaitOne(2000))
                    {
                        return;
                    }

                    lock (_LockingObj)
                    {
                        SetControllerBoardExternalVentValveOpenedRatio(true, _ValveOpenedRatioInLowPowerState);
                        _RunningState = ZeroReturnerRunningState.RunningLowPower;
                    }
                    if (_LowPowerExitEvent.WaitOne(8000))
                    {
                        return;
                    }
                }
            }
        }

        #endregion
    }

}

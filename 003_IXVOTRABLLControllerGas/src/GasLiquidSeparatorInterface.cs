/*
 * Drives a gas-liquid separator as a digital output whose on/off state is the board's external
 * vent valve opened ratio, 1 or 0. Its running mode is either the connected mode or a manual mode
 * with the switch opened. When automatic checking is disabled, the mode follows the controller
 * option. When it is enabled, a long-running task probes InterfaceManager.IsCPSOnline about once a
 * second. It probes directly while the vent ratio is 0, samples through a 2 ms timer while the
 * ratio is above 0 and below 0.8, and skips probing at 0.8 or above. Any change of mode updates
 * the option when automatic checking is off and closes the valve.
 */
using Obdalio.DotNetEx;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXVOTRA.BLL.Controller.Gas
{
    public class GasLiquidSeparatorInterface : DOInterface
    {
        /// <summary>
        /// Serialises SetStatus, SetRunningMode and the board command. SetRunningMode calls
        /// SetStatus while holding it, which works because C# locks are re-entrant on the same
        /// thread.
        /// </summary>
        private object _LockingObj = new object();
        private Task _AutomaticCheckingTask = null;
        /// <summary>
        /// Set by StopCPSAutomaticCheckingTask to end the task loop. Being auto-reset, a signal is
        /// consumed by the single WaitOne that sees it.
        /// </summary>
        private AutoResetEvent _TaskExitEvent = null;
        /// <summary>
        /// Signalled either by the timer after the last sample or by StopCPSAutomaticCheckingTask,
        /// so the task checks the exit event after waking.
        /// </summary>
        private AutoResetEvent _ContinuousDectionFinishedEvent = null;
        private Timer _ContinuousDetectionTimer = null;
        /// <summary>
        /// Holds 60 slots, but only the first 49 are filled per round. The decision uses the
        /// running total, not the array.
        /// </summary>
        private volatile bool[] _DetectionData = null;
        private volatile int _DetectionDataCount = 0;
        private volatile int _DetectionDataTotal = 0;

        /// <summary>
        /// Sampling stops after DETECTIONDATA_LENGTH - 1 = 49 readings.
        /// </summary>
        private const int DETECTIONDATA_LENGTH = 50;

        /// <summary>
        /// Both mode objects are static and shared by all instances. Mode identity is compared
        /// through their Mode values.
        /// </summary>
        private static readonly GasLiquidSeparatorRunningMode _CPSConnectedRunningMode = new GasLiquidSeparatorRunningMode();
        private static readonly ManualRunningMode _CPSNonconnectedRunningMode = new ManualRunningMode(Obdalio.Core.Switch.SwitchStatus.Opened);

        public GasController Controller { get; private set; }

        private float ExternlVentValveOpendRatio
        {
            // With no controller the ratio reads as 0, which selects the direct probing path.
            get { return Controller != null ? Controller.Board.BoardLiveData.ExternalVentValveOpendRatio : 0; }
        }

        private bool IsAutomaticChecking { get { return ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable; } }

        /// <summary>
        /// Controller is assigned before SetRunningMode, which returns false without one. After
        /// subscribing, the handler is called once with the current setting, so checking starts at
        /// once if it is already enabled.
        /// </summary>
        public GasLiquidSeparatorInterface(GasController controller)
            : base(-1, "CPS", _CPSNonconnectedRunningMode)
        {
            this.Controller = controller;
            this.SetRunningMode(_CPSNonconnectedRunningMode);
            ExtendInterfaceService.Instance.OnCPSAutomaticCheckingEnableChangedEvent += new Action<bool>(Instance_OnCPSAutomaticCheckingEnableChangedEvent);
            Instance_OnCPSAutomaticCheckingEnableChangedEvent(this.IsAutomaticChecking);
        }

        /// <summary>
        /// Turning checking off stops the task first, so the task cannot overwrite the mode chosen
        /// here from the controller option.
        /// </summary>
        void Instance_OnCPSAutomaticCheckingEnableChangedEvent(bool cpsAutomaticCheckingEnable)
        {
            if (cpsAutomaticCheckingEnable)
            {
                this.StartCPSAutomaticCheckingTask();
            }
            else
            {
                this.StopCPSAutomaticCheckingTask();
                if (this.Controller != null && this.Controller.ControlOption.GasLiquidSeparatorOption.Enable)
                    this.SetRunningMode(_CPSConnectedRunningMode);
                else
                    this.SetRunningMode(_CPSNonconnectedRunningMode);
            }
        }

        public void StartCPSAutomaticCheckingTask()
        {
            // Does nothing if a task is already running. The events are created once and reused
            // across restarts.
            if (this._AutomaticCheckingTask == null)
            {
                if (this._TaskExitEvent == null) this._TaskExitEvent = new AutoResetEvent(false);
                if (this._ContinuousDectionFinishedEvent == null) this._ContinuousDectionFinishedEvent = new AutoResetEvent(false);
                this._AutomaticCheckingTask = new Task(async () =>
                {
                    bool isOnline = false;
                    while (true)
                    {
                        // While the vent ratio is 0.8 or more no probe is made, and the current
                        // mode is kept.
                        if (this.IsCanAutomaticChecking)
                        {
                            bool checkingValid = false;
                            if (this.IsCanDirectChecking)
                            {
                                // Two readings taken 100 ms apart must agree before they count.
                                // Differing readings leave the mode unchanged this round. The 100
                                // ms wait doubles as a check for a stop request.
                                bool firstOnlineStatus = InterfaceManager.IsCPSOnline();
                                if (this._TaskExitEvent.WaitOne(100))
                                {
                                    break;
                                }
                                bool secondOnlineStatus = InterfaceManager.IsCPSOnline();
                                checkingValid = (firstOnlineStatus == secondOnlineStatus);
                                isOnline = firstOnlineStatus;
                            }
                            else
                            {
                                // If the timer does not finish 49 samples within 1000 ms,
                                // checkingValid stays false and the mode is left as it was.
                                this.StartContinuousDetectionTimer();
                                if (this._ContinuousDectionFinishedEvent.WaitOne(1000))
                                {
                                    // Tells a real completion apart from the finished event that
                                    // StopCPSAutomaticCheckingTask also sets.
                                    if (this._TaskExitEvent.WaitOne(0))
                                    {
                                        break;
                                    }
                                    checkingValid = true;
                                    isOnline = this.IsOnlineByDetectionData;
                                }
                            }
                            if (checkingValid)
                            {
                                BaseRunningMode runningMode = _CPSNonconnectedRunningMode;
                                if (isOnline)
                                {
                                    runningMode = _CPSConnectedRunningMode;
                                }
                                // Only a change of Mode calls SetRunningMode. This avoids
                                // re-running its side effects, such as closing the valve, every
                                // second.
                                if (this.RunningMode == null || (this.RunningMode != null && this.RunningMode.Mode != runningMode.Mode))
                                {
                                    this.SetRunningMode(runningMode);
                                }
                            }
                        }

                        // The pause between rounds. A stop request ends the loop here at the
                        // latest.
                        if (this._TaskExitEvent.WaitOne(1000))
                        {
                            break;
                        }
                    }
                }, TaskCreationOptions.LongRunning);
                this._AutomaticCheckingTask.Start();
            }
        }

        /// <summary>
        /// Sets both events so the task wakes from whichever wait it is in, then blocks until the
        /// loop has exited. The finished event is then reset so a leftover signal cannot satisfy
        /// the next round's wait.
        /// </summary>
        public void StopCPSAutomaticCheckingTask()
        {
            if (this._AutomaticCheckingTask != null)
            {
                this._TaskExitEvent?.Set();
                this._ContinuousDectionFinishedEvent?.Set();
                this._AutomaticCheckingTask.Wait();
                this._ContinuousDectionFinishedEvent?.Reset();
                this._AutomaticCheckingTask.Dispose();
                this._AutomaticCheckingTask = null;
            }
        }

        /// <summary>
        /// A ratio of 0.8 or more suspends probing.
        /// </summary>
        private bool IsCanAutomaticChecking
        {
            get { return this.ExternlVentValveOpendRatio < 0.8f; }
        }

        /// <summary>
        /// Exact comparison: only a ratio of exactly 0 allows the direct two-reading probe.
        /// </summary>
        private bool IsCanDirectChecking
        {
            get { return this.ExternlVentValveOpendRatio == 0; }
        }

        /// <summary>
        /// Creates the timer stopped on first use. On later rounds it halts the timer and clears
        /// the finished signal before the counters are reset, so a late tick from the previous
        /// round does not count.
        /// </summary>
        private void StartContinuousDetectionTimer()
        {
            if (this._ContinuousDetectionTimer == null)
            {
                this._ContinuousDetectionTimer = new Timer(ContinuousDetectionTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                this._ContinuousDectionFinishedEvent?.Reset();
                this._ContinuousDetectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            this._DetectionDataTotal = 0;
            this._DetectionDataCount = 0;
            if (this._DetectionData == null)
            {
                this._DetectionData = new bool[DETECTIONDATA_LENGTH + 10];
            }
            Array.Clear(this._DetectionData, 0, this._DetectionData.Length);
            // Starts at once and ticks every 2 ms, so 49 samples take about 98 ms nominally,
            // within the task's 1000 ms wait.
            this._ContinuousDetectionTimer.Change(0, 2);
        }

        private void ContinuousDetectionTimer_Tick(object state)
        {
            // Guards against ticks that arrive after the timer was stopped, so at most 49 samples
            // are stored.
            if (this._DetectionDataCount < DETECTIONDATA_LENGTH - 1)
            {
                bool current = InterfaceManager.IsCPSOnline();
                this._DetectionDataTotal += current ? 1 : 0;
                this._DetectionData[this._DetectionDataCount++] = current;
                // On the 49th sample the timer is stopped and the task is woken.
                if (this._DetectionDataCount == DETECTIONDATA_LENGTH - 1)
                {
                    this._ContinuousDetectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    this._ContinuousDectionFinishedEvent?.Set();
                }
            }
        }

        /// <summary>
        /// Three online readings out of 49 count as online. For example, a total of 2 reads as not
        /// connected and 3 as connected.
        /// </summary>
        private bool IsOnlineByDetectionData
        {
            get
            {
                bool result = this._DetectionDataTotal >= 3;
                return result;
            }
        }

        /// <summary>
        /// Forwards the ratio and the host-control flag to the board command under the lock. It
        /// returns false when there is no controller.
        /// </summary>
        private bool SetControllerBoardExternalVentValveOpenedRatio(bool isControledByHost, float ratio)
        {
            lock (this._LockingObj)
            {
                if (this.Controller != null)
                {
                    return this.Controller.Board.ControlCommands.SetExternalVentValveOpenedRatio(isControledByHost, ratio);
                }
                return false;
            }
        }

        /// <summary>
        /// Any nonzero ratio counts as on. For example, 0.5 returns true.
        /// </summary>
        public override bool GetStatus()
        {
            var result = this.ExternlVentValveOpendRatio != 0;
            return result;
        }

        /// <summary>
        /// Maps on to ratio 1 and off to 0. The command is flagged as host-controlled only while
        /// the running mode is Manual.
        /// </summary>
        public override bool SetStatus(bool isOn)
        {
            lock (this._LockingObj)
            {
                var isControledByHost = false;
                if (this.RunningMode != null && this.RunningMode.Mode == ExtendInterfaceRunningMode.Manual) isControledByHost = true;
                float ratio = isOn ? 1 : 0;
                bool result = this.SetControllerBoardExternalVentValveOpenedRatio(isControledByHost, ratio);
                return result;
            }
        }

        /// <summary>
        /// Accepts only Manual and GasLiquidSeparator modes and returns false for any other, or when there is
        /// no controller.
        /// </summary>
        public override bool SetRunningMode(BaseRunningMode runningMode)
        {
            if (this.Controller == null) return false;
            lock (this._LockingObj)
            {
                // Both static modes pass this check. The non-connected mode is a
                // ManualRunningMode, and the connected mode is a GasLiquidSeparatorRunningMode.
                if (runningMode.Mode == ExtendInterfaceRunningMode.Manual || runningMode.Mode == ExtendInterfaceRunningMode.GasLiquidSeparator)
                {
                    bool differentMode = true;
                    // Read before base.SetRunningMode replaces RunningMode, so the comparison uses
                    // the previous mode.
                    if (this.RunningMode != null) differentMode = this.RunningMode.Mode != runningMode.Mode;
                    bool result = base.SetRunningMode(runningMode);
                    if (result && differentMode && this.Controller != null)
                    {
                        var isConnected = false;
                        var connectedMode = runningMode as GasLiquidSeparatorRunningMode;
                        if (connectedMode != null)
                        {
                            isConnected = true;
                        }
                        // With automatic checking off, the option is kept in step with the mode.
                        // With it on, the option is left as it is.
                        if (!this.IsAutomaticChecking) this.Controller.ControlOption.GasLiquidSeparatorOption.Enable = isConnected;
                        // Every accepted change of mode closes the vent valve, with the new mode
                        // deciding the host-control flag.
                        this.SetStatus(false);
                    }
                    return result;
                }
                return false;
            }
        }

        /// <summary>
        /// Does nothing. This interface acts through SetRunningMode, SetStatus and the checking
        /// task instead.
        /// </summary>
        public override void Execute(BaseController controller)
        {
        }
    }
}

/*
 * Drives automatic pressure stepping through one shared instance. It keeps an AutoStepRunningInfo
 * built from the current option, and Start launches a background thread that asks the output to
 * reach each process point in turn. The thread blocks on three auto-reset events: next and
 * previous come from the UI or from the output's arrival and timeout callbacks, and Stop sets
 * exit. Index changes in the running info are re-raised as OnRunningInfoChanged. The global system
 * status is AutoStep while running and is restored when stepping ends.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.App.Steps.Auto
{
    public class AutoStepManager
    {
        public delegate void OnAutoStepRunningInfoChangedHandle(AutoStepManager sender, AutoStepRunningInfo runningInfo);
        public delegate void OnAutoStepRunningStateChangedHandle(AutoStepManager sender, AutoStepRunningState state);

        public event OnAutoStepRunningStateChangedHandle OnAutoStepRunningStateChanged = null;
        public event OnAutoStepRunningInfoChangedHandle OnRunningInfoChanged = null;

        /// <summary>
        /// Lazy creates the single instance on first access; the constructor is private, so this is
        /// the only way to obtain one.
        /// </summary>
        public static AutoStepManager Instance => _LazyInstance.Value;

        #region ==================== UI

        /// <summary>
        /// Shifts the range by 100 kPa expressed in the range unit and rounded to six decimals:
        /// upward when switching into absolute, downward when leaving it. Example: a 0..100 kPa
        /// gauge range becomes 100..200 absolute. A switch between two non-absolute types changes
        /// nothing, not even PType. The process points are rebuilt afterwards, but the current
        /// indexes are left as they are.
        /// </summary>
        public void PressureTypeChanged(PressureType destPressureType)
        {
            if (RunningInfo.Option.PType != destPressureType &&
                (destPressureType == PressureType.Absolute ||
                RunningInfo.Option.PType == PressureType.Absolute))
            {
                double atm = Math.Round((double)PressureUnit.ConvertFromKPa(100f, RunningInfo.Option.RangeUnit as PressureUnit), 6);
                if (destPressureType != PressureType.Absolute) atm *= -1;

                RunningInfo.Option.RangeLower += atm;
                RunningInfo.Option.RangeUpper += atm;
                Option.PType = destPressureType;

                if (RunningInfo.Option.StepMode == StepMode.Custom)
                {
                    var customOption = this.Option as CustomAutoStepOption;
                    // GetStepPoints returns the custom list directly, so its points must be
                    // shifted here. Other modes recompute their points from the already shifted
                    // range.
                    customOption._StepPoints = customOption._StepPoints.Select<double, double>(o => o = o + atm).ToList();
                    RunningInfo.StepPoints = Option.ConvertToProcessPoints();
                }
                else
                    RunningInfo.StepPoints = Option.ConvertToProcessPoints();
            }
        }
        #endregion

        public AutoStepOption Option
        {
            get { return RunningInfo.Option; }
        }
        public IOutputable Output { get; private set; }

        /// <summary>
        /// Moves the index-change subscriptions from the old info to the new one, so only the
        /// current info reports to listeners. The field starts with an info built from
        /// AutoStepOption.Empty, so the old value is never null when unsubscribing.
        /// </summary>
        public AutoStepRunningInfo RunningInfo
        {
            get => _RunningInfo;
            private set
            {
                if (!ReferenceEquals(_RunningInfo, value))
                {
                    _RunningInfo.OnStepPointsIndexChanged -= this._RunningInfo_OnStepPointsIndexChanged;
                    _RunningInfo.OnCycleIndexChanged -= this._RunningInfo_OnCycleIndexChanged;

                    _RunningInfo = value;

                    _RunningInfo.OnStepPointsIndexChanged += this._RunningInfo_OnStepPointsIndexChanged;
                    _RunningInfo.OnCycleIndexChanged += this._RunningInfo_OnCycleIndexChanged;
                }
            }
        }

        /// <summary>
        /// Both index handlers forward any point or cycle change as one OnRunningInfoChanged that
        /// carries the whole running info.
        /// </summary>
        private void _RunningInfo_OnCycleIndexChanged(AutoStepRunningInfo arg1, int arg2)
        {
            OnRunningInfoChanged?.Invoke(this, RunningInfo);
        }

        private void _RunningInfo_OnStepPointsIndexChanged(AutoStepRunningInfo arg1, int arg2)
        {
            OnRunningInfoChanged?.Invoke(this, RunningInfo);
        }

        /// <summary>
        /// Raises the state event only on an actual change, so setting the same state twice
        /// notifies once.
        /// </summary>
        public AutoStepRunningState RunningState
        {
            get => _RunningState;
            private set
            {
                if (_RunningState != value)
                {
                    _RunningState = value;
                    OnAutoStepRunningStateChanged?.Invoke(this, _RunningState);
                }
            }
        }

        AutoStepRunningInfo _RunningInfo = new AutoStepRunningInfo(AutoStepOption.Empty);
        AutoStepRunningState _RunningState = AutoStepRunningState.Unkown;
        OutputMethod _OutputMethod = null;

        /// <summary>
        /// Each Set wakes the stepping thread once. A Set made while the thread is not waiting
        /// stays pending until the next wait consumes it.
        /// </summary>
        AutoResetEvent _NextStepEvent = new AutoResetEvent(false);
        AutoResetEvent _PreviousStepEvent = new AutoResetEvent(false);
        AutoResetEvent _ExitStepRunningThreadEvent = new AutoResetEvent(false);
        Thread? _StepRunningThread = null;

        /// <summary>
        /// Point mode with a step value of 2 gives the two points 0 and 100 kPa gauge. A round trip
        /// with a repeated top then yields 0, 100, 100, 0, with 5 s dwell and one cycle.
        /// </summary>
        private AutoStepManager()
        {
            this.SetOption(new AutoStepOption(StepMode.Point, TravelMode.RoundTrip, 5, 1, 0, 0, 100, PressureUnit.kPa, PressureType.Gauge, 2));
            RunningState = AutoStepRunningState.Stopped;
        }

        /// <summary>
        /// Builds fresh running info, which regenerates the process points and resets both indexes
        /// to zero.
        /// </summary>
        public AutoStepManager SetOption(AutoStepOption Option)
        {
            this.RunningInfo = new AutoStepRunningInfo(Option);
            return this;
        }

        /// <summary>
        /// Until this is called _OutputMethod is null, and every output call in this class is
        /// skipped through the null-conditional operator.
        /// </summary>
        public AutoStepManager SetOutput(IOutputable output)
        {
            Output = output;
            _OutputMethod = new OutputMethod(Output);
            return this;
        }

        /// <summary>
        /// Clears signals left from an earlier run so the thread does not act on a stale request.
        /// The status handler is removed before it is added, so repeated starts keep a single
        /// subscription.
        /// </summary>
        public void Start()
        {
            _NextStepEvent.Reset();
            _PreviousStepEvent.Reset();
            _ExitStepRunningThreadEvent.Reset();

            XEnvironment.SystemStatus = SystemStatus.AutoStep;
            XEnvironment.OnSystemStatusChangedEvent -= this.XEnvironment_OnSystemStatusChangedEvent;
            XEnvironment.OnSystemStatusChangedEvent += this.XEnvironment_OnSystemStatusChangedEvent;

            if (_StepRunningThread == null)
            {
                _StepRunningThread = new Thread(OnAutoStepRunning);
                _StepRunningThread.IsBackground = true;
            }
            _StepRunningThread.Start();
            RunningState = AutoStepRunningState.Running;
        }

        /// <summary>
        /// A system status ranked differently from auto stepping pauses output, but the thread keeps waiting.
        /// </summary>
        private void XEnvironment_OnSystemStatusChangedEvent(SystemStatus newStatus)
        {
            if (XEnvironment.CompareStatusPriority(newStatus, SystemStatus.AutoStep) != 0)
                Pause();
        }

        /// <summary>
        /// Stops output, sets the exit event and waits at most 200 ms for the stepping thread to
        /// finish.
        /// </summary>
        public void Stop()
        {
            _OutputMethod?.StopOutput();

            _ExitStepRunningThreadEvent?.Set();
            _StepRunningThread?.Join(200);
            _StepRunningThread = null;
            RunningState = AutoStepRunningState.Stopped;

            XEnvironment.OnSystemStatusChangedEvent -= this.XEnvironment_OnSystemStatusChangedEvent;
            // Returns to the earlier status, or to Normal if that status was also auto stepping.
            XEnvironment.SystemStatus = XEnvironment.LastSystemStatus == SystemStatus.AutoStep ?
                        SystemStatus.Normal : XEnvironment.LastSystemStatus;
        }

        /// <summary>
        /// Only halts output; the stepping thread keeps waiting, so a later Continue or move
        /// resumes from the same point.
        /// </summary>
        public void Pause()
        {
            _OutputMethod?.StopOutput();
            RunningState = AutoStepRunningState.Pausing;
        }

        /// <summary>
        /// Restarts output at the current target without signalling the thread, so the point index
        /// does not change.
        /// </summary>
        public void Continue()
        {
            if (XEnvironment.SystemStatus != SystemStatus.AutoStep)
            {
                XEnvironment.SystemStatus = SystemStatus.AutoStep;
            }
            _OutputMethod?.RestartOutput();
            RunningState = AutoStepRunningState.Running;
        }

        /// <summary>
        /// The output's arrival and timeout callbacks also call this, so reaching a point or timing
        /// out advances the sequence the same way a manual press does.
        /// </summary>
        public void MoveToTheNextPoint()
        {
            if (XEnvironment.SystemStatus != SystemStatus.AutoStep)
            {
                XEnvironment.SystemStatus = SystemStatus.AutoStep;
            }
            _OutputMethod?.RefreshOutput();
            _NextStepEvent?.Set();
            RunningState = AutoStepRunningState.Running;
        }

        public void MoveToThePrevPoint()
        {
            if (XEnvironment.SystemStatus != SystemStatus.AutoStep)
            {
                XEnvironment.SystemStatus = SystemStatus.AutoStep;
            }
            _OutputMethod?.RefreshOutput();
            _PreviousStepEvent?.Set();
            RunningState = AutoStepRunningState.Running;
        }

        /// <summary>
        /// A cycle count of zero means endless repetition. WaitAny returns the array position of
        /// the set handle, which selects the case below; when several are set together it reports
        /// the lowest position. Example with Cycles 1 and points 0, 100, 100, 0: after the last
        /// point MoveToNext wraps to index 0 and raises CycleIndex to 1, so the loop ends without
        /// driving that point again.
        /// </summary>
        private void OnAutoStepRunning()
        {
            WaitHandle[] waitHandles = new WaitHandle[] { _NextStepEvent, _PreviousStepEvent, _ExitStepRunningThreadEvent };
            bool isInfinite = RunningInfo.Cycles == 0;
            bool isExitThread = false;
            StepPoint currentPoint = RunningInfo.MoveToFirst();
            while (!isExitThread && (isInfinite || RunningInfo.CycleIndex < RunningInfo.Cycles))
            {
                _OutputMethod?.StartOutput(new OutputMethodParam()
                {
                    TargetUnit = currentPoint.Unit,
                    TargetValue = currentPoint.Value,
                    DwellTimeMillseconds = currentPoint.DwellTimeMillseconds,
                    TimeoutMilliseconds = currentPoint.TimeoutMilliseconds,
                    OnTargetArriveTimeout = OnTargetArriveTimeout,
                    OnTargetArrived = OnTargetArrived,
                });
                int index = WaitHandle.WaitAny(waitHandles);

                switch (index)
                {
                    case 0:
                        currentPoint = RunningInfo.MoveToNext();
                        break;
                    case 1:
                        currentPoint = RunningInfo.MoveToPrevious();
                        break;
                    case 2:
                        isExitThread = true;
                        break;
                }
            }
            // Reached when all cycles are done or exit is signalled. A run that finishes by itself
            // leaves auto stepping as Stop does; on exit Stop does that itself.
            if (RunningInfo.CycleIndex >= RunningInfo.Cycles || isExitThread)
            {
                _StepRunningThread = null;
                RunningState = AutoStepRunningState.Stopped;
                if (!isExitThread)
                {
                    XEnvironment.OnSystemStatusChangedEvent -= this.XEnvironment_OnSystemStatusChangedEvent;
                    XEnvironment.SystemStatus = XEnvironment.LastSystemStatus == SystemStatus.AutoStep ?
                                SystemStatus.Normal : XEnvironment.LastSystemStatus;
                }
            }
        }

        /// <summary>
        /// Both callbacks advance whether the target was reached or the wait timed out.
        /// </summary>
        private void OnTargetArriveTimeout(OutputMethod method, OutputMethodParam param)
        {
            MoveToTheNextPoint();
        }

        private void OnTargetArrived(OutputMethod method, OutputMethodParam param)
        {
            MoveToTheNextPoint();
        }

        static Lazy<AutoStepManager> _LazyInstance = new Lazy<AutoStepManager>(() => new AutoStepManager());
    }
}

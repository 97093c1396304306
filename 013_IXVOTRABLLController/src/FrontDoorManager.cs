/*
 * A singleton that watches the instrument's front door on a background thread and runs a door-open
 * procedure. Initialize starts the thread, but only when the controller's feature enables the
 * front-door check. On each opening the thread counts down OpenWaitingSeconds. Closing the door
 * during the countdown cancels it, while a timeout or BreakOpenedWaiting runs the
 * OnFrontDoorOpeningTaskMethod callback. After the callback returns, the thread waits for the door
 * to close, then calls SetMeasure. ExecuteStage and Progress are shared state that the thread and
 * the callback (through FrontDoorRunningContext) write, and that other code reads.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller
{
    public class FrontDoorManager
    {
        /// <summary>
        /// Handed to the opening callback so that it can write the manager's ExecuteStage, whose
        /// setter is private, and Progress. ClosedEvents is the exit-plus-door-closed pair, so the
        /// callback's own waits can stop when the door closes or the thread exits.
        /// </summary>
        public class FrontDoorRunningContext
        {
            public FrontDoorManager Manager { get; private set; }
            public EventWaitHandle[] ClosedEvents { get; private set; }
            public FrontDoorRunningContext(FrontDoorManager mgr, EventWaitHandle[] closedEvents)
            {
                Manager = mgr;
                ClosedEvents = closedEvents;
            }

            public void SetExecuteStage(FrontDoorExecuteStage executeStage)
            {
                Manager.ExecuteStage = executeStage;
            }

            /// <summary>
            /// Returns the value read back from Manager.Progress after the write, not the argument
            /// itself.
            /// </summary>
            public int SetProgress(int progress)
            {
                Manager.Progress = progress;
                return Manager.Progress;
            }
        }

        /// <summary> 当开门作业正在运行时，触发此事件 </summary>
        public Action<FrontDoorRunningContext> OnFrontDoorOpeningTaskMethod = null;

        /// <summary>
        /// Set by Initialize whenever a non-null controller is passed. Until then IsFrontDoorOpened
        /// reports false.
        /// </summary>
        private BaseController Controller { get; set; }

        /// <summary> 门开启的时候是否忽略放空量筒的检查 </summary>
        public bool IgnoreAccumulatorCheckingBeforeFrontDoorClose { get; set; } = false;

        /// <summary>
        /// Lazy&lt;T&gt; creates the instance once, on first access to Instance, and the private
        /// constructor means no other instance can exist.
        /// </summary>
        private static Lazy<FrontDoorManager> _LazyInstance = new Lazy<FrontDoorManager>(() => new FrontDoorManager());
        /// <summary> 单实例的项目管理器 </summary>
        public static FrontDoorManager Instance => _LazyInstance.Value;


        /// <summary> 进度条。当任务计划过程中，需要让开门计划函数工作时，提供开门计划函数设置进度条的方式 </summary>
        private int _Progress = 0;

        /// <summary> 开门计划执行过程中，当前正在执行的阶段 </summary>
        public FrontDoorExecuteStage ExecuteStage { get; private set; }

        /// <summary> 开门计划执行进度，从0-100 </summary>
        public int Progress { get => _Progress; set => _Progress = value; }

        /// <summary> 开门超时计数 </summary>
        private int _OpenWaitingSeconds = 10;

        /// <summary> 开门超时计数 </summary>
        public int OpenWaitingSeconds
        {
            get
            {
                return _OpenWaitingSeconds;
            }
            set
            {
                _OpenWaitingSeconds = value;
            }
        }

        /// <summary> 等待超时的计时 </summary>
        private AutoResetEvent _OpenWaitingEvent = null;

        private System.Threading.Thread _RunningThread = null;
        private bool _ExitFlag = false;
        /// <summary>
        /// A ManualResetEvent stays set once signalled, so after Uninitialize every later WaitAny
        /// that lists it first returns index 0.
        /// </summary>
        private ManualResetEvent _ExitThreadEvent = null;

        /// <summary>
        /// 门是否打开了
        /// </summary>
        public bool IsFrontDoorOpened
        {
            get
            {
                if (Controller != null && Controller.Feature.FrontDoor_CheckEnable)
                    return Controller.Board.IsFrontDoorOpened;
                return false;
            }
        }
        private FrontDoorManager()
        {

        }

        private bool _Initialized = false;
        /// <summary>
        /// The thread starts at most once. A null controller returns before _Initialized is set, so
        /// a later call can retry. With the feature disabled, Controller is kept but no thread or
        /// events are created and _Initialized stays false.
        /// </summary>
        public void Initialize(BaseController controller)
        {
            if (_Initialized || controller == null) return;

            Controller = controller;

            if (!Controller.Feature.FrontDoor_CheckEnable) return;

            // Both events must exist before the thread starts, because OnRunning copies them into
            // its wait arrays once, when it begins.
            _ExitThreadEvent = new ManualResetEvent(false);

            //创建开门总计时，超时则采取开门动作
            _OpenWaitingEvent = new AutoResetEvent(false);

            //创建套转的运行线程
            if (_RunningThread == null)
            {
                _RunningThread = new System.Threading.Thread(OnRunning);
                // As a background thread it does not keep the process alive on shutdown.
                _RunningThread.IsBackground = true;
                _RunningThread.Start();
            }
            _Initialized = true;
        }

        public void Uninitialize()
        {
            if (!_Initialized) return;
            // Signalling _OpenWaitingEvent ends a countdown that is in progress. The exit event
            // stops the thread at its next wait on openedEvents or closedEvents.
            _OpenWaitingEvent?.Set();
            _ExitThreadEvent?.Set();

            bool threadExited = true;
            if (_RunningThread != null)
            {
                // The join waits at most one second, and the events are disposed only if the
                // thread has exited.
                threadExited = _RunningThread.Join(1000);
                _RunningThread = null;
            }

            // The events are disposed only after a successful join, because a thread still running
            // may be blocked on them.
            if (threadExited) _OpenWaitingEvent?.Dispose();
            _OpenWaitingEvent = null;

            if (threadExited) _ExitThreadEvent?.Dispose();
            _ExitThreadEvent = null;

            _Initialized = false;
            ExecuteStage = FrontDoorExecuteStage.None;
        }


        /// <summary>
        /// The three arrays are built once. WaitAny returns the lowest signalled index, so the exit
        /// event at index 0 wins over a door event signalled at the same moment.
        /// </summary>
        private void OnRunning()
        {
            // This array has no exit event, so during the countdown an exit request is seen only
            // through _OpenWaitingEvent, which Uninitialize also sets.
            EventWaitHandle[] readyEvents = new EventWaitHandle[] { _OpenWaitingEvent, Controller.Board.FrontDoor_Event_Closed };
            EventWaitHandle[] openedEvents = new EventWaitHandle[] { _ExitThreadEvent, Controller.Board.FrontDoor_Event_Opened };
            EventWaitHandle[] closedEvents = new EventWaitHandle[] { _ExitThreadEvent, Controller.Board.FrontDoor_Event_Closed };
            while (true)
            {
                var i = EventWaitHandle.WaitAny(openedEvents);
                if (i == 0)
                {
                    break;
                }

                // Clears a BreakOpenedWaiting signal left over from an earlier cycle, so that it
                // cannot skip this countdown.
                _OpenWaitingEvent.Reset();
                ExecuteStage = FrontDoorExecuteStage.None;
                // Reloaded from the feature at every opening. For example, 10 gives up to ten
                // one-second waits, and 0 or a negative value skips the countdown so the callback
                // runs at once.
                OpenWaitingSeconds = Controller.Feature.FrontDoor_OpenWaitingTimeSeconds;

                XEnvironment.SystemStatus = SystemStatus.FrontDoorOpen;
                bool userCloseFrontDoor = false;  //用户主动关门了，此时取消执行开门计划
                for (; OpenWaitingSeconds > 0; OpenWaitingSeconds--)
                {
                    ExecuteStage = FrontDoorExecuteStage.OpenFinished;
                    // Index 1 means the door closed again. Index 0 comes from BreakOpenedWaiting
                    // or Uninitialize. A one-second timeout (WaitHandle.WaitTimeout) lets the
                    // for-loop decrement the counter.
                    i = EventWaitHandle.WaitAny(readyEvents, 1000);
                    if (i == 1)
                    {
                        ExecuteStage = FrontDoorExecuteStage.None;
                        XEnvironment.SystemStatus = XEnvironment.LastSystemStatus;  //用户主动关门了，此时取消执行开门计划,回退到上一个工作状态
                        userCloseFrontDoor = true;
                        break;
                    }
                    else if (i == 0)
                    {
                        break;
                    }
                }

                if (userCloseFrontDoor)
                {
                    // Returns to waiting for the next opening without running the callback.
                    continue;
                }

                ExecuteStage = FrontDoorExecuteStage.OpenVenting;
                Progress = 5;
                // With no callback registered, the task does nothing and Progress goes straight
                // from 5 to 100.
                var task = new Task(() =>
                {
                    if (OnFrontDoorOpeningTaskMethod != null)
                    {
                        var runningContext = new FrontDoorRunningContext(this, closedEvents);
                        OnFrontDoorOpeningTaskMethod(runningContext);
                    }
                });
                task.Start();
                // Blocks this thread until the callback returns. An exception thrown by the
                // callback is rethrown here, wrapped in an AggregateException.
                task.Wait();
                Progress = 100;

                ExecuteStage = FrontDoorExecuteStage.OpenFinished;
                long tickCount = Environment.TickCount64;
                // Waits with no timeout, either for the door to close or for an exit.
                i = EventWaitHandle.WaitAny(closedEvents);
                if (i == 0)
                {
                    break;
                }
                
                // The door has closed after the procedure, so the controller is put into measure
                // mode.
                Controller.SetMeasure();

                Progress = 0;
                Progress = 100;
                ExecuteStage = FrontDoorExecuteStage.CloseFinished;
            }
            // Reached only through a break on the exit event.
            ExecuteStage = FrontDoorExecuteStage.None;
        }

        /// <summary>
        /// Ends the current countdown early so the callback runs now. Before Initialize the event
        /// is null and the call does nothing. A signal sent between openings is cleared by the
        /// Reset at the next opening.
        /// </summary>
        public void BreakOpenedWaiting()
        {
            _OpenWaitingEvent?.Set();
        }
        /// <summary>
        /// Polls the controller pressure in 500 ms slices until it is at or below the gauge limit.
        /// It returns false if any handle in waitEvents becomes signalled or the timeout elapses.
        /// </summary>
        public bool WaitVentToFinished(int timeoutMilliseconds, int progressRange, EventWaitHandle[] waitEvents, double pressure_kPa_Gauge_Limit = 100)
        {
            // For an absolute-reading controller the gauge limit is moved up by 100 kPa. For
            // example, a limit of 100 accepts an absolute reading of 200 or less, or a gauge
            // reading of 100 or less. If the pressure is already low enough, it returns true
            // without waiting.
            var gotoTargetBool = (Controller.IsAbsolute && Controller.PressurekPa <= pressure_kPa_Gauge_Limit + 100) ||
                                      (!Controller.IsAbsolute && Controller.PressurekPa <= pressure_kPa_Gauge_Limit);

            var cmdTime = DateTime.Now;
            var startProgress = Progress;
            int step = 500;
            double p = progressRange / timeoutMilliseconds / step;
            while (!gotoTargetBool)
            {
                var i = WaitHandle.WaitAny(waitEvents, step);
                // 258 is WaitHandle.WaitTimeout, so any other result means a handle was signalled
                // and the wait is abandoned.
                if (258 != i) return false;


                Progress = (int)(startProgress + p);

                // The timeout is wall-clock time since entry and is checked after each slice, so
                // the real wait can run up to one slice past it.
                if ((DateTime.Now - cmdTime).TotalMilliseconds >= timeoutMilliseconds)
                {
                    return false;
                }


                gotoTargetBool = (Controller.IsAbsolute && Controller.PressurekPa <= pressure_kPa_Gauge_Limit + 100) ||
                                      (!Controller.IsAbsolute && Controller.PressurekPa <= pressure_kPa_Gauge_Limit);
            }
            return true;
        }

        /// <summary>
        /// Waits in two phases that share one budget of timeoutMilliseconds / 500 slices; for
        /// example, 10000 ms gives 20 slices. First it waits for the controller to enter Exhaust,
        /// then for its progress to reach 100. Any signalled handle vents the controller and
        /// returns false.
        /// </summary>
        private bool WaitExhaustToFinished(int timeoutMilliseconds, int progressRange, EventWaitHandle[] waitEvents)
        {
            int step = 500;
            var startProgress = Progress;
            int outTimeFlag = timeoutMilliseconds / step;
            int outTimeCount = 0;
            // If Status is already Exhaust, the short-circuit skips outTimeCount++ and no slice is
            // spent.
            while (Controller.Status != ControllerRunningStatus.Exhaust && outTimeCount++ < outTimeFlag)
            {
                var i = WaitHandle.WaitAny(waitEvents, step);
                if (258 != i)
                {
                    // A signalled handle switches the controller to vent before giving up.
                    Controller.SetVent();
                    return false;
                }
            }

            var progress = Controller.ControlExecutingProgress;
            // The loop ends when the controller leaves Exhaust, when its progress reaches 100, or
            // when the budget runs out.
            while (Controller.Status == ControllerRunningStatus.Exhaust && progress < 100 && outTimeCount++ < outTimeFlag)
            {
                var i = WaitHandle.WaitAny(waitEvents, step);
                if (258 != i)
                {
                    Controller.SetVent();
                    return false;
                }
                progress = Controller.ControlExecutingProgress;
                // Maps controller progress 0–100 onto startProgress to startProgress +
                // progressRange. For example, start 20, range 50 and controller progress 60 give
                // 20 + 30 = 50, capped at 70 on the next line.
                int progora = (int)(startProgress + (progress * progressRange * 0.01));
                if (progora >= (startProgress + progressRange))
                    progora = (startProgress + progressRange);
                Progress = progora;
            }

            // The post-increment leaves outTimeCount above outTimeFlag only when a loop exited
            // because the budget ran out.
            if (outTimeCount > outTimeFlag)
                return false;

            return true;
        }
    }
}

/*
 * Abstract base for a pressure controller board that is reached through one static serial client,
 * shared by every instance and by the static connection and version queries. Derived classes
 * supply the feature set, command set, live data and pressure types, and are left to call the
 * protected helpers OnStabilizing, OnAutoZeroing, OnFrontDoorDamping, UpdateSwitchStatus and the
 * Trigger methods that raise the board's events. Control tasks pass through a queue that holds one
 * entry: StartNewControlTask enqueues it, and a background daemon thread runs the head task on the
 * thread pool and blocks until its result arrives. Public SetControl, SetMeasure and SetVent first
 * cancel any executing task and then send their own command. While no task is executing, the
 * daemon copies Status_Original back into Status, and timers feed the pressure change rate
 * calculator and carry out auto zero once per venting period.
 */
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Enums;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.Protocols.Cppi;
using static IXVOTRA.BLL.Controller.Board.ControlBoardFeature;

namespace IXVOTRA.BLL.Controller.Board
{
    [SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
    public abstract class ControlBoard
    {
        /// <summary>
        /// Bus address placed in the CPPI telegrams built by the static helpers CheckConnection,
        /// GetVersions and GetFirmwareVersionEx.
        /// </summary>
        public const byte Address = 1;
        /// <summary>
        /// Port name for the lazily created static serial client, so every board instance and every
        /// static query share this one port.
        /// </summary>
        public const string COMPortName = "COM3";
        /// <summary>
        /// Fraction of full scale used as the vent stability band in OnStabilizing: a range whose
        /// largest absolute value is 100 kPa gives 100 × 0.0005 = 0.05 kPa.
        /// </summary>
        public const double STABILIZING_VENT_DELTA_FS = 0.0005; //0.05% FS±5%

        public const double STABILIZING_VENT_DwellSeconds = 10;
        /// <summary>
        /// Dwell time in seconds given to the control stability evaluator when it is first created;
        /// SetControlStabilityConfig can replace it later.
        /// </summary>
        public const int ControlStable_DwellSeconds_Max = 60;

        #region filed
        //ControlTask
        IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult _LastControlTaskResult = ControlTask.ControlTaskResult.Empty;
        /// <summary>
        /// Holds at most one task, because StartNewControlTask refuses to enqueue when the queue is
        /// not empty. The entry stays queued while it executes and leaves only when the daemon
        /// finishes it or StopCurrentControlTask removes it.
        /// </summary>
        ConcurrentQueue<ControlTask.ControlTaskData> _ControlTaskDataQueue = new ConcurrentQueue<ControlTask.ControlTaskData>();
        /// <summary>
        /// The daemon sleeps up to 200 ms per loop on this event. StopControlTaskDaemon sets it to
        /// wake the thread at once, and StartControlTaskDaemon resets it so the sleep works again.
        /// </summary>
        ManualResetEvent _ControlTaskWaitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Null while no daemon exists; StartControlTaskDaemon creates the thread only when this is
        /// null, and StopControlTaskDaemon clears it again.
        /// </summary>
        Thread? _ControlTaskDaemonThread = null;
        /// <summary>
        /// Checked once per daemon loop pass; it is set to true before the wait event is signalled,
        /// so a woken daemon leaves the loop.
        /// </summary>
        bool _IsExitControlTaskDaemonThreadFlag = false;

        /// <summary>
        /// Cached only after GetSerialNumber or SetSerialNumber succeeds, so a failed command
        /// leaves the earlier value in place.
        /// </summary>
        public string SerialNumber { get; protected set; } = string.Empty;
        /// <summary>
        /// Starts at an out-of-range value of -1, so the first real status written through
        /// ConnectionStatus always differs and raises the static change event.
        /// </summary>
        BoardConnectionStatus _ConnectionStatus = (BoardConnectionStatus)(-1);
        /// <summary>
        /// Starts at -1 and is written only through SetControlRunningStatus.
        /// </summary>
        public ControllerRunningStatus Status { get; private set; } = (ControllerRunningStatus)(-1);
        /// <summary>
        /// Backing value for LiveDataRunningMode; it matters only when the board is not a liquid
        /// controller, because the getter reports 1 for liquid control.
        /// </summary>
        int _LiveRunningMode = 0;//0:正常运行模式 

        /// <summary>
        /// Status the daemon puts back into Status on each loop pass while no control task is
        /// executing.
        /// </summary>
        ControllerRunningStatus _Status_Original = (ControllerRunningStatus)(-1);
        /// <summary>
        /// Progress value written together with Status by SetControlRunningStatus.
        /// </summary>
        public int ControlExecutingProgress { get; private set; } = 0;
        /// <summary>
        /// Progress that the daemon restores together with Status_Original when no control task is
        /// executing.
        /// </summary>
        public int ControlExecutingProgress_Original { get; protected set; } = 0;

        /// <summary>
        /// Its IsControlAble flag decides Controlable, and InternalSetControl refuses to send a
        /// command with its last result while the board is not controllable.
        /// </summary>
        public ControlAbnormal ControlAbnormal { get; } = new ControlAbnormal();


        /// <summary>
        /// This event and FrontDoor_Event_Closed are set by the IsFrontDoorOpened setter only when
        /// the value changes. Since the flag starts as false, both stay unset until the door is
        /// first reported open.
        /// </summary>
        public ManualResetEvent FrontDoor_Event_Opened = new ManualResetEvent(false);
        public ManualResetEvent FrontDoor_Event_Closed = new ManualResetEvent(false);
        /// <summary>
        /// Debounced door state; it is written through IsFrontDoorOpened, mostly from
        /// OnFrontDoorDamping.
        /// </summary>
        bool _IsFrontDoorOpened = false;


        /// <summary>
        /// 压力变化率计算器 (需要定时(建议500ms间隔)调用方法 UpdatePressureChangeCalculator 更新内部数据)
        /// </summary>
        PressureChangeRateCalculator _PressureChangeRateCalculator = new PressureChangeRateCalculator(1, 1);

        #endregion

        #region CoreProp

        /// <summary>
        ///  排空压转标压功能 Enable
        /// </summary>
        public bool VentConvertMeasure_Enable { get; set; } = false;

        /// <summary>
        /// 是否启用仪器的软件滤波
        /// </summary>
        public bool PMFilterEnable { get; set; } = true;

        /// <summary>
        /// 仪器的软件滤波时间常数
        /// </summary>
        public int PMFilterSeconds { get; set; } = 2;

        /// <summary>
        /// Start of the current continuous stable-vent period. OnStabilizing resets it to now on
        /// every pass where the vent-to-measure condition does not hold, so only uninterrupted
        /// stable venting counts toward the dwell time.
        /// </summary>
        long ventStabledTick = Environment.TickCount64;
        /// <summary>
        /// 排空压转标压功能 驻留时间
        /// </summary>
        public int VentConvertMeasure_DwellSeconds { get; set; } = 120;

        #endregion

        #region Normal props
        /// <summary>
        /// Dwell seconds for the manual zero stability entry, used both when the shared stability
        /// is created and in IsManualZeroStabled.
        /// </summary>
        public const int ManualZero_Stable_DwellSeconds = 3;
        #endregion

        #region Abtract

        /// <summary>
        /// Supplies the firmware and hardware versions and the front-door settings;
        /// FrontDoor_DampingWithMilliseconds and FrontDoor_CheckEnable fall back to defaults when
        /// it is null.
        /// </summary>
        public abstract ControlBoardFeature Feature { get; }
        /// <summary>
        /// Command set used for measure, vent, control, exhaust and serial-number operations.
        /// </summary>
        public abstract IControlCommands ControlCommands { get; }
        /// <summary>
        /// Liquid control forces LiveDataRunningMode to 1 and limits the vent-to-measure conversion
        /// to liquid boards, and it also changes how auto zero chooses modules.
        /// </summary>
        public abstract bool IsLiquidControl { get; }
        /// <summary>
        /// Live readings read by the rate calculator timer, the auto zero condition and
        /// GetAtmosphere_kPa_Abs.
        /// </summary>
        public abstract ILiveData BoardLiveData { get; }
        public abstract PressureType PressureType { get; }
        /// <summary>
        /// Pressure type written into TargetParams.PType whenever a control or vent target is set.
        /// </summary>
        public abstract PressureType PressureTypeFromControlSettingParams { get; }
        public abstract void SetFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion);
        public abstract bool StartDaemon();
        public abstract bool StopDaemon();
        public abstract bool SuspendDaemon();
        public abstract bool ResumeDaemon();
        /// <summary>
        /// 大气压参考模块
        /// </summary>
        public abstract TelveriaPressureModule ATMRefModule { get; }

        /// <summary>
        /// 在线状态变更事件
        /// </summary>
        public event Action<ControlBoard, bool> OnOnlineStatusChanged = null;

        /// <summary>
        /// 仪器用户配置文件加载事件
        /// </summary>
        public Action<PressureModule, ControlBoard> PressureModuleConfigLoadingHandle = null;
        /// <summary>
        /// 模块在线状态变化事件
        /// </summary>
        public event OnPressureModuleStatusChangedHandle OnPressureModuleStatusChanged = null;
        /// <summary>
        /// Raised through TriggerOnPressureModuleStatusChangedEvent, after
        /// PressureModuleConfigLoadingHandle has run when the module comes online.
        /// </summary>
        public delegate void OnPressureModuleStatusChangedHandle(ControlBoard sender, PressureModule pm, bool isInternalModule, bool isOnline);
        /// <summary>
        /// ATM模块在线状态变化事件
        /// </summary>
        public event OnATMModuleStatusChangedHandle OnATMModuleStatusChanged = null;
        /// <summary>
        /// Raised through TriggerOnATMModuleStatusChangedEvent, which loads the module config first
        /// when the module is online.
        /// </summary>
        public delegate void OnATMModuleStatusChangedHandle(ControlBoard sender, PressureModule atm, bool isOnline);

        /// <summary>
        /// 可控模块列表变更事件
        /// </summary>
        public event OnControlableModulesChangedHandle OnControlableModulesChanged = null;
        /// <summary>
        /// isAdd is true when AddControlableModule adds a module and false when
        /// RemoveControlableModule removes one; neither raises it for a duplicate add or a missing
        /// entry.
        /// </summary>
        public delegate void OnControlableModulesChangedHandle(ControlBoard sender, TelveriaPressureModule pm, bool isAdd);
        /// <summary>
        /// 当前控压模块改变事件
        /// </summary>
        public event OnControlModuleChangingEventHandler OnControlModuleChanging = null;
        /// <summary>
        /// Raised through TriggerOnControlModuleChangingEvent, with isFinished given by the caller.
        /// </summary>
        public delegate void OnControlModuleChangingEventHandler(ControlBoard sender, bool isFinished);
        /// <summary>
        /// 控压功能项改变事件
        /// </summary>
        public event OnControllingFunctionItemChangedEventHandler OnControllingFunctionItemChanged = null;
        /// <summary>
        /// Raised through TriggerOnControllingFunctionItemChangedEvent with the new range item.
        /// </summary>
        public delegate void OnControllingFunctionItemChangedEventHandler(ControlBoard sender, PressureFunctionalItem theNewFuncItem);
        /// <summary>
        /// 控压状态改变事件
        /// </summary>
        public event OnControllingStatusChangedEventHandler OnControllingStatusChanged = null;
        /// <summary>
        /// Raised through TriggerOnControllingStatusChangedEvent; Status itself is not changed by
        /// raising it.
        /// </summary>
        public delegate void OnControllingStatusChangedEventHandler(ControlBoard sender, IXVOTRA.Common.Enum.ControllerRunningStatus status);
        /// <summary>
        /// 数据更新后事件
        /// </summary>
        public Action<ControlBoard> OnLivedataUpdating = null;
        /// <summary>
        /// 使用控制器的Tare功能函数
        /// </summary>
        public Func<ControlBoard, bool>? ExecuteZeroOffsetByTareFunc = null;

        /// <summary>
        /// Replaced by InternalSetControl only after its command succeeds, but replaced by SetVent
        /// before its vent command is sent.
        /// </summary>
        public VentSettings VentSetting { get; set; } = new VentSettings();

        /// <summary>
        /// Written by the daemon thread after each task function returns, including the failed
        /// result built when the function throws.
        /// </summary>
        public IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult LastControlTaskResult => _LastControlTaskResult;

        /// <summary>
        /// 控制任务队列中是否有任务
        /// </summary>
        public bool IsControlTaskRunning => _ControlTaskDataQueue.Count > 0;

        /// <summary>
        /// 是否正在执行控制任务
        /// </summary>
        public bool IsControlTaskState { get; private set; } = false;

        //ControlTask
        protected IXVOTRA.BLL.Controller.ControlTask.ControlTaskData StartNewControlTask(Func<ControlTask.ControlTaskData, IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult> execFunc)
        {
            // Returns null while any task is queued, even one that has not started yet, so callers
            // must check for null before waiting on the returned data.
            if (_ControlTaskDataQueue.Count > 0) return null;
            // Each task receives a fresh id from the generator together with the function the
            // daemon will run.
            ControlTask.ControlTaskData taskData = new ControlTask.ControlTaskData(ControlTask.ControlTaskIDGenerator.GetNext(), execFunc);
            // Enqueuing is all this method does; the daemon picks the entry up on its next loop
            // pass, within about 200 ms.
            _ControlTaskDataQueue.Enqueue(taskData);
            return taskData;
        }

        /// <summary>
        /// Cancels the head task and sets its wait event so that a function watching either can
        /// return early. It does not wait for the function, and the daemon stays blocked until the
        /// function really returns.
        /// </summary>
        public void StopCurrentControlTask()
        {
            // Removing the entry here makes the daemon's later reference check fail, so the daemon
            // does not dequeue a task that arrived after this one.
            if (_ControlTaskDataQueue.TryDequeue(out var taskData) && taskData != null)
            {
                taskData.CancellationTokenSource.Cancel();
                taskData.WaitEvent.Set();
            }
            // Cleared at once, even though the task function may still be running; the daemon's
            // status restore runs only while this flag is false.
            IsControlTaskState = false;
        }

        /// <summary>
        /// Can be called again after StopControlTaskDaemon, because that method nulls the thread
        /// reference and a new thread is then created here.
        /// </summary>
        protected void StartControlTaskDaemon()
        {
            _IsExitControlTaskDaemonThreadFlag = false;
            // Without this reset, an event left set by an earlier stop would make every 200 ms
            // wait return at once and the loop would spin.
            _ControlTaskWaitEvent.Reset();
            if (_ControlTaskDaemonThread == null)
            {
                _ControlTaskDaemonThread = new Thread(new ThreadStart(OnControlTaskRunning));
                // A background thread does not keep the process alive when the application exits.
                _ControlTaskDaemonThread.IsBackground = true;
                _ControlTaskDaemonThread.Priority = ThreadPriority.AboveNormal;
                _ControlTaskDaemonThread.Start();
            }
        }

        /// <summary>
        /// The order matters: the flag is raised first, then the wait is woken, then the current
        /// task is cancelled so the daemon can finish its blocking wait.
        /// </summary>
        protected void StopControlTaskDaemon()
        {
            _IsExitControlTaskDaemonThreadFlag = true;
            _ControlTaskWaitEvent.Set();
            StopCurrentControlTask();
            // Waits at most 200 ms; if the daemon is still blocked on a task result, the reference
            // is dropped anyway and that thread finishes on its own.
            _ControlTaskDaemonThread?.Join(200);
            _ControlTaskDaemonThread = null;
        }

        /// <summary>
        /// Daemon loop: runs the head task, stores its result, restores the original status when
        /// idle, then sleeps up to 200 ms.
        /// </summary>
        void OnControlTaskRunning()
        {
            while (!_IsExitControlTaskDaemonThreadFlag)
            {
                // Peek rather than dequeue, so that during execution IsControlTaskRunning stays
                // true and StartNewControlTask refuses new tasks.
                if (_ControlTaskDataQueue.TryPeek(out var taskData))
                {
                    // Carries the result from the pool thread back to the daemon thread.
                    var tcs = new TaskCompletionSource<IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult>();
                    _ = Task.Run(() =>
                    {
                        // Set on the pool thread just before the function starts; the shown code
                        // clears it only in StopCurrentControlTask.
                        IsControlTaskState = true;
                        IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult r;
                        try
                        {
                            // The function receives its own task data, so it can watch the
                            // cancellation token and wait event that StopCurrentControlTask
                            // signals.
                            r = taskData.ExecuteFunc.Invoke(taskData);
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and turned into a failed result, so the
                            // daemon never sees it and keeps looping.
                            LogHelper.Info(ex.ToString());
                            r = new IXVOTRA.BLL.Controller.ControlTask.ControlTaskResult(taskData.TaskId, XResult.Failed_By_Execute);
                        }
                        tcs.SetResult(r);
                    });
                    // Blocks this daemon thread until the task's function returns. No other queued
                    // task and no status restore runs meanwhile. If the function throws, a failed
                    // result is stored.
                    _LastControlTaskResult = tcs.Task.Result;
                    // Dequeue happens only after the result is stored. If StopCurrentControlTask
                    // already removed the entry, the head is no longer this task and nothing is
                    // removed.
                    if (_ControlTaskDataQueue.TryPeek(out var headTaskData) && ReferenceEquals(headTaskData, taskData))
                    {
                        // The removed entry is discarded; its result has already been stored in
                        // _LastControlTaskResult.
                        _ = _ControlTaskDataQueue.TryDequeue(out var removeTaskData);
                    }
                }

                //控制结束
                if (!IsControlTaskState)
                {
                    // Puts Status_Original and ControlExecutingProgress_Original back on every
                    // pass while no task is executing, so a status set through
                    // SetControlRunningStatus lasts at most about 200 ms in that state.
                    SetControlRunningStatus(Status_Original, ControlExecutingProgress_Original);
                }

                // Sleeps 200 ms between passes unless StopControlTaskDaemon signals the event
                // first.
                _ControlTaskWaitEvent.WaitOne(200);
            }
        }
        #endregion

        #region static

        /// <summary>
        /// 仪器连接状态改变事件, 用于切换图标
        /// </summary>
        public static event Action<ControlBoard, BoardConnectionStatus>? OnControlBoardConnectionStatusChanged = null;




        /// <summary>
        /// Created on first CommClient access with 115200 baud, no parity, 8 data bits and 1 stop
        /// bit; static, so it is shared by every ControlBoard instance.
        /// </summary>
        static Lazy<XSerialClient> _LazyCommClient = new(() =>
                                                       new XSerialClient(COMPortName, 115200, Parity.None, 8, StopBits.One));



        /// <summary>
        /// First access builds the client but does not open the port; the static helpers open it
        /// themselves when IsOpen is false.
        /// </summary>
        public static ICommClient CommClient => _LazyCommClient.Value;
        #endregion

        #region Readonly Props
        public XVersion FirmwareVersion => Feature.FirmwareVersion;
        public XHardwareVersion HardwareVersion => Feature.HardwareVersion;

        /// <summary>
        /// Assigning the current value again does nothing, so the static event fires only on real
        /// transitions.
        /// </summary>
        public BoardConnectionStatus ConnectionStatus
        {
            get => _ConnectionStatus;
            protected set
            {
                if (_ConnectionStatus != value)
                {
                    _ConnectionStatus = value;
                    OnControlBoardConnectionStatusChanged?.Invoke(this, _ConnectionStatus);
                }
            }
        }

        /// <summary>
        /// Reports 1 for a liquid controller whatever was stored; otherwise it returns the stored 0
        /// or 1.
        /// </summary>
        public int LiveDataRunningMode
        {
            get => IsLiquidControl ? 1 : _LiveRunningMode;

            set
            {
                // Values outside 0..1 are silently ignored and the old mode stays.
                if (value >= 0 && value <= 1) { _LiveRunningMode = value; }
            }
        }

        /// <summary>
        /// 主机状态
        /// </summary>
        public ControllerRunningStatus Status_Original
        {
            // Read by the control task daemon whenever no task is executing.
            get => _Status_Original;
            protected set
            {
                _Status_Original = value;
            }
        }

        /// <summary>
        /// Mirrors ControlAbnormal.IsControlAble; GetControlAbnormalResult uses it to block control
        /// commands.
        /// </summary>
        public bool Controlable
        {
            get
            {
                var result = ControlAbnormal.IsControlAble;
                if (result)
                {
                    return true;
                }
                return false;

            }
        }
        #endregion

        #region Protect flags

        /// <summary>
        /// 表前门是否开启
        /// </summary>
        public bool IsFrontDoorOpened
        {
            // Reads the debounced state; OnFrontDoorDamping decides when it changes.
            get => _IsFrontDoorOpened;
            // The setter keeps the two door events opposite, resetting the old one before setting
            // the new one so that a waiter never sees both set.
            protected set
            {
                if (_IsFrontDoorOpened != value)
                {
                    _IsFrontDoorOpened = value;
                    if (_IsFrontDoorOpened)
                    {
                        FrontDoor_Event_Closed.Reset();
                        FrontDoor_Event_Opened.Set();
                    }
                    else
                    {
                        FrontDoor_Event_Opened.Reset();
                        FrontDoor_Event_Closed.Set();
                    }
                }
            }
        }

        /// <summary>
        /// With no Feature, the damping is 0 ms, so OnFrontDoorDamping commits a state on the
        /// second identical sample.
        /// </summary>
        protected int FrontDoor_DampingWithMilliseconds => Feature != null ? Feature.FrontDoor_DampingWithMilliseconds : 0;

        /// <summary>
        /// With no Feature, door checking stays enabled.
        /// </summary>
        protected bool FrontDoor_CheckEnable => Feature != null ? Feature.FrontDoor_CheckEnable : true;

        /// <summary>
        /// Base default reports no over-range supply pressure; derived boards can override it.
        /// </summary>
        public virtual bool IsPositiveSupplyPressureOverRange => false;
        public virtual bool IsVaccumSupplyPressureOverRange => false;

        /// <summary>
        /// Pressure values derived by subclasses from board data; this class only exposes them.
        /// </summary>
        public double FinalPressure_kPa { get; protected set; }
        public double HeightCorrectedPressure_kPa { get; protected set; }
        public double TaredPressure_kPa { get; protected set; }

        public double FilteredPressure_kPa { get; protected set; }

        public double FilteredPressure_kPa_G { get; protected set; }



        #endregion

        #region Constructor
        /// <summary>
        /// Protected, so only derived boards can create instances.
        /// </summary>
        protected ControlBoard()
        {
        }

        #endregion

        #region virtual  & abstract
        /// <summary>
        /// Base initialisation does nothing and reports success.
        /// </summary>
        public virtual bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Base uninitialisation does nothing and reports false.
        /// </summary>
        public virtual bool UnInitialize()
        {
            return false;
        }

        /// <summary>
        /// 设置外部信号量控制状态的结果
        /// </summary>
        /// <param name="status">控压状态</param>
        /// <param name="executingProgress">执行进度</param>
        protected void SetControlRunningStatus(ControllerRunningStatus status, int executingProgress)
        {
            // Status and progress are written as a pair; the daemon later overwrites both with the
            // original values when no task is executing.
            Status = status;
            ControlExecutingProgress = executingProgress;
        }

        /// <summary>
        /// Tries to reach the board at Address and returns true only when the firmware version
        /// could be read; on any exception, false is returned with the defaults set at the start.
        /// </summary>
        public static bool CheckConnection(out XVersion swVersion, out string sn)
        {
            swVersion = XVersion.Default;
            sn = string.Empty;

            var client = CommClient;
            var cppiDispatcher = new iCppiDispatcher(client);
            if (!client.IsOpen)
            {
                // The result of Connect is ignored here, unlike in GetVersions; the firmware query
                // alone then decides the return value.
                client.Connect();
            }
            try
            {
                if (CppiCommands.GetFirmwareVersion(cppiDispatcher, Address, out swVersion))
                {
                    // The serial number result is ignored: sn may stay empty while the method
                    // still returns true.
                    CppiCommands.GetSerialNumber(cppiDispatcher, Address, out sn);
                    return true;
                }
            }
            catch
            {
            }
            finally
            {
            }
            return false;
        }

        /// <summary>
        /// Opens the shared port when needed and reads firmware and hardware versions, then the
        /// extended firmware text; exceptions give false.
        /// </summary>
        public static bool GetVersions(out XVersion firmwareVersion, out XHardwareVersion hardwareVersion,
                                        out string firmwareCrcCheck, out string firmwareBuildTimeStr)
        {
            firmwareVersion = XVersion.Default;
            hardwareVersion = XHardwareVersion.Default;
            firmwareCrcCheck = string.Empty;
            firmwareBuildTimeStr = string.Empty;

            var client = CommClient;
            var cppiDispatcher = new iCppiDispatcher(client);
            if (!client.IsOpen)
            {
                // Unlike CheckConnection, a failed connect returns false at once, leaving all
                // outputs at their defaults.
                if (!client.Connect()) return false;
            }
            try
            {
                // Both queries must succeed; if the firmware query fails, the hardware query is
                // never sent.
                if (CppiCommands.GetFirmwareVersion(cppiDispatcher, Address, out firmwareVersion) &&
                CppiCommands.GetHardwareVersion(cppiDispatcher, Address, out hardwareVersion))
                {
                    XVersion verEx;
                    // The extended version is thrown away and its return value ignored, so CRC and
                    // build time can stay empty while the method returns true.
                    GetFirmwareVersionEx(cppiDispatcher, out verEx, out firmwareCrcCheck, out firmwareBuildTimeStr);

                    return true;
                }
            }
            catch
            {
            }
            finally
            {
            }
            return false;
        }

        /// <summary>
        /// Sends one telegram and splits the ASCII reply at the marker "CRC=". For the reply "V1.0
        /// CRC=ab12 build7", Text becomes "V1.0", crcCheck "AB12" and buildTimeStr "build7".
        /// </summary>
        public static bool GetFirmwareVersionEx(iCppiDispatcher dispatcher, out XVersion firmwareVer, out string crcCheck, out string buildTimeStr)
        {
            firmwareVer = new();
            crcCheck = "";
            buildTimeStr = "";
            // The cast yields null if the response is not an iCppiTelegram; IsStatusOk then
            // decides whether the reply is used.
            var rsp = dispatcher.Execute(new iCppiTelegram(Address, 6, new byte[] { 7 })) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(rsp))
            {
                // Only the first Length bytes of the block are decoded.
                var txt = Encoding.ASCII.GetString(rsp.Block, 0, (int)rsp.Length);
                LogHelper.Info(txt);
                if (!string.IsNullOrEmpty(txt))
                {
                    // Padding NUL, carriage return and line feed characters are stripped from both
                    // ends before searching.
                    txt = txt.Trim('\0', '\r', '\n');

                    var symbols = @"CRC=";

                    var idx = txt.IndexOf(symbols);
                    // The marker must appear after at least one character; when it is absent or at
                    // position 0, all outputs stay empty, yet true is still returned.
                    if (idx > 0)
                    {
                        firmwareVer.Text = txt[..idx].Trim();
                        var symbolsLength = symbols.Length;
                        var partTxt = txt[(idx + symbolsLength)..];
                        var spaceIdx = partTxt.IndexOf(' ');
                        // A space found after the marker separates the CRC text from the build
                        // time; only the CRC is upper-cased.
                        if (spaceIdx > 0)
                        {
                            crcCheck = partTxt[..spaceIdx].Trim().ToUpper();
                            buildTimeStr = partTxt[(spaceIdx + 1)..].Trim();
                        }
                        else
                        {
                            // Without a space, the whole remainder becomes the CRC, neither
                            // trimmed nor upper-cased.
                            crcCheck = partTxt;
                        }
                    }
                }
                // True means the board answered with an OK status, not that the text was parsed.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 量程自动模式或手动模式
        /// </summary>
        public virtual RangeSelectionMode RangeSelectionMode { get; set; }


        /// <summary>
        /// Sends a caller-built telegram given as Base64 and returns the raw response telegram, or
        /// null when the message is empty, the status is not OK or the reply block is empty.
        /// </summary>
        public byte[]? TransparentBoard(string message)
        {
            if (!string.IsNullOrEmpty(message) && CommClient is not null)
            {
                var cppiDispatcher = new iCppiDispatcher(CommClient);
                // Convert.FromBase64String throws FormatException for invalid Base64, and this
                // method does not catch it.
                var txBlock = Convert.FromBase64String(message);
                var result = cppiDispatcher.Execute(new iCppiTelegram(txBlock))
                                            as iCppiTelegram;
                if (iCppiTelegram.IsStatusOk(result) && result.Block.Length > 0)
                {
                    // Returns the whole response telegram, not only its data block.
                    return result.Telegram;
                }
            }
            return null;
        }

        #endregion
       

        #region PM Filter settings
        /// <summary>
        /// Null until a derived class fills it; SetPMFilter then does nothing.
        /// </summary>
        protected Dictionary<BoardFilterPMType, Filter>? PMFilterDic { get; set; }

        /// <summary>
        /// 内部/外部/ATM仪器的软件滤波时间设置:seconds为0时表示连接的仪器不存在  
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="seconds"></param>
        public void SetPMFilter(bool enable, int seconds)
        {
            // The same first-order setting and enable flag go to every filter in the dictionary,
            // internal, external and ATM alike.
            if (PMFilterDic != null)
            {
                foreach (var filterKv in PMFilterDic)
                {
                    // seconds is passed as the last filter argument; the summary above gives the
                    // meaning of 0.
                    filterKv.Value.SetConfig(Obdalio.Business.ProcessFunctions.FilterType.First_Order, double.NaN, 1, seconds);
                    filterKv.Value.Enable = enable;
                }
            }
        }
        #endregion

        #region 仪器诊断判定相关
        /// <summary>
        /// 执行判稳定计算
        /// </summary>
        protected void OnStabilizing()
        {

            // Reads the current controlling module; its range drives the vent stability band.
            PressureModule pm = ControllingModule;
            var pType = pm.Channel.PType;
            var pUnit = pm.Channel.PUnit;
            // Only Control and Vent statuses are judged; any other status clears both stability
            // flags.
            var isControlingPType = Status == ControllerRunningStatus.Control;
            var isVentingPType = Status == ControllerRunningStatus.Vent;

            // Previous flags kept so that the stability prompt sounds only on a false-to-true
            // transition.
            bool oldConventStable = IsControllingStabled;
            bool oldVentStable = IsVentingStabled;

            var theLiveData = BoardLiveData;
            if (isControlingPType)
            {
                // Judged against the nominal target that InternalSetControl stored in
                // TargetParams, using the band set by SetControlStabilityConfig.
                IsControllingStabled = ControllingStability.IsTargetArrived(TargetParams.NominalTargetPressure_kPa);
                IsVentingStabled = false;
            }
            else if (isVentingPType)
            {
                // Vent band comes from the largest absolute value of the selected range's inner
                // range, converted to kPa.
                TRange Range = (TRange)pm.Channel.SelectedPressureFunctionalItem.InnerRange;
                double maxPress_kPa = Obdalio.Core.PressureUnit.ConverttoKPa(Range.MaxAbsValue, pm.Channel.SelectedPressureFunctionalItem.InnerRange.PUnit);
                // For example, a 700 kPa range gives 700 × 0.0005 = 0.35 kPa.
                double venting_delta = maxPress_kPa * STABILIZING_VENT_DELTA_FS;
                //验证所需求的排空稳定判断:用于绝压模块排空时的抖动过大无法判稳定问题
                venting_delta = System.Math.Abs(venting_delta).IsLess(0.00005) ? 0.00005 : System.Math.Abs(venting_delta);
                // Judged against 0 using the band computed above, floored at 0.00005 kPa: a 0.05
                // kPa range would give 0.000025 and is raised to 0.00005.
                IsVentingStabled = VentingStability.IsTargetArrived(0d, venting_delta);
                IsControllingStabled = false;
            }
            else
            {
                // Neither control nor vent: both stable flags are cleared, so the next stable
                // state sounds the prompt again.
                IsControllingStabled = false;
                IsVentingStabled = false;
            }

            //达标时打开提示
            if (IsControllingStabled && (oldConventStable != IsControllingStabled))
            {
                // Sounds only on the transition into stable control, not on each stable pass.
                SoundManager.StabilityPrompt();
            }

            if (IsVentingStabled && (oldVentStable != IsVentingStabled))
            {
                SoundManager.StabilityPrompt();
            }

            #region Vent 变 Measure
            // Vent-to-measure conversion applies only to liquid boards that are venting stably
            // with the feature enabled; any other pass restarts the dwell clock.
            if (IsLiquidControl && isVentingPType && IsVentingStabled && VentConvertMeasure_Enable)
            {
                ////驻留时间达标
                if (System.Environment.TickCount64 - ventStabledTick > VentConvertMeasure_DwellSeconds * 1000)
                {
                    // ventStabledTick is not reset here, so the request repeats on later passes
                    // until one of the conditions above stops holding.
                    SetMeasure();
                }
            }
            else
            {
                // Restarting the clock here means a single unstable pass sets the dwell count back
                // to zero.
                ventStabledTick = System.Environment.TickCount64;
            }
            #endregion

        }

        #endregion

        #region 控压相关属性
        /// <summary>
        /// 压力变化率计算器实例
        /// </summary>
        public PressureChangeRateCalculator PressureChangeRateCalculator
        {
            // Initially built with placeholder arguments; StartPressureChangeCalculatorUpdateTimer
            // replaces it.
            get => _PressureChangeRateCalculator;
            protected set => _PressureChangeRateCalculator = value;
        }

        /// <summary>
        /// 实时值变化定时更新压力变化率计算器的实例的Timer
        /// </summary>
        Timer _PressureChangeCalculatorUpdateTimer = null;

        /// <summary>
        /// Builds a fresh calculator with 120000 and the 500 ms tick, then starts a periodic timer
        /// that feeds it from live data.
        /// </summary>
        protected void StartPressureChangeCalculatorUpdateTimer()
        {
            var tick = 500;//ms 统一此速度，不要放快，放慢可以
            PressureChangeRateCalculator = new PressureChangeRateCalculator((120) * 1000, tick);
            // The timer is created and started only once; later calls just replace the calculator.
            if (_PressureChangeCalculatorUpdateTimer == null)
            {
                _PressureChangeCalculatorUpdateTimer = new Timer(UpdatePressureChangeCalculator);
                // First update at once, then every 500 ms.
                _PressureChangeCalculatorUpdateTimer.Change(0, tick);
            }
        }
        protected void StopPressureChangeCalculatorUpdateTimer()
        {
            // Stops further ticks; the timer object is kept.
            _PressureChangeCalculatorUpdateTimer?.Change(-1, -1);
        }
        /// <summary>
        /// Starts at -1, so the first update always resets the calculator.
        /// </summary>
        Obdalio.Core.PressureType _LastPressureType = (Obdalio.Core.PressureType)(-1);
        /// <summary>
        /// Runs on a thread-pool timer thread every tick; the calculator restarts whenever the
        /// controlling pressure type changes, so readings of different types are never mixed.
        /// </summary>
        protected void UpdatePressureChangeCalculator(object? state)
        {
            var theLiveData = BoardLiveData;
            if (_LastPressureType != theLiveData.ControllingPressureType)
            {
                PressureChangeRateCalculator.Reset();
                _LastPressureType = theLiveData.ControllingPressureType;
            }
            // Live pressure is added as float together with the current control status.
            PressureChangeRateCalculator.AddPressureKpa((float)theLiveData.Pressure_kPa, theLiveData.ControlStatus);
        }


        /// <summary>
        /// Last raw door sample seen by OnFrontDoorDamping.
        /// </summary>
        bool _LastFrontDoorOpened = false;

        /// <summary>
        /// 0 means no sample has been recorded yet; otherwise it holds the tick count of the last
        /// raw change or commit.
        /// </summary>
        long _LastFrontDoorStatusRecordTickCount = 0;
        /// <summary>
        /// Debounces the raw door signal. With 500 ms damping, samples reading open at 0, 300 and
        /// 600 ms commit open at 600 ms; a closed sample at 300 ms would restart timing from 300
        /// ms.
        /// </summary>
        protected void OnFrontDoorDamping(bool theLatestFrontDoorOpened)
        {
            if (FrontDoor_CheckEnable)
            {
                if (_LastFrontDoorStatusRecordTickCount == 0)
                {
                    // The first sample only records the state and time; nothing is committed yet.
                    _LastFrontDoorOpened = theLatestFrontDoorOpened;
                    _LastFrontDoorStatusRecordTickCount = System.Environment.TickCount64;
                }
                else
                {
                    if (_LastFrontDoorOpened != theLatestFrontDoorOpened)
                    {
                        // A raw change restarts the damping period without touching the debounced
                        // state.
                        _LastFrontDoorOpened = theLatestFrontDoorOpened;
                        _LastFrontDoorStatusRecordTickCount = System.Environment.TickCount64;
                    }
                    else
                    {
                        // Still inside the damping window: nothing happens.
                        if (_LastFrontDoorStatusRecordTickCount + FrontDoor_DampingWithMilliseconds > Environment.TickCount64)
                        {
                        }
                        else
                        {
                            // Committed after the window; timing restarts, so the same state is
                            // committed again once each window.
                            IsFrontDoorOpened = _LastFrontDoorOpened;
                            _LastFrontDoorStatusRecordTickCount = System.Environment.TickCount64;
                        }
                    }
                }
            }
            else
            {
                // With checking disabled, the door is forced to closed.
                if (IsFrontDoorOpened) IsFrontDoorOpened = false;
            }
        }

        protected void TriggerOnPressureModuleStatusChangedEvent(PressureModule pm, bool isInternalModule, bool isOnline)
        {
            // Module configuration is loaded before status subscribers run, so they see a
            // configured module; offline modules skip loading.
            if (isOnline)
                PressureModuleConfigLoadingHandle?.Invoke(pm, this);
            OnPressureModuleStatusChanged?.Invoke(this, pm, isInternalModule, isOnline);
        }

        protected void TriggerOnATMModuleStatusChangedEvent(PressureModule atm, bool isOnline)
        {
            // Same order as for pressure modules: config loading first, then the ATM status event.
            if (isOnline) PressureModuleConfigLoadingHandle?.Invoke(atm, this);
            OnATMModuleStatusChanged?.Invoke(this, atm, isOnline);
        }

        protected void TriggerOnControlableModulesChangedEvent(TelveriaPressureModule pm, bool isAdd)
        {
            OnControlableModulesChanged?.Invoke(this, pm, isAdd);
        }

        /// <summary>
        /// Adds a module only once; a duplicate add raises no event.
        /// </summary>
        protected void AddControlableModule(TelveriaPressureModule pm)
        {
            if (!_ControllableModules.Contains(pm))
            {
                _ControllableModules.Add(pm);
                TriggerOnControlableModulesChangedEvent(pm, true);
            }
        }

        /// <summary>
        /// Removes the module only when present, then raises the event with isAdd false.
        /// </summary>
        protected void RemoveControlableModule(TelveriaPressureModule pm)
        {
            if (_ControllableModules.Contains(pm))
            {
                _ControllableModules.Remove(pm);
                TriggerOnControlableModulesChangedEvent(pm, false);
            }
        }

        /// <summary>
        /// Thin raiser used by derived classes around a change of the controlling module.
        /// </summary>
        protected void TriggerOnControlModuleChangingEvent(bool isFinished)
        {
            OnControlModuleChanging?.Invoke(this, isFinished);
        }

        /// <summary>
        /// Thin raiser for a new controlling range item; setting ControllingFunctionItem does not
        /// call it.
        /// </summary>
        protected void TriggerOnControllingFunctionItemChangedEvent(PressureFunctionalItem theNewFuncItem)
        {
            OnControllingFunctionItemChanged?.Invoke(this, theNewFuncItem);
        }

        /// <summary>
        /// Raises the status event without changing Status.
        /// </summary>
        protected void TriggerOnControllingStatusChangedEvent(ControllerRunningStatus status)
        {
            OnControllingStatusChanged?.Invoke(this, status);
        }

        #endregion

        #region 设置仪器

        /// <summary>
        /// 读取序列号: 仪器序列号,即转子流量计的序列号
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool GetSerialNumber(out string sn)
        {
            var result = false;
            if (ControlCommands.Commands.GetSerialNumber(out sn))
            {
                SerialNumber = sn;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 设置序列号： 仪器序列号,即转子流量计的序列号
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool SetSerialNumber(string sn)
        {
            // Writes the serial number to the board and caches it only when the command succeeds.
            var result = false;
            if (ControlCommands.Commands.SetSerialNumber(sn))
            {
                SerialNumber = sn;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Null means the board may be controlled; otherwise it returns the abnormal state's last
        /// result for the caller to hand back.
        /// </summary>
        protected XResult? GetControlAbnormalResult()
        {
            if (!Controlable)//在控压之前检查下是否有异常
            {
                var theResult = ControlAbnormal.GetLastResult();                
                return theResult;
            }
            return null;
        }

        /// <summary>
        /// Public entry point: an executing control task is cancelled first, then the target is
        /// applied; InternalSetControl skips that cancellation.
        /// </summary>
        public XResult SetControl(TargetSettings targetSetting, VentSettings ventSettingParam)
        {
            //正在执行控制任务时，先要停止当前任务
            if (IsControlTaskState)
            {
                StopCurrentControlTask();
            }
            return InternalSetControl(targetSetting, ventSettingParam);
        }
        /// <summary>
        /// 执行行控压
        /// </summary>
        /// <param name="targetSetting"></param>
        /// <param name="ventSettingParam"></param>
        /// <returns></returns>
        protected XResult InternalSetControl(TargetSettings targetSetting, VentSettings ventSettingParam)
        {
            // An abnormal board returns its stored result at once, and no command is sent.
            var theResult = GetControlAbnormalResult();
            if (theResult != null)
            {
                return theResult;
            }           
            var zcCtrlStrategy = targetSetting.ZeroPointCtrlStrategy;

            var isOk = true;
            // A gauge target of zero with the VentToZero strategy vents instead of controlling.
            // Rounding to 14 decimals lets a residue such as 1e-16 count as zero.
            if (Math.Round(targetSetting.InternalTargetPressure_kPa, 14).IsEqual(0) && PressureType == PressureType.Gauge && zcCtrlStrategy == ZeroPointControlStrategy.VentToZero)
            {
                // When IsStartControl is false, no command is sent, isOk stays true and only the
                // stored target is updated.
                if (targetSetting.IsStartControl)
                {
                    isOk = ControlCommands.SetToVent(ventSettingParam);
                }
            }
            else
            {
                if (targetSetting.IsStartControl)
                {
                    // Target and slew rate are sent as float kPa and kPa per second.
                    isOk = ControlCommands.SetToControl((float)targetSetting.InternalTargetPressure_kPa, (float)(targetSetting.ControlSlewRate.SlewRate_kPa_sec_ForControlCommand));
                }
            }

            // Target parameters and vent settings change only after a successful command, so a
            // failed command leaves the earlier target in place.
            if (isOk)
            {
                TargetParams.UpdateNominalPressure(targetSetting.NominalTargetPressureUnit, targetSetting.NominalTargetPressure);
                TargetParams.PType = PressureTypeFromControlSettingParams;
                TargetParams.InternalTargetPressure_KPa = targetSetting.InternalTargetPressure_kPa;
                TargetParams.TargetSettings = targetSetting;

                VentSetting = ventSettingParam;
            }

            // Any command failure becomes Failed_By_Execute.
            return isOk ? XResult.Success : XResult.Failed_By_Execute;
        }


        /// <summary>
        /// 设置量测
        /// </summary>
        /// <returns></returns>
        public bool SetMeasure()
        {
            //正在执行控制任务时，先要停止当前任务
            if (IsControlTaskState)
            {
                // A running control task is cancelled before measure mode is requested, so the
                // task cannot override it.
                StopCurrentControlTask();
            }
            // Result of the measure command only; no target parameters change.
            return ControlCommands.SetToMeasure();
        }

        /// <summary>
        /// 设置排空
        /// </summary>
        /// <param name="ventSetting"></param>
        /// <returns></returns>
        public bool SetVent(VentSettings ventSetting)
        {
            //正在执行控制任务时，先要停止当前任务
            if (IsControlTaskState)
            {
                // The running task is cancelled first, as in SetControl.
                StopCurrentControlTask();
            }
            // Target parameters are reset to vent before the command result is known, unlike in
            // InternalSetControl.
            TargetParams.PType = PressureTypeFromControlSettingParams;
            // The vent target is built from the liquid flag, the current range item and the
            // atmosphere from GetAtmosphere_kPa_Abs.
            TargetParams.ResetToVent(IsLiquidControl, ControllingFunctionItem, GetAtmosphere_kPa_Abs());
            VentSetting = ventSetting;
            // Sends the settings just stored in VentSetting.
            return ControlCommands.SetToVent(VentSetting);
        }
        /// <summary>
        /// 设置排气
        /// </summary>
        /// <returns></returns>
        public bool SetExhaust()
        {
            // Unlike measure, vent and control, exhaust does not cancel a running control task.
            return ControlCommands.SetToExhaust();
        }

        /// <summary>
        /// 切换可控量程Module
        /// </summary>
        /// <param name="isAuto"></param>
        /// <param name="pFuncItem"></param>
        /// <param name="ventSettings"></param>
        /// <returns></returns>
        public virtual bool SetControllingModuleRange(bool isAuto, PressureFunctionalItem pFuncItem, VentSettings ventSettings)
        {
            // Base boards cannot switch the range module; derived boards override this.
            return false;
        }

        /// <summary>
        /// Base default returns zero limits and false, meaning no range was read.
        /// </summary>
        public virtual bool GetControllerPressureRange(out float lower_KPa_A, out float upper_KPa_A, out byte controlParameter)
        {
            lower_KPa_A = 0;
            upper_KPa_A = 0;
            controlParameter = 0;
            return false;
        }
        /// <summary>
        /// Base default reports failure without sending anything.
        /// </summary>
        public virtual bool SetControllerPressureRange(float lower_KPa_A, float upper_KPa_A, byte controlParameter)
        {
            return false;
        }
        #endregion

        #region 仪器模块相关

        /// <summary>
        /// 控压仪器正在使用可控通道的模块列表,只读集合
        /// </summary>
        public IReadOnlyCollection<TelveriaPressureModule> ControllableModules => _ControllableModules;



        /// <summary>
        /// 当前控压的模块
        /// </summary>
        public TelveriaPressureModule ControllingModule
        {
            // Reads the module currently used for control; it starts as the placeholder module.
            get => _ControllingModule;
            protected set
            {
                // Only a different module is stored; no event is raised here.
                if (_ControllingModule != value)
                {
                    _ControllingModule = value;
                }
            }
        }

        /// <summary>
        /// 当前控压的模块的量程
        /// </summary>
        public PressureFunctionalItem ControllingFunctionItem
        {
            get
            {
                // Always the range selected on the controlling module's channel.
                return ControllingModule.Channel.SelectedPressureFunctionalItem;
            }
            protected set
            {
                // Applies the item to the channel only when it differs from the selected one.
                if (value != ControllingModule.Channel.SelectedPressureFunctionalItem)
                {
                    ControllingModule.Channel.SetFunctionalItem(value);
                }
            }
        }

        /// <summary>
        /// ControllableModules exposes this bag read-only; changes go through AddControlableModule
        /// and RemoveControlableModule.
        /// </summary>
        private readonly ConcurrentBag<TelveriaPressureModule> _ControllableModules = new ConcurrentBag<TelveriaPressureModule>();

        /// <summary>
        /// Placeholder so ControllingModule is never null before a derived class assigns a real
        /// module.
        /// </summary>
        TelveriaPressureModule _ControllingModule = new TelveriaPressureModule("Empty", false, AutoRangeType.OnlyForBPM);

        /// <summary>
        /// Capacities 4 and 2 are only initial sizes; the lists can grow.
        /// </summary>
        protected List<TelveriaPressureModule> _InternalModules = new List<TelveriaPressureModule>(4);
        protected List<TelveriaPressureModule> _ExternalModules = new List<TelveriaPressureModule>(2);

        /// <summary>
        /// Compares the controlling module's bus address with the fixed high and low internal
        /// addresses.
        /// </summary>
        public bool IsHighControllingModule => ControllingModule.PMCommParams.Address == PressureModuleCommParams.ADDR_HIGH;
        public bool IsLowControllingModule => ControllingModule.PMCommParams.Address == PressureModuleCommParams.ADDR_LOW;
        /// <summary>
        /// 内部模块列表,且受硬件支持的列表
        /// ApplicationConfig的会通过SetDeviceFeature进行过滤
        /// 不再受配置文件中的启用状态过滤
        /// </summary>
        public IReadOnlyList<TelveriaPressureModule> InternalModules => _InternalModules;
        /// <summary>
        /// 外部模块列表,且受硬件支持的列表
        /// ApplicationConfig的会通过SetDeviceFeature进行过滤
        /// 不再受配置文件中的启用状态过滤
        /// </summary>
        public IReadOnlyList<TelveriaPressureModule> ExternalModules => _ExternalModules;
        /// <summary>
        /// 是否有外部模块联机
        /// </summary>
        public bool IsExternalModuleOnline => _ExternalModules.Count > 0 && _ExternalModules[0].IsOnline;

        /// <summary>
        /// 获取大气压强：有接参考模块将返回模块的量程值或ATMPressure_kPa_ABS 测量值，用于设定正压零点，否则返回100kPa
        /// </summary>
        /// <returns>绝压单:kPa</returns>
        public double GetAtmosphere_kPa_Abs()
        {
            // Default 100 kPa is returned only when the ATM module is online but its reading is
            // NaN.
            var atm = 100d;
            var atmFuncItem = ATMRefModule?.Channel
                                             .SelectedPressureFunctionalItem;
            TPressureVar? pVar;
            // Uses the ATM reference reading when the module is online, has a selected range and
            // its reference variable is a TPressureVar; otherwise the board's BPM absolute
            // pressure is used.
            if (ATMRefModule?.IsOnline == true && atmFuncItem is not null
                && (pVar = atmFuncItem.VarMgr.Ref.PV as TPressureVar) is not null)
            {
                if (!double.IsNaN(pVar.Value_kPa)) atm = pVar.Value_kPa;
            }
            else
            {
                // With no usable ATM module, the board's own absolute pressure reading is
                // returned, NaN or not.
                atm = BoardLiveData.BPMPressure_kPa_Abs;
            }
            return atm;

        }

        /// <summary>
        /// 驱动器切换到指定的控压模块
        /// </summary>
        /// <param name="address">Address:129/130/131</param>
        public virtual TelveriaPressureModule? GetForwardModule(int address)
        {
            // ADDR_HIGH maps to internal index 0 and ADDR_LOW to index ADDR_LOW − ADDR_HIGH;
            // ADDR_EXT_HIGH maps to external index 0. Other addresses, or an index past the list
            // end, return null.
            var idx = 0;
            TelveriaPressureModule? theForwardModule = null;
            switch (address)
            {

                case PressureModuleCommParams.ADDR_HIGH:
                case PressureModuleCommParams.ADDR_LOW:
                    idx = address - PressureModuleCommParams.ADDR_HIGH;
                    if (idx < InternalModules.Count) theForwardModule = InternalModules[idx];
                    break;

                case PressureModuleCommParams.ADDR_EXT_HIGH:
                    idx = address - PressureModuleCommParams.ADDR_EXT_HIGH;
                    if (idx < ExternalModules.Count) theForwardModule = ExternalModules[idx];
                    break;
            }

            return theForwardModule;

        }

        /// <summary>
        /// Base default accepts the setting without doing anything.
        /// </summary>
        public virtual bool SetDeadBandSelfAdaptiveEnable(bool enable) { return true; }
        #endregion

        #region Stability functions

        /// <summary>
        /// Set only by OnStabilizing, and only while Status is Control.
        /// </summary>
        public bool IsControllingStabled { get; protected set; } = false;
        /// <summary>
        /// 控压稳定
        /// </summary>
        [SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]

        private Lazy<Stability> _LazyControlStability = new Lazy<Stability>(() =>
        {
            //60s 内,偏离35kPa以上时,就判定为不稳定
            var stabled = new Stability(PressureUnit.kPa);
            // Created lazily on first access to ControllingStability.
            stabled.Enable = true;
            stabled.SetConfig(StabilityType.First_Order, /*单边数值*/35, ControlStable_DwellSeconds_Max);
            return stabled;
        });


        /// <summary>
        /// Its configuration can be replaced at any time through SetControlStabilityConfig.
        /// </summary>
        public Stability ControllingStability => _LazyControlStability.Value;

        /// <summary>
        /// Set only by OnStabilizing, and only while Status is Vent.
        /// </summary>
        public bool IsVentingStabled { get; protected set; } = false;

        /// <summary>
        /// 排空稳定
        /// </summary>
        [SuppressMessage("Style", "IDE1006:命名样式", Justification = "<挂起>")]
        private Lazy<Stability> _LazyVentingStability = new Lazy<Stability>(() =>
        {
            var stabled = new Stability(PressureUnit.kPa);
            stabled.Enable = true;
            // Infinite configured band; OnStabilizing passes its own full-scale band on each
            // IsTargetArrived call, and only the 3 s dwell comes from here.
            stabled.SetConfig(StabilityType.First_Order, double.PositiveInfinity, 3);
            return stabled;
        });

        /// <summary>
        /// SetVentStabilityConfig changes only the dwell time and keeps the band infinite.
        /// </summary>
        public Stability VentingStability => _LazyVentingStability.Value;

        public void SetControlStabilityConfig(double stabilityValuekPaInSingleSide, int stabilityTimeSeconds)
        {
            // Uses the absolute value and floors it at 0.00005 kPa: -0.1 becomes 0.1, and 0.00001
            // becomes 0.00005.
            double stabilityValue = System.Math.Abs(stabilityValuekPaInSingleSide).IsLess(0.00005) ? 0.00005 : System.Math.Abs(stabilityValuekPaInSingleSide);
            ControllingStability.SetConfig(StabilityType.First_Order, stabilityValue, stabilityTimeSeconds);
        }

        public void SetVentStabilityConfig(int stabilityTimeSeconds)
        {
            // Only the dwell time can be set; the band stays infinite.
            VentingStability.SetConfig(StabilityType.First_Order, double.PositiveInfinity, stabilityTimeSeconds);
        }
        #endregion

        #region switch support

        /// <summary>
        /// Chooses how UpdateSwitchStatus reads the signal level; changing it resets that method's
        /// change detection.
        /// </summary>
        public SwitchCategory SwitchCategory { get; set; } = SwitchCategory.None;

        public SwitchActionData SwitchAction { get; } = new SwitchActionData();
        public SwitchStatus SwitchStatus { get; private set; }

        /// <summary>
        /// Last category seen by UpdateSwitchStatus, used to notice a category change.
        /// </summary>
        SwitchCategory _LastSwitchCategory = SwitchCategory.None;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="swSignalLevel">实际信号状态，高低开关用低电平表示，常开关用高电平表示</param>
        /// <returns></returns>
        protected bool UpdateSwitchStatus(int swSignalLevel)
        {
            // Returns true only when the decoded status differs from the previous one. A category
            // change returns false, so a new baseline is taken without reporting a false
            // transition.
            var hasCategoryChanged = false;
            var oldStatus = SwitchStatus;
            if (SwitchCategory != _LastSwitchCategory)
            {
                _LastSwitchCategory = SwitchCategory;
                hasCategoryChanged = true;
            }

            if(SwitchCategory == SwitchCategory.Normal_OC_Switch)
            {
                // Normal_OC_Switch: level 0 means Opened and any other level Closed; every other
                // category reads the opposite way.
                SwitchStatus = swSignalLevel == 0 ? SwitchStatus.Opened : SwitchStatus.Closed;
            }
            else
            {
                SwitchStatus = swSignalLevel == 0 ? SwitchStatus.Closed : SwitchStatus.Opened ;
            }
            // Treating the new value as the old one suppresses the change report after a category
            // switch.
            if (hasCategoryChanged) oldStatus = SwitchStatus;

            return oldStatus != SwitchStatus;
        }

        /// <summary>
        /// 内部使用，由子类从板卡数据读取数据后调用
        /// </summary>
        /// <param name="pFuncItem"></param>
        /// <param name="swStatus"></param>
        /// <param name="swValueType"></param>
        /// <param name="actionValue_kPa"></param>
        protected void UpdateSwitchActionData(PressureFunctionalItem pFuncItem, SwitchStatus swStatus, SwitchingValueType swValueType, double actionValue_kPa, PressureType pType)
        {
            // Starts from the raw action value; tare and height correction adjust this copy, and
            // both values are stored.
            var tmpValue = actionValue_kPa;
            TPressureRange? theRange = null;

            if (pFuncItem != null)
            {
                // A copy of the range is stored with the action value; with no range item, the
                // range stays null and no corrections apply.
                theRange = new TPressureRange(pFuncItem.PRange); 
                //如果有去皮
                var tareConfig = pFuncItem.FuncMgr.configHelper.GetTareConfig();
                if (tareConfig.Enable)
                {
                    // Tare comes first: 10 kPa with a 0.5 kPa tare gives 9.5 kPa before height
                    // correction.
                    tmpValue -= tareConfig.TareValue;
                }
                //如果有修法好
                var heightCorr_Config = pFuncItem.FuncMgr.configHelper.GetHeightCorrectionConfig();
                if (heightCorr_Config.Enable)
                {
                    //使用当前的mProcess参数计算出真实的参考值
                    var temperature = heightCorr_Config.TemperatureUnit as TemperatureUnit ??
                                                      TemperatureUnit.C;
                    // The configured temperature is converted to Celsius, and Celsius is assumed
                    // when no unit is set.
                    var temp_SI = TemperatureUnit.ConvertToCelsius(heightCorr_Config.TemperatureValue, temperature);

                    // A missing Atm variable passes NaN as the atmosphere.
                    var atmPV = pFuncItem.VarMgr["Atm"] as TPressureVar;
                    // Uses the board's PressureType property, while the pType argument only
                    // reaches SwitchAction.
                    tmpValue = HeightCorrection.CalculateHeightCorrection(IsLiquidControl, PressureType, tmpValue,
                                                                             heightCorr_Config.GetDensity_SI(),
                                                                             heightCorr_Config.GetGravity_SI(),
                                                                             heightCorr_Config.GetHeight_SI(),
                                                                             temp_SI,
                                                                             atmPV?.Value_kPa ?? double.NaN,
                                                                             PressureType != PressureType.Vacuum);
                }
            }

            // The status decides whether the closing or the opening action value is recorded.
            if (swStatus == SwitchStatus.Closed)
            {
                SwitchAction.SetClosedValue(pType, swValueType, tmpValue, actionValue_kPa, theRange);
            }
            else
            {
                SwitchAction.SetOpenValue(pType, swValueType, tmpValue, actionValue_kPa, theRange);
            }
        }

        #endregion
        //目标值 control_func.Target
        public TargetParams TargetParams { get; private set; } = new TargetParams() { NominalTargetPressure = 0, NominalTargetPressureUnit = PressureUnit.kPa };

        #region auto or manual zero support

        /// <summary>
        /// 使用仪器指令执行手动Zero
        /// </summary>
        /// <returns></returns>
        public bool Zero(double offset)
        {
            // Sends the module's own zero command with the given offset, bypassing the stability
            // checks.
            return ControllingModule.PMCommands.Zero(offset);
        }

        //设置判稳参数
        private Lazy<SharedStability> _LazyZeroSharedStability = new(() =>
        {
            // Holds two keyed entries, one for manual and one for auto zero; both are reconfigured
            // by range level in the checks below.
            var stability = new SharedStability();
            //手动清零：3秒内判稳
            stability.SetStability(SHAREDSTABILITY_KEY_MANUALZERO, StabilityType.First_Order, 0.002, ManualZero_Stable_DwellSeconds);
            //自动清零：10秒内判稳
            stability.SetStability(SHAREDSTABILITY_KEY_AUTOZERO, StabilityType.First_Order, 0.002, AutoZero_Stable_DwellSeconds);
            return stability;
        });

        /// <summary>
        /// Created on first access, together with its two default entries.
        /// </summary>
        protected SharedStability ZeroSharedStability => _LazyZeroSharedStability.Value;

        private const string SHAREDSTABILITY_KEY_MANUALZERO = "Stability_ManualZero";
        private const string SHAREDSTABILITY_KEY_AUTOZERO = "Stability_AutoZero";
        /// <summary>
        /// The auto zero timer first fires 5 s after OnAutoZeroing starts it and then every 5 s
        /// until a zero succeeds or the state is reset.
        /// </summary>
        private const int AutoZero_Timer_DelayMilliSeconds = 5000;
        private const int AutoZero_Timer_PeriodMilliSeconds = 5000;
        /// <summary>
        /// Dwell seconds for the auto zero stability entry.
        /// </summary>
        public const int AutoZero_Stable_DwellSeconds = 10;

        Stability? _AutoZeroStability = null;
        protected Stability AutoZeroStability
        {
            get
            {
                // Fetched from the shared stability on first access and cached after that.
                _AutoZeroStability ??= ZeroSharedStability[SHAREDSTABILITY_KEY_AUTOZERO];
                return _AutoZeroStability;
            }
        }

        bool _AutoZeroEnable = false;
        /// <summary>
        /// Only SetAutoZeroEnable changes it; OnAutoZeroing returns at once while it is false.
        /// </summary>
        public bool AutoZeroEnable { get => _AutoZeroEnable; private set => _AutoZeroEnable = value; }
        /// <summary>
        /// None, Doing or Done; moved by OnAutoZeroing and AutoZeroTimerTick.
        /// </summary>
        protected AutoZeroStatus AutoZeroState { get; set; } = AutoZeroStatus.None;
        /// <summary>
        /// Raised by AutoZeroTimerTick after each successful zero and never reset in this class.
        /// </summary>
        int _AutoZeroExecutedCount = 0;
        /// <summary>
        /// 自动清零执行的次数
        /// </summary>
        public int AutoZeroExecutedCount { get => _AutoZeroExecutedCount; private set => _AutoZeroExecutedCount = value; }

        /// <summary>
        /// AutoZeroEnable功能的管理函数
        /// </summary>
        /// <param name="enable"></param>
        public void SetAutoZeroEnable(bool enable)
        {
            // Also stops pending timer ticks if the timer exists.
            AutoZeroEnable = enable;
            if (_AutoZeroTimer != null)
                _AutoZeroTimer.Change(-1, -1);
        }

        /// <summary>
        /// 仪器处于待机模式时,计算压力判稳下完成的清零
        /// </summary>
        protected bool IsAutoZeroStabled(TelveriaPressureModule pm)
        {
            // True when the module's reading has stayed near zero. The band and the critical value
            // grow tenfold per range level: L4 gives a 2 band, a 0.2 critical value and a 10 s
            // dwell.
            var result = false;
            if (pm is null)
                return result;

            var pFuncItem = pm.Channel.SelectedPressureFunctionalItem;

            //AutoZero判稳的参数根据模块的量程等级动态确定
            double stableVal = 0;
            double stableCriticalVal = 0;
            switch (pFuncItem.InnerRange.RangeLevel)
            {
                case PressueRangeLevel.L2:
                    stableVal = 0.02;
                    stableCriticalVal = 0.002;
                    break;
                case PressueRangeLevel.L3:
                    stableVal = 0.2;
                    stableCriticalVal = 0.02;
                    break;
                case PressueRangeLevel.L4:
                    stableVal = 2;
                    stableCriticalVal = 0.2;
                    break;
                case PressueRangeLevel.L5:
                    stableVal = 20;
                    stableCriticalVal = 2;
                    break;
                case PressueRangeLevel.L6:
                    stableVal = 200;
                    stableCriticalVal = 20;
                    break;
                case PressueRangeLevel.L1:
                default:
                    stableVal = 0.002;
                    stableCriticalVal = 0.0002;
                    break;
            }

            // Reconfigures the shared entry on every call, so the critical value always follows
            // the current range level.
            ZeroSharedStability.SetStability(SHAREDSTABILITY_KEY_AUTOZERO, StabilityType.First_Order, stableCriticalVal, AutoZero_Stable_DwellSeconds); 
            // Stability is read only when the reading is within the band around 0; otherwise false
            // is returned.
            if (AutoZeroStability.IsTargetArrived(0d, stableVal))
            {
                result = AutoZeroStability.IsStabled;
            }
            return result;
        }

        /// <summary>
        /// State machine run by derived classes: None starts the timer once the condition holds,
        /// Doing falls back when the condition is lost, and Done waits until venting ends, so each
        /// venting period zeroes at most once.
        /// </summary>
        protected void OnAutoZeroing()
        {
            if (!AutoZeroEnable)
                return;
            switch (AutoZeroState)
            {
                case AutoZeroStatus.None:

                    if (IsAutoZeroConditionMatched)
                    {
                        AutoZeroState = AutoZeroStatus.Doing;
                        // The first zero attempt comes 5 s later and is repeated every 5 s.
                        AutoZeroTimer.Change(AutoZero_Timer_DelayMilliSeconds, AutoZero_Timer_PeriodMilliSeconds);
                    }
                    break;
                case AutoZeroStatus.Doing:
                    // Leaving the condition or leaving Vent stops the timer and returns to None,
                    // so a later stable vent starts again.
                    if (!IsAutoZeroConditionMatched || Status != ControllerRunningStatus.Vent)
                    {
                        AutoZeroTimer.Change(Timeout.Infinite, 0);
                        AutoZeroState = AutoZeroStatus.None;
                    }
                  
                    break;
                case AutoZeroStatus.Done:
                    // Done holds until the status leaves Vent; the timer is stopped again and the
                    // state returns to None.
                    if (Status != ControllerRunningStatus.Vent)
                    {
                        AutoZeroTimer.Change(Timeout.Infinite, 0);
                        AutoZeroState = AutoZeroStatus.None;
                    }

                    break;
            }
        }

        /// <summary>
        /// Venting, not vacuum, controlling module online and stable near zero. Evaluating it
        /// reconfigures the auto zero stability entry as a side effect.
        /// </summary>
        public virtual bool IsAutoZeroConditionMatched
        {
            get
            {
                return Status == ControllerRunningStatus.Vent
                    && BoardLiveData.ControllingPressureType != PressureType.Vacuum
                    && ControllingModule.IsOnline
                    && IsAutoZeroStabled(ControllingModule);
            }
        }


        private Timer _AutoZeroTimer = null;
        protected Timer AutoZeroTimer
        {
            get
            {
                // Created lazily and disabled; only OnAutoZeroing schedules it.
                _AutoZeroTimer ??= new Timer(AutoZeroTimerTick, null, Timeout.Infinite, 0);
                return _AutoZeroTimer;
            }
        }

        /// <summary>
        /// Runs on a timer thread and checks the condition again before zeroing. On success it
        /// stops the timer, marks Done and counts the zero.
        /// </summary>
        protected void AutoZeroTimerTick(object? state)
        {
            if (!IsAutoZeroConditionMatched) return;

            bool isZeroExecuted = false;
            //2024-08-28:打印出每个模块执行后的数值
            string moduleSN = string.Empty;//模块SN
            PressureUnit pUnit = PressureUnit.kPa;//当前单位
            // Module SN, value and unit are captured before each zero only for the log line.
            double pValue = double.NaN;//轮询的压力值

            //手动量程模式且非液体控压时，按高低模块分别执行
            if (RangeSelectionMode == RangeSelectionMode.Manual && !IsLiquidControl)
            {
                // With manual range on a gas board, a high controlling module zeroes only itself.
                if (IsHighControllingModule)
                {
                    moduleSN = ControllingModule.SN;
                    pValue = ControllingModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value;
                    pUnit = ControllingModule.Channel.PUnit;

                    if (ControllingModule.Channel.Zero(0))
                    {
                        isZeroExecuted = true;
                        LogHelper.Info($"AutoZero executed Success : {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")},{moduleSN},{pValue},{pUnit.Name}");
                    }
                }
                else if (IsLowControllingModule)
                {
                    // A low controlling module zeroes every online internal module in order; the
                    // first failure stops the loop, and modules already zeroed stay zeroed.
                    bool isAllZero = true;
                    foreach (var module in InternalModules)
                    {
                        if (module.IsOnline)
                        {
                            moduleSN = module.SN;
                            pValue = module.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value;
                            pUnit = module.Channel.PUnit;

                            if (!module.Channel.Zero(0))
                            {
                                isAllZero = false;
                                break;
                            }
                            LogHelper.Info($"AutoZero executed Success : {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")},{moduleSN},{pValue},{pUnit.Name}");
                        }
                    }
                    //没有被打断的情况下才算执行成功（防止部份内部模块未置零）
                    if (isAllZero)
                    {
                        // Counted as executed only when no module failed.
                        isZeroExecuted = true;
                    }

                }
            }
            //其它情况只执行当前的
            else
            {

                // Auto range or liquid control: only the controlling module is zeroed.
                moduleSN = ControllingModule.SN;
                pValue = ControllingModule.Channel.SelectedFunctionalItem.VarMgr.Ref.PV.Value;
                pUnit = ControllingModule.Channel.PUnit;

                if (ControllingModule.Channel.Zero(0))
                {
                    isZeroExecuted = true;
                    LogHelper.Info($"AutoZero executed Success : {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")},{moduleSN},{pValue},{pUnit.Name}");
                }
            }

            // A failed zero leaves the state at Doing, and the timer tries again after 5 s.
            if (isZeroExecuted)
            {
                AutoZeroTimer.Change(-1, -1);
                AutoZeroState = AutoZeroStatus.Done;

                AutoZeroExecutedCount++;//自动执行次数增加
                LogHelper.Info("{0} AutoZero executed {1}", ControllingModule.Channel.Range, AutoZeroExecutedCount);
            }
          
        }


        private Stability? _ManualZeroStability = null;
        protected Stability ManualZeroStability
        {
            get
            {
                // Fetched from the shared stability on first access and cached after that.
                _ManualZeroStability ??= ZeroSharedStability[SHAREDSTABILITY_KEY_MANUALZERO];
                return _ManualZeroStability;
            }
        }

        /// <summary>
        /// Manual zero check for the current controlling module; the odd method name is part of the
        /// public interface.
        /// </summary>
        public bool IsManaualZeroConditionMatched()
        {
            var result = IsManualZeroStabled(ControllingModule);
            return result;
        }

        /// <summary>
        /// 仪器处于待机模式时,计算压力判稳下完成的清零
        /// </summary>
        protected bool IsManualZeroStabled(TelveriaPressureModule pm)
        {
            // True when the reading stays within 1% of the range maximum around zero: a 200 kPa
            // range gives a 2 kPa band. The critical value follows the range level, with a 3 s
            // dwell.
            var result = false;
            if (pm is null)
                return result;

            var pFuncItem = pm.Channel.SelectedPressureFunctionalItem;
            // The band comes from the outer range's largest absolute value in kPa, while the
            // critical value uses the inner range level.
            var maxPress_kPa = Obdalio.Core.PressureUnit.ConverttoKPa(pFuncItem.PRange.MaxAbsValue, pFuncItem.PRange.PUnit);
            //判稳条件：量程模块的最大kPa数值的1%以上偏离时判不稳定
            double stableVal = maxPress_kPa * 0.01;

            //判稳参数根据模块的量程等级动态确定
            double stableCriticalVal = 0;
            switch (pFuncItem.InnerRange.RangeLevel)
            {
                case PressueRangeLevel.L2:
                    stableCriticalVal = 0.002;
                    break;
                case PressueRangeLevel.L3:
                    stableCriticalVal = 0.02;
                    break;
                case PressueRangeLevel.L4:
                    stableCriticalVal = 0.2;
                    break;
                case PressueRangeLevel.L5:
                    stableCriticalVal = 2;
                    break;
                case PressueRangeLevel.L6:
                    stableCriticalVal = 20;
                    break;
                case PressueRangeLevel.L1:
                default:
                    stableCriticalVal = 0.0002;
                    break;
            }

            //手动清零：3秒内判稳
            ZeroSharedStability.SetStability(SHAREDSTABILITY_KEY_MANUALZERO, StabilityType.First_Order, stableCriticalVal, ManualZero_Stable_DwellSeconds);
            // As in the auto zero check, stability is read only when the reading is within the
            // band.
            if (ManualZeroStability.IsTargetArrived(0d, stableVal))
            {
                result = ManualZeroStability.IsStabled;
            }
            return result;
        }

        #endregion
    }
}

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    using IXVOTRA.BLL.Controller.Board;
    using IXVOTRA.BLL.Controller.ControlTask;
    using IXVOTRA.BLL.ExtInterface;
    using IXVOTRA.BLL.ExtInterface.Modes;
    using IXVOTRA.Common;
    using IXVOTRA.Common.Enum;
    using IXVOTRA.Common.OperationDataModel;
    using IXVOTRA.Common.OperationDataModel.Liquid;
    using IXVOTRA.ConfigCenter.Config;
    using IXVOTRA.DataCenter;
    using IXVOTRA.OperatingData;
    using IXVOTRA.Platform;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Obdalio.Business;
    using Obdalio.Business.Pressure;
    using Obdalio.Business.PressureModule;
    using Obdalio.Business.PressureModule.Commands;
    using Obdalio.Business.ProcessFunctions;
    using Obdalio.Comm;
    using Obdalio.Core;
    using Obdalio.Core.Switch;
    using Obdalio.DotNetEx;
    using Obdalio.Log;
    using Obdalio.Protocols.Ascii;
    using Obdalio.Protocols.Cppi;

    /// <summary>
    /// The constructor is private, so Instance is the only object; all modules are built once in
    /// the constructor, and Instance and Commands are created lazily on first access.
    /// </summary>
    public class LiquidControlBoard : ControlBoard
    {
        /// <summary>
        /// Backing value for RangeSelectionMode; it is stored only after the setter has adjusted
        /// auto-ranging on the controllable modules.
        /// </summary>
        private RangeSelectionMode _RangeSelectionMode;
        /// <summary>
        /// Newest frame waiting for the running thread, written by OnCommunicating or
        /// SetInternalLiveData; OnRunning reads it after each event signal, so a frame written
        /// twice before it is read loses the older one.
        /// </summary>
        private LiquidBoardLiveData _InternalLiveData;

        /// <summary>
        /// Accumulator pressure in kPa, NaN until a check result or UpdateAccumulatorInfo sets it;
        /// the accumulator range properties and IsAccumulatorCheckRequired are all derived from
        /// this value and its timestamp.
        /// </summary>
        public double AccumulatorPressure_kPa
        {
            get => _AccumulatorPressure_kPa;
            private
            set
            {
                _AccumulatorPressure_kPa = value; 
                   AccumulatorPressure_UpdateDatetime = DateTime.Now;
                // Persisting the value and raising OnAccumulatorPressureUpdatingEvent are queued
                // on the thread pool, so subscribers run off the setting thread and the setter
                // returns without waiting for the data store.
                Task.Run(() =>
                {
                    IXVOTRA.DataCenter.DataManager.WriteAccumulatorData(value, AccumulatorPressure_UpdateDatetime);
                    OnAccumulatorPressureUpdatingEvent?.Invoke(_AccumulatorPressure_kPa);
                });
            } 
        }

        /// <summary>
        /// Both limits are inclusive; NaN compares false with every limit, so an unmeasured
        /// accumulator is never reported as within the working range.
        /// </summary>
        public bool AccumulatorPressureInWorkRange
        {
            get
            {
                return AccumulatorPressure_kPa >= LiquidFeature.Accumulator_Working_LowLimitkPa && AccumulatorPressure_kPa <= LiquidFeature.Accumulator_Working_HighLimitkPa;
            }
        }

        /// <summary>
        /// Same inclusive test against the inflating limits instead of the working limits; NaN also
        /// yields false here.
        /// </summary>
        public bool AccumulatorInInflationRange
        {
            get
            {
                return AccumulatorPressure_kPa >= LiquidFeature.Accumulator_Inflating_LowLimitkPa && AccumulatorPressure_kPa <= LiquidFeature.Accumulator_Inflating_HighLimitkPa;
            }
        }

        /// <summary>
        /// A NaN pressure also yields false, so an unknown accumulator pressure is not reported as
        /// too low.
        /// </summary>
        public bool Accumulator_Working_PressureIsTooLow => AccumulatorPressure_kPa < LiquidFeature.Accumulator_Working_LowLimitkPa;

        public DateTime AccumulatorPressure_UpdateDatetime { get; private set; }

        /// <summary>
        /// Decides whether an automatic accumulator check should run: NaN means no reading has ever
        /// been stored, so a check is required.
        /// </summary>
        public bool IsAccumulatorCheckRequired
        {
            get
            {
                if (double.IsNaN(AccumulatorPressure_kPa))
                    return true;
                else
                {
                    // Outside the working range the result is false, so CheckingAccumulator skips
                    // the automatic check; inside it the check is due once the age of the last
                    // update reaches the interval. Example: interval 24 h, pressure within limits,
                    // updated 30 h ago gives 30 >= 24 and true; updated 10 h ago gives false.
                    return Feature != null ? (AccumulatorPressure_kPa < LiquidFeature.Accumulator_Working_LowLimitkPa ||
                        AccumulatorPressure_kPa > LiquidFeature.Accumulator_Working_HighLimitkPa ?
                        false :
                        (DateTime.Now - AccumulatorPressure_UpdateDatetime).TotalHours >= LiquidFeature.Accumulator_Checking_TimeIntervalHours) : false;
                }
            }
        }

        public override IControlCommands ControlCommands => Commands;

        public override ControlBoardFeature Feature => LiquidFeature;

        public override bool IsLiquidControl => true;

        public override ILiveData BoardLiveData => Livedata;

        /// <summary>
        /// Comes from the last published live frame, so it reflects what the board reported on the
        /// most recent poll.
        /// </summary>
        public override PressureType PressureType => Livedata.CtrllingPressureType;

        /// <summary>
        /// 获取设备上存储的压力类型，而不是缓存里的。20230519
        /// </summary>
        public override PressureType PressureTypeFromControlSettingParams => ControlSettingParams.PressureType;

        /// <summary>
        /// Opens the connection if needed, reads one live frame and brings the modules online from
        /// its flags; returns false when connecting or the first live data read fails, leaving
        /// ConnectionStatus unchanged.
        /// </summary>
        public override bool Initialize()
        {
            bool b = true;
            if (!CommClient.IsOpen)
            {
                b = CommClient.Connect();
            }

            if (b)
            {   
                LiquidBoardLiveData liveData;
                base.GetSerialNumber(out string reading);
                // One Normal frame, requested with expander info 0, seeds Livedata; the module
                // online flags and the controlling module index used below are read from it.
                if (Commands.GetLiveData(LiquidBoardLiveDataType.Normal, 0, out liveData))
                {
                    Livedata = liveData;

                    // Modules must be online before the controlling module is chosen, because
                    // InternalSetCurrentControllingModule reads the chosen module's channel.
                    bool resultByInitModules = this.InitializeInternalModules();
                    this.InitializeATMModule();

                    // The controlling module is set from the reported index only when at least one
                    // internal module actually came online.
                    if (resultByInitModules)
                    {
                        this.InternalSetCurrentControllingModule(false, Livedata.CurrentCtrlModuleIndex);
                    }
                    b = true;
                }
                else
                {
                    b = false;
                }
            }

            if (b)  ConnectionStatus = BoardConnectionStatus.Initialized;
            return b;
        }


        /// <summary>
        /// Stops both daemon threads first so the running loop cannot bring modules back online,
        /// then marks every internal and external module Unknown; it always returns true.
        /// </summary>
        public override bool UnInitialize()
        {
            StopDaemon();

            if (_InternalModules?.Count > 0)
            {
                foreach (TelveriaPressureModule module in InternalModules)
                {
                    module?.SetModuleStatus(ModuleStatus.Unknown);
                }
            }

            if (this._ExternalModules?.Count > 0)
            {
                foreach (TelveriaPressureModule module in this.ExternalModules)
                {
                    module?.SetModuleStatus(ModuleStatus.Unknown);
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the feature object built from the firmware and hardware versions; the
        /// accumulator limits, the check interval and the dead-band flag are all read from
        /// LiquidFeature, and the connection status is reset until Initialize succeeds again.
        /// </summary>
        public override void SetFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion)
        {
            this.ConnectionStatus = BoardConnectionStatus.Unkown;

            this.LiquidFeature = new LiquidControlBoardFeature(firmwareVersion, hardwareVersion);
        }

        private double _AccumulatorPressure_kPa = double.NaN;

        public LiquidControlBoardFeature LiquidFeature { get; private set; } = new LiquidControlBoardFeature();

        /// <summary>
        /// Serializes SetControllingModuleRange calls; it is only ever tried without waiting.
        /// </summary>
        private Mutex _ControllingModuleChangeMutex = new Mutex();

        /// <summary>
        /// Functional item requested by SetControllingModuleRange while the board switches modules;
        /// InternalSetCurrentControllingModule applies and clears it once the live data reports the
        /// new module index.
        /// </summary>
        private PressureFunctionalItem _ChangeToThePressureFunctionalItem = null;

        /// <summary>
        /// Proxy function code shared by every module dispatcher built in this class.
        /// </summary>
        protected static ushort InnerPressureModuleProxyFunCode = 0x0015;

        /// <summary>
        /// Requests a switch of the controlling module or of its functional item; returns false
        /// while a control task runs, when the item has no module, or when another call holds the
        /// mutex.
        /// </summary>
        public override bool SetControllingModuleRange(bool isAuto, PressureFunctionalItem pFuncItem, VentSettings ventSettings)
        {
            if (base.IsControlTaskRunning || pFuncItem?.Channel?.Module == null)
                return false;

            // WaitOne(0) does not block: if another thread holds the mutex the request is refused
            // at once.
            if (!this._ControllingModuleChangeMutex.WaitOne(0))
                return false;

            bool rt = false;
            // For the module already controlling, only the functional item changes and no board
            // command is sent.
            if (!object.ReferenceEquals(pFuncItem.Channel.Module, base.ControllingModule))
            {
                TelveriaPressureModule module = pFuncItem.Channel.Module as TelveriaPressureModule;
                // The board selects modules by index, derived as address minus 0x81: IPMH at 0x81
                // gives 0, IPML at 0x82 gives 1 and EPM at 0x83 gives 2, matching how
                // InternalSetCurrentControllingModule maps CurrentCtrlModuleIndex back to a
                // module.
                if (module != null)
                {
                    //由于切换需要时间，保存待切换的PF，待Module实时数据更新时再会被设置
                    this._ChangeToThePressureFunctionalItem = pFuncItem;

                    // 发送切换控制模块的命令
                    if (Commands.SetControlModuleRange(false, (byte)(module.PMCommParams.Address - 0x81)))
                    {
                        rt = true;
                    }
                    else
                    {
                        // The pending item is dropped on a failed command so that a later index
                        // report does not apply a request the board never accepted.
                        this._ChangeToThePressureFunctionalItem = null;
                    }
                }
            }
            else
            {
                base.ControllingFunctionItem = pFuncItem;
                rt = true;
            }

            // Released on every path that acquired it; Mutex ownership belongs to the acquiring
            // thread, and both WaitOne and ReleaseMutex happen within this one call.
            this._ControllingModuleChangeMutex.ReleaseMutex();

            return rt;
        }

        /// <summary>
        /// Command set bound to the shared CommClient, created on first use of Commands.
        /// </summary>
        private static Lazy<LiquidControlCommands> _LazyCommands = new Lazy<LiquidControlCommands>(() => new LiquidControlCommands(CommClient, 0x01));

        public static LiquidControlCommands Commands => _LazyCommands.Value;

        private static readonly Lazy<LiquidControlBoard> _Instance = new Lazy<LiquidControlBoard>(() => new LiquidControlBoard());

        public static LiquidControlBoard Instance => _Instance.Value;


        private LiquidBoardLiveData _Livedata = new LiquidBoardLiveData();

        private LiquidBoardLiveDiagnosis _BoardLiveDiagnosis = new LiquidBoardLiveDiagnosis();


        public event Action<double> OnAccumulatorPressureUpdatingEvent = null;

        /// <summary>
        /// The barometric module is kept outside the internal and external lists; it is reached
        /// through ATMRefModule and through GetForwardModule for address 0x85.
        /// </summary>
        private TelveriaPressureModule _ATMRefModule = new TelveriaPressureModule("ATM", false, AutoRangeType.None);


        /// <summary>
        /// Creates one filter per module role, all starting with no configuration;
        /// PMFilterProcessedValue configures the Controlling, HPM, EPM and ATM entries on demand
        /// from each module's range.
        /// </summary>
        private void InitializePMFilterDic()
        {
            base.PMFilterDic = new Dictionary<BoardFilterPMType, Filter>();

            //目前只显示压力模块的内部，内部两个模块的过滤器，E型那种双量程的，至少应该有3个过滤器
            base.PMFilterDic.Add(BoardFilterPMType.Controlling, new Filter(null, Unit.Empty));
            base.PMFilterDic.Add(BoardFilterPMType.HPM, new Filter(null, Unit.Empty));
            base.PMFilterDic.Add(BoardFilterPMType.LPM, new Filter(null, Unit.Empty));
            base.PMFilterDic.Add(BoardFilterPMType.External_1, new Filter(null, Unit.Empty));
            base.PMFilterDic.Add(BoardFilterPMType.EPM, new Filter(null, Unit.Empty));
            base.PMFilterDic.Add(BoardFilterPMType.ATM, new Filter(null, Unit.Empty));
        }

        // 加入外部和硬件部的定义 20230113
        private LiquidControlBoard()
        {
            #region 内部有2个，量程不可控（，至少目前是这样）

            // The order of adds matters: IPMH must be InternalModules[0] and IPML
            // InternalModules[1], since the IPMH and IPML properties, the board's module index and
            // the online-flag loop in OnRunning all address them by position.
            TelveriaPressureModule IPMH = new TelveriaPressureModule("IPMH", true, AutoRangeType.None);
            // Each module gets its own dispatcher on the shared CommClient with the same proxy
            // function code; only the module address differs (0x81, 0x82, 0x83, 0x85), and
            // OnControlModuleOnlineStatusChanging rebuilds these parameters with the same address
            // when a module comes online.
            IPMH.SetCommParams(new PMCommParams(
                new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                (byte)0x81,
                true
            ));
            IPMH.SetCommands(new TelveriaPressureModuleCommands(IPMH.Feature, IPMH.PMCommParams));
            // 外部外部对象不同的命令集? 目前都是一样的
            _InternalModules.Add(IPMH);
            TelveriaPressureModule IPML = new TelveriaPressureModule("IPML", true, AutoRangeType.None);
            // 内外部的代理ProxyComm的区别
            IPML.SetCommParams(new PMCommParams(
                new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                (byte)0x82,
                true
            ));
            IPML.SetCommands(new TelveriaPressureModuleCommands(IPML.Feature, IPML.PMCommParams));
            _InternalModules.Add(IPML);
            #endregion

            #region 外部可以有3个


            // The external module becomes ExternalModules[0], which the board reports as control
            // index 2.
            TelveriaPressureModule EPM = new TelveriaPressureModule("EPM", false, AutoRangeType.None);
            EPM.SetCommParams(new PMCommParams(
                 new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                (byte)0x83,
                true
            ));
             EPM.SetCommands(new TelveriaPressureModuleCommands(EPM.Feature, EPM.PMCommParams));
            _ExternalModules.Add(EPM);
            
            #endregion

            _ATMRefModule.SetCommParams(new PMCommParams(
                new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                (byte)0x85,
                true
            ));
            _ATMRefModule.SetCommands(new TelveriaPressureModuleCommands(_ATMRefModule.Feature, _ATMRefModule.PMCommParams));
            // The filter dictionary is built last, after all modules exist.
            this.InitializePMFilterDic();
        }

        /// <summary>
        /// 当前直接赋值缓存，可以在不监控的情况下获取数据。
        /// </summary>
        public LiquidBoardLiveData Livedata
        {
            get => _Livedata;
            private set
            {
                // Setting Livedata is the only way the base class learns the board's control
                // status, target and progress, so every published frame goes through this setter.
                _Livedata = value;

                base.Status_Original = _Livedata.CtrlStatus;
                base.TargetParams.InternalTargetPressure_kPa_FromLivedata = _Livedata.Target;

                base.ControlExecutingProgress_Original = (int)_Livedata.CtrlExecutingProgress;
            }
        }

        /// <summary>
        /// 液压板诊断
        /// </summary>
        internal LiquidBoardLiveDiagnosis BoardLiveDiagnosis => _BoardLiveDiagnosis;

        /// <summary>
        /// Fixed positions from the constructor; these throw if the internal list has fewer
        /// entries.
        /// </summary>
        public TelveriaPressureModule IPMH => InternalModules[0];

        public TelveriaPressureModule IPML => InternalModules[1];

        public override TelveriaPressureModule ATMRefModule => _ATMRefModule;

        /// <summary>
        /// 指定板卡量程模式
        /// 0：普通 非自动量程  1：自动量程
        /// </summary>
        public override RangeSelectionMode RangeSelectionMode
        {
            get { return _RangeSelectionMode; }
            // Auto enables auto-ranging on every online controllable module; any other mode
            // disables it only on the controlling module and enables it on the rest whether online
            // or not.
            set
            {
                if (value == RangeSelectionMode.Auto)
                {
                    foreach (TelveriaPressureModule module in ControllableModules)
                    {
                        if (module.IsOnline)
                        {
                            module.Channel.SetIsAutoRangeEnabled(true);
                        }
                    }
                }
                else 
                {
                    foreach (TelveriaPressureModule module in ControllableModules)
                    {
                        if (ControllingModule == module)
                            module.Channel.SetIsAutoRangeEnabled(false);
                        else
                            module.Channel.SetIsAutoRangeEnabled(true);
                    }
                }

                _RangeSelectionMode = value;
            }
        }

        /// <summary>
        /// Last parameter set the board accepted through SetControlSettingParameters; starts as
        /// Empty.
        /// </summary>
        internal LiquidControlSettingParameters ControlSettingParams { get; private set; } = LiquidControlSettingParameters.Empty;

        /// <summary>
        /// Resolves a module for a forwarded address, trying the base lookup first and falling back
        /// to the barometric module.
        /// </summary>
        public override TelveriaPressureModule GetForwardModule(int address)
        {
            TelveriaPressureModule module = base.GetForwardModule(address);
            if (module != null)
                return module;

            switch (address)
            {
                // Address 0x85 resolves to the barometric module only while it is online; any
                // other unmatched address yields null.
                case 0x85:
                    if (_ATMRefModule.IsOnline)
                        module = _ATMRefModule;
                    break;
                default:
                    break;
            }
            return module;
        }

        /// <summary>
        /// Maps the board's module index to a module: 0 and 1 select internal modules by position,
        /// 2 and above select external modules offset by 2.
        /// </summary>
        private void InternalSetCurrentControllingModule(bool isAutoRange, byte ctrlModuleIndex)
        {
            TelveriaPressureModule module = null;
            // Example: index 1 with two internal modules selects IPML; index 1 with only one
            // internal module leaves module null and nothing changes.
            if (ctrlModuleIndex < 2)
            {
                if (ctrlModuleIndex<base.InternalModules.Count)
                {
                    module = base.InternalModules[ctrlModuleIndex];
                }
            }
            else
            {
                // Indexes past the last external module are clamped to it. Example: one external
                // module and index 5 give 5 >= 3, so the index becomes 2 and ExternalModules[0] is
                // selected.
                if (ctrlModuleIndex >= base.ExternalModules.Count + 2)
                    ctrlModuleIndex = (byte)(base.ExternalModules.Count + 2 - 1);

                module = base.ExternalModules[ctrlModuleIndex - 2];
            }

            if (module != null)
            {
                base.ControllingModule = module;

                // A pending request from SetControllingModuleRange wins over the module's own
                // selected item, and is consumed so it applies only once.
                if (this._ChangeToThePressureFunctionalItem != null)
                {
                    base.ControllingFunctionItem = this._ChangeToThePressureFunctionalItem;
                    this._ChangeToThePressureFunctionalItem = null;
                }
                else
                {
                    base.ControllingFunctionItem = base.ControllingModule.Channel.SelectedPressureFunctionalItem;
                }
            }
        }

        /// <summary>
        /// The cached ControlSettingParams changes only after the board accepts the parameters, so
        /// the cache never holds values the board rejected.
        /// </summary>
        internal bool SetControlSettingParameters(LiquidControlSettingParameters ctrlSettingParams)
        {
            if (Commands.SetControlParameters(ctrlSettingParams))
            {
                ControlSettingParams = ctrlSettingParams;
                return true;
            }
            else
                return false;
        }

        #region 线程守护

        /// <summary>
        /// Target period of one poll; OnCommunicating subtracts the time spent on the poll and
        /// waits only for the remainder.
        /// </summary>
        private int _CommunicationIntervalMilliseconds = 100;

        public int CommunicationIntervalMilliseconds
        {
            get => _CommunicationIntervalMilliseconds;
            set => _CommunicationIntervalMilliseconds = value;
        }

        // 控制板的通讯:
        /// 和远程控制板连接后， 1.应当获取活动数据（持续）。 2.根据配置改变量程（持续，左边模块离线后右边模块持续离线，怎样处理？）。 3.上电数据获取
        /// 后台应该分工线程来实现，实时数据改变量程， 上电单次处理

        private ManualResetEvent _SuspendEvent = new ManualResetEvent(false);

        /// <summary>
        /// Waited on with a timeout to pace polling; setting it ends the current wait early.
        /// </summary>
        private AutoResetEvent _CommunicatingIntervalEvent = new  AutoResetEvent(false);

        private Thread _CommunicatingThread = null;

        /// <summary>
        /// 是否退出 通讯 线程标志
        /// </summary>
        private bool _IsExitCommunicatingThreadFlag = false;

        /// <summary>
        /// Auto-reset hand-off from the communication side to OnRunning: each Set releases one
        /// iteration, and several Sets before a wait count as one.
        /// </summary>
        private AutoResetEvent _RunningWaitEvent = new AutoResetEvent(false);

        private Thread _RunningThread = null;

        /// <summary>
        /// 是否退出 运行 线程标志
        /// </summary>
        private bool _IsExitRunningThreadFlag = false;

        /// <summary>
        /// Live pressure latched while ExpanderStep is 0; during an expander step it stands in for
        /// the IPMH controlling module's displayed value.
        /// </summary>
        public double ReciprocationBeforePV_kPa = double.NaN;
        /// <summary>
        /// Reported to the board as bit 2 of the expander info; GetExpanderInfo clears it once the
        /// board reports ExpanderStep 0 again.
        /// </summary>
        public bool IsBoardStopOutput { get; set; } = false;
        /// <summary>
        /// Filter step limit as a fraction of full scale. Example: a module span of 1000 kPa gives
        /// 1000 × 0.0005 = 0.5 kPa as the filter's maximum delta.
        /// </summary>
        private double pmFilterPerFS = 0.0005;  //PM过滤 每次允许的变化大小

        /// <summary>
        /// Clears the exit flags and starts each daemon thread only when it is missing or no longer
        /// alive, so repeated calls do not create duplicate threads.
        /// </summary>
        public override bool StartDaemon()
        {
            // 启动的时候第一次通信结果没有检查，即是没有判断通信的6个数据是否正确
            _IsExitCommunicatingThreadFlag = false;
            // Setting the suspend event first makes sure the new or resumed communication loop is
            // not parked at its end-of-cycle wait.
            _SuspendEvent.Set();
            if (_CommunicatingThread == null || !_CommunicatingThread.IsAlive)
            {
                _CommunicatingThread = new Thread(new ThreadStart(OnCommunicating));
                _CommunicatingThread.IsBackground = true;
                _CommunicatingThread.Priority = ThreadPriority.AboveNormal;
                _CommunicatingThread.Start();
            }

            _IsExitRunningThreadFlag = false;
            if (_RunningThread == null || !_RunningThread.IsAlive)
            {
                _RunningThread = new Thread(new ThreadStart(OnRunning));
                _RunningThread.IsBackground = true;
                _RunningThread.Start();
            }

            // The control task daemon runs next to the two threads and drives the tasks started by
            // StartNewControlTask.
            base.StartControlTaskDaemon();

            this.ConnectionStatus = BoardConnectionStatus.RunningWithStarted;
            return true;
        }

        /// <summary>
        /// ActiveReceiver的主线程是UI控制界面
        /// </summary>
        /// <returns></returns>
        //对应UI的设备诊断停止按钮
        public override bool StopDaemon()
        {
            // Stops the pressure change timer and the control task daemon before the two threads
            // so no task keeps commanding the board afterwards.
            this.StopPressureChangeCalculatorUpdateTimer();

            base.StopControlTaskDaemon();

            // The exit flags are raised before the events are set, so each loop re-checks its flag
            // right after being woken.
            _IsExitCommunicatingThreadFlag = true;
            _SuspendEvent.Set();

            _IsExitRunningThreadFlag = true;
            _RunningWaitEvent.Set();

            // Each thread is given at most 100 ms to exit. Its reference is cleared only once it
            // has exited.
            if (_RunningThread == null || _RunningThread.Join(100))
                _RunningThread = null;

            if (_CommunicatingThread == null || _CommunicatingThread.Join(100))
                _CommunicatingThread = null;
            return true;
        }

        /// <summary>
        /// Resetting the suspend event parks the communication loop at the end of its current
        /// cycle; with no new frames, the running loop then idles on _RunningWaitEvent.
        /// </summary>
        public override bool SuspendDaemon()
        {
            //事件控制线程（同步锁） reset  进入等待状态 set核心
            this.ConnectionStatus = BoardConnectionStatus.RunningWithoutDiscovered;
            _SuspendEvent.Reset();
            return true;
        }

        /// <summary>
        /// Lets the parked communication loop continue; also the way out after the loop suspended
        /// itself on repeated communication failures.
        /// </summary>
        public override bool ResumeDaemon()
        {
            _SuspendEvent.Set();
            this.ConnectionStatus = BoardConnectionStatus.RunningWithStarted;
            return true;
        }

        /// <summary>
        /// Polls the board in a loop until the exit flag is set, counting consecutive failures and
        /// pacing each cycle to CommunicationIntervalMilliseconds.
        /// </summary>
        private void OnCommunicating()
        {
            int index = 0;
            LiquidBoardLiveDataType liveDataType = LiquidBoardLiveDataType.Normal;
            int failCount = 0;
            while (!_IsExitCommunicatingThreadFlag)
            {
                long curTickCount = System.Environment.TickCount64;
                // In mode 0 every poll requests a Normal frame; in any other mode the index
                // rotates so each of the six frame types is requested in turn.
                if (LiveDataRunningMode == 0)
                {
                    index = 0;
                }
                else
                {
                    ++index;
                    // Rotation: index starts at 0 and is incremented before use, so the sequence
                    // is Calibration, Voltage, Temperature, Current, ControlInformation, Normal,
                    // then again from Calibration.
                    if (index > 5)
                        index = 0;
                }

                switch (index)
                {
                    case 0:
                        liveDataType = LiquidBoardLiveDataType.Normal;
                        break;
                    case 1:
                        liveDataType = LiquidBoardLiveDataType.Calibration;
                        break;
                    case 2:
                        liveDataType = LiquidBoardLiveDataType.Voltage;
                        break;
                    case 3:
                        liveDataType = LiquidBoardLiveDataType.Temperature;
                        break;
                    case 4:
                        liveDataType = LiquidBoardLiveDataType.Current;
                        break;
                    case 5:
                        liveDataType = LiquidBoardLiveDataType.ControlInformation;
                        break;
                    default:
                        liveDataType = LiquidBoardLiveDataType.Normal;
                        break;
                }

                // DRV1 state and the stop-output flag are sent with every poll, so the board sees
                // them change within one cycle.
                byte expanderInfo = GetExpanderInfo();
                if (Commands.GetLiveData(liveDataType, expanderInfo, out LiquidBoardLiveData liveData))
                {
                    failCount = 0;
                    _InternalLiveData = liveData;

                    // A successful read resets the failure count and wakes the running thread;
                    // failed reads leave the previous frame in place and do not wake it.
                    _RunningWaitEvent.Set();
                }
                else
                {
                    ++failCount;
                }

                // Five consecutive failures trigger a connection check; the counter restarts from
                // zero, so the check repeats every five failures while the link stays down.
                if (failCount >= 5)
                {
                    //通讯中断计数到5次,重置为零
                    failCount = 0;
                    const int ctrlBoardKeepConnMinsTime = 5000;//毫秒
                    LogHelper.Error($"Controller board communication failed count >= {ctrlBoardKeepConnMinsTime / 1000}");
                    // If the board is not reachable the loop suspends itself and marks the board
                    // Disaster; it stays parked at the suspend wait until ResumeDaemon,
                    // StartDaemon or StopDaemon sets the event.
                    if (!CheckConnection(out _, out string _))
                    {
                        LogHelper.Error($"Controller board is not connected");
                        _SuspendEvent.Reset();
                        this.ConnectionStatus = BoardConnectionStatus.Disaster;
                    }
                }

                //固定轮询的时间周期
                 long lag = System.Environment.TickCount64 - curTickCount;
                 // Example: interval 100 ms and a poll taking 30 ms gives a 70 ms wait; a poll
                 // taking 150 ms gives -50, clamped to 0, so the next poll starts at once.
                 int waitMilliseconds =CommunicationIntervalMilliseconds - (int)lag;


                _CommunicatingIntervalEvent.WaitOne(waitMilliseconds < 0 ? 0 : waitMilliseconds);
                // Returns immediately unless the board has been suspended, in which case the
                // thread blocks here.
                _SuspendEvent.WaitOne();
            }
        }

        /// <summary>
        /// 这个线程的内部会调用UpdateSwitchStatus和UpdateSwitchActionData，导致交换机动作判断的不确定性
        /// </summary>
        private void OnRunning()
        {
            /// controlBoard -> CurCtrollingPressure -> FilteredPressure -> ControlModule.CompositePressure 
            /// original--
            int sleepMilliseconds = 100; // 配置固定周期大小

            // Cycle counter used to run the board diagnosis every fifth frame.
            ulong counter = 0;

            // The pressure change timer runs as long as this loop, and StopDaemon stops it.
            this.StartPressureChangeCalculatorUpdateTimer();

            PressureFunctionalItem lastPFItem = null;

            while (!_IsExitRunningThreadFlag)
            {
                // Blocks until a new frame arrives; StopDaemon also sets this event so the exit
                // flag is seen.
                _RunningWaitEvent.WaitOne();

                // With filtering enabled the frame passes through the per-module step filters
                // before any comparison or publication.
                LiquidBoardLiveData newLivedata = base.PMFilterEnable ? PMFilterProcessedValue(_InternalLiveData) : _InternalLiveData;

                #region Live数据处理

                // The change flags must be computed before Livedata is replaced below, because
                // they compare the previous published frame with the new one.
                bool isControlModuleChanging = false;
                bool isCurStatusChanged = false;
                bool isATMValueChanging = false;

                if (Livedata.AtmReferenceValue != newLivedata.AtmReferenceValue)
                    isATMValueChanging = true;

                if (Livedata.CtrlStatus != newLivedata.CtrlStatus)
                    isCurStatusChanged = true;

                if (Livedata.IsCtrlModuleChanging != newLivedata.IsCtrlModuleChanging ||
                    Livedata.CurrentCtrlModuleIndex != newLivedata.CurrentCtrlModuleIndex)
                    isControlModuleChanging = true;


                // 诊断&平衡输出 会屏蔽 需要在读取“LiveData”是PM数据时 （1蝶阀缺陷，避免系统气压和送到PM的气压相通 2.防止先送气后，气体从过渡腔导入液体中）
                if (newLivedata.ExpanderStep == 0)
                {
                    // The latched value freezes at the last pressure seen before an expander step
                    // begins and is refreshed again once the step returns to 0.
                    ReciprocationBeforePV_kPa = newLivedata.Pressure;
                }

                //压力容积代理 消除自身指令影响
                if (newLivedata.IsToolTrans)
                {
                    //软件内部本身已经对IO口设置了,事先需要设置CtrlBoard的容积代理模式
                    ExtendInterfaceService.Instance?.DRV1?.SetStatus(newLivedata.ExpanderValveRuningState);
                }
                else
                {
                    // Frames injected through SetInternalLiveData carry IsToolTrans and set DRV1
                    // directly in the branch above; polled frames change DRV1 only when the board
                    // reports that it drives the expander, and SetExpanderDRV1IsTurnOn does
                    // nothing unless DRV1 is in LoadVolumeExpander mode.
                    if (newLivedata.ExpanderByCtrlBoard)
                    {
                        SetExpanderDRV1IsTurnOn(newLivedata.ExpanderValveRuningState);
                    }
                }
                
                // Publishing goes through the setter so the base status, target and progress
                // follow this frame; everything below reads the published frame.
                this.Livedata = newLivedata;

                // Returns true when the switch signal level produced a status update, which gates
                // the switch action handling below.
                bool isSwitchStatusUpdated = base.UpdateSwitchStatus((int)Livedata.SwitchTestSignalLevel);

                #endregion Live数据处理



                #region 交换机处理

                if (isSwitchStatusUpdated)
                {
                    // The action is recorded against the current functional item and the frame's
                    // switching value and pressure type before the prompt sound plays.
                    base.UpdateSwitchActionData(base.ControllingFunctionItem, base.SwitchStatus, Livedata.SwitchingValueType, Livedata.SwitchActionValue, Livedata.CtrllingPressureType);

                    //插件反映了目前实时跳变状态和跳变状态提示可以分开.
                    SoundManager.SwitchActionPrompt();
                }

                #endregion 交换机处理


                #region 判断控制模块是否有变化，以更换当前控制模块

                // Re-evaluated on every cycle while the controlling module is offline, not just
                // when the frame's module fields change.
                if (isControlModuleChanging || !ControllingModule.IsOnline)
                {
                    // While the board still reports a module change in progress, only the changing
                    // event is raised and the controlling module is left alone.
                    if (Livedata.IsCtrlModuleChanging)
                    {
                        //控制模块正发生变更，并不是动态设备切换
                        base.TriggerOnControlModuleChangingEvent(false);
                    }
                    else
                    {
                        // Once the change has settled, the reported index is applied (with any
                        // pending functional item) and the changed event follows.
                        this.InternalSetCurrentControllingModule(Livedata.IsCtrlModuleAuto, Livedata.CurrentCtrlModuleIndex);
                        base.TriggerOnControlModuleChangingEvent(true);
                    }
                }

                #endregion 判断控制模块是否有变化


                #region HPM原理表模块

                // A match between the reported flag and the module state means no transition: an
                // online barometer just receives the frame's atmosphere value.
                bool isTheBarmometerOnline = Livedata.HighBarmometerOnline;
                if (isTheBarmometerOnline == ATMRefModule.IsOnline)
                {
                    if (ATMRefModule.IsOnline)
                    {
                        // The barometer value is written as a gauge reading in kPa.
                        ATMRefModule.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa,
                            Livedata.Atmosphere);
                    }
                }
                else
                {
                    // A mismatch means the barometer came or went, so the module is initialized or
                    // released.
                    OnATMModuleOnlineStatusChanging(_ATMRefModule, isTheBarmometerOnline, ref _Livedata);
                }

                #endregion HPM原理表模块


                #region 内置1,2模块状态变化

                // Positions in this array match InternalModules, so flags[0] belongs to IPMH and
                // flags[1] to IPML.
                bool[] flags = new bool[] { Livedata.IPMHOnline, Livedata.IPMLOnline };

                for (int i = 0; i < flags.Length; i++)
                {
                    var pm = _InternalModules[i];
                    if (flags[i] == pm.IsOnline)
                    {
                        // The controlling module is skipped here because the controlling module
                        // section below feeds it the frame's control pressure instead.
                        if (pm.IsOnline && pm != base.ControllingModule /* 不能与当前模块相同，不在搅和 */)
                        {
                            var channel = pm.Channel;

                            UpdateAtmosphere(pm);

                            // The channel follows the board's controlling pressure type while
                            // keeping its unit and digits.
                            if (Livedata.CtrllingPressureType != channel.SelectedPressureFunctionalItem.PType)
                            {
                                channel.SetParameters(Livedata.CtrllingPressureType, channel.SelectedPressureFunctionalItem.PUnit,
                                    channel.SelectedPressureFunctionalItem.Digits);
                            }

                            // IPMH receives both its inner-type pressure and its raw calibration
                            // value.
                            if (i == 0)
                            {
                                /*HPM*/
                                pm.Channel.SelectedPressureFunctionalItem.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, PressureUnit.kPa,
                                    Livedata.IPMH_kPa_InnerPType,
                                    Livedata.CalibrationData.IPMHRaw_kPa);
                            }
                            else
                            {
                                // IPML receives only the raw calibration value from the frame.
                                pm.Channel.SelectedPressureFunctionalItem.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, PressureUnit.kPa,
                                    Livedata.CalibrationData.IPMLRaw_kPa);
                            }
                        }
                    }
                    else
                    {
                        // Transition for an internal module; the proxy address is rebuilt from the
                        // position, 0x81 for IPMH and 0x82 for IPML.
                        OnControlModuleOnlineStatusChanging(pm, true, flags[i], ref _Livedata, (byte)(i == 0 ? 0x81 : 0x82));
                    }
                }

                #endregion 内置1,2模块状态变化

                #region 内置3模块，EXTA

                // Only one external module is created, so this block handles ExternalModules[0]
                // only when the list holds exactly that one entry.
                if (_ExternalModules.Count == 1)
                {
                    var pm = _ExternalModules[0];
                    if (Livedata.EPMAOnline == pm.IsOnline)
                    {
                        if (pm.IsOnline && pm != base.ControllingModule /* 不能与当前模块相同，不在搅和 */)
                        {
                            var channel = pm.Channel;

                            UpdateAtmosphere(pm);

                            if (Livedata.CtrllingPressureType != channel.SelectedPressureFunctionalItem.PType)
                            {
                                channel.SetParameters(Livedata.CtrllingPressureType, channel.SelectedPressureFunctionalItem.PUnit,
                                     channel.SelectedPressureFunctionalItem.Digits);
                            }
                        
                            // The external pressure is written in the channel's inner pressure
                            // type in kPa.
                            channel.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, PressureUnit.kPa, Livedata.ExtAPressure);
                        }
                    }
                    else
                    {
                        // Transition for the external module at address 0x83, with
                        // isInternalModule false so the external initialization path and version
                        // check apply.
                        OnControlModuleOnlineStatusChanging(pm, false, Livedata.EPMAOnline, ref _Livedata, 0x83);
                    }
                }

                #endregion 内置3模块

                #region 当前控制PM状态变化
                // The controlling module receives the board's control pressure and its raw value,
                // and its processing chain supplies the base pressure stages.
                if (ControllingModule.IsOnline)
                {
                    var channel = ControllingModule.Channel;

                    UpdateAtmosphere(ControllingModule);

                    if (Livedata.CtrllingPressureType != channel.SelectedPressureFunctionalItem.PType)
                    {
                        channel.SetParameters(Livedata.CtrllingPressureType, channel.SelectedPressureFunctionalItem.PUnit,
                            channel.SelectedPressureFunctionalItem.Digits);
                    }
                    //模块的原始数据和正常读数是不一样的两个概念 下位机文档archived Measure:Current Value是原始数据
                    if((Livedata.ExpanderStep!=0)&& ControllingModule== InternalModules[0])
                    {
                        // During an expander step with IPMH controlling, the latched pre-step
                        // pressure is shown instead of the live pressure, while the raw value
                        // stays live.
                        channel.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, ReciprocationBeforePV_kPa, Livedata.CurrentCtrlModulePressureRaw);
                    }
                    else
                    {
                        channel.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.Pressure, Livedata.CurrentCtrlModulePressureRaw);
                    }
                    
                    // The functional item changed event is raised only when the channel's selected
                    // item differs from the one seen on the previous cycle; the first cycle always
                    // raises it.
                    if(lastPFItem != channel.SelectedPressureFunctionalItem)
                    {
                        base.TriggerOnControllingFunctionItemChangedEvent(channel.SelectedPressureFunctionalItem);
                        lastPFItem = channel.SelectedPressureFunctionalItem;
                    }

                    // Each stage falls back to the previous one when its variable is missing: no
                    // Filtered variable gives the frame pressure, no Tared gives the filtered
                    // value, and so on. Example: with only Filtered at 101.3, tared,
                    // height-corrected and final pressures all become 101.3.
                    TPressureVar tvar_0 = channel.VarMgr["Filtered"] as TPressureVar;
                    if (tvar_0 != null)
                        base.FilteredPressure_kPa = tvar_0.Value_kPa;
                    else
                        base.FilteredPressure_kPa = Livedata.Pressure; 

                    TPressureVar tvar_1 = channel.VarMgr["Tared"] as TPressureVar;
                    if (tvar_1 != null)
                        base.TaredPressure_kPa = tvar_1.Value_kPa;
                    else
                        base.TaredPressure_kPa = base.FilteredPressure_kPa;

                    TPressureVar tvar_2 = channel.VarMgr["HeightCorrect"] as TPressureVar;
                    if (tvar_2 != null)
                        base.HeightCorrectedPressure_kPa = tvar_2.Value_kPa;
                    else
                        base.HeightCorrectedPressure_kPa = base.TaredPressure_kPa;

                    //最终压力在着个板上无使用意义
                    TPressureVar tvar_3 = channel.VarMgr.Ref.PV as TPressureVar;
                    if (tvar_3 != null)
                        base.FinalPressure_kPa = tvar_3.Value_kPa;
                    else
                        base.FinalPressure_kPa = base.HeightCorrectedPressure_kPa;

                    // "Filtered" is kept in the controlling pressure type (SetParameters above), so
                    // in gauge control it already is the gauge value.
                    base.FilteredPressure_kPa_G = base.FilteredPressure_kPa;
                }
                else
                {
                    // Without an online controlling module the three earlier stages take the frame
                    // pressure directly, while the final and gauge-filtered values keep their
                    // previous values.
                    base.FilteredPressure_kPa = base.TaredPressure_kPa = base.HeightCorrectedPressure_kPa = Livedata.Pressure;
                }

                #endregion 当前控制PM状态变化

                #region 状态通知 

                // Raised from the comparison done before publication, so it fires once per status
                // transition.
                if (isCurStatusChanged)
                {
                    base.TriggerOnControllingStatusChangedEvent(newLivedata.CtrlStatus);
                }
                #endregion

                #region 一些处理

                // Stability, auto-zero and door damping logic all run on the values just computed
                // in this cycle.
                this.ControllingStability.Execute(base.FinalPressure_kPa, null);
                this.VentingStability.Execute(base.FilteredPressure_kPa_G, null);
                base.ZeroSharedStability.SetValue(this.FilteredPressure_kPa);
                base.OnStabilizing();
                base.OnAutoZeroing();     
                base.OnFrontDoorDamping(Livedata.IsFrontDoorOpened);
                //第5轮数据执行诊断
                if (counter % 5 == 0)
                    this.BoardLiveDiagnosis.Execute(this);

                #endregion 一些处理

                OnLivedataUpdating?.Invoke(this);
                counter++;
                // Each cycle takes at least 100 ms; frames that arrive meanwhile overwrite
                // _InternalLiveData, and only the newest is processed on the next pass.
                Thread.Sleep(sleepMilliseconds);
            }
        }

        /// <summary>
        /// 主线程，目前是界面线程
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="isToOnline"></param>
        private void OnControlModuleOnlineStatusChanging(TelveriaPressureModule pm, bool isInternalModule, bool isToOnline, ref LiquidBoardLiveData liveData, byte proxyAddress)
        {
            // Coming online rebuilds the module's communication parameters at the given proxy
            // address and enables auto-ranging before initializing it.
            if (isToOnline)
            {
                // 配置设备，重新设置内部，外部的CommParams
                pm.SetCommParams(new PMCommParams(
                    new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                    proxyAddress,
                    true
                ));
                pm.Channel.SetIsAutoRangeEnabled(true);

                if (isInternalModule)
                {
                    // Internal modules initialize through CppiCommands.ExecuteFunc with arguments
                    // 3 and 100; if initialization fails the module stays offline and is retried
                    // when the next frame still reports it online.
                    if (CppiCommands.ExecuteFunc(3, 100, pm.Initialize))
                    {
                        SoundManager.OnlinePrompt();
                        pm.Sounds = new BusinessSounds(
                            SoundManager.StartOverRangeAlarm,
                            SoundManager.StopOverRangeAlarm,
                            SoundManager.OnlinePrompt,
                            SoundManager.OfflinePrompt,
                            null,
                            null);
                        pm.SetModuleStatus(ModuleStatus.Online);

                        // Only IPMH (address 0x81) is registered as controllable among the
                        // internal modules.
                        if(pm.PMCommParams.Address==0x81)
                            base.AddControlableModule(pm);
                    }
                }
                else
                {
                    // External modules use ExecuteFunc with arguments 1 and 500 instead.
                    if (CppiCommands.ExecuteFunc(1, 500, pm.Initialize))
                    {
                        SoundManager.OnlinePrompt();
                        pm.Sounds = new BusinessSounds(
                            SoundManager.StartOverRangeAlarm,
                            SoundManager.StopOverRangeAlarm,
                            SoundManager.OnlinePrompt,
                            SoundManager.OfflinePrompt,
                            null,
                            null);
                        pm.SetModuleStatus(ModuleStatus.Online);

                        // The new external module is seeded with the frame's external pressure
                        // right after it goes online.
                        pm.Channel.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, PressureUnit.kPa,
                        liveData.ExtAPressure);

                        // An external module becomes controllable only when its software version
                        // passes the controller version check.
                        if (BaseController.IsPressureModuleControlableByVersion(pm.SWVersion))
                        {
                            base.AddControlableModule(pm);
                        }
                    }
                }

            }
            else
            {
                // If the controlling module drops out while the board is controlling, the board is
                // returned to measure before the module is released.
                if (pm == base.ControllingModule && base.Status == ControllerRunningStatus.Control)
                    base.SetMeasure();

                // Going offline marks the module Unknown, removes it from the controllable set and
                // uninitializes it.
                pm.SetModuleStatus(ModuleStatus.Unknown);

                base.RemoveControlableModule(pm);

                SoundManager.OfflinePrompt();
                pm.UnInitialize();
            }

            // The status event is raised for both directions, including when initialization failed
            // and the module stayed offline.
            base.TriggerOnPressureModuleStatusChangedEvent(pm, isInternalModule, isToOnline);
        }

        /// <summary>
        /// 主线程，目前是界面线程
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="isToOnline"></param>
        private void OnATMModuleOnlineStatusChanging(TelveriaPressureModule pm, bool isToOnline, ref LiquidBoardLiveData liveData)
        {
            // Same online and offline handling for the barometric module, always at address 0x85
            // and without a controllable-module registration.
            if (isToOnline)
            {
                pm.SetCommParams(new PMCommParams(
                    new AsciiWithCppiProxyDispatcher(CommClient, 1, LiquidControlBoard.InnerPressureModuleProxyFunCode),
                    (byte)0x85,
                    true
                ));

                {
                    if (CppiCommands.ExecuteFunc(3, 100, pm.Initialize))
                    {
                        SoundManager.OnlinePrompt();
                        pm.Sounds = new BusinessSounds(
                            SoundManager.StartOverRangeAlarm,
                            SoundManager.StopOverRangeAlarm,
                            SoundManager.OnlinePrompt,
                            SoundManager.OfflinePrompt,
                            null,
                            null);

                        pm.SetModuleStatus(ModuleStatus.Online);
                    }
                }
            }
            else
            {
                // Gauge pressure depends on the barometer, so losing it during control forces
                // measure mode.
                if (PressureType == PressureType.Gauge && base.Status == ControllerRunningStatus.Control)
                    base.SetMeasure();

                pm.SetModuleStatus(ModuleStatus.Unknown);

                SoundManager.OfflinePrompt();
                pm.UnInitialize();
            }

            // Raised for both directions, as for the pressure modules.
            base.TriggerOnATMModuleStatusChangedEvent(pm, isToOnline);
        }

        #endregion 线程守护

        #region 从数据服务外部获取内部的活动数据

        /// <summary>
        /// 为了兼容性 保留 设置液压板活动数据的接口
        /// </summary>
        /// <param name="data"></param>
        public bool SetInternalLiveData(byte[] data)
        {
            bool rt = false;


            var list = data.ToList();
            LiquidBoardLiveData liveData;
            // The bytes are parsed as a telegram; only a status-OK telegram whose block parses as
            // live data is accepted, otherwise the method returns false and nothing changes.
            var tgm = new iCppiTelegram(data.ToList(), 517);
            if (iCppiTelegram.IsStatusOk(tgm))
            {
                if (LiquidBoardLiveData.TryParse(tgm.Block, out liveData))
                {
                    // IsToolTrans marks the frame as injected; OnRunning then sets DRV1 from the
                    // frame's expander valve state directly.
                    liveData.IsToolTrans = true;
                    _InternalLiveData = liveData;

                    // Wakes the running thread exactly as a polled frame does.
                    _RunningWaitEvent.Set();

                    rt = true;

                }
            }
            return rt;
        }


        #endregion

        /// <summary>
        /// The barometric module's processed value is preferred in its own unit; when it is offline
        /// the frame's atmosphere value in kPa is used. An online barometer without a pressure
        /// variable leaves the module's atmosphere unchanged.
        /// </summary>
        private void UpdateAtmosphere(TelveriaPressureModule pm)
        {
            if (ATMRefModule.IsOnline)
            {
                TPressureVar var = ATMRefModule.Channel.VarMgr.Ref.PV as TPressureVar;
                if (var != null)
                    pm.Channel.UpdateAtmosphere(var.Value, var.PUnit);
            }
            else
            {
                pm.Channel.UpdateAtmosphere(Livedata.Atmosphere, PressureUnit.kPa);
            }
        }


        #region 过滤PM数据

        /// <summary>
        /// PM反馈数据过滤器
        /// </summary>
        /// <param name="livedata"></param>
        /// <returns></returns>
        private LiquidBoardLiveData PMFilterProcessedValue(LiquidBoardLiveData livedata)
        {
            // Applies a step filter to up to four pressures in the frame, each only when its
            // filter is enabled and its module is online; other fields pass through unchanged.
            try
            {
                if (base.PMFilterDic != null)
                {
                    double delta = Double.NaN;

                    if (base.PMFilterDic[BoardFilterPMType.Controlling]?.Enable == true 
                        && base.ControllingModule.IsOnline)
                    {
                        // Example: a controlling range span of 200 kPa gives a delta of 200 ×
                        // 0.0005 = 0.1 kPa per step.
                        delta = Units.Convert(base.ControllingModule.Channel.Range.Span,
                            base.ControllingModule.Channel.Range.Unit, PressureUnit.kPa) *
                            pmFilterPerFS; //MPC限制的最低量程为76.5pa，压力模块限制的量程为140pa

                        // The filter is reconfigured only when the computed delta differs from its
                        // current maximum, so a range change takes effect on the next frame.
                        if (delta != base.PMFilterDic[BoardFilterPMType.Controlling].GetMaxDelta())
                        {
                            base.PMFilterDic[BoardFilterPMType.Controlling].SetConfig(FilterType.Single, delta, 1, base.PMFilterSeconds);
                        }
                        livedata.Pressure = (float)base.PMFilterDic[BoardFilterPMType.Controlling].Execute(livedata.Pressure, null);
                    }

                    if (base.PMFilterDic[BoardFilterPMType.HPM]?.Enable == true
                        && IPMH.IsOnline)
                    {
                        delta = Units.Convert(IPMH.Channel.Range.Span,
                            IPMH.Channel.Range.Unit, PressureUnit.kPa) *
                            pmFilterPerFS; 

                        if (delta != base.PMFilterDic[BoardFilterPMType.HPM].GetMaxDelta())
                        {
                            base.PMFilterDic[BoardFilterPMType.HPM].SetConfig(FilterType.Single, delta, 1, base.PMFilterSeconds);
                        }
                        // The HPM filter acts on IPMH's inner-type pressure, not on the raw
                        // calibration value that OnRunning also sends to IPMH.
                        livedata.IPMH_kPa_InnerPType = (float)base.PMFilterDic[BoardFilterPMType.HPM].Execute(livedata.IPMH_kPa_InnerPType, null);
                    }

                    if (base.PMFilterDic[BoardFilterPMType.EPM]?.Enable == true && base.IsExternalModuleOnline)
                    {
                        delta = Units.Convert(ExternalModules[0].Channel.Range.Span,
                            ExternalModules[0].Channel.Range.Unit, PressureUnit.kPa) *
                            pmFilterPerFS; 

                        if (delta != base.PMFilterDic[BoardFilterPMType.EPM].GetMaxDelta())
                        {
                            base.PMFilterDic[BoardFilterPMType.EPM].SetConfig(FilterType.Single, delta, 1, base.PMFilterSeconds);
                        }
                        livedata.ExtAPressure = (float)base.PMFilterDic[BoardFilterPMType.EPM].Execute(livedata.ExtAPressure, null);
                    }

                    if (base.PMFilterDic[BoardFilterPMType.ATM]?.Enable == true && ATMRefModule.IsOnline)
                    {
                        delta = Units.Convert(ATMRefModule.Channel.Range.Span,
                            ATMRefModule.Channel.Range.Unit, PressureUnit.kPa) *
                            pmFilterPerFS; 

                        if (delta != base.PMFilterDic[BoardFilterPMType.ATM].GetMaxDelta())
                        {
                            base.PMFilterDic[BoardFilterPMType.ATM].SetConfig(FilterType.Single, delta, 1, base.PMFilterSeconds);
                        }
                        livedata.Atmosphere = (float)base.PMFilterDic[BoardFilterPMType.ATM].Execute(livedata.Atmosphere, null);
                    }
                }
            }
            catch 
            {
                
            }
            // Any exception ends the filtering silently and returns the frame as far as it was
            // filtered.
            return livedata;
        }

        #endregion

        #region LiveDate数据

        /// <summary>
        /// 初始化所有模块的在线状态：做过初始化的模块更新在线状态
        /// </summary>
        private bool InitializeInternalModules()
        {
            // Returns true when at least one internal module is online after the pass; bRet never
            // changes, so flag just records whether any module came online.
            bool bRet = true;
            bool flag = false;
            var flags = Livedata.IPMOnlineStatuses;
            for (int i = 0; i < flags.Length && i < InternalModules.Count; i++)
            {
                bool bOnline = flags[i];
                var module = InternalModules[i];
                // Only modules reported online are processed here; offline ones are left as they
                // are until OnRunning sees a change.
                if (bOnline )
                {
                    OnControlModuleOnlineStatusChanging(module, true, bOnline, ref _Livedata, module.PMCommParams.Address);
                    if (module.IsOnline)
                        flag |= bRet;
                }
            }
            return flag;
        }

        private void InitializeATMModule()
        {
            // Brings the barometer online only when the seeding frame reports it; an offline
            // barometer is picked up later by OnRunning.
            bool online = Livedata.HighBarmometerOnline;
            if (online)
            {
                OnATMModuleOnlineStatusChanging(_ATMRefModule, online, ref _Livedata);
            }
        }
        #endregion LiveDate数据

        /// <summary>
        /// Only the local feature flag changes; no command is sent to the board.
        /// </summary>
        public override bool SetDeadBandSelfAdaptiveEnable(bool enable)
        {
            this.LiquidFeature.DeadBandSelfAdaptiveEnable = enable;
            return true;
        }


        #region operation data

        /// <summary>
        /// Copies one live frame into an operation record, adds the type-specific section and
        /// stores it serialized with protobuf; any exception drops the record silently.
        /// </summary>
        public void AddOperationData(LiquidBoardLiveData boardLiveData)
        {
            try
            {
                OperationLivedata_Liquid operationLivedata = new OperationLivedata_Liquid();
                operationLivedata.LiveDataType = (byte)boardLiveData.LiveDataType;
                operationLivedata.CtrlStatus = (byte)boardLiveData.CtrlStatus;

                operationLivedata.ModulesStatus = boardLiveData.ModulesStatus;
                operationLivedata.CtrlExecutingProgress = boardLiveData.CtrlExecutingProgress;
                operationLivedata.ctrlModule = boardLiveData.CurrentCtrlModuleIndex;

                operationLivedata.CurrentCtrlModulePressureRaw = boardLiveData.CurrentCtrlModulePressureRaw;
                operationLivedata.CtrllingPressureType = (byte)boardLiveData.CtrllingPressureType;
                operationLivedata.Pressure = boardLiveData.Pressure;
                operationLivedata.Target = boardLiveData.Target;
                operationLivedata.PumpSourcePressure = boardLiveData.PumpSourcePressure;
                operationLivedata.SuperchargeFrontPressure = boardLiveData.SuperchargeFrontPressure;
                operationLivedata.PistonPosition = boardLiveData.PistonPosition;
                operationLivedata.IPMH_kPa_InnerPType = boardLiveData.IPMH_kPa_InnerPType;
                operationLivedata.ExtAPressure = boardLiveData.ExtAPressure;
                operationLivedata.ExtBPressure = boardLiveData.ExtBPressure;
                operationLivedata.Atmosphere = boardLiveData.Atmosphere;
                operationLivedata.AtmReferenceValue = boardLiveData.AtmReferenceValue;
                operationLivedata.SwitchByte = boardLiveData.SwitchByte;
                operationLivedata.SwitchActionValue = boardLiveData.SwitchActionValue;
                operationLivedata.ExpanderInfo = boardLiveData.ExpanderInfo;
                operationLivedata.ExpanderStep = boardLiveData.ExpanderStep;
                // Exception bytes are stored as dashed hex text. Example: bytes 0x01, 0xAB become
                // "01-AB"; no bytes give an empty string.
                operationLivedata.Exception = boardLiveData.Exception._exceptionBytes == null ?
                    string.Empty :
                    BitConverter.ToString(boardLiveData.Exception._exceptionBytes);

                // Settings come from the current user configuration, not from the board.
                operationLivedata.Setting = GetOperationDataSetting();

                // Only the section matching the frame's type is filled; Normal frames carry no
                // extra section.
                switch (boardLiveData.LiveDataType)
                {
                    case LiquidBoardLiveDataType.Calibration:
                        operationLivedata.Calibration = GetOperationCalibrationLiveData(boardLiveData);
                        break;
                    case LiquidBoardLiveDataType.Voltage:
                        operationLivedata.Voltage = GetOperationVoltageLiveData(boardLiveData);
                        break;
                    case LiquidBoardLiveDataType.Temperature:
                        operationLivedata.Temperature = GetTemperatureLiveData(boardLiveData);
                        break;

                    case LiquidBoardLiveDataType.Current:
                        operationLivedata.Current = GetCurrentLiveData(boardLiveData);
                        break;

                    case LiquidBoardLiveDataType.ControlInformation:
                        operationLivedata.CtrlInformation = GetCtrlInformationLiveData(boardLiveData);
                        break;
                    default:
                        break;
                }

                OperationData data = new OperationData()
                {
                    Type = OperationDataType.Liquid,
                    DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff"),
                    Data = CommonMethod.ProtobufSerialize<OperationLivedata_Liquid>(operationLivedata),
                };

                OperationDataManager.Entity.AddOperationData(data);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The helpers below copy one section field by field and return null when the frame lacks
        /// that section, leaving the record's property null.
        /// </summary>
        private OperationCtrlInformationLiveData GetCtrlInformationLiveData(LiquidBoardLiveData boardLiveData)
        {
            if (boardLiveData.CtrlInformationData == null)
            {
                return null;
            }
            else
            {
                OperationCtrlInformationLiveData data = new OperationCtrlInformationLiveData();
                data.ControlPMLPressure = boardLiveData.CtrlInformationData.ControlPMLPressure;
                data.ControlPMHPressure = boardLiveData.CtrlInformationData.ControlPMHPressure;
                data.OpenCloseValves = boardLiveData.CtrlInformationData.OpenCloseValves;
                data.ControlValveVinL = boardLiveData.CtrlInformationData.ControlValveVinL;
                data.ControlValveVoutL = boardLiveData.CtrlInformationData.ControlValveVoutL;
                data.ControlValveVinH = boardLiveData.CtrlInformationData.ControlValveVinH;
                data.ControlValveVoutH = boardLiveData.CtrlInformationData.ControlValveVoutH;
                data.PumpSourceOutput = boardLiveData.CtrlInformationData.PumpSourceOutput;
                data.PistonOutput = boardLiveData.CtrlInformationData.PistonOutput;
                data.PumpSpeed = boardLiveData.CtrlInformationData.PumpSpeed;
                data.PistonSpeed = boardLiveData.CtrlInformationData.PistonSpeed;
                return data;
            }
        }

        private OperationCurrentLiveData GetCurrentLiveData(LiquidBoardLiveData boardLiveData)
        {
            if (boardLiveData.CurrentData == null)
            {
                return null;
            }
            else
            {
                OperationCurrentLiveData data = new OperationCurrentLiveData();
                data.PumpCurrent = boardLiveData.CurrentData.PumpCurrent;
                data.IsolationValveCurrent = boardLiveData.CurrentData.IsolationValveCurrent;
                data.LinValveCurrent = boardLiveData.CurrentData.LinValveCurrent;
                data.LoutValveCurrent = boardLiveData.CurrentData.LoutValveCurrent;
                data.HinValveCurrent = boardLiveData.CurrentData.HinValveCurrent;
                data.HoutValveCurrent = boardLiveData.CurrentData.HoutValveCurrent;
                return data;
            }
        }

        private OperationTemperatureLiveData GetTemperatureLiveData(LiquidBoardLiveData boardLiveData)
        {
            if (boardLiveData.TemperatureData == null)
            {
                return null;
            }
            else
            {
                OperationTemperatureLiveData data = new OperationTemperatureLiveData();
                data.CtrlBoardTemperature = boardLiveData.TemperatureData.CtrlBoardTemperature;
                return data;
            }
        }

        private OperationVoltageLiveData GetOperationVoltageLiveData(LiquidBoardLiveData boardLiveData)
        {
            if (boardLiveData.VoltageData == null)
            {
                return null;
            }
            else
            {
                OperationVoltageLiveData data = new OperationVoltageLiveData();
                data.PowerVoltage = boardLiveData.VoltageData.PowerVoltage;
                data.P24V = boardLiveData.VoltageData.P24V;
                data.P12V = boardLiveData.VoltageData.P12V;
                data.P7V = boardLiveData.VoltageData.P7V;
                data.P5VForCtrlingModule = boardLiveData.VoltageData.P5VForCtrlingModule;
                data.P7VForExtModule = boardLiveData.VoltageData.P7VForExtModule;
                data.P5V = boardLiveData.VoltageData.P5V;
                data.Grating5V = boardLiveData.VoltageData.Grating5V;
                return data;
            }
        }

        private OperationCalibrationLiveData GetOperationCalibrationLiveData(LiquidBoardLiveData boardLiveData)
        {
            if (boardLiveData.CalibrationData == null)
            {
                return null;
            }
            else
            {
                OperationCalibrationLiveData data = new OperationCalibrationLiveData();
                data.IPMHRaw_kPa = boardLiveData.CalibrationData.IPMHRaw_kPa;
                data.IPMLRaw_kPa = boardLiveData.CalibrationData.IPMLRaw_kPa;
                data.ATM_Raw_kPa = boardLiveData.CalibrationData.ATM_Raw_kPa;
                data.PumpSourcePinRaw = boardLiveData.CalibrationData.PumpSourcePinRaw;
                data.SuperchargeFrontPctlRaw = boardLiveData.CalibrationData.SuperchargeFrontPctlRaw;
                return data;
            }
        }

        /// <summary>
        /// Reads the controller and slew rate configurations at call time, so each record holds the
        /// settings in force when it was written.
        /// </summary>
        private OperationSetting GetOperationDataSetting()
        {
            ControllerConfig cfg = IXVOTRA.ConfigCenter.UserConfigManager.GetControllerConfig();
            SlewRateConfig cfg2 = IXVOTRA.ConfigCenter.UserConfigManager.GetControllerSlewRateConfig();
            SlewRateConfig cfg3 = IXVOTRA.ConfigCenter.UserConfigManager.GetVentSlewRateConfig();
            OperationSetting setting = new OperationSetting();
            setting.RangeSelectionMode = (byte)cfg.RangeSelectionMode;
            setting.PressureType = (byte)cfg.PressureType;

            setting.SlewRateType = cfg2.SlewRateType;
            setting.SlewRatekPaPerSeconds = cfg2.SlewRatekPaPerSeconds;

            setting.VentSlewRateType = cfg3.SlewRateType;
            setting.VentSlewRatekPaPerSeconds = cfg3.SlewRatekPaPerSeconds;
            return setting;
        }

        /// <summary>
        /// Records one command code with its parameters and result; a null parameter string is
        /// stored as empty, and any exception drops the record.
        /// </summary>
        public void AddOperationDataCommand(int code, string para, bool result)
        {
            try
            {
                OperationCommand cmd = new OperationCommand();
                cmd.Code = code;
                cmd.Parameters = para ?? string.Empty;
                cmd.Result = result;

                OperationData data = new OperationData()
                {
                    Type = OperationDataType.Commad,
                    DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff"),
                    Data = CommonMethod.ProtobufSerialize<OperationCommand>(cmd),
                };
                OperationDataManager.Entity.AddOperationData(data);
            }
            catch (Exception)
            {
            }
        }

        #endregion operation data


        #region 代理设置

        /// <summary>
        /// Reads the board's absolute pressure ability range; the outputs stay zero and the result
        /// is false when the read fails or either limit is 0.
        /// </summary>
        public override bool GetControllerPressureRange(out float lower_KPa_A, out float upper_KPa_A, out byte controlParameter)
        {
            lower_KPa_A = upper_KPa_A = 0;
            controlParameter = 0;
            try
            {
                if (Commands.GetControlPressureRange(out LiquidControlPressureRangeConfig cfg))
                {
                    // A limit of exactly 0 counts as not configured, so such a range is rejected.
                    if (cfg != null && cfg.PressureAbility_LowLimit_kPa_Abs != 0 &&
                        cfg.PressureAbility_HighLimit_kPa_Abs != 0)
                    {
                        lower_KPa_A = cfg.PressureAbility_LowLimit_kPa_Abs;
                        upper_KPa_A = cfg.PressureAbility_HighLimit_kPa_Abs;
                        controlParameter = cfg.ControlParameter;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the range as one configuration; any exception is turned into false.
        /// </summary>
        public override bool SetControllerPressureRange(float lower_KPa_A, float upper_KPa_A, byte controlParameter)
        {
            try
            {
                LiquidControlPressureRangeConfig param = new LiquidControlPressureRangeConfig();
                param.PressureAbility_LowLimit_kPa_Abs = lower_KPa_A;
                param.PressureAbility_HighLimit_kPa_Abs = upper_KPa_A;
                param.ControlParameter = controlParameter;
                return Commands.SetControlPressureRange(param);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion 代理设置


        #region 蓄能器诊断
        // 通讯：1.启动过程测试  2.返回结果 3.获取诊断项的过程状态

        public bool StartProcessTest(ControllerProcessTestType processTestItem)
        {
            return Commands.SetProcessDiagnosticItem((byte)processTestItem);
        }

        /// <summary>
        /// Reads the diagnostic message for a process test; for the accumulator check, a finished
        /// test with a normal or warning code also updates AccumulatorPressure_kPa.
        /// </summary>
        public bool GetProcessTestStatus(ControllerProcessTestType processTestItem, out string testResultMsg)
        {
            bool rt = Commands.GetProcessDiagnosticMessages((byte)processTestItem, out testResultMsg);
            //测试结束了，返回的消息不为空。
            if (rt && !string.IsNullOrEmpty(testResultMsg))
            {
                switch (processTestItem)
                {
                    //完成蓄能器压力检查功能的测试，告知DUT蓄能器压力和蓄能器的充气压力。
                    //”流程执行成功，msg=ERRcode=100:test=1234.56MPa,charge=88.1234MPa”：ERRcode=100 蓄能器压力正常；
                    //“流程执行成功，msg=ERRcode=119:test=1234.56kPa,charge=15.7kPa”：ERRcode=119为充气警告；
                    case ControllerProcessTestType.AccumulatorCheck:
                        {
                            int index;
                            int errorCode = 0;


                            // 从错误消息中获取蓄能器压力和蓄能器的充气压力。
                            string errorCodeText = "ERRcode=";
                            // The code is the three characters after "ERRcode="; when the marker
                            // is missing or the text is not a number, errorCode stays 0 and no
                            // pressure is stored.
                            index = testResultMsg.IndexOf(errorCodeText);

                            if (index != -1)
                            {
                                // Example: "msg=ERRcode=119:test=1234.56kPa,charge=15.7kPa" yields
                                // "119", so errorCode is 119 and the pressure is parsed.
                                string testCode = testResultMsg.Substring(index + errorCodeText.Length, 3);

                                int.TryParse(testCode, out errorCode);
                            }

                            if (errorCode == 100 || errorCode == 119)
                            {
                                string accPressureText = ":test=";
                                index = testResultMsg.IndexOf(accPressureText);
                                if (index != -1)
                                {
                                    index += accPressureText.Length;
                                    var index2 = testResultMsg.IndexOf(',', index);
                                    if (index2 != -1)
                                    {
                                        // The pressure text runs from after ":test=" up to the
                                        // next comma, here "1234.56kPa".
                                        string testPMText = testResultMsg.Substring(index, index2 - index);//"1234.56MPa"

                                        if (XString.ParseValueWithUnitText(testPMText, out double testPM, out string testPMUnitText))
                                        {
                                            PressureUnit unit = TelveriaPressureModuleUnitMap.GetUnitByCommandsPUnitName(
                                                testPMUnitText) as PressureUnit;
                                            // An unrecognized unit text is treated as kPa, so the
                                            // number is stored unconverted.
                                            if (unit == null)
                                                unit = PressureUnit.kPa;

                                            // Assigning through the property stamps the update
                                            // time and triggers persistence and the update event.
                                            // Example: if the unit text maps to MPa, a reading of
                                            // 2.5 is stored as 2500 kPa.
                                            AccumulatorPressure_kPa = PressureUnit.ConverttoKPa(testPM, unit);
                                        }
                                    }
                                }

                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return rt;
        }

        /// <summary>
        /// Thin pass-throughs to the board command set; the result is whatever the board command
        /// returns.
        /// </summary>
        public bool SetProcessTestState(ControllerProcessTestType processTestItem, byte state)
        {
            return Commands.SetProcessDiagnosticStepState((byte)processTestItem, state);
        }

        public bool SetSwitchTest(byte state, byte mode, float pressLower, float pressUpper, float maxSlewRate)
        {
            return Commands.SetSwichTestParameters(state, mode, pressLower, pressUpper, maxSlewRate);
        }
        #endregion 蓄能器充气



        #region 上电复位   

        /// <summary>
        /// Resets the piston position after power-on: waits for the expander sensor if needed,
        /// vents, optionally re-pressurizes to the higher of the two given pressures, then returns
        /// to measure. Any signaled wait handle aborts with false.
        /// </summary>
        internal bool PowerOnPistonPositionReset(Func<int, int> setProgress, int min, int max, float hpmPV_kPa, float epmPV_kPa, bool drv1IsLoadVolumeExpander, EventWaitHandle[] waitEvents)
        {
            try
            {
                // At least one wait handle is required because every wait doubles as the abort
                // check.
                if (waitEvents == null || waitEvents.Length == 0)
                    return false;

                //0-10%，收到配置完成["容积代理接口"配置完成 - “容积代理接口“开启输出]消息
                setProgress?.Invoke(min + (int)((max - min) * 0.1f));
                long tick;
                // WaitAny returns WaitHandle.WaitTimeout (0x102) only when no handle was signaled,
                // so the 500 ms wait acts as a delay and any other result means abort.
                if (WaitHandle.WaitAny(waitEvents, 500) != 0x00000102)
                    return false;
                tick = Environment.TickCount64;
                // With DRV1 used as load volume expander, the loop waits up to 10 s for the piston
                // position sensor to come online.
                while (drv1IsLoadVolumeExpander && Livedata.ExpanderPistonPositionIsOffline)
                {
                    if (Environment.TickCount64 - tick > 10000)
                    {
                        LogHelper.Error($"Power on piston position reset fail. state:{Livedata.CtrlStatus}  hpm:{Livedata.IPMH_kPa_InnerPType}  pctrl:{Livedata.SuperchargeFrontPressure} position sensor Offline:{Livedata.ExpanderPistonPositionIsOffline}");
                        return false;
                    }
                    if (WaitHandle.WaitAny(waitEvents, 500) != 0x00000102)
                        return false;
                }

                //10-30%，卸压(VENT)，并等待气压下降到100KPa之下。
                if (!Commands.SetControlStatus(ControllerRunningStatus.Vent))
                {
                    LogHelper.Error($"Power on piston position reset vent fail. state:{Livedata.CtrlStatus}  hpm:{Livedata.IPMH_kPa_InnerPType}  pctrl:{Livedata.SuperchargeFrontPressure}");
                    return false;
                }
                // Venting must bring IPMH below 1000 and the supercharge front pressure below 100
                // within 60 s, checked every 200 ms.
                tick = Environment.TickCount64;
                while (true)
                {
                    if (WaitHandle.WaitAny(waitEvents, 200) != 0x00000102)
                        return false;
                    if (Environment.TickCount64 - tick > 60000)
                    {
                        LogHelper.Error($"Power on piston position reset vent time out. state:{Livedata.CtrlStatus}  hpm:{Livedata.IPMH_kPa_InnerPType}  pctrl:{Livedata.SuperchargeFrontPressure}");
                        return false;
                    }

                    // In gauge control the front pressure is made relative by subtracting the
                    // atmosphere. Example: 180 front and 101 atmosphere give 79, which passes the
                    // below 100 test.
                    var testPcrl = Livedata.CtrllingPressureType == PressureType.Gauge ? Livedata.SuperchargeFrontPressure - Livedata.Atmosphere : Livedata.SuperchargeFrontPressure;

                    if (Livedata.IPMH_kPa_InnerPType < 1000 && testPcrl<100)
                    {
                        break;
                    }
                }

                //30-60%，PCTL更新到7000KPa，BLS更新到1000KPa
                setProgress?.Invoke(min + (int)((max - min) * 0.3f));
                // The target is the higher of the two pressures captured before the task started.
                float compare1 = hpmPV_kPa;
                if (hpmPV_kPa < epmPV_kPa)
                {
                    compare1 = epmPV_kPa;
                }
                // Re-pressurizing happens only when the target exceeds the vented IPMH pressure by
                // more than 200; otherwise the board goes straight to measure. Example: targets
                // 9000 and 8000 with IPMH at 500 give a target of 9000 and a difference of 8500.
                if (compare1 - Livedata.IPMH_kPa_InnerPType > (200))//相差2%           
                {
                    //目标和当前气压相差2%，执行回零
                    if (compare1 > 7000)
                    {
                        // Targets above 7000 are approached in two stages: first to 7000 until
                        // IPMH reaches 6900, then to the final target.
                        if (!ControlCommands.SetToControl(7000, 1000))
                        {
                            LogHelper.Error($"Power on piston position reset Control fail. state:{Livedata.CtrlStatus} target:{7000}  hpm:{Livedata.IPMH_kPa_InnerPType}");
                            return false;
                        }
                        tick = Environment.TickCount64;
                        while (true)
                        {
                            if (WaitHandle.WaitAny(waitEvents, 100) != 0x00000102)
                                return false;
                            if (Environment.TickCount64 - tick > 60000)
                            {
                                LogHelper.Error($"Power on piston position reset Control time out. state:{Livedata.CtrlStatus} target:{7000}  hpm:{Livedata.IPMH_kPa_InnerPType}");
                                return false;
                            }

                            if (Livedata.IPMH_kPa_InnerPType >= 7000 - 100)
                            {
                                break;
                            }
                        }
                    }

                    //60-90%，PCTL和BLS更新到目标压力+1%，期间如果漏气，重新加压。
                    setProgress?.Invoke(min + (int)((max - min) * 0.6f));
                    // The final set point is the target plus 100, and the loop ends once IPMH
                    // reaches the target itself. Example: target 9000 gives set point 9100 and
                    // exit at 9000 or above.
                    if (!ControlCommands.SetToControl(compare1 + (100), 1000))
                    {
                        LogHelper.Error($"Power on piston position reset Control fail. state:{Livedata.CtrlStatus} target:{compare1}  hpm:{Livedata.IPMH_kPa_InnerPType}");
                        return false;
                    }
                    tick = Environment.TickCount64;
                    while (true)
                    {
                        if (WaitHandle.WaitAny(waitEvents, 100) != 0x00000102)
                            return false;
                        if (Environment.TickCount64 - tick > 60000)
                        {
                            LogHelper.Error($"Power on piston position reset Control time out. state:{Livedata.CtrlStatus} target:{compare1}  hpm:{Livedata.IPMH_kPa_InnerPType}");
                            return false;
                        }

                        if (Livedata.IPMH_kPa_InnerPType >= compare1)
                        {
                            break;
                        }
                    }
                }

                //90-100%，进入Measure模式，完成上电回零操作，退出测试模式。
                ControlCommands.SetToMeasure();

                // The finally block reports max again on every path, including failures.
                setProgress?.Invoke(max);

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
            finally
            {
                // On every exit path DRV1 goes back to load volume expander mode and is switched
                // on, undoing what StartLoadVolumeExpanderTask set before the call.
                if(drv1IsLoadVolumeExpander)
                {
                    LoadVolumeExpanderMode mode = new LoadVolumeExpanderMode(Obdalio.Core.Switch.SwitchStatus.Opened);
                    ExtendInterfaceService.Instance.SetDORunningMode("DRV1", mode);
                    ExtendInterfaceService.Instance?.DRV1?.SetStatus(true);
                }

                setProgress?.Invoke(max);
            }
        }


        #endregion 上电复位


        #region 蓄能器诊断


        /// <summary>
        /// Runs the board's accumulator check with progress mapped into min to max, optionally
        /// exhausting and refilling first; returns true only when a check reached 100 % and its
        /// result was read.
        /// </summary>
        internal bool CheckingAccumulator(Func<int, int> setProgress, int min, int max, EventWaitHandle[] waitEvents, bool isNeedExhaust, bool isForceChecking = false)
        {
            if (waitEvents == null || waitEvents.Length == 0)
                return false;


          
            //自动诊断时，要求蓄能器工作压力在工作范围内，且距上次诊断时间超过设定间隔才进行
            if (!isForceChecking)
            {
                // Without forcing, an accumulator that is out of the working range or was checked
                // recently counts as done, so the method succeeds without testing.
                if (!IsAccumulatorCheckRequired)
                {
                    setProgress?.Invoke(max);
                    return true;
                }
            }

            //1-6%，告知下位机开始诊断
            //6-14%，Vent到0
            //15-94%，下位机进行诊断，并返回结果
            //95-98%，控制板执行充气和充氮气操作
            //99-100%，上位机执行操作

            int progress;
            // The callback returns the board's current progress; without a callback the progress
            // becomes max.
            progress = setProgress?.Invoke(min + 5) ?? max;

            int waitRst;
            //Vent到0
            if (isNeedExhaust && SetExhaust())
            {
                // First waits up to about 21 polls of 500 ms for the board to enter Exhaust, then
                // until the exhaust progress reaches 100.
                int index = 0;
                do
                {
                    waitRst = WaitHandle.WaitAny(waitEvents, 500);
                    if (waitRst != 0x00000102)
                    {
                        return false;
                    }
                } while (Livedata.CtrlStatus != ControllerRunningStatus.Exhaust && index++ < (20));

                //等待Vent完成
                int curV = Livedata.CtrlExecutingProgress;
                while (Livedata.CtrlStatus == ControllerRunningStatus.Exhaust && curV < 100)
                {
                    waitRst = WaitHandle.WaitAny(waitEvents, 500);
                    if (waitRst != 0x00000102)
                    {
                        return false;
                    }
                    curV = Livedata.CtrlExecutingProgress;
                }

                progress = setProgress?.Invoke(min + 10) ?? max;
                // Five one-second cycles alternate two valve patterns before the pump source
                // pressure is checked.
                for (int i = 0; i < 5; i++)
                {
                    //DUT将进行充氮气和充气操作，所以需要告诉DUT，装满气后再进行下一步，
                    Commands.SetValvesStatus(0x01, 1, 1, 1, 1, 0, 0);
                    waitRst = WaitHandle.WaitAny(waitEvents,1000);
                    if (waitRst != 0x00000102)
                    {
                        return false;
                    }
                    Commands.SetValvesStatus(0x01, 0, 0, 1, 1, 0, 0);
                }
                // Refilling fails when the pump source pressure exceeds 500, or 600 in gauge
                // control, where 100 is added.
                double maxPressure = 500;
                if (Instance.Livedata.CtrllingPressureType == PressureType.Gauge)
                    maxPressure += 100;
                if (Instance.Livedata.PumpSourcePressure > maxPressure)
                {
                    return false;
                }

                Commands.SetValvesStatus(0x01, 1, 1, 1, 1, 0, 0);
            }


            // Later progress starts from the last reported value, so the check's share fills the
            // rest of the range.
            min = progress;

            // Up to two attempts; a second one runs only when the first did not reach 100 %
            // progress.
            int checkingCount = 2;
            bool isChecked = false;
            for (int checkingIndex = 1; checkingIndex <= checkingCount; checkingIndex++)
            {
                if (this.StartProcessTest( ControllerProcessTestType.AccumulatorCheck))
                {
                    {
                        int index = 0;
                        // Waits up to 10 polls of 200 ms until the board is in AccumulatorCheck
                        // and not still showing a finished check, so an old 100 % is not mistaken
                        // for this run's result.
                        while ((Livedata.CtrlStatus != ControllerRunningStatus.AccumulatorCheck
                            || (Livedata.CtrlStatus == ControllerRunningStatus.AccumulatorCheck && Livedata.CtrlExecutingProgress >= 100)) &&
                            index++ < (10))
                        {
                            waitRst = WaitHandle.WaitAny(waitEvents, 200);
                            if (waitRst != 0x00000102)
                            {
                                return false;
                            }
                        }

                        //等待测试完成
                        int curV = Livedata.CtrlExecutingProgress;
                        while (Livedata.CtrlStatus == ControllerRunningStatus.AccumulatorCheck && curV < 100)
                        {
                            waitRst = WaitHandle.WaitAny(waitEvents, 500);
                            if (waitRst != 0x00000102)
                            {
                                return false;
                            }
                            curV = Livedata.CtrlExecutingProgress;
                            // Each attempt covers half of the remaining range. Example: min 10,
                            // max 100 and board progress 50 give 10 + 90 × 50 / 200 = 32.
                            progress = min + (max - min) * curV / (100 * checkingCount);
                            setProgress?.Invoke(progress);
                        }

                        min = progress;

                        //第2次结束了，检测测试结果是否成功
                        if (curV == 100 || checkingIndex == checkingCount)
                        {
                            // Success needs both a readable test message and full progress;
                            // reading the message also stores the measured accumulator pressure.
                            isChecked = GetProcessTestStatus(ControllerProcessTestType.AccumulatorCheck, out string _) && curV == 100;
                            break;
                        }
                    }

                }
            }

            setProgress?.Invoke(max);
            return isChecked;
        }


        /// <summary>
        /// The setter stamps the current time first; the explicit assignment then replaces it with
        /// the given time, so a restored reading keeps its original age for
        /// IsAccumulatorCheckRequired.
        /// </summary>
        internal void UpdateAccumulatorInfo(double accumulatorPressure_kPa, DateTime updateDatetime)
        {
            this.AccumulatorPressure_kPa = accumulatorPressure_kPa;
            this.AccumulatorPressure_UpdateDatetime = updateDatetime;
        }


        /// <summary>
        /// 启动取消蓄能器检查
        /// </summary>
        /// <returns></returns>
        public bool StartCheckingAccumulatorTask()
        {
            // Queues a control task that runs a forced accumulator check with exhausting,
            // reporting progress 0–100 as the VirtualProcessTest status.
            var task = base.StartNewControlTask((ctrlTaskData) =>
            {
                XResult result = XResult.Abort;

                // The task is shown as running at 0 % before the check starts; on failure the
                // status switches to MalfunctionStopped.
                this.SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, 0);
                //2. 执行
                bool rt = CheckingAccumulator(
                    progress =>
                    {
                        SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, progress);
                        return ControlExecutingProgress;
                    }, 0, 100, new EventWaitHandle[] { ctrlTaskData.WaitEvent }, true, isForceChecking: true);

                //3.设置任务的结果信息
                if (rt)
                {
                    result = XResult.Success;
                }
                else
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest,
                  (int)ControllerExceptionalStatus.MalfunctionStopped);
                    result = XResult.Failed_By_Execute;
                }

                return new ControlTaskResult(ctrlTaskData.TaskId, result);
            });

            // True only means the task was queued; its outcome is reported through the control
            // status and the task result.
            if (task != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 启动取消容积代理器
        /// </summary>
        /// <returns></returns>
        public bool StartLoadVolumeExpanderTask()
        {
            // Queues a control task that resets the piston position, using the IPMH and external
            // pressures present when the task starts as targets.
            var task = base.StartNewControlTask((ctrlTaskData) =>
            {
                float hpmPV_kPa = Livedata.IPMH_kPa_InnerPType;
                float epmPV_kPa = Livedata.ExtAPressure;
                bool drv1IsLoadVolumeExpander = false;

                // When DRV1 serves as load volume expander it is switched to manual mode and
                // turned off for the reset; PowerOnPistonPositionReset restores it in its finally
                // block.
                if(ExtendInterfaceService.Instance?.DRV1?.RunningMode?.Mode== ExtendInterfaceRunningMode.LoadVolumeExpander)
                {
                    ManualRunningMode mode = new ManualRunningMode(Obdalio.Core.Switch.SwitchStatus.Opened);
                    ExtendInterfaceService.Instance.SetDORunningMode("DRV1", mode);
                    ExtendInterfaceService.Instance?.DRV1?.SetStatus(false);
                    drv1IsLoadVolumeExpander = true;
                }

                //2. 执行
                XResult result = XResult.Abort;

                SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, 0);
                // The reset reports 0–80 %; the task sets 100 % itself on success.
                bool rt = PowerOnPistonPositionReset(progress =>
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, progress);
                    return ControlExecutingProgress;
                }, 0, 80, hpmPV_kPa, epmPV_kPa, drv1IsLoadVolumeExpander,new EventWaitHandle[] { ctrlTaskData.WaitEvent });

                //3.设置任务的结果信息
                if (rt)
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, 100);
                    result = XResult.Success;
                }
                else
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest,
                       (int)ControllerExceptionalStatus.MalfunctionStopped);
                    result = XResult.Failed_By_Execute;
                }

                return new ControlTaskResult(ctrlTaskData.TaskId, result);
            });

            if (task != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 启动取消辅助供液
        /// </summary>
        /// <returns></returns>
        public bool StartAuxiliaryliquidsuctionTask()
        {
            // Queues a control task that runs auxiliary liquid suction and reports its progress as
            // the VirtualProcessTest status.
            var task = base.StartNewControlTask((ctrlTaskData) =>
            {
                //2. 执行
                XResult result = XResult.Abort;

                this.SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, 0);

                bool rt = DoAuxiliaryliquidsuction(progress =>
                          {
                              SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, progress);
                              return ControlExecutingProgress;
                          }, new EventWaitHandle[] { ctrlTaskData.WaitEvent });

                //3.设置任务的结果信息
                if (rt)
                {
                    result = XResult.Success;
                }
                else
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest,
                  (int)ControllerExceptionalStatus.MalfunctionStopped);
                    result = XResult.Failed_By_Execute;
                }

                return new ControlTaskResult(ctrlTaskData.TaskId, result);
            });

            if (task != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Exhausts the system, then tries up to three valve cycles to raise the pump source
        /// pressure; the board is set to Measure on every exit and the result is true only when the
        /// pressure target was reached.
        /// </summary>
        private bool DoAuxiliaryliquidsuction(Func<int, int> setProgress, EventWaitHandle[] waitEvents)
        {
            bool rt = false;
            bool isCompleted = false;

            //进度初始点
            //0% 表示进度起始点，
            setProgress?.Invoke(0);

            //1 - VENT to Zero
            //2-3: 下位机开始辅助供液
            //4-20: 先直接设置成80%，等这一步也可以通过串口查询状态
            //从下位机实时数据里判断是否成功获取到 Item CtrlInformation的参数  【PumpSpeed】
            //5-19: 检测是否启动成功，如果没有成功就重新启动


            //1 - VENT to Zero
            if (SetExhaust())
            {
                setProgress?.Invoke(5);

                //等待Vent操作完成
                rt = WaitExhaustToFinish(waitEvents);
            }
            else
            {
                rt = false;
            }

            setProgress?.Invoke(20);

            // The suction cycles run only when the exhaust finished at 100 %.
            if (rt)
            {
                //2-19到水箱取液的过程
                int hwaitResult;
                int index = 0;
                bool canStop = false;
                while (index++ < (3))//观察过程
                {
                    int index2;

                    // 中位时充液口关闭，HIN(0X08)HOUT(0X10)到EXH
                    if (Commands.SetValvesStatus(0x00, 1, 1, 0, 0, 1, 0))
                    {

                        // Each cycle first holds the first valve pattern for 15 s; a signaled
                        // handle stops all cycles.
                        hwaitResult = WaitHandle.WaitAny(waitEvents, 15000);
                        if (hwaitResult != 0x00000102)
                        {
                            canStop = true;
                            break;
                        }

                        // Progress reports 60, 70 and 80 for the first, second and third cycle.
                        if (index == 1)
                            setProgress?.Invoke(60);
                        else if (index == 2)
                            setProgress?.Invoke(70);
                        else if (index == 3)
                            setProgress?.Invoke(80);


                        //调压器关闭,LIN(0X02) LOUT(0X04)到OUT
                        if (Commands.SetValvesStatus(0x00, 0, 0, 0, 0, 1, 0))
                        {
                            index2 = Environment.TickCount;
                            while (true)
                            {
                                hwaitResult = WaitHandle.WaitAny(waitEvents, 500);
                                if (hwaitResult != 0x00000102)
                                {
                                    canStop = true;
                                    break;
                                }

                                // The pump source threshold is 2000, raised by 100 in gauge
                                // control; reaching it completes the suction.
                                var limitPresure = 2000;
                                if (Livedata.CtrllingPressureType == PressureType.Gauge)
                                    limitPresure += 100;
                                if (Livedata.PumpSourcePressure >= limitPresure)
                                {
                                    //进度增加10%
                                    setProgress?.Invoke(90);

                                    isCompleted = true;
                                    break;
                                }

                                // Each cycle watches the pressure for at most 10 s before the next
                                // cycle starts.
                                if (Environment.TickCount - index2 > 10000)
                                {
                                    break;
                                }
                            }

                            if (isCompleted || canStop)
                                break;
                        }
                    }
                }
            }

            // Measure is commanded whether the suction succeeded, failed or was aborted.
            Commands.SetControlStatus(ControllerRunningStatus.Measure);


            if (isCompleted)
                setProgress?.Invoke(100);
            else
                setProgress?.Invoke((int)ControllerExceptionalStatus.MalfunctionStopped);
            return isCompleted;
        }

        /// <summary>
        /// Waits up to about 21 polls of 500 ms for the board to enter Exhaust, then until its
        /// progress reaches 100; a signaled handle returns false.
        /// </summary>
        private bool WaitExhaustToFinish(EventWaitHandle[] waitEvents)
        {
            int j = 0;
            while (Livedata.CtrlStatus != ControllerRunningStatus.Exhaust && j++ < 20)
            {
                int hwaitResult = WaitHandle.WaitAny(waitEvents, 500);
                if (hwaitResult != 0x00000102)
                {
                    return false;
                }
            }

            //等待Vent完成
            var curV = Livedata.CtrlExecutingProgress;
            while (Livedata.CtrlStatus == ControllerRunningStatus.Exhaust && curV < 100)
            {
                int hwaitResult = WaitHandle.WaitAny(waitEvents, 500);
                if (hwaitResult != 0x00000102)
                {
                    return false;
                }

                curV = Livedata.CtrlExecutingProgress;
            }

            // True only when the last read progress is exactly 100.
            return (curV == 100);
        }
        /// <summary>
        /// 启动取消清洗阀门
        /// </summary>
        /// <returns></returns>
        public bool StartCleaningValveTask()
        {
            // Queues a control task that cleans the valves and reports progress as the
            // VirtualProcessTest status.
            var task = base.StartNewControlTask((ctrlTaskData) =>
            {
                //2. 执行
                XResult result = XResult.Abort;

                this.SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, 0);

                bool rt = DoCleaningValve(progress =>
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest, progress);
                    return ControlExecutingProgress;
                }, new EventWaitHandle[] { ctrlTaskData.WaitEvent });

                //3.设置任务的结果信息
                if (rt)
                {
                    result = XResult.Success;
                }
                else
                {
                    SetControlRunningStatus(ControllerRunningStatus.VirtualProcessTest,
                  (int)ControllerExceptionalStatus.MalfunctionStopped);
                    result = XResult.Failed_By_Execute;
                }

                return new ControlTaskResult(ctrlTaskData.TaskId, result);
            });

            if (task != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Up to three rounds of exhaust, five fill-and-release cycles, then a fill with a leak
        /// check; ends with Vent and returns true only when a round's leak check passed.
        /// </summary>
        private bool DoCleaningValve(Func<int, int> setProgress, EventWaitHandle[] waitEvents)
        {
            bool rt = false;
            bool isCompleted = false;

            bool isTimeOut = false;

            int hwaitResult = 0;

            //进度初始点
            //0% 表示进度起始点

            setProgress?.Invoke(0);
            int progress = 0;
            for (int outerIndex = 0; outerIndex < 3; outerIndex++)
            {
                // Each round owns 30 % of the progress: 5 after exhausting, 3 per cycle and 10 at
                // the end. Example: round 0 goes 5, 8, 11, 14, 17, 20, then 30.
                progress = 30 * outerIndex;

                //1-3 - VENT to Zero
                if (SetExhaust())
                {
                    //等待Vent操作完成
                    rt = WaitExhaustToFinish(waitEvents);
                }
                else
                {
                    rt = false;
                }
                progress += 5;
                setProgress?.Invoke(progress);

                if (rt)
                {
                    //开启阀门3 Isolation Valve，源压力达到后关闭，再等待源压力释放
                    int index;

                    // All five cycles run even after a successful one; only a signaled handle ends
                    // them early.
                    for (index = 0; index < (5); index++)
                    {
                        if (Commands.SetValvesStatus(0x00, 0, 1, 0, 0, 1, 0))
                        {
                            while (true)
                            {
                                // The fill loop ends only when the pump source pressure reaches
                                // 7500 and the closing command succeeds, or when a handle is
                                // signaled.
                                if (Livedata.PumpSourcePressure >= 7500)
                                {
                                    if (Commands.SetValvesStatus(0x00, 1, 1, 0, 0, 0, 0))
                                    {
                                        isCompleted = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    /*有时IsolationValve会操作未成功，原因不明。而PumpSourceOutput等于0。
                                     * 出现这种情况时需要再次设置这个阀门*/
                                    if (Livedata.CtrlInformationData.PumpSourceOutput == 0)
                                    {
                                        Commands.SetValvesStatus(0x00, 0, 1, 0, 0, 1, 0);
                                    }
                                }

                                hwaitResult = WaitHandle.WaitAny(waitEvents, 100);
                                if (hwaitResult != 0x00000102)
                                {
                                    isCompleted = false;
                                    isTimeOut = true;
                                    break;
                                }
                            }

                            if (isCompleted)
                            {
                                while (true)
                                {
                                    // After closing, the loop waits until the pump source pressure
                                    // drops below 100 before the next cycle.
                                    if (Livedata.PumpSourcePressure < 100)
                                    {
                                        isCompleted = true;
                                        break;
                                    }

                                    hwaitResult = WaitHandle.WaitAny(waitEvents, 500);
                                    if (hwaitResult != 0x00000102)
                                    {
                                        isCompleted = false;
                                        isTimeOut = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Progress advances even when the valve command failed.
                        progress += 3;
                        setProgress?.Invoke(progress);

                        if (isTimeOut)
                        {
                            break;
                        }
                    }

                    if (isCompleted)
                    {
                        //开启阀门1,pumpsourcepin的数据变化
                        if (Commands.SetValvesStatus(0x00, 1, 0, 0, 0, 0.5f, 0))
                        {
                            // Second stage: a different valve pattern fills to 7500 again, with
                            // the same re-send when the pump source output reads 0.
                            while (true)
                            {
                                if (Livedata.PumpSourcePressure >= 7500)
                                {
                                    if (Commands.SetValvesStatus(0x00, 1, 0, 0, 0, 0, 0))
                                    {
                                        isCompleted = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (Livedata.CtrlInformationData.PumpSourceOutput == 0)
                                    {
                                        Commands.SetValvesStatus(0x00, 1, 0, 0, 0, 0.5f, 0);
                                    }
                                }

                                hwaitResult = WaitHandle.WaitAny(waitEvents, 100);
                                if (hwaitResult != 0x00000102)
                                {
                                    isCompleted = false;
                                    isTimeOut = true;
                                    break;
                                }
                            }
                            // A 1.5 s settle time precedes the leak check.
                            if (isCompleted)
                            {
                                //稍作等待
                                hwaitResult = WaitHandle.WaitAny(
                                    waitEvents,
                                   1500
                                );
                                if (hwaitResult != 0x00000102)
                                {
                                    isCompleted = false;
                                    isTimeOut = true;
                                }
                            }

                            // Five one-second samples; a drop of more than 100 within one second
                            // fails the round. Example: 7600 falling to 7450 is a drop of 150, so
                            // the next round starts.
                            for (int i = 0; isCompleted && i < 5; i++)
                            {
                                float lastV = Livedata.PumpSourcePressure;

                                hwaitResult = WaitHandle.WaitAny(waitEvents, 1000);
                                if (hwaitResult != 0x00000102)
                                {
                                    isCompleted = false;
                                    isTimeOut = true;
                                    break;
                                }

                                if (lastV - Livedata.PumpSourcePressure > 100)
                                {
                                    //有漏气
                                    isCompleted = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Any round ending with completion or an abort stops the outer loop; a leak lets
                // it try another round.
                progress += 10;
                setProgress?.Invoke(progress);
                if (isTimeOut || isCompleted)
                {
                    break;
                }
            }

            // Vent is commanded on every exit, successful or not.
            Commands.SetControlStatus(ControllerRunningStatus.Vent);

            if (isCompleted)
                setProgress?.Invoke(100);
            else
                setProgress?.Invoke((int)ControllerExceptionalStatus.MalfunctionStopped);
            return isCompleted;
        }

        #endregion 蓄能器充气

        /// <summary>
        /// Builds the expander info byte sent with every poll: bit 0 means DRV1 runs as load volume
        /// expander, bit 1 means DRV1 is on, bit 2 means output should stop. Example: expander
        /// mode, DRV1 on and the flag set during a step give 0x07.
        /// </summary>
        internal byte GetExpanderInfo()
        {
            byte expanderInfo = 0x00;
            if(ExtendInterfaceService.Instance?.DRV1?.RunningMode?.Mode == ExtendInterfaceRunningMode.LoadVolumeExpander )
            {
                expanderInfo |= 0x01 << 0;
            }
            var drv1 =ExtendInterfaceService.Instance?.DRV1;
            if (drv1!=null&& drv1.IsOn)
            {
                expanderInfo |= 0x01 << 1;
            }

            // The stop-output request clears itself once the board reports no active expander
            // step.
            if (Livedata.ExpanderStep == 0 && IsBoardStopOutput)
            {
                IsBoardStopOutput = false;
            }
            if(IsBoardStopOutput)
            {
                expanderInfo |= 0x01 << 2;
            }
            return expanderInfo;
        }

        /// <summary>
        /// Switches DRV1 only in load volume expander mode; otherwise, or when DRV1 is missing,
        /// nothing is sent and the result is false.
        /// </summary>
        private bool SetExpanderDRV1IsTurnOn(bool isOn)
        {
            bool rt = false;
            if (ExtendInterfaceService.Instance?.DRV1?.RunningMode?.Mode == ExtendInterfaceRunningMode.LoadVolumeExpander)
            {
                rt = ExtendInterfaceService.Instance?.DRV1?.SetStatus(isOn)?? false;
            }
            return rt;
        }

        }
}

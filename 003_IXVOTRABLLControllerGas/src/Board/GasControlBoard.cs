/*
 * Drives the gas pressure controller board as a lazily created singleton. It wires two internal
 * modules, one external module, two supply modules and two atmospheric modules to proxy channels
 * on the shared board client, then runs two daemon threads. The communicating thread polls live
 * data at a fixed period and passes each good snapshot to the running thread. The running thread
 * optionally filters that snapshot, updates the modules' online state and readings, publishes the
 * controlling pressure chain, and drives stability, diagnosis and events. Range switching,
 * auto-tune and pump exhaust run as control tasks that poll the same live data while commanding
 * valves and modules.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.ControlTask;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Dictionary;
using IXVOTRA.Common.Enum;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.Common.OperationDataModel.Gas;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using static IXVOTRA.OperatingData.OperationDataManager;
using IXVOTRA.Platform;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.PressureModule.Commands;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.Protocols.Ascii;
using static IXVOTRA.Common.Enum.EventEnums;

namespace IXVOTRA.BLL.Controller.Gas.Board {
    /// <summary>
    /// 气体控制板
    /// </summary>
    public class GasControlBoard : ControlBoard {
        /// <summary>
        /// The commands object is created on first use and bound to the shared board client with
        /// the same second argument, 1, that every proxy dispatcher in this class uses.
        /// </summary>
        private static Lazy<GasControlCommands> _LazyCommands = new Lazy<GasControlCommands>(() => new GasControlCommands(ControlBoard.CommClient, 1));
        /// <summary>
        /// The instance is built through Lazy, so the private constructor runs only after type
        /// initialization has set all static fields, including the proxy function code declared at
        /// the bottom of the class.
        /// </summary>
        private static readonly Lazy<GasControlBoard> _Instance = new Lazy<GasControlBoard>(() => new GasControlBoard());
        /// <summary>
        /// 控制板命令代理
        /// </summary>
        public static GasControlCommands Commands {
            get => _LazyCommands.Value;
        }
        /// <summary>
        /// 气体控制板实例
        /// </summary>
        public static GasControlBoard Instance {
            get => _Instance.Value;
        }

        /// <summary>
        /// 气体控制板
        /// </summary>
        public override IControlCommands ControlCommands => Commands;

        /// <summary>
        /// Guards SetControllingModuleRange. It is tried with a zero timeout, so a concurrent
        /// request returns false instead of blocking. As a Mutex it must be released on the thread
        /// that took it, which that method does at its end.
        /// </summary>
        private readonly Mutex _ControllingModuleChangeMutex = new Mutex(false);
        /// <summary>
        /// Function item requested by SetControllingModuleRange that waits for the board to report
        /// the module switch. InternalSetCurrentControllingModule applies it and clears it. Failed
        /// requests clear it, so a stale item is not applied to a later switch.
        /// </summary>
        private PressureFunctionalItem? _ChangeToThePressureFunctionalItem = null;

        /// <summary>
        /// 气体控制板特性
        /// </summary>
        public GasControlBoardFeature GasFeature { get; private set; } = new GasControlBoardFeature();
        /// <summary>
        /// 控制板特性
        /// </summary>
        public override ControlBoardFeature Feature => GasFeature;
        /// <summary>
        /// 液体控制板：false, 气体控制板：true
        /// </summary>
        public override bool IsLiquidControl => false;

        /// <summary>
        /// 当前控制的压力类型
        /// </summary>
        public override PressureType PressureType => Livedata.CtrllingPressureType;
        /// <summary>
        /// 控制参数中的压力类型
        /// </summary>
        public override PressureType PressureTypeFromControlSettingParams => ControlSettingParams.PressureType;

        /// <summary>
        /// Fixed order: index 0 is the positive supply (0x87) and index 1 the vacuum supply (0x88),
        /// which PositiveSupplyPM and VaccumSupplyPM rely on.
        /// </summary>
        private readonly List<TelveriaPressureModule> _SupplyModules = new List<TelveriaPressureModule>();
        /// <summary>
        /// Hand-over slot written by the communicating thread after each successful read and read
        /// by the running thread when it is woken. The published copy is Livedata, not this field.
        /// </summary>
        private GasBoardLiveData _InternalLiveData;
        private GasBoardLiveData _Livedata = new GasBoardLiveData();
        /// <summary>
        /// 控制板实时数据
        /// </summary>
        public GasBoardLiveData Livedata {
            get => _Livedata;
            // Every assignment also copies control status, target and progress into the base-class
            // fields, so Status_Original, the target parameters and
            // ControlExecutingProgress_Original follow the newest snapshot. Assign through this
            // setter rather than _Livedata to keep them in step.
            private set {
                _Livedata = value;
                Status_Original = _Livedata.CtrlStatus;
                TargetParams.InternalTargetPressure_kPa_FromLivedata = _Livedata.Target;
                ControlExecutingProgress_Original = (int)_Livedata.CtrlExecutingProgress;
            }
        }

        /// <summary>
        /// 控制板的实时数据
        /// </summary>
        public override ILiveData? BoardLiveData => Livedata;

        private GasBoardLiveDiagnosis _BoardLiveDiagnosis = new();
        /// <summary>
        /// 控制板诊断
        /// </summary>
        internal GasBoardLiveDiagnosis BoardLiveDiagnosis => _BoardLiveDiagnosis;

        /// <summary>
        /// 用于压力控制的内部高压模块, 地址0x81
        /// </summary>
        public TelveriaPressureModule IPMH => _InternalModules[0];
        /// <summary>
        /// 用于压力控制的内部低压模块, 地址0x82
        /// </summary>
        public TelveriaPressureModule IPML => _InternalModules[1];
        /// <summary>
        /// 气体扩展外部压力模块, 外部模块最低地址0x83
        /// </summary>
        public TelveriaPressureModule EPM => _ExternalModules[0];
        /// <summary>
        /// 正压电子减压量程
        /// </summary>
        public TelveriaPressureModule PositiveSupplyPM => _SupplyModules[0];
        /// <summary>
        /// 负压电子减压量程
        /// </summary>
        public TelveriaPressureModule VaccumSupplyPM => _SupplyModules[1];

        /// <summary>
        /// The atmospheric modules are created here; the constructor only assigns their proxy
        /// addresses, 0x85 for the outer and 0x86 for the inner module.
        /// </summary>
        private TelveriaPressureModule _OuterBPM = new TelveriaPressureModule("ATM", false);
        /// <summary>
        /// 外部大气压力模块
        /// </summary>
        public TelveriaPressureModule OuterBPM => _OuterBPM;

        private TelveriaPressureModule _InnerBPM = new TelveriaPressureModule("BMP", true);
        /// <summary>
        /// 内部大气压力模块
        /// </summary>
        public TelveriaPressureModule InnerBPM => _InnerBPM;

        /// <summary>
        /// 大气压力的提供者
        /// </summary>
        public override TelveriaPressureModule? ATMRefModule => _OuterBPM.IsOnline ? _OuterBPM : _InnerBPM;

        /// <summary>
        /// Registration order matters. IPMH and IPML must be internal indexes 0 and 1, because
        /// OnRunning and InitializeInternalModules pair online flags and readings with modules by
        /// position. The address minus 0x81 sent to the board yields 0, 1 and 2 for IPMH, IPML and
        /// EPM.
        /// </summary>
        private GasControlBoard() {
            _InternalModules.Add(CreateProxyModule("IPMH", true, 0x81));
            _InternalModules.Add(CreateProxyModule("IPML", true, 0x82));
            _ExternalModules.Add(CreateProxyModule("EPM", false, 0x83));
            _SupplyModules.Add(CreateProxyModule("PSPM", true, 0x87));
            _SupplyModules.Add(CreateProxyModule("VSPM", true, 0x88));
            SetProxyCommParams(_OuterBPM, 0x85);
            SetProxyCommParams(_InnerBPM, 0x86);
            // The filters must exist before the running thread starts, because
            // PMFilterProcessedValue looks up an entry for every filter type.
            InitializePMFilterDic();
        }

        /// <summary>
        /// 创建经控制板代理通信的压力模块
        /// </summary>
        private static TelveriaPressureModule CreateProxyModule(string name, bool isInternal, byte address) {
            // The module gets its proxy parameters and commands before it is returned, so callers
            // do not receive a module without a communication channel.
            var module = new TelveriaPressureModule(name, isInternal);
            SetProxyCommParams(module, address);
            return module;
        }

        /// <summary>
        /// 设置压力模块的代理通信参数及命令
        /// </summary>
        private static void SetProxyCommParams(TelveriaPressureModule module, byte address) {
            // Each module is reached through the shared board client using the proxy function code
            // and the module's byte address. The commands object is rebuilt right after, so it is
            // created from these new parameters.
            module.SetCommParams(new PMCommParams(new AsciiWithCppiProxyDispatcher(ControlBoard.CommClient, 1, InnerPressureModuleProxyFunCode), address, true));
            module.SetCommands(new TelveriaPressureModuleCommands(module.Feature, module.PMCommParams));
        }

        /// <summary>
        /// 初始化压力滤波器
        /// </summary>
        private void InitializePMFilterDic() {
            // All seven filters start without a variable or unit. PMFilterProcessedValue gives one
            // its digital configuration once it is enabled and its module is online.
            PMFilterDic = new Dictionary<BoardFilterPMType, Filter>();
            PMFilterDic.Add(BoardFilterPMType.Controlling, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.HPM, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.LPM, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.PSPM, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.VSPM, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.EPM, new Filter((TVar?)null, Unit.Empty));
            PMFilterDic.Add(BoardFilterPMType.ATM, new Filter((TVar?)null, Unit.Empty));
        }

        private RangeSelectionMode _RangeSelectionMode;
        /// <summary>
        /// 量程选择：自动或者手动
        /// </summary>
        public override RangeSelectionMode RangeSelectionMode {
            get {
                return _RangeSelectionMode;
            }
            set {
                // In auto mode, every online controllable module may change range by itself. IPML
                // also takes IPMH's unit, keeping its own type and digits, so both internal
                // readings share one unit.
                if (value == RangeSelectionMode.Auto) { //自动量程方法
                    var ctrlModule = GasControlBoard.Instance.IPMH;
                    foreach (var module in ControllableModules) {
                        if (module.IsOnline) {
                            module.Channel.SetIsAutoRangeEnabled(true);
                        }
                    }
                    if (IPMH.IsOnline && IPML.IsOnline && IPMH.Channel.PUnit.Id != IPML.Channel.PUnit.Id) {
                        var module = IPML;
                        module.Channel.SetParameters(module.Channel.PType, IPMH.Channel.PUnit, module.Channel.Range.Digits);
                    }
                } else {
                    //将当前工作模块开启自动量程模式。
                    foreach (var module in ControllableModules) {
                        // In manual mode, only the current controlling module is pinned to its
                        // range; the other modules keep auto-ranging.
                        if (ControllingModule == module) module.Channel.SetIsAutoRangeEnabled(false);
                        else module.Channel.SetIsAutoRangeEnabled(true);
                    }
                }

                // The board receives the mode and the controlling module index, computed as
                // address minus 0x81 (IPMH 0, IPML 1, EPM 2). The local mode is stored only when
                // the board accepts it, but the channel auto-range flags above are already changed
                // in either case.
                if (Commands.SetControlPressureModule(value == RangeSelectionMode.Auto, (byte)(ControllingModule.PMCommParams.Address - 0x81))) _RangeSelectionMode = value;
            }
        }

        /// <summary>
        /// Holds the empty liquid parameter set until SetControlSettingParameters succeeds;
        /// PressureTypeFromControlSettingParams reads its pressure type.
        /// </summary>
        private LiquidControlSettingParameters _ControlSettingParams = LiquidControlSettingParameters.Empty;
        /// <summary>
        /// 控制参数
        /// </summary>
        internal LiquidControlSettingParameters ControlSettingParams {
            get => _ControlSettingParams;
            private set => _ControlSettingParams = value;
        }

        /// <summary>
        /// 正压电源气动压力是否超量程
        /// </summary>
        public override bool IsPositiveSupplyPressureOverRange => ((PressureModule)PositiveSupplyPM).Channel.SelectedPressureFunctionalItem.IsOverRange;
        /// <summary>
        /// 负压电源气动压力是否超量程
        /// </summary>
        public override bool IsVaccumSupplyPressureOverRange => ((PressureModule)VaccumSupplyPM).Channel.SelectedPressureFunctionalItem.IsOverRange;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public override bool Initialize() {
            // The connection is opened only when it is not already open. A failed connect skips
            // all module setup and leaves the connection status unchanged.
            var ret = true;
            if (!CommClient.IsOpen) {
                ret = CommClient.Connect();
            }
            if (ret) {
                GasBoardLiveData gasBoardLiveData;
                GetSerialNumber(out var sn);// 获取序列号
                // A single Normal live-data read decides success. Without it, no module is
                // initialized and the method returns false. The stabilized flag sent is the same
                // one the polling thread sends.
                if (Commands.GetLiveData(GasBoardLiveDataType.Normal, IsControllingStabled || IsVentingStabled, out gasBoardLiveData)) {
                    Livedata = gasBoardLiveData;

                    // Internal modules come up first, then atmospheric modules. A controlling
                    // module is chosen only if at least one internal module came online, using the
                    // index the board reported and the current range mode.
                    var hasInitializedInternalModule = InitializeInternalModules();
                    InitializeATMModule();

                    if (hasInitializedInternalModule) {
                        InternalSetCurrentControllingModule(RangeSelectionMode == RangeSelectionMode.Auto, Livedata.CurrentCtrlModuleIndex);
                    }
                    ret = true;
                } else {
                    ret = false;
                }
            }
            // Initialized is set only after a successful read; the daemon threads are not started
            // here.
            if (ret) ConnectionStatus = BoardConnectionStatus.Initialized;
            return ret;
        }
        /// <summary>
        /// 反初始化
        /// </summary>
        /// <returns></returns>
        public override bool UnInitialize() {
            // The daemon stops first, so the running thread cannot bring modules back online while
            // they are marked uninitialized. Supply and atmospheric modules are not touched here,
            // and the result is always true.
            StopDaemon();
            if (_InternalModules?.Count > 0) {
                foreach (var module in InternalModules) {
                    module?.SetModuleStatus(ModuleStatus.Uninitialized);
                }
            }
            if (_ExternalModules?.Count > 0) {
                foreach (var module in ExternalModules) {
                    module?.SetModuleStatus(ModuleStatus.Uninitialized);
                }
            }
            return true;
        }
        /// <summary>
        /// 设置特性（固件版本和硬件版本下应支持的功能）
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="hardwareVersion"></param>
        public override void SetFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion) {
            // The status drops to RunningWithoutDiscovered and the feature object is replaced, so
            // code still holding the previous GasFeature instance keeps reading the old values.
            ConnectionStatus = BoardConnectionStatus.RunningWithoutDiscovered;
            GasFeature = new GasControlBoardFeature(firmwareVersion, hardwareVersion);
        }

        /// <summary>
        /// 设置控制备份模块量程
        /// </summary>
        /// <param name="isAuto"></param>
        /// <param name="pFuncItem">当isAuto = false时有效；控制备份模块执行的压力功能</param>
        /// <param name="ventSettings"></param>
        /// <returns></returns>
        public override bool SetControllingModuleRange(bool isAuto, PressureFunctionalItem pFuncItem, VentSettings ventSettings) {
            isAuto = false;// 压力模块屏蔽isAuto为true时的操作

            // Refused while a control task runs, or when the item has no channel or module. The
            // mutex is not taken yet, so these early returns need no release.
            if (IsControlTaskRunning || pFuncItem?.Channel == null || pFuncItem?.Channel?.Module == null) return false;

            if (!_ControllingModuleChangeMutex.WaitOne(0)) {
                //ControlTask执行完后，SetOptionFunctionType中也会调用此方法，强烈耦合，如果执行有有间隔不会有问题；
                //如下操作不可能在SetControlTarget执行后的一段时间之内，所以此处不会误判；
                return false;
            }
            var ret = false;
            // Same module: only the function item changes. No board command is sent and no venting
            // is needed.
            if (pFuncItem.Channel.Module == ControllingModule) {
                ControllingFunctionItem = pFuncItem;
                ret = true;
            } else {
                var newCtrlModule = pFuncItem.Channel.Module;
                if (newCtrlModule is TelveriaPressureModule pm) {
                    // Recorded before the board is told to switch. When the running thread sees
                    // the new module index, InternalSetCurrentControllingModule applies this item
                    // instead of the channel's current selection.
                    _ChangeToThePressureFunctionalItem = pFuncItem;
                    bool ret2 = false;
                    // s is the new range's lower range value in kPa. A direct switch is allowed
                    // when the board pressure is between 0 and 104 % of the range's largest
                    // absolute value, or negative but not below s minus 5 % of s. For example, an
                    // LRV of −100 kPa accepts down to −95 kPa, and a 1000 kPa maximum accepts up
                    // to 1040 kPa.
                    double s = PressureUnit.ConverttoKPa(pFuncItem.PRange.LRV, pFuncItem.PRange.PUnit);
                    if (Livedata.Pressure >= 0f && Livedata.Pressure <= pFuncItem.PRange.MaxAbsValue_kPa * 1.04) {
                        ret2 = true;
                    } else if (Livedata.Pressure < 0f && Livedata.Pressure >= s - s * 0.05) {
                        ret2 = true;
                    }

                    if (ret2) {
                        // Direct switch. True here only means the board accepted the command; the
                        // controlling module changes later in the running thread.
                        if (Commands.SetControlPressureModule(isAuto, (byte)(pm.PMCommParams.Address - 0x81))) {
                            ret = true;
                        } else {
                            // The board refused, so the pending item is dropped and a later switch
                            // does not pick it up.
                            _ChangeToThePressureFunctionalItem = null;
                        }
                    } else {
                        // The pressure is outside the new range, so the switch runs in a control
                        // task that vents first. The method returns as soon as the task is
                        // started, and progress is reported through the AutoVenting status.
                        ControlTaskData? logWrap = StartNewControlTask((ctrlTaskData) => {
                            SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.Start);
                            XResult ret = XResult.Abort;
                            // The vent target depends on the new range level; see
                            // GetValueLimit_kPa_ForVenting.
                            var t_kPa = GetValueLimit_kPa_ForVenting(pFuncItem);
                            if (ControlCommands.SetToVent(ventSettingParam: ventSettings)) {
                                SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.VentInExecuting);

                                bool isCancelWait = false;
                                int count = 0;

                                var cancellationTokenSource = ctrlTaskData.CancellationTokenSource;
                                int intervalMilliseconds = 200;
                                int timeoutSecond = 60;
                                // Polls every 200 ms with a 60 s budget: 60 × 1000 / 200 = 300
                                // polls before the result is set to
                                // Failed_By_ControlModuleChange_Vent.
                                int timeoutCount = timeoutSecond * 1000 / intervalMilliseconds;

                                while (!cancellationTokenSource.IsCancellationRequested) {
                                    if (count++ > timeoutCount) {
                                        ret = XResult.Failed_By_ControlModuleChange_Vent;
                                        break;
                                    }

                                    // In gauge control, the atmospheric reading is subtracted
                                    // before the comparison. For example, an L3 limit of 50 kPa is
                                    // then checked against the gauge value.
                                    var pkpa = Livedata.Pressure;
                                    if (Livedata.CtrllingPressureType == PressureType.Gauge) {
                                        pkpa = Livedata.Pressure - Livedata.BPMPressure_kPa_Abs;
                                    }

                                    if (pkpa <= t_kPa) {
                                        SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.VentCompleted);
                                        break;
                                    }

                                    // A signal on the task's wait event interrupts the wait. It
                                    // skips the module switch and the return to measure.
                                    if (ctrlTaskData.WaitEvent.WaitOne(intervalMilliseconds)) {
                                        isCancelWait = true;
                                        break;
                                    }
                                    // Progress rises from VentInExecuting by up to 60 steps across
                                    // the timeout. At poll 150 of 300 it is VentInExecuting + 150
                                    // × 60 / 300, which is +30.
                                    SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)(GasAutoOptionProcess.VentInExecuting + count * 60 / timeoutCount));
                                }

                                // Unless interrupted, the switch command follows a 1 s settle,
                                // whether the loop ended at the limit or at the timeout. An
                                // accepted switch then sets the result to Success.
                                if (!isCancelWait) {
                                    if (!ctrlTaskData.WaitEvent.WaitOne(1000)) {
                                        SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.ChangeControllingModuleInExecuting);
                                        if (Commands.SetControlPressureModule(isAuto, (byte)(pm.PMCommParams.Address - 0x81))) {
                                            // The control target is reset to the vent state using
                                            // the current ControllingFunctionItem and atmosphere.
                                            TargetParams.ResetToVent(IsLiquidControl, ControllingFunctionItem, GetAtmosphere_kPa_Abs());
                                            ret = XResult.Success;
                                        }
                                        ctrlTaskData.WaitEvent.WaitOne(1000);
                                    } else isCancelWait = true;
                                }
                                // An interrupted task does not send SetToMeasure here.
                                if (!isCancelWait) ControlCommands.SetToMeasure();
                            } else {
                                ret = XResult.Failed_By_ControlModuleChange_Vent;
                            }

                            if (XResult.IsSuccess(ret)) {
                                SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.Success);
                            } else {
                                SetControlRunningStatus(ControllerRunningStatus.AutoVenting, (int)GasAutoOptionProcess.Failed);
                            }
                            return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                        });
                        // A null task means nothing was started, so the pending item is cleared
                        // and the method returns false.
                        if (logWrap != null) {
                            ret = true;
                        } else {
                            _ChangeToThePressureFunctionalItem = null;
                        }
                    }
                }
            }

            // Every path after the mutex is taken reaches this release; there is no return between
            // WaitOne and here.
            _ControllingModuleChangeMutex.ReleaseMutex();

            return ret;
        }

        /// <summary>
        /// 根据实际功能的量程获取切到此量程时允许的最大压力
        /// </summary>
        /// <param name="pFuncItem"></param>
        private double GetValueLimit_kPa_ForVenting(PressureFunctionalItem pFuncItem) {
            // Higher range levels accept a higher residual pressure in kPa before the module
            // switch. Any level not listed falls back to 0.1 kPa, the smallest limit.
            switch (pFuncItem.InnerRange.RangeLevel) {
                case PressueRangeLevel.L1:
                    return 0.1;
                case PressueRangeLevel.L2:
                    return 1;
                case PressueRangeLevel.L3:
                    return 50;
                case PressueRangeLevel.L4:
                    return 500;
                case PressueRangeLevel.L5:
                    return 5000;
                case PressueRangeLevel.L6:
                    return 50000;
            }
            return 0.1;
        }

        /// <summary>
        /// 设置自动调谐
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public bool SetAutoTune(CalibrationRole role) {
            bool ret = false;

            // The whole sequence runs as a control task. The method only reports whether the task
            // started; progress and outcome go through the CtrlValveCalibration status.
            ControlTaskData? logWrap = StartNewControlTask((ctrlTaskData) => {
                SetControlRunningStatus(ControllerRunningStatus.CtrlValveCalibration, (int)GasAutoOptionProcess.Start);
                var isCancelWait = false;
                bool isSkipProcessError = false;
                // Boards with an electronic pressure regulator get a pre-tune stage first. Boards
                // without one go straight to the tune command.
                if (GasFeature.HardwareInfo.HasElecPressureRugulator) {
                    ControlCommands.SetToMeasure();
                    if (ctrlTaskData.WaitEvent.WaitOne(500)) {
                        isCancelWait = true;
                    }
                    // If the positive supply module is offline, the pre-tune flag stays false and
                    // the task ends with PreTuneFailed.
                    if (!isCancelWait && PositiveSupplyPM.IsOnline) {
                        byte systemValve = 0x00;
                        systemValve |= 0x04; //INLET
                        // Only the inlet valve bit is set, and all three outputs are zero.
                        Commands.SetToManualControlMode(0, 0, 0, systemValve);
                        //打开正压形状关闭的阀
                        double minKPa = PressureUnit.ConverttoKPa(PositiveSupplyPM.Channel.Range.Span, PositiveSupplyPM.Channel.Range.Unit as PressureUnit) * 0.005;
                        // The supply must read below 0.5 % of its span on two checks 5 s apart
                        // before it is zeroed; a 1000 kPa span gives 5 kPa. This loop has no
                        // timeout of its own and ends only that way or on cancellation.
                        while (true) {
                            if (ctrlTaskData.WaitEvent.WaitOne(1000)) {
                                isCancelWait = true;
                                break;
                            }
                            if (Math.Abs(Livedata.PSupply_kPa) < Math.Abs(minKPa)) {
                                if (ctrlTaskData.WaitEvent.WaitOne(5000)) {
                                    isCancelWait = true;
                                    break;
                                }
                                if (Math.Abs(Livedata.PSupply_kPa) < Math.Abs(minKPa)) {
                                    PositiveSupplyPM.PMCommands.Zero(0);
                                    break;
                                }
                            }
                        }
                        if (!isCancelWait && IPMH.IsOnline) {
                            var module = IPMH;
                            // IPMH's upper range value in kPa is shifted by 100 kPa when its range
                            // type and the controlling type differ: minus when the module is gauge
                            // and control is not, plus in the opposite case. The supply must then
                            // exceed 80 % of the result. For example, a 700 kPa gauge module under
                            // absolute control gives 600, so the limit is 480 kPa.
                            double highPMkPa = PressureUnit.ConverttoKPa(module.Channel.UnionRange.URV, module.Channel.UnionRange.PUnit);
                            if (module.Channel.UnionRange.PType == PressureType.Gauge && !(Livedata.CtrllingPressureType == PressureType.Gauge)) {
                                highPMkPa -= 100;
                            } else if (!(module.Channel.UnionRange.PType == PressureType.Gauge) && Livedata.CtrllingPressureType == PressureType.Gauge) {
                                highPMkPa += 100;
                            }
                            double limitkPa = highPMkPa * 0.8;

                            systemValve = 0x00;
                            systemValve |= 0x40; // BTI
                            // Only the BTI valve bit is set. The supply is then checked once per
                            // second for up to 10 s, measured as a TickCount64 difference above
                            // 10000 ms. Reaching the limit passes the pre-tune; timing out leaves
                            // it failed.
                            Commands.SetToManualControlMode(0, 0, 0, systemValve);
                            int timeoutCount = 10000;
                            var startTicks = Environment.TickCount64;
                            while (true) {
                                if (ctrlTaskData.WaitEvent.WaitOne(1000)) {
                                    isCancelWait = true;
                                    break;
                                }
                                if (Environment.TickCount64 - startTicks > timeoutCount) {
                                    isSkipProcessError = false;
                                    break;
                                }
                                if (Livedata.PSupply_kPa > limitkPa) {
                                    isSkipProcessError = true;
                                    break;
                                }
                            }
                        }
                    }
                } else {
                    isSkipProcessError = true;
                }
                var ret = XResult.Abort;
                if (!isCancelWait) {
                    // isSkipProcessError true means the pre-tune passed or was not needed. False
                    // means it failed, and the tune command is never sent.
                    if (!isSkipProcessError) {
                        SetControlRunningStatus(ControllerRunningStatus.CtrlValveCalibration, (int)GasAutoOptionProcess.PreTuneFailed);
                        ret = XResult.Failed_By_Execute;
                    } else {
                        if (Commands.SetToAutoTune(role, true)) {//调0及自动校准走内部高压模块压力
                            // Every 500 ms the board's own status and progress are mirrored. The
                            // loop ends with Success once the board reports CtrlValveCalibration
                            // at progress 100 or more. It has no timeout; otherwise only
                            // cancellation ends it.
                            while (true) {
                                if (ctrlTaskData.WaitEvent.WaitOne(500)) {
                                    isCancelWait = true;
                                    ret = XResult.Abort;
                                    break;
                                }
                                SetControlRunningStatus(Status_Original, ControlExecutingProgress_Original);
                                if (Livedata.CtrlStatus == ControllerRunningStatus.CtrlValveCalibration && !(Livedata.CtrlExecutingProgress < 100)) {
                                    ret = XResult.Success;
                                    break;
                                }
                            }
                        } else {
                            SetControlRunningStatus(ControllerRunningStatus.CtrlValveCalibration, (int)GasAutoOptionProcess.TuneExecuteFailed);
                            ret = XResult.Failed_By_Execute;
                        }
                    }
                }
                // Any interruption sends the board back to measure and overrides the result with
                // Abort.
                if (isCancelWait) {
                    ControlCommands.SetToMeasure();
                    ret = XResult.Abort;
                }
                return new ControlTaskResult(ctrlTaskData.TaskId, ret);
            });

            if (logWrap != null) {
                ret = true;
            } else {
                _ChangeToThePressureFunctionalItem = null;
            }
            return ret;
        }


        /// <summary>
        /// 补压模块：正压补压模块，负压补压模块
        /// </summary>
        public IReadOnlyList<TelveriaPressureModule> SupplyModules => _SupplyModules;
        /// <summary>
        /// 根据地址获取转发的压力模块
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public override TelveriaPressureModule? GetForwardModule(int address) {
            // The base class resolves its own modules first. Unresolved addresses are checked
            // against the atmospheric and supply modules, which are returned only while online; an
            // offline or unknown address yields null.
            TelveriaPressureModule? module = base.GetForwardModule(address);
            if (module != null) return module;
            else {
                switch (address) {
                    case 0x85: //大气压模块
                        if (_OuterBPM.IsOnline) module = _OuterBPM;
                        break;
                    case 0x86: //大气压模块
                        if (_InnerBPM.IsOnline) module = _InnerBPM;
                        break;
                    case 0x87: //正压补压模块
                        if (PositiveSupplyPM.IsOnline) module = PositiveSupplyPM;
                        break;
                    case 0x88:
                        if (VaccumSupplyPM.IsOnline) module = VaccumSupplyPM;
                        break;
                }
                return module;
            }
        }
        /// <summary>
        /// 内部设置当前控制模块
        /// </summary>
        /// <param name="ctrlModuleIndex"></param>
        private void InternalSetCurrentControllingModule(bool isAutoRange, byte ctrlModuleIndex) {
            TelveriaPressureModule? module = null;
            // Indexes 0 and 1 select internal modules. Index 2 and above select external module
            // index − 2, clamped to the last one. With one external module, an index of 5 becomes
            // 2 and selects ExternalModules[0].
            if (ctrlModuleIndex < 2) {
                if (ctrlModuleIndex < InternalModules.Count) {
                    module = InternalModules[ctrlModuleIndex];
                }
            } else {
                if (ctrlModuleIndex > (ExternalModules.Count + 1)) ctrlModuleIndex = (byte)(ExternalModules.Count + 1);
                module = ExternalModules[ctrlModuleIndex - 2];
            }
            // A null module, such as an internal index beyond the list, leaves the controlling
            // module and function item untouched.
            if (module != null) {
                bool isSwitch = false;
                TelveriaPressureModule? oldModule = null;
                if (ControllingModule != null) {
                    oldModule = ControllingModule;
                    if (ControllingModule != module) isSwitch = true; else isSwitch = false;
                }

                ControllingModule = module;
                //此处修复_ChangeToThePressureFunctionalItem不为null的情况(换量程)
                //将发生在切换控制模块的动作改变量程后，控制模块未改变到选择的模块（许更换量程）
                if (_ChangeToThePressureFunctionalItem != null) {
                    ControllingFunctionItem = _ChangeToThePressureFunctionalItem;
                    _ChangeToThePressureFunctionalItem = null;
                } else {
                    ControllingFunctionItem = ControllingModule.Channel.SelectedPressureFunctionalItem;
                }
                // On a real switch in manual mode, the old module resumes auto-ranging and the new
                // one is pinned, matching the manual branch of the RangeSelectionMode setter.
                if (isSwitch && !isAutoRange) {
                    oldModule.Channel.SetIsAutoRangeEnabled(true);
                    module.Channel.SetIsAutoRangeEnabled(false);
                }
            }
        }

        /// <summary>
        /// 设置控制参数
        /// </summary>
        /// <param name="ctrlSettingParams"></param>
        /// <returns></returns>
        internal bool SetControlSettingParameters(LiquidControlSettingParameters ctrlSettingParams) {
            // Local parameters are replaced only when the board accepts them, so
            // ControlSettingParams holds the last accepted set.
            if (Commands.SetControlSettingParams(ctrlSettingParams)) {
                ControlSettingParams = ctrlSettingParams;
                return true;
            } else return false;
        }

        /// <summary>
        /// Target period of one polling cycle. OnCommunicating waits only for what remains after
        /// the read, so a slow read shortens the wait instead of adding to it.
        /// </summary>
        private int _CommunicationIntervalMilliseconds = 100; // 控制板通信间隔时间，单位：毫秒
        /// <summary>
        /// 控制板通信间隔时间，单位：毫秒
        /// </summary>
        public int CommunicationMilliseconds { get => _CommunicationIntervalMilliseconds; set => _CommunicationIntervalMilliseconds = value; }

        /// <summary>
        /// _SuspendEvent gates the communicating thread: while it is reset, the thread blocks at
        /// the end of its cycle. _CommunicatingIntervalEvent is only waited on with a timeout,
        /// which gives the pacing delay.
        /// </summary>
        private ManualResetEvent _SuspendEvent = new ManualResetEvent(false);
        private AutoResetEvent _CommunicatingIntervalEvent = new AutoResetEvent(false);
        private Thread? _CommunicatingThread = null;
        private bool _IsExitCommunicatingThreadFlag = false;

        /// <summary>
        /// Signalled after each successful read. Because it is an AutoResetEvent, several reads
        /// before the running thread wakes produce one pass over the latest snapshot.
        /// </summary>
        private AutoResetEvent _RunningWaitEvent = new AutoResetEvent(false);
        private Thread? _RunningThread = null;
        private bool _IsExitRunningThreadFlag = false;

        /// <summary>
        /// 启动守护线程，守护者线程包含控制板状态采集服务（来自0xA1命令下层控制板的发送），设备相关性内容等......
        /// </summary>
        public override bool StartDaemon() {
            // Starting can be repeated. The flags are cleared and the suspend gate is opened, but
            // a thread is created only when none exists or the previous one has ended.
            _IsExitCommunicatingThreadFlag = false;
            _SuspendEvent.Set();
            if (_CommunicatingThread == null || !_CommunicatingThread.IsAlive) {
                _CommunicatingThread = new Thread(OnCommunicating);
                _CommunicatingThread.IsBackground = true;
                _CommunicatingThread.Priority = ThreadPriority.AboveNormal;
                _CommunicatingThread.Start();
            }

            _IsExitRunningThreadFlag = false;
            if (_RunningThread == null || !_RunningThread.IsAlive) {
                _RunningThread = new Thread(OnRunning);
                _RunningThread.IsBackground = true;
                _RunningThread.Start();
            }

            StartControlTaskDaemon();
            ConnectionStatus = BoardConnectionStatus.RunningWithStarted;
            return true;
        }
        /// <summary>
        /// 停止守护线程
        /// </summary>
        /// <returns></returns>
        public override bool StopDaemon() {
            // The exit flags are set and both events signalled, so each thread can leave its
            // blocking wait and see its flag.
            StopPressureChangeCalculatorUpdateTimer();
            StopControlTaskDaemon();

            _IsExitCommunicatingThreadFlag = true;
            _SuspendEvent.Set();

            _IsExitRunningThreadFlag = true;
            _RunningWaitEvent.Set();

            // Each join waits at most 100 ms. The thread reference is cleared only once the thread
            // has exited.
            if (_RunningThread == null || _RunningThread.Join(100))
                _RunningThread = null;
            if (_CommunicatingThread == null || _CommunicatingThread.Join(100))
                _CommunicatingThread = null;
            ConnectionStatus = BoardConnectionStatus.RunningWithStopped;
            return true;
        }
        /// <summary>
        /// 挂起守护线程
        /// </summary>
        /// <returns></returns>
        public override bool SuspendDaemon() {
            // Only the communicating thread stops. The running thread then stays blocked on its
            // event because no new snapshot arrives.
            ConnectionStatus = BoardConnectionStatus.RunningWithSuspend;
            _SuspendEvent.Reset();
            return true;
        }
        /// <summary>
        /// 恢复守护线程
        /// </summary>
        /// <returns></returns>
        public override bool ResumeDaemon() {
            _SuspendEvent.Set();
            ConnectionStatus = BoardConnectionStatus.RunningWithStarted;
            return true;
        }

        private void OnCommunicating() {
            int index = 0;
            GasBoardLiveDataType gasBoardLiveDataType = GasBoardLiveDataType.Normal;
            int _ReadFailedCount = 0;
            while (!_IsExitCommunicatingThreadFlag) {
                var oldTicks = Environment.TickCount64;
                // With LiveDataRunningMode 0, only Normal data is read. Otherwise each cycle moves
                // to the next of six types, indexes 0 to 5, wrapping back to Normal, so each type
                // is read every sixth cycle.
                if (LiveDataRunningMode == 0) index = 0; else {
                    index++;
                    if (index > 5) index = 0;
                }
                switch (index) {
                    case 0:
                        gasBoardLiveDataType = GasBoardLiveDataType.Normal;
                        break;
                    case 1:
                        gasBoardLiveDataType = GasBoardLiveDataType.Calibration;
                        break;
                    case 2:
                        gasBoardLiveDataType = GasBoardLiveDataType.Voltage;
                        break;
                    case 3:
                        gasBoardLiveDataType = GasBoardLiveDataType.Temperature;
                        break;
                    case 4:
                        gasBoardLiveDataType = GasBoardLiveDataType.Current;
                        break;
                    case 5:
                        gasBoardLiveDataType = GasBoardLiveDataType.ControlInformation;
                        break;
                }
                // Only successful reads reach the running thread; a failure just increments the
                // counter, and a success resets it.
                if (Commands.GetLiveData(gasBoardLiveDataType, IsControllingStabled || IsVentingStabled, out var gasBoardLiveData)) {
                    _ReadFailedCount = 0;
                    _InternalLiveData = gasBoardLiveData;
                    _RunningWaitEvent.Set();
                } else {
                    _ReadFailedCount++;
                }
                // After five failed reads in a row, the connection is checked and the counter
                // restarts. If the board is gone, the thread suspends itself and the status
                // becomes Disaster. Polling resumes only through ResumeDaemon or StartDaemon,
                // which open the gate again.
                if (_ReadFailedCount >= 5) {
                    _ReadFailedCount = 0;
                    LogHelper.Error("Controller board communication failed count >= 5");
                    //检测连接
                    if (!ControlBoard.CheckConnection(out var firmwareVersion, out var hardwareVersion)) {
                        LogHelper.Error("Controller board is not connected");
                        _SuspendEvent.Reset();
                        ConnectionStatus = BoardConnectionStatus.Disaster;
                    }
                }

                // Pacing example: with a 100 ms period and a 30 ms read, the wait is 70 ms. A 120
                // ms read gives a negative remainder, which is clamped to 0.
                var spendTicks = Environment.TickCount64 - oldTicks;
                var Wait_ms = CommunicationMilliseconds - spendTicks;
                _CommunicatingIntervalEvent.WaitOne(Wait_ms < 0 ? 0 : (int)Wait_ms);
                // Blocks here while suspended, so a cycle that has started always completes before
                // the thread pauses.
                _SuspendEvent.WaitOne();
            }
        }

        /// <summary>
        /// 主控线程
        /// </summary>
        private void OnRunning() {
            int SleepTimeMilliseconds = 100;
            ulong index = 0;

            // The pressure-change timer starts with this thread; StopDaemon stops it.
            StartPressureChangeCalculatorUpdateTimer(); //启动压力平滑定时器

            PressureFunctionalItem? oldPressureFunctionalItem = null;
            while (!_IsExitRunningThreadFlag) {
                // Each pass is triggered by a new snapshot. The 100 ms sleep at the end also
                // limits the loop to about one pass per 100 ms.
                _RunningWaitEvent.WaitOne();

                // Filtering happens before comparison and publication, so all module values and
                // stability checks below see the filtered pressures.
                GasBoardLiveData gasBoardLiveData = PMFilterEnable ? PMFilterProcessedValue(_InternalLiveData) : _InternalLiveData;

                //最先存储原状态
                bool isCtrlModeChanged = false;
                bool isCtrlStausChanged = false;

                // Changes are detected against the previous Livedata before it is overwritten.
                if (Livedata.CtrlStatus != gasBoardLiveData.CtrlStatus) isCtrlStausChanged = true;
                if (!(Livedata.IsCtrlModuleChanging == gasBoardLiveData.IsCtrlModuleChanging)
                    || Livedata.CurrentCtrlModuleIndex != gasBoardLiveData.CurrentCtrlModuleIndex) isCtrlModeChanged = true;

                Livedata = gasBoardLiveData;

                //1、将实时数据写入开关动作数据
                bool isUpdated = UpdateSwitchStatus((int)Livedata.SwitchTestSignalLevel);
                // Switch action data and the prompt sound occur only when the switch status
                // actually changed.
                if (isUpdated) {
                    UpdateSwitchActionData(ControllingFunctionItem, SwitchStatus, Livedata.SwitchingValueType, Livedata.SwitchActionValue, Livedata.CtrllingPressureType);
                    SoundManager.SwitchActionPrompt();
                }

                //2、控制模块上线监测
                if (isCtrlModeChanged || !ControllingModule.IsOnline) {
                    // While the board reports a module change in progress, only the changing event
                    // is raised, with false. Once it finishes, the controlling module and function
                    // item follow the board's index and the event is raised with true. An offline
                    // controlling module repeats this on every pass.
                    if (Livedata.IsCtrlModuleChanging) {
                        TriggerOnControlModuleChangingEvent(false);
                    } else {
                        InternalSetCurrentControllingModule(RangeSelectionMode == RangeSelectionMode.Auto, Livedata.CurrentCtrlModuleIndex);
                        TriggerOnControlModuleChangingEvent(true);
                    }
                }

                //3、大气压力模块上线监测与活值的更新
                bool isBPMOuterOnline = Livedata.BPMOuterOnline;
                // A change in online state runs the full online or offline handling; otherwise
                // only the outer module's reading is refreshed, and only while it is online.
                if (isBPMOuterOnline != _OuterBPM.IsOnline) {
                    OnATMModuleOnlineStatusChanging(_OuterBPM, isBPMOuterOnline);
                } else {
                    if (_OuterBPM.IsOnline) {
                        _OuterBPM.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa, Livedata.BPMPressure_kPa_Abs);
                    }
                }
                bool isBPMInnerOnline = Livedata.BPMInnerOnline;
                if (isBPMInnerOnline != _InnerBPM.IsOnline) {
                    OnATMModuleOnlineStatusChanging(_InnerBPM, isBPMInnerOnline);
                } else {
                    // The inner module shows the board's atmospheric reading only while the outer
                    // module is offline; otherwise it is set to a fixed 100 kPa. This update runs
                    // whether or not the inner module itself is online.
                    float v = 100f;
                    if (!Livedata.BPMOuterOnline) v = Livedata.BPMPressure_kPa_Abs;
                    _InnerBPM.Channel.SetProcessValues(PressureType.Gauge, PressureUnit.kPa, v);
                }

                //4、内部模块
                var IPMOnlineStatuses = new bool[] { Livedata.IPMHOnline, Livedata.IPMLOnline };
                var IPMPMValues = new float[] { Livedata.HighPMPressure_kPa, Livedata.LowPMPressure_kPa };
                int IPMOnlineStatusesCount = IPMOnlineStatuses.Length;
                int IPMPMValuesCount = IPMPMValues.Length;
                // Online flags and readings are paired with _InternalModules by position, so index
                // 0 must be IPMH and 1 IPML; the proxy address passed on a change is chosen the
                // same way.
                for (int i = 0; i < IPMOnlineStatusesCount && i < IPMPMValuesCount; i++) {
                    var pm = _InternalModules[i];
                    if (IPMOnlineStatuses[i] != pm.IsOnline) {
                        OnControlModuleOnlineStatusChanging(pm, true, IPMOnlineStatuses[i], ref _Livedata, (byte)(i == 0 ? 0x81 : 0x82));
                    } else {
                        if (pm.IsOnline) {
                            // The controlling module is skipped here; step 7 gives it the pressure
                            // chosen for the controlling channel.
                            if (pm != ControllingModule) {
                                var ch2 = pm.Channel;
                                UpdateAtmosphere(pm);

                                var pFuncItem = ch2.SelectedPressureFunctionalItem;
                                if (Livedata.CtrllingPressureType != pFuncItem.PType) {
                                    // The channel is switched to the controlling pressure type,
                                    // keeping its unit and digits, because its value is then set
                                    // in that type.
                                    ch2.SetParameters(Livedata.CtrllingPressureType, pFuncItem.PUnit, pFuncItem.Digits);
                                }
                                ch2.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, IPMPMValues[i]);
                            }
                        }
                    }
                }

                //5、补压模块
                //正压电源
                bool isPSupplyOnline = Livedata.PSupplyOnline;
                // Supply modules follow the same pattern with a lighter online handler that plays
                // no sound and raises no event.
                if (isPSupplyOnline != PositiveSupplyPM.IsOnline) {
                    OnSupplyModuleOnlineStatusChangeing(PositiveSupplyPM, isPSupplyOnline);
                } else {
                    if (isPSupplyOnline) {
                        PositiveSupplyPM.Channel.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.PSupply_kPa);
                    }
                }
                //负压电源
                bool isVSupplyOnline = Livedata.VSupplyOnline;
                if (isVSupplyOnline != VaccumSupplyPM.IsOnline) {
                    OnSupplyModuleOnlineStatusChangeing(VaccumSupplyPM, isVSupplyOnline);
                } else {
                    if (isVSupplyOnline) {
                        VaccumSupplyPM.Channel.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.VSupply_kPa);
                    }
                }

                //6、外部模块
                if (_ExternalModules.Count == 1) {
                    // Only a single external module is handled. Its reading is converted from the
                    // controlling type to its own inner range type using the board's atmospheric
                    // value.
                    var pm = _ExternalModules[0];
                    if (Livedata.EPMOnline != pm.IsOnline) {
                        OnControlModuleOnlineStatusChanging(pm, false, Livedata.EPMOnline, ref _Livedata, 0x83);
                        if (pm.IsOnline) {
                            // A newly online external module starts with auto-ranging enabled.
                            pm.Channel.SetIsAutoRangeEnabled(true);
                        }
                    } else {
                        if (pm.IsOnline) {
                            if (pm != ControllingModule) {
                                var ch2 = pm.Channel;
                                UpdateAtmosphere(pm);

                                //设置初始值 
                                var pFuncItem = ch2.SelectedPressureFunctionalItem;
                                if (Livedata.CtrllingPressureType != pFuncItem.PType) {
                                    ch2.SetParameters(Livedata.CtrllingPressureType, pFuncItem.PUnit, pFuncItem.Digits);
                                }
                                //外部模块测压以表压形式返回，需要转为当前控制模块类型的形式
                                var value = Obdalio.Business.Pressure.PressureHelper.ConvertPType(
                                    Livedata.ExtPMPressure_kPa, PressureUnit.kPa, Livedata.CtrllingPressureType,
                                    pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, Livedata.BPMPressure_kPa_Abs);
                                ch2.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, PressureUnit.kPa, value);
                            }
                        }
                    }
                }

                //7、对基混通道压力进行处理
                if (ControllingModule.IsOnline) {
                    // The controlling channel receives the high-module, low-module or board
                    // pressure, depending on which module controls.
                    var ch = ControllingModule.Channel;
                    UpdateAtmosphere(ControllingModule);

                    var pFuncItem = ch.SelectedPressureFunctionalItem;
                    if (Livedata.CtrllingPressureType != pFuncItem.PType) {
                        ch.SetParameters(Livedata.CtrllingPressureType, pFuncItem.PUnit, pFuncItem.Digits);
                    }

                    if (IsHighControllingModule) {// 控高
                        ch.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.HighPMPressure_kPa);
                    } else if (IsLowControllingModule) { // 控低
                        ch.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.LowPMPressure_kPa);
                    } else {
                        ch.SetProcessValues(Livedata.CtrllingPressureType, PressureUnit.kPa, Livedata.Pressure);
                    }

                    // oldPressureFunctionalItem is local to this thread loop, so the first pass
                    // with an online controlling module always raises the changed event.
                    if (oldPressureFunctionalItem != ch.SelectedPressureFunctionalItem) {
                        TriggerOnControllingFunctionItemChangedEvent(ch.SelectedPressureFunctionalItem);
                        oldPressureFunctionalItem = ch.SelectedPressureFunctionalItem;
                    }

                    // The published pressures follow the channel's variable chain: Filtered,
                    // Tared, HeightCorrect, then the reference PV. Each missing variable falls
                    // back to the previous stage, and Filtered falls back to the raw board
                    // pressure.
                    if (ch.VarMgr["Filtered"] is TPressureVar filteredVar)
                        FilteredPressure_kPa = filteredVar.Value_kPa;
                    else
                        FilteredPressure_kPa = (double)Livedata.Pressure;

                    if (ch.VarMgr["Tared"] is TPressureVar taredVar)
                        TaredPressure_kPa = taredVar.Value_kPa;
                    else
                        TaredPressure_kPa = FilteredPressure_kPa;

                    if (ch.VarMgr["HeightCorrect"] is TPressureVar heightCorrectVar)
                        HeightCorrectedPressure_kPa = heightCorrectVar.Value_kPa;
                    else
                        HeightCorrectedPressure_kPa = TaredPressure_kPa;

                    if (ch.VarMgr.Ref.PV is TPressureVar finalVar)
                        FinalPressure_kPa = finalVar.Value_kPa;
                    else
                        FinalPressure_kPa = HeightCorrectedPressure_kPa;

                    // "Filtered" is kept in the controlling pressure type (SetParameters above), so
                    // in gauge control it already is the gauge value.
                    FilteredPressure_kPa_G = FilteredPressure_kPa; //确保FilteredPressure_kPa更新在壁面
                }
                else {
                    HeightCorrectedPressure_kPa = TaredPressure_kPa = FilteredPressure_kPa = FilteredPressure_kPa = Livedata.Pressure;
                }

                //本段必须得这样否则存在p2的情况触发到ControlBoard的发射，但数据已经改变
                if (isCtrlStausChanged) {
                    TriggerOnControllingStatusChangedEvent(gasBoardLiveData.CtrlStatus);
                }

                //8 稳定检测
                ControllingStability.Execute(FinalPressure_kPa);
                // Each stability check takes its own input: control uses the final pressure, vent
                // uses the filtered gauge value, and the shared zero check uses the filtered
                // value.
                VentingStability.Execute(FilteredPressure_kPa_G);
                ZeroSharedStability.SetValue(FilteredPressure_kPa);//volume

                OnStabilizing();
                OnAutoZeroing();
                OnFrontDoorDamping(Livedata.IsFrontDoorOpened);

                // Diagnosis runs on every fifth pass: passes 0, 5, 10 and so on.
                if (index % 5 == 0) BoardLiveDiagnosis.Execute(this);

                // Subscribers are notified last, after all values and stability checks of this
                // pass are in place.
                OnLivedataUpdating?.Invoke(this);
                index++;
                Thread.Sleep(SleepTimeMilliseconds);
            }
        }

        // 额外检测

        private bool _IsHPMAndLPMRangeMismatch = false;
        /// <summary>
        /// 检测是否高压量程大于低压量程，
        /// </summary>
        internal bool IsHPMAndLPMRangeMismatch {
            get => _IsHPMAndLPMRangeMismatch;
            private set {
                // The abnormal entry 0x0142 is added or removed only on an actual change, so
                // repeated checks do not add it twice.
                if (value != _IsHPMAndLPMRangeMismatch) {
                    _IsHPMAndLPMRangeMismatch = value;
                    if (value) {
                        ControlAbnormal.Add(GasDiagnosicException.GetPair(0x0142));
                    } else {
                        ControlAbnormal.Remove(0x0142);
                    }
                }
            }
        }
        /// <summary>
        /// Set when IPMH's adjusted upper range exceeds the board's auto-tuning upper limit.
        /// Cleared when that limit cannot be read or IPMH goes offline.
        /// </summary>
        bool _IsOverAutoTunningURV = false;
        public bool IsOverAutoTunningURV {
            get {
                return _IsOverAutoTunningURV;
            }
            set {
                _IsOverAutoTunningURV = value;
            }
        }

        /// <summary>
        /// 压力模块在线状态改变时的监测处理程序
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="isToOnline">true:上线，false:下线</param>
        /// <param name="liveData">压力模块在线状态dev</param>
        private void OnControlModuleOnlineStatusChanging(TelveriaPressureModule pm, bool isInternalModule, bool isToOnline, ref GasBoardLiveData liveData, byte proxyAddress) {
            // Going online: the module gets fresh proxy parameters for the given address and is
            // initialized through CppiCommands.ExecuteFunc, with different arguments for internal
            // and external modules. If initialization fails, nothing else is set up.
            if (isToOnline) {
                //修改内外部：内部接收不过代理，外部模块代理地址为83
                pm.SetCommParams(new PMCommParams(new AsciiWithCppiProxyDispatcher(ControlBoard.CommClient, 1, InnerPressureModuleProxyFunCode), proxyAddress, true));
                if (isInternalModule) {
                    //初始化内部模块时，将初始化命令发送到当前控制模块（如EPM是外部模块，此处将0x81和0x82模块）
                    if (CppiCommands.ExecuteFunc(3, 100, pm.Initialize)) {
                        //内设，外加校正或者调校后，内外部各自在线都会调用
                        SoundManager.OnlinePrompt();
                        pm.Sounds = new BusinessSounds(SoundManager.StartOverRangeAlarm, SoundManager.StopOverRangeAlarm, SoundManager.OnlinePrompt, SoundManager.OfflinePrompt);
                        pm.SetModuleStatus(ModuleStatus.ControlReady);
                        // Internal modules become controllable once initialized; external modules
                        // only when the feature allows external control.
                        AddControlableModule(pm);
                        //检测高低压模块量程是否匹配
                        if (IPMH.IsOnline && IPML.IsOnline) {
                            // Both upper range values are compared after subtracting 100 kPa from
                            // gauge ranges. For example, IPMH at 200 kPa gauge (100) against IPML
                            // at 150 kPa absolute (150) flags a mismatch.
                            var highPM = IPMH.Channel.UnionRange.PType == PressureType.Gauge ? IPMH.Channel.UnionRange.URV_kPa - 100 : IPMH.Channel.UnionRange.URV_kPa;
                            var lowPM = IPML.Channel.UnionRange.PType == PressureType.Gauge ? IPML.Channel.UnionRange.URV_kPa - 100 : IPML.Channel.UnionRange.URV_kPa;
                            if (highPM < lowPM) IsHPMAndLPMRangeMismatch = true; else IsHPMAndLPMRangeMismatch = false;
                        }

                        // 检测自动调谐量程是否大于高压模块
                        if (pm == IPMH) {
                            // The same 100 kPa adjustment is applied to the board's auto-tuning
                            // upper limit. A high module that reaches above that limit sets
                            // IsOverAutoTunningURV.
                            if (Commands.GetAutoTuningPressureRange(out var autoTuningPressureLower, out var autoTuningPressureUpper, out var autoTuningRangeType)) {
                                var highPM = IPMH.Channel.UnionRange.PType == PressureType.Gauge ? IPMH.Channel.UnionRange.URV_kPa - 100 : IPMH.Channel.UnionRange.URV_kPa;
                                autoTuningPressureUpper = autoTuningRangeType == PressureType.Gauge ? autoTuningPressureUpper - 100 : autoTuningPressureUpper;
                                if (highPM > autoTuningPressureUpper) { // 高压模块大于反控量程
                                    IsOverAutoTunningURV = true;
                                } else {
                                    IsOverAutoTunningURV = false;
                                }
                            } else {
                                IsOverAutoTunningURV = false;
                            }
                        }
                    }
                } else {
                    if (CppiCommands.ExecuteFunc(1, 500, pm.Initialize)) {
                        //内设，外加校正或者调校后，内外部各自在线都会调用
                        SoundManager.OnlinePrompt();
                        pm.Sounds = new BusinessSounds(SoundManager.StartOverRangeAlarm, SoundManager.StopOverRangeAlarm, SoundManager.OnlinePrompt, SoundManager.OfflinePrompt);
                        pm.SetModuleStatus(ModuleStatus.ControlReady);

                        //同步压力计值及类型
                        pm.Channel.SetProcessValues(pm.Channel.SelectedPressureFunctionalItem.InnerRange.PType, Obdalio.Core.PressureUnit.kPa, liveData.ExtPMPressure_kPa);
                        if (Feature.IsSupplyExternalPMControl) {
                            AddControlableModule(pm);
                        }
                    }
                }
            } else {
                // Going offline: an active control on this module is first switched to measure.
                // The module is then marked uninitialized, removed from the controllable set and
                // uninitialized. For internal modules, the range mismatch is cleared.
                if (pm == IPMH) {
                    IsOverAutoTunningURV = false;
                }
                if (ControllingModule == pm && Status == ControllerRunningStatus.Control) SetMeasure();
                pm.SetModuleStatus(ModuleStatus.Uninitialized);
                RemoveControlableModule(pm);
                SoundManager.OfflinePrompt();
                pm.UnInitialize();
                //内设，外加校正或者调校后，内外部各自离线都会调用
                if (isInternalModule) IsHPMAndLPMRangeMismatch = false;
            }
            // The status event is raised in both directions, including when initialization failed.
            TriggerOnPressureModuleStatusChangedEvent(pm, isInternalModule, isToOnline);
        }

        /// <summary>
        /// 大气压力模块改变
        /// </summary>
        /// <param name="pm"></param>
        /// <param name="isToOnline"></param>
        private void OnATMModuleOnlineStatusChanging(TelveriaPressureModule pm, bool isToOnline) {
            if (isToOnline) {
                //修改内外部：内部接收不过代理，外部模块代理地址为83
                //此处85和86时和0x83冲突，85和86不用代理
                byte adr = (byte)(pm == _OuterBPM ? 0x85 : 0x86);
                pm.SetCommParams(new PMCommParams(new AsciiWithCppiProxyDispatcher(ControlBoard.CommClient, 1, InnerPressureModuleProxyFunCode), adr, true));
                if (CppiCommands.ExecuteFunc(3, 100, pm.Initialize)) {
                    //内设，外加校正或者调校后，内外部各自在线都会调用
                    SoundManager.OnlinePrompt();
                    pm.Sounds = new BusinessSounds(SoundManager.StartOverRangeAlarm, SoundManager.StopOverRangeAlarm, SoundManager.OnlinePrompt, SoundManager.OfflinePrompt);
                    pm.SetModuleStatus(ModuleStatus.ControlReady);
                }
            } else {
                // Losing an atmospheric module stops an active control only under gauge control,
                // the type whose values are derived from the atmospheric reading.
                if (PressureType == PressureType.Gauge && Status == ControllerRunningStatus.Control) SetMeasure();
                pm.SetModuleStatus(ModuleStatus.Uninitialized);
                SoundManager.OfflinePrompt();
                pm.UnInitialize();
            }
            TriggerOnATMModuleStatusChangedEvent(pm, isToOnline);
        }

        /// <summary>
        /// 补压模块改变
        /// </summary>
        /// <param name="pm"></param>
        private void OnSupplyModuleOnlineStatusChangeing(TelveriaPressureModule pm, bool isOnline) {
            // Unlike the other handlers, supply modules get no sounds, no controllable
            // registration and no event.
            if (isOnline) {
                byte adr = (byte)(pm == PositiveSupplyPM ? 0x87 : 0x88);
                pm.SetCommParams(new PMCommParams(new AsciiWithCppiProxyDispatcher(ControlBoard.CommClient, 1, InnerPressureModuleProxyFunCode), adr, true));
                if (CppiCommands.ExecuteFunc(3, 100, pm.Initialize))
                    pm.SetModuleStatus(ModuleStatus.ControlReady);
            } else {
                pm.SetModuleStatus(ModuleStatus.Uninitialized);
                pm.UnInitialize();
            }
        }

        /// <summary>
        /// Atmosphere source by priority: the outer module's PV, then the inner module's PV, then
        /// the board's own atmospheric reading in kPa. If the online module's PV is not a pressure
        /// variable, the channel's atmosphere is left unchanged.
        /// </summary>
        private void UpdateAtmosphere(TelveriaPressureModule pm) {
            if (_OuterBPM.IsOnline) {
                if (_OuterBPM.Channel.VarMgr.Ref.PV is TPressureVar refVar)
                    pm.Channel.UpdateAtmosphere(refVar.Value, refVar.PUnit);
            }
            else if (_InnerBPM.IsOnline) {
                if (_InnerBPM.Channel.VarMgr.Ref.PV is TPressureVar refVar)
                    pm.Channel.UpdateAtmosphere(refVar.Value, refVar.PUnit);
            }
            else {
                pm.Channel.UpdateAtmosphere(Livedata.BPMPressure_kPa_Abs, PressureUnit.kPa);
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        private double pmFilterPerFS = 0.0005;
        /// <summary>
        /// Each enabled filter whose module is online gets a maximum step of 0.05 % of that
        /// module's span in kPa; a 700 kPa span gives 0.35 kPa. A filter is reconfigured only when
        /// that value changes, as after a range change, and the reading is then replaced by the
        /// filter output.
        /// </summary>
        private GasBoardLiveData PMFilterProcessedValue(GasBoardLiveData livedata) {
            try {
                if (PMFilterDic != null) {

                    double maxDelta = 0.0;
                    // The controlling filter acts on the board pressure; every other filter acts
                    // on its own module's reading.
                    if (PMFilterDic[BoardFilterPMType.Controlling]?.Enable ?? false) {
                        if (ControllingModule.IsOnline) {
                            maxDelta = (Units.Convert(ControllingModule.Channel.Range.Span, ControllingModule.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.Controlling].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.Controlling].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.Pressure = (float)PMFilterDic[BoardFilterPMType.Controlling].Execute(livedata.Pressure);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.HPM]?.Enable ?? false) {
                        if (IPMH.IsOnline) {
                            maxDelta = (Units.Convert(IPMH.Channel.Range.Span, IPMH.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.HPM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.HPM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.HighPMPressure_kPa = (float)PMFilterDic[BoardFilterPMType.HPM].Execute(livedata.HighPMPressure_kPa);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.LPM]?.Enable ?? false) {
                        if (IPML.IsOnline) {
                            maxDelta = (Units.Convert(IPML.Channel.Range.Span, IPML.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.LPM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.LPM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.LowPMPressure_kPa = (float)PMFilterDic[BoardFilterPMType.LPM].Execute(livedata.LowPMPressure_kPa);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.PSPM]?.Enable ?? false) {
                        if (PositiveSupplyPM.IsOnline) {
                            maxDelta = (Units.Convert(PositiveSupplyPM.Channel.Range.Span, PositiveSupplyPM.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.PSPM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.PSPM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.PSupply_kPa = (float)PMFilterDic[BoardFilterPMType.PSPM].Execute(livedata.PSupply_kPa);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.VSPM]?.Enable ?? false) {
                        if (VaccumSupplyPM.IsOnline) {
                            maxDelta = (Units.Convert(VaccumSupplyPM.Channel.Range.Span, VaccumSupplyPM.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.VSPM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.VSPM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.VSupply_kPa = (float)PMFilterDic[BoardFilterPMType.VSPM].Execute(livedata.VSupply_kPa);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.EPM]?.Enable ?? false) {
                        if (IsExternalModuleOnline) {
                            maxDelta = (Units.Convert(ExternalModules[0].Channel.Range.Span, ExternalModules[0].Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.EPM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.EPM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.ExtPMPressure_kPa = (float)PMFilterDic[BoardFilterPMType.EPM].Execute(livedata.ExtPMPressure_kPa);
                        }
                    }

                    if (PMFilterDic[BoardFilterPMType.ATM]?.Enable ?? false) {
                        // ATMRefModule can return the inner module even while it is offline, so
                        // its online state is checked here.
                        if (ATMRefModule.IsOnline) {
                            maxDelta = (Units.Convert(ATMRefModule.Channel.Range.Span, ATMRefModule.Channel.Range.Unit, PressureUnit.kPa) * (double)pmFilterPerFS);
                            if (maxDelta != (double)PMFilterDic[BoardFilterPMType.ATM].GetMaxDelta()) {
                                PMFilterDic[BoardFilterPMType.ATM].SetConfig(FilterType.Digital, maxDelta, 1, PMFilterSeconds);
                            }
                            livedata.BPMPressure_kPa_Abs = (float)PMFilterDic[BoardFilterPMType.ATM].Execute(livedata.BPMPressure_kPa_Abs);
                        }
                    }
                }
            } catch {
            }
            // An exception stops filtering of the remaining channels, and the snapshot is returned
            // with whatever was filtered before it.
            return livedata;
        }

        #region 初始化模块

        /// <summary>
        /// 初始化内部模块，高压模块，低压模块，大气压模块，轮训时不直接对应
        /// </summary>
        bool InitializeInternalModules() {
            bool ret = true;
            bool hasOnline = false;
            var pmOnlineStatus = Livedata.IPMOnlineStatuses;
            // Only modules the board reports online are brought up, paired by position and using
            // the addresses set in the constructor. The result tells Initialize whether any
            // internal module is online to pick a controlling module from.
            for (int i = 0; i < pmOnlineStatus.Length && i < InternalModules.Count; i++) {
                var onlineStatus = pmOnlineStatus[i];
                var pm = InternalModules[i];
                if (onlineStatus) {
                    OnControlModuleOnlineStatusChanging(pm, true, onlineStatus, ref _Livedata, (byte)(pm.PMCommParams.Address));
                    if (pm.IsOnline) hasOnline |= ret;
                }
            }
            return hasOnline;
        }
        /// <summary>
        /// 初始化大气压力模块
        /// </summary>
        void InitializeATMModule() {
            // Only modules reported online are initialized; offline ones keep their current state.
            bool isOutBPMOnline = Livedata.BPMOuterOnline;//外部大气压计是否在线
            if (isOutBPMOnline) {
                OnATMModuleOnlineStatusChanging(_OuterBPM, isOutBPMOnline);
            }
            bool isInnerBPMOnline = Livedata.BPMInnerOnline;//内部大气压计是否在线
            if (isInnerBPMOnline) {
                OnATMModuleOnlineStatusChanging(_InnerBPM, isInnerBPMOnline);
            }
        }
        #endregion


        /// <summary>
        /// 设置排气阀泄压
        /// </summary>
        /// <returns></returns>
        public bool SetGasPumpExhaustProcess() {
            bool ret = false;
            var process = 0;
            // Progress 0 is shown before the task is started, so it appears even if the task never
            // runs. The return value only says whether the task was started.
            SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
            ControlTaskData? logWrap = StartNewControlTask((ctrlTaskData) => {
                XResult ret = XResult.Abort;
                // First only the vent bit (0x01) is set with all outputs at zero, followed by a 2
                // s wait. A refused command or an interruption ends the task as failed.
                if (!Commands.SetToManualControlMode(0, 0, 0, ConvetValveStates(true, false, false, false, false, false, false, false))) {
                    ret = XResult.Failed_By_Execute;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                } else if (ctrlTaskData.WaitEvent.WaitOne(2000)) {
                    ret = XResult.Abort;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                }
                var cancellationTokenSource = ctrlTaskData.CancellationTokenSource;
                //1.0 打开内部进气阀， e_stop
                process = 10;
                SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
                float outValue = 0;
                double pSupply = Livedata.PSupply_kPa;
                double kPaURV = PressureUnit.ConverttoKPa(IPMH.Channel.Range.URV, IPMH.Channel.PUnit);
                double kPaLRV = PressureUnit.ConverttoKPa(IPMH.Channel.Range.LRV, IPMH.Channel.PUnit);
                var interval = 300;
                float targetKPa = 0;
                int outCount = 0;
                // The target supply reading is 0 kPa, or 100 kPa under gauge control. A reading
                // strictly within ±5 kPa of it ends the first phase, for example 95 to 105 kPa in
                // gauge.
                if (Livedata.CtrllingPressureType == PressureType.Gauge) {
                    targetKPa = 100;
                }
                // Phase 1 raises the first output by 0.1 per 300 ms step, up to 1. It does so only
                // while IPMH is below 90 % of its upper range value and the supply stays above 90
                // % of the previous reading. The phase ends at the target band, or when fully open
                // with the supply within ±10 % of the previous step. It fails after 21 steps.
                // Progress goes 10, 15, 20 and so on, capped at 50.
                while (true) {
                    if (outCount > 20) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (Livedata.HighPMPressure_kPa < kPaURV * 0.9 && pSupply * 0.9 < Livedata.PSupply_kPa) {
                        outValue = (float)(outValue + 0.1);
                        if (outValue >= 1) outValue = 1;
                    }
                    if (!Commands.SetToManualControlMode(outValue, 0, 0, ConvetValveStates(true, false, false, false, false, false, false, false))) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (ctrlTaskData.WaitEvent.WaitOne(interval)) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (Livedata.PSupply_kPa > targetKPa - 5 && Livedata.PSupply_kPa < targetKPa + 5) {
                        break;
                    }
                    if (outValue >= 1 && Livedata.PSupply_kPa > pSupply * 0.9 && Livedata.PSupply_kPa < pSupply * 1.1) {
                        break;
                    }
                    pSupply = Livedata.PSupply_kPa;
                    outCount++;
                    process = process + 5;
                    if (process > 50) process = 50;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
                }
                //2.0 打开负压关闭阀，负压补压关闭，保持开一点，让正压流入负压
                if (!Commands.SetToManualControlMode(1, 0, 0, ConvetValveStates(true, false, false, false, false, false, false, false))) {
                    ret = XResult.Abort;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                } else if (ctrlTaskData.WaitEvent.WaitOne(1000)) {
                    ret = XResult.Abort;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                }
                process = 50;
                SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
                // Phase 2 keeps the first output at 1 and ramps the second output by 0.1 per step
                // with the vent and v3 (0x08) bits set. The output rises while IPMH is below 90 %
                // of URV and 90 % of the current vacuum reading exceeds the previous one. Progress
                // is capped at 90.
                outCount = 0;
                outValue = 0;
                double vSupply = Livedata.VSupply_kPa;
                while (true) {
                    if (outCount > 20) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (Livedata.HighPMPressure_kPa < kPaURV * 0.9 && Livedata.VSupply_kPa * 0.9 > vSupply) {
                        outValue = (float)(outValue + 0.1);
                        if (outValue >= 1) outValue = 1;
                    }
                    if (!Commands.SetToManualControlMode(1, outValue, 0, ConvetValveStates(true, false, false, true, false, false, false, false))) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (ctrlTaskData.WaitEvent.WaitOne(interval)) {
                        ret = XResult.Abort;
                        SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                        return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                    }
                    if (Livedata.VSupply_kPa > targetKPa - 5 && Livedata.PSupply_kPa < targetKPa + 5) {
                        break;
                    }
                    if (outValue >= 1 && Livedata.PSupply_kPa > pSupply * 0.9 && Livedata.PSupply_kPa < pSupply * 1.1) {
                        break;
                    }
                    vSupply = Livedata.VSupply_kPa;
                    outCount++;
                    process = process + 5;
                    if (process > 90) process = 90;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
                }
                //3.0 完全开启负压，持续5秒，继续稳定，避免轮训时误认为控制结束
                if (!Commands.SetToManualControlMode(1, 1, 0, ConvetValveStates(true, false, false, true, false, false, false, false))) {
                    ret = XResult.Abort;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                } else if (ctrlTaskData.WaitEvent.WaitOne(1000)) {
                    ret = XResult.Abort;
                    SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, (int)GasAutoOptionProcess.Failed);
                    return new ControlTaskResult(ctrlTaskData.TaskId, ret);
                }
                process = 100;
                SetControlRunningStatus(ControllerRunningStatus.GasPumpExhausting, process);
                ret = XResult.Success;
                return new ControlTaskResult(ctrlTaskData.TaskId, ret);
            });


            if (logWrap != null) {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Packs eight valve flags into one byte: vent in bit 0 and v1 to v7 in bits 1 to 7. For
        /// example, vent and v3 give 0x01 | 0x08 = 0x09.
        /// </summary>
        private byte ConvetValveStates(bool vent, bool v1, bool v2, bool v3, bool v4, bool v5, bool v6, bool v7) {
            byte Valves = 0x00;
            if (vent) Valves |= 0x01;
            if (v1) Valves |= 0x02;
            if (v2) Valves |= 0x04;
            if (v3) Valves |= 0x08;
            if (v4) Valves |= 0x10;
            if (v5) Valves |= 0x20;
            if (v6) Valves |= 0x40;
            if (v7) Valves |= 0x80;
            return Valves;
        }


        /// <summary>
        /// The feature flag changes only after the board accepts the setting.
        /// </summary>
        public override bool SetDeadBandSelfAdaptiveEnable(bool enable) {
            if (Commands.SetDeadBandSelfAdaptiveEnable(enable)) {
                GasFeature.DeadBandSelfAdaptiveEnable = enable;
                return true;
            }
            return false;
        }

        #region Operation Data

        /// <summary>
        /// Flattens one snapshot, plus the current settings, into a protobuf operation record. Only
        /// Calibration, Voltage and Temperature snapshots carry their extra block; other types
        /// leave it unset. Any exception is swallowed, so logging does not interrupt the caller.
        /// </summary>
        public void AddOperationData(GasBoardLiveData boardLiveData) {
            try {
                OperationLivedata_Gas operationLivedata = new OperationLivedata_Gas();
                operationLivedata.LiveDataType = (byte)boardLiveData.LiveDataType;
                operationLivedata.CtrlStatus = (byte)boardLiveData.CtrlStatus;
                operationLivedata.CtrlExecutingProgress = boardLiveData.CtrlExecutingProgress;
                operationLivedata.ctrlModule = boardLiveData.CurrentCtrlModuleIndex;
                operationLivedata.ModulesStatus = boardLiveData.ModulesStatus;
                operationLivedata.CtrllingPressureType = (byte)boardLiveData.CtrllingPressureType;
                operationLivedata.Target = boardLiveData.Target;
                operationLivedata.Pressure = boardLiveData.Pressure;
                operationLivedata.HighPMPressure_kPa = boardLiveData.HighPMPressure_kPa;
                operationLivedata.LowPMPressure_kPa = boardLiveData.LowPMPressure_kPa;
                operationLivedata.PSupply_kPa = boardLiveData.PSupply_kPa;
                operationLivedata.VSupply_kPa = boardLiveData.VSupply_kPa;
                operationLivedata.ExtPMPressure_kPa = boardLiveData.ExtPMPressure_kPa;
                operationLivedata.BPMPressure_kPa_Abs = boardLiveData.BPMPressure_kPa_Abs;
                operationLivedata.VIn = boardLiveData.VIn;
                operationLivedata.VOut = boardLiveData.VOut;
                operationLivedata.PumpPWM = boardLiveData.PumpPWM;
                operationLivedata.DO1 = boardLiveData.DO1;
                operationLivedata.DO2 = boardLiveData.DO2;
                operationLivedata.DI = boardLiveData.DI;
                operationLivedata.SwitchStatusByte = boardLiveData.SwitchStatusByte;
                operationLivedata.SwitchActionValue = boardLiveData.SwitchActionValue;
                operationLivedata.ExtVentValveOpenedRatio = boardLiveData.ExternalVentValveOpendRatio;
                // Exception bytes are stored as dash-separated hex from BitConverter.ToString, or
                // as an empty string when there are none.
                operationLivedata.Exception = boardLiveData.Exception?._exceptionBytes is null ? string.Empty : BitConverter.ToString(boardLiveData.Exception?._exceptionBytes);

                operationLivedata.Setting = GetOperationDataSetting();
                switch (boardLiveData.LiveDataType) {
                    case GasBoardLiveDataType.Calibration:
                        operationLivedata.Calibration = GetOperationCalibrationLiveData(boardLiveData);
                        break;
                    case GasBoardLiveDataType.Voltage:
                        operationLivedata.Voltage = GetOperationVoltageLiveData(boardLiveData);
                        break;
                    case GasBoardLiveDataType.Temperature:
                        operationLivedata.Temperature = GetOperationTemperatureLiveData(boardLiveData);
                        break;
                }
                OperationData operationData = new OperationData();
                operationData.Type = OperationDataType.Gas;
                // Timestamps use local time to the millisecond, in the yyyyMMdd HH:mm:ss.fff
                // format.
                operationData.DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
                operationData.Data = operationLivedata.ProtobufSerialize();
                Entity.AddOperationData(operationData);
            } catch {
            }
        }
        /// <summary>
        /// Returns null when the snapshot has no temperature block. The calibration and voltage
        /// helpers below follow the same rule for their blocks.
        /// </summary>
        private OperationTemperatureLiveData GetOperationTemperatureLiveData(GasBoardLiveData boardLiveData) {
            if (boardLiveData.TemperatureData == null) {
                return null;
            } else {
                var calibration = new OperationTemperatureLiveData();
                calibration.PumpRPM = boardLiveData.TemperatureData.PumpRPM;
                calibration.SensorValveTerminalTemperature = boardLiveData.TemperatureData.SensorValveTerminalTemperature;
                return calibration;
            }
        }

        private OperationVoltageLiveData GetOperationVoltageLiveData(GasBoardLiveData boardLiveData) {
            if (boardLiveData.VoltageData == null) {
                return null;
            } else {
                var calibration = new OperationVoltageLiveData();
                calibration.VCC_D24V = boardLiveData.VoltageData.VCC_D24V;
                calibration.VCC_D12V = boardLiveData.VoltageData.VCC_D12V;
                calibration.VCC_D12V_ADJ = boardLiveData.VoltageData.VCC_D12V_ADJ;
                calibration.VCC_D7V = boardLiveData.VoltageData.VCC_D7V;
                calibration.VCC_SOURCE_CDP7V = boardLiveData.VoltageData.VCC_SOURCE_CDP7V;
                calibration.VCC_SOURCE_CDP7V1 = boardLiveData.VoltageData.VCC_SOURCE_CDP7V1;
                calibration.VCC_CDP7V = boardLiveData.VoltageData.VCC_CDP7V;
                calibration.VCC_EX_CDP7V = boardLiveData.VoltageData.VCC_EX_CDP7V;
                calibration.VCC_D5V = boardLiveData.VoltageData.VCC_D5V;
                calibration.A_3V3 = boardLiveData.VoltageData.A_3V3;
                return calibration;
            }
        }
        private OperationSetting GetOperationDataSetting() {
            var operationSetting = new OperationSetting();
            var ctrlConfig = UserConfigManager.GetControllerConfig();
            var ctrlSlewRateConfig = UserConfigManager.GetControllerSlewRateConfig();
            var ventSlewRateConfig = UserConfigManager.GetVentSlewRateConfig();
            var volumeOptionConfig = UserConfigManager.GetVolumeOptionConfig();
            var commonBoardFeatureConfig = MfrConfigManager.GetCommonBoardFeatureConfig();
            var electronicDecompressorShootThrough = false;
            // The shoot-through setting is taken from config only on hardware major version 5 or
            // later with an electronic regulator; otherwise it is recorded as false.
            if (Instance.GasFeature.HardwareInfo.Major >= 5 && Instance.GasFeature.HardwareInfo.HasElecPressureRugulator) {
                electronicDecompressorShootThrough = commonBoardFeatureConfig.ElectronicDecompressorShootThrough;
            }

            operationSetting.RangeSelectionMode = (byte)ctrlConfig.RangeSelectionMode;
            operationSetting.PressureType = (byte)ctrlConfig.PressureType;
            operationSetting.SlewRateType = ctrlSlewRateConfig.SlewRateType;
            operationSetting.SlewRatekPaPerSeconds = ctrlSlewRateConfig.SlewRatekPaPerSeconds;
            operationSetting.VentSlewRateType = ventSlewRateConfig.SlewRateType;
            operationSetting.VentSlewRatekPaPerSeconds = ventSlewRateConfig.SlewRatekPaPerSeconds;
            operationSetting.VolumeType = (int)volumeOptionConfig.VolumeType;
            operationSetting.VolumeML_Fixed = volumeOptionConfig.VolumeML_Fixed;
            operationSetting.MuteControlEnable = ctrlConfig.MuteControlEnable;
            operationSetting.DeadBandSelfAdaptiveEnable = commonBoardFeatureConfig.DeadBandSelfAdaptiveEnable;
            operationSetting.ElectronicDecompressorShootThrough = electronicDecompressorShootThrough;
            return operationSetting;
        }
        private OperationCalibrationLiveData GetOperationCalibrationLiveData(GasBoardLiveData boardLiveData) {
            if (boardLiveData.CalibrationData == null) {
                return null;
            } else {
                var calibration = new OperationCalibrationLiveData();
                calibration.IPMHRaw_kPa = boardLiveData.CalibrationData.IPMHRaw_kPa;
                calibration.IPMLRaw_kPa = boardLiveData.CalibrationData.IPMLRaw_kPa;
                calibration.BPMRaw_kPa = boardLiveData.CalibrationData.BPMRaw_kPa;
                calibration.PSupplyRaw_kPa = boardLiveData.CalibrationData.PSupplyRaw_kPa;
                calibration.VSupplyRaw_kPa = boardLiveData.CalibrationData.VSupplyRaw_kPa;
                calibration.EPMRaw_kPa = boardLiveData.CalibrationData.EPMRaw_kPa;
                return calibration;
            }
        }

        /// <summary>
        /// Records a board command with its code, parameters (null becomes empty) and result. As in
        /// AddOperationData, failures are ignored.
        /// </summary>
        public void AddOperationDataCommand(int code, string? paras, bool result) {
            try {
                OperationCommand operationCommand = new OperationCommand();
                operationCommand.Code = code;
                operationCommand.Parameters = paras ?? string.Empty;
                operationCommand.Result = result;

                OperationData operationData = new OperationData();
                operationData.Type = OperationDataType.Commad;
                operationData.DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff");
                operationData.Data = operationCommand.ProtobufSerialize();
                Entity.AddOperationData(operationData);
            } catch {
            }
        }
        #endregion

        /// <summary>
        /// 获取MCB上位机软件要求的压力控制范围
        /// </summary>
        /// <param name="lower_KPa_A"></param>
        /// <param name="upper_KPa_A"></param>
        /// <param name="controlParameter"></param>
        /// <returns></returns>
        public override bool GetControllerPressureRange(out float lower_KPa_A, out float upper_KPa_A, out byte controlParameter) {
            // Outputs are zeroed first, so every false return leaves them at 0. A configuration
            // with either limit exactly 0 counts as not set.
            lower_KPa_A = 0;
            upper_KPa_A = 0;
            controlParameter = 0;
            try {
                if (Commands.GetControlProductConfig(out LiquidControlPressureRangeConfig config)) {
                    if (config is not null && config.PressureAbility_LowLimit_kPa_Abs != 0 && config.PressureAbility_HighLimit_kPa_Abs != 0) {
                        lower_KPa_A = config.PressureAbility_LowLimit_kPa_Abs;
                        upper_KPa_A = config.PressureAbility_HighLimit_kPa_Abs;
                        controlParameter = config.ControlParameter;
                        return true;
                    }
                }
                return false;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// 设置MCB上位机压力控制范围及控制参数
        /// </summary>
        /// <param name="lower_KPa_A"></param>
        /// <param name="upper_KPa_A"></param>
        /// <param name="controlParameter"></param>
        /// <returns></returns>
        public override bool SetControllerPressureRange(float lower_KPa_A, float upper_KPa_A, byte controlParameter) {
            // Any exception while building or sending the configuration is reported as false.
            try {
                LiquidControlPressureRangeConfig config = new LiquidControlPressureRangeConfig();
                config.PressureAbility_LowLimit_kPa_Abs = lower_KPa_A;
                config.PressureAbility_HighLimit_kPa_Abs = upper_KPa_A;
                config.ControlParameter = controlParameter;
                return Commands.SetControlProductConfig(config);
            } catch (Exception) {
                return false;
            }
        }
        /// <summary>
        /// Function code used by every proxy dispatcher in this class to reach pressure modules
        /// through the board. As a static field, it is set during type initialization, before the
        /// lazily built instance uses it.
        /// </summary>
        protected static ushort InnerPressureModuleProxyFunCode = 0x64; //代理压力模块的功能码
    }
}

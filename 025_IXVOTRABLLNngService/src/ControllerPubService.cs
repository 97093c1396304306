/*
 * Gathers the controller's current state into one NngLiveData snapshot on each cycle of a
 * background loop and sends it through a single Pub socket. Initialize starts that loop once, and
 * Listen binds the socket to three URIs. Each cycle, GetLiveData calls the Get* helpers in a fixed
 * order, and each helper reads ServiceManager.Controller and the liquid or gas board singleton
 * chosen by Board.IsLiquidControl. Several helpers also write shared state: the calibration
 * stability flags, the active manual value step, the measurement item of an electrical module, and
 * ServiceManager's exception dictionary and ignore set. Because of those writes, running a helper
 * has effects beyond the snapshot it returns.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Core.Switch;
using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.Electrical.Enums;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Common;
using Obdalio.Core;
using Obdalio.Business.ProcessFunctions;
using Obdalio.DotNetEx;
using IXVOTRA.ConfigCenter;
using Obdalio.Diagnosis;
using Obdalio.Log;
using Obdalio.Platform.Elsaro;

namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    /// This is a singleton publisher. A background loop builds one NngLiveData snapshot about every
    /// 100 ms and publishes it on the LiveData topic over in-process, IPC and TCP endpoints.
    /// </summary>
    internal class ControllerPubService : ServiceBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the private constructor once, on the first read
        /// of Entity, even when several threads read it at the same time. That first read is also
        /// what creates the static Pub used by Send.
        /// </summary>
        private static readonly Lazy<ControllerPubService> _Entity = new Lazy<ControllerPubService>(() => { return new ControllerPubService(); });

        internal static ControllerPubService Entity => _Entity.Value;

        /// <summary>
        /// This is static but is assigned only in the instance constructor. The static Send and the
        /// loop therefore depend on Entity having been read before StartAutoSendLiveData runs,
        /// which holds because only Initialize starts the loop.
        /// </summary>
        private static Pub _Instance;
        /// <summary>
        /// Without this guard, a second Initialize call would start a second endless loop, and
        /// subscribers would receive each snapshot twice per cycle.
        /// </summary>
        private bool Initialized = false;




        /// <summary>
        /// The constructor is private, so the only instance is the one Entity creates through the
        /// Lazy.
        /// </summary>
        private ControllerPubService()
        {
            _Instance = new Pub();
        }


        /// <summary>
        /// One publisher listens on all three URIs from ConfigDefine. A subscriber on any of them
        /// receives the same messages, because every Send goes through this one socket.
        /// </summary>
        protected override void Listen()
        {
            _Instance.PubListen(ConfigDefine.ModulePubInprocURI);
            _Instance.PubListen(ConfigDefine.ModulePubIpcURI);
            _Instance.PubListen(ConfigDefine.ModulePubTcpURI);
        }

        /// <summary>
        /// This only starts the loop. The endpoints are bound in Listen, not here.
        /// </summary>
        protected override void Initialize()
        {
            if (Initialized) return;

            StartAutoSendLiveData();
            Initialized = true;
        }

        static int previousPressurUnitId = 0;
        static int previousDigits = 0;

        /// <summary>
        /// The topic enum is sent by its name from ToString. The serializer defaults to NervOs. The
        /// loop discards the PubSend return value, so a failed send is neither retried nor logged.
        /// </summary>
        private static int Send<T>(Topic topic, T model, Obdalio.Message.NNG.Serialization.SerializeType serializeType = Obdalio.Message.NNG.Serialization.SerializeType.NervOs)
        {
            return _Instance.PubSend(topic.ToString(), model, serializeType);
        }

        /// <summary>
        /// Task.Run puts the loop on a thread-pool thread, and the loop has no exit path. The
        /// thread is blocked in Thread.Sleep for most of each cycle. The real period is 100 ms plus
        /// the time GetLiveData and Send take, so a slow board read lowers the publish rate.
        /// </summary>
        private static void StartAutoSendLiveData()
        {
   
            Task.Run(() =>
            {
                while (true)
                {
                    try
                    {
                        var liveData = GetLiveData();
                        // The board type decides which extra sections are filled. For a liquid
                        // board, circuit info and raw board data are added only when
                        // LiveDataRunningMode is not 0. For a gas board, control info is always
                        // added and raw board data only when the mode is not 0. Example: a liquid
                        // board in mode 0 sends NngLiquidCircuitInfo as the null that GetLiveData
                        // set.
                        if (ServiceManager.Controller.Board.IsLiquidControl)
                        {
                            if (ServiceManager.Controller.Board.LiveDataRunningMode != 0)
                            {
                                liveData.NngLiquidCircuitInfo = GetLiquidCircuitInfo();
                                liveData.LiquidBoardLiveData = GetNngLiquidBoardLiveData();
                            }
                        }
                        else
                        {
                            liveData.NngGasCtrlInfo = GetGasControlInfo();

                            if (ServiceManager.Controller.Board.LiveDataRunningMode != 0)
                            {
                                liveData.GasBoardLiveData = GetNngGasBoardLiveData();
                            }
                        }

                        // The snapshot is sent only after every section has been built, so
                        // subscribers never receive a half-filled object from this loop.
                        Send(Topic.LiveData, liveData);

                        Thread.Sleep(100);
                        
                    }
                    catch (Exception ex)
                    {
                        // Any exception from any helper drops that cycle's snapshot. The loop then
                        // waits 200 ms instead of 100, so a fault that persists is logged about
                        // five times a second.
                        LogHelper.Error(ex);
                        Thread.Sleep(200);
                    }
                }
            }
            );


        }


        /// <summary>
        /// The order of steps matters here. ControlStatus is set before GetNngAutoStepInfo, which
        /// reads it. PMStatus is set before GetRealTimeInfo, which receives it. ElectricalInfo is
        /// set before the auxiliary list is trimmed. GetCalibrationPMValue updates the
        /// ServiceManager stability flags just before they are copied into CalibrationIsStabled.
        /// Moving any of these calls changes what gets published.
        /// </summary>
        private static NngLiveData GetLiveData()
        {
            var liveData = new NngLiveData();

            var controller = ServiceManager.Controller;
            // ControlOption is read through one Clone() call, so every option field below comes
            // from the same object.
            var controlOption = ServiceManager.Controller.ControlOption.Clone();
            // The personalization config is fetched once. It supplies RateUnitText here and is
            // passed to both diagnosis helpers, so all three use the same settings.
            var personalization = UserConfigManager.GetPersonalizationConfig();

            liveData.SystemStatus = XEnvironment.SystemStatus;

 

            liveData.BoardType = controller.Board.IsLiquidControl ? ControllerBoardType.Liquid : ControllerBoardType.Gas;
            liveData.Medium = controller.Feature.Medium;
            liveData.ControlBoardCategory = controller.Board.Feature.BoardCategory;
            // Pump-assembly support and the electronic regulator flag exist only on gas boards.
            // For a liquid board both are false without GasControlBoard being read.
            liveData.IsPumpAssemblySupport = !controller.Board.IsLiquidControl && GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport;
            liveData.HasElecPressureRugulator = !controller.Board.IsLiquidControl && GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator;

            // A NaN limit stays NaN. Any other limit is converted from kPa to the display unit and
            // rounded to 3 decimals. Example: 700 kPa shown in bar is published as 7.
            liveData.SupplySourceUpperLimit = double.IsNaN(controller.Board.Feature.SupplySourceUpperLimit_kPa) ? double.NaN : Math.Round(PressureUnit.ConvertFromKPa(controller.Board.Feature.SupplySourceUpperLimit_kPa, controller.PressureUnit), 3);
            liveData.SupplySourceTestUpperLimit = double.IsNaN(controller.Board.Feature.SupplySourceTestUpperLimit_kPa) ? double.NaN : Math.Round(PressureUnit.ConvertFromKPa(controller.Board.Feature.SupplySourceTestUpperLimit_kPa, controller.PressureUnit), 3);

            // When no range is selected, the ?. chains give NaN for LRV and URV, null for
            // RangeText, null for RangeId and 0 for RangeLogicalId.
            liveData.LRV = ((Obdalio.Business.TRange)controller.SelectedRange)?.LRV ?? double.NaN;
            liveData.URV = ((Obdalio.Business.TRange)controller.SelectedRange)?.URV ?? double.NaN;
            liveData.RangeText = ((Obdalio.Business.TRange)controller.SelectedRange)?.RangeText;
            // The PM type is found by comparing the selected item's module with the board's
            // modules; see GetBoardPMTypeByFunctionItem.
            liveData.ControllerPMType = GetBoardPMTypeByFunctionItem(controller.SelectedControllingFuncItem);
            liveData.RangeId = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.Id.ToString();
            liveData.RangeLogicalId = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.LogicalId ?? 0;
            liveData.RangeSelectionMode = controlOption.RangeSelectionMode;
            liveData.SetPointLimitsEnable = controlOption.SetpointLimits.Enabled;
            liveData.ControllerMode = controlOption.ControllerMode;
            liveData.MuteControlEnable = controlOption.MuteControlEnable;
            liveData.VolumeTypeIsFixed = controlOption.VolumeType == VesselVolumeType.Manual;
            liveData.AutoZeroEnable = controlOption.IsAutoZero;
            // Each of these four values is read from the selected item's config helper. When the
            // item or its config is absent, the flags fall back to false and the tare value to 0.
            liveData.HeightCorrectionEnable = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.FuncMgr.configHelper.GetHeightCorrectionConfig()?.Enable ?? false;
            liveData.TareEnable = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.FuncMgr.configHelper.GetTareConfig()?.Enable ?? false;
            liveData.TareValue = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.FuncMgr.configHelper.GetTareConfig()?.TareValue ?? 0;
            liveData.FilterEnable = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.FuncMgr.configHelper.GetFilterConfig()?.Enable ?? false;

            // Both slew-rate flags are the inverse of MaxRateEnable: when the maximum rate is
            // enabled, the limit is reported as off. The vent flag is always false on a liquid
            // board.
            liveData.SlewRateLimitEnable = !controlOption.ControlSlewRateOption.MaxRateEnable;
            liveData.VentSlewRateLimitEnable = !controller.Board.IsLiquidControl && !controlOption.VentSlewRateOption.MaxRateEnable;

            liveData.TargetValue = controller.TargetPressure;
            liveData.TargetValueText = controller.TargetPressureText;
            liveData.PType = controller.PressureType;
            liveData.UnitID = controller.PressureUnit.Id;
            liveData.UnitText = controller.PressureUnitName;
            liveData.UnitCommunicationText = controller.PressureUnitCommunicationName;
            liveData.UnitName = controller.PressureUnit.Name;
            liveData.RateUnitText = personalization.RUnit.Name;

            liveData.Value = controller.Pressure;
            liveData.ValueText = controller.PressureText;

            // HeightCorrectionValue is assigned only when the selected item has a HeightCorrection
            // process function. In that case it is NaN while the correction is disabled. Otherwise
            // it is the correction converted from the function's unit to the display unit and
            // rounded to controller.Decimals.
            var heightCorrection = ((Obdalio.Business.BaseFunctionalItem)controller.SelectedControllingFuncItem)?.FuncMgr.GetProcessFunction<HeightCorrection>();
            if (heightCorrection != null)
            {
                liveData.HeightCorrectionValue = liveData.HeightCorrectionEnable ? Math.Round(Unit.Convert(heightCorrection.GetCorrectionValue(), heightCorrection.Unit, controller.PressureUnit), controller.Decimals) : double.NaN;
            }
            liveData.Digits = controller.Digits;
            liveData.Decimals = controller.Decimals;
            // The board's stability flag is passed on only while the controller is in Control or
            // Vent. In every other state, IsStabled is false.
            if (controller.Status == ControllerRunningStatus.Control || controller.Status == ControllerRunningStatus.Vent)
                liveData.IsStabled = controller.IsControlStable;
            else
                liveData.IsStabled = false;
            liveData.IsOverRange = controller.IsOverRange;
            // On a liquid board with a non-zero expander step, ControlStatus comes from the
            // preload expander command, and only when that command reports Control or Vent. For
            // any other command status, ControlStatus is not assigned this cycle. Every other case
            // takes controller.Status.
            if (controller.Board.IsLiquidControl && LiquidControlBoard.Instance?.Livedata.ExpanderStep != 0)
            {
                var ctrlStatus = LiquidControlBoard.Commands.PreLoadExpenderProcessControlStatus;
                if (ctrlStatus == ControllerRunningStatus.Control || ctrlStatus == ControllerRunningStatus.Vent)
                {
                    liveData.ControlStatus = ctrlStatus;
                }
            }      
            else
            {
                liveData.ControlStatus = controller.Status;
            }


            liveData.ControlExecutinngProgress = controller.Board.ControlExecutingProgress;
            liveData.AutoZeroExecutedCount = controller.Board.AutoZeroExecutedCount;
            // The value is cleared here. StartAutoSendLiveData fills it after this method returns,
            // for a liquid board with a non-zero running mode.
            liveData.NngLiquidCircuitInfo = null;

            // ATM means the atmospheric reference module is inside the board. BPM means it is not.
            liveData.ATMType = controller.Board.ATMRefModule.IsInnerModule ? BoardPMType.ATM : BoardPMType.BPM;

            // The alarm flag is raised by any MustRecord entry of any exception level. The two
            // diagnosis lists below also require a level of at least 4, so the flag can be set
            // while both lists are empty.
            liveData.LiveDiagnosisAlarm = LiveDiagnosis.ExceptionMgr.ExceptionDictionary.Where(o => o.Value.Loglevel == ExceptionLogLevel.MustRecord).Count() > 0;
            liveData.ManualStepInfo = GetManualStepInfo();
            liveData.AuxiliaryInfo = controlOption.AuxiliaryInfo;

            liveData.PMStatus = GetPMStatus();
            liveData.ExtendInterfaceStatus = GetExtendInterfaceStatus();
            liveData.ExtendInterfaceDOMode = GetExtendInterfaceMode();

            // Auto-step info is built only while an auto step is running. Otherwise it is null, so
            // subscribers must handle a missing section.
            liveData.AutoStepInfo = ServiceManager.IsAutoStepRunning ? GetNngAutoStepInfo(liveData) : null;

            liveData.StatisticsInfo = GetStatisticsInfo();
            liveData.RealTimeInfo = GetRealTimeInfo(liveData.PMStatus);
            liveData.ElectricalInfo = GetElectricalInfo();
            // When any electrical module is present, the auxiliary list is cut to at most three
            // entries, and ElectricalA is put first unless already there. Example: five entries
            // are cut to three, then ElectricalA is added in front to make four. The list from
            // ControlOption.Clone() is the one being changed.
            if (liveData.ElectricalInfo?.Electricals?.Count > 0)
            {
                if (liveData.AuxiliaryInfo == null) liveData.AuxiliaryInfo = new List<string>();
                if (liveData.AuxiliaryInfo.Count >= 4) liveData.AuxiliaryInfo.RemoveRange(3, liveData.AuxiliaryInfo.Count - 3);
                if (!liveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.ElectricalA.ToString())) liveData.AuxiliaryInfo.Insert(0, ExtendInfoType.ElectricalA.ToString());
            }


            // The four front-door values are copied into the FrontDoorInfo object the snapshot
            // already holds. No new object is created here.
            liveData.FrontDoorInfo.IsOpen = FrontDoorManager.Instance.IsFrontDoorOpened;
            liveData.FrontDoorInfo.OpenWaitingSeconds = FrontDoorManager.Instance.OpenWaitingSeconds;
            liveData.FrontDoorInfo.ExecuteStage = FrontDoorManager.Instance.ExecuteStage;
            liveData.FrontDoorInfo.Progress = FrontDoorManager.Instance.Progress;


            liveData.PressureSwitchCategory = controller.Board.SwitchCategory;


            // The important list runs first. Both helpers add to and remove from the same
            // ServiceManager.ExceptionDictionary and IgnoreDiagnosisCode, so their order affects
            // what the second helper sees.
            liveData.ImportanceUsersDiagnosis = GetImportanceUsersDiagnosis(personalization);
            liveData.CommonUserDiagnosis = GetCommonUserDiagnosis(personalization);

            liveData.CalibrationPMValue = GetCalibrationPMValue();

            // The flag is chosen from the ControlStatus already published in this snapshot, not
            // from controller.Status. Under any other status CalibrationIsStabled is not assigned.
            if (liveData.ControlStatus == ControllerRunningStatus.Control)
                liveData.CalibrationIsStabled = ServiceManager.CalibrationControlIsStabled;
            else if (liveData.ControlStatus == ControllerRunningStatus.Vent)
                liveData.CalibrationIsStabled = ServiceManager.CalibrationVentIsStabled;


            liveData.LoadVolumeExpanderInfo = GetLoadVolumeExpanderInfo();

            // The exception bytes come from the live data of whichever board is active. The
            // null-conditional reads give null when the board instance or its Exception object is
            // missing.
            liveData.ExceptionBytes = controller.Board.IsLiquidControl ? LiquidControlBoard.Instance?.Livedata.Exception._exceptionBytes : GasControlBoard.Instance?.Livedata.Exception?._exceptionBytes;

            liveData.ELSAROInfo = GetELSAROInfo();

            return liveData;
        }

        /// <summary>
        /// Copies the hardware monitor's temperature and voltage readings into the nested groups of
        /// a new NngELSAROInfo, one field at a time and with no conversion. The groups are not
        /// created here, so they must already exist on a new NngELSAROInfo.
        /// </summary>
        private static NngELSAROInfo GetELSAROInfo() 
        {


            NngELSAROInfo info = new NngELSAROInfo();

            info.ELSAROTemperatures.CpuCelsius = HWMonitor.Temperatures.CpuCelsius;
            info.ELSAROTemperatures.ChipsetCelsius = HWMonitor.Temperatures.ChipsetCelsius;
            info.ELSAROTemperatures.SystemCelsius = HWMonitor.Temperatures.SystemCelsius;
            info.ELSAROVoltages.VCORE_mV = HWMonitor.Voltages.VCORE_mV;
            info.ELSAROVoltages.VCC5V_mV = HWMonitor.Voltages.VCC5V_mV;
            info.ELSAROVoltages.VCC3V_mV = HWMonitor.Voltages.VCC3V_mV;
            info.ELSAROVoltages.VBAT = HWMonitor.Voltages.VBAT;
            info.ELSAROVoltages.V5_mV = HWMonitor.Voltages.V5_mV;
            info.ELSAROVoltages.VSB5V_mV = HWMonitor.Voltages.VSB5V_mV;
            info.ELSAROVoltages.V12_mV = HWMonitor.Voltages.V12_mV;
            info.ELSAROVoltages.VDIMM_mV = HWMonitor.Voltages.VDIMM_mV;
            info.ELSAROVoltages.VSB3V_mV = HWMonitor.Voltages.VSB3V_mV;

            return info;
        }   


        private static NngLoadVolumeExpanderInfo GetLoadVolumeExpanderInfo()
        {
            var controller = ServiceManager.Controller;
            // The result stays null unless the condition below holds, and the snapshot then
            // carries no expander section.
            NngLoadVolumeExpanderInfo info = null;
            // Expander info is produced only for a liquid board with IPMH online and DRV1 running
            // in LoadVolumeExpander mode. Otherwise the method returns null.
            if (controller.Board.IsLiquidControl && LiquidControlBoard.Instance.IPMH.IsOnline && ExtendInterfaceService.Instance?.DOs["DRV1"]?.RunningMode?.Mode == IXVOTRA.Common.Enum.ExtendInterfaceRunningMode.LoadVolumeExpander)
            {
                var liveData = LiquidControlBoard.Instance.Livedata;
                info = new NngLoadVolumeExpanderInfo();
                var pvOnBoard = double.NaN;
                // An online external module takes priority. Its selected pressure item's PV is
                // converted from its own unit to the display unit. Otherwise the board's
                // pre-reciprocation pressure, kept in kPa, is converted instead.
                if (controller.Board.IsExternalModuleOnline)
                {
                    pvOnBoard = Unit.Convert(LiquidControlBoard.Instance.ExternalModules[0].Channel.SelectedPressureFunctionalItem.VarMgr.Ref.PV.Value, LiquidControlBoard.Instance.ExternalModules[0].Channel.SelectedPressureFunctionalItem.VarMgr.Ref.PV.Unit, controller.PressureUnit);
                }
                else
                {
                    pvOnBoard = PressureUnit.ConvertFromKPa(LiquidControlBoard.Instance.ReciprocationBeforePV_kPa, controller.PressureUnit);
                }

                // The external PV text uses the controller's decimals, then a space, then the
                // display unit name.
                info.ExternalPVText = XConvert.ToString(pvOnBoard, controller.Decimals, true) + " " + controller.PressureUnitName;
                // This value is in the IPMH's own pressure type. When that type differs from the
                // controller's and the controller shows absolute pressure, the atmosphere is
                // added. Example: 200 kPa gauge with an atmosphere of 101.3 kPa becomes 301.3 kPa
                // before conversion.
                double pgauge_kPa = LiquidControlBoard.Instance.Livedata.IPMH_kPa_InnerPType;
                var atm_kPa = LiquidControlBoard.Instance.GetAtmosphere_kPa_Abs();
                if (LiquidControlBoard.Instance.IPMH.Channel.PType != controller.PressureType && controller.PressureType == PressureType.Absolute)
                {
                    pgauge_kPa = pgauge_kPa + atm_kPa;
                }

                info.InternalPVText = XConvert.ToString(PressureUnit.ConvertFromKPa(pgauge_kPa, controller.PressureUnit), controller.Decimals, true) + "  " + controller.PressureUnitName;
                info.ExpanderStep = liveData.ExpanderStep;
                info.ExpanderErrorCode = liveData.ExpanderErrorCode;
                // A step of 0 is reported as Stop, and any other step value as Executing.
                info.ExecuteStage = liveData.ExpanderStep == 0 ? ReciprocationExecuteStage.Stop : ReciprocationExecuteStage.Executing;
                info.IsBoardStopOutput = liveData.IsBoardStopOutput;

            }
            return info;
        }
        

        /// <summary>
        /// Returns NaN when no calibration item is selected. Otherwise it does three things in
        /// order. It loads the selected PM's raw kPa reading into CalibrationPFItem. It runs the
        /// stability evaluator for the controller's status and sets both ServiceManager flags. It
        /// returns the item's PV in the display unit. It is called once per loop cycle, so the
        /// evaluators advance at the loop's rate.
        /// </summary>
        private static double GetCalibrationPMValue()
        {
            var pmValue = double.NaN;

            // The atmosphere defaults to 100 kPa. Each board branch below then replaces it with
            // that board's own atmospheric reading.
            var atm_kpa = 100.0;
            var controller = ServiceManager.Controller;

            if (ServiceManager.CalibrationPFItem != null)
            {
                if (controller.Board.IsLiquidControl)
                {
                    var liveData = LiquidControlBoard.Instance.Livedata;
                    atm_kpa = liveData.Atmosphere;

                    // On a liquid board, the BPM case feeds the atmosphere as an absolute value.
                    // Every other PM type feeds the raw pressure of the current control module,
                    // with the board's controlling pressure type.
                    if (ServiceManager.CalibrationPMType == BoardPMType.BPM)
                    {
                        ServiceManager.CalibrationPFItem.SetProcessValues(PressureType.Absolute, PressureUnit.kPa, liveData.Atmosphere);
                    }
                    else
                    {
                        ServiceManager.CalibrationPFItem.SetProcessValues(liveData.CtrllingPressureType, PressureUnit.kPa, liveData.CurrentCtrlModulePressureRaw);
                    }
                }
                else
                {
                    var livedata = GasControlBoard.Instance.Livedata;
                    atm_kpa = livedata.BPMPressure_kPa_Abs;
                    // On a gas board, the BPM case uses the BPM's raw calibration value, read as
                    // absolute.
                    if (ServiceManager.CalibrationPMType == BoardPMType.BPM)
                    {
                        ServiceManager.CalibrationPFItem.SetProcessValues(PressureType.Absolute, PressureUnit.kPa, livedata.CalibrationData.BPMRaw_kPa);
                    }
                    else if (ServiceManager.CalibrationPMType == BoardPMType.ATM)
                    {
                        var atmP = double.NaN;
                        // The ATM reading is fetched by a board command rather than from live
                        // data. If the command fails, SetProcessValues is not called, and the item
                        // keeps whatever values it held before.
                        if (GasControlBoard.Commands.GetBoardATM(out var atm, out var abs_p))
                        {
                            atmP = atm;
                            ServiceManager.CalibrationPFItem.SetProcessValues(PressureType.Absolute, PressureUnit.kPa, atmP);
                        }
                    }
                    else
                    {
                        // The PMH, PML and ExtA cases use the matching raw kPa value. Any other PM
                        // type leaves kPa_p as NaN, and NaN is then written into the item.
                        var kPa_p = double.NaN;
                        if (ServiceManager.CalibrationPMType == BoardPMType.PMH)
                        {
                            kPa_p = livedata.CalibrationData.IPMHRaw_kPa;
                        }
                        else if (ServiceManager.CalibrationPMType == BoardPMType.PML)
                        {
                            kPa_p = livedata.CalibrationData.IPMLRaw_kPa;
                        }
                        else if (ServiceManager.CalibrationPMType == BoardPMType.ExtA)
                        {
                            kPa_p = livedata.CalibrationData.EPMRaw_kPa;
                        }
                        ServiceManager.CalibrationPFItem.SetProcessValues(livedata.CtrllingPressureType, PressureUnit.kPa, kPa_p);
                    }

                }

                // In Control, one kPa sample goes into the control evaluator. The flag then says
                // whether the target has been reached, compared with the board's nominal target in
                // kPa. The vent flag is cleared so that only one flag can be true at a time.
                if (controller.Status == ControllerRunningStatus.Control)
                {
                    if (ServiceManager.CalibrationPFItem?.VarMgr.Ref.PV is Obdalio.Business.Pressure.TPressureVar pVar && ServiceManager.CalibrationControlStability != null)
                    {
                        ServiceManager.CalibrationControlStability.Execute(pVar.Value_kPa);

                        ServiceManager.CalibrationControlIsStabled = ServiceManager.CalibrationControlStability?.IsTargetArrived(ServiceManager.Controller.Board.TargetParams.NominalTargetPressure_kPa);
                        ServiceManager.CalibrationVentIsStabled = false;
                    }
                    else
                    {
                        ServiceManager.CalibrationControlIsStabled = false;
                        ServiceManager.CalibrationVentIsStabled = false;
                    }
                }
                else if (controller.Status == ControllerRunningStatus.Vent)
                {
                    if (ServiceManager.CalibrationPM != null && ServiceManager.CalibrationPFItem != null && ServiceManager.CalibrationVentStability != null && ServiceManager.CalibrationPFItem?.VarMgr.Ref.PV is Obdalio.Business.Pressure.TPressureVar pVar)
                    {
                        // Venting is judged on gauge pressure. For an absolute item, the
                        // atmosphere is subtracted from the PV before the sample goes into the
                        // evaluator, and the target below is 0.
                        var pvValue = ServiceManager.CalibrationPFItem.PType == PressureType.Absolute ? pVar.Value_kPa - atm_kpa : pVar.Value_kPa;

                        ServiceManager.CalibrationVentStability.Execute(pvValue);

                        var pressureType = ServiceManager.CalibrationPM.Channel.PType;
                        var PressurUnit = ServiceManager.CalibrationPM.Channel.PUnit;
                        double tempValue;
                        // The tolerance is derived from the calibration PM's full-scale value in
                        // kPa. For an absolute PM the atmosphere is subtracted first. Examples: a
                        // gauge PM with a 2000 kPa maximum gives 2000 × 0.0005 = 1 kPa. An
                        // absolute PM with a 200 kPa maximum and 100 kPa atmosphere gives 0.05
                        // kPa.
                        var max = PressureUnit.ConverttoKPa(ServiceManager.CalibrationPM.Channel.Range.MaxAbsValue, PressurUnit);

                        if (pressureType == PressureType.Absolute)
                        {
                            tempValue = (max - atm_kpa) * 0.0005;
                        }
                        else
                        {
                            tempValue = max * 0.0005;
                        }

                        // The magnitude is used, because an absolute PM whose maximum is below the
                        // atmosphere gives a negative product. It is then raised to at least
                        // 0.00005. Example: a 0.05 kPa range gives 0.000025, which becomes
                        // 0.00005.
                        tempValue = XMath.IsLess(Math.Abs(tempValue), 0.00005) ? 0.00005 : Math.Abs(tempValue);
                        ServiceManager.CalibrationVentIsStabled = ServiceManager.CalibrationVentStability?.IsTargetArrived(0, tempValue);
                        ServiceManager.CalibrationControlIsStabled = false;
                    }
                    else
                    {
                        ServiceManager.CalibrationControlIsStabled = false;
                        ServiceManager.CalibrationVentIsStabled = false;
                    }
                }
                else
                {
                    // Outside Control and Vent, both calibration flags are false.
                    ServiceManager.CalibrationControlIsStabled = false;
                    ServiceManager.CalibrationVentIsStabled = false;
                }

                // The PV is read after SetProcessValues in this same call, so it reflects this
                // cycle's raw reading. It is converted from the item's unit to the display unit.
                pmValue = Unit.Convert(ServiceManager.CalibrationPFItem.VarMgr.Ref.PV.Value, ServiceManager.CalibrationPFItem.PUnit, ServiceManager.Controller.PressureUnit);
            }

            return pmValue;
        }

        /// <summary>
        /// Copies progress from the AutoStepManager singleton and formats the previous and next
        /// points. The liveData argument is used only for its ControlStatus, so it must be set
        /// before this is called. The indexes read from the manager start at 0; the published point
        /// and cycle indexes start at 1.
        /// </summary>
        public static NngAutoStepRunningInfo GetNngAutoStepInfo(NngLiveData liveData)
        {
            var autoStepInfo = new NngAutoStepRunningInfo();
            autoStepInfo.RunningState = AutoStepManager.Instance.RunningState;

            // A Running state is published as Stabling while the controller is neither controlling
            // nor venting.
            if (autoStepInfo.RunningState == AutoStepRunningState.Running && liveData.ControlStatus != ControllerRunningStatus.Control && liveData.ControlStatus != ControllerRunningStatus.Vent)
            {
                autoStepInfo.RunningState = AutoStepRunningState.Stabling;
            }
            autoStepInfo.CyclesCount = AutoStepManager.Instance.RunningInfo.Cycles;
            autoStepInfo.CyclesIndex = AutoStepManager.Instance.RunningInfo.CycleIndex;
            // In RoundTrip mode the point count is halved. Example: 10 step points are reported as
            // 5.
            autoStepInfo.PointCount = AutoStepManager.Instance.Option.TravelMode == TravelMode.RoundTrip ? AutoStepManager.Instance.RunningInfo.StepPointsCount / 2 : AutoStepManager.Instance.RunningInfo.StepPointsCount;
            autoStepInfo.PointIndex = AutoStepManager.Instance.RunningInfo.StepPointsIndex;

            var unit = ServiceManager.Controller.PressureUnit;
            var rangeUnit = AutoStepManager.Instance.RunningInfo.Option.RangeUnit as PressureUnit;
            var digits = ServiceManager.Controller.Decimals;

            // The previous and next points are filled only when points exist and the state is
            // neither Stopped nor Unkown. Otherwise both stay unset.
            if (AutoStepManager.Instance.RunningInfo.StepPoints.Count > 0 && AutoStepManager.Instance.RunningState != AutoStepRunningState.Stopped && AutoStepManager.Instance.RunningState != AutoStepRunningState.Unkown)
            {
                autoStepInfo.IsUpProcess = AutoStepManager.Instance.RunningInfo.StepPoints[autoStepInfo.PointIndex].IsUpProcess;
                var points = AutoStepManager.Instance.RunningInfo.StepPoints;
                var cycles = AutoStepManager.Instance.RunningInfo.Cycles;
                var currentCycleIndex = AutoStepManager.Instance.RunningInfo.CycleIndex;
                var currentStepPointsIndex = AutoStepManager.Instance.RunningInfo.StepPointsIndex;
                var count = AutoStepManager.Instance.RunningInfo.StepPointsCount;


                // Because && binds tighter than ||, a previous point is looked up whenever the
                // step index is above 0 or the cycle index is above 0. Only the first step of the
                // first cycle has none.
                if (currentCycleIndex >= 0 && currentStepPointsIndex > 0 || currentCycleIndex > 0)
                {
                    var index = AutoStepManager.Instance.RunningInfo.CalculateMoveToPrevious();
                    if (index >= 0 && index < points.Count)
                    {
                        // The point is converted from the range unit of the auto-step option to
                        // the display unit, then formatted with the controller's decimals. An
                        // index the manager returns outside the list is skipped.
                        autoStepInfo.PreviousPoint = XConvert.ToString(Unit.Convert(points[index].Value, rangeUnit, unit), digits, true);
                    }
                }
                // A next point is looked up in three cases: when cycles is 0, in any cycle before
                // the last, or in the last cycle before its last step. Example: with 2 cycles and
                // 6 points, cycle index 1 at step 5 has no next point.
                if (cycles == 0 || (currentCycleIndex + 1 < cycles && currentStepPointsIndex + 1 <= count) || (currentCycleIndex + 1 == cycles && currentStepPointsIndex + 1 < count))
                {
                    var index = AutoStepManager.Instance.RunningInfo.CalculateMoveToNextIndex();
                    if (index >= 0 && index < points.Count)
                    {
                        autoStepInfo.NextPoint = XConvert.ToString(Unit.Convert(points[index].Value, rangeUnit, unit), digits, true);
                    }
                }

            }

            // The point index is made 1-based. On the return leg of a RoundTrip it is mirrored so
            // the count runs back down. Example: with 10 points (PointCount 5), raw index 6
            // becomes 7, then 10 − 7 + 1 = 4. Raw index 9 becomes 1.
            autoStepInfo.PointIndex++;
            if (AutoStepManager.Instance.Option.TravelMode == TravelMode.RoundTrip && autoStepInfo.PointIndex > autoStepInfo.PointCount)
            {
                autoStepInfo.PointIndex = AutoStepManager.Instance.RunningInfo.StepPointsCount - autoStepInfo.PointIndex + 1;
            }
            autoStepInfo.CyclesIndex++;

            return autoStepInfo;
        }

        /// <summary>
        /// 获取PM状态字节
        /// </summary>
        /// <returns></returns>
        public static byte GetPMStatus()
        {
            // The bits are: 0x01 internal module 0, 0x02 internal module 1, 0x04 atmospheric
            // reference, 0x08 external module. On gas boards only, 0x10 and 0x20 are the positive
            // and vacuum supply PMs. Example: a liquid board with module 0 and the reference
            // online gives 0x05. GetRealTimeInfo tests these same bits.
            byte pmStatus = 0;

            if (ServiceManager.Controller.Board.InternalModules[0].IsOnline) pmStatus |= 0x01;  //AH

            if (ServiceManager.Controller.Board.InternalModules[1].IsOnline) pmStatus |= 0x02;

            if (ServiceManager.Controller.Board.ATMRefModule.IsOnline) pmStatus |= 0x04;  //Baro

            if (ServiceManager.Controller.Board.IsExternalModuleOnline) pmStatus |= 0x08;  //PExt

            if (!ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (GasControlBoard.Instance.PositiveSupplyPM.IsOnline)
                {
                    pmStatus |= 0x10;  //S1
                }

                if (GasControlBoard.Instance.VaccumSupplyPM.IsOnline)
                {
                    pmStatus |= 0x20; //S2
                }
            }
            return pmStatus;
        }


        public static byte GetExtendInterfaceStatus()
        {
            // The outputs fill the bits from the top: CPS 0x80, DRV1 0x40, DRV2 0x20, DO1 0x10,
            // DO2 0x08, DO3 0x04. Bit 0x02 is always set, and 0x01 is set when the pressure switch
            // is Closed. Example: CPS and DO1 on with the switch open gives 0x92.
            byte preset = 0;
            if (ExtendInterfaceService.Instance.DOs["CPS"].IsOn) preset |= 0x80;
            if (ExtendInterfaceService.Instance.DOs["DRV1"].IsOn) preset |= 0x40;
            if (ExtendInterfaceService.Instance.DOs["DRV2"].IsOn) preset |= 0x20;
            if (ExtendInterfaceService.Instance.DOs["DO1"].IsOn) preset |= 0x10;
            if (ExtendInterfaceService.Instance.DOs["DO2"].IsOn) preset |= 0x08;
            if (ExtendInterfaceService.Instance.DOs["DO3"].IsOn) preset |= 0x04;
            preset |= 0x02;
            if (ServiceManager.Controller.Board.SwitchStatus == SwitchStatus.Closed) preset |= 0x01;

            return preset;
        }

        private static List<ExtendInterfaceOutputMode> GetExtendInterfaceMode()
        {
            // The list has the same order as the status bits from high to low: CPS, DRV1, DRV2,
            // DO1, DO2, DO3. CPS is read from CPSInterface, while the others come from the DOs
            // lookup.
            List<ExtendInterfaceOutputMode> list = new List<ExtendInterfaceOutputMode>();
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.CPSInterface.RunningMode.Mode));
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.DOs["DRV1"].RunningMode.Mode));
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.DOs["DRV2"].RunningMode.Mode));
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.DOs["DO1"].RunningMode.Mode));
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.DOs["DO2"].RunningMode.Mode));
            list.Add(ConvertExtendInterfaceOutputMode(ExtendInterfaceService.Instance.DOs["DO3"].RunningMode.Mode));
            return list;
        }

        private static ExtendInterfaceOutputMode ConvertExtendInterfaceOutputMode(ExtendInterfaceRunningMode runingmode)
        {
            // A running mode with no case below is published as None.
            ExtendInterfaceOutputMode target = ExtendInterfaceOutputMode.None;

            // Each running mode is published as the output mode it was built from (see
            // ExtendInterfaceConfigHelper): the CPS's separator and zero returner as CPSOutput, the
            // vacuum pump's switch without deadband as VacuumPump, the expander as
            // ReciprocationControl; the other names are shared by both enums.
            switch (runingmode)
            {
                case ExtendInterfaceRunningMode.Manual:
                    target = ExtendInterfaceOutputMode.Manual;
                    break;
                case ExtendInterfaceRunningMode.Status:
                    target = ExtendInterfaceOutputMode.Status;
                    break;
                case ExtendInterfaceRunningMode.RemoteControl:
                    target = ExtendInterfaceOutputMode.RemoteControl;
                    break;
                case ExtendInterfaceRunningMode.PositiveSupply:
                    target = ExtendInterfaceOutputMode.PositiveSupply;
                    break;
                case ExtendInterfaceRunningMode.GasLiquidSeparator:
                case ExtendInterfaceRunningMode.ZeroReturner:
                    target = ExtendInterfaceOutputMode.CPSOutput;
                    break;
                case ExtendInterfaceRunningMode.SwitchWithouDeadband:
                    target = ExtendInterfaceOutputMode.VacuumPump;
                    break;
                case ExtendInterfaceRunningMode.Switch:
                    target = ExtendInterfaceOutputMode.Switch;
                    break;
                case ExtendInterfaceRunningMode.Window:
                    target = ExtendInterfaceOutputMode.Window;
                    break;
                case ExtendInterfaceRunningMode.LoadVolumeExpander:
                    target = ExtendInterfaceOutputMode.ReciprocationControl;
                    break;
            }

            return target;
        }

        /// <summary>
        /// Builds both manual-step views. For the value step, the configured step is clamped and
        /// then written back into the active ValueStep, so the step used for control matches the
        /// published text. For the custom step, the next and previous points and the position are
        /// published.
        /// </summary>
        private static NngManualStepInfo GetManualStepInfo()
        {
            var manualStepInfo = new NngManualStepInfo();
            manualStepInfo.ManualStepMode = ServiceManager.ManualStep.ManualStepMode;

            var config = UserConfigManager.GetControllerManualStepConfig();
            var digits = ServiceManager.Controller.Decimals;
            var pt = ServiceManager.Controller.ControlOption.PressureType;
            var unit = ServiceManager.Controller.PressureUnit;
            var range = ServiceManager.Controller.CalculateSetpointRangeForSelectedControllingFuncItem();

            // The configured step in kPa is converted to the display unit and rounded to the
            // controller's decimals.
            var valueStepText = Math.Round(PressureUnit.ConvertFromKPa(config.ValueModeStepValueKPa, unit), digits);
            var rangeWidth = Math.Abs(range.Urv - range.Lrv);
            var decimalMin = Math.Pow(10, ServiceManager.Controller.Decimals * -1);

            // The step is clamped to the range width first and then to the smallest displayable
            // digit. Examples: with 3 decimals, 0.0001 becomes 0.001; with a range width of 5, a
            // step of 10 becomes 5. A range narrower than one digit ends at that digit.
            if (valueStepText > rangeWidth) valueStepText = rangeWidth;
            if (valueStepText < decimalMin)
            {
                valueStepText = decimalMin;
            }

            var manualStep = ServiceManager.ManualStep.ManualStep as IXVOTRA.BLL.App.Steps.Manual.ValueStep;
            if (manualStep != null)
            {
                // SetStep runs only when the stored step differs exactly from the clamped value,
                // so an unchanged configuration causes no writes.
                if (manualStep.StepValue != valueStepText)
                    manualStep.SetStep(valueStepText);
            }
            manualStepInfo.ValueStep.ValueStepText = valueStepText.ToString(ServiceManager.DoubleToStrFormat);

            var custome = ServiceManager.ManualStep.ManualStep as IXVOTRA.BLL.App.Steps.Manual.CustomStep;
            if (custome != null)
            {
                // The custom step receives the control option's pressure type before its points
                // are read, so both points come from that type's set.
                custome.SetPType(pt);
                var nextPointValue = custome.NextPoint;
                var previousPointValue = custome.PreviousPoint;
                manualStepInfo.CustomStep.NextPointText = double.IsNaN(nextPointValue) ? string.Empty : Math.Round(PressureUnit.ConvertFromKPa(nextPointValue, unit), digits).ToString(ServiceManager.DoubleToStrFormat);
                manualStepInfo.CustomStep.PreviousPointText = double.IsNaN(previousPointValue) ? string.Empty : Math.Round(PressureUnit.ConvertFromKPa(previousPointValue, unit), digits).ToString(ServiceManager.DoubleToStrFormat);
                manualStepInfo.CustomStep.Count = custome.PointCount;
                // A position below 0 is published as 0; any other position is published plus one,
                // so it starts at 1.
                manualStepInfo.CustomStep.Index = custome.PointIndex < 0 ? 0 : custome.PointIndex + 1;
            }
            return manualStepInfo;
        }

        /// <summary>
        /// A null Statistics object leaves every field at its default. Values are stored in kPa and
        /// converted to the display unit. The change rate is converted to the display unit per
        /// second and then to the personalized rate unit.
        /// </summary>
        private static NngStatisticsInfo GetStatisticsInfo()
        {
            var statisticsInfo = new NngStatisticsInfo();
            var unit = ServiceManager.Controller.PressureUnit;
            var statistics = ServiceManager.Controller.Statistics;


            var config = UserConfigManager.GetPersonalizationConfig();
            var rUnit = config.RUnit;
            if (statistics != null)
            {

                statisticsInfo.MaxValue = PressureUnit.ConvertFromKPa(statistics.MaxValue, unit);
                statisticsInfo.MinValue = PressureUnit.ConvertFromKPa(statistics.MinValue, unit);
                statisticsInfo.AverageValue = PressureUnit.ConvertFromKPa(statistics.Average, unit);
                statisticsInfo.ChangeRate = Unit.Convert(PressureUnit.ConvertFromKPa(statistics.ChangeRate, unit), RateUnit._1_s, rUnit);
                // Peak-to-peak is taken from the values already converted, so it is in the display
                // unit.
                statisticsInfo.PeakToPeak = statisticsInfo.MaxValue - statisticsInfo.MinValue;

            }
            return statisticsInfo;
        }

        /// <summary>
        /// Fills the per-module readings for the board in use. The pmStatus bits from GetPMStatus
        /// decide which modules are read. An offline module gets "---" for both text fields and
        /// leaves its numeric fields at their defaults.
        /// </summary>
        private static NngRealTimeInfo GetRealTimeInfo(byte pmStatus)
        {
            var runTimeInfo = new NngRealTimeInfo();
            var pType = ServiceManager.Controller.PressureType;
            var pUnit = ServiceManager.Controller.PressureUnit;

            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                var liquidBoard = LiquidControlBoard.Instance;
                var liveData = LiquidControlBoard.Instance.Livedata;
                // The accumulator pressure is always published in MPa, whatever the display unit.
                // The over-range flag is the inverse of the in-work-range check.
                runTimeInfo.Accumulator_MPa = PressureUnit.ConvertFromKPa(LiquidControlBoard.Instance.AccumulatorPressure_kPa, PressureUnit.MPa);
                runTimeInfo.AccumulatorOverWorkRange = !LiquidControlBoard.Instance.AccumulatorPressureInWorkRange;
                runTimeInfo.Pin = PressureUnit.ConvertFromKPa(liveData.PumpSourcePressure, pUnit);
                runTimeInfo.Pctl = PressureUnit.ConvertFromKPa(liveData.SuperchargeFrontPressure, pUnit);
                runTimeInfo.PistonPosition = liveData.PistonPosition;
                runTimeInfo.SwitchOpenValue = PressureUnit.ConvertFromKPa(liquidBoard.SwitchAction.OpenValue.Value_kPa, pUnit);
                runTimeInfo.SwitchOpenValueDecimals = liquidBoard.SwitchAction.OpenValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchCloseValue = PressureUnit.ConvertFromKPa(liquidBoard.SwitchAction.ClosedValue.Value_kPa, pUnit);
                runTimeInfo.SwitchCloseValueDecimals = liquidBoard.SwitchAction.ClosedValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchingValueType = liquidBoard.Livedata.SwitchingValueType;
                runTimeInfo.SwitchActionValue = PressureUnit.ConvertFromKPa(liquidBoard.SwitchAction.ActionValue.Value_kPa, pUnit);
                runTimeInfo.SwitchActionValueDecimals = liquidBoard.SwitchAction.ActionValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchStatus = liquidBoard.SwitchStatus;




                // For the liquid IPMH, the value text and filter text come from the channel's
                // selected pressure functional item. The other modules below read PV text and
                // Filter from the channel itself.
                if ((pmStatus & 0x01) == 0x01)
                {
                    var ipmh = liquidBoard.IPMH;
                    runTimeInfo.IPMH_PValue = ipmh.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.IPMH_IsOverRange = ipmh.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.IPMH_PValueText = ipmh.Channel.SelectedPressureFunctionalItem.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.IPMH_FilterPValueText = ipmh.Channel.SelectedPressureFunctionalItem?.FuncMgr?.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    // When a channel is absolute but its unit is of gauge type, ".a" is appended
                    // to the unit name. Example: a unit named U becomes "U.a". Other combinations
                    // use the plain name.
                    runTimeInfo.IPMH_UnitText = ipmh.Channel.PType == PressureType.Absolute && ipmh.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipmh.Channel.PUnit.Name}.a" : ipmh.Channel.PUnit.Name;
                    runTimeInfo.IPMH_UnitCommunicationText = ipmh.Channel.PType == PressureType.Absolute && ipmh.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipmh.Channel.PUnit.CommunicationName}.a" : ipmh.Channel.PUnit.CommunicationName;
                    runTimeInfo.IPMH_UnitId = ipmh.Channel.PUnit.Id;
                    runTimeInfo.IPMH_PType = ipmh.Channel.PType;
                }
                else
                {
                    runTimeInfo.IPMH_PValueText = "---";
                    runTimeInfo.IPMH_FilterPValueText = "---";
                }

                if ((pmStatus & 0x02) == 0x02)
                {
                    var ipml = liquidBoard.IPML;
                    runTimeInfo.IPML_PValue = ipml.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.IPML_IsOverRange = ipml.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.IPML_PValueText = ipml.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.IPML_FilterPValueText = ipml.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.IPML_UnitText = ipml.Channel.PType == PressureType.Absolute && ipml.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipml.Channel.PUnit.Name}.a" : ipml.Channel.PUnit.Name;
                    runTimeInfo.IPML_UnitCommunicationText = ipml.Channel.PType == PressureType.Absolute && ipml.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipml.Channel.PUnit.CommunicationName}.a" : ipml.Channel.PUnit.CommunicationName;
                    runTimeInfo.IPML_UnitId = ipml.Channel.PUnit.Id;
                    runTimeInfo.IPML_PType = ipml.Channel.PType;
                }
                else
                {
                    runTimeInfo.IPML_PValueText = "---";
                    runTimeInfo.IPML_FilterPValueText = "---";
                }

                if ((pmStatus & 0x04) == 0x04)
                {
                    var atmRef = liquidBoard.ATMRefModule;
                    runTimeInfo.Baro_PValue = atmRef.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.Baro_IsOverRange = atmRef.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.Baro_PValueText = atmRef.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.Baro_FilterPValueText = atmRef.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.Baro_UnitText = atmRef.Channel.PType == PressureType.Absolute && atmRef.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{atmRef.Channel.PUnit.Name}.a" : atmRef.Channel.PUnit.Name;
                    runTimeInfo.Baro_UnitCommunicationText = atmRef.Channel.PType == PressureType.Absolute && atmRef.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{atmRef.Channel.PUnit.CommunicationName}.a" : atmRef.Channel.PUnit.CommunicationName;
                    runTimeInfo.Baro_UnitId = atmRef.Channel.PUnit.Id;
                    runTimeInfo.Baro_PType = atmRef.Channel.PType;
                }
                else
                {
                    runTimeInfo.Baro_PValueText = "---";
                    runTimeInfo.Baro_FilterPValueText = "---";
                }

                if ((pmStatus & 0x08) == 0x08)
                {
                    var ext = liquidBoard.ExternalModules[0];
                    runTimeInfo.ExtPM_PValue = ext.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.ExtPM_IsOverRange = ext.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.ExtPM_PValueText = ext.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.ExtPM_FilterPValueText = ext.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.ExtPM_UnitText = ext.Channel.PType == PressureType.Absolute && ext.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ext.Channel.PUnit.Name}.a" : ext.Channel.PUnit.Name;
                    runTimeInfo.ExtPM_UnitCommunicationText = ext.Channel.PType == PressureType.Absolute && ext.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ext.Channel.PUnit.CommunicationName}.a" : ext.Channel.PUnit.CommunicationName;
                    runTimeInfo.ExtPM_UnitId = ext.Channel.PUnit.Id;
                    runTimeInfo.ExtPM_Ptype = ext.Channel.PType;
                }
                else
                {
                    runTimeInfo.ExtPM_PValueText = "---";
                    runTimeInfo.ExtPM_FilterPValueText = "---";
                }
            }
            else
            {
                var gasBoard = GasControlBoard.Instance;
                var liveData = GasControlBoard.Instance.Livedata;
                // S1 and S2 are the supply pressures converted to the display unit. Their texts
                // use decimals from ServiceManager's gas-specific getters rather than the
                // controller's. The source states are null when the board has no Exception object.
                runTimeInfo.S1 = PressureUnit.ConvertFromKPa(liveData.PSupply_kPa, pUnit);
                runTimeInfo.S1ValueText = XConvert.ToString(runTimeInfo.S1, ServiceManager.GetGasS1Decimals(), true);
                runTimeInfo.SupplySourceState = gasBoard.Livedata.Exception?.SupplySourceState;
                runTimeInfo.S2 = PressureUnit.ConvertFromKPa(liveData.VSupply_kPa, pUnit);
                runTimeInfo.S2ValueText = XConvert.ToString(runTimeInfo.S2, ServiceManager.GetGasS2Decimals(), true);
                runTimeInfo.VacuumSourceState = gasBoard.Livedata.Exception?.VacuumSourceState;
                if ((pmStatus & 0x01) == 0x01)
                {
                    var ipmh = gasBoard.IPMH;
                    runTimeInfo.IPMH_PValue = ipmh.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.IPMH_IsOverRange = ipmh.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.IPMH_PValueText = ipmh.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.IPMH_FilterPValueText = ipmh.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.IPMH_UnitText = ipmh.Channel.PType == PressureType.Absolute && ipmh.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipmh.Channel.PUnit.Name}.a" : ipmh.Channel.PUnit.Name;
                    runTimeInfo.IPMH_UnitCommunicationText = ipmh.Channel.PType == PressureType.Absolute && ipmh.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipmh.Channel.PUnit.CommunicationName}.a" : ipmh.Channel.PUnit.CommunicationName;
                    runTimeInfo.IPMH_UnitId = ipmh.Channel.PUnit.Id;
                    runTimeInfo.IPMH_PType = ipmh.Channel.PType;
                }
                else
                {
                    runTimeInfo.IPMH_PValueText = "---";
                    runTimeInfo.IPMH_FilterPValueText = "---";
                }

                if ((pmStatus & 0x02) == 0x02)
                {
                    var ipml = gasBoard.IPML;
                    runTimeInfo.IPML_PValue = ipml.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.IPML_IsOverRange = ipml.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.IPML_PValueText = ipml.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.IPML_FilterPValueText = ipml.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.IPML_UnitText = ipml.Channel.PType == PressureType.Absolute && ipml.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipml.Channel.PUnit.Name}.a" : ipml.Channel.PUnit.Name;
                    runTimeInfo.IPML_UnitCommunicationText = ipml.Channel.PType == PressureType.Absolute && ipml.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ipml.Channel.PUnit.CommunicationName}.a" : ipml.Channel.PUnit.CommunicationName;
                    runTimeInfo.IPML_UnitId = ipml.Channel.PUnit.Id;
                    runTimeInfo.IPML_PType = ipml.Channel.PType;
                }
                else
                {
                    runTimeInfo.IPML_PValueText = "---";
                    runTimeInfo.IPML_FilterPValueText = "---";
                }

                if ((pmStatus & 0x04) == 0x04)
                {
                    var atmRef = gasBoard.ATMRefModule;
                    runTimeInfo.Baro_PValue = atmRef.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.Baro_IsOverRange = atmRef.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.Baro_PValueText = atmRef.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.Baro_FilterPValueText = atmRef.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.Baro_UnitText = atmRef.Channel.PType == PressureType.Absolute && atmRef.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{atmRef.Channel.PUnit.Name}.a" : atmRef.Channel.PUnit.Name;
                    runTimeInfo.Baro_UnitCommunicationText = atmRef.Channel.PType == PressureType.Absolute && atmRef.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{atmRef.Channel.PUnit.CommunicationName}.a" : atmRef.Channel.PUnit.CommunicationName;
                    runTimeInfo.Baro_UnitId = atmRef.Channel.PUnit.Id;
                    runTimeInfo.Baro_PType = atmRef.Channel.PType;
                }
                else
                {
                    runTimeInfo.Baro_PValueText = "---";
                    runTimeInfo.Baro_FilterPValueText = "---";
                }

                if ((pmStatus & 0x08) == 0x08)
                {
                    var ext = gasBoard.ExternalModules[0];
                    runTimeInfo.ExtPM_PValue = ext.Channel.VarMgr.Ref.PV.Value;
                    runTimeInfo.ExtPM_IsOverRange = ext.Channel.SelectedPressureFunctionalItem.IsOverRange;
                    runTimeInfo.ExtPM_PValueText = ext.Channel.VarMgr.Ref.PV.ValueText;
                    runTimeInfo.ExtPM_FilterPValueText = ext.Channel.FuncMgr.GetProcessFunction<Filter>()?.TargetVar.ValueText;
                    runTimeInfo.ExtPM_UnitText = ext.Channel.PType == PressureType.Absolute && ext.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ext.Channel.PUnit.Name}.a" : ext.Channel.PUnit.Name;
                    runTimeInfo.ExtPM_UnitCommunicationText = ext.Channel.PType == PressureType.Absolute && ext.Channel.PUnit.PUnitType == PressureUnitType.Gauge ? $"{ext.Channel.PUnit.CommunicationName}.a" : ext.Channel.PUnit.CommunicationName;
                    runTimeInfo.ExtPM_UnitId = ext.Channel.PUnit.Id;
                    runTimeInfo.ExtPM_Ptype = ext.Channel.PType;
                }
                else
                {
                    runTimeInfo.ExtPM_PValueText = "---";
                    runTimeInfo.ExtPM_FilterPValueText = "---";
                }

                // Each switch value is converted from kPa to the display unit and has its own
                // decimal count from GetDecimals.
                runTimeInfo.SwitchOpenValue = PressureUnit.ConvertFromKPa(gasBoard.SwitchAction.OpenValue.Value_kPa, pUnit);
                runTimeInfo.SwitchOpenValueDecimals = gasBoard.SwitchAction.OpenValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchCloseValue = PressureUnit.ConvertFromKPa(gasBoard.SwitchAction.ClosedValue.Value_kPa, pUnit);
                runTimeInfo.SwitchCloseValueDecimals = gasBoard.SwitchAction.ClosedValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchingValueType = gasBoard.Livedata.SwitchingValueType;
                runTimeInfo.SwitchActionValue = PressureUnit.ConvertFromKPa(gasBoard.SwitchAction.ActionValue.Value_kPa, pUnit);
                runTimeInfo.SwitchActionValueDecimals = gasBoard.SwitchAction.ActionValue.GetDecimals(pType, pUnit);
                runTimeInfo.SwitchStatus = gasBoard.SwitchStatus;
            }
            return runTimeInfo;
        }

        /// <summary>
        /// Returns null when there are no modules. That case skips the auxiliary-list trimming in
        /// GetLiveData. If every module has an Unknown category, the result is non-null but its
        /// list is empty, and the trimming is still skipped.
        /// </summary>
        private static NngElectricalInfos GetElectricalInfo()
        {
            NngElectricalInfos electricalInfos = null;

            var electricals = ElectricalManager.Instance.GetElectricals();


            if (electricals != null && electricals.Count > 0)
            {
                electricalInfos = new NngElectricalInfos();

                var config = UserConfigManager.GetElectricalConfig();

                foreach (var electrical in electricals)
                {
                    // A module with an Unknown category is switched back to automatic measurement
                    // and left out of this snapshot. It can appear once a later cycle sees a valid
                    // category.
                    if (electrical.Livedata.Category == ElectricalCategory.Unknown)
                    {
                        electrical.Commands.SetMeasurementItem(MeasurementItem.Auto, 2);
                        continue;
                    }

                    var info = new NngElectrical();

                    info.UsbDeviceID = electrical.UsbDeviceID ?? string.Empty;
                    info.SN = electrical.SN ?? string.Empty;
                    // In both 22mA categories the reading is multiplied by 1000 before it is
                    // published. Example: a measuring value of 0.012 is published as 12.
                    if (electrical.Livedata.Category == ElectricalCategory._22mA || electrical.Livedata.Category == ElectricalCategory._22mA_24V)
                    {
                        info.Value = electrical.Livedata.MeasuringValue * 1000;
                    }
                    else
                    {
                        info.Value = electrical.Livedata.MeasuringValue;
                    }
                    info.AdValue = electrical.Livedata.ADValue;
                    info.CurrentCategory = electrical.Livedata.Category;
                    // Every module gets the same four range entries. Only their digit counts come
                    // from the electrical config; the other numbers are fixed here.
                    info.MeasureItems = new List<NngElectricalRange>() {      new NngElectricalRange(ElectricalCategory._22mA, 22, 0, ElectricUnit.mA, config.Digitals_22mA,-22.5,22.5),
                                                                                             new NngElectricalRange(ElectricalCategory._22mA_24V, 22, 0, ElectricUnit.mA, config.Digitals_22mA,-22.5,22.5),
                                                                                             new NngElectricalRange(ElectricalCategory._10V, 10, 0, ElectricUnit.V, config.Digitals_10V,-0.5,10.5),
                                                                                             new NngElectricalRange(ElectricalCategory._1V, 1, 0, ElectricUnit.V, config.Digitals_1V,-0.05,1.05),


                    };

                    electricalInfos.Electricals.Add(info);

                }
            }

            return electricalInfos;
        }


        /// <summary>
        /// Copies the liquid board's live data into the transport type field by field, with no unit
        /// conversion. Each nested group is created new, so the published object shares no group
        /// objects with the board.
        /// </summary>
        private static NngLiquidBoardLiveData GetNngLiquidBoardLiveData()
        {
            var liquidBoardLiveData = new NngLiquidBoardLiveData();

            var liveData = LiquidControlBoard.Instance.Livedata;
            liquidBoardLiveData.LiveDataType = liveData.LiveDataType;
            liquidBoardLiveData.CtrlStatus = liveData.CtrlStatus;
            liquidBoardLiveData.CtrlExecutingProgress = liveData.CtrlExecutingProgress;
            liquidBoardLiveData.CtrlModuleIndex = liveData.CurrentCtrlModuleIndex;
            liquidBoardLiveData.ModulesStatus = liveData.ModulesStatus;
            liquidBoardLiveData.CtrlModulePressureRaw = liveData.CurrentCtrlModulePressureRaw;
            liquidBoardLiveData.PressureType = liveData.CtrllingPressureType;
            liquidBoardLiveData.Pressure = liveData.Pressure;
            liquidBoardLiveData.Target = liveData.Target;
            liquidBoardLiveData.PumpSourcePressure = liveData.PumpSourcePressure;
            liquidBoardLiveData.SuperchargeFrontPressure = liveData.SuperchargeFrontPressure;
            liquidBoardLiveData.PistonPosition = liveData.PistonPosition;
            liquidBoardLiveData.IPMH_kPa_InnerPType = liveData.IPMH_kPa_InnerPType;
            liquidBoardLiveData.ExtAPressure = liveData.ExtAPressure;
            liquidBoardLiveData.ExtBPressure = liveData.ExtBPressure;
            liquidBoardLiveData.Atmosphere = liveData.Atmosphere;
            liquidBoardLiveData.AtmReferenceValue = liveData.AtmReferenceValue;
            liquidBoardLiveData.SwitchByte = liveData.SwitchByte;
            liquidBoardLiveData.ExternalVentValveOpendRatio = liveData.ExternalVentValveOpendRatio;
            liquidBoardLiveData.ExceptionBytes = liveData.Exception._exceptionBytes;

            liquidBoardLiveData.CalibrationData = new NngLiquidCalibrationLiveData();
            liquidBoardLiveData.CalibrationData.IPMHRaw_kPa = liveData.CalibrationData.IPMHRaw_kPa;
            liquidBoardLiveData.CalibrationData.IPMLRaw_kPa = liveData.CalibrationData.IPMLRaw_kPa;
            liquidBoardLiveData.CalibrationData.PumpSourcePinRaw = liveData.CalibrationData.PumpSourcePinRaw;
            liquidBoardLiveData.CalibrationData.SuperchargeFrontPctlRaw = liveData.CalibrationData.SuperchargeFrontPctlRaw;

            liquidBoardLiveData.VoltageLiveData = new NngLiquidVoltageLiveData();
            liquidBoardLiveData.VoltageLiveData.PowerVoltage = liveData.VoltageData.PowerVoltage;
            liquidBoardLiveData.VoltageLiveData.P24V = liveData.VoltageData.P24V;
            liquidBoardLiveData.VoltageLiveData.P12V = liveData.VoltageData.P12V;
            liquidBoardLiveData.VoltageLiveData.P7V = liveData.VoltageData.P7V;
            liquidBoardLiveData.VoltageLiveData.P5VForCtrlingModule = liveData.VoltageData.P5VForCtrlingModule;
            liquidBoardLiveData.VoltageLiveData.P7VForExtModule = liveData.VoltageData.P7VForExtModule;
            liquidBoardLiveData.VoltageLiveData.P5V = liveData.VoltageData.P5V;
            liquidBoardLiveData.VoltageLiveData.Grating5V = liveData.VoltageData.Grating5V;

            liquidBoardLiveData.TemperatureData = new NngLiquidTemperatureData();
            liquidBoardLiveData.TemperatureData.CtrlBoardTemperature = liveData.TemperatureData.CtrlBoardTemperature;

            liquidBoardLiveData.CurrentData = new NngLiquidCurrentData();
            liquidBoardLiveData.CurrentData.PumpCurrent = liveData.CurrentData.PumpCurrent;
            liquidBoardLiveData.CurrentData.IsolationValveCurrent = liveData.CurrentData.IsolationValveCurrent;
            liquidBoardLiveData.CurrentData.LinValveCurrent = liveData.CurrentData.LinValveCurrent;
            liquidBoardLiveData.CurrentData.LoutValveCurrent = liveData.CurrentData.LoutValveCurrent;
            liquidBoardLiveData.CurrentData.HinValveCurrent = liveData.CurrentData.HinValveCurrent;
            liquidBoardLiveData.CurrentData.HoutValveCurrent = liveData.CurrentData.HoutValveCurrent;

            liquidBoardLiveData.CtrlInformationData = new NngLiquidCtrlInformationData();
            liquidBoardLiveData.CtrlInformationData.ControlPMLPressure = liveData.CtrlInformationData.ControlPMLPressure;
            liquidBoardLiveData.CtrlInformationData.ControlPMHPressure = liveData.CtrlInformationData.ControlPMHPressure;
            liquidBoardLiveData.CtrlInformationData.OpenCloseValves = liveData.CtrlInformationData.OpenCloseValves;
            liquidBoardLiveData.CtrlInformationData.ControlValveVinL = liveData.CtrlInformationData.ControlValveVinL;
            liquidBoardLiveData.CtrlInformationData.ControlValveVoutL = liveData.CtrlInformationData.ControlValveVoutL;
            liquidBoardLiveData.CtrlInformationData.ControlValveVinH = liveData.CtrlInformationData.ControlValveVinH;
            liquidBoardLiveData.CtrlInformationData.ControlValveVoutH = liveData.CtrlInformationData.ControlValveVoutH;
            liquidBoardLiveData.CtrlInformationData.PumpSourceOutput = liveData.CtrlInformationData.PumpSourceOutput;
            liquidBoardLiveData.CtrlInformationData.PistonOutput = liveData.CtrlInformationData.PistonOutput;
            liquidBoardLiveData.CtrlInformationData.PumpSpeed = liveData.CtrlInformationData.PumpSpeed;
            liquidBoardLiveData.CtrlInformationData.PistonSpeed = liveData.CtrlInformationData.PistonSpeed;

            return liquidBoardLiveData;
        }

        /// <summary>
        /// Copies the gas board's live data into the transport type without conversion. The raw
        /// calibration, voltage and temperature groups are rebuilt as new objects. Exception bytes
        /// are null when the board has no Exception object.
        /// </summary>
        private static NngGasBoardLiveData GetNngGasBoardLiveData()
        {
            var gasBoardLiveData = new NngGasBoardLiveData();

            var liveData = GasControlBoard.Instance.Livedata;
            gasBoardLiveData.LiveDataType = liveData.LiveDataType;
            gasBoardLiveData.CtrlStatus = liveData.CtrlStatus;
            gasBoardLiveData.CtrlExecutingProgress = liveData.CtrlExecutingProgress;
            gasBoardLiveData.CtrlModuleIndex = liveData.CurrentCtrlModuleIndex;
            gasBoardLiveData.ModulesStatus = liveData.ModulesStatus;
            gasBoardLiveData.CtrllingPressureType = liveData.CtrllingPressureType;
            gasBoardLiveData.Target = liveData.Target;
            gasBoardLiveData.Pressure = liveData.Pressure;

            gasBoardLiveData.HighPMPressure_kPa = liveData.HighPMPressure_kPa;
            gasBoardLiveData.LowPMPressure_kPa = liveData.LowPMPressure_kPa;
            gasBoardLiveData.PSupply_kPa = liveData.PSupply_kPa;
            gasBoardLiveData.VSupply_kPa = liveData.VSupply_kPa;
            gasBoardLiveData.ExtPMPressure_kPa = liveData.ExtPMPressure_kPa;
            gasBoardLiveData.BPMPressure_kPa_Abs = liveData.BPMPressure_kPa_Abs;
            gasBoardLiveData.VIn = liveData.VIn;
            gasBoardLiveData.VOut = liveData.VOut;
            gasBoardLiveData.PumpPWM = liveData.PumpPWM;
            gasBoardLiveData.DO1 = liveData.DO1;
            gasBoardLiveData.DO2 = liveData.DO2;
            gasBoardLiveData.SwitchStatusByte = liveData.SwitchStatusByte;
            gasBoardLiveData.SwitchActionValue = liveData.SwitchActionValue;
            gasBoardLiveData.ExtVentValveOpenedRatio = liveData.ExtVentValveOpenedRatio;
            gasBoardLiveData.ExceptionBytes = liveData.Exception?._exceptionBytes;

            var calD = new NngGasCalibrationLiveData();
            calD.IPMHRaw_kPa = liveData.CalibrationData.IPMHRaw_kPa;
            calD.IPMLRaw_kPa = liveData.CalibrationData.IPMLRaw_kPa;
            calD.BPMRaw_kPa = liveData.CalibrationData.BPMRaw_kPa;
            calD.PSupplyRaw_kPa = liveData.CalibrationData.PSupplyRaw_kPa;
            calD.VSupplyRaw_kPa = liveData.CalibrationData.VSupplyRaw_kPa;
            calD.EPMRaw_kPa = liveData.CalibrationData.EPMRaw_kPa;
            gasBoardLiveData.CalibrationLiveData = calD;

            var vol = new NngGasVoltageLiveData();
            vol.VCC_D24V = liveData.VoltageData.VCC_D24V;
            vol.VCC_D12V = liveData.VoltageData.VCC_D12V;
            vol.VCC_D12V_ADJ = liveData.VoltageData.VCC_D12V_ADJ;
            vol.VCC_D7V = liveData.VoltageData.VCC_D7V;
            vol.VCC_SOURCE_CDP7V = liveData.VoltageData.VCC_SOURCE_CDP7V;
            vol.VCC_SOURCE_CDP7V1 = liveData.VoltageData.VCC_SOURCE_CDP7V1;
            vol.VCC_CDP7V = liveData.VoltageData.VCC_CDP7V;
            vol.VCC_EX_CDP7V = liveData.VoltageData.VCC_EX_CDP7V;
            vol.VCC_D5V = liveData.VoltageData.VCC_D5V;
            vol.A_3V3 = liveData.VoltageData.A_3V3;
            gasBoardLiveData.VoltageLiveData = vol;

            var tem = new NngGasTemperatureLiveData();
            tem.PumpRPM = liveData.TemperatureData.PumpRPM;
            tem.SensorValveTerminalTemperature = liveData.TemperatureData.SensorValveTerminalTemperature;
            gasBoardLiveData.TemperatureLiveData = tem;

            return gasBoardLiveData;
        }

        /// <summary>
        /// Each pressure is published twice: once in kPa as read and once in the display unit. The
        /// valve, pump and piston values are copied without conversion.
        /// </summary>
        private static NngLiquidCircuitInfo GetLiquidCircuitInfo()
        {
            var circuitInfo = new NngLiquidCircuitInfo();

            var liveData = LiquidControlBoard.Instance.Livedata;
            circuitInfo.PML_KPa = liveData.CtrlInformationData.ControlPMLPressure;
            circuitInfo.PML = PressureUnit.ConvertFromKPa(liveData.CtrlInformationData.ControlPMLPressure, ServiceManager.Controller.PressureUnit);
            circuitInfo.PMH_KPa = liveData.CtrlInformationData.ControlPMHPressure;
            circuitInfo.PMH = PressureUnit.ConvertFromKPa(liveData.CtrlInformationData.ControlPMHPressure, ServiceManager.Controller.PressureUnit);
            circuitInfo.Pin_KPa = liveData.PumpSourcePressure;
            circuitInfo.Pin = PressureUnit.ConvertFromKPa(liveData.PumpSourcePressure, ServiceManager.Controller.PressureUnit);
            circuitInfo.Pctl_KPa = liveData.SuperchargeFrontPressure;
            circuitInfo.Pctl = PressureUnit.ConvertFromKPa(liveData.SuperchargeFrontPressure, ServiceManager.Controller.PressureUnit);
            circuitInfo.VinL = liveData.CtrlInformationData.ControlValveVinL;
            circuitInfo.VoutL = liveData.CtrlInformationData.ControlValveVoutL;
            circuitInfo.VinH = liveData.CtrlInformationData.ControlValveVinH;
            circuitInfo.VoutH = liveData.CtrlInformationData.ControlValveVoutH;
            circuitInfo.OpenCloseValves = liveData.CtrlInformationData.OpenCloseValves;
            circuitInfo.PumpOut = liveData.CtrlInformationData.PumpSourceOutput;
            circuitInfo.PumpRpm = liveData.CtrlInformationData.PumpSpeed;
            circuitInfo.PumpCurrent = liveData.CurrentData.PumpCurrent;
            circuitInfo.PistonOut = liveData.CtrlInformationData.PistonOutput;
            circuitInfo.PistonPos = liveData.PistonPosition;
            circuitInfo.PistonRpm = liveData.CtrlInformationData.PistonSpeed;
            return circuitInfo;

        }

        /// <summary>
        /// S1 and S2 are converted to the display unit. The valve states, pump PWM and vent ratio
        /// are copied as read.
        /// </summary>
        private static NngGasControlInfo GetGasControlInfo()
        {
            var controlInfo = new NngGasControlInfo();

            var liveData = GasControlBoard.Instance.Livedata;
            controlInfo.IsPumpAssemblySupport = GasControlBoard.Instance.GasFeature.IsPumpAssemblySupport;
            controlInfo.S1 = PressureUnit.ConvertFromKPa(liveData.PSupply_kPa, ServiceManager.Controller.PressureUnit);
            controlInfo.S2 = PressureUnit.ConvertFromKPa(liveData.VSupply_kPa, ServiceManager.Controller.PressureUnit);
            controlInfo.VIn = liveData.VIn;
            controlInfo.VOut = liveData.VOut;
            controlInfo.Pump = liveData.PumpPWM;
            controlInfo.VVent = liveData.VVentState;
            controlInfo.V1 = liveData.V1State;
            controlInfo.V2 = liveData.V2State;
            controlInfo.V3 = liveData.V3State;
            controlInfo.V4 = liveData.V4State;
            controlInfo.V5 = liveData.V5State;
            controlInfo.V6 = liveData.V6State;
            controlInfo.IV = liveData.IVState;
            controlInfo.VExtVent = liveData.ExtVentValveOpenedRatio;
            return controlInfo;

        }


        /// <summary>
        /// The board type is found by comparing the item's module by reference with the board's
        /// module objects. On a liquid board only PMH, BPM and ExtA can match, and ExtA only while
        /// an external module is online. On a gas board the inner BPM maps to ATM and the outer BPM
        /// to BPM. A null item, channel or module gives Unknown.
        /// </summary>
        private static BoardPMType GetBoardPMTypeByFunctionItem(Obdalio.Business.Pressure.PressureFunctionalItem item)
        {
            if (item?.Channel == null || item.Channel.Module == null) return BoardPMType.Unknown;
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                if (item.Channel.Module == LiquidControlBoard.Instance.IPMH) return BoardPMType.PMH;
                if (item.Channel.Module == LiquidControlBoard.Instance.ATMRefModule) return BoardPMType.BPM;
                if (LiquidControlBoard.Instance.IsExternalModuleOnline && item.Channel.Module == LiquidControlBoard.Instance.ExternalModules[0]) return BoardPMType.ExtA;
                return BoardPMType.Unknown;
            }
            if (item.Channel.Module == GasControlBoard.Instance.IPMH) return BoardPMType.PMH;
            if (item.Channel.Module == GasControlBoard.Instance.IPML) return BoardPMType.PML;
            if (item.Channel.Module == GasControlBoard.Instance.OuterBPM) return BoardPMType.BPM;
            if (item.Channel.Module == GasControlBoard.Instance.InnerBPM) return BoardPMType.ATM;
            if (GasControlBoard.Instance.IsExternalModuleOnline && item.Channel.Module == GasControlBoard.Instance.ExternalModules[0]) return BoardPMType.ExtA;
            return BoardPMType.Unknown;
        }

        /// <summary>
        /// Works in three steps on the shared exception dictionary, limited to codes in
        /// ImportanceUsersDiagnosis. First, live exceptions of level 4 or higher with MustRecord
        /// are copied in, replacing any entry with the same key. Second, an entry no longer live is
        /// removed together with its ignore mark, but only if it was ignored. Third, only live,
        /// non-ignored exceptions are published, each with trigger type Increased.
        /// </summary>
        private static NngDiagnosisCollections GetImportanceUsersDiagnosis(IXVOTRA.ConfigCenter.Config.PersonalizationConfig personalConfig)
        {
            var diagnosisCollections = new NngDiagnosisCollections();

            var productConfifg = MfrConfigManager.GetProductFeatureConfig();

            diagnosisCollections.WarningWindowStrategy = personalConfig.WarningWindowStrategy;
            diagnosisCollections.DelayCloseWarningSecond = personalConfig.DelayCloseWarningSecond;

            var exceptionList = LiveDiagnosis.ExceptionMgr.ExceptionDictionary.Where(o => (int)o.Value.ExceptionLevel >= 4 && o.Value.Loglevel == ExceptionLogLevel.MustRecord && productConfifg.ImportanceUsersDiagnosis.Contains(o.Key)).ToList();
            foreach (var item in exceptionList)
            {
                ServiceManager.ExceptionDictionary[item.Key] = item.Value;
            }
            // Non-ignored entries that are no longer live stay in the shared dictionary. This list
            // never publishes them, but the dictionary still holds them for later cycles.
            var list = ServiceManager.ExceptionDictionary.Where(o => productConfifg.ImportanceUsersDiagnosis.Contains(o.Key) && !exceptionList.Exists(t => o.Key == t.Key)).ToList();
            foreach (var item in list)
            {
                if (ServiceManager.IgnoreDiagnosisCode.Contains(item.Key))
                {
                    ServiceManager.ExceptionDictionary.Remove(item.Key);
                    ServiceManager.IgnoreDiagnosisCode.Remove(item.Key);
                }
            }
            foreach (var item in exceptionList)
            {
                if (item.Value != null && productConfifg.ImportanceUsersDiagnosis.Contains(item.Value.ErrorCode))
                {
                    if (ServiceManager.IgnoreDiagnosisCode.Contains(item.Value.ErrorCode))
                    {
                        continue;
                    }
                    if (productConfifg.ImportanceUsersDiagnosis.Contains(item.Value.ErrorCode))
                    {
                        diagnosisCollections.DiagnosisList.Add(new NngDiagnosis() { ExceptionCode = item.Value.ErrorCode, ExceptionTriggerType = TriggerType.Increased, Level = item.Value.ExceptionLevel, ExceptionParams = item.Value.Params?.ToList() ?? new List<string>(), ExceptionDateTime = item.Value.ExceptionDateTime, ExceptionSpecialFlag = item.Value.SpecialFlag });
                    }
                }
            }

            return diagnosisCollections;
        }

        /// <summary>
        /// Follows the same three steps as the important list, but for codes outside
        /// ImportanceUsersDiagnosis. The difference is in publishing: every non-ignored entry of
        /// the shared dictionary is published, not just live ones. A common exception therefore
        /// stays listed after it clears, until it is ignored and then removed.
        /// </summary>
        private static NngDiagnosisCollections GetCommonUserDiagnosis(IXVOTRA.ConfigCenter.Config.PersonalizationConfig personalConfig)
        {
            var diagnosisCollections = new NngDiagnosisCollections();

            var productConfifg = MfrConfigManager.GetProductFeatureConfig();

            diagnosisCollections.WarningWindowStrategy = personalConfig.WarningWindowStrategy;
            diagnosisCollections.DelayCloseWarningSecond = personalConfig.DelayCloseWarningSecond;

            var exceptionList = LiveDiagnosis.ExceptionMgr.ExceptionDictionary.Where(o => (int)o.Value.ExceptionLevel >= 4 && o.Value.Loglevel == ExceptionLogLevel.MustRecord && !productConfifg.ImportanceUsersDiagnosis.Contains(o.Key)).ToList();
            foreach (var item in exceptionList)
            {
                ServiceManager.ExceptionDictionary[item.Key] = item.Value;
            }

            var list = ServiceManager.ExceptionDictionary.Where(o => !productConfifg.ImportanceUsersDiagnosis.Contains(o.Key) && !exceptionList.Exists(t => o.Key == t.Key)).ToList();
            foreach (var item in list)
            {
                if (ServiceManager.IgnoreDiagnosisCode.Contains(item.Key))
                {
                    // For key 209, the ignored entry and its ignore mark are kept while the liquid
                    // board reports Accumulator_Working_PressureIsTooLow. Any other ignored,
                    // cleared key is removed at once.
                    if (item.Key == 209 && LiquidControlBoard.Instance.Accumulator_Working_PressureIsTooLow)
                    {
                        continue;
                    }
                    ServiceManager.ExceptionDictionary.Remove(item.Key);
                    ServiceManager.IgnoreDiagnosisCode.Remove(item.Key);
                }
            }

            // Important codes are skipped here so they appear only in the other list. The result
            // includes latched entries that are no longer in the live diagnosis dictionary.
            foreach (var item in ServiceManager.ExceptionDictionary)
            {
                if (item.Value != null)
                {
                    if (productConfifg.ImportanceUsersDiagnosis.Contains(item.Value.ErrorCode))
                    {
                        continue;
                    }
                    if (ServiceManager.IgnoreDiagnosisCode.Contains(item.Value.ErrorCode))
                    {
                        continue;
                    }
                    diagnosisCollections.DiagnosisList.Add(new NngDiagnosis() { ExceptionCode = item.Value.ErrorCode, ExceptionTriggerType = TriggerType.Increased, Level = item.Value.ExceptionLevel, ExceptionParams = item.Value.Params?.ToList() ?? new List<string>(), ExceptionDateTime = item.Value.ExceptionDateTime, ExceptionSpecialFlag = item.Value.SpecialFlag });
                }
            }

            return diagnosisCollections;
        }
    }
}

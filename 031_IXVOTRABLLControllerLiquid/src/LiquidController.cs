/*
 * Drives the liquid pressure controller on top of the shared liquid control board singleton.
 * Initialize must run first: it wires board events to the handlers here, brings the board up,
 * loads stored accumulator data, registers the front-door task and starts the board daemon. When
 * modules come and go, their functional items join or leave the controllable list with logical
 * ids. Changing the controlling item or the control option re-derives a stability band and pushes
 * it into the board and the module filters. Front-door opening and power-on diagnosis run step
 * sequences on the board, reporting progress through callbacks and passing wait handles into the
 * board steps.
 */
using System;
using System.Linq;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.Platform;
using Obdalio.Business.PressureModule;
using Obdalio.Core;
using Obdalio.Business.Pressure;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using Obdalio.Business;
using System.Threading;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Log;
using Obdalio.Business.Config;
using Obdalio.DotNetEx;
using IXVOTRA.DataCenter.Data.SystemStatus;

namespace IXVOTRA.BLL.Controller.Liquid
{
    public class LiquidController : BaseController
    {
        #region [====Properties.====]
        /// <summary>
        /// Returns the board singleton, so every controller instance shares one board.
        /// </summary>
        public Liquid.Board.LiquidControlBoard LiquidBoard
        {
            get { return Liquid.Board.LiquidControlBoard.Instance; }
        }

        /// <summary>
        /// Returns the same object as LiquidBoard, so base-class code that uses Board acts on the
        /// liquid board.
        /// </summary>
        public override ControlBoard Board
        {
            get { return LiquidBoard; }
        }
        #endregion

        #region [====Methods.====]

        public LiquidController(XVersion firmwareVersion, XHardwareVersion hardwareVersion)
            : base(firmwareVersion, hardwareVersion)
        {
        }

        public override bool Initialize(Action<PressureModule, ControlBoard> pressureModuleConfigLoadingHandle)
        {
            this.Board.PressureModuleConfigLoadingHandle = pressureModuleConfigLoadingHandle;

            // Each handler is removed before it is added, so calling Initialize again leaves
            // exactly one subscription instead of two.
            this.Board.OnControlableModulesChanged -= Board_OnControlableModulesChanged;
            this.Board.OnControlableModulesChanged += Board_OnControlableModulesChanged;

            this.Board.OnControllingFunctionItemChanged -= Board_OnControllingFunctionItemChanged;
            this.Board.OnControllingFunctionItemChanged += Board_OnControllingFunctionItemChanged;

            // This is a plain assignment, so it replaces any earlier live-data callback rather
            // than adding to it.
            this.Board.OnLivedataUpdating = Board_OnLiveDataUpdating;
            // On failure the method returns false before the accumulator data, front-door task,
            // reference item and daemon are set up, but the handlers stay attached.
            if (!Board.Initialize())
            {
                LogHelper.Error("Liquid Board intialized failed!!!");
                return false;
            }

            Accumulator accumulator = DataManager.ReadAccumulatorData();
            LiquidBoard.UpdateAccumulatorInfo(accumulator.Pressure_kPa, accumulator.UpdateDateTime);

            FrontDoorManager.Instance.OnFrontDoorOpeningTaskMethod = OnFrontDoorOpening;

            // The atmosphere reference item is read from the board's reference module only after
            // the board has initialized.
            this.ATMRefFuncItem = LiquidBoard.ATMRefModule.Channel.SelectedPressureFunctionalItem;

            // The daemon starts only after the stored accumulator pressure has been passed to the
            // board.
            LiquidBoard.StartDaemon();

            LiquidDiagnosis.Initialize(this);

            return true;
        }

        private void Board_OnControllingFunctionItemChanged(ControlBoard sender, PressureFunctionalItem theNewFuncItem)
        {
            SetControlFunctionItemStabilty();
        }

        /// <summary>
        /// The stability band comes from the full span of the selected controlling item's range,
        /// converted to kPa. It goes to the board together with the stability time, and also to the
        /// filters of the internal module and the first external module, each only when online.
        /// </summary>
        private void SetControlFunctionItemStabilty()
        {
            double singleSide_kPa = ControlOption.StabilityOption.GetStabilityValuekPaInSingleSide(PressureUnit.ConverttoKPa(SelectedControllingFuncItem.Range.Span, SelectedControllingFuncItem.PUnit));
            this.Board.SetControlStabilityConfig(singleSide_kPa, ControlOption.StabilityOption.StabilityTimeSeconds);

            if (LiquidBoard.IPMH.IsOnline)
            {
                SetPMFilterMaxDelta(LiquidBoard.IPMH, singleSide_kPa);
            }
            if (LiquidBoard.IsExternalModuleOnline)
            {
                SetPMFilterMaxDelta(LiquidBoard.ExternalModules[0], singleSide_kPa);
            }
        }

        /// <summary>
        /// Only filters that are already enabled get the new limit; disabled filters are left
        /// untouched, and the limit is always stored in kPa.
        /// </summary>
        private void SetPMFilterMaxDelta(TelveriaPressureModule pm, double singleSide_kPa)
        {
            foreach (Obdalio.Business.IFunctionalItem fItem in pm.Channel.FunctionalItems)
            {
                FilterConfig filterConfig = fItem.FuncMgr.configHelper.GetFilterConfig();
                if (filterConfig.Enable)
                {
                    filterConfig.MaxDelta = singleSide_kPa;
                    filterConfig.MaxDeltaUnit = PressureUnit.kPa;
                    fItem.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                }
            }
        }

        /// <summary>
        /// Add events number each module's items by position. The internal module's first three
        /// items get logical ids 21, 22 and 23, and the first external module's items get 41, 42
        /// and onward. The module's auto-range flag then follows the control option.
        /// </summary>
        private void Board_OnControlableModulesChanged(ControlBoard sender, TelveriaPressureModule pm, bool isAdd)
        {
            if (isAdd)
            {
                if (LiquidBoard.IPMH == pm)
                {
                    int offset = 1;
                    foreach (PressureFunctionalItem functionalItem in pm.Channel.PressureFunctionalItems)
                    {
                        functionalItem.LogicalId = 20 + offset;
                        offset += 1;
                        _ControlableFuncItems.Add(functionalItem); 
                    }
                    pm.Channel.SetIsAutoRangeEnabled(ControlOption.RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto);
                }

                // Only the first external module is matched, and only while an external module is
                // reported online.
                if (LiquidBoard.IsExternalModuleOnline && LiquidBoard.ExternalModules[0] == pm)
                {
                    int offset = 1;
                    foreach (PressureFunctionalItem functionalItem in pm.Channel.PressureFunctionalItems)
                    {
                        functionalItem.LogicalId = 40 + offset;
                        offset += 1;
                        _ControlableFuncItems.Add(functionalItem);
                    }
                    pm.Channel.SetIsAutoRangeEnabled(ControlOption.RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto);
                }
            }
            else
            {
                // Every item of the module, auto-range items included, leaves the controllable list.
                foreach (PressureFunctionalItem functionalItem in pm.Channel.PressureFunctionalItems)
                    _ControlableFuncItems.Remove(functionalItem);

                // If a removed external module held the item being controlled, control falls back
                // to the internal module's first item. This happens only when the internal module
                // is online; otherwise the selection is left unchanged.
                if (!pm.IsInnerModule && this.SelectedControllingFuncItem.Channel.Module.Id == pm.Id)
                {
                    if (LiquidBoard.IPMH.IsOnline)
                    {
                        this.SetSelectedPressureFunctionItem(LiquidBoard.IPMH.Channel.PressureFunctionalItems[0]);
                    }
                }
            }
        }

        public override bool UnInitialize()
        {
            return Board.UnInitialize();
        }

        /// <summary>
        /// Runs on every live-data update. It feeds the statistics with the kPa value of the
        /// selected item's process variable, skipped when that variable is not a pressure variable,
        /// and passes along the item's tare function when there is one.
        /// </summary>
        private void Board_OnLiveDataUpdating(ControlBoard board)
        {
            var theFunctionalItem = this.SelectedControllingFuncItem;
            TPressureVar pv = theFunctionalItem.VarMgr.Ref.PV as TPressureVar;
            if (pv != null)
                Statistics.Execute(pv.Value_kPa);
            Tare tare = theFunctionalItem.FuncMgr.GetProcessFunction<Tare>();
            if (tare != null)
            {
                Statistics.SetTare(tare);
            }
        }

        /// <summary>
        /// Every comparison is made against the current ControlOption, before it is replaced
        /// further down. The board receives the combined settings only when one of the listed
        /// fields differs or forcedSendBoard is true.
        /// </summary>
        public override bool SetControlOption(ControlOption option, bool forcedSendBoard = false)
        {
            bool settingChanged = false;
            if (!option.PressureType.Equals(ControlOption.PressureType) ||
                !option.ControlSlewRateOption.Equals(ControlOption.ControlSlewRateOption) ||
                !option.AutoVentPressurekPa.IsEqual(ControlOption.AutoVentPressurekPa) ||
                (!option.VolumeType.Equals(ControlOption.VolumeType)) || !option.VolumeML_Fixed.IsEqual(ControlOption.VolumeML_Fixed) ||
                forcedSendBoard ||
               !option.PressureMedium.Equals(ControlOption.PressureMedium))
            {
                settingChanged = true;
            }

            bool result = true;
            if (settingChanged)
            {
                if (!LiquidBoard.SetControlSettingParameters(new LiquidControlSettingParameters(option)))
                    result = false;
            }

            // The fixed atmosphere value is sent only when it changed and the board accepted any
            // settings that were sent.
            if (result)
            {
                if (!option.FixedATMPV_kPa_Abs.Equals(ControlOption.FixedATMPV_kPa_Abs))
                {
                    this.Board.ControlCommands.SetFixedATMPV_kPa_Abs(option.FixedATMPV_kPa_Abs);
                }
            }

            if (result)
            {
                bool pressureTypeChanged = false;
                double theNewTargetPressure = this.TargetPressure;
                if (!ControlOption.PressureType.Equals(option.PressureType))
                {
                    pressureTypeChanged = true;
                    double atmPV_kPa = this.Board.GetAtmosphere_kPa_Abs();
                    if (option.PressureType == PressureType.Absolute)
                    {
                        // Switching to absolute adds atmosphere, e.g. 50 kPa plus 101.3 kPa
                        // gives 151.3 kPa.
                        theNewTargetPressure = this.TargetPressure + atmPV_kPa.ConvertFromKPa(this.PressureUnit);
                    }
                    else
                    {

                        // Switching to relative subtracts atmosphere and clamps at zero. For
                        // example, 151.3 minus 101.3 gives 50, but 80 minus 101.3 would give
                        // -21.3, so the target becomes 0.
                        theNewTargetPressure = this.TargetPressure - atmPV_kPa.ConvertFromKPa(this.PressureUnit);
                        if (theNewTargetPressure < 0)
                            theNewTargetPressure = 0;
                    }
                }
                // The new option is stored before the stability band and auto-zero are recomputed,
                // because both read ControlOption.
                ControlOption = option;
                SetControlFunctionItemStabilty();
                this.Board.SetAutoZeroEnable(this.ControlOption.IsAutoZero);

                if (pressureTypeChanged)
                {
                    // The converted target is issued again under the new pressure type. The last
                    // argument is true only while the controller is in Control status, and the
                    // switch action is reset afterwards.
                    SetControl(this.PressureType, theNewTargetPressure, this.PressureUnit, this.Status == ControllerRunningStatus.Control);
                    this.Board.SwitchAction.Reset();
                    this.OnPressureTypeChanged(option.PressureType);
                }

                // These board settings are copied on every successful call, not only when they
                // changed.
                this.Board.RangeSelectionMode = ControlOption.RangeSelectionMode;
                this.Board.VentConvertMeasure_Enable = ControlOption.VentConvertMeasure_Enable;
                this.Board.VentConvertMeasure_DwellSeconds = ControlOption.VentConvertMeasure_DwellSeconds;
            }
            return result;
        }

        /// <summary>
        /// The controller switches to measure, then waits up to 1 s. WaitAny returns 258
        /// (WaitHandle.WaitTimeout) only when no closed event fired, so the sequence continues only
        /// when the door has not closed. It then exhausts, waits up to 30 s for venting, vents, and
        /// runs the accumulator check from the manager's current progress up to 100.
        /// </summary>
        private void OnFrontDoorOpening(FrontDoorManager.FrontDoorRunningContext frontDoorContext)
        {
            this.SetMeasure();
            int mres = WaitHandle.WaitAny(frontDoorContext.ClosedEvents, 1000);
            if (mres != 258)
                return;

            frontDoorContext.SetProgress(5);
            this.SetExhaust();
            frontDoorContext.SetProgress(10);
            if (!frontDoorContext.Manager.WaitVentToFinished(30 * 1000, 30, frontDoorContext.ClosedEvents))
                return;
            this.SetVent();
            frontDoorContext.SetExecuteStage(FrontDoorExecuteStage.OpenAccumulatorChecking);
            this.LiquidBoard.CheckingAccumulator((progress) => { return frontDoorContext.SetProgress(progress); }, frontDoorContext.Manager.Progress, 100, frontDoorContext.ClosedEvents, false);
        }

        /// <summary>
        /// Does work only when the internal module is online; in every case it reports 100 at the
        /// end. The two pressure readings are taken before any switching so the piston reset
        /// receives the values from before the change.
        /// </summary>
        public override void StartPowerOnDiagnosis(Func<int, int> setProgress, int min, int max, int timeoutMilliseconds)
        {
            if (LiquidBoard.IPMH.IsOnline)
            {
                float ipmHValue = LiquidBoard.Livedata.IPMH_kPa_InnerPType;
                float extvalue = LiquidBoard.Livedata.ExtAPressure;
                bool forceSwitchOff = false;
                // If DRV1 is in expander mode it is forced to manual OFF, which makes the
                // piston reset run below.
                if (ExtendInterfaceService.Instance?.DRV1?.RunningMode?.Mode == ExtendInterfaceRunningMode.LoadVolumeExpander)
                {
                    ManualRunningMode rm = new ManualRunningMode(Obdalio.Core.Switch.SwitchStatus.Opened);
                    ExtendInterfaceService.Instance.SetDORunningMode("DRV1", rm);
                    ExtendInterfaceService.Instance?.DRV1?.SetStatus(false);
                    forceSwitchOff = true;
                }
                // The accumulator check is skipped only when DRV1 was forced off and the expander
                // piston position is offline.
                if (!forceSwitchOff || !LiquidBoard.Livedata.ExpanderPistonPositionIsOffline)
                {
                    ManualResetEvent mre1 = new ManualResetEvent(false);
                    // The one-shot timer sets mre1 after timeoutMilliseconds, and mre1 is the only
                    // wait handle given to the accumulator check, which reports progress from min
                    // to 60.
                    Timer t = new Timer(CheckPowerOnDiagnosisTimeout, mre1, timeoutMilliseconds, Timeout.Infinite);
                    LiquidBoard.CheckingAccumulator((newProgress) => { return setProgress.Invoke(newProgress); }, min, 60, new EventWaitHandle[] { mre1 }, true);
                    t.Dispose();
                    mre1.Close();
                }

                // The piston reset runs only after DRV1 was forced off and covers progress from 60
                // to 90.
                if (forceSwitchOff)
                {
                    ManualResetEvent mre2 = new ManualResetEvent(false);
                    var res2 = LiquidBoard.PowerOnPistonPositionReset((newProgress) => { return setProgress.Invoke(newProgress); }, 60, 90, ipmHValue, extvalue, forceSwitchOff, new EventWaitHandle[] { mre2 });
                    mre2.Dispose();
                    mre2.Close();
                }
                SetMeasure();
            }
            setProgress.Invoke(100);
        }

        /// <summary>
        /// Timer callback: sets the event passed as state, and does nothing if the state is not a
        /// ManualResetEvent.
        /// </summary>
        private void CheckPowerOnDiagnosisTimeout(object stateInfo)
        {
            ManualResetEvent mre = stateInfo as ManualResetEvent;
            mre?.Set();
        }

        #endregion
    }
}

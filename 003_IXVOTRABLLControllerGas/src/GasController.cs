/*
 * Wires a gas control board into the shared controller base and keeps the board's control settings
 * in step with the selected pressure item and the control options. Initialize hooks the board
 * events, loads the board and picks the atmospheric reference item. It then hooks front-door
 * opening, starts the board daemon and finally sets up diagnosis. As modules come and go, their
 * pressure items are numbered and added to, or removed from, the controllable list. When the
 * controlling item or the options change, stability limits are recomputed and pushed to the board,
 * the online module filters and mute control. SetControlOption then reapplies control, vent or the
 * stored target, depending on board status.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Common.Enum;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.Pressure;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Log;

namespace IXVOTRA.BLL.Controller.Gas
{
    public class GasController : BaseController
    {
        #region Attributes
        /// <summary>
        /// Board returns this same singleton, so handlers registered through Board and calls made
        /// through GasBoard act on one object.
        /// </summary>
        public GasControlBoard GasBoard => GasControlBoard.Instance;
        public override ControlBoard Board => GasBoard;
        #endregion

        #region Constructor
        public GasController(XVersion firmwareVersion, XHardwareVersion hardwareVersion) : base(firmwareVersion,hardwareVersion)
        {
        }
        #endregion

        public override bool Initialize(Action<PressureModule, ControlBoard> pressureModuleConfigLoadingHandle)
        {
            Board.PressureModuleConfigLoadingHandle = pressureModuleConfigLoadingHandle;
            // Unsubscribing before subscribing means repeated Initialize calls leave exactly one
            // handler per event instead of stacking duplicates.
            Board.OnControlableModulesChanged -= Board_OnControlableModulesChanged;
            Board.OnControlableModulesChanged += Board_OnControlableModulesChanged;
            Board.OnControllingFunctionItemChanged -= Board_OnControllingFunctionItemChanged;
            Board.OnControllingFunctionItemChanged += Board_OnControllingFunctionItemChanged;
            // A plain assignment, so it replaces any earlier live-data callback rather than adding
            // to it.
            Board.OnLivedataUpdating = Board_OnLiveDataUpdating;

            // On failure the method returns before the reference item, front-door hook, daemon and
            // diagnosis are set up.
            if (!Board.Initialize())
            {
                LogHelper.Error("Gas Board intialized failed!!!");
                return false;
            }

            // The atmospheric reference item is the selected item of the ATM reference module's
            // channel, read once after the board has loaded.
            ATMRefFuncItem = ((PressureModule)GasBoard.ATMRefModule).Channel.SelectedPressureFunctionalItem;


            FrontDoorManager.Instance.OnFrontDoorOpeningTaskMethod = new Action<FrontDoorManager.FrontDoorRunningContext>(this.OnFrontDoorOpening);

            // The daemon starts only after every handler and the front-door task are in place.
            GasBoard.StartDaemon();


            GasDiagnosis.Initialize(this);
            return true;
        }

        private void Board_OnControllingFunctionItemChanged(ControlBoard sender, PressureFunctionalItem theNewFuncItem)
        {
            SetControlFunctionItemStabilty();
        }

        private void SetControlFunctionItemStabilty()
        {
            // The stability base is the whole span of the controlling item's range in kPa, so a
            // 700 kPa span gives 700 before the option reduces it to a single-side value.
            double stability_kPa = PressureUnit.ConverttoKPa(SelectedControllingFuncItem.Range.Span, SelectedControllingFuncItem.PUnit);
            var controlStability_kPa = ControlOption.StabilityOption.GetStabilityValuekPaInSingleSide(stability_kPa);
            Board.SetControlStabilityConfig(controlStability_kPa, ControlOption.StabilityOption.StabilityTimeSeconds);
            // Only online modules get new filter limits; an offline module keeps its previous
            // MaxDelta.
            if (GasBoard.IPMH.IsOnline)
            {
                UpdatePMFilterMaxDelta(GasBoard.IPMH, controlStability_kPa);
            }
            if (GasBoard.IPML.IsOnline)
            {
                UpdatePMFilterMaxDelta(GasBoard.IPML, controlStability_kPa);
            }

            // The mute threshold is half the single-side stability; for example, 0.02 kPa gives
            // 0.01f.
            GasControlBoard.Commands.SetMuteControl(ControlOption.MuteControlEnable, (float)(controlStability_kPa * 0.5));
        }

        private void UpdatePMFilterMaxDelta(TelveriaPressureModule pm, double singleSide_kPa)
        {

            foreach (IFunctionalItem funcItem in ((PressureModule)pm).Channel.FunctionalItems)
            {
                // Items whose filter is disabled are skipped and left untouched; enabled ones get
                // MaxDelta in kPa, which is written back through SetFilterConfig.
                var config = funcItem.FuncMgr.configHelper.GetFilterConfig();

                if (config.Enable == false)
                    continue;

                config.MaxDelta = singleSide_kPa;
                config.MaxDeltaUnit = PressureUnit.kPa;

                funcItem.FuncMgr.configHelper.SetFilterConfig(config);
            }


        }

        private void Board_OnControlableModulesChanged(ControlBoard sender, TelveriaPressureModule pm, bool isAdd)
        {
            if (isAdd)
            {
                // Logical ids are 21, 22… for IPMH, 31… for IPML and 41… for the external module.
                // The counter advances only for items that are kept, so items [A, AutoRange, B]
                // get 21 and 22.
                if (GasBoard.IPMH == pm)
                {
                    int i = 1;
                    foreach (var funcItem in pm.Channel.PressureFunctionalItems)
                    {
                        if (funcItem is PressureFunctionalItem_AutoRange)
                            continue;
                        funcItem.LogicalId = 20 + i;
                        i++;
                        _ControlableFuncItems.Add(funcItem);
                    }

                    // Auto-ranging on the channel is turned on only when range selection mode is
                    // Auto, and off otherwise.
                    pm.Channel.SetIsAutoRangeEnabled(ControlOption.RangeSelectionMode == RangeSelectionMode.Auto);
                }

                if (GasBoard.IPML == pm)
                {
                    int i = 1;
                    foreach (var funcItem in pm.Channel.PressureFunctionalItems)
                    {
                        if (funcItem is PressureFunctionalItem_AutoRange)
                            continue;
                        funcItem.LogicalId = 30 + i;
                        i++;
                        _ControlableFuncItems.Add(funcItem);
                    }

                    pm.Channel.SetIsAutoRangeEnabled(ControlOption.RangeSelectionMode == RangeSelectionMode.Auto);
                }
                // The external module counts only when the feature allows it and it is the first
                // external module. Its auto-range items are not skipped, so they are numbered and
                // added too.
                if (GasBoard.GasFeature.IsSupplyExternalPMControl)
                {
                    if (GasBoard.IsExternalModuleOnline && GasBoard.ExternalModules[0] == pm)
                    {
                        int i = 1;
                        foreach (var funcItem in pm.Channel.PressureFunctionalItems)
                        {
                            funcItem.LogicalId = 40 + i;
                            i++;
                            _ControlableFuncItems.Add(funcItem);
                        }
                        pm.Channel.SetIsAutoRangeEnabled(ControlOption.RangeSelectionMode == RangeSelectionMode.Auto);
                    }
                }

            }
            else
            {
                // All items are removed, including auto-range items that the external module
                // added; items that were never added are simply not found.
                foreach (var i in pm.Channel.PressureFunctionalItems)
                    _ControlableFuncItems.Remove(i);

                // Control falls back only when the removed module is not an inner module and the
                // current controlling item belongs to it. If IPMH is offline, the selection is
                // left as it was.
                if (!pm.IsInnerModule && SelectedControllingFuncItem.Channel.Module.Id == pm.Id)
                {
                    if (GasBoard.IPMH.IsOnline) // Prefer to Priority slot M
                    {
                        SetSelectedPressureFunctionItem(GasBoard.IPMH.Channel.PressureFunctionalItems[0]);
                    }
                }
            }
        }


        public override bool UnInitialize()
        {
            return Board.UnInitialize();
        }

        #region Poll
        private void Board_OnLiveDataUpdating(ControlBoard board)
        {
            // Each live-data tick feeds the reference PV, in kPa, to Statistics when it is a
            // pressure variable, and passes along the controlling item's Tare function if it has
            // one.
            var pf = SelectedControllingFuncItem;
            if (pf.VarMgr.Ref.PV is TPressureVar rLivePressure)
            {
                Statistics.Execute(rLivePressure.Value_kPa, null);
            }
            Tare t = pf.FuncMgr.GetProcessFunction<Tare>();
            if (t is not null)
            {
                Statistics.SetTare(t);
            }
        }
        #endregion

        /// <summary>
        /// There are several situations Normal Control PT1/Control PT2/Control- >Transducer/Control- >Polarity/PT1/PT2 Control->Not First Control
        /// </summary>
        public override bool SetControlOption(ControlOption option, bool forcedSendBoard = false)
        {
            bool need2SendBoard = false;

            #region Is needed to set control setting parameter to board

            // Settings go to the board only when the pressure type, volume type or fixed volume
            // differ from the current options, or when the caller forces it.
            if ((option.PressureType != ControlOption.PressureType
                || option.VolumeType != ControlOption.VolumeType
                || !option.VolumeML_Fixed.IsEqual(ControlOption.VolumeML_Fixed))
                || forcedSendBoard)
            {
                need2SendBoard = true;
            }
            #endregion


            #region Send pressure options to genii board
            bool isSetControlSettingParameterSuccess = true;
            if (need2SendBoard)
            {
                if (!GasBoard.SetControlSettingParameters(new LiquidControlSettingParameters(option)))
                {
                    isSetControlSettingParameterSuccess = false;
                }
            }
            #endregion


            // The fixed atmosphere is sent only if the board accepted the settings, or none were
            // needed, and the value actually changed.
            if (isSetControlSettingParameterSuccess && option.FixedATMPV_kPa_Abs != ControlOption.FixedATMPV_kPa_Abs)
            {
                Board.ControlCommands.SetFixedATMPV_kPa_Abs(option.FixedATMPV_kPa_Abs);
            }


            if (isSetControlSettingParameterSuccess)
            {
                bool pressureTypeChanged = false;
                // The target starts as the current TargetPressure and is shifted by the
                // atmosphere, converted into the current unit, only when the pressure type
                // changes.
                double targetPressure = TargetPressure;


                if (option.PressureType != ControlOption.PressureType)
                {
                    pressureTypeChanged = true;
                    var atm = Board.GetAtmosphere_kPa_Abs();
                    if (option.PressureType == PressureType.Absolute)
                    {
                        // For example, a target of 50 kPa with an atmosphere of 101.3 kPa becomes
                        // 151.3 kPa when switching to Absolute.
                        targetPressure = TargetPressure + PressureUnit.ConvertFromKPa(atm, PressureUnit);
                    }
                    else
                    {
                        // Switching away from Absolute subtracts the same atmosphere, undoing the
                        // shift above.
                        targetPressure = TargetPressure - PressureUnit.ConvertFromKPa(atm, PressureUnit);
                    }
                }

                // These comparisons must run before ControlOption is replaced below; afterwards
                // the two would always be equal.
                bool isControlSlewChanged = option.ControlSlewRateOption != ControlOption.ControlSlewRateOption;
                bool isVentSlewChanged = option.VentSlewRateOption != ControlOption.VentSlewRateOption;
                bool autoVentPressurekPaChanged = option.AutoVentPressurekPa != ControlOption.AutoVentPressurekPa;


                ControlOption = option;

                // Stability is recomputed from the new options, since they may change the
                // stability settings.
                SetControlFunctionItemStabilty();

                Board.SetAutoZeroEnable(ControlOption.IsAutoZero);



                if (pressureTypeChanged)
                {
                    // The switch action is reset and the type change is announced before any
                    // setpoint is reissued in the new pressure type.
                    Board.SwitchAction.Reset();
                    OnPressureTypeChanged(option.PressureType);
                }


                // In Control the setpoint is resent, in Vent the vent is reissued, and in any
                // other state the base call with false only stores the target.
                switch (Board.Status)
                {
                    case ControllerRunningStatus.Control:
                        if (pressureTypeChanged || isControlSlewChanged)
                        {

                            SetControl(PressureType, targetPressure, PressureUnit);
                        }
                        break;
                    case ControllerRunningStatus.Vent:

                        if (pressureTypeChanged || isVentSlewChanged || autoVentPressurekPaChanged)
                            SetVent();
                        break;
                    default:
                        if (pressureTypeChanged || isControlSlewChanged)
                        {
                            //set target Pressure for fast vent
                            base.SetControl(PressureType, targetPressure, PressureUnit, false);
                        }
                        break;
                }

                #region RangeSelection Control Options
                // Range selection mode is pushed to the board last, after control or vent has been
                // reapplied.
                Board.RangeSelectionMode = ControlOption.RangeSelectionMode;
                #endregion
            }


            // False means the board rejected the settings; in that case ControlOption and the
            // board state set after the send are left unchanged.
            return isSetControlSettingParameterSuccess;

        }

        #region Front Door
        private void OnFrontDoorOpening(FrontDoorManager.FrontDoorRunningContext frontDoorContext)
        {

            // The vent settings come from the options as they are before any switch to Auto below.
            VentSettings option = VentSettings.CreateVentSettingsForInternalVent(ControlOption);
            if (Board.RangeSelectionMode == RangeSelectionMode.Manual)
            {
                // In Manual range mode a clone with Auto selection is applied, and the vent goes
                // ahead whatever SetControlOption returns.
                ControlOption newOption = ControlOption.Clone();
                newOption.RangeSelectionMode = RangeSelectionMode.Auto;
                bool isOk = SetControlOption(newOption);
            }



            Board.SetVent(option);


            // Progress is set to 10 once the vent is commanded, and the manager then waits for the
            // vent. The method ends there whether or not the wait succeeds.
            frontDoorContext.SetProgress(10);
            if (!frontDoorContext.Manager.WaitVentToFinished(30 * 1000, 80, frontDoorContext.ClosedEvents, 100d))
            {
                return;
            }
        }

        #endregion

    }
}

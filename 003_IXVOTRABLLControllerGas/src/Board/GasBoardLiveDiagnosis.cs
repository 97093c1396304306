/*
 * Turns periodic live-data samples from a gas control board into boolean diagnosis flags: supply
 * shortage, target unreachable, unstable control, vent abnormal, target overpressure and supply
 * overpressure. Execute copies the board readings into a fresh IntExecuteParams snapshot,
 * converting to gauge terms when the pressure type is Gauge, and hands it to InternalExecute.
 * InternalExecute compares that snapshot with the previous one in _LastExecParams to detect a new
 * control start. Some conditions are timed by comparing tick counts across successive calls, so
 * Execute has to be called repeatedly. Others are raised by one-shot System.Threading.Timer
 * callbacks, which run on thread-pool threads and write the same flags.
 */
using System;
using System.Threading;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.Common.Enum;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    /// <summary>
    /// Results are read from the public properties after each Execute call; every setter is
    /// protected, so only this class or a subclass changes them.
    /// </summary>
    class GasBoardLiveDiagnosis
    {
        #region Members
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public bool IsHPMAndLPMPositonMismatch { get; protected set; }

        /// <summary>
        /// Set only by the unstable-timer callback, when neither supply shortage applies and no
        /// dead-band retry is taken; cleared whenever that timer is started or stopped.
        /// </summary>
        public bool IsControlUnstableWithSupplyEnough { get; protected set; }

        /// <summary>
        /// Set by the unstable-timer callback when the gauge target is positive and the positive
        /// supply was judged not enough.
        /// </summary>
        public bool IsControlUnstableWithS1NotEnough { get; protected set; }

        /// <summary>
        /// Set by the unstable-timer callback when the gauge target is negative and the vacuum
        /// supply was judged not enough.
        /// </summary>
        public bool IsControlUnstableWithS2NotEnough { get; protected set; }

        /// <summary>
        /// Raised only by the protection timer callback, TargetUnreachedProtection_CheckSeconds
        /// after target-unreachable is first seen, provided no call without that condition stopped
        /// the timer first.
        /// </summary>
        public bool IsTargetUnreachedProtection { get; protected set; }

        /// <summary>
        /// The six target-unreachable flags are latched. Once set they stay true, even after
        /// pressure returns within tolerance, until a call arrives that is not in Control, reports
        /// stable control, or registers a control change.
        /// </summary>
        public bool IsTargetUnreachableInPressureRiseWithS1Enough { get; protected set; }

        public bool IsTargetUnreachableInPressureRiseWithS1NotEnough { get; protected set; }

        public bool IsTargetUnreachableInPressureRiseWithNegative { get; protected set; }

        public bool IsTargetUnreachableInPressureDropWithS2NotEnough { get; protected set; }

        public bool IsTargetUnreachableInPressureDropWithS2Enough { get; protected set; }

        public bool IsTargetUnreachableInPressureDropWithPositive { get; protected set; }

        /// <summary>
        /// Recomputed on every call rather than latched.
        /// </summary>
        public bool IsTargetOverPressure { get; protected set; }

        /// <summary>
        /// Pressure at the most recent overpressure detection; it is not reset when the flag
        /// clears.
        /// </summary>
        public double TargetOverPressure_kPa { get; protected set; }

        /// <summary>
        /// Set when pressure is above the vent pressure but is not falling fast enough while
        /// venting; cleared on any call without a vent problem.
        /// </summary>
        public bool IsVentAbnormal_PressureDropSlow { get; protected set; }

        /// <summary>
        /// Set when pressure is at or below the vent pressure and is not changing fast enough while
        /// venting. The vent timer callback can also set it.
        /// </summary>
        public bool IsVentAbnormal_VentValveAbnormal { get; protected set; }

        /// <summary>
        /// Recomputed each call from the gauge positive supply and the board's upper limit.
        /// </summary>
        public bool IsSupplyOverPressure { get; protected set; }

        /// <summary>
        /// Becomes true only after the board has reported an insufficient source for more than 180
        /// s of consecutive qualifying calls.
        /// </summary>
        public bool IsPSupplyInsufficient { get; protected set; }

        /// <summary>
        /// Becomes true only after the vacuum shortfall condition has held for more than 180 s of
        /// consecutive qualifying calls.
        /// </summary>
        public bool IsVSupplyInsufficient { get; protected set; }

        /// <summary>
        /// Thresholds used by every check; the default instance is created in the constructor.
        /// </summary>
        public GasBoardLiveDiagnosisOption Option { get; protected set; }

        public float PressureChangedkPaForControlUnstable { get; protected set; }


        /// <summary>
        /// Previous snapshot. It is null until the first InternalExecute call, which is how the
        /// first sample is recognised. The unstable-timer callback also reads it from another
        /// thread.
        /// </summary>
        private IntExecuteParams _LastExecParams = null;

        /// <summary>
        /// Environment.TickCount64 in ms at the last control start: the first call, entering
        /// Control, or a target or slew-rate change.
        /// </summary>
        private long _StartControlTick = 0;
        /// <summary>
        /// Start of the current out-of-tolerance period. It is restarted after an accepted
        /// dead-band adjustment so that the 30 s window counts again.
        /// </summary>
        private long _TargetUnreachedTick = 0;
        private bool _IsTargetUnreachedStart = false;
        /// <summary>
        /// 1 right after a control start. It is incremented to 2 once SetDeadBandAdjust succeeds,
        /// so the dead-band retry happens at most once per start. It goes back to 0 on a later call
        /// that stays outside Control.
        /// </summary>
        private int EnterStartControl = 0;
        /// <summary>
        /// The Enter flags mark that a shortage period has begun, and the Start ticks hold when it
        /// began.
        /// </summary>
        private bool _EnterPSupplyInsufficient = false;
        private long _StartPSupplyInsufficientTick = 0;
        private bool _EnterVSupplyInsufficient = false;
        private long _StartVSupplyInsufficientTick = 0;

        // 压力不稳定判定
        private System.Threading.Timer _UnstableTimer = null;
        /// <summary>
        /// True while the one-shot unstable timer is armed.
        /// </summary>
        private bool _IsControlUnstableCheckStart = false;

        // 目标不可达保护 
        private System.Threading.Timer _TargetUnreachedProtectionTimer = null;
        /// <summary>
        /// True while the protection timer is armed, so it is not re-armed on every unreachable
        /// call.
        /// </summary>
        private bool _IsTargetUnreachedProtectionStart = false;

        // 放气达到放空压力
        private System.Threading.Timer _VentUnderVentPressureTimer = null;
        /// <summary>
        /// True while the vent timer is armed.
        /// </summary>
        private bool _IsVentUnderVentPressureTimerStart = false;
        #endregion

        #region Ctor
        /// <summary>
        /// Timers are not created here; each is created on its first start.
        /// </summary>
        public GasBoardLiveDiagnosis()
        {
            this.IsTargetUnreachableInPressureRiseWithS1Enough = false;
            this.IsTargetUnreachableInPressureRiseWithS1NotEnough = false;
            this.IsTargetUnreachableInPressureDropWithS2NotEnough = false;
            this.IsTargetUnreachableInPressureDropWithS2Enough = false;
            this.IsTargetUnreachableInPressureDropWithPositive = false;
            this.IsTargetUnreachableInPressureRiseWithNegative = false;
            this.IsHPMAndLPMPositonMismatch = false;
            this.Option = new GasBoardLiveDiagnosisOption();
        }
        #endregion

        #region Methods
        /// <summary>
        /// A board that is not a GasControlBoard returns at once, and every flag keeps its value
        /// from the last call.
        /// </summary>
        public void Execute(IXVOTRA.BLL.Controller.Board.ControlBoard board)
        {
            GasControlBoard gasBoard = board as GasControlBoard;

            if (gasBoard == null) return;

            this.IsHPMAndLPMPositonMismatch = gasBoard.IsHPMAndLPMRangeMismatch;

            // A new snapshot is built each call, because the previous one is kept as
            // _LastExecParams for change detection and reusing it would erase that history.
            IntExecuteParams execParams = new IntExecuteParams();
            execParams.Calculator = board.PressureChangeRateCalculator;
            execParams.RangeSpan_kPa = board.ControllingFunctionItem.PRange.Span_kPa;
            execParams.RangeLevel = board.ControllingFunctionItem.PRange.RangeLevel;
            execParams.ControlStable = board.IsControllingStabled;
            execParams.VentStable = board.IsVentingStabled;
            execParams.StabilityValue_kPa = board.ControllingStability.StabilityValue;
            execParams.CtrlStatus = gasBoard.Livedata.CtrlStatus;
            execParams.PType = gasBoard.Livedata.CtrllingPressureType;
            execParams.BPMPressure_kPa_Abs = gasBoard.Livedata.BPMPressure_kPa_Abs;
            execParams.Target_kPa = gasBoard.Livedata.Target;
            execParams.Pressure_kPa = gasBoard.Livedata.Pressure;
            execParams.VentPressure_kPa_G = gasBoard.VentSetting.InternalVentPressure_kPa;
            execParams.VentRatekPaPerSeconds = gasBoard.VentSetting.VentSlewRateOption.SlewRate_kPa_sec_ForInternalCalc;
            float pSupply_kPa = gasBoard.Livedata.PSupply_kPa;
            float vSupply_kPa = gasBoard.Livedata.VSupply_kPa;
            // Gauge mode subtracts the barometric reading. For example, a target of 300 kPa
            // absolute with BPM 101.3 kPa gives Target_kPa_G 198.7, and both supplies are shifted
            // the same way. Target_kPa and Pressure_kPa keep the raw values.
            if (execParams.PType == PressureType.Gauge)
            {
                execParams.Target_kPa_G = (float)(execParams.Target_kPa - execParams.BPMPressure_kPa_Abs);
                execParams.Pressure_kPa_G = (float)(execParams.Pressure_kPa - execParams.BPMPressure_kPa_Abs);
                pSupply_kPa -= (float)execParams.BPMPressure_kPa_Abs;
                vSupply_kPa -= execParams.BPMPressure_kPa_Abs;
            }
            else
            {
                // In other pressure types the values are used as reported and the supplies are not
                // shifted.
                execParams.Target_kPa_G = execParams.Target_kPa;
                execParams.Pressure_kPa_G = execParams.Pressure_kPa;
            }
            // 对应于源压状态的PSupply和VSupply值
            execParams.PSupply_kPa_G = pSupply_kPa;
            // Compared with PSupply_kPa_G at the end of InternalExecute for the supply
            // overpressure flag.
            execParams.SupplySourceUpperLimit_kPa = gasBoard.Feature.SupplySourceUpperLimit_kPa;
            execParams.VSupply_kPa_G = vSupply_kPa;

            // A positive or zero target needs a positive supply at least 5 % above it; target 200
            // kPa needs at least 210 kPa. A negative target needs a vacuum supply at or below it;
            // target -50 kPa is met by -60 but not by -40.
            if (execParams.Target_kPa_G >= 0)
            {
                execParams.IsPositiveSupplyEnough = (pSupply_kPa >= execParams.Target_kPa_G * (1 + 0.05));
                execParams.IsVacuumSupplyEnough = true;
            }
            else
            {
                execParams.IsPositiveSupplyEnough = true;
                execParams.IsVacuumSupplyEnough = (vSupply_kPa <= execParams.Target_kPa_G);
            }

            execParams.SlewRatekPaPerSeconds = gasBoard.TargetParams.TargetSettings.ControlSlewRate.SlewRate_kPa_sec_ForInternalCalc;

            // Null when the live data carries no exception object. Null never equals Insufficient,
            // so the positive supply shortage timing stays off.
            execParams.SupplySourceState = gasBoard.Livedata.Exception?.SupplySourceState;

            this.InternalExecute(execParams);
        }

        protected void InternalExecute(IntExecuteParams execParams)
        {
            // NaN and -1 mean that no previous sample exists.
            float lastTarget_kPa = float.NaN;
            ControllerRunningStatus lastCtrlStatus = (ControllerRunningStatus)(-1);
            double lastSlewRatekPaPerSeconds = double.NaN;
            if (_LastExecParams != null)
            {
                lastTarget_kPa = _LastExecParams.Target_kPa;
                lastCtrlStatus = _LastExecParams.CtrlStatus;
                lastSlewRatekPaPerSeconds = _LastExecParams.SlewRatekPaPerSeconds;
            }
            else
            {
                // On the first call, control timing starts now regardless of status.
                _StartControlTick = Environment.TickCount64;
            }

            bool isControlChanged = false;
            long tickOfControlWithSameStatus = 0;

            // On the first call the status is treated as unchanged.
            if ((int)lastCtrlStatus == -1) lastCtrlStatus = execParams.CtrlStatus;
            // A status change counts as a control start only when the new status is Control; any
            // other transition just passes through.
            if (lastCtrlStatus != execParams.CtrlStatus)
            {
                lastCtrlStatus = execParams.CtrlStatus;
                if (execParams.CtrlStatus == ControllerRunningStatus.Control)
                {
                    isControlChanged = true;
                    _StartControlTick = Environment.TickCount64;
                    EnterStartControl = 1;
                }
            }
            else // status not change, but target has been changed 
            {
                // Within an unchanged Control status, a new target counts as a new start. A
                // slew-rate change is checked only if the target did not already trigger one.
                if (execParams.CtrlStatus == ControllerRunningStatus.Control)
                {
                    if (!XMath.IsEqual(execParams.Target_kPa, lastTarget_kPa))
                    {
                        isControlChanged = true;
                        _StartControlTick = Environment.TickCount64;
                        EnterStartControl = 1;
                    }
                    if (!isControlChanged && !XMath.IsEqual(execParams.SlewRatekPaPerSeconds, lastSlewRatekPaPerSeconds))
                    {
                        isControlChanged = true;
                        _StartControlTick = Environment.TickCount64;
                        EnterStartControl = 1;
                    }
                }
                else
                {
                    // EnterStartControl is reset only here, on a same-status call outside Control.
                    EnterStartControl = 0;
                }
            }

            // The positive-supply check needs an electronic pressure regulator, Control status and
            // a board-reported Insufficient source. Any failing condition clears both the timing
            // and the flag at once.
            if (
                (!GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator) ||
                execParams.CtrlStatus != ControllerRunningStatus.Control ||
                execParams?.SupplySourceState != PressureSourceState.Insufficient)
            {
                _EnterPSupplyInsufficient = false;
                IsPSupplyInsufficient = false;
            }
            else
            {
                // The first qualifying call records the start tick. Later calls raise the flag
                // once more than 180 000 ms have passed.
                if (GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator &&
                    execParams.CtrlStatus == ControllerRunningStatus.Control &&
                    execParams?.SupplySourceState == PressureSourceState.Insufficient &&
                    (!_EnterPSupplyInsufficient))
                {
                    _EnterPSupplyInsufficient = true;
                    _StartPSupplyInsufficientTick = Environment.TickCount64;
                }
                else if (_EnterPSupplyInsufficient)
                {
                    if (Environment.TickCount64 - _StartPSupplyInsufficientTick > 180 * 1e3)
                    {
                        IsPSupplyInsufficient = true;
                    }
                }
            }

            // The vacuum check needs a regulator, Control, a negative gauge target, and a vacuum
            // supply more than 2.5 kPa above that target. For example, target -80 with supply -75
            // differs by 5, so timing starts; with supply -79 it is cleared.
            if (
                (!GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator) ||
                execParams.CtrlStatus != ControllerRunningStatus.Control ||
                (execParams.Target_kPa_G >= 0 || (execParams.VSupply_kPa_G - execParams.Target_kPa_G <= 2.5d)))
            {
                _EnterVSupplyInsufficient = false;
                IsVSupplyInsufficient = false;
            }
            else if (GasControlBoard.Instance.GasFeature.HardwareInfo.HasElecPressureRugulator &&
                     execParams.CtrlStatus == ControllerRunningStatus.Control &&
                     execParams.Target_kPa_G < 0 && (execParams.VSupply_kPa_G - execParams.Target_kPa_G > 2.5d) &&
                     (!_EnterVSupplyInsufficient))
            {
                _EnterVSupplyInsufficient = true;
                _StartVSupplyInsufficientTick = Environment.TickCount64;
            }
            else if (_EnterVSupplyInsufficient)
            {
                if (Environment.TickCount64 - _StartVSupplyInsufficientTick > 180 * 1e3)
                {
                    IsVSupplyInsufficient = true;
                }
            }

            // Elapsed ms since the last control start; it stays 0 outside Control.
            if (execParams.CtrlStatus == ControllerRunningStatus.Control)
            {
                tickOfControlWithSameStatus = Environment.TickCount64 - _StartControlTick;
            }

            /**********判断目标不可达**********/
            // 在控制某一目标值时，检查实际压力与目标值的差异

            bool bIsTargetUnreachable = false;

            // Unreachable and unstable checks run only while controlling, not yet stable, and not
            // on the call that registered a control start.
            if (execParams.CtrlStatus == ControllerRunningStatus.Control &&
                !execParams.ControlStable && !isControlChanged)
            {
                // Thresholds scale with the range span. A 1000 kPa span gives a 50 kPa dead-band
                // window, 0.5 kPa target tolerance and 1 kPa minimum expected change with default
                // options.
                double deadBandAdjust = 0.05 * execParams.RangeSpan_kPa;
                double toleranceOfTarget = this.Option.TargetToleranceOfFS * execParams.RangeSpan_kPa;
                double pressureChangedValue = this.Option.PressureChangedValueOfFS * execParams.RangeSpan_kPa;

                // 如果压力与目标值相等或绝对差异小于规定值，则启动压力控制不稳定检查.

                if (!_IsControlUnstableCheckStart)
                {
                    // Entering the tolerance band arms the one-shot unstable timer: 120 s by
                    // default, 120 000 ms. If the band is not left, the callback fires and raises
                    // an unstable flag.
                    if (Math.Abs(execParams.Pressure_kPa - (float)execParams.Target_kPa) <= toleranceOfTarget)
                    {
                        StartUnstableTimer(1000 * Option.ControlUnstable_CheckTimeSeconds);
                    }
                }
                else
                {
                    // Leaving the band disarms the timer and clears the unstable flags.
                    if (Math.Abs(execParams.Pressure_kPa - (float)execParams.Target_kPa) > toleranceOfTarget)
                    {
                        StopUnstableTimer();
                    }
                }

                // Outside the tolerance band, the target-unreachable evaluation starts its clock
                // on the first such call.
                if (Math.Abs(execParams.Pressure_kPa - execParams.Target_kPa) > toleranceOfTarget)
                {
                    if (!_IsTargetUnreachedStart)
                    {
                        _IsTargetUnreachedStart = true;

                        _TargetUnreachedTick = Environment.TickCount;
                    }

                    // No verdict is given until pressure has stayed outside tolerance for
                    // PressureChangedTimeSeconds. After that, the evaluation repeats on every
                    // call.
                    bool isTimeEnough = Environment.TickCount - _TargetUnreachedTick >= Option.PressureChangedTimeSeconds * 1000;
                    if (isTimeEnough)
                    {
                        // Expected change is the smaller of slew × window × ratio and the
                        // span-based value. For example, slew 2 kPa/s × 30 s × 0.5 = 30 kPa
                        // against 1 kPa for a 1000 kPa span gives 1 kPa. Less peak-to-peak
                        // movement than that over the last 30 s means unreachable.
                        double pressureChangedRate = execParams.SlewRatekPaPerSeconds * Option.PressureChangedTimeSeconds * Option.ControlSlewRateRatio;
                        double rate = Math.Min(pressureChangedRate, pressureChangedValue);

                        // 检查往回最近的压力值与当前压力值的最大差异,如果压力值无变化，则表示压力可能无法调到目标值
                        double pressureDelta = execParams.Calculator.CalculatePeaktoPeakPressurekPa((int)Option.PressureChangedTimeSeconds,  ControllerRunningStatus.Control);

                        if (pressureDelta < rate) // 决定目标值异常的压力变化
                        {
                            bIsTargetUnreachable = true;

                            // 压力变化小于1%之内的通知 电源压力是否正够，如果不够提示加电源压力，同时提示目标压力有问题

                            bool bTargetPressureUp = false;
                            bool bTargetPressureDown = false;

                            // If the target's magnitude exceeds the pressure's, pressure must move
                            // away from zero: a rise for a positive target, a drop otherwise.
                            // Otherwise pressure has already passed the target and is handled as
                            // an overshoot.
                            if (Math.Abs(execParams.Target_kPa) > Math.Abs(execParams.Pressure_kPa))
                            {
                                if (execParams.Target_kPa > 0) bTargetPressureUp = true;
                                else bTargetPressureDown = true;
                            }

                            if (bTargetPressureUp)
                            {
                                // With too little supply the cause is attributed to the supply.
                                // With enough supply a single dead-band retry may be tried first.
                                if (!execParams.IsPositiveSupplyEnough)
                                {
                                    this.IsTargetUnreachableInPressureRiseWithS1NotEnough = true;
                                }
                                else // 正压源压力足够,但不能达到目标压力
                                {
                                    // The dead-band command is sent only when this is the first
                                    // attempt since the start and pressure lies within the 5 %
                                    // span window, because && short-circuits. When it succeeds, no
                                    // flag is set and the 30 s window restarts.
                                    if (EnterStartControl == 1 &&
                                        Math.Abs(execParams.Pressure_kPa - execParams.Target_kPa) < deadBandAdjust &&
                                        GasControlBoard.Commands.SetDeadBandAdjust(true)
                                        )
                                    {
                                        EnterStartControl++;
                                        //检查到死区调节自动调节到空值，需要从开始重新计算不可达时间
                                        _TargetUnreachedTick = Environment.TickCount;
                                    }
                                    else
                                        this.IsTargetUnreachableInPressureRiseWithS1Enough = true;
                                }
                            }
                            else if (bTargetPressureDown)
                            {
                                // Mirror of the rise case, using the vacuum supply for falling
                                // targets.
                                if (!execParams.IsVacuumSupplyEnough)
                                {
                                    this.IsTargetUnreachableInPressureDropWithS2NotEnough = true;
                                }
                                else // 负压源压力足够,但不能达到目标压力
                                {
                                    if (EnterStartControl == 1 &&
                                        Math.Abs(execParams.Pressure_kPa - execParams.Target_kPa) < deadBandAdjust &&
                                        GasControlBoard.Commands.SetDeadBandAdjust(true)
                                        )
                                    {
                                        EnterStartControl++;
                                        //检查到死区调节自动调节到空值，需要从开始重新计算不可达时间
                                        _TargetUnreachedTick = Environment.TickCount;
                                    }
                                    else
                                        this.IsTargetUnreachableInPressureDropWithS2Enough = true;
                                }
                            }
                            else // 压力已越过目标值，仍无法调谐到目标值
                            {
                                // Overshoot case. After the same one-time dead-band retry, a
                                // positive target raises DropWithPositive and any other target
                                // raises RiseWithNegative.
                                if (EnterStartControl == 1 &&
                                        Math.Abs(execParams.Pressure_kPa - execParams.Target_kPa) < deadBandAdjust &&
                                        GasControlBoard.Commands.SetDeadBandAdjust(true)
                                        )
                                {
                                    EnterStartControl++;
                                    //检查到死区调节自动调节到空值，需要从开始重新计算不可达时间
                                    _TargetUnreachedTick = Environment.TickCount;
                                }
                                else
                                    if (execParams.Target_kPa > 0) IsTargetUnreachableInPressureDropWithPositive = true;
                                    else IsTargetUnreachableInPressureRiseWithNegative = true;
                            }
                        }
                    }
                }
                else
                {
                    // Back inside tolerance, only the clock is reset; latched unreachable flags
                    // remain.
                    _IsTargetUnreachedStart = false;
                }
            }
            else
            {
                // Outside active unstable control, the unstable timer is disarmed and all
                // unreachable flags are cleared.
                if (_IsControlUnstableCheckStart)
                {
                    StopUnstableTimer();
                }

                _IsTargetUnreachedStart = false;

                this.IsTargetUnreachableInPressureRiseWithS1Enough = false;
                this.IsTargetUnreachableInPressureRiseWithS1NotEnough = false;
                this.IsTargetUnreachableInPressureDropWithS2NotEnough = false;
                this.IsTargetUnreachableInPressureDropWithS2Enough = false;
                this.IsTargetUnreachableInPressureDropWithPositive = false;
                this.IsTargetUnreachableInPressureRiseWithNegative = false;
            }

            /**********判断放气不可达**********/
            bool bIsVentByVentPathUnreachable = false;
            bool bIsVentByVacuumSourceUnreachable = false;
            // Venting aims at zero gauge pressure, and it is judged only while the vent has not
            // stabilised.
            if (execParams.CtrlStatus == ControllerRunningStatus.Vent && !execParams.VentStable)
            {
                // Target is 0
                double toleranceOfTarget = this.Option.ZeroTargetToleranceOfFS_Vent * execParams.RangeSpan_kPa + 0.5;
                if (execParams.PType == PressureType.Gauge && toleranceOfTarget < 2)
                {
                    toleranceOfTarget = 2;  // min value for toleranceOfTarget
                }
                double pressureChangedValue = this.Option.PressureChangedValueOfFS_Vent * execParams.RangeSpan_kPa;
                if (Math.Abs(execParams.Pressure_kPa_G - 0) > toleranceOfTarget)
                {
                    // Above the vent pressure, slow change is blamed on the vent path; at or below
                    // it, on the vacuum source. Both use the vent slew rate in the same min() rule
                    // as control.
                    bool bIsNegativePressureDirection = execParams.Pressure_kPa_G > execParams.VentPressure_kPa_G;
                    if (bIsNegativePressureDirection)
                    {
                        double pressureChangedRate = execParams.VentRatekPaPerSeconds * Option.PressureChangedTimeSeconds * Option.ControlSlewRateRatio;
                        double rate = Math.Min(pressureChangedRate, pressureChangedValue);
                        double pressureChangedVal = execParams.Calculator.CalculatePeaktoPeakPressurekPa((int)Option.PressureChangedTimeSeconds, ControllerRunningStatus.Vent);
                        if (pressureChangedVal < rate)
                        {
                            bIsVentByVentPathUnreachable = true;
                        }
                    }
                    else
                    {
                        double pressureChangedRate = execParams.VentRatekPaPerSeconds * Option.PressureChangedTimeSeconds * Option.ControlSlewRateRatio;
                        double rate = Math.Min(pressureChangedRate, pressureChangedValue);
                        double pressureChangedVal = execParams.Calculator.CalculatePeaktoPeakPressurekPa((int)Option.PressureChangedTimeSeconds, ControllerRunningStatus.Vent);
                        if (pressureChangedVal < rate)
                        {
                            bIsVentByVacuumSourceUnreachable = true;
                        }
                    }
                }
            }
            // The two vent flags are set exclusively. Without either condition both are cleared
            // and the vent timer is disarmed.
            if (bIsVentByVentPathUnreachable || bIsVentByVacuumSourceUnreachable)
            {
                if (bIsVentByVentPathUnreachable)
                {
                    this.IsVentAbnormal_PressureDropSlow = true;
                    this.IsVentAbnormal_VentValveAbnormal = false;
                }
                else
                {
                    this.IsVentAbnormal_PressureDropSlow = false;
                    this.IsVentAbnormal_VentValveAbnormal = true;
                }
            }
            else
            {
                this.IsVentAbnormal_PressureDropSlow = false;
                StopVentUnderVentPressureTimer();
                this.IsVentAbnormal_VentValveAbnormal = false;
            }

            // The protection timer is armed once on the first unreachable verdict and left running
            // while verdicts continue: 1800 s by default. Any call without a verdict disarms it
            // and clears IsTargetUnreachedProtection.
            if (bIsTargetUnreachable)
            {
                if (!_IsTargetUnreachedProtectionStart) StartTargetUnreachedProtectionTimer((int)(Option.TargetUnreachedProtection_CheckSeconds * 1e3));
            }
            else
            {
                if (_IsTargetUnreachedProtectionStart) StopTargetUnreachedProtectionTimer();
            }


            /**********判断目标超压**********/

            bool bIsTargetOverPressure = false;

            // The overpressure check runs only while controlling and not on a control-start call.
            if (execParams.CtrlStatus == ControllerRunningStatus.Control && !isControlChanged)
            {
                //判断出气阀关闭后压力是否有上升的趋势
                double pressureChangedValue = this.Option.TargetOverPressure_PressureRisedValue_OfFS * execParams.RangeSpan_kPa;

                // The threshold is target + 1 % of span + 0.1 kPa; a 1000 kPa span allows up to
                // 10.1 kPa above target.
                if (execParams.Pressure_kPa > execParams.Target_kPa + GetTargetOverPressure_Delta__kPa(execParams.RangeSpan_kPa))
                {
                    // The check waits 5 s after control start, then asks the calculator whether
                    // pressure kept rising over that window by the span-based amount, 0.05 kPa for
                    // a 1000 kPa span.
                    if (tickOfControlWithSameStatus >= Option.TargetOverPressure_PressureRiseCheckSeconds * 1e3)
                    {
                        if (execParams.Calculator.IsLastPressureContinuousRise(Option.TargetOverPressure_PressureRiseCheckSeconds, pressureChangedValue))
                        {
                            TargetOverPressure_kPa = execParams.Pressure_kPa;
                            bIsTargetOverPressure = true;
                        }
                    }
                }
            }

            this.IsTargetOverPressure = bIsTargetOverPressure;

            #region 判断是否有过压

            if (XMath.IsGreater(execParams.PSupply_kPa_G, execParams.SupplySourceUpperLimit_kPa))
                this.IsSupplyOverPressure = true;
            else
                this.IsSupplyOverPressure = false;

            #endregion

            // Stored last, so the next call and the timer callbacks see this sample.
            this._LastExecParams = execParams;
        }

        /// <summary>
        /// One percent of the span plus a fixed 0.1 kPa; a 200 kPa span gives 2.1 kPa.
        /// </summary>
        private double GetTargetOverPressure_Delta__kPa(double rangeSpan_kPa)
        {
            double rvalue = rangeSpan_kPa * 0.01 + 0.1; //RangeSpan Of 1%;
            return rvalue;
        }

        /// <summary>
        /// Negative delays become -1, which leaves the timer disarmed. Period -1 makes it fire at
        /// most once per start.
        /// </summary>
        protected void StartUnstableTimer(int dueTimeMilliseconds)
        {
            if (_UnstableTimer == null)
            {
                _UnstableTimer = new System.Threading.Timer(UnstableTimer_Tick);
            }
            this.IsControlUnstableWithSupplyEnough = false;
            this.IsControlUnstableWithS1NotEnough = false;
            this.IsControlUnstableWithS2NotEnough = false;

            if (dueTimeMilliseconds < 0) dueTimeMilliseconds = -1;
            _UnstableTimer.Change(dueTimeMilliseconds, -1);
            _IsControlUnstableCheckStart = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread against the last snapshot. A zero gauge target matches
        /// neither supply case. Without a supply cause, a first-time dead-band retry is tried and
        /// the timer is stopped; otherwise SupplyEnough is raised.
        /// </summary>
        private void UnstableTimer_Tick(object state)
        {
            if (_LastExecParams != null)
            {
                if (_LastExecParams.Target_kPa_G > 0 && !_LastExecParams.IsPositiveSupplyEnough)
                    IsControlUnstableWithS1NotEnough = true;
                else if (_LastExecParams.Target_kPa_G < 0 && !_LastExecParams.IsVacuumSupplyEnough)
                    IsControlUnstableWithS2NotEnough = true;
            }
            if (!IsControlUnstableWithS1NotEnough && !IsControlUnstableWithS2NotEnough)
            {
                if (EnterStartControl == 1 && GasControlBoard.Commands.SetDeadBandAdjust(true))
                {
                    EnterStartControl++;
                    StopUnstableTimer();
                }
                else
                    this.IsControlUnstableWithSupplyEnough = true;
            }
        }

        /// <summary>
        /// Clears all three unstable flags and disarms the timer. The null check covers the case
        /// where the timer was never created.
        /// </summary>
        protected void StopUnstableTimer()
        {
            this.IsControlUnstableWithSupplyEnough = false;
            this.IsControlUnstableWithS1NotEnough = false;
            this.IsControlUnstableWithS2NotEnough = false;

            _UnstableTimer?.Change(-1, -1);

            _IsControlUnstableCheckStart = false;
        }

        /// <summary>
        /// Same arming pattern as the unstable timer; the flag is cleared until the callback fires.
        /// </summary>
        private void StartTargetUnreachedProtectionTimer(int checkTimeMilliseconds)
        {
            if (_TargetUnreachedProtectionTimer == null)
            {
                _TargetUnreachedProtectionTimer = new System.Threading.Timer(TargetUnreachedProtectionTimer_Tick);
            }

            this.IsTargetUnreachedProtection = false;

            if (checkTimeMilliseconds < 0) checkTimeMilliseconds = -1;
            _TargetUnreachedProtectionTimer.Change(checkTimeMilliseconds, -1);
            _IsTargetUnreachedProtectionStart = true;
        }

        private void StopTargetUnreachedProtectionTimer()
        {
            this.IsTargetUnreachedProtection = false;

            _TargetUnreachedProtectionTimer?.Change(-1, -1);

            _IsTargetUnreachedProtectionStart = false;
        }

        private void TargetUnreachedProtectionTimer_Tick(object state)
        {
            this.IsTargetUnreachedProtection = true;
        }

        /// <summary>
        /// Same one-shot pattern; its callback marks the vent valve as abnormal.
        /// </summary>
        protected void StartVentUnderVentPressureTimer(int dueTimeMilliseconds)
        {
            if (_VentUnderVentPressureTimer == null)
            {
                _VentUnderVentPressureTimer = new System.Threading.Timer(VentUnderVentPressureTimer_Tick);
            }

            if (dueTimeMilliseconds < 0) dueTimeMilliseconds = -1;
            _VentUnderVentPressureTimer.Change(dueTimeMilliseconds, -1);
            _IsVentUnderVentPressureTimerStart = true;
        }


        private void VentUnderVentPressureTimer_Tick(object state)
        {
            this.IsVentAbnormal_VentValveAbnormal = true;
        }

        /// <summary>
        /// Disarms the vent timer if it was created.
        /// </summary>
        protected void StopVentUnderVentPressureTimer()
        {
            _VentUnderVentPressureTimer?.Change(-1, -1);
            _IsVentUnderVentPressureTimerStart = false;
        }
        #endregion

        #region Classes
        /// <summary>
        /// One snapshot per Execute call. The plain Target and Pressure keep reported values, while
        /// the _G variants are gauge-converted in Gauge mode.
        /// </summary>
        protected class IntExecuteParams
        {
            public PressureChangeRateCalculator Calculator { get; set; }

            public ControllerRunningStatus CtrlStatus { get; set; }

            public PressureType PType { get; set; }

            public float Target_kPa { get; set; }

            public float Target_kPa_G { get; set; }

            public float Pressure_kPa { get; set; }

            public float Pressure_kPa_G { get; set; }

            public float BPMPressure_kPa_Abs { get; set; }

            public bool IsPositiveSupplyEnough { get; set; }

            public bool IsVacuumSupplyEnough { get; set; }

            public double RangeSpan_kPa { get; set; }

            public PressueRangeLevel RangeLevel { get; set; }

            public bool ControlStable { get; set; }

            public bool VentStable { get; set; }

            public double StabilityValue_kPa { get; set; }

            public double SlewRatekPaPerSeconds { get; set; }

            public double VentPressure_kPa_G { get; set; }

            public double VentRatekPaPerSeconds { get; set; }

            /// <summary>
            /// 当前表压源压力
            /// </summary>
            public float PSupply_kPa_G { get; set; }

            /// <summary>
            /// 正压源压力上限
            /// </summary>
            public double SupplySourceUpperLimit_kPa { get; set; } = 0;

            /// <summary>
            /// 当前负压源压力
            /// </summary>
            public float VSupply_kPa_G { get; set; }

            /// <summary>
            /// 源压状态
            /// </summary>
            public PressureSourceState? SupplySourceState { get; set; }
        }
        #endregion
    }
}

/*
 * Checks a liquid control board's live state on each call and raises diagnostic flags. The flags
 * cover control that stays unsettled near the target, a target the pressure cannot reach while
 * rising or falling, and pressure that keeps climbing well above the target. Execute copies the
 * board's readings and settings into an IntExecuteParams snapshot and passes it to
 * InternalExecute. InternalExecute compares that snapshot with the status, target and slew rate
 * remembered from the previous call. The same instance must therefore be reused and called
 * repeatedly, because durations are measured from a tick stored when control starts. The
 * instability flag is raised later by a one-shot timer, not inside the call.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.Common.Enum;
using System;
using System.Threading;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    internal class LiquidBoardLiveDiagnosis
    {
        public bool IsControlUnstable { get; protected set; }

        /// <summary>
        /// These three flags latch. Inside the control branch they are only ever set to true, and
        /// they return to false only when that branch is not taken, such as when the status leaves
        /// Control or the board reports stable control.
        /// </summary>
        public bool IsTargetUnreachableInPressureRiseWithPinNoEnough { get; protected set; }
        public bool IsTargetUnreachableInPressureRiseWithPinEnough { get; protected set; }
        public bool IsTargetUnreachableInPressureDrop { get; protected set; }

        /// <summary>
        /// Recomputed on every call, whereas TargetOverPressure_kPa keeps the pressure of the last
        /// detection and is not reset when the flag clears.
        /// </summary>
        public bool IsTargetOverPressure { get; protected set; }
        public double TargetOverPressure_kPa { get; protected set; }

        public LiquidBoardLiveDiagnosisOption Option { get; protected set; }
        public float PressureChangedkPaForControlUnstable { get; protected set; }

        private float _LastTarget = float.NaN;
        private float _LastPressure = float.NaN;
        /// <summary>
        /// -1 marks that no status has been seen yet; the first call adopts the incoming status, so
        /// it is not counted as a transition into Control.
        /// </summary>
        private ControllerRunningStatus _LastCtrlStatus = (ControllerRunningStatus)(-1);
        private double _LastSlewRatekPaPerSeconds = double.NaN;

        /// <summary>
        /// An Environment.TickCount64 value in milliseconds that the control duration is measured
        /// from. It is reset on entering Control and on a target change, but not on a slew-rate
        /// change.
        /// </summary>
        private long _StartControlTick = 0;

        private Timer _UnstableTimer = null;

        /// <summary>
        /// Keeps the unstable timer from being re-armed on every call while a countdown is pending
        /// or has already fired.
        /// </summary>
        private bool _IsControlUnstableCheckStart = false;

        public LiquidBoardLiveDiagnosis()
        {
            IsControlUnstable = false;
            IsTargetUnreachableInPressureRiseWithPinNoEnough = false;
            IsTargetUnreachableInPressureRiseWithPinEnough = false;
            IsTargetUnreachableInPressureDrop = false;

            Option = new LiquidBoardLiveDiagnosisOption();
        }

        public void Execute(ControlBoard board)
        {
            LiquidControlBoard liquidBoard = board as LiquidControlBoard;
            // Only a LiquidControlBoard is diagnosed; any other board leaves every flag and
            // remembered value unchanged.
            if (liquidBoard == null) return;

            IntExecuteParams piExecParams = new IntExecuteParams();
            piExecParams.Calculator = board.PressureChangeRateCalculator;
            piExecParams.RangeSpan_kPa = board.ControllingFunctionItem.PRange.Span_kPa;
            piExecParams.ControlStable = board.IsControllingStabled;
            piExecParams.VentStable = board.IsVentingStabled;
            piExecParams.StabilityValue_kPa = board.ControllingStability.StabilityValue;

            piExecParams.CtrlStatus = liquidBoard.Livedata.CtrlStatus;
            piExecParams.Target_kPa = liquidBoard.Livedata.Target;
            piExecParams.Pressure_kPa = liquidBoard.Livedata.Pressure;
            piExecParams.IsPinPressureEnough = liquidBoard.Livedata.Exception.IsPinPressureEnough;
            piExecParams.SlewRatekPaPerSeconds = liquidBoard.ControlSettingParams.ControlSlewRateOption.SlewRate_kPa_sec_ForInternalCalc;
            InternalExecute(piExecParams);
        }

        protected void InternalExecute(IntExecuteParams execParams)
        {
            bool calcStarted = false;
            long controlRunningDurationMS = 0;

            // calcStarted marks a call on which control has just started or restarted, and the
            // over-pressure check further down is skipped for that call.
            if (_LastCtrlStatus == (ControllerRunningStatus)(-1)) _LastCtrlStatus = execParams.CtrlStatus;
            if (_LastCtrlStatus != execParams.CtrlStatus)
            {
                _LastCtrlStatus = execParams.CtrlStatus;
                if (execParams.CtrlStatus == ControllerRunningStatus.Control)
                {
                    calcStarted = true;
                    _StartControlTick = Environment.TickCount64;
                }
            }
            else if (execParams.CtrlStatus == ControllerRunningStatus.Control)
            {
                if (!execParams.Target_kPa.IsEqual(_LastTarget))
                {
                    calcStarted = true;
                    _StartControlTick = Environment.TickCount64;
                }
                // A change in slew rate alone restarts the calculation without resetting the start
                // tick, so the control duration keeps counting.
                if (!calcStarted && !execParams.SlewRatekPaPerSeconds.IsEqual(_LastSlewRatekPaPerSeconds))
                {
                    calcStarted = true;
                }
            }

            if (execParams.CtrlStatus == ControllerRunningStatus.Control)
            {
                controlRunningDurationMS = Environment.TickCount64 - _StartControlTick;
            }

            // The reach and instability checks need three things: Control status, unstable
            // control, and a clear bit 0 in the value from
            // LiquidControlBoard.Instance.GetExpanderInfo(). Otherwise the else branch stops the
            // timer and clears the reach flags.
            if (execParams.CtrlStatus == ControllerRunningStatus.Control &&
                    !execParams.ControlStable &&
                    (LiquidControlBoard.Instance.GetExpanderInfo() & 0x01) == 0)
            {
                if (!_IsControlUnstableCheckStart)
                {
                    // The timer is armed only once the pressure is within TimesOfStability times
                    // the stability value of the target. With defaults, a stability of 0.5 kPa
                    // gives a 5 kPa band. At 1 kPa/s, 5 / 1 = 5 s is below the 60 s standard time,
                    // so the due time is 60 x 1000 x 5 = 300000 ms.
                    double benchmark = execParams.StabilityValue_kPa * this.Option.TimesOfStability;
                    if (Math.Abs(execParams.Pressure_kPa - execParams.Target_kPa) <= benchmark)
                    {
                        double testTimeSeconds = Math.Max(this.Option.StandardTimeSeconds, benchmark / execParams.SlewRatekPaPerSeconds);
                        StartUnstableTimer((int)(testTimeSeconds * 1000 * this.Option.TimesOfStandardTime));
                    }
                }
                // The reach checks begin only after control has run for
                // PressureChangingTimeSeconds, which is 60 s by default.
                bool pressureChangingDurationOk = controlRunningDurationMS >= this.Option.PressureChangingTimeSeconds * 1000;
                if (pressureChangingDurationOk && execParams.Pressure_kPa < execParams.Target_kPa - this.Option.PressureLessThanTarget_KPa) //要加压，但实际压力很小
                {
                    // The expected change over the window is half the slew rate times the window,
                    // capped at PressureChangedValue_kPa. For example, 2 kPa/s x 60 s x 0.5 = 60
                    // kPa, capped to 50 kPa. If the calculator's CalculatePeaktoPeakPressurekPa
                    // result for the last 60 s is below 50 kPa, a flag is raised, chosen by
                    // whether PIN pressure is enough.
                    double pressure1 = execParams.SlewRatekPaPerSeconds * this.Option.PressureChangingTimeSeconds * this.Option.ControlSlewRateRatio;
                    double pressure2 = Math.Min(pressure1, this.Option.PressureChangedValue_kPa);
                    double pressure3 = execParams.Calculator.CalculatePeaktoPeakPressurekPa((int)this.Option.PressureChangingTimeSeconds, ControllerRunningStatus.Control);
                    if (pressure3 < pressure2)
                    {
                        if (execParams.IsPinPressureEnough)
                        {
                            IsTargetUnreachableInPressureRiseWithPinEnough = true;
                        }
                        else
                        {
                            IsTargetUnreachableInPressureRiseWithPinNoEnough = true;
                        }
                    }
                }
                else if (pressureChangingDurationOk && execParams.Pressure_kPa > execParams.Target_kPa + this.Option.PressureMoreThanTarget_KPa) //要减压，但实际压力很大
                {
                    // The same expected-change test as the rise branch, applied when pressure is
                    // more than PressureMoreThanTarget_KPa (50 kPa by default) above the target.
                    double pressure1 = execParams.SlewRatekPaPerSeconds * this.Option.PressureChangingTimeSeconds * this.Option.ControlSlewRateRatio;
                    double pressure2 = Math.Min(pressure1, this.Option.PressureChangedValue_kPa);
                    double pressure3 = execParams.Calculator.CalculatePeaktoPeakPressurekPa((int)this.Option.PressureChangingTimeSeconds, ControllerRunningStatus.Control);
                    if (pressure3 < pressure2)
                    {
                        IsTargetUnreachableInPressureDrop = true;
                    }
                }
            }
            else
            {
                // Stopping also clears IsControlUnstable, so a fired timer's result does not
                // outlast the unstable phase.
                if (_IsControlUnstableCheckStart) { StopUnstableTimer(); }
                IsTargetUnreachableInPressureRiseWithPinEnough = false;
                IsTargetUnreachableInPressureRiseWithPinNoEnough = false;
                IsTargetUnreachableInPressureDrop = false;
            }

            bool isTargetOverPressure = false;
            if (execParams.CtrlStatus == ControllerRunningStatus.Control && !calcStarted)
            {
                double targetOverPressurePressureRisedValue;
                // The rise threshold passed to the calculator shrinks as the overshoot grows. For
                // a 10000 kPa span, an overshoot above 3000 kPa gives 0.5 kPa. An overshoot of
                // 2000 kPa gives a ratio of 0.0275 - 0.015 = 0.0125, so 0.0125 x 0.01 x 10000 =
                // 1.25 kPa. Smaller overshoots use 0.0002 x span = 2 kPa.
                if (execParams.Pressure_kPa > (execParams.Target_kPa + 3000))
                {
                    targetOverPressurePressureRisedValue = 0.00005 * execParams.RangeSpan_kPa;
                }
                else if (execParams.Pressure_kPa > (execParams.Target_kPa + this.Option.TargetOverPressure_Delta__kPa))
                {
                    float pressureRisedFromTarget_kPa = execParams.Pressure_kPa - execParams.Target_kPa;
                    double ratio = -0.0000075 * pressureRisedFromTarget_kPa + 0.0275;
                    // The clamps hold the ratio between 0.005 and 0.02; the linear formula reaches
                    // these ends at 3000 kPa and 1000 kPa of overshoot.
                    if (ratio < 0.0050) ratio = 0.005D;
                    if (ratio > 0.02000) ratio = 0.02D;
                    targetOverPressurePressureRisedValue = (ratio * 0.01 * execParams.RangeSpan_kPa);
                }
                else
                {
                    targetOverPressurePressureRisedValue = 0.0002 * execParams.RangeSpan_kPa;
                }

                // Over-pressure needs a margin above the target of 5 % of the target, but never
                // less than 1000 kPa. A 30000 kPa target needs 1500 kPa, while a 10000 kPa target
                // still needs 1000 kPa.
                double targetOverPressureDelta_kPa = execParams.Target_kPa * 0.05;
                if (targetOverPressureDelta_kPa < 1000.0)
                {
                    targetOverPressureDelta_kPa = 1000;
                }

                // The flag also needs at least TargetOverPressure_PressureRiseCheckSeconds (5 s by
                // default) of control. IsLastPressureContinuousRise must also return true for that
                // window with the threshold computed above.
                if (execParams.Pressure_kPa > (execParams.Target_kPa + targetOverPressureDelta_kPa) &&
                    (controlRunningDurationMS >= this.Option.TargetOverPressure_PressureRiseCheckSeconds * 1000) &&
                    execParams.Calculator.IsLastPressureContinuousRise(this.Option.TargetOverPressure_PressureRiseCheckSeconds, targetOverPressurePressureRisedValue))
                {
                    this.TargetOverPressure_kPa = execParams.Pressure_kPa;
                    isTargetOverPressure = true; //对于背压大系统，维持正压并不需要持续补气，此时仍需补气
                }
            }

            // Assigned on every call, so the flag drops as soon as any condition fails or control
            // restarts.
            this.IsTargetOverPressure = isTargetOverPressure;

            _LastTarget = execParams.Target_kPa;
            _LastPressure = execParams.Pressure_kPa;
            _LastSlewRatekPaPerSeconds = execParams.SlewRatekPaPerSeconds;
        }

        /// <summary>
        /// Creates the timer on first use and arms it as one-shot. A negative due time becomes -1,
        /// which leaves the timer disabled but still marks the check as started.
        /// </summary>
        protected void StartUnstableTimer(int dueTimeMilliseconds)
        {
            if (_UnstableTimer == null)
            {
                _UnstableTimer = new Timer(UnstableTimer_Tick);
            }
            this.IsControlUnstable = false;
            if (dueTimeMilliseconds < 0) dueTimeMilliseconds = -1;
            _UnstableTimer.Change(dueTimeMilliseconds, Timeout.Infinite);
            _IsControlUnstableCheckStart = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so IsControlUnstable can change between two calls of
        /// Execute.
        /// </summary>
        void UnstableTimer_Tick(object state)
        {
            this.IsControlUnstable = true;
        }

        protected void StopUnstableTimer()
        {
            this.IsControlUnstable = false;
            if (_UnstableTimer != null)
            {
                _UnstableTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            _IsControlUnstableCheckStart = false;
        }

        /// <summary>
        /// A snapshot of board values for one InternalExecute call. RangeSpan_kPa scales the
        /// over-pressure rise thresholds and StabilityValue_kPa sets the band for the unstable
        /// timer.
        /// </summary>
        protected class IntExecuteParams
        {
            public PressureChangeRateCalculator Calculator { get; set; }

            public ControllerRunningStatus CtrlStatus { get; set; }

            public float Target_kPa { get; set; }

            public float Pressure_kPa { get; set; }

            public bool IsPinPressureEnough { get; set; }

            /// <summary>
            /// 通过代码控制上升压力斜率的预期值
            /// </summary>
            public double SlewRatekPaPerSeconds { get; set; }

            public double RangeSpan_kPa { get; set; }

            public bool ControlStable { get; set; }

            public bool VentStable { get; set; }

            public double StabilityValue_kPa { get; set; }
        }
    }

}

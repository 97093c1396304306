/*
 * Holds the thresholds and timings that LiquidBoardLiveDiagnosis reads on each call; a changed
 * value takes effect on the next call.
 */
namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    public class LiquidBoardLiveDiagnosisOption
    {
        public double TimesOfStability { get => _TimesOfStability; set => _TimesOfStability = value; }
        public double StandardTimeSeconds { get => _StandardTimeSeconds; set => _StandardTimeSeconds = value; }
        public double TimesOfStandardTime { get => _TimesOfStandardTime; set => _TimesOfStandardTime = value; }
        public double PressureLessThanTarget_KPa { get => _PressureLessThanTarget_kPa; set => _PressureLessThanTarget_kPa = value; }
        public double PressureMoreThanTarget_KPa { get => _PressureMoreThanTarget_kPa; set => _PressureMoreThanTarget_kPa = value; }
        public double PressureChangingTimeSeconds { get => _PressureChangingTimeSeconds; set => _PressureChangingTimeSeconds = value; }
        public double PressureChangedValue_kPa { get => _PressureChangedValue_kPa; set => _PressureChangedValue_kPa = value; }
        public double ControlSlewRateRatio { get => _ControlSlewRateRatio; set => _ControlSlewRateRatio = value; }

        /// <summary>
        /// The band around the target, as a multiple of the stability value, inside which the
        /// unstable timer is armed.
        /// </summary>
        double _TimesOfStability = 10.0;
        double _StandardTimeSeconds = 60;
        /// <summary>
        /// The unstable timeout is the larger of 60 s and band / slew rate, multiplied by 5.
        /// </summary>
        double _TimesOfStandardTime = 5.0;
        /// <summary>
        /// The reach checks apply when pressure is 100 kPa below or 50 kPa above the target.
        /// </summary>
        double _PressureLessThanTarget_kPa = 100.0;
        double _PressureMoreThanTarget_kPa = 50.0;
        /// <summary>
        /// A 60 s observation window; the expected change over it is half the slew rate times the
        /// window, capped at 50 kPa.
        /// </summary>
        double _PressureChangingTimeSeconds = 60.0;
        double _PressureChangedValue_kPa = 50.0;
        double _ControlSlewRateRatio = 0.5;

        /// <summary>
        /// 控制压力比达到的目标压力高多少(kPa)才算超压
        /// </summary>
        public float TargetOverPressure_Delta__kPa { get; set; } = 1000f;
        /// <summary>
        /// 出现校准点超压后，为避免对校准结果造成影响，连续采集多久(秒)的压力(该周期后将对压力变化进行判断)，从而计算压力变化量
        /// </summary>
        public int TargetOverPressure_PressureRiseCheckSeconds { get; set; } = 5;
        /// <summary>
        /// 压力在最近周期内的总变化量(kPa)与满量程的比值，小于该值即可确认压力已不再变化
        /// </summary>
        public double TargetOverPressure_PressureRisedValue_OfFS { get; set; } = 0.00005; //满量程的万分之0.5
    }
}

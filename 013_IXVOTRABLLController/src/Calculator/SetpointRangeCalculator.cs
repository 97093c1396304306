/*
 * Works out the span a setpoint may take for a measured pressure range. The module's LRV and URV
 * are widened by 5 percent in CalculateOriginRangeWithModuleRange, clamped to the pump's Standard
 * supply ability, then, when SetpointLimits is enabled, narrowed by the user limits. The public
 * CalculateSetpointRange converts the range into the requested type and unit when they differ and
 * passes it to the private overload. That overload returns a SetpointRangeInfo holding the limited
 * and unlimited bounds plus the alarm limits.
 */
using IXVOTRA.BLL.Controller.Calculator;
using System;
using Obdalio.Business;
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Calculator
{
    public static class SetpointRangeCalculator
    {
        /// <summary>
        /// Widening factor: 1.05 - 1 = 0.05 of a span or value is added beyond each module end.
        /// </summary>
        public const double SetpointRange_Limit_Ratio = 1.05;

        /// <summary>
        /// Reuses pRange when its absolute or non-absolute type and its unit already match;
        /// otherwise converts into a new TPressureRange with TPressureRange.Update, keeping
        /// pRange.Digits.
        /// </summary>
        public static SetpointRangeInfo CalculateSetpointRange(PressureSupplyAbilityCalculator pressureSupplyAbilityCalculator,
                                                               TPressureRange pRange, PressureType pType, PressureUnit pUnit,
                                                               double atmosphere_kPa_abs, SetpointLimits setpointLimits)
        {
            TPressureRange measuredPrange = pRange;
            if ((pRange.PType == PressureType.Absolute && pType != PressureType.Absolute) ||
                (pRange.PType != PressureType.Absolute && pType == PressureType.Absolute) ||
                pRange.Unit != pUnit)
            {
                measuredPrange = new TPressureRange();
                TPressureRange.Update(measuredPrange, pRange, pType, pUnit, pRange.Digits);
            }

            return CalculateSetpointRange(pressureSupplyAbilityCalculator, measuredPrange, atmosphere_kPa_abs, setpointLimits);
        }

        /// <summary>
        /// Bounds are worked at pRange.Decimals: the widened module range is rounded, then clamped
        /// into [pmin, pmax]. That clamped pair is reported as the bounds without setpoint limits
        /// and is the start for the limited ones.
        /// </summary>
        private static SetpointRangeInfo CalculateSetpointRange(PressureSupplyAbilityCalculator pressureSupplyAbilityCalculator,
                                                                TPressureRange pRange,
                                                                double atmosphere_kPa_abs, SetpointLimits setpointLimits)
        {
            int digit = pRange.Decimals;
            PressureUnit pUnit = pRange.PUnit;
            PressureType pType = pRange.PType;
            var res = CalculateOriginRangeWithModuleRange(pType, pRange.LRV, pRange.URV, pRange.PUnit);
            double lrv_withoutSetpointUp_ = Math.Round(res.Item1, digit);
            double urv_withoutSetpointDown_ = Math.Round(res.Item2, digit);
            
            double pmin, pmax;
            // Standard calc type in this range's unit and type, so pmin and pmax compare directly
            // with the widened bounds.
            pressureSupplyAbilityCalculator.GetPressureSupplyAbility(PressureSupplyAbilityCalcType.Standard, pUnit, pType, atmosphere_kPa_abs, out pmin, out pmax);
            if (pmin > pmax)
            {
                var temp = pmin;
                pmin = pmax;
                pmax = temp;
            }

            pmin = XMath.Ceiling(pmin, digit);
            pmax = XMath.Floor(pmax, digit);

            // Lower bound is the larger of widened LRV and pmin, e.g. widened -5 with pmin 0 gives
            // 0; the upper bound below is the smaller of widened URV and pmax.
            double lrv_ = lrv_withoutSetpointUp_ > pmin ? lrv_withoutSetpointUp_ : pmin;
            lrv_withoutSetpointUp_ = lrv_;
            double lrv = lrv_;

            double urv_ = urv_withoutSetpointDown_ < pmax ? urv_withoutSetpointDown_ : pmax;
            urv_withoutSetpointDown_ = urv_;
            double urv = urv_;

            // Infinite alarm limits stand when setpoint limits are absent or disabled.
            double alarmLrv = double.NegativeInfinity;
            double alarmUrv = double.PositiveInfinity;

            // Null or disabled limits leave lrv and urv equal to the unlimited bounds.
            if (setpointLimits != null && setpointLimits.Enabled)
            {
                var limits = setpointLimits.GetSetpointLimits(pType, pUnit, digit);

                //< Setpoint에 걸리는 하한을 검사해야 됨.
                if (XMath.IsLessEqual(limits.Lrv, urv_withoutSetpointDown_))
                {
                    // A user lower limit can raise the bound but never drop it below the clamped
                    // one: with clamped 0, a limit of 10 gives 10 and -3 gives 0.
                    lrv = limits.Lrv < lrv_withoutSetpointUp_ ? lrv_withoutSetpointUp_ : limits.Lrv;
                }

                //< Setpoint에 걸리는 상한을 검사해야 됨
                if (XMath.IsGreaterEqual(limits.Urv, lrv_withoutSetpointUp_))
                {
                    // The user upper limit can only lower the bound, mirroring the LRV rule.
                    urv = limits.Urv > urv_withoutSetpointDown_ ? urv_withoutSetpointDown_ : limits.Urv;
                }

                alarmLrv = limits.AlarmLrv;
                alarmUrv = limits.AlarmUrv;
            }

            return new SetpointRangeInfo(pType, pUnit, digit, lrv, urv, lrv_withoutSetpointUp_, urv_withoutSetpointDown_, alarmLrv, alarmUrv);
        }

        /// <summary>
        /// Widens each module end and returns both in pUnit. Absolute: lower drops by 5 percent of
        /// the span, floored at 0, and upper rises by 5 percent of the span, capped at 1000 kPa;
        /// e.g. 0 to 200 kPa abs gives 0 and 210. Non-absolute ends are handled by sign below.
        /// </summary>
        public static (double withoutSetpointUp, double withoutSetpointDonw) CalculateOriginRangeWithModuleRange(PressureType pType, double lrv, double urv, PressureUnit pUnit)
        {
            double lrv_withoutSetpointUp_ = double.NaN;
            double urv_withoutSetpointDown_ = double.NaN;
            double lrv_kpa = double.NaN;
            double urv_kpa = double.NaN;

            double moduleLrv_kPaA = PressureUnit.ConverttoKPa(lrv, pUnit);
            double moduleUrv_kPaA = PressureUnit.ConverttoKPa(urv, pUnit);
            // Absolute value, so the span stays positive even if lrv and urv arrive in reverse
            // order.
            double rangekPa = Math.Abs(moduleUrv_kPaA - moduleLrv_kPaA); //< 모듈의 측정범위(시작점에서 끝으로)

            //< 압력의 종류와 자로의 전체 길이를 통해 Setpoint의 LRV와 URV범위를 계산한다.
            if (pType == PressureType.Absolute)
            {
                //< LRV(작다), 모듈의 LRV를 기준으로 가변되어야 한다.
                double deltaOfLrvMinus = rangekPa * (SetpointRange_Limit_Ratio - 1);
                lrv_kpa = moduleLrv_kPaA - deltaOfLrvMinus;
                if (lrv_kpa < 0) //< Negative인 경우
                {
                    lrv_kpa = 0;
                }
                lrv_withoutSetpointUp_ = PressureUnit.ConvertFromKPa(lrv_kpa, pUnit);

                //< URV(크), 모듈의 URV를 기준으로 가변되어야 한다.
                double deltaOfUrvPlus = rangekPa * (SetpointRange_Limit_Ratio - 1);
                // The upward margin is capped, e.g. a 30000 kPa span adds 1000 kPa, not 1500.
                const double deltaOfUrvPlusMax = 1000;
                if (deltaOfUrvPlus > deltaOfUrvPlusMax)
                    deltaOfUrvPlus = deltaOfUrvPlusMax;
                urv_kpa = moduleUrv_kPaA + deltaOfUrvPlus;
                urv_withoutSetpointDown_ = PressureUnit.ConvertFromKPa(urv_kpa, pUnit);
            }
            else
            {
                // A positive gauge LRV widens as in the absolute case; a negative one is scaled by
                // 1.05 in pUnit, e.g. -100 becomes -105; zero stays 0.
                if (moduleLrv_kPaA > 0)
                {
                    //< LRV(작다), 모듈의 LRV를 기준으로 가변되어야 한다.
                    double deltaOfLrvMinus = rangekPa * (SetpointRange_Limit_Ratio - 1);
                    lrv_kpa = moduleLrv_kPaA - deltaOfLrvMinus;
                    if (lrv_kpa < 0)
                    {
                        lrv_kpa = 0;
                    }
                    lrv_withoutSetpointUp_ = PressureUnit.ConvertFromKPa(lrv_kpa, pUnit);
                }
                else if (moduleLrv_kPaA < 0)
                {
                    lrv_withoutSetpointUp_ = lrv * SetpointRange_Limit_Ratio;
                }
                else
                {
                    lrv_kpa = 0;
                    lrv_withoutSetpointUp_ = PressureUnit.ConvertFromKPa(lrv_kpa, pUnit);
                }

                // A positive gauge URV rises by 5 percent of the URV itself, not the span, capped
                // at 1000 kPa; e.g. 500 kPa gives 525.
                if (moduleUrv_kPaA > 0)
                {
                    //< URV(크다), 모듈의 URV를 기준으로 가변되어야 한다.
                    double deltaOfUrvPlus = moduleUrv_kPaA * (SetpointRange_Limit_Ratio - 1);
                    const double deltaOfUrvPlusMax = 1000;
                    if (deltaOfUrvPlus > deltaOfUrvPlusMax)
                        deltaOfUrvPlus = deltaOfUrvPlusMax;

                    urv_kpa = moduleUrv_kPaA + deltaOfUrvPlus;
                    urv_withoutSetpointDown_ = PressureUnit.ConvertFromKPa(urv_kpa, pUnit);
                }
                else if (moduleUrv_kPaA < 0)
                {
                    //< URV(크다), 범위길이의 5%만큼 올리되 0을 넘지 않도록 한다.
                    double rangeDelta = Math.Abs(urv - lrv);
                    // Negative URV rises by 5 percent of the span in pUnit, capped at 0; e.g. lrv
                    // -100 and urv -10 give -10 + 4.5 = -5.5.
                    urv_withoutSetpointDown_ = urv + rangeDelta * (SetpointRange_Limit_Ratio - 1);

                    if (urv_withoutSetpointDown_ > 0.0) urv_withoutSetpointDown_ = 0;
                }
                else
                {
                    // A zero URV is lifted to 5 percent of the LRV magnitude, e.g. LRV -100 kPa
                    // gives URV 5 kPa.
                    double rateDelta = Math.Abs(moduleLrv_kPaA); //< 모듈의 LRV 기준.
                    urv_kpa = rateDelta * (SetpointRange_Limit_Ratio - 1);
                    urv_withoutSetpointDown_ = PressureUnit.ConvertFromKPa(urv_kpa, pUnit);
                }
            }

            return (lrv_withoutSetpointUp_, urv_withoutSetpointDown_);
        }

        /// <summary>
        /// Limited bounds, bounds before setpoint limits, alarm limits, and the type, unit and
        /// decimals they are expressed in.
        /// </summary>
        public struct SetpointRangeInfo
        {
            public PressureType PType { get; set; }
            public PressureUnit PUnit { get; set; }
            public int Decimals { get; private set; }
            public double Lrv { get; set; }
            public double Urv { get; set; }
            public double LrvWithoutSetpointLimit { get; set; }
            public double UrvWithouSetpointLimit { get; set; }
            public double Alarm_Lrv { get; set; }
            public double Alarm_Urv { get; set; }
            /// <summary>
            /// Adds ".a" to the unit name when an absolute pressure is shown in a gauge-type unit;
            /// the next property does the same for the communication name.
            /// </summary>
            public string PressureUnitName => (PType == PressureType.Absolute && PUnit.PUnitType == PressureUnitType.Gauge) ? string.Format("{0}.a", PUnit.Name) : PUnit.Name;
            public string PressureUnitCommunicationText => (PType == PressureType.Absolute && PUnit.PUnitType == PressureUnitType.Gauge) ? string.Format("{0}.a", PUnit.CommunicationName) : PUnit.CommunicationName;

            public SetpointRangeInfo(PressureType pType, PressureUnit pUnit, int decimals, double lrv, double urv, double lrv_NoSetpointLimit, double urv_NoSetpointLimit, double alarm_lrv, double alarm_urv)
            {
                PType = pType;
                PUnit = pUnit;
                Decimals = decimals;
                Lrv = lrv;
                Urv = urv;
                LrvWithoutSetpointLimit = lrv_NoSetpointLimit;
                UrvWithouSetpointLimit = urv_NoSetpointLimit;
                Alarm_Lrv = alarm_lrv;
                Alarm_Urv = alarm_urv;
            }
        }
    }
}

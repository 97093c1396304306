/*
 * Turns the pump's absolute vacuum and high-pressure abilities in kPa into a lower and upper
 * supply bound in the requested unit and pressure type. GetPressureSupplyAbility picks liquid or
 * gas rules from IsLiquidBoard. Both start the outputs at NaN and return false at once for a null
 * unit or a pressure type whose value is -1. They fill the bounds for the Standard, Extend or
 * Norminal calc type, swap them if lower came out above upper, and return false for any other calc
 * type. Gauge upper bounds always subtract a fixed 100 kPa from the high ability.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Calculator
{
    /// <summary>
    /// 압력 공급 능력 계산활 때 안의 값을 보정할 이유가 없으면 이 클래스를 인스턴싱 하지 마시오.
    /// </summary>
    public class PressureSupplyAbilityCalculator
    {
        /// <summary>
        /// Read only by the Standard calc type, where it sets the lower bound.
        /// </summary>
        public double InternalpumpVacuumabilityAbs_kPa { get; private set; }
        /// <summary>
        /// Every calc type takes the upper bound from this value.
        /// </summary>
        public double InternalpumpHighabilityAbs_kPa { get; private set; }
        
        /// <summary>
        /// true면 LiquidBoard, false면 GasBoard 계산방식을 따름
        /// </summary>
        public bool IsLiquidBoard { get; private set; }

        /// <summary>
        /// Stores the abilities as given; no order check is made here, since the calculation
        /// methods swap the bounds if lower exceeds upper.
        /// </summary>
        public PressureSupplyAbilityCalculator(bool isLiquidBoard, double internalpumpVacuumabilityAbs_kPa, double internalpumpHighabilityAbs_kPa)
        {
            IsLiquidBoard = isLiquidBoard;
            InternalpumpVacuumabilityAbs_kPa = internalpumpVacuumabilityAbs_kPa;
            InternalpumpHighabilityAbs_kPa = internalpumpHighabilityAbs_kPa;
        }

        /// <summary>
        /// Outputs are in targetUnit and are NaN whenever the result is false.
        /// </summary>
        public bool GetPressureSupplyAbility(PressureSupplyAbilityCalcType pumpAbilityCalcType, PressureUnit targetUnit, PressureType targetPType,
                                             double atmosphere_kPa_abs, out double pumpAbilityLower, out double pumpAbilityUpper)
        {
            if (IsLiquidBoard) return InternalGetPressureSupplyAbilityForLiquid(pumpAbilityCalcType, targetUnit, targetPType, atmosphere_kPa_abs, out pumpAbilityLower, out pumpAbilityUpper);
            else return InternalGetPressureSupplyAbilityForGas(pumpAbilityCalcType, targetUnit, targetPType, atmosphere_kPa_abs, out pumpAbilityLower, out pumpAbilityUpper);
        }

        private bool InternalGetPressureSupplyAbilityForGas(PressureSupplyAbilityCalcType pumpAbilityCalcType, PressureUnit targetUnit, PressureType targetPType, 
                                                            double atmosphere_kPa, out double pressureSupplyAbilityLower, out double pressureSupplyAbilityUpper)
        {
            // Set first so both early returns and an unknown calc type leave NaN, and the swap
            // test, false for NaN, leaves them alone.
            pressureSupplyAbilityLower = pressureSupplyAbilityUpper = double.NaN;

            // A pressure type stored as -1 is refused before any conversion.
            if (targetUnit is null || (int)targetPType == -1) return false;

            bool isSupported = true;
            switch (pumpAbilityCalcType)
            {
                case PressureSupplyAbilityCalcType.Standard:
                    if (targetPType == PressureType.Absolute)
                    {
                        pressureSupplyAbilityLower = PressureUnit.ConvertFromKPa(InternalpumpVacuumabilityAbs_kPa, targetUnit);
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        // Standard gauge lower is the vacuum ability's offset from 100 kPa, scaled
                        // by the actual atmosphere. E.g. 20 kPa abs with atmosphere 101.3 gives
                        // 101.3 * (20 - 100) / 100 = -81.04 kPa gauge, while the upper uses a
                        // fixed 100, so 300 kPa abs gives 200.
                        pressureSupplyAbilityLower = PressureUnit.ConvertFromKPa(atmosphere_kPa * (InternalpumpVacuumabilityAbs_kPa - 100) / 100, targetUnit);
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                case PressureSupplyAbilityCalcType.Extend:
                    if (targetPType == PressureType.Absolute)
                    {
                        // The absolute lower is set to 0.0 directly, without ConvertFromKPa.
                        pressureSupplyAbilityLower = 0.0;
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        // Extend gauge lower is full vacuum at the supplied atmosphere, e.g.
                        // -101.3 kPa.
                        pressureSupplyAbilityLower = PressureUnit.ConvertFromKPa(-atmosphere_kPa, targetUnit);
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                case PressureSupplyAbilityCalcType.Norminal:
                    if (targetPType == PressureType.Absolute)
                    {
                        pressureSupplyAbilityLower = 0.0;
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        // Norminal gauge lower ignores atmosphere and uses a fixed -100 kPa.
                        pressureSupplyAbilityLower = PressureUnit.ConvertFromKPa(0 - 100, targetUnit);
                        pressureSupplyAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                default: isSupported = false; break;
            }

            // Keeps lower <= upper, e.g. Standard absolute with vacuum ability 150 and high
            // ability 120 returns 120 and 150.
            if (pressureSupplyAbilityLower > pressureSupplyAbilityUpper)
            {
                var temp = pressureSupplyAbilityLower;
                pressureSupplyAbilityLower = pressureSupplyAbilityUpper;
                pressureSupplyAbilityUpper = temp;
            }
            // False only for an unrecognised calc type.
            return isSupported;
        }

        /// <summary>
        /// Same as the gas version, except that the Extend and Norminal lower bounds stay at
        /// atmosphere (0 gauge, 100 kPa abs) instead of going into vacuum.
        /// </summary>
        private bool InternalGetPressureSupplyAbilityForLiquid(PressureSupplyAbilityCalcType pumpAbilityCalcType, PressureUnit targetUnit, PressureType targetPType,
                                                               double atmosphere_kPa, out double pumpAbilityLower, out double pumpAbilityUpper)
        {
            // As in the gas version, NaN stays in the outputs on every false return.
            pumpAbilityLower = pumpAbilityUpper = double.NaN;

            if (targetUnit is null || (int)targetPType == -1) return false;

            bool isSupported = true;
            switch (pumpAbilityCalcType)
            {
                case PressureSupplyAbilityCalcType.Standard:
                    if (targetPType == PressureType.Absolute)
                    {
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(InternalpumpVacuumabilityAbs_kPa, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        // Standard bounds use the same formulas as the gas version.
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(atmosphere_kPa * (InternalpumpVacuumabilityAbs_kPa - 100) / 100, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                case PressureSupplyAbilityCalcType.Extend:
                    if (targetPType == PressureType.Absolute)
                    {
                        // 100 kPa abs, atmosphere, is the lower bound in place of vacuum.
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(100, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(0, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                case PressureSupplyAbilityCalcType.Norminal:
                    if (targetPType == PressureType.Absolute)
                    {
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(100, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa(InternalpumpHighabilityAbs_kPa, targetUnit);
                    }
                    else
                    {
                        pumpAbilityLower = PressureUnit.ConvertFromKPa(0, targetUnit);
                        pumpAbilityUpper = PressureUnit.ConvertFromKPa((InternalpumpHighabilityAbs_kPa - 100), targetUnit);
                    }
                    break;
                default: isSupported = false; break;
            }

            // Same swap as the gas version so lower <= upper.
            if (pumpAbilityLower > pumpAbilityUpper)
            {
                var temp = pumpAbilityLower;
                pumpAbilityLower = pumpAbilityUpper;
                pumpAbilityUpper = temp;
            }
            return isSupported;
        }
    }
}

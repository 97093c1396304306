/*
 * Records the open and closed switching points of a pressure switch test. ActionValue always
 * refers to whichever of the two was set most recently. Reset puts all three back to empty values.
 * SwitchActionValue is an immutable holder, where an empty value has NaN pressures and no range;
 * its GetDecimals works out the display precision for a requested type and unit.
 */
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.Controller.Board
{
    public class SwitchActionData
    {
        /// <summary>
        /// All three start as empty values rather than null, so callers can read them before any
        /// set without a null check.
        /// </summary>
        public SwitchActionValue OpenValue { get; private set; } = new SwitchActionValue();

        public SwitchActionValue ClosedValue { get; private set; } = new SwitchActionValue();

        public SwitchActionValue ActionValue { get; private set; } = new SwitchActionValue();

        public SwitchActionData() { }

        public void SetOpenValue(PressureType pType, SwitchingValueType switchingValueType, double open_kPa, double open_kPa_org, TPressureRange pRange)
        {
            this.OpenValue = new SwitchActionValue(open_kPa, open_kPa_org, switchingValueType, pType, pRange);
            // ActionValue points at the same instance as OpenValue, so calling SetClosedValue
            // afterwards switches it to the closed point.
            this.ActionValue = this.OpenValue;
        }

        public void SetClosedValue(PressureType pType, SwitchingValueType switchingValueType, double closed_kPa, double closed_kPa_org, TPressureRange pRange)
        {
            this.ClosedValue = new SwitchActionValue(closed_kPa, closed_kPa_org, switchingValueType, pType, pRange);
            this.ActionValue = this.ClosedValue;
        }

        /// <summary>
        /// Fresh empty instances, so ActionValue no longer shares an instance with OpenValue or
        /// ClosedValue.
        /// </summary>
        public void Reset()
        {
            this.OpenValue = new SwitchActionValue();
            this.ClosedValue = new SwitchActionValue();
            this.ActionValue = new SwitchActionValue();
        }
    }

    public class SwitchActionValue
    {
        /// <summary>
        /// 用于TCP
        /// </summary>
        public double Value_kPa { get; private set; } = double.NaN;

        /// <summary>
        /// 用于显示
        /// </summary>
        public double Value_kPa_Org { get; private set; } = double.NaN;

        public SwitchingValueType SwitchingValueType { get; private set; } = SwitchingValueType.Pressure_kPa;

        public PressureType PType { get; private set; } = PressureType.Gauge;

        public TPressureRange PRange { get; private set; } = null;

        public SwitchActionValue() { }

        public SwitchActionValue(double value_kPa, double value_kPa_Org, SwitchingValueType switchingValueType, PressureType pType, TPressureRange pRange)
        {
            this.Value_kPa = value_kPa;
            this.Value_kPa_Org = value_kPa_Org;
            this.SwitchingValueType = switchingValueType;

            this.PType = pType;
            this.PRange = pRange;
        }

        /// <summary>
        /// Returns 0 when there is no range, which is always the case for an empty value.
        /// </summary>
        public int GetDecimals(PressureType pType, PressureUnit pUnit)
        {
            if (this.PRange == null)
                return 0;

            // Update is applied to a new TPressureRange built from PRange rather than to PRange
            // itself, and it keeps the current Digits while changing the type and unit.
            TPressureRange pRange = new TPressureRange(this.PRange);
            pRange.Update(pRange, pType, pUnit, pRange.Digits);

            return pRange.Decimals;
        }
    }
}

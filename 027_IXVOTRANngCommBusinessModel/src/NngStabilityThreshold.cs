namespace IXVOTRA.NngComm.BusinessModel
{
    /// <summary>
    /// Limits a user may set for the custom stability criterion; the value limits are in the unit
    /// named by StabilityValueUnitId/Text.
    /// </summary>
    public class NngCustomStabilityThreshold
    {
        public double StabilityValueInPercentLower { get; set; }
        public double StabilityValueInPercentUpper { get; set; }
        public double StabilityValueLower { get; set; }
        public double StabilityValueUpper { get; set; }
        public int StabilityValueUnitId { get; set; }
        public string StabilityValueUnitText { get; set; }
        public int StabilitySecondLower { get; set; }
        public int StabilitySeccondUpper { get; set; }
    }

    /// <summary>
    /// Limits of the slew rate, per second, in the unit named by PressureUnitId/Text.
    /// </summary>
    public class NngSlewRateThreshold
    {
        public double SlewRateLower { get; set; }
        public double SlewRateUpper { get; set; }
        public int PressureUnitId { get; set; }
        public string PressureUnitText { get; set; }
    }

    /// <summary>
    /// Stability criterion of one control mode: the band (in UnitText) held for StabilitySecond.
    /// </summary>
    public class NngStabilitySetting
    {
        public double StabilityValueInPercent { get; set; }
        public int StabilitySecond { get; set; }
        public string UnitText { get; set; }
    }
}

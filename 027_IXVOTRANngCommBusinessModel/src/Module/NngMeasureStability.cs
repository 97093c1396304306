/*
 * Holds the stability settings for one range: an enabled flag, a value in both percent and
 * absolute form with the separate IsStabilityValueInPercent flag, a unit, and a time. Nothing here
 * keeps the two values consistent.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngMeasureStability
{
    public bool Enabled { get; set; } = false;
    public string? RangeId { get; set; }
    public bool IsStabilityValueInPercent { get; set; }
    public double StabilityValueInPercent { get; set; }
    public double StabilityValue { get; set; }
    public string? StabilityValueText { get; set; }
    public int StabilityUnitId { get; set; }
    public string? StabilityUnitText { get; set; }
    public int StabilityTime { get; set; }
}

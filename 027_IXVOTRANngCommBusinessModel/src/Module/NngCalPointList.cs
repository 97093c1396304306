/*
 * Holds a dated list of reference and calibrated value pairs with a unit text, and an IsOK flag
 * that defaults to false.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngCalPointList
{
    public bool IsOK { get; set; }
    public string CalDate { get; set; } = "";
    public string UnitText { get; set; } = "";
    public List<NngCalPoint> PointList { get; set; } = new();
}

/// <summary>
/// Unset values read "--", not empty or null.
/// </summary>
public class NngCalPoint
{
    public string RefValue { get; set; } = "--";
    public string CalValue { get; set; } = "--";
}

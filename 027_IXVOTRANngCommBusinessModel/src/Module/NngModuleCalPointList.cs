/*
 * Holds Low and High values, a unit text defaulting to "KPa", an IsOK flag and a list of points as
 * strings.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngModuleCalPointList
{
    public bool IsOK { get; set; }
    public double Low { get; set; }
    public double High { get; set; }
    public string UnitText { get; set; } = "KPa";
    public List<string> PointList = new List<string>();
}

/*
 * Carries calibration settings for one module: index, role, multi-range flag, Stability defaulting
 * to 0.005 and StabilitySecond defaulting to 15.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngCalModule
{
    public int ModuleIndex { get; set; }
    public CalibrationRole Role { get; set; } 
    public bool IsMultiRange { get; set; } = false;
    public double Stability { get; set; } =0.005;
    public int StabilitySecond { get; set; } = 15;
    public bool IsSinglePointCal = false;
}

/*
 * Pairs a module index and calibration role with a calibration point count and a multi-range flag
 * that defaults to false.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngCalPointCount
{
    public int ModuleIndex { get; set; }
    public CalibrationRole Role { get; set; }
    public int CalPointCount { get; set; }
    public bool IsMultiRange { get; set; } = false;
}

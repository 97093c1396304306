/*
 * Describes writing one calibration point for a module and role: its index, the total point count,
 * and the reference and calibrated values as strings.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module
{
    public class NngWritePoint
    {
        public int ModuleIndex { get; set; }
        public CalibrationRole Role { get; set; }
        public int PointsCount { get; set; }
        public int PointIndex { get; set; }

        public string? RefValue { get; set; }
        public string? CalValue { get; set; }
        public bool IsMultiRange { get; set; } = false;
    }
}

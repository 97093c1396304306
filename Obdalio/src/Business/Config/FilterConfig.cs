using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business.Config
{
    /// <summary>
    /// Settings of a range's software filter (see <see cref="Filter"/>).
    /// </summary>
    public class FilterConfig
    {
        public bool Enable { get; set; }

        public FilterType FilterType { get; set; } = FilterType.Delta;

        /// <summary>a step larger than this (in MaxDeltaUnit) passes the filter at once; NaN = never</summary>
        public double MaxDelta { get; set; } = double.NaN;

        public Unit MaxDeltaUnit { get; set; } = PressureUnit.kPa;

        public double FirstOrderFilterFactor { get; set; } = 1;

        public float FilterTimeSeconds { get; set; } = 2;
    }
}

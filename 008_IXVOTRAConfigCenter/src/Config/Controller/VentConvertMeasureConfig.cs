/*
 * Holds an Enable flag that is off by default and DwellSeconds, which defaults to 120.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.ConfigCenter.Config.Controller
{
    public class VentConvertMeasureConfig
    {
        public bool Enable { get; set; } = false;

        public int DwellSeconds { get; set; } = 120;
    }
}

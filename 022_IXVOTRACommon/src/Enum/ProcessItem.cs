/*
 * Three process items, implicitly 0 to 2; CalibrationAuto is the default value.
 */
namespace IXVOTRA.Common.Enum
{
    public enum ProcessItem
    {
        CalibrationAuto,
        CalibrationSourceModule,
        Exhaust
    }
}

/*
 * Three pressure-source states, implicitly 0 to 2; Enough is the default value.
 */
namespace IXVOTRA.Common.Enum
{
    public enum PressureSourceState
    {
        Enough,
        Insufficient,
        Overpressure
    }
}

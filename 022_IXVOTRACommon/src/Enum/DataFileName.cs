/*
 * Names data files; its only member, Accumulator, is 0 and so also the default value.
 */
namespace IXVOTRA.Common.Enum
{
    public enum DataFileName
    {
        Accumulator = 0
    }
}

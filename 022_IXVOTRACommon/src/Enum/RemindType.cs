/*
 * Reminder kinds: FixedDateTime is 0 and the default, Period is 1.
 */
namespace IXVOTRA.Common.Enum
{
    public enum RemindType
    {
        FixedDateTime,
        Period,
    }
}

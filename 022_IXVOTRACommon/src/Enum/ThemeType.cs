/*
 * Themes with explicit values; None is 0, so default(ThemeType) means None.
 */
namespace IXVOTRA.Common.Enum
{
    public enum ThemeType
    {
        None = 0,
        Dark = 1,
        Light = 2
    }
}

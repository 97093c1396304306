namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// None is 0 and means no theme is chosen. Dark is 1 and Light is 2.
    /// </summary>
    public enum ThemeType
    {
        None = 0,
        Dark = 1,
        Light = 2,
        // names the other parts use: aliases of the members above, and further states
        DarkTheme = Dark,
        DarkModel = Dark,
        Night = Dark,
        LightTheme = Light,
        White = Light,
        Day = Light,
        Blue = 3,
        Common = 4
    }
}

namespace IXVOTRA.Remote.Instruction.DPI
{
    /// <summary>
    /// REM -- Running On PC  Remote
    /// LOC -- Running On LOCAL
    /// </summary>
    public enum DisplayMode
    {
        LOC = 0,
        REM = 1
    }

    /// <summary>
    /// Numeric output format codes; the names must stay "N" plus the digit because they are looked
    /// up by number.
    /// </summary>
    public enum NotationCode
    {
        N0 = 0,
        N1 = 1,
        N2 = 2,
        N3 = 3,
        N4 = 4,
        N5 = 5, 
        N6 = 6,
        N7 = 7,
        N8 = 8
    }


    /// <summary>
    /// Which value is reported: the measured pressure, the set-point, or the front-panel reading.
    /// </summary>
    public enum DataSelect
    {
        CurrentPressure = 0,
        CurrentSet_Point = 1,
        ReadingOnFrontPanel = 2,
    }



}

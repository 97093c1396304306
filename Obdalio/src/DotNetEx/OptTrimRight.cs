namespace Obdalio.DotNetEx
{
    /// <summary>Whether formatting drops trailing zeros after the decimal point.</summary>
    public enum OptTrimRight
    {
        False = 0,
        True = 1,
    }
}

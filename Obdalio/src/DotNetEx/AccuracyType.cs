namespace Obdalio.DotNetEx
{
    /// <summary>How a value is cut to the decimals shown.</summary>
    public enum AccuracyType
    {
        /// <summary>Away from zero: 1.231 at 2 decimals gives 1.24, -1.231 gives -1.24.</summary>
        RoundUp = 0,
    }
}

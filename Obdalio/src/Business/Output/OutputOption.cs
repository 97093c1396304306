namespace Obdalio.Business.Output
{
    /// <summary>
    /// Settling criterion handed to <see cref="IOutputable.StartOutput"/>: the value must stay within
    /// ±Stability (single side) for StabilityTimeSeconds.
    /// </summary>
    public class OutputOption
    {
        public double Stability { get; set; }

        public int StabilityTimeSeconds { get; set; }
    }
}

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Progress and outcome of the accumulator check. The range flags are true when the pressure
    /// is outside that range.
    /// </summary>
    public class NngCheckAccumulatoResult
    {
        public double AccumulatoValue { get; set; }
        public string UnitText { get; set; }
        public bool FrontDoorIsOpen { get; set; }
        public bool IsFinish { get; set; }
        public bool IsSuccess { get; set; }
        public bool OverInflationRange { get; set; }
        public bool OverWorkRange { get; set; }
        public int Progress { get; set; }
    }
}

namespace IXVOTRA.NngComm.BusinessModel
{
    /// <summary>
    /// The two supply pressure modules of a gas controller (S1 positive, S2 vacuum); the range
    /// values are in the controller's pressure unit.
    /// </summary>
    public class NngGasSourcePMs
    {
        public bool S1Online { get; set; }
        public string S1SN { get; set; }
        public string S1Version { get; set; }
        public string S1RangeText { get; set; }
        public double S1RangeLrv { get; set; }
        public double S1RangeUrv { get; set; }
        public bool S2Online { get; set; }
        public string S2SN { get; set; }
        public string S2Version { get; set; }
        public string S2RangeText { get; set; }
        public double S2RangeLrv { get; set; }
        public double S2RangeUrv { get; set; }
    }
}

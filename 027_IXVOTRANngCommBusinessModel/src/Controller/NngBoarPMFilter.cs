/*
 * Filter settings that default to enabled, 2 seconds, and bounds of 1 and 20.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngBoarPMFilter
    {
        public bool Enable { get; set; } = true;
        public int Seconds { get; set; } = 2;
        public int SecondsLower { get; set; } = 1;
        public int SecondsUpper { get; set; } = 20;
    }
}

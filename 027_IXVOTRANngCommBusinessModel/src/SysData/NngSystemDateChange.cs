/*
 * Pairs an old and a new date; neither has an initializer, so both start null.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData
{
    public class NngSystemDateChange
    {
        public NngSystemDate OldSystemDate { get; set; }
        public NngSystemDate NewSystemDate { get; set; }
    }
}

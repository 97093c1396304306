/*
 * Reports an operation's state: finish and success flags plus integer progress.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngAuxiliaryLiquidSuctionResut
    {
        public bool IsFinish { get; set; }
        public bool IsSuccess { get; set; }
        public int Progress { get; set; }
    }
}

/*
 * Bundles auto-step options with their point collection; options start null, points start empty.
 */
namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngAutoStepSettting
    {
        public NngAutoStepOption AutoStepOption { get; set; }

        public NngAutoStepPointCollections AutoStepPoints = new NngAutoStepPointCollections();
    }
}

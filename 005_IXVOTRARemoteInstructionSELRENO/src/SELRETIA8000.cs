/*
 * Model 8000 variant that adds no behaviour: session start and end both call through to
 * SelreTiaCommonCommandBase unchanged.
 */
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.SELRENO
{
    class SELRETIA8000 : SelreTiaCommonCommandBase
    {
        public override void InitializeSelreno(SCPI scpi)
        {
            base.InitializeSelreno(scpi);
        }
        public override void UnInitializeSelreno()
        {
            base.UnInitializeSelreno();
        }
    }
}

/*
 * Model 6000 variant with no setup of its own: starting and ending a session both pass straight to
 * SelreTiaCommonCommandBase.
 */
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.SELRENO
{
    class SELRETIA6000 : SelreTiaCommonCommandBase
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

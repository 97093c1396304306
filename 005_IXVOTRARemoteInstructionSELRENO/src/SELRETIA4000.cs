using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.SELRENO
{
    /// <summary>
    /// Model 4000 variant; the whole command set comes from SelreTiaCommonCommandBase.
    /// </summary>
    class SELRETIA4000 : SelreTiaCommonCommandBase
    {
        public override void InitializeSelreno(SCPI scpi)
        {
            // No model-specific setup is needed when a session starts; the base registers the
            // shared commands.
            base.InitializeSelreno(scpi);
        }
        public override void UnInitializeSelreno()
        {
            base.UnInitializeSelreno();
        }
    }
}

using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.SELRENO
{
    /// <summary>
    /// Owns one SCPI engine with the SELRENO command set; the 6000 model is used whatever the name.
    /// </summary>
    public class SelrenoInstruction : IInstruction
    {
        private SCPI _SCPIEntity = null;

        private SelreTiaCommonCommandBase _Model = null;

        public void Initialize(string name)
        {
            if (_SCPIEntity == null)
            {
                _SCPIEntity = new SCPI();
                _Model = new SELRETIA6000();
                _Model.InitializeSelreno(_SCPIEntity);
                _SCPIEntity.Initialize();
            }
        }

        public void Uninitialize()
        {
            // The model clears its commands and stops the engine.
            _Model?.UnInitializeSelreno();
            _SCPIEntity = null;
        }

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol((requests) =>
            {
                _SCPIEntity?.WriteToRequestQueue(requests);
            });
        }
    }
}

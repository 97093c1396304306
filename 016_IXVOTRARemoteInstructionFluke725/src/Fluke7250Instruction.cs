/*
 * Exposes the Fluke 7250 SCPI command set as a remote instruction. Initialize builds the engine
 * with the common commands if none exists, CreateProtocol passes each framed batch of requests to
 * it, and Uninitialize releases it.
 */
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.Fluke7250
{
    /// <summary>
    /// Owns one SCPI engine with the Fluke 7250 command set.
    /// </summary>
    public class Fluke7250Instruction : IInstruction
    {
        private SCPI _SCPIEntity = null;

        public void Initialize(string name)
        {
            // A repeated Initialize keeps the existing engine, and the commands are registered
            // before the engine's own Initialize.
            if (_SCPIEntity == null)
            {
                _SCPIEntity = new SCPI();
                SCPICommonCommand.Initialize(_SCPIEntity);
                _SCPIEntity.Initialize();
            }
        }

        public void Uninitialize()
        {
            _SCPIEntity?.Unitialize();
            _SCPIEntity = null;
        }

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol((requests) =>
            {
                // Once Uninitialize has nulled the field, requests arriving here are dropped.
                _SCPIEntity?.WriteToRequestQueue(requests);
            });
        }
    }
}

/*
 * Manages one SCPI engine built on demand. Initialize creates it and registers the common commands
 * on the first call only; Uninitialize tears it down and clears it. Each protocol made by
 * CreateProtocol looks the engine up at the moment requests arrive, so requests reach the current
 * engine and are dropped while there is none.
 */
using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi;

namespace IXVOTRA.Remote.Instruction.FLUKE6270
{
    /// <summary>
    /// Owns one SCPI engine with the Fluke 6270A command set.
    /// </summary>
    public class Fluke6270Instruction : IInstruction
    {
        private SCPI _SCPIEntity = null;

        public void Initialize(string name)
        {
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
                _SCPIEntity?.WriteToRequestQueue(requests);
            });
        }
    }
}

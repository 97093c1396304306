/*
 * Exposes the PPC command set as a remote instruction. Initialize builds a Processor with the
 * common commands if none exists, CreateProtocol queues each framed request to it one at a time,
 * and Uninitialize releases it.
 */
using Obdalio.Comm.Server;
using PPC.Protocol;

namespace IXVOTRA.Remote.Instruction.PPC
{
    /// <summary>
    /// Owns one PPC Processor; requests framed by the protocol are queued to it.
    /// </summary>
    public class PPCInstruction : IInstruction
    {
        private Processor _Entity = null;

        public void Initialize(string name)
        {
            if (_Entity == null)
            {
                _Entity = new Processor();
                PPCCommonCommmand.Initialize(_Entity);
                _Entity.Initialize();
            }
        }

        public void Uninitialize()
        {
            _Entity?.Unitialize();
            _Entity = null;
        }

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol((requests) =>
            {
                // Requests arriving after Uninitialize are dropped, since the field is then null.
                foreach (var request in requests)
                    _Entity?.WriteToCommandQueue(request);
            });
        }
    }
}

/*
 * Connects the DPI command set to the server. Initialize creates and starts one Processor, reuses
 * it on repeated calls, and rebuilds the command table. CreateProtocol returns a parser whose
 * dispatcher pushes each batch of parsed requests into that Processor's command queue.
 */
using IXVOTRA.Remote.Instruction.DPI;
using IXVOTRA.Remote.Instruction.DPI.Commands;
using Obdalio.Comm.Client;
using Obdalio.Comm.Server;

namespace IXVOTRA.Remote.Instruction.DPI520
{
    public class DPIInstruction : IInstruction
    {
        public Processor Entity {
            get => _Entity;
            private set => _Entity = value;
        }

        private Processor _Entity = null;

        public void Initialize(string name)
        {
            if (_Entity == null)
            {
                _Entity = new Processor();
                _Entity.Initialize();
            }
            IXVOTRA.Remote.Instruction.DPI.Commands.CommandCollection.Initialize();
        }

        public void Uninitialize()
        {
            _Entity?.Unitialize();
            _Entity = null;
        }


        public IProtocol CreateProtocol()
        {
            return new DPIAsciiProtocol((requests) =>
            {
                // After Uninitialize, this null check drops incoming requests instead of throwing.
                _Entity?.WriteToCommandQueue(requests);
            });
        }

    }
}

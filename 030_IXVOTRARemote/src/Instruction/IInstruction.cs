using Obdalio.Comm.Server;

namespace IXVOTRA.Remote.Instruction
{
    /// <summary>
    /// An instruction set: local SCPI or a plug-in DLL named in the instruction list. Initialize is
    /// called with the list name before CreateProtocol; Uninitialize releases it when another set
    /// takes over.
    /// </summary>
    public interface IInstruction
    {
        void Initialize(string name);

        void Uninitialize();

        IProtocol CreateProtocol();
    }
}

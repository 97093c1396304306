using System.IO;
using System.Reflection;
using IXVOTRA.DataCenter;

namespace IXVOTRA.Remote.Instruction
{
    /// <summary>
    /// An instruction set in use: its list name, the DLL it came from and its instance.
    /// </summary>
    public class InstructionInfo
    {
        public string Name { get; }

        public string DllPath { get; }

        public IInstruction Instruction { get; }

        public InstructionInfo(string name, string dllPath, IInstruction instruction)
        {
            Name = name;
            DllPath = dllPath;
            Instruction = instruction;
        }

        /// <summary>
        /// Loads the plug-in DLL (a relative path is taken from the program folder) and creates the
        /// first public IInstruction class in it. An empty path or a failure gives null, so the
        /// caller falls back to local SCPI.
        /// </summary>
        public static IInstruction? LoadInstruction(string name, string dllPath)
        {
            if (string.IsNullOrEmpty(dllPath))
                return null;
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);
                Assembly assembly = Assembly.LoadFrom(path);
                Type? type = assembly.GetExportedTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(IInstruction).IsAssignableFrom(t));
                if (type != null)
                    return (IInstruction)Activator.CreateInstance(type);
                ProgramLogHelper.ErrorRemote($"LoadInstruction {name}: no IInstruction in {dllPath}");
            }
            catch (Exception ex)
            {
                ProgramLogHelper.ErrorRemote(ex);
            }
            return null;
        }
    }
}

using Obdalio.Platform.Elsaro.NGIO.IO8;

namespace IXVOTRA.Platform
{
    public static class Helper
    {
        /// <summary>True on the industrial PC: its IO board can be opened.</summary>
        public static bool IsIPCMachine => IO8.Open();
    }
}

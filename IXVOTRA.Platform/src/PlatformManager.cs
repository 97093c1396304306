using System.Reflection;
using Obdalio.Platform.Elsaro.ElsaroRelay;
using Obdalio.Platform.Elsaro.NGIO.IO8;

namespace IXVOTRA.Platform
{
    /// <summary>The industrial PC's hardware as the product uses it: IO drivers, the control board's power.</summary>
    public static class PlatformManager
    {
        /// <summary>The relay that switches the control board's supply.</summary>
        private const int ControllerPowerRelay = 0;

        /// <summary>
        /// Where the hardware framework's assemblies are installed; the environment variable
        /// ELSARO_FRAMEWORK_DIR points elsewhere.
        /// </summary>
        private static string ExternalAssembliesDirectory =>
            Environment.GetEnvironmentVariable("ELSARO_FRAMEWORK_DIR") ?? @"C:\Program Files (x86)\ELSARO\Hi-Safe\elsaroFramework";

        /// <summary>Opens the IO drivers.</summary>
        public static bool Initialize()
        {
            return IO8.Open();
        }

        public static void Unitialize()
        {
            IO8.Close();
        }

        /// <summary>Lets assemblies the program does not ship be loaded from the hardware framework's folder.</summary>
        public static void LoadExternalAssemblies()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string path = Path.Combine(ExternalAssembliesDirectory, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }

        public static bool PowerOnController()
        {
            return Relay.Set(ControllerPowerRelay, true);
        }

        public static bool PowerOffController()
        {
            return Relay.Set(ControllerPowerRelay, false);
        }
    }
}

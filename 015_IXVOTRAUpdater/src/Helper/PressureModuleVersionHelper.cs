using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Obdalio.Core;

namespace IXVOTRA.Updater.Helper
{
    /// <summary>
    /// Pressure module versions: a module's firmware version names its boot loader and hardware
    /// generation; a firmware image carries its version text ("TPM V2.1.0") in its data.
    /// </summary>
    public static class PressureModuleVersionHelper
    {
        private static readonly Regex _VersionPattern = new Regex(@"[A-Z][A-Z0-9-]* V\d+(\.\d+){2,3}");

        /// <summary>
        /// major version 1: the low-power modules' Lierda loader, 2: the CST loader, 3 and later:
        /// the CST loader V2; false for a version without numbers
        /// </summary>
        public static bool GetLoaderModeByVersion(XVersion version, out PressureModuleLoaderMode loaderMode)
        {
            loaderMode = PressureModuleLoaderMode.CSTV2;
            if (!XVersion.IsValid(version))
                return false;
            if (version.Major <= 1)
                loaderMode = PressureModuleLoaderMode.LIERDA;
            else if (version.Major == 2)
                loaderMode = PressureModuleLoaderMode.CST;
            return true;
        }

        /// <summary>the folder under the modules folder holding the images for a loader</summary>
        public static string GetFirmwareDirectoryNameByLoaderMode(PressureModuleLoaderMode loaderMode)
        {
            return loaderMode.ToString();
        }

        /// <summary>the version text in an image (Lierda: TI-TXT, whose data bytes are searched; others: raw), or null</summary>
        public static string? GetVersionFromFile(string path, PressureModuleLoaderMode loaderMode)
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                if (loaderMode == PressureModuleLoaderMode.LIERDA)
                {
                    var lines = Encoding.ASCII.GetString(data).Split('\n').Where(t => !t.StartsWith("@") && !t.StartsWith("q"));
                    data = string.Join(" ", lines).Split(new[] { ' ', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries)
                        .Select(t => System.Convert.ToByte(t, 16)).ToArray();
                }
                Match match = _VersionPattern.Match(Encoding.ASCII.GetString(data));
                return match.Success ? match.Value : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>a module's hardware generation: its firmware's category and major version ("TPM V2")</summary>
        public static XVersion GetHardwareFromFirmware(XVersion firmwareVersion)
        {
            return new XVersion($"{firmwareVersion.Category} V{firmwareVersion.Major}".Trim());
        }
    }
}

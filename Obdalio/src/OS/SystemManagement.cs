using Microsoft.Win32;

namespace Obdalio.OS
{
    /// <summary>Firmware facts of this machine: Windows keeps them in the registry, Linux in sysfs (DMI).</summary>
    public static class SystemManagement
    {
        private const string BiosKey = @"HARDWARE\DESCRIPTION\System\BIOS";

        public static string GetBaseBoardVersion()
        {
            return Shell.IsWindows
                ? Registry.LocalMachine.OpenSubKey(BiosKey)?.GetValue("BaseBoardVersion")?.ToString() ?? string.Empty
                : Shell.ReadText("/sys/class/dmi/id/board_version");
        }

        public static string GetBiosVersion()
        {
            return Shell.IsWindows
                ? Registry.LocalMachine.OpenSubKey(BiosKey)?.GetValue("BIOSVersion")?.ToString() ?? string.Empty
                : Shell.ReadText("/sys/class/dmi/id/bios_version");
        }
    }
}

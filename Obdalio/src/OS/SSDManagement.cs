namespace Obdalio.OS
{
    /// <summary>The machine's disks.</summary>
    public static class SSDManagement
    {
        /// <summary>
        /// (serial number, model) of each disk; false when none can be read. Windows asks wmic,
        /// Linux reads sysfs.
        /// </summary>
        public static bool GetSSDModelName(out List<(string, string)> disks)
        {
            disks = new List<(string, string)>();
            if (Shell.IsWindows)
            {
                // CSV lines: Node,Model,SerialNumber
                if (Shell.Run("wmic", "diskdrive get Model,SerialNumber /format:csv", out string output))
                    foreach (var line in output.Split('\n').Select(l => l.Trim().Split(',')).Where(f => f.Length == 3).Skip(1))
                        disks.Add((line[2].Trim(), line[1].Trim()));
            }
            else if (Directory.Exists("/sys/block"))
            {
                foreach (var disk in Directory.GetDirectories("/sys/block"))
                {
                    string model = Shell.ReadText(Path.Combine(disk, "device", "model"));
                    if (model.Length > 0)
                        disks.Add((Shell.ReadText(Path.Combine(disk, "device", "serial")), model));
                }
            }
            return disks.Count > 0;
        }
    }
}

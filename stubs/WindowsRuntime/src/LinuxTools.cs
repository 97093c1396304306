// Stand-in helper for the Windows Runtime stand-in: runs the Linux tools (nmcli, bluetoothctl) that answer in Windows' place.
using System.Diagnostics;
using System.IO;

namespace Windows
{
    internal static class LinuxTools
    {
        /// <summary>
        /// Runs a tool and gives its exit code and output; a tool that is not installed gives -1 and
        /// no output.
        /// </summary>
        public static (int exitCode, string output) Run(string file, string arguments)
        {
            try
            {
                var psi = new ProcessStartInfo(file, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                using Process process = Process.Start(psi);
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
            catch (Exception)
            {
                return (-1, string.Empty);
            }
        }

        public static string Quote(string value) => "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// The fields of one line of nmcli's terse output, where ':' inside a value is written "\:".
        /// </summary>
        public static string[] SplitTerse(string line)
        {
            var fields = new List<string>();
            var field = new System.Text.StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\' && i + 1 < line.Length)
                    field.Append(line[++i]);
                else if (line[i] == ':')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(line[i]);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        public static string ReadText(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;

        /// <summary>
        /// Network interfaces that are wireless (/sys/class/net/NAME/wireless).
        /// </summary>
        public static IEnumerable<string> WirelessInterfaces()
        {
            if (!Directory.Exists("/sys/class/net"))
                return Array.Empty<string>();
            return Directory.GetDirectories("/sys/class/net")
                .Where(d => Directory.Exists(Path.Combine(d, "wireless")))
                .Select(Path.GetFileName)
                .OrderBy(n => n, StringComparer.Ordinal);
        }
    }
}

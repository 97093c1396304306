/*
 * Keeps the last-used instruction and serial settings in small JSON files under a relative Temp
 * folder. Reads fall back to defaults when a file is missing, empty or malformed, and writes
 * ignore failures; each writer builds JSON text by hand with every value as a string, matching how
 * the reader casts each property to string.
 */
using IXVOTRA.Common;
using System.IO.Ports;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IXVOTRA.Remote
{
    /// <summary>
    /// TempConfigs
    /// </summary>
    internal class TempConfigMgr
    {
        private const string TempDir = "Temp";
        /// <summary>
        /// Paths resolve against the current working directory and use a backslash separator.
        /// </summary>
        private static readonly string LastSerialportCfgFilePath = $"{TempDir}\\Serialport.cfg";
        private static readonly string LastInstructionCfgFilePath = $"{TempDir}\\LastInstruction.cfg";

        public static (string name, string dllName) ReadLastInstructionCfg()
        {
            string name = string.Empty;
            string dllPath = string.Empty;

            try
            {
                string info = CommonMethod.ReadFile(LastInstructionCfgFilePath);
                if (!string.IsNullOrEmpty(info))
                {
                    // Property names are matched case-insensitively, so "name" or "NAME" also
                    // work.
                    var root = JsonNode.Parse(info, new JsonNodeOptions() { PropertyNameCaseInsensitive = true });
                    if (root != null)
                    {
                        // A missing key casts to null, so the result can be null rather than the
                        // empty default.
                        name = (string?)root["Name"]!;
                        dllPath = (string?)root["DllPath"]!;
                    }
                }
            }
            catch (Exception)
            {

            }

            return (name, dllPath);
        }
        public static void WriteLastInstructionCfg(string name, string dllPath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("{");
                // JsonEncodedText escapes quotes and backslashes, so a path C:\x is written as
                // C:\\x and JsonNode reads it back as C:\x.
                sb.AppendLine($"\"Name\":\"{JsonEncodedText.Encode(name ?? string.Empty)}\",");
                sb.AppendLine($"\"DllPath\":\"{JsonEncodedText.Encode(dllPath ?? string.Empty)}\"");
                sb.AppendLine("}");
                CommonMethod.WriteFile(LastInstructionCfgFilePath, sb.ToString());
            }
            catch (Exception)
            {

            }
        }

        public static (int baudrate, int databits, StopBits stopBits, Parity parity) ReadLastSerialportCfg()
        {
            // Defaults used when the file is missing, empty or unparsable: 115200 baud, 8 data
            // bits, one stop bit, no parity.
            int baudrate = 115200;
            int databits = 8;
            StopBits stopBits = StopBits.One;
            Parity parity = Parity.None;

            try
            {
                string info = CommonMethod.ReadFile(LastSerialportCfgFilePath);
                if (!string.IsNullOrEmpty(info))
                {
                    var root = JsonNode.Parse(info, new JsonNodeOptions() { PropertyNameCaseInsensitive = true });
                    if (root != null)
                    {
                        // A failed parse overwrites the default instead of keeping it:
                        // int.TryParse sets 0 and Enum.TryParse sets the zero value, so a missing
                        // "Stopbits" yields StopBits.None, not One.
                        int.TryParse((string?)root["Baudrate"]!, out baudrate);
                        int.TryParse((string?)root["Databits"]!, out databits);
                        Enum.TryParse((string?)root["Stopbits"]!, out stopBits);
                        Enum.TryParse((string?)root["Parity"]!, out parity);
                    }
                }
            }
            catch (Exception)
            {

            }
            return (baudrate, databits, stopBits, parity);
        }

        public static void WriteLastSerialportCfg(int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("{");
                // Numbers are written quoted and enums by name, such as "Stopbits":"One", which
                // Enum.TryParse reads back.
                sb.AppendLine($"\"Baudrate\":\"{baudrate}\",");
                sb.AppendLine($"\"Databits\":\"{databits}\",");
                sb.AppendLine($"\"Stopbits\":\"{stopBits}\",");
                sb.AppendLine($"\"Parity\":\"{parity}\"");
                sb.AppendLine("}");
                CommonMethod.WriteFile(LastSerialportCfgFilePath, sb.ToString());
            }
            catch (Exception)
            {

            }
        }
    }
}

/*
 * Keeps string settings in an INI-style text file: every call rereads the whole file under one
 * lock, and SetValue replaces a key's line, adds it to its section or adds a new section, then
 * writes every line back. Section and key names match ignoring case and surrounding blanks.
 */
namespace Obdalio.IO.Profile
{
    /// <summary>
    /// An INI-style settings file: "[section]" lines, then "key=value" lines. Every SetValue
    /// writes the file back.
    /// </summary>
    public class iProfile
    {
        private readonly string _Path;
        /// <summary>
        /// Serializes the read, change and write of calls made on this object.
        /// </summary>
        private readonly object _Lock = new object();

        public iProfile(string path)
        {
            _Path = path;
        }

        /// <summary>The stored value, or defaultValue when the file, section or key is missing.</summary>
        public string GetValue(string section, string key, string defaultValue)
        {
            lock (_Lock)
            {
                var lines = File.Exists(_Path) ? File.ReadAllLines(_Path) : new string[0];
                int index = FindKey(lines, section, key);
                // The value is all text after the first '=', trimmed, so "a = b=c" gives "b=c".
                return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
        }

        public void SetValue(string section, string key, string value)
        {
            lock (_Lock)
            {
                var lines = (File.Exists(_Path) ? File.ReadAllLines(_Path) : new string[0]).ToList();
                string line = key + "=" + value;
                int index = FindKey(lines, section, key);
                if (index >= 0)
                {
                    lines[index] = line;
                }
                else
                {
                    int start = lines.FindIndex(o => IsSection(o, section));
                    if (start < 0)
                    {
                        // A missing section goes at the end of the file with its header.
                        lines.Add("[" + section + "]");
                        lines.Add(line);
                    }
                    else
                    {
                        // Scans to the next header line, so the key lands after any blank lines
                        // that end the section.
                        int end = start + 1;
                        while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
                        lines.Insert(end, line);
                    }
                }
                string dir = Path.GetDirectoryName(_Path);
                // A bare file name has no directory part, so nothing is created for it.
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllLines(_Path, lines);
            }
        }

        public void SetValue(string section, string key, int value) => SetValue(section, key, value.ToString());

        public void SetValue(string section, string key, bool value) => SetValue(section, key, value.ToString());

        private static bool IsSection(string line, string section)
            => string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Index of the first key=value line for key in the section, or -1; lines before any header
        /// never match, and a repeated section header is searched again.
        /// </summary>
        private static int FindKey(IList<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    inSection = IsSection(line, section);
                }
                else if (inSection && line.Contains('='))
                {
                    if (string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
            }
            return -1;
        }
    }
}

using System;
using System.IO;

namespace OfficeCheck
{
    /// <summary>
    /// Reads values from a Windows .ini file ([Section] lines, then key=value lines).
    /// </summary>
    public class IniFile
    {
        private string m_path;

        public IniFile(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// Returns the key's value in the section, or def when the file, the section or the key
        /// is absent or the value is not a number. Section and key names ignore case.
        /// </summary>
        public int IniReadInt(string section, string key, int def)
        {
            if (!File.Exists(m_path))
            {
                return def;
            }
            string current = null;
            foreach (string raw in File.ReadAllLines(m_path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    int value;
                    return int.TryParse(line.Substring(eq + 1).Trim(), out value) ? value : def;
                }
            }
            return def;
        }
    }
}

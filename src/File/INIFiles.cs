using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FVH.File
{
    /// <summary>
    /// The program's settings in config.ini beside the program, plain INI text read and written
    /// here: [section] lines followed by key=value lines.
    /// </summary>
    public class INIFiles
    {
        private string path;

        public INIFiles()
        {
            path = Path.Combine(Application.StartupPath, "config.ini");
        }

        /// <summary>
        /// Returns defaultValue when the file, the section or the key is missing.
        /// </summary>
        public string GetValueByKey(string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, FindSection(lines, section), key);
            if (index < 0) return defaultValue;
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's value, or adds the key, the section or the file as needed. Every
        /// other line stays as it was.
        /// </summary>
        public void SetValueByKey(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int start = FindSection(lines, section);
            int index = FindKey(lines, start, key);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                else
                {
                    // The new key goes after the section's last key, before the next section.
                    int end = start + 1;
                    while (end < lines.Count && !IsSection(lines[end])) end++;
                    while (end > start + 1 && lines[end - 1].Trim().Length == 0) end--;
                    lines.Insert(end, key + "=" + value);
                }
            }
            System.IO.File.WriteAllLines(path, lines.ToArray());
        }

        private List<string> ReadLines()
        {
            if (!System.IO.File.Exists(path)) return new List<string>();
            return new List<string>(System.IO.File.ReadAllLines(path));
        }

        private static bool IsSection(string line)
        {
            line = line.Trim();
            return line.StartsWith("[") && line.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The key's line within the section that starts at line start, or -1.
        /// </summary>
        private static int FindKey(List<string> lines, int start, string key)
        {
            if (start < 0) return -1;
            for (int i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}

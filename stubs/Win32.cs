// Stand-in for the kernel32 profile calls GetPrivateProfileString / WritePrivateProfileString,
// which Mono does not have: a small managed INI reader and writer with the same signatures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BasketTrader
{
    public static class Win32
    {
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = def;
            string current = null;
            if (File.Exists(filePath))
            {
                foreach (string raw in File.ReadAllLines(filePath))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        current = line.Substring(1, line.Length - 2);
                    else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase) && line.Contains("="))
                    {
                        string name = line.Substring(0, line.IndexOf('=')).Trim();
                        if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                            value = line.Substring(line.IndexOf('=') + 1).Trim();
                    }
                }
            }
            if (value.Length > size - 1)
                value = value.Substring(0, size - 1);
            retVal.Clear().Append(value);
            return value.Length;
        }

        public static bool WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            List<string> lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
            int start = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                start = lines.Count - 1;
            }
            int end = start + 1;
            while (end < lines.Count && !lines[end].Trim().StartsWith("["))
                end++;
            int found = lines.FindIndex(start + 1, end - start - 1, l => l.Contains("=") && string.Equals(l.Substring(0, l.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase));
            // A null val writes an empty "key=" entry here, where the Windows call deletes the
            // key.
            if (found >= 0)
                lines[found] = key + "=" + val;
            else
                lines.Insert(end, key + "=" + val);
            File.WriteAllLines(filePath, lines);
            return true;
        }
    }
}

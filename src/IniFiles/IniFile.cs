using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

namespace IniFiles
{
    class IniFile
    {
        // Import the 6 required kernel32 functions for Ini File manipulation.
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern uint GetPrivateProfileStringA(
           string szSection,
           string szKey,
           string szDefault,
           [Out] byte[] szReturn,
           uint dwsize,
           string szFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileIntA(
           string szSection,
           string szKey,
           int iDefault,
           string szFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern uint GetPrivateProfileSectionNamesA(
           [Out] byte[] szReturn,
           uint dwsize,
           string szFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern uint GetPrivateProfileSectionA(
           string szSection,
           [Out] byte[] szReturn,
           uint dwsize,
           string szFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool WritePrivateProfileStringA(
           string szSection,
           string szKey,
           string szValue,
           string szFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern bool WritePrivateProfileSectionA(
           string szSection,
           string szString,
           string szFile);

        // The A functions keep the file in the encoding that ANSI strings are marshalled in: the
        // system ANSI code page on Windows, UTF-8 under Mono (whose Encoding.Default follows the
        // locale instead). The text they return is decoded, and SetSection and GetSectionText read
        // and write the file text, in it too (Mono's char[] marshalling took each byte as a char).
        static readonly Encoding AnsiFile = Type.GetType("Mono.Runtime") == null ? Encoding.Default : new UTF8Encoding(false);

        // Properties - basic
        public uint BufferSize { get; set; }
        public string IniFileName { get; set; }

        // Constructor
        public IniFile(string fileName)
        {
            IniFileName = fileName;
            BufferSize = 256;
        }

        // Get a string from an INI file defaulting to def if it doesn't exist
        public string GetString(string section, string key, string def)
        {
            // The API truncates values that do not fit, so at the default 256 a longer value comes
            // back cut short.
            byte[] buffer = new byte[BufferSize];
            // The return count excludes the terminating null, so it can be used directly as the
            // text's length in bytes.
            ulong c = GetPrivateProfileStringA(section, key, def, buffer, BufferSize, IniFileName);
            return AnsiFile.GetString(buffer, 0, (int)c);
        }

        // Get an int from an INI file defaulting to def if it doesn't exist
        public int GetInt(string section, string key, int def)
        {
            return GetPrivateProfileIntA(section, key, def, IniFileName);
        }

        //Get the list of section names from an INI file
        public string[] GetSectionList()
        {
            // Section names come back as a list of null-terminated strings ending in an extra
            // null, so "A\0B\0\0" gives c = 4.
            byte[] buffer = new byte[32768];
            ulong c = GetPrivateProfileSectionNamesA(buffer, 32768, IniFileName);
            if (c == 0)
                return new string[0];
            // Dropping the final null before splitting stops Split from yielding an empty last
            // entry; the result for "A\0B\0\0" is {"A","B"}.
            string text = AnsiFile.GetString(buffer, 0, (int)c-1);	// chop off final null
            return text.Split('\0');
        }

        // Get the list of section names matching a prefix, and sorted ignoring case
        public string[] GetSectionList(string prefix)
        {
            string[] all = GetSectionList();
            List<string> matched = new List<string>();
            foreach (string name in all)
            {
                // Case is ignored here because INI section names are matched without regard to
                // case by the profile API.
                if (name.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                    matched.Add(name);
            }
            matched.Sort(StringComparer.InvariantCultureIgnoreCase);
            return matched.ToArray();
        }

        // Get the list of entries within the specified section
        public string[] GetSection(string section)
        {
            byte[] buffer = new byte[32768];
            // Each entry is returned as a "key=value" string, separated by nulls in the same
            // double-null layout as section names.
            ulong c = GetPrivateProfileSectionA(section, buffer, 32768, IniFileName);
            if (c == 0)
                return new string[0];
            string text = AnsiFile.GetString(buffer, 0, (int)c - 1);	// chop off final null
            return text.Split('\0');
        }

        // Get the list of entries within the specified section as text
        public string GetSectionText(string section)
        {
            string[] file = File.ReadAllLines(IniFileName, AnsiFile);
            string sectName = "[" + section + "]";
            bool inSection = false;
            string text = "";
            foreach (string li in file)
            {
                if (inSection)
                {
                    // A line starting with "[" ends the section, so the text never includes the
                    // next header.
                    if (li.StartsWith("["))
                        break;
                    text = text + li + "\r\n";
                }
                // Tested after the inSection block so the header line itself is not added to the
                // text.
                if (li.StartsWith(sectName, StringComparison.OrdinalIgnoreCase))
                    inSection = true;
            }
            return text;
        }

        // Write a single key-value string to a section of INI file
        public bool SetString(string section, string key, string value)
        {
            return WritePrivateProfileStringA(section, key, value, IniFileName);
        }

        // Write an entire section file
        public bool SetSection(string section, string data)
        {
            // The old section is removed by hand first, so the write below fully replaces it
            // instead of merging keys into it.
            string content = File.ReadAllText(IniFileName, AnsiFile);
            int sectIdx = 0;

            // A section on the first line has no preceding newline, so that case is checked
            // separately and keeps sectIdx at 0.
            if (!content.StartsWith("[" + section + "]", StringComparison.OrdinalIgnoreCase))
            {
                sectIdx = content.IndexOf("\n[" + section + "]", StringComparison.OrdinalIgnoreCase);
                // Steps past the matched newline so the removal starts at the "[" and keeps the
                // line break of the line before.
                if (sectIdx >= 0)
                    sectIdx++;
            }
            if (sectIdx >= 0)
            {
                // Adding 1 turns a miss (-1) into 0, so endSect > 0 means another section follows
                // and its header is kept.
                int endSect = content.IndexOf("\n[", sectIdx)+1;
                if (endSect > 0)
                    content = content.Remove(sectIdx, endSect - sectIdx);
                else
                    content = content.Remove(sectIdx);
            }

            File.WriteAllText(IniFileName, content, AnsiFile);
            // When the section was not found, nothing is removed and the API appends it as a new
            // section.
            return WritePrivateProfileSectionA(section, data, IniFileName);
        }
    }

    /// <summary>
    /// Keys are compared ignoring case, matching how the profile API looks up keys.
    /// </summary>
    class IniSection : Dictionary<string, string>
    {
        public string Name;
        public string BodyText
        {
            get
            {
                string text = "";
                foreach (string key in Keys)
                {
                    // Keys are written with spaces around "=", and the trailing newline is trimmed
                    // below; an empty section gives an empty string.
                    text = text + key + " = " + this[key] + '\n';
                }
                if (text.Length == 0)
                    return text;
                return text.Substring(0, text.Length - 1);
            }
        }
        public IniSection(string sect, string[] set)
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
            Name = sect;
            foreach (string li in set)
            {
                // Splitting into at most two parts keeps any further "=" inside the value; a line
                // without "=" gets an empty value.
                string[] kv = li.Split(new char[] { '=' }, 2);
                // Indexer assignment lets a repeated key overwrite the earlier one instead of
                // throwing.
                this[kv[0]] = (kv.Length>1) ? kv[1] : "";
            }
        }

        // In all of the following functions, if the supplied name does not exist in the INI section,
        // the supplied default value is returned.
        // Bool ones - assumes a string consisting of Yes or No.
        public bool GetVal(string name, bool dflt)
        {
            string val;
            if (TryGetValue(name, out val))
            {
                val = val.Trim().ToLower();
                // Any present value other than yes, true or 1 counts as false rather than falling
                // back to the default.
                if (val == "yes" || val == "true" || val == "1")
                    return true;
                return false;
            }
            return dflt;
        }
        public void SetVal(string name, bool val)
        {
            this[name] = val ? "Yes" : "No";
        }

        // Decimal ones
        public decimal GetVal(string name, decimal dflt)
        {
            string val;
            decimal value;
            // A present but unparsable value returns the default; invariant culture keeps "." as
            // the decimal point on any system locale.
            if (TryGetValue(name, out val) && decimal.TryParse(val, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out value))
            {
                return value;
            }
            return dflt;
        }
        public void SetVal(string name, decimal val)
        {
            this[name] =  val.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
        }


        // String ones - assumes string value
        public string GetVal(string name, string dflt)
        {
            string val;
            if (TryGetValue(name, out val))
            {
                return val.Trim();
            }
            return dflt;
        }
        public void SetVal(string name, string val)
        {
            this[name] = val;
        }
        // XYZ ones
        public XYZ GetVal(string name)
        {
            string val;
            // Missing or unparsable parts stay zero, so "1.5,abc" reads as x 1.5, y 0, z 0; there
            // is no default for a missing key.
            XYZ xyz = new XYZ();
            if (TryGetValue(name, out val))
            {
                string[] comp = val.Split(',');
                if (comp.Length >= 1)
                    decimal.TryParse(comp[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out xyz.x);
                if (comp.Length >= 2)
                    decimal.TryParse(comp[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out xyz.y);
                if (comp.Length >= 3)
                    decimal.TryParse(comp[2], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out xyz.z);
            }
            return xyz;
        }
        public void SetVal(string name, XYZ val)
        {
            // Written as "x,y,z" in invariant culture so the comma separator never clashes with a
            // decimal comma.
            this[name] = val.x.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                ',' + val.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + 
                ',' + val.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
}
}

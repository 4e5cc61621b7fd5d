using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using IniFiles;

namespace FSXcontrols
{
    /// <summary>
    /// Where the simulator and its user files are, the EQmodule.cfg settings file, logging and
    /// backups. Every folder path ends with a separator.
    /// </summary>
    internal static class Utils
    {
        const string FSXKey = @"Software\Microsoft\Microsoft Games\Flight Simulator\10.0";
        private static IniFile mEQmodule;

        private static string mSetupPath;

        /// <summary>
        /// The simulator's install folder: AppPath of the user's registry key, else SetupPath of
        /// the machine's. It is read once: the gauge modules ask for it from parallel threads, and
        /// Mono's registry is not safe for that.
        /// </summary>
        public static string FSXSetupPath
        {
            get
            {
                if (mSetupPath != null)
                    return mSetupPath;
                string s = null;
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(FSXKey))
                    if (k != null) s = k.GetValue("AppPath") as string;
                if (string.IsNullOrEmpty(s))
                    using (RegistryKey k = Registry.LocalMachine.OpenSubKey(FSXKey))
                        if (k != null) s = k.GetValue("SetupPath") as string;
                return mSetupPath = WithSeparator(s ?? "");
            }
        }

        /// <summary>The user's simulator folder, which holds fsx.cfg and Controls\Standard.xml.</summary>
        public static string FSXConfigPath
        {
            get { return WithSeparator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "FSX")); }
        }

        /// <summary>The machine-wide simulator folder, which holds Scenery.cfg.</summary>
        public static string FSXGlobalDataPath
        {
            get { return WithSeparator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Microsoft", "FSX")); }
        }

        /// <summary>
        /// 0 for the first release, 1 for SP1, 2 for SP2 and 3 for Acceleration, read from the
        /// build number of fsx.exe; 0 when it cannot be read.
        /// </summary>
        public static int FSXVersion
        {
            get
            {
                try
                {
                    int build = FileVersionInfo.GetVersionInfo(FSXSetupPath + "fsx.exe").FileBuildPart;
                    return build >= 61637 ? 3 : build >= 61472 ? 2 : build >= 61355 ? 1 : 0;
                }
                catch (FileNotFoundException) { return 0; }
            }
        }

        /// <summary>The settings file EQmodule.cfg in the user's simulator folder.</summary>
        public static IniFile EQmodule
        {
            get { return mEQmodule ?? (mEQmodule = new IniFile(FSXConfigPath + "EQmodule.cfg")); }
        }

        /// <summary>Appends the exception, with the time, to FSXcontrols.log in the user's simulator folder.</summary>
        public static void Ex2Log(Exception e)
        {
            try
            {
                File.AppendAllText(FSXConfigPath + "FSXcontrols.log", DateTime.Now.ToString("s") + " " + e + Environment.NewLine);
            }
            catch (Exception) { }
        }

        /// <summary>Copies a file to the same name plus ".bak" before it is overwritten.</summary>
        public static void Backup(string filePath)
        {
            if (File.Exists(filePath))
                File.Copy(filePath, filePath + ".bak", true);
        }

        /// <summary>
        /// An XML gauge script laid out one statement a line: a line ends after a write such as
        /// "(>K:GEAR_UP)" and after a token that opens a block ("if{", "els{"), a closing brace
        /// stands on its own line, and a block's lines are indented with a tab.
        /// </summary>
        public static string FormatScript(string script)
        {
            var text = new StringBuilder();
            var line = new StringBuilder();
            int depth = 0;
            Action endLine = () =>
            {
                if (line.Length > 0)
                    text.Append('\t', depth).Append(line).Append("\r\n");
                line.Clear();
            };
            foreach (System.Text.RegularExpressions.Match m in
                System.Text.RegularExpressions.Regex.Matches(script, @"\([^)]*\)|'[^']*'|[^\s()']+"))
            {
                string token = m.Value;
                if (token == "}")
                {
                    endLine();
                    depth = Math.Max(0, depth - 1);
                    line.Append(token);
                    endLine();
                    continue;
                }
                if (line.Length > 0)
                    line.Append(' ');
                line.Append(token);
                if (token.EndsWith("{"))
                {
                    endLine();
                    depth++;
                }
                else if (token.StartsWith("(>"))
                    endLine();
            }
            endLine();
            return text.ToString().TrimEnd();
        }

        /// <summary>
        /// The text of a module's resource of the given type and name (such as a gauge module's
        /// "EQIMC" "Events" list), or null when the module has none.
        /// </summary>
        public static string ReadTextResource(string modulePath, string resType, string resName)
        {
            IntPtr h = LoadLibraryEx(modulePath, IntPtr.Zero, 2);     // LOAD_LIBRARY_AS_DATAFILE
            if (h == IntPtr.Zero)
                return null;
            try
            {
                IntPtr r = FindResource(h, resName, resType);
                if (r == IntPtr.Zero)
                    return null;
                byte[] text = new byte[SizeofResource(h, r)];
                Marshal.Copy(LockResource(LoadResource(h, r)), text, 0, text.Length);
                return Encoding.Default.GetString(text);
            }
            finally
            {
                FreeLibrary(h);
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern bool FreeLibrary(IntPtr hModule);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern IntPtr FindResource(IntPtr hModule, string lpName, string lpType);
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);
        [DllImport("kernel32.dll")]
        static extern IntPtr LockResource(IntPtr hResData);
        [DllImport("kernel32.dll")]
        static extern uint SizeofResource(IntPtr hModule, IntPtr hResInfo);

        private static string WithSeparator(string path)
        {
            if (path.Length > 0 && !path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith("\\"))
                path += Path.DirectorySeparatorChar;
            return path;
        }
    }
}

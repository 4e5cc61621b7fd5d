/*
 * Starts the editor after checking that FSX's standard controls file exists, and also serves as
 * its own probe: when run with "/probe path", it only tries to load that library and exits with a
 * fixed code if the load works. LoadTest launches such a child so that a faulty gauge library
 * cannot crash or hang the main process.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace FSXcontrols
{
    static class Program
    {
        /// <summary>
        /// The exit code the probe uses to report a successful load; any other code, including 0
        /// from a normal return, counts as a failure.
        /// </summary>
        const int SuccessExitCode = 193;
        public static FSXcontrols MainForm;
        public static GhostMouseControl GhostMouseForm;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length == 3 && args[1] == "/probe")
            {
                if(GaugeTestLoad(args[2]))
                {
                    Environment.Exit(SuccessExitCode);
                }
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (System.IO.File.Exists(Utils.FSXConfigPath + "Controls/Standard.xml"))
            {
                MainForm = new FSXcontrols();
                Application.Run(MainForm);
            }
            else
                MessageBox.Show("FSX is not properly installed or has never run under this user account.\n Start FSX and close it first."
                            , "Check for FSX setup", MessageBoxButtons.OK, MessageBoxIcon.Error);

        }
        public static bool LoadTest(string path)
        {
            var info = new ProcessStartInfo();
            info.FileName = Application.ExecutablePath;
            info.Arguments = "/probe \"" + path + '\"';
            info.UseShellExecute = false;
            info.CreateNoWindow = false;
            Process process = Process.Start(info);
            // Allows two seconds; a child that is still running is killed and awaited so that its
            // exit code can be read.
            process.WaitForExit(2000);
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            int exitCode = process.ExitCode;
            process.Dispose();
            return exitCode == SuccessExitCode;
        }
        private static bool GaugeTestLoad(string path)
        {
            try
            {
                // With flags 0 the library loads normally, so its entry code may run; it is freed
                // at once, and any exception counts as a failure.
                IntPtr hmod = LoadLibraryEx(path, IntPtr.Zero, 0);
                if (hmod != IntPtr.Zero)
                {
                    FreeLibrary(hmod);
                    return true;
                }
            }
            catch { }
            return false;
        }
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "LoadLibraryExA")]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        static extern bool FreeLibrary(IntPtr hModule);
    }
}

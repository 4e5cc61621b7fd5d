/*
 * Starts the built program as a separate process under a chosen HOME and uses xdotool to check
 * which window it opens. The assembly attribute turns off parallel runs for every test class,
 * since the tests share files under HOME, the simulator script and the desktop.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FSXcontrols.Tests
{
    public class StartTests
    {
        // Starts the program with the given HOME and tells whether a window of that title shows.
        static bool ShowsWindow(string home, string title)
        {
            var info = new ProcessStartInfo(typeof(Program).Assembly.Location) { UseShellExecute = false };
            info.EnvironmentVariables["HOME"] = home;
            using (Process app = Process.Start(info))
            {
                try
                {
                    // The loop gives up after 40 seconds or as soon as the program exits; each
                    // search is cut off after five seconds by timeout.
                    for (var w = Stopwatch.StartNew(); w.ElapsedMilliseconds < 40000 && !app.HasExited; )
                        using (Process search = Process.Start(new ProcessStartInfo("timeout", "5 xdotool search --sync --name \"^" + title + "$\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
                        {
                            search.WaitForExit();
                            // A matching window counts only while the program is still running.
                            if (search.ExitCode == 0) return !app.HasExited;
                        }
                    return false;
                }
                finally
                {
                    // The program never outlives the check, whether a window was found or not.
                    if (!app.HasExited) app.Kill();
                }
            }
        }

        [Fact]
        public void MainWindowOpensOnlyWithStandardXml()
        {
            Assert.True(ShowsWindow(Environment.GetEnvironmentVariable("HOME"), "FSXcontrols"));
            string empty = Path.Combine(Path.GetTempPath(), "fsxcontrols-nofsx");
            Directory.CreateDirectory(empty);
            // A HOME that lacks the simulator's files opens the setup check window instead of the
            // main window.
            Assert.True(ShowsWindow(empty, "Check for FSX setup"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FSXSimConnect;
using Xunit;

namespace FSXcontrols.Tests
{
    public class SimConnectTests : IDisposable
    {
        static readonly string Script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SimConnectTests).Assembly.Location), "../../../../../stubs/simulator/fsxsim.py"));
        readonly List<string> printed = new List<string>();
        readonly Form form = new Form();
        Process sim;

        public SimConnectTests()
        {
            form.Show();
        }

        readonly List<FSXConnect> links = new List<FSXConnect>();

        public void Dispose()
        {
            // Links left wanted would go on trying to reconnect from this thread.
            links.ForEach(l => l.Connected = false);
            Quit();
            form.Dispose();
        }

        // Starts the stand-in simulator on the port of the stand-in HOME's SimConnect.xml.
        void Start()
        {
            var info = new ProcessStartInfo("python3", "\"" + Script + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            sim = Process.Start(info);
            sim.OutputDataReceived += (s, e) => { if (e.Data != null) lock (printed) printed.Add(e.Data); };
            sim.BeginOutputReadLine();
            Assert.True(Ui.WaitFor(() => Printed("listening on")));
        }

        void Command(string line)
        {
            sim.StandardInput.WriteLine(line);
            sim.StandardInput.Flush();
        }

        void Quit()
        {
            if (sim == null || sim.HasExited) return;
            Command("quit");
            sim.WaitForExit(5000);
        }

        bool Printed(string start)
        {
            lock (printed) return printed.Exists(l => l.StartsWith(start));
        }

        FSXConnect Link()
        {
            var link = new FSXConnect("test", form);
            links.Add(link);
            link.Connected = true;
            Assert.True(link.Connected);
            return link;
        }

        [Fact]
        public void MainWindowLinkSendsEventsWithAParameter()
        {
            Start();
            using (var main = new FSXcontrols())
            {
                main.Show();
                Assert.True(main.FSXLink.Connected);
                main.FSXLink.SendEvent("GEAR_TOGGLE", 0, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
                main.FSXLink.SendEvent("AXIS_ELEVATOR_SET", unchecked((uint)-1), SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
                Assert.True(Ui.WaitFor(() => Printed("GEAR_TOGGLE 0") && Printed("AXIS_ELEVATOR_SET 4294967295")));
                main.Close();
                Assert.False(main.FSXLink.Connected);
            }
        }

        [Fact]
        public void CapturesEventsFromOthersUntilReleased()
        {
            Start();
            FSXConnect watcher = Link(), sender = Link();
            var seen = new List<SimEventEventArgs>();
            watcher.SimEvent += (s, e) => seen.Add(e);
            int id = watcher.CaptureEvent("GEAR_TOGGLE");
            // An answer on the watcher's link tells the simulator has taken its capture.
            bool answered = false;
            watcher.LVarValue += (s, e) => answered = true;
            watcher.RequestLVar(0, "Ready");
            Assert.True(Ui.WaitFor(() => answered));
            sender.SendEvent("GEAR_TOGGLE", 7, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            Assert.True(Ui.WaitFor(() => seen.Count == 1));
            Assert.Equal(id, seen[0].Event);
            Assert.Equal(7, seen[0].Param);
            Command("send GEAR_TOGGLE 5");
            Assert.True(Ui.WaitFor(() => seen.Count == 2));
            Assert.Equal(5, seen[1].Param);

            // The watcher's own link keeps the order of its requests: release, then send.
            watcher.ReleaseEvent(id);
            watcher.SendEvent("GEAR_TOGGLE", 9, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            Assert.True(Ui.WaitFor(() => Printed("GEAR_TOGGLE 9")));
            Assert.False(Ui.WaitFor(() => seen.Count > 2, 500));

            // An unknown event goes nowhere and leaves the link open.
            sender.SendEvent("NO_SUCH_EVENT", 1, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            Assert.False(Ui.WaitFor(() => Printed("NO_SUCH_EVENT"), 500));
            Assert.True(sender.Connected);
        }

        [Fact]
        public void WatchesSimulationAndGaugeVariables()
        {
            Start();
            FSXConnect link = Link();
            var values = new Dictionary<int, double>();
            var lvars = new Dictionary<int, double>();
            link.VarChanged += (s, e) => values[e.Index] = e.Value;
            link.LVarValue += (s, e) => lvars[e.Index] = e.Value;
            link.StartVarMonitor(new Dictionary<int, string> { { 0, "PLANE ALTITUDE" }, { 2, "GENERAL ENG RPM:1" } }, SIMCONNECT_PERIOD.SIM_FRAME, 6);
            Assert.True(Ui.WaitFor(() => values.Count == 2));
            Assert.Equal(1500, values[0]);
            Assert.Equal(2400, values[2]);
            Command("set A:GENERAL ENG RPM:1 2500");
            Assert.True(Ui.WaitFor(() => values[2] == 2500));

            Command("set L:MyVar 3");
            Thread.Sleep(200);
            link.RequestLVar(4, "MyVar");
            Assert.True(Ui.WaitFor(() => lvars.ContainsKey(4)));
            Assert.Equal(3, lvars[4]);
        }

        [Fact]
        public void LinkFollowsTheSimulatorStartingAndQuitting()
        {
            var link = new FSXConnect("test", form);
            links.Add(link);
            int changes = 0;
            link.SimStateChanged += (s, e) => changes++;
            link.Connected = true;
            Assert.False(link.Connected);
            Assert.Equal(0, changes);

            Start();
            Assert.True(Ui.WaitFor(() => link.Connected, 8000));
            Assert.Equal(1, changes);
            link.CaptureEvent("GEAR_TOGGLE");

            Quit();
            Assert.True(Ui.WaitFor(() => !link.Connected));
            Assert.Equal(2, changes);
            // Requests while the simulator is away are dropped.
            link.SendEvent("GEAR_TOGGLE", 0, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            link.Connected = false;
            Assert.Equal(2, changes);
        }
    }
}

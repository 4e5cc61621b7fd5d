/*
 * Runs FSXConnect and the main window's screens against a python3 script that plays the simulator.
 * Each test starts the script and waits for its "listening on" line. It then feeds the script
 * commands such as send, set and quit on standard input and checks the lines it prints for each
 * event received. Output arrives on a reader thread and is collected in printed under a lock.
 * Events from the links are handled on the test thread through the shared form, so assertions poll
 * with Ui.WaitFor instead of reading results at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FSXSimConnect;
using Xunit;

namespace FSXcontrols.Tests
{
    public class SimConnectTests : IDisposable
    {
        /// <summary>
        /// The script is found five folders above the test assembly's folder, so the test build
        /// output must stay at that depth below the folder that holds stubs.
        /// </summary>
        static readonly string Script = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(SimConnectTests).Assembly.Location), "../../../../../stubs/simulator/fsxsim.py"));
        /// <summary>
        /// Filled by the output handler on a reader thread; every read and write locks the list.
        /// </summary>
        readonly List<string> printed = new List<string>();
        /// <summary>
        /// Shown in the constructor and passed as the owner of every FSXConnect these tests create.
        /// </summary>
        readonly Form form = new Form();
        /// <summary>
        /// Null until Start runs; Quit checks for that before sending anything.
        /// </summary>
        Process sim;

        public SimConnectTests()
        {
            form.Show();
        }

        /// <summary>
        /// Every link made here, so that Dispose can switch each one off before the simulator goes.
        /// </summary>
        readonly List<FSXConnect> links = new List<FSXConnect>();

        public void Dispose()
        {
            // Links left wanted would go on trying to reconnect from this thread.
            links.ForEach(l => l.Connected = false);
            // Quit runs after the links are off, so no link sees the simulator leave while it is
            // still wanted.
            Quit();
            form.Dispose();
        }

        // Starts the stand-in simulator on the port of the stand-in HOME's SimConnect.xml.
        void Start()
        {
            // The path is quoted so a space in it stays one argument; input is redirected to send
            // commands and output to read what the script prints.
            var info = new ProcessStartInfo("python3", "\"" + Script + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            sim = Process.Start(info);
            // The handler is attached before BeginOutputReadLine so no line is missed; a null Data
            // marks the end of the stream and is skipped.
            sim.OutputDataReceived += (s, e) => { if (e.Data != null) lock (printed) printed.Add(e.Data); };
            sim.BeginOutputReadLine();
            // Links made right after Start are expected to connect at once, so the test goes on
            // only after the script says it is listening.
            Assert.True(Ui.WaitFor(() => Printed("listening on")));
        }

        void Command(string line)
        {
            sim.StandardInput.WriteLine(line);
            // Flushing sends the line to the script now rather than leaving it in the writer's
            // buffer.
            sim.StandardInput.Flush();
        }

        void Quit()
        {
            // There is nothing to stop when Start never ran or when a test has already quit the
            // script.
            if (sim == null || sim.HasExited) return;
            Command("quit");
            // Waits at most five seconds for the script to end; the process is not killed if it
            // takes longer.
            sim.WaitForExit(5000);
        }

        bool Printed(string start)
        {
            // Matches any line printed so far that begins with the text, so a check stays true for
            // the rest of the test.
            lock (printed) return printed.Exists(l => l.StartsWith(start));
        }

        FSXConnect Link()
        {
            var link = new FSXConnect("test", form);
            links.Add(link);
            // Setting Connected tries to connect right away, and the assertion needs the script
            // already listening.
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
                // The value -1 cast to uint must arrive as 4294967295, so the parameter goes out
                // as an unsigned 32-bit value.
                main.FSXLink.SendEvent("AXIS_ELEVATOR_SET", unchecked((uint)-1), SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
                Assert.True(Ui.WaitFor(() => Printed("GEAR_TOGGLE 0") && Printed("AXIS_ELEVATOR_SET 4294967295")));
                // Closing the main window takes its link down.
                Ui.Close(main);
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
            // The returned id is the value that later SimEvent arguments carry in Event.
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
            // An event raised by the script itself reaches the capture too, not only one sent by
            // another link.
            Command("send GEAR_TOGGLE 5");
            Assert.True(Ui.WaitFor(() => seen.Count == 2));
            Assert.Equal(5, seen[1].Param);

            // The watcher's own link keeps the order of its requests: release, then send.
            watcher.ReleaseEvent(id);
            watcher.SendEvent("GEAR_TOGGLE", 9, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            Assert.True(Ui.WaitFor(() => Printed("GEAR_TOGGLE 9")));
            // Waits 500 ms and expects no third event, so a released capture no longer reports.
            Assert.False(Ui.WaitFor(() => seen.Count > 2, 500));

            // An unknown event goes nowhere and leaves the link open.
            sender.SendEvent("NO_SUCH_EVENT", 1, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            // The script never prints the unknown name within 500 ms.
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
            // The keys 0 and 2 come back as e.Index, which is how values is keyed.
            link.StartVarMonitor(new Dictionary<int, string> { { 0, "PLANE ALTITUDE" }, { 2, "GENERAL ENG RPM:1" } }, SIMCONNECT_PERIOD.SIM_FRAME, 6);
            Assert.True(Ui.WaitFor(() => values.Count == 2));
            // 1500 and 2400 are the values the script starts with for these two variables.
            Assert.Equal(1500, values[0]);
            Assert.Equal(2400, values[2]);
            Command("set A:GENERAL ENG RPM:1 2500");
            Assert.True(Ui.WaitFor(() => values[2] == 2500));

            Command("set L:MyVar 3");
            // The set command travels on standard input, separately from the link, so the pause
            // gives the script time to apply it before the request.
            Thread.Sleep(200);
            // Index 4 is echoed back in the LVarValue event and becomes the key checked below.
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
            // The script is not running yet, so the link stays down and raises no state change.
            link.Connected = true;
            Assert.False(link.Connected);
            Assert.Equal(0, changes);

            Start();
            // The wanted link keeps trying on its own. Up to eight seconds are allowed, and coming
            // up counts as the first change.
            Assert.True(Ui.WaitFor(() => link.Connected, 8000));
            Assert.Equal(1, changes);
            // A capture is held at the moment the simulator quits.
            link.CaptureEvent("GEAR_TOGGLE");

            Quit();
            Assert.True(Ui.WaitFor(() => !link.Connected));
            Assert.Equal(2, changes);
            // Requests while the simulator is away are dropped.
            link.SendEvent("GEAR_TOGGLE", 0, SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
            // Switching off a link that has already lost the simulator raises no further change.
            link.Connected = false;
            Assert.Equal(2, changes);
        }

        [Fact]
        public void FsxSpySendsCapturesAndWatchesThroughTheMainWindowsLink()
        {
            Start();
            var main = new FSXcontrols();
            try
            {
                main.Show();
                // The GhostMouse screen opens from the main menu, and the SimConnect tools sit on
                // its command tab.
                Ui.Item<ToolStripMenuItem>(main.MainMenuStrip, "mnGhostMouse").PerformClick();
                var gm = Ui.Find<GhostMouseControl>(main, "GhostMouse");
                var tabs = Ui.Find<TabControl>(gm, "tabUtilities");
                tabs.SelectedTab = tabs.TabPages["tpgCommand"];
                var spy = tabs.SelectedTab.Controls.OfType<SimConnectTools>().Single();
                var events = Ui.Find<ToolStrip>(spy, "tsSimEvents");

                // The command selected on the GhostMouse screen is sent with its parameter.
                var tree = Ui.Find<TreeView>(gm, "tvEvents");
                // Event nodes sit two levels below the first root node, under group nodes;
                // selecting one fills tbEvent.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).First(n => n.Text == "FLAPS_DOWN");
                Assert.Equal("FLAPS_DOWN", events.Items["tbEvent"].Text);
                events.Items["tbParam"].Text = "2";
                events.Items["bnSend"].PerformClick();
                Assert.True(Ui.WaitFor(() => Printed("FLAPS_DOWN 2")));

                // Captured events are counted and logged, paused, and captured again after the
                // simulator restarts.
                events.Items["tbEvent"].Text = "GEAR_TOGGLE";
                events.Items["bnCapture"].PerformClick();
                ListView list = Ui.Find<ListView>(spy, "lvEvents");
                TextBox log = Ui.Find<TextBox>(spy, "tbCapturedEvents");
                // The capture goes over the link and the send goes over standard input, so the
                // pause lets the capture arrive first.
                Thread.Sleep(300);
                Command("send GEAR_TOGGLE 4");
                // Column 1 of the event's row holds its count.
                Assert.True(Ui.WaitFor(() => list.Items[0].SubItems[1].Text == "1"));
                Assert.EndsWith("GEAR_TOGGLE (4)", log.Text);
                // Checking the row pauses the capture, so the count stays at 1 for the next send.
                list.Items[0].Checked = true;
                Command("send GEAR_TOGGLE 4");
                Assert.False(Ui.WaitFor(() => list.Items[0].SubItems[1].Text == "1", 500));
                // Unchecked again before the restart, so the capture is active when the link comes
                // back.
                list.Items[0].Checked = false;
                Quit();
                Assert.True(Ui.WaitFor(() => !main.FSXLink.Connected));
                Start();
                Assert.True(Ui.WaitFor(() => main.FSXLink.Connected, 8000));
                // The same pause as before, letting the capture made again on reconnection reach
                // the script before it sends.
                Thread.Sleep(300);
                Command("send GEAR_TOGGLE 0");
                // The count reads 1 after the restart, not 2, so it does not carry over from the
                // earlier capture.
                Assert.True(Ui.WaitFor(() => list.Items[0].SubItems[1].Text == "1"));
                // A zero parameter is logged with no brackets, unlike the (4) above.
                Assert.EndsWith("GEAR_TOGGLE", log.Text);
                events.Items["bnClearLog"].PerformClick();
                Assert.Equal("", log.Text);
                list.Items[0].Selected = true;
                ((ContextMenuStrip)list.ContextMenuStrip).Items["mnDeleteEvent"].PerformClick();
                Assert.Empty(list.Items);

                // Variables picked from the list: an indexed A: variable and a gauge's L: variable.
                main.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single().SelectedIndex = 1;
                var vars = Ui.Find<ToolStrip>(spy, "tsVariables");
                vars.Items["bnPeekVar"].PerformClick();
                VariablePeeker peeker = Application.OpenForms.OfType<VariablePeeker>().Single();
                TreeView names = Ui.Find<TreeView>(peeker, "tvVariable");
                names.SelectedNode = names.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).First(n => n.Text == "GENERAL ENG RPM:1");
                // Two steps up and one down leave index 2, which bnAddVar shows as "GENERAL ENG
                // RPM:2".
                vars.Items["bnIndexUp"].PerformClick();
                vars.Items["bnIndexUp"].PerformClick();
                vars.Items["bnIndexDown"].PerformClick();
                Assert.Equal("GENERAL ENG RPM:2", vars.Items["bnAddVar"].Text);
                vars.Items["bnAddVar"].PerformClick();
                // Gauge variables are listed under the "L:" node of the peeker's tree.
                names.SelectedNode = names.Nodes["L:"].Nodes.Cast<TreeNode>().First(n => n.Text == "ASI bug");
                vars.Items["bnAddVar"].PerformClick();
                DataGridView grid = Ui.Find<DataGridView>(spy, "gridVariables");
                Command("set A:GENERAL ENG RPM:2 2100");
                Command("set L:ASI bug 95");
                // Grid rows follow the order the variables were added; cell 1 holds the current
                // value as text.
                Assert.True(Ui.WaitFor(() => (string)grid.Rows[0].Cells[1].Value == "2100" && (string)grid.Rows[1].Cells[1].Value == "95"));
            }
            finally
            {
                Ui.Close(main);
            }
        }

        [Fact]
        public void FsxSpyCapturesTwoEventsWhileTheSimulatorIsAway()
        {
            // No script is started here, so both captures are listed while the link is down.
            var main = new FSXcontrols();
            try
            {
                main.Show();
                Ui.Item<ToolStripMenuItem>(main.MainMenuStrip, "mnGhostMouse").PerformClick();
                var tabs = Ui.Find<TabControl>(Ui.Find<GhostMouseControl>(main, "GhostMouse"), "tabUtilities");
                tabs.SelectedTab = tabs.TabPages["tpgCommand"];
                var spy = tabs.SelectedTab.Controls.OfType<SimConnectTools>().Single();
                var events = Ui.Find<ToolStrip>(spy, "tsSimEvents");
                foreach (string name in new[] { "GEAR_TOGGLE", "FLAPS_UP" })
                {
                    events.Items["tbEvent"].Text = name;
                    events.Items["bnCapture"].PerformClick();
                }
                Assert.Equal(2, Ui.Find<ListView>(spy, "lvEvents").Items.Count);
            }
            finally
            {
                Ui.Close(main);
            }
        }

        [Fact]
        public void CommandsScreenSendsTheSelectedCommand()
        {
            Start();
            var main = new FSXcontrols();
            try
            {
                main.Show();
                Ui.Item<ToolStripMenuItem>(main.MainMenuStrip, "mnCommands").PerformClick();
                var commands = Ui.Find<CommandsControl>(main, "Commands");
                var tabs = Ui.Find<TabControl>(commands, "tabUtilities");
                tabs.SelectedTab = tabs.TabPages["tpgCommand"];
                // The tab's Enter handler is called directly so that the prompt label is filled.
                Ui.Call(commands, "tabCommand_Enter", tabs.SelectedTab, EventArgs.Empty);
                Assert.StartsWith("Enter SimConnect command", Ui.Find<Label>(commands, "lbTestMessage").Text);
                var tree = Ui.Find<TreeView>(commands, "tvEvents");
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).First(n => n.Text == "FLAPS_UP");
                // The number set here goes out with the event, so the script prints "FLAPS_UP 3".
                Ui.Find<NumericUpDown>(commands, "udTestParam").Value = 3;
                Ui.Find<Button>(commands, "bnTestCmd").PerformClick();
                Assert.True(Ui.WaitFor(() => Printed("FLAPS_UP 3")));
            }
            finally
            {
                Ui.Close(main);
            }
        }
    }
}

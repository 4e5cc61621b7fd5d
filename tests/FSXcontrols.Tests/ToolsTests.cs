/*
 * Drives the main window's Tools menu and its save on closing, and checks the results both on
 * screen and in the files on disk. Every file a test can change is listed in kept, which Dispose
 * releases last, after any quick-views window and the main form. The device manager's menu click
 * returns only once that window closes, so Devices does its work from a timer tick during the
 * click and rethrows any failure afterwards. The quick-views window is read from the main form's
 * private mQuickViews field, which keeps the same FSXView across openings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Linq;
using IniFiles;
using Xunit;

namespace FSXcontrols.Tests
{
    // The main window's Tools menu (devices, quick views, CH command list) and its save on exit.
    public class ToolsTests : IDisposable
    {
        /// <summary>
        /// GUIDs as they appear in Standard.xml section names of the form Name{GUID}; the Old and
        /// Logitech rows are the ones shown in Salmon.
        /// </summary>
        const string Old = "3F1D0A20-5C6E-11DF-8001-444553540000", Pedals = "8E2B7C40-1D3F-11E1-8002-444553540000",
            Saitek = "5A1E30B0-9F8B-11E0-8001-444553540000", Logitech = "0C3A1E70-2B4D-11E2-8003-444553540000";
        /// <summary>
        /// Built from FSXSetupPath, so this aircraft file is in the setup tree rather than beside
        /// the configuration files.
        /// </summary>
        static readonly string C172 = Utils.FSXSetupPath + "SimObjects/Airplanes/C172/aircraft.cfg";
        readonly KeptFiles kept = new KeptFiles(Utils.FSXConfigPath + "EQmodule.cfg", Utils.FSXConfigPath + "Controls/Standard.xml",
            Utils.FSXConfigPath + "cameras.cfg", Utils.FSXConfigPath + "fsx.cfg", C172);
        FSXcontrols form;

        public ToolsTests()
        {
            // Not probed: the probe would start this test runner (Program.LoadTest).
            Utils.EQmodule.SetString("Blacklist", "StandIn.gau", "N");
            Ui.ClearBindings();
            form = new FSXcontrols();
            form.Show();
        }

        public void Dispose()
        {
            // The field stays null in tests that never open quick views.
            FSXView views = QuickViews;
            if (views != null) views.Dispose();
            // A test that closed the form itself leaves it already disposed.
            if (!form.IsDisposed) Ui.Close(form);
            kept.Dispose();
        }

        void Tool(string item)
        {
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnTools").DropDownItems[item].PerformClick();
        }

        // Opens the device manager from the menu, works in it while it is shown, then closes it.
        void Devices(Action<DeviceManager, ListView> work)
        {
            Exception failure = null;
            // A Windows Forms timer ticks on the UI thread, so it keeps running while the device
            // manager's window is shown.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                DeviceManager dm = Application.OpenForms.OfType<DeviceManager>().FirstOrDefault();
                // Ticks before the window opens do nothing; the first tick that finds it stops the
                // timer, so work runs only once.
                if (dm == null) return;
                timer.Stop();
                try { work(dm, Ui.Find<ListView>(dm, "lvDevices")); }
                catch (Exception x) { failure = x; }
                dm.Close();
            };
            timer.Start();
            Tool("mnDevices");
            // ExceptionDispatchInfo rethrows with the original stack trace.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        static ListViewItem Row(ListView rows, string guid)
        {
            // Column 1 holds the GUID and column 2 a count of bindings; Single throws if no row or
            // more than one row has the GUID.
            return rows.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == guid);
        }

        static void Select(ListView rows, params ListViewItem[] items)
        {
            // Leaves exactly the given rows selected and clears every other row.
            foreach (ListViewItem i in rows.Items) i.Selected = items.Contains(i);
        }

        static XElement Section(string name)
        {
            // Reads Standard.xml from disk, so only saved changes show; the result is null when no
            // section has that name.
            return XDocument.Load(Utils.FSXConfigPath + "Controls/Standard.xml").Root.Elements("SimControls.Map")
                .SingleOrDefault(m => m.Element("Name").Value == name);
        }

        FSXView QuickViews
        {
            get { return (FSXView)typeof(FSXcontrols).GetField("mQuickViews", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form); }
        }

        // Links the selected key to a view as a double-click on the view does.
        static void Link(FSXView views, int key, string view)
        {
            Ui.Find<ListBox>(views, "lsHKeys").SelectedIndex = key;
            ListBox list = Ui.Find<ListBox>(views, "lsViews");
            // Items read "key\tview", and the view name after the tab is matched; a missing name
            // gives index -1.
            list.SelectedIndex = list.Items.Cast<object>().Select(v => v.ToString().Split('\t')[1]).ToList().IndexOf(view);
            // The handler is called directly and does what a double-click on the view would do.
            Ui.Call(views, "lsViews_DoubleClick", list, EventArgs.Empty);
        }

        [Fact]
        public void MovesADisconnectedSticksBindingsToTheConnectedOneAndSavesOnExit()
        {
            Devices((dm, rows) =>
            {
                Assert.Equal(new[] { "KEYBOARD_MAIN", "KEYBOARD_SLEW", "Saitek X52 Flight Controller", "Saitek X52 Flight Controller SLEW",
                    "Logitech Extreme 3D", "CH Pro Pedals USB", "CH Pro Pedals USB", "Mouse Yoke" }, rows.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Only these two devices are shown in Salmon, in row order.
                Assert.Equal(new[] { Logitech, Old }, rows.Items.Cast<ListViewItem>().Where(i => i.BackColor == Color.Salmon).Select(i => i.SubItems[1].Text));
                Assert.Equal("1", Row(rows, Old).SubItems[2].Text);
                Select(rows, Row(rows, Old));
                // Swap moves the disconnected row's binding onto the connected Pedals row, which
                // then counts 1 and loses the Salmon colour.
                Ui.Find<Button>(dm, "bnSwap").PerformClick();
                Assert.Equal("1", Row(rows, Pedals).SubItems[2].Text);
                Assert.NotEqual(Color.Salmon, Row(rows, Pedals).BackColor);
            });
            GhostMouseControl gm = Ui.Find<GhostMouseControl>(form, "GhostMouse");
            // The move is held in memory until saved.
            Assert.True(gm.IsUnsaved());

            // Yes answers the save question on closing, so Standard.xml is written before the
            // checks below.
            Ui.Close(form, DialogResult.Yes);
            Assert.Equal("BRAKES", Section("CH Pro Pedals USB{" + Pedals + "}").Element("Entry").Element("Down").Value);
            // The old section is kept in the file but left without entries.
            Assert.Null(Section("CH Pro Pedals USB{" + Old + "}").Element("Entry"));
        }

        [Fact]
        public void SwapIsOfferedOnlyWhenEverySelectedStickIsDisconnected()
        {
            Devices((dm, rows) =>
            {
                Button swap = Ui.Find<Button>(dm, "bnSwap");
                Select(rows, Row(rows, Old), Row(rows, Logitech));
                // Swap is on when every selected row is Salmon, and turns off once the connected
                // Pedals row joins the selection.
                Assert.True(swap.Enabled);
                Select(rows, Row(rows, Old), Row(rows, Pedals));
                Assert.False(swap.Enabled);
                // A stick without a connected twin keeps its GUID.
                Select(rows, Row(rows, Logitech));
                swap.PerformClick();
                Assert.Equal(Color.Salmon, Row(rows, Logitech).BackColor);
            });
        }

        [Fact]
        public void CopiesAGuidOntoAnotherDevice()
        {
            Devices((dm, rows) =>
            {
                Select(rows, rows.Items.Cast<ListViewItem>().Single(i => i.Text == "Saitek X52 Flight Controller"));
                Ui.Find<Button>(dm, "bnCopyGuid").PerformClick();
                // Copy puts the selected row's GUID on the clipboard as text.
                Assert.Equal(Saitek, Clipboard.GetText());
                Select(rows, rows.Items.Cast<ListViewItem>().Single(i => i.Text == "Logitech Extreme 3D"));
                Ui.Find<Button>(dm, "bnPasteGuid").PerformClick();
                ListViewItem stick = rows.Items.Cast<ListViewItem>().Single(i => i.Text == "Logitech Extreme 3D");
                // Paste replaces the row's GUID, and the row is no longer shown in Salmon.
                Assert.Equal(Saitek, stick.SubItems[1].Text);
                Assert.NotEqual(Color.Salmon, stick.BackColor);
            });
            XDocument doc = Ui.Find<GhostMouseControl>(form, "GhostMouse").XCommands;
            // The renamed section shows up in the in-memory XCommands document, without a save.
            Assert.Contains(doc.Root.Elements("SimControls.Map"), m => m.Element("Name").Value == "Logitech Extreme 3D{" + Saitek + "}");
        }

        [Fact]
        public void ClearsAndDeletesDeviceSectionsOnlyWhenConfirmed()
        {
            Devices((dm, rows) =>
            {
                Select(rows, Row(rows, Logitech));
                // Each click that asks for confirmation has its answer set before the click.
                Ui.Answer(DialogResult.OK);
                Ui.Find<Button>(dm, "bnClear").PerformClick();
                // Clearing keeps the row but leaves it with 0 bindings.
                Assert.Equal("0", Row(rows, Logitech).SubItems[2].Text);

                Select(rows, rows.Items.Cast<ListViewItem>().Single(i => i.Text == "Mouse Yoke"));
                Ui.Answer(DialogResult.Cancel);
                Ui.Find<Button>(dm, "bnDelete").PerformClick();
                // A cancelled delete leaves all eight rows.
                Assert.Equal(8, rows.Items.Count);
                Ui.Answer(DialogResult.OK);
                Ui.Find<Button>(dm, "bnDelete").PerformClick();
                Assert.DoesNotContain("Mouse Yoke", rows.Items.Cast<ListViewItem>().Select(i => i.Text));
            });
            XDocument doc = Ui.Find<GhostMouseControl>(form, "GhostMouse").XCommands;
            // The Logitech section stays in the document with no entries, while the deleted
            // device's section is gone.
            Assert.Empty(doc.Root.Elements("SimControls.Map").Single(m => m.Element("Name").Value.StartsWith("Logitech")).Elements("Entry"));
            Assert.DoesNotContain(doc.Root.Elements("SimControls.Map"), m => m.Element("Name").Value == "Mouse Yoke");
        }

        [Fact]
        public void BindsNumberKeysToCamerasGloballyAndPerAircraft()
        {
            Tool("mnQuickViews");
            FSXView views = QuickViews;
            Link(views, 3, "Tower");
            Ui.Find<Button>(views, "bnClose").PerformClick();
            Assert.False(views.Visible);
            // Tower is saved as CameraDefinition.002 in the global cameras.cfg, with the key
            // number as HotKeySelect.
            Assert.Equal(3, new IniFile(Utils.FSXConfigPath + "cameras.cfg").GetInt("CameraDefinition.002", "HotKeySelect", -1));

            Tool("mnQuickViews");
            // The close button only hid the window, so the menu shows the same instance again.
            Assert.Same(views, QuickViews);
            Assert.True(views.Visible);
            Ui.Find<ComboBox>(views, "cbAC").SelectedItem = "Skyhawk 172SP (Cessna)";
            // After the aircraft is chosen, key 3 still lists Tower and now carries a star.
            Assert.Equal("3*\tTower", Ui.Find<ListBox>(views, "lsHKeys").Items[3].ToString());
            Link(views, 4, "Right Wing");
            views.Close();
            // With an aircraft chosen, the new link is saved in that aircraft's cfg rather than in
            // cameras.cfg.
            Assert.Equal(4, new IniFile(C172).GetInt("CameraDefinition.002", "HotKeySelect", -1));
            // The application's exit is not cancelled.
            var exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
            Ui.Call(views, "FSXView_FormClosing", views, exit);
            Assert.False(exit.Cancel);
        }

        [Fact]
        public void AKeyMovesToTheLastViewLinkedAndKeyZeroIsSavedAsTen()
        {
            Tool("mnQuickViews");
            FSXView views = QuickViews;
            Link(views, 0, "Tower");
            // Tower now shows key 0, while Spot, with no link, shows a blank key.
            Assert.Equal(new[] { "0\tTower", " \tSpot" }, Ui.Find<ListBox>(views, "lsViews").Items.Cast<object>().Select(v => v.ToString()).Where(v => v.EndsWith("Tower") || v.EndsWith("Spot")));
            Link(views, 1, "Cockpit");
            // The same key on the same view again removes the link.
            Link(views, 1, "Cockpit");
            Ui.Find<Button>(views, "bnClose").PerformClick();
            var cameras = new IniFile(Utils.FSXConfigPath + "cameras.cfg");
            // Key 0 is written as 10.
            Assert.Equal("10", cameras.GetString("CameraDefinition.002", "HotKeySelect", ""));
            // No other camera keeps a HotKeySelect, including the one that Cockpit was linked to
            // and then unlinked from.
            Assert.Equal("", cameras.GetString("CameraDefinition.004", "HotKeySelect", ""));
            Assert.Equal("", cameras.GetString("CameraDefinition.003", "HotKeySelect", ""));
            Assert.Equal("", cameras.GetString("CameraDefinition.001", "HotKeySelect", ""));
        }

        [Fact]
        public void SetsTheVirtualCockpitEyePoint()
        {
            Tool("mnQuickViews");
            FSXView views = QuickViews;
            Ui.Find<ComboBox>(views, "cbAC").SelectedItem = "Skyhawk 172SP (Cessna)";
            // Revert stays off until something on the aircraft changes.
            Assert.False(Ui.Find<Button>(views, "bnRevert").Enabled);
            Ui.Find<NumericUpDown>(views, "nBF").UpButton();
            Ui.Find<Button>(views, "bnClose").PerformClick();
            // One step up on nBF changes the first of the three eyepoint numbers saved in the
            // aircraft file.
            Assert.Equal("-3.20,-0.90,1.80", new IniFile(C172).GetString("Views", "Eyepoint", ""));
        }

        [Fact]
        public void GivesEveryVirtualCockpitCameraTheSamePanSettings()
        {
            Tool("mnQuickViews");
            FSXView views = QuickViews;
            Ui.Find<ComboBox>(views, "cbAC").SelectedItem = "Skyhawk 172SP (Cessna)";
            ListBox list = Ui.Find<ListBox>(views, "lsViews");
            list.SelectedIndex = 1;
            // Reading pan settings is off with the second view selected and on with the first.
            Assert.False(Ui.Find<Button>(views, "bnPanGet").Enabled);
            list.SelectedIndex = 0;
            Ui.Find<Button>(views, "bnPanGet").PerformClick();
            Assert.Equal(75, Ui.Find<NumericUpDown>(views, "HeadingPanRate").Value);
            Ui.Find<NumericUpDown>(views, "HeadingPanRate").Value = 60;
            Ui.Find<Button>(views, "bnPanSet").PerformClick();
            // The new setting goes to both the global file and the aircraft file, but only to
            // CameraDefinition.001 in each.
            foreach (var file in new[] { Utils.FSXConfigPath + "cameras.cfg", C172 })
            {
                var cfg = new IniFile(file);
                Assert.Equal(new[] { "60", "30", "2", "1.2" }, new[] { "HeadingPanRate", "PitchPanRate", "PanAcceleratorTime", "ZoomPanScalar" }
                    .Select(k => cfg.GetString("CameraDefinition.001", k, "")));
                Assert.Equal("", cfg.GetString("CameraDefinition.002", "HeadingPanRate", ""));
            }
        }

        [Fact]
        public void WritesTheCHCommandList()
        {
            string folder = Path.Combine(Path.GetTempPath(), "fsxcontrols-gm-cmc");
            string[] lines = Ui.ExportCHList(folder, () => Tool("mnCMCfile"));
            // Each line pads the command name to 39 characters and then adds a tab and the key
            // text.
            Assert.Equal(new[]
            {
                "GearToggle".PadRight(39) + "\tHOLD g ",
                "PanelIdToggle".PadRight(39) + "\tHOLD SHF 1 ",
                "SlewAltitUpFast_slew".PadRight(39) + "\tHOLD q ",
            }, lines);
            // The chosen folder is kept in EQmodule.cfg for the next export.
            Assert.Equal(folder, Utils.EQmodule.GetString("FSXcontrols", "CMCpath", ""));
        }

        [Fact]
        public void ExitAsksToSaveEachScreenAndCancelKeepsTheWindowOpen()
        {
            string fsxcfg = Utils.FSXConfigPath + "fsx.cfg";
            TreeView aircrafts = Ui.Find<TreeView>(form, "tvAircrafts");
            // Selecting the fsx.cfg node loads that file into tbCfgFile, where the edit below is
            // made.
            aircrafts.SelectedNode = aircrafts.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => n.Text == "fsx.cfg");
            Ui.Find<TextBox>(form, "tbCfgFile").Text += "[Sound]\r\nSOUND=1\r\n";
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnCommands").PerformClick();
            CommandsControl commands = Ui.Find<CommandsControl>(form, "Commands");
            TreeView tree = Ui.Find<TreeView>(commands, "tvEvents");
            tree.SelectedNode = Ui.Node(tree, "Landing gear, flaps, brakes", "GEAR_TOGGLE").Nodes[0];
            // Deletes the first binding under GEAR_TOGGLE, the G key that KEYBOARD_MAIN holds on
            // disk.
            Ui.Find<Button>(commands, "bnDelete").PerformClick();

            // The first question is answered Yes, which saves fsx.cfg, and the second Cancel,
            // which stops the close; asked collects the question texts.
            var asked = Ui.Answer(DialogResult.Yes, DialogResult.Cancel);
            form.Close();
            Assert.False(form.IsDisposed);
            Assert.Contains("File fsx.cfg was changed. Save it?", asked);
            Assert.Contains("The Commands configuration was changed. Do you want to save it?", asked);
            Assert.Contains("SOUND=1", File.ReadAllText(fsxcfg));
            // The cancelled question left Standard.xml unsaved, so G is still bound on disk.
            Assert.NotNull(Section("KEYBOARD_MAIN").Elements("Entry").FirstOrDefault(e => e.Element("Key").Value == "G"));

            // Closing again with Yes saves the Commands change, and the G entry is gone from disk.
            Ui.Close(form, DialogResult.Yes);
            Assert.Null(Section("KEYBOARD_MAIN").Elements("Entry").FirstOrDefault(e => e.Element("Key").Value == "G"));
        }
    }
}

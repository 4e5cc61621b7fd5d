/*
 * Drives the commands screen of the main window. It covers the tree of simulator events with their
 * key and joystick bindings, the filters and slew mode, the capture of keys and joystick buttons,
 * saving the controls XML file, the usage lists and the command export. EQmodule.cfg and
 * Controls/Standard.xml are handed to a KeptFiles object when the test object is made, and that
 * object is disposed only after the window is closed. Keys are sent as xdotool commands. Joystick
 * buttons are produced by writing a button number into dinput8.cfg in HOME while the capture
 * waits, then writing the old text back. Saved reads the file from disk, so assertions check what
 * a save actually wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace FSXcontrols.Tests
{
    public class CommandsTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these files are handed to
        /// KeptFiles before the blacklist entry is written to EQmodule.cfg.
        /// </summary>
        readonly KeptFiles kept = new KeptFiles(Utils.FSXConfigPath + "EQmodule.cfg", Utils.FSXConfigPath + "Controls/Standard.xml");
        FSXcontrols form;
        CommandsControl commands;
        TreeView tree;

        public CommandsTests()
        {
            // Not probed: the probe would start this test runner (Program.LoadTest).
            Utils.EQmodule.SetString("Blacklist", "StandIn.gau", "N");
            Open();
        }

        void Open()
        {
            // Runs before each new window is made, including windows reopened inside a test.
            Ui.ClearBindings();
            form = new FSXcontrols();
            form.Show();
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnCommands").PerformClick();
            commands = Ui.Find<CommandsControl>(form, "Commands");
            tree = Ui.Find<TreeView>(commands, "tvEvents");
            // A condition that is never true makes this a fixed 100 ms pause; its result is
            // ignored.
            Ui.WaitFor(() => false, 100);
        }

        void Close()
        {
            Ui.Close(form);
        }

        public void Dispose()
        {
            Close();
            kept.Dispose();
        }

        /// <summary>
        /// Walks the tree by node texts: first the category, then the command, then a binding if
        /// one is given.
        /// </summary>
        TreeNode Node(params string[] path)
        {
            return Ui.Node(tree, path);
        }

        static string[] Texts(TreeNode n)
        {
            return n.Nodes.Cast<TreeNode>().Select(c => c.Text).ToArray();
        }

        /// <summary>
        /// Searches only inside the commands control. The GhostMouse screen uses some of the same
        /// names, such as tvEvents, so this returns this screen's copy.
        /// </summary>
        T Get<T>(string name) where T : Control
        {
            return Ui.Find<T>(commands, name);
        }

        /// <summary>
        /// Searches the tool strip's top-level items and, one level down, the items of its
        /// drop-down buttons. Single throws if the name is missing or appears twice.
        /// </summary>
        ToolStripItem Tool(string name)
        {
            ToolStrip strip = Get<ToolStrip>("toolStrip");
            return strip.Items.Cast<ToolStripItem>().Concat(strip.Items.OfType<ToolStripDropDownItem>().SelectMany(d => d.DropDownItems.Cast<ToolStripItem>()))
                .Single(i => i.Name == name);
        }

        /// <summary>
        /// The filter items hang under the main menu's mnCommandFilter item, not on the commands
        /// tool strip.
        /// </summary>
        ToolStripMenuItem Filter(string name)
        {
            return Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnCommandFilter").DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Name == name);
        }

        // Selects a command and captures a key in the input box as a user does (a click starts it).
        void Capture(TreeNode command, string key, string text)
        {
            tree.SelectedNode = command;
            // The pointer is moved off the window and a short pause follows before the click
            // handler starts the capture.
            Ui.Xdotool("mousemove 5 1020");
            Ui.WaitFor(() => false, 100);
            TextBox input = Get<TextBox>("tbInput");
            input.Focus();
            Ui.Call(commands, "tbInput_Click", input, EventArgs.Empty);
            Ui.Xdotool("keydown " + key);
            // Either Add or Change counts as the capture being taken: Add after a command is
            // selected, Change after a binding is selected.
            bool taken = Ui.WaitFor(() => input.Text == text && (Get<Button>("bnAdd").Enabled || Get<Button>("bnChange").Enabled));
            // The key is released before the assertion, so a failed capture does not leave the key
            // held for later tests.
            Ui.Xdotool("keyup " + key);
            Assert.True(taken, "captured '" + input.Text + "'");
        }

        // Selects a node and presses a button of the stand-in Saitek stick while the input box captures.
        void CaptureButton(TreeNode node, int button)
        {
            // The joystick list is read first so that the finally block can restore it exactly.
            string joysticks = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "dinput8.cfg");
            string sticks = File.ReadAllText(joysticks);
            tree.SelectedNode = node;
            TextBox input = Get<TextBox>("tbInput");
            input.Focus();
            Ui.Call(commands, "tbInput_Click", input, EventArgs.Empty);
            // The capture is started before the button number is written in. The original text
            // goes back in finally, even when the wait fails.
            File.WriteAllText(joysticks, sticks.Replace("Flight Controller;12;", "Flight Controller;12;" + button));
            try
            {
                Assert.True(Ui.WaitFor(() => Get<Button>("bnAdd").Enabled || Get<Button>("bnChange").Enabled));
            }
            finally
            {
                File.WriteAllText(joysticks, sticks);
            }
        }

        /// <summary>
        /// Presses the main part of the split button, not its drop-down.
        /// </summary>
        void Save()
        {
            ((ToolStripSplitButton)Tool("SaveStrip")).PerformButtonClick();
        }

        /// <summary>
        /// Loads a fresh copy from disk on each call, so earlier results never hide a later save.
        /// </summary>
        XmlDocument Saved()
        {
            var doc = new XmlDocument();
            doc.Load(Utils.FSXConfigPath + "Controls/Standard.xml");
            return doc;
        }

        [Fact]
        public void BrowsesBindingsFilteredInNormalAndSlewMode()
        {
            Assert.Equal(new[] { "G", "{Saitek X52 Flight Controller}:button:2" }, Texts(Node("Landing gear, flaps, brakes", "GEAR_TOGGLE")));
            // A binding whose device is not connected is still listed, in salmon and with a
            // tooltip naming the missing joystick.
            TreeNode away = Node("Landing gear, flaps, brakes", "PARKING_BRAKES").Nodes[0];
            Assert.Equal(System.Drawing.Color.Salmon, away.BackColor);
            Assert.Contains("{Joystick not connected}", away.ToolTipText);
            Assert.DoesNotContain("PAUSE_ON", Texts(Node("Simulation")));

            // PAUSE_ON is hidden under the default filter and appears once the advanced filter is
            // clicked.
            Filter("mnCmdAdvanced").PerformClick();
            Assert.Contains("PAUSE_ON", Texts(Node("Simulation")));
            // The assigned filter keeps only commands that have a binding. The second click turns
            // it off again before the slew checks.
            Filter("mnCmdAssigned").PerformClick();
            Assert.Equal(new[] { "GEAR_TOGGLE", "BRAKES", "PARKING_BRAKES" }, Texts(Node("Landing gear, flaps, brakes")));
            Filter("mnCmdAssigned").PerformClick();

            ((ToolStripButton)Tool("mnSlew")).Checked = true;
            // In slew mode only slew-map bindings are shown, so the gear command has no children.
            Assert.Equal(new[] { "Q" }, Texts(Node("Slew", "SLEW_ALTIT_UP_FAST")));
            Assert.Empty(Node("Landing gear, flaps, brakes", "GEAR_TOGGLE").Nodes);
        }

        [Fact]
        public void SearchesACommandByName()
        {
            ToolStripItem search = Tool("Search");
            search.Text = "GEAR_UP";
            // The key-press handler is invoked directly with Enter and with the search item as
            // sender.
            Ui.Call(commands, "Search_KeyPress", search, new KeyPressEventArgs('\r'));
            Assert.Equal("GEAR_UP", tree.SelectedNode.Text);
        }

        [Fact]
        public void BindsChangesAndDeletesWithTheDuplicateWarning()
        {
            TreeNode strobes = Node("Lights", "STROBES_TOGGLE");
            // G is already bound to GEAR_TOGGLE, so the capture succeeds but the status strip
            // shows the warning. Add is never clicked, so nothing is bound.
            Capture(strobes, "g", "G");
            Assert.Equal("Already assigned to <GEAR_TOGGLE>", ((StatusStrip)Get<StatusStrip>("stbMain")).Items["lbErrMsg"].Text);

            Capture(strobes, "ctrl+F3", "CTRL+F3");
            // A repeat of 4 appears in the command text as a bracketed suffix, and GetFSXCommand
            // returns that text for the key.
            Get<NumericUpDown>("udRepeat").Value = 4;
            Get<Button>("bnAdd").PerformClick();
            Assert.Equal(new[] { "CTRL+F3" }, Texts(strobes));
            Assert.Equal("STROBES_TOGGLE [4]", form.GetFSXCommand("CTRL+F3"));

            // Changed to another key, keeping its repeat, then deleted.
            TreeNode bound = strobes.Nodes[0];
            // Capturing with the binding selected enables Change, and the changed key keeps the
            // repeat of 4.
            Capture(bound, "F2", "F2");
            Get<Button>("bnChange").PerformClick();
            Assert.Equal("F2", strobes.Nodes[0].Text);
            Assert.Equal("STROBES_TOGGLE [4]", form.GetFSXCommand("F2"));
            // Delete acts on the selected binding node, so it is selected again after the change
            // rebuilt it.
            tree.SelectedNode = strobes.Nodes[0];
            Get<Button>("bnDelete").PerformClick();
            Assert.Empty(strobes.Nodes);
            // A key with no binding gives an empty string, not null.
            Assert.Equal("", form.GetFSXCommand("F2"));
        }

        [Fact]
        public void BindsAJoystickButton()
        {
            CaptureButton(Node("Lights", "STROBES_TOGGLE"), 5);
            Assert.Equal("Saitek X52 Flight Controller", Get<TextBox>("tbDevice").Text);
            Get<Button>("bnAdd").PerformClick();
            Assert.Equal(new[] { "{Saitek X52 Flight Controller}:button:5" }, Texts(Node("Lights", "STROBES_TOGGLE")));
            // The device's map is found by its GUID and the zero-based button number.
            Assert.Equal("STROBES_TOGGLE", form.GetFSXCommand("5A1E30B0-9F8B-11E0-8001-444553540000", 5));
        }

        [Fact]
        public void ASlewModeJoystickButtonIsBoundInTheDevicesSlewMap()
        {
            ((ToolStripButton)Tool("mnSlew")).Checked = true;
            // Slew mode is on before the capture, so Add writes to the device's slew map. That map
            // is named with the device name, SLEW and the GUID in braces.
            CaptureButton(Node("Slew", "SLEW_LEFT"), 5);
            Get<Button>("bnAdd").PerformClick();
            Assert.Equal(new[] { "{Saitek X52 Flight Controller}:button:5" }, Texts(Node("Slew", "SLEW_LEFT")));
            Save();
            XmlNode map = Saved().SelectSingleNode("//SimControls.Map[Name='Saitek X52 Flight Controller SLEW{5A1E30B0-9F8B-11E0-8001-444553540000}']");
            // Entries of a joystick map are matched by Index, and the command is in Down.
            Assert.Equal("SLEW_LEFT", map.SelectSingleNode("Entry[Index='5']/Down").InnerText);
        }

        [Fact]
        public void TheNormalModeUsageListLeavesASlewOnlyButtonUnmarked()
        {
            // The window is closed before the file is edited, so the next Open reads the added
            // slew entry for button 5.
            Close();
            string file = Utils.FSXConfigPath + "Controls/Standard.xml";
            File.WriteAllText(file, File.ReadAllText(file).Replace("SLEW{5A1E30B0-9F8B-11E0-8001-444553540000}</Name>",
                "SLEW{5A1E30B0-9F8B-11E0-8001-444553540000}</Name><Entry><Index>5</Index><Down>SLEW_LEFT</Down></Entry>"));
            Open();
            // Exactly one row is marked X in column 1, the row at index 2, so the added slew entry
            // adds no mark in that column.
            commands.ShowShortcutUsage("joystick:0:button:5");
            Assert.Equal(new[] { 2 }, Get<ListView>("lvUseList").Items.Cast<ListViewItem>().Where(i => i.SubItems[1].Text == "X").Select(i => i.Index));
        }

        [Fact]
        public void AReboundJoystickButtonKeepsOneBindingAndAChangedOneIsFoundByItsKey()
        {
            // Button 2 is bound to GEAR_TOGGLE: adding it to FLAPS_DOWN moves it there.
            CaptureButton(Node("Landing gear, flaps, brakes", "FLAPS_DOWN"), 2);
            // Adding the button to FLAPS_DOWN leaves GEAR_TOGGLE with only its key.
            Get<Button>("bnAdd").PerformClick();
            Assert.Equal(new[] { "G" }, Texts(Node("Landing gear, flaps, brakes", "GEAR_TOGGLE")));
            Save();
            // The brace right after the device name in the XPath matches the normal map and leaves
            // out the slew map, whose name has SLEW before the brace.
            XmlNode entry = Saved().SelectSingleNode("//SimControls.Map[contains(Name,'Saitek X52 Flight Controller{')]/Entry[Index='2']");
            // Only one Down is left under Index 2, so the old GEAR_TOGGLE command is gone from the
            // file.
            Assert.Equal(new[] { "FLAPS_DOWN" }, entry.SelectNodes("Down").Cast<XmlNode>().Select(d => d.InnerText));

            CaptureButton(Node("Landing gear, flaps, brakes", "FLAPS_DOWN").Nodes[0], 7);
            Get<Button>("bnChange").PerformClick();
            // The binding node's Name uses the device GUID while its Text shows the device name,
            // so Find by that key locates the changed binding.
            TreeNode changed = tree.Nodes.Find("{5A1E30B0-9F8B-11E0-8001-444553540000}:button:7", true).Single();
            Assert.Equal("{Saitek X52 Flight Controller}:button:7", changed.Text);
            Assert.Equal("FLAPS_DOWN", changed.Parent.Text);
        }

        [Fact]
        public void SavesAfterABackupAndAsksBeforeOpeningOverChanges()
        {
            Capture(Node("Lights", "STROBES_TOGGLE"), "F3", "F3");
            Get<Button>("bnAdd").PerformClick();
            // The No answer to the save question before opening discards the added binding.
            var asked = Ui.Answer(DialogResult.No);
            Tool("OpenStd").PerformClick();
            Assert.Contains("Configuration was changed. Do you want to save it?", asked);
            Assert.Empty(Node("Lights", "STROBES_TOGGLE").Nodes);

            Capture(Node("Lights", "STROBES_TOGGLE"), "F3", "F3");
            Get<Button>("bnAdd").PerformClick();
            Save();
            // The XPath requires an entry in the keyboard map whose Key is F3 and whose Down is
            // STROBES_TOGGLE.
            Assert.NotNull(Saved().SelectSingleNode("//SimControls.Map[Name='KEYBOARD_MAIN']/Entry[Key='F3']/Down[.='STROBES_TOGGLE']"));
            Assert.True(File.Exists(Utils.FSXConfigPath + "Controls/Standard.xml.bak"));

            string copy = Path.Combine(Path.GetTempPath(), "fsxcontrols-copy", "Standard.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            // Any copy left over from an earlier run is deleted, so the content check reads only
            // this run's save.
            File.Delete(copy);
            Ui.TypeIntoFileDialog("Save As", copy);
            Tool("SaveAs").PerformClick();
            Assert.Contains("STROBES_TOGGLE", File.ReadAllText(copy));
            // Save goes on writing the file saved as.
            tree.SelectedNode = Node("Lights", "STROBES_TOGGLE").Nodes[0];
            Get<Button>("bnDelete").PerformClick();
            Save();
            Assert.DoesNotContain("STROBES_TOGGLE", File.ReadAllText(copy));
            // The default file still holds F3, which shows that the delete was written only to the
            // copy.
            Assert.NotNull(Saved().SelectSingleNode("//Entry[Key='F3']/Down[.='STROBES_TOGGLE']"));

            // Yes, with the file's folder gone and the Save As cancelled, keeps the changes.
            Directory.Delete(Path.GetDirectoryName(copy), true);
            Capture(Node("Lights", "STROBES_TOGGLE"), "F4", "F4");
            Get<Button>("bnAdd").PerformClick();
            Ui.Answer(DialogResult.Yes);
            Ui.TypeIntoFileDialog("Save As", null);
            Tool("OpenStd").PerformClick();
            // F4 is still bound after the open, so the changes were kept.
            Assert.Equal(new[] { "F4" }, Texts(Node("Lights", "STROBES_TOGGLE")));
        }

        [Fact]
        public void FindsEveryUseOfAKeyAndGoesToTheGhostMouseOnes()
        {
            // Aircraft choice 1 is set in the main menu's only combo box before the GhostMouse
            // screen is shown.
            form.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single().SelectedIndex = 1;
            // The GhostMouse screen has been shown before (its first showing fills it anew).
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnGhostMouse").PerformClick();
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnCommands").PerformClick();
            ListView uses = Get<ListView>("lvUseList");
            uses.Focus();
            // The key is held until the list fills, then released before the assertion.
            Ui.Xdotool("keydown ctrl+shift+b");
            bool found = Ui.WaitFor(() => uses.Items.Count > 0);
            Ui.Xdotool("keyup ctrl+shift+b");
            Assert.True(found);
            ListViewItem gm = uses.Items.Cast<ListViewItem>().Single(i => i.Text == "CTRL+SHIFT+B");
            // Column 4 marks GhostMouse uses. Its Tag holds a ShortcutInfo whose Descriptor is the
            // MouseAction of that binding.
            Assert.Equal("X", gm.SubItems[4].Text);
            Assert.Equal("Airspeed bug", ((MouseAction)((ShortcutInfo)gm.SubItems[4].Tag).Descriptor).Name);

            commands.ShowShortcutUsage("CTRL+SHIFT+V");
            ListViewItem camera = uses.Items.Cast<ListViewItem>().Single(i => i.Text == "CTRL+SHIFT+V");
            // Column 3 marks camera uses, and their ShortcutInfo Command names the camera.
            Assert.Equal("X", camera.SubItems[3].Text);
            Assert.Equal("Camera: Global camera 'Tower overview'", ((ShortcutInfo)camera.SubItems[3].Tag).Command);
            commands.ShowShortcutUsage("g");
            // A lower-case g is listed as G and marked in column 1.
            Assert.Equal("X", uses.Items.Cast<ListViewItem>().Single(i => i.Text == "G").SubItems[1].Text);

            // Pointing at the GhostMouse use and clicking shows it on the GhostMouse screen.
            commands.ShowShortcutUsage("CTRL+SHIFT+B");
            gm = uses.Items.Cast<ListViewItem>().Single(i => i.Text == "CTRL+SHIFT+B");
            System.Drawing.Rectangle cell = gm.SubItems[4].Bounds;
            // A mouse move to the centre of the GhostMouse cell comes before the click, so the
            // click acts on the cell under the last move.
            Ui.Call(commands, "lvUseList_MouseMove", uses, new MouseEventArgs(MouseButtons.None, 0, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0));
            Ui.Call(commands, "lvUseList_Click", uses, EventArgs.Empty);
            var ghost = Ui.Find<GhostMouseControl>(form, "GhostMouse");
            Assert.True(ghost.Visible);
            Assert.Equal("Airspeed bug", Ui.Find<ListView>(ghost, "lvDupes").Items.Cast<ListViewItem>().Single().Text);
        }

        [Fact]
        public void ClosingTheWindowEndsTheCaptureOfTheFocusedList()
        {
            Get<ListView>("lvUseList").Focus();
            Close();
            // A capture left running would invoke on the closed window from its timer thread: the
            // exception ends this run.
            Ui.WaitFor(() => false, 300);
        }

        [Fact]
        public void KeyUsageMapShowsTheModifiersOfEachKey()
        {
            ListView map = Get<ListView>("lvKeyUsage");
            ListViewItem one = map.Items["1"];
            // The first column holds the key, and the other five each hold X or a dot; for key 1
            // only the third is marked.
            Assert.Equal(new[] { ".", ".", "X", ".", "." }, one.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text));
            Assert.Equal("X", map.Items["G"].SubItems[1].Text);
        }

        [Fact]
        public void SendCommandTabSaysWhenTheSimulatorIsNotRunning()
        {
            var tabs = Get<TabControl>("tabUtilities");
            tabs.SelectedTab = tabs.TabPages["tpgCommand"];
            // The Enter handler is invoked directly after the tab is selected.
            Ui.Call(commands, "tabCommand_Enter", tabs.SelectedTab, EventArgs.Empty);
            Label message = Get<Label>("lbTestMessage");
            Assert.Equal("Please start FSX first and make sure that SimConnect intalled properly.", message.Text);
            // Without a running simulator the message is shown in red.
            Assert.Equal(System.Drawing.Color.Red, message.ForeColor);
        }

        [Fact]
        public void ExportsTheShortestKeyOfEachCommandToACHList()
        {
            // A second, longer key for the gear: only "G" is kept.
            Capture(Node("Landing gear, flaps, brakes", "GEAR_TOGGLE"), "ctrl+shift+F12", "CTRL+SHIFT+F12");
            Get<Button>("bnAdd").PerformClick();
            string folder = Path.Combine(Path.GetTempPath(), "fsxcontrols-cmc");
            // Each exported line is the command name in camel case, padded to 39 characters, then
            // a tab and the key after HOLD. Slew commands get a _slew suffix. Only the single g
            // key is exported for the gear, not the longer combination just added.
            string[] lines = Ui.ExportCHList(folder, commands.CreateCMCfile);
            Assert.Equal(new[]
            {
                "GearToggle".PadRight(39) + "\tHOLD g ",
                "PanelIdToggle".PadRight(39) + "\tHOLD SHF 1 ",
                "SlewAltitUpFast_slew".PadRight(39) + "\tHOLD q ",
            }, lines);
            // The export folder is stored under CMCpath in EQmodule.cfg.
            Assert.Equal(folder, Utils.EQmodule.GetString("FSXcontrols", "CMCpath", ""));
        }

        [Fact]
        public void GoesToThePanelToggleCommand()
        {
            // The node is found and selected without any search text being typed.
            commands.GoToPanelToggle();
            Assert.Equal("PANEL_ID_TOGGLE", tree.SelectedNode.Text);
        }
    }
}

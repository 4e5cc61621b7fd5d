/*
 * Drives the GhostMouse screen of the main window. It covers the tree of simulator commands, gauge
 * modules and scripts; binding keys and joystick buttons, either natively into the controls XML or
 * as GhostMouse lines in EQmodule.cfg; saving and reloading; the usage grid and lists; gauge
 * images; the module blacklist; and the script editor. Three config files are handed to KeptFiles
 * when the test object is made, and that object is disposed after the window closes. Open builds a
 * new window, so a Close and Open inside a test rereads whatever was saved. Choose picks an
 * aircraft entry in the main menu's combo box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace FSXcontrols.Tests
{
    public class GhostMouseTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these files are handed over
        /// before the blacklist entry is written into EQmodule.cfg.
        /// </summary>
        readonly KeptFiles kept = new KeptFiles(Utils.FSXConfigPath + "EQmodule.cfg", Utils.FSXConfigPath + "EQscripts.cfg",
            Utils.FSXConfigPath + "Controls/Standard.xml");
        FSXcontrols form;
        GhostMouseControl gm;
        TreeView tree;

        public GhostMouseTests()
        {
            // Not probed: the probe would start this test runner (Program.LoadTest).
            Utils.EQmodule.SetString("Blacklist", "StandIn.gau", "N");
            Open();
        }

        void Open()
        {
            // Runs before each new window, so a reopened window starts the same way as the first
            // one.
            Ui.ClearBindings();
            // The pointer is kept off the windows: lists take the focus when it enters them.
            Ui.Xdotool("mousemove 5 1020");
            form = new FSXcontrols();
            form.Show();
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnGhostMouse").PerformClick();
            gm = Ui.Find<GhostMouseControl>(form, "GhostMouse");
            tree = Ui.Find<TreeView>(gm, "tvEvents");
            Ui.WaitFor(() => false, 100);
        }

        // A capture still polling would call into the closed window.
        void Close()
        {
            Ui.Close(form);
        }

        public void Dispose()
        {
            Close();
            kept.Dispose();
        }

        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        /// <summary>
        /// Walks the tree by node texts from the top, such as " FSX", a category and a command. The
        /// root texts start with a space.
        /// </summary>
        TreeNode Node(params string[] path)
        {
            return Ui.Node(tree, path);
        }

        /// <summary>
        /// Searches only inside the GhostMouse control, whose control names repeat some of those on
        /// the commands screen.
        /// </summary>
        T Get<T>(string name) where T : Control
        {
            return Ui.Find<T>(gm, name);
        }

        /// <summary>
        /// Presses the main part of bnSaveStrip, not its drop-down.
        /// </summary>
        void Save()
        {
            ((ToolStripSplitButton)Get<ToolStrip>("tsFiles").Items["bnSaveStrip"]).PerformButtonClick();
        }

        /// <summary>
        /// The index is into the main menu's only combo box. The tests show choice 1 with a .cab
        /// module and its group, and choice 2 with a .gau module.
        /// </summary>
        void Choose(int aircraftChoice)
        {
            form.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single().SelectedIndex = aircraftChoice;
        }

        // Selects a node and captures a key through the event box as a user does.
        void Capture(TreeNode node, string key, string text, bool native = true)
        {
            tree.SelectedNode = node;
            // Unchecking cbFSXnative makes the binding a GhostMouse one, which has no XmlCommand.
            if (!native) Get<CheckBox>("cbFSXnative").Checked = false;
            TextBox ev = Get<TextBox>("tbEvent");
            Button accept = Get<Button>("bnAccept");
            // Lists that the pointer enters take the focus, which would end the capture; so do
            // the panels' layout messages of the selection.
            Ui.Xdotool("mousemove 5 1020");
            Ui.WaitFor(() => false, 100);
            // The tree is focused before the event box, so the box gains the focus anew before the
            // key goes down.
            tree.Focus();
            ev.Focus();
            Ui.Xdotool("keydown " + key);
            // Accept must be enabled and the box must show the expected text. The key is released
            // before the assertion, and the failure message reports the box's text and state.
            bool taken = Ui.WaitFor(() => accept.Enabled && ev.Text == text);
            Ui.Xdotool("keyup " + key);
            Assert.True(taken, "captured '" + ev.Text + "', accept " + accept.Enabled + ", box enabled " + ev.Enabled);
        }

        /// <summary>
        /// Returns the selected node after Accept. The callers read it as the new binding node,
        /// whose text has the form key =&gt; command.
        /// </summary>
        TreeNode Bind(TreeNode node, string key, string text, bool native = true)
        {
            Capture(node, key, text, native);
            Get<Button>("bnAccept").PerformClick();
            return tree.SelectedNode;
        }

        /// <summary>
        /// Single throws if the map is missing or appears twice. SingleOrDefault returns null when
        /// the key has no entry, which the change and delete checks rely on.
        /// </summary>
        static XElement Entry(XDocument doc, string map, string key)
        {
            return doc.Root.Elements("SimControls.Map").Single(m => m.Element("Name").Value == map)
                .Elements("Entry").SingleOrDefault(e => (string)e.Element("Key") == key);
        }

        [Fact]
        public void BrowsesTheGaugesOfTheChosenAircraft()
        {
            // The first two roots are the simulator commands and the scripts, each with a leading
            // space.
            Assert.Equal(new[] { " FSX", " Scripts" }, tree.Nodes.Cast<TreeNode>().Take(2).Select(n => n.Text));
            // The .cab module is not shown under the starting aircraft choice.
            Assert.DoesNotContain(tree.Nodes.Cast<TreeNode>(), n => n.Text == "Cessna.cab");
            // Native bindings show as key => command, for keyboard keys and joystick buttons
            // alike.
            Assert.Equal(new[] { "G => GEAR_TOGGLE", "joystick:0:button:2 => GEAR_TOGGLE" },
                Node(" FSX", "Landing gear, flaps, brakes", "GEAR_TOGGLE").Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Blacklisted modules: a dump requested (N) is green, a failed dump (F) red.
            Assert.Equal(System.Drawing.Color.Red, tree.Nodes.Cast<TreeNode>().Last(n => n.Text == "Failed.gau").ForeColor);

            // Last picks the final root with this name, and the blacklist entry F turns its text
            // red.
            Choose(1);
            TreeNode cab = Node("Cessna.cab");
            // After choice 1 the .cab module's gauges are listed. Selecting one fills the group
            // list with KeyValuePair entries whose Value is a group name.
            Assert.Equal(new[] { "Airspeed", "Clock" }, cab.Nodes.Cast<TreeNode>().Select(n => n.Text));
            tree.SelectedNode = Node("Cessna.cab", "Clock");
            Assert.Contains("Cessnas", Get<ComboBox>("cbGroups").Items.Cast<KeyValuePair<int, string>>().Select(g => g.Value));
        }

        [Fact]
        public void BindsACapturedKeyNativelyAndSavesAndReloadsIt()
        {
            TreeNode box = Node(" FSX", "Lights", "STROBES_TOGGLE");
            tree.SelectedNode = box;
            // A simulator command starts with native binding checked.
            Assert.True(Get<CheckBox>("cbFSXnative").Checked);
            TreeNode bound = Bind(box, "ctrl+s", "CTRL+S");
            Assert.Equal("CTRL+S => STROBES_TOGGLE", bound.Text);
            // XCommands holds the controls XML in memory. The bind changes it before any save and
            // IsUnsaved turns true.
            Assert.Equal("STROBES_TOGGLE", (string)Entry(gm.XCommands, "KEYBOARD_MAIN", "CTRL+S").Element("Down"));
            Assert.True(gm.IsUnsaved());

            Save();
            // Save clears the unsaved flag, keeps a .bak of the old file and writes the entry to
            // disk.
            Assert.False(gm.IsUnsaved());
            Assert.True(File.Exists(Utils.FSXConfigPath + "Controls/Standard.xml.bak"));
            Assert.NotNull(Entry(XDocument.Load(Utils.FSXConfigPath + "Controls/Standard.xml"), "KEYBOARD_MAIN", "CTRL+S"));

            Close();
            Open();
            // After reopening, the binding read from disk is the command's only child.
            Assert.Equal(new[] { "CTRL+S => STROBES_TOGGLE" }, Node(" FSX", "Lights", "STROBES_TOGGLE").Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void WarnsOfStandardXmlConflictsAndDuplicatesInAGauge()
        {
            tree.SelectedNode = Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES");
            TextBox ev = Get<TextBox>("tbEvent");
            // Setting the text directly, without a capture, is enough to show the conflict label.
            ev.Text = "G";
            Label error = Get<Label>("stbError");
            Assert.True(error.Visible);
            Assert.StartsWith("Conflicts with : GEAR_TOGGLE", error.Text);

            // Not native: a GhostMouse binding, kept in EQmodule.cfg.
            TreeNode first = Bind(Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES"), "F7", "F7", false);
            // A binding made with native unchecked has no XmlCommand.
            Assert.Null(((MouseAction)first.Tag).XmlCommand);
            var texts = Ui.Answer(DialogResult.OK);
            // A second non-native F7 on another command under the same root triggers the duplicate
            // warning.
            Bind(Node(" FSX", "Landing gear, flaps, brakes", "BRAKES"), "F7", "F7", false);
            Assert.Contains("Duplicate or conflict use of 'F7' in this gauge. Please check & resolve ambiguity if one exists.", texts);
        }

        [Fact]
        public void EditsCancelsAndDeletesABinding()
        {
            TreeNode bound = Bind(Node(" FSX", "Lights", "STROBES_TOGGLE"), "F9", "F9");
            TextBox ev = Get<TextBox>("tbEvent");
            // Changed, then cancelled: the binding is shown as it was.
            Capture(bound, "F10", "F10");
            Get<Button>("bnCancel").PerformClick();
            // Cancel puts the old key back into the event box.
            Assert.Equal("F9", ev.Text);

            bound = Bind(bound, "F11", "F11");
            Assert.Equal("F11 => STROBES_TOGGLE", bound.Text);
            // Changing the key replaces the XML entry: F9 is gone and F11 is present.
            Assert.Null(Entry(gm.XCommands, "KEYBOARD_MAIN", "F9"));
            Assert.NotNull(Entry(gm.XCommands, "KEYBOARD_MAIN", "F11"));

            // Delete acts on the binding that the last Bind left selected.
            Get<Button>("bnDelete").PerformClick();
            Assert.Empty(Node(" FSX", "Lights", "STROBES_TOGGLE").Nodes);
            Assert.Null(Entry(gm.XCommands, "KEYBOARD_MAIN", "F11"));
        }

        [Fact]
        public void SavesGhostMouseBindingsToEQmoduleAndReloads()
        {
            TreeNode box = Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES");
            tree.SelectedNode = box;
            Get<CheckBox>("cbFSXnative").Checked = false;
            // The parameter value 3 ends up as the last field of the saved line and comes back as
            // Options after reopening.
            Get<NumericUpDown>("udParameter").Value = 3;
            Bind(box, "F7", "F7", false);
            Save();
            // GetSection returns the section's lines as an array, so Contains compares one whole
            // line.
            Assert.Contains("FSX;-2;65752;8137;0;F7;0;3", Utils.EQmodule.GetSection("GMControls"));
            // The first save also leaves a .bak copy of EQmodule.cfg.
            Assert.True(File.Exists(Utils.FSXConfigPath + "EQmodule.cfg.bak"));

            // Reload drops what was not saved; Open Standard.xml reads the bindings once again.
            Bind(Node(" FSX", "Lights", "STROBES_TOGGLE"), "F9", "F9", false);
            // Revert drops the unsaved F9 binding.
            Get<ToolStrip>("tsFiles").Items["bnRevert"].PerformClick();
            Assert.Empty(Node(" FSX", "Lights", "STROBES_TOGGLE").Nodes);
            ((ToolStripSplitButton)Get<ToolStrip>("tsFiles").Items["bnOpenStrip"]).DropDownItems["bnOpenStd"].PerformClick();
            // The saved F7 GhostMouse binding survives the new read of the controls XML.
            Assert.Equal(new[] { "F7 => PARKING_BRAKES" }, Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES").Nodes.Cast<TreeNode>().Select(n => n.Text));

            Close();
            Open();
            // Single fails if the reload listed the binding twice.
            TreeNode kept = Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES").Nodes.Cast<TreeNode>().Single();
            Assert.Equal("F7 => PARKING_BRAKES", kept.Text);
            Assert.Equal(3, ((MouseAction)kept.Tag).Options);
        }

        [Fact]
        public void UsageGridShowsEveryKindOfShortcutAndFindsItsBinding()
        {
            Choose(1);
            var tabs = Get<TabControl>("tabUtilities");
            tabs.SelectedTab = tabs.TabPages["tpgKeyMap"];
            DataGridView grid = Get<DataGridView>("gridUsage");
            // Finds the row whose first cell is the key and returns the cell in the given column.
            // Single throws when the key has no row.
            Func<string, int, DataGridViewCell> cell = (key, column) =>
                grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == key).Cells[column];
            // Each value is a count of uses. B's use in column 4 is drawn in salmon, and V's cell
            // has a tooltip naming the camera.
            Assert.Equal(1, cell("G", 1).Value);
            Assert.Equal(1, cell("B", 4).Value);
            Assert.Equal(System.Drawing.Color.Salmon, cell("B", 4).Style.BackColor);
            Assert.Equal("Global camera 'Tower overview'", cell("V", 4).ToolTipText);

            // A click on a cell selects the binding in the tree.
            grid.CurrentCell = cell("G", 1);
            // The click handler is invoked directly with column 1 and G's row, after CurrentCell
            // is set to the same cell.
            Ui.Call(gm, "gridUsage_CellClick", grid, new DataGridViewCellEventArgs(1, cell("G", 1).RowIndex));
            Assert.Equal("G => GEAR_TOGGLE", tree.SelectedNode.Text);

            // A key pressed while the grid has the focus moves to its cell.
            grid.Focus();
            // With the grid focused, ctrl+shift+b moves the current cell to row B, column 4.
            Ui.Xdotool("keydown ctrl+shift+b");
            Assert.True(Ui.WaitFor(() => grid.CurrentCell == cell("B", 4)));
            Ui.Xdotool("keyup ctrl+shift+b");
        }

        [Fact]
        public void ListsEveryUseOfAShortcutWithConflictsAndCameras()
        {
            // The g key is bound as a non-native binding, so the list shows both the native
            // GEAR_TOGGLE use and this PARKING_BRAKES one.
            TreeNode mine = Bind(Node(" FSX", "Landing gear, flaps, brakes", "PARKING_BRAKES"), "g", "G", false);
            ListView uses = Get<ListView>("lvDupes");
            Assert.Equal(new[] { "GEAR_TOGGLE", "PARKING_BRAKES" }, uses.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
            ListViewItem native = uses.Items.Cast<ListViewItem>().Single(i => i.Text == "GEAR_TOGGLE");
            // The native use is drawn in green, and the item after the first one is struck out.
            Assert.Equal(System.Drawing.Color.Green, native.ForeColor);
            Assert.True(uses.Items.Cast<ListViewItem>().Skip(1).Single().Font.Strikeout);

            // A camera shortcut is listed by its camera name, drawn in blue.
            gm.ShowShortcutUsage("CTRL+SHIFT+V");
            ListViewItem camera = uses.Items.Cast<ListViewItem>().Single();
            Assert.Equal("Global camera 'Tower overview'", camera.Text);
            Assert.Equal(System.Drawing.Color.Blue, camera.ForeColor);
        }

        [Fact]
        public void GaugeBackgroundFromThePanelAndBack()
        {
            Choose(2);
            // The stand-in profile gives Bell206's Torque gauge a user image.
            tree.SelectedNode = Node("Bell206.gau", "Torque");
            // The Tag of a gauge node is its GaugeHeader.
            Assert.True(((GaugeHeader)tree.SelectedNode.Tag).UserImage);

            Choose(1);
            tree.SelectedNode = Node("Cessna.cab", "Airspeed");
            var gh = (GaugeHeader)tree.SelectedNode.Tag;
            ContextMenuStrip menu = tree.SelectedNode.ContextMenuStrip;
            // Taking the panel image stores the panel bitmap's path, a bar and numbers under the
            // module's UserImages section, under key 0.
            menu.Items["mnPanelImage"].PerformClick();
            Assert.StartsWith(Utils.FSXSetupPath + "SimObjects/Airplanes/C172/panel/C172_background.bmp|",
                Utils.EQmodule.GetString("UserImages.Cessna.cab", "0", ""));
            Assert.True(gh.UserImage);

            // The default image sets the stored value to empty and clears UserImage.
            menu.Items["mnDefaultImage"].PerformClick();
            Assert.Equal("", Utils.EQmodule.GetString("UserImages.Cessna.cab", "0", ""));
            Assert.False(gh.UserImage);

            // A panel entry without a height keeps the proportions of the gauge's own image.
            string panel = Utils.FSXSetupPath + "SimObjects/Airplanes/C172/panel/Panel.cfg";
            // The panel file is edited inside a KeptFiles using block.
            using (new KeptFiles(panel))
            {
                // Dropping the last number of the panel entry leaves the height out.
                File.WriteAllText(panel, File.ReadAllText(panel).Replace("10,10,100,100", "10,10,100"));
                menu.Items["mnPanelImage"].PerformClick();
                int[] d = Utils.EQmodule.GetString("UserImages.Cessna.cab", "0", "").Split('|')[1].Split(';').Select(int.Parse).ToArray();
                // The stored height must equal d[2] * d[5] / d[4] in integer division. For
                // example, 100 * 150 / 200 gives 75.
                Assert.Equal(d[2] * d[5] / d[4], d[3]);
            }
        }

        [Fact]
        public void RightClickedGaugeShowsItsMenuAndAPlainUserImageIsItsBackground()
        {
            Choose(1);
            TreeNode clock = Node("Cessna.cab", "Clock");
            var gh = (GaugeHeader)clock.Tag;
            string image = Utils.FSXSetupPath + "SimObjects/Airplanes/C172/panel/C172_background.bmp";
            // A value with only a path, with no bar and numbers, is keyed by the gauge's Ordinal.
            Utils.EQmodule.SetString("UserImages.Cessna.cab", gh.Ordinal.ToString(), image);
            // BGimage is expected to have the bitmap's full size.
            using (var bm = new System.Drawing.Bitmap(image))
                Assert.Equal(bm.Size, gh.BGimage.Size);

            // A box of another gauge is selected; the right-clicked gauge is selected as its menu opens.
            tree.SelectedNode = Node("Cessna.cab", "Airspeed").Nodes[0];
            // EnsureVisible scrolls the node into view, so its Bounds convert to a screen point
            // that xdotool can right-click.
            clock.EnsureVisible();
            System.Drawing.Point p = tree.PointToScreen(new System.Drawing.Point(clock.Bounds.X + 5, clock.Bounds.Y + clock.Bounds.Height / 2));
            Ui.Xdotool("mousemove " + p.X + " " + p.Y + " click 3");
            ContextMenuStrip menu = clock.ContextMenuStrip;
            bool shown = Ui.WaitFor(() => menu.Visible);
            // The menu is closed and the pointer parked before the assertions, so a failure leaves
            // no menu open.
            menu.Close();
            Ui.Xdotool("mousemove 5 1020");
            Assert.True(shown);
            Assert.Same(clock, tree.SelectedNode);
            // The default image item is enabled because the gauge has a user image.
            Assert.True(menu.Items["mnDefaultImage"].Enabled);
        }

        [Fact]
        public void PanelCommandsBindTheModulesBoxesTenAndEleven()
        {
            // SetupPanelsCommand returns null here, and the module's <IMC> node gains EQ_MENU and
            // the two commands.
            Assert.Null(gm.SetupPanelsCommand("CTRL+SHIFT+1", "CTRL+SHIFT+2"));
            Assert.Equal(new[] { "EQ_MENU", "COMMAND_VIEW", "COMMAND_AUTOPILOT" }, Node("EQmodule.dll", "<IMC>").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Save();
            string[] saved = Utils.EQmodule.GetSection("GMControls");
            // The saved lines start with the module name, -1 and box 10 or 11, and contain the
            // given keys.
            Assert.Contains(saved, l => l.StartsWith("EQmodule.dll;-1;10;") && l.Contains(";CTRL+SHIFT+1"));
            Assert.Contains(saved, l => l.StartsWith("EQmodule.dll;-1;11;") && l.Contains(";CTRL+SHIFT+2"));
        }

        [Fact]
        public void ModuleMenuTakesAModuleOffAndBackOnTheBlacklist()
        {
            Choose(2);
            tree.SelectedNode = Node("Bell206.gau");
            var load = (ToolStripMenuItem)tree.SelectedNode.ContextMenuStrip.Items["mnLoadDump"];
            load.Checked = true;    // as the menu shows it for a module read from its dump
            var asked = Ui.Answer(DialogResult.Yes);
            // With Yes to the warning, the blacklist entry is removed and reads back as empty.
            load.PerformClick();
            Assert.Contains("Removing gauge module from blacklist may cause FSXControls fail to load gauge information. Continue?", asked);
            Assert.Equal("", Utils.EQmodule.GetString("Blacklist", "Bell206.gau", ""));

            load.Checked = false;
            Ui.Answer(DialogResult.OK);
            // Unchecked, the click blacklists the module again with Y.
            load.PerformClick();
            // The module has a dump, so it is blacklisted again (read from the dump).
            Assert.Equal("Y", Utils.EQmodule.GetString("Blacklist", "Bell206.gau", ""));
        }

        [Fact]
        public void OlderEditorBlacklistsAModuleWithADumpAsReadFromIt()
        {
            // The entry is removed first, so the Y read afterwards must come from the older
            // editor.
            Utils.EQmodule.SetString("Blacklist", "Bell206.gau", null);
            using (var older = new MouseControl())
            {
                older.Show();
                TreeView boxes = Ui.Find<TreeView>(older, "tvBoxes");
                boxes.SelectedNode = Ui.Node(boxes, "Bell206.gau");
                var told = Ui.Answer(DialogResult.OK);
                // LoadDump says that the change takes effect at the next start, and it writes Y.
                boxes.SelectedNode.ContextMenuStrip.Items["LoadDump"].PerformClick();
                Assert.Contains("The changes will be in effect next time FSXcontrols starts", told);
                Assert.Equal("Y", Utils.EQmodule.GetString("Blacklist", "Bell206.gau", ""));
            }
        }

        [Fact]
        public void FiltersSearchesCollapsesAndShowsSlewBindings()
        {
            Func<string[]> simulation = () => Node(" FSX", "Simulation").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            Assert.DoesNotContain("PAUSE_ON", simulation());
            var advanced = Get<ToolStrip>("tsFiles").Items.OfType<ToolStripDropDownItem>().SelectMany(d => d.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Name == "mfAdvanced");
            advanced.PerformClick();    // checks itself on a click
            Assert.Contains("PAUSE_ON", simulation());

            var search = Get<ToolStrip>("tsFiles").Items.OfType<ToolStripTextBoxEx>().Single();
            // Enter in the untouched box finds nothing and leaves the selection.
            TreeNode selected = tree.SelectedNode;
            // The handler is invoked directly with Enter and the search item as sender.
            Ui.Call(gm, "tbSearch_KeyPress", search, new KeyPressEventArgs('\r'));
            Assert.Same(selected, tree.SelectedNode);
            // Text typed into the search box raises the tool-strip item's TextChanged once.
            int changes = 0;
            search.TextChanged += (s, e) => changes++;
            // The later Enter finds the full command from this prefix.
            search.TextBox.Text = "LANDING_LIGHTS_T";
            Assert.Equal(1, changes);
            Ui.Call(gm, "tbSearch_KeyPress", search, new KeyPressEventArgs('\r'));
            Assert.Equal("LANDING_LIGHTS_TOGGLE", tree.SelectedNode.Text);

            tree.ExpandAll();
            // Collapse from the tree's own context menu collapses the roots as well.
            tree.ContextMenuStrip.Items["mnCollapse"].PerformClick();
            Assert.False(Node(" FSX").IsExpanded);

            ((ToolStripButton)Get<ToolStrip>("tsFiles").Items["bnSlew"]).Checked = true;
            // In slew mode the slew binding is shown and the normal gear binding is not.
            Assert.Equal(new[] { "Q => SLEW_ALTIT_UP_FAST" }, Node(" FSX", "Slew", "SLEW_ALTIT_UP_FAST").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Empty(Node(" FSX", "Landing gear, flaps, brakes", "GEAR_TOGGLE").Nodes);
        }

        /// <summary>
        /// Returns the MouseAction Tags of a node's binding children, in tree order.
        /// </summary>
        MouseAction[] Actions(params string[] box)
        {
            return Node(box).Nodes.Cast<TreeNode>().Select(n => (MouseAction)n.Tag).ToArray();
        }

        [Fact]
        public void SavedLinesKeepGroupsAndRepeatsAndTheOldSectionIsReadWithoutTheNewOne()
        {
            // Without [GMControls] the old [MouseControls] lines are read.
            Utils.EQmodule.SetSection("GMControls", null);
            Close();
            Open();
            Choose(2);
            // The binding read from the old section appears under the .gau module's gauge.
            Assert.Equal(new[] { "CTRL+SHIFT+T => Torque indicator" }, Node("Bell206.gau", "Torque", "Torque indicator").Nodes.Cast<TreeNode>().Select(n => n.Text));

            // A repeat on a key is saved as -1 and read back as 1; a group hides the binding from
            // other aircraft.
            Choose(1);
            // Choice 1 is needed because the Cessnas group is offered only there.
            TreeNode box = Node(" FSX", "Fuel", "FUEL_SELECTOR_ALL");
            tree.SelectedNode = box;
            Get<CheckBox>("cbFSXnative").Checked = false;
            Get<NumericUpDown>("udRepeat").Value = 5;
            ComboBox groups = Get<ComboBox>("cbGroups");
            groups.SelectedItem = groups.Items.Cast<KeyValuePair<int, string>>().Single(g => g.Value == "Cessnas");
            Bind(box, "F8", "F8", false);
            Save();
            // The saved line carries the box's Ordinal and ends with -1. The old MouseControls
            // section is empty after the save.
            Assert.Contains("FSX;-2;" + ((MouseBox)box.Tag).Ordinal + ";1;0;F8;-1", Utils.EQmodule.GetSection("GMControls"));
            Assert.Empty(Utils.EQmodule.GetSection("MouseControls"));
            MouseAction saved = Actions(" FSX", "Fuel", "FUEL_SELECTOR_ALL").Single();
            Assert.Equal(1, saved.Repeat);
            Assert.Equal(1, saved.Group);
            // Choice 0 is outside the group, so the binding is not shown for it.
            Choose(0);
            Assert.Empty(Node(" FSX", "Fuel", "FUEL_SELECTOR_ALL").Nodes);

            // Edited to take every aircraft type, it drops its group.
            Choose(1);
            tree.SelectedNode = Node(" FSX", "Fuel", "FUEL_SELECTOR_ALL").Nodes[0];
            CheckBox all = Get<CheckBox>("cbAll");
            all.Checked = true;
            // The checkbox is set and its click handler invoked, then Accept stores the edit.
            Ui.Call(gm, "cbAll_Click", all, EventArgs.Empty);
            Get<Button>("bnAccept").PerformClick();
            // After the edit the binding's Group is 0.
            Assert.Equal(0, Actions(" FSX", "Fuel", "FUEL_SELECTOR_ALL").Single().Group);
        }

        [Fact]
        public void ASaveThatFailsTellsItsCaller()
        {
            // An aircraft in a group without a name entry.
            ConfigRoot.AirFiles[0].Groups.Add(ConfigRoot.GroupNames.Keys.Max() + 1);
            // The extra group number is one past the largest known one and has no name entry.
            // ForceSave lets the KeyNotFoundException reach the caller.
            Assert.Throws<KeyNotFoundException>(() => gm.ForceSave());
            // Saved on exit, the failure is told and the window stays open.
            Bind(Node(" FSX", "Lights", "STROBES_TOGGLE"), "F7", "F7", false);
            // Yes answers the save question on closing and OK the error message. The window must
            // stay open afterwards.
            var told = Ui.Answer(DialogResult.Yes, DialogResult.OK);
            form.Close();
            Assert.Contains(told, t => t.Contains("was not present in the dictionary"));
            Assert.True(form.Visible);
        }

        [Fact]
        public void SaveCutsTheSectionAtTheLastWholeLineBelow32KB()
        {
            // The section is read through a 32 KB buffer: one more binding goes past the limit.
            var lines = Enumerable.Range(0, 1000).Select(i => "FSX;-2;65752;8137;0;CTRL+SHIFT+ALT+K" + i.ToString("D4")).ToArray();
            // Each line is 40 characters long. The section is written before the window is
            // reopened, so the new window reads all 1000 lines.
            Utils.EQmodule.SetSection("GMControls", string.Join("\n", lines));
            Close();
            Open();
            Bind(Node(" FSX", "Lights", "STROBES_TOGGLE"), "F7", "F7", false);
            var told = Ui.Answer(DialogResult.OK);
            gm.ForceSave();
            Assert.Contains("Too many GhostMouse\u00ae command. Some low priority commands will be lost while saving.", told);
            string[] kept = Utils.EQmodule.GetSection("GMControls");
            // The kept lines, joined with newlines, stay within 32 KB minus two. They are the
            // first lines in their original order, so whole lines are dropped from the end.
            Assert.True(string.Join("\n", kept).Length <= 32 * 1024 - 2);
            Assert.Equal(lines.Take(kept.Length), kept);
        }

        [Fact]
        public void BindsAJoystickButtonToABoxClickedInTheGaugePicture()
        {
            Choose(1);
            tree.SelectedNode = Node("Cessna.cab", "Airspeed");
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Boxes is read by reflection. The x, y, w and h fields of its first element give the
            // area whose centre is clicked.
            object first = ((Array)typeof(GhostMouseControl).GetField("Boxes", flags).GetValue(gm)).GetValue(0);
            Func<string, int> at = f => (int)first.GetType().GetField(f).GetValue(first);
            // The click handler is invoked directly with a null sender.
            Ui.Call(gm, "pbBoxes_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, at("x") + at("w") / 2, at("y") + at("h") / 2, 0));

            // The click opens the XML gauge's script for that area in the editor.
            Assert.StartsWith("!Cessna.cab!Airspeed:", Editor().Script);
            Assert.Contains("(>", Ui.Find<TextBox>(Editor(), "tbScript").Text);

            // The picture's click starts the capture; the stand-in Saitek stick holds button 4.
            string joysticks = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "dinput8.cfg");
            string sticks = File.ReadAllText(joysticks);
            File.WriteAllText(joysticks, sticks.Replace("Flight Controller;12;", "Flight Controller;12;4"));
            try
            {
                // The file is written back in finally, even when Accept never becomes enabled.
                Assert.True(Ui.WaitFor(() => Get<Button>("bnAccept").Enabled));
            }
            finally
            {
                File.WriteAllText(joysticks, sticks);
            }
            Assert.Equal("joystick:0:button:4", Get<TextBox>("tbEvent").Text);
            Assert.Equal("Saitek X52 Flight Controller", Get<Label>("lbDevice").Text);
            Get<Button>("bnAccept").PerformClick();
            var bound = (MouseAction)tree.SelectedNode.Tag;
            // The binding node lands two levels below the Airspeed gauge node, under one of its
            // boxes.
            Assert.Equal("joystick:0:button:4 => " + bound.MB.Name, tree.SelectedNode.Text);
            Assert.Equal("Airspeed", tree.SelectedNode.Parent.Parent.Text);
        }

        [Fact]
        public void UncheckingTheAcceleratorOfAnXmlGaugeBindingClearsIt()
        {
            Choose(1);
            TreeNode box = Node("Cessna.cab", "Airspeed").Nodes[0];
            tree.SelectedNode = box;
            CheckBox accelerator = Get<CheckBox>("cbRBAccelerator");
            accelerator.Checked = true;
            TreeNode bound = Bind(box, "F5", "F5");
            // With the accelerator checked, the binding's Options is 1.
            Assert.Equal(1, ((MouseAction)bound.Tag).Options);
            Capture(bound, "F6", "F6");
            // Recaptured with the accelerator unchecked, Options returns to 0 after Accept.
            accelerator.Checked = false;
            Get<Button>("bnAccept").PerformClick();
            Assert.Equal(0, ((MouseAction)tree.SelectedNode.Tag).Options);
        }

        ScriptManager Editor()
        {
            // The script editor is the ScriptManager on the tpgScript tab. Single throws unless
            // there is exactly one.
            return Get<TabControl>("tabUtilities").TabPages["tpgScript"].Controls.OfType<ScriptManager>().Single();
        }

        // Puts the text into the hosted box, as typing does.
        static void Typed(ToolStripItem box, string text)
        {
            ((ToolStripTextBoxEx)box).TextBox.Text = text;
        }

        [Fact]
        public void EditsTheScriptLibraryAndAssignsAScriptToABinding()
        {
            ScriptManager editor = Editor();
            var tools = Ui.Find<ToolStrip>(editor, "tsScriptEditor");
            TextBox text = Ui.Find<TextBox>(editor, "tbScript");
            ToolStripItem name = tools.Items["tbName"];
            // The empty name box keeps its designed width (Mono sizes a tool-strip box to its text).
            Assert.Equal(200, ((ToolStripTextBox)name).TextBox.Width);
            const string script = "(L:Flaps,bool) if{ (>K:FLAPS_UP) } els{ (>K:FLAPS_DOWN) }";
            text.Text = script;
            // Auto naming gives a name made of ! and a four-digit number, here 0001.
            tools.Items["mnNameAuto"].PerformClick();
            Assert.Equal("!0001", name.Text);

            name.Text = "Flaps lever";
            tools.Items["mnSave"].PerformClick();
            // Save stores the text under the typed name in gm.Scripts.
            Assert.Equal(script, gm.Scripts["Flaps lever"]);

            tools.Items["mnReformat"].PerformClick();
            // Reformat puts each block on its own lines with tab indents and CRLF breaks. Revert
            // brings back the saved text.
            Assert.Equal("(L:Flaps,bool) if{\r\n\t(>K:FLAPS_UP)\r\n}\r\nels{\r\n\t(>K:FLAPS_DOWN)\r\n}", text.Text);
            tools.Items["mnRevert"].PerformClick();
            Assert.Equal(script, text.Text);
            ((ToolStripButton)tools.Items["mnAutoFormat"]).Checked = true;
            // The auto-format toggle is stored as FormatScript 1.
            Assert.Equal(1, Utils.EQmodule.GetInt("FSXcontrols", "FormatScript", 0));

            // Assigned to a key on the script slot, saved into EQscripts.cfg with the bindings.
            Capture(Node(" Scripts", "Active scripts", "New"), "F6", "F6");
            // Assign puts the editor's script name into the options box before Accept binds it.
            tools.Items["mnAssign"].PerformClick();
            Assert.Equal("Flaps lever", Get<GroupBox>("gbOptions").Controls.Find("tbScript", true).Single().Text);
            Get<Button>("bnAccept").PerformClick();
            Assert.Equal(new[] { "F6 => Flaps lever" }, Node(" Scripts", "Active scripts", "Flaps lever").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Save();
            // The script is written as a section named after it in EQscripts.cfg, and its binding
            // line names it last.
            Assert.Contains("[Flaps lever]\r\n" + script, File.ReadAllText(Utils.FSXConfigPath + "EQscripts.cfg"));
            Assert.Contains("Scripts;-2;0;8137;0;F6;0;0;Flaps lever", Utils.EQmodule.GetSection("GMControls"));

            // Brackets and semicolons are refused in a name; a taken name is not saved over.
            var bracket = new KeyPressEventArgs('[');
            // Handled is true, so the bracket is not entered into the name.
            Ui.Call(editor, "tbName_KeyPress", name, bracket);
            Assert.True(bracket.Handled);
            name.Text = "Gear toggle";
            var told = Ui.Answer(DialogResult.OK);
            tools.Items["mnSave"].PerformClick();
            Assert.Contains("Script Gear toggle already exists.", told);
            Assert.StartsWith("(A:GEAR HANDLE POSITION,bool)", gm.Scripts["Gear toggle"]);
            // The existing script keeps its text, and Save stays enabled after the refusal.
            Assert.True(tools.Items["mnSave"].Enabled);
        }

        [Fact]
        public void ModelScriptsOfTheChosenAircraftOpenWithTheButtonsTheyAccept()
        {
            Choose(1);
            tree.SelectedNode = Node(" Scripts", "Active scripts");
            var strip = Get<ToolStrip>("tsScriptLib");
            var models = (ToolStripComboBox)strip.Items["cbModelFile"];
            // Choice 1 opens its interior model's script file.
            Assert.Equal("C172 :: Cessna172SP_interior.mdl", models.SelectedItem.ToString());
            ListView list = Get<ListView>("lvControls");
            // Named scripts show with a leading space, and the one without a name shows its code.
            Assert.Equal(new[] { " Landing gear lever", " Master battery", " RPM bug", "(L:CabinLight, bool) ! (>L:CabinLight, bool)" },
                list.Items.Cast<ListViewItem>().Select(i => i.Text));
            list.Items[0].Selected = true;
            // The anonymous name is ! plus the control name, then :: and the group.
            Assert.Equal("!Landing gear lever::Cessnas", Editor().Script);
            Assert.Equal("(>K:GEAR_TOGGLE)", Ui.Find<TextBox>(Editor(), "tbScript").Text);
            // A script that names no mouse event takes the left click only (shown once a key is given).
            Capture(tree.SelectedNode, "F4", "F4");
            // The left button is checked and enabled while the right is disabled.
            Assert.True(Get<RadioButton>("rbLeft").Enabled && Get<RadioButton>("rbLeft").Checked);
            Assert.False(Get<RadioButton>("rbRight").Enabled);

            // The user's library, without the anonymous scripts (saved under a '!' name) until asked for.
            Ui.Find<ToolStrip>(Editor(), "tsScriptEditor").Items["mnAssign"].PerformClick();
            // bnUser switches the list to the user's library.
            strip.Items["bnUser"].PerformClick();
            Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), i => i.Text.StartsWith("!"));
            ListViewItem flaps = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Flaps by mouse");
            flaps.Selected = true;
            // Flaps by mouse accepts the left and right buttons but not the middle one.
            Assert.True(Get<RadioButton>("rbLeft").Enabled && Get<RadioButton>("rbRight").Enabled);
            Assert.False(Get<RadioButton>("rbMiddle").Enabled);
            // A right click picks the right button; a script without it then takes the left one.
            Ui.Call(gm, "lvControls_MouseClick", list, new MouseEventArgs(MouseButtons.Right, 1, flaps.Position.X + 2, flaps.Position.Y + 2, 0));
            // A right click at the item's position checks the right button.
            Assert.True(Get<RadioButton>("rbRight").Checked);
            list.Items.Cast<ListViewItem>().Single(i => i.Text == "Gear toggle").Selected = true;
            // Gear toggle has no right-button case, so selecting it checks the left button.
            Assert.True(Get<RadioButton>("rbLeft").Checked);
            strip.Items["bnAnonym"].PerformClick();     // checks itself on a click
            Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == "!Landing gear lever::Cessnas");
            ((ToolStripButton)strip.Items["bnScriptTooltip"]).Checked = true;
            // The tooltip toggle turns on ShowItemToolTips.
            Assert.True(list.ShowItemToolTips);

            // An aircraft choice whose flight model no aircraft flies shows the user's library.
            Get<Button>("bnCancel").PerformClick();
            Choose(1);
            // A new group is made with a single aircraft whose path matches no model.
            var stray = new AirFile { AirPath = "stray" };
            stray.Groups.Add(ConfigRoot.GroupNames.Keys.Max() + 1);
            ConfigRoot.GroupNames.Add(stray.Groups[0], "Stray");
            ConfigRoot.AirFiles.Add(stray);
            var choices = form.MainMenuStrip.Items.OfType<ToolStripComboBox>().Single();
            choices.SelectedIndex = choices.Items.Add(new AircraftSelector(stray.Groups[0]));
            // Choosing that group resets the model box to index 0, the user's library.
            Assert.Equal(0, models.SelectedIndex);
        }

        [Fact]
        public void PicksAnFsxEventAsTheTriggerFromTheCommandsItFollows()
        {
            tree.SelectedNode = Node("Failed.gau", "<IMC>", "ENGINE_START");
            Get<Button>("bnEvent").PerformClick();
            EventPeeker peeker = Application.OpenForms.OfType<EventPeeker>().Single();
            Assert.True(peeker.Visible);
            TreeView events = Ui.Find<TreeView>(peeker, "tvEvents");
            // The picker starts with the GhostMouse screen's filter, so PAUSE_ON is not listed.
            Assert.DoesNotContain(events.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()), e => e.Text == "PAUSE_ON");

            Typed(Ui.Find<ToolStrip>(peeker, "tsEvents").Items["tbSearch"], "GEAR_UP");
            Assert.Equal("GEAR_UP", events.SelectedNode.Text);
            // The picked event goes into tbEvent with an @ in front.
            Assert.Equal("@GEAR_UP", Get<TextBox>("tbEvent").Text);
            Get<Button>("bnAccept").PerformClick();
            Assert.Equal("@GEAR_UP => ENGINE_START", tree.SelectedNode.Text);

            // The picker follows the command filter of the GhostMouse screen.
            var advanced = Get<ToolStrip>("tsFiles").Items.OfType<ToolStripDropDownItem>().SelectMany(d => d.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Name == "mfAdvanced");
            advanced.PerformClick();
            // Once the advanced filter is on, the open picker lists PAUSE_ON as well.
            Assert.Contains(events.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()), e => e.Text == "PAUSE_ON");
        }

        [Fact]
        public void VariablesListHasTheLocalVariablesOfTheChosenAircraft()
        {
            Choose(1);
            // Owned by the main window, as the screens that open it have it.
            using (var peeker = new VariablePeeker { Owner = form })
            {
                // Choice 1 was made before the picker was shown, so it lists that aircraft's
                // variables.
                peeker.Show();
                TreeView vars = Ui.Find<TreeView>(peeker, "tvVariable");
                // Enter in the untouched search box finds nothing.
                Ui.Call(peeker, "tbSearch_KeyPress", null, new KeyPressEventArgs('\r'));
                // Returns an empty array when there is no L: node, so the checks below fail with
                // an assertion and not a null reference.
                Func<string[]> local = () => vars.Nodes["L:"] == null ? new string[0] : vars.Nodes["L:"].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // From the interior model's scripts and from the XML gauges of the aircraft's panel.
                Assert.Contains("BatteryMaster", local());
                Assert.Contains("ASI bug", local());
                Assert.Contains(vars.Nodes.Cast<TreeNode>(), c => c.Nodes.Cast<TreeNode>().Any(v => v.Text == "PLANE ALTITUDE"));
                Choose(3);
                // After choice 3 the list no longer holds the variable from the first aircraft's
                // XML gauge.
                Assert.DoesNotContain("ASI bug", local());
            }
        }

        [Fact]
        public void NewScriptsTakeTheFirstLineOfTheirNameWithoutBracketsAndAFreeSuffix()
        {
            ScriptManager editor = Editor();
            // Only the first line of the name is used. The name Gear toggle is already taken, so a
            // (1) suffix is added.
            editor.NewScript("(>K:GEAR_UP)", "Gear toggle\nsecond line");
            Assert.Equal("Gear toggle (1)", editor.Script);
            // Brackets in a name become parentheses and a semicolon becomes a comma. A[1];x is
            // free, so it gets no suffix.
            editor.NewScript("(>K:GEAR_DOWN)", "A[1];x");
            Assert.Equal("A(1),x", editor.Script);
        }
    }
}

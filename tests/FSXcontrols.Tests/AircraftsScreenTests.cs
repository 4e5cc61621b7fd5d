/*
 * Drives the aircraft screen of the main window through its controls to check the configuration
 * tree, aircraft variants, the config file editor and the add-on context menus. The constructor
 * builds and shows a new window, clicks the mnAircrafts menu item and keeps the tree, editor box
 * and editor tool strip in fields. Dispose closes the window again. Tests that need a restart call
 * Close and Open themselves, which replaces those fields, so a control found before the restart
 * must be looked up again. The test that edits fsx.cfg writes its old text back in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FSXcontrols.Tests
{
    public class AircraftsScreenTests : IDisposable
    {
        /// <summary>
        /// These four fields are replaced by every Open, so code after a Close and Open must read
        /// them again instead of using copies taken earlier.
        /// </summary>
        FSXcontrols form;
        TreeView tree;
        TextBox editor;
        ToolStrip tools;

        public AircraftsScreenTests()
        {
            Open();
        }

        void Open()
        {
            form = new FSXcontrols();
            form.Show();
            Ui.Item<ToolStripMenuItem>(form.MainMenuStrip, "mnAircrafts").PerformClick();
            tree = Ui.Find<TreeView>(form, "tvAircrafts");
            editor = Ui.Find<TextBox>(form, "tbCfgFile");
            tools = Ui.Find<ToolStrip>(form, "tsEditor");
        }

        public void Dispose()
        {
            Close();
        }

        void Close()
        {
            Ui.Close(form);
        }

        /// <summary>
        /// Searches the whole tree through All and returns the first node with exactly this text.
        /// First throws InvalidOperationException when nothing matches, which fails the test. The
        /// comparison is case-sensitive and includes the leading space of the simulator's root
        /// node.
        /// </summary>
        TreeNode Node(string text)
        {
            return All(tree.Nodes).First(n => n.Text == text);
        }

        /// <summary>
        /// Yields each node before its children and recurses through every level, so a parent
        /// always comes before its descendants in the order that First sees them.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        /// <summary>
        /// Setting SelectedNode raises the tree's selection events, which the editor follows, as
        /// the section tests show. The node read back from the tree is returned.
        /// </summary>
        TreeNode Select(string text)
        {
            tree.SelectedNode = Node(text);
            return tree.SelectedNode;
        }

        /// <summary>
        /// Returns only the direct children, in tree order. Callers that do not depend on that
        /// order sort the result first.
        /// </summary>
        static string[] Texts(TreeNode n)
        {
            return n.Nodes.Cast<TreeNode>().Select(c => c.Text).ToArray();
        }

        [Fact]
        public void ListsTheAircraftAndTheSimulatorsConfigFiles()
        {
            // The simulator's root node text starts with a space, and the expected top-level list
            // puts it ahead of the aircraft, which are in alphabetical order.
            Assert.Equal(new[] { "cameras.cfg", "dll.xml", "exe.xml", "fsx.cfg", "missionpanels.cfg", "SimConnect.ini" }, Texts(Node(" Flight Simulator X")));
            Assert.Equal(new[] { "aircraft.cfg", "Panel.cfg" }, Texts(Node("Cessna Skyhawk 172SP")));
            Assert.Equal(new[] { " Flight Simulator X", "Bell 206B JetRanger", "Cessna Skyhawk 172SP", "Learjet 45" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void UncheckedVariantStaysDisabledUntilAllAreEnabled()
        {
            // The aircraft node's Tag holds the Aircraft object. Its CfgFile path is read from
            // disk after each variant change, to check what was written.
            string cfg = ((Aircraft)Select("Cessna Skyhawk 172SP").Tag).CfgFile;
            ListView variants = Ui.Find<ListView>(form, "lvVariants");
            Assert.Equal(new[] { "Paint1 - N172SP", "Floats - N172FL" }, variants.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(0, variants.Items[0].ImageIndex);
            // Unchecking the second variant is written to the file at once: its panel entry is
            // then followed by a bar instead of a line break.
            variants.Items[1].Checked = false;
            Assert.Contains("panel=float|", File.ReadAllText(cfg));

            // Reopening shows that the unchecked state comes back from the file and is not kept in
            // the window. The variants list is found again because the old control went with the
            // old window.
            Close();
            Open();
            Select("Cessna Skyhawk 172SP");
            variants = Ui.Find<ListView>(form, "lvVariants");
            Assert.False(variants.Items[1].Checked);
            // The enable-all item is taken from the selected aircraft node's own context menu.
            // Afterwards the panel line ends at its line break again.
            Ui.Item<ToolStripMenuItem>(tree.SelectedNode.ContextMenuStrip, "enableAllAircraftsToolStripMenuItem").PerformClick();
            Assert.True(variants.Items[1].Checked);
            Assert.Contains("panel=float\r\n", File.ReadAllText(cfg));
        }

        [Fact]
        public void EditsAConfigFileBySectionSearchSaveAndReload()
        {
            TreeNode file = Select("fsx.cfg");
            // The file node's Name holds its full path. The text is read before any change so that
            // the finally block can put it back.
            string path = file.Name, text = File.ReadAllText(path);
            try
            {
                // The section child nodes are compared after sorting, because their order is not
                // asserted.
                Assert.Equal(new[] { "DISPLAY", "Main", "Trusted" }, Texts(file).OrderBy(t => t));
                Select("Trusted");
                // Selecting a section node selects that section's text in the editor, from its
                // header up to the start of the next section.
                Assert.StartsWith("[Trusted]", editor.SelectedText);
                Assert.DoesNotContain("[DISPLAY]", editor.SelectedText);
                // The search runs as the text is typed.
                Ui.Item<ToolStripTextBoxEx>(tools, "tbSearch").TextBox.Text = "upper_frame";
                // The match is selected in the file's own upper case, so the search ignores case.
                Assert.Equal("UPPER_FRAME", editor.SelectedText);
                // Shift+Enter at the start for a text that is not there finds nothing.
                editor.Select(0, 0);
                Ui.Item<ToolStripTextBoxEx>(tools, "tbSearch").TextBox.Text = "absent";
                // With the caret at zero and no match, the selection start must stay at zero.
                Ui.Call(Ui.Find<AircraftsControl>(form, "Aircrafts"), "FindNext", true);
                Assert.Equal(0, editor.SelectionStart);

                Select("fsx.cfg");
                // Appending a section to the editor text adds a Sound child to the file node
                // without any save.
                editor.Text += "[Sound]\r\nSOUND=1\r\n";
                Assert.Contains("Sound", Texts(file));
                // The file is made read-only before saving. The save must still write the editor
                // text, keep the old text in a .bak copy beside the file and clear the read-only
                // attribute.
                File.SetAttributes(path, FileAttributes.ReadOnly);
                Ui.Item<ToolStripButton>(tools, "bnSave").PerformClick();
                Assert.Equal(editor.Text, File.ReadAllText(path));
                Assert.Equal(text, File.ReadAllText(path + ".bak"));
                Assert.Equal(0, (int)(File.GetAttributes(path) & FileAttributes.ReadOnly));

                // An outside change is offered for reloading on the next click in the editor.
                File.WriteAllText(path, "[Changed]\r\n");
                // The write time is set one minute ahead, so the file looks newer than the text
                // that was loaded or saved.
                File.SetLastWriteTime(path, DateTime.Now.AddMinutes(1));
                Ui.Answer(DialogResult.Yes);
                // After the Yes answer given above, the reload replaces the editor text with the
                // file's new text.
                Ui.Find<AircraftsControl>(form, "Aircrafts").CheckForReload();
                Assert.Equal("[Changed]\r\n", editor.Text);
            }
            finally
            {
                // The read-only flag is cleared first, so the original text can be written back
                // even when the save left the file read-only.
                File.SetAttributes(path, FileAttributes.Normal);
                File.WriteAllText(path, text);
            }
        }

        [Fact]
        public void AutoSaveIsKeptInEQmodule()
        {
            // Each click toggles the button, and the stored CfgCommit value follows its checked
            // state. The second check expects 0 after two clicks, so it holds only if the button
            // starts unchecked. The default of -1 makes a missing key fail both checks.
            ToolStripButton auto = Ui.Item<ToolStripButton>(tools, "bnAutoCommit");
            auto.PerformClick();
            Assert.Equal(auto.Checked ? 1 : 0, Utils.EQmodule.GetInt("FSXcontrols", "CfgCommit", -1));
            auto.PerformClick();
            Assert.Equal(0, Utils.EQmodule.GetInt("FSXcontrols", "CfgCommit", -1));
        }

        [Fact]
        public void CleaningTrustedDropsRepeatsAndMissingFiles()
        {
            TreeNode file = Select("fsx.cfg");
            var report = Ui.Answer(DialogResult.OK);
            // Cleaning must report two removed lines, keep one of the repeated fsx.exe. lines,
            // drop the line of the file that is gone and leave other sections such as DISPLAY in
            // place.
            Ui.Item<ToolStripMenuItem>(file.ContextMenuStrip, "cmClearTrusted").PerformClick();
            Assert.Contains("2 non actual lines were removed from \"Trusted\" section", report);
            // Single passes only if exactly one line of the editor text mentions fsx.exe.
            Assert.Single(editor.Text.Split('\n'), l => l.Contains("fsx.exe."));
            Assert.DoesNotContain("Removed.dll", editor.Text);
            Assert.Contains("[DISPLAY]", editor.Text);
        }

        [Fact]
        public void SetsAnAddonToManualLoadAndDisabled()
        {
            TreeNode file = Select("dll.xml");
            // Add-on nodes show their state in brackets after the name: nothing when enabled,
            // Manual load, or Disabled.
            Assert.Equal(new[] { "EQmodule", "Weather Module (Disabled)" }, Texts(file));
            TreeNode addon = Select("EQmodule");
            Ui.Item<ToolStripMenuItem>(addon.ContextMenuStrip, "cmModuleManual").PerformClick();
            Assert.Equal(new[] { "EQmodule (Manual load)", "Weather Module (Disabled)" }, Texts(file));
            // The renamed node is selected, but the menu is still reached through the first add-on
            // node. The test therefore relies on the menu acting on the selected node, not on the
            // node the menu was taken from.
            Select("EQmodule (Manual load)");
            Ui.Item<ToolStripMenuItem>(addon.ContextMenuStrip, "cmModuleDisable").PerformClick();
            Assert.Equal(new[] { "EQmodule (Disabled)", "Weather Module (Disabled)" }, Texts(file));
            // Renaming the module in the editor text renames its node, and the non-ASCII name is
            // kept as typed.
            editor.Text = editor.Text.Replace("Weather Module", "Météo");
            Select("Météo (Disabled)");
            Ui.Item<ToolStripMenuItem>(addon.ContextMenuStrip, "cmModuleEnable").PerformClick();
            Assert.Equal(new[] { "EQmodule (Disabled)", "Météo" }, Texts(file));
        }

        [Fact]
        public void AnEditLeftInTheHiddenEditorIsAskedForOnExit()
        {
            TreeNode file = Select("cameras.cfg");
            using (new KeptFiles(file.Name))
            {
                // The edit is left unsaved. Selecting the root node hides the editor, and closing
                // must still ask about cameras.cfg and then write the text on Yes.
                editor.Text += "[CameraDefinition.99]\r\nTitle=Test\r\n";
                Select(" Flight Simulator X");
                Assert.False(editor.Visible);
                var asked = Ui.Answer(DialogResult.Yes);
                Close();
                Assert.Contains("File cameras.cfg was changed. Save it?", asked);
                Assert.Contains("Title=Test", File.ReadAllText(file.Name));
                // Reopens the window so that Dispose has a window to close.
                Open();
            }
        }

        [Fact]
        public void OpeningAFoldersFailureIsCaught()
        {
            TreeNode file = Select("fsx.cfg");
            // The test passes only if the click returns without an exception, even though opening
            // the folder fails.
            Ui.Item<ToolStripMenuItem>(file.ContextMenuStrip, "cmOpenFolerFsx").PerformClick();
        }

        [Fact]
        public void EditorFollowsTheSharedFontSize()
        {
            // Ctrl+wheel in the editor multiplies the main window's FontSize; the editor follows it.
            form.FontSize *= 1.1F;
            // The expected size is computed in the same float arithmetic, and it assumes the
            // window starts at 8.25.
            Assert.Equal(8.25F * 1.1F, editor.Font.Size);
        }
    }
}

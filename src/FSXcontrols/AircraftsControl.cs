/*
 * Shows a tree with a root node for the simulator's own settings files and one node per aircraft,
 * and an editor that changes with the selection. Selecting an aircraft fills a checkbox list whose
 * checks write each variant's Disabled flag. Selecting a file loads it into the text box and lists
 * its sections as child nodes, and selecting a section highlights that part of the text. Edits
 * enable Save, and the previous file is saved or offered for saving before another file loads. The
 * EditedCfgFile setter records the file's write time, which CheckForReload compares on every click
 * or key in the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

namespace FSXcontrols
{
    public partial class AircraftsControl : UserControl
    {
        /// <summary>
        /// Name is the text shown on a section node and Id is stored as that node's Name, which is
        /// later passed back to SelectSection and to the module menu handlers.
        /// </summary>
        class ConfigItem
        {
            public string Name, Id;
            public ConfigItem(string s, string o) { Name = s; Id = o; }
            /// <summary>
            /// Lets a ConfigItem be used where a string is expected, giving its display Name. The
            /// tree code relies on this in its (string)section casts.
            /// </summary>
            public static implicit operator string(ConfigItem i) { return i.Name; }
        }
        /// <summary>
        /// Each file node keeps one of these in its Tag, so that node's backup flag and menus last
        /// as long as the node does. SectionList parses editor text into section items, and
        /// SelectSection highlights one of them in a text box.
        /// </summary>
        abstract class ConfigFile
        {
            public ConfigFile(string path, ContextMenuStrip menu) { FilePath = path; Menu = menu; }
            public ContextMenuStrip Menu { get; private set; }
            public string FilePath { get; private set; }
            public virtual string Name { get { return Path.GetFileName(FilePath); } }
            public abstract ConfigItem[] SectionList(string Text);
            public abstract void SelectSection(TextBox tb, string sect);
            /// <summary>
            /// Context menu for this file's section nodes. It stays null for IniConfig and is set
            /// by the XMLConfigModule constructor.
            /// </summary>
            public ContextMenuStrip SectionMenu;
            public bool HasBackUp;
        }
        class IniConfig : ConfigFile
        {
            public IniConfig(string path, ContextMenuStrip menu) : base(path, menu) { }
            /// <summary>
            /// The multiline regex matches '[' at the start of any line up to the first ']', and
            /// the name and the Id are both the bracketed text. For example,
            /// "[Main]\r\nx=1\r\n[Display]" gives Main and Display, in text order, and duplicate
            /// headers give duplicate items.
            /// </summary>
            public override ConfigItem[] SectionList(string Text)
            {
                Regex Sections = new Regex(@"^\[([^]]*)]", RegexOptions.Multiline);
                return Sections.Matches(Text).Cast<Match>().Select(sn => new ConfigItem(sn.Groups[1].Value, sn.Groups[1].Value)).ToArray();
            }
            public override void SelectSection(TextBox tb, string sect)
            {
                if (sect == "")
                    return;
                string selection = "[" + sect + "]";
                Regex Sections = new Regex(@"^\[[^]]*]", RegexOptions.Multiline);
                // The first occurrence of the bracketed name anywhere in the text is taken. If
                // there is none, the caret goes to the start and nothing is highlighted.
                int ix = tb.Text.IndexOf(selection);
                if (ix < 0)
                {
                    tb.Select(0, 0);
                    return;
                }
                // The search for the next header starts one past the found '[', so the section's
                // own header is not matched again. With no later header, the section runs to the
                // end of the text. For example, in "[A]\nx\n[B]" with sect A, ix is 0, maxpos is
                // 6, and "[A]\nx\n" is selected.
                Match m = Sections.Match(tb.Text, ix + 1);
                int maxpos = m.Length > 0 ? m.Index : tb.Text.Length;
                // Scrolling to the section's end and then to its start brings the start into view
                // last.
                tb.Select(maxpos, 0);
                tb.ScrollToCaret();
                tb.Select(ix, 0);
                tb.ScrollToCaret();
                tb.Select(ix, maxpos - ix);
            }
        }
        class XMLConfigModule : ConfigFile
        {
            public XMLConfigModule(string path, ContextMenuStrip menu, ContextMenuStrip sectionmenu) : base(path, menu) { SectionMenu = sectionmenu; }
            /// <summary>
            /// Lists each Launch.Addon element under the root that has both Name and Path children.
            /// The label is the Name plus " (Disabled)" or " (Manual load)", and Disabled wins when
            /// both are "true" in any letter case. The Id is the Path value. Empty text or text
            /// that fails to parse gives an empty list.
            /// </summary>
            public override ConfigItem[] SectionList(string Text)
            {
                if (Text != "")
                {
                    XDocument xdoc;
                    XElement False = new XElement("t", "False");// This is only used if element is not exists
                    try
                    {
                        xdoc = XDocument.Load(new StringReader(Text));
                        var addons = from el in xdoc.Root.Elements("Launch.Addon")
                                     where el.Element("Name") != null
                                         && el.Element("Path") != null
                                     select new ConfigItem(el.Element("Name").Value
                                            + ((el.Element("Disabled") ?? False).Value.ToLower() == "true" ? " (Disabled)" : (el.Element("ManualLoad") ?? False).Value.ToLower() == "true" ? " (Manual load)" : ""),
                                         el.Element("Path").Value);
                        return addons.ToArray();
                    }
                    catch
                    {
                    }
                }
                return new ConfigItem[0];
            }
            public override void SelectSection(TextBox tb, string sect)
            {
                string t = tb.Text;
                // Looks for the literal tags around the Path value, ignoring case, then takes the
                // nearest <Launch.Addon> before it and the first </Launch.Addon> after it. The
                // selection covers the whole element, closing tag included. When no match is
                // found, the selection is left as it was.
                int pt = t.IndexOf("<Path>" + sect + "</Path>", StringComparison.InvariantCultureIgnoreCase);
                if (pt > 0)
                {
                    int s = t.LastIndexOf("<Launch.Addon>", pt, StringComparison.InvariantCultureIgnoreCase);
                    int e = t.IndexOf("</Launch.Addon>", pt, StringComparison.InvariantCultureIgnoreCase);
                    if ((s >= 0) && (e >= 0))
                    {
                        tb.Select(s, 0);
                        tb.ScrollToCaret();
                        tb.Select(s, e - s + "</Launch.Addon>".Length);
                        tb.ScrollToCaret();
                    }
                }
            }
        }


        /// <summary>
        /// Stays true while AfterSelect fills the variant list, so the ItemChecked events raised by
        /// setting item.Checked do not write back into the variants.
        /// </summary>
        private bool ListViewUpdated = false;
        private ConfigFile EditedFile = null;
        /// <summary>
        /// Every assignment records the file's last write time, or the current time if the file
        /// does not exist. That is why the code assigns EditedCfgFile to itself after loading,
        /// saving or prompting: it marks the disk state as seen.
        /// </summary>
        private ConfigFile EditedCfgFile { get { return EditedFile; } set { EditedFile = value; if (value != null) { if (File.Exists(value.FilePath)) { EditedCfgFileTime = File.GetLastWriteTime(value.FilePath); } else { EditedCfgFileTime = DateTime.Now; } } } }
        private DateTime EditedCfgFileTime = DateTime.Now;
        /// <summary>
        /// Runs on each mouse click and key press in the editor. A changed write time leads to the
        /// prompt, and answering Yes replaces the editor text with the disk contents, so unsaved
        /// edits are dropped.
        /// </summary>
        public void CheckForReload()
        {
            if (File.Exists(EditedCfgFile.FilePath) && EditedCfgFileTime != File.GetLastWriteTime(EditedCfgFile.FilePath))
            {
                if (DialogResult.Yes == MessageBox.Show("File " + Path.GetFileName(EditedCfgFile.FilePath) + " was changed by external program. Reload it?", "File synchronization", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    LoadCfgFile(tbCfgFile);
                    bnSave.Enabled = false;
                }
                // The time is refreshed even when the user answers No, so one external change
                // prompts only once.
                EditedCfgFile = EditedCfgFile;
            }
        }
        /// <summary>
        /// A missing file gives an empty editor. Setting Text raises TextChanged, which enables
        /// Save and rebuilds the section nodes. Callers that have just loaded a file therefore set
        /// bnSave.Enabled back to false afterwards.
        /// </summary>
        private void LoadCfgFile(TextBox tb)
        {
            if (File.Exists(EditedCfgFile.FilePath))
            {
                tb.Text = File.ReadAllText(EditedCfgFile.FilePath);
                EditedCfgFile = EditedCfgFile;
            }
            else
                tb.Text = "";
            tb.Select(0, 0);
        }
        private string XML2Text(XDocument xd)
        {
            MemoryStream ms = new MemoryStream();
            xd.Save(ms);
            // The text is read back in the encoding the document was saved in: its declared one,
            // else UTF-8 (whose mark the reader skips).
            ms.Position = 0;
            return new StreamReader(ms, xd.Declaration != null && xd.Declaration.Encoding != null ? Encoding.GetEncoding(xd.Declaration.Encoding) : Encoding.UTF8).ReadToEnd();
        }

        private ImageList StateImages = new ImageList();
        /// <summary>
        /// With CheckBoxes on and StateImageList set, the list view draws state image 0 for
        /// unchecked items and 1 for checked ones. The stop and apply images are added in that
        /// order for this reason.
        /// </summary>
        public AircraftsControl()
        {
            InitializeComponent();
            tbCfgFile.MouseWheel += new MouseEventHandler(tbCfgFile_MouseWheel);
            ilStateImages.Images.Add(Properties.Resources.stop);
            ilStateImages.Images.Add(Properties.Resources.apply);

            // The auto-save choice is stored by bnAutoCommit_Click as "1" or "0" and defaults to
            // off here.
            bnAutoCommit.Checked = (Utils.EQmodule.GetInt("FSXcontrols", "CfgCommit", 0) != 0);

            try
            {
                ConfigFile[] files = new ConfigFile[]
                {
                    new IniConfig(Utils.FSXConfigPath+"fsx.cfg", cmnFsxIni),
                    new IniConfig(Utils.FSXConfigPath+"cameras.cfg", cmnFile),
                    new IniConfig(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Flight Simulator X Files/SimConnect.ini", cmnFile),
                    new IniConfig(Utils.FSXSetupPath+"gauges/"+(Utils.FSXVersion>=2?"missionpanels.cfg":"minipanel.cfg"), cmnFile),
                    new XMLConfigModule(Utils.FSXConfigPath+"exe.xml", cmnFile, cmnXMLModule),
                    new XMLConfigModule(Utils.FSXConfigPath+"dll.xml", cmnFile, cmnXMLModule)
                };

                // The leading space marks this root as the non-aircraft node. AfterSelect checks
                // Text[0] for it and skips filling the variant list.
                TreeNode FSXConfig = new TreeNode(' ' + "Flight Simulator X");
                FSXConfig.Name = Utils.FSXSetupPath;
                FSXConfig.ContextMenuStrip = cmnFile;
                IniFiles.IniFile FSXcfg = new IniFiles.IniFile("");
                foreach (ConfigFile f in files)
                {
                    TreeNode n = new TreeNode(f.Name);
                    n.Name = f.FilePath;
                    n.ContextMenuStrip = f.Menu;
                    n.Tag = f;
                    FSXConfig.Nodes.Add(n);
                }
                tvAircrafts.Nodes.Add(FSXConfig);
                FSXConfig.Expand();
                
                // Each aircraft node takes its label and tool tip from the first variant. Its
                // children are the aircraft cfg file followed by the distinct full paths of its
                // variants' panel files. For example, three variants sharing two panel files give
                // three child nodes.
                foreach (Aircraft a in ConfigRoot.Aircrafts)
                {
                    TreeNode tn = new TreeNode(a[0].Manifacturer + ' ' + a[0].Type);
                    tn.Tag = a;
                    tn.ToolTipText = a[0].Role + " (by " + a[0].CreatedBy + ')';
                    tn.ContextMenuStrip = cmnAircrafts;
                    List<string> f = new List<string>();
                    f.Add(a.CfgFile);
                    f.AddRange(a.Variants.Select(av => Path.GetFullPath(av.PanelFile)).Distinct());
                    foreach (string s in f)
                    {
                        ConfigFile cf = new IniConfig(s, cmnFile);
                        TreeNode tn1 = new TreeNode(cf.Name);
                        tn1.Name = cf.FilePath;
                        tn1.Tag = cf;
                        tn.Nodes.Add(tn1);
                    }
                    tvAircrafts.Nodes.Add(tn);
                }
                                
                // Sorting happens once, after every root node has been added. If anything in this
                // block throws, the exception is logged and the tree keeps whatever nodes were
                // added before it.
                tvAircrafts.Sort();
                tbCfgFile.Font = new System.Drawing.Font(tbCfgFile.Font.FontFamily, Program.MainForm.FontSize);
                Program.MainForm.FontSizeChanged += new EventHandler(MainForm_FontSizeChanged);
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }
        void MainForm_FontSizeChanged(object sender, EventArgs e)
        {
            tbCfgFile.Font = new System.Drawing.Font(tbCfgFile.Font.FontFamily, Program.MainForm.FontSize);
        }
        /// <summary>
        /// With auto-save on, this saves first and returns false unless the save failed and left
        /// Save enabled. With auto-save off, it asks the user, and answering No leaves true.
        /// </summary>
        public bool IsUnsaved()
        {
            // A hidden editor disables its tool strip, and Save then reads disabled with a change
            // pending: the strip is enabled for this check and the save that follows.
            tsEditor.Enabled = true;
            if (bnAutoCommit.Checked)
                ForceSave();
            return bnSave.Enabled;
        }
        /// <summary>
        /// Does nothing when there are no pending edits or no file is being edited. Answering No
        /// keeps the edits only until the caller loads another file over them.
        /// </summary>
        public void ForceSave()
        {
            if (bnSave.Enabled == false || EditedCfgFile == null)
                return;
            if (bnAutoCommit.Checked || DialogResult.Yes == MessageBox.Show("File " + EditedCfgFile.Name + " was changed. Save it?", "Save changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                bnSave_Click(null, null);
            // A hidden editor leaves the selected node's tool tip in the status, maybe empty.
            if (lbStatus.Text.Length >= 2)
                lbStatus.Text = lbStatus.Text.Substring(0, lbStatus.Text.Length - 2);
        }
        /// <summary>
        /// Levels are 0 for root nodes, 1 for files and 2 for sections, and section selections are
        /// lifted to their file. Moving to a different file removes the previous file's section
        /// nodes, so only the current file shows its sections.
        /// </summary>
        private void tvAircrafts_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode tnPrev = tvAircrafts.SelectedNode;
            TreeNode tnSelected = e.Node;
            if (tnPrev == null || tnSelected == null || tnPrev.Level == 0)
                return;
            if (tnPrev.Level == 2)
                tnPrev = tnPrev.Parent;
            if (tnSelected.Level == 2)
                tnSelected = tnSelected.Parent;
            if (tnSelected != tnPrev)
                tnPrev.Nodes.Clear();
        }
        /// <summary>
        /// Dispatches on the level of the newly selected node. Exceptions are logged and leave the
        /// view partly updated.
        /// </summary>
        private void tvAircrafts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null)
                return;
            try
            {
                switch (tvAircrafts.SelectedNode.Level)
                {
                    case 0:
                        {
                            tvAircrafts.LabelEdit = false;
                            tbCfgFile.Visible = false;
                            lbStatus.Text = tvAircrafts.SelectedNode.ToolTipText;
                            lvVariants.Items.Clear();
                            // The variant list is rebuilt from scratch with a new image list each
                            // time an aircraft node is selected.
                            if (tvAircrafts.SelectedNode.Text[0] != ' ')
                            {
                                ListViewUpdated = true;
                                ImageList ImgList = new ImageList();
                                ImgList.ImageSize = new System.Drawing.Size(150, 75);
                                ImgList.ColorDepth = ColorDepth.Depth32Bit;

                                Aircraft A = (Aircraft)tvAircrafts.SelectedNode.Tag;
                                foreach (Aircraft.Variant a in A.Variants)
                                {
                                    bool chk = !a.Disabled;
                                    string text = a.Name, atc = a.ATCid;
                                    // The ATC id is appended unless the name already contains it:
                                    // "Cessna" with "N123" shows "Cessna - N123". An empty ATC id
                                    // is always contained, so it adds nothing.
                                    if (!text.Contains(atc))
                                        text += " - " + atc;
                                    ListViewItem item = new ListViewItem(text);
                                    item.Checked = chk;
                                    item.Tag = a;
                                    if (a.ThumbnailRel != "")
                                    {
                                        // The image path is the cfg file's folder with
                                        // ThumbnailRel appended by plain concatenation, not
                                        // Path.Combine. The item's image index is the position of
                                        // that image in the new list.
                                        ImgList.Images.Add(new System.Drawing.Bitmap(Path.GetDirectoryName(A.CfgFile) + a.ThumbnailRel));
                                        item.ImageIndex = ImgList.Images.Count - 1;
                                    }
                                    lvVariants.Items.Add(item);
                                }
                                lvVariants.LargeImageList = ImgList;
                                ListViewUpdated = false;
                            }
                            break;
                        }
                    case 1:
                        {
                            tvAircrafts.LabelEdit = false;
                            tbCfgFile.Visible = true;
                            // Switching files saves or offers to save the old one first, then
                            // loads the new one. Reselecting the same file keeps the current
                            // editor text, including unsaved edits.
                            if (EditedCfgFile != tvAircrafts.SelectedNode.Tag)
                            {
                                ForceSave();
                                EditedCfgFile = (ConfigFile)tvAircrafts.SelectedNode.Tag;
                                LoadCfgFile(tbCfgFile);
                                bnSave.Enabled = false;
                                lbStatus.Text = EditedCfgFile != null ? EditedCfgFile.FilePath : "";
                            }
                            tvAircrafts.BeginUpdate();
                            tvAircrafts.SelectedNode.Nodes.Clear();
                            // Section nodes are rebuilt from the editor text rather than from
                            // disk, so they match what is being edited.
                            foreach (var section in ((ConfigFile)tvAircrafts.SelectedNode.Tag).SectionList(tbCfgFile.Text))
                            {
                                TreeNode tn = new TreeNode((string)section);
                                tn.Name = section.Id;
                                tn.ContextMenuStrip = ((ConfigFile)tvAircrafts.SelectedNode.Tag).SectionMenu;
                                tvAircrafts.SelectedNode.Nodes.Add(tn);
                            }
                            tvAircrafts.SelectedNode.Expand();
                            tvAircrafts.EndUpdate();
                            break;
                        }
                    case 2:
                        {
                            tvAircrafts.LabelEdit = false;
                            tbCfgFile.Visible = true;
                            TreeNode Parent = tvAircrafts.SelectedNode.Parent;
                            string Sect = tvAircrafts.SelectedNode.Name;
                            // The owning file is loaded first if it is not the one being edited.
                            // The section node's Name holds the item's Id, which is the section
                            // name for ini files and the Path for XML modules.
                            if (EditedCfgFile != Parent.Tag)
                            {
                                ForceSave();
                                EditedCfgFile = (ConfigFile)Parent.Tag;
                                LoadCfgFile(tbCfgFile);
                                bnSave.Enabled = false;
                                lbStatus.Text = EditedCfgFile.FilePath;
                            }
                            ((ConfigFile)Parent.Tag).SelectSection(tbCfgFile, Sect);
                            break;
                        }
                }
            }
            catch (Exception ex)            { Utils.Ex2Log(ex); }
        }
        /// <summary>
        /// The tree does not select a node on right-click by itself. Selecting the clicked node
        /// here makes the context menu handlers, which read SelectedNode, act on that node.
        /// </summary>
        private void tvAircrafts_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ((e.Node != null) && (e.Node != tvAircrafts.SelectedNode))
                tvAircrafts.SelectedNode = e.Node;
        }
        /// <summary>
        /// Writes the item's check state into the variant's Disabled flag, and assigns only when
        /// the two differ.
        /// </summary>
        private void lvVariants_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            try
            {
                if (ListViewUpdated)
                    return;
                Aircraft.Variant a = (Aircraft.Variant)e.Item.Tag;
                if (e.Item.Checked && a.Disabled)
                    a.Disabled = false;
                else if (!e.Item.Checked && !a.Disabled)
                    a.Disabled = true;
            }
            catch (Exception ex)            { Utils.Ex2Log(ex); }
        }
        /// <summary>
        /// Each change of Checked raises ItemChecked, which updates the matching variant.
        /// </summary>
        private void enableAllVariantsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lvVariants.Items)
                i.Checked = true;
        }
        private void disableAllVariantsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem i in lvVariants.Items)
                i.Checked = false;
        }
        /// <summary>
        /// Covers every variant of every aircraft, not only the listed ones. AfterSelect is then
        /// rerun so the checkboxes reflect the new flags, and it returns at once when no node is
        /// selected.
        /// </summary>
        private void enableAllAircraftsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (Aircraft a in ConfigRoot.Aircrafts)
                    foreach (Aircraft.Variant av in a.Variants)
                        if (av.Disabled)
                            av.Disabled = false;
                tvAircrafts_AfterSelect(sender, new TreeViewEventArgs(tvAircrafts.SelectedNode));
            }
            catch (Exception ex)            { Utils.Ex2Log(ex); }
        }

        /// <summary>
        /// Every edit enables Save and reparses the sections. The file's child nodes are rebuilt
        /// only when the sorted section names differ from the node texts, so typing inside a
        /// section leaves the tree alone. For an XML module, text that stops parsing yields no
        /// items and clears the nodes until it parses again.
        /// </summary>
        private void tbCfgFile_TextChanged(object sender, EventArgs e)
        {
            bnSave.Enabled = true;
            var ssp = EditedCfgFile.SectionList(tbCfgFile.Text);
            TreeNode tn = tvAircrafts.SelectedNode;
            if (tn.Level == 2) tn = tn.Parent;
            if (!ssp.OrderBy(n => n.Name).Select(n => n.Name).SequenceEqual(tn.Nodes.Cast<TreeNode>().Select(n => n.Text)))
            {
                // The file's node is selected first, so clearing a selected section node does not
                // move the selection to another file (Mono's tree picks the next node).
                tvAircrafts.SelectedNode = tn;
                tvAircrafts.BeginUpdate();
                tn.Nodes.Clear();
                foreach (var section in ssp)
                {
                    TreeNode t = new TreeNode((string)section);
                    t.Name = section.Id;
                    t.ContextMenuStrip = ((ConfigFile)tn.Tag).SectionMenu;
                    tn.Nodes.Add(t);
                }
                tn.Expand();
                tvAircrafts.EndUpdate();
            }
        }
        /// <summary>
        /// The editor tool strip is usable only while the text box is shown, which is not the case
        /// while an aircraft node is selected.
        /// </summary>
        private void tbCfgFile_VisibleChanged(object sender, EventArgs e) { tsEditor.Enabled = tbCfgFile.Visible; }
        private void tbCfgFile_MouseWheel(object sender, MouseEventArgs e)
        {
            if (ModifierKeys != Keys.Control)
                return;
            // Ctrl with the wheel scales the font by 10% per notch, for example from 10 to 11 up
            // or from 10 to 9 down. The main form's FontSizeChanged event then applies the new
            // size through MainForm_FontSizeChanged. Any other modifier combination is ignored.
            Program.MainForm.FontSize *= e.Delta > 0 ? 1.1F : 0.9F;
        }

        private void bnAutoCommit_Click(object sender, EventArgs e)
        {
            Utils.EQmodule.SetString("FSXcontrols", "CfgCommit", bnAutoCommit.Checked ? "1" : "0");
        }
        /// <summary>
        /// Also reached from ForceSave with null arguments. Failures are logged and Save stays
        /// enabled, which IsUnsaved then reports as unsaved.
        /// </summary>
        private void bnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if ((this.EditedCfgFile != null) && bnSave.Enabled)
                {
                    // A read-only attribute is cleared so the write below can replace the file.
                    if (File.Exists(EditedCfgFile.FilePath) && ((File.GetAttributes(EditedCfgFile.FilePath) & FileAttributes.ReadOnly) != 0))
                        File.SetAttributes(EditedCfgFile.FilePath, File.GetAttributes(EditedCfgFile.FilePath) & ~FileAttributes.ReadOnly);
                    // The backup flag belongs to the ConfigFile object, so each file is backed up
                    // at most once while its tree node exists. The edited file is saved even when
                    // another node is selected (on exit).
                    if (!EditedCfgFile.HasBackUp)
                    {
                        Utils.Backup(EditedCfgFile.FilePath);
                        EditedCfgFile.HasBackUp = true;
                    }
                    File.WriteAllText(EditedCfgFile.FilePath, tbCfgFile.Text);
                    // Records the new write time, so this save is not reported as an external
                    // change by CheckForReload.
                    EditedCfgFile = EditedCfgFile;
                    bnSave.Enabled = false;
                }
            }
            catch (Exception ex)            { Utils.Ex2Log(ex); }
        }
        /// <summary>
        /// Opens, through the shell, the folder of the path stored in the selected node's Name: the
        /// folder holding the file for file nodes, or the path itself without its trailing
        /// separator when that path ends in one. Paths with no existing folder and any errors are
        /// silently ignored.
        /// </summary>
        private void cmOpenFolder_Click(object sender, EventArgs e)
        {
            try
            {
                ProcessStartInfo pr = new ProcessStartInfo();
                pr.FileName = Path.GetDirectoryName(tvAircrafts.SelectedNode.Name);
                pr.UseShellExecute = true;
                if (Directory.Exists(pr.FileName))
                    Process.Start(pr);
            }
            catch
            {
            }
        }
        private void tbCfgFile_MouseClick(object sender, MouseEventArgs e)
        {
            CheckForReload();
        }
        private void tbCfgFile_KeyDown(object sender, KeyEventArgs e)
        {
            CheckForReload();
        }

        /// <summary>
        /// Searching starts at the current selection start, so extending the search text keeps the
        /// same match while it still fits.
        /// </summary>
        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            if (tbSearch.Text != "") SearchForward(tbCfgFile.SelectionStart);
        }
        private void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter finds the next match and Shift+Enter the previous one. Handled stops the key
            // from reaching the text box.
            if (e.KeyChar == '\r')
            {
                FindNext((ModifierKeys == Keys.Shift));
                e.Handled = true;
            }
        }
        private void lbFind_Click(object sender, EventArgs e)
        {
            if (tbSearch.Text != "")
            {
                tbSearch.SelectAll();
                FindNext(ModifierKeys == Keys.Shift);
            }
            tbSearch.Focus();
        }
        /// <summary>
        /// A forward search starts one past the current selection start, so the current match is
        /// not found again, and wraps to 0 when too little text remains. A backward search starts
        /// one before it, or from the end when the caret is at 0. For example, with a match at 10,
        /// the next forward search starts at 11.
        /// </summary>
        private void FindNext(Boolean back)
        {
            if (back)
            {
                if (tbCfgFile.SelectionStart > 0) SearchBackward(tbCfgFile.SelectionStart - 1);
                else SearchBackward(tbCfgFile.Text.Length);
            }
            else
            {
                if (tbCfgFile.SelectionStart + tbSearch.Text.Length < tbCfgFile.Text.Length) SearchForward(tbCfgFile.SelectionStart + 1);
                else SearchForward(0);
            }
        }
        /// <summary>
        /// Searches from start to the end, then wraps to scan from 0 over start plus the search
        /// length minus one characters, so a match straddling start is still found. For example,
        /// with "abc" and start 50, the wrap scans indices 0 to 51. When nothing matches, the
        /// selection is unchanged and false is returned, which callers ignore.
        /// </summary>
        private bool SearchForward(int start)
        {
            // find in forward direction...
            int pos = tbCfgFile.Text.IndexOf(tbSearch.Text, start, StringComparison.InvariantCultureIgnoreCase);

            if (pos >= 0)
            {
              tbCfgFile.Select(pos, tbSearch.Text.Length);
              tbCfgFile.ScrollToCaret();
              return true;  //found!
            }
            // found nothing... try whole text...
            pos = tbCfgFile.Text.IndexOf(tbSearch.Text, 0, Math.Min(start + tbSearch.Text.Length - 1, tbCfgFile.Text.Length), StringComparison.InvariantCultureIgnoreCase);
            if (pos >= 0)
            {
              tbCfgFile.Select(pos, tbSearch.Text.Length);
              tbCfgFile.ScrollToCaret();
              return true; //found!
            }
            return false;
        }
        /// <summary>
        /// Searches from start toward the beginning, then wraps to scan down from the last index
        /// over length minus start minus one characters. For example, with a 100-character text and
        /// start 40, the wrap covers indices 41 to 99.
        /// </summary>
        private bool SearchBackward(int start)
        {
            // find in backward direction...
            int pos = tbCfgFile.Text.LastIndexOf(tbSearch.Text, start, StringComparison.InvariantCultureIgnoreCase);
            if (pos >= 0)
            {
              tbCfgFile.Select(pos, tbSearch.Text.Length);
              tbCfgFile.ScrollToCaret();
              return true;  //found!
            }
            // found nothing backward... try whole text backward...
            pos = tbCfgFile.Text.LastIndexOf(tbSearch.Text, tbCfgFile.Text.Length - 1, Math.Max(tbCfgFile.Text.Length - start - 1, 0), StringComparison.InvariantCultureIgnoreCase);
            if (pos >= 0)
            {
                            tbCfgFile.Select(pos, tbSearch.Text.Length);
                            tbCfgFile.ScrollToCaret();
              return true;  //found!
            }
            return false;
        }

        /// <summary>
        /// The whole [Trusted] section is selected through SelectSection, from its header up to the
        /// next header. When the section is absent, the selection is empty and the method returns
        /// without a report.
        /// </summary>
        private void cmClearTrusted_Click(object sender, EventArgs e)
        {
            if (EditedCfgFile == null)
                return;
            EditedCfgFile.SelectSection(tbCfgFile, "Trusted");
            string S = tbCfgFile.SelectedText;
            if (S == "")
                return;
            string[] strings = S.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Keeps lines whose text before the last '.' names an existing file, grouped by that
            // file name. For example, "C:\x\a.dll.123" is grouped under "C:\x\a.dll".
            var Dist = strings.Where(s => s.Contains('.') && File.Exists(s.Substring(0, s.LastIndexOf('.')))).GroupBy(s => s.Substring(0, s.LastIndexOf('.')));
            // The count is every line removed, past the section header: repeats and lines for
            // missing files. For example, three lines for one existing file, one for another and
            // one for a missing file give 5 - 2 = 3.
            int cnt = strings.Length - 1 - Dist.Count();
            // The selection is replaced by the header, the last line of each group and a blank
            // line. This raises TextChanged, which enables Save. When nothing was removed, the
            // text is left untouched and the report shows 0.
            if (cnt > 0)
                tbCfgFile.SelectedText = "[Trusted]\r\n" + string.Join("\r\n", Dist.Select(s => s.Last())) + "\r\n\r\n";
            MessageBox.Show(cnt.ToString() + " non actual lines were removed from \"Trusted\" section", "Clean up report");
        }
        /// <summary>
        /// Parses the editor text, not the file, and changes only the first Launch.Addon whose Path
        /// equals the selected section node's Name. Any existing Disabled and ManualLoad children
        /// are removed and re-added as the element's last children. Text that fails to parse is
        /// logged and nothing changes.
        /// </summary>
        private void cmModuleEnable_Click(object sender, EventArgs e)
        {
            try
            {
                XDocument xdoc = XDocument.Load(new StringReader(tbCfgFile.Text));
                IEnumerable<XElement> addons = xdoc.Root.Elements("Launch.Addon").Where(el => (string)el.Element("Path") == tvAircrafts.SelectedNode.Name);
                if (addons.Count() > 0)
                {
                    addons.First().Elements("Disabled").Remove();
                    addons.First().Add(new XElement("Disabled", "False"));
                    addons.First().Elements("ManualLoad").Remove();
                    addons.First().Add(new XElement("ManualLoad", "False"));
                    // Writing the text back raises TextChanged, which marks the file unsaved and
                    // rebuilds the section nodes, since the label's suffix has changed.
                    tbCfgFile.Text = XML2Text(xdoc);
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }
        /// <summary>
        /// Same as auto load, except that ManualLoad is set to True, which makes SectionList label
        /// the entry " (Manual load)".
        /// </summary>
        private void cmModuleManual_Click(object sender, EventArgs e)
        {
            try
            {
                XDocument xdoc = XDocument.Load(new StringReader(tbCfgFile.Text));
                IEnumerable<XElement> addons = xdoc.Root.Elements("Launch.Addon").Where(el => (string)el.Element("Path") == tvAircrafts.SelectedNode.Name);
                if (addons.Count() > 0)
                {
                    addons.First().Elements("Disabled").Remove();
                    addons.First().Add(new XElement("Disabled", "False"));
                    addons.First().Elements("ManualLoad").Remove();
                    addons.First().Add(new XElement("ManualLoad", "True"));
                    tbCfgFile.Text = XML2Text(xdoc);
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }
        /// <summary>
        /// Only Disabled is rewritten and ManualLoad is kept. SectionList shows " (Disabled)"
        /// whatever ManualLoad holds, because Disabled takes precedence.
        /// </summary>
        private void cmModuleDisable_Click(object sender, EventArgs e)
        {
            try
            {
                XDocument xdoc = XDocument.Load(new StringReader(tbCfgFile.Text));
                IEnumerable<XElement> addons = xdoc.Root.Elements("Launch.Addon").Where(el => (string)el.Element("Path") == tvAircrafts.SelectedNode.Name);
                if (addons.Count() > 0)
                {
                    addons.First().Elements("Disabled").Remove();
                    addons.First().Add(new XElement("Disabled", "True"));
                    tbCfgFile.Text = XML2Text(xdoc);
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }
    }
}

/*
 * Edits the simulator's controls XML, which maps keyboard keys, joystick buttons and mouse buttons
 * to events, and shows it as a three-level tree of group, command and binding. LoadXml replaces
 * XmlCmd and FillCmdList rebuilds the tree by joining the embedded command list with the Down/Up
 * entries of the current slew or normal maps. Each binding node keeps its XML node in Tag, so Add,
 * Change and Delete edit the document through AddAssignment and DeleteAssignment and then patch
 * the tree and the key map. Two DXInput instances feed captured input: DXI fills the shortcut
 * fields for editing, and DXIuse drives the usage tabs, which also list camera and GhostMouse
 * bindings. mnSlew, Filter and Modified are the state the handlers share, and a SimConnect tab
 * sends single test events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using FSXSimConnect;

namespace FSXcontrols
{
    public partial class CommandsControl : UserControl
    {
        /// <summary>
        /// Replaced as a whole by each LoadXml; tree binding nodes hold references into it, so the
        /// tree must be rebuilt after every reload, which LoadXml does itself.
        /// </summary>
        public XmlDocument XmlCmd;            // Xml tree
        /// <summary>
        /// Set by AddAssignment and DeleteAssignment and cleared by a successful load or save;
        /// AskSave and the open handlers read it to decide whether to go on.
        /// </summary>
        public bool Modified = false;         // Xml doc was changed

        /// <summary>
        /// Captures the shortcut being edited and reports to DXCallback; its Active flag follows
        /// tbInput's focus, clicks and read-only state.
        /// </summary>
        DXInput DXI;
        /// <summary>
        /// Created on first focus of either usage list and reports to UsageCallBack; CheckJoystick
        /// decides whether joystick buttons count or only keys.
        /// </summary>
        DXInput DXIuse;
        /// <summary>
        /// After FilterChanged the Slew bit mirrors mnSlew; Assigned hides unbound commands, and
        /// the other bits decide which unbound commands are still shown.
        /// </summary>
        CmdFilterFlags Filter;
        /// <summary>
        /// Together with LFC forms the search cursor over the tree; the pair 0 and -1 means the
        /// next search starts at the first command of the first group.
        /// </summary>
        int LFG;                              // Last found group position
        /// <summary>
        /// Index of the last matching command inside group LFG; FindCmd increments it before
        /// scanning so a repeated search moves past the previous hit.
        /// </summary>
        int LFC;                              // Last found command position
        OpenFileDialog OpenDialog;            // Configuration file open dialog
        /// <summary>
        /// Always ends in "Controls/" so file names can be appended directly.
        /// </summary>
        string FSXcfgPath;                    // FSX configuration path
        /// <summary>
        /// Stays empty until a load succeeds; XmlCmd.Save fails on an empty path, so Save_Click
        /// then falls back to the Save As dialog.
        /// </summary>
        string FileName = "";                 // Last accessed filename

        /// <summary>
        /// Repeat count the selected binding had when tvEvents_AfterSelect loaded it into the
        /// controls.
        /// </summary>
        decimal OrgRpt;
        /// <summary>
        /// Parameter value the selected binding had when tvEvents_AfterSelect loaded it into the
        /// controls.
        /// </summary>
        decimal OrgVal;
        /// <summary>
        /// GUID and name of the joystick last shown by FillUseList.
        /// </summary>
        string LastJoyGuid = "";
        string LastJoyName = "";
        /// <summary>
        /// Shared by both usage list views so the status line is recomputed only when the pointer
        /// moves onto a different cell; cleared on MouseLeave.
        /// </summary>
        ListViewItem.ListViewSubItem LastHoveredSubitem;
        /// <summary>
        /// Pairs of simulator key names and the command list notation written by NormalizeKeys,
        /// searched linearly on the first column; a name not present here is dropped from the
        /// output, so "VK_COMMA" becomes "," while an unlisted name vanishes.
        /// </summary>
        static string[,] xcch = new string[54,2] { 
                                   {"ALT",           "LALT"}, 
                                   {"Backspace",     "BKSPC"}, 
                                   {"Caps_Lock",     "CAPS"}, 
                                   {"CTRL",          "LCTL"}, 
                                   {"Enter",         "ENT"}, 
                                   {"Esc",           "ESC"}, 
                                   {"F1",            "F1"},
                                   {"F10",           "F10"}, 
                                   {"F11",           "F11"}, 
                                   {"F12",           "F12"}, 
                                   {"F2",            "F2"}, 
                                   {"F24",           "KPENT"}, 
                                   {"F3",            "F3"}, 
                                   {"F4",            "F4"}, 
                                   {"F5",            "F5"}, 
                                   {"F6",            "F6"}, 
                                   {"F7",            "F7"}, 
                                   {"F8",            "F8"}, 
                                   {"F9",            "F9"}, 
                                   {"Num_0",         "KP0"}, 
                                   {"Num_1",         "KP1"}, 
                                   {"Num_2",         "KP2"}, 
                                   {"Num_3",         "KP3"}, 
                                   {"Num_4",         "KP4"}, 
                                   {"Num_5",         "KP5"}, 
                                   {"Num_6",         "KP6"}, 
                                   {"Num_7",         "KP7"}, 
                                   {"Num_8",         "KP8"}, 
                                   {"Num_9",         "KP9"}, 
                                   {"Num_Del",       "KPDEL"}, 
                                   {"Scroll_Lock",   "SCRLK"}, 
                                   {"Space",         "SPC"}, 
                                   {"SHIFT",         "LSHF"}, 
                                   {"Tab",           "TAB"}, 
                                   {"VK_ADD",        "KP+"}, 
                                   {"VK_APPS",       "APPS"}, 
                                   {"VK_BACKSLASH",  @"\"}, 
                                   {"VK_COMMA",      ","}, 
                                   {"VK_DIVIDE",     "KP/"}, 
                                   {"VK_LBRACKET",   "["}, 
                                   {"VK_LWIN",       "LWIN"}, 
                                   {"VK_MINUS",      "-"}, 
                                   {"VK_MULTIPLY",   "KP*"}, 
                                   {"VK_PAUSE",      "PAUSE"}, 
                                   {"VK_PERIOD",     "."}, 
                                   {"VK_PLUS",       "+"}, 
                                   {"VK_QUOTE",      "'"}, 
                                   {"VK_RBRACKET",   "]"}, 
                                   {"VK_RWIN",       "RWIN"}, 
                                   {"VK_SCROLL",     "SCRLK"}, 
                                   {"VK_SEMICOLON",  ";"}, 
                                   {"VK_SLASH",      "/"}, 
                                   {"VK_SUBTRACT",   "KP-"}, 
                                   {"VK_TILDE",      "`"}}; 

        /// <summary>Command - keyboard shortcut control</summary>
        public CommandsControl()
        {
            // Any exception during construction is logged and swallowed, so fields set after the
            // failing step keep their defaults.
            try
            {
                InitializeComponent();

                // Gives the right pane just the width of the usage list plus a 14 pixel margin;
                // with a width of 676, a list right edge of 305 and a 4 pixel splitter the left
                // tree gets 676 - 319 - 4 = 353.
                splitMain.SplitterDistance = splitMain.Width - (lvUseList.Right + 14) - splitMain.SplitterWidth;
                // The status cell for the hovered command spans the right pane, less its own
                // height.
                lbCommand.Width = splitMain.Panel2.Width - lbCommand.Height;

                // The "Shf" column is sized to its header and that width becomes the common width
                // of every modifier column.
                lvKeyUsage.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                int wcol = lvKeyUsage.Columns[3].Width;
                for (int i = 1; i < lvKeyUsage.Columns.Count; i++ )
                {
                    lvKeyUsage.Columns[i].Width = wcol;
                }
                // The key column takes what remains of the list's client width after the modifier
                // columns and a vertical scroll bar; the usage list's width is used because both
                // tab pages have the same size.
                lvKeyUsage.Columns[0].Width = lvUseList.ClientSize.Width - (lvKeyUsage.Columns.Count - 1) * wcol
                                                  - SystemInformation.VerticalScrollBarWidth;

                // wcol stands for the Dn, Up and GM columns, all given the Up width, plus the Cam
                // column; Shortcut gets the rest, less a scroll bar.
                lvUseList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                wcol = lvUseList.Columns[2].Width * 3 + lvUseList.Columns[3].Width;
                lvUseList.Columns[0].Width = lvUseList.ClientSize.Width - wcol
                                                  - SystemInformation.VerticalScrollBarWidth;
                // GM is forced to the Up width so the space reserved for it above is exact.
                lvUseList.Columns[4].Width = lvUseList.Columns[2].Width;

                // The DirectInput wrapper calls DXCallback whenever it has captured a key or
                // button.
                DXI = new DXInput(DXCallback, this);
                FSXcfgPath = Utils.FSXConfigPath + "Controls/";

                OpenDialog = new OpenFileDialog();
                OpenDialog.Filter = "FSX controls file|*.xml";
                OpenDialog.FileName = "Standard.xml";
                OpenDialog.InitialDirectory = FSXcfgPath;

                // FileName is set only when Standard.xml loaded, so a failed start leaves it empty
                // and the first Save goes to Save As.
                if (LoadXml(FSXcfgPath + "Standard.xml"))
                {
                    FileName = FSXcfgPath + "Standard.xml";
                }

                lvUseList_Leave(null, null);

                // Closes any SimConnect session when the control goes away.
                this.Disposed += Control_Disposed;
            }
            catch(Exception ex) {Utils.Ex2Log(ex); }
        }

        /// <summary>Get command from the FSX commands tree by the shortcut</summary>
        /// <param name="shortcut">Keyboard shortcut</param>
        /// <returns></returns>
        public string GetFSXCommand(string shortcut)
        {
            // An empty shortcut is answered without searching the tree.
            if (shortcut == "") return "";

            // Find matches node Name keys at every level; binding nodes are keyed like "CTRL+A",
            // "^CTRL+A" for release or "{guid}:button:3", and command keys end in "~", so only
            // bindings can match.
            TreeNode[] tnl = tvEvents.Nodes.Find(shortcut, true);
            if (tnl.Length == 0) return "";

            // Only the first binding found is used; its Down node's sibling DownRpt is appended,
            // so a command bound with repeat 3 reads "COMMAND [3]".
            XmlNode xnl = ((XmlNode)tnl[0].Tag).SelectSingleNode("../DownRpt");
            if(xnl != null) return tnl[0].Parent.Text + " [" + xnl.InnerText + ']';
            return tnl[0].Parent.Text;
        }

        /// <summary>Get command from the FSX commands tree by the device info</summary>
        /// <param name="device">String GUID for joystick or "Keyboard"</param>
        /// <param name="button">Zero-based button number/keyboard key code</param>
        /// <returns></returns>
        public string GetFSXCommand(string device, int button)
        {
            // Buttons are zero-based here and in the tree's keys, as the XML Index is.
            return GetFSXCommand("{" + device + "}:button:" + button);
        }

        /// <summary>
        /// Enumerates shortcut structures that control parameters required to execute command
        /// </summary>
        /// <param name="sc">Shortcut "joystick:#:button:#" or "key"</param>
        /// <returns>Array of ShotcutInfo.The length is 0 if no command bound to specified shortcut.</returns>
        public ShortcutInfo[] EnumShortcuts(string sc)
        {
            // Converts "joystick:n:button:m" into the tree key form by looking up joystick n's
            // GUID; any other text, such as a key combination, is used as the key directly.
            if (sc.StartsWith("joystick:", StringComparison.InvariantCultureIgnoreCase))
            {
                string[] parts = sc.Split(':');
                // A joystick shortcut must have exactly four colon-separated parts, otherwise no
                // bindings are returned.
                if (parts.Length != 4) return (new ShortcutInfo[0]);
                int num = -1;
                // TryParse sets num to 0 when the text is not a number, so such a shortcut is
                // looked up on joystick 0.
                int.TryParse(parts[1], out num);
                string guid = DXInput.GetJoystickGUID(num);
                if (guid == "") return (new ShortcutInfo[0]);
                // For example "joystick:1:button:5" becomes "{guid}:button:5", the form
                // FillCmdList uses as key.
                sc = '{' + guid + "}:" + parts[2] + ':' + parts[3];
            }

            // Release bindings carry a "^" prefix in their key, so a plain shortcut finds only
            // press bindings.
            TreeNode[] tnl = tvEvents.Nodes.Find(sc, true);

            List<ShortcutInfo> si = new List<ShortcutInfo>();
            // Each binding becomes a ShortcutInfo whose Descriptor is its Down or Up XML node and
            // whose command text is the parent command prefixed with "FSX: ".
            foreach (TreeNode tn in tnl)
            {
                ShortcutInfo siv = new ShortcutInfo();
                siv.Type = ShortcutInfo.Types.FSX;
                siv.Descriptor = tn.Tag;
                siv.Command = "FSX" + ": " + tn.Parent.Text;
                siv.Shortcut = tn.Text;
                siv.ToolTip = tn.Parent.ToolTipText;

                si.Add(siv);
            }
            return (si.ToArray());
        }

        /// <summary>Selects the command Panel_ID_Toggle</summary>
        public void GoToPanelToggle()
        {
            // Command nodes are keyed with a trailing "~"; nothing happens when the current filter
            // does not show this command.
            TreeNode[] tnl = tvEvents.Nodes.Find("PANEL_ID_TOGGLE~", true);
            if (tnl.Length == 0) return;
            tvEvents.SelectedNode = tnl[0];
            tnl[0].EnsureVisible();
        }

        /// <summary>Generates CH product support command list file</summary>
        public void CreateCMCfile()
        {
            try
            {
                SaveFileDialog sd = new SaveFileDialog();
                sd.Filter = "CH command files|*.cmc";
                sd.Title = "Generate CHProducts Command List File";
                sd.DefaultExt = "cmc";
                // The folder is remembered in the settings store under "FSXcontrols"/"CMCpath" and
                // defaults to C:\.
                sd.InitialDirectory = Utils.EQmodule.GetString("FSXcontrols", "CMCpath", @"C:\");
                sd.FileName = "FSX.cmc";

                if (DialogResult.Cancel == sd.ShowDialog()) return;

                // The setting is written only when the user picked a different folder.
                if (sd.InitialDirectory != Path.GetDirectoryName(sd.FileName))
                {
                    Utils.EQmodule.SetString("FSXcontrols", "CMCpath", Path.GetDirectoryName(sd.FileName));
                }

                List<string> cmds = new List<string>(1000);

                // Only keyboard entries are exported, since device entries carry Index instead of
                // Key.
                XmlNodeList xnl = XmlCmd.DocumentElement.SelectNodes("/SimBase.Document/SimControls.Map/Entry/Key");
                foreach (XmlNode xn in xnl)
                {
                    XmlNode xcmd = xn.SelectSingleNode("../Down");
                    // Entries with only an Up event have nothing to export and are skipped.
                    if (xcmd == null) continue;
                    // Each line is the padded command column, a tab, then the key notation; the
                    // slew suffix depends on whether the owning map's Name contains "SLEW".
                    string line = NormalizeCmd(xcmd.InnerText, xn.SelectSingleNode("../../Name").InnerText.IndexOf("SLEW") >= 0);
                    line += '\t';
                    line += NormalizeKeys(xcmd.InnerText, xn.InnerText, xn.SelectSingleNode("../Up") != null);
                    cmds.Add(line);
                }
                // A case-insensitive sort puts all lines for the same command next to each other
                // for the dedup pass below.
                cmds.Sort(StringComparer.InvariantCultureIgnoreCase);

                // Keeps one line per command: lines are compared on their first CmdLength
                // characters, the padded command column, so names longer than the column are
                // compared on that prefix only.
                string cur = "";
                int idx = 0;
                for (int i = 0; i < cmds.Count; i++)
                {
                    // A new command starts a new run and its first line is the current keeper at
                    // idx.
                    if (cur != cmds[i].Substring(0, GhostMouseControl.CmdLength))
                    {
                        cur = cmds[i].Substring(0, GhostMouseControl.CmdLength);
                        idx = i;
                    }
                    else
                    {
                        // The shorter line wins and the other is blanked; on equal length the
                        // earlier one stays, so of "Gear\tHOLD g " and "Gear\tHOLD LCTL g " only
                        // the first is written.
                        if (cmds[i].Length < cmds[idx].Length)
                        {
                            cmds[idx] = "";
                            idx = i;
                        }
                        else
                        {
                            cmds[i] = "";
                        }
                    }
                }

                // Blanked lines from the dedup pass are left out of the file.
                StreamWriter sw = new StreamWriter(sd.OpenFile());
                for (int i = 0; i < cmds.Count; i++)
                {
                    if (cmds[i] != "") sw.WriteLine(cmds[i]);
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                // Any failure, including a cancelled sub-step throwing, is logged and reported
                // with a message box.
                Utils.Ex2Log(ex);
                MessageBox.Show("Error creating command list file", "File save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>If focused display command filtered by modifiers</summary>
        /// <param name="f">Filter can be zero or AdanvancedCommands or MultipleEngines</param>
        public void FilterChanged(CmdFilterFlags f)
        {
            // The slew bit of the new flags is ignored: it comes from mnSlew, so toggling the
            // slew button counts as a change and rebuilds the tree for the other map.
            CmdFilterFlags nf = (f & ~CmdFilterFlags.Slew) | (mnSlew.Checked ? CmdFilterFlags.Slew : 0);
            // Compares with the slew bit already replaced, so a slew toggle alone counts as a
            // change.
            bool redo = (Filter != nf);
            Filter = nf;

            // The tree is rebuilt only on a real change, while the usage list is refreshed every
            // time because it depends on the slew map too.
            if (redo) FillCmdList();
            FillUseList();
        }

        public bool IsUnsaved()
        {
            return Modified;
        }

        public void ForceSave()
        {
            // Goes through Save_Click, so a failed save falls back to the Save As dialog.
            Save_Click(this, new EventArgs());
        }

        public void ShowShortcutUsage(string sc)
        {
            // FillUseList reads the shortcut code back from the list's Tag.
            lvUseList.Tag = sc;
            FillUseList();
        }

        /// <summary>Finds command node containing text in Search field</summary>
        private bool FindCmd()
        {
            try
            {
                // Steps past the last hit; when a group is exhausted the outer loop moves to the
                // next group and restarts LFC at 0.
                LFC++;
                for (; LFG < tvEvents.Nodes.Count; LFG++, LFC = 0)
                {
                    for (; LFC < tvEvents.Nodes[LFG].Nodes.Count; LFC++)
                    {
                        // Contains is case-sensitive; Search_KeyPress uppercases typed text and
                        // turns spaces into underscores so it matches command names.
                        if (tvEvents.Nodes[LFG].Nodes[LFC].Text.Contains(Search.Text))
                        {
                            tvEvents.SelectedNode = tvEvents.Nodes[LFG].Nodes[LFC];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
            // Reached when no further command matches or an exception was logged; the caller then
            // resets the cursor so the next search wraps to the top.
            return (false);
        }

        /// <summary>Load file</summary>
        /// <param name="file">File name</param>
        /// <returns></returns>
        private bool LoadXml(string file)
        {
            // The document is replaced before loading is tried, so a failed load leaves a new
            // document in XmlCmd and not the previous one.
            XmlCmd = new XmlDocument();
            try
            {
                XmlCmd.Load(file);
                // FillCmdList catches its own errors, so only a failing XmlCmd.Load reaches the
                // catch below.
                FillCmdList();

                this.Text = "FSXcontrols - " + Path.GetFileName(file);
                // A freshly loaded file counts as unchanged.
                Modified = false;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
                this.Text = "FSXcontrols";
                return (false);
            }

            return (true);
        }

        /// <summary>Fill commands list from xml document</summary>
        private void FillCmdList()
        {
            // Remembers the selected command or binding so it can be reselected after the rebuild;
            // group nodes are added by text only, so their Name is "", and a command's recorded
            // group is therefore "".
            TreeNode tnsel = tvEvents.SelectedNode;
            string command = null;
            string group = "";
            if (tnsel != null && tnsel.Level > 0)
            {
                command = tnsel.Name;
                // For a binding the group recorded is the parent command's key, such as "EVENT~",
                // which separates equal binding keys under different commands.
                if (tnsel.Level == 2) group = tnsel.Parent.Name;
            }

            try
            {
                // BeginUpdate keeps the tree from redrawing while every node is recreated.
                tvEvents.BeginUpdate();
                tvEvents.Nodes.Clear();

                string gtext = "";
                TreeNode tngrp = null;

                XmlNode xn = XmlCmd.DocumentElement;
                // Each line of the embedded command list is tab-separated: group, event name, a
                // third field, flag letters, description and an optional extra note.
                string[] ss = Properties.Resources.Controls.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string s in ss)
                {
                    // Lines starting with a space are group comments and are skipped.
                    if (s[0] == ' ') continue;      // In group comment

                    string[] cc = s.Split(new char[] { '\t' });
                    if (cc.Length < 5) continue;    // Incomplete command

                    // A non-empty group name that differs from the last one starts a new group
                    // node; a line with an empty group column stays in the previous group.
                    if (gtext != cc[0] && cc[0] != "")
                    {
                        tngrp = tvEvents.Nodes.Add(gtext = cc[0]);
                    }

                    XmlNodeList xnl;

                    // Picks every Down or Up whose text is this event, only in maps whose Name
                    // contains SLEW when slew mode is on and only in the other maps when it is
                    // off.
                    if (mnSlew.Checked)
                    {
                        xnl = xn.SelectNodes("/*/*[contains(Name,'SLEW')]/Entry/Down[.='" + cc[1] + "'] | /*/*[contains(Name,'SLEW')]/Entry/Up[.='" + cc[1] + "']");
                    }
                    else
                    {
                        xnl = xn.SelectNodes("/*/*[not(contains(Name,'SLEW'))]/Entry/Down[.='" + cc[1] + "'] | /*/*[not(contains(Name,'SLEW'))]/Entry/Up[.='" + cc[1] + "']");
                    }

                    // With the Assigned filter set, commands without any binding are dropped.
                    if (xnl.Count == 0 && (Filter & CmdFilterFlags.Assigned) != 0) continue;

                    // Flag letters map to filter bits: 'a' advanced, 'x' axis, 'm' multi-engine;
                    // every command of the "Slew" group also carries the Slew bit.
                    CmdFilterFlags cflags = 0;
                    if (cc[3].IndexOf('a') >= 0) cflags |= CmdFilterFlags.Advanced;
                    if (cc[3].IndexOf('x') >= 0) cflags |= CmdFilterFlags.Axis;
                    if (cc[3].IndexOf('m') >= 0) cflags |= CmdFilterFlags.MultiEngine;
                    if (cc[0] == "Slew") cflags |= CmdFilterFlags.Slew;


                    TreeNode tncmd = null;
                    // Bound commands are always shown; an unbound one is shown only when each of
                    // its flags is set in Filter, so with flags Advanced|MultiEngine and Filter
                    // Advanced the term ~Filter & cflags leaves MultiEngine and the command is
                    // hidden.
                    if (xnl.Count > 0 || (~Filter & cflags) == 0)
                    {
                        // The "~" suffix keeps command keys apart from binding keys, so Find on a
                        // shortcut never returns a command node.
                        tncmd = tngrp.Nodes.Add(cc[1] + '~', cc[1]);
                        // Colour precedence is axis red, then multi-engine green, then advanced
                        // blue.
                        if ((cflags & CmdFilterFlags.Axis) != 0)
                        {
                            tncmd.ForeColor = System.Drawing.Color.Red;
                        }
                        else if ((cflags & CmdFilterFlags.MultiEngine) != 0)
                        {
                            tncmd.ForeColor = System.Drawing.Color.Green;
                        }
                        else if ((cflags & CmdFilterFlags.Advanced) != 0)
                        {
                            tncmd.ForeColor = System.Drawing.Color.Blue;
                        }
                    }

                    if (tncmd != null)
                    {
                        // The 'u' flag marks the command as undocumented instead of showing the
                        // extra note.
                        if (cc[3].IndexOf('u') >= 0)
                        {
                            tncmd.ToolTipText = cc[4] + " <Undocumented>";
                        }
                        else tncmd.ToolTipText = cc[4] + (cc.Length > 5 && cc[5] != "" ? '\n' + cc[5] : "");
                        // Image index 1 stays while the command has no bindings; the loop below
                        // switches it to 6 as soon as one is added.
                        tncmd.ImageIndex = tncmd.SelectedImageIndex = 1;
                    }

                    // Builds one child node per binding; a command hidden by the filter has no
                    // tncmd, but when it has bindings it was shown above, so tncmd is set whenever
                    // this loop runs.
                    for (int i = 0; i < xnl.Count; i++)
                    {
                        // Keyboard entries carry Key, device entries carry Index.
                        XmlNode xk = xnl[i].SelectSingleNode("../Key | ../Index");
                        // "^" marks a release (Up) binding in both the display text and the key.
                        string text = (xnl[i].Name == "Up") ? "^" : "";
                        string name;
                        bool joystickMissing = false;
                        if (xk.Name == "Key")
                        {
                            text += xk.InnerText;
                            name = text;
                        }
                        else
                        {
                            // The map Name identifies the device for Index entries.
                            string joyinfo = xnl[i].SelectSingleNode("../../Name").InnerText;
                            // A joystick map Name such as "X {guid}" or "X SLEW{guid}" splits
                            // into the device name and the GUID. Mouse maps have no braces, so
                            // only one part remains.
                            String[] joyguid = joyinfo.Split(new string[] { " SLEW", "{", "}" }, StringSplitOptions.RemoveEmptyEntries);
                            // Joystick bindings are keyed by GUID, which matches keys built from
                            // DirectInput, while the text shows the device name; a mouse map such
                            // as "Mouse Look" gives the key and text "{Mouse Look}:button:n".
                            if (joyguid.Length > 1)
                            {
                                // Convert.ToByte normalises the index text, so "05" becomes 5; an
                                // index above 255 throws and the catch below clears the whole
                                // tree.
                                name = text + '{' + joyguid[1] + "}:button:" + Convert.ToByte(xk.InnerText);
                                // Flags bindings whose joystick is not found among the connected
                                // devices.
                                joystickMissing = DXInput.FindJoystickGUID(joyguid[1]) < 0;
                            }
                            else
                            {
                                name = text + '{' + joyguid[0] + "}:button:" + Convert.ToByte(xk.InnerText);
                            }
                            text += '{' + joyguid[0] + "}:button:" + Convert.ToByte(xk.InnerText);
                        }

                        TreeNode tnc = tncmd.Nodes.Add(name, text);
                        tncmd.ImageIndex = tncmd.SelectedImageIndex = 6;

                        // Images 2, 4 and 3 separate keyboard, mouse (text starting "{M") and
                        // joystick bindings.
                        if (xk.Name == "Key") tnc.ImageIndex = 2;
                        else if (text.StartsWith("{M", StringComparison.InvariantCultureIgnoreCase))
                            tnc.ImageIndex = 4;
                        else
                            tnc.ImageIndex = 3;
                        tnc.SelectedImageIndex = tnc.ImageIndex;

                        // The Down or Up XML node is what delete, change and select later read and
                        // edit.
                        tnc.Tag = xnl[i];

                        text = "";
                        // The tooltip lists repeat and parameter for press bindings and only the
                        // parameter for release bindings.
                        if (xnl[i].Name == "Down")
                        {
                            if ((xk = xnl[i].SelectSingleNode("../DownRpt")) != null) text = "Repeat: " + xk.InnerText + " ";
                            if ((xk = xnl[i].SelectSingleNode("../DownVal")) != null) text += "Param: " + xk.InnerText;

                        }
                        else if (xnl[i].Name == "Up")
                        {
                            if ((xk = xnl[i].SelectSingleNode("../UpVal")) != null) text = "Param: " + xk.InnerText;
                        }
                        if (joystickMissing)
                        {
                            tnc.BackColor = System.Drawing.Color.Salmon;
                            text += " {Joystick not connected}";
                        }
                        tnc.ToolTipText = text;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure empties the tree rather than leaving it half built, then shows the
                // error text.
                Utils.Ex2Log(ex);
                tvEvents.Nodes.Clear();

                MessageBox.Show(ex.Message, "XML parse error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            tvEvents.EndUpdate();
            // The key map is rebuilt after every tree fill because it reads the same document and
            // slew mode.
            RefreshKeyMap();

            if (command != null)
            {
                TreeNode[] tna = tvEvents.Nodes.Find(command, true);
                foreach (TreeNode n in tna)
                {
                    // Among nodes with the remembered key, only those under the remembered group
                    // are reselected; if several match, the last one stays selected.
                    if (n.Parent.Name == group)
                    {
                        tvEvents.SelectedNode = n;
                        n.EnsureVisible();
                        n.Expand();
                    }
                }
            }
        }

        /// <summary>Shows a warning if the shortcut is already assigned</summary>
        private void FindDupes()
        {
            try
            {
                // Nothing to check until a shortcut has been captured.
                if (tbInput.Text == "") return;

                lbErrMsg.Visible = false;

                XmlNode xroot, xtst;

                // Keyboard shortcuts are checked in the KEYBOARD_MAIN or KEYBOARD_SLEW map against
                // the Key text.
                if (tbDevice.Text == "Keyboard")
                {
                    xroot = XmlCmd.DocumentElement.SelectSingleNode("/SimBase.Document/SimControls.Map[contains(Name,'KEYBOARD" + (mnSlew.Checked ? "_SLEW')]" : "_MAIN')]"));
                    xtst = xroot.SelectSingleNode("Entry[Key='" + tbInput.Text + "']");
                }
                else
                {
                    // Device shortcuts are checked in the map whose Name contains the device text,
                    // plus " SLEW" in slew mode, by button index; if no map matches, xroot is null
                    // and the exception is only logged.
                    xroot = XmlCmd.DocumentElement.SelectSingleNode("/SimBase.Document/SimControls.Map[contains(Name,'" + tbDevice.Text + (mnSlew.Checked ? " SLEW')]" : "')]"));
                    xtst = xroot.SelectSingleNode("Entry[Index='" + tbInput.Tag + "']");
                }

                if (xtst == null) return;

                // Only a binding on the same edge counts: Up when "On button release" is checked,
                // Down otherwise.
                XmlNode x = xtst.SelectSingleNode(cbRelease.Checked ? "Up" : "Down");
                if (x == null) return;

                lbErrMsg.Text = "Already assigned to <" + x.InnerText + ">";
                lbErrMsg.Visible = true;
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Ask to save unsaved file</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AskSave(object sender, EventArgs e)
        {
            if (Modified)
            {
                // Yes runs Save_Click, which falls back to Save As when the plain save fails.
                if (DialogResult.Yes == MessageBox.Show("Configuration was changed. Do you want to save it?",
                                                        "Save changes",
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button1))
                {
                    Save_Click(sender, e);
                }
                // No drops the changes; a Yes whose save fails or is cancelled leaves Modified
                // set, and the callers stop.
                else Modified = false;
            }
        }

        /// <summary>Receives the pressed key or button from DirectInput</summary>
        private void DXCallback()
        {
            // The joystick name is replaced below for mouse and keyboard input.
            tbDevice.Text = DXInput.GetJoystickName(DXI.JoystickID);
            // A non-negative ButtonID is a button press; a negative JoystickID with it is treated
            // as a mouse button.
            if (DXI.ButtonID >= 0)
            {
                tbInput.Text = DXI.ToString();
                // The button number goes to Tag, which later becomes the XML Index and part of the
                // tree key.
                tbInput.Tag = DXI.ButtonID.ToString();
                if (DXI.JoystickID < 0)
                {
                    // Clearing Mouse Look fires MouseLookMode_CheckStateChanged, which also sets
                    // the device to "Mouse Yoke" and checks duplicates.
                    MouseLookMode.Checked = false;
                    tbDevice.Text = "Mouse Yoke";
                }
                else
                {
                    // The GUID in Tag is what AddAssignment and InputKey use to find the joystick
                    // map and key.
                    tbDevice.Tag = DXInput.GetJoystickGUID(DXI.JoystickID);
                }
            }
            else
            {
                tbInput.Text = DXI.ToString();
                tbDevice.Text = "Keyboard";
                // While capture is still running the duplicate check is skipped, and mouse
                // checking is on only while the captured key text is empty.
                if (DXI.Active)
                {
                    DXI.CheckMouse = tbInput.Text == "";
                    return;
                }
            }
            // Warns when the captured shortcut already has a binding on the same edge.
            FindDupes();
        }

        /// <summary>Removes the assignment and its parameters from the xml document</summary>
        /// <param name="xn">Down or Up node of the assignment</param>
        private void DeleteAssignment(XmlNode xn)
        {
            XmlNode xp;
            // A Down removes its DownVal and DownRpt, an Up only its UpVal; the other edge's
            // parameters stay untouched.
            if (xn.Name == "Down")
            {
                xp = xn.SelectSingleNode("../DownVal");
                if (xp != null) xp.ParentNode.RemoveChild(xp);
                xp = xn.SelectSingleNode("../DownRpt");
                if (xp != null) xp.ParentNode.RemoveChild(xp);
            }
            else
            {
                xp = xn.SelectSingleNode("../UpVal");
                if (xp != null) xp.ParentNode.RemoveChild(xp);
            }

            xp = xn.ParentNode;
            xp.RemoveChild(xn);
            // An Entry left with only its Key or Index child is removed: Entry{Key, Down, DownVal}
            // loses both and then goes, while Entry{Key, Down, Up} minus Up keeps two children and
            // stays.
            if (xp.ChildNodes.Count <= 1) xp.ParentNode.RemoveChild(xp);
            Modified = true;
        }

        /// <summary>Adds the assignment from the input fields to the xml document</summary>
        /// <param name="SimEvent">Simulator event name</param>
        /// <returns>Created Down or Up node</returns>
        private XmlNode AddAssignment(string SimEvent)
        {
            XmlNode xroot, xentry, xcmd;

            // Picks the target map: keyboard by KEYBOARD_MAIN or KEYBOARD_SLEW in the Name, mouse
            // by the exact name "Mouse Look" or "Mouse Yoke" plus " SLEW", joystick by GUID; no
            // map is created, so a missing one makes the next lookup on xroot throw to the
            // caller's catch.
            if (tbDevice.Text == "Keyboard")
            {
                xroot = XmlCmd.DocumentElement.SelectSingleNode("/*/*[contains(Name,'KEYBOARD" + (mnSlew.Checked ? "_SLEW')]" : "_MAIN')]"));
            }
            else if (tbDevice.Text.StartsWith("Mouse"))
            {
                string map = "Mouse ";
                map += MouseLookMode.Checked ? "Look" : "Yoke";
                if (mnSlew.Checked) map += " SLEW";
                xroot = XmlCmd.DocumentElement.SelectSingleNode("/*/*[Name = '" + map + "']");
            }
            else
            {
                // Joystick maps are found by the GUID in tbDevice.Tag.
                xroot = XmlCmd.DocumentElement.SelectSingleNode(JoystickMap(tbDevice.Tag as string));
            }

            if (tbDevice.Text == "Keyboard")
            {
                // An existing Entry for the same key or button is reused; otherwise a new Entry
                // with its Key or Index child is appended.
                xentry = xroot.SelectSingleNode("./Entry[Key='" + tbInput.Text + "']");
                if (xentry == null)
                {
                    xentry = xroot.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Entry", null));
                    xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Key", null)).InnerText = tbInput.Text;
                }
            }
            else
            {
                xentry = xroot.SelectSingleNode("./Entry[Index='" + tbInput.Tag.ToString() + "']");
                if (xentry == null)
                {
                    xentry = xroot.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Entry", null));
                    xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Index", null)).InnerText = tbInput.Tag.ToString();
                }
            }

            // No existing Down or Up in the entry is removed here; bnAdd and bnChange delete the
            // old binding first.
            if (!cbRelease.Checked)
            {
                xcmd = xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Down", null));
                xcmd.InnerText = SimEvent;
                // A zero parameter is not written, so zero and absent mean the same when read
                // back.
                if (udValue.Value != 0)
                    xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "DownVal", null)).InnerText = udValue.Value.ToString();
                // Repeat is written only for press bindings; release bindings have no repeat
                // element.
                if (udRepeat.Value != 0)
                    xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "DownRpt", null)).InnerText = udRepeat.Value.ToString();
            }
            else
            {
                xcmd = xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "Up", null));
                xcmd.InnerText = SimEvent;
                if (udValue.Value != 0)
                    xentry.AppendChild(XmlCmd.CreateNode(XmlNodeType.Element, "UpVal", null)).InnerText = udValue.Value.ToString();
            }

            Modified = true;
            // The returned Down or Up node becomes the Tag of the tree node for this binding.
            return xcmd;
        }

        /// <summary>Converts FSX key combination to the CH command list notation</summary>
        private string NormalizeKeys(string cmd, string fsk, bool DownUp)
        {
            string keys = fsk;
            bool shift = false;
            bool ctrl = false;
            bool alt = false;

            // Modifiers are stripped only in the order CTRL, SHIFT, ALT; one in another position
            // stays in the key list and is translated through the table, as "SHIFT" to "LSHF".
            if (keys.StartsWith("CTRL+"))
            {
                ctrl = true;
                keys = keys.Substring(5);
            }
            if (keys.StartsWith("SHIFT+"))
            {
                shift = true;
                keys = keys.Substring(6);
            }
            if (keys.StartsWith("ALT+"))
            {
                alt = true;
                keys = keys.Substring(4);
            }

            // The remaining '+'-separated parts become lower-case single characters or table
            // names; parts longer than one character and not in the table are dropped.
            string[] kk = keys.Split(new char[] { '+' });
            keys = "";
            foreach (string k in kk)
            {
                if (k.Length == 1)
                {
                    keys = keys + k.ToLower() + " ";
                }
                else
                {
                    for (int i = 0; i < xcch.GetLength(0); i++)
                    {
                        if (xcch[i, 0] == k)
                        {
                            keys = keys + xcch[i, 1] + " ";
                            break;
                        }
                    }
                }
            }

            // A single key gets the short modifier names, a chord the left-side key names:
            // "CTRL+SHIFT+G" gives "HOLD CTL SHF g ", and "CTRL+G+H" gives "HOLD LCTL g h ".
            if (kk.Length == 1)
            {
                keys = "HOLD " + (ctrl ? "CTL " : "") + (shift ? "SHF " : "") + (alt ? "ALT " : "") + keys;
            }
            else
            {
                keys = "HOLD " + (ctrl ? "LCTL " : "") + (shift ? "LSHF " : "") + (alt ? "LALT " : "") + keys;
            }
            return keys;
        }

        /// <summary>Converts FSX command name to the CH command list notation</summary>
        private string NormalizeCmd(string cmd, bool slew)
        {
            string name = "";
            // The command is lowercased, split at underscores and each part capitalised, so
            // "GEAR_TOGGLE" becomes "GearToggle"; two underscores in a row give an empty part and
            // p[0] throws to CreateCMCfile's catch.
            string[] parts = cmd.ToLower().Split(new char[] { '_' });
            foreach (string p in parts)
            {
                name += Char.ToUpper(p[0]) + p.Substring(1);
            }
            if (slew) name += "_slew";
            // Padding to the fixed column width is what CreateCMCfile's prefix comparison relies
            // on.
            return name.PadRight(GhostMouseControl.CmdLength, ' ');
        }


        #region Events Callbacks
        #region FloatingPanel
        /// <summary>Dis the change slew.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void mnSlew_CheckedChanged(object sender, EventArgs e)
        {
            // The current Filter is passed back; FilterChanged takes the slew bit from mnSlew, sees
            // the difference and rebuilds the tree for the other slew map.
            FilterChanged(Filter);
        }

        /// <summary>Dis the enter.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Search_Enter(object sender, EventArgs e)
        {
            // The placeholder text is cleared on first focus; a real search term is selected for
            // overtyping instead.
            if (Search.Text == "Search")
            {
                Search.Text = "";
            }
            else Search.SelectAll();
        }

        /// <summary>Dis the key press.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
        private void Search_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter searches for the next match; a miss resets the cursor so the following Enter
            // starts again from the top.
            if (e.KeyChar == '\r')
            {
                Search.SelectAll();
                if (!FindCmd())
                {
                    LFG = 0;
                    LFC = -1;
                }
            }
            else
            {
                // Typed characters are uppercased and spaces become underscores to match the
                // command names.
                e.KeyChar = Char.ToUpper(e.KeyChar);
                if (e.KeyChar == ' ') e.KeyChar = '_';
            }
        }

        /// <summary>Dis the text changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Search_TextChanged(object sender, EventArgs e)
        {
            // Any edit restarts the search from the first command.
            LFG = 0;
            LFC = -1;
        }

        /// <summary>Dis the click standard.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OpenStd_Click(object sender, EventArgs e)
        {
            // A cancelled or failed save leaves Modified set, which stops the load below.
            AskSave(sender, e);

            // A cancelled or failed save leaves Modified set, and the load stops.
            if (Modified) return;

            // When the standard file cannot be loaded the user is asked for a file instead.
            if (!LoadXml(FSXcfgPath + "Standard.xml"))
            {
                Open_Click(sender, e);
            }
            else FileName = FSXcfgPath + "Standard.xml";
        }

        /// <summary>Dis the button click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OpenStrip_ButtonClick(object sender, EventArgs e)
        {
            OpenStd_Click(sender, e);
        }

        /// <summary>Dis the click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Open_Click(object sender, EventArgs e)
        {
            AskSave(sender, e);

            if (Modified) return;

            // The dialog repeats until a file loads or the user cancels; FileName is set even for
            // a file that then fails to load.
            while (DialogResult.OK == OpenDialog.ShowDialog())
            {
                FileName = OpenDialog.FileName;
                if (LoadXml(FileName)) break;
            }
        }

        /// <summary>Dis the click as.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.Filter = "FSX controls file|*.xml";
            sd.FileName = FileName;

            // Repeats the dialog after any failure and leaves the loop on success or cancel.
            while (DialogResult.OK == sd.ShowDialog())
            {
                try
                {
                    // A backup of the target is made before it is overwritten.
                    Utils.Backup(sd.FileName);
                    XmlCmd.Save(sd.FileName);
                    FileName = sd.FileName;
                    this.Text = "FSXcontrols - " + Path.GetFileName(sd.FileName);
                    Modified = false;
                }
                catch { continue; }
                break;
            }
        }

        /// <summary>Dis the click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Save_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure, including an empty FileName, opens Save As instead.
                Utils.Backup(FileName);
                XmlCmd.Save(FileName);
                Modified = false;
            }
            catch
            {
                SaveAs_Click(sender, e);
            }
        }

        /// <summary>Dis the click standard.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveStd_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving to Standard.xml does not change FileName, so a later plain Save still
                // goes to the previously loaded file.
                Utils.Backup(FSXcfgPath + "Standard.xml");
                XmlCmd.Save(FSXcfgPath + "Standard.xml");
                this.Text = "FSXcontrols - Standard.xml";
                Modified = false;
            }
            catch
            {
                SaveAs_Click(sender, e);
            }
        }

        /// <summary>Dis the button click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveStrip_ButtonClick(object sender, EventArgs e)
        {
            Save_Click(sender, e);
        }
        #endregion

        /// <summary>Dis the delete.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void bnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn = tvEvents.SelectedNode;
                // Only binding nodes can be deleted; with nothing selected the exception is
                // logged.
                if (tn.Level != 2) return;

                XmlNode xn = (XmlNode)tn.Tag;
                DeleteAssignment(xn);

                tn.Tag = null;
                // When this is the last binding, the command goes back to the unbound image.
                if (tn.Parent.Nodes.Count == 1) tn.Parent.ImageIndex = tn.Parent.SelectedImageIndex = 1;
                tn.Remove();
                // The key map is refreshed because a keyboard binding may be gone.
                RefreshKeyMap();
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Dis the add.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void bnAdd_Click(object sender, EventArgs e)
        {
            // Nothing to add until a shortcut has been captured.
            if (tbInput.Text == "") return;

            try
            {
                // Disabling Add first keeps tvEvents_BeforeSelect from prompting when the new node
                // is selected below; setting ReadOnly also stops the capture.
                bnAdd.Enabled = false;
                tbInput.ReadOnly = true;
                lbErrMsg.Visible = false;

                string text = (cbRelease.Checked ? "^" : "");
                if (tbDevice.Text == "Keyboard")
                {
                    text += tbInput.Text;
                }
                else
                {
                    // Device bindings are shown with the device name and the zero-based Tag.
                    text += '{' + tbDevice.Text + "}:button:" + tbInput.Tag;
                }

                // Any existing binding with the same key is removed first, so a shortcut stays
                // bound to only one command.
                TreeNode[] tna = tvEvents.Nodes.Find(InputKey(), true);
                foreach (TreeNode n in tna)
                {
                    DeleteAssignment((XmlNode)n.Tag);
                    n.Remove();
                }

                // Add is enabled only with a command selected, so the new binding goes under that
                // command.
                TreeNode tn = tvEvents.SelectedNode;
                XmlNode xn = AddAssignment(tn.Text);

                // The node key comes from InputKey so later Find calls on the shortcut locate it.
                tn = tn.Nodes.Add(InputKey(), text);
                tvEvents.SelectedNode.ImageIndex = tvEvents.SelectedNode.SelectedImageIndex = 6;
                tn.Tag = xn;

                text = "";
                if (udRepeat.Value != 0) text = "Repeat: " + udRepeat.Value.ToString() + " ";
                if (udValue.Value != 0) text += "Param: " + udValue.Value.ToString();
                tn.ToolTipText = text;
                // Selecting the new node runs tvEvents_AfterSelect, which reloads the fields from
                // the XML just written.
                tn.TreeView.SelectedNode = tn;
                // Same image rule as FillCmdList: keyboard, mouse (text starting "{M"), or
                // joystick.
                if (tbDevice.Text == "Keyboard") tn.ImageIndex = 2;
                else if (tn.Text.StartsWith("{M", StringComparison.InvariantCultureIgnoreCase))
                    tn.ImageIndex = 4;
                else tn.ImageIndex = 3;
                tn.SelectedImageIndex = tn.ImageIndex;
                tvEvents.Focus();
                // The key map is refreshed for the new binding.
                RefreshKeyMap();

            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Path of a joystick's map in the current mode: in slew mode the one named
        /// "... SLEW{guid}", in normal mode its other map, whose Name holds "{guid}" too</summary>
        private string JoystickMap(string guid)
        {
            return "/*/*[contains(Name,'" + (mnSlew.Checked ? "SLEW{" : "{") + guid + "}')"
                + (mnSlew.Checked ? "" : " and not(contains(Name,'SLEW'))") + "]";
        }

        /// <summary>Tree key of the shortcut in the input fields, as FillCmdList keys its binding node</summary>
        private string InputKey()
        {
            // Keyboard keys are the key text, prefixed "^" for release; for example "^CTRL+A".
            if (tbDevice.Text == "Keyboard") return (cbRelease.Checked ? "^" : "") + tbInput.Text;
            // Mouse keys use the device text, as in "{Mouse Look}:button:2", while joystick keys
            // use the GUID from Tag, matching what FillCmdList builds.
            return (cbRelease.Checked ? "^{" : "{") + (tbDevice.Text.StartsWith("Mouse") ? tbDevice.Text : tbDevice.Tag)
                + "}:button:" + tbInput.Tag;
        }

        /// <summary>Dis the change.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void bnChange_Click(object sender, EventArgs e)
        {
            // Nothing to change to until a shortcut has been captured.
            if (tbInput.Text == "") return;

            try
            {
                bnChange.Enabled = false;

                TreeNode tn = tvEvents.SelectedNode;
                // Only a binding node can be changed.
                if (tn == null || tn.Level != 2) return;

                XmlNode xn = (XmlNode)tn.Tag;
                // Delete-then-add may remove and recreate the Entry, so the node's Tag is replaced
                // with the newly created Down or Up node.
                DeleteAssignment(xn);
                tn.Tag = AddAssignment(tn.Parent.Text);

                string text = cbRelease.Checked ? "^" : "";
                if (tbDevice.Text == "Keyboard")
                {
                    text += tbInput.Text;
                }
                else
                {
                    text += '{' + tbDevice.Text + "}:button:" + tbInput.Tag;
                }

                // The node keeps its place under its command; its text and key are rebuilt from
                // the current input fields.
                tn.Text = text;
                tn.Name = InputKey();
                RefreshKeyMap();

            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Dis the checked changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void cbRelease_CheckedChanged(object sender, EventArgs e)
        {
            // The duplicate check runs only when the user toggled the box, not when code sets it
            // while loading a binding.
            if (((CheckBox)sender).Focused)
            {
                if (tbInput.Text != "")
                {
                    FindDupes();
                }
            }
            Command_Changed(sender, e);
        }

        /// <summary>Dis the changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Command_Changed(object sender, EventArgs e)
        {
            // Only user-driven edits count; values set by code while a node loads leave Add and
            // Change off.
            if (!((Control)sender).Focused) return;

            if (tvEvents.SelectedNode == null) return;

            // While capture is still running, or nothing was captured, neither Add nor Change is
            // offered.
            if (tbInput.Text == "" || DXI.Active)
            {
                bnChange.Enabled = bnAdd.Enabled = false;
                return;
            }

            // A changed command offers Add and a changed binding offers Change; groups offer
            // neither.
            if (tvEvents.SelectedNode.Level != 0)
            {
                udValue.Enabled = true;
                cbRelease.Enabled = true;

                if (tvEvents.SelectedNode.Level == 2) { bnChange.Enabled = true; return; }
                if (tvEvents.SelectedNode.Level == 1) bnAdd.Enabled = true;
            }
        }

        /// <summary>Dis the cmds tree select.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewCancelEventArgs"/> instance containing the event data.</param>
        private void tvEvents_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // A pending Add or Change prompts before the selection moves; Yes applies it, No
            // discards it, and the selection then proceeds either way.
            if (bnAdd.Enabled || bnChange.Enabled)
            {
                if (DialogResult.Yes == MessageBox.Show("You made changes to command but did not save them. Save changes?",
                                                        "Lost changes", MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button1))
                {
                    if (bnAdd.Enabled) bnAdd_Click(sender, e);
                    else bnChange_Click(sender, e);
                }
                else bnAdd.Enabled = bnChange.Enabled = false;
            }
        }

        /// <summary>Dis the cmds tree select.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
        private void tvEvents_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Any earlier duplicate warning and pending edit are cleared for the new selection.
            lbErrMsg.Visible = false;
            bnAdd.Enabled = bnChange.Enabled = false;
            XmlNode xn;

            // Groups and commands start with empty fields and zero values; only a command accepts
            // new input, and its description goes to the status bar.
            if (e.Node.Level < 2)
            {
                tbInput.Text = "";
                tbDevice.Text = "";

                cbRelease.Checked = false;
                udValue.Value = 0;
                udRepeat.Value = 0;

                udValue.Enabled = false;
                udRepeat.Enabled = false;
                cbRelease.Enabled = false;

                bnDelete.Enabled = false;
                if (e.Node.Level == 1)
                {
                    lbStatus.Text = e.Node.ToolTipText;
                    tbInput.ReadOnly = false;
                }
                else
                {
                    lbStatus.Text = e.Node.Text;
                    tbInput.ReadOnly = true;
                }
            }
            else
            {
                try
                {
                    // A binding loads its key or button, device, parameter and repeat from its XML
                    // node.
                    xn = (XmlNode)e.Node.Tag;

                    XmlNode xk = xn.SelectSingleNode("../Key | ../Index");

                    if (xk.Name == "Key")
                    {
                        tbInput.Text = xk.InnerText;
                        tbDevice.Text = "Keyboard";
                    }
                    else
                    {
                        // Splitting the map Name at " SLEW", "{" and "}" leaves the device name
                        // first and, for joysticks, the GUID last.
                        string[] cc = new string[] { " SLEW", "{", "}" };
                        string[] nameParts = xn.SelectSingleNode("../../Name").InnerText.Trim().Split(cc, StringSplitOptions.RemoveEmptyEntries);
                        tbDevice.Text = nameParts[0];
                        tbInput.Tag = xk.InnerText;
                        // Setting the state fires MouseLookMode_CheckStateChanged, which sets the
                        // device text again and checks duplicates.
                        if (tbDevice.Text == "Mouse Look")
                        {
                            MouseLookMode.CheckState = CheckState.Checked;
                            tbInput.Text = "mouse::button:" + xk.InnerText.Trim();
                        }
                        else if (tbDevice.Text == "Mouse Yoke")
                        {
                            MouseLookMode.CheckState = CheckState.Unchecked;
                            tbInput.Text = "mouse::button:" + xk.InnerText.Trim();
                        }
                        else
                        {
                            // Shows the joystick's current number, or "?" when a device with that
                            // name is not connected.
                            if (DXInput.FindJoystickName(tbDevice.Text) >= 0)
                            {
                                tbInput.Text = "joystick:" + DXInput.FindJoystickName(tbDevice.Text) + ":button:" + xk.InnerText.Trim();
                            }
                            else
                            {
                                tbInput.Text = "joystick:?:button:" + xk.InnerText.Trim();
                            }

                            if (nameParts.Length > 1)
                            {
                                // The GUID goes to Tag so Change and duplicate checks can find
                                // this joystick's map.
                                tbDevice.Tag = nameParts[nameParts.Length - 1];
                            }
                        }
                    }

                    if (xn.Name == "Down")
                    {
                        xk = xn.SelectSingleNode("../DownVal");
                        // The parameter box accepts -16384 to 16384; a stored value outside that
                        // range throws and is only logged.
                        OrgVal = udValue.Value = (xk != null) ? decimal.Parse(xk.InnerText) : 0;

                        xk = xn.SelectSingleNode("../DownRpt");
                        // The repeat box accepts 0 to 18.
                        OrgRpt = udRepeat.Value = Convert.ToDecimal(xk != null ? xk.InnerText : "0");

                        cbRelease.Checked = false;
                    }
                    else
                    {
                        xk = xn.SelectSingleNode("../UpVal");
                        OrgVal = udValue.Value = (xk != null) ? decimal.Parse(xk.InnerText) : 0;

                        cbRelease.Checked = true;
                    }

                    udValue.Enabled = true;
                    cbRelease.Enabled = true;
                    bnDelete.Enabled = true;
                    tbInput.ReadOnly = false;

                    lbStatus.Text = e.Node.Parent.ToolTipText;

                }
                catch (Exception ex) { Utils.Ex2Log(ex); }
            }
            // Page index 2 is the send-command page; its fields follow the selected command.
            if (e.Node.Level > 0 && tabUtilities.SelectedIndex == 2)
            {
                GetCmdFromTree();
            }
        }

        /// <summary>Dis the double click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tvEvents_DoubleClick(object sender, EventArgs e)
        {
            TreeNode tn = tvEvents.SelectedNode;
            // Double-clicking an unbound command moves focus to the input box, which starts
            // capturing.
            if (tn != null && tn.Level == 1 && tn.Nodes.Count == 0)
            {
                tbInput.Focus();
            }
        }

        #region CommandsTextBox
        /// <summary>Sets the text box to read only or to update of the data.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbInput_ReadOnlyChanged(object sender, EventArgs e)
        {
            MouseHotSpot.Visible = !tbInput.ReadOnly; //If it is not the read only then it updated

            // A read-only input box stops capture.
            if (tbInput.ReadOnly)
            {
                DXI.Active = false;
            }
        }

        /// <summary>Dis the key press.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
        private void tbInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typed characters are swallowed; the text comes only from the DirectInput capture.
            e.Handled = true;
        }

        /// <summary>Dis the click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbInput_Click(object sender, EventArgs e)
        {
            // Clicking an editable box restarts capture: off, clear both fields and the warning,
            // then on again.
            if (tbInput.ReadOnly) return;
            DXI.Active = false;
            tbInput.Text = "";
            tbDevice.Text = "";
            lbErrMsg.Visible = false;
            DXI.Active = true;
        }

        /// <summary>Becames the commands text box enter.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbInput_Enter(object sender, EventArgs e)
        {
            // The usage lists are disabled so their own capture cannot compete with this one.
            lvKeyUsage.Enabled = lvUseList.Enabled = false;
            DXI.Active = true;
        }

        /// <summary>Becames the commands text box leave.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbInput_Leave(object sender, EventArgs e)
        {
            DXI.Active = false;
            // Capture stops and the usage lists are usable again.
            lvKeyUsage.Enabled = lvUseList.Enabled = true;
        }
        #endregion

        /// <summary>Dis the mouse hot spot mouse enter.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MouseHotSpot_MouseEnter(object sender, EventArgs e)
        {
            // Mouse buttons are captured only while the pointer is over this hot spot.
            DXI.CheckMouse = true;
        }

        /// <summary>Dis the mouse hot spot.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MouseHotSpot_MouseLeave(object sender, EventArgs e)
        {
            DXI.CheckMouse = false;
        }
        #region ChangingDevices
        /// <summary>Texts the changed command device.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CmdDevice_TextChanged(object sender, EventArgs e)
        {
            // Repeat applies to device buttons only; the Mouse Look box is usable only for mouse
            // bindings.
            udRepeat.Enabled = (tbDevice.Text != "Keyboard");
            MouseLookMode.Enabled = (tbDevice.Text.StartsWith("Mouse"));
        }

        /// <summary>Dis the checked changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MouseLookMode_CheckStateChanged(object sender, EventArgs e)
        {
            // The indeterminate state set on disabling is ignored, so resetting the box does not
            // rename the device.
            if (MouseLookMode.CheckState == CheckState.Indeterminate)
            {
                return;
            }

            tbDevice.Text = MouseLookMode.Checked ? "Mouse Look" : "Mouse Yoke";
            FindDupes();
        }

        /// <summary>Dis the enabled changed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MouseLookMode_EnabledChanged(object sender, EventArgs e)
        {
            if (!MouseLookMode.Enabled)
            {
                // Disabling resets the box, so the next mouse binding decides Look or Yoke afresh.
                MouseLookMode.CheckState = CheckState.Indeterminate;
            }
        }
        #endregion
        #region Command Window
        #region Joystick Usage
        /// <summary>Updates the joystick usage.</summary>
        private void FillUseList()
        {
            try
            {
                // The code is either "joystick:n:button:m" or a key combination; a null Tag leaves
                // the list empty.
                string code = lvUseList.Tag as string;

                lvUseList.Items.Clear();
                if (code == null) return;

                // A colon marks the joystick form.
                if (code.IndexOf(':') >= 0)     // Joystick usage
                {
                    string[] ss = code.Split(':');
                    int num = int.Parse(ss[1]);
                    LastJoyGuid = DXInput.GetJoystickGUID(num);
                    LastJoyName = DXInput.GetJoystickName(num);

                    // One row per button of joystick n, named with the GUID key so hovering can
                    // look it up in the tree; Dn, Up, Cam and GM start as ".".
                    int buttons = DXInput.GetButtonCount(num);
                    for (int i = 0; i < buttons; i++)
                    {
                        ListViewItem lvi = new ListViewItem("joystick:" + num + ":button:" + i);
                        lvi.Name = '{' + LastJoyGuid + "}:button:" + i;
                        lvi.SubItems.AddRange(new string[] { ".", ".", ".", "." });
                        lvi.UseItemStyleForSubItems = false;

                        // Camera bindings fill Cam and GhostMouse bindings fill GM, and salmon
                        // Dn/Up cells show the button is also used outside FSX.
                        ShortcutInfo[] si = EQcamera.EnumShortcuts(lvi.Text, false);
                        if (si.Length > 0)
                        {
                            lvi.SubItems[3].Text = "X";
                            lvi.SubItems[3].Tag = si[0];
                            lvi.SubItems[1].BackColor = lvi.SubItems[2].BackColor = System.Drawing.Color.LightSalmon;
                        }
                        si = GhostMouseControl.EnumShortcuts(lvi.Text, false);
                        if (si.Length > 0)
                        {
                            lvi.SubItems[4].Text = "X";
                            lvi.SubItems[4].Tag = si[0];
                            lvi.SubItems[1].BackColor = lvi.SubItems[2].BackColor = lvi.SubItems[3].BackColor = System.Drawing.Color.LightSalmon;
                        }
                        lvUseList.Items.Add(lvi);
                    }

                    // Marks Dn and Up from this joystick's map in the current slew mode; the row
                    // is taken from Index, so an Index at or above the button count throws and the
                    // list stays partly filled.
                    XmlNodeList xnl = XmlCmd.SelectNodes(JoystickMap(LastJoyGuid) + "/Entry/Index");
                    foreach (XmlNode xn in xnl)
                    {
                        int i = int.Parse(xn.InnerText);
                        if (xn.SelectSingleNode("../Down") != null) lvUseList.Items[i].SubItems[1].Text = "X";
                        if (xn.SelectSingleNode("../Up") != null) lvUseList.Items[i].SubItems[2].Text = "X";
                    }
                    // Selects and scrolls to the button named in the code.
                    int n = int.Parse(ss[3]);

                    lvUseList.Items[n].Selected = true;
                    lvUseList.Items[n].EnsureVisible();

                }
                else
                {
                    // The first part that is not ALT, CTRL or SHIFT becomes the pattern "+K+", so
                    // "CTRL+A" matches every entry whose text wrapped in '+' contains "+A+", such
                    // as "SHIFT+A".
                    string[] mm = code.ToUpper().Split(new char[] { '+' });
                    string keyPattern = "";

                    foreach (string m in mm)
                    {
                        if (m != "ALT" && m != "CTRL" && m != "SHIFT")
                        {
                            keyPattern = '+' + m + '+';
                            break;
                        }
                    }
                    XmlNodeList xnl = XmlCmd.SelectNodes("/*/*[contains(Name,'KEYBOARD" + (mnSlew.Checked ? "_SLEW" : "_MAIN") + "')]/Entry/Key");
                    foreach (XmlNode xn in xnl)
                    {
                        if (('+' + xn.InnerText + '+').ToUpper().Contains(keyPattern))
                        {
                            // Bindings of the same combination share one row, with Dn and Up
                            // marked from its Down and Up elements.
                            ListViewItem lvi = lvUseList.FindItemWithText(xn.InnerText);
                            if (lvi == null)
                            {
                                lvi = new ListViewItem(xn.InnerText);
                                lvi.Name = xn.InnerText;
                                lvi.SubItems.AddRange(new string[] { ".", ".", ".", "." });
                                lvUseList.Items.Add(lvi);
                            }

                            if (xn.SelectSingleNode("../Down") != null) lvi.SubItems[1].Text = "X";
                            if (xn.SelectSingleNode("../Up") != null) lvi.SubItems[2].Text = "X";
                        }
                    }

                    // Camera and GhostMouse shortcuts for the key get their own rows or mark
                    // existing ones, with salmon Dn/Up cells.
                    foreach (ShortcutInfo si in EQcamera.EnumShortcuts(code, true))
                    {
                        ListViewItem lvi = lvUseList.FindItemWithText(si.Shortcut);
                        if (lvi == null)
                        {
                            lvi = new ListViewItem(si.Shortcut);
                            lvi.Name = si.Shortcut;
                            lvi.SubItems.AddRange(new string[] { ".", ".", ".", "." });
                            lvUseList.Items.Add(lvi);
                        }

                        lvi.SubItems[3].Text = "X";
                        lvi.SubItems[3].Tag = si;
                        lvi.UseItemStyleForSubItems = false;
                        lvi.SubItems[1].BackColor = lvi.SubItems[2].BackColor = System.Drawing.Color.LightSalmon;
                    }
                    foreach (ShortcutInfo si in GhostMouseControl.EnumShortcuts(code, true))
                    {
                        ListViewItem lvi = lvUseList.FindItemWithText(si.Shortcut);
                        if (lvi == null)
                        {
                            lvi = new ListViewItem(si.Shortcut);
                            lvi.Name = si.Shortcut;
                            lvi.SubItems.AddRange(new string[] { ".", ".", ".", "." });
                            lvUseList.Items.Add(lvi);
                        }

                        lvi.SubItems[4].Text = "X";
                        lvi.SubItems[4].Tag = si;
                        lvi.UseItemStyleForSubItems = false;
                        lvi.SubItems[1].BackColor = lvi.SubItems[2].BackColor = lvi.SubItems[3].BackColor = System.Drawing.Color.LightSalmon;
                    }

                    // The row equal to the code itself is selected when present.
                    foreach (ListViewItem lvi in lvUseList.Items)
                    {
                        if (lvi.Text == code)
                        {
                            lvi.Selected = true;
                            lvi.EnsureVisible();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Updates the joystick usage.</summary>
        private void UseListUpdate()
        {
            try
            {
                // A button press becomes the joystick form of the code.
                if (DXIuse.ButtonID >= 0)
                {
                    lvUseList.Tag = "joystick:" + DXIuse.JoystickID + ":button:" + DXIuse.ButtonID;
                }
                else
                {
                    string keys = DXIuse.ToString();
                    // An empty result, or one ending in '+' because only modifiers are held so
                    // far, is ignored until a full combination arrives.
                    if (keys.Length == 0 || keys[keys.Length - 1] == '+') return;

                    lvUseList.Tag = keys;
                }
                FillUseList();
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Dis the key press.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyPressEventArgs"/> instance containing the event data.</param>
        private void lvUseList_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys are swallowed so typing a shortcut does not move the selection.
            e.Handled = true;
        }

        /// <summary>Handles a left mouse button click - goes to the command.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvUseList_Click(object sender, EventArgs e)
        {
            try
            {
                // Returns when nothing is hovered that names an FSX binding, which leaves the Tag
                // set and the text empty.
                if (lbCommand.Text == "" && lbCommand.Tag != null) return;
                // The GM column hands the shortcut to the GhostMouse form and opens it through the
                // main form's menu handler.
                if (lbCommand.Text.StartsWith("GhostMouse"))
                {
                    Program.GhostMouseForm.ShowShortcutUsage(lbCommand.Tag as string);
                    Program.MainForm.mnGhostMouse_Click(sender, e);
                    return;
                }
                // Otherwise jumps to the binding whose key is in the Tag.
                TreeNode[] tna = tvEvents.Nodes.Find((string)lbCommand.Tag, true);
                if (tna.Length > 0)
                {
                    tvEvents.SelectedNode = tna[0];
                    tna[0].Parent.EnsureVisible();
                    tna[0].EnsureVisible();
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>Dis the mouse moved.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void lvUseList_MouseMove(object sender, MouseEventArgs e)
        {
            // The hit test uses the event's own location.
            ListViewHitTestInfo li = lvUseList.HitTest(e.Location);

            // Rows only; the same cell as before is not recomputed.
            if (li.Item == null || li.SubItem == LastHoveredSubitem) return;

            LastHoveredSubitem = li.SubItem;

            // The first column and "." cells show nothing.
            if (li.SubItem != li.Item.SubItems[0] && li.SubItem.Text != ".")
            {
                string key = "";
                switch (li.Item.SubItems.IndexOf(li.SubItem))
                {
                    // Dn looks up the press binding by the row's key.
                    case 1: key = li.Item.Name;
                        lbCommand.Text = GetFSXCommand(key);
                        lbCommand.Tag = key;
                        return;

                    // Up looks up the release binding, whose key has the "^" prefix.
                    case 2: key = '^' + li.Item.Name;
                        lbCommand.Text = GetFSXCommand(key);
                        lbCommand.Tag = key;
                        return;

                    // Cam shows the camera command stored on the cell; no tree key applies.
                    case 3: lbCommand.Text = ((ShortcutInfo)li.SubItem.Tag).Command;
                        lbCommand.Tag = null;
                        return;
                    
                    // GM stores the row text for lvUseList_Click to pass to the GhostMouse form.
                    case 4: lbCommand.Text = "GhostMouse control(s)";
                        lbCommand.Tag = li.Item.Text;
                        return;
                }
            }
            // Any other cell clears the status text.
            lbCommand.Text = "";
        }

        /// <summary>Dis the mouse enter.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvUseList_MouseEnter(object sender, EventArgs e)
        {
            // Focus on hover makes lvUseList_Enter start capture without a click.
            lvUseList.Focus();
        }

        /// <summary>Dis the mouse leave.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvUseList_MouseLeave(object sender, EventArgs e)
        {
            LastHoveredSubitem = null;
            lbCommand.Text = "";
            // Moving focus away runs lvUseList_Leave, which stops capture.
            tpgUsage.Focus();
        }

        /// <summary>Dis the enter.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvUseList_Enter(object sender, EventArgs e)
        {
            // The capture is created on first use and shared with the key map page.
            if (DXIuse == null)
            {
                DXIuse = new DXInput(UsageCallBack, this);
            }

            // This list captures joystick buttons as well as keys.
            DXIuse.CheckJoystick = true;
            DXIuse.Active = true;
        }

        /// <summary>Dis the leave.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvUseList_Leave(object sender, EventArgs e)
        {
            // Capture stops when focus leaves.
            if (DXIuse != null) DXIuse.Active = false;
        }

        #region Keyboard Usage
        /// <summary>Accumulate keyboard usage data</summary>
        /// <returns>Dictionary indexed by the key name containing ShortcutModifiers for this key</returns>
        private Dictionary<string, ShortcutModifiers> FindKeysUsage()
        {
            // Letters, digits and the special key names are seeded, so each has a row even when
            // unused.
            Dictionary<string, ShortcutModifiers> keys = new Dictionary<string, ShortcutModifiers>();
            try
            {
                for (int i = 'A'; i <= 'Z'; i++)
                {
                    keys.Add(new string((char)i,1), new ShortcutModifiers());
                }
                for (int i = '0'; i <= '9'; i++)
                {
                    keys.Add(new string((char)i,1), new ShortcutModifiers());
                }

                string[] keyl = DXInput.SpecialKeyList();
                foreach (string key in keyl)
                {
                    keys.Add(key.ToUpper(), new ShortcutModifiers());
                }

                // Unlike other lookups, the keyboard map is matched by exact Name here.
                XmlNodeList xnl = XmlCmd.DocumentElement.SelectNodes(
                    "/*/*[Name = 'KEYBOARD_" + (mnSlew.Checked ? "SLEW" : "MAIN") + "']/Entry/Key");

                foreach (XmlNode xn in xnl)
                {
                    bool hasSh = false;
                    bool hasCt = false;
                    bool hasOth = false;

                    string[] keyc = xn.InnerText.ToUpper().Split(new char[] { '+' });
                    string key = "";

                    // SHIFT and CTRL set flags, the first seeded key becomes the main key, and any
                    // other segment gets its own row and counts as "other": "A+B" gives B one
                    // count and, below, A one more.
                    foreach (string segment in keyc)
                    {
                        if (segment == "SHIFT") hasSh = true;
                        else if (segment == "CTRL") hasCt = true;
                        else if (key == "" && keys.ContainsKey(segment)) key = segment;
                        else 
                        {
                            if (!keys.ContainsKey(segment)) 
                                keys.Add(segment, new ShortcutModifiers());
                            keys[segment].other++;
                            hasOth = true;
                        }
                    }
                    // Entries without a known main key add nothing further.
                    if (key == "") continue;

                    // Precedence: any extra segment counts as "other"; otherwise "CTRL+SHIFT+A"
                    // marks the CS column of A, and a bare "A" marks the "--" column.
                    if (hasOth) keys[key].other++;
                    else if(hasSh && hasCt) keys[key].ctrlshift = true;
                    else if(hasSh) keys[key].shift = true;
                    else if(hasCt) keys[key].ctrl = true;
                    else keys[key].alone = true;
                }
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
            return keys;
        }

        /// <summary>
        /// Fill the usage grid
        /// </summary>
        private void RefreshKeyMap()
        {
            // The grid is rebuilt from scratch: one row per key, "X" or "." per modifier column,
            // and the count of other combinations in the last column.
            lvKeyUsage.Items.Clear();
            Dictionary<string, ShortcutModifiers> keys = FindKeysUsage();

            foreach (string key in keys.Keys)
            {
                ListViewItem lvi = new ListViewItem(key);
                lvi.Name = key;
                ShortcutModifiers sm = keys[key];
                lvi.SubItems.Add(sm.alone ? "X" : ".");
                lvi.SubItems.Add(sm.ctrl ? "X" : ".");
                lvi.SubItems.Add(sm.shift ? "X" : ".");
                lvi.SubItems.Add(sm.ctrlshift ? "X" : ".");
                lvi.SubItems.Add(sm.other > 0 ? sm.other.ToString() : ".");

                lvKeyUsage.Items.Add(lvi);
            }
        }
        #endregion

        private void UsageCallBack()
        {
            // With the usage list focused the capture refreshes that list; otherwise it selects
            // the key map row of the first non-modifier part.
            if (lvUseList.Focused)
            {
                UseListUpdate();
            }
            else
            {
                string[] ss = DXIuse.ToString().Split('+');
                foreach (string s in ss)
                {
                    if (s == "" || s == "CTRL" || s=="SHIFT" || s=="ALT") continue;
                    ListViewItem[] lvia = lvKeyUsage.Items.Find(s,false);
                    if (lvia.Length > 0)
                    {
                        lvia[0].Selected = true;
                        lvia[0].EnsureVisible();
                        break;
                    }
                }
            }

            // Reactivates the capture when it reports inactive, so it goes on listening.
            if (!DXIuse.Active)
            {
                DXIuse.Active = true;
            }
        }

        /// <summary>
        /// Click on the cell loads command from this cell to the command window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvKeyUsage_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty text with a Tag occurs for the "..." column and for combinations without
                // an FSX binding; the key then opens the usage tab.
                if (lbCommand.Text == "")
                {
                    if (lbCommand.Tag == null) return;
                    lvUseList.Tag = lbCommand.Tag;
                    FillUseList();
                    tabUtilities.SelectedTab = tpgUsage;
                    return;
                }
                // Otherwise jumps to the FSX binding whose key is in the Tag.
                TreeNode[] tna = tvEvents.Nodes.Find((string)lbCommand.Tag, true);
                if (tna.Length > 0)
                {
                    tvEvents.SelectedNode = tna[0];
                    tna[0].Parent.EnsureVisible();
                    tna[0].EnsureVisible();
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        private void lvKeyUsage_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys are swallowed so a captured shortcut does not move the selection.
            e.Handled = true;
        }

        /// <summary>
        /// Mouse over the cell shows FSX command assigned to the key combination
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvKeyUsage_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // The hit test uses the current cursor position, converted to list coordinates.
                ListViewHitTestInfo li = lvKeyUsage.HitTest(lvKeyUsage.PointToClient(System.Windows.Forms.Control.MousePosition));

                if (li.Item == null || li.SubItem == LastHoveredSubitem) return;
                LastHoveredSubitem = li.SubItem;

                if (li.SubItem != li.Item.SubItems[0] && li.SubItem.Text != ".")
                {
                    string keys = "";
                    // Columns give modifier prefixes: "--" bare, Ctl "CTRL+", Shf "SHIFT+", CS
                    // "CTRL+SHIFT+", so hovering Shf on row A looks up "SHIFT+A"; the "..." column
                    // stores the key itself.
                    switch (li.Item.SubItems.IndexOf(li.SubItem))
                    {
                        case 1: break;
                        case 2: keys = "CTRL+"; break;
                        case 3: keys = "SHIFT+"; break;
                        case 4: keys = "CTRL+SHIFT+"; break;
                        default: lbCommand.Text = "";
                            lbCommand.Tag = li.Item.Text;
                            return;
                    }
                    keys += li.Item.Text;
                    lbCommand.Text = GetFSXCommand(keys);
                    lbCommand.Tag = keys;
                }
                else
                {
                    // First column and "." cells clear both text and key.
                    lbCommand.Text = "";
                    lbCommand.Tag = null;
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>
        /// Dis the mouse enter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvKeyUsage_MouseEnter(object sender, EventArgs e)
        {
            // Focus on hover makes lvKeyUsage_Enter start capture.
            lvKeyUsage.Focus();
        }

        /// <summary>
        /// Dis the mouse leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvKeyUsage_MouseLeave(object sender, EventArgs e)
        {
            LastHoveredSubitem = null;
            lbCommand.Text = "";
            // Moving focus away runs lvKeyUsage_Leave, which stops capture.
            tpgKeyMap.Focus();
        }

        /// <summary>
        /// Becames the entered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvKeyUsage_Enter(object sender, EventArgs e)
        {
            try
            {
                if (DXIuse == null)
                {
                    DXIuse = new DXInput(UsageCallBack, this);
                }

                // The key map captures keys only, not joystick buttons.
                DXIuse.CheckJoystick = false;
                DXIuse.Active = true;
            }
            catch(Exception ex) { Utils.Ex2Log(ex); }
        }

        /// <summary>
        /// Dis the leave.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lvKeyUsage_Leave(object sender, EventArgs e)
        {
            // Capture stops when focus leaves.
            if (DXIuse != null) DXIuse.Active = false;
        }
        #endregion
        #region SimConnect SendEvent
        /// <summary>
        /// Establishes connection to the Flight simulator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabCommand_Enter(object sender, EventArgs e)
        {
            // One connection is created on first entry and reused; a lost one is reconnected here.
            FSXConnect fs = sim;
            try
            {
                if (fs == null)
                {
                    fs = new FSXConnect("FSX command test", this);
                    // Connection state changes update the Send button.
                    fs.SimStateChanged += SimConnectEvent;
                }
                if (!fs.Connected) fs.Connected = true;

                if (fs.Connected)
                {
                    lbTestMessage.Text = "Enter SimConnect command or select command from the tree. Then press Send button.";
                    lbTestMessage.ForeColor = System.Drawing.Color.Blue;
                }
                else
                {
                    lbTestMessage.Text = "Please start FSX first and make sure that SimConnect intalled properly.";
                    lbTestMessage.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show("Can not establish connection to FSX. Please make sure that managed SimConnect dll is properly installed.\n" + ex.Message, 
                    "File not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                fs =  null;
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }

            // Other exceptions are only logged and the created connection is still kept.
            sim = fs;
        }
        /// <summary>
        /// SimConnect session for the send-command page; null until that page is first entered.
        /// </summary>
        FSXConnect sim;

        /// <summary>
        /// Control is disposed. Close connection to FSX
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Disposed(object sender, EventArgs e)
        {
            // Disconnects a session opened by the send-command page.
            if(sim != null) sim.Connected = false;
        }

        /// <summary>
        /// React on change of the simulator connection state to permit Send command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimConnectEvent(object sender, EventArgs e)
        {
            // Send is enabled only with a command name and a live connection.
            bnTestCmd.Enabled = tbTestCmd.Text != "" && sim != null && sim.Connected;
        }

        /// <summary>
        /// Reconnect to simulator if connection was lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabUtilities_Click(object sender, EventArgs e)
        {
            // Clicking the tabs while on the send page reconnects a lost session.
            if (tabUtilities.SelectedTab == tpgCommand && sim != null && !sim.Connected)
            {
                tabCommand_Enter(sender, e);
            }
        }

        private void bnTestCmd_Click(object sender, EventArgs e)
        {
            // The parameter goes through int to uint, so in the default unchecked context -1 is
            // sent as 4294967295.
            if (sim != null) sim.SendEvent(tbTestCmd.Text, (uint)(int)udTestParam.Value, FSXSimConnect.SIMCONNECT_PRIORITY.HIGHEST_MASKABLE);
        }

        /// <summary>
        /// Change of the SimConnect command text box updates Send command button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbTestCmd_TextChanged(object sender, EventArgs e)
        {
            // Same rule as SimConnectEvent: command text and a live connection.
            bnTestCmd.Enabled = tbTestCmd.Text != "" && sim != null && sim.Connected;
        }

        /// <summary>
        /// Fills the data in SimConnect command window from the command chosen in the commands tree
        /// </summary>
        private void GetCmdFromTree()
        {
            try
            {
                TreeNode tn = tvEvents.SelectedNode;
                // Groups have no event to send.
                if (tn == null || tn.Level < 1) return;
                if (tn.Level == 1)
                {
                    // A command sends its own name lowercased with parameter 0; a binding sends
                    // its parent command with the parameter shown in the editor.
                    tbTestCmd.Text = tn.Text.ToLower();
                    udTestParam.Value = 0;
                }
                else if (tn.Level == 2)
                {
                    tbTestCmd.Text = tn.Parent.Text.ToLower();
                    udTestParam.Value = udValue.Value;
                }
            }
            catch (Exception ex) { Utils.Ex2Log(ex); }
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Per-key usage record built by FindKeysUsage: one flag per modifier column for
        /// combinations found in the keyboard map.
        /// </summary>
        private class ShortcutModifiers
        {
            /// <summary>
            /// Initialize assignment structure
            /// </summary>
            public ShortcutModifiers()
            {
            }
            public bool alone;
            public bool shift;
            public bool ctrl;
            public bool ctrlshift;

            /// <summary>
            /// Count of combinations with an extra segment, which RefreshKeyMap shows in the last
            /// column instead of a flag.
            /// </summary>
            public int other;
        }
    }
}

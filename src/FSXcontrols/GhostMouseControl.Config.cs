/*
 * Loads, edits and saves the GhostMouse bindings: mouse actions attached to mouse boxes inside the
 * gauge headers of every loaded gauge module. CmdList flattens that tree lazily, so each query
 * sees the current bindings, and the editor, the shortcut enumeration and the save all read
 * through it. ReadConfig fills the Scripts dictionary first and then rebuilds the actions from the
 * EQmodule ini, because an action keeps a script name only if that script is already loaded.
 * ForceSave writes the state back: groups and aircraft groups to ini sections, scripts to
 * EQscripts.cfg, and one line per action to the GMControls section. The two Setup methods add or
 * replace specific bindings and then refresh the tree.
 */
using System;
using FSXcontrols.Properties;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml.Linq;

namespace FSXcontrols
{
    public partial class GhostMouseControl : UserControl
    {
        /// <summary>
        /// Stores the box index and, for nil or XML gauges, fills the editor from the selected tree
        /// node. FormFilling is raised while the controls are set and lowered in finally, so it
        /// stays balanced even when an exception is logged.
        /// </summary>
        private int SelectedBox
        {
            get { return curBox; }
            set
            {
                FormFilling++;
                try
                {
                    curBox = value;
                    if (GaugeType == GaugeTypes.nil || GaugeType == GaugeTypes.XML)
                    {
                        tbEvent.Text = "";
                        var node = tvEvents.SelectedNode;
                        // With no box or no node, every button is unchecked and the option groups
                        // are hidden. A selected level-3 node still shows its shortcut.
                        if (value < 0 || node == null)
                        {
                            // make the form unusable
                            rbLeft.Checked = rbRight.Checked = rbMiddle.Checked = rbNull.Checked = false;
                            gbOptions.Visible = gbACFilter.Visible = gbMouseEvents.Visible = false;
                            if (node != null && node.Level == 3)    // game event node
                                tbEvent.Text = ((MouseAction)node.Tag).Shortcut;
                        }
                        else
                        {   // fill the form with appropriate data
                            MouseFlags f;
                            UInt32 flags;
                            if (node.Level == 3)    // game event node
                            {
                                var ma = (MouseAction)node.Tag;
                                FillForm(ma);
                                f = ma.MB.Flags;
                                // Keeps bits 29–31, taken either from f itself or from bits 17–19
                                // of f shifted up by 12. For example, f = 0x00020000 gives flags =
                                // 0x20000000.
                                flags = ((uint)f | (uint)f << 12) & 0xe0000000;
                            }
                            else
                            {
                                FillForm(null);
                                // A level-2 node takes the GaugeHeader from its level-1 parent. An
                                // out-of-range value makes the MouseRects index throw, and that is
                                // logged below.
                                if (node.Level == 2)
                                    node = node.Parent;
                                var g = (GaugeHeader)node.Tag;
                                f = g.MouseRects[value].Flags;
                                flags = ((uint)f | (uint)f << 12) & 0xe0000000;
                                // All buttons are cleared first. Each one is then checked only if
                                // the box allows that click and it matches BoxButton.
                                rbLeft.Checked = rbMiddle.Checked = rbRight.Checked = rbNull.Checked = false;
                                rbLeft.Checked = (flags & (uint)MouseFlags.Lclk) != 0 && BoxButton == MouseButtons.Left;
                                rbMiddle.Checked = (flags & (uint)MouseFlags.Mclk) != 0 && BoxButton == MouseButtons.Middle;
                                rbRight.Checked = (flags & (uint)MouseFlags.Rclk) != 0 && BoxButton == MouseButtons.Right;
                                cbRBAccelerator.Checked = false;
                                // The repeat counter becomes 1 exactly when the box has the Drpt
                                // flag.
                                udRepeat.Value = ((f & MouseFlags.Drpt) == 0) ? 0 : 1;
                            }
                            tbEvent.Enabled = true;
                            gbOptions.Visible = GaugeType == GaugeTypes.XML;
                            gbMouseEvents.Visible = true;
                            rbLeft.Enabled = (flags & (uint)MouseFlags.Lclk) != 0;
                            rbMiddle.Enabled = (flags & (uint)MouseFlags.Mclk) != 0;
                            rbRight.Enabled = (flags & (uint)MouseFlags.Rclk) != 0;
                            // The accelerator is available only when repeat is on and the box
                            // accepts a right click. For a level-3 node, udRepeat holds whatever
                            // FillForm put there.
                            cbRBAccelerator.Enabled = udRepeat.Value > 0 && (flags & (uint)MouseFlags.Rclk) != 0;
                        }
                    }
                }

                catch (Exception ex)
                {
                    Utils.Ex2Log(ex);
                }
                finally
                {
                    FormFilling--;
                }
            }
        }

        /// <summary>
        /// Every action on every mouse box of every gauge header. Boxes with null Actions are
        /// skipped. The query is re-run on each enumeration.
        /// </summary>
        private IEnumerable<MouseAction> CmdList
        {
            get
            {
                return from m in GaugeModule.Gauges
                       from g in m.GaugeHeaders
                       from b in g.MouseRects
                       where b.Actions != null
                       from a in b.Actions
                       select a;
            }
        }

        /// <summary>
        /// The GhostMouse bindings (not the simulator's own) on the given shortcut, or with sameKey
        /// on any shortcut of its key, for the Commands screen's usage list.
        /// </summary>
        public static ShortcutInfo[] EnumShortcuts(string shortcut, bool sameKey)
        {
            // Leaves out XML commands and actions that are not active for the current aircraft.
            return ShortcutInfo.From(Program.GhostMouseForm.CmdList.Where(ma => ma.XmlCommand == null && ma.IsActiveForAircraft()),
                shortcut, sameKey, ShortcutInfo.Types.GhostMouse, "GhostMouse");
        }

        public bool IsGroupUsed(int gid)
        {
            // Looks through MouseBox.AllActions rather than CmdList.
            return (from ma in MouseBox.AllActions where ma.Group == gid select ma).Any();
        }

        /// <summary>
        /// Subscribers are added to and removed from the hs delegate field.
        /// </summary>
        public event EventHandler CommandTreeChanged
        {
            add { hs += value; }
            remove { hs -= value; }
        }

        /// <summary>
        /// Returns null on success, or a message for the user. Any existing PANEL_ID_TOGGLE binding
        /// with this id is removed first. A non-empty sc then creates a new binding on the first
        /// box named PANEL_ID_TOGGLE.
        /// </summary>
        public string SetupChartViewerPanelXMLCommand(string sc, int id)
        {
            MouseAction ma;
            MouseBox mb;

            ma = (from xc in CmdList where xc.XmlCommand != null && xc.Name == "PANEL_ID_TOGGLE" && xc.Options == id select xc).FirstOrDefault();
            if (ma != null)
            {
                // The assignment is deleted before the action is taken off its box.
                DeleteAssignment(ma);
                ma.MB.Remove(ma);
            }
            if (sc != "")
            {
                // Parses as (Name == "Up") == rbRelease.Checked. A shortcut therefore counts as
                // taken only by a command of the same press or release kind, matched ignoring
                // case.
                var mac = (from xc in CmdList where xc.XmlCommand != null && String.Compare(xc.Shortcut, sc, true) == 0 && xc.XmlCommand.Name == "Up" == rbRelease.Checked select xc).FirstOrDefault();
                if (mac != null)
                    return "Shortcut " + sc + " already assigned to " + mac.Name + ". Please choose anothe one and press Install button.";
                mb = (from m in GaugeModule.Gauges
                      from g in m.GaugeHeaders
                      from b in g.MouseRects
                      where b.Name == "PANEL_ID_TOGGLE"
                      select b).FirstOrDefault();
                if (mb == null)
                    return "Internal error";
                ma = new MouseAction();
                ma.MB = mb;
                ma.Shortcut = sc;
                ma.Options = id;
                mb.Add(ma);
                AddAssignment(ma);
            }
            ConfigChanged();
            RefreshTree();
            return null;
        }

        /// <summary>
        /// Replaces the bindings on EQmodule boxes 10 and 11. An empty cv or cam leaves that box
        /// with no binding. Returns null in every case.
        /// </summary>
        public string SetupPanelsCommand(string cv, string cam)
        {
            // ToList takes a snapshot, so the removals below do not run while the query is still
            // walking the boxes' action lists.
            var eqa = (from x in CmdList
                       where x.MB.GH.GM.Name == "EQmodule" && (x.MB.Ordinal == 10 || x.MB.Ordinal == 11)
                       select x).ToList();
            foreach (var ba in eqa)
                ba.MB.Remove(ba);

            MouseBox mb;
            MouseAction ma;

            #region Create Command View Jet

            if (cv != "")
            { 
                mb = (from m in GaugeModule.Gauges
                          from g in m.GaugeHeaders
                          from b in g.MouseRects
                          where b.Ordinal == 10 && m.Name == "EQmodule"
                          select b).FirstOrDefault();
                // If EQmodule has no box with this ordinal, nothing is created and no error is
                // reported.
                if (mb != null)
                {
                    ma = new MouseAction();
                    ma.MB = mb;
                    ma.Shortcut = cv;
                    ma.Filter = FilterFlags.AllAC;
                    mb.Add(ma);
                }
            }
            #endregion

            #region Create Command Autopilot Jet

            if (cam != "")
            {
                mb = (from m in GaugeModule.Gauges
                          from g in m.GaugeHeaders
                          from b in g.MouseRects
                          where b.Ordinal == 11 && m.Name == "EQmodule"
                          select b).FirstOrDefault();
                if (mb != null)
                {
                    ma = new MouseAction();
                    ma.MB = mb;
                    ma.Shortcut = cam;
                    ma.Filter = FilterFlags.AllAC;
                    mb.Add(ma);
                }
            }
#endregion

            ConfigChanged();
            RefreshTree();
            return null;
        }

        /// <summary>
        /// Called when the XML commands change, so the config is marked changed and the tree is
        /// rebuilt.
        /// </summary>
        public void XmlChanged()
        {
            ConfigChanged();
            RefreshTree();
        }
        #region Rctangles

        /// <summary>
        /// Screen coordinates of the command tree pane.
        /// </summary>
        public Rectangle CommandTreeRect
        {
            get
            {
                return splitLeft.Panel1.RectangleToScreen(splitLeft.Panel1.ClientRectangle);
            }
        }

        /// <summary>
        /// Screen coordinates of the command form pane.
        /// </summary>
        public Rectangle CommandFormRect
        {
            get
            {
                return splitLeft.Panel2.RectangleToScreen(splitLeft.Panel2.ClientRectangle);
            }
        }

        public Rectangle ToolsPanelRect
        {
            get
            {
                // Bounds are in the parent's client coordinates, so the parent does the conversion
                // to screen coordinates.
                return splitTools.Parent.RectangleToScreen(splitTools.Bounds);
            }
        }
        #endregion

        public TreeNode FSXTreeNode
        {
            get
            {
                // The first root node, or null when the tree is empty.
                if (tvEvents.Nodes.Count > 0)
                    return tvEvents.Nodes[0];
                return null;
            }
        }

        public bool IsUnsaved()
        {
            // Pending edits in the form are accepted first. The Save button's enabled state then
            // serves as the dirty flag.
            AcceptCommandChanges(false);
            return bnSave.Enabled;
        }

        /// <summary>
        /// Saves in a fixed order: XML commands, group names, aircraft groups, then pruning scripts
        /// and writing EQscripts.cfg, and finally the action lines. Each file is backed up before
        /// it is written. Any exception is logged and rethrown to the caller.
        /// </summary>
        public void ForceSave()
        {
            try
            {
                Utils.Backup(XmlFileName);
                XCommands.Save(XmlFileName);

                Utils.Backup(Utils.EQmodule.IniFileName);
                Utils.EQmodule.SetSection("GroupNames", null);
                Utils.EQmodule.SetSection("Groups", null);
                Utils.EQmodule.SetSection("AircraftGroups", null);
                Utils.EQmodule.SetSection("AirGroups", null);

                // Each section is built as key=value lines separated by \n.
                string sb = "";

                // save group names
                foreach (KeyValuePair<int, string> kv in ConfigRoot.GroupNames)
                    if (kv.Value != "")
                        sb += kv.Key.ToString() + '=' + kv.Value + '\n';
                Utils.EQmodule.SetSection("Groups", sb);

                // save aircraft groups
                sb = "";
                foreach (var p in ConfigRoot.AirFiles)
                {
                    if (p.Groups.Count > 0)
                    {
                        string ss = "";
                        // Group ids are deduplicated and sorted. For example, groups {3,1,3} with
                        // both 1 and 3 kept give "1 3 ".
                        foreach (var g in (from x in p.Groups.Distinct() orderby x select x))
                        {
                            // A group is saved for an aircraft only if it has a name or some
                            // action still uses it. Group 0 is never written. The GroupNames
                            // indexer throws if g has no entry, and that exception is logged and
                            // fails the whole save.
                            if (g > 0 && (ConfigRoot.GroupNames[g] != "" || IsGroupUsed(g)))
                                ss += g.ToString() + ' ';
                        }
                        if (ss != "")
                            sb += p.Key.ToString() + '=' + ss + '\n';
                    }
                }
                Utils.EQmodule.SetSection("AirGroups", sb);

                // remove unused script
                var sbr = (from ord in Scripts.Keys.Except(from c in CmdList where c.XmlCommand == null && c.Script.Length > 0 select c.Script)
                            where ord[0] == '!' || Scripts[ord].Trim() == ""
                            select ord).ToArray();
                foreach (var s in sbr)
                    Scripts.Remove(s);

                // clear script sections
                var scr = Utils.EQmodule.GetSectionList("Script.");
                foreach (var ord in scr)
                    Utils.EQmodule.SetSection(ord, null);

                Utils.Backup(Utils.FSXConfigPath + "EQscripts.cfg");
                // Overwrites the file in UTF-8. Each script is written as a [name] header line
                // followed by its text.
                StreamWriter f = new StreamWriter(Utils.FSXConfigPath + "EQscripts.cfg", false, System.Text.Encoding.UTF8);
                foreach (var ord in Scripts.Keys)
                    f.Write("[" + ord + "]\r\n" + Scripts[ord] + "\r\n");
                f.Close();

                // write mouse controls
                sb = "";
                // XML commands are excluded. The sort order matters: it decides which lines are at
                // the end and would be lost if the section is truncated below.
                MouseAction[] acc = (from c in CmdList where c.XmlCommand == null  orderby c select c).ToArray();
                foreach (MouseAction m in acc)
                {
                    // Only the upper 16 bits of Action are written. The reader shifts them back
                    // up.
                    UInt32 actionBits = (uint)m.Action >> 16;
                    UInt32 cg;

                    // A group id goes into the low 15 bits. A legacy filter sets 0x8000 plus the
                    // filter's upper half. For example, Group 5 is written as "5", and Filter
                    // 0x00370000 as "8037".
                    if (m.Group > 0)            // new format filter/group
                        cg = (UInt32)(m.Group & 0x7fff);
                    else if (m.Filter != 0)     // deprecated format filters
                        cg = 0x8000 | ((uint)m.Filter >> 16);
                    else                        // not a filter/group
                        cg = 0;
                    // XML gauges are written as module!gauge. The reader turns "x!y" into "x.cab"
                    // to match ModuleName.
                    if (m.MB.GH.GM.IsXML)
                        sb += m.MB.GH.GM.Name + '!' + m.MB.GH.Name;
                    else
                        sb += m.MB.GH.GM.ModuleName;
                    // Line layout: module;header ordinal;box ordinal;cg hex;action hex;shortcut,
                    // then optionally ;repeat;options hex;script.
                    sb += ";" + m.MB.GH.Ordinal + ';' + m.MB.Ordinal
                       + ';' + cg.ToString("X")
                       + ';' + actionBits.ToString("X") + ";" + m.Shortcut;  

                    // A script that no longer exists is also cleared on the action itself.
                    if (!Scripts.ContainsKey(m.Script))
                        m.Script = "";
                    // A repeat on a shortcut without ':' is stored as -1, and the reader turns -1
                    // into 1. Repeat 3 on "F5" therefore reloads as 1, while a shortcut containing
                    // ':' keeps 3.
                    int rep = m.Repeat > 0 && !m.Shortcut.Contains(':') ? -1 : m.Repeat;
                    // The fields are positional, so an earlier optional field is written whenever
                    // any later one is needed.
                    if (rep != 0 || m.Options != 0 || m.Script.Length > 0)
                        sb += ";" + rep;

                    if (m.Options != 0 || m.Script.Length > 0)
                        sb += ";" + m.Options.ToString("X");

                    if (m.Script.Length > 0)
                        sb += ";" + m.Script;

                    sb += '\n';
                }

                if (sb.Length > (32 * 1024 - 2))                    //32KB is hardcoded in GM SDK
                {
                    MessageBox.Show("Too many GhostMouse® command. Some low priority commands will be lost while saving.", "Limit of 32kb", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Cuts at the last newline at or before index 32765, so only whole lines are
                    // kept.
                    sb = sb.Substring(0, sb.LastIndexOf('\n', (32 * 1024 - 2) - 1) + 1);
                }
                // MouseControls is cleared, so the next read finds GMControls and uses the new
                // format.
                Utils.EQmodule.SetSection("MouseControls", null);
                Utils.EQmodule.SetSection("GMControls", null);
                Utils.EQmodule.SetSection("GMControls", sb.TrimEnd('\n'));
                // Runs the Revert button's handler after the save.
                bnRevert_Click(null, null);
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
                // Rethrown so the caller knows the save failed, after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Includes XML commands, unlike the script pruning in ForceSave.
        /// </summary>
        public bool ScriptUsed(string name)
        {
            return (from ma in CmdList where ma.Script == name select ma).Any();
        }

        /// <summary>
        /// Scripts must be loaded before ReadGMcontrols, which drops any script name it cannot
        /// find. An exception is logged and stops the remaining steps.
        /// </summary>
        private void ReadConfig(ProgressCallback cbf)
        {
            try
            {
                // Read Scripts
                var sect = Utils.EQmodule.GetSectionList("Script.");
                // Substring(7) removes the "Script." prefix. Trailing whitespace is reduced to a
                // single \r\n.
                foreach (string ss in sect)
                    Scripts[ss.Substring(7)] = Utils.EQmodule.GetSectionText(ss).TrimEnd(new char[] { '\r', '\n', '\t', ' ' }) + "\r\n";

                #region Read external scripts "EQscripts.cfg" aka user file
                if (File.Exists(Utils.FSXConfigPath + "EQscripts.cfg"))
                {
                    StreamReader pf = File.OpenText(Utils.FSXConfigPath + "EQscripts.cfg");
                    // read external scripts
                    string name = "", scr = "";
                    string ss2;
                    while ((ss2 = pf.ReadLine()) != null)
                    {
                        // A header needs '[' first and ']' at index 2 or later, so the name is
                        // never empty. "[abc]" gives "abc". Lines before the first header are
                        // collected, but then dropped because name is still "".
                        if (ss2.Length > 2 && ss2[0] == '[' && ss2.IndexOf(']') > 1)
                        {   // new script starts
                            if (name != "")
                                Scripts[name] = scr.TrimEnd(new char[] { '\r', '\n', '\t', ' ' }) + "\r\n";
                            name = ss2.Substring(1, ss2.IndexOf(']') - 1);
                            scr = "";
                        }
                        else
                            scr += ss2 + "\r\n";
                    }
                    pf.Close();
                    // File scripts are stored after the ini ones and replace any with the same
                    // name. A final script with an empty body is not stored.
                    if (name != "" && scr != "")
                        Scripts[name] = scr.TrimEnd(new char[] { '\r', '\n', '\t', ' ' }) + "\r\n";
                }
                #endregion
                ReadGMcontrols();
                ReadFSXcontrols();
                ConfigRoot.ReadGroups();
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        /// <summary>
        /// Prefers GMControls and falls back to the free-form MouseControls section. A malformed
        /// line is logged and skipped. A line whose module, header and box cannot be found is
        /// dropped.
        /// </summary>
        private void ReadGMcontrols()
        {
            bool oldFormat = false;

            var sect = Utils.EQmodule.GetSection("GMControls");
            if (sect.Length == 0)
            {   // try the older free-form section
                sect = Utils.EQmodule.GetSection("MouseControls");
                oldFormat = true;
            }
            foreach (string ss in sect)
            {   // decode mouse controls
                string[] cmd = ss.Split(new char[] { ';' });
                MouseAction m = new MouseAction();
                string Module;
                int GHindex, MBindex;
                try
                {
                    if (oldFormat)
                    {
                        // The old format needs at least 5 fields, with the shortcut in field 4.
                        if (cmd.Length < 5 || cmd[4] == "")
                            continue;
                        Module = cmd[0];
                        if (Module.Contains('!'))
                            Module = Module.Split(new char[] { '!' })[0] + ".cab";  //aircraft
                        GHindex = Convert.ToInt32(cmd[1]);
                        MBindex = Convert.ToInt32(cmd[2]);
                        m.Action = (MouseFlags)(Convert.ToUInt32(cmd[3], 16));
                        // Old 16-bit values are moved to the upper half. For example, 0x0002
                        // becomes 0x00020000.
                        if ((uint)m.Action < 0x10000)
                            m.Action = (MouseFlags)((uint)m.Action << 16);
                        // A negative header index marks a group or filter line. The Rclk bit
                        // chooses between the two encodings, and the action itself is then forced
                        // to Lclk.
                        if (GHindex < 0)
                        {   // that's a filter/group
                            if ((m.Action & MouseFlags.Rclk) != 0)
                            { // new format
                                m.Group = ((int)m.Action >> 16) & 0x7fff;
                                m.Filter = FilterFlags.AllAC;
                            }
                            else
                            {   // old format
                                m.Group = ((int)m.Action >> 26) & 31;
                                // << binds tighter than &, so the mask is 0x01370000.
                                m.Filter = (FilterFlags)((int)m.Action & 0x137 << 16);
                            }
                            m.Action = MouseFlags.Lclk;
                        }
                        m.Shortcut = cmd[4];
                        if (cmd.Length > 5)
                        {
                            m.Repeat = Convert.ToInt32(cmd[5]);
                            // -1 is the writer's marker for repeat on a shortcut without ':'.
                            if (m.Repeat == -1)
                                m.Repeat = 1;
                        }

                        if (cmd.Length > 6)
                            m.Options = Convert.ToInt32(cmd[6], 16);

                        if (cmd.Length > 7 && Scripts.ContainsKey(cmd[7]))
                            m.Script = cmd[7];
                    }
                    else
                    {
                        // The new format needs at least 6 fields, with the shortcut in field 5.
                        if (cmd.Length < 6 || cmd[5] == "")
                            continue;
                        Module = cmd[0];
                        if (Module.Contains('!'))
                            Module = Module.Split(new char[] { '!' })[0] + ".cab";  //aircraft
                        GHindex = Convert.ToInt32(cmd[1]);
                        MBindex = Convert.ToInt32(cmd[2]);
                        // cg is shifted back to the upper half. For example, "5" becomes
                        // 0x00050000, which gives Group 5 when NewGroupFmt is clear.
                        m.Filter = (FilterFlags)(Convert.ToUInt32(cmd[3], 16) << 16);
                        m.Action = (MouseFlags)(Convert.ToUInt32(cmd[4], 16) << 16);
                        if ((m.Filter & FilterFlags.NewGroupFmt) != 0)
                        {
                            m.Group = 0;
                            m.Filter &= FilterFlags.AllAC;
                        }
                        else
                        {
                            m.Group = ((int)m.Filter >> 16) & 0x7fff;
                            m.Filter = FilterFlags.AllAC;
                        }
                        m.Shortcut = cmd[5];
                        if (cmd.Length > 6)
                        {
                            m.Repeat = Convert.ToInt32(cmd[6]);
                            if (m.Repeat == -1)
                                m.Repeat = 1;
                        }

                        if (cmd.Length > 7)
                            m.Options = Convert.ToInt32(cmd[7], 16);

                        if (cmd.Length > 8 && Scripts.ContainsKey(cmd[8]))
                            m.Script = cmd[8];
                    }
                    // Header index -2 replaces the module name with " FSX" when the box ordinal is
                    // positive, and with " Scripts" otherwise.
                    if (GHindex == -2)
                        Module = MBindex > 0 ? " FSX" : " Scripts";
                }                
                catch (Exception ex)
                {
                    Utils.Ex2Log(ex);
                    // Skips this line, since the fields needed to find its box may not have been
                    // parsed.
                    continue;
                }

                // get the corresponding rectangle
                MouseBox mb = (from m1 in GaugeModule.Gauges
                               where m1.ModuleName == Module
                               from g in m1.GaugeHeaders
                               where g.Ordinal == GHindex
                               from b in g.MouseRects
                               where b.Ordinal == MBindex
                               select b).FirstOrDefault();
                // An action whose box no longer exists is dropped without any message.
                if (mb != null)
                {
                    m.MB = mb;
                    mb.Add(m);
                }
            }
        }
    }
}

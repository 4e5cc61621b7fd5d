/*
 * Maps simulator control assignments stored in the XCommands XML document onto mouse rectangles of
 * the " FSX" gauge module and back, and rebuilds the tvEvents tree. ReadFSXcontrols drops every
 * XML-backed action of that module, then joins the Down and Up elements of the SimControls.Map
 * sections that match the slew toggle against mouse rectangle names and attaches a new MouseAction
 * for each match. AddAssignment and DeleteAssignment keep the XML in step when one action is
 * created or removed, linking or unlinking its XmlCommand. RefreshTree rebuilds the tree from
 * GaugeModule.Gauges, appends blacklisted modules, restores the earlier selection by tag, then
 * refreshes the script tree and key map and raises OnCommandTreeChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FSXcontrols
{
    public partial class GhostMouseControl : UserControl
    {

        /// <summary>
        /// Rebuilds the XML-derived actions from scratch, so it can be called again after the slew
        /// toggle or the XML changes without duplicating actions.
        /// </summary>
        private void ReadFSXcontrols()
        {
            // Any exception aborts the remaining matches, and actions already attached in this
            // pass stay attached.
            try
            {
                // cleanup
                foreach (var x in GaugeModule.Gauges.Where(m => m.FilePath==" FSX").SelectMany(m => m.GaugeHeaders, (m, g) => new { m, g }).SelectMany(a => a.g.MouseRects, (a, b) => new { a, b }).Where(a => a.b.Actions != null).SelectMany(b => b.b.Actions, (b, a) => new { b, a }).Where(a => a.a.XmlCommand != null).Select(a => a.a).ToArray())
                {
                    // The query ends in ToArray, so removing actions from their boxes here does
                    // not change the sequence being enumerated; the back reference is cleared as
                    // well.
                    x.MB.Remove(x);
                    x.MB = null;
                }
                // Rectangle collection
                var Rtags = GaugeModule.Gauges.Where(m => m.FilePath == " FSX").SelectMany(m => m.GaugeHeaders, (m, g) => new { m, g }).SelectMany(a => a.g.MouseRects, (a, b) => b);
                // Now, match
                var Rects = XCommands.Root.
                            // select SimControls sections
                            Elements("SimControls.Map").
                            // select right 
                            // of appropriate type
                            Where(sc => sc.Element("Name").Value.Contains("SLEW") == bnSlew.Checked).
                            // pick up nested commands
                            SelectMany(sc => sc.Elements("Entry"), (sc, el) => el)
                            .SelectMany(xe => xe.Elements("Down").Select(el => el).Union(xe.Elements("Up").Select(el => el)), (xe, xml) => new { xe, xml })
                            // select matching sim controls commands
                            .Join(Rtags, a => a.xml.Value, mb => mb.Name, (a, mb) => new { a.xml, mb });
                MouseAction newMa;
                // Rects pairs each Down or Up element with every mouse rectangle whose Name equals
                // the element's text, so a command name shared by two rectangles yields two
                // actions.
                foreach (var P in Rects)
                {
                    XElement xmlCommand = P.xml;
                    newMa = new MouseAction();
                    newMa.XmlCommand = xmlCommand;
                    newMa.Action = MouseFlags.None;
                    newMa.Filter = FilterFlags.AllAC;
                    // click (down/up)
                    if (xmlCommand.Name == "Up")
                    {
                        // Repeat -4 marks an Up action; AddAssignment treats any negative Repeat
                        // as Up, so the direction survives a write back.
                        newMa.Repeat = -4;
                        if (xmlCommand.Parent.Element("UpVal") != null)
                        {
                            newMa.Options = int.Parse(xmlCommand.Parent.Element("UpVal").Value);
                        }
                    }
                    else // Down
                    {
                        if (xmlCommand.Parent.Element("DownRpt") != null)
                        {
                            // A Down entry without DownRpt keeps MouseAction's default Repeat;
                            // AddAssignment writes DownRpt only when Repeat is above zero and
                            // treats Repeat of zero or more as Down.
                            newMa.Repeat = int.Parse(xmlCommand.Parent.Element("DownRpt").Value);
                        }
                        if (xmlCommand.Parent.Element("DownVal") != null)
                        {
                            newMa.Options = int.Parse(xmlCommand.Parent.Element("DownVal").Value);
                        }
                    }
                    // key
                    XElement x = xmlCommand.Parent.Element("Key");

                    if (x != null)
                    {
                        // The Key text becomes the Shortcut unchanged; AddAssignment treats a
                        // Shortcut with no colon as a keyboard one.
                        newMa.Shortcut = x.Value;
                    }
                    else // joystick/mouse
                    {
                        // index
                        x = xmlCommand.Parent.Element("Index");
                        // An Entry with neither Key nor Index produces no action.
                        if (x == null) continue;
                        string jd = xmlCommand.Parent.Parent.Element("Name").Value;
                        // The section name is split on " SLEW" and braces, so "A{G}" and "A
                        // SLEW{G}" both give ["A", "G"] and temp[1] is the text inside the braces;
                        // a name without braces gives one piece and falls through to the mouse
                        // check.
                        var temp = jd.Split(new string[] { " SLEW", "{", "}" }, StringSplitOptions.RemoveEmptyEntries);
                        int n;
                        if (temp.Length > 1)
                        {
                            n = DXInput.FindJoystickGUID(temp[1]);
                            // A joystick not known to DXInput is skipped entirely.
                            if (n < 0) continue;
                            // For joystick 2 and Index 5 this gives "joystick:2:button:5", the
                            // four-part form AddAssignment splits on ':'.
                            newMa.Shortcut = "joystick:" + n + ":button:" + int.Parse(x.Value);
                        }
                        else if (jd.Contains("Mouse"))
                        {
                            // For Index 3 this gives "mouse:look:button:3" when the section name
                            // contains "Look", otherwise "mouse:yoke:button:3".
                            newMa.Shortcut = "mouse:" + (jd.Contains("Look") ? "look:" : "yoke:") + "button:" + int.Parse(x.Value);
                        }
                    }
                    // The action and the box are linked both ways, matching the unlinking done in
                    // the cleanup loop above.
                    MouseBox mb = P.mb;
                    newMa.MB = mb;
                    mb.Add(newMa);
                }
            }
            catch (Exception ex) // mostly parse exception; can't happen if XSD was used
            {
                Utils.Ex2Log(ex);
                MessageBox.Show(ex.Message, "XML parse error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Does nothing for actions that are not XML-backed; otherwise it clears the link and
        /// removes the value elements of the same direction, then the command, then its Entry once
        /// no Down or Up remains.
        /// </summary>
        void DeleteAssignment(MouseAction ma)
        {
            XElement ass = ma.XmlCommand;
            if (ass == null) return;
            ma.XmlCommand = null;
            XElement y;
            if (ass.Name == "Down")
            {
                y = ass.Parent.Element("DownVal");
                if (y != null) y.Remove();
                y = ass.Parent.Element("DownRpt");
                if (y != null) y.Remove();
            }
            else
            {
                y = ass.Parent.Element("UpVal");
                if (y != null) y.Remove();
            }
            // The parent is captured before ass.Remove, because a removed element no longer has a
            // parent.
            y = ass.Parent;
            ass.Remove();
            if (y.Element("Down") == null && y.Element("Up") == null)
            {
                y.Remove();
            }
        }
        /// <summary>
        /// Returns null for shortcuts starting with '@', for unsupported shortcut forms, or when no
        /// matching SimControls.Map section exists; in those cases nothing is written.
        /// </summary>
        XElement AddAssignment(MouseAction ma)
        {
            if (ma.Shortcut[0] == '@') return null;
            XElement control, entry;
            // look for right SimControls group
            string[] scp = ma.Shortcut.Split(':');
            string dev;
            if (scp.Length == 1)
                dev = "KEYBOARD";
            else if (scp.Length == 4)
            {
                if (scp[0] == "joystick")
                    dev = DXInput.GetJoystickGUID(int.Parse(scp[1]));
                else
                    dev = "Mouse " + (scp[1] == "look"?"Look":"Yoke");
            }
            else
                return null;
            // Picks the first section whose Name contains the device string and whose slew status
            // matches bnSlew, the same slew filter ReadFSXcontrols uses.
            control = XCommands.Root.Elements("SimControls.Map").Where(el => el.Element("Name").Value.Contains(dev) && el.Element("Name").Value.Contains("SLEW")==bnSlew.Checked).FirstOrDefault();
            if (control == null) return null;
            // look for appropriate Entry
            if (scp.Length == 1)
            {
                // An existing Entry with the same key is reused, so several commands on one key
                // share one Entry.
                entry = control.Elements("Entry").Where(el => el.Element("Key").Value == ma.Shortcut).FirstOrDefault();
                if (entry == null)
                {
                    control.Add(entry = new XElement("Entry", new XElement("Key", ma.Shortcut)));
                }
            }
            else
            {
                // scp[3] is the button index text, for example "5" from "joystick:2:button:5".
                entry = control.Elements("Entry").Where(el => el.Element("Index").Value == scp[3]).FirstOrDefault();
                if (entry == null)
                {
                    control.Add(entry = new XElement("Entry", new XElement("Index", scp[3])));
                }
            }

            XElement xmlCommand;
            // DownVal, DownRpt and UpVal are written only when non-zero, matching the optional
            // reads in ReadFSXcontrols.
            if (ma.Repeat >= 0) // Down
            {
                entry.Add(xmlCommand = new XElement("Down", ma.MB.Name));
                if (ma.Options != 0)
                    entry.Add(new XElement("DownVal", ma.Options));
                if (ma.Repeat > 0)
                    entry.Add(new XElement("DownRpt", ma.Repeat));
            }
            else
            {
                entry.Add(xmlCommand = new XElement("Up", ma.MB.Name));
                if (ma.Options != 0)
                    entry.Add(new XElement("UpVal", ma.Options));
            }
            // Storing the element lets DeleteAssignment remove exactly this command later.
            ma.XmlCommand = xmlCommand;
            return xmlCommand;
        }

        /// <summary>
        /// Tree levels are module, gauge, mouse box and action; BeginUpdate and EndUpdate bracket
        /// the rebuild.
        /// </summary>
        private void RefreshTree()
        {
            AircraftSelector activesel = Program.MainForm.AircraftFilter;
            tvEvents.BeginUpdate();
            // restore selected node, if it was there previously
            TreeNode saveNode = tvEvents.SelectedNode;
            bool expanded = saveNode == null?false:saveNode.IsExpanded;
            object target = null;
            if (saveNode != null)
            {
                // An action node is replaced by its mouse box, and the tag is kept instead of the
                // node because every node is recreated below.
                if (saveNode.Level == 3) saveNode = saveNode.Parent;
                target = saveNode.Tag;
            }
            tvEvents.Nodes.Clear();
            foreach (GaugeModule mc in GaugeModule.Gauges)
            {
                if (mc.GaugeHeaders.Length == 0) continue;
                // With Utils.FSXVersion below 2, only the " FSX" module is listed.
                if (Utils.FSXVersion < 2 &&mc.FilePath!=" FSX") continue;
                TreeNode modnode;
                modnode = new TreeNode(mc.ModuleName);
                modnode.Tag = mc;
                // A leading space in FilePath marks modules that get no module menu; XML modules
                // and single-gauge modules whose gauge name starts with '<' get none either.
                if (mc.FilePath[0] != ' ' && !mc.IsXML)
                {
                    if (mc.GaugeHeaders.Length != 1 || mc.GaugeHeaders[0].Name[0] != '<')
                    {
                        modnode.ContextMenuStrip = ModuleMenu;
                    }
                }
                if (mc.IsFromDump)
                {
                    modnode.BackColor = FromDumpColor;
                    modnode.ToolTipText = "Loaded from dump";
                }
                else if (mc.IsXML)
                {
                    modnode.BackColor = XMLColor;
                    modnode.ToolTipText = "XML gauges";
                }
                foreach (GaugeHeader gh in mc.GaugeHeaders)
                {
                    if (mc.FilePath[0] != ' ' && gh.Name[0] != '<')
                    {
                        // Ordinary gauges of file modules appear only when the active aircraft
                        // selector lists "module!gauge"; with no selector they are all hidden.
                        if (activesel==null || !activesel.FindGauge(mc.Name + '!' + gh.Name))
                            continue; // FilePath==" FSX" can always go through
                    }
                    TreeNode ghnode;
                    modnode.Nodes.Add(ghnode = new TreeNode(gh.Name));
                    ghnode.Tag = gh;
                    if (mc.FilePath[0] != ' ' && gh.Name[0] != '<')
                        ghnode.ContextMenuStrip = GaugeMenu;
                    foreach (MouseBox mb in gh.MouseRects)
                    {
                        // Under gauges with a non-negative Ordinal, boxes without actions are
                        // hidden.
                        if (gh.Ordinal >=0 && (mb.Actions == null || mb.Actions.Count() == 0)) continue;
                        TreeNode subnode = new TreeNode(mb.Name);
                        subnode.Tag = mb;
                        subnode.ToolTipText = mb.ToolTip;

                        if (gh.Ordinal == -2)
                        {
                            // A box with no Actions is hidden when it has any flag bit outside
                            // Filter; Filter 0b011 with Flags 0b100 gives 0b100 and hides it.
                            // Colour then follows the order Axis, MultiEngine, Advanced.
                            if (mb.Actions == null && (~(uint)Filter & (uint)mb.Flags) != 0)
                                continue;
                            if (((CmdFilterFlags)mb.Flags & CmdFilterFlags.Axis) != 0)
                            {
                                subnode.ForeColor = Color.Red;
                            }
                            else if (((CmdFilterFlags)mb.Flags & CmdFilterFlags.MultiEngine) != 0)
                            {
                                subnode.ForeColor = Color.Green;
                            }
                            else if (((CmdFilterFlags)mb.Flags & CmdFilterFlags.Advanced) != 0)
                            {
                                subnode.ForeColor = Color.Blue;
                            }
                        }
                        ghnode.Nodes.Add(subnode);
                        // Boxes with Ordinal 0 under an Ordinal -2 gauge get no action children.
                        if (gh.Ordinal == -2 && mb.Ordinal==0) continue;
                        if (mb.Actions == null) continue;

                        // Only actions active for the current aircraft are listed, sorted by their
                        // display text.
                        var actions = from ma in mb.Actions
                                      where ma.IsActiveForAircraft()
                                      orderby ma.ToString()
                                      select ma;

                        foreach (MouseAction ma in actions)
                        {
                            TreeNode last;
                            subnode.Nodes.Add(last = new TreeNode(ma.ToString()));
                            last.Tag = ma;
                            last.ToolTipText = ma.ToolTip;
                            if (ma.XmlCommand == null)
                            {
                                // Actions without an XmlCommand mark their box, gauge and module
                                // with AssignedTreeFont.
                                ghnode.NodeFont = modnode.NodeFont = subnode.NodeFont = AssignedTreeFont;
                            }

                        }
                    }
                }
                // Modules left with no visible gauge are not added.
                if (modnode.Nodes.Count > 0) tvEvents.Nodes.Add(modnode);
            }
            // The first node is selected before the blacklist nodes are appended, so a restored
            // selection below overrides it.
            if (tvEvents.Nodes.Count > 0) tvEvents.SelectedNode = tvEvents.Nodes[0];
            FillScriptTree(null);
            string[] mdumps = Utils.EQmodule.GetSection("Blacklist");
            // Each Blacklist entry ends in a two-character suffix whose last character selects the
            // node: 'F' marks a failed dump, 'N' a requested one, others are ignored; an
            // eight-character entry shows its first six characters.
            foreach (string s in mdumps)
            {
                string mdl = s.Trim();
                switch(mdl[mdl.Length-1])
                {
                    case 'F':
                        var modnode = tvEvents.Nodes.Add(mdl.Substring(0, mdl.Length - 2));
                        modnode.ContextMenuStrip = ModuleMenu;
                        modnode.ForeColor = Color.Red;
                        modnode.BackColor = FromDumpColor;
                        modnode.ToolTipText = "Failed to dump module!";
                        break;
                    case 'N':
                       modnode = tvEvents.Nodes.Add(mdl.Substring(0, mdl.Length - 2));
                        modnode.ContextMenuStrip = ModuleMenu;
                        modnode.ForeColor = Color.Green;
                        modnode.BackColor = FromDumpColor;
                        modnode.ToolTipText = "Module dump requested";
                        break;
                }
            }
            // The search looks at three levels and compares tags by reference, so a target whose
            // object was rebuilt is not found.
            if (target != null)
            {
                // find the node back
                var x = tvEvents.Nodes.Cast<TreeNode>().SelectMany(m => m.Nodes.Cast<TreeNode>(), (m, g) => new { m, g }).SelectMany(a => a.g.Nodes.Cast<TreeNode>(), (a, b) => new { a, b }).Where(a => a.a.m.Tag == target || a.a.g.Tag == target || a.b.Tag == target).Select(a => a.a.m.Tag == target ? a.a.m : a.a.g.Tag == target ? a.a.g : a.b).FirstOrDefault();
                if (x != null) // found
                {
                    tvEvents.SelectedNode = x;
                    if (tvEvents.SelectedNode != null)
                    {
                        tvEvents.SelectedNode.EnsureVisible();
                        if (expanded)
                            tvEvents.SelectedNode.Expand();
                    }
                }
            }
           
            tvEvents.EndUpdate();

            // The key map and listeners are refreshed only after the tree is complete.
            FillKeyMap();

            OnCommandTreeChanged(new EventArgs());
        }
    }
}

/*
 * Binds one MouseAction to the editing widgets and back. FillForm copies an action's shortcut,
 * mouse buttons, repeat, options and aircraft filter into the controls, and SetMouseAction reads
 * them back, re-creating FSX native XML assignments and warning when a shortcut clashes within the
 * gauge. The code also rebuilds the script branch of the event tree and the aircraft group combo.
 * It scales the selected gauge's mouse rectangles onto pbBoxes for painting and click hit-testing.
 * FormFilling is raised while controls are being populated, so CheckForXmlCmdConflict stays silent
 * during that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using System.Xml.Linq;


namespace FSXcontrols
{
	public partial class GhostMouseControl : UserControl
	{
		#region Painting

		Color FromDumpColor = Color.Beige;
		Color XMLColor = Color.Aquamarine;
		Color UnsavedColor = Color.Salmon;
		Color NonFSXColor = Color.RoyalBlue;

		/// <summary>
		/// Screen-space copies of the selected gauge's mouse rectangles, matched by index to
		/// MouseRects; pbBoxes_Resize reads MouseRects[i] for every entry, so Boxes must never be
		/// longer than that list.
		/// </summary>
		DrawBox[] Boxes = new DrawBox[0];
		/// <summary>
		/// Reset to -1 on every resize, since old screen positions no longer apply.
		/// </summary>
		int MouseBoxUnderCursor = -1;

		/// <summary>
		/// Looks under the " Scripts" top node (leading space included) for the gauge whose header
		/// Ordinal is -2 and its box with Ordinal 0, then rebuilds that gauge's children. Actions
		/// active for the current aircraft are sorted by display text and grouped by their Script
		/// value; selectMA, if found, becomes the selected tree node.
		/// </summary>
		void FillScriptTree(MouseAction selectMA)
		{
			var scriptFound = (from System.Windows.Forms.TreeNode mn in tvEvents.Nodes where mn.Text == " Scripts"
							   from System.Windows.Forms.TreeNode gn in mn.Nodes where (gn.Tag as GaugeHeader).Ordinal == -2
							   from System.Windows.Forms.TreeNode bn in gn.Nodes where (bn.Tag as MouseBox).Ordinal == 0
							   select new {gn,mb=bn.Tag as MouseBox}).FirstOrDefault ();

			// With no script gauge or box, the tree is left untouched.
			if (scriptFound == null)
				return;
			var scriptNode = scriptFound.gn;
			var script = scriptFound.mb;
			if (script.Actions == null)
				return;
			// Cleared first so repeated calls rebuild rather than append duplicates.
			scriptNode.Nodes.Clear();
			TreeNode node = scriptNode.Nodes.Add(script.Name); 
			node.Tag = script;
			node.ToolTipText = script.ToolTip;
			foreach (IGrouping<string, MouseAction> h in from ma in script.Actions
														 where ma.IsActiveForAircraft()
														 orderby ma.ToString()
														 group ma by ma.Script)
			{
				TreeNode fn = node;
				// Only groups whose key names a known script get their own sibling node; all other
				// actions hang under the main script node.
				if (Scripts.ContainsKey (h.Key))
				{
					fn = scriptNode.Nodes.Add(h.Key); fn.Tag = script;
					fn.ToolTipText = h.Key;
				}
				foreach (MouseAction ma in h)
				{
					TreeNode hn = fn.Nodes.Add(ma.ToString()); 
					hn.Tag = ma;
					hn.ToolTipText = ma.ToolTip;
					// Any action without a native XML command bolds its group node, the script
					// gauge node and that node's parent.
					if (ma.XmlCommand == null)
						scriptNode.NodeFont = scriptNode.Parent.NodeFont = fn.NodeFont = AssignedTreeFont;
					if (selectMA == ma)
						tvEvents.SelectedNode = hn;
				}
			}
		}
		
		#endregion

		void ConfigChanged()
		{
			// The key map is rebuilt before Save is enabled.
			FillKeyMap();
			bnSave.Enabled = true;		// enabled whenever changed
		}

		#region Filtering

		/// <summary>
		/// Entry key 0 stands for all aircraft. A group is listed only if at least one aircraft
		/// file belongs to it, and an unnamed group borrows that file's text. Distinct only merges
		/// identical pairs, so an unnamed group used by two files appears twice with different
		/// labels.
		/// </summary>
		void FillACGroups()
		{
			cbGroups.Items.Clear();
			cbGroups.Items.Add(new KeyValuePair<int, string>(0, "<< All aircrafts >>"));
			foreach (var l in
				  (from gr in ConfigRoot.GroupNames
				  from af in Program.MainForm.AircraftFilter.AirFiles
				  from afg in af.Groups
				  where gr.Key == afg
				  select new KeyValuePair<int, string>(gr.Key, gr.Value != "" ? gr.Value : af.ToString())).Distinct())
				cbGroups.Items.Add(l);
		}

		/// <summary>
		/// Mirrors the main form's aircraft filter into the checkboxes. A group is selected only
		/// when GroupId is positive; otherwise the previous combo selection stays.
		/// </summary>
		private void SetCommandFilter()
		{
			AircraftSelector AS = Program.MainForm.AircraftFilter;
			if (AS.GroupId > 0)
				foreach (KeyValuePair<int, string> li in cbGroups.Items)
					if (li.Key == AS.GroupId)
					{
						cbGroups.SelectedItem = li;
						break;
					}
			cbA_Piston.Checked =	 (AS.AircraftMask & FilterFlags.A_Piston)  != 0;
			cbA_Turbo.Checked =		 (AS.AircraftMask & FilterFlags.A_Turbo)   != 0;
			cbA_Jet.Checked =		 (AS.AircraftMask & FilterFlags.A_Jet)     != 0;
			cbR_Piston.Checked =	 (AS.AircraftMask & FilterFlags.R_Piston)  != 0;
			cbR_Turbo.Checked =		 (AS.AircraftMask & FilterFlags.R_Turbo)   != 0;
			cbA_Sail.Checked =		 (AS.AircraftMask & FilterFlags.A_Sail)    != 0;
		}

		#endregion

		#region Command Handling

		void FillForm(MouseAction ma)
		{
			// Incremented inside try/finally so nested calls and exceptions still restore the
			// count that change handlers test.
			FormFilling++;
			try
			{
				if (ma != null)
				{
					tbEvent.Text = ma.Shortcut;
					if (GaugeType != GaugeTypes.Dump && GaugeType != GaugeTypes.XML)
					{
						cbFSXnative.Enabled = GaugeType == GaugeTypes.FSX;
						cbFSXnative.Checked = ma.XmlCommand != null;
						// This writes back into the action itself, not only the form.
						if (ma.XmlCommand != null)						// force native commands to no filter
							ma.Filter = FilterFlags.AllAC;
						cbA_Piston.Checked = (ma.Filter & FilterFlags.A_Piston) != 0;
						cbA_Turbo.Checked = (ma.Filter & FilterFlags.A_Turbo) != 0;
						cbA_Jet.Checked = (ma.Filter & FilterFlags.A_Jet) != 0;
						cbR_Piston.Checked = (ma.Filter & FilterFlags.R_Piston) != 0;
						cbR_Turbo.Checked = (ma.Filter & FilterFlags.R_Turbo) != 0;
						cbA_Sail.Checked = (ma.Filter & FilterFlags.A_Sail) != 0;
						// Cleared first so a group id missing from the combo leaves nothing
						// selected.
						cbGroups.SelectedItem = null;					// backup: if no group match
						cbAll.Checked = ma.Filter == FilterFlags.AllAC && ma.Group == 0;
						if (ma.Group > 0)
							foreach (KeyValuePair<int, string> li in cbGroups.Items)
								if (li.Key == ma.Group)
								{
									cbGroups.SelectedItem = li;
									break;
								}
					}

					MouseFlags flags = ma.Action;
					// A button radio is set when either its click or its release bit is present;
					// rbNull is set when no supported mouse bit is present.
					rbLeft.Checked = (flags & (MouseFlags.Lclk | MouseFlags.Lrel)) != 0;
					rbMiddle.Checked = (flags & (MouseFlags.Mclk | MouseFlags.Mrel)) != 0;
					rbRight.Checked = (flags & (MouseFlags.Rclk | MouseFlags.Rrel)) != 0;
					rbNull.Checked  = (flags & MouseFlags.MouseSupported)	  	    == 0;

					udRepeat.Value = Convert.ToDecimal (ma.Repeat);
					// For Dump and XML gauges Options is just the accelerator flag; for other
					// gauges it is a numeric parameter.
					if (GaugeType != GaugeTypes.Dump && GaugeType != GaugeTypes.XML)
						udParameter.Value = Convert.ToDecimal(ma.Options);
					else
					{
						cbRBAccelerator.Checked = (ma.Options & MouseOptions.RBAccel) != 0;
						// The accelerator is offered only with a positive repeat and an enabled
						// right-button choice.
						cbRBAccelerator.Enabled = udRepeat.Value > 0 && rbRight.Enabled;
					}
					tbScript.Text = ma.Script;

					lbParameter.Enabled = udParameter.Enabled = GaugeType == GaugeTypes.FSX || GaugeType == GaugeTypes.IMC;
					tbEvent.Enabled = true;
				}
				else
				{
					cbFSXnative.Enabled = GaugeType == GaugeTypes.FSX;
					cbFSXnative.Checked = GaugeType == GaugeTypes.FSX;
                    tbEvent.Text = "";
					tbEvent.Enabled = false;
					udRepeat.Value = 0;
					udParameter.Value = 0;
					tbScript.Text = "";
					// The dupes tag is cleared before the list is refilled, so no stale duplicates
					// are shown.
					lvDupes.Tag = null;
					FillDupeList ();

					if (GaugeType != GaugeTypes.Dump)
					{
						TreeNode tn = tvEvents.SelectedNode;
						// On a level-2 node, native is unchecked unless the gauge is FSX and the
						// node's parent has an earlier sibling.
						if (tn != null && tn.Level == 2)
						{
							if (GaugeType != GaugeTypes.FSX || tn.Parent.PrevNode == null)
								cbFSXnative.Checked = false;
						}
						SetCommandFilter();
					}
					else
						cbRBAccelerator.Checked = false;

					rbNull.Checked = true;
				}

				// On FSXVersion below 2 the aircraft filter group is disabled whatever was set
				// above.
				if (Utils.FSXVersion < 2)
					gbACFilter.Enabled = false;
			}
			finally
			{
				FormFilling--;
			}
		}

		/// <summary>
		/// Returns true only when the user picks Cancel, which is offered only if Cancel is passed.
		/// Yes applies the edits and refills the form for a selected level-3 action. No drops them
		/// by disabling Accept. With nothing pending it returns false without asking.
		/// </summary>
		bool AcceptCommandChanges (bool Cancel)
		{
			if (bnAccept.Enabled)
			{
				DialogResult dr = MessageBox.Show ("Command parameters was modified. Accept changes?", "Accept changes",
				  Cancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo);
				switch (dr)
				{
					case DialogResult.Yes :
						if (bnAccept.Enabled)		// not disabled by Repeat :
						{
							bnAccept_Click(null,null);
							if (tvEvents.SelectedNode != null && tvEvents.SelectedNode.Level == 3)
								FillForm (tvEvents.SelectedNode.Tag as MouseAction);
						}
						break;
					case DialogResult.No :
						bnAccept.Enabled = false;
						break;
					case DialogResult.Cancel:
						return true;
				}
			}
			return false;
		}			
		
		string SetMouseAction (MouseBox mb, MouseAction ma)
		{
            MouseFlags MF;

            // Action and Filter are reset first so that options left unchecked clear the stored
            // values.
            ma.Action = 0;
            ma.Filter = FilterFlags.AllAC;
            if (gbMouseEvents.Visible)
            {
                // The script box (Ordinal 0 in gauge -2) takes its allowed events from ScriptEdit;
                // other boxes use their own Flags. Checked buttons are masked by these, so
                // unsupported events are never stored.
                MF = mb.Ordinal == 0 && mb.GH.Ordinal == -2 ? ScriptEdit.AcceptableEvents() : mb.Flags;

                if (rbLeft.Checked)
                    ma.Action |= MF & (MouseFlags.Lclk | MouseFlags.Lrel);
                if (rbMiddle.Checked)
                    ma.Action |= MF & (MouseFlags.Mclk | MouseFlags.Mrel);
                if (rbRight.Checked)
                    ma.Action |= MF & (MouseFlags.Rclk | MouseFlags.Rrel);
                // Drpt is added only when a button bit survived the mask. Example: with MF =
                // Lclk|Drpt and only rbRight checked, Action stays 0 and gets no Drpt.
                if (ma.Action != 0)
                    ma.Action |= MF & (MouseFlags.Drpt);
            }

            if (gbACFilter.Visible)
            {
                ma.Group = 0;
                // Priority: native means all aircraft and no group; a selected group keeps the
                // AllAC filter set above; otherwise the checkbox mask applies, and no boxes
                // checked gives Filter 0.
                if (cbFSXnative.Checked)
                    ma.Filter = FilterFlags.AllAC;
                else if (cbGroups.SelectedItem != null)
                    ma.Group = ((KeyValuePair<int, string>)cbGroups.SelectedItem).Key;
                else
                {
                    FilterFlags AF = 0;
                    if (cbA_Piston.Checked) AF |= FilterFlags.A_Piston;
                    if (cbA_Turbo.Checked) AF |= FilterFlags.A_Turbo;
                    if (cbA_Jet.Checked) AF |= FilterFlags.A_Jet;
                    if (cbR_Piston.Checked) AF |= FilterFlags.R_Piston;
                    if (cbR_Turbo.Checked) AF |= FilterFlags.R_Turbo;
                    if (cbA_Sail.Checked) AF |= FilterFlags.A_Sail;
                    ma.Filter = AF;
                }
            }

			// For Dump and XML gauges Options is only a flag bit, set to 1 by the accelerator box
			// and cleared when it is unchecked.
			if (GaugeType != GaugeTypes.Dump && GaugeType != GaugeTypes.XML)
				ma.Options = (int)udParameter.Value;
			else
				ma.Options = cbRBAccelerator.Checked ? MouseOptions.RBAccel : 0;

			string shortcut = tbEvent.Text.Trim();
			ma.Shortcut = shortcut;
			ma.Repeat = (int)udRepeat.Value;
			ma.MB = mb;
			ma.Script = tbScript.Text;

			if (GaugeType == GaugeTypes.FSX)
			{
				// On FSX gauges the old assignment is always removed, and a new one is added only
				// when native is checked.
				DeleteAssignment(ma);
				if (cbFSXnative.Checked)
					ma.XmlCommand = AddAssignment(ma);
			}

			if (ma.XmlCommand == null)
			{
				// Looks for other non-native actions in this gauge that are active for the
				// aircraft and have the same shortcut (compared case-sensitively) and a
				// conflicting repeat pair. Repeat maps to index max(0,-Repeat). Example: a.Repeat
				// -4 and ma.Repeat 3 gives CompatRepeats[4,0] = 1, so there is no warning; both at
				// 0 gives [0,0] = 0, a conflict.
				var amlist = from b in ma.MB.GH.MouseRects where b.Actions != null from a in b.Actions
							 where a != ma 
							 && a.XmlCommand == null
							 && ma.Shortcut == a.Shortcut
							 && CompatRepeats[Math.Max(0, -a.Repeat), Math.Max(0, -ma.Repeat)] == 0
							 && a.IsActiveForAircraft()
							 select a;
				// This is only a warning; the action is still saved and the shortcut returned.
				if (amlist.Any ())
					MessageBox.Show ("Duplicate or conflict use of '" + ma.Shortcut + "' in this gauge. Please check & resolve ambiguity if one exists.",
								 "Ambiguous control detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return shortcut;
		}

		bool MAChanged
		{
			// The assigned value is ignored; each set recomputes Accept. It is off with no node
			// selected or an empty shortcut. Otherwise it is on for a level-3 action, any checked
			// mouse radio, or any gauge other than Dump and XML.
			set
			{
				if (tvEvents.SelectedNode == null || tbEvent.Text.Length == 0)
				{
					bnAccept.Enabled = false;
					return;
				}
				bnAccept.Enabled = tvEvents.SelectedNode.Level == 3
					|| rbLeft.Checked || rbRight.Checked || rbMiddle.Checked || rbNull.Checked
					|| GaugeType != GaugeTypes.Dump && GaugeType != GaugeTypes.XML;
			}
		}
		
		#endregion

		string XmlFileName = Utils.FSXConfigPath + "Controls/Standard.xml";
		DataGridViewCellStyle GMstyle = new DataGridViewCellStyle();

		/// <summary>
		/// Indexed by max(0,-Repeat) of the existing and the edited action. The table is symmetric,
		/// so the order of the two actions does not change the answer.
		/// </summary>
		int[,] CompatRepeats =					// repeat compatibility: 0 = conflicting, 1 = compatible.
		{
			//  M>0   +0     M0   M-1   M-2
			{    0,    0,    0,    0,    1 },	//M>0
			{    0,    0,    0,    0,    1 },	//+0 - no special combinatory repeat
			{    0,    0,    0,    1,    0 },	// M0
			{    0,    0,    1,    0,    0 },	// M-1
			{    1,    1,    0,    0,    0 },	// M-2
		};

		/// <summary>
		/// Given to ScriptEdit on load as the same dictionary, and its keys decide which script
		/// groups get their own tree node.
		/// </summary>
		public Dictionary<string,string> Scripts = new Dictionary<string,string> ();
		


		public GhostMouseControl()
		{
			InitializeComponent();
			AssignedTreeFont = new Font(tvEvents.Font, FontStyle.Bold);
			InactiveFont = new Font(lvDupes.Font, FontStyle.Strikeout);
			lvDupes.Columns[0].Width = lvDupes.ClientSize.Width;
			// The right panel is kept wide enough for gbEvent plus its margins.
			splitLeft.Panel2MinSize = gbEvent.Width + gbEvent.Margin.Horizontal;
			splitLeft.SplitterDistance = splitLeft.Width - splitLeft.Panel2MinSize;
			gridUsage.RowTemplate.Height = gridUsage.ColumnHeadersHeight = gridUsage.ColumnHeadersDefaultCellStyle.Font.Height + 2;
			GMstyle.BackColor = Color.Salmon;
			GMstyle.Font = new Font(gridUsage.Font, FontStyle.Bold | FontStyle.Italic);
			// Two DXInput instances with separate callbacks: one captures shortcuts, the other
			// feeds usage.
			DXI = new DXInput(new Action(DXCallback), this);
			DXIuse = new DXInput(new Action(UsageCallBack), this);
			ConfigRoot.Modified += new EventHandler(EditGroup_Modified);
			if (Utils.FSXVersion < 2)
				tabUtilities.TabPages.Remove(tpgScript);
			if (Utils.FSXVersion > 2)
				Filter = CmdFilterFlags.Acceleration;
			XCommands = XDocument.Load(XmlFileName);
			ReadConfig(null);
		}
		
		#region M/K Event Procedures
		private void GhostMouseControl_Load(object sender, EventArgs e)
		{
            FillACGroups();
			RefreshTree();

			// Created only once, so later loads do not add a second editor to the tab.
			if (ScriptEdit == null)
			{
				ScriptEdit = new ScriptManager();
				ScriptEdit.Dock = DockStyle.Fill;
				tpgScript.Controls.Add (ScriptEdit);
				ScriptEdit.Scripts = Scripts;
				ScriptEdit.ScriptChanged += new System.EventHandler (ScriptEdit_ScriptChanged);
				ScriptEdit.AssignScript += new System.EventHandler (ScriptEdit_AssignScript);
			}

		    Program.MainForm.AircraftFilterChanged += mnFilter_Changed;
		}

		/// <summary>
		/// Walks from the selected node up to its level-1 gauge node. Gauges with a negative
		/// Ordinal get no layout. The size comes from Background, or else from the far edges of the
		/// mouse rectangles.
		/// </summary>
		private void pbBoxes_Resize(object sender, EventArgs e)
		{
			MouseBoxUnderCursor = -1;
			try
			{
				TreeNode tn = tvEvents.SelectedNode;
				if (tn == null || tn.Level == 0)
					return;
				if (tn.Level > 2)
					tn = tn.Parent;
				if (tn.Level > 1)
					tn = tn.Parent;
				if (((GaugeHeader)tn.Tag).Ordinal < 0)
					return;

				int w, h;
				if (Background != null)
				{
					w = Background.Width;
					h = Background.Height;
				}
				else
				{
					w = h = 0;
					foreach (MouseBox mb in ((GaugeHeader)tn.Tag).MouseRects)
					{
						if (mb.Box.x + mb.Box.w > w)
							w = mb.Box.x + mb.Box.w;
						if (mb.Box.y + mb.Box.h > h)
							h = mb.Box.y + mb.Box.h;
					}
				}

				// Fits the image inside the client area less 5 pixels and centres it. Example:
				// client 405x205 and size 200x100 give ratio min(2.02, 2.0) = 2, and then dx =
				// (405-400)/2 = 2 and dy = (205-200)/2 = 2.
				float ratio = Math.Min((pbBoxes.ClientRectangle.Width - 5.0F) / w, (pbBoxes.ClientRectangle.Height - 5.0F) / h);
				if (Background != null)
					ratio = Math.Min(ratio, 2); // don't overly stretch
				int dx = (pbBoxes.ClientRectangle.Width - (int)(ratio * w)) / 2;
				int dy = (pbBoxes.ClientRectangle.Height - (int)(ratio * h)) / 2;
				BitmapRect = new Rectangle(dx, dy, (int)(ratio * w), (int)(ratio * h));
				int i;
				PixBox pb;
				for (i = 0; i < Boxes.Length; i++)
				{
					pb = ((GaugeHeader)tn.Tag).MouseRects[i].Box;
					// A negative width or height means the box reaches the right or bottom edge.
					if (pb.w < 0)
						pb.w = w - pb.x;
					if (pb.h < 0)
						pb.h = h - pb.y;
					Boxes[i].x = (int)(ratio * pb.x) + dx;
					Boxes[i].y = (int)(ratio * pb.y) + dy;
					Boxes[i].w = (int)(ratio * pb.w);
					Boxes[i].h = (int)(ratio * pb.h);
					Boxes[i].action = ((GaugeHeader)tn.Tag).MouseRects[i].Flags != 0;
					Boxes[i].tooltip = ((GaugeHeader)tn.Tag).MouseRects[i].ToolTip;
				}
			}
			catch (Exception x)
			{
				Utils.Ex2Log(x);
			}
		}

		int[] CmdIndex;
		private void pbBoxes_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				TreeNode tn = tvEvents.SelectedNode;
				if (tn == null || tn.Level == 0)
					return;
				if (tn.Level == 3)
					tn = tn.Parent;

				if (Background != null)
				{
					// The hatch shows through any transparent parts of the background.
					HatchBrush hb = new HatchBrush(HatchStyle.DiagonalCross, Color.LightGray, Color.White);
					e.Graphics.FillRectangle(hb, BitmapRect);
					e.Graphics.DrawImage(Background, BitmapRect);
					hb.Dispose();
				}

				Pen p = new Pen(Color.Black);
				Pen q = new Pen(Color.White);
				q.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				// Each clickable box is drawn black and then dotted white, so its outline stays
				// visible on light and dark images.
				foreach (DrawBox db in Boxes)
				{
					if (db.action)
					{
						e.Graphics.DrawRectangle(p, db.x, db.y, db.w, db.h);
						e.Graphics.DrawRectangle(q, db.x, db.y, db.w, db.h);
					}
				}
				p.Dispose();
				q.Dispose();
				// The selected box is drawn last in thick red so it sits on top.
				if (SelectedBox >= 0)
				{
					Pen r = new Pen(Color.Red);
					r.Width = 3;
					e.Graphics.DrawRectangle(r, Boxes[SelectedBox].x, Boxes[SelectedBox].y, Boxes[SelectedBox].w, Boxes[SelectedBox].h);
					r.Dispose();
				}
			}
			catch (Exception x)
			{
				Utils.Ex2Log(x);
			}
		}

		private void pbBoxes_MouseClick(object sender, MouseEventArgs e)
		{
			try
			{
				DXI.Active = false;		// stops faults if DX thread is still running.

				// The last matching box wins, which is the one painted last where boxes overlap.
				int i = Array.FindLastIndex (Boxes, b => b.action && b.x <= e.X && b.y <= e.Y && b.x+b.w >= e.X && b.y+b.h >= e.Y);
				TreeNode tn = tvEvents.SelectedNode;
				if (tn != null)
					while (tn.Level > 1) 
						tn = tn.Parent;
				GaugeHeader gh = (GaugeHeader) tn.Tag;				

				if (i >= 0)
				{
					tvEvents.SelectedNode = tn;
					BoxButton = e.Button;
					SelectedBox = i;
					// XML gauges open the box script in ScriptEdit under the name
					// "!category!gauge:index".
					if (gh.GM.IsXML)
						ScriptEdit.NewScript(gh.GetScript(i), "!" + tn.Parent.Text + "!" + tn.Text + ":" + SelectedBox);
					tbEvent.Focus();
					// Capture resumes only after a box is hit; a miss clears the selection.
					DXI.Active = true;
				}
				else
					SelectedBox = -1;
				pbBoxes.Refresh();
			}
			catch (Exception x)
			{
				Utils.Ex2Log(x);
			}
		}
		#endregion

		/// <summary>
		/// The check is skipped while filling, with native unchecked, or with an empty shortcut.
		/// Otherwise it finds a native command whose shortcut matches ignoring case and whose "Up"
		/// name matches the release choice. The selected action itself is not reported as its own
		/// conflict.
		/// </summary>
		private void CheckForXmlCmdConflict()
		{
			MouseAction ma;
			if (FormFilling > 0 || !cbFSXnative.Checked || tbEvent.Text == "")
			{
				stbError.Visible = false;
				return;
			}
			ma = (from xc in CmdList where xc.XmlCommand != null && string.Compare (xc.Shortcut, tbEvent.Text, true) == 0 && (xc.XmlCommand.Name == "Up") == rbRelease.Checked select xc).FirstOrDefault ();
			if (ma == null || tvEvents.SelectedNode != null && tvEvents.SelectedNode.Level == 3 && ma == tvEvents.SelectedNode.Tag as MouseAction)
				stbError.Visible = false;
			else
			{
				stbError.Text = "Conflicts with : " + ma.Name + " (" + ma.ToolTip + ')';
				stbError.Visible = true;
			}
		}

		private void AirGroupByFilter ()
		{
			if (Program.MainForm.AircraftFilter == null)
				return;
			// When no item matches, FirstOrDefault gives the default pair (key 0, null text), not
			// null.
			var group = (from KeyValuePair<int, string> li in cbGroups.Items where li.Key == Program.MainForm.AircraftFilter.GroupId select li).FirstOrDefault ();
			cbGroups.SelectedItem = group;
		}

        protected virtual void OnCommandTreeChanged(EventArgs e)
        {
            // hs is read once into a local, so the null test and the call use the same value even
            // if it changes in between.
            var handler = hs;

            if (handler != null)
                handler(this, e);
        }
    }
}

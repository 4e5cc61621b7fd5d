/*
 * Drives the script list, command search, file open/save and shortcut-usage parts of the control.
 * Choosing an entry in cbModelFile rebuilds lvControls, either from the user scripts or from a
 * model file read by ModelReader. Picking a list entry opens it in ScriptEdit and enables only the
 * mouse buttons its script accepts. FoundNodes and FoundIndex hold the search state between
 * keystrokes, and bnSave.Enabled serves as the unsaved-changes flag that AskSave checks before any
 * open. lvDupes.Tag holds the shortcut whose users fill the collapsible lower panel of splitTree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace FSXcontrols
{
	public partial class GhostMouseControl : UserControl
	{
		/// <summary>
		/// Takes the ModelFile of the first aircraft variant whose AirFile equals af and selects
		/// the combo entry with that same Path. A null af, or a model with no combo entry, ends at
		/// index 0. Changing the selection raises cbModelFile_SelectedIndexChanged, which rebuilds
		/// the list.
		/// </summary>
		private void SelectModel(AirFile af)
		{
			if (af != null)
			{
				// A filter file that no aircraft variant refers to has no model, and falls back to
				// the user scripts entry.
				var match = ConfigRoot.Aircrafts.SelectMany(ac => ac.Variants, (ac, av) => new { ac, av }).Where(a => a.av.AirFile == af).Select(a => a.av.ModelFile).FirstOrDefault();

				if (match != null)
					foreach (MDLitem mdl in cbModelFile.Items)
						if (mdl.Path == match)
						{
							cbModelFile.SelectedItem = mdl;
							return;
						}
			}

			cbModelFile.SelectedIndex = 0;
		}

		private void MainForm_AircraftFilterChanged(object sender, EventArgs e)
		{
			// Only the first air file of the aircraft filter is used, and only while the model
			// scripts panel is shown.
			if (pnlModelScripts.Visible)
				SelectModel(Program.MainForm.AircraftFilter.AirFiles.FirstOrDefault());
		}
		

		private void cbModelFile_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 lists the user scripts, index above 0 lists the scripts of the chosen model,
			// and index -1 leaves the list empty.
			lvControls.BeginUpdate();
			lvControls.Items.Clear();
			try
			{
				// Names starting with '!' are listed only while bnAnonym is checked, and they keep
				// the default colour. Each user script gets the Lclk flag as its tag.
				if (cbModelFile.SelectedIndex == 0)
					foreach (string s in Program.GhostMouseForm.Scripts.Keys)
						if (s[0] != '!' || bnAnonym.Checked)
						{
							ListViewItem li = new ListViewItem(s);
							li.ToolTipText = Program.GhostMouseForm.Scripts[s];
							li.Tag = (uint)MouseFlags.Lclk;
							if (s[0] != '!') li.ForeColor = Color.DarkBlue;
							lvControls.Items.Add(li);
						}
				if (cbModelFile.SelectedIndex > 0)
				{
					ModelReader mr = new ModelReader(((MDLitem)cbModelFile.SelectedItem).Path);
					foreach (var cs in mr.List)
					{
						// Collapses each run of whitespace into one space and drops any leading
						// whitespace, because spaced starts true. One trailing space can remain,
						// so "  A\t\nB " becomes "A B ".
						string txt = "";
						bool spaced = true;
						foreach (char c in (cs.Hint != null ? cs.Hint : cs.Script))
							if (Char.IsWhiteSpace(c))
							{
								if (!spaced)
								{
									spaced = true;
									txt += ' ';
								}
							}
							else
							{
								spaced = false;
								txt += c;
							}

						// The leading space marks a hinted entry. lvControls_SelectedIndexChanged
						// strips it to get the script name. The text is then cut to 250
						// characters, counting the space.
						if (cs.Hint != null) txt = " " + txt;
						if (txt.Length > 250) txt = txt.Remove(250);

						// Empty texts and texts holding a NUL character are left out of the list.
						if (txt.Length > 0 && !txt.Contains("\0"))
						{
							ListViewItem li = new ListViewItem(txt);
							li.ToolTipText = cs.Script;
							li.Tag = cs.Flags;
							if (cs.Hint != null) li.ForeColor = Color.DarkBlue;
							lvControls.Items.Add(li);
						}
					}
				}
			}
			finally
			{
				// Runs even when ModelReader throws, so the list is always released from
				// BeginUpdate.
				lvControls.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
				lvControls.EndUpdate();
			}
		}

		private void lvControls_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvControls.SelectedItems.Count > 0)
			{
				TreeNode tn = tvEvents.SelectedNode;
				// A selected level-1 node is replaced by its first child.
				if (tn.Level == 1) tvEvents.SelectedNode = tn.Nodes[0];

				tabUtilities.SelectedTab = tpgScript;

				ListViewItem sel = lvControls.SelectedItems[0];
				// The script name is "!" plus the hint without its marker space, or else the row
				// index, then "::" and the aircraft filter text. A hint "Gear lever" gives "!Gear
				// lever::…", and an unhinted row 3 gives "!3::…".
				ScriptEdit.NewScript(sel.ToolTipText, "!" + (sel.Text[0] == ' ' ? sel.Text.Substring(1) : lvControls.SelectedIndices[0].ToString()) + "::" + Program.MainForm.AircraftFilter.ToString());
				// The repeat count is 1 when the entry's flags contain Drpt, and 0 otherwise.
				udRepeat.Value = ((MouseFlags)lvControls.SelectedItems[0].Tag & MouseFlags.Drpt) != 0 ? 1 : 0;

				
				MouseFlags mf = ScriptEdit.AcceptableEvents();
				// After the mask only bits 29–31 survive. Each is set when that bit, or the bit
				// twelve places lower (17–19), was set in the accepted events.
				mf = (MouseFlags)((((uint)mf) | ((uint)mf << 12)) & 0xE0000000u);	// replace non-listed CMD flags

				rbLeft.Enabled = (mf & MouseFlags.Lclk) != 0;
				rbMiddle.Enabled = (mf & MouseFlags.Mclk) != 0;
				rbRight.Enabled = (mf & MouseFlags.Rclk) != 0;

				// The button last used to click the list wins if the script accepts it. Otherwise
				// the first accepted of left, right, middle is checked, and rbNull if none is
				// accepted.
				switch (ModelScriptButton)
				{
				case MouseButtons.Left: if ((mf & MouseFlags.Lclk) != 0) { rbLeft.Checked = true; return; } break;
				case MouseButtons.Right: if ((mf & MouseFlags.Rclk) != 0) { rbRight.Checked = true; return; } break;
				case MouseButtons.Middle: if ((mf & MouseFlags.Mclk) != 0) { rbMiddle.Checked = true; return; } break;
				}
				if ((mf & MouseFlags.Lclk) != 0) rbLeft.Checked = true;
				else if ((mf & MouseFlags.Rclk) != 0) rbRight.Checked = true;
				else if ((mf & MouseFlags.Mclk) != 0) rbMiddle.Checked = true;
				else rbNull.Checked = true;
			}
		}

		private void lvControls_MouseClick(object sender, MouseEventArgs e)
		{
			// Clicking the row that is already selected raises no selection change. The handler is
			// called directly so a click with another button reapplies the button choice.
			ModelScriptButton = e.Button;
			if (lvControls.SelectedItems.Count > 0 && lvControls.SelectedItems[0] == lvControls.GetItemAt(e.X, e.Y))
				lvControls_SelectedIndexChanged(sender, e);
		}

		private void bnAnonym_Click(object sender, EventArgs e)
		{
			// Setting the same index again raises no event, so passing through -1 forces the list
			// to rebuild with the new bnAnonym state.
			int i = cbModelFile.SelectedIndex;
			cbModelFile.SelectedIndex = -1;
			cbModelFile.SelectedIndex = i;
		}

		private void bnScriptTooltip_CheckedChanged(object sender, EventArgs e)
		{
			lvControls.ShowItemToolTips = bnScriptTooltip.Checked;
		}

		private void bnUser_Click(object sender, EventArgs e)
		{
			// Rebuilds only when leaving a model. Reselecting index 0 raises no change event.
			if (cbModelFile.SelectedIndex != 0)
				cbModelFile.SelectedIndex = 0;
		}

		private void cbModelFile_MouseEnter(object sender, EventArgs e)
		{
			// Hovering gives the combo box focus, so wheel input goes to it without a click.
			cbModelFile.Focus();
		}

		private void lvControls_MouseEnter(object sender, EventArgs e)
		{
			lvControls.Focus();
		}


		// Searching for shortcuts

		private TreeNode[] FindCmd()
		{
			// Searches only the third-level nodes under a root whose text is exactly " FSX", with
			// a leading space. Contains is case-sensitive, and empty search text matches every
			// such node.
			return
			(
				from mn in tvEvents.Nodes.Cast<TreeNode>() where mn.Text == " FSX"
				from gn in mn.Nodes.Cast<TreeNode>()
				from cn in gn.Nodes.Cast<TreeNode>() where cn.Text.Contains(tbSearch.Text)
				select cn
			).ToArray();

		}

		private void FindNext(bool back)
		{
			if (FoundNodes == null || FoundNodes.Length == 0) return;
			// Wraps around the list: stepping forward from the last of 5 matches (index 4) goes to
			// 0, and stepping back from 0 or from -1 goes to the last.
			FoundIndex += back ? -1 : 1;
			if (FoundIndex < 0 || FoundIndex >= FoundNodes.Length) FoundIndex = back ? FoundNodes.Length - 1 : 0;

			TreeNode tn = FoundNodes[FoundIndex];
			tvEvents.SelectedNode = tn;
			tn.EnsureVisible();
		}

		private void lbFind_Click(object sender, EventArgs e)
		{
			if (tbSearch.Text != "")
			{
				tbSearch.SelectAll();
				// Shift searches backward. Focus returns to the box even when the search text is
				// empty.
				FindNext(ModifierKeys == Keys.Shift);
			}

			tbSearch.Focus();
		}

		private void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter steps to the next match. Any other typed character is upper-cased, and a space
			// becomes '_'.
			if (e.KeyChar == '\r') FindNext(Control.ModifierKeys == Keys.Shift);
			else { e.KeyChar = Char.ToUpper(e.KeyChar); if (e.KeyChar == ' ') e.KeyChar = '_'; }
		}

		private void tbSearch_TextChanged(object sender, EventArgs e)
		{
			TreeNode current = tvEvents.SelectedNode;
			FoundNodes = FindCmd();
			// If the current node still matches, the search stays on it. Otherwise FindNext moves
			// from -1 to the first match, or to the last with Shift.
			FoundIndex = Array.IndexOf(FoundNodes, current);
			if (FoundIndex == -1) FindNext(ModifierKeys == Keys.Shift);
		}

		#region Reload/Save commands

		private bool AskSave()
		{
			// A disabled Save button means nothing is unsaved, so the caller may go on. Cancel is
			// the default answer.
			if (!bnSave.Enabled) return true;

			switch (MessageBox.Show("Configuration was changed. Do you want to save it?", "Save on exit", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3))
			{
				case DialogResult.Cancel: return false;
				// Goes on only if the save left bnSave disabled.
				case DialogResult.Yes: bnSave_Click(null, null); return !bnSave.Enabled;
				default: // DialogResult.No:
					return true;
			}
		}

		private void bnOpenStd_Click(object sender, EventArgs e)
		{
			if (!AskSave())
				return;
			XmlFileName = Utils.FSXConfigPath + "Controls/Standard.xml";
			// When the standard file is missing, the open dialog is shown instead.
			if (!File.Exists(XmlFileName))
			{
				bnOpen_Click(sender, e);
				return;
			}
			XCommands = XDocument.Load(XmlFileName);

			bnRevert_Click(sender, e);
			this.ParentForm.Text = "FSXcontrols - " + XmlFileName;
		}

		private void bnOpen_Click(object sender, EventArgs e)
		{
			if (!AskSave())
				return;

			// One dialog is created on first use and kept, so later calls reuse its last file
			// name.
			if (OpenDialog == null)
			{
				OpenDialog = new OpenFileDialog();
				OpenDialog.Filter = "FSX controls file|*.xml";
				OpenDialog.FileName = "Standard.xml";
				OpenDialog.InitialDirectory = Utils.FSXConfigPath + "Controls/Standard.xml";
			}

			// The dialog reopens after each load, and each chosen file replaces the last one,
			// until the user cancels.
			while (DialogResult.OK == OpenDialog.ShowDialog())
			{
				XmlFileName = OpenDialog.FileName;
				XCommands = XDocument.Load(XmlFileName);

				bnRevert_Click(sender, e);
				this.ParentForm.Text = "FSXcontrols - " + XmlFileName;
			}
		}

		private void bnSaveAs_Click(object sender, EventArgs e)
		{
			SaveFileDialog dSave = new SaveFileDialog();
			dSave.Filter = "FSX controls file|*.xml";
			// A new dialog each time, proposing the current file name.
			dSave.FileName = XmlFileName;

			// When a save throws, the error is shown and the dialog is shown again so another
			// name can be picked; it stops on success or on cancel.
			while (DialogResult.OK == dSave.ShowDialog())
				try
				{
					// XmlFileName is set before the save is tried, so after a failed save it keeps
					// the failed name.
					XmlFileName = dSave.FileName;
					ForceSave();
					this.ParentForm.Text = "FSXcontrols - " + XmlFileName;
					break;
				}
				catch (Exception ex) { MessageBox.Show(ex.Message, "File save error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
		}

		private void bnSave_Click(object sender, EventArgs e)
		{
			// Any failure of ForceSave falls back to Save As.
			try { ForceSave(); }
			catch { bnSaveAs_Click(sender, e); }
		}

		private void bnSaveStd_Click(object sender, EventArgs e)
		{
			try
			{
				// Title and path switch to the standard file before saving. A failure opens Save
				// As with that standard path.
				this.ParentForm.Text = "FSXcontrols - Standard.xml";
				XmlFileName = Utils.FSXConfigPath + "Controls/Standard.xml";
				ForceSave();
			}
			catch { bnSaveAs_Click(sender, e); }
		}

		#endregion


		private void mnFilter_Changed(object sender, EventArgs e)
		{
			// The filter is rebuilt from the menu checks. Acceleration is added whenever
			// Utils.FSXVersion is above 2, whatever the menu says.
			Filter = 0;
			if (mfAdvanced.Checked) Filter |= CmdFilterFlags.Advanced;
			if (mfAxis.Checked) Filter |= CmdFilterFlags.Axis;
			if (mfMultiEngine.Checked) Filter |= CmdFilterFlags.MultiEngine;
			if (Utils.FSXVersion > 2) Filter |= CmdFilterFlags.Acceleration;

			RefreshTree();
			FillACGroups();
		}


		private void bnSlew_CheckedChanged(object sender, EventArgs e)
		{
			ReadFSXcontrols();
			RefreshTree();
		}

		// SimConnect tabs
		
		private void tabUtilities_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The SimConnect page is created on the first visit only. The key map is refilled on
			// every visit.
			if (tabUtilities.SelectedTab == tpgCommand && SimConnectControl == null)
			{
				SimConnectControl = new SimConnectTools();
				SimConnectControl.Dock = DockStyle.Fill;
				tpgCommand.Controls.Add(SimConnectControl);
			}

			if (tabUtilities.SelectedTab == tpgKeyMap)
				FillKeyMap();
		}


		private void FillDupeList()
		{
			try
			{
				lvDupes.BeginUpdate();
				lvDupes.Items.Clear();
				// A null tag means no shortcut is being shown. The early returns still reach the
				// finally, so EndUpdate always runs.
				if (lvDupes.Tag == null)
				{
					splitTree.Panel2Collapsed = true;
					return;
				}

				string sc = lvDupes.Tag as string;
				lvDupes.Columns[0].Text = '\'' + sc + "' usage";
				// Takes commands and camera shortcuts whose Shortcut equals sc ignoring case and
				// that are active for the aircraft, sorted by MouseAction's own ordering. Union
				// drops duplicates.
				var ord =
					from nd in CmdList.Union(EQcamera.EnumShortcuts()) where string.Compare(nd.Shortcut, sc, true) == 0 && nd.IsActiveForAircraft() orderby nd
					select nd;

				object cn = tvEvents.SelectedNode != null ? tvEvents.SelectedNode.Tag : null;
				foreach (MouseAction nd in ord)
				{
					ListViewItem li = new ListViewItem(nd.Name);
					li.ToolTipText = nd.ToolTip;
					li.Tag = nd;
					// An entry that conflicts with one already listed is drawn in InactiveFont.
					foreach (ListViewItem lo in lvDupes.Items)
						if (nd.IsConflictWith(lo.Tag as MouseAction))
						{
							li.Font = InactiveFont;
							break;
						}

					if (nd.EQCameraFile != null) li.ForeColor = Color.Blue;
					else if (nd.XmlCommand != null) li.ForeColor = Color.Green;

					lvDupes.Items.Add(li);
					if (cn == nd) li.Selected = true;
				}
				// An empty list hides the usage panel.
				if (lvDupes.Items.Count == 0)
				{
					splitTree.Panel2Collapsed = true;
					return;
				}
				// Row height is taken from the Y position of the first item, which assumes a
				// header row above it; the extra row leaves room for the header.
				int lvh = (lvDupes.Items.Count + 1) * lvDupes.Items[0].Position.Y + SystemInformation.HorizontalScrollBarHeight;
				splitTree.SplitterDistance = splitTree.ClientSize.Height - lvh - splitTree.SplitterWidth;
				splitTree.Panel2Collapsed = false;
				tvEvents.SelectedNode.EnsureVisible();
			}
			catch (Exception ex) { Utils.Ex2Log(ex); }
			finally
			{
				lvDupes.EndUpdate();
			}
		}

		public void ShowShortcutUsage(string sc)
		{
			lvDupes.Tag = sc;
			FillDupeList();
		}

		private void lvDupes_Click(object sender, EventArgs e)
		{
			try
			{
				// With no row selected, SelectedItems[0] throws, and the error is only logged.
				MouseAction ma = lvDupes.SelectedItems[0].Tag as MouseAction;

				TreeNode tn =
				(
					from mn in tvEvents.Nodes.Cast<TreeNode>()
					from gn in mn.Nodes.Cast<TreeNode>()
					from cn in gn.Nodes.Cast<TreeNode>()
					from sn in cn.Nodes.Cast<TreeNode>() where sn.Tag == ma
					select sn
				).FirstOrDefault();

				if (tn == null) return;
				tvEvents.SelectedNode = tn;
				tn.Parent.EnsureVisible();
				tn.EnsureVisible();
			}
			catch (Exception ex) { Utils.Ex2Log(ex); }
		}

		private void lvDupes_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the only column as wide as the client area less two 3D borders.
			lvDupes.Columns[0].Width = lvDupes.ClientSize.Width - 2 * SystemInformation.Border3DSize.Width;
		}


	}
}

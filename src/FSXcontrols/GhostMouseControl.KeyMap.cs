/*
 * Builds a grid that shows which keyboard keys or joystick buttons are bound to mouse or camera
 * actions, links its cells to matching nodes in the events tree, and exports keyboard entries from
 * the command XML to a .cmc list file. FillKeyMap rebuilds the rows according to gridUsage.Tag: a
 * value containing ':' selects joystick mode, and any other value selects keyboard mode.
 * UsageCallBack sets that tag from live input, rebuilds the grid only when the mode changes, and
 * then selects the matching cell. TreeNodeBySelection keeps SelectedCell and SCNodes between
 * clicks, so repeated clicks on one cell step through its matches. The grid's key events are
 * swallowed, and DXIuse is switched on and off as the grid gains and loses focus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Xml.Linq;

namespace FSXcontrols
{
	public partial class GhostMouseControl : UserControl
	{
		#region NormalizeCmd, NormalizeKeys

		/// <summary>
		/// Title-cases each underscore-separated part and joins the parts, then pads the result
		/// with spaces to CmdLength; for example, "AXIS_ELEVATOR" with slew set becomes
		/// "AxisElevator_slew".
		/// </summary>
		string NormalizeCmd(string cmd, bool slew)
		{
			var s = "";
			var parts = cmd.ToLower().Split('_');
			foreach (var p in parts)
			{
				s += char.ToUpper(p[0]) + p.Substring(1);
			}
			if (slew)
				s += "_slew";
			return s.PadRight(CmdLength, ' ');
		}
		/// <summary>
		/// Only the body's use of fsk affects the result. CTRL, SHIFT and ALT are stripped in that
		/// order only, so "CTRL+SHIFT+A" gives "HOLD CTL SHF a ".
		/// </summary>
		string NormalizeKeys(string cmd, string fsk, bool DownUp)
		{
			var key = fsk;
			bool ks = false, kc = false, ka = false;
			if (key.StartsWith("CTRL+"))
			{
				kc = true;
				key = key.Substring(5);
			}
			if (key.StartsWith("SHIFT+"))
			{
				ks = true;
				key = key.Substring(6);
			}
			if (key.StartsWith("ALT+"))
			{
				ka = true;
				key = key.Substring(4);
			}
			var parts = key.Split('+');
			key = "";
			foreach (var p in parts)
			{
				// A single-character key is lowercased. A longer name is replaced by its xcch
				// column-1 entry, and a name not found in xcch is dropped.
				if (p.Length == 1)
				{
					key += p.ToLower() + " ";
					continue;
				}
				int i;
				for (i = 0; i < xcch.GetLength(0); i++)
				{
					if (xcch[i, 0] == p)
					{
						key += xcch[i, 1] + " ";
						break;
					}
				}
			}
			// A lone key gets the short modifier names, and a multi-part key gets the left-side
			// names LCTL, LSHF and LALT.
			if (parts.Length == 1)
				key = "HOLD " + (kc ? "CTL " : "") + (ks ? "SHF " : "") + (ka ? "ALT " : "") + key;
			else
				key = "HOLD " + (kc ? "LCTL " : "") + (ks ? "LSHF " : "") + (ka ? "LALT " : "") + key;
			return key;
		}
		#endregion

		#region Cell Usage Support

		/// <summary>
		/// Return a tree node for a button cell with at least one action associated with it
		/// </summary>
		TreeNode TreeNodeBySelection(DataGridViewCell cell)
		{
			// A repeat click on the same cell advances the existing enumerator. A new cell, or an
			// exhausted enumerator, rebuilds the match list from the start, so repeat clicks cycle
			// through the matches.
			if (cell != SelectedCell || SCNodes.MoveNext() == false)
			{
				SelectedCell = cell;
				List<string> shortcuts = new List<string>();
				// Column 0 holds the key name, so it has no actions.
				if (cell.ColumnIndex == 0)
				{
					return null;
				}
				else if (cell.ColumnIndex == 5)
				{
					// Column 5 keeps the full combined shortcuts in its Tag list, filled by
					// FillKeyMap.
					shortcuts.AddRange(((cell.Tag as List<string>) ?? new List<string>()).Distinct());
				}
				else
				{
					// Columns 1 to 4 map to no modifier, CTRL+, SHIFT+ and CTRL+SHIFT+, so column
					// 3 on row "A" searches for "SHIFT+A".
					shortcuts.Add(new[] { "", "CTRL+", "SHIFT+", "CTRL+SHIFT+", "" }[cell.ColumnIndex - 1] + cell.OwningRow.Cells[0].Value);
				}
				// enumerate the tree, return all nodes matching the current selection
				SCNodes = (from m in tvEvents.Nodes.Cast<TreeNode>()
						   from g in m.Nodes.Cast<TreeNode>()
						   from b in g.Nodes.Cast<TreeNode>()
						   from k in b.Nodes.Cast<TreeNode>()
						   from sc in shortcuts
						   where 0 == string.Compare(((MouseAction)k.Tag).Shortcut, sc, true)
						   orderby ((MouseAction)k.Tag)
						   select k).ToList().GetEnumerator();
				if (SCNodes.MoveNext() == false)
					return null;
			}
			return SCNodes.Current;
		}
		/// <summary>
		/// Create the table of button assignments
		/// </summary>
		private void FillKeyMap()
		{
			gridUsage.SuspendLayout();
			gridUsage.Rows.Clear();
			try
			{
				// A joystick tag has the form "joystick:N:button:", and parts[1] is the joystick
				// index N.
				var joy = gridUsage.Tag as string ?? "";
				IEnumerable<IGrouping<string, MouseAction>> shortcutGroups;
				if (joy.Contains(':'))
				{
					string[] parts = joy.Split(':');
					var joyIndex = int.Parse(parts[1]);
					var numButtons = DXInput.GetButtonCount(joyIndex);
					var prefix = "joystick:" + joyIndex + ":button:";
					for (var c = 0; c < numButtons; c++)
					{
						gridUsage.Rows.Add(new object[] { prefix + c });
					}
					// Groups are keyed by the lowercased full shortcut. Row lookup below compares
					// case-sensitively against the "joystick:N:button:c" row names.
					shortcutGroups = from ma in CmdList.Union(EQcamera.EnumShortcuts())
								     where ma.Shortcut.StartsWith(prefix) && ma.IsActiveForAircraft()
								     from key in new[] { ma.Shortcut.ToLower() }
								     select new { ma, key } into a
								     group a.ma by a.key into ag
								     select ag;
					// DX and Camera Commands
					stbStatus.Text = DXInput.GetJoystickName(joyIndex);
					// Joystick buttons carry no modifiers, so the CTRL, SHIFT, CTRL+SHIFT and
					// combination columns are hidden.
					for (var x = 2; x < 6; x++)
						gridUsage.Columns[x].Visible = false;
				}
				else
				{
					var keylist = new List<string>();
					for (int c = 'A'; c <= 'Z'; c++)
					{
						keylist.Add(new string((char)c, 1));
					}
					for (int c = '0'; c <= '9'; c++)
					{
						keylist.Add(new string((char)c, 1));
					}
					foreach (var d in DXInput.SpecialKeyList())
					{
						keylist.Add(d.ToUpper());
					}
					foreach (var key in keylist)
					{
						gridUsage.Rows.Add(new object[] { key });
					}
					// Each keyboard shortcut is split on '+', and the CTRL and SHIFT tokens are
					// dropped, so "CTRL+A" is grouped under row "A".
					shortcutGroups = from ma in CmdList.Union(EQcamera.EnumShortcuts())
								     where !ma.Shortcut.Contains(":") && ma.IsActiveForAircraft()
								     from key in ma.Shortcut.ToUpper().Split('+')
								     select new { ma, key } into a
								     where a.key != "CTRL" && a.key != "SHIFT"
								     group a.ma by a.key into ag
								     select ag;
					stbStatus.Text = "Keyboard";
					for (var x = 2; x < 6; x++)
						gridUsage.Columns[x].Visible = true;
				}

				foreach (var kbs in shortcutGroups)
				{
					var row = gridUsage.Rows.Cast<DataGridViewRow>().Where(m => m.Cells[0].Value as string == kbs.Key).FirstOrDefault();
					// Groups whose key has no grid row, such as ALT, are skipped.
					if (row == null)
						continue;
					foreach (var ma in kbs)
					{
						int column;
						var shortcut = ma.Shortcut.ToUpper();
						// Any '+' after the leading modifiers sends the action to column 5. For
						// example, "CTRL+SHIFT+A" goes to column 4, while "CTRL+ALT+A" goes to
						// column 5.
						if (shortcut.StartsWith("CTRL+SHIFT+"))
						{
							if (shortcut.IndexOf('+', 11) > 0)
								column = 5;
							else
								column = 4;
						}
						else if (shortcut.StartsWith("CTRL+"))
						{
							if (shortcut.IndexOf('+', 5) > 0)
								column = 5;
							else
								column = 2;
						}
						else if (shortcut.StartsWith("SHIFT+"))
						{
							if (shortcut.IndexOf('+', 6) > 0)
								column = 5;
							else
								column = 3;
						}
						else if (shortcut.IndexOf('+') > 0)
						{
							column = 5;
						}
						else
						{
							column = 1;
						}
						var cell = row.Cells[column];
						// The cell value counts the actions bound to that combination.
						cell.Value = ((cell.Value as int?) ?? 0) + 1;
						if (ma.XmlCommand == null)
							cell.Style = GMstyle;
						string tooltip = ma.Name == ma.ToolTip ? ma.Name : ma.Name + " : " + ma.ToolTip;
						// Column 5 records each full shortcut in the cell's Tag so that a click
						// can find every tree node behind the cell.
						if (column == 5)
						{
							tooltip = ma.Shortcut + " => " + tooltip;
							if (cell.Tag == null)
								cell.Tag = new List<string>();
							(cell.Tag as List<string>).Add(ma.Shortcut);
						}

						if (cell.ToolTipText == "")
							cell.ToolTipText = tooltip;
						else
							cell.ToolTipText += '\n' + tooltip;
					}
				}
			}
			finally
			{
				gridUsage.ResumeLayout(true);
			}
		}
		void UsageCallBack()
		{
			try
			{
				if (gridUsage.Tag == null)
					gridUsage.Tag = "";
				DataGridViewCell cell = null;
				// Get the button shortcut
				if (DXIuse.ButtonID >= 0)
				{
					var p = "joystick:" + DXIuse.JoystickID + ":button:";
					var sc = p + DXIuse.ButtonID;
					// The grid is rebuilt only when the input source changes, which keeps the
					// current layout for repeated presses.
					if (gridUsage.Tag as string != p)
					{
						gridUsage.Tag = p;
						FillKeyMap();
					}
					cell = (from row in gridUsage.Rows.Cast<DataGridViewRow>()
							where row.Cells[0].Value as string == sc
							select row.Cells[1]).FirstOrDefault();
				}
				else // Get the keyboard text
				{
					// Modifiers pick the column the same way FillKeyMap does; for example,
					// "CTRL+SHIFT+A" gives column 4 and key "A".
					var sc = DXIuse.ToString().ToUpper();
					if (gridUsage.Tag as string != "K")
					{
						gridUsage.Tag = "K";
						FillKeyMap();
					}
					int c = 1;
					if (sc.StartsWith("CTRL+SHIFT"))
					{
						c = 4;
						sc = sc.Substring(11);
					}
					else if (sc.StartsWith("CTRL"))
					{
						c = 2;
						sc = sc.Substring(5);
					}
					else if (sc.StartsWith("SHIFT"))
					{
						c = 3;
						sc = sc.Substring(6);
					}
					// A remaining '+' means a combination, so column 5 is used with the first
					// token that is not ALT; for example, "ALT+F" selects row "F".
					if (sc.Contains('+'))
					{
						c = 5;
						var k = sc.Split('+');
						sc = k.Where(kc => kc != "ALT").FirstOrDefault();
					}
					cell = (from row in gridUsage.Rows.Cast<DataGridViewRow>()
							where row.Cells[0].Value as string == sc
							select row.Cells[c]).FirstOrDefault();
				}
				if (cell != null)
					gridUsage.CurrentCell = cell;
			}
			finally
			{
				// DXIuse is switched back on after every callback, even if the lookup throws.
				if (DXIuse.Active == false)
					DXIuse.Active = true;
			}
		}
		#endregion

		private void gridUsage_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// A click on the header row or the key-name column clears SelectedCell, so the next
			// cell click starts a fresh search.
			if (e.RowIndex >= 0 && e.ColumnIndex > 0)
			{
				var node = TreeNodeBySelection(gridUsage.Rows[e.RowIndex].Cells[e.ColumnIndex]);
				if (node != null)
				{
					tvEvents.SelectedNode = node;
					// The parent is scrolled into view first, which expands the path down to the
					// node.
					node.Parent.EnsureVisible();
					node.EnsureVisible();
				}
			}
			else
				SelectedCell = null;
		}
		private void gridUsage_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = true;
		}
		private void gridUsage_KeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = true;
		}
		private void gridUsage_KeyUp(object sender, KeyEventArgs e)
		{
			e.Handled = true;
		}
		private void gridUsage_MouseEnter(object sender, EventArgs e)
		{
			gridUsage.Focus();
		}
		private void gridUsage_MouseLeave(object sender, EventArgs e)
		{
			SelectedCell = null;
			tpgKeyMap.Focus();
		}
		private void gridUsage_Enter(object sender, EventArgs e)
		{
			try
			{
				DXIuse.Active = true;
			}
			catch (Exception x) { Utils.Ex2Log(x); }
		}
		private void gridUsage_Leave(object sender, EventArgs e)
		{
			if (DXIuse != null)
				DXIuse.Active = false;
		}
		private void gridUsage_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// A count of exactly 1 is shown as "+"; higher counts keep their number.
			if (e.ColumnIndex > 0 && (e.Value as int?) == 1)
			{
				e.Value = "+";
				e.FormattingApplied = true;
			}
		}
		private void gridUsage_Resize(object sender, EventArgs e)
		{
			var scc = gridUsage.CurrentCell;
			// Clearing CurrentCell and assigning it again makes the grid scroll the selected cell
			// back into view after the size change.
			gridUsage.CurrentCell = null;
			gridUsage.CurrentCell = scc;
		}
		private void GetCmdFromTree()
		{
			if (tabUtilities.SelectedTab != tpgCommand)
				return;
			try
			{
				var node = tvEvents.SelectedNode;
				// Only level-2 nodes and level-3 nodes act; a level-3 node is resolved to its
				// level-2 parent.
				if (node == null || node.Level < 2)
					return;
				if (node.Level == 3)
					node = node.Parent;
				if (((MouseBox)node.Tag).GH.Ordinal != -2)
					return;
				// A level-2 selection sends the command with 0, and a level-3 selection sends the
				// parent's text with the udParameter value.
				if (tvEvents.SelectedNode.Level == 2)
				{
					SimConnectControl.SetCommand(node.Text, 0);
				}
				else
				{
					SimConnectControl.SetCommand(node.Text, udParameter.Value);
				}
			}
			catch (Exception x) { Utils.Ex2Log(x); }
		}
		public void CreateCMCfile()
		{
			try
			{
				SaveFileDialog sfd = new SaveFileDialog();

				sfd.Filter = "CH command files|*.cmc";
				sfd.Title = "Generate CHProducts Command List File";
				sfd.DefaultExt = "cmc";
				sfd.InitialDirectory = Utils.EQmodule.GetString("FSXcontrols", "CMCpath", @"C:\");
				sfd.FileName = "FSX.cmc";

				if (System.Windows.Forms.DialogResult.Cancel == sfd.ShowDialog())
					return;
				// The chosen folder is stored as the next starting directory only when it differs
				// from this dialog's starting directory.
				if (sfd.InitialDirectory != Path.GetDirectoryName(sfd.FileName))
					Utils.EQmodule.SetString("FSXcontrols", "CMCpath", Path.GetDirectoryName(sfd.FileName));

				// Each normalized command name forms one group, and only the first key string of
				// each group is written, tab-separated, in name order. The "_slew" suffix comes
				// from the parent's Name containing "SLEW".
				var seq = from el in XCommands.Root.Elements().Elements("Entry")
						  where el.Element("Key") != null					// Must be a keyboard event
						  where el.Element("Down") != null					// Must have a Down Action
						  group NormalizeKeys(el.Element("Down").Value, el.Element("Key").Value, el.Element("Up") != null)
						  by NormalizeCmd(el.Element("Down").Value, el.Parent.Element("Name").Value.Contains("SLEW")) into g
						  orderby g.Key
						  select g;

				using (StreamWriter sw = new StreamWriter(sfd.OpenFile()))
					foreach (var p in seq)
					{
						sw.WriteLine(p.Key + '\t' + p.First());
					}

			}
			catch (Exception x)
			{
				Utils.Ex2Log(x);
				MessageBox.Show("Error creating command list file", "File save error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Return and Escape trigger accept and cancel only while neither DXI nor DXIuse is
			// active; otherwise the keys fall through to the base handling.
			if (bnAccept.Enabled && !(DXI.Active || DXIuse.Active))
			{
				if (keyData == Keys.Return)
				{
					bnAccept_Click(null, null);
					return true;
				}
				if (keyData == Keys.Escape)
				{
					bnCancel_Click(null, null);
					return true;
				}
			}
			// Call the base class
			return base.ProcessDialogKey(keyData);
		}

		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit dispose, not during
			// finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Handles the events of a control that assigns input codes (keyboard, joystick, mouse or '@' FSX
 * events) to gauge mouse boxes, shown in a four-level tree: module (0), gauge header (1), mouse
 * box (2) and mouse action (3). Selecting a node refills the form while FormFilling is raised, and
 * the change handlers set MAChanged only when FormFilling is at or below zero, so filling never
 * counts as an edit. Accept creates or updates a MouseAction and its tree nodes, colours the
 * branch with UnsavedColor and calls ConfigChanged; Delete and Revert remove actions. DXI captures
 * input and reports it through DXCallback into tbEvent. The context menus write blacklist and user
 * image entries through Utils.EQmodule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using IniFiles;
using FSXcontrols;

namespace FSXcontrols
{
    /// <summary>
    /// UserControl for editing commands for tracking mouse actions on gauges
    /// </summary>
    public partial class GhostMouseControl : UserControl
	{
		#region Tree
		/// <summary>
		/// Show tooltip of the mouse box under cursor
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pbBoxes_MouseMove(object sender, MouseEventArgs e)
		{
			// FindLastIndex returns the last matching box in the array, so it wins where boxes
			// overlap; only boxes with a tooltip count, all four edges are inclusive, and -1 means
			// no box.
			int mbox = Array.FindLastIndex(Boxes, b => b.tooltip != null && b.x <= e.X && b.y <= e.Y && b.x + b.w >= e.X && b.y + b.h >= e.Y);
			// The tooltip is set only when the box under the cursor changes, not on every move.
			if (mbox != MouseBoxUnderCursor)
			{
				if (mbox >= 0)
				{
					BoxToolTip.SetToolTip(pbBoxes, Boxes[mbox].tooltip);
				}
				else
				{
					BoxToolTip.SetToolTip(pbBoxes, null);
				}
			}
			MouseBoxUnderCursor = mbox;
		}
		/// <summary>
		/// Prevent selecting another node when command is modified and not saved
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// A true result from AcceptCommandChanges cancels the selection change, so the current
			// node stays selected.
			e.Cancel = AcceptCommandChanges(true);
		}
		/// <summary>
		/// Fill controls when another node is selected in treeview
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The counter is raised so handlers fired by filling controls do not set MAChanged;
			// finally lowers it again even when an exception is logged.
			this.FormFilling++;
			try
			{
				// Defaults for root nodes: a Dll gauge with no background, replaced below once the
				// header is known.
				this.GaugeType = GaugeTypes.Dll;
				this.Background = null;

				if (e.Node.Level > 0)
				{
					TreeNode tn = e.Node;
					while (tn.Level > 1) tn = tn.Parent;
					if (((GaugeHeader)tn.Tag).Ordinal == -2)
					{
						// Ordinal -2 marks the built-in headers: the " FSX" commands, else the
						// scripts.
						this.GaugeType = tn.Parent.Text == " FSX" ? GaugeTypes.FSX : GaugeTypes.Script;
					}
					else if (((GaugeHeader)tn.Tag).Ordinal == -1)
					{
						this.GaugeType = GaugeTypes.IMC;
					}
					else
					{
						this.Background = ((GaugeHeader)tn.Tag).BGimage;
						// Black pixels of the header's image become transparent.
						if (this.Background != null) this.Background.MakeTransparent(Color.Black);

						int count = ((GaugeHeader)tn.Tag).MouseRects.Length;
						// The box array is reused when the count matches and rebuilt only when it
						// differs; the resize handler is then run directly because selecting a
						// node raises no resize.
						if (this.Boxes == null || this.Boxes.Length != count)
						{
							this.Boxes = new DrawBox[count];
						}
						pbBoxes_Resize(sender, e);
					}
					#region Script Editor
					GaugeHeader gh = ((GaugeHeader)tn.Tag);
					// The script panel shows only for a -2 header whose first mouse rect has
					// Ordinal 0, which assumes such a header has at least one rect. Panel2
					// collapses for negative ordinals except that case: -1 (IMC) collapses and Dll
					// headers (ordinal 0 or more) keep it. Short-circuiting means MouseRects[0] is
					// read only for -2 headers.
					pnlModelScripts.Visible = gh.Ordinal == -2 && gh.MouseRects[0].Ordinal == 0;
					splitTools.Panel2Collapsed = gh.Ordinal < 0 && (gh.Ordinal != -2 || gh.MouseRects[0].Ordinal != 0);
					// An XML module overrides any type chosen above, opens the script tab and
					// clears the box selection.
					if (((GaugeHeader)tn.Tag).GM.IsXML)
					{
						this.GaugeType = GaugeTypes.XML;
						tabUtilities.SelectTab(tpgScript);
						SelectedBox = -1;
					}
					#endregion
				}
				else
				{
					splitTools.Panel2Collapsed = true;
				}
				#region Key Accelerator
				if (e.Node.Level != 3)
				{
					// Levels 0 to 2 get an empty form; action nodes are filled further down with
					// their own MouseAction.
					this.FillForm(null);
				}
				#endregion
				#region Mouse Box
				if (e.Node.Level == 2)
				{
					// Selecting a box stops any running capture; the box is found by reference,
					// and IndexOf gives -1 when it is not in the header.
					this.DXI.Active = false;
					MouseBox mb = (MouseBox)e.Node.Tag;
					this.SelectedBox = Array.IndexOf(mb.GH.MouseRects, mb);
					if (this.SelectedBox >= 0)
					{
						this.tbEvent.Enabled = true;
					}
					else
					{
						this.SelectedBox = -1;
					}
				}

				#endregion Mouse Box
				// Above level 2 all three group boxes are hidden. Otherwise, for example: Dll
				// shows only mouse events, XML shows options and mouse events, FSX and IMC show
				// options and the aircraft filter, and Script shows all three.
				if (tvEvents.SelectedNode == null || tvEvents.SelectedNode.Level < 2)
				{
					this.gbOptions.Visible = this.gbACFilter.Visible = this.gbMouseEvents.Visible = false;
				}
				else
				{
					gbOptions.Visible = GaugeType != GaugeTypes.Dll;
					gbACFilter.Visible = GaugeType != GaugeTypes.Dll && GaugeType != GaugeTypes.XML;
					gbMouseEvents.Visible = GaugeType != GaugeTypes.FSX && GaugeType != GaugeTypes.IMC;
				}
				// The groups can be edited only on an action node.
				gbACFilter.Enabled = gbMouseEvents.Enabled = gbOptions.Enabled = gbRepeat.Enabled = tvEvents.SelectedNode.Level == 3;
				// Versions below 2 never allow the aircraft filter.
				if (Utils.FSXVersion < 2)
				{
					gbACFilter.Enabled = false;
				}

				// The duplicate list is cleared on every selection and refilled only for an action
				// whose box is found.
				lvDupes.Items.Clear();
				if (e.Node.Level == 3)
				{
					MouseAction ma = (MouseAction)e.Node.Tag;
					this.FillForm(ma);
					// CommandChanged syncs enabled states to the loaded text; FormFilling is
					// raised, so it does not set MAChanged, and it returns at once while DXI is
					// active.
					this.CommandChanged(sender, e);
					// The action's box is matched by Ordinal here, not by reference as for box
					// nodes.
					int mbn = Array.FindIndex(ma.MB.GH.MouseRects, mr => ma.MB.Ordinal == mr.Ordinal);
					if (mbn >= 0)
					{
						this.SelectedBox = mbn;
						// The shortcut is stored in the list's Tag before FillDupeList runs.
						lvDupes.Tag = ma.Shortcut;
						this.FillDupeList();
					}
				}
				else if (e.Node.Level < 2)
				{
					this.SelectedBox = -1;
				}
				this.bnDelete.Enabled = e.Node.Level == 3;
				// Only Dll and XML gauges draw boxes on the picture, so only they are redrawn.
				if (this.GaugeType == GaugeTypes.Dll || this.GaugeType == GaugeTypes.XML) this.pbBoxes.Refresh();
				this.GetCmdFromTree();
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
			finally
			{
				this.FormFilling--;
			}
		}
		/// <summary>
		/// React to all mouse clicks on node
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Every click, right clicks included, selects its node, so menus act on the clicked
			// node.
			tvEvents.SelectedNode = e.Node;
		}
		/// <summary>
		/// A right press selects its node before the node's menu opens (Mono opens it before NodeMouseClick)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_MouseDown(object sender, MouseEventArgs e)
		{
			// GetNodeAt returns null over empty space, which leaves the selection unchanged.
			TreeNode tn = tvEvents.GetNodeAt(e.Location);
			if (e.Button == MouseButtons.Right && tn != null) tvEvents.SelectedNode = tn;
		}
		/// <summary>
		/// Focus to event assignment text box after double click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode tn = e.Node;
			// Only a box node with no actions starts capture on double click; focusing tbEvent
			// runs its Enter handler, which clears the text.
			if (tn != null && tn.Level == 2 && tn.Nodes.Count == 0)
			{
				tbEvent.Focus();
				AirGroupByFilter();
				DXI.Active = true;
			}
		}
		/// <summary>
		/// Delete selected mouse event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_KeyDown(object sender, KeyEventArgs e)
		{
			TreeNode tn;

			switch (e.KeyCode)
			{
				case Keys.Delete:
					tn = tvEvents.SelectedNode;
					// Delete acts only on action nodes; the key is marked handled whether the user
					// confirms or cancels.
					if (tn != null && tn.Level == 3)
					{
						if (MessageBox.Show("Delete assignment for " + tn.Parent.Text, "Delete confirmation",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.OK)
						{
							// bnDelete_Click does not use its arguments, so nulls are passed.
							bnDelete_Click(null, null);
						}
						e.Handled = true;
					}
					break;
			}
		}
		/// <summary>
		/// Expand all nodes under precli expanded node 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvEvents_AfterExpand(object sender, TreeViewEventArgs e)
		{
			// Auto-expands Dll gauge headers (ordinal 0 or more) and the " Scripts" module root;
			// the module name includes the leading space.
			if (e.Node.Level == 1 && (e.Node.Tag as GaugeHeader).Ordinal >= 0)
			{
				e.Node.ExpandAll();
			}
			else if (e.Node.Level == 0 && (e.Node.Tag as GaugeModule).ModuleName == " Scripts")
			{
				e.Node.ExpandAll();
			}
		}
		/// <summary>
		/// Collapse all notes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnCollapse_Click(object sender, EventArgs e)
		{
			tvEvents.CollapseAll();
		}


		#endregion Tree

		#region Commands
		/// <summary>
		/// Accept button is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bnAccept_Click(object sender, EventArgs e)
		{
			try
			{
				// Accept is disabled first so it stays off after an early return or exception; its
				// EnabledChanged handler disables Cancel too.
				bnAccept.Enabled = false;
				if (tvEvents.SelectedNode == null) return;
				TreeNode tn = tvEvents.SelectedNode;
				MouseAction val;
				// A new action is added from a box node, or from a header node of a Dll or XML
				// gauge, where the box comes from SelectedBox as picked on the picture.
				if (tn.Level == 2 || (tn.Level == 1 && (GaugeType == GaugeTypes.Dll || GaugeType == GaugeTypes.XML)))
				{
					if (tn.Level == 2) tn = tn.Parent;
					// SelectedBox must be a valid index; -1 throws, and the catch below logs it.
					MouseBox box = ((GaugeHeader)tn.Tag).MouseRects[SelectedBox];
					// The box node is looked up by reference and created when this is the box's
					// first action.
					TreeNode tnBox = tn.Nodes.Cast<TreeNode>().Where(tn1 => (MouseBox)tn1.Tag == box).FirstOrDefault();
					if (tnBox == null)
					{
						tnBox = new TreeNode(box.Name);
						tnBox.Tag = box;
						tnBox.ToolTipText = box.ToolTip;
						tn.Nodes.Add(tnBox);
					}
					val = new MouseAction();
					this.SetMouseAction(box, val);
					box.Add(val);
					TreeNode tnAssgn = new TreeNode(val.ToString());
					tnAssgn.Tag = val;
					tnAssgn.ToolTipText = val.ToolTip;
					tnBox.Nodes.Add(tnAssgn);
					// Module, header, box and new action nodes all get UnsavedColor until saved.
					tn.Parent.ForeColor = tn.ForeColor = tnBox.ForeColor = tnAssgn.ForeColor = UnsavedColor;
					tn.NodeFont = tn.Parent.NodeFont = tnBox.NodeFont = AssignedTreeFont;
					// Selecting the new node fires AfterSelect, which refills the form from the
					// stored action.
					tvEvents.SelectedNode = tnAssgn;
				}
				else if (tn.Level == 3)
				{
					// An action node is edited in place, and all four levels of its branch are
					// coloured.
					val = (MouseAction)tn.Tag;
					this.SetMouseAction(val.MB, val);
					tn.Text = val.ToString();
					tn.Parent.Parent.Parent.ForeColor = tn.Parent.Parent.ForeColor = tn.Parent.ForeColor = tn.ForeColor = UnsavedColor;
				}
				else return;

				#region Handle ScriptEditor
				// The editor's script is committed only when the text box still matches it.
				if (ScriptEdit != null && tbScript.Text == ScriptEdit.Script) ScriptEdit.CommitScript();
				// A script gauge rebuilds its script tree for a new action, or when the action's
				// script differs from its parent node's text.
				if (this.GaugeType == GaugeTypes.Script && (tn.Level != 3 || tn.Parent.Text != val.Script))
				{
					FillScriptTree(val);
				}
				#endregion
				this.ConfigChanged();
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		/// <summary>
		/// Clearing and then restoring the selection forces AfterSelect, which reloads the stored
		/// values and drops edits, because setting the same node again raises no events.
		/// </summary>
		private void bnCancel_Click(object sender, EventArgs e)
		{
			bnAccept.Enabled = false;
			TreeNode tn = tvEvents.SelectedNode;
			if (tvEvents.SelectedNode != null)
			{
				tvEvents.SelectedNode = null;
				tvEvents.SelectedNode = tn;
			}
		}
		/// <summary>
		/// Cancel is available exactly when Accept is.
		/// </summary>
		private void bnAccept_EnabledChanged(object sender, EventArgs e)
		{
			bnCancel.Enabled = bnAccept.Enabled;
		}
		/// <summary>
		/// Delete User Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void bnDelete_Click(object sender, EventArgs e)
		{
			try
			{
				bnAccept.Enabled = false;
				TreeNode tn = tvEvents.SelectedNode;
				// Only action nodes can be deleted; other levels return with nothing changed.
				if (tn.Level != 3) return;
				MouseAction val = (MouseAction)tn.Tag;
				DeleteAssignment(val);
				val.MB.Remove(val);

				// The box node is selected before the action node is removed, so the selection
				// lands on a node that still exists.
				tvEvents.SelectedNode = tn.Parent;
				tn.Remove();
				tn = tvEvents.SelectedNode;	// assured to be a valid node
				// Box, header and module nodes are marked unsaved.
				tn.Parent.Parent.ForeColor = tn.Parent.ForeColor = tn.ForeColor = UnsavedColor;
				this.ConfigChanged();
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		private void bnRevert_Click(object sender, EventArgs e)
		{
			try
			{
				// Every action is detached from its box and every box is cleared before the
				// configuration is read again.
				foreach (GaugeModule gm in GaugeModule.Gauges)
				{
					foreach (GaugeHeader gh in gm.GaugeHeaders)
					{
						foreach (MouseBox mb in gh.MouseRects)
						{
							if (mb.Actions != null)
							{
								foreach (MouseAction ma in mb.Actions)
								{
									ma.MB = null;
								}
								mb.Clear();
							}
						}
					}
				}
				ReadConfig(null);
				FillACGroups();
				RefreshTree();
				// Turning Save off also turns Revert off through bnSave_EnabledChanged.
				bnSave.Enabled = false;
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		private void bnSave_EnabledChanged(object sender, EventArgs e)
		{
			bnRevert.Enabled = bnSave.Enabled;
		}
		#endregion Commands
		#region Event
		/// <summary>
		/// Event to fired from DXInput when it creates new event code for assignment
		/// </summary>
		public void DXCallback()
		{
			string txt = DXI.ToString();
			if (txt.StartsWith("mouse:"))
			{
				// Index 6 is just past "mouse:", so "mouse::button:1" becomes "mouse:yoke:button:1".
				// Captured mouse input defaults to yoke mode, so the look box is cleared.
				txt = txt.Insert(6, "yoke");
				cbMouseLook.Checked = false;
			}
			tbEvent.Text = txt;
			// State is updated and Accept enabled only once capture has ended with a non-empty
			// code.
			if (!DXI.Active && tbEvent.Text.Length > 0)
			{
				this.CommandChanged(tbEvent, null);
				bnAccept.Enabled = true;
			}
		}
		/// <summary>
		/// Event to use to set input code
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbEvent_Enter(object sender, EventArgs e)
		{
			if (tbEvent.Enabled)
			{
				// The selected node is walked up to its module root.
				TreeNode tn = tvEvents.SelectedNode;
				while (tn.Level > 0) tn = tn.Parent;
				// The mouse hotspot appears only under the " FSX" root or roots whose text starts
				// with '<'; the root text must be non-empty.
				if (tn.Text == " FSX" || tn.Text[0] == '<')
				{
					this.pbMouseHotSpot.Visible = true;
				}
				this.tbEvent.Text = "";
				this.gridUsage.Enabled = false;
				// Capture starts with an empty text and the usage grid disabled; Leave undoes all
				// three.
				DXI.Active = true;
			}
		}
		/// <summary>
		/// Stop event assignment
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbEvent_Leave(object sender, EventArgs e)
		{
			this.DXI.Active = false;
			this.pbMouseHotSpot.Visible = false;
			this.gridUsage.Enabled = true;
		}
		private void tbEvent_Click(object sender, EventArgs e)
		{
			if (tbEvent.Enabled)
			{
				this.tbEvent.Text = "";
				// CommandChanged runs before capture restarts and returns at once while DXI is
				// still active.
				this.CommandChanged(tbEvent, null);
				DXI.Active = false;
				// Setting Active to false and then true restarts capture from a clean state.
				DXI.Active = true;
				bnAccept.Enabled = false;
			}
		}
		/// <summary>
		/// Empty function to remove ssetting text control text by keypress (like "r" for reverse control)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbEvent_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Marking every key press handled keeps typed characters out, so the text is set only
			// by code.
			e.Handled = true;
		}
		/// <summary>
		/// Show what device is selected for assignment
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbEvent_TextChanged(object sender, EventArgs e)
		{
			string txt = tbEvent.Text;
			// The empty case comes first, so txt[0] below is always valid.
			if (txt == "")
			{
				lbDevice.Text = "";
			}
			else if (txt.Contains(':'))
			{
				if (txt.StartsWith("joystick:"))
				{
					int ndev = 0;
					// The second field is the device number: "joystick:1:button:3" looks up
					// joystick 1; a non-numeric field clears the label.
					if (int.TryParse(txt.Split(':')[1], out ndev))
						lbDevice.Text = DXInput.GetJoystickName(ndev);
					else 
						lbDevice.Text = "";
				}
				else
				{
					// Any other code with a colon is taken to be a mouse code.
					lbDevice.Text = "Mouse";
				}
			}
			else if (txt[0] == '@')
			{
				// Codes from the event picker start with '@'.
				lbDevice.Text = "FSX event";
			}
			else
			{
				lbDevice.Text = "Keyboard";
			}
			CheckForXmlCmdConflict();
		}
		private void tbEvent_EnabledChanged(object sender, EventArgs e)
		{
			lEvent.Enabled = tbEvent.Enabled;
			// The event picker button stays off for FSX gauges, matching PickEvent_EventSelected,
			// which rejects them.
			bnEvent.Enabled = tbEvent.Enabled && GaugeType != GaugeTypes.FSX;
		}
		private void pbMouseHotSpot_MouseEnter(object sender, EventArgs e)
		{
			// DXI checks the mouse only while the cursor is over the hotspot.
			DXI.CheckMouse = true;
		}

		private void pbMouseHotSpot_MouseLeave(object sender, EventArgs e)
		{
			DXI.CheckMouse = false;
		}
		#endregion Event
		#region Context Menu
		private void ModuleMenu_Opened(object sender, EventArgs e)
		{
			// The menu item shows as checked when the module node has the dump background colour.
			mnLoadDump.Checked = tvEvents.SelectedNode.BackColor == FromDumpColor;
		}
		private void LoadDump_Click(object sender, EventArgs e)
		{
			try
			{
				// The key is the module node's text.
				string key = tvEvents.SelectedNode.Text;
				if (mnLoadDump.Checked)
				{
					if (DialogResult.Yes == MessageBox.Show("Removing gauge module from blacklist may cause FSXControls fail to load gauge information. Continue?", 
						"Removing gauge module from black list", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
					{
						// A null value removes the module from the Blacklist section.
						Utils.EQmodule.SetString("Blacklist", key, null);
						tvEvents.SelectedNode.BackColor = tvEvents.BackColor;
					}
				}
				else
				{
					IniFile dumpList = new IniFile(Utils.FSXConfigPath + "GaugeDump/GaugeDump.cfg");
					// If a dump section already exists, in the dump file or in EQmodule, the
					// module is set to "Y"; otherwise "N" is written and a dump is awaited. Both
					// cases colour the node.
					if (dumpList.GetSection(key).Length > 0 || Utils.EQmodule.GetSection(key).Length > 0)
					{
						Utils.EQmodule.SetString("Blacklist", key, "Y");
						MessageBox.Show("The changes will be in effect next time FSXcontrols starts", "Change settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						Utils.EQmodule.SetString("Blacklist", key, "N");
						MessageBox.Show("Dump of the gauge module will be created when you load in FSX an aircraft that use any gauge from the module", 
							"Gauge module dump not exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					tvEvents.SelectedNode.BackColor = FromDumpColor;
				}
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		private void RequestDump_Click(object sender, EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.CheckFileExists = true;
			fd.Multiselect = true;
			fd.Filter = "Gauge files|*.gau;*.dll";
			fd.Title = "Select files for dump request";
			fd.InitialDirectory = Utils.FSXSetupPath + "Gauges";
			if (DialogResult.Cancel == fd.ShowDialog())
			{
				return;
			}
			foreach (string dllPathName in fd.FileNames)
			{
				// The key is the file name without its directory.
				Utils.EQmodule.SetString("Blacklist", Path.GetFileName(dllPathName), "N");
			}
			MessageBox.Show("Dump of the gauge modules will be created when you load in FSX an aircraft that use any gauge from the modules.", 
				"Request for gauge modules dump is queued", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		private void GaugeMenu_Opening(object sender, CancelEventArgs e)
		{
			if (tvEvents.SelectedNode.Text == "<IMC>")
			{
				// The <IMC> header gets no gauge menu.
				e.Cancel = true;
			}
		}
		private void GaugeMenu_Opened(object sender, EventArgs e)
		{
			// Restoring the default image is possible only when a user image is set.
			mnDefaultImage.Enabled = ((GaugeHeader)tvEvents.SelectedNode.Tag).UserImage;
		}
		private void mnSetImage_Click(object sender, EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = "All images|*.jpg;*.bmp;*.gif;*.tif;*.jpeg;*.tiff";
			fd.InitialDirectory = Utils.FSXConfigPath + "GaugeDump/" + this.tvEvents.SelectedNode.Parent.Text;
			fd.Title = "Select image for use as gauge background";
			fd.CheckFileExists = true;
			if (DialogResult.OK != fd.ShowDialog())
			{
				return;
			}
			try
			{
				// The bitmap is built and disposed only to check that the file loads; a bad file
				// throws and is reported below.
				new Bitmap(fd.FileName).Dispose();
				GaugeHeader gh = (GaugeHeader)tvEvents.SelectedNode.Tag;
				Utils.EQmodule.SetString("UserImages." + tvEvents.SelectedNode.Parent.Text, gh.Ordinal.ToString(), fd.FileName);
				gh.UserImage = true;
				// AfterSelect is re-run to reload the header with the new image.
				tvEvents_AfterSelect(sender, new TreeViewEventArgs(tvEvents.SelectedNode));
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
				MessageBox.Show(ex.Message, "Image loading error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		private void mnDefaultImage_Click(object sender, EventArgs e)
		{
			GaugeHeader gh = (GaugeHeader)tvEvents.SelectedNode.Tag;
			// A null value removes the user image entry.
			Utils.EQmodule.SetString("UserImages." + tvEvents.SelectedNode.Parent.Text, gh.Ordinal.ToString(), null);
			gh.UserImage = false;
			tvEvents_AfterSelect(sender, new TreeViewEventArgs(tvEvents.SelectedNode));
		}
		/// <summary>
		/// linking from panel.cfg
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mnPanelImage_Click(object sender, EventArgs e)
		{
			GaugeModule gm = (GaugeModule)tvEvents.SelectedNode.Parent.Tag;
			GaugeHeader gh = (GaugeHeader)tvEvents.SelectedNode.Tag;
			// Gauge lines are matched on the lower-case "module!gauge" title.
			string dllTitle = (gm.Name + '!' + gh.Name).ToLower();

			// Every panel.cfg under SimObjects is searched, and the first usable match wins.
			string[] cfgList = Directory.GetFiles(Utils.FSXSetupPath + "SimObjects", "panel.cfg", SearchOption.AllDirectories);
			foreach (string filecfg in cfgList)
			{
				IniFile panelCfg = new IniFile(filecfg);
				string[] wins = panelCfg.GetSection("Window Titles");
				foreach (string win in wins)
				{
					// The first eight characters of each Window Titles entry are used as the
					// window section name.
					string[] winLines = panelCfg.GetSection(win.Substring(0, 8));
					foreach (string gaugeLine in winLines)
					{
						// Splitting on '=' and ',' turns "gauge00=Mod!G, 10,20,100,50" into
						// [gauge00, Mod!G, 10, 20, 100, 50]: title, x, y, then optional width and
						// height.
						string[] gparams = gaugeLine.Split('=',',');
						if (gparams.Length >= 4 && gparams[1].Trim().ToLower() == dllTitle)
						{
							try
							{
								// The file_1024 image is preferred, then file; a window with
								// neither is skipped.
								string bmpPath = panelCfg.GetString(win.Substring(0, 8), "file_1024", "");
								if (bmpPath == "") 
									bmpPath = panelCfg.GetString(win.Substring(0, 8), "file", "");
								if (bmpPath == "")
									continue;
								// The image path is relative to the panel.cfg folder, with
								// backslashes converted.
								bmpPath = Path.Combine(Path.GetDirectoryName(filecfg), bmpPath.Replace('\\', Path.DirectorySeparatorChar));

								int bgWidth;
								using (Bitmap bg = new Bitmap(bmpPath)) bgWidth = bg.Width;
								int winScaleMM = int.Parse(panelCfg.GetString(win.Substring(0, 8), "size_mm", "").Split(',')[0]);
								// Sizes are scaled from size_mm to the window image's pixel width,
								// or left as they are (ratio 1) with no background: size_mm 1024,
								// image width 2048 and gauge width 100 give dimX 200.
								int winScalePX = Background != null ? bgWidth : winScaleMM;
								int dimX = 0;
								if (gparams.Length > 4) dimX = int.Parse(gparams[4]) * (winScalePX) / (winScaleMM);
								else dimX = gh.sizeX * (winScalePX) / (winScaleMM);
								int dimY = 0;
								// Without a height, the background's aspect sets it; with no
								// background either, the line is skipped.
								if (gparams.Length > 5) dimY = int.Parse(gparams[5]) * (winScalePX) / (winScaleMM);
								else if (Background != null) dimY = dimX * Background.Height / Background.Width;
								else continue;

								{
									// The stored value is "path|x;y;w;h", plus the reference width
									// and height when needed: dimX 200 and dimY 100 with no
									// background append 512;256.
									if (Background == null)
										Utils.EQmodule.SetString("UserImages." + gm.ModuleName, gh.Ordinal.ToString(),
											bmpPath + '|' + gparams[2] + ';' + gparams[3] + ';' +
											dimX + ';' + dimY + ';' +
											512 + ';' + 512 * dimY / dimX);						// can't find a way in to extract dll original background dimensions, assuming 512 px as maximum width
									else if (dimX != Background.Width || dimY != Background.Height)
										Utils.EQmodule.SetString("UserImages." + gm.ModuleName, gh.Ordinal.ToString(),
											bmpPath + '|' + gparams[2] + ';' + gparams[3] + ';' + dimX + ';' + dimY + ';' + Background.Width + ';' + Background.Height);
									else
										Utils.EQmodule.SetString("UserImages." + gm.ModuleName, gh.Ordinal.ToString(),
											bmpPath + '|' + gparams[2] + ';' + gparams[3] + ';' + dimX + ';' + dimY);
								}
								// Parsing errors, including a zero size_mm or dimX in a division,
								// land in the catch and skip to the next line.
								gh.UserImage = true;
								tvEvents_AfterSelect(sender, new TreeViewEventArgs(tvEvents.SelectedNode));
								return;
							}
							catch (Exception) { continue; }
						}
					}
				}
			}
		}
		#endregion Context Menu

		#region Preferences
		private void cbFSXnative_CheckedChanged(object sender, EventArgs e)
		{
			// Native FSX commands allow only press or release, no script, categories, accelerator
			// or group.
			if (cbFSXnative.Checked)
			{
				gbCategory.Enabled = tbScript.Enabled = false;
				rbClick.Enabled = rbHold.Enabled = false;
				if (rbClick.Checked || rbHold.Checked)
				{
					rbPress.Checked = true;
				}
				cbRBAccelerator.Enabled = cbRBAccelerator.Checked = false;
				cbGroups.SelectedItem = null;
				tbScript.Text = "";
			}
			else
			{
				this.gbCategory.Enabled = tbScript.Enabled = true;
				rbClick.Enabled = rbHold.Enabled = true;
			}
			CheckForXmlCmdConflict();
			// Categories_Changed re-evaluates the craft panel and, outside filling, flags the
			// edit.
			Categories_Changed(sender, e);
		}
		private void cbMouseLook_CheckedChanged(object sender, EventArgs e)
		{
			if (tbEvent.Text.StartsWith("mouse:"))
			{
				string[] ed = tbEvent.Text.Split(':');
				// The second field switches the mode, so "mouse:yoke:button:1" becomes
				// "mouse:look:button:1".
				ed[1] = cbMouseLook.Checked ? "look" : "yoke";
				tbEvent.Text = string.Join(":", ed);
				if (FormFilling <= 0) MAChanged = true;
			}
		}
		private void udRepeat_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Only a focused spinner counts as a user edit; values set in code do not.
				if (udRepeat.Focused) MAChanged = true;

				// A negative value typed by the user is clamped to 0; negative values set from the
				// radio buttons are kept.
				if (udRepeat.Value < 0 && udRepeat.Focused) udRepeat.Value = 0;
				cbRBAccelerator.Enabled = udRepeat.Value > 0 && rbRight.Enabled && !cbFSXnative.Checked;
				// Negative values encode the trigger: -4 release, -3 hold, -2 click; -1, 0 and any
				// positive repeat count mean press.
				switch ((int)udRepeat.Value)
				{
					case -4:
						rbRelease.Checked = true;
						break;
					case -3:
						rbHold.Checked = true;
						break;
					case -2:
						rbClick.Checked = true;
						break;
					case -1:
					case 0:
					default:
						rbPress.Checked = true;
						break;
				}
				// The spinner is disabled while a negative mode code is held.
				udRepeat.Enabled = udRepeat.Value >= 0;
				CheckForXmlCmdConflict();
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		private void cbRBAccelerator_CheckedChanged(object sender, EventArgs e)
		{
			if(cbRBAccelerator.Focused) MAChanged = true;
		}
		private void CommandChanged(Object sender, EventArgs e)
		{
			// Nothing is updated while DXI is capturing.
			if (DXI.Active) return;
			try
			{
				String txt = tbEvent.Text;
				if (FormFilling <= 0) MAChanged = true;
				// The option groups are enabled only once a code is present.
				gbMouseEvents.Enabled = gbRepeat.Enabled = gbOptions.Enabled = gbACFilter.Enabled = txt.Length > 0;
				if (Utils.FSXVersion < 2)
				{
					gbACFilter.Enabled = false;
				}
				this.cbMouseLook.Enabled = txt.StartsWith("mouse:");
				cbMouseLook.Checked = txt.Contains(":look:");
				if (tbEvent.Text.StartsWith("@"))
				{
					rbPress.Checked = true;
					// '@' events allow only a single press; setting the value also runs
					// udRepeat_ValueChanged.
					udRepeat.Value = 0;
					gbRepeat.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}
		}
		private void Categories_Changed(object sender, EventArgs e)
		{
			if (FormFilling <= 0) MAChanged = true;
			// The craft checkboxes apply only when no group is chosen, which is SelectedIndex -1
			// or 0.
			pnCraftType.Enabled = cbGroups.SelectedIndex < 1;
			// "All" is checked only when all six types are checked and no group is chosen.
			cbAll.Checked = cbA_Piston.Checked && cbA_Turbo.Checked && cbA_Jet.Checked && 
				cbR_Piston.Checked && cbR_Turbo.Checked && cbA_Sail.Checked &&
				cbGroups.SelectedIndex < 1;
		}
		private void cbAll_Click(object sender, EventArgs e)
		{
			// Checking "All" sets every type and clears the group; unchecking it changes nothing
			// else.
			if (cbAll.Checked)
			{
				cbA_Piston.Checked = cbA_Turbo.Checked = cbA_Jet.Checked = true;
				cbR_Piston.Checked = cbR_Turbo.Checked = cbA_Sail.Checked = true;
				cbGroups.SelectedItem = null;
				this.Categories_Changed(sender, e);
			}
		}
		private void cbGroups_Format(object sender, ListControlConvertEventArgs e)
		{
			// Group items are KeyValuePair<int, string>, and their text is shown.
			e.Value = ((KeyValuePair<int, string>)e.ListItem).Value;
		}
		private void udParameter_ValueChanged(object sender, EventArgs e)
		{
			if (FormFilling <= 0) MAChanged = true;
		}
		#endregion Preferences
		#region Accelerator
		private void rbRepeat_Click(object sender, EventArgs e)
		{
			// Each radio button writes its mode code to udRepeat, whose handler maps it back.
			if (rbClick.Checked)
			{
				udRepeat.Value = -2;
			}
			else if (rbHold.Checked)
			{
				udRepeat.Value = -3;
			}
			else if (rbRelease.Checked)
			{
				udRepeat.Value = -4;
			}
			else
			{
				// Press moves focus to the spinner and turns a negative code into 0.
				udRepeat.Focus();
				if (udRepeat.Value < 0) udRepeat.Value = 0;
			}
			if (((Control)sender).Focused) MAChanged = true;
		}
		private void bnEvent_Click(object sender, EventArgs e)
		{
			try
			{
				// The picker window is created once and reused, so the handler is subscribed only
				// once.
				if (this.PeekEvent == null)
				{
					this.PeekEvent = new EventPeeker();
					PeekEvent.Owner = this.ParentForm;
					PeekEvent.StartPosition = FormStartPosition.Manual;
					PeekEvent.EventSelected += PickEvent_EventSelected;
				}
				// The picker covers the tools split area on screen, at the tree's width.
				Rectangle gRectPnl = splitTools.RectangleToScreen(splitTools.ClientRectangle);
				gRectPnl.Width = tvEvents.Width;
				PeekEvent.Bounds = gRectPnl;
				PeekEvent.Show();
			}
			catch (Exception ex)
			{
				Utils.Ex2Log(ex);
			}

		}
		private void PickEvent_EventSelected(object sender, StringEventArgs e)
		{
			if (e.Str.Length == 0)
			{
				return;
			}
			if (!tbEvent.Enabled || GaugeType == GaugeTypes.FSX)
			{
				tbEvent.Text = "";
				return;
			}
            // The '@' prefix makes tbEvent_TextChanged show "FSX event".
            tbEvent.Text = "@" + e.Str;
			MAChanged = true;
		}
		private void EditGroup_Modified(object sender, EventArgs e)
		{
			int keepKey = 0;
			bnSave.Enabled = true;
			// The chosen group's key is kept, or 0 when none or the first item is chosen.
			keepKey = cbGroups.SelectedIndex <= 0 ? 0 : ((KeyValuePair<int, string>)cbGroups.SelectedItem).Key;
			FillACGroups();
			foreach (var group in cbGroups.Items.OfType<KeyValuePair<int, string>>())
			{
				// The group with the same key is reselected; with key 0 the first item is
				// selected. If the group is gone, the loop ends and Categories_Changed runs.
				if (group.Key == keepKey || keepKey == 0)
				{
					cbGroups.SelectedItem = group;
					bnAccept.Enabled = tbEvent.Text != "";
					return;
				}
			}
			this.Categories_Changed(sender, e);
		}
		#endregion Accelerator

		#region Script Editor
		private void tbScript_TextChanged(object sender, EventArgs e)
		{
			if (tbScript.Text != "")
				ScriptEdit.Script = tbScript.Text;
			// Mouse events show when a script is set or the options group is hidden.
			this.gbMouseEvents.Visible = (tbScript.Text != "" || !gbOptions.Visible);
		}
		private void tbScript_EnabledChanged(object sender, EventArgs e)
		{
			lbScript.Enabled = bnClearScript.Enabled = tbScript.Enabled;
		}
		private void bnClearScript_Click(object sender, EventArgs e)
		{
			if (tbScript.Text != "")
			{
				tbScript.Text = "";
				// After clearing, Accept is enabled only if an event code is set.
				bnAccept.Enabled = tbEvent.Text != "";
			}
		}
		private void tbScript_Click(object sender, EventArgs e)
		{
			ScriptEdit.Script = tbScript.Text;
			tabUtilities.SelectTab(tpgScript);
			ScriptEdit.Focus();
		}
		private void ScriptEdit_AssignScript(object sender, EventArgs e)
		{
			if (tbScript.Text != ScriptEdit.Script)
			{
				// Text set from the editor enables both Accept and Save.
				tbScript.Text = ScriptEdit.Script;
				bnAccept.Enabled = true;
				bnSave.Enabled = true;
			}
		}
		private void ScriptEdit_ScriptChanged(object sender, EventArgs e)
		{
			// Accept is enabled only while the text box matches the editor and an event code is
			// set; Save is enabled either way.
			if (tbScript.Text == ScriptEdit.Script && tbEvent.Text != "")
			{
				bnAccept.Enabled = true;
			}
			bnSave.Enabled = true;
		}
		private void pnlModelScripts_VisibleChanged(object sender, EventArgs e)
		{
			// The model list is filled only once: the library entry first, then every model path.
			if (!ModelScriptsLoaded)
			{
				cbModelFile.Items.Add(new MDLitem("<< User's script library >>", 0));
				// Each item's number is the index just past the first separator after the setup
				// path plus "SimObjects\", so for "...SimObjects\Airplanes\C172\..." it points at
				// "C172".
				int mlen = Utils.FSXSetupPath.Length + "SimObjects\\".Length;
				foreach (var mdlpath in ConfigRoot.Models)
				{
					cbModelFile.Items.Add(new MDLitem(mdlpath, mdlpath.IndexOf(Path.DirectorySeparatorChar, mlen) + 1));
				}
				// The filter event is subscribed once, together with the one-time fill.
				Program.MainForm.AircraftFilterChanged += new EventHandler(MainForm_AircraftFilterChanged);
				ModelScriptsLoaded = true;
			}
			if (pnlModelScripts.Visible)
			{
				// When shown, the first aircraft file of the current filter is selected, or null
				// when there is none.
				SelectModel(Program.MainForm.AircraftFilter.AirFiles.FirstOrDefault());
			}
		}
		#endregion
    }
}

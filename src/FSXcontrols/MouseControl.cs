/*
 * Edits the mouse hotspot commands kept in the MouseControls section of EQmodule.cfg, matched
 * against the gauge modules in GaugeModule.Gauges. ReadConfig parses each line, attaches it to the
 * matching MouseBox and to the flat CmdList, and builds a three-level tree of module, gauge header
 * and command. Selecting a tree node or clicking a rectangle in the picture box goes through the
 * SelectedBox setter, which loads that box's or command's flags into the right-hand controls,
 * while DXInput captures the shortcut and reports it through DXCallback. Add, Delete and the
 * ordering buttons change boxes, CmdList and tree together and enable Save and Revert. Save writes
 * CmdList back in its current order and then reloads through Revert.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using IniFiles;

namespace FSXcontrols
{
  public partial class MouseControl : Form
  {
    /// <summary>
    /// Set on form Load; every lookup by module name, header ordinal and box ordinal walks this
    /// array.
    /// </summary>
    private GaugeModule[] Gauges;
    /// <summary>
    /// Shortcut capture; while Active it collects input and reports through DXCallback, and Add
    /// stays disabled.
    /// </summary>
    private DXInput DXI;

    public MouseControl()
    {
      // The controls must exist before DXInput is created, because its callback writes to
      // tbShortcut and the status label.
      InitializeComponent();
      DXI = new DXInput(DXCallback, this); 
    }

    /// <summary>
    /// Back colour that marks module nodes loaded from a dump; ModuleMenu_Opened reads the colour
    /// back to set the menu check, so the colour itself holds that state.
    /// </summary>
    private Color FromDumpColor = Color.Beige;
    // Background image for selected gauge head. Null if 
    // not exists, PictureBox will have just one color background.
    private Bitmap Background = null;
    // Area inside PictureBox for selected gauge head. Used
    // to determine offset and scaling.
    private Rectangle BitmapRect;
    // Mouse action rectangles for selected gauge head.
    private PixBox[] Boxes = new PixBox[] { };
    // Always contain all defined commands irrespective of
    // the selected gauge head. Used to check for duplicate
    // use of controls.
    private List<MouseAction> CmdList = new List<MouseAction>();

    //Indicating whitch bottun was used to select the active box
    private MouseButtons BoxButton;
    //index of the actve box
    private int curBox;
    /// <summary>
    /// Index into Boxes and into the selected header's MouseRects; -1 means no box. Setting it
    /// always clears the shortcut text and refills the check boxes and radio buttons, whose change
    /// events run AddEnabled.
    /// </summary>
    private int SelectedBox
    {
      get { return curBox; }
      set
      {
        try
        {
          curBox = value;
          tbShortcut.Text = "";
          TreeNode node = tvBoxes.SelectedNode;
          // A negative index or no selected node clears every event check box and radio button and
          // locks the mouse group.
          if (value < 0 || node == null)
          {
            cbLC.Checked = cbMC.Checked = cbRC.Checked = false;
            cbLR.Checked = cbMR.Checked = cbRR.Checked = false;
            cbDR.Checked = false;
            rbLeft.Checked = rbRight.Checked = rbMiddle.Checked = false;
            gbMouse.Enabled = false;
            return;
          }
          UInt32 flags;
          // If the node is an command, load it in to the controls of the right split panel
          if (node.Level == 2)
          {
            // A command node shows the buttons of its stored Action and its shortcut, read only;
            // the check boxes below still show the flags of the box it belongs to.
            flags = (UInt32)((MouseAction)node.Tag).Action;
            // Each radio button tests one two-bit mask, the same masks bnAdd_Click uses to build
            // Action.
            rbLeft.Checked = ((flags & 0x20020000) != 0);
            rbMiddle.Checked = ((flags & 0x40040000) != 0);
            rbRight.Checked = ((flags & 0x80080000) != 0);
            tbShortcut.Text = ((MouseAction)node.Tag).Shortcut;
            gbMouse.Enabled = false;
            // Modifier keys are the same with the box, so get them
            flags = (UInt32)((GaugeHeader)node.Parent.Tag).MouseRects[value].Flags;
          }
          else
          {
            flags = (UInt32)((GaugeHeader)node.Tag).MouseRects[value].Flags;
            // Load events able to trigger from the box in the the controls of the right split panel
            rbLeft.Checked = rbMiddle.Checked = rbRight.Checked = false;
            // Folds the lower bit of each mask into the top three bits, so either bit counts: for
            // flags 0x00020000, flags << 12 is 0x20000000, and ev is 0x20000000, the same as for
            // flags 0x20000000 itself.
            UInt32 ev = (flags | (flags << 12)) & 0xE0000000;
            rbLeft.Enabled = (ev & (uint)MouseFlags.Lclk) != 0;
            rbMiddle.Enabled = (ev & (uint)MouseFlags.Mclk) != 0;
            rbRight.Enabled = (ev & (uint)MouseFlags.Rclk) != 0;
            // Preselects the radio button for the mouse button used to click the box, if the box
            // accepts it; pbBoxes_MouseClick sets BoxButton before this setter runs.
            rbLeft.Checked = (ev & (uint)MouseFlags.Lclk) != 0 && BoxButton == MouseButtons.Left;
            rbMiddle.Checked = (ev & (uint)MouseFlags.Mclk) != 0 && BoxButton == MouseButtons.Middle;
            rbRight.Checked = (ev & (uint)MouseFlags.Rclk) != 0 && BoxButton == MouseButtons.Right;
            // For a box, repeat starts at 1 when the box has the Drpt flag and at 0 otherwise.
            udRepeat.Value = (flags & (uint)MouseFlags.Drpt) != 0 ? 1 : 0;
            cbRBAccelerator.Checked = false;
            gbMouse.Enabled = true;
          }
          //Load common event data into the controls of the right split panel
          cbLC.Checked = ((flags & (uint)MouseFlags.Lclk) != 0);
          cbMC.Checked = ((flags & (uint)MouseFlags.Mclk) != 0);
          cbRC.Checked = ((flags & (uint)MouseFlags.Rclk) != 0);
          cbLR.Checked = ((flags & (uint)MouseFlags.Lrel) != 0);
          cbMR.Checked = ((flags & (uint)MouseFlags.Mrel) != 0);
          cbRR.Checked = ((flags & (uint)MouseFlags.Rrel) != 0);
          cbDR.Checked = ((flags & (uint)MouseFlags.Drpt) != 0);
        }
        catch (Exception e) { Utils.Ex2Log(e); }       
      }
    }

    // load MouseControls from the EQmodule.cfg 
    // search the gauge the command belongs to
    // build an internal Mousecommand table
    private void ReadConfig()
    {
      try
      {
        // Commands already attached to boxes are not removed here; bnRevert_Click empties the
        // boxes before calling this.
        CmdList.Clear();
        //Read the cfg file
        IniFile ini = new IniFile(Utils.FSXConfigPath + "EQmodule.cfg");
        ini.BufferSize = 0x8000;
        string[] cmds = ini.GetSection("MouseControls");

        string[] words;
        MouseAction ma;
        foreach (string cmd in cmds)
        {
          // Example: "gauge;1;3;20000000;F1;2" gives Module "gauge", GHindex 1, MBindex 3, Action
          // 0x20000000 read as hex, Shortcut "F1" and Repeat 2; an optional seventh field is
          // Options in hex. A line with fewer than five fields throws on words[4] and, like a
          // failed number conversion, is logged and skipped.
          words = cmd.Split(';');
          ma = new MouseAction();
          try
          {
            //throw invalid input away
            if (words[4] == "") continue;

            ma.Module = words[0];
            ma.GHindex = Convert.ToInt32(words[1]);
            ma.MBindex = Convert.ToInt32(words[2]);
            ma.Action = (MouseFlags)Convert.ToUInt32(words[3], 16);
            ma.Shortcut = words[4];
            if (words.Length > 5)
              ma.Repeat = Convert.ToInt32(words[5]);
            if (words.Length > 6)
              ma.Options = (int)Convert.ToUInt32(words[6], 16);
          }
          catch (Exception e) { Utils.Ex2Log(e); continue; }
          // Check the gauge the command belongs to
          foreach (GaugeModule g in Gauges)
            if (g.ModuleName == ma.Module)
              foreach (GaugeHeader gh in g.GaugeHeaders)
                if (gh.Ordinal == ma.GHindex)
                  foreach (MouseBox mb in gh.MouseRects)
                    if (mb.Ordinal == ma.MBindex)
                    {
                      // Add the command to the gauge name to box style association
                      mb.Add(ma);
                      // Add the command to the command list
                      CmdList.Add(ma);
                      // The goto leaves all four nested loops after the first match; a command
                      // whose module, header or box is not found reaches Found without being added
                      // anywhere, so it is dropped and is missing from the next save.
                      goto Found;
                    }
        Found: continue;
        }
        //create the tree with gauges mousecontrolboxes and controls
        tvBoxes.BeginUpdate();
        // Module nodes are keyed by ModuleName, header nodes by Ordinal as text and command nodes
        // by Shortcut; bnAdd_Click and lbCommands_DoubleClick find nodes through these keys.
        tvBoxes.Nodes.Clear();
        foreach (GaugeModule g in Gauges)
        {
          // A module without gauge headers gets no node.
          if (g.GaugeHeaders.Length != 0)
          {
            TreeNode node = tvBoxes.Nodes.Add(g.ModuleName, g.ModuleName);
            node.Tag = g;
            node.ContextMenuStrip = ModuleMenu;
            if (g.IsFromDump)
              node.BackColor = FromDumpColor;
            foreach (GaugeHeader gh in g.GaugeHeaders)
            {
              TreeNode boxnode = node.Nodes.Add(gh.Ordinal.ToString(), gh.Name);
              boxnode.Tag = gh;
              foreach (MouseBox mb in gh.MouseRects)
                if (mb.Actions != null && mb.Actions.Any())
                {
                  // Blue marks headers and modules that hold commands read from the file; Add and
                  // Delete later paint red for unsaved changes.
                  boxnode.ForeColor = node.ForeColor = Color.Blue;
                  foreach (MouseAction act in mb.Actions)
                  {
                    TreeNode cmdnode = boxnode.Nodes.Add(act.Shortcut, act.ToString());
                    cmdnode.Tag = act;
                  }
                }
            }
          }
        }
        tvBoxes.EndUpdate();
      }
      catch (Exception e) { Utils.Ex2Log(e); }
    }
    private void MouseControl_Load(object sender, EventArgs e)
    {
      try
      {
        // Gauges must be set before ReadConfig, which matches commands against it.
        Gauges = GaugeModule.Gauges;
        ReadConfig();
        
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
    //Pevent from closing
    private void MouseControl_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Every edit handler enables Save and Revert clears it, so Save serves as the
      // unsaved-changes flag.
      if (bnSave.Enabled)
        switch (MessageBox.Show("Configuration was changed. Do you want to save it?",
          "Save on exit", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button3))
        {
          // Cancel is the default button and leaves the form open with its edits.
          case DialogResult.Cancel:
            e.Cancel = true;
            return;
          case DialogResult.Yes:
            bnSave_Click(this, e);
            break;
          case DialogResult.No:
            bnRevert_Click(this, e);
            break;
        }
      // Closing is always cancelled after the prompt; the form is only hidden, so its state and
      // DXInput remain.
      this.Hide();
      e.Cancel = true;
    }

    //resize handler calculates and stores the position and size of the active boxes
    private void pbBoxes_Resize(object sender, EventArgs e)
    {
      try
      {
        // A module node has no boxes; a command node is drawn with its parent header.
        TreeNode Node = tvBoxes.SelectedNode;
        if (Node == null || Node.Level == 0) return;
        if (Node.Level == 2) Node = Node.Parent;
        int width, height;
        if (Background != null)
        {
          width = Background.Width;
          height = Background.Height;
        }
        else
        {
          // Without a background image the drawing area is the extent of all boxes measured from
          // the origin.
          width = height = 0;
          foreach (MouseBox mb in ((GaugeHeader)Node.Tag).MouseRects)
          {
            if (mb.Box.x + mb.Box.w > width)
              width = mb.Box.x + mb.Box.w;
            if (mb.Box.y + mb.Box.h > height)
              height = mb.Box.y + mb.Box.h;
          }
        }
        // Fits the area with a 5 pixel margin and centres it. Example: client 457 by 287 and
        // extent 200 by 100 give scale min(452/200, 282/100) = 2.26, dx = (457 - 452) / 2 = 2 and
        // dy = (287 - 226) / 2 = 30.
        float scale = Math.Min((float)(pbBoxes.ClientRectangle.Width - 5) / width,
          (float)(pbBoxes.ClientRectangle.Height - 5) / height);
        // A background image is never drawn larger than twice its size.
        if (Background != null) scale = Math.Min(scale, 2f);
        int dx = (pbBoxes.ClientRectangle.Width - (int)(scale * width)) / 2;
        int dy = (pbBoxes.ClientRectangle.Height - (int)(scale * height)) / 2;
        BitmapRect = new Rectangle(dx, dy, (int)(scale * width), (int)(scale * height));
        PixBox pb;
        // Boxes has the length of the header's MouseRects, set in tvBoxes_AfterSelect, so i
        // addresses both. With scale 2.26 and dx 2, a box at x 10 moves to (int)22.6 + 2 = 24.
        for (int i = 0; i < Boxes.Length; i++)
        {
          pb = ((GaugeHeader)Node.Tag).MouseRects[i].Box;
          pb.x = (int)(scale * pb.x) + dx;
          pb.y = (int)(scale * pb.y) + dy;
          pb.w = (int)(scale * pb.w);
          pb.h = (int)(scale * pb.h);
          Boxes[i] = pb;
        }
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    //Paint the picture box inside the gauge and all mouse action boxes
    private void pbBoxes_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        TreeNode Node = tvBoxes.SelectedNode;
        if (Node == null || Node.Level == 0) return;
        if (Node.Level == 2) Node = Node.Parent;
        if (Background != null)
        {
          // The hatch shows through the parts of the image made transparent in
          // tvBoxes_AfterSelect.
          Brush background = new HatchBrush(HatchStyle.DiagonalCross,
            Color.LightGray, Color.White);
          e.Graphics.FillRectangle(background, BitmapRect);
          e.Graphics.DrawImage(Background, BitmapRect);
          background.Dispose();
        }
        Pen black = new Pen(Color.Black);
        Pen white = new Pen(Color.White);
        white.DashStyle = DashStyle.Dot;
        for (int i = 0; i < Boxes.Length; i++)
        {
          // A solid black line under a dotted white one keeps each outline visible on light and
          // dark images.
          e.Graphics.DrawRectangle(black, Boxes[i].x, Boxes[i].y, Boxes[i].w, Boxes[i].h);
          e.Graphics.DrawRectangle(white, Boxes[i].x, Boxes[i].y, Boxes[i].w, Boxes[i].h);
        }
        black.Dispose();
        white.Dispose();
        // The selected box is drawn last with a 3 pixel red outline over its normal one.
        if (SelectedBox >= 0)
        {
          Pen red = new Pen(Color.Red);
          red.Width = 3;
          e.Graphics.DrawRectangle(red, Boxes[SelectedBox].x, Boxes[SelectedBox].y,
            Boxes[SelectedBox].w, Boxes[SelectedBox].h);
          red.Dispose();
        }
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    // Find the cliced box and set it to selected
    private void pbBoxes_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        // Indicate the DX bottun monitoring 
        DXI.Active = false;

        // The first box whose edges, inclusive, contain the point wins; i ends at Boxes.Length
        // when none does.
        int i = 0;
        for (; i < Boxes.Length; i++)
          if (Boxes[i].x <= e.X && Boxes[i].y <= e.Y &&
            Boxes[i].x + Boxes[i].w >= e.X && Boxes[i].y + Boxes[i].h >= e.Y)
            break;

        //Change the test view from command level to box level    
        TreeNode Node = tvBoxes.SelectedNode;
        // The header node is selected first because its AfterSelect sets SelectedBox to -1; doing
        // it after would undo the new selection.
        if (Node != null && Node.Level == 2) tvBoxes.SelectedNode = Node.Parent;
        if (i < Boxes.Length)
        {
          // BoxButton must be set before SelectedBox, whose setter uses it to preselect the
          // matching radio button.
          BoxButton = e.Button;
          SelectedBox = i;
          // Focusing the text box runs tbShortcut_Enter, which clears it and starts capture;
          // setting Active directly also covers the case where focus is already there and Enter
          // does not fire.
          tbShortcut.Focus();
          DXI.Active = true;
        }
        else
          SelectedBox = -1;
        pbBoxes.Refresh();
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    //Node activate handler, create the view for gauge, activebox or command
    private void tvBoxes_AfterSelect(object sender, TreeViewEventArgs e)
    {
      try
      {
        if (e.Node.Level > 0)
        {
          TreeNode Node = e.Node;
          if (Node.Level == 2) Node = Node.Parent;
          // Black pixels of the header image become transparent so the hatch shows through.
          Background = ((GaugeHeader)Node.Tag).BGimage;
          if (Background != null)
            Background.MakeTransparent(Color.Black);
          int l = ((GaugeHeader)Node.Tag).MouseRects.Length;
          // Boxes is reallocated only when the box count changes; pbBoxes_Resize then fills it for
          // this header.
          if (Boxes == null || Boxes.Length != l) Boxes = new PixBox[l];
          pbBoxes_Resize(sender, e);
        }
        else
          Background = null;
        lbCommands.Items.Clear();
        // Command node activated
        if (e.Node.Level == 2)
        {
          // Every command in CmdList with the same shortcut, from any module, is listed in CmdList
          // order; sel marks this command's entry, compared by reference.
          int sel = -1;
          MouseAction cmd = (MouseAction)e.Node.Tag;
          for (int i = 0; i < ((GaugeHeader)e.Node.Parent.Tag).MouseRects.Length; i++)
            if (cmd.MBindex == ((GaugeHeader)e.Node.Parent.Tag).MouseRects[i].Ordinal)
            {
              SelectedBox = i;
              foreach (MouseAction act in CmdList)
                if (cmd.Shortcut == act.Shortcut)
                {
                  lbCommands.Items.Add(new CmdInput(act));
                  if (cmd == act) sel = lbCommands.Items.Count - 1;
                }
              break;
            }
          // Setting the value runs udRepeat_ValueChanged, which writes it back to the same
          // command; unless udRepeat has focus this does not enable Save.
          udRepeat.Value = Convert.ToDecimal(cmd.Repeat);
          cbRBAccelerator.Checked = ((cmd.Options & MouseOptions.RBAccel) != 0);
          cbRBAccelerator.Enabled = udRepeat.Value > 0 && udRepeat.Enabled && cbRC.Checked;
          string[] joy;
          // A joystick shortcut splits on ':' into four parts; part 1 is the joystick id and part
          // 3 the button id used for the lookup. Other shortcuts are looked up by their text.
          if (cmd.Shortcut.StartsWith("joystick:"))
          {
            joy = cmd.Shortcut.Split(':');
            if (joy.Length == 4)
              lStatus.Text = Program.MainForm.GetFSXCommand(DXInput.GetJoystickName(
                Convert.ToInt32(joy[1])), Convert.ToInt32(joy[3]));
          }
          else
            lStatus.Text = Program.MainForm.GetFSXCommand(cmd.Shortcut);
          lbCommands.SelectedIndex = sel;
          // The command list panel appears only when two or more commands share the shortcut.
          splitLeft.Panel2Collapsed = lbCommands.Items.Count < 2;
          //Move the treeview to show the selected node
          tvBoxes.SelectedNode.EnsureVisible();
        }
        else
        {
          // A module or header node leaves no box selected, clears the error and status, and
          // disables repeat until AddEnabled sees a joystick shortcut.
          SelectedBox = -1;
          splitLeft.Panel2Collapsed = true;
          lError.Visible = false;
          lStatus.Text = "";
          udRepeat.Enabled = false;
        }
        // disable the delete bottun if not a command node
        bnDelete.Enabled = e.Node.Level == 2;
        pbBoxes.Refresh();
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
    //Node click forces the nod selection
    private void tvBoxes_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // Makes a right click select the node too, so ModuleMenu and LoadDump act on the clicked
      // module.
      tvBoxes.SelectedNode = e.Node;
    }
    //add bottun enabled if command valide
    private void AddEnabled(object sender, EventArgs e)
    {
      // Add needs capture finished, a non-blank shortcut, a chosen button and a selected node that
      // is not a command.
      bnAdd.Enabled = !DXI.Active && tbShortcut.Text.Trim().Length > 0 &&
          (rbLeft.Checked || rbRight.Checked || rbMiddle.Checked) &&
          tvBoxes.SelectedNode.Level != 2;
      // Repeat is offered only for joystick shortcuts.
      udRepeat.Enabled = tbShortcut.Text.StartsWith("joystick:");
      if (tbShortcut.Text.Length == 0) lStatus.Text = "";
    }
    //create and add a command to the list
    private void bnAdd_Click(object sender, EventArgs e)
    {
      try
      {
        // Only a header node with a selected box can receive a new command.
        if (tvBoxes.SelectedNode.Level != 1)
          return;
        MouseBox mb = ((GaugeHeader)tvBoxes.SelectedNode.Tag).MouseRects[SelectedBox];
        MouseAction act = new MouseAction();
        act.Action = 0;
        // Action keeps only the bits the box itself has within each chosen button's mask. Example:
        // box flags 0x20000000 plus Drpt with Left chosen give 0x20000000 plus Drpt; with no
        // button chosen, after Null, Action stays 0 and Drpt is not added.
        if (rbLeft.Checked)
          act.Action |= mb.Flags & (MouseFlags)0x20020000;
        if (rbMiddle.Checked)
          act.Action |= mb.Flags & (MouseFlags)0x40040000;
        if (rbRight.Checked)
          act.Action |= mb.Flags & (MouseFlags)0x80080000;
        if (act.Action != 0)
          act.Action |= mb.Flags & MouseFlags.Drpt;
        string s = tbShortcut.Text.Trim();
        act.Shortcut = s;
        act.Repeat = (int)udRepeat.Value;
        if (cbRBAccelerator.Checked) act.Options = MouseOptions.RBAccel;
        act.Module = tvBoxes.SelectedNode.Parent.Text;
        act.GHindex = ((GaugeHeader)tvBoxes.SelectedNode.Tag).Ordinal;
        act.MBindex = mb.Ordinal;
        // check for existing same command in the same gauge
        if (tvBoxes.Nodes[act.Module].Nodes[act.GHindex.ToString()].Nodes[act.Shortcut] !=
            null)
        {
          MessageBox.Show("Duplicate use of '" + act.Shortcut + "' in gauge. " +
            "Please delete the existing one first.", "Ambiguous control detected",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        // Box, flat list and tree are changed together; red marks the header and module as
        // unsaved.
        CmdList.Add(act);
        mb.Add(act);
        tvBoxes.SelectedNode.Parent.ForeColor =
          tvBoxes.SelectedNode.ForeColor = Color.Red;
        TreeNode cmdnode = tvBoxes.SelectedNode.Nodes.Add(s, act.ToString());
        cmdnode.Tag = act;
        // Selecting the new node runs AfterSelect, which fills the shared-shortcut list and status
        // for it.
        tvBoxes.SelectedNode = cmdnode;
        bnRevert.Enabled = bnSave.Enabled = true;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
    //remove the command from the box list and delete it from the tree too
    private void bnDelete_Click(object sender, EventArgs e)
    {
      try
      {
        TreeNode nod = tvBoxes.SelectedNode;
        MouseAction cmd = (MouseAction)nod.Tag;
        // Same module, header and box search as in ReadConfig; the command leaves both its box and
        // CmdList.
        foreach (GaugeModule g in Gauges)
          if (g.ModuleName == cmd.Module)
            foreach (GaugeHeader gh in g.GaugeHeaders)
              if (gh.Ordinal == cmd.GHindex)
                foreach (MouseBox mb in gh.MouseRects)
                  if (mb.Ordinal == cmd.MBindex)
                  {
                    mb.Remove(cmd);
                    CmdList.Remove(cmd);
                    goto Found;
                  }
      // The parent header is selected before the node is removed, so the following line colours
      // that header and its module.
      Found: tvBoxes.SelectedNode = nod.Parent;
        nod.Remove();
        tvBoxes.SelectedNode.Parent.ForeColor =
          tvBoxes.SelectedNode.ForeColor = Color.Red;
        bnRevert.Enabled = bnSave.Enabled = true;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }      
    }
    //Re read the command table from cfg file
    private void bnRevert_Click(object sender, EventArgs e)
    {
      try
      {
        // Every box is emptied first because ReadConfig adds to boxes without clearing them.
        foreach (GaugeModule g in Gauges)
          foreach (GaugeHeader gh in g.GaugeHeaders)
            foreach (MouseBox mb in gh.MouseRects)
              mb.Clear();
        // The selection is kept as tree positions; ReadConfig rebuilds from the same Gauges in the
        // same order, so the indexes find the same module and header. A third header under the
        // first module gives gauge 0 and header 2.
        TreeNode Node = tvBoxes.SelectedNode;
        if (Node.Level == 2) Node = Node.Parent;
        int header = -1;
        if (Node.Level == 1) { header = Node.Index; Node = Node.Parent; }
        int gauge = Node.Index;
        ReadConfig();
        if (header >= 0)
          tvBoxes.SelectedNode = tvBoxes.Nodes[gauge].Nodes[header];
        else
          tvBoxes.SelectedNode = tvBoxes.Nodes[gauge];
        bnRevert.Enabled = bnSave.Enabled = false;
        splitLeft.Panel2Collapsed = true;
        lError.Visible = false;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }      
    }
    //Clear the old cmd list from cfg file and write the actual list (CMDList)
    private void bnSave_Click(object sender, EventArgs e)
    {
      try
      {
        // Each command becomes one line. Example: module "gauge", header 1, box 3, Action
        // 0x20000000, shortcut "F1", Repeat 2 and Options 0 give "gauge;1;3;20000000;F1;2". Repeat
        // is written even as 0 when Options are set, keeping Options in the seventh field
        // ReadConfig expects.
        string s = "";
        foreach (MouseAction act in CmdList)
        {
          s += act.Module + ';' + act.GHindex + ';' + act.MBindex + ';' +
            act.Action.ToString("X08") + ";" + act.Shortcut;
          if (act.Repeat > 0 || act.Options != 0)
            s += ";" + act.Repeat;
          if (act.Options != 0)
            s += ";" + act.Options.ToString("X");
          s += '\n';
        }
        IniFile ini = new IniFile(Utils.FSXConfigPath + "EQmodule.cfg");
        // The section is erased before being rewritten, so deleted commands do not remain in the
        // file.
        ini.SetSection("MouseControls", null);
        ini.SetSection("MouseControls", s);
        // Reloading through Revert makes boxes and tree match the file and disables Save and
        // Revert.
        bnRevert_Click(sender, e);
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    /// <summary>
    /// Wraps a command for lbCommands; the list shows only the module name, and
    /// lbCommands_SelectedIndexChanged compares these names to find one shortcut used twice in a
    /// module.
    /// </summary>
    private class CmdInput
    {
      public MouseAction ma;
      public CmdInput(MouseAction act)
      {
        ma = act;
      }
      public override string ToString()
      {
        return ma.Module;
      }
    }

    //Removes the strike actions form the selcted command
    private void bnNull_Click(object sender, EventArgs e)
    {
      // Clearing the radios runs AddEnabled, which disables Add; the next line enables it again so
      // a command with an empty Action can be added.
      rbLeft.Checked = rbMiddle.Checked = rbRight.Checked = false;
      bnAdd.Enabled = tbShortcut.Text != "";
    }

    //Callback function for Directinput events to show descriptive command key text
    public void DXCallback()
    {
      // Called by DXInput with the captured input; setting the text also runs AddEnabled.
      tbShortcut.Text = DXI.ToString();
      bnAdd.Enabled = !DXI.Active && tbShortcut.Text.Trim().Length > 0 &&
          (rbLeft.Checked || rbRight.Checked || rbMiddle.Checked);
      if (!DXI.Active)
      {
        // Once capture ends, a non-negative ButtonID means a joystick button, looked up by
        // joystick name and button; otherwise the shortcut text is looked up.
        if (DXI.ButtonID >= 0)
          lStatus.Text = Program.MainForm.GetFSXCommand(DXInput.GetJoystickName(DXI.JoystickID), DXI.ButtonID);
        else
          lStatus.Text = Program.MainForm.GetFSXCommand(tbShortcut.Text);
      }
    }

    //Event handlers to preven opertaor from editing the shortcut text by hand
    private void tbShortcut_Enter(object sender, EventArgs e)
    {
      // Entering the box starts a fresh capture.
      tbShortcut.Text = "";
      DXI.Active = true;
    }
    private void tbShortcut_Leave(object sender, EventArgs e)
    {
      DXI.Active = false;
    }
    private void tbShortcut_Click(object sender, EventArgs e)
    {
      if (tbShortcut.Enabled)
      {
        tbShortcut.Text = "";
        // Switching Active off and on restarts capture on each click.
        DXI.Active = false;
        DXI.Active = true;
      }
    }
    private void tbShortcut_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      // Every key counts as input, so navigation keys reach the capture instead of moving focus.
      e.IsInputKey = true;
    }
    private void tbShortcut_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Typed characters are dropped; the text comes only from DXCallback.
      e.Handled = true;
    }

    //Handle blacklist functions from treeview 
    private void ModuleMenu_Opened(object sender, EventArgs e)
    {
      // The check mirrors whether the clicked module node carries the dump colour.
      LoadDump.Checked = tvBoxes.SelectedNode.BackColor == FromDumpColor;
    }

    private void LoadDump_Click(object sender, EventArgs e)
    {
      try
      {
        IniFile cfg = new IniFile(Utils.FSXConfigPath + "EQmodule.cfg");
        GaugeModule g = (GaugeModule)tvBoxes.SelectedNode.Tag;
        // When checked, the module's Blacklist entry is removed after confirmation. Otherwise Y is
        // written when a section for the module exists in GaugeDump.cfg or EQmodule.cfg, else N,
        // and the node takes the dump colour.
        if (LoadDump.Checked)
        {
          if (DialogResult.Yes == MessageBox.Show("Removing gauge module from blacklist " +
            "may cause the FSXControl crashes ONE TIME PER GAUGE MODULE on next start. Continue?",
            "Removing gauge module from black list",
            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
          {
            cfg.SetString("Blacklist", g.ModuleName, null);
            tvBoxes.SelectedNode.BackColor = tvBoxes.BackColor;
          }
        }
        else
        {
          IniFile dump = new IniFile(Utils.FSXConfigPath + "GaugeDump/GaugeDump.cfg");
          if (dump.GetSection(g.ModuleName).Length > 0 ||
            cfg.GetSection(g.ModuleName).Length > 0)
          {
            cfg.SetString("Blacklist", g.ModuleName, "Y");
            MessageBox.Show("The changes will be in effect next time FSXcontrols " +
              "starts", "Change settings",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          else
          {
            cfg.SetString("Blacklist", g.ModuleName, "N");
            MessageBox.Show("Dump of the gauge module will be created when you load " +
              "in FSX aircraft utilizing any gauge from the module",
              "Gauge module dump not exists",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          tvBoxes.SelectedNode.BackColor = FromDumpColor;
        }
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }   
    }

    private void lbCommands_SelectedIndexChanged(object sender, EventArgs e)
    {
      // -1 occurs while bnUp_Click and bnDown_Click move an item.
      if (lbCommands.SelectedIndex < 0) return;
      // Up and Down stop at the list ends; another entry with the same module name shows the
      // conflict label.
      bnUp.Enabled = lbCommands.SelectedIndex != 0;
      bnDown.Enabled = lbCommands.SelectedIndex < lbCommands.Items.Count - 1;
      for (int i = 0; i < lbCommands.Items.Count; i++)
        if (i != lbCommands.SelectedIndex && lbCommands.Items[i].ToString() ==
          lbCommands.SelectedItem.ToString())
        {
          lError.Visible = true;
          return;
        }
      lError.Visible = false;

    }
    private void lbCommands_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        MouseAction cmd=((CmdInput)lbCommands.SelectedItem).ma;
        // Jumps to the command's node through the module, header ordinal and shortcut keys.
        tvBoxes.SelectedNode=
          tvBoxes.Nodes[cmd.Module].Nodes[cmd.GHindex.ToString()].Nodes[cmd.Shortcut];
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    // move the selected command up in the processing order
    private void bnUp_Click(object sender, EventArgs e)
    {
      try
      {
        // Example: CmdList [A, X, B] listing A and B, with B selected: B is removed, A is at 0, B
        // is inserted there, giving [B, A, X]; the listed entries need not be adjacent in CmdList.
        int i = lbCommands.SelectedIndex - 1;
        CmdInput cmd = (CmdInput)lbCommands.SelectedItem;
        CmdList.Remove(cmd.ma);
        CmdList.Insert(CmdList.IndexOf(((CmdInput)lbCommands.Items[i]).ma), cmd.ma);
        // The selection is cleared before the item moves so SelectedIndexChanged returns early.
        lbCommands.SelectedIndex = -1;
        lbCommands.Items.Remove(cmd);
        lbCommands.Items.Insert(i, cmd);
        lbCommands.SelectedIndex = i;
        bnRevert.Enabled = bnSave.Enabled = true;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
    // down
    private void bnDown_Click(object sender, EventArgs e)
    {
      try
      {
        int i = lbCommands.SelectedIndex + 1;
        CmdInput cmd = (CmdInput)lbCommands.SelectedItem;
        CmdList.Remove(cmd.ma);
        // Example: CmdList [A, X, B] with A selected: A is removed, B is at 1, A goes to 2, giving
        // [X, B, A].
        CmdList.Insert(CmdList.IndexOf(((CmdInput)lbCommands.Items[i]).ma) + 1, cmd.ma);
        lbCommands.SelectedIndex = -1;
        lbCommands.Items.Remove(cmd);
        lbCommands.Items.Insert(i, cmd);
        lbCommands.SelectedIndex = i;
        bnRevert.Enabled = bnSave.Enabled = true;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }

    //Repeat speed changed event handler
    private void udRepeat_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        // Repeat is stored directly on a selected command.
        if (tvBoxes.SelectedNode != null && tvBoxes.SelectedNode.Level == 2)
          ((MouseAction)tvBoxes.SelectedNode.Tag).Repeat = (int)udRepeat.Value;
        // Only a change made while udRepeat has focus counts as an edit; values loaded by code
        // leave Save as it was.
        bnRevert.Enabled = bnSave.Enabled = udRepeat.Focused || bnSave.Enabled;
        // Acceleration needs repeat above 0, repeat enabled and a box that accepts a right click.
        cbRBAccelerator.Enabled = udRepeat.Value > 0 && udRepeat.Enabled && cbRC.Checked;
        if (udRepeat.Value == 0) cbRBAccelerator.Checked = false;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
    private void udRepeat_EnabledChanged(object sender, EventArgs e)
    {
      lRepeat.Enabled = udRepeat.Enabled;
      // Disabling repeat also disables acceleration.
      if (!udRepeat.Enabled) cbRBAccelerator.Enabled = false;
    }

    //Right bouttom acceleration event handler 
    private void cbRBAccelerator_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        // Sets or clears the RBAccel bit on the selected command; only a change made while the box
        // has focus marks the configuration as edited.
        if (cbRBAccelerator.Checked)
          ((MouseAction)tvBoxes.SelectedNode.Tag).Options |= MouseOptions.RBAccel;
        else
          ((MouseAction)tvBoxes.SelectedNode.Tag).Options &= ~MouseOptions.RBAccel;
        bnRevert.Enabled = bnSave.Enabled = cbRBAccelerator.Focused || bnSave.Enabled;
      }
      catch (Exception ex) { Utils.Ex2Log(ex); }
    }
  }
}

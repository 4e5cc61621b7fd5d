namespace FSXcontrols
{
  partial class MouseControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MouseControl));
			this.splitMain = new System.Windows.Forms.SplitContainer();
			this.splitLeft = new System.Windows.Forms.SplitContainer();
			this.tvBoxes = new System.Windows.Forms.TreeView();
			this.bnDown = new System.Windows.Forms.Button();
			this.bnUp = new System.Windows.Forms.Button();
			this.lbCommands = new System.Windows.Forms.ListBox();
			this.splitRight = new System.Windows.Forms.SplitContainer();
			this.pbBoxes = new System.Windows.Forms.PictureBox();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.cbRBAccelerator = new System.Windows.Forms.CheckBox();
			this.lRepeat = new System.Windows.Forms.Label();
			this.udRepeat = new System.Windows.Forms.NumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbDR = new System.Windows.Forms.CheckBox();
			this.cbRR = new System.Windows.Forms.CheckBox();
			this.cbMR = new System.Windows.Forms.CheckBox();
			this.cbLR = new System.Windows.Forms.CheckBox();
			this.cbRC = new System.Windows.Forms.CheckBox();
			this.cbMC = new System.Windows.Forms.CheckBox();
			this.cbLC = new System.Windows.Forms.CheckBox();
			this.bnSave = new System.Windows.Forms.Button();
			this.bnRevert = new System.Windows.Forms.Button();
			this.gbMouse = new System.Windows.Forms.GroupBox();
			this.bnNull = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.tbShortcut = new System.Windows.Forms.TextBox();
			this.rbRight = new System.Windows.Forms.RadioButton();
			this.rbMiddle = new System.Windows.Forms.RadioButton();
			this.rbLeft = new System.Windows.Forms.RadioButton();
			this.bnDelete = new System.Windows.Forms.Button();
			this.bnAdd = new System.Windows.Forms.Button();
			this.ModuleMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.LoadDump = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.lError = new System.Windows.Forms.ToolStripStatusLabel();
			this.lStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.splitMain.Panel1.SuspendLayout();
			this.splitMain.Panel2.SuspendLayout();
			this.splitMain.SuspendLayout();
			this.splitLeft.Panel1.SuspendLayout();
			this.splitLeft.Panel2.SuspendLayout();
			this.splitLeft.SuspendLayout();
			this.splitRight.Panel1.SuspendLayout();
			this.splitRight.Panel2.SuspendLayout();
			this.splitRight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbBoxes)).BeginInit();
			this.gbOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udRepeat)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.gbMouse.SuspendLayout();
			this.ModuleMenu.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitMain
			// 
			this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitMain.IsSplitterFixed = true;
			this.splitMain.Location = new System.Drawing.Point(0, 0);
			this.splitMain.Name = "splitMain";
			// 
			// splitMain.Panel1
			// 
			this.splitMain.Panel1.Controls.Add(this.splitLeft);
			// 
			// splitMain.Panel2
			// 
			this.splitMain.Panel2.Controls.Add(this.splitRight);
			this.splitMain.Size = new System.Drawing.Size(712, 484);
			this.splitMain.SplitterDistance = 251;
			this.splitMain.TabIndex = 0;
			// 
			// splitLeft
			// 
			this.splitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitLeft.Location = new System.Drawing.Point(0, 0);
			this.splitLeft.Name = "splitLeft";
			this.splitLeft.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitLeft.Panel1
			// 
			this.splitLeft.Panel1.Controls.Add(this.tvBoxes);
			// 
			// splitLeft.Panel2
			// 
			this.splitLeft.Panel2.Controls.Add(this.bnDown);
			this.splitLeft.Panel2.Controls.Add(this.bnUp);
			this.splitLeft.Panel2.Controls.Add(this.lbCommands);
			this.splitLeft.Panel2MinSize = 50;
			this.splitLeft.Size = new System.Drawing.Size(251, 484);
			this.splitLeft.SplitterDistance = 379;
			this.splitLeft.TabIndex = 0;
			// 
			// tvBoxes
			// 
			this.tvBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvBoxes.HideSelection = false;
			this.tvBoxes.Location = new System.Drawing.Point(0, 0);
			this.tvBoxes.Name = "tvBoxes";
			this.tvBoxes.Size = new System.Drawing.Size(251, 379);
			this.tvBoxes.TabIndex = 0;
			this.tvBoxes.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvBoxes_AfterSelect);
			this.tvBoxes.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvBoxes_NodeMouseClick);
			// 
			// bnDown
			// 
			this.bnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.bnDown.Location = new System.Drawing.Point(0, 78);
			this.bnDown.Name = "bnDown";
			this.bnDown.Size = new System.Drawing.Size(30, 23);
			this.bnDown.TabIndex = 2;
			this.bnDown.Text = "\\/";
			this.bnDown.UseVisualStyleBackColor = true;
			this.bnDown.Click += new System.EventHandler(this.bnDown_Click);
			// 
			// bnUp
			// 
			this.bnUp.Location = new System.Drawing.Point(0, 0);
			this.bnUp.Name = "bnUp";
			this.bnUp.Size = new System.Drawing.Size(30, 23);
			this.bnUp.TabIndex = 1;
			this.bnUp.Text = "/\\";
			this.bnUp.UseVisualStyleBackColor = true;
			this.bnUp.Click += new System.EventHandler(this.bnUp_Click);
			// 
			// lbCommands
			// 
			this.lbCommands.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lbCommands.FormattingEnabled = true;
			this.lbCommands.IntegralHeight = false;
			this.lbCommands.Location = new System.Drawing.Point(30, 0);
			this.lbCommands.Name = "lbCommands";
			this.lbCommands.Size = new System.Drawing.Size(221, 101);
			this.lbCommands.TabIndex = 0;
			this.lbCommands.SelectedIndexChanged += new System.EventHandler(this.lbCommands_SelectedIndexChanged);
			this.lbCommands.DoubleClick += new System.EventHandler(this.lbCommands_DoubleClick);
			// 
			// splitRight
			// 
			this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitRight.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitRight.IsSplitterFixed = true;
			this.splitRight.Location = new System.Drawing.Point(0, 0);
			this.splitRight.Name = "splitRight";
			this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitRight.Panel1
			// 
			this.splitRight.Panel1.Controls.Add(this.pbBoxes);
			// 
			// splitRight.Panel2
			// 
			this.splitRight.Panel2.Controls.Add(this.gbOptions);
			this.splitRight.Panel2.Controls.Add(this.groupBox1);
			this.splitRight.Panel2.Controls.Add(this.bnSave);
			this.splitRight.Panel2.Controls.Add(this.bnRevert);
			this.splitRight.Panel2.Controls.Add(this.gbMouse);
			this.splitRight.Panel2.Controls.Add(this.bnDelete);
			this.splitRight.Panel2.Controls.Add(this.bnAdd);
			this.splitRight.Size = new System.Drawing.Size(457, 484);
			this.splitRight.SplitterDistance = 287;
			this.splitRight.TabIndex = 0;
			// 
			// pbBoxes
			// 
			this.pbBoxes.BackColor = System.Drawing.SystemColors.Window;
			this.pbBoxes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pbBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbBoxes.Location = new System.Drawing.Point(0, 0);
			this.pbBoxes.Name = "pbBoxes";
			this.pbBoxes.Size = new System.Drawing.Size(457, 287);
			this.pbBoxes.TabIndex = 1;
			this.pbBoxes.TabStop = false;
			this.pbBoxes.Resize += new System.EventHandler(this.pbBoxes_Resize);
			this.pbBoxes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbBoxes_MouseClick);
			this.pbBoxes.Paint += new System.Windows.Forms.PaintEventHandler(this.pbBoxes_Paint);
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.Add(this.cbRBAccelerator);
			this.gbOptions.Controls.Add(this.lRepeat);
			this.gbOptions.Controls.Add(this.udRepeat);
			this.gbOptions.Location = new System.Drawing.Point(13, 5);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(156, 84);
			this.gbOptions.TabIndex = 10;
			this.gbOptions.TabStop = false;
			this.gbOptions.Text = "Optional command attributes";
			// 
			// cbRBAccelerator
			// 
			this.cbRBAccelerator.AutoSize = true;
			this.cbRBAccelerator.Location = new System.Drawing.Point(6, 57);
			this.cbRBAccelerator.Name = "cbRBAccelerator";
			this.cbRBAccelerator.Size = new System.Drawing.Size(145, 17);
			this.cbRBAccelerator.TabIndex = 3;
			this.cbRBAccelerator.Text = "Right button acceleration";
			this.cbRBAccelerator.UseVisualStyleBackColor = true;
			this.cbRBAccelerator.CheckedChanged += new System.EventHandler(this.cbRBAccelerator_CheckedChanged);
			// 
			// lRepeat
			// 
			this.lRepeat.AutoSize = true;
			this.lRepeat.Location = new System.Drawing.Point(45, 21);
			this.lRepeat.Name = "lRepeat";
			this.lRepeat.Size = new System.Drawing.Size(103, 13);
			this.lRepeat.TabIndex = 1;
			this.lRepeat.Text = "Repeat deceleration";
			// 
			// udRepeat
			// 
			this.udRepeat.Location = new System.Drawing.Point(6, 17);
			this.udRepeat.Maximum = new decimal(new int[] {
            18,
            0,
            0,
            0});
			this.udRepeat.Name = "udRepeat";
			this.udRepeat.Size = new System.Drawing.Size(33, 20);
			this.udRepeat.TabIndex = 2;
			this.udRepeat.ValueChanged += new System.EventHandler(this.udRepeat_ValueChanged);
			this.udRepeat.EnabledChanged += new System.EventHandler(this.udRepeat_EnabledChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbDR);
			this.groupBox1.Controls.Add(this.cbRR);
			this.groupBox1.Controls.Add(this.cbMR);
			this.groupBox1.Controls.Add(this.cbLR);
			this.groupBox1.Controls.Add(this.cbRC);
			this.groupBox1.Controls.Add(this.cbMC);
			this.groupBox1.Controls.Add(this.cbLC);
			this.groupBox1.Location = new System.Drawing.Point(177, 95);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(268, 86);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Selected mouse box acceptable events";
			// 
			// cbDR
			// 
			this.cbDR.AutoSize = true;
			this.cbDR.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbDR.Enabled = false;
			this.cbDR.Location = new System.Drawing.Point(131, 63);
			this.cbDR.Name = "cbDR";
			this.cbDR.Size = new System.Drawing.Size(129, 17);
			this.cbDR.TabIndex = 18;
			this.cbDR.Text = "Any button hold down";
			this.cbDR.UseVisualStyleBackColor = true;
			// 
			// cbRR
			// 
			this.cbRR.AutoSize = true;
			this.cbRR.Enabled = false;
			this.cbRR.Location = new System.Drawing.Point(145, 41);
			this.cbRR.Name = "cbRR";
			this.cbRR.Size = new System.Drawing.Size(71, 17);
			this.cbRR.TabIndex = 19;
			this.cbRR.Text = "R release";
			this.cbRR.UseVisualStyleBackColor = true;
			// 
			// cbMR
			// 
			this.cbMR.AutoSize = true;
			this.cbMR.Enabled = false;
			this.cbMR.Location = new System.Drawing.Point(79, 41);
			this.cbMR.Name = "cbMR";
			this.cbMR.Size = new System.Drawing.Size(72, 17);
			this.cbMR.TabIndex = 20;
			this.cbMR.Text = "M release";
			this.cbMR.UseVisualStyleBackColor = true;
			// 
			// cbLR
			// 
			this.cbLR.AutoSize = true;
			this.cbLR.Enabled = false;
			this.cbLR.Location = new System.Drawing.Point(13, 41);
			this.cbLR.Name = "cbLR";
			this.cbLR.Size = new System.Drawing.Size(69, 17);
			this.cbLR.TabIndex = 17;
			this.cbLR.Text = "L release";
			this.cbLR.UseVisualStyleBackColor = true;
			// 
			// cbRC
			// 
			this.cbRC.AutoSize = true;
			this.cbRC.Enabled = false;
			this.cbRC.Location = new System.Drawing.Point(145, 19);
			this.cbRC.Name = "cbRC";
			this.cbRC.Size = new System.Drawing.Size(59, 17);
			this.cbRC.TabIndex = 14;
			this.cbRC.Text = "R click";
			this.cbRC.UseVisualStyleBackColor = true;
			// 
			// cbMC
			// 
			this.cbMC.AutoSize = true;
			this.cbMC.Enabled = false;
			this.cbMC.Location = new System.Drawing.Point(79, 19);
			this.cbMC.Name = "cbMC";
			this.cbMC.Size = new System.Drawing.Size(60, 17);
			this.cbMC.TabIndex = 15;
			this.cbMC.Text = "M click";
			this.cbMC.UseVisualStyleBackColor = true;
			// 
			// cbLC
			// 
			this.cbLC.AutoSize = true;
			this.cbLC.Enabled = false;
			this.cbLC.Location = new System.Drawing.Point(13, 19);
			this.cbLC.Name = "cbLC";
			this.cbLC.Size = new System.Drawing.Size(57, 17);
			this.cbLC.TabIndex = 16;
			this.cbLC.Text = "L click";
			this.cbLC.UseVisualStyleBackColor = true;
			// 
			// bnSave
			// 
			this.bnSave.Enabled = false;
			this.bnSave.Location = new System.Drawing.Point(13, 154);
			this.bnSave.Name = "bnSave";
			this.bnSave.Size = new System.Drawing.Size(75, 23);
			this.bnSave.TabIndex = 3;
			this.bnSave.Text = "&Save";
			this.bnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.bnSave.UseVisualStyleBackColor = true;
			this.bnSave.Click += new System.EventHandler(this.bnSave_Click);
			// 
			// bnRevert
			// 
			this.bnRevert.Enabled = false;
			this.bnRevert.Location = new System.Drawing.Point(94, 154);
			this.bnRevert.Name = "bnRevert";
			this.bnRevert.Size = new System.Drawing.Size(75, 23);
			this.bnRevert.TabIndex = 4;
			this.bnRevert.Text = "&Revert";
			this.bnRevert.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.bnRevert.UseVisualStyleBackColor = true;
			this.bnRevert.Click += new System.EventHandler(this.bnRevert_Click);
			// 
			// gbMouse
			// 
			this.gbMouse.Controls.Add(this.bnNull);
			this.gbMouse.Controls.Add(this.label1);
			this.gbMouse.Controls.Add(this.tbShortcut);
			this.gbMouse.Controls.Add(this.rbRight);
			this.gbMouse.Controls.Add(this.rbMiddle);
			this.gbMouse.Controls.Add(this.rbLeft);
			this.gbMouse.Location = new System.Drawing.Point(177, 3);
			this.gbMouse.Name = "gbMouse";
			this.gbMouse.Size = new System.Drawing.Size(268, 86);
			this.gbMouse.TabIndex = 6;
			this.gbMouse.TabStop = false;
			this.gbMouse.Text = "Emulated mouse button actions";
			// 
			// bnNull
			// 
			this.bnNull.Location = new System.Drawing.Point(227, 16);
			this.bnNull.Name = "bnNull";
			this.bnNull.Size = new System.Drawing.Size(33, 23);
			this.bnNull.TabIndex = 4;
			this.bnNull.Text = "&Null";
			this.bnNull.UseVisualStyleBackColor = true;
			this.bnNull.Click += new System.EventHandler(this.bnNull_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(212, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Keyboard or joystick shortcut (click to clear)";
			// 
			// tbShortcut
			// 
			this.tbShortcut.Location = new System.Drawing.Point(7, 57);
			this.tbShortcut.Name = "tbShortcut";
			this.tbShortcut.Size = new System.Drawing.Size(253, 20);
			this.tbShortcut.TabIndex = 0;
			this.tbShortcut.TextChanged += new System.EventHandler(this.AddEnabled);
			this.tbShortcut.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbShortcut_PreviewKeyDown);
			this.tbShortcut.Click += new System.EventHandler(this.tbShortcut_Click);
			this.tbShortcut.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbShortcut_KeyPress);
			this.tbShortcut.Leave += new System.EventHandler(this.tbShortcut_Leave);
			this.tbShortcut.Enter += new System.EventHandler(this.tbShortcut_Enter);
			// 
			// rbRight
			// 
			this.rbRight.AutoSize = true;
			this.rbRight.Location = new System.Drawing.Point(145, 19);
			this.rbRight.Name = "rbRight";
			this.rbRight.Size = new System.Drawing.Size(50, 17);
			this.rbRight.TabIndex = 3;
			this.rbRight.TabStop = true;
			this.rbRight.Text = "Right";
			this.rbRight.UseVisualStyleBackColor = true;
			this.rbRight.CheckedChanged += new System.EventHandler(this.AddEnabled);
			// 
			// rbMiddle
			// 
			this.rbMiddle.AutoSize = true;
			this.rbMiddle.Location = new System.Drawing.Point(79, 19);
			this.rbMiddle.Name = "rbMiddle";
			this.rbMiddle.Size = new System.Drawing.Size(56, 17);
			this.rbMiddle.TabIndex = 2;
			this.rbMiddle.TabStop = true;
			this.rbMiddle.Text = "Middle";
			this.rbMiddle.UseVisualStyleBackColor = true;
			this.rbMiddle.CheckedChanged += new System.EventHandler(this.AddEnabled);
			// 
			// rbLeft
			// 
			this.rbLeft.AutoSize = true;
			this.rbLeft.Location = new System.Drawing.Point(7, 19);
			this.rbLeft.Name = "rbLeft";
			this.rbLeft.Size = new System.Drawing.Size(43, 17);
			this.rbLeft.TabIndex = 1;
			this.rbLeft.TabStop = true;
			this.rbLeft.Text = "Left";
			this.rbLeft.UseVisualStyleBackColor = true;
			this.rbLeft.CheckedChanged += new System.EventHandler(this.AddEnabled);
			// 
			// bnDelete
			// 
			this.bnDelete.Location = new System.Drawing.Point(94, 110);
			this.bnDelete.Name = "bnDelete";
			this.bnDelete.Size = new System.Drawing.Size(75, 23);
			this.bnDelete.TabIndex = 0;
			this.bnDelete.Text = "&Delete";
			this.bnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.bnDelete.UseVisualStyleBackColor = true;
			this.bnDelete.Click += new System.EventHandler(this.bnDelete_Click);
			// 
			// bnAdd
			// 
			this.bnAdd.Enabled = false;
			this.bnAdd.Location = new System.Drawing.Point(13, 110);
			this.bnAdd.Name = "bnAdd";
			this.bnAdd.Size = new System.Drawing.Size(75, 23);
			this.bnAdd.TabIndex = 4;
			this.bnAdd.Text = "&Add";
			this.bnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.bnAdd.UseVisualStyleBackColor = true;
			this.bnAdd.Click += new System.EventHandler(this.bnAdd_Click);
			// 
			// ModuleMenu
			// 
			this.ModuleMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LoadDump});
			this.ModuleMenu.Name = "ModuleMenu";
			this.ModuleMenu.Size = new System.Drawing.Size(163, 26);
			this.ModuleMenu.Opened += new System.EventHandler(this.ModuleMenu_Opened);
			// 
			// LoadDump
			// 
			this.LoadDump.Name = "LoadDump";
			this.LoadDump.Size = new System.Drawing.Size(162, 22);
			this.LoadDump.Text = "Load from dump";
			this.LoadDump.Click += new System.EventHandler(this.LoadDump_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lError,
            this.lStatus});
			this.statusStrip1.Location = new System.Drawing.Point(0, 484);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(712, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// lError
			// 
			this.lError.BackColor = System.Drawing.SystemColors.Control;
			this.lError.ForeColor = System.Drawing.Color.Red;
			this.lError.Name = "lError";
			this.lError.Size = new System.Drawing.Size(312, 17);
			this.lError.Text = "Possible conflict! Multiple usage of control in one gauge module.";
			this.lError.Visible = false;
			// 
			// lStatus
			// 
			this.lStatus.Name = "lStatus";
			this.lStatus.Size = new System.Drawing.Size(697, 17);
			this.lStatus.Spring = true;
			// 
			// MouseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(712, 506);
			this.Controls.Add(this.splitMain);
			this.Controls.Add(this.statusStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MouseControl";
			this.Text = "GhostMouse® Background mouse hotspot controls";
			this.Load += new System.EventHandler(this.MouseControl_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MouseControl_FormClosing);
			this.splitMain.Panel1.ResumeLayout(false);
			this.splitMain.Panel2.ResumeLayout(false);
			this.splitMain.ResumeLayout(false);
			this.splitLeft.Panel1.ResumeLayout(false);
			this.splitLeft.Panel2.ResumeLayout(false);
			this.splitLeft.ResumeLayout(false);
			this.splitRight.Panel1.ResumeLayout(false);
			this.splitRight.Panel2.ResumeLayout(false);
			this.splitRight.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbBoxes)).EndInit();
			this.gbOptions.ResumeLayout(false);
			this.gbOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.udRepeat)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.gbMouse.ResumeLayout(false);
			this.gbMouse.PerformLayout();
			this.ModuleMenu.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.SplitContainer splitMain;
    private System.Windows.Forms.SplitContainer splitRight;
    private System.Windows.Forms.PictureBox pbBoxes;
    private System.Windows.Forms.GroupBox gbMouse;
    private System.Windows.Forms.Button bnDelete;
    private System.Windows.Forms.Button bnAdd;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox tbShortcut;
    private System.Windows.Forms.RadioButton rbRight;
    private System.Windows.Forms.RadioButton rbMiddle;
    private System.Windows.Forms.RadioButton rbLeft;
    private System.Windows.Forms.Button bnSave;
    private System.Windows.Forms.Button bnRevert;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.CheckBox cbDR;
    private System.Windows.Forms.CheckBox cbRR;
    private System.Windows.Forms.CheckBox cbMR;
    private System.Windows.Forms.CheckBox cbLR;
    private System.Windows.Forms.CheckBox cbRC;
    private System.Windows.Forms.CheckBox cbMC;
    private System.Windows.Forms.CheckBox cbLC;
    private System.Windows.Forms.ToolStripMenuItem LoadDump;
    private System.Windows.Forms.ContextMenuStrip ModuleMenu;
    private System.Windows.Forms.SplitContainer splitLeft;
    private System.Windows.Forms.TreeView tvBoxes;
    private System.Windows.Forms.ListBox lbCommands;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.ToolStripStatusLabel lStatus;
    private System.Windows.Forms.ToolStripStatusLabel lError;
    private System.Windows.Forms.Button bnDown;
    private System.Windows.Forms.Button bnUp;
    private System.Windows.Forms.NumericUpDown udRepeat;
    private System.Windows.Forms.Label lRepeat;
    private System.Windows.Forms.Button bnNull;
    private System.Windows.Forms.GroupBox gbOptions;
    private System.Windows.Forms.CheckBox cbRBAccelerator;
  }
}

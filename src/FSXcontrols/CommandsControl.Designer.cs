using System;
using System.Windows.Forms;

namespace FSXcontrols
{
    partial class CommandsControl : UserControl
    {
        const int CmdLength = 39;
        const string  _M_ = "M";
        const string  _A_ = "X";
        const string  _F_ = ".";

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitMain;
        private System.Windows.Forms.TreeView tvEvents;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox cbRelease;
        private System.Windows.Forms.Button bnDelete;
        private System.Windows.Forms.Button bnAdd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown udRepeat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.StatusStrip stbMain;
        private System.Windows.Forms.ToolStripStatusLabel lbErrMsg;
        private System.Windows.Forms.ToolStripStatusLabel lbStatus;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.TextBox tbDevice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox MouseLookMode;
        private System.Windows.Forms.PictureBox MouseHotSpot;
        private System.Windows.Forms.GroupBox gbParameters;
        private System.Windows.Forms.SplitContainer splitRight;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripSplitButton OpenStrip;
        private System.Windows.Forms.ToolStripMenuItem OpenStd;
        private System.Windows.Forms.ToolStripMenuItem Open;
        private System.Windows.Forms.ToolStripSplitButton SaveStrip;
        private System.Windows.Forms.ToolStripMenuItem SaveStd;
        private System.Windows.Forms.ToolStripMenuItem Save;
        private System.Windows.Forms.ToolStripMenuItem SaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripTextBox Search;
        private System.Windows.Forms.ColumnHeader Shortcut;
        private System.Windows.Forms.ColumnHeader Down;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton mnSlew;
        private System.Windows.Forms.NumericUpDown udValue;
        private TabControl tabUtilities;
        private TabPage tpgUsage;
        private TabPage tpgCommand;
        private GroupBox gbTestCmd;
        private Label label5;
        private TextBox tbTestCmd;
        private Button bnTestCmd;
        private Label label6;
        private NumericUpDown udTestParam;
        private Label lbTestMessage;
        private Button bnChange;
        private TabPage tpgKeyMap;
        private ListView lvKeyUsage;
        private ColumnHeader colKey;
        private ColumnHeader colAlone;
        private ColumnHeader colShift;
        private ColumnHeader colCtrlShift;
        private ColumnHeader colOther;
        private System.Windows.Forms.DXITextBox tbInput;
        private System.Windows.Forms.DXIListView lvUseList;
        private ColumnHeader Cam;
        private ColumnHeader GM;
        private ToolStripStatusLabel lbCommand;
        private ColumnHeader Up;
        private ColumnHeader colCtrl;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandsControl));
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.tvEvents = new System.Windows.Forms.TreeView();
            this.splitRight = new System.Windows.Forms.SplitContainer();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.OpenStrip = new System.Windows.Forms.ToolStripSplitButton();
            this.OpenStd = new System.Windows.Forms.ToolStripMenuItem();
            this.Open = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveStrip = new System.Windows.Forms.ToolStripSplitButton();
            this.SaveStd = new System.Windows.Forms.ToolStripMenuItem();
            this.Save = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Search = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnSlew = new System.Windows.Forms.ToolStripButton();
            this.gbParameters = new System.Windows.Forms.GroupBox();
            this.udValue = new System.Windows.Forms.NumericUpDown();
            this.udRepeat = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbRelease = new System.Windows.Forms.CheckBox();
            this.MouseLookMode = new System.Windows.Forms.CheckBox();
            this.tbInput = new System.Windows.Forms.DXITextBox();
            this.MouseHotSpot = new System.Windows.Forms.PictureBox();
            this.tbDevice = new System.Windows.Forms.TextBox();
            this.bnChange = new System.Windows.Forms.Button();
            this.bnAdd = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.bnDelete = new System.Windows.Forms.Button();
            this.tabUtilities = new System.Windows.Forms.TabControl();
            this.tpgUsage = new System.Windows.Forms.TabPage();
            this.lvUseList = new System.Windows.Forms.DXIListView();
            this.Shortcut = new System.Windows.Forms.ColumnHeader();
            this.Down = new System.Windows.Forms.ColumnHeader();
            this.Up = new System.Windows.Forms.ColumnHeader();
            this.Cam = new System.Windows.Forms.ColumnHeader();
            this.GM = new System.Windows.Forms.ColumnHeader();
            this.tpgKeyMap = new System.Windows.Forms.TabPage();
            this.lvKeyUsage = new System.Windows.Forms.ListView();
            this.colKey = new System.Windows.Forms.ColumnHeader();
            this.colAlone = new System.Windows.Forms.ColumnHeader();
            this.colCtrl = new System.Windows.Forms.ColumnHeader();
            this.colShift = new System.Windows.Forms.ColumnHeader();
            this.colCtrlShift = new System.Windows.Forms.ColumnHeader();
            this.colOther = new System.Windows.Forms.ColumnHeader();
            this.tpgCommand = new System.Windows.Forms.TabPage();
            this.gbTestCmd = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbTestCmd = new System.Windows.Forms.TextBox();
            this.bnTestCmd = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.udTestParam = new System.Windows.Forms.NumericUpDown();
            this.lbTestMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.stbMain = new System.Windows.Forms.StatusStrip();
            this.lbErrMsg = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbCommand = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.splitRight.Panel1.SuspendLayout();
            this.splitRight.Panel2.SuspendLayout();
            this.splitRight.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.gbParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRepeat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MouseHotSpot)).BeginInit();
            this.tabUtilities.SuspendLayout();
            this.tpgUsage.SuspendLayout();
            this.tpgKeyMap.SuspendLayout();
            this.tpgCommand.SuspendLayout();
            this.gbTestCmd.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTestParam)).BeginInit();
            this.stbMain.SuspendLayout();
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
            this.splitMain.Panel1.Controls.Add(this.tvEvents);
            // 
            // splitMain.Panel2
            // 
            this.splitMain.Panel2.Controls.Add(this.splitRight);
            this.splitMain.Size = new System.Drawing.Size(676, 485);
            this.splitMain.SplitterDistance = 356;
            this.splitMain.TabIndex = 1;
            // 
            // tvEvents
            // 
            this.tvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvEvents.HideSelection = false;
            this.tvEvents.Location = new System.Drawing.Point(0, 0);
            this.tvEvents.Name = "tvEvents";
            this.tvEvents.ShowLines = false;
            this.tvEvents.ShowNodeToolTips = true;
            this.tvEvents.Size = new System.Drawing.Size(356, 485);
            this.tvEvents.TabIndex = 0;
            this.tvEvents.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvEvents_BeforeSelect);
            this.tvEvents.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvEvents_AfterSelect);
            this.tvEvents.DoubleClick += new System.EventHandler(this.tvEvents_DoubleClick);
            // 
            // splitRight
            // 
            this.splitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRight.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitRight.IsSplitterFixed = true;
            this.splitRight.Location = new System.Drawing.Point(0, 0);
            this.splitRight.Name = "splitRight";
            this.splitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitRight.Panel1
            // 
            this.splitRight.Panel1.Controls.Add(this.toolStrip);
            this.splitRight.Panel1.Controls.Add(this.gbParameters);
            this.splitRight.Panel1.Controls.Add(this.tbInput);
            this.splitRight.Panel1.Controls.Add(this.MouseHotSpot);
            this.splitRight.Panel1.Controls.Add(this.tbDevice);
            this.splitRight.Panel1.Controls.Add(this.bnChange);
            this.splitRight.Panel1.Controls.Add(this.bnAdd);
            this.splitRight.Panel1.Controls.Add(this.label4);
            this.splitRight.Panel1.Controls.Add(this.label3);
            this.splitRight.Panel1.Controls.Add(this.bnDelete);
            // 
            // splitRight.Panel2
            // 
            this.splitRight.Panel2.Controls.Add(this.tabUtilities);
            this.splitRight.Size = new System.Drawing.Size(316, 485);
            this.splitRight.SplitterDistance = 218;
            this.splitRight.TabIndex = 19;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenStrip,
            this.SaveStrip,
            this.toolStripSeparator1,
            this.Search,
            this.toolStripSeparator2,
            this.mnSlew});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(316, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // OpenStrip
            // 
            this.OpenStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OpenStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenStd,
            this.Open});
            this.OpenStrip.Image = global::FSXcontrols.Properties.Resources.folder_open_16;
            this.OpenStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OpenStrip.Name = "OpenStrip";
            this.OpenStrip.Size = new System.Drawing.Size(32, 22);
            this.OpenStrip.Text = "&Open";
            this.OpenStrip.ButtonClick += new System.EventHandler(this.OpenStrip_ButtonClick);
            // 
            // OpenStd
            // 
            this.OpenStd.Image = global::FSXcontrols.Properties.Resources.applications_16;
            this.OpenStd.Name = "OpenStd";
            this.OpenStd.Size = new System.Drawing.Size(175, 22);
            this.OpenStd.Text = "&Open Standard.xml";
            this.OpenStd.ToolTipText = "Load default FSX configuration file";
            this.OpenStd.Click += new System.EventHandler(this.OpenStd_Click);
            // 
            // Open
            // 
            this.Open.Image = global::FSXcontrols.Properties.Resources.folder_open_16;
            this.Open.Name = "Open";
            this.Open.Size = new System.Drawing.Size(175, 22);
            this.Open.Text = "O&pen...";
            this.Open.ToolTipText = "Load specified file";
            this.Open.Click += new System.EventHandler(this.Open_Click);
            // 
            // SaveStrip
            // 
            this.SaveStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SaveStd,
            this.Save,
            this.SaveAs});
            this.SaveStrip.Image = global::FSXcontrols.Properties.Resources.save_16;
            this.SaveStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveStrip.Name = "SaveStrip";
            this.SaveStrip.Size = new System.Drawing.Size(32, 22);
            this.SaveStrip.Text = "&Save";
            this.SaveStrip.ToolTipText = "Save configuration";
            this.SaveStrip.ButtonClick += new System.EventHandler(this.SaveStrip_ButtonClick);
            // 
            // SaveStd
            // 
            this.SaveStd.Image = global::FSXcontrols.Properties.Resources.applications_16;
            this.SaveStd.Name = "SaveStd";
            this.SaveStd.Size = new System.Drawing.Size(170, 22);
            this.SaveStd.Text = "Save Standar&d.xml";
            this.SaveStd.ToolTipText = "Save defaut FSX configuration file";
            this.SaveStd.Click += new System.EventHandler(this.SaveStd_Click);
            // 
            // Save
            // 
            this.Save.Image = global::FSXcontrols.Properties.Resources.save_16;
            this.Save.Name = "Save";
            this.Save.Size = new System.Drawing.Size(170, 22);
            this.Save.Text = "&Save";
            this.Save.ToolTipText = "Save file";
            this.Save.Click += new System.EventHandler(this.Save_Click);
            // 
            // SaveAs
            // 
            this.SaveAs.Image = global::FSXcontrols.Properties.Resources.computer_16;
            this.SaveAs.Name = "SaveAs";
            this.SaveAs.Size = new System.Drawing.Size(170, 22);
            this.SaveAs.Text = "Save &As...";
            this.SaveAs.ToolTipText = "Save to specified file";
            this.SaveAs.Click += new System.EventHandler(this.SaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // Search
            // 
            this.Search.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Search.Margin = new System.Windows.Forms.Padding(1);
            this.Search.Name = "Search";
            this.Search.Size = new System.Drawing.Size(128, 23);
            this.Search.Text = "Search";
            this.Search.ToolTipText = "Search for command";
            this.Search.Enter += new EventHandler(this.Search_Enter);
            this.Search.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Search_KeyPress);
            this.Search.TextChanged += new System.EventHandler(this.Search_TextChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // mnSlew
            // 
            this.mnSlew.CheckOnClick = true;
            this.mnSlew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mnSlew.Image = ((System.Drawing.Image)(resources.GetObject("mnSlew.Image")));
            this.mnSlew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnSlew.Name = "mnSlew";
            this.mnSlew.Size = new System.Drawing.Size(69, 22);
            this.mnSlew.Text = "Slew mode";
            this.mnSlew.CheckedChanged += new System.EventHandler(this.mnSlew_CheckedChanged);
            // 
            // gbParameters
            // 
            this.gbParameters.Controls.Add(this.udValue);
            this.gbParameters.Controls.Add(this.udRepeat);
            this.gbParameters.Controls.Add(this.label2);
            this.gbParameters.Controls.Add(this.label1);
            this.gbParameters.Controls.Add(this.cbRelease);
            this.gbParameters.Controls.Add(this.MouseLookMode);
            this.gbParameters.Location = new System.Drawing.Point(93, 89);
            this.gbParameters.Name = "gbParameters";
            this.gbParameters.Size = new System.Drawing.Size(208, 114);
            this.gbParameters.TabIndex = 7;
            this.gbParameters.TabStop = false;
            this.gbParameters.Text = "Command parameters";
            // 
            // udValue
            // 
            this.udValue.Location = new System.Drawing.Point(6, 88);
            this.udValue.Maximum = new decimal(new int[] {
            16384,
            0,
            0,
            0});
            this.udValue.Minimum = new decimal(new int[] {
            16384,
            0,
            0,
            -2147483648});
            this.udValue.Name = "udValue";
            this.udValue.Size = new System.Drawing.Size(42, 20);
            this.udValue.TabIndex = 3;
            this.udValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.udValue.ValueChanged += new System.EventHandler(Command_Changed);
            // 
            // udRepeat
            // 
            this.udRepeat.Enabled = false;
            this.udRepeat.Location = new System.Drawing.Point(6, 61);
            this.udRepeat.Maximum = new decimal(new int[] {
            18,
            0,
            0,
            0});
            this.udRepeat.Name = "udRepeat";
            this.udRepeat.Size = new System.Drawing.Size(42, 20);
            this.udRepeat.TabIndex = 2;
            this.udRepeat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.udRepeat.ValueChanged += new System.EventHandler(Command_Changed);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(54, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Repeat counter (0 - no repeat)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Command parameter";
            // 
            // cbRelease
            // 
            this.cbRelease.AutoSize = true;
            this.cbRelease.Enabled = false;
            this.cbRelease.Location = new System.Drawing.Point(9, 18);
            this.cbRelease.Name = "cbRelease";
            this.cbRelease.Size = new System.Drawing.Size(110, 17);
            this.cbRelease.TabIndex = 0;
            this.cbRelease.Text = "On button release";
            this.cbRelease.UseVisualStyleBackColor = true;
            this.cbRelease.CheckedChanged += new System.EventHandler(this.cbRelease_CheckedChanged);
            // 
            // MouseLookMode
            // 
            this.MouseLookMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MouseLookMode.AutoSize = true;
            this.MouseLookMode.Checked = true;
            this.MouseLookMode.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.MouseLookMode.Enabled = false;
            this.MouseLookMode.Location = new System.Drawing.Point(9, 38);
            this.MouseLookMode.Name = "MouseLookMode";
            this.MouseLookMode.Size = new System.Drawing.Size(85, 17);
            this.MouseLookMode.TabIndex = 1;
            this.MouseLookMode.Text = "Mouse Look";
            this.MouseLookMode.UseVisualStyleBackColor = true;
            this.MouseLookMode.CheckStateChanged += new System.EventHandler(this.MouseLookMode_CheckStateChanged);
            this.MouseLookMode.EnabledChanged += new System.EventHandler(this.MouseLookMode_EnabledChanged);
            // 
            // tbInput
            // 
            this.tbInput.AcceptsReturn = true;
            this.tbInput.AcceptsTab = true;
            this.tbInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbInput.Location = new System.Drawing.Point(12, 45);
            this.tbInput.Multiline = true;
            this.tbInput.Name = "tbInput";
            this.tbInput.ReadOnly = true;
            this.tbInput.Size = new System.Drawing.Size(251, 20);
            this.tbInput.TabIndex = 2;
            this.tbInput.TabStop = false;
            this.tbInput.Click += new System.EventHandler(this.tbInput_Click);
            this.tbInput.ReadOnlyChanged += new System.EventHandler(this.tbInput_ReadOnlyChanged);
            this.tbInput.TextChanged += new System.EventHandler(this.Command_Changed);
            this.tbInput.Enter += new System.EventHandler(this.tbInput_Enter);
            this.tbInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbInput_KeyPress);
            this.tbInput.Leave += new System.EventHandler(this.tbInput_Leave);
            // 
            // MouseHotSpot
            // 
            this.MouseHotSpot.BackgroundImage = global::FSXcontrols.Properties.Resources.Mouse32;
            this.MouseHotSpot.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.MouseHotSpot.Location = new System.Drawing.Point(269, 33);
            this.MouseHotSpot.Name = "MouseHotSpot";
            this.MouseHotSpot.Size = new System.Drawing.Size(32, 32);
            this.MouseHotSpot.TabIndex = 17;
            this.MouseHotSpot.TabStop = false;
            this.MouseHotSpot.Visible = false;
            this.MouseHotSpot.MouseEnter += new System.EventHandler(this.MouseHotSpot_MouseEnter);
            this.MouseHotSpot.MouseLeave += new System.EventHandler(this.MouseHotSpot_MouseLeave);
            // 
            // tbDevice
            // 
            this.tbDevice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbDevice.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbDevice.Location = new System.Drawing.Point(56, 68);
            this.tbDevice.Name = "tbDevice";
            this.tbDevice.ReadOnly = true;
            this.tbDevice.Size = new System.Drawing.Size(245, 13);
            this.tbDevice.TabIndex = 3;
            this.tbDevice.TabStop = false;
            this.tbDevice.TextChanged += new System.EventHandler(this.CmdDevice_TextChanged);
            // 
            // bnChange
            // 
            this.bnChange.Enabled = false;
            this.bnChange.Location = new System.Drawing.Point(12, 140);
            this.bnChange.Name = "bnChange";
            this.bnChange.Size = new System.Drawing.Size(75, 23);
            this.bnChange.TabIndex = 5;
            this.bnChange.Text = "Change";
            this.bnChange.UseVisualStyleBackColor = true;
            this.bnChange.Click += new System.EventHandler(this.bnChange_Click);
            // 
            // bnAdd
            // 
            this.bnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bnAdd.Enabled = false;
            this.bnAdd.Location = new System.Drawing.Point(12, 101);
            this.bnAdd.Name = "bnAdd";
            this.bnAdd.Size = new System.Drawing.Size(75, 23);
            this.bnAdd.TabIndex = 4;
            this.bnAdd.Text = "Add";
            this.bnAdd.UseVisualStyleBackColor = true;
            this.bnAdd.Click += new System.EventHandler(this.bnAdd_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Device:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(212, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Keyboard or joystick shortcut (click to clear)";
            // 
            // bnDelete
            // 
            this.bnDelete.Enabled = false;
            this.bnDelete.Location = new System.Drawing.Point(12, 179);
            this.bnDelete.Name = "bnDelete";
            this.bnDelete.Size = new System.Drawing.Size(75, 23);
            this.bnDelete.TabIndex = 6;
            this.bnDelete.Text = "Delete";
            this.bnDelete.UseVisualStyleBackColor = true;
            this.bnDelete.Click += new System.EventHandler(this.bnDelete_Click);
            // 
            // tabUtilities
            // 
            this.tabUtilities.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabUtilities.Controls.Add(this.tpgUsage);
            this.tabUtilities.Controls.Add(this.tpgKeyMap);
            this.tabUtilities.Controls.Add(this.tpgCommand);
            this.tabUtilities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabUtilities.Location = new System.Drawing.Point(0, 0);
            this.tabUtilities.Name = "tabUtilities";
            this.tabUtilities.SelectedIndex = 0;
            this.tabUtilities.Size = new System.Drawing.Size(316, 263);
            this.tabUtilities.TabIndex = 0;
            this.tabUtilities.Click += new EventHandler(this.tabUtilities_Click);
            // 
            // tpgUsage
            // 
            this.tpgUsage.Controls.Add(this.lvUseList);
            this.tpgUsage.Location = new System.Drawing.Point(4, 25);
            this.tpgUsage.Name = "tpgUsage";
            this.tpgUsage.Padding = new System.Windows.Forms.Padding(3);
            this.tpgUsage.Size = new System.Drawing.Size(308, 234);
            this.tpgUsage.TabIndex = 0;
            this.tpgUsage.Text = "Find control usage";
            this.tpgUsage.UseVisualStyleBackColor = true;
            // 
            // lvUseList
            // 
            this.lvUseList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Shortcut,
            this.Down,
            this.Up,
            this.Cam,
            this.GM});
            this.lvUseList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvUseList.FullRowSelect = true;
            this.lvUseList.GridLines = true;
            this.lvUseList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvUseList.Location = new System.Drawing.Point(3, 3);
            this.lvUseList.MultiSelect = false;
            this.lvUseList.Name = "lvUseList";
            this.lvUseList.ShowItemToolTips = true;
            this.lvUseList.Size = new System.Drawing.Size(302, 228);
            this.lvUseList.TabIndex = 0;
            this.lvUseList.UseCompatibleStateImageBehavior = false;
            this.lvUseList.View = System.Windows.Forms.View.Details;
            this.lvUseList.Click += new System.EventHandler(this.lvUseList_Click);
            this.lvUseList.Enter += new System.EventHandler(this.lvUseList_Enter);
            this.lvUseList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvUseList_KeyPress);
            this.lvUseList.Leave += new System.EventHandler(this.lvUseList_Leave);
            this.lvUseList.MouseEnter += new EventHandler(this.lvUseList_MouseEnter);
            this.lvUseList.MouseLeave += new EventHandler(this.lvUseList_MouseLeave);
            this.lvUseList.MouseMove += new MouseEventHandler(this.lvUseList_MouseMove);
            // 
            // Shortcut
            // 
            this.Shortcut.Text = "Shortcut";
            this.Shortcut.Width = 158;
            // 
            // Down
            // 
            this.Down.Text = "Dn";
            this.Down.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Down.Width = 30;
            // 
            // Up
            // 
            this.Up.Text = "Up";
            this.Up.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Up.Width = 30;
            // 
            // Cam
            // 
            this.Cam.Text = "Cam";
            this.Cam.Width = 38;
            // 
            // GM
            // 
            this.GM.Text = "GM";
            this.GM.Width = 34;
            // 
            // tpgKeyMap
            // 
            this.tpgKeyMap.Controls.Add(this.lvKeyUsage);
            this.tpgKeyMap.Location = new System.Drawing.Point(4, 25);
            this.tpgKeyMap.Name = "tpgKeyMap";
            this.tpgKeyMap.Size = new System.Drawing.Size(308, 234);
            this.tpgKeyMap.TabIndex = 2;
            this.tpgKeyMap.Text = "FSX key usage";
            this.tpgKeyMap.UseVisualStyleBackColor = true;
            // 
            // lvKeyUsage
            // 
            this.lvKeyUsage.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colKey,
            this.colAlone,
            this.colCtrl,
            this.colShift,
            this.colCtrlShift,
            this.colOther});
            this.lvKeyUsage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvKeyUsage.FullRowSelect = true;
            this.lvKeyUsage.GridLines = true;
            this.lvKeyUsage.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvKeyUsage.Location = new System.Drawing.Point(0, 0);
            this.lvKeyUsage.MultiSelect = false;
            this.lvKeyUsage.Name = "lvKeyUsage";
            this.lvKeyUsage.ShowItemToolTips = true;
            this.lvKeyUsage.Size = new System.Drawing.Size(308, 234);
            this.lvKeyUsage.TabIndex = 0;
            this.lvKeyUsage.UseCompatibleStateImageBehavior = false;
            this.lvKeyUsage.View = System.Windows.Forms.View.Details;
            this.lvKeyUsage.Click += new System.EventHandler(this.lvKeyUsage_Click);
            this.lvKeyUsage.Enter += new System.EventHandler(this.lvKeyUsage_Enter);
            this.lvKeyUsage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvKeyUsage_KeyPress);
            this.lvKeyUsage.Leave += new System.EventHandler(this.lvKeyUsage_Leave);
            this.lvKeyUsage.MouseEnter += new EventHandler(this.lvKeyUsage_MouseEnter);
            this.lvKeyUsage.MouseLeave += new EventHandler(this.lvKeyUsage_MouseLeave);
            this.lvKeyUsage.MouseMove += new MouseEventHandler(this.lvKeyUsage_MouseMove);
            // 
            // colKey
            // 
            this.colKey.Text = "Key";
            this.colKey.Width = 131;
            // 
            // colAlone
            // 
            this.colAlone.Text = "--";
            this.colAlone.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colAlone.Width = 30;
            // 
            // colCtrl
            // 
            this.colCtrl.Text = "Ctl";
            this.colCtrl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colCtrl.Width = 30;
            // 
            // colShift
            // 
            this.colShift.Text = "Shf";
            this.colShift.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colShift.Width = 30;
            // 
            // colCtrlShift
            // 
            this.colCtrlShift.Text = "CS";
            this.colCtrlShift.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colCtrlShift.Width = 30;
            // 
            // colOther
            // 
            this.colOther.Text = "...";
            this.colOther.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colOther.Width = 30;
            // 
            // tpgCommand
            // 
            this.tpgCommand.Controls.Add(this.gbTestCmd);
            this.tpgCommand.Controls.Add(this.lbTestMessage);
            this.tpgCommand.Location = new System.Drawing.Point(4, 25);
            this.tpgCommand.Name = "tpgCommand";
            this.tpgCommand.Padding = new System.Windows.Forms.Padding(3);
            this.tpgCommand.Size = new System.Drawing.Size(308, 234);
            this.tpgCommand.TabIndex = 1;
            this.tpgCommand.Text = "Send command";
            this.tpgCommand.UseVisualStyleBackColor = true;
            this.tpgCommand.Enter += new EventHandler(this.tabCommand_Enter);
            // 
            // gbTestCmd
            // 
            this.gbTestCmd.Controls.Add(this.label5);
            this.gbTestCmd.Controls.Add(this.tbTestCmd);
            this.gbTestCmd.Controls.Add(this.bnTestCmd);
            this.gbTestCmd.Controls.Add(this.label6);
            this.gbTestCmd.Controls.Add(this.udTestParam);
            this.gbTestCmd.Location = new System.Drawing.Point(8, 6);
            this.gbTestCmd.Name = "gbTestCmd";
            this.gbTestCmd.Size = new System.Drawing.Size(260, 72);
            this.gbTestCmd.TabIndex = 5;
            this.gbTestCmd.TabStop = false;
            this.gbTestCmd.Text = "Send command to FSX";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Command";
            // 
            // tbTestCmd
            // 
            this.tbTestCmd.Location = new System.Drawing.Point(66, 13);
            this.tbTestCmd.Name = "tbTestCmd";
            this.tbTestCmd.Size = new System.Drawing.Size(188, 20);
            this.tbTestCmd.TabIndex = 0;
            this.tbTestCmd.TextChanged += new EventHandler(this.tbTestCmd_TextChanged);
            // 
            // bnTestCmd
            // 
            this.bnTestCmd.Enabled = false;
            this.bnTestCmd.Location = new System.Drawing.Point(166, 39);
            this.bnTestCmd.Name = "bnTestCmd";
            this.bnTestCmd.Size = new System.Drawing.Size(88, 23);
            this.bnTestCmd.TabIndex = 3;
            this.bnTestCmd.Text = "Send";
            this.bnTestCmd.UseVisualStyleBackColor = true;
            this.bnTestCmd.Click += new EventHandler(this.bnTestCmd_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 44);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "Parameter";
            // 
            // udTestParam
            // 
            this.udTestParam.Location = new System.Drawing.Point(66, 42);
            this.udTestParam.Maximum = new decimal(new int[] {
            16384,
            0,
            0,
            0});
            this.udTestParam.Minimum = new decimal(new int[] {
            16384,
            0,
            0,
            -2147483648});
            this.udTestParam.Name = "udTestParam";
            this.udTestParam.Size = new System.Drawing.Size(61, 20);
            this.udTestParam.TabIndex = 2;
            this.udTestParam.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lbTestMessage
            // 
            this.lbTestMessage.ForeColor = System.Drawing.Color.Red;
            this.lbTestMessage.Location = new System.Drawing.Point(9, 81);
            this.lbTestMessage.Name = "lbTestMessage";
            this.lbTestMessage.Size = new System.Drawing.Size(259, 43);
            this.lbTestMessage.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 0;
            // 
            // stbMain
            // 
            this.stbMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbErrMsg,
            this.lbStatus,
            this.lbCommand});
            this.stbMain.Location = new System.Drawing.Point(0, 485);
            this.stbMain.Name = "stbMain";
            this.stbMain.Size = new System.Drawing.Size(676, 22);
            this.stbMain.TabIndex = 2;
            // 
            // lbErrMsg
            // 
            this.lbErrMsg.BackColor = System.Drawing.Color.Red;
            this.lbErrMsg.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lbErrMsg.ForeColor = System.Drawing.Color.White;
            this.lbErrMsg.Name = "lbErrMsg";
            this.lbErrMsg.Size = new System.Drawing.Size(35, 17);
            this.lbErrMsg.Text = "Error";
            this.lbErrMsg.Visible = false;
            // 
            // lbStatus
            // 
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(361, 17);
            this.lbStatus.Spring = true;
            this.lbStatus.Text = "Status";
            // 
            // lbCommand
            // 
            this.lbCommand.AutoSize = false;
            this.lbCommand.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.lbCommand.Name = "lbCommand";
            this.lbCommand.Size = new System.Drawing.Size(300, 17);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(93, 22);
            this.toolStripLabel1.Text = "toolStripLabel1";
            // 
            // CommandsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.stbMain);
            this.Name = "CommandsControl";
            this.Size = new System.Drawing.Size(676, 507);
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            this.splitMain.ResumeLayout(false);
            this.splitRight.Panel1.ResumeLayout(false);
            this.splitRight.Panel1.PerformLayout();
            this.splitRight.Panel2.ResumeLayout(false);
            this.splitRight.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.gbParameters.ResumeLayout(false);
            this.gbParameters.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udRepeat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MouseHotSpot)).EndInit();
            this.tabUtilities.ResumeLayout(false);
            this.tpgUsage.ResumeLayout(false);
            this.tpgKeyMap.ResumeLayout(false);
            this.tpgCommand.ResumeLayout(false);
            this.gbTestCmd.ResumeLayout(false);
            this.gbTestCmd.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTestParam)).EndInit();
            this.stbMain.ResumeLayout(false);
            this.stbMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

namespace FSXcontrols {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections.Generic;

	public partial class GhostMouseControl: UserControl {
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			ToolStripDropDownButton filterDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GhostMouseControl));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			mfAdvanced = new System.Windows.Forms.ToolStripMenuItem();
			mfMultiEngine = new System.Windows.Forms.ToolStripMenuItem();
			mfAxis = new System.Windows.Forms.ToolStripMenuItem();
			splitMain = new System.Windows.Forms.SplitContainer();
			splitLeft = new System.Windows.Forms.SplitContainer();
			splitTree = new System.Windows.Forms.SplitContainer();
			tvEvents = new System.Windows.Forms.TreeView();
			cmEventTree = new System.Windows.Forms.ContextMenuStrip(this.components);
			mnCollapse = new System.Windows.Forms.ToolStripMenuItem();
			lvDupes = new System.Windows.Forms.ListView();
			colText = new System.Windows.Forms.ColumnHeader();
			flowCmdParams = new System.Windows.Forms.FlowLayoutPanel();
			gbEvent = new System.Windows.Forms.GroupBox();
			gbRepeat = new System.Windows.Forms.Panel();
			cbMouseLook = new System.Windows.Forms.CheckBox();
			rbPress = new System.Windows.Forms.RadioButton();
			rbRelease = new System.Windows.Forms.RadioButton();
			cbRBAccelerator = new System.Windows.Forms.CheckBox();
			udRepeat = new System.Windows.Forms.NumericUpDown();
			rbClick = new System.Windows.Forms.RadioButton();
			lRepeat = new System.Windows.Forms.Label();
			rbHold = new System.Windows.Forms.RadioButton();
			bnDelete = new System.Windows.Forms.Button();
			button3 = new System.Windows.Forms.Button();
			bnAccept = new System.Windows.Forms.Button();
			bnCancel = new System.Windows.Forms.Button();
			button1 = new System.Windows.Forms.Button();
			lbDevice = new System.Windows.Forms.Label();
			bnEvent = new System.Windows.Forms.Button();
			pbMouseHotSpot = new System.Windows.Forms.PictureBox();
			tbEvent = new System.Windows.Forms.TextBox();
			lEvent = new System.Windows.Forms.Label();
			stbError = new System.Windows.Forms.Label();
			gbACFilter = new System.Windows.Forms.GroupBox();
			cbFSXnative = new System.Windows.Forms.CheckBox();
			gbCategory = new System.Windows.Forms.GroupBox();
			cbAll = new System.Windows.Forms.CheckBox();
			pnCraftType = new System.Windows.Forms.Panel();
			label2 = new System.Windows.Forms.Label();
			cbR_Piston = new System.Windows.Forms.CheckBox();
			cbA_Piston = new System.Windows.Forms.CheckBox();
			label1 = new System.Windows.Forms.Label();
			cbA_Turbo = new System.Windows.Forms.CheckBox();
			cbA_Jet = new System.Windows.Forms.CheckBox();
			cbA_Sail = new System.Windows.Forms.CheckBox();
			label3 = new System.Windows.Forms.Label();
			cbR_Turbo = new System.Windows.Forms.CheckBox();
			lbGroup = new System.Windows.Forms.Label();
			cbGroups = new System.Windows.Forms.ComboBox();
			gbOptions = new System.Windows.Forms.GroupBox();
			bnClearScript = new System.Windows.Forms.Button();
			lbScript = new System.Windows.Forms.Label();
			tbScript = new System.Windows.Forms.TextBox();
			udParameter = new System.Windows.Forms.NumericUpDown();
			lbParameter = new System.Windows.Forms.Label();
			gbMouseEvents = new System.Windows.Forms.GroupBox();
			rbNull = new System.Windows.Forms.RadioButton();
			rbRight = new System.Windows.Forms.RadioButton();
			rbMiddle = new System.Windows.Forms.RadioButton();
			rbLeft = new System.Windows.Forms.RadioButton();
			tsFiles = new System.Windows.Forms.ToolStrip();
			bnOpenStrip = new System.Windows.Forms.ToolStripSplitButton();
			bnOpenStd = new System.Windows.Forms.ToolStripMenuItem();
			bnOpen = new System.Windows.Forms.ToolStripMenuItem();
			bnSaveStrip = new System.Windows.Forms.ToolStripSplitButton();
			bnSaveStd = new System.Windows.Forms.ToolStripMenuItem();
			bnSave = new System.Windows.Forms.ToolStripMenuItem();
			bnSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			bnRevert = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			lbFind = new System.Windows.Forms.ToolStripLabel();
			tbSearch = new System.Windows.Forms.ToolStripTextBoxEx();
			toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			bnSlew = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			splitTools = new System.Windows.Forms.SplitContainer();
			tabUtilities = new System.Windows.Forms.TabControl();
			tpgKeyMap = new System.Windows.Forms.TabPage();
			gridUsage = new System.Windows.Forms.DataGridView();
			clKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
			clSingle = new System.Windows.Forms.DataGridViewTextBoxColumn();
			clCtrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
			clShift = new System.Windows.Forms.DataGridViewTextBoxColumn();
			clCtrlShift = new System.Windows.Forms.DataGridViewTextBoxColumn();
			clOthers = new System.Windows.Forms.DataGridViewTextBoxColumn();
			statusStrip1 = new System.Windows.Forms.StatusStrip();
			stbStatus = new System.Windows.Forms.ToolStripStatusLabel();
			tpgScript = new System.Windows.Forms.TabPage();
			tpgCommand = new System.Windows.Forms.TabPage();
			pnlModelScripts = new System.Windows.Forms.Panel();
			lvControls = new System.Windows.Forms.ListView();
			colControls = new System.Windows.Forms.ColumnHeader();
			tsScriptLib = new System.Windows.Forms.ToolStrip();
			lbModel = new System.Windows.Forms.ToolStripLabel();
			cbModelFile = new System.Windows.Forms.ToolStripComboBox();
			bnUser = new System.Windows.Forms.ToolStripButton();
			bnAnonym = new System.Windows.Forms.ToolStripButton();
			bnScriptTooltip = new System.Windows.Forms.ToolStripButton();
			pbBoxes = new System.Windows.Forms.PictureBox();
			ModuleMenu = new System.Windows.Forms.ContextMenuStrip(components);
			mnCollapse1 = new System.Windows.Forms.ToolStripMenuItem();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			mnLoadDump = new System.Windows.Forms.ToolStripMenuItem();
			mnRequestDump = new System.Windows.Forms.ToolStripMenuItem();
			GaugeMenu = new System.Windows.Forms.ContextMenuStrip(components);
			mnPanelImage = new System.Windows.Forms.ToolStripMenuItem();
			mnSetImage = new System.Windows.Forms.ToolStripMenuItem();
			mnDefaultImage = new System.Windows.Forms.ToolStripMenuItem();
			BoxToolTip = new System.Windows.Forms.ToolTip(components);
			((System.ComponentModel.ISupportInitialize)(splitMain)).BeginInit();
			splitMain.Panel1.SuspendLayout();
			splitMain.Panel2.SuspendLayout();
			splitMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(splitLeft)).BeginInit();
			splitLeft.Panel1.SuspendLayout();
			splitLeft.Panel2.SuspendLayout();
			splitLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(splitTree)).BeginInit();
			splitTree.Panel1.SuspendLayout();
			splitTree.Panel2.SuspendLayout();
			splitTree.SuspendLayout();
			cmEventTree.SuspendLayout();
			flowCmdParams.SuspendLayout();
			gbEvent.SuspendLayout();
			gbRepeat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(udRepeat)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pbMouseHotSpot)).BeginInit();
			gbACFilter.SuspendLayout();
			gbCategory.SuspendLayout();
			pnCraftType.SuspendLayout();
			gbOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(udParameter)).BeginInit();
			gbMouseEvents.SuspendLayout();
			tsFiles.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(splitTools)).BeginInit();
			splitTools.Panel1.SuspendLayout();
			splitTools.Panel2.SuspendLayout();
			splitTools.SuspendLayout();
			tabUtilities.SuspendLayout();
			tpgKeyMap.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(gridUsage)).BeginInit();
			statusStrip1.SuspendLayout();
			pnlModelScripts.SuspendLayout();
			tsScriptLib.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pbBoxes)).BeginInit();
			ModuleMenu.SuspendLayout();
			GaugeMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// filterDropDown
			// 
			filterDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mfAdvanced,
			mfMultiEngine,
			mfAxis});
			filterDropDown.Image = global::FSXcontrols.Properties.Resources.filter;
			filterDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			filterDropDown.Name = "mnFilter";
			filterDropDown.Size = new System.Drawing.Size(62, 23);
			filterDropDown.Text = "&Filter";
			filterDropDown.ToolTipText = "FSX command category filter";
			// 
			// mfAdvanced
			// 
			mfAdvanced.CheckOnClick = true;
			mfAdvanced.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			mfAdvanced.ForeColor = System.Drawing.Color.Blue;
			mfAdvanced.ImageTransparentColor = System.Drawing.Color.Magenta;
			mfAdvanced.Name = "mfAdvanced";
			mfAdvanced.Size = new System.Drawing.Size(138, 22);
			mfAdvanced.Text = "&Advanced";
			mfAdvanced.ToolTipText = "Show advanced commands";
			mfAdvanced.Click += new System.EventHandler(this.mnFilter_Changed);
			// 
			// mfMultiEngine
			// 
			mfMultiEngine.CheckOnClick = true;
			mfMultiEngine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			mfMultiEngine.ForeColor = System.Drawing.Color.Green;
			mfMultiEngine.ImageTransparentColor = System.Drawing.Color.Magenta;
			mfMultiEngine.Name = "mfMultiEngine";
			mfMultiEngine.RightToLeftAutoMirrorImage = true;
			mfMultiEngine.Size = new System.Drawing.Size(138, 22);
			mfMultiEngine.Text = "&MultiEngine";
			mfMultiEngine.ToolTipText = "Show individual engine commands";
			mfMultiEngine.Click += new System.EventHandler(this.mnFilter_Changed);
			// 
			// mfAxis
			// 
			mfAxis.CheckOnClick = true;
			mfAxis.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			mfAxis.ForeColor = System.Drawing.Color.Red;
			mfAxis.ImageTransparentColor = System.Drawing.Color.Magenta;
			mfAxis.Name = "mfAxis";
			mfAxis.Size = new System.Drawing.Size(138, 22);
			mfAxis.Text = "&Axis";
			mfAxis.ToolTipText = "Show axis-type (parameter sensitive) commands";
			mfAxis.Click += new System.EventHandler(this.mnFilter_Changed);
			// 
			// splitMain
			// 
			splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
			splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			splitMain.Location = new System.Drawing.Point(0, 0);
			splitMain.Name = "splitMain";
			// 
			// splitMain.Panel1
			// 
			splitMain.Panel1.Controls.Add(splitLeft);
			splitMain.Panel1.Controls.Add(this.tsFiles);
			// 
			// splitMain.Panel2
			// 
			splitMain.Panel2.Controls.Add(this.splitTools);
			splitMain.Size = new System.Drawing.Size(1153, 828);
			splitMain.SplitterDistance = 539;
			splitMain.TabIndex = 0;
			// 
			// splitLeft
			// 
			splitLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			splitLeft.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			splitLeft.IsSplitterFixed = true;
			splitLeft.Location = new System.Drawing.Point(0, 26);
			splitLeft.Name = "splitLeft";
			// 
			// splitLeft.Panel1
			// 
			splitLeft.Panel1.Controls.Add(splitTree);
			// 
			// splitLeft.Panel2
			// 
			splitLeft.Panel2.Controls.Add(flowCmdParams);
			splitLeft.Size = new System.Drawing.Size(539, 802);
			splitLeft.SplitterDistance = 291;
			splitLeft.TabIndex = 1;
			// 
			// splitTree
			// 
			splitTree.Dock = System.Windows.Forms.DockStyle.Fill;
			splitTree.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			splitTree.Location = new System.Drawing.Point(0, 0);
			splitTree.Name = "splitTree";
			splitTree.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitTree.Panel1
			// 
			splitTree.Panel1.Controls.Add(tvEvents);
			// 
			// splitTree.Panel2
			// 
			splitTree.Panel2.Controls.Add(lvDupes);
			splitTree.Size = new System.Drawing.Size(291, 802);
			splitTree.SplitterDistance = 675;
			splitTree.TabIndex = 0;
			// 
			// tvEvents
			// 
			tvEvents.ContextMenuStrip = cmEventTree;
			tvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
			tvEvents.HideSelection = false;
			tvEvents.Location = new System.Drawing.Point(0, 0);
			tvEvents.Name = "tvEvents";
			tvEvents.ShowNodeToolTips = true;
			tvEvents.Size = new System.Drawing.Size(291, 675);
			tvEvents.TabIndex = 0;
			tvEvents.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvEvents_AfterExpand);
			tvEvents.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvEvents_BeforeSelect);
			tvEvents.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvEvents_AfterSelect);
			tvEvents.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvEvents_NodeMouseClick);
			tvEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvEvents_MouseDown);
			tvEvents.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvEvents_NodeMouseDoubleClick);
			tvEvents.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvEvents_KeyDown);
			// 
			// cmEventTree
			// 
			cmEventTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mnCollapse});
			cmEventTree.Name = "cmEventTree";
			cmEventTree.Size = new System.Drawing.Size(135, 26);
			// 
			// mnCollapse
			// 
			mnCollapse.Name = "mnCollapse";
			mnCollapse.Size = new System.Drawing.Size(134, 22);
			mnCollapse.Text = "Collapse all";
			mnCollapse.Click += new System.EventHandler(this.mnCollapse_Click);
			// 
			// lvDupes
			// 
			lvDupes.AllowDrop = true;
			lvDupes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			colText});
			lvDupes.Dock = System.Windows.Forms.DockStyle.Fill;
			lvDupes.FullRowSelect = true;
			lvDupes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			lvDupes.HideSelection = false;
			lvDupes.LabelWrap = false;
			lvDupes.Location = new System.Drawing.Point(0, 0);
			lvDupes.MultiSelect = false;
			lvDupes.Name = "lvDupes";
			lvDupes.ShowItemToolTips = true;
			lvDupes.Size = new System.Drawing.Size(291, 123);
			lvDupes.TabIndex = 0;
			lvDupes.UseCompatibleStateImageBehavior = false;
			lvDupes.View = System.Windows.Forms.View.Details;
			lvDupes.SizeChanged += new System.EventHandler(this.lvDupes_SizeChanged);
			lvDupes.Click += new System.EventHandler(this.lvDupes_Click);
			// 
			// colText
			// 
			colText.Text = "";
			colText.Width = 338;
			// 
			// flowCmdParams
			// 
			flowCmdParams.Controls.Add(gbEvent);
			flowCmdParams.Controls.Add(stbError);
			flowCmdParams.Controls.Add(gbACFilter);
			flowCmdParams.Controls.Add(gbOptions);
			flowCmdParams.Controls.Add(gbMouseEvents);
			flowCmdParams.Dock = System.Windows.Forms.DockStyle.Fill;
			flowCmdParams.Location = new System.Drawing.Point(0, 0);
			flowCmdParams.Name = "flowCmdParams";
			flowCmdParams.Size = new System.Drawing.Size(244, 802);
			flowCmdParams.TabIndex = 19;
			// 
			// gbEvent
			// 
			gbEvent.Controls.Add(gbRepeat);
			gbEvent.Controls.Add(bnDelete);
			gbEvent.Controls.Add(button3);
			gbEvent.Controls.Add(bnAccept);
			gbEvent.Controls.Add(bnCancel);
			gbEvent.Controls.Add(button1);
			gbEvent.Controls.Add(lbDevice);
			gbEvent.Controls.Add(bnEvent);
			gbEvent.Controls.Add(pbMouseHotSpot);
			gbEvent.Controls.Add(tbEvent);
			gbEvent.Controls.Add(lEvent);
			gbEvent.Location = new System.Drawing.Point(3, 3);
			gbEvent.Name = "gbEvent";
			gbEvent.Size = new System.Drawing.Size(239, 236);
			gbEvent.TabIndex = 0;
			gbEvent.TabStop = false;
			gbEvent.Text = "Triggering event";
			// 
			// gbRepeat
			// 
			gbRepeat.Controls.Add(cbMouseLook);
			gbRepeat.Controls.Add(rbPress);
			gbRepeat.Controls.Add(rbRelease);
			gbRepeat.Controls.Add(cbRBAccelerator);
			gbRepeat.Controls.Add(udRepeat);
			gbRepeat.Controls.Add(rbClick);
			gbRepeat.Controls.Add(lRepeat);
			gbRepeat.Controls.Add(rbHold);
			gbRepeat.Location = new System.Drawing.Point(4, 113);
			gbRepeat.Name = "gbRepeat";
			gbRepeat.Size = new System.Drawing.Size(232, 119);
			gbRepeat.TabIndex = 20;
			// 
			// cbMouseLook
			// 
			cbMouseLook.AutoSize = true;
			cbMouseLook.Enabled = false;
			cbMouseLook.Location = new System.Drawing.Point(148, 68);
			cbMouseLook.Name = "cbMouseLook";
			cbMouseLook.Size = new System.Drawing.Size(81, 17);
			cbMouseLook.TabIndex = 7;
			cbMouseLook.Text = "Mouse look";
			cbMouseLook.UseVisualStyleBackColor = true;
			cbMouseLook.CheckedChanged += new System.EventHandler(this.cbMouseLook_CheckedChanged);
			// 
			// rbPress
			// 
			rbPress.Checked = true;
			rbPress.Image = global::FSXcontrols.Properties.Resources.down;
			rbPress.Location = new System.Drawing.Point(2, 0);
			rbPress.Name = "rbPress";
			rbPress.Size = new System.Drawing.Size(86, 23);
			rbPress.TabIndex = 0;
			rbPress.TabStop = true;
			rbPress.Text = "On press";
			rbPress.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			rbPress.UseVisualStyleBackColor = true;
			rbPress.Click += new System.EventHandler(this.rbRepeat_Click);
			// 
			// rbRelease
			// 
			rbRelease.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			rbRelease.Image = global::FSXcontrols.Properties.Resources.up;
			rbRelease.Location = new System.Drawing.Point(137, 0);
			rbRelease.Name = "rbRelease";
			rbRelease.Size = new System.Drawing.Size(92, 23);
			rbRelease.TabIndex = 1;
			rbRelease.Text = "On release";
			rbRelease.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
			rbRelease.UseVisualStyleBackColor = true;
			rbRelease.Click += new System.EventHandler(this.rbRepeat_Click);
			// 
			// cbRBAccelerator
			// 
			cbRBAccelerator.AutoSize = true;
			cbRBAccelerator.Enabled = false;
			cbRBAccelerator.Location = new System.Drawing.Point(2, 101);
			cbRBAccelerator.Name = "cbRBAccelerator";
			cbRBAccelerator.Size = new System.Drawing.Size(145, 17);
			cbRBAccelerator.TabIndex = 6;
			cbRBAccelerator.Text = "Right button acceleration";
			cbRBAccelerator.UseVisualStyleBackColor = true;
			cbRBAccelerator.CheckedChanged += new System.EventHandler(this.cbRBAccelerator_CheckedChanged);
			// 
			// udRepeat
			// 
			udRepeat.Location = new System.Drawing.Point(23, 29);
			udRepeat.Maximum = new decimal(new int[] {
			18,
			0,
			0,
			0});
			udRepeat.Minimum = new decimal(new int[] {
			4,
			0,
			0,
			-2147483648});
			udRepeat.Name = "udRepeat";
			udRepeat.Size = new System.Drawing.Size(33, 20);
			udRepeat.TabIndex = 2;
			udRepeat.ValueChanged += new System.EventHandler(this.udRepeat_ValueChanged);
			// 
			// rbClick
			// 
			rbClick.AutoSize = true;
			rbClick.Enabled = false;
			rbClick.Location = new System.Drawing.Point(2, 55);
			rbClick.Name = "rbClick";
			rbClick.Size = new System.Drawing.Size(124, 17);
			rbClick.TabIndex = 4;
			rbClick.Text = "Once on button click";
			rbClick.UseVisualStyleBackColor = true;
			rbClick.Click += new System.EventHandler(this.rbRepeat_Click);
			// 
			// lRepeat
			// 
			lRepeat.AutoSize = true;
			lRepeat.Location = new System.Drawing.Point(62, 31);
			lRepeat.Name = "lRepeat";
			lRepeat.Size = new System.Drawing.Size(101, 13);
			lRepeat.TabIndex = 3;
			lRepeat.Text = "Autorepeat in 1/18s";
			// 
			// rbHold
			// 
			rbHold.AutoSize = true;
			rbHold.Enabled = false;
			rbHold.Location = new System.Drawing.Point(2, 78);
			rbHold.Name = "rbHold";
			rbHold.Size = new System.Drawing.Size(122, 17);
			rbHold.TabIndex = 5;
			rbHold.Text = "Once on button hold";
			rbHold.UseVisualStyleBackColor = true;
			rbHold.Click += new System.EventHandler(this.rbRepeat_Click);
			// 
			// bnDelete
			// 
			bnDelete.Enabled = false;
			bnDelete.Image = global::FSXcontrols.Properties.Resources.editdelete;
			bnDelete.Location = new System.Drawing.Point(164, 81);
			bnDelete.Name = "bnDelete";
			bnDelete.Size = new System.Drawing.Size(69, 26);
			bnDelete.TabIndex = 3;
			bnDelete.Text = "Delete";
			bnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			bnDelete.UseVisualStyleBackColor = true;
			bnDelete.Click += new System.EventHandler(this.bnDelete_Click);
			// 
			// button3
			// 
			button3.Location = new System.Drawing.Point(168, 81);
			button3.Name = "button3";
			button3.Size = new System.Drawing.Size(61, 23);
			button3.TabIndex = 19;
			button3.Text = "button1";
			button3.UseVisualStyleBackColor = true;
			// 
			// bnAccept
			// 
			bnAccept.Enabled = false;
			bnAccept.Image = global::FSXcontrols.Properties.Resources.apply;
			bnAccept.Location = new System.Drawing.Point(6, 81);
			bnAccept.Name = "bnAccept";
			bnAccept.Size = new System.Drawing.Size(69, 26);
			bnAccept.TabIndex = 1;
			bnAccept.Text = "Accept";
			bnAccept.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			bnAccept.UseVisualStyleBackColor = true;
			bnAccept.EnabledChanged += new System.EventHandler(this.bnAccept_EnabledChanged);
			bnAccept.Click += new System.EventHandler(this.bnAccept_Click);
			// 
			// bnCancel
			// 
			bnCancel.Enabled = false;
			bnCancel.Image = global::FSXcontrols.Properties.Resources.cancel;
			bnCancel.Location = new System.Drawing.Point(85, 81);
			bnCancel.Name = "bnCancel";
			bnCancel.Size = new System.Drawing.Size(69, 26);
			bnCancel.TabIndex = 2;
			bnCancel.Text = "Cancel";
			bnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			bnCancel.UseVisualStyleBackColor = true;
			bnCancel.Click += new System.EventHandler(this.bnCancel_Click);
			// 
			// button1
			// 
			button1.Location = new System.Drawing.Point(6, 81);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(61, 23);
			button1.TabIndex = 19;
			button1.Text = "button1";
			button1.UseVisualStyleBackColor = true;
			// 
			// lbDevice
			// 
			lbDevice.ForeColor = System.Drawing.Color.RoyalBlue;
			lbDevice.Location = new System.Drawing.Point(6, 62);
			lbDevice.Name = "lbDevice";
			lbDevice.Size = new System.Drawing.Size(227, 16);
			lbDevice.TabIndex = 2;
			// 
			// bnEvent
			// 
			bnEvent.Enabled = false;
			bnEvent.Location = new System.Drawing.Point(108, 13);
			bnEvent.Name = "bnEvent";
			bnEvent.Size = new System.Drawing.Size(84, 20);
			bnEvent.TabIndex = 4;
			bnEvent.Text = "FSX event...";
			bnEvent.UseVisualStyleBackColor = true;
			bnEvent.Click += new System.EventHandler(this.bnEvent_Click);
			// 
			// pbMouseHotSpot
			// 
			pbMouseHotSpot.BackgroundImage = global::FSXcontrols.Properties.Resources.mouse;
			pbMouseHotSpot.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			pbMouseHotSpot.Location = new System.Drawing.Point(198, 23);
			pbMouseHotSpot.Name = "pbMouseHotSpot";
			pbMouseHotSpot.Size = new System.Drawing.Size(35, 36);
			pbMouseHotSpot.TabIndex = 18;
			pbMouseHotSpot.TabStop = false;
			BoxToolTip.SetToolTip(pbMouseHotSpot, "Hold cursor over the icon and press mouse button to enter mouse input command");
			pbMouseHotSpot.Visible = false;
			pbMouseHotSpot.MouseEnter += new System.EventHandler(this.pbMouseHotSpot_MouseEnter);
			pbMouseHotSpot.MouseLeave += new System.EventHandler(this.pbMouseHotSpot_MouseLeave);
			// 
			// tbEvent
			// 
			tbEvent.AcceptsTab = true;
			tbEvent.Enabled = false;
			tbEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			tbEvent.Location = new System.Drawing.Point(6, 39);
			tbEvent.Multiline = true;
			tbEvent.Name = "tbEvent";
			tbEvent.Size = new System.Drawing.Size(186, 20);
			tbEvent.TabIndex = 0;
			tbEvent.TabStop = false;
			tbEvent.Click += new System.EventHandler(this.tbEvent_Click);
			tbEvent.EnabledChanged += new System.EventHandler(this.tbEvent_EnabledChanged);
			tbEvent.TextChanged += new System.EventHandler(this.tbEvent_TextChanged);
			tbEvent.Enter += new System.EventHandler(this.tbEvent_Enter);
			tbEvent.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbEvent_KeyPress);
			tbEvent.Leave += new System.EventHandler(this.tbEvent_Leave);
			// 
			// lEvent
			// 
			lEvent.AutoSize = true;
			lEvent.Location = new System.Drawing.Point(3, 17);
			lEvent.Name = "lEvent";
			lEvent.Size = new System.Drawing.Size(60, 13);
			lEvent.TabIndex = 0;
			lEvent.Text = "Key/button";
			// 
			// stbError
			// 
			stbError.AutoSize = true;
			stbError.BackColor = System.Drawing.Color.Salmon;
			stbError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			stbError.ForeColor = System.Drawing.Color.White;
			stbError.Location = new System.Drawing.Point(3, 242);
			stbError.Name = "stbError";
			stbError.Size = new System.Drawing.Size(34, 13);
			stbError.TabIndex = 4;
			stbError.Text = "Error";
			stbError.Visible = false;
			// 
			// gbACFilter
			// 
			gbACFilter.Controls.Add(cbFSXnative);
			gbACFilter.Controls.Add(gbCategory);
			gbACFilter.Enabled = false;
			gbACFilter.Location = new System.Drawing.Point(3, 258);
			gbACFilter.Name = "gbACFilter";
			gbACFilter.Size = new System.Drawing.Size(239, 197);
			gbACFilter.TabIndex = 2;
			gbACFilter.TabStop = false;
			gbACFilter.Text = "Aircraft filter";
			gbACFilter.Visible = false;
			// 
			// cbFSXnative
			// 
			cbFSXnative.AutoSize = true;
			cbFSXnative.Checked = true;
			cbFSXnative.CheckState = System.Windows.Forms.CheckState.Checked;
			cbFSXnative.ForeColor = System.Drawing.Color.Blue;
			cbFSXnative.Location = new System.Drawing.Point(14, 19);
			cbFSXnative.Name = "cbFSXnative";
			cbFSXnative.Size = new System.Drawing.Size(127, 17);
			cbFSXnative.TabIndex = 1;
			cbFSXnative.Text = "FSX native command";
			cbFSXnative.UseVisualStyleBackColor = true;
			cbFSXnative.CheckedChanged += new System.EventHandler(this.cbFSXnative_CheckedChanged);
			// 
			// gbCategory
			// 
			gbCategory.Controls.Add(cbAll);
			gbCategory.Controls.Add(pnCraftType);
			gbCategory.Controls.Add(lbGroup);
			gbCategory.Controls.Add(cbGroups);
			gbCategory.Location = new System.Drawing.Point(6, 42);
			gbCategory.Name = "gbCategory";
			gbCategory.Size = new System.Drawing.Size(227, 150);
			gbCategory.TabIndex = 2;
			gbCategory.TabStop = false;
			gbCategory.Text = "Aircraft type and group";
			// 
			// cbAll
			// 
			cbAll.AutoSize = true;
			cbAll.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			cbAll.Location = new System.Drawing.Point(184, 0);
			cbAll.Name = "cbAll";
			cbAll.Size = new System.Drawing.Size(37, 17);
			cbAll.TabIndex = 7;
			cbAll.Text = "All";
			cbAll.UseVisualStyleBackColor = true;
			cbAll.Click += new System.EventHandler(this.cbAll_Click);
			// 
			// pnCraftType
			// 
			pnCraftType.Controls.Add(label2);
			pnCraftType.Controls.Add(cbR_Piston);
			pnCraftType.Controls.Add(cbA_Piston);
			pnCraftType.Controls.Add(label1);
			pnCraftType.Controls.Add(cbA_Turbo);
			pnCraftType.Controls.Add(cbA_Jet);
			pnCraftType.Controls.Add(cbA_Sail);
			pnCraftType.Controls.Add(label3);
			pnCraftType.Controls.Add(cbR_Turbo);
			pnCraftType.Location = new System.Drawing.Point(3, 14);
			pnCraftType.Name = "pnCraftType";
			pnCraftType.Size = new System.Drawing.Size(221, 87);
			pnCraftType.TabIndex = 10;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.ForeColor = System.Drawing.Color.RoyalBlue;
			label2.Location = new System.Drawing.Point(82, 3);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(60, 13);
			label2.TabIndex = 3;
			label2.Text = "Helicopters";
			// 
			// cbR_Piston
			// 
			cbR_Piston.AutoSize = true;
			cbR_Piston.Location = new System.Drawing.Point(84, 18);
			cbR_Piston.Name = "cbR_Piston";
			cbR_Piston.Size = new System.Drawing.Size(55, 17);
			cbR_Piston.TabIndex = 4;
			cbR_Piston.Text = "Piston";
			cbR_Piston.UseVisualStyleBackColor = true;
			cbR_Piston.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// cbA_Piston
			// 
			cbA_Piston.AutoSize = true;
			cbA_Piston.Location = new System.Drawing.Point(3, 18);
			cbA_Piston.Name = "cbA_Piston";
			cbA_Piston.Size = new System.Drawing.Size(55, 17);
			cbA_Piston.TabIndex = 1;
			cbA_Piston.Text = "Piston";
			cbA_Piston.UseVisualStyleBackColor = true;
			cbA_Piston.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.ForeColor = System.Drawing.Color.RoyalBlue;
			label1.Location = new System.Drawing.Point(-2, 3);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(50, 13);
			label1.TabIndex = 0;
			label1.Text = "Airplanes";
			// 
			// cbA_Turbo
			// 
			cbA_Turbo.AutoSize = true;
			cbA_Turbo.Location = new System.Drawing.Point(3, 41);
			cbA_Turbo.Name = "cbA_Turbo";
			cbA_Turbo.Size = new System.Drawing.Size(75, 17);
			cbA_Turbo.TabIndex = 2;
			cbA_Turbo.Text = "Turboprop";
			cbA_Turbo.UseVisualStyleBackColor = true;
			cbA_Turbo.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// cbA_Jet
			// 
			cbA_Jet.AutoSize = true;
			cbA_Jet.Location = new System.Drawing.Point(3, 64);
			cbA_Jet.Name = "cbA_Jet";
			cbA_Jet.Size = new System.Drawing.Size(40, 17);
			cbA_Jet.TabIndex = 3;
			cbA_Jet.Text = "Jet";
			cbA_Jet.UseVisualStyleBackColor = true;
			cbA_Jet.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// cbA_Sail
			// 
			cbA_Sail.AutoSize = true;
			cbA_Sail.ForeColor = System.Drawing.Color.RoyalBlue;
			cbA_Sail.Location = new System.Drawing.Point(165, 19);
			cbA_Sail.Name = "cbA_Sail";
			cbA_Sail.Size = new System.Drawing.Size(15, 14);
			cbA_Sail.TabIndex = 6;
			cbA_Sail.UseVisualStyleBackColor = true;
			cbA_Sail.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.ForeColor = System.Drawing.Color.RoyalBlue;
			label3.Location = new System.Drawing.Point(162, 3);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(55, 13);
			label3.TabIndex = 5;
			label3.Text = "Sailplanes";
			// 
			// cbR_Turbo
			// 
			cbR_Turbo.AutoSize = true;
			cbR_Turbo.Location = new System.Drawing.Point(84, 41);
			cbR_Turbo.Name = "cbR_Turbo";
			cbR_Turbo.Size = new System.Drawing.Size(54, 17);
			cbR_Turbo.TabIndex = 6;
			cbR_Turbo.Text = "Turbo";
			cbR_Turbo.UseVisualStyleBackColor = true;
			cbR_Turbo.Click += new System.EventHandler(this.Categories_Changed);
			// 
			// lbGroup
			// 
			lbGroup.AutoSize = true;
			lbGroup.Location = new System.Drawing.Point(3, 104);
			lbGroup.Name = "lbGroup";
			lbGroup.Size = new System.Drawing.Size(75, 13);
			lbGroup.TabIndex = 8;
			lbGroup.Text = "Aircrafts group";
			// 
			// cbGroups
			// 
			cbGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbGroups.FormattingEnabled = true;
			cbGroups.Location = new System.Drawing.Point(6, 120);
			cbGroups.MaxDropDownItems = 32;
			cbGroups.Name = "cbGroups";
			cbGroups.Size = new System.Drawing.Size(215, 21);
			cbGroups.TabIndex = 9;
			cbGroups.SelectedIndexChanged += new System.EventHandler(this.Categories_Changed);
			cbGroups.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbGroups_Format);
			// 
			// gbOptions
			// 
			gbOptions.Controls.Add(bnClearScript);
			gbOptions.Controls.Add(lbScript);
			gbOptions.Controls.Add(tbScript);
			gbOptions.Controls.Add(udParameter);
			gbOptions.Controls.Add(lbParameter);
			gbOptions.Location = new System.Drawing.Point(3, 461);
			gbOptions.Name = "gbOptions";
			gbOptions.Size = new System.Drawing.Size(239, 99);
			gbOptions.TabIndex = 5;
			gbOptions.TabStop = false;
			gbOptions.Text = "Command options";
			gbOptions.Visible = false;
			// 
			// bnClearScript
			// 
			bnClearScript.FlatAppearance.BorderSize = 0;
			bnClearScript.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			bnClearScript.Image = global::FSXcontrols.Properties.Resources.remove;
			bnClearScript.Location = new System.Drawing.Point(213, 32);
			bnClearScript.Name = "bnClearScript";
			bnClearScript.Size = new System.Drawing.Size(20, 20);
			bnClearScript.TabIndex = 3;
			bnClearScript.Click += new System.EventHandler(this.bnClearScript_Click);
			// 
			// lbScript
			// 
			lbScript.AutoSize = true;
			lbScript.Location = new System.Drawing.Point(3, 16);
			lbScript.Name = "lbScript";
			lbScript.Size = new System.Drawing.Size(55, 13);
			lbScript.TabIndex = 4;
			lbScript.Text = "Run script";
			// 
			// tbScript
			// 
			tbScript.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			tbScript.Location = new System.Drawing.Point(5, 32);
			tbScript.Name = "tbScript";
			tbScript.ReadOnly = true;
			tbScript.Size = new System.Drawing.Size(211, 20);
			tbScript.TabIndex = 6;
			tbScript.Click += new System.EventHandler(this.tbScript_Click);
			tbScript.EnabledChanged += new System.EventHandler(this.tbScript_EnabledChanged);
			tbScript.TextChanged += new System.EventHandler(this.tbScript_TextChanged);
			// 
			// udParameter
			// 
			udParameter.Location = new System.Drawing.Point(6, 71);
			udParameter.Maximum = new decimal(new int[] {
			32767,
			0,
			0,
			0});
			udParameter.Minimum = new decimal(new int[] {
			16383,
			0,
			0,
			-2147483648});
			udParameter.Name = "udParameter";
			udParameter.Size = new System.Drawing.Size(70, 20);
			udParameter.TabIndex = 4;
			udParameter.ValueChanged += new System.EventHandler(this.udParameter_ValueChanged);
			// 
			// lbParameter
			// 
			lbParameter.AutoSize = true;
			lbParameter.Location = new System.Drawing.Point(3, 55);
			lbParameter.Name = "lbParameter";
			lbParameter.Size = new System.Drawing.Size(204, 13);
			lbParameter.TabIndex = 3;
			lbParameter.Text = "Parameter value for the command to send";
			// 
			// gbMouseEvents
			// 
			gbMouseEvents.Controls.Add(rbNull);
			gbMouseEvents.Controls.Add(rbRight);
			gbMouseEvents.Controls.Add(rbMiddle);
			gbMouseEvents.Controls.Add(rbLeft);
			gbMouseEvents.Enabled = false;
			gbMouseEvents.Location = new System.Drawing.Point(3, 566);
			gbMouseEvents.Name = "gbMouseEvents";
			gbMouseEvents.Size = new System.Drawing.Size(239, 112);
			gbMouseEvents.TabIndex = 3;
			gbMouseEvents.TabStop = false;
			gbMouseEvents.Text = "Emulated mouse button events";
			gbMouseEvents.Visible = false;
			// 
			// rbNull
			// 
			rbNull.AutoSize = true;
			rbNull.Location = new System.Drawing.Point(6, 88);
			rbNull.Name = "rbNull";
			rbNull.Size = new System.Drawing.Size(180, 17);
			rbNull.TabIndex = 3;
			rbNull.TabStop = true;
			rbNull.Text = "Neither (script with no parameter)";
			rbNull.UseVisualStyleBackColor = true;
			rbNull.CheckedChanged += new System.EventHandler(this.CommandChanged);
			// 
			// rbRight
			// 
			rbRight.AutoSize = true;
			rbRight.Location = new System.Drawing.Point(6, 42);
			rbRight.Name = "rbRight";
			rbRight.Size = new System.Drawing.Size(117, 17);
			rbRight.TabIndex = 1;
			rbRight.TabStop = true;
			rbRight.Text = "Right mouse button";
			rbRight.UseVisualStyleBackColor = true;
			rbRight.CheckedChanged += new System.EventHandler(this.CommandChanged);
			// 
			// rbMiddle
			// 
			rbMiddle.AutoSize = true;
			rbMiddle.Location = new System.Drawing.Point(6, 65);
			rbMiddle.Name = "rbMiddle";
			rbMiddle.Size = new System.Drawing.Size(123, 17);
			rbMiddle.TabIndex = 2;
			rbMiddle.TabStop = true;
			rbMiddle.Text = "Middle mouse button";
			rbMiddle.UseVisualStyleBackColor = true;
			rbMiddle.CheckedChanged += new System.EventHandler(this.CommandChanged);
			// 
			// rbLeft
			// 
			rbLeft.AutoSize = true;
			rbLeft.Location = new System.Drawing.Point(6, 19);
			rbLeft.Name = "rbLeft";
			rbLeft.Size = new System.Drawing.Size(110, 17);
			rbLeft.TabIndex = 0;
			rbLeft.TabStop = true;
			rbLeft.Text = "Left mouse button";
			rbLeft.UseVisualStyleBackColor = true;
			rbLeft.CheckedChanged += new System.EventHandler(this.CommandChanged);
			// 
			// tsFiles
			// 
			tsFiles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			bnOpenStrip,
			bnSaveStrip,
			bnRevert,
			toolStripSeparator2,
			lbFind,
			tbSearch,
			toolStripSeparator3,
			bnSlew,
			toolStripSeparator5,
			filterDropDown});
			tsFiles.Location = new System.Drawing.Point(0, 0);
			tsFiles.Name = "tsFiles";
			tsFiles.Size = new System.Drawing.Size(539, 26);
			tsFiles.TabIndex = 0;
			// 
			// bnOpenStrip
			// 
			bnOpenStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			bnOpenStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			bnOpenStd,
			bnOpen});
			bnOpenStrip.Image = global::FSXcontrols.Properties.Resources.fileopen;
			bnOpenStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnOpenStrip.Name = "bnOpenStrip";
			bnOpenStrip.Size = new System.Drawing.Size(32, 23);
			bnOpenStrip.Text = "&Open";
			bnOpenStrip.ButtonClick += new System.EventHandler(this.bnOpen_Click);
			// 
			// bnOpenStd
			// 
			bnOpenStd.Image = global::FSXcontrols.Properties.Resources.bookmark;
			bnOpenStd.Name = "bnOpenStd";
			bnOpenStd.Size = new System.Drawing.Size(175, 22);
			bnOpenStd.Text = "&Open Standard.xml";
			bnOpenStd.ToolTipText = "Load default FSX configuration file";
			bnOpenStd.Click += new System.EventHandler(this.bnOpenStd_Click);
			// 
			// bnOpen
			// 
			bnOpen.Image = global::FSXcontrols.Properties.Resources.fileopen;
			bnOpen.Name = "bnOpen";
			bnOpen.Size = new System.Drawing.Size(175, 22);
			bnOpen.Text = "O&pen...";
			bnOpen.ToolTipText = "Load specified file";
			bnOpen.Click += new System.EventHandler(this.bnOpen_Click);
			// 
			// bnSaveStrip
			// 
			bnSaveStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			bnSaveStrip.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			bnSaveStd,
			bnSave,
			bnSaveAs});
			bnSaveStrip.Image = global::FSXcontrols.Properties.Resources.filesave;
			bnSaveStrip.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnSaveStrip.Name = "bnSaveStrip";
			bnSaveStrip.Size = new System.Drawing.Size(32, 23);
			bnSaveStrip.Text = "&Save";
			bnSaveStrip.ToolTipText = "Save configuration";
			bnSaveStrip.ButtonClick += new System.EventHandler(this.bnSave_Click);
			// 
			// bnSaveStd
			// 
			bnSaveStd.Image = global::FSXcontrols.Properties.Resources.bookmark;
			bnSaveStd.Name = "bnSaveStd";
			bnSaveStd.Size = new System.Drawing.Size(170, 22);
			bnSaveStd.Text = "Save Standar&d.xml";
			bnSaveStd.ToolTipText = "Save defaut FSX configuration file";
			bnSaveStd.Click += new System.EventHandler(this.bnSaveStd_Click);
			// 
			// bnSave
			// 
			bnSave.Enabled = false;
			bnSave.Image = global::FSXcontrols.Properties.Resources.filesave;
			bnSave.Name = "bnSave";
			bnSave.Size = new System.Drawing.Size(170, 22);
			bnSave.Text = "&Save";
			bnSave.ToolTipText = "Save file";
			bnSave.Click += new System.EventHandler(this.bnSave_Click);
			bnSave.EnabledChanged += new System.EventHandler(this.bnSave_EnabledChanged);
			// 
			// bnSaveAs
			// 
			bnSaveAs.Image = global::FSXcontrols.Properties.Resources.filesaveas;
			bnSaveAs.Name = "bnSaveAs";
			bnSaveAs.Size = new System.Drawing.Size(170, 22);
			bnSaveAs.Text = "Save &As...";
			bnSaveAs.ToolTipText = "Save to specified file";
			bnSaveAs.Click += new System.EventHandler(this.bnSaveAs_Click);
			// 
			// bnRevert
			// 
			bnRevert.Enabled = false;
			bnRevert.Image = global::FSXcontrols.Properties.Resources.reload;
			bnRevert.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnRevert.Name = "bnRevert";
			bnRevert.Size = new System.Drawing.Size(63, 23);
			bnRevert.Text = "Reload";
			bnRevert.ToolTipText = "Reload configuration from disk";
			bnRevert.Click += new System.EventHandler(this.bnRevert_Click);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new System.Drawing.Size(6, 26);
			// 
			// lbFind
			// 
			lbFind.Image = global::FSXcontrols.Properties.Resources.find;
			lbFind.Name = "lbFind";
			lbFind.Size = new System.Drawing.Size(16, 23);
			lbFind.ToolTipText = "Find next / previous (Shift+) ";
			lbFind.Click += new System.EventHandler(this.lbFind_Click);
			// 
			// tbSearch
			// 
			tbSearch.BackgroundText = "Search";
			tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			tbSearch.Name = "tbSearch";
			tbSearch.Size = new System.Drawing.Size(100, 23);
			tbSearch.ToolTipText = "Search for command";
			tbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSearch_KeyPress);
			tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new System.Drawing.Size(6, 26);
			// 
			// bnSlew
			// 
			bnSlew.CheckOnClick = true;
			bnSlew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			bnSlew.Image = ((System.Drawing.Image)(resources.GetObject("bnSlew.Image")));
			bnSlew.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnSlew.Name = "bnSlew";
			bnSlew.Size = new System.Drawing.Size(69, 23);
			bnSlew.Text = "Slew mode";
			bnSlew.ToolTipText = "Show/edit slew mode commands";
			bnSlew.CheckedChanged += new System.EventHandler(this.bnSlew_CheckedChanged);
			// 
			// toolStripSeparator5
			// 
			toolStripSeparator5.Name = "toolStripSeparator5";
			toolStripSeparator5.Size = new System.Drawing.Size(6, 26);
			// 
			// splitTools
			// 
			splitTools.Dock = System.Windows.Forms.DockStyle.Fill;
			splitTools.Location = new System.Drawing.Point(0, 0);
			splitTools.Name = "splitTools";
			splitTools.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitTools.Panel1
			// 
			splitTools.Panel1.Controls.Add(tabUtilities);
			// 
			// splitTools.Panel2
			// 
			splitTools.Panel2.Controls.Add(pnlModelScripts);
			splitTools.Panel2.Controls.Add(pbBoxes);
			splitTools.Size = new System.Drawing.Size(610, 828);
			splitTools.SplitterDistance = 414;
			splitTools.TabIndex = 0;
			// 
			// tabUtilities
			// 
			tabUtilities.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			tabUtilities.Controls.Add(tpgKeyMap);
			tabUtilities.Controls.Add(tpgScript);
			tabUtilities.Controls.Add(tpgCommand);
			tabUtilities.Dock = System.Windows.Forms.DockStyle.Fill;
			tabUtilities.Location = new System.Drawing.Point(0, 0);
			tabUtilities.Name = "tabUtilities";
			tabUtilities.SelectedIndex = 0;
			tabUtilities.Size = new System.Drawing.Size(610, 414);
			tabUtilities.TabIndex = 0;
			tabUtilities.SelectedIndexChanged += new System.EventHandler(this.tabUtilities_SelectedIndexChanged);
			// 
			// tpgKeyMap
			// 
			tpgKeyMap.Controls.Add(gridUsage);
			tpgKeyMap.Controls.Add(statusStrip1);
			tpgKeyMap.Location = new System.Drawing.Point(4, 25);
			tpgKeyMap.Margin = new System.Windows.Forms.Padding(0);
			tpgKeyMap.Name = "tpgKeyMap";
			tpgKeyMap.Size = new System.Drawing.Size(602, 385);
			tpgKeyMap.TabIndex = 2;
			tpgKeyMap.Text = "Key/button usage";
			tpgKeyMap.UseVisualStyleBackColor = true;
			// 
			// gridUsage
			// 
			gridUsage.AllowUserToAddRows = false;
			gridUsage.AllowUserToDeleteRows = false;
			gridUsage.AllowUserToResizeColumns = false;
			gridUsage.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
			gridUsage.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			gridUsage.BackgroundColor = System.Drawing.SystemColors.Window;
			gridUsage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			gridUsage.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			gridUsage.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			gridUsage.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			clKey,
			clSingle,
			clCtrl,
			clShift,
			clCtrlShift,
			clOthers});
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			gridUsage.DefaultCellStyle = dataGridViewCellStyle2;
			gridUsage.Dock = System.Windows.Forms.DockStyle.Fill;
			gridUsage.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			gridUsage.Location = new System.Drawing.Point(0, 0);
			gridUsage.MultiSelect = false;
			gridUsage.Name = "gridUsage";
			gridUsage.ReadOnly = true;
			gridUsage.RowHeadersVisible = false;
			gridUsage.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			gridUsage.Size = new System.Drawing.Size(602, 363);
			gridUsage.TabIndex = 0;
			gridUsage.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridUsage_CellClick);
			gridUsage.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.gridUsage_CellFormatting);
			gridUsage.Enter += new System.EventHandler(this.gridUsage_Enter);
			gridUsage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridUsage_KeyDown);
			gridUsage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.gridUsage_KeyPress);
			gridUsage.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridUsage_KeyUp);
			gridUsage.Leave += new System.EventHandler(this.gridUsage_Leave);
			gridUsage.MouseEnter += new System.EventHandler(this.gridUsage_MouseEnter);
			gridUsage.MouseLeave += new System.EventHandler(this.gridUsage_MouseLeave);
			gridUsage.Resize += new System.EventHandler(this.gridUsage_Resize);
			// 
			// clKey
			// 
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			clKey.DefaultCellStyle = dataGridViewCellStyle3;
			clKey.HeaderText = "Key/Button";
			clKey.Name = "clKey";
			clKey.ReadOnly = true;
			clKey.Width = 120;
			// 
			// clSingle
			// 
			clSingle.HeaderText = "-";
			clSingle.Name = "clSingle";
			clSingle.ReadOnly = true;
			clSingle.Width = 48;
			// 
			// clCtrl
			// 
			clCtrl.HeaderText = "Ctrl";
			clCtrl.Name = "clCtrl";
			clCtrl.ReadOnly = true;
			clCtrl.Width = 48;
			// 
			// clShift
			// 
			clShift.HeaderText = "Shift";
			clShift.Name = "clShift";
			clShift.ReadOnly = true;
			clShift.Width = 48;
			// 
			// clCtrlShift
			// 
			clCtrlShift.HeaderText = "CtlSh";
			clCtrlShift.Name = "clCtrlShift";
			clCtrlShift.ReadOnly = true;
			clCtrlShift.Width = 48;
			// 
			// clOthers
			// 
			clOthers.HeaderText = "Others";
			clOthers.Name = "clOthers";
			clOthers.ReadOnly = true;
			clOthers.Width = 48;
			// 
			// statusStrip1
			// 
			statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			stbStatus});
			statusStrip1.Location = new System.Drawing.Point(0, 363);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.Size = new System.Drawing.Size(602, 22);
			statusStrip1.TabIndex = 1;
			// 
			// stbStatus
			// 
			stbStatus.Name = "stbStatus";
			stbStatus.Size = new System.Drawing.Size(587, 17);
			stbStatus.Spring = true;
			stbStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tpgScript
			// 
			tpgScript.Location = new System.Drawing.Point(4, 25);
			tpgScript.Name = "tpgScript";
			tpgScript.Size = new System.Drawing.Size(602, 385);
			tpgScript.TabIndex = 3;
			tpgScript.Text = "Scripts manager";
			tpgScript.UseVisualStyleBackColor = true;
			// 
			// tpgCommand
			// 
			tpgCommand.Location = new System.Drawing.Point(4, 25);
			tpgCommand.Name = "tpgCommand";
			tpgCommand.Size = new System.Drawing.Size(602, 385);
			tpgCommand.TabIndex = 1;
			tpgCommand.Text = "FSX spy";
			tpgCommand.UseVisualStyleBackColor = true;
			// 
			// pnlModelScripts
			// 
			pnlModelScripts.Controls.Add(lvControls);
			pnlModelScripts.Controls.Add(tsScriptLib);
			pnlModelScripts.Dock = System.Windows.Forms.DockStyle.Fill;
			pnlModelScripts.Location = new System.Drawing.Point(0, 0);
			pnlModelScripts.Name = "pnlModelScripts";
			pnlModelScripts.Size = new System.Drawing.Size(610, 410);
			pnlModelScripts.TabIndex = 2;
			pnlModelScripts.Visible = false;
			pnlModelScripts.VisibleChanged += new System.EventHandler(this.pnlModelScripts_VisibleChanged);
			// 
			// lvControls
			// 
			lvControls.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			colControls});
			lvControls.Dock = System.Windows.Forms.DockStyle.Fill;
			lvControls.FullRowSelect = true;
			lvControls.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			lvControls.HideSelection = false;
			lvControls.Location = new System.Drawing.Point(0, 25);
			lvControls.MultiSelect = false;
			lvControls.Name = "lvControls";
			lvControls.Size = new System.Drawing.Size(610, 385);
			lvControls.Sorting = System.Windows.Forms.SortOrder.Ascending;
			lvControls.TabIndex = 3;
			lvControls.UseCompatibleStateImageBehavior = false;
			lvControls.View = System.Windows.Forms.View.Details;
			lvControls.SelectedIndexChanged += new System.EventHandler(this.lvControls_SelectedIndexChanged);
			lvControls.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvControls_MouseClick);
			lvControls.MouseEnter += new System.EventHandler(this.lvControls_MouseEnter);
			// 
			// colControls
			// 
			colControls.Text = "Controls / Scripts";
			colControls.Width = 2048;
			// 
			// tsScriptLib
			// 
			tsScriptLib.CanOverflow = false;
			tsScriptLib.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			lbModel,
			cbModelFile,
			bnUser,
			bnAnonym,
			bnScriptTooltip});
			tsScriptLib.Location = new System.Drawing.Point(0, 0);
			tsScriptLib.Name = "tsScriptLib";
			tsScriptLib.Size = new System.Drawing.Size(610, 25);
			tsScriptLib.TabIndex = 2;
			// 
			// lbModel
			// 
			lbModel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			lbModel.Image = ((System.Drawing.Image)(resources.GetObject("lbModel.Image")));
			lbModel.ImageTransparentColor = System.Drawing.Color.Magenta;
			lbModel.Name = "lbModel";
			lbModel.Size = new System.Drawing.Size(44, 22);
			lbModel.Text = "Model:";
			// 
			// cbModelFile
			// 
			cbModelFile.AutoSize = false;
			cbModelFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbModelFile.DropDownWidth = 320;
			cbModelFile.MaxDropDownItems = 32;
			cbModelFile.Name = "cbModelFile";
			cbModelFile.Size = new System.Drawing.Size(400, 23);
			cbModelFile.Sorted = true;
			cbModelFile.ToolTipText = "User script library or model file to show";
			cbModelFile.SelectedIndexChanged += new System.EventHandler(this.cbModelFile_SelectedIndexChanged);
			cbModelFile.MouseEnter += new System.EventHandler(this.cbModelFile_MouseEnter);
			// 
			// bnUser
			// 
			bnUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			bnUser.Image = global::FSXcontrols.Properties.Resources.remove;
			bnUser.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnUser.Name = "bnUser";
			bnUser.Size = new System.Drawing.Size(23, 22);
			bnUser.Text = "User's";
			bnUser.Click += new System.EventHandler(this.bnUser_Click);
			// 
			// bnAnonym
			// 
			bnAnonym.CheckOnClick = true;
			bnAnonym.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			bnAnonym.Image = global::FSXcontrols.Properties.Resources.status_unknown;
			bnAnonym.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnAnonym.Name = "bnAnonym";
			bnAnonym.Size = new System.Drawing.Size(23, 22);
			bnAnonym.Text = "Show hidden";
			bnAnonym.ToolTipText = "Show anonymous user's scripts and model scripts";
			bnAnonym.Click += new System.EventHandler(this.bnAnonym_Click);
			// 
			// bnScriptTooltip
			// 
			bnScriptTooltip.CheckOnClick = true;
			bnScriptTooltip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			bnScriptTooltip.Image = ((System.Drawing.Image)(resources.GetObject("bnScriptTooltip.Image")));
			bnScriptTooltip.ImageTransparentColor = System.Drawing.Color.Magenta;
			bnScriptTooltip.Name = "bnScriptTooltip";
			bnScriptTooltip.Size = new System.Drawing.Size(23, 22);
			bnScriptTooltip.Text = "Show script in tooltip";
			bnScriptTooltip.CheckedChanged += new System.EventHandler(this.bnScriptTooltip_CheckedChanged);
			// 
			// pbBoxes
			// 
			pbBoxes.BackColor = System.Drawing.SystemColors.Window;
			pbBoxes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			pbBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
			pbBoxes.Location = new System.Drawing.Point(0, 0);
			pbBoxes.Name = "pbBoxes";
			pbBoxes.Size = new System.Drawing.Size(610, 410);
			pbBoxes.TabIndex = 1;
			pbBoxes.TabStop = false;
			pbBoxes.Paint += new System.Windows.Forms.PaintEventHandler(this.pbBoxes_Paint);
			pbBoxes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbBoxes_MouseClick);
			pbBoxes.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbBoxes_MouseMove);
			pbBoxes.Resize += new System.EventHandler(this.pbBoxes_Resize);
			// 
			// ModuleMenu
			// 
			ModuleMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mnCollapse1,
			toolStripSeparator1,
			mnLoadDump,
			mnRequestDump});
			ModuleMenu.Name = "ModuleMenu";
			ModuleMenu.Size = new System.Drawing.Size(243, 76);
			ModuleMenu.Opened += new System.EventHandler(this.ModuleMenu_Opened);
			// 
			// mnCollapse1
			// 
			mnCollapse1.Name = "mnCollapse1";
			mnCollapse1.Size = new System.Drawing.Size(242, 22);
			mnCollapse1.Text = "Collapse all";
			mnCollapse1.Click += new System.EventHandler(this.mnCollapse_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new System.Drawing.Size(239, 6);
			// 
			// mnLoadDump
			// 
			mnLoadDump.Name = "mnLoadDump";
			mnLoadDump.Size = new System.Drawing.Size(242, 22);
			mnLoadDump.Text = "Load gauge from dump";
			mnLoadDump.Click += new System.EventHandler(this.LoadDump_Click);
			// 
			// mnRequestDump
			// 
			mnRequestDump.Name = "mnRequestDump";
			mnRequestDump.Size = new System.Drawing.Size(242, 22);
			mnRequestDump.Text = "Select files for dump from FSX...";
			mnRequestDump.Click += new System.EventHandler(this.RequestDump_Click);
			// 
			// GaugeMenu
			// 
			GaugeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mnPanelImage,
			mnSetImage,
			mnDefaultImage});
			GaugeMenu.Name = "GaugeMenu";
			GaugeMenu.Size = new System.Drawing.Size(219, 70);
			GaugeMenu.Opening += new System.ComponentModel.CancelEventHandler(this.GaugeMenu_Opening);
			GaugeMenu.Opened += new System.EventHandler(this.GaugeMenu_Opened);
			// 
			// mnPanelImage
			// 
			mnPanelImage.Name = "mnPanelImage";
			mnPanelImage.Size = new System.Drawing.Size(218, 22);
			mnPanelImage.Text = "Set background from panel";
			mnPanelImage.Click += new System.EventHandler(this.mnPanelImage_Click);
			// 
			// mnSetImage
			// 
			mnSetImage.Name = "mnSetImage";
			mnSetImage.Size = new System.Drawing.Size(218, 22);
			mnSetImage.Text = "Set user's background...";
			mnSetImage.Click += new System.EventHandler(this.mnSetImage_Click);
			// 
			// mnDefaultImage
			// 
			mnDefaultImage.Name = "mnDefaultImage";
			mnDefaultImage.Size = new System.Drawing.Size(218, 22);
			mnDefaultImage.Text = "Reset to default image";
			mnDefaultImage.Click += new System.EventHandler(this.mnDefaultImage_Click);
			// 
			// BoxToolTip
			// 
			BoxToolTip.AutoPopDelay = 10000;
			BoxToolTip.InitialDelay = 100;
			BoxToolTip.ReshowDelay = 100;
			// 
			// GhostMouseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(splitMain);
			this.Name = "GhostMouseControl";
			this.Size = new System.Drawing.Size(1153, 828);
			this.Load += new System.EventHandler(this.GhostMouseControl_Load);
			splitMain.Panel1.ResumeLayout(false);
			splitMain.Panel1.PerformLayout();
			splitMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitMain)).EndInit();
			splitMain.ResumeLayout(false);
			splitLeft.Panel1.ResumeLayout(false);
			splitLeft.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitLeft)).EndInit();
			splitLeft.ResumeLayout(false);
			splitTree.Panel1.ResumeLayout(false);
			splitTree.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitTree)).EndInit();
			splitTree.ResumeLayout(false);
			cmEventTree.ResumeLayout(false);
			flowCmdParams.ResumeLayout(false);
			flowCmdParams.PerformLayout();
			gbEvent.ResumeLayout(false);
			gbEvent.PerformLayout();
			gbRepeat.ResumeLayout(false);
			gbRepeat.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(udRepeat)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pbMouseHotSpot)).EndInit();
			gbACFilter.ResumeLayout(false);
			gbACFilter.PerformLayout();
			gbCategory.ResumeLayout(false);
			gbCategory.PerformLayout();
			pnCraftType.ResumeLayout(false);
			pnCraftType.PerformLayout();
			gbOptions.ResumeLayout(false);
			gbOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(udParameter)).EndInit();
			gbMouseEvents.ResumeLayout(false);
			gbMouseEvents.PerformLayout();
			tsFiles.ResumeLayout(false);
			tsFiles.PerformLayout();
			splitTools.Panel1.ResumeLayout(false);
			splitTools.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitTools)).EndInit();
			splitTools.ResumeLayout(false);
			tabUtilities.ResumeLayout(false);
			tpgKeyMap.ResumeLayout(false);
			tpgKeyMap.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(gridUsage)).EndInit();
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			pnlModelScripts.ResumeLayout(false);
			pnlModelScripts.PerformLayout();
			tsScriptLib.ResumeLayout(false);
			tsScriptLib.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pbBoxes)).EndInit();
			ModuleMenu.ResumeLayout(false);
			GaugeMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}

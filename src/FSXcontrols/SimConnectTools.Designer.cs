namespace FSXcontrols
{
    partial class SimConnectTools
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimConnectTools));
            this.tbCapturedEvents = new System.Windows.Forms.TextBox();
            this.lvEvents = new System.Windows.Forms.ListView();
            this.clEvent = new System.Windows.Forms.ColumnHeader();
            this.clCount = new System.Windows.Forms.ColumnHeader();
            this.cmnEventList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnPauseEvent = new System.Windows.Forms.ToolStripMenuItem();
            this.mnClearCount = new System.Windows.Forms.ToolStripMenuItem();
            this.mnDeleteEvent = new System.Windows.Forms.ToolStripMenuItem();
            this.ilCheck = new System.Windows.Forms.ImageList(this.components);
            this.splitSimEvents = new System.Windows.Forms.SplitContainer();
            this.tsSimEvents = new System.Windows.Forms.ToolStrip();
            this.bnCapture = new System.Windows.Forms.ToolStripButton();
            this.tbEvent = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.bnClearLog = new System.Windows.Forms.ToolStripButton();
            this.bnSend = new System.Windows.Forms.ToolStripButton();
            this.tbParam = new System.Windows.Forms.ToolStripTextBox();
            this.lbParam = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.splitVariables = new System.Windows.Forms.SplitContainer();
            this.gridVariables = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnits = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFSX = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tsVariables = new System.Windows.Forms.ToolStrip();
            this.bnPeekVar = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.bnAddVar = new System.Windows.Forms.ToolStripButton();
            this.bnIndexUp = new System.Windows.Forms.ToolStripButton();
            this.bnIndexDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.bnRemoveVar = new System.Windows.Forms.ToolStripButton();
            this.timerLvarPoll = new System.Windows.Forms.Timer(this.components);
            this.cmnEventList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitSimEvents)).BeginInit();
            this.splitSimEvents.Panel1.SuspendLayout();
            this.splitSimEvents.Panel2.SuspendLayout();
            this.splitSimEvents.SuspendLayout();
            this.tsSimEvents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitVariables)).BeginInit();
            this.splitVariables.Panel1.SuspendLayout();
            this.splitVariables.Panel2.SuspendLayout();
            this.splitVariables.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridVariables)).BeginInit();
            this.tsVariables.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbCapturedEvents
            // 
            this.tbCapturedEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbCapturedEvents.Location = new System.Drawing.Point(0, 0);
            this.tbCapturedEvents.Multiline = true;
            this.tbCapturedEvents.Name = "tbCapturedEvents";
            this.tbCapturedEvents.ReadOnly = true;
            this.tbCapturedEvents.Size = new System.Drawing.Size(368, 301);
            this.tbCapturedEvents.TabIndex = 3;
            // 
            // lvEvents
            // 
            this.lvEvents.CheckBoxes = true;
            this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clEvent,
            this.clCount});
            this.lvEvents.ContextMenuStrip = this.cmnEventList;
            this.lvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvEvents.FullRowSelect = true;
            this.lvEvents.GridLines = true;
            this.lvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEvents.LabelWrap = false;
            this.lvEvents.Location = new System.Drawing.Point(0, 0);
            this.lvEvents.Name = "lvEvents";
            this.lvEvents.ShowItemToolTips = true;
            this.lvEvents.Size = new System.Drawing.Size(287, 301);
            this.lvEvents.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvEvents.StateImageList = this.ilCheck;
            this.lvEvents.TabIndex = 4;
            this.lvEvents.UseCompatibleStateImageBehavior = false;
            this.lvEvents.View = System.Windows.Forms.View.Details;
            this.lvEvents.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvEvents_ItemChecked);
            this.lvEvents.SizeChanged += new System.EventHandler(this.lvEvents_SizeChanged);
            this.lvEvents.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvEvents_KeyUp);
            // 
            // clEvent
            // 
            this.clEvent.Text = "Event";
            this.clEvent.Width = 162;
            // 
            // clCount
            // 
            this.clCount.Text = "Count";
            this.clCount.Width = 44;
            // 
            // cmnEventList
            // 
            this.cmnEventList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnPauseEvent,
            this.mnClearCount,
            this.mnDeleteEvent});
            this.cmnEventList.Name = "cmnEventList";
            this.cmnEventList.Size = new System.Drawing.Size(136, 70);
            // 
            // mnPauseEvent
            // 
            this.mnPauseEvent.Image = global::FSXcontrols.Properties.Resources.player_pause;
            this.mnPauseEvent.Name = "mnPauseEvent";
            this.mnPauseEvent.Size = new System.Drawing.Size(135, 22);
            this.mnPauseEvent.Text = "Pause";
            this.mnPauseEvent.Click += new System.EventHandler(this.mnPauseEvent_Click);
            // 
            // mnClearCount
            // 
            this.mnClearCount.Image = ((System.Drawing.Image)(resources.GetObject("mnClearCount.Image")));
            this.mnClearCount.Name = "mnClearCount";
            this.mnClearCount.Size = new System.Drawing.Size(135, 22);
            this.mnClearCount.Text = "Clear count";
            this.mnClearCount.Click += new System.EventHandler(this.mnClearCount_Click);
            // 
            // mnDeleteEvent
            // 
            this.mnDeleteEvent.Image = global::FSXcontrols.Properties.Resources.editremove;
            this.mnDeleteEvent.Name = "mnDeleteEvent";
            this.mnDeleteEvent.Size = new System.Drawing.Size(135, 22);
            this.mnDeleteEvent.Text = "Delete";
            this.mnDeleteEvent.Click += new System.EventHandler(this.mnDeleteEvent_Click);
            // 
            // ilCheck
            // 
            this.ilCheck.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilCheck.ImageSize = new System.Drawing.Size(16, 16);
            this.ilCheck.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // splitSimEvents
            // 
            this.splitSimEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitSimEvents.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitSimEvents.Location = new System.Drawing.Point(0, 0);
            this.splitSimEvents.Name = "splitSimEvents";
            // 
            // splitSimEvents.Panel1
            // 
            this.splitSimEvents.Panel1.Controls.Add(this.lvEvents);
            // 
            // splitSimEvents.Panel2
            // 
            this.splitSimEvents.Panel2.Controls.Add(this.tbCapturedEvents);
            this.splitSimEvents.Size = new System.Drawing.Size(659, 301);
            this.splitSimEvents.SplitterDistance = 287;
            this.splitSimEvents.TabIndex = 2;
            // 
            // tsSimEvents
            // 
            this.tsSimEvents.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnCapture,
            this.tbEvent,
            this.toolStripSeparator2,
            this.bnClearLog,
            this.bnSend,
            this.tbParam,
            this.lbParam,
            this.toolStripSeparator4});
            this.tsSimEvents.Location = new System.Drawing.Point(0, 0);
            this.tsSimEvents.Name = "tsSimEvents";
            this.tsSimEvents.Size = new System.Drawing.Size(659, 25);
            this.tsSimEvents.TabIndex = 4;
            this.tsSimEvents.Text = "toolStrip1";
            // 
            // bnCapture
            // 
            this.bnCapture.Image = global::FSXcontrols.Properties.Resources.editadd;
            this.bnCapture.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnCapture.Name = "bnCapture";
            this.bnCapture.Size = new System.Drawing.Size(69, 22);
            this.bnCapture.Text = "Capture";
            this.bnCapture.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.bnCapture.ToolTipText = "Capture selected event";
            this.bnCapture.Click += new System.EventHandler(this.bnCapture_Click);
            // 
            // tbEvent
            // 
            this.tbEvent.BackColor = System.Drawing.SystemColors.Info;
            this.tbEvent.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(200, 25);
            this.tbEvent.TextBox.MinimumSize = new System.Drawing.Size(200, 0);   // Mono sizes a tool-strip box to its text
            this.tbEvent.ToolTipText = "Pick FSX event from tree or enter custom event name";
            this.tbEvent.TextChanged += new System.EventHandler(this.tbEvent_TextChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // bnClearLog
            // 
            this.bnClearLog.Image = global::FSXcontrols.Properties.Resources.delete;
            this.bnClearLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnClearLog.Name = "bnClearLog";
            this.bnClearLog.Size = new System.Drawing.Size(54, 22);
            this.bnClearLog.Text = "Clear";
            this.bnClearLog.ToolTipText = "Clear event log window";
            this.bnClearLog.Click += new System.EventHandler(this.bnClearLog_Click);
            // 
            // bnSend
            // 
            this.bnSend.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.bnSend.Image = global::FSXcontrols.Properties.Resources.next;
            this.bnSend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSend.Name = "bnSend";
            this.bnSend.Size = new System.Drawing.Size(53, 22);
            this.bnSend.Text = "Send";
            this.bnSend.ToolTipText = "Send event to FSX";
            this.bnSend.Click += new System.EventHandler(this.bnSend_Click);
            // 
            // tbParam
            // 
            this.tbParam.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbParam.Name = "tbParam";
            this.tbParam.Size = new System.Drawing.Size(60, 25);
            this.tbParam.TextBox.MinimumSize = new System.Drawing.Size(60, 0);   // Mono sizes a tool-strip box to its text
            this.tbParam.ToolTipText = "Parameter value (number)";
            this.tbParam.Validating += new System.ComponentModel.CancelEventHandler(this.tbParam_Validating);
            // 
            // lbParam
            // 
            this.lbParam.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.lbParam.Name = "lbParam";
            this.lbParam.Size = new System.Drawing.Size(44, 22);
            this.lbParam.Text = "Param:";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // splitVariables
            // 
            this.splitVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitVariables.Location = new System.Drawing.Point(0, 25);
            this.splitVariables.Name = "splitVariables";
            this.splitVariables.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitVariables.Panel1
            // 
            this.splitVariables.Panel1.Controls.Add(this.splitSimEvents);
            // 
            // splitVariables.Panel2
            // 
            this.splitVariables.Panel2.Controls.Add(this.gridVariables);
            this.splitVariables.Panel2.Controls.Add(this.tsVariables);
            this.splitVariables.Size = new System.Drawing.Size(659, 498);
            this.splitVariables.SplitterDistance = 301;
            this.splitVariables.TabIndex = 5;
            // 
            // gridVariables
            // 
            this.gridVariables.AllowUserToResizeRows = false;
            this.gridVariables.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue,
            this.colUnits,
            this.colFSX});
            this.gridVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridVariables.Location = new System.Drawing.Point(0, 25);
            this.gridVariables.MultiSelect = false;
            this.gridVariables.Name = "gridVariables";
            this.gridVariables.RowHeadersVisible = false;
            this.gridVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridVariables.Size = new System.Drawing.Size(659, 168);
            this.gridVariables.TabIndex = 0;
            this.gridVariables.SelectionChanged += new System.EventHandler(this.gridVariables_SelectionChanged);
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Variable";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colValue
            // 
            this.colValue.DataPropertyName = "Value";
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            // 
            // colUnits
            // 
            this.colUnits.DataPropertyName = "Units";
            this.colUnits.HeaderText = "Units";
            this.colUnits.Name = "colUnits";
            this.colUnits.ReadOnly = true;
            this.colUnits.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colFSX
            // 
            this.colFSX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colFSX.DataPropertyName = "IsFSX";
            this.colFSX.HeaderText = "FSX";
            this.colFSX.Name = "colFSX";
            this.colFSX.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colFSX.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colFSX.Width = 52;
            // 
            // tsVariables
            // 
            this.tsVariables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnPeekVar,
            this.toolStripSeparator3,
            this.bnAddVar,
            this.bnIndexUp,
            this.bnIndexDown,
            this.toolStripSeparator1,
            this.bnRemoveVar});
            this.tsVariables.Location = new System.Drawing.Point(0, 0);
            this.tsVariables.Name = "tsVariables";
            this.tsVariables.Size = new System.Drawing.Size(659, 25);
            this.tsVariables.TabIndex = 1;
            // 
            // bnPeekVar
            // 
            this.bnPeekVar.CheckOnClick = true;
            this.bnPeekVar.Image = global::FSXcontrols.Properties.Resources.mail_replylist;
            this.bnPeekVar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bnPeekVar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnPeekVar.Name = "bnPeekVar";
            this.bnPeekVar.Size = new System.Drawing.Size(52, 22);
            this.bnPeekVar.Text = "Peek";
            this.bnPeekVar.ToolTipText = "Peek FSX variable to monitor";
            this.bnPeekVar.Click += new System.EventHandler(this.bnPeekVar_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // bnAddVar
            // 
            this.bnAddVar.AutoSize = false;
            this.bnAddVar.BackColor = System.Drawing.SystemColors.Info;
            this.bnAddVar.Enabled = false;
            this.bnAddVar.Image = global::FSXcontrols.Properties.Resources.editadd;
            this.bnAddVar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bnAddVar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnAddVar.Name = "bnAddVar";
            this.bnAddVar.Size = new System.Drawing.Size(200, 22);
            this.bnAddVar.ToolTipText = "Add variable to monitor";
            this.bnAddVar.Click += new System.EventHandler(this.bnAddVar_Click);
            this.bnAddVar.TextChanged += new System.EventHandler(this.bnAddVar_TextChanged);
            // 
            // bnIndexUp
            // 
            this.bnIndexUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnIndexUp.Enabled = false;
            this.bnIndexUp.Image = global::FSXcontrols.Properties.Resources.up;
            this.bnIndexUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnIndexUp.Name = "bnIndexUp";
            this.bnIndexUp.Size = new System.Drawing.Size(23, 22);
            this.bnIndexUp.ToolTipText = "Increment variable index";
            this.bnIndexUp.Click += new System.EventHandler(this.bnIndexUp_Click);
            // 
            // bnIndexDown
            // 
            this.bnIndexDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.bnIndexDown.Enabled = false;
            this.bnIndexDown.Image = global::FSXcontrols.Properties.Resources.down;
            this.bnIndexDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnIndexDown.Name = "bnIndexDown";
            this.bnIndexDown.Size = new System.Drawing.Size(23, 22);
            this.bnIndexDown.ToolTipText = "Decrement variable index";
            this.bnIndexDown.Click += new System.EventHandler(this.bnIndexDown_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // bnRemoveVar
            // 
            this.bnRemoveVar.Enabled = false;
            this.bnRemoveVar.Image = global::FSXcontrols.Properties.Resources.editremove;
            this.bnRemoveVar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bnRemoveVar.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnRemoveVar.Name = "bnRemoveVar";
            this.bnRemoveVar.Size = new System.Drawing.Size(70, 22);
            this.bnRemoveVar.Text = "Remove";
            this.bnRemoveVar.ToolTipText = "Remove selected variable(s) from monitor";
            this.bnRemoveVar.Click += new System.EventHandler(this.bnRemoveVar_Click);
            // 
            // timerLvarPoll
            // 
            this.timerLvarPoll.Interval = 200;
            this.timerLvarPoll.Tick += new System.EventHandler(this.timerLvarPoll_Tick);
            // 
            // SimConnectTools
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitVariables);
            this.Controls.Add(this.tsSimEvents);
            this.Name = "SimConnectTools";
            this.Size = new System.Drawing.Size(659, 523);
            this.Load += new System.EventHandler(this.SimConnectControl_Load);
            this.cmnEventList.ResumeLayout(false);
            this.splitSimEvents.Panel1.ResumeLayout(false);
            this.splitSimEvents.Panel2.ResumeLayout(false);
            this.splitSimEvents.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitSimEvents)).EndInit();
            this.splitSimEvents.ResumeLayout(false);
            this.tsSimEvents.ResumeLayout(false);
            this.tsSimEvents.PerformLayout();
            this.splitVariables.Panel1.ResumeLayout(false);
            this.splitVariables.Panel2.ResumeLayout(false);
            this.splitVariables.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitVariables)).EndInit();
            this.splitVariables.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridVariables)).EndInit();
            this.tsVariables.ResumeLayout(false);
            this.tsVariables.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox tbCapturedEvents;
        private System.Windows.Forms.ListView lvEvents;
        private System.Windows.Forms.ColumnHeader clEvent;
        private System.Windows.Forms.ColumnHeader clCount;
        private System.Windows.Forms.ImageList ilCheck;
        private System.Windows.Forms.SplitContainer splitSimEvents;
        private System.Windows.Forms.ToolStrip tsSimEvents;
        private System.Windows.Forms.ToolStripTextBox tbEvent;
        private System.Windows.Forms.ToolStripButton bnSend;
        private System.Windows.Forms.ToolStripButton bnCapture;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel lbParam;
        private System.Windows.Forms.ToolStripTextBox tbParam;
        private System.Windows.Forms.ToolStripButton bnClearLog;
        private System.Windows.Forms.ContextMenuStrip cmnEventList;
        private System.Windows.Forms.ToolStripMenuItem mnPauseEvent;
        private System.Windows.Forms.ToolStripMenuItem mnClearCount;
        private System.Windows.Forms.ToolStripMenuItem mnDeleteEvent;
        private System.Windows.Forms.SplitContainer splitVariables;
        private System.Windows.Forms.DataGridView gridVariables;
        private System.Windows.Forms.ToolStrip tsVariables;
        private System.Windows.Forms.ToolStripButton bnPeekVar;
        private System.Windows.Forms.ToolStripButton bnRemoveVar;
        private System.Windows.Forms.ToolStripButton bnIndexUp;
        private System.Windows.Forms.ToolStripButton bnIndexDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Timer timerLvarPoll;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnits;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colFSX;
        private System.Windows.Forms.ToolStripButton bnAddVar;
    }
}

namespace FSXcontrols
{
    partial class FSXcontrols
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
            this.mnMain = new System.Windows.Forms.MenuStrip();
            this.mnAircrafts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnGhostMouse = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCommands = new System.Windows.Forms.ToolStripMenuItem();
            this.mnTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnDevices = new System.Windows.Forms.ToolStripMenuItem();
            this.mnQuickViews = new System.Windows.Forms.ToolStripMenuItem();
            this.mnNavDatabase = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCMCfile = new System.Windows.Forms.ToolStripMenuItem();
            this.stbMain = new System.Windows.Forms.StatusStrip();
            this.lbStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.mnCommandFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCmdAdvanced = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCmdMultiEngine = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCmdAxis = new System.Windows.Forms.ToolStripMenuItem();
            this.mnCmdAssigned = new System.Windows.Forms.ToolStripMenuItem();
            this.pnScreen = new System.Windows.Forms.Panel();
            this.Aircrafts = new global::FSXcontrols.AircraftsControl();
            this.GhostMouse = new global::FSXcontrols.GhostMouseControl();
            this.Commands = new global::FSXcontrols.CommandsControl();
            this.lbAircraft = new System.Windows.Forms.ToolStripLabel();
            this.cbAircraft = new System.Windows.Forms.ToolStripComboBox();
            this.mnMain.SuspendLayout();
            this.pnScreen.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnMain
            // 
            this.mnMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnAircrafts,
            this.mnGhostMouse,
            this.mnCommands,
            this.mnCommandFilter,
            this.mnTools,
            this.cbAircraft,
            this.lbAircraft});
            this.mnMain.Location = new System.Drawing.Point(0, 0);
            this.mnMain.Name = "mnMain";
            this.mnMain.Size = new System.Drawing.Size(1160, 27);
            this.mnMain.TabIndex = 0;
            // 
            // mnAircrafts
            // 
            this.mnAircrafts.Name = "mnAircrafts";
            this.mnAircrafts.Size = new System.Drawing.Size(67, 23);
            this.mnAircrafts.Text = "&Aircrafts";
            this.mnAircrafts.ToolTipText = "Installed aircraft and the simulator's configuration files";
            this.mnAircrafts.Click += new System.EventHandler(this.mnAircrafts_Click);
            // 
            // mnGhostMouse
            // 
            this.mnGhostMouse.Name = "mnGhostMouse";
            this.mnGhostMouse.Size = new System.Drawing.Size(84, 23);
            this.mnGhostMouse.Text = "&GhostMouse";
            this.mnGhostMouse.ToolTipText = "Key, button and event bindings of the gauges, FSX commands and scripts";
            this.mnGhostMouse.Click += new System.EventHandler(this.mnGhostMouse_Click);
            // 
            // mnCommands
            // 
            this.mnCommands.Name = "mnCommands";
            this.mnCommands.Size = new System.Drawing.Size(80, 23);
            this.mnCommands.Text = "&Commands";
            this.mnCommands.ToolTipText = "The simulator's own key, joystick and mouse bindings";
            this.mnCommands.Click += new System.EventHandler(this.mnCommands_Click);
            // 
            // mnCommandFilter
            // 
            this.mnCommandFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnCmdAdvanced,
            this.mnCmdMultiEngine,
            this.mnCmdAxis,
            this.mnCmdAssigned});
            this.mnCommandFilter.Name = "mnCommandFilter";
            this.mnCommandFilter.Size = new System.Drawing.Size(110, 23);
            this.mnCommandFilter.Text = "Command &filter";
            this.mnCommandFilter.ToolTipText = "Commands shown on the Commands screen";
            // 
            // mnCmdAdvanced
            // 
            this.mnCmdAdvanced.CheckOnClick = true;
            this.mnCmdAdvanced.Name = "mnCmdAdvanced";
            this.mnCmdAdvanced.Size = new System.Drawing.Size(160, 22);
            this.mnCmdAdvanced.Text = "&Advanced";
            this.mnCmdAdvanced.Click += new System.EventHandler(this.CommandFilter_Click);
            // 
            // mnCmdMultiEngine
            // 
            this.mnCmdMultiEngine.CheckOnClick = true;
            this.mnCmdMultiEngine.Name = "mnCmdMultiEngine";
            this.mnCmdMultiEngine.Size = new System.Drawing.Size(160, 22);
            this.mnCmdMultiEngine.Text = "&Multi-engine";
            this.mnCmdMultiEngine.Click += new System.EventHandler(this.CommandFilter_Click);
            // 
            // mnCmdAxis
            // 
            this.mnCmdAxis.CheckOnClick = true;
            this.mnCmdAxis.Name = "mnCmdAxis";
            this.mnCmdAxis.Size = new System.Drawing.Size(160, 22);
            this.mnCmdAxis.Text = "A&xis";
            this.mnCmdAxis.Click += new System.EventHandler(this.CommandFilter_Click);
            // 
            // mnCmdAssigned
            // 
            this.mnCmdAssigned.CheckOnClick = true;
            this.mnCmdAssigned.Name = "mnCmdAssigned";
            this.mnCmdAssigned.Size = new System.Drawing.Size(160, 22);
            this.mnCmdAssigned.Text = "A&ssigned only";
            this.mnCmdAssigned.Click += new System.EventHandler(this.CommandFilter_Click);
            // 
            // mnTools
            // 
            this.mnTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnDevices,
            this.mnQuickViews,
            this.mnNavDatabase,
            this.mnCMCfile});
            this.mnTools.Name = "mnTools";
            this.mnTools.Size = new System.Drawing.Size(46, 23);
            this.mnTools.Text = "&Tools";
            // 
            // mnDevices
            // 
            this.mnDevices.Name = "mnDevices";
            this.mnDevices.Size = new System.Drawing.Size(220, 22);
            this.mnDevices.Text = "&Devices...";
            this.mnDevices.ToolTipText = "The device sections of the controls file";
            this.mnDevices.Click += new System.EventHandler(this.mnDevices_Click);
            // 
            // mnQuickViews
            // 
            this.mnQuickViews.Name = "mnQuickViews";
            this.mnQuickViews.Size = new System.Drawing.Size(220, 22);
            this.mnQuickViews.Text = "&Quick views...";
            this.mnQuickViews.ToolTipText = "Keys 1-0 for cameras, eye point and pan settings";
            this.mnQuickViews.Click += new System.EventHandler(this.mnQuickViews_Click);
            // 
            // mnNavDatabase
            // 
            this.mnNavDatabase.Name = "mnNavDatabase";
            this.mnNavDatabase.Size = new System.Drawing.Size(220, 22);
            this.mnNavDatabase.Text = "Build &navigation database";
            this.mnNavDatabase.ToolTipText = "Airports, runways, ILS, VOR and NDB of the scenery library, for EQmodule";
            this.mnNavDatabase.Click += new System.EventHandler(this.mnNavDatabase_Click);
            // 
            // mnCMCfile
            // 
            this.mnCMCfile.Name = "mnCMCfile";
            this.mnCMCfile.Size = new System.Drawing.Size(220, 22);
            this.mnCMCfile.Text = "&CH command list...";
            this.mnCMCfile.ToolTipText = "The keyboard commands of the controls file for CH Control Manager";
            this.mnCMCfile.Click += new System.EventHandler(this.mnCMCfile_Click);
            // 
            // stbMain
            // 
            this.stbMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbStatus});
            this.stbMain.Name = "stbMain";
            this.stbMain.Size = new System.Drawing.Size(1160, 22);
            this.stbMain.TabIndex = 2;
            // 
            // lbStatus
            // 
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // lbAircraft
            // 
            this.lbAircraft.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.lbAircraft.Name = "lbAircraft";
            this.lbAircraft.Size = new System.Drawing.Size(51, 20);
            this.lbAircraft.Text = "Aircraft:";
            // 
            // cbAircraft
            // 
            this.cbAircraft.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.cbAircraft.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAircraft.Name = "cbAircraft";
            this.cbAircraft.Size = new System.Drawing.Size(250, 23);
            this.cbAircraft.ToolTipText = "Aircraft or group the settings are made for";
            this.cbAircraft.SelectedIndexChanged += new System.EventHandler(this.cbAircraft_SelectedIndexChanged);
            // 
            // pnScreen
            // 
            this.pnScreen.Controls.Add(this.Aircrafts);
            this.pnScreen.Controls.Add(this.GhostMouse);
            this.pnScreen.Controls.Add(this.Commands);
            this.pnScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnScreen.Location = new System.Drawing.Point(0, 27);
            this.pnScreen.Name = "pnScreen";
            this.pnScreen.Size = new System.Drawing.Size(1160, 833);
            this.pnScreen.TabIndex = 1;
            // 
            // Aircrafts
            // 
            this.Aircrafts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Aircrafts.Location = new System.Drawing.Point(0, 0);
            this.Aircrafts.Name = "Aircrafts";
            this.Aircrafts.Size = new System.Drawing.Size(1160, 833);
            this.Aircrafts.TabIndex = 0;
            // 
            // GhostMouse
            // 
            this.GhostMouse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GhostMouse.Location = new System.Drawing.Point(0, 0);
            this.GhostMouse.Name = "GhostMouse";
            this.GhostMouse.Size = new System.Drawing.Size(1160, 833);
            this.GhostMouse.TabIndex = 1;
            this.GhostMouse.Visible = false;
            // 
            // Commands
            // 
            this.Commands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Commands.Location = new System.Drawing.Point(0, 0);
            this.Commands.Name = "Commands";
            this.Commands.Size = new System.Drawing.Size(1160, 833);
            this.Commands.TabIndex = 2;
            this.Commands.Visible = false;
            // 
            // FSXcontrols
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1160, 860);
            this.Controls.Add(this.pnScreen);
            this.Controls.Add(this.stbMain);
            this.Controls.Add(this.mnMain);
            this.MainMenuStrip = this.mnMain;
            this.Name = "FSXcontrols";
            this.Text = "FSXcontrols";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FSXcontrols_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FSXcontrols_FormClosed);
            this.Load += new System.EventHandler(this.FSXcontrols_Load);
            this.mnMain.ResumeLayout(false);
            this.mnMain.PerformLayout();
            this.pnScreen.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip mnMain;
        private System.Windows.Forms.ToolStripMenuItem mnAircrafts;
        private System.Windows.Forms.Panel pnScreen;
        private AircraftsControl Aircrafts;
        private System.Windows.Forms.ToolStripMenuItem mnGhostMouse;
        private GhostMouseControl GhostMouse;
        private System.Windows.Forms.ToolStripMenuItem mnCommands;
        private System.Windows.Forms.ToolStripMenuItem mnCommandFilter;
        private System.Windows.Forms.ToolStripMenuItem mnCmdAdvanced;
        private System.Windows.Forms.ToolStripMenuItem mnCmdMultiEngine;
        private System.Windows.Forms.ToolStripMenuItem mnCmdAxis;
        private System.Windows.Forms.ToolStripMenuItem mnCmdAssigned;
        private CommandsControl Commands;
        private System.Windows.Forms.ToolStripMenuItem mnTools;
        private System.Windows.Forms.ToolStripMenuItem mnDevices;
        private System.Windows.Forms.ToolStripMenuItem mnQuickViews;
        private System.Windows.Forms.ToolStripMenuItem mnNavDatabase;
        private System.Windows.Forms.ToolStripMenuItem mnCMCfile;
        private System.Windows.Forms.StatusStrip stbMain;
        private System.Windows.Forms.ToolStripStatusLabel lbStatus;
        private System.Windows.Forms.ToolStripLabel lbAircraft;
        private System.Windows.Forms.ToolStripComboBox cbAircraft;
    }
}

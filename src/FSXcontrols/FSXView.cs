/*
 * Shows a window for binding simulator camera definitions to the ten number-key shortcuts and for
 * editing a few camera settings. It reads those from the global Cameras.cfg and each aircraft's
 * config. The constructor loads every config into Acfg, whose indexes match the aircraft combo
 * box. FillList turns the selected config into the camera list (lsViews) and the shortcut list
 * (lsHKeys). Edits stay in the VDE/HKE objects and controls until saveParams writes them back to
 * the config of the current combo selection. For that reason, each path that changes the selection
 * or hides the form calls saveParams first.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using IniFiles;

/// <summary>
/// Module for setting up of FSX quick views aka keyboard shortcuts
/// for switching between internal & external cameras
/// </summary>

namespace FSXcontrols
{
	public class FSXView : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox cbAC;
		private System.Windows.Forms.ListBox lsViews;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button bnClose;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown nDU;
		private System.Windows.Forms.NumericUpDown nLR;
		private System.Windows.Forms.NumericUpDown nBF;
		private System.Windows.Forms.Button bnRevert;
		private System.Windows.Forms.ListBox lsHKeys;
		private System.Windows.Forms.GroupBox bxPan;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown PanAcceleratorTime;
		private System.Windows.Forms.NumericUpDown PitchPanRate;
		private System.Windows.Forms.NumericUpDown HeadingPanRate;
		private System.Windows.Forms.Button bnPanSet;
		private System.Windows.Forms.Button bnPanGet;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.NumericUpDown ZoomPanScalar;

        /// <summary>
        /// Slot 0 holds the global camera config and slot i holds the config for combo item i. Item
        /// 0 is the global entry, so a combo SelectedIndex can index this array directly. Unused
        /// slots stay null.
        /// </summary>
        private IniFile[] Acfg = new IniFile[300];

        /// <summary>
        /// One camera definition section in the list. HK is the shortcut digit 0..9, or -1 when the
        /// camera has no shortcut. Def is the camera title and Sect is its section name.
        /// </summary>
        private class VDE
        {	// quickview description entry  (object for view list-view)
            public int HK; 
            public string Def, 
                          Sect; 
            public bool VC; // virtual cockpit flag
			public override string ToString()
			{
				// Shows the shortcut digit, or a blank when there is none, followed by a tab and
				// the title. For example, HK=3 shows "3\tTitle".
				return (HK>=0? string.Concat(HK): " ")+"\t"+Def;
			}
        }

        /// <summary>
        /// One row per digit key 0..9. FS holds the title of the global camera bound to it and AC
        /// holds the title of the selected aircraft's camera bound to it.
        /// </summary>
        private class HKE
        {	// hot key def entry object for hot key definition list view
			public int N;
			public override string ToString()
			{
				// A "*" marks a key that is already taken by a global camera. The aircraft's title
				// is shown in preference to the global one. For example, N=2, FS="Tower", AC=""
				// shows "2*\tTower".
				return string.Concat(N, FS!=""? "*\t": "\t", AC!=""? AC: FS);
			}

			public string FS="", AC="";
        }

		#region IDisposable Members

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Sets up the controls and wires their events. The three eyepoint spinners range from
		/// -99.99 to 99.99 in steps of 0.1. ZoomPanScalar starts at 1 with steps of 0.1, and the
		/// accelerator time is capped at 30.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FSXView));
			this.cbAC = new System.Windows.Forms.ComboBox();
			this.lsViews = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.bnClose = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.nDU = new System.Windows.Forms.NumericUpDown();
			this.nLR = new System.Windows.Forms.NumericUpDown();
			this.nBF = new System.Windows.Forms.NumericUpDown();
			this.bnRevert = new System.Windows.Forms.Button();
			this.lsHKeys = new System.Windows.Forms.ListBox();
			this.bxPan = new System.Windows.Forms.GroupBox();
			this.bnPanGet = new System.Windows.Forms.Button();
			this.bnPanSet = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.ZoomPanScalar = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.PanAcceleratorTime = new System.Windows.Forms.NumericUpDown();
			this.PitchPanRate = new System.Windows.Forms.NumericUpDown();
			this.HeadingPanRate = new System.Windows.Forms.NumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nDU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nLR)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nBF)).BeginInit();
			this.bxPan.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ZoomPanScalar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PanAcceleratorTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PitchPanRate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.HeadingPanRate)).BeginInit();
			this.SuspendLayout();
			// 
			// cbAC
			// 
			this.cbAC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAC.FormattingEnabled = true;
			this.cbAC.Items.AddRange(new object[] {
            "--- FSX global views ---"});
			this.cbAC.Location = new System.Drawing.Point(12, 25);
			this.cbAC.MaxDropDownItems = 23;
			this.cbAC.Name = "cbAC";
			this.cbAC.Size = new System.Drawing.Size(257, 21);
			this.cbAC.TabIndex = 0;
			this.cbAC.SelectedIndexChanged += new System.EventHandler(this.cbAC_SelectedIndexChanged);
			this.cbAC.Enter += new System.EventHandler(this.cbAC_Enter);
			this.cbAC.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cbAC_MouseDown);
			// 
			// lsViews
			// 
			this.lsViews.FormattingEnabled = true;
			this.lsViews.Location = new System.Drawing.Point(276, 25);
			this.lsViews.Name = "lsViews";
			this.lsViews.Size = new System.Drawing.Size(257, 199);
			this.lsViews.TabIndex = 1;
			this.lsViews.SelectedIndexChanged += new System.EventHandler(this.lsViews_SelectedIndexChanged);
			this.lsViews.DoubleClick += new System.EventHandler(this.lsViews_DoubleClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Aircraft";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(273, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(93, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Available cameras";
			// 
			// bnClose
			// 
			this.bnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnClose.Location = new System.Drawing.Point(201, 237);
			this.bnClose.Name = "bnClose";
			this.bnClose.Size = new System.Drawing.Size(68, 24);
			this.bnClose.TabIndex = 4;
			this.bnClose.Text = "Close";
			this.bnClose.UseVisualStyleBackColor = true;
			this.bnClose.Click += new System.EventHandler(this.bnClose_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.nDU);
			this.groupBox2.Controls.Add(this.nLR);
			this.groupBox2.Controls.Add(this.nBF);
			this.groupBox2.Location = new System.Drawing.Point(12, 280);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(257, 46);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "View point in virtual cockpit";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label7.Location = new System.Drawing.Point(171, 23);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(29, 13);
			this.label7.TabIndex = 18;
			this.label7.Text = "D-U";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label6.Location = new System.Drawing.Point(88, 23);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(27, 13);
			this.label6.TabIndex = 19;
			this.label6.Text = "L-R";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label5.Location = new System.Drawing.Point(8, 23);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(26, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "B-F";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// nDU
			// 
			this.nDU.DecimalPlaces = 2;
			this.nDU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.nDU.Location = new System.Drawing.Point(200, 19);
			this.nDU.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            131072});
			this.nDU.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147352576});
			this.nDU.Name = "nDU";
			this.nDU.Size = new System.Drawing.Size(48, 20);
			this.nDU.TabIndex = 3;
			this.nDU.ValueChanged += new System.EventHandler(this.EP_ValueChanged);
			// 
			// nLR
			// 
			this.nLR.DecimalPlaces = 2;
			this.nLR.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.nLR.Location = new System.Drawing.Point(115, 19);
			this.nLR.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            131072});
			this.nLR.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147352576});
			this.nLR.Name = "nLR";
			this.nLR.Size = new System.Drawing.Size(48, 20);
			this.nLR.TabIndex = 2;
			this.nLR.ValueChanged += new System.EventHandler(this.EP_ValueChanged);
			// 
			// nBF
			// 
			this.nBF.DecimalPlaces = 2;
			this.nBF.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.nBF.Location = new System.Drawing.Point(34, 19);
			this.nBF.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            131072});
			this.nBF.Minimum = new decimal(new int[] {
            9999,
            0,
            0,
            -2147352576});
			this.nBF.Name = "nBF";
			this.nBF.Size = new System.Drawing.Size(48, 20);
			this.nBF.TabIndex = 1;
			this.nBF.ValueChanged += new System.EventHandler(this.EP_ValueChanged);
			// 
			// bnRevert
			// 
			this.bnRevert.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.bnRevert.Location = new System.Drawing.Point(12, 237);
			this.bnRevert.Name = "bnRevert";
			this.bnRevert.Size = new System.Drawing.Size(68, 24);
			this.bnRevert.TabIndex = 3;
			this.bnRevert.Text = "Revert";
			this.bnRevert.UseVisualStyleBackColor = true;
			this.bnRevert.Click += new System.EventHandler(this.bnRevert_Click);
			// 
			// lsHKeys
			// 
			this.lsHKeys.FormattingEnabled = true;
			this.lsHKeys.Location = new System.Drawing.Point(13, 77);
			this.lsHKeys.Name = "lsHKeys";
			this.lsHKeys.Size = new System.Drawing.Size(257, 147);
			this.lsHKeys.TabIndex = 2;
			this.lsHKeys.SelectedIndexChanged += new System.EventHandler(this.lsHKeys_SelectedIndexChanged);
			this.lsHKeys.DoubleClick += new System.EventHandler(this.lsHKeys_DoubleClick);
			// 
			// bxPan
			// 
			this.bxPan.Controls.Add(this.bnPanGet);
			this.bxPan.Controls.Add(this.bnPanSet);
			this.bxPan.Controls.Add(this.label9);
			this.bxPan.Controls.Add(this.label8);
			this.bxPan.Controls.Add(this.label4);
			this.bxPan.Controls.Add(this.ZoomPanScalar);
			this.bxPan.Controls.Add(this.label3);
			this.bxPan.Controls.Add(this.PanAcceleratorTime);
			this.bxPan.Controls.Add(this.PitchPanRate);
			this.bxPan.Controls.Add(this.HeadingPanRate);
			this.bxPan.Location = new System.Drawing.Point(276, 230);
			this.bxPan.Name = "bxPan";
			this.bxPan.Size = new System.Drawing.Size(257, 96);
			this.bxPan.TabIndex = 6;
			this.bxPan.TabStop = false;
			this.bxPan.Text = "Unified virtual cockpit cameras pan settings";
			// 
			// bnPanGet
			// 
			this.bnPanGet.Location = new System.Drawing.Point(18, 66);
			this.bnPanGet.Name = "bnPanGet";
			this.bnPanGet.Size = new System.Drawing.Size(98, 23);
			this.bnPanGet.TabIndex = 4;
			this.bnPanGet.Text = "Get from selected";
			this.bnPanGet.UseVisualStyleBackColor = true;
			this.bnPanGet.Click += new System.EventHandler(this.bnPanGet_Click);
			// 
			// bnPanSet
			// 
			this.bnPanSet.Enabled = false;
			this.bnPanSet.Location = new System.Drawing.Point(144, 66);
			this.bnPanSet.Name = "bnPanSet";
			this.bnPanSet.Size = new System.Drawing.Size(98, 23);
			this.bnPanSet.TabIndex = 5;
			this.bnPanSet.Text = "Set all cameras";
			this.bnPanSet.UseVisualStyleBackColor = true;
			this.bnPanSet.Click += new System.EventHandler(this.bnPanSet_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(186, 42);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(65, 13);
			this.label9.TabIndex = 1;
			this.label9.Text = "Zoom scalar";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(186, 18);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(61, 13);
			this.label8.TabIndex = 1;
			this.label8.Text = "Accelerator";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(48, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(52, 13);
			this.label4.TabIndex = 1;
			this.label4.Text = "Pitch rate";
			// 
			// ZoomPanScalar
			// 
			this.ZoomPanScalar.DecimalPlaces = 1;
			this.ZoomPanScalar.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.ZoomPanScalar.Location = new System.Drawing.Point(144, 40);
			this.ZoomPanScalar.Name = "ZoomPanScalar";
			this.ZoomPanScalar.Size = new System.Drawing.Size(36, 20);
			this.ZoomPanScalar.TabIndex = 3;
			this.ZoomPanScalar.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(48, 18);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Heading rate";
			// 
			// PanAcceleratorTime
			// 
			this.PanAcceleratorTime.Location = new System.Drawing.Point(144, 16);
			this.PanAcceleratorTime.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.PanAcceleratorTime.Name = "PanAcceleratorTime";
			this.PanAcceleratorTime.Size = new System.Drawing.Size(36, 20);
			this.PanAcceleratorTime.TabIndex = 2;
			this.PanAcceleratorTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// PitchPanRate
			// 
			this.PitchPanRate.Location = new System.Drawing.Point(6, 40);
			this.PitchPanRate.Name = "PitchPanRate";
			this.PitchPanRate.Size = new System.Drawing.Size(36, 20);
			this.PitchPanRate.TabIndex = 1;
			this.PitchPanRate.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// HeadingPanRate
			// 
			this.HeadingPanRate.Location = new System.Drawing.Point(6, 16);
			this.HeadingPanRate.Name = "HeadingPanRate";
			this.HeadingPanRate.Size = new System.Drawing.Size(36, 20);
			this.HeadingPanRate.TabIndex = 0;
			this.HeadingPanRate.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(9, 61);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(120, 13);
			this.label10.TabIndex = 7;
			this.label10.Text = "Camera select shortcuts";
			// 
			// FSXView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(545, 336);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.bxPan);
			this.Controls.Add(this.lsHKeys);
			this.Controls.Add(this.bnRevert);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.bnClose);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lsViews);
			this.Controls.Add(this.cbAC);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FSXView";
			this.Text = "FSX Quick Views";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FSXView_FormClosing);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nDU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nLR)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nBF)).EndInit();
			this.bxPan.ResumeLayout(false);
			this.bxPan.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ZoomPanScalar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PanAcceleratorTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PitchPanRate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.HeadingPanRate)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        /// <summary>
        /// The shortcut index handled last, so a repeated SelectedIndexChanged for the same row is
        /// ignored.
        /// </summary>
        private int lastSelectedHK = -1;
        private System.Windows.Forms.Label label10;

        /// <summary>
        /// Loads the global config and every aircraft config that can be found. It then selects
        /// combo item 0, which fills the lists through cbAC_SelectedIndexChanged. Any exception
        /// while reading is logged and reported, and the form keeps whatever it had loaded up to
        /// that point.
        /// </summary>
        public FSXView()
        {
            InitializeComponent();
            // The designer does not list MouseWheel, so it is attached here.
            lsHKeys.MouseWheel += new MouseEventHandler(this.lsHKeys_MouseWheel);
            try
            {
                Acfg[0] = new IniFile(Utils.FSXConfigPath+"Cameras.cfg");
                int i = 1;
                string fs = Utils.FSXSetupPath;
                foreach (string s in new string[] { Path.Combine("SimObjects", "Airplanes"), Path.Combine("SimObjects", "Rotorcraft") })
                {
                    // Each aircraft folder under the Airplanes and Rotorcraft folders is a
                    // candidate.
                    foreach (string d in Directory.GetDirectories(fs + s))
                    {
                        IniFile icfg;
                        // aircraft.cfg is preferred over sim.cfg. A folder with neither is
                        // skipped.
                        if (File.Exists(Path.Combine(d, "aircraft.cfg"))) icfg = new IniFile(Path.Combine(d, "aircraft.cfg"));
                        else if (File.Exists(Path.Combine(d, "sim.cfg"))) icfg = new IniFile(Path.Combine(d, "sim.cfg"));
                        else continue;

                        // Only folders with a panel/panel.cfg are listed. The name is built as
                        // "ui_type (ui_manufacturer)" from the fltsim.0 section.
                        if (File.Exists(Path.Combine(d, "panel", "panel.cfg")))
                        {
                            string n = icfg.GetString("fltsim.0", "ui_type", "") + " (" + icfg.GetString("fltsim.0", "ui_manufacturer", "") + ")";
                            if (n != "")
                            {
                                // Acfg starts with 300 slots, slot 0 global; it grows when full.
                                if (i == this.Acfg.Length) Array.Resize(ref this.Acfg, i * 2);
                                // The config is stored at the same index as the combo item added
                                // next, which keeps the two aligned.
                                this.Acfg[i++] = icfg;
                                this.cbAC.Items.Add(n);
                            }
                        }
                    }
                }
                this.cbAC.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
                MessageBox.Show(ex.Message, "Error reading config files", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Called with 0, it rebuilds the ten shortcut rows and lists the global cameras. Called
        /// with an aircraft index, it first runs itself with 0, so the rows carry the global titles
        /// as FS, and then adds the aircraft's cameras as AC and replaces the camera list with the
        /// aircraft's. This ends with the Revert button disabled, which marks the data as
        /// unchanged.
        /// </summary>
        private void FillList(int fileNum) {
            // create shortcut selection base list when FS config 
            // or refill shortcut listview for vcockpit cameras when AC is selected
            try {
                if (fileNum>0) FillList(0); else 
                {
                    lsHKeys.Items.Clear();
                    for (int i=0; i<10; i++) 
                    {   
                        HKE m = new HKE();
                        m.N = i;
                        lsHKeys.Items.Add(m);
                    }
                }
                
                // The buffer is enlarged only while the section names are read, and then set back.
                Acfg[fileNum].BufferSize = 1024;  // for 45 sections!
                string[] sl = Acfg[fileNum].GetSectionList();
                Acfg[fileNum].BufferSize = 256;

                lsViews.Items.Clear();
                foreach (string s in sl)
                    if (s.ToLower().StartsWith("cameradefinition.")) {
                        VDE n = new VDE();
                        n.Def = this.Acfg[fileNum].GetString(s, "Title", "");
                        n.Sect = s;
                        // A HotKeySelect of 10 maps to 0, and a missing key stays at -1 (since -1
                        // % 10 is -1). For example, 10 gives 0 and 3 gives 3.
                        n.HK = this.Acfg[fileNum].GetInt(s, "HotKeySelect", -1) % 10;
                        n.VC = (this.Acfg[fileNum].GetString(s, "Origin", "").ToLower() == "virtual cockpit"); 
                        lsViews.Items.Add(n);
                        if (n.HK >= 0) {
                            if (fileNum == 0 ) 
                                ((HKE)lsHKeys.Items[n.HK]).FS = n.Def;
                            else
                                ((HKE)lsHKeys.Items[n.HK]).AC = n.Def;
                            // Assigning the item to itself makes the list box redraw its changed
                            // ToString text.
                            lsHKeys.Items[n.HK] = lsHKeys.Items[n.HK];  // just cause ToString has changed we must invalidate it
                        }
                    }
                if (fileNum>0) { 
                    // The eyepoint spinners are enabled only when Eyepoint splits into exactly
                    // three numbers. For an aircraft whose value does not split that way, they
                    // stay disabled, because the nested FillList(0) call has already disabled
                    // them.
                    string[] sp = Acfg[fileNum].GetString("Views", "Eyepoint","").Split(new char[] {',','/',';' });
                    if (sp.Length == 3) {
                        this.nBF.Value = Convert.ToDecimal(sp[0], NumberFormatInfo.InvariantInfo);
                        this.nLR.Value = Convert.ToDecimal(sp[1], NumberFormatInfo.InvariantInfo);
                        this.nDU.Value = Convert.ToDecimal(sp[2], NumberFormatInfo.InvariantInfo);
                        this.nBF.Enabled = this.nLR.Enabled = this.nDU.Enabled = true;
                    }
                }
                else
                    this.nBF.Enabled = this.nLR.Enabled = this.nDU.Enabled = false;
                // Setting the spinner values above raises EP_ValueChanged, which enables Revert.
                // Disabling it afterwards keeps freshly loaded data from counting as an edit.
                this.bnRevert.Enabled = false;   // fresh data read just now
                this.bnPanGet.Enabled = false;   // probably not in vcockpit
                
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
                MessageBox.Show(ex.Message, "File loading & parsing error " + this.Acfg[fileNum].IniFileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Save configs when something changed (revert not enabled) or something similar
        /// </summary>
        private void saveParams() {
            try {
                if (!this.bnRevert.Enabled) return;

                foreach (VDE v in lsViews.Items) {
                   switch (v.HK){
                        // A view without a shortcut passes null to clear HotKeySelect. Key 0 is
                        // written as 10, the reverse of the % 10 applied when reading.
                        case -1: this.Acfg[cbAC.SelectedIndex].SetString(v.Sect, "HotKeySelect", null); break;
                        case  0: this.Acfg[cbAC.SelectedIndex].SetString(v.Sect, "HotKeySelect", "10"); break;
                        default: this.Acfg[cbAC.SelectedIndex].SetString(v.Sect, "HotKeySelect", v.HK.ToString()); break;
                   }
                }

                // The eyepoint is written only when the spinners were enabled, meaning a valid
                // three-part value was loaded. The values are joined with commas in invariant
                // format.
                if (this.nBF.Enabled) {
                   string s = this.nBF.Value.ToString(NumberFormatInfo.InvariantInfo)+ ','
                       +this.nLR.Value.ToString(NumberFormatInfo.InvariantInfo)+ ','
                       +this.nDU.Value.ToString(NumberFormatInfo.InvariantInfo);
                   this.Acfg[cbAC.SelectedIndex].SetString("Views", "Eyepoint", s);
                }

            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        /// <summary>
        /// Binds the selected camera to the selected key, or removes its binding. Example: a camera
        /// on key 3 is double-clicked with key 5 selected. Key 3's title is cleared, any camera
        /// already on key 5 loses it, and key 5 takes this camera's title. With key 3 selected or
        /// no key selected, the camera's binding is removed instead.
        /// </summary>
        private void lsViews_DoubleClick(object sender, EventArgs e) {
            try{
                if (this.lsViews.SelectedItem == null) return;
                int hk, ohk = ((VDE) lsViews.SelectedItem).HK; 
                // The camera's old key row loses its title in the column for the current scope,
                // either aircraft or global.
                if (ohk >=0) {
                    if (this.cbAC.SelectedIndex >0)
                        ((HKE)lsHKeys.Items[ohk]).AC = "";
                    else ((HKE)lsHKeys.Items[ohk]).FS = "";  // delete other key
                    lsHKeys.Items[ohk] = lsHKeys.Items[ohk];  // refresh list
                }
                if (ohk == lsHKeys.SelectedIndex || lsHKeys.SelectedIndex < 0) // deleting a link
                    ((VDE) lsViews.SelectedItem).HK = -1;
                else {  // new link or update HK (disconnect the other)
                    // Only one camera can hold a key, so any camera already on it is unbound.
                    for (int i=0; i<lsViews.Items.Count ;i++)
                        if (((VDE)lsViews.Items[i]).HK == lsHKeys.SelectedIndex) {
                            ((VDE)lsViews.Items[i]).HK = -1; 
                            lsViews.Items[i] = lsViews.Items[i];  // refresh
                        }
                    hk = ((VDE)lsViews.SelectedItem).HK = lsHKeys.SelectedIndex;
                    if (this.cbAC.SelectedIndex >0)
                        ((HKE)lsHKeys.Items[hk]).AC = ((VDE) lsViews.SelectedItem).Def;
                    else ((HKE)lsHKeys.Items[hk]).FS = ((VDE) lsViews.SelectedItem).Def;
                    lsHKeys.Items[hk] = lsHKeys.Items[hk];  // refresh list
                }
                // Reassigning the selected item redraws its changed shortcut digit.
                lsViews.Items[lsViews.SelectedIndex] = (VDE) lsViews.SelectedItem;
                bnRevert.Enabled = true;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void lsViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Getting pan settings is only offered for a virtual-cockpit camera.
            this.bnPanGet.Enabled = (lsViews.SelectedIndex < 0) ? false : ((VDE)lsViews.SelectedItem).VC;
        }

        /// <summary>
        /// With Ctrl or Shift held, the wheel steps through the aircraft, saving edits before
        /// switching. Without them, it steps the camera selection, wrapping through "no selection".
        /// </summary>
        private void lsHKeys_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                Microsoft.VisualBasic.Devices.Keyboard k = new Microsoft.VisualBasic.Devices.Keyboard();
                if (k.CtrlKeyDown || k.ShiftKeyDown)
                {
                    int i = cbAC.SelectedIndex;
                    if (e.Delta < 0) i++; else i--;
                    if (0 <= i && i < cbAC.Items.Count) {
						saveParams();
                        cbAC.SelectedIndex = i;
                    }
                }
                else
                {
                    if (this.lsHKeys.SelectedItem == null) return;      // prevents exceptions on null refs @runtime
                    int i = lsViews.SelectedIndex;
                    if (e.Delta < 0) i++; else i--;
                    // This maps i onto -1..Count-1 cyclically. With 4 cameras, 4 becomes (4+6)%5-1
                    // = -1, and -2 becomes (-2+6)%5-1 = 3.
                    i = (i + lsViews.Items.Count+2) % (lsViews.Items.Count + 1) - 1;  // modulo calc
                    lsViews.SelectedIndex = i;
                }
                ((HandledMouseEventArgs)e).Handled = true;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void lsHKeys_DoubleClick(object sender, EventArgs e)
        {
            // The bind is only done when both a key and a camera are selected.
            if (lsHKeys.SelectedIndex >=0 && lsViews.SelectedIndex >= 0) lsViews_DoubleClick(sender, e);
        }

        /// <summary>
        /// Selects the camera bound to the newly selected key, or clears the camera selection if no
        /// camera uses it.
        /// </summary>
        private void lsHKeys_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                if (lastSelectedHK == lsHKeys.SelectedIndex) return;
                lastSelectedHK = lsHKeys.SelectedIndex;
                foreach (object v in lsViews.Items)
                    if (lsHKeys.SelectedIndex == ((VDE)v).HK) {
                        lsViews.SelectedItem = v;
                        return;
                    }
                lsViews.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void cbAC_Enter(object sender, EventArgs e)
        {
            // Saves pending edits when the combo gains focus, before the user can pick another
            // aircraft.
            this.saveParams();
        }

        /// <summary>
        /// FillList clears and rebuilds the shortcut rows, which loses their selection, so the
        /// selected row is saved and restored. Drawing is suspended during the refill.
        /// </summary>
        private void cbAC_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.lsHKeys.BeginUpdate();
            int s = this.lsHKeys.SelectedIndex;
            this.FillList(this.cbAC.SelectedIndex);
            this.lsHKeys.SelectedIndex = s;
            this.lsHKeys.EndUpdate();
        }

        private void cbAC_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click goes back to the global camera list.
            if (e.Button == MouseButtons.Right) this.cbAC.SelectedIndex = 0;
        }

        private void bnClose_Click(object sender, EventArgs e)
        {
            this.saveParams();
            this.Hide();
        }

        /// <summary>
        /// Closing by the user only hides the form, so its loaded configs and state survive until
        /// it is shown again; the application's exit or the system's shutdown closes it.
        /// </summary>
        private void FSXView_FormClosing(object sender, FormClosingEventArgs e) {
            // The form is hidden in every case. Only a close by the user is cancelled.
            this.saveParams();
            this.Hide();
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
        }

        private void bnRevert_Click(object sender, EventArgs e)
        {
            // Reloads from the config, which discards edits not yet saved.
            this.FillList(cbAC.SelectedIndex);
        }

        private void EP_ValueChanged(object sender, EventArgs e) {
            bnRevert.Enabled = true;
        }

        private void bnPanGet_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.lsViews.SelectedIndex < 0) return;
                // Reads the pan settings from the selected camera's section. The defaults are 30,
                // 10, 5 and 1.
                this.HeadingPanRate.Value = this.Acfg[this.cbAC.SelectedIndex].GetInt(((VDE)lsViews.SelectedItem).Sect, "HeadingPanRate", 30);
                this.PitchPanRate.Value = this.Acfg[this.cbAC.SelectedIndex].GetInt(((VDE)lsViews.SelectedItem).Sect, "PitchPanRate", 10);
                this.PanAcceleratorTime.Value = this.Acfg[this.cbAC.SelectedIndex].GetInt(((VDE)lsViews.SelectedItem).Sect, "PanAcceleratorTime", 5);
                this.ZoomPanScalar.Value = Convert.ToDecimal(this.Acfg[this.cbAC.SelectedIndex].GetString(((VDE)lsViews.SelectedItem).Sect, "ZoomPanScalar", "1"), NumberFormatInfo.InvariantInfo);
                this.bnPanSet.Enabled = true;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }
        }

        private void bnPanSet_Click(object sender, EventArgs e)
        {
            try
            {
                // Applies the pan values to every virtual-cockpit camera in every loaded config,
                // the global one and all aircraft, and then disables the button until the values
                // are read again.
                foreach (IniFile cfg in this.Acfg)
                    if (cfg != null) {
                        // expand buffer size for reading in all sections
                        cfg.BufferSize = 1024;  // for 45 sections!
                        string[] sl = cfg.GetSectionList();
                        cfg.BufferSize = 256;
                        foreach (string s in sl)
                            if (s.ToLower().StartsWith("cameradefinition.") && 
                                cfg.GetString(s, "Origin", "").ToLower() == "virtual cockpit")
                            {
                                cfg.SetString(s, "HeadingPanRate", this.HeadingPanRate.Value.ToString());
                                cfg.SetString(s, "PitchPanRate", this.PitchPanRate.Value.ToString());
                                cfg.SetString(s, "PanAcceleratorTime", this.PanAcceleratorTime.Value.ToString());
                                cfg.SetString(s, "ZoomPanScalar", Convert.ToString(this.ZoomPanScalar.Value, NumberFormatInfo.InvariantInfo));
                            }
                    }
                this.bnPanSet.Enabled = false;
            }
            catch (Exception ex)
            {
                Utils.Ex2Log(ex);
            }

        }
	}
}

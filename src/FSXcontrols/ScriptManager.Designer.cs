namespace FSXcontrols
{
    partial class ScriptManager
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptManager));
            this.tsScriptEditor = new System.Windows.Forms.ToolStrip();
            this.mnAssign = new System.Windows.Forms.ToolStripButton();
            this.mnSave = new System.Windows.Forms.ToolStripButton();
            this.mnRevert = new System.Windows.Forms.ToolStripButton();
            this.tbName = new System.Windows.Forms.ToolStripTextBox();
            this.mnNameAuto = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnReformat = new System.Windows.Forms.ToolStripButton();
            this.mnAutoFormat = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnVariables = new System.Windows.Forms.ToolStripButton();
            this.tbScript = new System.Windows.Forms.TextBoxEx();
            this.tsScriptEditor.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsScriptEditor
            //
            this.tsScriptEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnAssign,
            this.mnSave,
            this.mnRevert,
            this.tbName,
            this.mnNameAuto,
            this.toolStripSeparator5,
            this.mnReformat,
            this.mnAutoFormat,
            this.toolStripSeparator1,
            this.mnVariables});
            this.tsScriptEditor.Location = new System.Drawing.Point(0, 0);
            this.tsScriptEditor.Name = "tsScriptEditor";
            this.tsScriptEditor.Size = new System.Drawing.Size(658, 25);
            this.tsScriptEditor.TabIndex = 7;
            // 
            // mnAssign
            // 
            this.mnAssign.Image = global::FSXcontrols.Properties.Resources.apply;
            this.mnAssign.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnAssign.Name = "mnAssign";
            this.mnAssign.Size = new System.Drawing.Size(62, 22);
            this.mnAssign.Text = "Assign";
            this.mnAssign.ToolTipText = "Assign this script to selected shortcut";
            this.mnAssign.Click += new System.EventHandler(this.mnAssign_Click);
            // 
            // mnSave
            //
            this.mnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mnSave.Enabled = false;
            this.mnSave.Image = global::FSXcontrols.Properties.Resources.filesave;
            this.mnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnSave.Name = "mnSave";
            this.mnSave.Size = new System.Drawing.Size(23, 22);
            this.mnSave.Text = "Save";
            this.mnSave.ToolTipText = "Save script";
            this.mnSave.Click += new System.EventHandler(this.mnSave_ButtonClick);
            // 
            // mnRevert
            // 
            this.mnRevert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mnRevert.Enabled = false;
            this.mnRevert.Image = global::FSXcontrols.Properties.Resources.undo;
            this.mnRevert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnRevert.Name = "mnRevert";
            this.mnRevert.Size = new System.Drawing.Size(23, 22);
            this.mnRevert.Text = "Revert";
            this.mnRevert.ToolTipText = "Reload script from disk or clear unsaved script";
            this.mnRevert.Click += new System.EventHandler(this.mnRevert_Click);
            this.mnRevert.EnabledChanged += new System.EventHandler(this.mnRevert_EnabledChanged);
            // 
            // tbName
            //
            this.tbName.BackColor = System.Drawing.SystemColors.Info;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(200, 25);
            this.tbName.TextBox.MinimumSize = new System.Drawing.Size(200, 0);   // Mono sizes a tool-strip box to its text
            this.tbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbName_KeyPress);
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // mnNameAuto
            // 
            this.mnNameAuto.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.mnNameAuto.Image = global::FSXcontrols.Properties.Resources.status_unknown;
            this.mnNameAuto.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnNameAuto.Name = "mnNameAuto";
            this.mnNameAuto.Size = new System.Drawing.Size(23, 22);
            this.mnNameAuto.Text = "Auto";
            this.mnNameAuto.ToolTipText = "Use auto generated name for anonymous script";
            this.mnNameAuto.Click += new System.EventHandler(this.bnNameAuto_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // mnReformat
            //
            this.mnReformat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnReformat.Name = "mnReformat";
            this.mnReformat.Size = new System.Drawing.Size(49, 22);
            this.mnReformat.Text = "Format";
            this.mnReformat.ToolTipText = "Reformat current script";
            this.mnReformat.Click += new System.EventHandler(this.mnReformat_Click);
            // 
            // mnAutoFormat
            //
            this.mnAutoFormat.Checked = true;
            this.mnAutoFormat.CheckOnClick = true;
            this.mnAutoFormat.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnAutoFormat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mnAutoFormat.Image = ((System.Drawing.Image)(resources.GetObject("mnAutoFormat.Image")));
            this.mnAutoFormat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnAutoFormat.Name = "mnAutoFormat";
            this.mnAutoFormat.Size = new System.Drawing.Size(37, 22);
            this.mnAutoFormat.Text = "Auto";
            this.mnAutoFormat.ToolTipText = "Turn on/off Auto Format for template pad";
            this.mnAutoFormat.CheckedChanged += new System.EventHandler(this.mnAutoFormat_CheckedChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // mnVariables
            // 
            this.mnVariables.CheckOnClick = true;
            this.mnVariables.Image = global::FSXcontrols.Properties.Resources.inserttable;
            this.mnVariables.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnVariables.Name = "mnVariables";
            this.mnVariables.Size = new System.Drawing.Size(74, 22);
            this.mnVariables.Text = "Variables";
            this.mnVariables.ToolTipText = "Show FSX variables initialization list";
            this.mnVariables.Click += new System.EventHandler(this.mnVariables_Click);
            // 
            // tbScript
            // 
            this.tbScript.AcceptsReturn = true;
            this.tbScript.AcceptsTab = true;
            this.tbScript.AllowDrop = true;
            this.tbScript.BackgroundText = null;
            this.tbScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbScript.HideSelection = false;
            this.tbScript.Location = new System.Drawing.Point(0, 25);
            this.tbScript.Multiline = true;
            this.tbScript.Name = "tbScript";
            this.tbScript.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbScript.Size = new System.Drawing.Size(658, 542);
            this.tbScript.TabIndex = 4;
            this.tbScript.TextChanged += new System.EventHandler(this.tbScript_TextChanged);
            // 
            // ScriptManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbScript);
            this.Controls.Add(this.tsScriptEditor);
            this.Name = "ScriptManager";
            this.Size = new System.Drawing.Size(658, 567);
            this.tsScriptEditor.ResumeLayout(false);
            this.tsScriptEditor.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBoxEx tbScript;
        private System.Windows.Forms.ToolStrip tsScriptEditor;
        private System.Windows.Forms.ToolStripButton mnRevert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton mnReformat;
        private System.Windows.Forms.ToolStripButton mnAutoFormat;
        private System.Windows.Forms.ToolStripButton mnVariables;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton mnSave;
        private System.Windows.Forms.ToolStripTextBox tbName;
        private System.Windows.Forms.ToolStripButton mnNameAuto;
        private System.Windows.Forms.ToolStripButton mnAssign;
    }
}

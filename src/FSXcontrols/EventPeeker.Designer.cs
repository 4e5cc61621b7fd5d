namespace FSXcontrols
{
    partial class EventPeeker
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
            this.tsEvents = new System.Windows.Forms.ToolStrip();
            this.lbFind = new System.Windows.Forms.ToolStripLabel();
            this.tbSearch = new System.Windows.Forms.ToolStripTextBoxEx();
            this.tvEvents = new System.Windows.Forms.TreeView();
            this.tsEvents.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsEvents
            // 
            this.tsEvents.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbFind,
            this.tbSearch});
            this.tsEvents.Location = new System.Drawing.Point(0, 0);
            this.tsEvents.Name = "tsEvents";
            this.tsEvents.Size = new System.Drawing.Size(275, 26);
            this.tsEvents.TabIndex = 1;
            // 
            // lbFind
            // 
            this.lbFind.Image = global::FSXcontrols.Properties.Resources.find;
            this.lbFind.Name = "lbFind";
            this.lbFind.Size = new System.Drawing.Size(16, 23);
            this.lbFind.ToolTipText = "Find next / previous (Shift+) ";
            this.lbFind.Click += new System.EventHandler(this.lbFind_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.BackgroundText = "Search";
            this.tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(100, 23);
            this.tbSearch.ToolTipText = "Text for search";
            this.tbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSearch_KeyPress);
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // tvEvents
            // 
            this.tvEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvEvents.HideSelection = false;
            this.tvEvents.Location = new System.Drawing.Point(0, 26);
            this.tvEvents.Name = "tvEvents";
            this.tvEvents.ShowNodeToolTips = true;
            this.tvEvents.Size = new System.Drawing.Size(275, 487);
            this.tvEvents.TabIndex = 2;
            this.tvEvents.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvEvents_AfterSelect);
            this.tvEvents.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvEvents_NodeMouseClick);
            this.tvEvents.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvEvents_NodeMouseDoubleClick);
            this.tvEvents.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvEvents_KeyUp);
            // 
            // EventPeeker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 513);
            this.Controls.Add(this.tvEvents);
            this.Controls.Add(this.tsEvents);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventPeeker";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Event Picker";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EventPeeker_FormClosing);
            this.tsEvents.ResumeLayout(false);
            this.tsEvents.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsEvents;
        private System.Windows.Forms.ToolStripLabel lbFind;
        private System.Windows.Forms.ToolStripTextBoxEx tbSearch;
        private System.Windows.Forms.TreeView tvEvents;



    }
}

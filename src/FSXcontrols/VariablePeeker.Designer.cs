namespace FSXcontrols
{
    partial class VariablePeeker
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
            this.tsVariables = new System.Windows.Forms.ToolStrip();
            this.lbFind = new System.Windows.Forms.ToolStripLabel();
            this.tbSearch = new System.Windows.Forms.ToolStripTextBoxEx();
            this.tvVariable = new System.Windows.Forms.TreeView();
            this.tsVariables.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsVariables
            // 
            this.tsVariables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbFind,
            this.tbSearch});
            this.tsVariables.Location = new System.Drawing.Point(0, 0);
            this.tsVariables.Name = "tsVariables";
            this.tsVariables.Size = new System.Drawing.Size(275, 25);
            this.tsVariables.TabIndex = 1;
            // 
            // lbFind
            // 
            this.lbFind.Image = global::FSXcontrols.Properties.Resources.find;
            this.lbFind.Name = "lbFind";
            this.lbFind.Size = new System.Drawing.Size(16, 22);
            this.lbFind.ToolTipText = "Find next / previous (Shift+) ";
            this.lbFind.Click += new System.EventHandler(this.lbFind_Click);
            // 
            // tbSearch
            // 
            this.tbSearch.BackgroundText = "Search";
            this.tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(100, 22);
            this.tbSearch.ToolTipText = "Text for search";
            this.tbSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbSearch_KeyPress);
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // tvVariable
            // 
            this.tvVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvVariable.HideSelection = false;
            this.tvVariable.Location = new System.Drawing.Point(0, 25);
            this.tvVariable.Name = "tvVariable";
            this.tvVariable.ShowNodeToolTips = true;
            this.tvVariable.Size = new System.Drawing.Size(275, 488);
            this.tvVariable.TabIndex = 2;
            this.tvVariable.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvVariables_AfterSelect);
            this.tvVariable.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvVariables_NodeMouseClick);
            this.tvVariable.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvVariable_NodeMouseDoubleClick);
            this.tvVariable.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tvVariables_KeyUp);
            this.tvVariable.MouseEnter += new System.EventHandler(this.pnlVars_MouseEnter);
            this.tvVariable.MouseLeave += new System.EventHandler(this.pnlVars_MouseLeave);
            // 
            // VariablePeeker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 513);
            this.Controls.Add(this.tvVariable);
            this.Controls.Add(this.tsVariables);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VariablePeeker";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Variable Picker";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VariablePeeker_FormClosing);
            this.Load += new System.EventHandler(this.VariablePeeker_Load);
            this.VisibleChanged += new System.EventHandler(this.VariablePeeker_VisibleChanged);
            this.tsVariables.ResumeLayout(false);
            this.tsVariables.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip tsVariables;
        private System.Windows.Forms.ToolStripLabel lbFind;
        private System.Windows.Forms.ToolStripTextBoxEx tbSearch;
        private System.Windows.Forms.TreeView tvVariable;
    }
}

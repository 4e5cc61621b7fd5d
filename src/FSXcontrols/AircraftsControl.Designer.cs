namespace FSXcontrols
{
    partial class AircraftsControl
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
            this.lvVariants = new System.Windows.Forms.ListView();
            this.cmnAircrafts = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.enableAllVariantsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disableAllVariantsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.enableAllAircraftsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ilStateImages = new System.Windows.Forms.ImageList(this.components);
            this.MainSplit = new System.Windows.Forms.SplitContainer();
            this.tvAircrafts = new System.Windows.Forms.TreeView();
            this.tbCfgFile = new System.Windows.Forms.TextBoxEx();
            this.tsEditor = new System.Windows.Forms.ToolStrip();
            this.bnAutoCommit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.bnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.lbFind = new System.Windows.Forms.ToolStripLabel();
            this.tbSearch = new System.Windows.Forms.ToolStripTextBoxEx();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.lbStatus = new System.Windows.Forms.ToolStripLabel();
            this.cmnFile = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnFsxIni = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmOpenFolerFsx = new System.Windows.Forms.ToolStripMenuItem();
            this.cmClearTrusted = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnXMLModule = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmModuleEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.cmModuleManual = new System.Windows.Forms.ToolStripMenuItem();
            this.cmModuleDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.cmnAircrafts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainSplit)).BeginInit();
            this.MainSplit.Panel1.SuspendLayout();
            this.MainSplit.Panel2.SuspendLayout();
            this.MainSplit.SuspendLayout();
            this.tsEditor.SuspendLayout();
            this.cmnFile.SuspendLayout();
            this.cmnFsxIni.SuspendLayout();
            this.cmnXMLModule.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvVariants
            // 
            this.lvVariants.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.lvVariants.CheckBoxes = true;
            this.lvVariants.ContextMenuStrip = this.cmnAircrafts;
            this.lvVariants.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvVariants.GridLines = true;
            this.lvVariants.Location = new System.Drawing.Point(0, 25);
            this.lvVariants.Name = "lvVariants";
            this.lvVariants.Size = new System.Drawing.Size(566, 531);
            this.lvVariants.StateImageList = this.ilStateImages;
            this.lvVariants.TabIndex = 1;
            this.lvVariants.UseCompatibleStateImageBehavior = false;
            this.lvVariants.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvVariants_ItemChecked);
            // 
            // cmnAircrafts
            // 
            this.cmnAircrafts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enableAllVariantsToolStripMenuItem,
            this.disableAllVariantsToolStripMenuItem,
            this.toolStripSeparator1,
            this.enableAllAircraftsToolStripMenuItem});
            this.cmnAircrafts.Name = "cmnAircrafts";
            this.cmnAircrafts.Size = new System.Drawing.Size(195, 98);
            // 
            // enableAllVariantsToolStripMenuItem
            // 
            this.enableAllVariantsToolStripMenuItem.Image = global::FSXcontrols.Properties.Resources.apply;
            this.enableAllVariantsToolStripMenuItem.Name = "enableAllVariantsToolStripMenuItem";
            this.enableAllVariantsToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.enableAllVariantsToolStripMenuItem.Text = "Enable all variants";
            this.enableAllVariantsToolStripMenuItem.Click += new System.EventHandler(this.enableAllVariantsToolStripMenuItem_Click);
            // 
            // disableAllVariantsToolStripMenuItem
            // 
            this.disableAllVariantsToolStripMenuItem.Image = global::FSXcontrols.Properties.Resources.stop;
            this.disableAllVariantsToolStripMenuItem.Name = "disableAllVariantsToolStripMenuItem";
            this.disableAllVariantsToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.disableAllVariantsToolStripMenuItem.Text = "Disable all variants";
            this.disableAllVariantsToolStripMenuItem.Click += new System.EventHandler(this.disableAllVariantsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(191, 6);
            // 
            // enableAllAircraftsToolStripMenuItem
            // 
            this.enableAllAircraftsToolStripMenuItem.Name = "enableAllAircraftsToolStripMenuItem";
            this.enableAllAircraftsToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.enableAllAircraftsToolStripMenuItem.Text = "Enable all aircrafts";
            this.enableAllAircraftsToolStripMenuItem.Click += new System.EventHandler(this.enableAllAircraftsToolStripMenuItem_Click);
            // 
            // ilStateImages
            // 
            this.ilStateImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilStateImages.ImageSize = new System.Drawing.Size(16, 16);
            this.ilStateImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MainSplit
            // 
            this.MainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.MainSplit.Location = new System.Drawing.Point(0, 0);
            this.MainSplit.Name = "MainSplit";
            // 
            // MainSplit.Panel1
            // 
            this.MainSplit.Panel1.Controls.Add(this.tvAircrafts);
            // 
            // MainSplit.Panel2
            // 
            this.MainSplit.Panel2.Controls.Add(this.tbCfgFile);
            this.MainSplit.Panel2.Controls.Add(this.lvVariants);
            this.MainSplit.Panel2.Controls.Add(this.tsEditor);
            this.MainSplit.Size = new System.Drawing.Size(839, 556);
            this.MainSplit.SplitterDistance = 269;
            this.MainSplit.TabIndex = 2;
            // 
            // tvAircrafts
            // 
            this.tvAircrafts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvAircrafts.HideSelection = false;
            this.tvAircrafts.Location = new System.Drawing.Point(0, 0);
            this.tvAircrafts.Name = "tvAircrafts";
            this.tvAircrafts.Size = new System.Drawing.Size(269, 556);
            this.tvAircrafts.TabIndex = 0;
            this.tvAircrafts.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvAircrafts_BeforeSelect);
            this.tvAircrafts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvAircrafts_AfterSelect);
            this.tvAircrafts.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvAircrafts_NodeMouseClick);
            // 
            // tbCfgFile
            // 
            this.tbCfgFile.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.tbCfgFile.AllowDrop = true;
            this.tbCfgFile.BackgroundText = null;
            this.tbCfgFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbCfgFile.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbCfgFile.HideSelection = false;
            this.tbCfgFile.Location = new System.Drawing.Point(0, 25);
            this.tbCfgFile.Multiline = true;
            this.tbCfgFile.Name = "tbCfgFile";
            this.tbCfgFile.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbCfgFile.Size = new System.Drawing.Size(566, 531);
            this.tbCfgFile.TabIndex = 2;
            this.tbCfgFile.Visible = false;
            this.tbCfgFile.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tbCfgFile_MouseClick);
            this.tbCfgFile.TextChanged += new System.EventHandler(this.tbCfgFile_TextChanged);
            this.tbCfgFile.VisibleChanged += new System.EventHandler(this.tbCfgFile_VisibleChanged);
            this.tbCfgFile.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCfgFile_KeyDown);
            // 
            // tsEditor
            // 
            this.tsEditor.Enabled = false;
            this.tsEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnAutoCommit,
            this.toolStripSeparator3,
            this.bnSave,
            this.toolStripSeparator4,
            this.lbFind,
            this.tbSearch,
            this.toolStripSeparator2,
            this.lbStatus});
            this.tsEditor.Location = new System.Drawing.Point(0, 0);
            this.tsEditor.Name = "tsEditor";
            this.tsEditor.Size = new System.Drawing.Size(566, 25);
            this.tsEditor.TabIndex = 3;
            // 
            // bnAutoCommit
            // 
            this.bnAutoCommit.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.bnAutoCommit.Checked = true;
            this.bnAutoCommit.CheckOnClick = true;
            this.bnAutoCommit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.bnAutoCommit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.bnAutoCommit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnAutoCommit.Name = "bnAutoCommit";
            this.bnAutoCommit.Size = new System.Drawing.Size(71, 22);
            this.bnAutoCommit.Text = "AutoSave";
            this.bnAutoCommit.ToolTipText = "Auto save all changes";
            this.bnAutoCommit.Click += new System.EventHandler(this.bnAutoCommit_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // bnSave
            // 
            this.bnSave.Image = global::FSXcontrols.Properties.Resources.filesave;
            this.bnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.bnSave.Name = "bnSave";
            this.bnSave.Size = new System.Drawing.Size(60, 22);
            this.bnSave.Text = "Save";
            this.bnSave.ToolTipText = "Save changes";
            this.bnSave.Click += new System.EventHandler(this.bnSave_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // lbFind
            // 
            this.lbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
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
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // lbStatus
            // 
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(0, 22);
            // 
            // cmnFile
            // 
            this.cmnFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmOpenFolder});
            this.cmnFile.Name = "cmnFile";
            this.cmnFile.Size = new System.Drawing.Size(160, 26);
            // 
            // cmOpenFolder
            // 
            this.cmOpenFolder.Image = global::FSXcontrols.Properties.Resources.folder_documents;
            this.cmOpenFolder.Name = "cmOpenFolder";
            this.cmOpenFolder.Size = new System.Drawing.Size(159, 22);
            this.cmOpenFolder.Text = "Open folder...";
            this.cmOpenFolder.Click += new System.EventHandler(this.cmOpenFolder_Click);
            // 
            // cmnFsxIni
            // 
            this.cmnFsxIni.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmOpenFolerFsx,
            this.cmClearTrusted});
            this.cmnFsxIni.Name = "cmnFile";
            this.cmnFsxIni.Size = new System.Drawing.Size(183, 48);
            // 
            // cmOpenFolerFsx
            // 
            this.cmOpenFolerFsx.Image = global::FSXcontrols.Properties.Resources.folder_documents;
            this.cmOpenFolerFsx.Name = "cmOpenFolerFsx";
            this.cmOpenFolerFsx.Size = new System.Drawing.Size(182, 22);
            this.cmOpenFolerFsx.Text = "Open folder...";
            this.cmOpenFolerFsx.Click += new System.EventHandler(this.cmOpenFolder_Click);
            // 
            // cmClearTrusted
            // 
            this.cmClearTrusted.Image = global::FSXcontrols.Properties.Resources.trash;
            this.cmClearTrusted.Name = "cmClearTrusted";
            this.cmClearTrusted.Size = new System.Drawing.Size(182, 22);
            this.cmClearTrusted.Text = "Clean up Trusted";
            this.cmClearTrusted.Click += new System.EventHandler(this.cmClearTrusted_Click);
            // 
            // cmnXMLModule
            // 
            this.cmnXMLModule.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmModuleEnable,
            this.cmModuleManual,
            this.cmModuleDisable});
            this.cmnXMLModule.Name = "cmnFile";
            this.cmnXMLModule.Size = new System.Drawing.Size(141, 70);
            // 
            // cmModuleEnable
            // 
            this.cmModuleEnable.Image = global::FSXcontrols.Properties.Resources.greenled;
            this.cmModuleEnable.Name = "cmModuleEnable";
            this.cmModuleEnable.Size = new System.Drawing.Size(140, 22);
            this.cmModuleEnable.Text = "Auto load";
            this.cmModuleEnable.Click += new System.EventHandler(this.cmModuleEnable_Click);
            // 
            // cmModuleManual
            // 
            this.cmModuleManual.Image = global::FSXcontrols.Properties.Resources.yellowled;
            this.cmModuleManual.Name = "cmModuleManual";
            this.cmModuleManual.Size = new System.Drawing.Size(140, 22);
            this.cmModuleManual.Text = "Manual load";
            this.cmModuleManual.Click += new System.EventHandler(this.cmModuleManual_Click);
            // 
            // cmModuleDisable
            // 
            this.cmModuleDisable.Image = global::FSXcontrols.Properties.Resources.redled;
            this.cmModuleDisable.Name = "cmModuleDisable";
            this.cmModuleDisable.Size = new System.Drawing.Size(140, 22);
            this.cmModuleDisable.Text = "Disable";
            this.cmModuleDisable.Click += new System.EventHandler(this.cmModuleDisable_Click);
            // 
            // AircraftsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainSplit);
            this.Name = "AircraftsControl";
            this.Size = new System.Drawing.Size(839, 556);
            this.cmnAircrafts.ResumeLayout(false);
            this.MainSplit.Panel1.ResumeLayout(false);
            this.MainSplit.Panel2.ResumeLayout(false);
            this.MainSplit.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainSplit)).EndInit();
            this.MainSplit.ResumeLayout(false);
            this.tsEditor.ResumeLayout(false);
            this.tsEditor.PerformLayout();
            this.cmnFile.ResumeLayout(false);
            this.cmnFsxIni.ResumeLayout(false);
            this.cmnXMLModule.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView lvVariants;
        private System.Windows.Forms.SplitContainer MainSplit;
        private System.Windows.Forms.TreeView tvAircrafts;
        private System.Windows.Forms.ContextMenuStrip cmnAircrafts;
        private System.Windows.Forms.ToolStripMenuItem enableAllVariantsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disableAllVariantsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem enableAllAircraftsToolStripMenuItem;
        private System.Windows.Forms.ImageList ilStateImages;
        private System.Windows.Forms.TextBoxEx tbCfgFile;
        private System.Windows.Forms.ContextMenuStrip cmnFile;
        private System.Windows.Forms.ToolStripMenuItem cmOpenFolder;
        private System.Windows.Forms.ToolStrip tsEditor;
        private System.Windows.Forms.ToolStripLabel lbStatus;
        private System.Windows.Forms.ToolStripButton bnAutoCommit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton bnSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripTextBoxEx tbSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ContextMenuStrip cmnFsxIni;
        private System.Windows.Forms.ToolStripMenuItem cmOpenFolerFsx;
        private System.Windows.Forms.ToolStripMenuItem cmClearTrusted;
        private System.Windows.Forms.ToolStripMenuItem cmModuleEnable;
        private System.Windows.Forms.ToolStripMenuItem cmModuleManual;
        private System.Windows.Forms.ToolStripMenuItem cmModuleDisable;
        private System.Windows.Forms.ContextMenuStrip cmnXMLModule;
        private System.Windows.Forms.ToolStripLabel lbFind;
    }
}

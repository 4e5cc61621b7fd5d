namespace FSXcontrols
{
    partial class DeviceManager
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
            this.lvDevices = new System.Windows.Forms.ListView();
            this.clName = new System.Windows.Forms.ColumnHeader();
            this.clGUID = new System.Windows.Forms.ColumnHeader();
            this.clCount = new System.Windows.Forms.ColumnHeader();
            this.bnClose = new System.Windows.Forms.Button();
            this.bnDelete = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.bnCopyGuid = new System.Windows.Forms.Button();
            this.bnPasteGuid = new System.Windows.Forms.Button();
            this.bnClear = new System.Windows.Forms.Button();
            this.bnSwap = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvDevices
            // 
            this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clName,
            this.clGUID,
            this.clCount});
            this.lvDevices.FullRowSelect = true;
            this.lvDevices.Location = new System.Drawing.Point(12, 25);
            this.lvDevices.Name = "lvDevices";
            this.lvDevices.Size = new System.Drawing.Size(427, 322);
            this.lvDevices.TabIndex = 0;
            this.lvDevices.UseCompatibleStateImageBehavior = false;
            this.lvDevices.View = System.Windows.Forms.View.Details;
            this.lvDevices.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDevices_ItemSelectionChanged);
            // 
            // clName
            // 
            this.clName.Text = "Section name";
            this.clName.Width = 213;
            // 
            // clGUID
            // 
            this.clGUID.DisplayIndex = 2;
            this.clGUID.Text = "GUID";
            this.clGUID.Width = 153;
            // 
            // clCount
            // 
            this.clCount.DisplayIndex = 1;
            this.clCount.Text = "N";
            this.clCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.clCount.Width = 29;
            // 
            // bnClose
            // 
            this.bnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnClose.Location = new System.Drawing.Point(452, 320);
            this.bnClose.Name = "bnClose";
            this.bnClose.Size = new System.Drawing.Size(86, 23);
            this.bnClose.TabIndex = 4;
            this.bnClose.Text = "Close";
            this.bnClose.UseVisualStyleBackColor = true;
            // 
            // bnDelete
            // 
            this.bnDelete.Enabled = false;
            this.bnDelete.Location = new System.Drawing.Point(6, 19);
            this.bnDelete.Name = "bnDelete";
            this.bnDelete.Size = new System.Drawing.Size(75, 23);
            this.bnDelete.TabIndex = 1;
            this.bnDelete.Text = "Delete";
            this.bnDelete.UseVisualStyleBackColor = true;
            this.bnDelete.Click += new System.EventHandler(this.bnDelete_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(403, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Device sections in the FSX control definition file (N - number of assigned commands)";
            // 
            // bnCopyGuid
            // 
            this.bnCopyGuid.Enabled = false;
            this.bnCopyGuid.Location = new System.Drawing.Point(6, 93);
            this.bnCopyGuid.Name = "bnCopyGuid";
            this.bnCopyGuid.Size = new System.Drawing.Size(75, 23);
            this.bnCopyGuid.TabIndex = 2;
            this.bnCopyGuid.Text = "Copy GUID";
            this.bnCopyGuid.UseVisualStyleBackColor = true;
            this.bnCopyGuid.Click += new System.EventHandler(this.bnCopyGuid_Click);
            // 
            // bnPasteGuid
            // 
            this.bnPasteGuid.Enabled = false;
            this.bnPasteGuid.Location = new System.Drawing.Point(6, 130);
            this.bnPasteGuid.Name = "bnPasteGuid";
            this.bnPasteGuid.Size = new System.Drawing.Size(75, 23);
            this.bnPasteGuid.TabIndex = 3;
            this.bnPasteGuid.Text = "Paste GUID";
            this.bnPasteGuid.UseVisualStyleBackColor = true;
            this.bnPasteGuid.Click += new System.EventHandler(this.bnPasteGuid_Click);
            // 
            // bnClear
            // 
            this.bnClear.Enabled = false;
            this.bnClear.Location = new System.Drawing.Point(6, 56);
            this.bnClear.Name = "bnClear";
            this.bnClear.Size = new System.Drawing.Size(75, 23);
            this.bnClear.TabIndex = 1;
            this.bnClear.Text = "Clear";
            this.bnClear.UseVisualStyleBackColor = true;
            this.bnClear.Click += new System.EventHandler(this.bnClear_Click);
            // 
            // bnSwap
            // 
            this.bnSwap.Enabled = false;
            this.bnSwap.Location = new System.Drawing.Point(452, 279);
            this.bnSwap.Name = "bnSwap";
            this.bnSwap.Size = new System.Drawing.Size(86, 23);
            this.bnSwap.TabIndex = 5;
            this.bnSwap.Text = "Swap active";
            this.bnSwap.UseVisualStyleBackColor = true;
            this.bnSwap.Click += new System.EventHandler(this.bnSwap_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bnDelete);
            this.groupBox1.Controls.Add(this.bnClear);
            this.groupBox1.Controls.Add(this.bnPasteGuid);
            this.groupBox1.Controls.Add(this.bnCopyGuid);
            this.groupBox1.Location = new System.Drawing.Point(452, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(86, 162);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Advanced";
            // 
            // DeviceManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(547, 359);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bnSwap);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bnClose);
            this.Controls.Add(this.lvDevices);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceManager";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Manage input control devices";
            this.Load += new System.EventHandler(this.DeviceManager_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView lvDevices;
        private System.Windows.Forms.ColumnHeader clName;
        private System.Windows.Forms.Button bnClose;
        private System.Windows.Forms.Button bnDelete;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ColumnHeader clGUID;
        private System.Windows.Forms.Button bnCopyGuid;
        private System.Windows.Forms.Button bnPasteGuid;
        private System.Windows.Forms.ColumnHeader clCount;
        private System.Windows.Forms.Button bnClear;
        private System.Windows.Forms.Button bnSwap;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}

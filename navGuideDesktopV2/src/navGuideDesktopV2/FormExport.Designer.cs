namespace navGuideDesktopV2
{
    partial class FormExport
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
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.lblZiel = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnBrowseFolder = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtContour = new System.Windows.Forms.TextBox();
            this.chkContour = new System.Windows.Forms.CheckBox();
            this.txtRefPoint = new System.Windows.Forms.TextBox();
            this.chkRefPoint = new System.Windows.Forms.CheckBox();
            this.txtBarrier = new System.Windows.Forms.TextBox();
            this.chkBarrier = new System.Windows.Forms.CheckBox();
            this.txtLanes = new System.Windows.Forms.TextBox();
            this.chkLanes = new System.Windows.Forms.CheckBox();
            this.txtBounderies = new System.Windows.Forms.TextBox();
            this.chkBounderies = new System.Windows.Forms.CheckBox();
            this.chkBigPolygons = new System.Windows.Forms.CheckBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblZiel
            // 
            this.lblZiel.Location = new System.Drawing.Point(15, 15);
            this.lblZiel.Name = "lblZiel";
            this.lblZiel.Size = new System.Drawing.Size(71, 26);
            this.lblZiel.TabIndex = 20;
            this.lblZiel.Text = "Zielordner:";
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolder.Location = new System.Drawing.Point(92, 12);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.ReadOnly = true;
            this.txtFolder.Size = new System.Drawing.Size(222, 20);
            this.txtFolder.TabIndex = 0;
            // 
            // btnBrowseFolder
            // 
            this.btnBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseFolder.Location = new System.Drawing.Point(320, 10);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new System.Drawing.Size(49, 23);
            this.btnBrowseFolder.TabIndex = 1;
            this.btnBrowseFolder.Text = ". . .";
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.txtContour);
            this.groupBox1.Controls.Add(this.chkContour);
            this.groupBox1.Controls.Add(this.txtRefPoint);
            this.groupBox1.Controls.Add(this.chkRefPoint);
            this.groupBox1.Controls.Add(this.txtBarrier);
            this.groupBox1.Controls.Add(this.chkBarrier);
            this.groupBox1.Controls.Add(this.txtLanes);
            this.groupBox1.Controls.Add(this.chkLanes);
            this.groupBox1.Controls.Add(this.txtBounderies);
            this.groupBox1.Controls.Add(this.chkBounderies);
            this.groupBox1.Controls.Add(this.chkBigPolygons);
            this.groupBox1.Location = new System.Drawing.Point(12, 57);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(357, 220);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Objekte:";
            // 
            // txtContour
            // 
            this.txtContour.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtContour.Location = new System.Drawing.Point(109, 153);
            this.txtContour.Name = "txtContour";
            this.txtContour.Size = new System.Drawing.Size(233, 20);
            this.txtContour.TabIndex = 8;
            // 
            // chkContour
            // 
            this.chkContour.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.chkContour.AutoSize = true;
            this.chkContour.Location = new System.Drawing.Point(19, 155);
            this.chkContour.Name = "chkContour";
            this.chkContour.Size = new System.Drawing.Size(63, 17);
            this.chkContour.TabIndex = 7;
            this.chkContour.Text = "Contour";
            this.chkContour.UseVisualStyleBackColor = true;
            // 
            // txtRefPoint
            // 
            this.txtRefPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRefPoint.Location = new System.Drawing.Point(109, 121);
            this.txtRefPoint.Name = "txtRefPoint";
            this.txtRefPoint.Size = new System.Drawing.Size(233, 20);
            this.txtRefPoint.TabIndex = 6;
            // 
            // chkRefPoint
            // 
            this.chkRefPoint.AutoSize = true;
            this.chkRefPoint.Location = new System.Drawing.Point(19, 123);
            this.chkRefPoint.Name = "chkRefPoint";
            this.chkRefPoint.Size = new System.Drawing.Size(77, 17);
            this.chkRefPoint.TabIndex = 5;
            this.chkRefPoint.Text = "Ref.-Punkt";
            this.chkRefPoint.UseVisualStyleBackColor = true;
            // 
            // txtBarrier
            // 
            this.txtBarrier.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtBarrier.Location = new System.Drawing.Point(109, 186);
            this.txtBarrier.Name = "txtBarrier";
            this.txtBarrier.Size = new System.Drawing.Size(233, 20);
            this.txtBarrier.TabIndex = 10;
            // 
            // chkBarrier
            // 
            this.chkBarrier.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.chkBarrier.AutoSize = true;
            this.chkBarrier.Location = new System.Drawing.Point(19, 188);
            this.chkBarrier.Name = "chkBarrier";
            this.chkBarrier.Size = new System.Drawing.Size(81, 17);
            this.chkBarrier.TabIndex = 9;
            this.chkBarrier.Text = "Hindernisse";
            this.chkBarrier.UseVisualStyleBackColor = true;
            // 
            // txtLanes
            // 
            this.txtLanes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLanes.Location = new System.Drawing.Point(109, 65);
            this.txtLanes.Name = "txtLanes";
            this.txtLanes.Size = new System.Drawing.Size(233, 20);
            this.txtLanes.TabIndex = 3;
            // 
            // chkLanes
            // 
            this.chkLanes.AutoSize = true;
            this.chkLanes.Location = new System.Drawing.Point(19, 67);
            this.chkLanes.Name = "chkLanes";
            this.chkLanes.Size = new System.Drawing.Size(79, 17);
            this.chkLanes.TabIndex = 2;
            this.chkLanes.Text = "Fahrspuren";
            this.chkLanes.UseVisualStyleBackColor = true;
            this.chkLanes.CheckedChanged += new System.EventHandler(this.chkLanes_CheckedChanged);
            // 
            // txtBounderies
            // 
            this.txtBounderies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBounderies.Location = new System.Drawing.Point(109, 29);
            this.txtBounderies.Name = "txtBounderies";
            this.txtBounderies.Size = new System.Drawing.Size(233, 20);
            this.txtBounderies.TabIndex = 1;
            // 
            // chkBounderies
            // 
            this.chkBounderies.AutoSize = true;
            this.chkBounderies.Location = new System.Drawing.Point(19, 31);
            this.chkBounderies.Name = "chkBounderies";
            this.chkBounderies.Size = new System.Drawing.Size(84, 17);
            this.chkBounderies.TabIndex = 0;
            this.chkBounderies.Text = "Feldgrenzen";
            this.chkBounderies.UseVisualStyleBackColor = true;
            // 
            // chkBigPolygons
            // 
            this.chkBigPolygons.AutoSize = true;
            this.chkBigPolygons.Enabled = false;
            this.chkBigPolygons.Location = new System.Drawing.Point(109, 98);
            this.chkBigPolygons.Name = "chkBigPolygons";
            this.chkBigPolygons.Size = new System.Drawing.Size(118, 17);
            this.chkBigPolygons.TabIndex = 4;
            this.chkBigPolygons.Text = "Komplexes Polygon";
            this.chkBigPolygons.UseVisualStyleBackColor = true;
            this.chkBigPolygons.CheckedChanged += new System.EventHandler(this.chkBigPolygons_CheckedChanged);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.Location = new System.Drawing.Point(12, 306);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 3;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(294, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormExport
            // 
            this.AcceptButton = this.btnExport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(385, 341);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblZiel);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnBrowseFolder);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExport";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export";
            this.Load += new System.EventHandler(this.FormExport_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormExport_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label lblZiel;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.Button btnBrowseFolder;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtBarrier;
        private System.Windows.Forms.CheckBox chkBarrier;
        private System.Windows.Forms.TextBox txtLanes;
        private System.Windows.Forms.CheckBox chkLanes;
        private System.Windows.Forms.TextBox txtBounderies;
        private System.Windows.Forms.CheckBox chkBounderies;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkBigPolygons;
        private System.Windows.Forms.TextBox txtRefPoint;
        private System.Windows.Forms.CheckBox chkRefPoint;
        private System.Windows.Forms.TextBox txtContour;
        private System.Windows.Forms.CheckBox chkContour;
    }
}

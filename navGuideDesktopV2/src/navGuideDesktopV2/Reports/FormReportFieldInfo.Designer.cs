namespace navGuideDesktopV2.Reports
{
    partial class FormReportFieldInfo
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource AppMapInfoBindingSource;
        private System.Windows.Forms.BindingSource FieldInfoBindingSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grpField;
        private System.Windows.Forms.TextBox txtFieldName;
        private System.Windows.Forms.GroupBox grpComment;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.BindingSource AppMapInfoPart2BindingSource;
        private System.Windows.Forms.Button btnChange;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewerFieldInfo;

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
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource1 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource2 = new Microsoft.Reporting.WinForms.ReportDataSource();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource3 = new Microsoft.Reporting.WinForms.ReportDataSource();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnChange = new System.Windows.Forms.Button();
            this.grpComment = new System.Windows.Forms.GroupBox();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.grpField = new System.Windows.Forms.GroupBox();
            this.txtFieldName = new System.Windows.Forms.TextBox();
            this.reportViewerFieldInfo = new Microsoft.Reporting.WinForms.ReportViewer();
            this.FieldInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.AppMapInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.AppMapInfoPart2BindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            this.grpComment.SuspendLayout();
            this.grpField.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FieldInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AppMapInfoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AppMapInfoPart2BindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.btnChange);
            this.panel1.Controls.Add(this.grpComment);
            this.panel1.Controls.Add(this.grpField);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.MinimumSize = new System.Drawing.Size(500, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(784, 101);
            this.panel1.TabIndex = 1;
            // 
            // btnChange
            // 
            this.btnChange.Location = new System.Drawing.Point(12, 55);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(236, 36);
            this.btnChange.TabIndex = 17;
            this.btnChange.Text = "Button";
            this.btnChange.UseVisualStyleBackColor = true;
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // grpComment
            // 
            this.grpComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpComment.Controls.Add(this.txtComment);
            this.grpComment.Location = new System.Drawing.Point(254, 7);
            this.grpComment.Name = "grpComment";
            this.grpComment.Size = new System.Drawing.Size(518, 84);
            this.grpComment.TabIndex = 16;
            this.grpComment.TabStop = false;
            // 
            // txtComment
            // 
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(6, 14);
            this.txtComment.MaxLength = 300;
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(504, 62);
            this.txtComment.TabIndex = 12;
            // 
            // grpField
            // 
            this.grpField.Controls.Add(this.txtFieldName);
            this.grpField.Location = new System.Drawing.Point(12, 7);
            this.grpField.Name = "grpField";
            this.grpField.Size = new System.Drawing.Size(236, 42);
            this.grpField.TabIndex = 2;
            this.grpField.TabStop = false;
            // 
            // txtFieldName
            // 
            this.txtFieldName.Location = new System.Drawing.Point(6, 14);
            this.txtFieldName.MaxLength = 50;
            this.txtFieldName.Name = "txtFieldName";
            this.txtFieldName.Size = new System.Drawing.Size(222, 20);
            this.txtFieldName.TabIndex = 11;
            // 
            // reportViewerFieldInfo
            // 
            this.reportViewerFieldInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            reportDataSource1.Name = "FieldInfo";
            reportDataSource1.Value = this.FieldInfoBindingSource;
            reportDataSource2.Name = "AppMapInfo";
            reportDataSource2.Value = this.AppMapInfoBindingSource;
            reportDataSource3.Name = "AppMapInfo_Part2";
            reportDataSource3.Value = this.AppMapInfoPart2BindingSource;
            this.reportViewerFieldInfo.LocalReport.DataSources.Add(reportDataSource1);
            this.reportViewerFieldInfo.LocalReport.DataSources.Add(reportDataSource2);
            this.reportViewerFieldInfo.LocalReport.DataSources.Add(reportDataSource3);
            this.reportViewerFieldInfo.LocalReport.DisplayName = "Report - FieldInfo";
            this.reportViewerFieldInfo.LocalReport.EnableExternalImages = true;
            this.reportViewerFieldInfo.LocalReport.EnableHyperlinks = true;
            this.reportViewerFieldInfo.LocalReport.ReportEmbeddedResource = "navGuideDesktopV2.Reports.Report2.rdlc";
            this.reportViewerFieldInfo.Location = new System.Drawing.Point(0, 107);
            this.reportViewerFieldInfo.Name = "reportViewerFieldInfo";
            this.reportViewerFieldInfo.ShowBackButton = false;
            this.reportViewerFieldInfo.ShowCredentialPrompts = false;
            this.reportViewerFieldInfo.ShowDocumentMapButton = false;
            this.reportViewerFieldInfo.ShowExportButton = false;
            this.reportViewerFieldInfo.ShowFindControls = false;
            this.reportViewerFieldInfo.ShowParameterPrompts = false;
            this.reportViewerFieldInfo.ShowProgress = false;
            this.reportViewerFieldInfo.ShowPromptAreaButton = false;
            this.reportViewerFieldInfo.ShowRefreshButton = false;
            this.reportViewerFieldInfo.ShowStopButton = false;
            this.reportViewerFieldInfo.Size = new System.Drawing.Size(784, 461);
            this.reportViewerFieldInfo.TabIndex = 2;
            this.reportViewerFieldInfo.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            // 
            // FieldInfoBindingSource
            // 
            this.FieldInfoBindingSource.DataSource = typeof(navGuideDesktopV2.Reports.FieldInfo);
            // 
            // AppMapInfoBindingSource
            // 
            this.AppMapInfoBindingSource.DataSource = typeof(navGuideDesktopV2.Reports.AppMapInfo);
            // 
            // AppMapInfoPart2BindingSource
            // 
            this.AppMapInfoPart2BindingSource.DataSource = typeof(navGuideDesktopV2.Reports.AppMapInfo);
            // 
            // FormReportFieldInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ClientSize = new System.Drawing.Size(784, 567);
            this.Controls.Add(this.reportViewerFieldInfo);
            this.Controls.Add(this.panel1);
            this.Name = "FormReportFieldInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report";
            this.Load += new System.EventHandler(this.FormReportFieldInfo_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormReportFieldInfo_FormClosed);
            this.panel1.ResumeLayout(false);
            this.grpComment.ResumeLayout(false);
            this.grpComment.PerformLayout();
            this.grpField.ResumeLayout(false);
            this.grpField.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FieldInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AppMapInfoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AppMapInfoPart2BindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

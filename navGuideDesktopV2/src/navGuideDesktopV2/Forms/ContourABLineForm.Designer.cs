namespace navGuideDesktopV2.Forms
{
	partial class ContourABLineForm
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
			this.gbxPointA = new System.Windows.Forms.GroupBox();
			this.nudPointALatitude = new System.Windows.Forms.NumericUpDown();
			this.lblPointALongitude = new System.Windows.Forms.Label();
			this.nudPointALongitude = new System.Windows.Forms.NumericUpDown();
			this.lblPointALatitude = new System.Windows.Forms.Label();
			this.gbxPointB = new System.Windows.Forms.GroupBox();
			this.nudPointBLatitude = new System.Windows.Forms.NumericUpDown();
			this.lblPointBLongitude = new System.Windows.Forms.Label();
			this.nudPointBLongitude = new System.Windows.Forms.NumericUpDown();
			this.lblPointBLatitude = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbxPointA.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALatitude)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALongitude)).BeginInit();
			this.gbxPointB.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointBLatitude)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointBLongitude)).BeginInit();
			this.SuspendLayout();
			// 
			// gbxPointA
			// 
			this.gbxPointA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxPointA.Controls.Add(this.nudPointALatitude);
			this.gbxPointA.Controls.Add(this.lblPointALongitude);
			this.gbxPointA.Controls.Add(this.nudPointALongitude);
			this.gbxPointA.Controls.Add(this.lblPointALatitude);
			this.gbxPointA.Location = new System.Drawing.Point(12, 12);
			this.gbxPointA.Name = "gbxPointA";
			this.gbxPointA.Size = new System.Drawing.Size(310, 71);
			this.gbxPointA.TabIndex = 0;
			this.gbxPointA.TabStop = false;
			this.gbxPointA.Text = "Punkt A";
			// 
			// nudPointALatitude
			// 
			this.nudPointALatitude.DecimalPlaces = 8;
			this.nudPointALatitude.Location = new System.Drawing.Point(170, 38);
			this.nudPointALatitude.Maximum = new decimal(new int[] {
			90,
			0,
			0,
			0});
			this.nudPointALatitude.Minimum = new decimal(new int[] {
			90,
			0,
			0,
			-2147483648});
			this.nudPointALatitude.Name = "nudPointALatitude";
			this.nudPointALatitude.Size = new System.Drawing.Size(120, 20);
			this.nudPointALatitude.TabIndex = 4;
			this.nudPointALatitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPointALatitude.Enter += new System.EventHandler(this.nudPointALatitude_Enter);
			// 
			// lblPointALongitude
			// 
			this.lblPointALongitude.AutoSize = true;
			this.lblPointALongitude.Location = new System.Drawing.Point(13, 16);
			this.lblPointALongitude.Name = "lblPointALongitude";
			this.lblPointALongitude.Size = new System.Drawing.Size(70, 13);
			this.lblPointALongitude.TabIndex = 3;
			this.lblPointALongitude.Text = "Longitude (X)";
			// 
			// nudPointALongitude
			// 
			this.nudPointALongitude.DecimalPlaces = 8;
			this.nudPointALongitude.Location = new System.Drawing.Point(16, 38);
			this.nudPointALongitude.Maximum = new decimal(new int[] {
			180,
			0,
			0,
			0});
			this.nudPointALongitude.Minimum = new decimal(new int[] {
			180,
			0,
			0,
			-2147483648});
			this.nudPointALongitude.Name = "nudPointALongitude";
			this.nudPointALongitude.Size = new System.Drawing.Size(120, 20);
			this.nudPointALongitude.TabIndex = 2;
			this.nudPointALongitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPointALongitude.Enter += new System.EventHandler(this.nudPointALongitude_Enter);
			// 
			// lblPointALatitude
			// 
			this.lblPointALatitude.AutoSize = true;
			this.lblPointALatitude.Location = new System.Drawing.Point(167, 16);
			this.lblPointALatitude.Name = "lblPointALatitude";
			this.lblPointALatitude.Size = new System.Drawing.Size(61, 13);
			this.lblPointALatitude.TabIndex = 1;
			this.lblPointALatitude.Text = "Latitude (Y)";
			// 
			// gbxPointB
			// 
			this.gbxPointB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxPointB.Controls.Add(this.nudPointBLatitude);
			this.gbxPointB.Controls.Add(this.lblPointBLongitude);
			this.gbxPointB.Controls.Add(this.nudPointBLongitude);
			this.gbxPointB.Controls.Add(this.lblPointBLatitude);
			this.gbxPointB.Location = new System.Drawing.Point(12, 89);
			this.gbxPointB.Name = "gbxPointB";
			this.gbxPointB.Size = new System.Drawing.Size(310, 71);
			this.gbxPointB.TabIndex = 1;
			this.gbxPointB.TabStop = false;
			this.gbxPointB.Text = "Punkt B";
			// 
			// nudPointBLatitude
			// 
			this.nudPointBLatitude.DecimalPlaces = 8;
			this.nudPointBLatitude.Location = new System.Drawing.Point(170, 38);
			this.nudPointBLatitude.Maximum = new decimal(new int[] {
			90,
			0,
			0,
			0});
			this.nudPointBLatitude.Minimum = new decimal(new int[] {
			90,
			0,
			0,
			-2147483648});
			this.nudPointBLatitude.Name = "nudPointBLatitude";
			this.nudPointBLatitude.Size = new System.Drawing.Size(120, 20);
			this.nudPointBLatitude.TabIndex = 4;
			this.nudPointBLatitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPointBLatitude.Enter += new System.EventHandler(this.nudPointBLatitude_Enter);
			// 
			// lblPointBLongitude
			// 
			this.lblPointBLongitude.AutoSize = true;
			this.lblPointBLongitude.Location = new System.Drawing.Point(13, 16);
			this.lblPointBLongitude.Name = "lblPointBLongitude";
			this.lblPointBLongitude.Size = new System.Drawing.Size(70, 13);
			this.lblPointBLongitude.TabIndex = 3;
			this.lblPointBLongitude.Text = "Longitude (X)";
			// 
			// nudPointBLongitude
			// 
			this.nudPointBLongitude.DecimalPlaces = 8;
			this.nudPointBLongitude.Location = new System.Drawing.Point(16, 38);
			this.nudPointBLongitude.Maximum = new decimal(new int[] {
			180,
			0,
			0,
			0});
			this.nudPointBLongitude.Minimum = new decimal(new int[] {
			180,
			0,
			0,
			-2147483648});
			this.nudPointBLongitude.Name = "nudPointBLongitude";
			this.nudPointBLongitude.Size = new System.Drawing.Size(120, 20);
			this.nudPointBLongitude.TabIndex = 2;
			this.nudPointBLongitude.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPointBLongitude.Enter += new System.EventHandler(this.nudPointBLongitude_Enter);
			// 
			// lblPointBLatitude
			// 
			this.lblPointBLatitude.AutoSize = true;
			this.lblPointBLatitude.Location = new System.Drawing.Point(167, 16);
			this.lblPointBLatitude.Name = "lblPointBLatitude";
			this.lblPointBLatitude.Size = new System.Drawing.Size(61, 13);
			this.lblPointBLatitude.TabIndex = 1;
			this.lblPointBLatitude.Text = "Latitude (Y)";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOK.Location = new System.Drawing.Point(12, 178);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(247, 178);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ContourABLineForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(334, 213);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gbxPointB);
			this.Controls.Add(this.gbxPointA);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ContourABLineForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AB Linie";
			this.Load += new System.EventHandler(this.ContourABLineForm_Load);
			this.gbxPointA.ResumeLayout(false);
			this.gbxPointA.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALatitude)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALongitude)).EndInit();
			this.gbxPointB.ResumeLayout(false);
			this.gbxPointB.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointBLatitude)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointBLongitude)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox gbxPointA;
		private System.Windows.Forms.NumericUpDown nudPointALatitude;
		private System.Windows.Forms.Label lblPointALongitude;
		private System.Windows.Forms.NumericUpDown nudPointALongitude;
		private System.Windows.Forms.Label lblPointALatitude;
		private System.Windows.Forms.GroupBox gbxPointB;
		private System.Windows.Forms.NumericUpDown nudPointBLatitude;
		private System.Windows.Forms.Label lblPointBLongitude;
		private System.Windows.Forms.NumericUpDown nudPointBLongitude;
		private System.Windows.Forms.Label lblPointBLatitude;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}

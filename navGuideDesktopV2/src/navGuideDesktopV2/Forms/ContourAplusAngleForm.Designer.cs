namespace navGuideDesktopV2.Forms
{
	partial class ContourAplusAngleForm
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
			this.gbxAngle = new System.Windows.Forms.GroupBox();
			this.nudAngularDegree = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbxPointA.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALatitude)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALongitude)).BeginInit();
			this.gbxAngle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudAngularDegree)).BeginInit();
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
			// gbxAngle
			// 
			this.gbxAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbxAngle.Controls.Add(this.nudAngularDegree);
			this.gbxAngle.Location = new System.Drawing.Point(12, 89);
			this.gbxAngle.Name = "gbxAngle";
			this.gbxAngle.Size = new System.Drawing.Size(310, 71);
			this.gbxAngle.TabIndex = 1;
			this.gbxAngle.TabStop = false;
			this.gbxAngle.Text = "Winkel (Grad, von Nord im Uhrzeigersinn)";
			// 
			// nudAngularDegree
			// 
			this.nudAngularDegree.DecimalPlaces = 2;
			this.nudAngularDegree.Location = new System.Drawing.Point(16, 38);
			this.nudAngularDegree.Maximum = new decimal(new int[] {
			360,
			0,
			0,
			0});
			this.nudAngularDegree.Name = "nudAngularDegree";
			this.nudAngularDegree.Size = new System.Drawing.Size(120, 20);
			this.nudAngularDegree.TabIndex = 0;
			this.nudAngularDegree.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOK.Location = new System.Drawing.Point(12, 178);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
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
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ContourAplusAngleForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(334, 213);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gbxAngle);
			this.Controls.Add(this.gbxPointA);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "ContourAplusAngleForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "A+ Winkel";
			this.Load += new System.EventHandler(this.ContourAplusAngleForm_Load);
			this.gbxPointA.ResumeLayout(false);
			this.gbxPointA.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALatitude)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPointALongitude)).EndInit();
			this.gbxAngle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudAngularDegree)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox gbxPointA;
		private System.Windows.Forms.NumericUpDown nudPointALatitude;
		private System.Windows.Forms.Label lblPointALongitude;
		private System.Windows.Forms.NumericUpDown nudPointALongitude;
		private System.Windows.Forms.Label lblPointALatitude;
		private System.Windows.Forms.GroupBox gbxAngle;
		private System.Windows.Forms.NumericUpDown nudAngularDegree;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
	}
}

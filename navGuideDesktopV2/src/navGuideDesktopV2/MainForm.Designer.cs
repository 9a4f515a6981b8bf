namespace navGuideDesktopV2
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckStick = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSelectFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDefrag = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOption = new System.Windows.Forms.ToolStripMenuItem();
            this.hilfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.peltatorHilfeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorHelp = new System.Windows.Forms.ToolStripSeparator();
            this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.picLogoLowerPart = new System.Windows.Forms.PictureBox();
            this.panelMenubar = new System.Windows.Forms.Panel();
            this.picLogoUpperPart = new System.Windows.Forms.PictureBox();
            this.toolStrip.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.panelToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoLowerPart)).BeginInit();
            this.panelMenubar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogoUpperPart)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.BackColor = System.Drawing.SystemColors.MenuBar;
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(0, 540);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(844, 22);
            this.statusStrip.TabIndex = 22;
            this.statusStrip.Text = "StatusStrip";
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.SystemColors.MenuBar;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1});
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip.Size = new System.Drawing.Size(844, 25);
            this.toolStrip.TabIndex = 23;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.ToolTipText = "USB-Stick";
            this.toolStripButton1.Visible = false;
            // 
            // mnuMain
            // 
            this.mnuMain.BackColor = System.Drawing.SystemColors.MenuBar;
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuTools,
            this.hilfeToolStripMenuItem});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.mnuMain.Size = new System.Drawing.Size(844, 24);
            this.mnuMain.TabIndex = 24;
            this.mnuMain.Text = "menuStrip1";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCheckStick,
            this.mnuSelectFile,
            this.toolStripSeparator1,
            this.mnuExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(46, 20);
            this.mnuFile.Text = "Datei";
            // 
            // mnuCheckStick
            // 
            this.mnuCheckStick.Name = "mnuCheckStick";
            this.mnuCheckStick.Size = new System.Drawing.Size(160, 22);
            this.mnuCheckStick.Text = "Stick suchen";
            this.mnuCheckStick.Click += new System.EventHandler(this.mnuCheckStick_Click);
            // 
            // mnuSelectFile
            // 
            this.mnuSelectFile.Name = "mnuSelectFile";
            this.mnuSelectFile.Size = new System.Drawing.Size(160, 22);
            this.mnuSelectFile.Text = "Datei auswählen";
            this.mnuSelectFile.Click += new System.EventHandler(this.mnuSelectFile_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(157, 6);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(160, 22);
            this.mnuExit.Text = "Beenden";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDefrag,
            this.toolStripSeparator2,
            this.mnuOption});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new System.Drawing.Size(49, 20);
            this.mnuTools.Text = "Extras";
            // 
            // mnuDefrag
            // 
            this.mnuDefrag.Name = "mnuDefrag";
            this.mnuDefrag.Size = new System.Drawing.Size(163, 22);
            this.mnuDefrag.Text = "Defragmentieren";
            this.mnuDefrag.Click += new System.EventHandler(this.mnuDefrag_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(160, 6);
            // 
            // mnuOption
            // 
            this.mnuOption.Name = "mnuOption";
            this.mnuOption.Size = new System.Drawing.Size(163, 22);
            this.mnuOption.Text = "Optionen";
            this.mnuOption.Click += new System.EventHandler(this.mnuOption_Click);
            // 
            // hilfeToolStripMenuItem
            // 
            this.hilfeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.peltatorHilfeToolStripMenuItem,
            this.toolStripSeparatorHelp,
            this.infoToolStripMenuItem});
            this.hilfeToolStripMenuItem.Name = "hilfeToolStripMenuItem";
            this.hilfeToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.hilfeToolStripMenuItem.Text = "Hilfe";
            this.hilfeToolStripMenuItem.Visible = false;
            // 
            // peltatorHilfeToolStripMenuItem
            // 
            this.peltatorHilfeToolStripMenuItem.Name = "peltatorHilfeToolStripMenuItem";
            this.peltatorHilfeToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.peltatorHilfeToolStripMenuItem.Text = "Peltator Hilfe";
            this.peltatorHilfeToolStripMenuItem.Click += new System.EventHandler(this.peltatorHilfeToolStripMenuItem_Click);
            // 
            // toolStripSeparatorHelp
            // 
            this.toolStripSeparatorHelp.Name = "toolStripSeparatorHelp";
            this.toolStripSeparatorHelp.Size = new System.Drawing.Size(129, 6);
            // 
            // infoToolStripMenuItem
            // 
            this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
            this.infoToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.infoToolStripMenuItem.Text = "Info...";
            this.infoToolStripMenuItem.Click += new System.EventHandler(this.infoToolStripMenuItem_Click);
            // 
            // panelToolbar
            // 
            this.panelToolbar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelToolbar.BackColor = System.Drawing.SystemColors.MenuBar;
            this.panelToolbar.Controls.Add(this.picLogoLowerPart);
            this.panelToolbar.Location = new System.Drawing.Point(559, 24);
            this.panelToolbar.Margin = new System.Windows.Forms.Padding(0);
            this.panelToolbar.Name = "panelToolbar";
            this.panelToolbar.Size = new System.Drawing.Size(220, 24);
            this.panelToolbar.TabIndex = 28;
            // 
            // picLogoLowerPart
            // 
            this.picLogoLowerPart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picLogoLowerPart.BackColor = System.Drawing.Color.Transparent;
            this.picLogoLowerPart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picLogoLowerPart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picLogoLowerPart.Location = new System.Drawing.Point(25, 0);
            this.picLogoLowerPart.Margin = new System.Windows.Forms.Padding(0);
            this.picLogoLowerPart.Name = "picLogoLowerPart";
            this.picLogoLowerPart.Size = new System.Drawing.Size(195, 24);
            this.picLogoLowerPart.TabIndex = 0;
            this.picLogoLowerPart.TabStop = false;
            // 
            // panelMenubar
            // 
            this.panelMenubar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMenubar.BackColor = System.Drawing.SystemColors.MenuBar;
            this.panelMenubar.Controls.Add(this.picLogoUpperPart);
            this.panelMenubar.Location = new System.Drawing.Point(559, 0);
            this.panelMenubar.Margin = new System.Windows.Forms.Padding(0);
            this.panelMenubar.Name = "panelMenubar";
            this.panelMenubar.Size = new System.Drawing.Size(220, 24);
            this.panelMenubar.TabIndex = 27;
            // 
            // picLogoUpperPart
            // 
            this.picLogoUpperPart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.picLogoUpperPart.BackColor = System.Drawing.Color.Transparent;
            this.picLogoUpperPart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picLogoUpperPart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picLogoUpperPart.Location = new System.Drawing.Point(25, 0);
            this.picLogoUpperPart.Margin = new System.Windows.Forms.Padding(0);
            this.picLogoUpperPart.Name = "picLogoUpperPart";
            this.picLogoUpperPart.Size = new System.Drawing.Size(195, 24);
            this.picLogoUpperPart.TabIndex = 0;
            this.picLogoUpperPart.TabStop = false;
            this.picLogoUpperPart.DoubleClick += new System.EventHandler(this.picLogoUpperPart_DoubleClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(844, 562);
            this.Controls.Add(this.panelToolbar);
            this.Controls.Add(this.panelMenubar);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.mnuMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mnuMain;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.panelToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogoLowerPart)).EndInit();
            this.panelMenubar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogoUpperPart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.Panel panelToolbar;
        private System.Windows.Forms.PictureBox picLogoLowerPart;
        private System.Windows.Forms.Panel panelMenubar;
        private System.Windows.Forms.PictureBox picLogoUpperPart;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem mnuDefrag;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuOption;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckStick;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuSelectFile;
        private System.Windows.Forms.ToolStripMenuItem hilfeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem peltatorHilfeToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorHelp;
        private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

using navGuideDesktopEx;

namespace navGuideDesktopV2
{
    /// <summary>
    /// Hilfe/Info: Firmenlogo, Produkt, Version, Beschreibung und Anschrift
    /// </summary>
    public class FormAbout : Form
    {
        private PictureBox picLogo;
        private Label lblProduct;
        private Label lblDescription;
        private Label lblAddress;
        private Label lblLink;
        private Button btnOK;

        public FormAbout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK is both the accept and the cancel button, so Enter and Escape both close the dialog
        /// with DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.picLogo = new PictureBox() { Name = "picLogo", Location = new Point(12, 12), Size = new Size(200, 60), SizeMode = PictureBoxSizeMode.Zoom, Image = navGuideDesktopEx.Properties.Resources.logo_firm };
            this.lblProduct = new Label() { Name = "lblProduct", Location = new Point(12, 80), Size = new Size(360, 20), Text = string.Format("{0} {1}", ConstValues.AssemblyProduct, Application.ProductVersion) };
            this.lblDescription = new Label() { Name = "lblDescription", Location = new Point(12, 102), Size = new Size(360, 20), Text = ConstValues.AssemblyDescription };
            this.lblAddress = new Label() { Name = "lblAddress", Location = new Point(12, 130), Size = new Size(360, 130), Text = ConstValues.CompanyAddress };
            this.lblLink = new Label() { Name = "lblLink", Location = new Point(12, 262), Size = new Size(360, 20), Text = ConstValues.CompanyLink };
            this.btnOK = new Button() { Name = "btnOK", Location = new Point(297, 290), Size = new Size(75, 23), Text = MultiLang.ml.ml_string(6, "OK"), DialogResult = DialogResult.OK };

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(384, 325);
            this.Controls.AddRange(new Control[] { this.picLogo, this.lblProduct, this.lblDescription, this.lblAddress, this.lblLink, this.btnOK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = ConstValues.AssemblyTitle;
        }
    }
}

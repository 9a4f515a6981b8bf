using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using LanguageHelpClasses;
using navGuideDesktopV2.HelpClasses;

namespace navGuideDesktopV2.Forms
{
    /// <summary>
    /// Extras/Optionen: Sprache und, wenn CAN_COORDSYS_SELECT "1" ist, das Koordinatensystem der
    /// Anzeige und der Importe. Beides wird in den Einstellungen gespeichert.
    /// </summary>
    public class OptionsForm : Form
    {
        private Label lblLanguage;
        private ComboBox cboLanguage;
        private Label lblCoordinateSystem;
        private ComboBox cboCoordinateSystem;
        private Button btnOK;
        private Button btnCancel;

        private bool m_CanSelectCoordinateSystem = string.Compare(navGuideDesktopEx.Properties.Resources.CAN_COORDSYS_SELECT, "1") == 0;

        public OptionsForm()
        {
            InitializeComponent();
            ml_UpdateControls();
        }

        private void InitializeComponent()
        {
            this.lblLanguage = new Label() { Name = "lblLanguage", Location = new Point(12, 15), Size = new Size(130, 20) };
            this.cboLanguage = new ComboBox() { Name = "cboLanguage", Location = new Point(150, 12), Size = new Size(250, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.lblCoordinateSystem = new Label() { Name = "lblCoordinateSystem", Location = new Point(12, 45), Size = new Size(130, 20) };
            this.cboCoordinateSystem = new ComboBox() { Name = "cboCoordinateSystem", Location = new Point(150, 42), Size = new Size(250, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            this.btnOK = new Button() { Name = "btnOK", Location = new Point(244, 80), Size = new Size(75, 23) };
            this.btnCancel = new Button() { Name = "btnCancel", Location = new Point(325, 80), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.cboLanguage.DisplayMember = "NativeName";
            this.cboCoordinateSystem.DisplayMember = "Value";

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(412, 115);
            this.Controls.AddRange(new Control[] { this.lblLanguage, this.cboLanguage, this.lblCoordinateSystem, this.cboCoordinateSystem, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.OptionsForm_Load);
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            // Sprachen, die MultiLang kennt; die gespeicherte ist ausgewählt
            foreach (string culture in MultiLang.ml.SupportedCultures)
            {
                int index = this.cboLanguage.Items.Add(new CultureInfo(culture));
                if (culture == (string)Properties.Settings.Default["Language"])
                    this.cboLanguage.SelectedIndex = index;
            }

            this.lblCoordinateSystem.Visible = m_CanSelectCoordinateSystem;
            this.cboCoordinateSystem.Visible = m_CanSelectCoordinateSystem;
            if (m_CanSelectCoordinateSystem)
            {
                FillCoordinateSystems(this.cboCoordinateSystem);
            }
        }

        /// <summary>
        /// Koordinatensysteme aus der Projektionsdatenbank (SRID, Name); das gültige ist ausgewählt
        /// </summary>
        internal static void FillCoordinateSystems(ComboBox cboCoordinateSystem)
        {
            long srid = GlobalMethods.GetSRID();
            using (var dbConnection = new SQLiteConnection(FieldNAV_Desktop.Projektion.projektion.GetConnectionString().ToString()))
            {
                dbConnection.Open();
                using (var dbCommand = new SQLiteCommand("SELECT SRID, NAME FROM REFSYS_LANGNAMES ORDER BY SRID;", dbConnection))
                using (SQLiteDataReader dr = dbCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        int index = cboCoordinateSystem.Items.Add(new KeyValuePair<long, string>(dr.GetInt64(0), dr.GetString(1)));
                        if (dr.GetInt64(0) == srid)
                            cboCoordinateSystem.SelectedIndex = index;
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.cboLanguage.SelectedItem != null)
                Properties.Settings.Default["Language"] = ((CultureInfo)this.cboLanguage.SelectedItem).Name;
            if (m_CanSelectCoordinateSystem && this.cboCoordinateSystem.SelectedItem != null)
                Properties.Settings.Default["CoordinateSystem"] = Convert.ToString(((KeyValuePair<long, string>)this.cboCoordinateSystem.SelectedItem).Key);
            Properties.Settings.Default.Save();

            // die neue Sprache gilt ab jetzt für Datum und Zahlen
            LanguageUtil.GetLanguageProperty();

            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void ml_UpdateControls()
        {
            this.Text = MultiLang.ml.ml_string(60, "Optionen");
            this.lblLanguage.Text = MultiLang.ml.ml_string(179, "Sprache");
            this.lblCoordinateSystem.Text = MultiLang.ml.ml_string(180, "Koordinatensystem");
            this.btnOK.Text = MultiLang.ml.ml_string(6, "OK");
            this.btnCancel.Text = MultiLang.ml.ml_string(7, "Abbrechen");
        }
    }
}

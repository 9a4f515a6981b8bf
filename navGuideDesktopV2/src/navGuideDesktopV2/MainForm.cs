/*
 * The MDI main window: on load it builds the coordinate projections, applies resource images and
 * texts, sets the store file and opens the data-transfer child form, then shows or hides the help
 * menu. Size and position are kept by the OverloadForm base class, which reads them from an XML
 * file on load and writes them on close. The child form's mouse events write coordinates into the
 * second status-bar item, transformed with the static projections that SetProjection fills.
 * SetProjection must therefore run before the child form reports mouse movement, and again
 * whenever the options may have changed the SRID.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

using navGuideDesktopV2.FolderClassHelper;
using navGuideDesktopV2.Forms;
using GUIClassHelper;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopEx.Properties;
using MultiLang;

namespace navGuideDesktopV2
{
    public partial class MainForm : OverloadForm
    {
        /// <summary>
        /// Shared static state: SetProjection writes these three fields and frm_MouseMoveEx reads
        /// them.
        /// </summary>
        public static ProjApi.Projection _ProjektionWGS84;
        public static ProjApi.Projection _ProjektionDest;
        /// <summary>
        /// Kept as a string so frm_MouseMoveEx can compare it with "4326" to decide whether a
        /// transform is needed.
        /// </summary>
        public static string _SRID;

        #region Ctor/Dispose()

        public MainForm()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because it overwrites the designer texts of
            // controls created there.
            ml_UpdateControls();

            // Item 0 shows the date; its position matters because the mouse handlers address the
            // coordinate item by index.
            this.statusStrip.Items.Add(DateTime.Now.ToLongDateString()).BackColor = Color.Transparent;
            // Item 1 is an empty placeholder for the coordinate text that frm_MouseMoveEx sets and
            // frm_MouseLeaveEx clears.
            this.statusStrip.Items.Add(string.Empty).BackColor = Color.Transparent;
        }

        #endregion

        #region Load/Set/Update helpers

        /// <summary>
        /// Beim Aufbau des Hauptfensters den Datenaustausch- bzw. USB-Stickdialog öffnen
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // damit Koordinatenanzeige funktioniert
            SetProjection();

            // Bilder abhängig von den Einstellungen im NDESetup.exe.config laden
            SetImageDependentFromResources();

            // Texte abhängig von den Einstellungen im NDESetup.exe.config laden
            SetTextDependentFromResources();

            // Schreibkonstanten setzen
            USBInfo.SetNGStoreFile();

            // den Dialog öffnen
            OpenDataTransferForm();

            // braucht man die Helpe?
            EnableHelp();
        }

        /// <summary>
        /// Von Konfiguration abhängige Anzeige von Help bzw. Info
        /// </summary>
        private void EnableHelp()
        {
            int iUse = 0;
            int iShow = 0;
            // If either resource is not a number, no visibility is changed and the help menu stays
            // hidden as the designer set it.
            if (int.TryParse(Resources.USE_TEAM_VIEWER, out iUse) && int.TryParse(Resources.SHOW_ABOUT, out iShow))
            {
                // Example: iUse=1, iShow=0 shows the help menu with only the Peltator entry, no
                // separator and no info entry.
                hilfeToolStripMenuItem.Visible = iUse == 1 || iShow == 1;
                peltatorHilfeToolStripMenuItem.Visible = iUse == 1;
                toolStripSeparatorHelp.Visible = iUse == 1 && iShow == 1;
                infoToolStripMenuItem.Visible = iShow == 1;
            }
        }

        /// <summary>
        /// Laden der Texte aus den Einstellungen im NDESetup.exe.config
        /// </summary>
        private void SetTextDependentFromResources()
        {
            this.Text = Resources.MDI_Text;
        }

        /// <summary>
        /// Laden der Grafiken aus den Einstellungen im NDESetup.exe.config
        /// </summary>
        private void SetImageDependentFromResources()
        {
            this.mnuMain.BackgroundImage = Resources.menubar;
            this.statusStrip.BackgroundImage = Resources.statusbar;
            this.toolStrip.BackgroundImage = Resources.toolbar;

            // The resource is read as a hex number whose top byte is the alpha value, so
            // "FF000000" gives opaque black; text that is not hex makes int.Parse throw.
            this.statusStrip.ForeColor = Color.FromArgb(int.Parse(Resources.RGB_StatusbarTextColor, NumberStyles.HexNumber));
            // The panels are placed over the right end of the menu and tool strips; with the
            // designer layout the menu panel gets height 24, toolStrip.Top.
            this.panelMenubar.Top = this.mnuMain.Top;
            this.panelMenubar.Height = this.toolStrip.Top;
            this.panelMenubar.BackgroundImage = Resources.menubar;
            this.panelToolbar.Top = this.toolStrip.Top;
            this.panelToolbar.Height = this.panelMenubar.Height;
            this.panelToolbar.BackgroundImage = Resources.toolbar;
            this.picLogoUpperPart.BackgroundImage = Resources.logo_upperpart;
            this.picLogoLowerPart.BackgroundImage = Resources.logo_lowerpart;
        }

        #endregion

        #region menuitems

        /// <summary>
        /// Command "Exit"
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Command Defragmentieren
        /// </summary>
        private void mnuDefrag_Click(object sender, EventArgs e)
        {
            GlobalMethods.RunDefrag(this);
        }

        /// <summary>
        /// Command Optionen
        /// </summary>
        private void mnuOption_Click(object sender, EventArgs e)
        {
            OptionsForm frm = new OptionsForm();
            // ShowDialog blocks until the options dialog closes, so the projection is rebuilt only
            // afterwards.
            frm.ShowDialog();
            SetProjection(); // falls die Projektion geändert wurde
        }

        /// <summary>
        /// Command USB-Stick suchen
        /// </summary>
        private void mnuCheckStick_Click(object sender, EventArgs e)
        {
            // setzt den Fix der Datenbank zurück
            USBInfo.SetNGStoreFile(null);
            // dem öffne Stickdialog/Datentransferdialog, ggf. den Stick neu lesen
            this.OpenDataTransferForm().RenewReadUSBStick();
        }

        #endregion

        #region Open form / Set Projection

        private DataTransferForm OpenDataTransferForm()
        {
            bool isNew;
            // Returns the existing child form if there is one, and isNew tells whether it was just
            // created.
            DataTransferForm frm = GUIUtils.ShowSingleChildform<DataTransferForm>(this, out isNew);
            if (isNew)
            {
                // Handlers are attached only to a new form, so reopening never subscribes twice;
                // frm_FormClosing detaches them again.
                frm.MouseMoveEx += new EventHandler<PositionEventArgs>(frm_MouseMoveEx);
                frm.MouseLeaveEx += new EventHandler(frm_MouseLeaveEx);
                frm.FormClosing += new FormClosingEventHandler(frm_FormClosing);
            }
            // Returned so that callers can make the form reread the stick.
            return frm;
        }

        private void frm_MouseLeaveEx(object sender, EventArgs e)
        {
            this.statusStrip.Items[1].Text = string.Empty;
        }

        /// <summary>
        /// (Re)initialisierung der Koordinatenanzeige
        /// </summary>
        public static void SetProjection()
        {
            // The SRID comes from GlobalMethods and selects the destination projection parameters.
            _SRID = Convert.ToString(GlobalMethods.GetSRID());
            // die Projektion sollte aber eh immer WGS84 sein!
            _ProjektionWGS84 = new ProjApi.Projection(FieldNAV_Desktop.Projektion.projektion.GetProjektionsParameter("4326"));
            // Rebuilt on every call, so a changed SRID takes effect at the next mouse move.
            _ProjektionDest = new ProjApi.Projection(FieldNAV_Desktop.Projektion.projektion.GetProjektionsParameter(_SRID));
        }

        /// <summary>
        /// Anzeige der Koordinaten in der Statusbar
        /// </summary>
        private void frm_MouseMoveEx(object sender, PositionEventArgs e)
        {
            // e.Y is shown as latitude and e.X as longitude, each with eight decimals.
            string strWGS84 = string.Format("WGS84: LAT={0:0.00000000} LON={1:0.00000000}", e.Y, e.X);
            // For SRID 4326 the WGS84 text alone is shown and no transform is done.
            if (_SRID != "4326")
            {
                // Single-element arrays are passed to Transform, and the results are read back
                // from the same arrays.
                double[] lon, lat;
                lon = new double[] { e.X };
                lat = new double[] { e.Y };
                // empfangene X/Y in anderer Projektion transformieren
                _ProjektionWGS84.Transform(_ProjektionDest, lon, lat);
                // The projected values come first and the WGS84 text follows in brackets, e.g.
                // "X=… Y=… ┈ [WGS84: LAT=… LON=…]".
                strWGS84 = string.Format("X={0:0.00000000} Y={1:0.00000000} ┈ [{2}]", lon[0], lat[0], strWGS84);
            }
            this.statusStrip.Items[1].Text = strWGS84;
            this.statusStrip.Items[1].Alignment = ToolStripItemAlignment.Right;
        }

        private void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // events aushängen
            DataTransferForm frm = (DataTransferForm)sender;
            // Removing a newly created delegate works because delegates with the same target and
            // method compare equal.
            frm.FormClosing -= new FormClosingEventHandler(frm_FormClosing);
            frm.MouseMoveEx -= new EventHandler<PositionEventArgs>(frm_MouseMoveEx);
            frm.MouseLeaveEx -= new EventHandler(frm_MouseLeaveEx);
        }

        #endregion

        /// <summary>
        /// Alle Texte der Controls vom Form holen und paasende mulilang-Ids setzen
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            // Each text is fetched through ml_string with a number and a German text, and the
            // result replaces the designer text.
            this.hilfeToolStripMenuItem.Text = MultiLang.ml.ml_string(135, "Hilfe");
            this.infoToolStripMenuItem.Text = MultiLang.ml.ml_string(137, "Info...");
            this.peltatorHilfeToolStripMenuItem.Text = MultiLang.ml.ml_string(136, "Peltator Hilfe");
            this.mnuCheckStick.Text = MultiLang.ml.ml_string(74, "Stick suchen");
            this.mnuDefrag.Text = MultiLang.ml.ml_string(77, "Defragmentieren");
            this.mnuExit.Text = MultiLang.ml.ml_string(75, "Beenden");
            this.mnuFile.Text = MultiLang.ml.ml_string(73, "Datei");
            this.mnuOption.Text = MultiLang.ml.ml_string(60, "Optionen");
            this.mnuSelectFile.Text = MultiLang.ml.ml_string(126, "Datei auswählen");
            this.mnuTools.Text = MultiLang.ml.ml_string(76, "Extras");
            this.toolStripButton1.ToolTipText = MultiLang.ml.ml_string(71, "USB-Stick");
        }

        /// <summary>
        /// Manuelles Öffnen des Datentransferdialogs mit dem Control+O einstellbar
        /// </summary>
        private void mnuSelectFile_Click(object sender, EventArgs e)
        {
            // While the file dialog flag is set, a second click does nothing.
            if (!USBInfo.m_IsFileDialogOpen)
            {
                string path = string.Empty;
                // GetFileFromOFD fills path through ref and returns whether a file was chosen.
                bool isFileSelected = USBInfo.GetFileFromOFD(GetDefaultdirectory(), ref path);
                if (isFileSelected)
                {
                    // The chosen file becomes the store file before the data-transfer form is
                    // shown and told to reread.
                    USBInfo.SetNGStoreFile(new System.IO.FileInfo(path));
                    this.OpenDataTransferForm().RenewReadUSBStick();
                }
            }
        }

        private string GetDefaultdirectory()
        {
            string path;
            if (!USBInfo.m_IsFileDialogOpen)
            {
                // The last file path is used only to find its folder; a missing or empty path
                // gives an empty start directory.
                path = USBInfo.GetLastIIOFile();
                if (path.Length > 0 && File.Exists(path))
                {
                    return Path.GetDirectoryName(path); // USB-, NG_HistoryFile oder IIO-File nehmen, was in der Registry steht
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Doppelklick startet und markiert die Logdatei
        /// </summary>
        private void picLogoUpperPart_DoubleClick(object sender, EventArgs e)
        {
            // Only a double-click with Ctrl held does anything.
            if (Control.ModifierKeys == Keys.Control)
            {
                // The log file is expected as log.txt in the local application data folder;
                // nothing happens if it does not exist.
                string file = Path.Combine(Folder.LocalApplicationDataDirectory, "log.txt");    // siehe Logger.cs
                if (File.Exists(file))
                    Folder.SelectFile(file);
            }
        }

        /// <summary>
        /// Starten von Hilfedatei (Direktor etc.)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void peltatorHilfeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The help program is started from the application's startup folder.
            NGDUtil.RunApplication(Path.Combine(Application.StartupPath, "peltator_hilfe.exe"));
        }

        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormAbout frm = new FormAbout();
            // Shown modally with the main window as owner.
            frm.ShowDialog(this);
        }
    }
}

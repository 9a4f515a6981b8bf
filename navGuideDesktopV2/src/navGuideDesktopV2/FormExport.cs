/*
 * Dialog that lets the user pick a target folder and choose which object kinds to write as shape
 * files, each under its own base file name. The caller sets NavGuideObjects and HasGpsRefPoint
 * before showing it, and on load those values decide which options are enabled. Clicking Export
 * runs TestData, which validates the names, rejects duplicates and, after the user confirms,
 * deletes existing .dbf/.shp/.shx files. Only then does CreateExportList fill ExportObjects and
 * DestinationFolder and close the form with OK. The chosen folder is kept in the application
 * settings between sessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace navGuideDesktopV2
{
    public partial class FormExport : Form
    {
        /// <summary>
        /// Bit flags for the object kinds the caller has available; CheckedExistingObject tests
        /// them with &amp; to enable each option.
        /// </summary>
        private navGuideDesktopV2.Enums.NavGuideObjectTypes _NavGuideObjects;
        public navGuideDesktopV2.Enums.NavGuideObjectTypes NavGuideObjects
        {
            get { return _NavGuideObjects; }
            set { _NavGuideObjects = value; }
        }

        /// <summary>
        /// Enables the reference point option on its own, apart from the flags; the ref point
        /// export entry carries no object type of its own.
        /// </summary>
        private bool _HasGpsRefPoint = false;
        public bool HasGpsRefPoint
        {
            get { return _HasGpsRefPoint; }
            set { _HasGpsRefPoint = value; }
        }

        /// <summary>
        /// Filled only by a successful Export click and null before that, so callers should read it
        /// only after an OK result.
        /// </summary>
        private List<Struct.ExportStruct> _ExportObjects;
        public List<Struct.ExportStruct> ExportObjects
        {
            get { return _ExportObjects; }
            private set { _ExportObjects = value; }
        }

        /// <summary>
        /// Copied from the folder box when the export list is built, after TestData has confirmed
        /// that the directory exists.
        /// </summary>
        private string _DestinationFolder;
        public string DestinationFolder
        {
            get { return _DestinationFolder; }
            private set { _DestinationFolder = value; }
        }

        public FormExport()
        {
            InitializeComponent();
            // Replaces the designer texts with strings from the language table; it must come after
            // InitializeComponent, which creates the controls.
            ml_UpdateControls();
        }

        private void FormExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including Cancel, so the last folder shown is remembered even
            // if nothing was exported.
            Properties.Settings.Default["ExportPath"] = txtFolder.Text;
            Properties.Settings.Default.Save();
        }

        private void FormExport_Load(object sender, EventArgs e)
        {
            string _Path = (string)Properties.Settings.Default["ExportPath"];
            // A saved path that no longer exists is ignored and the box stays empty, which
            // TestData then rejects.
            if (System.IO.Directory.Exists(_Path))
                txtFolder.Text = _Path;

            // Reads NavGuideObjects and HasGpsRefPoint, so both must be set before the form is
            // shown; values set later don't change which options are enabled.
            CheckedExistingObject();
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = MultiLang.ml.ml_string(103, "Ordner auswählen, in dem die Shape-Dateien abgespeichert werden sollen.");
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFolder.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Setting None keeps the modal form open so the user can correct the input; TestData
            // has already shown the reason.
            if (!TestData())
            {
                DialogResult = System.Windows.Forms.DialogResult.None;
                return;
            }

            // Built only after validation and any deletion of old files succeeded, so a caller
            // that receives OK gets names that passed every check.
            CreateExportList();

            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void chkLanes_CheckedChanged(object sender, EventArgs e)
        {
            // Complex polygon only makes sense with lanes, so clearing lanes clears it too; the
            // two handlers don't loop, because each reacts to only one direction of change.
            if (!chkLanes.Checked)
                chkBigPolygons.Checked = false;
        }

        private void chkBigPolygons_CheckedChanged(object sender, EventArgs e)
        {
            // Checking complex polygon forces lanes on, because it only sets the Clipped value of
            // the lanes entry.
            if (chkBigPolygons.Checked)
                chkLanes.Checked = true;
        }

        private void CreateExportList()
        {
            // A new list on each call, so entries don't pile up. Entries follow a fixed order:
            // boundaries, lanes, ref point, contour, obstacles.
            ExportObjects = new List<Struct.ExportStruct>();
            DestinationFolder = txtFolder.Text;

            if (chkBounderies.Checked)
            {
                // FileName is the folder joined with the base name and no extension, the same rule
                // DeleteFile and TestFile use to build the .dbf/.shp/.shx paths.
                ExportObjects.Add(new Struct.ExportStruct()
                {
                    FileName = System.IO.Path.Combine(DestinationFolder, txtBounderies.Text),
                    NavGuideObject = Enums.NavGuideObjectTypes.Boundary,
                    RefPoint = false,
                    Clipped = false
                });
            }

            if (chkLanes.Checked)
            {
                // Only the lanes entry can be Clipped, and that value comes from the complex
                // polygon box.
                ExportObjects.Add(new Struct.ExportStruct()
                {
                    FileName = System.IO.Path.Combine(DestinationFolder, txtLanes.Text),
                    NavGuideObject = Enums.NavGuideObjectTypes.Lanes,
                    RefPoint = false,
                    Clipped = chkBigPolygons.Checked
                });
            }

            if (chkRefPoint.Checked)
            {
                // The ref point entry is marked by RefPoint = true and uses the enum's default
                // value as its object type.
                ExportObjects.Add(new Struct.ExportStruct()
                {
                    FileName = System.IO.Path.Combine(DestinationFolder, txtRefPoint.Text),
                    NavGuideObject = default(Enums.NavGuideObjectTypes),
                    RefPoint = true,
                    Clipped = false
                });
            }

            if (chkContour.Checked)
            {
                ExportObjects.Add(new Struct.ExportStruct()
                {
                    FileName = System.IO.Path.Combine(DestinationFolder, txtContour.Text),
                    NavGuideObject = Enums.NavGuideObjectTypes.Contour,
                    RefPoint = false,
                    Clipped = false
                });
            }

            if (chkBarrier.Checked)
            {
                ExportObjects.Add(new Struct.ExportStruct()
                {
                    FileName = System.IO.Path.Combine(DestinationFolder, txtBarrier.Text),
                    NavGuideObject = Enums.NavGuideObjectTypes.Obstacle,
                    RefPoint = false,
                    Clipped = false
                });
            }

        }

        /// <summary>
        /// Unchecks every box on each load, then enables a checkbox and its name box only when the
        /// matching flag is set in NavGuideObjects. For example, flags Boundary|Lanes enable those
        /// two options and complex polygon, and leave contour and obstacles disabled.
        /// </summary>
        private void CheckedExistingObject()
        {
            chkBounderies.Checked = false;
            chkBounderies.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Boundary) == Enums.NavGuideObjectTypes.Boundary);
            txtBounderies.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Boundary) == Enums.NavGuideObjectTypes.Boundary);

            chkLanes.Checked = false;
            chkBigPolygons.Checked = false;
            chkLanes.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Lanes) == Enums.NavGuideObjectTypes.Lanes);
            chkBigPolygons.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Lanes) == Enums.NavGuideObjectTypes.Lanes);
            txtLanes.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Lanes) == Enums.NavGuideObjectTypes.Lanes);

            chkRefPoint.Checked = false;
            // The ref point option depends only on HasGpsRefPoint, not on the flags.
            chkRefPoint.Enabled = HasGpsRefPoint;
            txtRefPoint.Enabled = HasGpsRefPoint;

            chkContour.Checked = false;
            chkContour.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Contour) == Enums.NavGuideObjectTypes.Contour);
            txtContour.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Contour) == Enums.NavGuideObjectTypes.Contour);

            chkBarrier.Checked = false;
            chkBarrier.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Obstacle) == Enums.NavGuideObjectTypes.Obstacle);
            txtBarrier.Enabled = ((NavGuideObjects & Enums.NavGuideObjectTypes.Obstacle) == Enums.NavGuideObjectTypes.Obstacle);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, each with its own message:
        /// folder, at least one box checked, each name, duplicate names, then existing files. A
        /// true result may mean old files have already been deleted.
        /// </summary>
        private bool TestData()
        {
            if (!System.IO.Directory.Exists(txtFolder.Text))
            {
                MessageBox.Show(MultiLang.ml.ml_string(104, "Ordner existiert nicht!"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!chkBarrier.Checked && !chkBounderies.Checked && !chkLanes.Checked && !chkRefPoint.Checked && !chkContour.Checked)
            {
                MessageBox.Show(MultiLang.ml.ml_string(105, "Mindestens ein Objekt muss für den Export markiert sein!"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The trimmed text is written back into the boxes, so the later checks, the duplicate
            // test and CreateExportList all use the same names.
            txtBarrier.Text = txtBarrier.Text.Trim();
            txtBounderies.Text = txtBounderies.Text.Trim();
            txtLanes.Text = txtLanes.Text.Trim();
            txtRefPoint.Text = txtRefPoint.Text.Trim();
            txtContour.Text = txtContour.Text.Trim();

            // Only the first invalid field is reported, in this order: boundaries, lanes,
            // obstacles, ref point, contour.
            if (IsCheckedWithoutTextOrNoneRegularExpressions(chkBounderies, txtBounderies))
            {
                MessageBox.Show(string.Format(MultiLang.ml.ml_string(106, "Dateiname für {0} wurde nicht angegeben oder enthält nicht erlaubte Zeichen!"), MultiLang.ml.ml_string(24, "Feldgrenze")), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (IsCheckedWithoutTextOrNoneRegularExpressions(chkLanes, txtLanes))
            {
                MessageBox.Show(string.Format(MultiLang.ml.ml_string(106, "Dateiname für {0} wurde nicht angegeben oder enthält nicht erlaubte Zeichen!"), MultiLang.ml.ml_string(23, "Arbeitsspur")), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (IsCheckedWithoutTextOrNoneRegularExpressions(chkBarrier, txtBarrier))
            {
                MessageBox.Show(string.Format(MultiLang.ml.ml_string(106, "Dateiname für {0} wurde nicht angegeben oder enthält nicht erlaubte Zeichen!"), MultiLang.ml.ml_string(80, "Hindernisse")), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (IsCheckedWithoutTextOrNoneRegularExpressions(chkRefPoint, txtRefPoint))
            {
                MessageBox.Show(string.Format(MultiLang.ml.ml_string(106, "Dateiname für {0} wurde nicht angegeben oder enthält nicht erlaubte Zeichen!"), MultiLang.ml.ml_string(52, "Ref.-Punkt")), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (IsCheckedWithoutTextOrNoneRegularExpressions(chkContour, txtContour))
            {
                MessageBox.Show(string.Format(MultiLang.ml.ml_string(106, "Dateiname für {0} wurde nicht angegeben oder enthält nicht erlaubte Zeichen!"), MultiLang.ml.ml_string(51, "Kontur")), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (IsNameEqual())
            {
                // This is reached only when every name passed the character check, so no name
                // contains the '|' that IsNameEqual uses as a separator.
                MessageBox.Show(MultiLang.ml.ml_string(111, "Dateinamen müssen unterschiedlich sein!"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // If any of the three parts exists for any checked name, one overwrite question covers
            // all of them.
            if (ExistFiles())
            {
                if (MessageBox.Show(MultiLang.ml.ml_string(113, "Ein oder mehrere Dateien existieren bereits!") + Environment.NewLine + MultiLang.ml.ml_string(97, "Überschreiben?"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }
                // Deletion happens here, before the export list is built. A failed delete aborts,
                // but files removed before the failure stay removed.
                if (!DeleteFiles())
                    return false;
            }

            return true;
        }

        private bool DeleteFiles()
        {
            // Stops at the first name whose files can't be deleted; unchecked entries are skipped
            // whatever their text.
            if (chkBarrier.Checked)    if (!DeleteFile(txtBarrier.Text)) return false;
            if (chkBounderies.Checked) if (!DeleteFile(txtBounderies.Text)) return false;
            if (chkLanes.Checked)      if (!DeleteFile(txtLanes.Text)) return false;
            if (chkRefPoint.Checked)   if (!DeleteFile(txtRefPoint.Text)) return false;
            if (chkContour.Checked)    if (!DeleteFile(txtContour.Text)) return false;

            return true;
        }

        private bool DeleteFile(string fileName)
        {
            // The three shape file parts, each deleted if present. For example, the name "lanes"
            // gives lanes.dbf, lanes.shp and lanes.shx in the chosen folder.
            string[] extensions = new string[] { ".dbf", ".shp", ".shx" };
            string _FileName = string.Empty;

            for (int i = 0; i < extensions.Length; i++)
            {
                _FileName = System.IO.Path.Combine(txtFolder.Text, fileName + extensions[i]);
                if (System.IO.File.Exists(_FileName))
                {
                    try
                    {
                        System.IO.File.Delete(_FileName);
                    }
                    catch 
                    {
                        // Any exception from Delete is reported as the file being used by another
                        // program, and the remaining extensions are not tried.
                        string _Text = string.Format(MultiLang.ml.ml_string(112, "Datei {0} kann nicht überschrieben werden, weil ein anderes Programm darauf zugreift."), _FileName);

                        MessageBox.Show(_Text, navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ExistFiles()
        {
            // Returns true as soon as any part exists for one checked name.
            if (chkBarrier.Checked)    if (TestFile(txtBarrier.Text)) return true;
            if (chkBounderies.Checked) if (TestFile(txtBounderies.Text)) return true;
            if (chkLanes.Checked)      if (TestFile(txtLanes.Text)) return true;
            if (chkRefPoint.Checked)   if (TestFile(txtRefPoint.Text)) return true;
            if (chkContour.Checked)    if (TestFile(txtContour.Text)) return true;

            return false;
        }

        private bool TestFile(string fileName)
        {
            // Uses the same extensions and path rule as DeleteFile, so whatever is found here is
            // what gets deleted.
            string[] extensions = new string[] { ".dbf", ".shp", ".shx" };
            string _FileName = string.Empty;

            for (int i = 0; i < extensions.Length; i++)
            {
                _FileName = System.IO.Path.Combine(txtFolder.Text, fileName + extensions[i]);
                if (System.IO.File.Exists(_FileName))
                    return true;
            }

            return false;
        }

        private bool IsNameEqual()
        {
            string _SearchName = string.Empty;
            // Each checked name is wrapped as |name| and joined. The pattern matches when one
            // wrapped name appears twice, ignoring case: "|a||B||A|" matches, but "|a||b|" does
            // not.
            Regex _RegEx = new Regex(@"(\|.{1,}\|).*\1", RegexOptions.IgnoreCase);
            if (chkBarrier.Checked) _SearchName += "|" + txtBarrier.Text + "|";
            if (chkBounderies.Checked) _SearchName += "|" + txtBounderies.Text + "|";
            if (chkRefPoint.Checked) _SearchName += "|" + txtRefPoint.Text + "|";
            if (chkLanes.Checked) _SearchName += "|" + txtLanes.Text + "|";
            if (chkContour.Checked) _SearchName += "|" + txtContour.Text + "|";

            if (_RegEx.IsMatch(_SearchName))
                return true;
            else
                return false;
        }

        private bool IsCheckedWithoutTextOrNoneRegularExpressions(CheckBox checkBox, TextBox textBox)
        {
            // These are characters not allowed in Windows file names. A name containing any of
            // them, or a checked box with a blank name, counts as invalid.
            Regex _RegEx = new Regex(@"[*?:\\/""<>|]");

            if (checkBox.Checked && textBox.Text.Trim().Length == 0)
                return true;
            else if (_RegEx.IsMatch(textBox.Text))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sets every translated caption by its language-table id, with the designer's German text
        /// passed next to each id. Ids 13 and 80 are shared by captions that have the same wording.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text              = MultiLang.ml.ml_string(13,   "Export");
            btnCancel.Text         = MultiLang.ml.ml_string(57,   "Abbrechen");
            btnExport.Text         = MultiLang.ml.ml_string(13,   "Export");
            chkBarrier.Text        = MultiLang.ml.ml_string(80,   "Hindernisse");
            chkBigPolygons.Text    = MultiLang.ml.ml_string(56,   "Komplexes Polygon");
            chkBounderies.Text     = MultiLang.ml.ml_string(81,   "Feldgrenzen");
            chkContour.Text        = MultiLang.ml.ml_string(124,  "Contour");
            chkLanes.Text          = MultiLang.ml.ml_string(82,   "Fahrspuren");
            chkRefPoint.Text       = MultiLang.ml.ml_string(52,   "Ref.-Punkt");
            groupBox1.Text         = MultiLang.ml.ml_string(50,   "Objekte:");
            lblZiel.Text           = MultiLang.ml.ml_string(48,   "Zielordner:");
        }
    }
}

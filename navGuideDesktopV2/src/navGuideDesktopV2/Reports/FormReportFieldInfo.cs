/*
 * Shows a field report in a local report viewer, built from a map image, statistic rows and
 * coloured map legend rows. On load, the map is saved to a temporary bitmap. Rows of the assigned
 * ListView are split into statistics and legend entries, and the legend is divided into two
 * blocks. Report parameters are then set, the data sources are bound and the report is rendered.
 * The Change button rewrites the field-name and comment parameters and renders again, and closing
 * the form deletes the bitmap. FieldInfo and smUtil are read only during Load, so assign them
 * before showing the form.
 */
using System;
using System.Collections.Generic;
using MultiLang;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using navGuideDesktopEx;
using NavGuideDaten;
using Peltator.Geo.GeoImport;
using navGuideDesktopV2.HelpClasses;

namespace navGuideDesktopV2.Reports
{
    public partial class FormReportFieldInfo : Form
    {
        #region private data members
        private string ImageFile;
        private FieldInfo[] arrFieldInfo;
        private string FieldName = "no data";
        /// <summary>
        /// Passed to the report as text; it becomes "false" as soon as any list row carries an
        /// image key.
        /// </summary>
        private string HideColumn = "true";
        /// <summary>
        /// Left holds the first ten legend rows and right holds the rest; a null block is reported
        /// as hidden through HideAppMapLeft or HideAppMapRight.
        /// </summary>
        private AppMapInfo[] arrAppMapInfoLeft = null;
        private AppMapInfo[] arrAppMapInfoRight = null;
        /// <summary>
        /// Add order matters: btnChange_Click updates entries 4 (FieldName) and 6 (Comment) by
        /// index.
        /// </summary>
        private List<ReportParameter> paramList = new List<ReportParameter>();
        #endregion

        #region public props
        public ListView FieldInfo { private get; set; }
        public SharpMapUtil smUtil { private get; set; }
        #endregion

        #region ctor
        public FormReportFieldInfo()
        {
            InitializeComponent();
            ml_UpdateControls();
        }
        #endregion

        #region Dialog progrs
        #region Events
        private void FormReportFieldInfo_Load(object sender, EventArgs e)
        {
            btnChange.Text = ml.ml_string(114, "Ändern");
            grpComment.Text = ml.ml_string(115, "Bemerkung:");
            grpField.Text = ml.ml_string(116, "Feld:");

            // Must run before SetParam, because SetParam derives the Hide flags and the bound data
            // from the arrays filled here.
            CreateFieldInfos();
            SetParam();

            reportViewerFieldInfo.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            reportViewerFieldInfo.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            reportViewerFieldInfo.RefreshReport();
            reportViewerFieldInfo.RefreshReport();
        }

        private void FormReportFieldInfo_FormClosed(object sender, FormClosedEventArgs e)
        {
            // File.Exists is false for a null path, and delete errors are swallowed so that
            // closing cannot fail.
            if (File.Exists(ImageFile))
            {
                try
                {
                    File.Delete(ImageFile);
                }
                catch { }
            }
        }
        #endregion Events

        #region private methodes
        private void SetParam()
        {
            string productName = navGuideDesktopEx.Properties.Resources.MDI_Text;
            // "-Desktop" is stripped before "Desktop", so "Abc-Desktop" becomes "Abc"; in the
            // reverse order, "Abc-" would remain.
            productName = productName.Replace("-Desktop", String.Empty);
            productName = productName.Replace("Desktop", String.Empty);
            productName = productName.Trim();
            string title = ml.ml_string(117, "Bericht") + StringUtil.Space() + productName;
            paramList.Add(new ReportParameter("Header", title, false));
            paramList.Add(new ReportParameter("ImageFile", FormatPath(ImageFile), false));
            paramList.Add(new ReportParameter("HideColumn", HideColumn, false));
            paramList.Add(new ReportParameter("ImageLogo", navGuideDesktopEx.Properties.Resources.LOGO, false));
            paramList.Add(new ReportParameter("FieldName", ml.ml_string(116, "Feld:") + " " + FieldName, false));
            paramList.Add(new ReportParameter("Date", ml.ml_string(118, "Datum:") + " " + DateTime.Now.ToShortDateString(), false));
            paramList.Add(new ReportParameter("Comment", ml.ml_string(115, "Bemerkung:"), false));
            paramList.Add(new ReportParameter("Page", ml.ml_string(119, "Seite"), false));
            paramList.Add(new ReportParameter("Statistic", StringUtil.Space() + ml.ml_string(19, "Statistik"), false));
            paramList.Add(new ReportParameter("AppMap", ml.ml_string(32, "Applikationskarte"), false));
            // A null array hides its report section, so the report shows only the parts that have
            // rows.
            paramList.Add(new ReportParameter("HideStatistic", arrFieldInfo == null ? "true" : "false", false));
            paramList.Add(new ReportParameter("HideAppMapLeft", arrAppMapInfoLeft == null ? "true" : "false", false));
            paramList.Add(new ReportParameter("HideAppMapRight", arrAppMapInfoRight == null ? "true" : "false", false));
            paramList.Add(new ReportParameter("ValueName", ml.ml_string(20, "Wert"), false));

            reportViewerFieldInfo.LocalReport.SetParameters(paramList);
            
            FieldInfoBindingSource.DataSource = arrFieldInfo;
            AppMapInfoBindingSource.DataSource = arrAppMapInfoLeft;
            AppMapInfoPart2BindingSource.DataSource = arrAppMapInfoRight;

            txtFieldName.Text = FieldName;
        }

        private void CreateFieldInfos()
        {
            this.BuildImage();
            this.ReadListView();
        }

        private void ReadListView()
        {
            // Row 0 supplies only the field name from its second column. Later rows without an
            // image key become statistics, and rows with one become legend entries.
            if (this.FieldInfo == null) return;
            AppMapInfo[] arrAppMapInfo = null;

            for (int i = 0; i < this.FieldInfo.Items.Count; i++)
            {
                ListViewItem li = this.FieldInfo.Items[i];
                if (i == 0)
                {
                    FieldName = li.SubItems[1].Text;
                    continue;
                }
                if (li.ImageKey.Length == 0)
                {
                    // Each matching row grows the array by one element, so the array's length
                    // equals the number of rows found.
                    if (arrFieldInfo == null) arrFieldInfo = new FieldInfo[1];
                    else Array.Resize(ref arrFieldInfo, arrFieldInfo.Count() + 1);
                    arrFieldInfo[arrFieldInfo.Count() - 1] = new FieldInfo(" " + li.Text, " " + li.SubItems[1].Text.ToString());
                }
                else // AppMapInfo
                {
                    if (arrAppMapInfo == null) arrAppMapInfo = new AppMapInfo[1];
                    else Array.Resize(ref arrAppMapInfo, arrAppMapInfo.Count() + 1);
                    // The image key needs at least 11 characters, or Substring throws; for
                    // example, "abcdeFF0000" gives "#FF0000".
                    string backColor = "#" + li.ImageKey.Substring(5, 6);
                    this.HideColumn = "false";
                    arrAppMapInfo[arrAppMapInfo.Count() - 1] = new AppMapInfo(" " + li.Text, " " + li.SubItems[1].Text, backColor);
                }
            }
            // Called even when no legend rows were found; a null argument leaves both halves null.
            this.BuildAppMapInfoEx(arrAppMapInfo);
        }

        private void BuildAppMapInfoEx(AppMapInfo[] arrAppMapInfo)
        {
            if (arrAppMapInfo == null) return;
            // For example, 13 entries become 10 left and 3 right; with 10 or fewer entries, left
            // is the same array and right stays null.
            if (arrAppMapInfo.Count() > 10)
            {
                arrAppMapInfoLeft = new AppMapInfo[10];
                Array.Copy(arrAppMapInfo, arrAppMapInfoLeft, 10);
                int rightCount = arrAppMapInfo.Count() - 10;
                this.arrAppMapInfoRight = new AppMapInfo[rightCount];
                Array.Copy(arrAppMapInfo, 10, arrAppMapInfoRight, 0, rightCount);
            }
            else arrAppMapInfoLeft = arrAppMapInfo;
        }

        private void BuildImage()
        {
            // The name comes from the current time down to the second, so each open gets its own
            // file in the temp folder.
            string FileName = (Path.Combine(Path.GetTempPath(), String.Format("IMAGE{0:yyyyMMddhhmmss}.BMP", DateTime.Now)));
            SaveImage.WriteImage(this.smUtil, FileName, 100, SaveImage.MimeType.ImageBMP, true);
            ImageFile = FileName;
        }

        private string FormatPath(string path)
        {
            // Turns a local path into a file URL, the form the report's external image parameter
            // is given in.
            return "file://" + path;
        }
        #endregion private methodes

        private void btnChange_Click(object sender, EventArgs e)
        {
            // Index 4 is FieldName and index 6 is Comment, following SetParam's add order; the
            // comment parameter holds only its label until this runs.
            paramList[4].Values[0] = ml.ml_string(116, "Feld:") + StringUtil.Space() + txtFieldName.Text;
            paramList[6].Values[0] = ml.ml_string(115, "Bemerkung:") + StringUtil.Space() + txtComment.Text;
            reportViewerFieldInfo.LocalReport.SetParameters(paramList);
            reportViewerFieldInfo.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
            reportViewerFieldInfo.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            reportViewerFieldInfo.RefreshReport();
        }
        #endregion Dialog progrs
        /// <summary>
        /// Called from the constructor; Load later replaces the button text with string 114.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = ml.ml_string(67, "Report");
            btnChange.Text = ml.ml_string(68, "Button");
        }
    }
    /// <summary>
    /// One legend row, bound to the report datasets AppMapInfo and AppMapInfo_Part2;
    /// BackgroundColor is "#" plus six characters taken from the list item's image key.
    /// </summary>
    public class AppMapInfo
    {
        private string m_Key;
        private string m_Value;
        private string m_Color;

        public string Key { get { return m_Key;} set { m_Key = value; } }
        public string Value { get { return m_Value;} set { m_Value = value; } }
        public string BackgroundColor { get { return m_Color; } set { m_Color = value; } }

     public AppMapInfo(string Key, string Value, string BackgroundColor)
        {
            this.Key = Key;
            this.Value = Value;
            this.BackgroundColor = BackgroundColor;
        }


    }
    /// <summary>
    /// One statistic row of key and value, bound to the report dataset FieldInfo; ReadListView
    /// prefixes both with a space.
    /// </summary>
    public class FieldInfo
    {
        private string m_Key;
        private string m_Value;

        public string Key { get { return m_Key; } set { m_Key = value; } }
        public string Value { get { return m_Value; } set { m_Value = value; } }

        public FieldInfo(string Key, string Value)
        {
            this.Key = Key;
            this.Value = Value;
        }


    }
}

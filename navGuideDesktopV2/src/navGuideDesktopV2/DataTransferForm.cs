/*
 * Builds the USB stick dialog in code and drives it from a single FieldList, which reads the store
 * that was found and supplies field names, field details and commands. Load and RenewReadUSBStick
 * create the FieldList and fill the list box. Selecting exactly one field runs ShowField, which
 * takes the field's details, draws them into picMap through SharpMapUtil in DrawOrder, fills the
 * info list with areas and an application-map legend, and sets the layer check boxes and buttons.
 * Toolbar commands call into FieldList and then refill the list, reselecting a field where one is
 * named. Closing the form closes the FieldList and disposes the map helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Peltator.Geo.GeoImport;

using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;

namespace navGuideDesktopV2
{
    /// <summary>
    /// Datenaustausch- bzw. USB-Stickdialog: die Schläge des gefundenen Speichers, die Karte und
    /// die Informationen des gewählten Schlages mit den Befehlen dazu.
    /// </summary>
    public class DataTransferForm : OverloadForm
    {
        #region Steuerelementvariablen
        private ToolStrip toolStrip;
        private ToolStripButton btnNew;
        private ToolStripButton btnEdit;
        private ToolStripButton btnDelete;
        private ToolStripButton btnExport;
        private ToolStripButton btnReport;
        private ToolStripButton btnImportSeveralFields;
        private ToolStripButton btnSaveImage;
        private Panel panelLeft;
        private ListBox lstFields;
        private ListView lvwInfo;
        private ImageList imlLegend;
        private Panel panelRight;
        private FlowLayoutPanel panelLayers;
        private PictureBox picMap;
        /// <summary>
        /// Holds one check box per entry of DrawOrder, keyed by that section; ShowField enables
        /// them by the field's available sections, and ClearField unchecks and disables them.
        /// </summary>
        private Dictionary<NavGuideObjectTypes, CheckBox> m_LayerCheckBoxes = new Dictionary<NavGuideObjectTypes, CheckBox>();
        #endregion

        /// <summary>
        /// Zeichenreihenfolge der Abschnitte, von unten nach oben.
        /// </summary>
        private static readonly NavGuideObjectTypes[] DrawOrder = new NavGuideObjectTypes[] {
            NavGuideObjectTypes.ApplicationMap, NavGuideObjectTypes.Lanes, NavGuideObjectTypes.Headland,
            NavGuideObjectTypes.Boundary, NavGuideObjectTypes.Boundary2, NavGuideObjectTypes.Contour, NavGuideObjectTypes.Obstacle };

        /// <summary>
        /// Null until the form loads, replaced by each RenewReadUSBStick and set to null again on
        /// close; ShowField and every command use it.
        /// </summary>
        private FieldList m_FieldList = null;
        private SharpMapUtil smUtil = null;

        /// <summary>
        /// Weltkoordinate des Mauszeigers über der Karte (X Länge, Y Breite).
        /// </summary>
        public event EventHandler<PositionEventArgs> MouseMoveEx;

        /// <summary>
        /// Der Mauszeiger hat die Karte verlassen.
        /// </summary>
        public event EventHandler MouseLeaveEx;

        /// <summary>
        /// InitializeComponent must run first: ml_UpdateControls sets texts on the buttons and
        /// layer check boxes it creates, and SharpMapUtil needs picMap to exist.
        /// </summary>
        public DataTransferForm()
        {
            InitializeComponent();
            ml_UpdateControls();
            smUtil = new SharpMapUtil(picMap);
        }

        /// <summary>
        /// The layer check boxes start disabled and carry their section in Tag, which
        /// chkLayer_Click reads back.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnNew = new ToolStripButton() { Name = "btnNew" };
            this.btnEdit = new ToolStripButton() { Name = "btnEdit" };
            this.btnDelete = new ToolStripButton() { Name = "btnDelete" };
            this.btnExport = new ToolStripButton() { Name = "btnExport" };
            this.btnReport = new ToolStripButton() { Name = "btnReport" };
            this.btnImportSeveralFields = new ToolStripButton() { Name = "btnImportSeveralFields" };
            this.btnSaveImage = new ToolStripButton() { Name = "btnSaveImage" };
            this.toolStrip = new ToolStrip() { Name = "toolStrip", Dock = DockStyle.Top };
            this.toolStrip.Items.AddRange(new ToolStripItem[] { btnNew, btnEdit, btnDelete, btnExport, btnReport, btnImportSeveralFields, btnSaveImage });
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            this.btnReport.Click += new EventHandler(this.btnReport_Click);
            this.btnImportSeveralFields.Click += new EventHandler(this.btnImportSeveralFields_Click);
            this.btnSaveImage.Click += new EventHandler(this.btnSaveImage_Click);

            this.lstFields = new ListBox() { Name = "lstFields", Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, IntegralHeight = false };
            this.lstFields.SelectedIndexChanged += new EventHandler(this.lstFields_SelectedIndexChanged);
            this.imlLegend = new ImageList() { ImageSize = new Size(16, 16) };
            this.lvwInfo = new ListView() { Name = "lvwInfo", Dock = DockStyle.Bottom, Height = 240, View = View.Details, HeaderStyle = ColumnHeaderStyle.None, FullRowSelect = true, SmallImageList = imlLegend };
            this.lvwInfo.Columns.Add(string.Empty, 130);
            this.lvwInfo.Columns.Add(string.Empty, 130);
            this.panelLeft = new Panel() { Name = "panelLeft", Dock = DockStyle.Left, Width = 270 };
            this.panelLeft.Controls.Add(this.lstFields);
            this.panelLeft.Controls.Add(this.lvwInfo);

            this.picMap = new PictureBox() { Name = "picMap", Dock = DockStyle.Fill, BackColor = Color.White, SizeMode = PictureBoxSizeMode.Normal };
            this.picMap.MouseMove += new MouseEventHandler(this.picMap_MouseMove);
            this.picMap.MouseLeave += new EventHandler(this.picMap_MouseLeave);
            this.panelLayers = new FlowLayoutPanel() { Name = "panelLayers", Dock = DockStyle.Top, AutoSize = true };
            foreach (NavGuideObjectTypes navGuideObjectType in DrawOrder)
            {
                CheckBox checkBox = new CheckBox() { Name = "chk" + navGuideObjectType, AutoSize = true, Tag = navGuideObjectType, Enabled = false };
                checkBox.Click += new EventHandler(this.chkLayer_Click);
                m_LayerCheckBoxes.Add(navGuideObjectType, checkBox);
                this.panelLayers.Controls.Add(checkBox);
            }
            this.panelRight = new Panel() { Name = "panelRight", Dock = DockStyle.Fill };
            this.panelRight.Controls.Add(this.picMap);
            this.panelRight.Controls.Add(this.panelLayers);

            // The last control added is docked first: tool strip on top, the list on the left,
            // the map in the rest.
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.toolStrip);
            this.ClientSize = new Size(900, 600);
            this.Name = "DataTransferForm";
            this.Load += new EventHandler(this.DataTransferForm_Load);
        }

        #region Ereignisse

        private void DataTransferForm_Load(object sender, EventArgs e)
        {
            RenewReadUSBStick();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // CloseFieldList closes the FieldList, which also removes its temporary folder; smUtil
            // is then disposed and set to null, and picMap_MouseMove checks for that null.
            CloseFieldList();
            if (smUtil != null)
            {
                smUtil.Dispose();
                smUtil = null;
            }
            base.OnFormClosed(e);
        }

        private void lstFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With MultiExtended selection several items can be selected; details are shown only
            // for exactly one, while no selection or several selections clear the map, info and
            // commands.
            if (lstFields.SelectedItems.Count == 1)
                ShowField((string)lstFields.SelectedItem);
            else
                ClearField();
        }

        private void chkLayer_Click(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            string fieldName = (string)lstFields.SelectedItem;
            // Null when nothing is selected, so there is no field to store the choice for.
            if (fieldName == null)
                return;
            // The choice is stored per field in FieldList and the map is redrawn with it; the info
            // list stays as it is.
            m_FieldList.AllowDrawNavGuideObjectType(fieldName, (NavGuideObjectTypes)checkBox.Tag, checkBox.Checked);
            DrawField(fieldName, m_FieldList.GetFieldDetails(fieldName));
        }

        private void picMap_MouseMove(object sender, MouseEventArgs e)
        {
            double x = 0;
            double y = 0;
            // Without layers the map has no world coordinates to give.
            if (smUtil != null && smUtil.GetGeoCoordinates(e.Location, ref x, ref y) && MouseMoveEx != null)
                MouseMoveEx(this, new PositionEventArgs(x, y));
        }

        private void picMap_MouseLeave(object sender, EventArgs e)
        {
            if (MouseLeaveEx != null)
                MouseLeaveEx(this, EventArgs.Empty);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            string fieldName = AskFieldName();
            // AskFieldName returns an empty string on cancel or for a blank name, so nothing is
            // created then; the list is refilled and the new field selected only when
            // CreateNewField succeeds.
            if (fieldName.Length > 0 && m_FieldList.CreateNewField(fieldName))
                FillFieldList(fieldName);
        }

        /// <summary>
        /// EditForm raises FieldChanged without a null check, so the handler is attached before
        /// the dialog is shown.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            EditForm frm = new EditForm { FieldName = (string)lstFields.SelectedItem, CurrentFieldList = m_FieldList };
            // The handler refreshes FieldList's cached details before ShowField, so the map and
            // info follow changes made while the dialog is still open.
            frm.FieldChanged += (object s, EventArgs ea) =>
            {
                m_FieldList.RefreshFieldDetail(frm.FieldName);
                ShowField(frm.FieldName);
            };
            // After OK the list is rebuilt and the field named by frm.FieldName, read after the
            // dialog closes, is selected again.
            if (frm.ShowDialog(this) == DialogResult.OK)
                FillFieldList(frm.FieldName);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(MultiLang.ml.ml_string(88, "Wirklich löschen?"), navGuideDesktopEx.Properties.Resources.MDI_Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // All selected names are deleted in one call; FillFieldList(null) then leaves
                // nothing selected and clears the map and info.
                m_FieldList.DeleteFields(lstFields.SelectedItems.Cast<string>().ToList());
                FillFieldList(null);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // The button is enabled only for exactly one readable field, so SelectedItem is that
            // field.
            m_FieldList.ExportField((string)lstFields.SelectedItem);
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            // The report receives the info list and the map helper themselves, so it shows what
            // the dialog shows now; the report form is disposed once it closes.
            using (Reports.FormReportFieldInfo frm = new Reports.FormReportFieldInfo { FieldInfo = lvwInfo, smUtil = smUtil })
            {
                frm.ShowDialog(this);
            }
        }

        private void btnImportSeveralFields_Click(object sender, EventArgs e)
        {
            // The list is rebuilt only when the import reports success.
            if (ImportSeveralFields.Start(this, m_FieldList))
                FillFieldList(null);
        }

        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            SaveImage.SaveImageFromPicturebox(smUtil);
        }
        #endregion

        /// <summary>
        /// Liest den Speicher neu: die alte Feldliste wird geschlossen (das löscht den temporären
        /// Ordner) und die Schläge des gefundenen Speichers werden angezeigt.
        /// </summary>
        public void RenewReadUSBStick()
        {
            // The old FieldList is closed first. m_FieldList must be set before FillFieldList
            // runs, because the ClearField and EnableCommands it triggers read NGStoreFile. The
            // list is filled even when no store was found.
            CloseFieldList();
            m_FieldList = new FieldList(this);
            FillFieldList(null);
            if (m_FieldList.NGStoreFile.Length == 0)
            {
                MessageBox.Show(MultiLang.ml.ml_string(96, "Keine Daten vorhanden!"), navGuideDesktopEx.Properties.Resources.MDI_Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void CloseFieldList()
        {
            // Makes repeated calls, as from RenewReadUSBStick and then OnFormClosed, do nothing
            // after the first.
            if (m_FieldList != null)
            {
                m_FieldList.Close();
                m_FieldList = null;
            }
        }

        private void FillFieldList(string selectFieldName)
        {
            lstFields.BeginUpdate();
            lstFields.Items.Clear();
            foreach (string fieldName in m_FieldList.FieldNames)
                lstFields.Items.Add(fieldName);
            lstFields.EndUpdate();
            // Setting SelectedItem raises SelectedIndexChanged and so shows the field; when no
            // name is given or the name is gone, ClearField is called to reset the map, info and
            // commands.
            if (selectFieldName != null && lstFields.Items.Contains(selectFieldName))
                lstFields.SelectedItem = selectFieldName;
            else
                ClearField();
        }

        /// <summary>
        /// GetFieldDetails comes first: the other FieldList members work on its cache.
        /// </summary>
        private void ShowField(string fieldName)
        {
            FieldInfo fieldInfo = m_FieldList.GetFieldDetails(fieldName);
            DrawField(fieldName, fieldInfo);
            FillInfoList(fieldInfo);
            foreach (KeyValuePair<NavGuideObjectTypes, CheckBox> layer in m_LayerCheckBoxes)
            {
                // A box is enabled only when all bits of its section are in AvailableFieldInfo:
                // with Boundary | Lanes available, Contour stays disabled. Checked comes from
                // FieldList's per-field choice, even for a disabled box.
                layer.Value.Enabled = (fieldInfo.AvailableFieldInfo & layer.Key) == layer.Key;
                layer.Value.Checked = m_FieldList.CanNavGuideObjectTypeDraw(fieldName, layer.Key);
            }
            EnableCommands(fieldInfo);
        }

        private void ClearField()
        {
            // Resets the map, info list, legend and layer boxes; EnableCommands(null) then leaves
            // only New, Import several fields and, with a selection, Delete enabled.
            GlobalMethods.ClearDrawingBoard(ref smUtil, ref picMap);
            lvwInfo.Items.Clear();
            imlLegend.Images.Clear();
            foreach (CheckBox checkBox in m_LayerCheckBoxes.Values)
            {
                checkBox.Checked = false;
                checkBox.Enabled = false;
            }
            EnableCommands(null);
        }

        /// <summary>
        /// Objects without a colour of their own (transparent) get the colour of their section.
        /// </summary>
        private void DrawField(string fieldName, FieldInfo fieldInfo)
        {
            // The board is cleared first so layers of the previous field do not remain; with no
            // FieldObjects nothing is drawn and the map is not zoomed.
            GlobalMethods.ClearDrawingBoard(ref smUtil, ref picMap);
            if (fieldInfo.FieldObjects == null)
                return;
            foreach (NavGuideObjectTypes navGuideObjectType in DrawOrder)
            {
                // Sections switched off for this field are skipped.
                if (!m_FieldList.CanNavGuideObjectTypeDraw(fieldName, navGuideObjectType))
                    continue;
                foreach (NavGuideGeometryObject ngo in fieldInfo.FieldObjects[navGuideObjectType].NavGuideGeometries)
                {
                    if (ngo.FieldGeometry != null)
                        smUtil.AddGeometryLayer(navGuideObjectType.ToString(), ngo.FieldGeometry, ngo.ObjectColor.A == 0 ? GetColor(navGuideObjectType) : ngo.ObjectColor);
                }
            }
            // Zooms only when a bounding box exists; UpdateMap then renders all added layers.
            if (fieldInfo.FieldObjectsBoundBox != null)
                smUtil.ZoomToBox(fieldInfo.FieldObjectsBoundBox);
            smUtil.UpdateMap();
        }

        /// <summary>
        /// Row 0 holds the field name in its second column; legend rows of the application map
        /// carry the image key "color" + RRGGBB, which FormReportFieldInfo reads back.
        /// </summary>
        private void FillInfoList(FieldInfo fieldInfo)
        {
            lvwInfo.Items.Clear();
            // The images are cleared together with the rows so that legend swatches of the
            // previous field do not accumulate.
            imlLegend.Images.Clear();
            lvwInfo.Items.Add(new ListViewItem(new string[] { MultiLang.ml.ml_string(42, "Feldname:"), fieldInfo.FieldName }));
            if (!string.IsNullOrEmpty(fieldInfo.Version))
                lvwInfo.Items.Add(new ListViewItem(new string[] { "Version", fieldInfo.Version }));
            if (fieldInfo.FieldObjects != null)
            {
                foreach (NavGuideObjectTypes navGuideObjectType in DrawOrder)
                {
                    // Sections missing from FieldObjects, or with a gross area of zero or less,
                    // get no area row.
                    if (!fieldInfo.FieldObjects.ContainsKey(navGuideObjectType) || fieldInfo.FieldObjects[navGuideObjectType].AreaSizeGross <= 0)
                        continue;
                    NavGuideObject ngo = fieldInfo.FieldObjects[navGuideObjectType];
                    // Areas are stored in square metres and shown in hectares.
                    lvwInfo.Items.Add(new ListViewItem(new string[] { GetAreaText(navGuideObjectType), string.Format("{0:0.00} ha", ngo.AreaSizeNet / 10000) }));
                    // The gross row appears only when it differs from the net area.
                    if (ngo.AreaSizeNet != ngo.AreaSizeGross)
                        lvwInfo.Items.Add(new ListViewItem(new string[] { GetAreaText(navGuideObjectType) + " (brutto)", string.Format("{0:0.00} ha", ngo.AreaSizeGross / 10000) }));
                }
            }
            if (fieldInfo.GpsCalibRefPoint != null)
                lvwInfo.Items.Add(new ListViewItem(new string[] { MultiLang.ml.ml_string(52, "Ref.-Punkt"), string.Format("{0:0.00000000} / {1:0.00000000}", fieldInfo.GpsCalibRefPoint.Y, fieldInfo.GpsCalibRefPoint.X) }));
            if (fieldInfo.FieldObjects != null && fieldInfo.FieldObjects.ContainsKey(NavGuideObjectTypes.ApplicationMap))
                AddLegend(fieldInfo.FieldObjects[NavGuideObjectTypes.ApplicationMap].NavGuideGeometries);
        }

        /// <summary>
        /// One row per zone value and colour, sorted by value: the designator (or its number) and
        /// the value with its unit.
        /// </summary>
        private void AddLegend(List<NavGuideGeometryObject> zones)
        {
            HashSet<string> rows = new HashSet<string>();
            // Zones without a Value attribute, or with DBNull there, are left out; the rest are
            // ordered by their numeric value, ascending.
            var values = zones.Where(z => z.Attributes != null && z.Attributes.ContainsKey("Value") && !(z.Attributes["Value"] is DBNull))
                .OrderBy(z => Convert.ToDouble(z.Attributes["Value"]));
            foreach (NavGuideGeometryObject zone in values)
            {
                // Only RGB goes into the key: a zone colour with ARGB 80FF0000 gives
                // "colorFF0000", the same key as opaque red.
                string imageKey = "color" + (zone.ObjectColor.ToArgb() & 0xFFFFFF).ToString("X6");
                // "0.##" drops trailing zeros and rounds to two places: 12.5 shows as 12.5, 100.0
                // as 100 and 3.14159 as 3.14, with the current culture's decimal separator.
                string value = string.Format("{0:0.##}", Convert.ToDouble(zone.Attributes["Value"]));
                if (zone.Attributes.ContainsKey("UnitName") && !string.IsNullOrEmpty(zone.Attributes["UnitName"] as string))
                    value += " " + zone.Attributes["UnitName"];
                // HashSet.Add returns false for a repeat, so two zones with the same colour and
                // the same value text give one row.
                if (!rows.Add(imageKey + value))
                    continue;
                string designator = zone.Attributes.ContainsKey("Designator") ? zone.Attributes["Designator"] as string : null;
                // One swatch per colour; the key may already exist from an earlier row with the
                // same colour and a different value.
                if (!imlLegend.Images.ContainsKey(imageKey))
                {
                    Bitmap bmp = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Alpha is forced to 255 so a translucent zone colour still shows as a
                        // solid swatch.
                        g.Clear(Color.FromArgb(255, zone.ObjectColor));
                    }
                    imlLegend.Images.Add(imageKey, bmp);
                }
                // Without a designator, the row is numbered by the count of distinct rows so far:
                // the third distinct row shows 3.
                lvwInfo.Items.Add(new ListViewItem(new string[] { string.IsNullOrEmpty(designator) ? rows.Count.ToString() : designator, value }, imageKey));
            }
        }

        /// <summary>
        /// Commands for one readable field; New and Import several fields need a store, Delete
        /// takes any selection, also a corrupted field.
        /// </summary>
        private void EnableCommands(FieldInfo fieldInfo)
        {
            // fieldInfo is null when ClearField calls; then only hasStore and the selection count
            // decide.
            bool hasStore = m_FieldList != null && m_FieldList.NGStoreFile.Length > 0;
            // A field is readable only with exactly one selected item that is not marked
            // Corrupted.
            bool readable = fieldInfo != null && lstFields.SelectedItems.Count == 1 && !fieldInfo.Corrupted;
            bool hasObjects = readable && fieldInfo.AvailableFieldInfo != NavGuideObjectTypes.None;
            NavGuideObjectTypes exportable = NavGuideObjectTypes.Boundary | NavGuideObjectTypes.Lanes | NavGuideObjectTypes.Contour | NavGuideObjectTypes.Obstacle;
            btnNew.Enabled = hasStore;
            btnImportSeveralFields.Enabled = hasStore;
            btnDelete.Enabled = lstFields.SelectedItems.Count > 0;
            btnEdit.Enabled = readable;
            // Export needs Boundary, Lanes, Contour or Obstacle, or a reference point: a field
            // holding only Headland and ApplicationMap cannot be exported.
            btnExport.Enabled = readable && ((fieldInfo.AvailableFieldInfo & exportable) != NavGuideObjectTypes.None || fieldInfo.GpsCalibRefPoint != null);
            btnReport.Enabled = hasObjects;
            btnSaveImage.Enabled = hasObjects;
        }

        /// <summary>
        /// ApplicationMap and any other section not listed are drawn gray.
        /// </summary>
        private static Color GetColor(NavGuideObjectTypes navGuideObjectType)
        {
            switch (navGuideObjectType)
            {
                case NavGuideObjectTypes.Lanes: return Color.Green;
                case NavGuideObjectTypes.Headland: return Color.Orange;
                // Boundaries are outlined only (a fill with alpha 0).
                case NavGuideObjectTypes.Boundary: return Color.FromArgb(0, Color.Red);
                case NavGuideObjectTypes.Boundary2: return Color.FromArgb(0, Color.Magenta);
                case NavGuideObjectTypes.Contour: return Color.Blue;
                case NavGuideObjectTypes.Obstacle: return Color.Black;
                default: return Color.Gray;
            }
        }

        /// <summary>
        /// Any section not listed, ApplicationMap among them, gets the application map text.
        /// </summary>
        private static string GetLayerText(NavGuideObjectTypes navGuideObjectType)
        {
            switch (navGuideObjectType)
            {
                case NavGuideObjectTypes.Lanes: return MultiLang.ml.ml_string(82, "Fahrspuren");
                case NavGuideObjectTypes.Boundary: return MultiLang.ml.ml_string(81, "Feldgrenzen");
                case NavGuideObjectTypes.Boundary2: return "Feldgrenzen 2";
                case NavGuideObjectTypes.Headland: return "Vorgewende";
                case NavGuideObjectTypes.Obstacle: return MultiLang.ml.ml_string(80, "Hindernisse");
                case NavGuideObjectTypes.Contour: return MultiLang.ml.ml_string(51, "Kontur");
                default: return MultiLang.ml.ml_string(32, "Applikationskarte");
            }
        }

        /// <summary>
        /// Lanes and Boundary get singular labels for their area rows; the other sections use their
        /// layer text.
        /// </summary>
        private static string GetAreaText(NavGuideObjectTypes navGuideObjectType)
        {
            if (navGuideObjectType == NavGuideObjectTypes.Lanes)
                return MultiLang.ml.ml_string(23, "Arbeitsspur");
            if (navGuideObjectType == NavGuideObjectTypes.Boundary)
                return MultiLang.ml.ml_string(24, "Feldgrenze");
            return GetLayerText(navGuideObjectType);
        }

        /// <summary>
        /// Fragt den Namen eines neuen Schlages ab; leer bei Abbruch.
        /// </summary>
        private string AskFieldName()
        {
            // The dialog is built in code and disposed by the using block; the text box is read
            // after ShowDialog returns, while the form is not yet disposed.
            using (Form frm = new Form())
            {
                Label lblFieldName = new Label() { Location = new Point(12, 15), Size = new Size(70, 20), Text = MultiLang.ml.ml_string(42, "Feldname:") };
                TextBox txtFieldName = new TextBox() { Location = new Point(90, 12), Size = new Size(230, 20), MaxLength = 80 };
                Button btnOK = new Button() { Location = new Point(164, 45), Size = new Size(75, 23), Text = MultiLang.ml.ml_string(6, "OK"), DialogResult = DialogResult.OK };
                Button btnCancel = new Button() { Location = new Point(245, 45), Size = new Size(75, 23), Text = MultiLang.ml.ml_string(7, "Abbrechen"), DialogResult = DialogResult.Cancel };
                frm.Controls.AddRange(new Control[] { lblFieldName, txtFieldName, btnOK, btnCancel });
                frm.AcceptButton = btnOK;
                frm.CancelButton = btnCancel;
                frm.ClientSize = new Size(332, 80);
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.MaximizeBox = false;
                frm.MinimizeBox = false;
                frm.ShowInTaskbar = false;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Text = "Neu";
                // The text is trimmed, so a name made only of blanks also comes back empty and
                // btnNew_Click creates nothing.
                return frm.ShowDialog(this) == DialogResult.OK ? txtFieldName.Text.Trim() : string.Empty;
            }
        }

        /// <summary>
        /// Runs from the constructor after InitializeComponent; some texts are fixed strings that
        /// do not go through MultiLang.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            this.Text = MultiLang.ml.ml_string(71, "USB-Stick");
            btnNew.Text = "Neu";
            btnEdit.Text = MultiLang.ml.ml_string(33, "Bearbeiten");
            btnDelete.Text = MultiLang.ml.ml_string(37, "Löschen");
            btnExport.Text = MultiLang.ml.ml_string(13, "Export");
            btnReport.Text = MultiLang.ml.ml_string(117, "Bericht");
            btnImportSeveralFields.Text = "Mehrere Felder importieren";
            btnSaveImage.Text = "Bild speichern";
            foreach (KeyValuePair<NavGuideObjectTypes, CheckBox> layer in m_LayerCheckBoxes)
                layer.Value.Text = GetLayerText(layer.Key);
        }
    }
}

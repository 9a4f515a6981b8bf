/*
 * Exercises the field export dialog, the field report form and the import of several fields from
 * one polygon shapefile, each test working in its own temporary folder and NavGuide V1 store. The
 * constructor creates the store, each test fills it through NavGuideV1 or the forms, and Dispose
 * clears the store file registered with USBInfo before deleting the folder, so no test sees
 * another's store. The forms are shown without a message loop; dialogs they raise are answered and
 * recorded through TestStore.Answering, and private members are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Reporting.WinForms;
using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Reports;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.LGeo;
using Peltator.Api.Math;
using Peltator.Geo.GeoImport;
using Xunit;
using FieldInfo = navGuideDesktopV2.Struct.FieldInfo;

namespace navGuide.Tests
{
    [Collection("WinForms")]
    public class ExportReportTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh folder; the store m_Iio is created inside it, so
        /// deleting the folder in Dispose removes the store as well.
        /// </summary>
        private readonly string m_Dir = TestStore.NewFolder("ExportReportTests");
        private readonly string m_Iio;

        public ExportReportTests()
        {
            m_Iio = TestStore.Create(m_Dir, "nav1");
        }

        public void Dispose()
        {
            // The import tests register m_Iio as the current store; resetting it keeps a later
            // test from writing into a deleted folder.
            USBInfo.SetNGStoreFile(null);
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// A shapefile with one text column NAME, one square a name.
        /// </summary>
        private string Fields(params string[] names)
        {
            // Name i gets a 0.01 square whose corner is at longitude 13.1 + 0.1 * i, so the shapes
            // never overlap; for three names the third square starts at 13.3, which the import
            // test checks.
            return TestStore.Shapefile(Path.Combine(m_Dir, "felder"), ShapeType.Polygon, "NAME,C,20,0", names, names.Select((n, i) => new[] { TestStore.Square(13.1 + 0.1 * i, 52.2, 0.01, true) }).ToArray());
        }

        private static void Set(Form form, string name, string text)
        {
            // Searches nested controls too; a missing name makes the indexer throw, failing the
            // test at once.
            Control control = form.Controls.Find(name, true)[0];
            // A check box is only ever ticked and the text is ignored, which is why callers pass
            // null for check boxes.
            if (control is CheckBox)
                ((CheckBox)control).Checked = true;
            else
                control.Text = text;
        }

        [Fact]
        public void FormExportOffersTheFieldsObjectsAndItsChoiceExportsThemWithTheirCoordinates()
        {
            Assert.True(NavGuideV1.CreateField(m_Iio, "Acker"));
            Assert.True(NavGuideV1.ImportBoundary(m_Iio, "Acker", Fields("Acker")));
            Assert.True(NavGuideV1.ImportObstacle(m_Iio, "Acker", TestStore.Shapefile(Path.Combine(m_Dir, "steine"), ShapeType.Point, null, null, new[] { new[] { new GeoPoint(13.102, 52.203) } }, new[] { new[] { new GeoPoint(13.105, 52.207) } })));
            Assert.True(NavGuideV1.ImportContourABLine(m_Iio, "Acker", new GeoPoint(13.101, 52.201), new GeoPoint(13.109, 52.208)));
            FieldInfo fieldInfo = NavGuideV1.GetFieldInfo(m_Iio, "Acker");

            string folder = Path.Combine(m_Dir, "export");
            Directory.CreateDirectory(folder);
            using (FormExport frm = new FormExport { NavGuideObjects = fieldInfo.AvailableFieldInfo, HasGpsRefPoint = fieldInfo.GpsCalibRefPoint != null })
            {
                frm.Show();
                // Boundary, obstacles and contour were imported above, so their boxes are enabled;
                // no GPS calibration point was set, so HasGpsRefPoint is false and the reference
                // point box stays disabled.
                Assert.Equal(new[] { true, true, true, false }, new[] { "chkBounderies", "chkBarrier", "chkContour", "chkRefPoint" }.Select(n => frm.Controls.Find(n, true)[0].Enabled));
                Set(frm, "txtFolder", folder);
                Set(frm, "chkBarrier", null);
                Set(frm, "txtBarrier", "hindernisse");
                Set(frm, "chkContour", null);
                Set(frm, "txtContour", "kontur");
                // An empty list means the export was accepted without any message box.
                Assert.Empty(TestStore.Answering(() => TestStore.Click(frm, "btnExport"), TestStore.Ok));
                // Accepting the dialog stores the chosen folder in the application settings.
                Assert.Equal(folder, navGuideDesktopV2.Properties.Settings.Default.ExportPath);
                // The dialog only gathers the choice; the shapefiles are written by this call with
                // the field's data and the chosen objects.
                ExportFieldObjects.ExportData(fieldInfo, frm.ExportObjects);
            }

            GeoPoint[] obstacles = TestStore.ReadPoints(Path.Combine(folder, "hindernisse.shp"), ShapeType.Point);
            // Coordinates are rounded to six places because the store keeps them with limited
            // precision, so exact equality would fail.
            Assert.Equal(new[] { 13.102, 52.203, 13.105, 52.207 }, obstacles.SelectMany(p => new[] { Math.Round(p.X, 6), Math.Round(p.Y, 6) }));
            GeoPoint[] contour = TestStore.ReadPoints(Path.Combine(folder, "kontur.shp"), ShapeType.PolyLine);
            Assert.Equal(new[] { 13.101, 52.201, 13.109, 52.208 }, contour.SelectMany(p => new[] { Math.Round(p.X, 6), Math.Round(p.Y, 6) }));
            // The boundary box was never ticked, so no boundary file is written under the name
            // used in the other tests.
            Assert.False(File.Exists(Path.Combine(folder, "grenze.shp")));
        }

        /// <summary>
        /// Path.Combine(m_Dir, "") gives m_Dir itself, an existing folder, so the second and third
        /// cases fail only on the missing choice and the colon in the name; the first points at a
        /// folder that was never created.
        /// </summary>
        [Theory]
        [InlineData("nofolder", "chkBounderies", "grenze", "Ordner existiert nicht!")]
        [InlineData("", null, "grenze", "Mindestens ein Objekt muss für den Export markiert sein!")]
        [InlineData("", "chkBounderies", "gre:nze", "Dateiname für Feldgrenze wurde nicht angegeben oder enthält nicht erlaubte Zeichen!")]
        public void FormExportRefusesAndStaysOpen(string subFolder, string checkBox, string name, string message)
        {
            using (FormExport frm = new FormExport { NavGuideObjects = NavGuideObjectTypes.Boundary })
            {
                frm.Show();
                Set(frm, "txtFolder", Path.Combine(m_Dir, subFolder));
                if (checkBox != null)
                    Set(frm, checkBox, null);
                Set(frm, "txtBounderies", name);
                // Exactly one message is shown, the one naming the reason for the refusal.
                Assert.Equal(new[] { message }, TestStore.Answering(() => TestStore.Click(frm, "btnExport"), TestStore.Ok));
                Assert.True(frm.Visible);
                // A refused export leaves ExportObjects unset, so a caller cannot export a
                // half-checked choice.
                Assert.Null(frm.ExportObjects);
            }
        }

        [Fact]
        public void ReportSetsEveryParameterOfTheRdlcAndChangeRewritesNameAndComment()
        {
            // Rows follow the info list of the data view: caption in the first column, value in
            // the second; the third row carries an image key.
            ListView infoList = new ListView();
            infoList.Items.Add(new ListViewItem(new[] { "Feldname:", "Acker" }));
            infoList.Items.Add(new ListViewItem(new[] { "Feldgrenze", "1,00 ha" }));
            infoList.Items.Add(new ListViewItem(new[] { "1", "80 kg/ha" }, "color00FF00"));
            // The map helper draws into a 200 by 150 picture box; the report takes its image from
            // this map.
            SharpMapUtil smUtil = new SharpMapUtil(new PictureBox { Size = new System.Drawing.Size(200, 150) });
            smUtil.AddGeometryLayer("Boundary", new SharpMap.Geometries.Point(13.1, 52.2), System.Drawing.Color.Red);

            string imageFile;
            using (FormReportFieldInfo frm = new FormReportFieldInfo { FieldInfo = infoList, smUtil = smUtil })
            {
                frm.Show();
                // paramList is private and read by reflection; each parameter has one value, so
                // the first value stands for the parameter.
                Dictionary<string, string> parameters = TestStore.Get<List<ReportParameter>>(frm, "paramList").ToDictionary(p => p.Name, p => p.Values[0]);
                XDocument report = XDocument.Load(typeof(FormExport).Assembly.GetManifestResourceStream("navGuideDesktopV2.Reports.Report2.rdlc"));
                // Compares the set of names, sorted on both sides, so a parameter declared in the
                // embedded report but never set, or set but not declared, fails the test.
                Assert.Equal(report.Descendants().Where(e => e.Name.LocalName == "ReportParameter").Select(e => (string)e.Attribute("Name")).OrderBy(n => n), parameters.Keys.OrderBy(n => n));
                Assert.Equal("Feld: Acker", parameters["FieldName"]);
                Assert.Equal(new[] { "false", "false", "false", "true" }, new[] { "HideColumn", "HideStatistic", "HideAppMapLeft", "HideAppMapRight" }.Select(n => parameters[n]));
                // ImageFile holds a file URI; LocalPath turns it back into a path to check on
                // disk.
                imageFile = new Uri(parameters["ImageFile"]).LocalPath;
                Assert.True(File.Exists(imageFile));

                Set(frm, "txtFieldName", "Wiese");
                Set(frm, "txtComment", "gekalkt");
                ((Button)frm.Controls.Find("btnChange", true)[0]).PerformClick();
                List<ReportParameter> changed = TestStore.Get<List<ReportParameter>>(frm, "paramList");
                Assert.Equal("Feld: Wiese", changed.First(p => p.Name == "FieldName").Values[0]);
                Assert.Equal("Bemerkung: gekalkt", changed.First(p => p.Name == "Comment").Values[0]);
                frm.Close();
            }
            // Closing the form deletes the map image it wrote for the report.
            Assert.False(File.Exists(imageFile));
        }

        [Fact]
        public void SeveralFieldsAreNamedByTheChosenColumnAndATakenNameGetsACounter()
        {
            Assert.True(NavGuideV1.CreateField(m_Iio, "Acker"));
            // Three polygons named Acker, Wiese and acker; a field Acker already exists in the
            // store.
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPolygon(Fields("Acker", "Wiese", "acker"));
            // StartImport writes into the store registered here, not into one passed as an
            // argument.
            USBInfo.SetNGStoreFile(new FileInfo(m_Iio));
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                // StartImport is private static, so it is invoked by reflection; 0 picks the first
                // attribute column, NAME, for the field names.
                typeof(ImportSeveralFields).GetMethod("StartImport", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { treatMap, 0, fieldList });
                // The imported Acker collides with the existing field and becomes Acker[1]; acker
                // collides ignoring case and gets the next counter, [2], so names differing only
                // in case are kept apart.
                Assert.Equal(new[] { "Acker", "Acker[1]", "Wiese", "acker[2]" }, fieldList.FieldNames);
                fieldList.Close();
            }
            // acker[2] is the third shape, i = 2, so its square starts at 13.1 + 0.2 = 13.3.
            Assert.Equal(13.3, NavGuideV1.GetFieldInfo(m_Iio, "acker[2]").FieldObjectsBoundBox.Min.X, 6);
            // The boundary went to Acker[1]; the existing Acker keeps no boundary, so an import
            // never overwrites a field.
            Assert.Equal(NavGuideObjectTypes.None, NavGuideV1.GetFieldInfo(m_Iio, "Acker").AvailableFieldInfo & NavGuideObjectTypes.Boundary);
        }

        [Fact]
        public void InAUtf8StoreTheBoundaryGoesToTheFieldOfTheSameName()
        {
            File.WriteAllBytes(Path.Combine(m_Dir, "info"), new byte[0]);
            // An empty file under this name is put into the container, which makes the store a
            // UTF-8 one for this test.
            Assert.True(navGuideDesktopFSIFReader.CopyFileToFSIF("ngstore_utf8.info", Path.Combine(m_Dir, "info"), m_Iio));
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPolygon(Fields("Grünland"));
            USBInfo.SetNGStoreFile(new FileInfo(m_Iio));
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                typeof(ImportSeveralFields).GetMethod("StartImport", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { treatMap, 0, fieldList });
                fieldList.Close();
                // A new list reads the store again, so the umlaut in the name must survive writing
                // and reading.
                fieldList = new FieldList(parent);
                Assert.Equal(new[] { "Grünland" }, fieldList.FieldNames);
                Assert.Equal(NavGuideObjectTypes.Boundary, fieldList.GetFieldDetails("Grünland").AvailableFieldInfo & NavGuideObjectTypes.Boundary);
                fieldList.Close();
            }
        }

        [Fact]
        public void CancelInThePolygonChoiceLeavesNothingToImport()
        {
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPolygon(Fields("Acker"));
            using (FormMehrfachAuswahlDialog frm = new FormMehrfachAuswahlDialog { treatMap = treatMap })
            {
                // The dialog is modal, so the cancel click is queued for when it is shown, letting
                // ShowDialog return.
                frm.Shown += (s, e) => ((Button)frm.Controls.Find("btnCancel", true)[0]).PerformClick();
                Assert.Equal(DialogResult.Cancel, frm.ShowDialog());
                // Cancel clears treatMap, leaving the caller nothing to import.
                Assert.Null(frm.treatMap);
            }
        }
    }
}

/*
 * Drives the desktop field list against a real NavGuide V2 store file. The constructor creates a
 * fresh folder and store, copies in a ~info.txt declaring StoreVersion=2 and registers the store
 * through USBInfo before any FieldList is built; Dispose forgets the store and deletes the folder,
 * so each test starts from an empty store. Tests create fields through FieldList and import
 * boundaries, obstacles, AB lines and application maps through navGuideDesktopFSIFReader. Some
 * edit a field's .gdb directly by copying it out, changing it with SQLite and copying it back.
 * Results are read through GetFieldDetails or through DataTransferForm and the report, whose
 * private members TestStore.Get reaches. Tests in the WinForms collection do not run in parallel
 * with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Reports;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;
using Xunit;
using FieldInfo = navGuideDesktopV2.Struct.FieldInfo;

namespace navGuide.Tests
{
    /// <summary>
    /// Fields of a NavGuide V2 store (a container holding ~info.txt; one SpatiaLite .gdb and one .ini per field).
    /// </summary>
    [Collection("WinForms")]
    public class V2StoreTests : IDisposable
    {
        /// <summary>
        /// Per-test folder holding the store, the ~info.txt source, written shapefiles and
        /// copied-out .gdb files; deleted in Dispose.
        /// </summary>
        private readonly string m_Dir;
        /// <summary>
        /// Path of the store file that TestStore.Create makes in m_Dir.
        /// </summary>
        private readonly string m_Iio;

        public V2StoreTests()
        {
            m_Dir = TestStore.NewFolder("V2StoreTests");
            m_Iio = TestStore.Create(m_Dir, "nav2");
            string info = Path.Combine(m_Dir, "~info.txt");
            // ASCII text with CRLF lines; a test that needs another store version overwrites this
            // entry before building its FieldList.
            File.WriteAllText(info, "[Store]\r\nStoreVersion=2\r\n", Encoding.ASCII);
            navGuideDesktopFSIFReader.CopyFileToFSIF("~info.txt", info, m_Iio);
            // Registers the store globally; every FieldList built later in a test relies on this,
            // since it is given only a parent form.
            USBInfo.SetNGStoreFile(new FileInfo(m_Iio));
        }

        public void Dispose()
        {
            // Releases what TestStore holds before the folder and the store file inside it are
            // deleted.
            TestStore.Forget();
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void NewRenameAndDeleteFields()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                // With StoreVersion=2 in ~info.txt, the list reports Version2.
                Assert.Equal(NavGuideVersion.Version2, fieldList.Version);
                Assert.True(fieldList.CreateNewField("Acker"));
                Assert.True(fieldList.CreateNewField("Wiese"));
                // Each field adds one .gdb and one .ini entry; ordinal sorting puts "~info.txt"
                // last because '~' sorts after every letter.
                Assert.Equal(new[] { "Acker.gdb", "Acker.ini", "Wiese.gdb", "Wiese.ini", "~info.txt" }, navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*").OrderBy(n => n, StringComparer.Ordinal));
                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");
                // A new, empty field reports version "2.0" and no object types.
                Assert.Equal("2.0", fieldInfo.Version);
                Assert.Equal(NavGuideObjectTypes.None, fieldInfo.AvailableFieldInfo);
                // Renaming moves both of the field's entries, and the delete removes both of
                // Wiese's, as the listing afterwards shows.
                Assert.True(fieldList.RenameField("Acker", "Weide"));
                fieldList.DeleteFields(new List<string> { "Wiese" });
                Assert.Equal(new[] { "Weide.gdb", "Weide.ini", "~info.txt" }, navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*").OrderBy(n => n, StringComparer.Ordinal));
                List<string> fieldNames;
                NavGuideVersion version;
                bool utf8;
                // Field names are read again from the store file itself rather than from the
                // FieldList, so the rename must have reached the stored entries.
                Assert.True(navGuideDesktopFSIFReader.GetFieldsFromFSIF(m_Iio, out fieldNames, out version, out utf8));
                Assert.Equal(new[] { "Weide" }, fieldNames);
                fieldList.Close();
            }
        }

        [Fact]
        public void BoundaryWithHoleAndObstaclesGiveTheFieldDetails()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                GeoPoint[] outer = TestStore.Square(13.0, 52.0, 0.01, true);
                // The 0.003-degree hole lies inside the outer square and runs counter-clockwise,
                // opposite to the clockwise outer ring.
                GeoPoint[] hole = TestStore.Square(13.003, 52.003, 0.003, false);
                string message;
                // Outer ring and hole are two parts of one shapefile object; the message becomes
                // the failure text if the import fails.
                Assert.True(navGuideDesktopFSIFReader.ImportBoundary(fieldList.NGStoreFile, fieldList.Version, "Acker", TestStore.Shapefile(Path.Combine(m_Dir, "grenze"), ShapeType.Polygon, null, null, new[] { outer, hole }), out message), message);
                // Two separate point objects are imported and come back as one MultiPoint with two
                // points.
                Assert.True(navGuideDesktopFSIFReader.ImportObstacle(fieldList.NGStoreFile, fieldList.Version, "Acker",
                    TestStore.Shapefile(Path.Combine(m_Dir, "hindernis"), ShapeType.Point, null, null, new[] { new[] { new GeoPoint(13.001, 52.001) } }, new[] { new[] { new GeoPoint(13.008, 52.009) } }), out message));

                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");

                Assert.False(fieldInfo.Corrupted);
                // Object types combine as flags: Boundary and Obstacle, nothing else.
                Assert.Equal(NavGuideObjectTypes.Boundary | NavGuideObjectTypes.Obstacle, fieldInfo.AvailableFieldInfo);
                Assert.Equal(2, ((SharpMap.Geometries.MultiPoint)fieldInfo.FieldObjects[NavGuideObjectTypes.Obstacle].NavGuideGeometries[0].FieldGeometry).Points.Count);
                SharpMap.Geometries.MultiPolygon boundaryGeom = (SharpMap.Geometries.MultiPolygon)fieldInfo.FieldObjects[NavGuideObjectTypes.Boundary].NavGuideGeometries[0].FieldGeometry;
                Assert.Equal(1, boundaryGeom.Polygons.Count);
                Assert.Equal(1, boundaryGeom.Polygons[0].InteriorRings.Count);
                // The box over all field objects equals the outer square because both obstacle
                // points lie inside it; rounding to 7 decimals absorbs floating-point noise.
                Assert.Equal(new[] { 13.0, 52.0, 13.01, 52.01 }, new[] { fieldInfo.FieldObjectsBoundBox.Min.X, fieldInfo.FieldObjectsBoundBox.Min.Y, fieldInfo.FieldObjectsBoundBox.Max.X, fieldInfo.FieldObjectsBoundBox.Max.Y }.Select(v => Math.Round(v, 7)));
                // Expected net area in square metres is the outer square minus the hole, with 10
                // square metres of tolerance.
                double area = GeoBerechnungen.GradFlaecheBerechnen(outer, 5) - GeoBerechnungen.GradFlaecheBerechnen(hole, 5);
                NavGuideObject boundary = fieldInfo.FieldObjects[NavGuideObjectTypes.Boundary];
                Assert.InRange(boundary.AreaSizeNet, area - 10, area + 10);
                // Nothing set a GPS calibration reference point, so it stays null.
                Assert.Null(fieldInfo.GpsCalibRefPoint);
                fieldList.Close();
            }
        }

        [Fact]
        public void ManualBoundaryAndAbLineAreShownInTheDataView()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // Only the first four points of TestStore's counter-clockwise square are passed,
                // with the coordinate system given as the code "4326".
                Assert.True(navGuideDesktopFSIFReader.ImportBoundaryManual(fieldList.NGStoreFile, fieldList.Version, "Acker", "4326", TestStore.Square(13.0, 52.0, 0.01, false).Take(4).ToList()));
                Assert.True(navGuideDesktopFSIFReader.ImportContourABLine(fieldList.NGStoreFile, fieldList.Version, "Acker", new GeoPoint(13.001, 52.001), new GeoPoint(13.009, 52.002)));
                // The list is closed before DataTransferForm opens, so the form reads the field
                // from the store itself.
                fieldList.Close();
            }
            using (DataTransferForm frm = new DataTransferForm())
            {
                frm.Show();
                // Selecting the field in the form's private list box is what fills lvwInfo, which
                // is read further down.
                TestStore.Get<ListBox>(frm, "lstFields").SelectedItem = "Acker";
                FieldInfo fieldInfo = TestStore.Get<FieldList>(frm, "m_FieldList").GetFieldDetails("Acker");
                Assert.Equal(NavGuideObjectTypes.Boundary | NavGuideObjectTypes.Contour, fieldInfo.AvailableFieldInfo);
                List<NavGuideGeometryObject> line = fieldInfo.FieldObjects[NavGuideObjectTypes.Contour].NavGuideGeometries;
                // The AB line import stores the AB line first and an IncreaseLine second, both
                // under Contour.
                Assert.Equal(NavGuideContour.ABLine, line[0].Attributes["Type"]);
                Assert.Equal(new[] { 13.001, 52.001, 13.009, 52.002 }, ((SharpMap.Geometries.LineString)line[0].FieldGeometry).Vertices.SelectMany(p => new[] { p.X, p.Y }));
                Assert.Equal(NavGuideContour.IncreaseLine, line[1].Attributes["Type"]);
                double area = GeoBerechnungen.GradFlaecheBerechnen(TestStore.Square(13.0, 52.0, 0.01, false), 5);
                // Rows are name, version and boundary area in hectares (square metres / 10000, two
                // decimals, roughly 76 ha for this square); the contour adds no row.
                Assert.Equal(new[] { "Feldname:|Acker", "Version|2.0", string.Format("Feldgrenze|{0:0.00} ha", area / 10000) }, TestStore.Get<ListView>(frm, "lvwInfo").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text));
                frm.Close();
            }
        }

        [Fact]
        public void ApplicationMapWithAHoledZoneReadsBackItsZonesAndIsDeleted()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // zone 1: a clockwise square with a counter-clockwise hole; zone 2: a square beside it
                string shp = TestStore.Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, "WERT,N,5,0", new object[] { 120, 80 },
                    new[] { TestStore.Square(13.0, 52.0, 0.01, true), TestStore.Square(13.003, 52.003, 0.003, false) }, new[] { TestStore.Square(13.01, 52.0, 0.01, true) });
                string message;
                Assert.True(navGuideDesktopFSIFReader.ImportApplicationMap(fieldList.NGStoreFile, fieldList.Version, "Acker", shp, ApplicationMapType.AgroNet, out message));

                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");
                List<NavGuideGeometryObject> zones = fieldInfo.FieldObjects[NavGuideObjectTypes.ApplicationMap].NavGuideGeometries;
                // Zones come back sorted by value, 80 then 120, so the holed 120 zone is zones[1].
                Assert.Equal(new[] { 80.0, 120.0 }, zones.Select(z => Convert.ToDouble(z.Attributes["Value"])));
                SharpMap.Geometries.Polygon holed = ((SharpMap.Geometries.MultiPolygon)zones[1].FieldGeometry).Polygons.Single();
                Assert.Equal(new[] { 13.0, 52.0, 13.01, 52.01 }, new[] { holed.GetBoundingBox().Min.X, holed.GetBoundingBox().Min.Y, holed.GetBoundingBox().Max.X, holed.GetBoundingBox().Max.Y }.Select(v => Math.Round(v, 7)));
                Assert.Equal(1, holed.InteriorRings.Count);
                // the highest rate is full red blended with 12 % white
                Assert.Equal(System.Drawing.Color.FromArgb(254, 142, 86).ToArgb(), zones[1].ObjectColor.ToArgb());

                // Details are refreshed and reloaded before the section is deleted and refreshed
                // again afterwards, so the final check reads the field as the store now holds it.
                fieldList.RefreshFieldDetail("Acker");
                fieldList.GetFieldDetails("Acker");
                Assert.True(fieldList.DeleteFieldSection("Acker", NavGuideObjectTypes.ApplicationMap));
                fieldList.RefreshFieldDetail("Acker");
                Assert.Equal(NavGuideObjectTypes.None, fieldList.GetFieldDetails("Acker").AvailableFieldInfo);
                fieldList.Close();
            }
        }

        [Fact]
        public void ReportOfAFieldWithAnApplicationMapHasItsLegend()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // Two touching squares with values 120 and 80, neither with a hole.
                string shp = TestStore.Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, "WERT,N,5,0", new object[] { 120, 80 }, new[] { TestStore.Square(13.1, 52.2, 0.01, true) }, new[] { TestStore.Square(13.11, 52.2, 0.01, true) });
                string message;
                Assert.True(navGuideDesktopFSIFReader.ImportApplicationMap(fieldList.NGStoreFile, fieldList.Version, "Acker", shp, ApplicationMapType.AgroNet, out message));
                fieldList.Close();
            }
            using (DataTransferForm frm = new DataTransferForm())
            {
                frm.Show();
                TestStore.Get<ListBox>(frm, "lstFields").SelectedItem = "Acker";
                ListView lvwInfo = TestStore.Get<ListView>(frm, "lvwInfo");
                // Name and version rows have an empty image key; each legend row carries a colour
                // image key, its zone number and its value, sorted by value.
                Assert.Equal(new[] { "|Feldname:|Acker", "|Version|2.0", "colorB36842|1|80", "colorFE8E56|2|120" }, lvwInfo.Items.Cast<ListViewItem>().Select(i => i.ImageKey + "|" + i.Text + "|" + i.SubItems[1].Text));
                // The report gets the form's list view and its private SharpMapUtil instance.
                using (FormReportFieldInfo report = new FormReportFieldInfo { FieldInfo = lvwInfo, smUtil = TestStore.Get<Peltator.Geo.GeoImport.SharpMapUtil>(frm, "smUtil") })
                {
                    report.Show();
                    // Report parameters are read from the report's private list, keeping the first
                    // value of each.
                    Dictionary<string, string> parameters = TestStore.Get<List<Microsoft.Reporting.WinForms.ReportParameter>>(report, "paramList").ToDictionary(p => p.Name, p => p.Values[0]);
                    Assert.Equal("Feld: Acker", parameters["FieldName"]);
                    // With this two-zone map, the statistic and the left legend are shown and the
                    // right legend is hidden.
                    Assert.Equal(new[] { "false", "false", "true" }, new[] { "HideStatistic", "HideAppMapLeft", "HideAppMapRight" }.Select(n => parameters[n]));
                    report.Close();
                }
                frm.Close();
            }
        }

        [Fact]
        public void SeveralFieldsEachGetTheirBoundary()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                string shp = TestStore.Shapefile(Path.Combine(m_Dir, "felder"), ShapeType.Polygon, null, null, new[] { TestStore.Square(13.1, 52.2, 0.01, true) }, new[] { TestStore.Square(13.2, 52.2, 0.01, true) });
                // Calls the private static StartImport through reflection, passing a treatment map
                // read from the shapefile, -1 and the list.
                typeof(ImportSeveralFields).GetMethod("StartImport", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { NavGuideV1.GetTreatmentMapForPolygon(shp), -1, fieldList });
                // Imported polygons become new fields named "field" and "field[1]", appended after
                // the existing Acker, which stays empty.
                Assert.Equal(new[] { "Acker", "field", "field[1]" }, fieldList.FieldNames);
                Assert.Equal(NavGuideObjectTypes.None, fieldList.GetFieldDetails("Acker").AvailableFieldInfo);
                Assert.Equal(13.2, fieldList.GetFieldDetails("field[1]").FieldObjectsBoundBox.Min.X, 7);
                double area = GeoBerechnungen.GradFlaecheBerechnen(TestStore.Square(13.1, 52.2, 0.01, true), 5);
                Assert.InRange(fieldList.GetFieldDetails("field").FieldObjects[NavGuideObjectTypes.Boundary].AreaSizeNet, area - 10, area + 10);
                fieldList.Close();
            }
        }

        [Fact]
        public void InAStoreOfAnotherVersionTheFieldIsBuiltFromTheSchema()
        {
            string info = Path.Combine(m_Dir, "~info.txt");
            // Overwrites the store's ~info.txt before the FieldList is built, so the list sees
            // StoreVersion=3.
            File.WriteAllText(info, "[Store]\r\nStoreVersion=3\r\n", Encoding.ASCII);
            navGuideDesktopFSIFReader.CopyFileToFSIF("~info.txt", info, m_Iio);
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // The 0.02-degree boundary encloses all three zone squares, so the boundary alone
                // defines the box checked below.
                Assert.True(navGuideDesktopFSIFReader.ImportBoundaryManual(fieldList.NGStoreFile, fieldList.Version, "Acker", "4326", TestStore.Square(13.1, 52.2, 0.02, false).ToList()));
                // two shapes of rate 120 apart from each other become one zone
                string shp = TestStore.Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, "WERT,N,5,0", new object[] { 120, 80, 120 },
                    new[] { TestStore.Square(13.1, 52.2, 0.005, true) }, new[] { TestStore.Square(13.105, 52.2, 0.005, true) }, new[] { TestStore.Square(13.11, 52.21, 0.005, true) });
                string message;
                Assert.True(navGuideDesktopFSIFReader.ImportApplicationMap(fieldList.NGStoreFile, fieldList.Version, "Acker", shp, ApplicationMapType.AgroNet, out message));
                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");
                // Even in this store, a new field reports "2.0".
                Assert.Equal("2.0", fieldInfo.Version);
                Assert.Equal(NavGuideObjectTypes.Boundary | NavGuideObjectTypes.ApplicationMap, fieldInfo.AvailableFieldInfo);
                Assert.Equal(new[] { 13.1, 52.2, 13.12, 52.22 }, new[] { fieldInfo.FieldObjectsBoundBox.Min.X, fieldInfo.FieldObjectsBoundBox.Min.Y, fieldInfo.FieldObjectsBoundBox.Max.X, fieldInfo.FieldObjectsBoundBox.Max.Y }.Select(v => Math.Round(v, 7)));
                List<NavGuideGeometryObject> zones = fieldInfo.FieldObjects[NavGuideObjectTypes.ApplicationMap].NavGuideGeometries;
                // Value 80 has one polygon; both 120 shapes are merged into one zone with two
                // polygons.
                Assert.Equal(new[] { "80:1", "120:2" }, zones.Select(z => Convert.ToDouble(z.Attributes["Value"]) + ":" + ((SharpMap.Geometries.MultiPolygon)z.FieldGeometry).Polygons.Count));
                fieldList.Close();
            }
        }

        [Fact]
        public void TheVersionShownIsReadFromDBInfo()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                string gdb = Path.Combine(m_Dir, "Acker.gdb");
                Assert.True(navGuideDesktopFSIFReader.CopyFileFromFSIF("Acker.gdb", gdb, m_Iio));
                using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + gdb))
                using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand("UPDATE DBInfo SET DBVersionMajor = 2, DBVersionMinor = 3", connection))
                {
                    connection.Open();
                    // DBInfo holds exactly one row, so exactly one row must change.
                    Assert.Equal(1, cmd.ExecuteNonQuery());
                }
                // Copying back replaces the field's .gdb in the store before details are read.
                navGuideDesktopFSIFReader.CopyFileToFSIF("Acker.gdb", gdb, m_Iio);
                Assert.Equal("3.3", fieldList.GetFieldDetails("Acker").Version);
                fieldList.Close();
            }
        }

        [Fact]
        public void ObstacleLinesAndAreasWrittenByTheTerminalJoinThePoints()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                string gdb = Path.Combine(m_Dir, "Acker.gdb");
                Assert.True(navGuideDesktopFSIFReader.CopyFileFromFSIF("Acker.gdb", gdb, m_Iio));
                // A SpatiaLite connection supplies GeomFromText for the inserts below.
                using (System.Data.SpatiaLite.SpatiaLiteConnection connection = new System.Data.SpatiaLite.SpatiaLiteConnection("Data Source=" + gdb))
                {
                    connection.Open();
                    // One row each into the point, line and area tables, all in SRID 4326, as the
                    // terminal would write them.
                    foreach (string[] row in new[] {
                        new[] { "INSERT INTO ObstaclePoints (PointGeom) VALUES (GeomFromText(@Wkt, 4326))", "POINT(13.001 52.001)" },
                        new[] { "INSERT INTO ObstacleLines (LineGeom) VALUES (GeomFromText(@Wkt, 4326))", "LINESTRING(13.002 52.002, 13.008 52.003)" },
                        new[] { "INSERT INTO ObstacleAreas (AreaGeom) VALUES (GeomFromText(@Wkt, 4326))", "MULTIPOLYGON(((13.004 52.005, 13.006 52.005, 13.006 52.007, 13.004 52.005)))" } })
                        using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(row[0], connection))
                        {
                            cmd.Parameters.AddWithValue("@Wkt", row[1]);
                            Assert.Equal(1, cmd.ExecuteNonQuery());
                        }
                }
                navGuideDesktopFSIFReader.CopyFileToFSIF("Acker.gdb", gdb, m_Iio);

                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");
                // Flattens points to x,y pairs rounded to 7 decimals so stored doubles compare
                // equal to the literals.
                Func<IEnumerable<SharpMap.Geometries.Point>, IEnumerable<double>> xy = points => points.SelectMany(p => new[] { Math.Round(p.X, 7), Math.Round(p.Y, 7) });
                List<NavGuideGeometryObject> obstacles = fieldInfo.FieldObjects[NavGuideObjectTypes.Obstacle].NavGuideGeometries;
                // Obstacles appear in table order: points, lines, areas.
                Assert.Equal(3, obstacles.Count);
                Assert.Equal(new[] { 13.001, 52.001 }, xy(((SharpMap.Geometries.MultiPoint)obstacles[0].FieldGeometry).Points));
                Assert.Equal(new[] { 13.002, 52.002, 13.008, 52.003 }, xy(((SharpMap.Geometries.MultiLineString)obstacles[1].FieldGeometry).LineStrings.Single().Vertices));
                Assert.Equal(new[] { 13.004, 52.005, 13.006, 52.005, 13.006, 52.007, 13.004, 52.005 }, xy(((SharpMap.Geometries.MultiPolygon)obstacles[2].FieldGeometry).Polygons.Single().ExteriorRing.Vertices));
                // Min comes from the point (13.001, 52.001); max x 13.008 comes from the line and
                // max y 52.007 from the area.
                Assert.Equal(new[] { 13.001, 52.001, 13.008, 52.007 }, xy(new[] { fieldInfo.FieldObjectsBoundBox.Min, fieldInfo.FieldObjectsBoundBox.Max }));
                fieldList.Close();
            }
        }

        [Fact]
        public void AFailedCommitIsReportedAndNothingIsKept()
        {
            // Uses a separate SQLite file, not the store, to check how the utility behaves when a
            // commit fails.
            using (SQLite.UtilityClass.SQLiteUtil db = new SQLite.UtilityClass.SQLiteUtil(Path.Combine(m_Dir, "util.s3db")))
            {
                db.ExecuteData("PRAGMA foreign_keys = ON");
                db.ExecuteData("CREATE TABLE Fields (Id INTEGER PRIMARY KEY)");
                // DEFERRABLE INITIALLY DEFERRED lets the insert succeed and moves the key check to
                // the commit.
                db.ExecuteData("CREATE TABLE Sections (FieldId INTEGER REFERENCES Fields(Id) DEFERRABLE INITIALLY DEFERRED)");
                db.TransactionBeginn();
                // a section of a field that is not there: the check comes at the commit
                db.ExecuteData("INSERT INTO Sections VALUES (1)");
                Assert.Throws<System.Data.SQLite.SQLiteException>(() => db.TransactionCommit());
                // The failed commit leaves no rows; COUNT(*) comes back as a long, hence 0L.
                Assert.Equal(0L, db.GetScalar("SELECT COUNT(*) FROM Sections"));
            }
        }
    }
}

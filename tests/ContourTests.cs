/*
 * Checks that contour lines and application maps are stored in, read back from and deleted from a
 * first-version navGuide field file. Some tests call the reader's import and delete methods
 * directly; others click EditForm's button or menu and answer its dialogs in a fixed order. Each
 * test instance gets its own folder holding one store with the field "Acker". The constructor
 * creates that store, and Dispose resets the coordinate system setting and removes the folder.
 * Read asks for the field info anew on every call, so each assertion checks what the last step
 * wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BindingFlags = System.Reflection.BindingFlags;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;
using SharpMap.Geometries;
using Xunit;

namespace navGuide.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so form-driven tests and the
    /// shared settings change never overlap with other tests in "WinForms".
    /// </summary>
    [Collection("WinForms")]
    public class ContourTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the folder exists when the store
        /// is created in it.
        /// </summary>
        private readonly string m_Dir = TestStore.NewFolder("ContourTests");
        private readonly string m_Iio;

        public ContourTests()
        {
            m_Iio = TestStore.Create(m_Dir, "nav1");
            // Every test depends on this field existing and holding no contour or application map
            // yet.
            Assert.True(NavGuideV1.CreateField(m_Iio, "Acker"));
        }

        public void Dispose()
        {
            // The setting is a shared default, and the first test sets it to "32632"; without this
            // reset, later tests would run with that projected system chosen.
            navGuideDesktopV2.Properties.Settings.Default.CoordinateSystem = string.Empty;
            // The recursive delete also removes the shapefiles and the zip that the tests write
            // next to the store.
            Directory.Delete(m_Dir, true);
        }

        private List<NavGuideGeometryObject> Read(NavGuideObjectTypes section)
        {
            FieldInfo fieldInfo = navGuideDesktopFSIFReader.GetFieldInfo(m_Iio, "Acker", NavGuideVersion.Version1);
            // The AND test needs every bit of the section flag to be set; otherwise the method
            // returns null, which is how the tests confirm a deletion.
            return (fieldInfo.AvailableFieldInfo & section) == section ? fieldInfo.FieldObjects[section].NavGuideGeometries : null;
        }

        [Fact]
        public void EachContourKindStoresItsPointsAndIsDeleted()
        {
            // One AB-line import stores two objects: the AB line with exactly the two given
            // points, and an IncreaseLine with four vertices.
            Assert.True(navGuideDesktopFSIFReader.ImportContourABLine(m_Iio, NavGuideVersion.Version1, "Acker", new GeoPoint(13.1, 52.2), new GeoPoint(13.2, 52.3)));
            List<NavGuideGeometryObject> line = Read(NavGuideObjectTypes.Contour);
            Assert.Equal(NavGuideContour.ABLine, line[0].Attributes["Type"]);
            Assert.Equal(new[] { 13.1, 52.2, 13.2, 52.3 }, ((LineString)line[0].FieldGeometry).Vertices.SelectMany(p => new[] { p.X, p.Y }));
            Assert.Equal(NavGuideContour.IncreaseLine, line[1].Attributes["Type"]);
            Assert.Equal(4, ((LineString)line[1].FieldGeometry).Vertices.Count);

            // a line in degrees stays as it is while the chosen system is projected (Extras -> Optionen)
            navGuideDesktopV2.Properties.Settings.Default.CoordinateSystem = "32632";
            // The expected coordinates equal the input ones, so the degree values are not
            // converted to the projected system.
            double[] points = { 13.1, 52.2, 13.15, 52.25, 13.2, 52.2 };
            string shp = TestStore.Shapefile(Path.Combine(m_Dir, "kontur"), ShapeType.PolyLine, null, null, new[] { new[] { new GeoPoint(13.1, 52.2), new GeoPoint(13.15, 52.25), new GeoPoint(13.2, 52.2) } });
            Assert.True(navGuideDesktopFSIFReader.ImportContour(m_Iio, NavGuideVersion.Version1, "Acker", shp, NavGuideContour.SmoothedContour));
            line = Read(NavGuideObjectTypes.Contour);
            // Assert.Single shows that importing a contour replaces the earlier AB line and
            // increase line instead of adding to them.
            Assert.Equal(NavGuideContour.SmoothedContour, Assert.Single(line).Attributes["Type"]);
            Assert.Equal(points, ((LineString)line[0].FieldGeometry).Vertices.SelectMany(p => new[] { p.X, p.Y }));

            Assert.True(navGuideDesktopFSIFReader.DeleteFieldSection(m_Iio, "Acker", NavGuideObjectTypes.Contour, NavGuideVersion.Version1));
            Assert.Null(Read(NavGuideObjectTypes.Contour));
        }

        [Fact]
        public void ApplicationMapReadsBackZonesRatesAndIsoColours()
        {
            // There are three adjacent squares with rates 120, 80 and 100; the assertions below
            // show that the zones keep the shapefile's record order.
            string shp = TestStore.Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, "WERT,N,5,0", new object[] { 120, 80, 100 },
                new[] { TestStore.Square(13.1, 52.2, 0.01, true) }, new[] { TestStore.Square(13.11, 52.2, 0.01, true) }, new[] { TestStore.Square(13.12, 52.2, 0.01, true) });
            string message;
            Assert.True(navGuideDesktopFSIFReader.ImportApplicationMap(m_Iio, NavGuideVersion.Version1, "Acker", shp, ApplicationMapType.AgroNet, out message));

            List<NavGuideGeometryObject> zones = Read(NavGuideObjectTypes.ApplicationMap);
            Assert.Equal(new[] { 120.0, 80.0, 100.0 }, zones.Select(z => Convert.ToDouble(z.Attributes["Value"])));
            // the highest rate gets the first colour of the ISO table
            Assert.Equal(new[] { 88, 124, 90 }, zones.Select(z => Convert.ToInt32(z.Attributes["IsoColor"])));
            // The zone colour is the half-transparent ISO colour of the zone's own IsoColor value,
            // 88 for the 120 rate.
            Assert.Equal(ISOColor.GetISOColorHalfTransparent(88), zones[0].ObjectColor);
            // The second zone's left edge at 13.11 shows that each geometry stays paired with its
            // own attribute row.
            Assert.Equal(13.11, zones[1].FieldGeometry.GetBoundingBox().Min.X, 9);

            Assert.True(navGuideDesktopFSIFReader.DeleteFieldSection(m_Iio, "Acker", NavGuideObjectTypes.ApplicationMap, NavGuideVersion.Version1));
            Assert.Null(Read(NavGuideObjectTypes.ApplicationMap));
        }

        /// <summary>
        /// Clicks "Appl.-Karte Import" in EditForm; its dialogs get the answers. Returns the texts of the message boxes.
        /// </summary>
        private List<string> ImportApplicationMap(params Action<Form>[] answers)
        {
            List<string> shown = null;
            // shown is assigned inside the callback, so it stays null if Edit never calls it.
            TestStore.Edit(m_Iio, "Acker", frm => shown = TestStore.Answering(() => TestStore.Click(frm, "btnImportAppMap"), answers));
            return shown;
        }

        private string Zip(string folder, params string[] files)
        {
            // Every call writes the same path, and File.Create overwrites any earlier archive.
            string zip = Path.Combine(m_Dir, "karte.zip");
            // Disposing the stream completes the archive and closes the file before the import
            // reads it.
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string file in files)
                {
                    // The folder string is put in front of each entry name; an empty string places
                    // the entries at the archive root.
                    zipStream.PutNextEntry(new ZipEntry(folder + Path.GetFileName(file)));
                    byte[] content = File.ReadAllBytes(file);
                    zipStream.Write(content, 0, content.Length);
                }
            }
            return zip;
        }

        [Fact]
        public void FarmstarZipExtractsOnlyItsGeoEntriesAndRemovesThemAfterImport()
        {
            // The random name keeps the temp extraction folder, which is named after the archive
            // folder, apart from other runs.
            string name = "F" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string geo = TestStore.Shapefile(Path.Combine(m_Dir, name + "GEO"), ShapeType.Polygon, "NO,N,3,0", null, new[] { TestStore.Square(13.1, 52.2, 0.01, true) }, new[] { TestStore.Square(13.11, 52.2, 0.01, true) });
            string other = TestStore.Shapefile(Path.Combine(m_Dir, name), ShapeType.Polygon, "WERT,N,5,0", new object[] { 5 }, new[] { TestStore.Square(0, 0, 1, true) });
            // the files lie in a folder of the archive
            string zip = Zip(name + "/", other, Path.ChangeExtension(other, ".dbf"), geo, Path.ChangeExtension(geo, ".shx"), Path.ChangeExtension(geo, ".dbf"));

            Assert.Equal(new[] { "Import abgeschlossen." }, ImportApplicationMap(TestStore.ChooseFile(zip, 1), TestStore.Ok));

            // The values 1 and 2, rather than the other shapefile's 5, show that only the GEO
            // entries were imported.
            Assert.Equal(new[] { 1.0, 2.0 }, Read(NavGuideObjectTypes.ApplicationMap).Select(z => Convert.ToDouble(z.Attributes["Value"])));
            // The extracted files are gone after the import, but the folder is left behind, so the
            // test deletes it itself.
            Assert.Empty(Directory.GetFiles(Path.Combine(Path.GetTempPath(), name)));
            Directory.Delete(Path.Combine(Path.GetTempPath(), name));
        }

        [Fact]
        public void ApplicationMapRefusals()
        {
            string text = Path.Combine(m_Dir, "karte.txt");
            File.WriteAllText(text, "WERT");
            // A plain text file chosen in the file dialog is refused with a message and nothing
            // else.
            Assert.Equal(new[] { "Für das ausgewählte Objekt sind keine Informationen verfügbar!" }, ImportApplicationMap(TestStore.ChooseFile(text, 3), TestStore.Ok));
            // A zip that holds only the text file gets the no-data message.
            Assert.Equal(new[] { "Keine Daten vorhanden!" }, ImportApplicationMap(TestStore.ChooseFile(Zip("", text), 1), TestStore.Ok));

            string shp = TestStore.Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, "WERT,N,5,0", new object[] { 100 }, new[] { TestStore.Square(13.1, 52.2, 0.01, true) });
            Assert.Equal(new[] { "Import abgeschlossen." }, ImportApplicationMap(TestStore.ChooseFile(shp, 4), TestStore.Ok));
            // an existing map: declining the overwrite ends before the file dialog
            Assert.Equal(new[] { "Daten zu diesem Feld vorhanden.Überschreiben?" }, ImportApplicationMap(TestStore.No));
            // The declined overwrite leaves the map from the previous import in place.
            Assert.NotNull(Read(NavGuideObjectTypes.ApplicationMap));
        }

        [Fact]
        public void APlusAngleDialogGivesTheStoredLine()
        {
            List<string> messages = null;
            // The first answer fills in and confirms the angle dialog; the second one closes the
            // completion message.
            TestStore.Edit(m_Iio, "Acker", frm => messages = TestStore.Answering(() => TestStore.Get<ToolStripMenuItem>(frm, "mnuAplusAngle").PerformClick(), dialog =>
            {
                TestStore.Get<NumericUpDown>(dialog, "nudPointALongitude").Value = 13.1m;
                TestStore.Get<NumericUpDown>(dialog, "nudPointALatitude").Value = 52.2m;
                TestStore.Get<NumericUpDown>(dialog, "nudAngularDegree").Value = 90;
                TestStore.Click(dialog, "btnOK");
            }, TestStore.Ok));

            Assert.Equal(new[] { "Import abgeschlossen." }, messages);

            List<NavGuideGeometryObject> line = Read(NavGuideObjectTypes.Contour);
            Assert.Equal(NavGuideContour.AplusAngle, line[0].Attributes["Type"]);
            IList<SharpMap.Geometries.Point> ab = ((LineString)line[0].FieldGeometry).Vertices;
            Assert.Equal(new[] { 13.1, 52.2 }, new[] { ab[0].X, ab[0].Y });
            // 90 degrees clockwise from north: east
            Assert.True(ab[1].X > 13.1);
            // A line pointing east keeps the start latitude to five decimals.
            Assert.Equal(52.2, ab[1].Y, 5);
        }
    }
}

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
    [Collection("WinForms")]
    public class ContourTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("ContourTests");
        private readonly string m_Iio;

        public ContourTests()
        {
            m_Iio = TestStore.Create(m_Dir, "nav1");
            Assert.True(NavGuideV1.CreateField(m_Iio, "Acker"));
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private List<NavGuideGeometryObject> Read(NavGuideObjectTypes section)
        {
            FieldInfo fieldInfo = navGuideDesktopFSIFReader.GetFieldInfo(m_Iio, "Acker", NavGuideVersion.Version1);
            return (fieldInfo.AvailableFieldInfo & section) == section ? fieldInfo.FieldObjects[section].NavGuideGeometries : null;
        }

        /// <summary>
        /// A shapefile of one object per point list (a line, or polygons with the given WERT rates).
        /// </summary>
        internal static string Shapefile(string name, ShapeType type, double[][] objects, params int[] rates)
        {
            ShapefileWriter writer = new ShapefileWriter();
            writer.Create(name, type);
            foreach (double[] xy in objects)
            {
                writer.CreateObject();
                for (int i = 0; i < xy.Length; i += 2)
                    writer.AddPoint(xy[i], xy[i + 1]);
                writer.FinishObject();
            }
            writer.Finish();
            if (rates.Length > 0)
                File.WriteAllBytes(name + ".dbf", PeltatorTests.Dbf(new[] { "WERT,N,5,0" }, rates.Select(r => new[] { r.ToString().PadLeft(5) }).ToArray()));
            return name + ".shp";
        }

        internal static double[] Square(double x, double y, double size)
        {
            return new[] { x, y, x, y + size, x + size, y + size, x + size, y, x, y };
        }

        [Fact]
        public void EachContourKindStoresItsPointsAndIsDeleted()
        {
            Assert.True(navGuideDesktopFSIFReader.ImportContourABLine(m_Iio, NavGuideVersion.Version1, "Acker", new GeoPoint(13.1, 52.2), new GeoPoint(13.2, 52.3)));
            List<NavGuideGeometryObject> line = Read(NavGuideObjectTypes.Contour);
            Assert.Equal(NavGuideContour.ABLine, line[0].Attributes["Type"]);
            Assert.Equal(new[] { 13.1, 52.2, 13.2, 52.3 }, ((LineString)line[0].FieldGeometry).Vertices.SelectMany(p => new[] { p.X, p.Y }));
            Assert.Equal(NavGuideContour.IncreaseLine, line[1].Attributes["Type"]);
            Assert.Equal(4, ((LineString)line[1].FieldGeometry).Vertices.Count);

            // 90 degrees clockwise from north: east
            Assert.True(navGuideDesktopFSIFReader.ImportContourAplusAngle(m_Iio, NavGuideVersion.Version1, "Acker", new GeoPoint(13.1, 52.2), 90));
            line = Read(NavGuideObjectTypes.Contour);
            Assert.Equal(NavGuideContour.AplusAngle, line[0].Attributes["Type"]);
            IList<SharpMap.Geometries.Point> ab = ((LineString)line[0].FieldGeometry).Vertices;
            Assert.Equal(new[] { 13.1, 52.2 }, new[] { ab[0].X, ab[0].Y });
            Assert.True(ab[1].X > 13.1);
            Assert.Equal(52.2, ab[1].Y, 5);

            double[] points = { 13.1, 52.2, 13.15, 52.25, 13.2, 52.2 };
            string shp = Shapefile(Path.Combine(m_Dir, "kontur"), ShapeType.PolyLine, new[] { points });
            Assert.True(navGuideDesktopFSIFReader.ImportContour(m_Iio, NavGuideVersion.Version1, "Acker", shp, NavGuideContour.SmoothedContour));
            line = Read(NavGuideObjectTypes.Contour);
            Assert.Equal(NavGuideContour.SmoothedContour, Assert.Single(line).Attributes["Type"]);
            Assert.Equal(points, ((LineString)line[0].FieldGeometry).Vertices.SelectMany(p => new[] { p.X, p.Y }));

            Assert.True(navGuideDesktopFSIFReader.DeleteFieldSection(m_Iio, "Acker", NavGuideObjectTypes.Contour, NavGuideVersion.Version1));
            Assert.Null(Read(NavGuideObjectTypes.Contour));
        }

        [Fact]
        public void ApplicationMapReadsBackZonesRatesAndIsoColours()
        {
            string shp = Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon,
                new[] { Square(13.1, 52.2, 0.01), Square(13.11, 52.2, 0.01), Square(13.12, 52.2, 0.01) }, 120, 80, 100);
            string message;
            Assert.True(navGuideDesktopFSIFReader.ImportApplicationMap(m_Iio, NavGuideVersion.Version1, "Acker", shp, ApplicationMapType.AgroNet, out message));

            List<NavGuideGeometryObject> zones = Read(NavGuideObjectTypes.ApplicationMap);
            Assert.Equal(new[] { 120.0, 80.0, 100.0 }, zones.Select(z => Convert.ToDouble(z.Attributes["Value"])));
            // the highest rate gets the first colour of the ISO table
            Assert.Equal(new[] { 88, 124, 90 }, zones.Select(z => Convert.ToInt32(z.Attributes["IsoColor"])));
            Assert.Equal(ISOColor.GetISOColorHalfTransparent(88), zones[0].ObjectColor);
            Assert.Equal(13.11, zones[1].FieldGeometry.GetBoundingBox().Min.X, 9);

            Assert.True(navGuideDesktopFSIFReader.DeleteFieldSection(m_Iio, "Acker", NavGuideObjectTypes.ApplicationMap, NavGuideVersion.Version1));
            Assert.Null(Read(NavGuideObjectTypes.ApplicationMap));
        }

        private static object Field(object o, string name)
        {
            return o.GetType().BaseType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Clicks "Appl.-Karte Import" in EditForm; the file dialog gets the file and filter, a
        /// question the answer, and every message box's text is returned.
        /// </summary>
        private List<string> ImportApplicationMap(string file, int filterIndex, DialogResult answer)
        {
            List<string> shown = new List<string>();
            USBInfo.SetNGStoreFile(new FileInfo(m_Iio));
            try
            {
                using (EditForm frm = new EditForm { FieldName = "Acker", CurrentFieldList = new FieldList(new Form()) })
                using (Timer timer = new Timer { Interval = 100 })
                {
                    frm.FieldChanged += (s, e) => { };
                    timer.Tick += (s, e) =>
                    {
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                        {
                            if (form.GetType().Name == "MessageBoxForm")
                            {
                                shown.Add(TestStore.Get<string>(form, "msgbox_text"));
                                form.DialogResult = answer;
                            }
                            else if (form.GetType().Name == "DialogForm")
                            {
                                object dialog = TestStore.Get<object>(form, "owner");
                                ((ComboBox)Field(dialog, "fileTypeComboBox")).SelectedIndex = filterIndex - 1;
                                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = file;
                                ((Button)Field(dialog, "openSaveButton")).PerformClick();
                            }
                        }
                    };
                    timer.Start();
                    frm.Show();
                    ((Button)frm.Controls.Find("btnImportAppMap", true).Single()).PerformClick();
                    frm.CurrentFieldList.Close();
                }
            }
            finally
            {
                TestStore.Forget();
            }
            return shown;
        }

        private string Zip(params string[] files)
        {
            string zip = Path.Combine(m_Dir, "karte.zip");
            using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string file in files)
                {
                    zipStream.PutNextEntry(new ZipEntry(Path.GetFileName(file)));
                    byte[] content = File.ReadAllBytes(file);
                    zipStream.Write(content, 0, content.Length);
                }
            }
            return zip;
        }

        [Fact]
        public void FarmstarZipExtractsOnlyItsGeoEntriesAndRemovesThemAfterImport()
        {
            string name = "F" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string geo = Shapefile(Path.Combine(m_Dir, name + "GEO"), ShapeType.Polygon, new[] { Square(13.1, 52.2, 0.01), Square(13.11, 52.2, 0.01) });
            File.WriteAllBytes(Path.ChangeExtension(geo, ".dbf"), PeltatorTests.Dbf(new[] { "NO,N,3,0" }, new[] { "  1" }, new[] { "  2" }));
            string other = Shapefile(Path.Combine(m_Dir, name), ShapeType.Polygon, new[] { Square(0, 0, 1) }, 5);
            string zip = Zip(other, Path.ChangeExtension(other, ".dbf"), geo, Path.ChangeExtension(geo, ".shx"), Path.ChangeExtension(geo, ".dbf"));

            Assert.Equal(new[] { "Import abgeschlossen." }, ImportApplicationMap(zip, 1, DialogResult.Yes));

            Assert.Equal(new[] { 1.0, 2.0 }, Read(NavGuideObjectTypes.ApplicationMap).Select(z => Convert.ToDouble(z.Attributes["Value"])));
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), name + "*"));
        }

        [Fact]
        public void ApplicationMapRefusals()
        {
            string text = Path.Combine(m_Dir, "karte.txt");
            File.WriteAllText(text, "WERT");
            Assert.Equal(new[] { "Für das ausgewählte Objekt sind keine Informationen verfügbar!" }, ImportApplicationMap(text, 3, DialogResult.Yes));
            Assert.Equal(new[] { "Keine Daten vorhanden!" }, ImportApplicationMap(Zip(text), 1, DialogResult.Yes));

            string shp = Shapefile(Path.Combine(m_Dir, "karte"), ShapeType.Polygon, new[] { Square(13.1, 52.2, 0.01) }, 100);
            Assert.Equal("Import abgeschlossen.", ImportApplicationMap(shp, 4, DialogResult.Yes).Single());
            // an existing map: declining the overwrite ends before the file dialog
            Assert.Equal(new[] { "Daten zu diesem Feld vorhanden.Überschreiben?" }, ImportApplicationMap(text, 3, DialogResult.No));
            Assert.NotNull(Read(NavGuideObjectTypes.ApplicationMap));
        }
    }
}

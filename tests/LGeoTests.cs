using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Peltator.Api.LGeo;
using Xunit;

namespace navGuide.Tests
{
    public class LGeoTests
    {
        [Fact]
        public void CheckProgramRunsToExitCodeZero()
        {
            Assert.Equal(0, (int)typeof(Peltator.Api.LGeo.LGeoPoint).Assembly.EntryPoint.Invoke(null, null));
        }

        [Fact]
        public void SerializerKeepsTreatmentMapWithHolesAndAttributes()
        {
            LGeoMultiPolygon field = new LGeoMultiPolygon();
            field.Polygons.Add(Square(0, 0, 10), false);
            LGeoMultiPolygon zonePolygon = new LGeoMultiPolygon();
            zonePolygon.Polygons.Add(Square(0, 0, 10), false);
            zonePolygon.Polygons.Add(Square(2, 2, 4), true);
            zonePolygon.Attributes.Add("Rate", 1.5);
            LGeoTreatmentMap map = new LGeoTreatmentMap();
            map.Attributes.Add("Name", "Schlag 1");
            map.TreatmentPolygons.Add(new LGeoTreatmentPolygon(zonePolygon, new LGeoTreatmentZone { Code = 7, Value = 120, UnitName = "kg" }));
            map.TreatmentPolygons.Add(new LGeoTreatmentPolygon(new LGeoPolygon(Square(20, 0, 5)), new LGeoTreatmentZone { Code = 8 }));
            LGeoObjectCollection objects = new LGeoObjectCollection();
            objects.Add(field);
            objects.Add(map);

            LGeoTreatmentMap read = RoundTrip(objects).ObjectList.OfType<LGeoTreatmentMap>().Single();

            Assert.Equal("Schlag 1", read.Attributes.Cast<LGeoAttribute>().Single().ValueString);
            LGeoTreatmentPolygon[] polygons = read.TreatmentPolygons.Cast<LGeoTreatmentPolygon>().ToArray();
            Assert.Equal(new[] { 7, 8 }, polygons.Select(tp => tp.TreatmentZone.Code));
            Assert.Equal(120, polygons[0].TreatmentZone.Value);
            Assert.Equal(1, polygons[0].Polygon.Cast<LGeoPolygon>().Count(p => p.IsHole));
            Assert.Equal(1.5, polygons[0].Polygon.Attributes.Cast<LGeoAttribute>().Single().ValueDouble);
        }

        [Fact]
        public void SerializerKeepsTreatmentGridCellsAndZones()
        {
            LGeoTreatmentGrid grid = new LGeoTreatmentGrid();
            grid.InitGrid(50.0, 10.0, 0.001, 0.002, 2, 1);
            grid.TreatmentZones.Add(new LGeoTreatmentZone { Code = 1 });
            grid.TreatmentZones.Add(new LGeoTreatmentZone { Code = 2 });
            grid.SetZoneIndex(1, 0, 1);
            LGeoObjectCollection objects = new LGeoObjectCollection();
            objects.Add(grid);

            LGeoTreatmentGrid read = (LGeoTreatmentGrid)RoundTrip(objects).ObjectList.Single();

            Assert.Equal(new byte[] { 0, 1 }, read.Cells);
            Assert.Equal(2, read.GetZone(1, 0).Code);
        }

        [Fact]
        public void SerializerKeepsMultiLineAttributesAndPoints()
        {
            LGeoMultiLine lines = new LGeoMultiLine();
            lines.Lines.Add(Square(0, 0, 1));
            lines.Attributes.Add("Spur", "A");
            LGeoMultiPoint points = new LGeoMultiPoint();
            points.Coordinates.Add(10.0, 50.0);
            LGeoObjectCollection objects = new LGeoObjectCollection();
            objects.Add(lines);
            objects.Add(new LGeoPoint(10.5, 50.5));
            objects.Add(points);

            LGeoObjectCollection read = RoundTrip(objects);

            Assert.Equal("A", read.ObjectList.OfType<LGeoMultiLine>().Single().Attributes.Cast<LGeoAttribute>().Single().ValueString);
            Assert.Equal(10.5, read.ObjectList.OfType<LGeoPoint>().Single().X);
            Assert.Equal(1, read.ObjectList.OfType<LGeoMultiPoint>().Single().Coordinates.Count);
        }

        [Fact]
        public void GpcClipUnitesAndCutsSquares()
        {
            LGeoMultiPolygon union = new LGeoMultiPolygon();
            union.Polygons.Add(Square(0, 0, 2), false);
            LGeoAlgorithmGPC.ClipPolygons(GpcWrapper.GpcOperation.Union, ref union, MultiPolygon(Square(1, 1, 2)));
            LGeoMultiPolygon difference = new LGeoMultiPolygon();
            difference.Polygons.Add(Square(0, 0, 4), false);
            LGeoAlgorithmGPC.ClipPolygons(GpcWrapper.GpcOperation.Difference, ref difference, MultiPolygon(Square(1, 1, 2)));

            Assert.Equal(7.0, Area(union), 6);
            Assert.Equal(12.0, Area(difference), 6);
            Assert.Equal(1, difference.Cast<LGeoPolygon>().Count(p => p.IsHole));
        }

        [Fact]
        public void BufferLineCoversFirstSegment()
        {
            LGeoMultiPolygon buffer = new LGeoMultiPolygon();
            LGeoCoordinateVector line = new LGeoCoordinateVector();
            line.Add(10.0, 50.0);
            line.Add(10.001, 50.0);

            LGeoBerechnungen.BufferLine(ref buffer, line, 10.0, LGeoExtensions.LGeoBufferDirection.bufferLeft);

            Assert.Equal(1, buffer.Polygons.Count);
            Assert.Equal(10.0, buffer.Polygons.BoundBox.MinX, 6);
            Assert.Equal(10.001, buffer.Polygons.BoundBox.MaxX, 6);
        }

        private static LGeoCoordinateVector Square(double x, double y, double size)
        {
            LGeoCoordinateVector square = new LGeoCoordinateVector();
            square.Add(x, y);
            square.Add(x + size, y);
            square.Add(x + size, y + size);
            square.Add(x, y + size);
            square.Add(x, y);
            return square;
        }

        private static LGeoMultiPolygon MultiPolygon(LGeoCoordinateVector ring)
        {
            LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
            multiPolygon.Polygons.Add(ring, false);
            return multiPolygon;
        }

        private static double Area(LGeoMultiPolygon multiPolygon)
        {
            double area = 0;
            foreach (LGeoPolygon polygon in multiPolygon)
            {
                LGeoCoordinate[] c = polygon.Coordinates.Cast<LGeoCoordinate>().ToArray();
                double ring = Math.Abs(Enumerable.Range(0, c.Length).Sum(i => c[i].X * c[(i + 1) % c.Length].Y - c[(i + 1) % c.Length].X * c[i].Y) / 2);
                area += polygon.IsHole ? -ring : ring;
            }
            return area;
        }

        private static LGeoObjectCollection RoundTrip(LGeoObjectCollection objects)
        {
            string file = Path.GetTempFileName();
            LGeoSQLiteSerializer.SerializeObjects(new SQLiteConnection("Data Source=" + file), objects);
            LGeoObjectCollection read = new LGeoObjectCollection();
            LGeoSQLiteSerializer.DeSerializeObjects(new SQLiteConnection("Data Source=" + file), ref read);
            File.Delete(file);
            return read;
        }
    }
}

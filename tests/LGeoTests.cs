/*
 * Builds LGeo geometry objects in memory and checks how they behave. Three tests write a
 * collection of objects to a temporary SQLite file through LGeoSQLiteSerializer and compare what
 * DeSerializeObjects reads back: multipolygons with holes and attributes, treatment maps, a
 * treatment grid, lines and points. The shared RoundTrip helper owns that file for the length of
 * one call. The Square helper turns TestStore's GeoPoint squares into LGeoCoordinateVector rings,
 * so every shape is built the same way. Other tests cover the line buffer, the bounding box of a
 * polygon collection and the exit code of the assembly's entry point.
 */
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
            // Invokes the entry point with no instance and no arguments, so it must be static and
            // take no parameters; its boxed return is unboxed to int and must be 0.
            Assert.Equal(0, (int)typeof(Peltator.Api.LGeo.LGeoPoint).Assembly.EntryPoint.Invoke(null, null));
        }

        [Fact]
        public void SerializerKeepsTreatmentMapWithHolesAndAttributes()
        {
            // The plain field multipolygon sits in the same collection as the map, so reading back
            // must keep object kinds apart for OfType(...).Single() to find exactly one map.
            LGeoMultiPolygon field = new LGeoMultiPolygon();
            field.Polygons.Add(Square(0, 0, 10), false);
            LGeoMultiPolygon zonePolygon = new LGeoMultiPolygon();
            zonePolygon.Polygons.Add(Square(0, 0, 10), false);
            // The second argument flags this inner 2..6 square as a hole, which is the single
            // IsHole polygon counted after reading.
            zonePolygon.Polygons.Add(Square(2, 2, 4), true);
            // This attribute belongs to the zone multipolygon, not to the map, and must come back
            // on the polygon separately from the map's Name.
            zonePolygon.Attributes.Add("Rate", 1.5);
            LGeoTreatmentMap map = new LGeoTreatmentMap();
            map.Attributes.Add("Name", "Schlag 1");
            map.TreatmentPolygons.Add(new LGeoTreatmentPolygon(zonePolygon, new LGeoTreatmentZone { Code = 7, Value = 120, UnitName = "kg" }));
            // The second treatment polygon wraps a single LGeoPolygon and a zone with only a Code,
            // so both constructor forms and a zone without value or unit are written.
            map.TreatmentPolygons.Add(new LGeoTreatmentPolygon(new LGeoPolygon(Square(20, 0, 5)), new LGeoTreatmentZone { Code = 8 }));
            LGeoObjectCollection objects = new LGeoObjectCollection();
            objects.Add(field);
            objects.Add(map);

            LGeoTreatmentMap read = RoundTrip(objects).ObjectList.OfType<LGeoTreatmentMap>().Single();

            Assert.Equal("Schlag 1", read.Attributes.Cast<LGeoAttribute>().Single().ValueString);
            LGeoTreatmentPolygon[] polygons = read.TreatmentPolygons.Cast<LGeoTreatmentPolygon>().ToArray();
            // Codes must return in insertion order, 7 then 8, so polygons[0] is the holed zone.
            Assert.Equal(new[] { 7, 8 }, polygons.Select(tp => tp.TreatmentZone.Code));
            Assert.Equal(120, polygons[0].TreatmentZone.Value);
            Assert.Equal(1, polygons[0].Polygon.Cast<LGeoPolygon>().Count(p => p.IsHole));
            Assert.Equal(1.5, polygons[0].Polygon.Attributes.Cast<LGeoAttribute>().Single().ValueDouble);
        }

        [Fact]
        public void SerializerKeepsTreatmentGridCellsAndZones()
        {
            LGeoTreatmentGrid grid = new LGeoTreatmentGrid();
            // The last two arguments give two cells in all, matching the two-byte Cells array
            // checked after reading.
            grid.InitGrid(50.0, 10.0, 0.001, 0.002, 2, 1);
            grid.TreatmentZones.Add(new LGeoTreatmentZone { Code = 1 });
            grid.TreatmentZones.Add(new LGeoTreatmentZone { Code = 2 });
            // Cell (1,0) gets zone index 1, the second zone (Code 2); cell 0 keeps index 0, so
            // Cells reads {0,1} and GetZone(1,0) resolves to Code 2.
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
            // The square's ring is used as an open line here; only the multiline's attribute is
            // checked after reading.
            lines.Lines.Add(Square(0, 0, 1));
            lines.Attributes.Add("Spur", "A");
            LGeoMultiPoint points = new LGeoMultiPoint();
            points.Coordinates.Add(10.0, 50.0);
            LGeoObjectCollection objects = new LGeoObjectCollection();
            objects.Add(lines);
            // A single LGeoPoint sits between the two multi-objects, and OfType must still find
            // each kind once.
            objects.Add(new LGeoPoint(10.5, 50.5));
            objects.Add(points);

            LGeoObjectCollection read = RoundTrip(objects);

            Assert.Equal("A", read.ObjectList.OfType<LGeoMultiLine>().Single().Attributes.Cast<LGeoAttribute>().Single().ValueString);
            Assert.Equal(10.5, read.ObjectList.OfType<LGeoPoint>().Single().X);
            Assert.Equal(1, read.ObjectList.OfType<LGeoMultiPoint>().Single().Coordinates.Count);
        }

        [Fact]
        public void BufferLineCoversFirstSegment()
        {
            LGeoMultiPolygon buffer = new LGeoMultiPolygon();
            LGeoCoordinateVector line = new LGeoCoordinateVector();
            line.Add(10.0, 50.0);
            line.Add(10.001, 50.0);

            // Buffers a short eastward segment by 10.0 on its left side; the checks expect one
            // polygon whose x-extent matches the segment's ends to six decimals.
            LGeoBerechnungen.BufferLine(ref buffer, line, 10.0, LGeoExtensions.LGeoBufferDirection.bufferLeft);

            Assert.Equal(1, buffer.Polygons.Count);
            Assert.Equal(10.0, buffer.Polygons.BoundBox.MinX, 6);
            Assert.Equal(10.001, buffer.Polygons.BoundBox.MaxX, 6);
        }

        [Fact]
        public void PolygonCollectionBoxCoversPolygonsAddedAsCoordinateArrays()
        {
            LGeoPolygonCollection polygons = new LGeoPolygonCollection();
            polygons.Add(new[] { new LGeoCoordinate(10, 50), new LGeoCoordinate(11, 50), new LGeoCoordinate(11, 51) });
            // The second array is flagged as a hole, yet the box still spans both triangles: from
            // (10,50) to (13,53).
            polygons.Add(new[] { new LGeoCoordinate(12, 52), new LGeoCoordinate(13, 52), new LGeoCoordinate(13, 53) }, true);

            Assert.Equal(new[] { 10.0, 50.0, 13.0, 53.0 }, new[] { polygons.BoundBox.MinX, polygons.BoundBox.MinY, polygons.BoundBox.MaxX, polygons.BoundBox.MaxY });
        }

        /// <summary>
        /// Copies TestStore's square with the orientation flag false, which gives the
        /// counter-clockwise ring, point by point into an LGeoCoordinateVector.
        /// </summary>
        private static LGeoCoordinateVector Square(double x, double y, double size)
        {
            LGeoCoordinateVector square = new LGeoCoordinateVector();
            foreach (Peltator.Api.Math.GeoPoint p in TestStore.Square(x, y, size, false))
                square.Add(p.X, p.Y);
            return square;
        }

        private static LGeoObjectCollection RoundTrip(LGeoObjectCollection objects)
        {
            // GetTempFileName creates an empty file on disk, which the serializer then writes into
            // through its own connection.
            string file = Path.GetTempFileName();
            LGeoSQLiteSerializer.SerializeObjects(new SQLiteConnection("Data Source=" + file), objects);
            LGeoObjectCollection read = new LGeoObjectCollection();
            // Reads into a fresh collection over a second connection to the same path, so the
            // result comes only from the file and not from the objects that were written.
            LGeoSQLiteSerializer.DeSerializeObjects(new SQLiteConnection("Data Source=" + file), ref read);
            File.Delete(file);
            return read;
        }
    }
}

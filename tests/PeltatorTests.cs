using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Peltator.Api.Files.DBase;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;
using Peltator.Geo.GeoImport;
using Xunit;

namespace navGuide.Tests
{
    public class PeltatorTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("PeltatorTests_");

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static readonly GeoPoint[] Aussen = { new GeoPoint(0, 0), new GeoPoint(0, 10), new GeoPoint(10, 10), new GeoPoint(10, 0), new GeoPoint(0, 0) };
        private static readonly GeoPoint[] Loch = { new GeoPoint(2, 2), new GeoPoint(4, 2), new GeoPoint(4, 4), new GeoPoint(2, 4), new GeoPoint(2, 2) };

        [Fact]
        public void ShapefileWriterPolygonWithHoleIsReadBackByShapefileReader()
        {
            string name = Path.Combine(m_Dir, "schlag");
            ShapefileWriter writer = new ShapefileWriter();
            writer.Create(name, ShapeType.Polygon);
            writer.CreateObject();
            foreach (GeoPoint p in Aussen) writer.AddPoint(p.X, p.Y);
            writer.StartNewPart();
            foreach (GeoPoint p in Loch) writer.AddPoint(p.X, p.Y);
            writer.FinishObject();
            writer.Finish();

            ShapefileReader reader = new ShapefileReader();
            Assert.True(reader.Open(name + ".shp"));
            Assert.Equal(ShapeType.Polygon, reader.GetShapeType());
            Assert.True(reader.MoveToFirstObject());
            Assert.Equal(2, reader.GetObjectNumParts);
            GeoPoint[][] parts = new GeoPoint[2][];
            for (int i = 0; i < 2; i++)
            {
                parts[i] = new GeoPoint[reader.GetObjectPointsInPart(i)];
                reader.ReadPointsOfPart(i, parts[i], parts[i].Length);
            }
            Assert.False(reader.MoveToNextObject());
            reader.Close();

            Assert.Equal(Aussen, parts[0]);
            Assert.Equal(Loch, parts[1]);
        }

        [Fact]
        public void ShapefileWriterPointsAreReadBackByShapefileReader()
        {
            string name = Path.Combine(m_Dir, "hindernis");
            GeoPoint[] points = { new GeoPoint(11.5, 48.1), new GeoPoint(-3.25, 52.75), new GeoPoint(7, 50) };
            ShapefileWriter writer = new ShapefileWriter();
            writer.Create(name, ShapeType.Point);
            foreach (GeoPoint p in points)
            {
                writer.CreateObject();
                writer.AddPoint(p.X, p.Y);
                writer.FinishObject();
            }
            writer.Finish();

            ShapefileReader reader = new ShapefileReader();
            Assert.True(reader.Open(name + ".shp"));
            Assert.Equal(ShapeType.Point, reader.GetShapeType());
            Assert.Equal(-3.25, reader.GetBoundbox.MinX);
            Assert.Equal(52.75, reader.GetBoundbox.MaxY);
            var read = new List<GeoPoint>();
            Assert.True(reader.MoveToFirstObject());
            do
            {
                read.Add(reader.ReadPoint());
            }
            while (reader.MoveToNextObject());
            reader.Close();

            Assert.Equal(points, read);
        }

        [Fact]
        public void DBaseReaderReadsEachFieldType()
        {
            string file = Path.Combine(m_Dir, "attribute.dbf");
            File.WriteAllBytes(file, Dbf(
                new[] { "NAME,C,10,0", "ANZAHL,N,5,0", "MENGE,N,8,2", "FAKTOR,F,10,3", "DATUM,D,8,0", "AKTIV,L,1,0" },
                new[] { "Feld A    ", "   42", "  125.50", "    -0.125", "20200517", "T" },
                new[] { "Feld B    ", "    7", "    3.00", "     2.000", "19991231", "F" }));

            DBaseReader reader = new DBaseReader();
            Assert.True(reader.Open(file));
            Assert.True(reader.IsOpen);
            Assert.Equal(new[] { "NAME", "ANZAHL", "MENGE", "FAKTOR", "DATUM", "AKTIV" }, reader.Fields.Select(f => f.FieldName));
            Assert.Equal(new[] { DBaseDataType.Character, DBaseDataType.Numerical, DBaseDataType.Numerical, DBaseDataType.Float, DBaseDataType.Date, DBaseDataType.Logical },
                reader.Fields.Select(f => f.DataType).ToArray());
            Assert.Equal(2, reader.Fields[2].Decimal);

            Assert.True(reader.MoveToFirstRecord());
            Assert.Equal("Feld A", reader.ReadFieldAsString("name"));
            Assert.Equal(42, reader.ReadFieldAsInt(1));
            Assert.Equal(125.5, reader.ReadFieldAsDouble(2));
            Assert.Equal(-0.125, reader.ReadFieldAsDouble(3));
            Assert.Equal(new DateTime(2020, 5, 17), reader.ReadFieldAsDate(4));
            Assert.Equal("T", reader.ReadFieldAsString(5));

            Assert.True(reader.MoveToNextRecord());
            Assert.Equal("Feld B", reader.ReadFieldAsString(0));
            Assert.Equal(new DateTime(1999, 12, 31), reader.ReadFieldAsDate(4));
            Assert.False(reader.MoveToNextRecord());
            ((IDisposable)reader).Dispose();
            Assert.False(reader.IsOpen);
        }

        /// <summary>
        /// Builds a dBase III file: fields as "NAME,TYPE,LENGTH,DECIMALS", records as field texts.
        /// </summary>
        internal static byte[] Dbf(string[] fields, params string[][] records)
        {
            int recordLength = 1 + fields.Sum(f => int.Parse(f.Split(',')[2]));
            int headerLength = 32 + 32 * fields.Length + 1;
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)0x03);
            w.Write(new byte[] { 124, 1, 1 });
            w.Write(records.Length);
            w.Write((ushort)headerLength);
            w.Write((ushort)recordLength);
            w.Write(new byte[20]);
            foreach (string[] f in fields.Select(f => f.Split(',')))
            {
                byte[] descriptor = new byte[32];
                Encoding.ASCII.GetBytes(f[0]).CopyTo(descriptor, 0);
                descriptor[11] = (byte)f[1][0];
                descriptor[16] = byte.Parse(f[2]);
                descriptor[17] = byte.Parse(f[3]);
                w.Write(descriptor);
            }
            w.Write((byte)0x0D);
            foreach (string[] record in records)
            {
                w.Write((byte)' ');
                w.Write(Encoding.ASCII.GetBytes(string.Concat(record)));
            }
            w.Write((byte)0x1A);
            return ms.ToArray();
        }

        [Fact]
        public void GeoBerechnungenGivesAreaAndOrientationOfAKnownPolygon()
        {
            // 0.01 degrees square at 50 degrees north: 1111.9 m north-south (earth radius
            // a^2/sqrt(a^2 cos^2 + b^2 sin^2) at 50 degrees) times 714.7 m east-west.
            GeoPoint[] uhrzeigersinn = { new GeoPoint(10, 50), new GeoPoint(10, 50.01), new GeoPoint(10.01, 50.01), new GeoPoint(10.01, 50), new GeoPoint(10, 50) };
            GeoPoint[] gegenUhrzeigersinn = Enumerable.Reverse(uhrzeigersinn).ToArray();
            double radius = 6378137.0 * 6378137.0 / Math.Sqrt(Math.Pow(6378137.0 * Math.Cos(50.005 * Math.PI / 180), 2) + Math.Pow(6356752.31425 * Math.Sin(50.005 * Math.PI / 180), 2));
            double erwartet = (radius * 0.01 * Math.PI / 180) * (radius * Math.Cos(50.005 * Math.PI / 180) * 0.01 * Math.PI / 180);

            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(uhrzeigersinn, 5), erwartet * 0.001);
            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(gegenUhrzeigersinn, 5), erwartet * 0.001);

            GeoBerechnungen.PolygonOrientation orientation;
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(uhrzeigersinn, 5, new GeoBoundbox(uhrzeigersinn), out orientation));
            Assert.Equal(GeoBerechnungen.PolygonOrientation.clockwise, orientation);
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(gegenUhrzeigersinn, 5, new GeoBoundbox(gegenUhrzeigersinn), out orientation));
            Assert.Equal(GeoBerechnungen.PolygonOrientation.counterclock, orientation);
        }

        [Fact]
        public void SharpMapUtilDrawsPolygonAndMapsPixelToWorld()
        {
            PictureBox box = new PictureBox { Width = 200, Height = 100 };
            SharpMapUtil util = new SharpMapUtil(box);
            util.AddVektorLayer("Schlag", Aussen.Select(p => new SharpMap.Geometries.Point(p.X, p.Y)).ToList(), GeoTypeEnum.Polygon);

            // Twice the box size: the 10 x 10 square with 5% margin fills 190 of the 200 pixels in height.
            Bitmap bild = (Bitmap)util.GetMap(400, 200, true, false);
            Assert.Equal(new Size(400, 200), bild.Size);
            Color innen = bild.GetPixel(200, 100);
            Assert.True(innen.G > innen.R && innen.G > innen.B, innen.ToString());
            Assert.Equal(Color.White.ToArgb(), bild.GetPixel(20, 100).ToArgb());

            // The box keeps its own view: 21 world units across 200 pixels around (5, 5).
            double x = 0, y = 0;
            Assert.True(util.GetGeoCoordinates(new System.Drawing.Point(0, 0), ref x, ref y));
            Assert.Equal(-5.5, x, 6);
            Assert.Equal(10.25, y, 6);
        }
    }
}

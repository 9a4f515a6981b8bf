// Stand-in (replacement) for SharpMap 0.9: SharpMap.Converters.WellKnownBinary, writing and reading
// two-dimensional OGC Well-Known Binary (written little-endian; both byte orders are read).
using System;
using System.Collections.Generic;
using System.IO;
using SharpMap.Geometries;

namespace SharpMap.Converters.WellKnownBinary
{
    internal enum WKBGeometryType : uint
    {
        wkbPoint = 1,
        wkbLineString = 2,
        wkbPolygon = 3,
        wkbMultiPoint = 4,
        wkbMultiLineString = 5,
        wkbMultiPolygon = 6
    }

    public static class GeometryToWKB
    {
        /// <summary>
        /// The geometry as little-endian (NDR) WKB.
        /// </summary>
        public static byte[] Write(Geometry g)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                WriteGeometry(g, bw);
                bw.Flush();
                return ms.ToArray();
            }
        }

        private static void WriteGeometry(Geometry g, BinaryWriter bw)
        {
            // BinaryWriter writes little-endian, the byte order flag 1 (NDR).
            bw.Write((byte)1);
            if (g is Point)
            {
                bw.Write((uint)WKBGeometryType.wkbPoint);
                WritePoint((Point)g, bw);
            }
            else if (g is Polygon)
            {
                bw.Write((uint)WKBGeometryType.wkbPolygon);
                WritePolygon((Polygon)g, bw);
            }
            else if (g is LineString)
            {
                bw.Write((uint)WKBGeometryType.wkbLineString);
                WritePoints(((LineString)g).Vertices, bw);
            }
            else if (g is MultiPoint)
            {
                bw.Write((uint)WKBGeometryType.wkbMultiPoint);
                WriteParts(((MultiPoint)g).Points, bw);
            }
            else if (g is MultiLineString)
            {
                bw.Write((uint)WKBGeometryType.wkbMultiLineString);
                WriteParts(((MultiLineString)g).LineStrings, bw);
            }
            else if (g is MultiPolygon)
            {
                bw.Write((uint)WKBGeometryType.wkbMultiPolygon);
                WriteParts(((MultiPolygon)g).Polygons, bw);
            }
            else
                throw new ArgumentException("Geometry type not supported: " + (g == null ? "null" : g.GetType().Name));
        }

        private static void WritePoint(Point p, BinaryWriter bw)
        {
            bw.Write(p.X);
            bw.Write(p.Y);
        }

        private static void WritePoints(List<Point> points, BinaryWriter bw)
        {
            bw.Write((uint)points.Count);
            foreach (Point p in points)
                WritePoint(p, bw);
        }

        private static void WritePolygon(Polygon poly, BinaryWriter bw)
        {
            int interior = poly.InteriorRings == null ? 0 : poly.InteriorRings.Count;
            bw.Write((uint)(1 + interior));
            WritePoints(poly.ExteriorRing.Vertices, bw);
            for (int i = 0; i < interior; i++)
                WritePoints(poly.InteriorRings[i].Vertices, bw);
        }

        private static void WriteParts<T>(List<T> parts, BinaryWriter bw) where T : Geometry
        {
            bw.Write((uint)parts.Count);
            foreach (T part in parts)
                WriteGeometry(part, bw);
        }
    }

    public static class GeometryFromWKB
    {
        /// <summary>
        /// Reads a geometry from WKB in either byte order.
        /// </summary>
        public static Geometry Parse(byte[] bytes)
        {
            int pos = 0;
            return ReadGeometry(bytes, ref pos);
        }

        private static Geometry ReadGeometry(byte[] b, ref int pos)
        {
            bool littleEndian = b[pos++] == 1;
            WKBGeometryType type = (WKBGeometryType)ReadUInt32(b, ref pos, littleEndian);
            switch (type)
            {
                case WKBGeometryType.wkbPoint:
                    return ReadPoint(b, ref pos, littleEndian);
                case WKBGeometryType.wkbLineString:
                    return new LineString(ReadPoints(b, ref pos, littleEndian));
                case WKBGeometryType.wkbPolygon:
                    return ReadPolygon(b, ref pos, littleEndian);
                case WKBGeometryType.wkbMultiPoint:
                    MultiPoint mp = new MultiPoint();
                    for (uint n = ReadUInt32(b, ref pos, littleEndian), i = 0; i < n; i++)
                        mp.Points.Add((Point)ReadGeometry(b, ref pos));
                    return mp;
                case WKBGeometryType.wkbMultiLineString:
                    MultiLineString ml = new MultiLineString();
                    for (uint n = ReadUInt32(b, ref pos, littleEndian), i = 0; i < n; i++)
                        ml.LineStrings.Add((LineString)ReadGeometry(b, ref pos));
                    return ml;
                case WKBGeometryType.wkbMultiPolygon:
                    MultiPolygon mpoly = new MultiPolygon();
                    for (uint n = ReadUInt32(b, ref pos, littleEndian), i = 0; i < n; i++)
                        mpoly.Polygons.Add((Polygon)ReadGeometry(b, ref pos));
                    return mpoly;
                default:
                    throw new ArgumentException("WKB geometry type not supported: " + (uint)type);
            }
        }

        private static Polygon ReadPolygon(byte[] b, ref int pos, bool littleEndian)
        {
            uint rings = ReadUInt32(b, ref pos, littleEndian);
            LinearRing exterior = new LinearRing(rings > 0 ? ReadPoints(b, ref pos, littleEndian) : new List<Point>());
            List<LinearRing> interior = new List<LinearRing>();
            for (uint i = 1; i < rings; i++)
                interior.Add(new LinearRing(ReadPoints(b, ref pos, littleEndian)));
            return new Polygon(exterior, interior);
        }

        private static List<Point> ReadPoints(byte[] b, ref int pos, bool littleEndian)
        {
            uint n = ReadUInt32(b, ref pos, littleEndian);
            List<Point> points = new List<Point>((int)n);
            for (uint i = 0; i < n; i++)
                points.Add(ReadPoint(b, ref pos, littleEndian));
            return points;
        }

        private static Point ReadPoint(byte[] b, ref int pos, bool littleEndian)
        {
            double x = ReadDouble(b, ref pos, littleEndian);
            double y = ReadDouble(b, ref pos, littleEndian);
            return new Point(x, y);
        }

        private static byte[] Take(byte[] b, ref int pos, int count, bool littleEndian)
        {
            byte[] part = new byte[count];
            Array.Copy(b, pos, part, 0, count);
            pos += count;
            if (littleEndian != BitConverter.IsLittleEndian)
                Array.Reverse(part);
            return part;
        }

        private static uint ReadUInt32(byte[] b, ref int pos, bool littleEndian)
        {
            return BitConverter.ToUInt32(Take(b, ref pos, 4, littleEndian), 0);
        }

        private static double ReadDouble(byte[] b, ref int pos, bool littleEndian)
        {
            return BitConverter.ToDouble(Take(b, ref pos, 8, littleEndian), 0);
        }
    }
}

// Stand-in (replacement) for SharpMap 0.9: SharpMap.Converters.WellKnownBinary, writing
// two-dimensional OGC Well-Known Binary (little-endian).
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

        /// <summary>
        /// A GeometryCollection falls through to the ArgumentException below, whereas SharpMap
        /// writes geometry collections too.
        /// </summary>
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
}

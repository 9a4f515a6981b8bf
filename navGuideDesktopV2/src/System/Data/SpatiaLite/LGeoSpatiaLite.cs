using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peltator.Api.LGeo;
using System.Globalization;

namespace System.Data.SpatiaLite
{
    /// <summary>
    /// Converts LGeo geometries to and from WKB and WKT. Every writer emits little-endian byte
    /// order, and every reader honours the byte-order flag it finds in the buffer.
    /// </summary>
    public static class LGeoSpatiaLite
    {
        #region enum Union

        /// <summary>
        /// Auflistung aller Geometrischen Typen die durch das OpenGIS Simple Geometry Modell
        /// abgedeckt werden. Die Werte (id) sind Hardcodiert laut Standard.
        /// </summary>
        private enum GeometryType
        {
            Point = 1,               // Geometrie vom Typ Point
            LineString = 2,          // Geometrie vom Typ LineString
            Polygon = 3,             // Geometrie vom Typ Polygon
            MultiPoint = 4,          // Geometrie vom Typ MultiPoint
            MultiLineString = 5,     // Geometrie vom Typ MultiLineString
            MultiPolygon = 6,        // Geometrie vom Typ MultiPolygon
            GeometryCollection = 7   // Geometrie vom Typ GeometryCollection
        }

        private enum ByteOrder
        {
            bigEndian = 0,
            littleEndian = 1,
        }

        #endregion

        /// <summary>
        /// Erzeugt einen Byte Vektor für eine Koordinate im Well-Known-Binary Format
        /// </summary>
        /// <param name="X">X Anteil</param>
        /// <param name="Y">Y Anteil</param>
        /// <returns>Koordinate im WKB Format</returns>
        private static byte[] PointToBuffer(double X, double Y)
        {
            // Layout is 8 bytes X then 8 bytes Y. BitConverter uses the machine byte order, so
            // this matches the little-endian flag the callers write only on little-endian
            // hardware.
            byte[] wkb = new byte[16];
            Array.Copy(BitConverter.GetBytes(X), 0, wkb, 0, 8);
            Array.Copy(BitConverter.GetBytes(Y), 0, wkb, 8, 8);
            return wkb;
        }

        /// <summary>
        /// Erzeugt einen Byte Vektor einer LinearRing ohne Information über Byteorder
        /// bzw. Geometrischen Typ
        /// </summary>
        /// <param name="points">Koordinaten Array</param>
        /// <returns>LinearRing im WKB Format</returns>
        private static byte[] LinearRingToBuffer(LGeoPoint[] points)
        {
            // The ring body is a 4-byte point count followed by 16 bytes per point, with no byte
            // order or type. For example, 5 points take 4 + 80 = 84 bytes.
            byte[] wkb = new byte[4 + 16 * points.Length];
            int index = 0;
            // Anzahl der Koordinaten im LinearRing
            Array.Copy(BitConverter.GetBytes((UInt32)points.Length), 0, wkb, index, 4);
            index += 4;

            // Koordinaten in den Buffer packen
            foreach (LGeoPoint point in points)
            {
                Array.Copy(PointToBuffer(point.X, point.Y), 0, wkb, index, 16);
                index += 16;
            }

            return wkb;
        }

        /// <summary>
        /// This overload has the same layout as the array overload, with the length taken from the
        /// Coordinates count.
        /// </summary>
        private static byte[] LinearRingToBuffer(LGeoMultiPoint points)
        {
            byte[] wkb = new byte[4 + 16 * points.Coordinates.Count];
            int index = 0;
            // Anzahl der Koordinaten im LinearRing
            Array.Copy(BitConverter.GetBytes((UInt32)points.Coordinates.Count), 0, wkb, index, 4);
            index += 4;

            // Koordinaten in den Buffer packen
            foreach (LGeoCoordinate point in points)
            {
                Array.Copy(PointToBuffer(point.X, point.Y), 0, wkb, index, 16);
                index += 16;
            }

            return wkb;
        }

        private static byte[] LinearRingToBuffer(LGeoCoordinate[] coords)
        {
            byte[] wkb = new byte[4 + 16 * coords.Length];
            int index = 0;
            // Anzahl der Koordinaten im LinearRing
            Array.Copy(BitConverter.GetBytes((UInt32)coords.Length), 0, wkb, index, 4);
            index += 4;

            // Koordinaten in den Buffer packen
            foreach (LGeoCoordinate point in coords)
            {
                Array.Copy(PointToBuffer(point.X, point.Y), 0, wkb, index, 16);
                index += 16;
            }

            return wkb;
        }

        /// <summary>
        /// Erzeugt einen Byte Vektor einer LinearRing ohne Information über Byteorder
        /// bzw. Geometrischen Typ
        /// </summary>
        /// <param name="coords">Koordinaten Vektor</param>
        /// <returns>LinearRing im WKB Format</returns>
        private static byte[] LinearRingToBuffer(LGeoCoordinateVector coords)
        {
            byte[] wkb = new byte[4 + 16 * coords.Count];
            int index = 0;
            // Anzahl der Koordinaten im LinearRing
            Array.Copy(BitConverter.GetBytes((UInt32)coords.Count), 0, wkb, index, 4);
            index += 4;

            // Koordinaten in den Buffer packen
            foreach (LGeoCoordinate point in coords)
            {
                Array.Copy(PointToBuffer(point.X, point.Y), 0, wkb, index, 16);
                index += 16;
            }

            return wkb;
        }

        /// <summary>
        /// Wandelt eine Punktkoordinate in eine Well-Known-Binary-Format (WKB) um.
        /// (In SpatiaLite öflicherweise BLOB Geometrie BLOB genannt)
        /// </summary>
        /// <param name="x">X-Koordinate des Punktes</param>
        /// <param name="y">Y-Koordinate des Punktes</param>
        /// <returns>Binäer Array mit den Geometrischen Informationen</returns>
        public static byte[] PointToWKB(double x, double y)
        {
            // The size is 1 byte order + 4 type + 16 coordinates = 21.
            byte[] wkb = new byte[21]; // Sizeof = 21 byte

            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typen  + Geometrie
            Array.Copy(BitConverter.GetBytes((UInt32)GeometryType.Point), 0, wkb, index, 4);
            index += 4;
            Array.Copy(PointToBuffer(x, y), 0, wkb, index, 16);
            index += 16;

            return wkb;
        }

        public static byte[] PointToWKB(LGeoPoint point)
        {
            return PointToWKB(point.X, point.Y);
        }

        public static byte[] PointToWKB(LGeoCoordinate coord)
        {
            return PointToWKB(coord.X, coord.Y);
        }


        /// <summary>
        /// Erzeugt einen Byte Vektor für einen MultiPoint im Well-Known-Binary Format
        /// </summary>
        /// <param name="point">MultiPoint</param>
        /// <returns>MultiPoint im WKB-Format</returns>
        public static byte[] MultiPointToWKB(LGeoMultiPoint point)
        {
            return MultiPointToWKB(point.Coordinates);
        }

        /// <summary>
        /// Erzeugt einen Byte Vektor für einen MultiPoint im Well-Known-Binary Format
        /// </summary>
        /// <param name="coords">Ein Koordinaten Vektor</param>
        /// <returns>MultiPoint im WKB-Format</returns>
        public static byte[] MultiPointToWKB(LGeoCoordinateVector coords)
        {
            // Each member point is written as a complete 21-byte point WKB with its own byte-order
            // flag and type. For example, 3 points take 9 + 63 = 72 bytes.
            byte[] wkb = new byte[9 + 21 * coords.Count];
            int index = 0;

            // Byteorder
            wkb[index] = (byte)ByteOrder.littleEndian;
            index += 1;

            // Typ: MultiPoint
            Array.Copy(BitConverter.GetBytes((int)GeometryType.MultiPoint), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Punkte
            Array.Copy(BitConverter.GetBytes(coords.Count), 0, wkb, index, 4);
            index += 4;

            foreach (LGeoCoordinate c in coords)
            {
                Array.Copy(PointToWKB(c), 0, wkb, index, 21);
                index += 21;
            }


            return wkb;
        }

        public static byte[] LineToWKB(LGeoLine line)
        {
            return LineToWKB(line.Coordinates);
        }

        public static byte[] LineToWKB(LGeoCoordinateVector coords)
        {
            // A LineString stores bare 16-byte coordinates, not nested points. For example, 4
            // points take 9 + 64 = 73 bytes.
            byte[] wkb = new byte[9 + 16 * coords.Count];
            int index = 0;

            // Byteorder
            wkb[index] = (byte)ByteOrder.littleEndian;
            index += 1;

            // Typ: LineString
            Array.Copy(BitConverter.GetBytes((int)GeometryType.LineString), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Punkte
            Array.Copy(BitConverter.GetBytes(coords.Count), 0, wkb, index, 4);
            index += 4;

            foreach (LGeoCoordinate c in coords)
            {
                Array.Copy(PointToBuffer(c.X, c.Y), 0, wkb, index, 16);
                index += 16;
            }

            return wkb;
        }

        /// <summary>
        /// Erzeugt einen Byte Vektor für einen Polygon im Well-Known-Binary Format
        /// </summary>
        /// <param name="polygon">Ein Polygon</param>
        /// <returns>Polygon im WKB-Format</returns>
        public static byte[] PolygonToWKB(LGeoPolygon polygon)
        {
            // A single ring is wrapped so that it goes through the ring-list writer and becomes a
            // one-ring Polygon.
            LGeoMultiPolygon multipolygon = new LGeoMultiPolygon();
            multipolygon.Polygons.Add(polygon);
            return PolygonToWKB(multipolygon);
        }

        /// <summary>
        /// Erzeugt einen Byte Vektor für einen Polygon im Well-Known-Binary Format
        /// </summary>
        /// <param name="coords">Ein Koordinaten Vektor</param>
        /// <returns>Polygon im WKB-Format</returns>
        public static byte[] PolygonToWKB(LGeoCoordinateVector coords)
        {
            // Polygone immer am ersten Punkt verschlissen
            if (coords[0].X == coords[coords.Count - 1].X && coords[0].Y == coords[coords.Count - 1].Y)
            {
                LGeoMultiPolygon mpoly = new LGeoMultiPolygon();
                LGeoPolygon lpoly = new LGeoPolygon(coords);
                mpoly.Polygons.Add(lpoly);
                return PolygonToWKB(mpoly);
            }
            else
            {
                throw new FormatException("Polygon ist nicht geschlossen, erster und letzter Punkt stimmen nicht überein");
            }

        }

        /// <summary>
        /// Erzeugt einen Byte Vektor für einen Polygon im Well-Known-Binary Format
        /// </summary>
        /// <param name="poly">Ein Polygon</param>
        /// <returns>Polygon im WKB-Format</returns>
        public static byte[] PolygonToWKB(List<LGeoPolygon> poly)
        {
            // Um den Buffer von Beginn an in richtiger Länge Anzulegen.
            int buflen = 9; // Byteorder + Geometry type + Count
            // Each ring adds a 4-byte count plus 16 bytes per point. This sum must match what
            // LinearRingToBuffer writes, or the later copy overruns the buffer.
            foreach (LGeoPolygon ring in poly)
                buflen += ring.Coordinates.Count * 16 + 4;

            // Buffer erstellen Buffergröße ist
            byte[] wkb = new byte[buflen];

            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typ
            Array.Copy(BitConverter.GetBytes((UInt32)GeometryType.Polygon), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Linring
            Array.Copy(BitConverter.GetBytes((UInt32)poly.Count), 0, wkb, index, 4);
            index += 4;

            foreach (LGeoPolygon ring in poly)
            {
                Array.Copy(LinearRingToBuffer(ring.Coordinates), 0, wkb, index, ring.Coordinates.Count * 16 + 4);
                index += ring.Coordinates.Count * 16 + 4;
            }


            return wkb;
        }


        /// <summary>
        /// Erzeugt einen Byte Vektor für einen Polygon im Well-Known-Binary Format
        /// </summary>
        /// <param name="poly">Ein Polygon</param>
        /// <returns>Polygon im WKB-Format</returns>
        public static byte[] PolygonToWKB(LGeoMultiPolygon poly)
        {
            // Um den Buffer von Beginn an in richtiger Länge Anzulegen.
            int buflen = 9; // Byteorder + Geometry type + Count
            // In this overload the LGeoMultiPolygon is treated as one polygon, and every
            // LGeoPolygon it holds is written as a ring.
            foreach (LGeoPolygon ring in poly)
                buflen += ring.Coordinates.Count * 16 + 4;

            // Buffer erstellen Buffergröße ist
            byte[] wkb = new byte[buflen];

            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typ
            Array.Copy(BitConverter.GetBytes((UInt32)GeometryType.Polygon), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Linring
            Array.Copy(BitConverter.GetBytes((UInt32)poly.Polygons.Count), 0, wkb, index, 4);
            index += 4;

            foreach (LGeoPolygon ring in poly)
            {
                Array.Copy(LinearRingToBuffer(ring.Coordinates), 0, wkb, index, ring.Coordinates.Count * 16 + 4);
                index += ring.Coordinates.Count * 16 + 4;
            }


            return wkb;
        }

        /// <summary>
        /// Each list entry becomes one nested Polygon WKB with its own 9-byte header, so the size
        /// is 9 + sum over entries of (9 + sum over rings of (4 + 16 * points)).
        /// </summary>
        public static byte[] MultiPolygonToWKB(List<LGeoMultiPolygon> multiPoly)
        {
            int datalen = 9; // Byteorder + Type + Count

            // Länge des Buffer bestimmen
            foreach (LGeoMultiPolygon polygon in multiPoly)
            {
                datalen += 9; // Byteorder + type + count
                foreach (LGeoPolygon ring in polygon)
                {
                    datalen += 4 + ring.Coordinates.Count * 16; // count + Koordinaten
                }
            }

            byte[] wkb = new byte[datalen];
            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typ
            Array.Copy(BitConverter.GetBytes((UInt32)GeometryType.MultiPolygon), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Polygone
            Array.Copy(BitConverter.GetBytes((UInt32)multiPoly.Count), 0, wkb, index, 4);
            index += 4;

            foreach (LGeoMultiPolygon polygon in multiPoly)
            {
                // The nested length is recomputed here so the copy takes exactly the bytes that
                // PolygonToWKB produced for this entry.
                int len = 9;
                foreach (LGeoPolygon ring in polygon)
                {
                    len += 4 + ring.Coordinates.Count * 16;
                }

                Array.Copy(PolygonToWKB(polygon), 0, wkb, index, len);
                index += len;
            }

            return wkb;

        }


        /// <summary>
        /// This writes a MultiPolygon with a count of 1 that holds the whole argument as one nested
        /// polygon. The outer header is 9 bytes and the inner header is another 9.
        /// </summary>
        public static byte[] MultiPolygonToWKB(LGeoMultiPolygon multiPoly)
        {
            int datalen = 9; // Byteorder + Type + Count
            datalen += 9; // Byteorder + type + count
            foreach (LGeoPolygon ring in multiPoly)
            {
                datalen += 4 + ring.Coordinates.Count * 16; // count + Koordinaten
            }

            byte[] wkb = new byte[datalen];
            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typ
            Array.Copy(BitConverter.GetBytes((UInt32)GeometryType.MultiPolygon), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Polygone
            Array.Copy(BitConverter.GetBytes((UInt32)1), 0, wkb, index, 4);
            index += 4;

            // The nested polygon is datalen - 9 bytes long, which is its own 9-byte header plus
            // the rings.
            Array.Copy(PolygonToWKB(multiPoly), 0, wkb, index, datalen - 9);


            return wkb;
        }

        /// <summary>
        /// Exactly one non-hole ring must be present. Holes add no other rule, and rings are
        /// written in list order, so the caller decides whether the exterior comes first.
        /// </summary>
        public static byte[] MultiPolygonToPolygonWKB(LGeoMultiPolygon polygon)
        {
            // Um den Buffer von Beginn an in richtiger Länge Anzulegen.
            int buflen = 9; // Byteorder + Geometry type
            int noOfExterior = 0;
            int noOfInterior = 0;
            foreach (LGeoPolygon ring in polygon)
            {
                buflen += 4 + ring.Coordinates.Count * 16;
                if (ring.IsHole)
                    noOfInterior++;
                else
                    noOfExterior++;
            }

            if (noOfExterior != 1)
                throw new ArgumentException("Wrong number of Exterior rings");

            // Buffer erstellen Buffergröße ist
            byte[] wkb = new byte[buflen];

            int index = 0;

            // Byte order
            wkb[index] = (byte)LGeoSpatiaLite.ByteOrder.littleEndian;
            index += 1;

            // Typ
            Array.Copy(BitConverter.GetBytes((int)GeometryType.Polygon), 0, wkb, index, 4);
            index += 4;

            // Anzahl der Linearringe
            Array.Copy(BitConverter.GetBytes(polygon.Polygons.Count), 0, wkb, index, 4);
            index += 4;

            // Jetzt den Linirrings
            foreach (LGeoPolygon ring in polygon)
            {
                int count = ring.Coordinates.Count;
                Array.Copy(BitConverter.GetBytes(count), 0, wkb, index, 4);
                index += 4;

                foreach (LGeoCoordinate c in ring.Coordinates)
                {
                    // X
                    Array.Copy(BitConverter.GetBytes(c.X), 0, wkb, index, 8);
                    index += 8;

                    // Y
                    Array.Copy(BitConverter.GetBytes(c.Y), 0, wkb, index, 8);
                    index += 8;
                }
            }

            return wkb;
        }

        /// <summary>
        /// Erstellt ein WKT-String aus 2D-Multipolygon
        /// </summary>
        /// <param name="multiPolyList">2D-Multipolygon</param>
        /// <returns>String im WKT-Format</returns>
        public static string MultiPolygonToWKT(List<LGeoMultiPolygon> multiPolyList)
        {
            StringBuilder wkt = new StringBuilder();

            // An empty list makes the trimming below remove the opening parenthesis, because no
            // trailing comma was appended.
            wkt.Append("MULTIPOLYGON(");
            // Iteration über alle polygone
            foreach (LGeoMultiPolygon polygon in multiPolyList)
            {
                wkt.Append(BuildPolygonWKT(polygon));
                wkt.Append(",");
            }
            // Letztes Komma löschen
            wkt.Length = wkt.Length - 1;
            wkt.Append(")");

            return wkt.ToString();
        }

        /// <summary>
        /// Each LGeoPolygon becomes one ring in parentheses, for example POLYGON((0 0,1 0,1 1,0
        /// 0)).
        /// </summary>
        public static string PolygonToWKT(LGeoMultiPolygon multiPoly)
        {
            StringBuilder wkt = new StringBuilder();
            wkt.Append("POLYGON(");

            foreach (LGeoPolygon ring in multiPoly.Polygons)
            {
                wkt.Append(BuildLinearRingToWKT(ring));
                wkt.Append(",");
            }

            wkt.Length = wkt.Length - 1;
            wkt.Append(")");
            return wkt.ToString();
        }

        private static string BuildPolygonWKT(LGeoMultiPolygon multiPoly)
        {
            StringBuilder wkt = new StringBuilder();
            // Beginn des Polygon
            wkt.Append("(");
            // Iteration über alle LinearRings
            foreach (LGeoPolygon ring in multiPoly.Polygons)
            {
                wkt.Append(BuildLinearRingToWKT(ring));
                wkt.Append(",");
            }
            // Letztes Komma löschen
            wkt.Length = wkt.Length - 1;
            wkt.Append(")");
            return wkt.ToString();
        }

        private static string BuildLinearRingToWKT(LGeoPolygon poly)
        {
            StringBuilder wkt = new StringBuilder();
            // Anfang der Polygoneintrag
            wkt.Append("(");
            // A fixed English culture makes the decimal separator a period, which keeps it
            // distinct from the comma that separates points. A culture with a comma separator
            // would produce WKT that cannot be parsed.
            CultureInfo info = CultureInfo.CreateSpecificCulture("en-EN");
            // Erstellung der Koorinatenliste für den LinearRing
            foreach (LGeoCoordinate coord in poly.Coordinates)
            {
                wkt.AppendFormat(info, "{0} {1},", coord.X, coord.Y);
            }

            // Letztes Komma löschen
            wkt.Length = wkt.Length - 1;
            wkt.Append(")");
            return wkt.ToString();
        }

        public static LGeoCoordinate GetCoordinateFromWKB(byte[] wkb, uint startIndex)
        {
            LGeoCoordinate coord = new LGeoCoordinate();

            // The byte at startIndex is the byte-order flag, and it is used for every read in this
            // geometry.
            uint index = startIndex + 1;
            GeometryType type = GetGeometryType(wkb, index, wkb[startIndex]);
            if (type != GeometryType.Point) throw new ArgumentException("Falscher Geometrischer Typ für eine Koordinate");
            index += 4;

            // Laut open spatial Standard werden Double mit IEEE-754 kodiert und 8 byte implementiert
            coord.X = ReadDouble(wkb, index, wkb[startIndex]);
            index += 8;

            // Laut open spatial Standard werden Double mit IEEE-754 kodiert und 8 byte implementiert
            coord.Y = ReadDouble(wkb, index, wkb[startIndex]);
            index += 8;

            return coord;
        }

        public static LGeoCoordinate GetCoordinateFromWKB(byte[] wkb)
        {
            return GetCoordinateFromWKB(wkb, 0);
        }

        /// <summary>
        /// This works the same way as GetCoordinateFromWKB but fills an LGeoPoint.
        /// </summary>
        public static LGeoPoint GetPointFromWKB(byte[] wkb, uint startIndex)
        {
            LGeoPoint point = new LGeoPoint();

            uint index = startIndex + 1;
            GeometryType type = GetGeometryType(wkb, index, wkb[startIndex]);
            if (type != GeometryType.Point) throw new ArgumentException("Falscher Geometrischer Typ für eine Koordinate");
            index += 4;

            // Laut open spatial Standard werden Double mit IEEE-754 kodiert und 8 byte implementiert
            point.X = ReadDouble(wkb, index, wkb[startIndex]);
            index += 8;

            // Laut open spatial Standard werden Double mit IEEE-754 kodiert und 8 byte implementiert
            point.Y = ReadDouble(wkb, index, wkb[startIndex]);
            index += 8;

            return point;
        }

        public static LGeoPoint GetPointFromWKB(byte[] wkb)
        {
            return GetPointFromWKB(wkb, 0);
        }

        public static LGeoCoordinateVector GetCoordinateVectorFromWKB(byte[] wkb)
        {
            LGeoCoordinateVector vec = new LGeoCoordinateVector();

            uint index = 0 + 1;

            // Prüfung ob Geometrietyp stimmt
            // Byteorder in wkb[0] steht
            GeometryType type = GetGeometryType(wkb, index, wkb[0]);
            if (type != GeometryType.LineString) throw new ArgumentException("Falscher Geometrischer Typ für einen KoordinatenVektor");
            index += 4;

            // Anzahl der Punkte
            uint count = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            // Punkte einlesen
            for (int i = 0; i < count; i++)
            {
                // The Y value lies 8 bytes after X in each 16-byte coordinate.
                vec.Add(ReadDouble(wkb, index, wkb[0]), ReadDouble(wkb, index + 8, wkb[0]));
                index += 16;
            }

            return vec;
        }

        public static LGeoLine GetLineFromWKB(byte[] wkb)
        {
            LGeoLine line = new LGeoLine();

            uint index = 1;

            // Prüfung ob Geometrietyp stimmt
            // Byteorder in wkb[0] steht
            GeometryType type = GetGeometryType(wkb, index, wkb[0]);
            if (type != GeometryType.LineString) throw new ArgumentException("Falscher Geometrischer Typ für einen Linie");
            index += 4;

            // Anzahl der Punkte
            uint count = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            // Punkte einlesen
            for (int i = 0; i < count; i++)
            {
                line.Coordinates.Add(ReadDouble(wkb, index, wkb[0]), ReadDouble(wkb, index + 8, wkb[0]));
                index += 16;
            }

            return line;
        }

        public static LGeoMultiPoint GetMultiPointFromWKB(byte[] wkb)
        {
            LGeoMultiPoint mp = new LGeoMultiPoint();
            // Coordinates is set explicitly here so that Add has a vector to fill.
            mp.Coordinates = new LGeoCoordinateVector();

            uint index = 1;

            // Prüfung ob GeometrieTyp stimmt
            // wkb[0] = Byteorder
            GeometryType type = GetGeometryType(wkb, index, wkb[0]);
            if (type != GeometryType.MultiPoint) throw new ArgumentException("Falscher Geometrischer Typ für eine Multipoint");
            index += 4;

            // Anzahl der Punkte
            uint count = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            // Punkte einlesen
            for (uint i = 0; i < count; i++)
            {
                // Every member is parsed as a full 21-byte point with its own byte-order flag, so
                // the step must stay 21.
                mp.Coordinates.Add(GetCoordinateFromWKB(wkb, index));
                index += 21;
            }

            return mp;
        }

        public static LGeoCoordinate[] GetCoordinateArrayFromWKB(byte[] wkb)
        {
            uint index = 1;

            // Prüfung ob GeometrieTyp stimmt
            // wkb[0] = Byteorder
            GeometryType type = GetGeometryType(wkb, index, wkb[0]);
            if (type != GeometryType.MultiPoint) throw new ArgumentException("Falscher Geometrischer Typ für eine Multipoint");
            index += 4;

            // Anzahl der Punkte
            uint count = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            // The array is sized from the count in the buffer. A wrong count produces a large
            // allocation or an out-of-range read.
            LGeoCoordinate[] coordinate = new LGeoCoordinate[count];

            // Punkte einlesen
            for (uint i = 0; i < count; i++)
            {
                coordinate[i] = GetCoordinateFromWKB(wkb, index);
                index += 21;
            }

            return coordinate;
        }

        public static LGeoMultiPolygon GetPolygonFromWKB(byte[] wkb, uint startIndex)
        {
            LGeoMultiPolygon poly = new LGeoMultiPolygon();
            uint index = startIndex + 1;

            // Prüfung ob GeometrieTyp stimmt
            // wkb[0] = Byteorder
            GeometryType type = GetGeometryType(wkb, index, wkb[startIndex]);
            if (type != GeometryType.Polygon) throw new ArgumentException("Falscher Geometrischer Typ für ein Polygon");
            index += 4;

            // Anzahl der Ringe
            uint polycount = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            for (uint p = 0; p < polycount; p++)
            {
                // Anzahl der Punkte laden
                uint count = ReadUInt32(wkb, index, wkb[0]);
                index += 4;

                // Alle Punkte laden
                LGeoCoordinateVector vec = new LGeoCoordinateVector();
                for (int i = 0; i < count; i++)
                {
                    vec.Add(ReadDouble(wkb, index, wkb[0]), ReadDouble(wkb, index + 8, wkb[0]));
                    index += 16;
                }

                // Polygon als Linearring muss geschlossen vorliegen
                if (vec[0].X == vec[vec.Count - 1].X && vec[0].Y == vec[vec.Count - 1].Y)
                {
                    poly.Polygons.Add(vec);
                }
                else
                {
                    throw new ArgumentException("Ring für Polygon ist nicht geschlossen");
                }
            }

            return poly;
        }

        public static LGeoMultiPolygon GetPolygonFromWKB(byte[] wkb)
        {
            return GetPolygonFromWKB(wkb, 0);
        }

        public static List<LGeoMultiPolygon> GetMultipolygonFromWKB(byte[] wkb)
        {
            List<LGeoMultiPolygon> multi = new List<LGeoMultiPolygon>();

            uint index = 1;

            // Prüfung ob GeometrieTyp stimmt
            // wkb[0] = Byteorder
            GeometryType type = GetGeometryType(wkb, index, wkb[0]);
            if (type != GeometryType.MultiPolygon) throw new ArgumentException("Falscher Geometrischer Typ für ein Multipolygon");
            index += 4;

            // Anzahl der Polygone
            uint count = ReadUInt32(wkb, index, wkb[0]);
            index += 4;

            for (int mp = 0; mp < count; mp++)
            {
                // Polygone einzeln laden
                LGeoMultiPolygon poly = GetPolygonFromWKB(wkb, index);
                // This advances past the nested polygon's 9-byte header, then past each ring's
                // 4-byte count plus 16 bytes per point, to reach the next polygon.
                index += 9;
                // Alle Eizelpunkte + Länge zum Index dazu rechnen für pers. Polygon
                foreach (LGeoPolygon ring in poly)
                {
                    index += (uint)(ring.Coordinates.Count * 16 + 4);
                }
                multi.Add(poly);
            }

            return multi;
        }

        #region private statische Methoden

        /// <summary>
        /// Einlesen eines UInt32 aus einem Buffer unter Beachtung der Byteorder
        /// </summary>
        /// <param name="buffer">Daten im WKB-Format</param>
        /// <param name="startIndex">Byte-Index ind der die zu lesenden Byte liegen</param>
        /// <param name="endian">Byteorder im Vektor</param>
        /// <returns>Gelesene Variablenwert</returns>
        private static uint ReadUInt32(byte[] buffer, uint startIndex, byte endian)
        {
            // Temp. Variable zum zwischen speichern des Rückgabewertes
            uint value = 0;
            // Prüfung ob Byteorder umgedreht werden muss
            if (endian == (byte)ByteOrder.bigEndian)
            {
                // Temp. Array das die zu behandelnden Bytes hält
                byte[] temp = new byte[4];
                // Reversing the bytes assumes the machine itself is little-endian.
                Array.Copy(buffer, startIndex, temp, 0, 4);
                // Bytearray umdrehen
                Array.Reverse(temp);
                // Konvertierung des Bytearray in einen UInt32
                value = BitConverter.ToUInt32(temp, 0);
            }
            else // Little-endian
            {
                // Konvertierung des Bytearray in einen UInt32
                value = BitConverter.ToUInt32(buffer, (int)startIndex);
            }

            return value;
        }

        /// <summary>
        /// Einlesen eines Double aus einem Buffer unter Beachtung der Byteorder
        /// </summary>
        /// <param name="buffer">Daten im WKB-Format</param>
        /// <param name="startIndex">Byte-Index ind der die zu lesenden Byte liegen</param>
        /// <param name="endian">Byteorder im Vektor</param>
        /// <returns>Gelesene Variablenwert</returns>
        private static double ReadDouble(byte[] buffer, uint startIndex, byte endian)
        {
            if (endian == (byte)ByteOrder.bigEndian)
            {
                // Temp. Array das die zu behandelnden Bytes hält
                byte[] temp = new byte[8];
                Array.Copy(buffer, startIndex, temp, 0, 8);
                // Bytearray umdrehen
                Array.Reverse(temp);
                // Konvertierung des Bytearray in einen Double
                return BitConverter.ToDouble(temp, 0);
            }
            else // Little-endian
            {
                // Konvertierung des Bytearray in einen Double
                return BitConverter.ToDouble(buffer, (int)startIndex);
            }
        }

        /// <summary>
        /// Ermittelt den Geometrischen Typ von einem gegeben WKB-Blocks.
        /// </summary>
        /// <param name="buffer">Binäre Darstellung im WKB-Format</param>
        /// <param name="startIndex">Start-Byte im Buffer</param>
        /// <param name="endian">Byte-Order im Block</param>
        /// <returns>Geometrischer Typ</returns>
        private static GeometryType GetGeometryType(byte[] buffer, uint startIndex, byte endian)
        {
            // Values outside 1 to 7 throw InvalidExpressionException, and the callers do not catch
            // it.
            switch (ReadUInt32(buffer, startIndex, endian))
            {
                case 1:
                    return GeometryType.Point;
                case 2:
                    return GeometryType.LineString;
                case 3:
                    return GeometryType.Polygon;
                case 4:
                    return GeometryType.MultiPoint;
                case 5:
                    return GeometryType.MultiLineString;
                case 6:
                    return GeometryType.MultiPolygon;
                case 7:
                    return GeometryType.GeometryCollection;
                default:
                    throw new InvalidExpressionException("Nicht registrierter Geometrischer Typ");
            }
        }

        #endregion
    }
}

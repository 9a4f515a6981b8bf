// Stand-in (replacement) for SharpMap 0.9: SharpMap.Converters.WellKnownText, reading OGC
// Well-Known Text (POINT, LINESTRING, POLYGON and their MULTI forms; Z/M ordinates are skipped).
using System;
using System.Collections.Generic;
using System.Globalization;
using SharpMap.Geometries;

namespace SharpMap.Converters.WellKnownText
{
    public static class GeometryFromWKT
    {
        /// <summary>
        /// Reads the geometry that the text describes.
        /// </summary>
        public static Geometry Parse(string wellKnownText)
        {
            WktTokens t = new WktTokens(wellKnownText);
            Geometry g = ReadGeometry(t);
            if (t.Peek() != null)
                throw new ArgumentException("Unexpected text after the geometry: " + t.Peek());
            return g;
        }

        private static Geometry ReadGeometry(WktTokens t)
        {
            string type = t.Next().ToUpperInvariant();
            string tag = t.Peek() == null ? null : t.Peek().ToUpperInvariant();
            if (tag == "Z" || tag == "M" || tag == "ZM")
                t.Next();
            bool empty = IsEmpty(t);
            switch (type)
            {
                case "POINT":
                    if (empty)
                        return new Point();
                    t.Expect("(");
                    Point p = ReadCoordinate(t);
                    t.Expect(")");
                    return p;
                case "LINESTRING":
                    return new LineString(empty ? new List<Point>() : ReadPoints(t));
                case "POLYGON":
                    return empty ? new Polygon(new LinearRing()) : ReadPolygon(t);
                case "MULTIPOINT":
                    MultiPoint mp = new MultiPoint();
                    if (!empty)
                        ReadList(t, () =>
                        {
                            // Both forms are written: MULTIPOINT(1 2, 3 4) and MULTIPOINT((1 2), (3 4)).
                            bool bracketed = t.Peek() == "(";
                            if (bracketed)
                                t.Next();
                            mp.Points.Add(ReadCoordinate(t));
                            if (bracketed)
                                t.Expect(")");
                        });
                    return mp;
                case "MULTILINESTRING":
                    MultiLineString ml = new MultiLineString();
                    if (!empty)
                        ReadList(t, () => ml.LineStrings.Add(new LineString(ReadPoints(t))));
                    return ml;
                case "MULTIPOLYGON":
                    MultiPolygon mpoly = new MultiPolygon();
                    if (!empty)
                        ReadList(t, () => mpoly.Polygons.Add(ReadPolygon(t)));
                    return mpoly;
                // GEOMETRYCOLLECTION also ends here with an ArgumentException, whereas SharpMap's
                // parser reads geometry collections.
                default:
                    throw new ArgumentException("WKT geometry type not supported: " + type);
            }
        }

        private static bool IsEmpty(WktTokens t)
        {
            if (t.Peek() != null && t.Peek().ToUpperInvariant() == "EMPTY")
            {
                t.Next();
                return true;
            }
            return false;
        }

        /// <summary>
        /// "(" item { "," item } ")"
        /// </summary>
        private static void ReadList(WktTokens t, Action readItem)
        {
            t.Expect("(");
            readItem();
            while (t.Peek() == ",")
            {
                t.Next();
                readItem();
            }
            t.Expect(")");
        }

        private static List<Point> ReadPoints(WktTokens t)
        {
            List<Point> points = new List<Point>();
            ReadList(t, () => points.Add(ReadCoordinate(t)));
            return points;
        }

        private static Polygon ReadPolygon(WktTokens t)
        {
            List<LinearRing> rings = new List<LinearRing>();
            ReadList(t, () => rings.Add(new LinearRing(ReadPoints(t))));
            LinearRing exterior = rings[0];
            rings.RemoveAt(0);
            return new Polygon(exterior, rings);
        }

        private static Point ReadCoordinate(WktTokens t)
        {
            double x = t.NextNumber();
            double y = t.NextNumber();
            // Further ordinates (Z, M) are read over.
            while (t.Peek() != null && t.Peek() != "," && t.Peek() != ")")
                t.NextNumber();
            return new Point(x, y);
        }

        /// <summary>
        /// Splits the text into words, numbers and the signs "(", ")" and ",".
        /// </summary>
        private class WktTokens
        {
            private readonly List<string> m_Tokens = new List<string>();
            private int m_Pos;

            public WktTokens(string text)
            {
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (char.IsWhiteSpace(c))
                        i++;
                    else if (c == '(' || c == ')' || c == ',')
                    {
                        m_Tokens.Add(c.ToString());
                        i++;
                    }
                    else
                    {
                        int start = i;
                        while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(' && text[i] != ')' && text[i] != ',')
                            i++;
                        m_Tokens.Add(text.Substring(start, i - start));
                    }
                }
            }

            public string Peek()
            {
                return m_Pos < m_Tokens.Count ? m_Tokens[m_Pos] : null;
            }

            public string Next()
            {
                if (m_Pos >= m_Tokens.Count)
                    throw new ArgumentException("Unexpected end of the WKT text");
                return m_Tokens[m_Pos++];
            }

            public void Expect(string token)
            {
                string found = Next();
                if (found != token)
                    throw new ArgumentException("Expected '" + token + "' in the WKT text, found '" + found + "'");
            }

            public double NextNumber()
            {
                return double.Parse(Next(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }
    }
}

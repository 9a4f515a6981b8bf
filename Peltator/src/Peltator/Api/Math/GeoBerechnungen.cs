namespace Peltator.Api.Math
{
    using System;

    /// <summary>
    /// Klasse, die (Geo-Berechnungen) zur Verfügung stellt.
    /// </summary>
    public sealed class GeoBerechnungen
    {
        #region Konstante Werte

        /// <summary>
        /// Umrechnungs-Wert von Grad in Radian.
        /// </summary>
        public const double dBogenmass = 0.017453292519943295;

        /// <summary>
        /// Umrechnungs-Wert von Radian in Grad.
        /// </summary>
        public const double dGradmass = 57.29577951308232;

        /// <summary>
        /// Umrechnungs-Wert von Fuss in Meter.
        /// </summary>
        public const double foot2meter = 0.3048;

        /// <summary>
        /// Umrechnungs-Wert von Acre in Quadrat-Meter.
        /// </summary>
        public const double acre2qmeter = 4047;

        /// <summary>
        /// äquatoriale Halbachse für das Erdellipsoiden-Modell von WGS
        /// </summary>
        public const double awgs = 6378137;

        /// <summary>
        /// polare Halbachse für das Erdellipsoiden-Modell von WGS
        /// </summary>
        public const double SemiMinorAxisWgs = 6356752.31425;

        /// <summary>
        /// Quadrat der äquatorialen Halbachse von WGS
        /// </summary>
        public const double awgsQ = 40680631590769;

        /// <summary>
        /// Quadrat der polaren Halbachse von WGS
        /// </summary>
        public const double SemiMinorAxisSquaredWgs = 40408299984722.73;

        /// <summary>
        /// Rechenwert für das Erdellipsoiden-Modell von WGS
        /// </summary>
        public const double EccentricitySquaredWgs = 0.006694379988634917;

        /// <summary>
        /// Quadrat der Exzentrizität des Besselellipsoiden
        /// </summary>
        public const double EccentricitySquaredBessel = 0.006674372230613842;

        /// <summary>
        /// äquatoriale Halbachse für das Erdellipsoiden-Modell von Bessel
        /// </summary>
        public const double abes = 6377397.155076049;

        /// <summary>
        /// polare Halbachse für das Erdellipsoiden-Modell von Bessel
        /// </summary>
        public const double bbes = 6356078.962897785;

        /// <summary>
        /// Quadrat der äquatorialen Halbachse von Bessel
        /// </summary>
        public const double abesQ = 40671194473572.086;

        /// <summary>
        /// Quadrat der polaren Halbachse von Bessel
        /// </summary>
        public const double bbesQ = 40399739782591.78;

        /// <summary>
        /// Differenz der Quadrate der Halbachsen von Bessel
        /// </summary>
        public const double abesQminusbbesQ = 271454690980.3047;

        /// <summary>
        /// Rechenwert für das Erdellipsoiden-Modell von Bessel
        /// </summary>
        public const double cbes = 111120.6196;

        /// <summary>
        /// Private constructor: the class only offers static members and constants.
        /// </summary>
        private GeoBerechnungen()
        {
        }
        #endregion

        /// <summary>
        /// Berechnung von Sinus und Cosinus für Winkel x.
        /// </summary>
        /// <param name="x">Winkel in Radian</param>
        /// <param name="s">Rückgabe für Sinus</param>
        /// <param name="c">Rückgabe für Cosinus</param>
        private static void fGeoSinCosBerechnen(double x, out double s, out double c)
        {
            s = Math.Sin(x);
            c = Math.Cos(x);
        }

        /// <summary>
        /// Winkel normieren auf Einheitskreis.
        /// </summary>
        /// <param name="winkel">Liegt der Winkel außerhalb des Intervales 0-360 Grad so wird er darauf normiert.</param>
        /// <returns>Der normierte Winkel. Fliesskomma-Ausführung.</returns>
        /// <remarks>
        /// Winkel-Aufbau:
        /// <para>0 Grad: oben</para>
        /// <para>90 Grad: rechts</para>
        /// <para>180 Grad: unten</para>
        /// <para>270 Grad: links</para>
        /// </remarks>
        public static double NormiereWinkel(double winkel)
        {
            // Input must be finite. NaN passes through both loops unchanged, and infinity never
            // leaves the first loop. Example: 725 becomes 5, and -30 becomes 330.
            while (winkel >= 360)
            {
                winkel -= 360;
            }

            while (winkel < 0)
            {
                winkel += 360;
            }

            return winkel;
        }

        /// <summary>
        /// Winkel normieren auf Einheitskreis.
        /// </summary>
        /// <param name="winkel">Liegt der Winkel außerhalb des Intervales 0-360 Grad so wird er darauf normiert.</param>
        /// <returns>Der normierte Winkel.</returns>
        /// <remarks>
        /// Winkel-Aufbau:
        /// <para>0 Grad: oben</para>
        /// <para>90 Grad: rechts</para>
        /// <para>180 Grad: unten</para>
        /// <para>270 Grad: links</para>
        /// </remarks>
        public static int NormiereWinkel(int winkel)
        {
            // Integer variant of the same wrap to [0, 360). Example: -390 becomes 330.
            while (winkel >= 360)
            {
                winkel -= 360;
            }

            while (winkel < 0)
            {
                winkel += 360;
            }

            return winkel;
        }

        /// <summary>
        /// Berechnung der Umlaufrichtung eines Polygons.
        /// </summary>
        /// <param name="polygonPoints">Eingabe der Punkte des Polygons.</param>
        /// <param name="objectBounds">Eingabe- Begrenzungsquader des Polygons.</param>
        /// <param name="destOrientation">Rückgabe der Umlaufrichtung im Falle von Erfolg.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle von Erfolg.</para>
        /// <para>false im Falle von Fehlerauswertung.</para></returns>
        public static bool GeoGetPolygonOrientation(GeoPoint[] polygonPoints, GeoBoundbox objectBounds, out GeoBerechnungen.PolygonOrientation destOrientation)
        {
            // Delegates to the array-only overload, which evaluates every point of the array.
            return GeoGetPolygonOrientation(polygonPoints, out destOrientation);
        }

        /// <summary>
        /// Berechnung der Umlaufrichtung eines Polygons.
        /// </summary>
        /// <param name="polygonPoints">Eingabe der Punkte des Polygons.</param>
        /// <param name="numPoints">Eingabe- Anzahl der Punkte des Polygons.</param>
        /// <param name="objectBounds">Eingabe- Begrenzungsquader des Polygons.</param>
        /// <param name="destOrientation">Rückgabe der Umlaufrichtung im Falle von Erfolg.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle von Erfolg.</para>
        /// <para>false im Falle von Fehlerauswertung.</para>
        /// </returns>
        public static bool GeoGetPolygonOrientation(GeoPoint[] polygonPoints, int numPoints, GeoBoundbox objectBounds, out GeoBerechnungen.PolygonOrientation destOrientation)
        {
            return GeoGetPolygonOrientation(polygonPoints, out destOrientation);
        }

        /// <summary>
        /// Berechnung der Orientation der Punkte eines Polygons.
        /// </summary>
        /// <param name="polygonPoints">Eingabe der Punkte des Polygons.</param>
        /// <param name="destOrientation">Rückgabe der Umlaufrichtung im Falle von Erfolg.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle von Erfolg.</para>
        /// <para>false im Falle von Fehlerauswertung.</para></returns>
        public static bool GeoGetPolygonOrientation(GeoPoint[] polygonPoints, out GeoBerechnungen.PolygonOrientation destOrientation)
        {
            // Defaults to clockwise so the out value is set on every path. When the ring
            // orientation is Unknown, false is returned and this default stays in place.
            destOrientation = PolygonOrientation.clockwise;
            RingOrientation ringResult = RecalculateLinearRingOrientation(polygonPoints);
            bool _switchVariableHasBeenDetermined = false;
            if (!_switchVariableHasBeenDetermined && ringResult == RingOrientation.Clockwise)
            {
                _switchVariableHasBeenDetermined = true;
                destOrientation = PolygonOrientation.clockwise;
                return true;
            }

            if (!_switchVariableHasBeenDetermined && ringResult == RingOrientation.CounterClockwise)
            {
                _switchVariableHasBeenDetermined = true;
                destOrientation = PolygonOrientation.counterclock;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the ring's turning direction from its leftmost vertex, falling back to the
        /// rightmost one. The input must be a closed ring of at least four points whose last point
        /// repeats the first; anything else throws ArgumentException. The result is cast from
        /// Math.Sign, so -1, 0 and 1 map directly onto Clockwise, Unknown and CounterClockwise.
        /// </summary>
        private static RingOrientation RecalculateLinearRingOrientation(GeoPoint[] points)
        {
            if (points.Length < 4)
            {
                throw new ArgumentException("Invalid LinearRing [AddSegments]");
            }

            if (points[0].X != points[points.Length - 1].X || points[0].Y != points[points.Length - 1].Y)
            {
                throw new ArgumentException("Invalid LinearRing [AddSegments]");
            }

            int minX = 0;
            int maxX = 0;
            for (int i = 1; i < points.Length; i++)
            {
                if (points[i].X < points[minX].X)
                {
                    minX = i;
                }

                if (points[i].X > points[maxX].X)
                {
                    maxX = i;
                }
            }

            // When the extreme vertex is index 0, its predecessor is taken from Length - 2 and its
            // successor from index 1. This skips the closing point, which duplicates index 0 and
            // would give a zero-length edge.
            GeoPoint p1, p2, p3;
            if (minX == 0)
            {
                p1 = points[points.Length - 2];
            }
            else
            {
                p1 = points[minX - 1];
            }

            p2 = points[minX];
            if (minX == points.Length - 1)
            {
                p3 = points[1];
            }
            else
            {
                p3 = points[minX + 1];
            }

            // Slope of the edge arriving at the extreme vertex. It is infinite for a vertical edge
            // and NaN when p1 equals p2 (0/0); both cases are settled by the Y order alone.
            double s = (p2.Y - p1.Y) / (p2.X - p1.X);
            RingOrientation d1;
            if (Double.IsInfinity(s) || Double.IsNaN(s))
            {
                d1 = (RingOrientation)Math.Sign(p1.Y - p2.Y);
            }
            else
            {
                // Extends the incoming edge to the X of the outgoing vertex. The sign of the gap
                // between that projected Y and p3.Y says on which side the ring turns. Example: p1
                // (1,0), p2 (0,1), p3 (1,2) gives s = -1 and projected y = 0; the sign of 0 - 2 is
                // -1, which is Clockwise.
                var cx = p3.X - p2.X;
                var y2 = p2.Y + s * cx;
                d1 = (RingOrientation)Math.Sign(y2 - p3.Y);
            }

            if (maxX == 0)
            {
                p1 = points[points.Length - 2];
            }
            else
            {
                p1 = points[maxX - 1];
            }

            p2 = points[maxX];
            if (maxX == points.Length - 1)
            {
                p3 = points[1];
            }
            else
            {
                p3 = points[maxX + 1];
            }

            // At the rightmost vertex the comparisons are mirrored (p3.Y - y2 and p2.Y - p1.Y),
            // because there the ring runs in the opposite X direction for the same turning sense.
            s = (p2.Y - p1.Y) / (p2.X - p1.X);
            RingOrientation d2;
            if (Double.IsInfinity(s) || Double.IsNaN(s))
            {
                d2 = (RingOrientation)Math.Sign(p2.Y - p1.Y);
            }
            else
            {
                var cx = p3.X - p2.X;
                var y2 = p2.Y + s * cx;
                d2 = (RingOrientation)Math.Sign(p3.Y - y2);
            }

            // The leftmost result wins unless its neighbours were collinear (sign 0). Only then is
            // the rightmost vertex used, and Unknown can still come back if both are flat.
            if (d1 == RingOrientation.Unknown)
            {
                return d2;
            }

            return d1;
        }

        /// <summary>
        /// Prüfung, ob ein Punkt in einem bestimmten Polygon liegt.
        /// </summary>
        /// <param name="polygonPoints">Eingabe der Punkte des Polygons.</param>
        /// <param name="numPoints">Eingabe- Anzahl der Punkte des Polygons.</param>
        /// <param name="point">Eingabe- der zu prüfende Punkt.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle von Erfolg.</para>
        /// <para>false im Falle von Misserfolg.</para></returns>
        public static bool GeoPointInPolygon(GeoPoint[] polygonPoints, int numPoints, GeoPoint point)
        {
            return GeoPointInPolygon(polygonPoints, numPoints, point.X, point.Y);
        }

        /// <summary>
        /// Prüfung, ob einer Punkt in einem bestimmten Polygon liegt.
        /// </summary>
        /// <param name="polygonPoints">Eingabe der Punkte des Polygons.</param>
        /// <param name="numPoints">Eingabe- Anzahl der Punkte des Polygons.</param>
        /// <param name="pointX">Eingabe- X-Koordinaten des Punktes.</param>
        /// <param name="pointY">Eingabe- Y-Koordinaten des Punktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle von Erfolg.</para>
        /// <para>false im Falle von Misserfolg.</para> </returns>
        public static bool GeoPointInPolygon(GeoPoint[] polygonPoints, int numPoints, double pointX, double pointY)
        {
            if (polygonPoints == null)
            {
                throw new ArgumentNullException("polygonPoints", "Es wurde null zurückgegeben.");
            }

            bool oddNumbers = false;
            int i = 0;
            // j starts at the last index, so the closing edge from numPoints - 1 back to 0 is
            // tested without a repeated first point. A repeated closing point only adds a
            // zero-length edge, which the half-open test skips. numPoints must not exceed the
            // array length. When it is 0 the loop does not run and the result is false.
            int j = numPoints - 1;
            while (i < numPoints)
            {
                // Half-open Y test (lower end inclusive, upper end exclusive). A ray through a
                // vertex is counted once, not twice. Horizontal edges never pass this test, so the
                // division below never has a zero denominator.
                if (((polygonPoints[i].Y <= pointY) && (pointY < polygonPoints[j].Y))
                    || ((polygonPoints[j].Y <= pointY) && (pointY < polygonPoints[i].Y)))
                {
                    // X where the edge crosses the horizontal line through the point. A crossing
                    // to the right of the point flips the even-odd state, which is a ray cast
                    // toward +X.
                    if (pointX < ((polygonPoints[j].X - polygonPoints[i].X) * (pointY - polygonPoints[i].Y) / (polygonPoints[j].Y - polygonPoints[i].Y) + polygonPoints[i].X))
                    {
                        oddNumbers = !oddNumbers;
                    }
                }

                j = i;
                i++;
            }

            return oddNumbers;
        }

        /// <summary>
        /// Berechnung der Entfernung zweier Punkte.
        /// </summary>
        /// <param name="latitude1">Geografische Breite des 1. Punktes im Bogenmaß.</param>
        /// <param name="longitude1">Geografische Länge des 1. Punktes im Bogenmaß.</param>
        /// <param name="latitude2">Geografische Breite des 2. Punktes im Bogenmaß.</param>
        /// <param name="longitude2">Geografische Länge des 2. Punktes im Bogenmaß.</param>
        /// <returns>Die Entfernung der beiden Punkte in Metern.</returns>
        public static double WgsDistanzPunkteBogenmass(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double distance, R, mittl_Breite, latsin1, latcos1;

            // Equal points return 0 before the trigonometry, where rounding could otherwise give
            // NaN or a tiny nonzero value.
            if (((latitude1 == latitude2) && (longitude2 == longitude1)))
            {
                return 0;
            }
            else
            {
                // Earth radius at the mean latitude: R = a^2 / sqrt(a^2 cos^2 + b^2 sin^2).
                // Example: at the equator R = a = 6378137 m; at a pole R = a^2 / b, about 6399594
                // m.
                mittl_Breite = (latitude1 + latitude2) / 2;
                R = awgsQ * (System.Math.Pow(System.Math.Cos(mittl_Breite), 2));
                R += SemiMinorAxisSquaredWgs * (System.Math.Pow(System.Math.Sin(mittl_Breite), 2));
                if (R == 0)
                {
                    return 0;
                }

                R = awgsQ / System.Math.Sqrt(R);
                latsin1 = System.Math.Sin(latitude1);
                latcos1 = System.Math.Cos(latitude1);
                double latsin2, latcos2;
                latsin2 = System.Math.Sin(latitude2);
                latcos2 = System.Math.Cos(latitude2);
                // Spherical law of cosines for the central angle between the points. The distance
                // is this angle times the radius R above.
                distance = (latsin1 * latsin2) + (latcos1 * latcos2 * System.Math.Cos(longitude1 - longitude2));
                distance = System.Math.Acos(distance);
                // For very close points rounding can push the acos argument just above 1, which
                // gives NaN. That case is reported as 0 metres.
                if (double.IsNaN(distance))
                {
                    return 0;
                }

                return distance * R;
            }
        }

        /// <summary>
        /// Berechnung der Entfernung zweier Punkte.
        /// </summary>
        /// <param name="latitude1">Geografische Breite des 1. Punktes.</param>
        /// <param name="longitude1">Geografische Länge des 1. Punktes.</param>
        /// <param name="latitude2">Geografische Breite des 2. Punktes.</param>
        /// <param name="longitude2">Geografische Länge des 2. Punktes.</param>
        /// <returns>Die Entfernung der beiden Punkte in Metern.</returns>
        public static double WgsDistanzPunkte(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            if (((latitude1 == latitude2) && (longitude2 == longitude1)))
            {
                return 0;
            }
            else
            {
                // Degree inputs are converted to radians here. The radian overload expects radians
                // directly.
                return WgsDistanzPunkteBogenmass(latitude1 * dBogenmass, longitude1 * dBogenmass, latitude2 * dBogenmass, longitude2 * dBogenmass);
            }
        }

        /// <summary>
        /// Berechnung des Abstandes eines Punktes von einer (Strecken)Linie.
        /// </summary>
        /// <param name="lineLatitude1">Geografische Breit eines Stützpunktes der Linie.</param>
        /// <param name="lineLongitude1">Geografische Länge eines Stützpunktes der Linie.</param>
        /// <param name="lineLatitude2">Geografische Breit eines Stützpunktes der Linie.</param>
        /// <param name="lineLongitude2">Geografische Länge eines Stützpunktes der Linie.</param>
        /// <param name="pointLatitude">Geografische Breit des Punktes.</param>
        /// <param name="pointLongitude">Geografische Länge des Punktes.</param>
        /// <returns>Der Abstand in Metern.</returns>
        public static double WgsAbstandPunktGerade(double lineLatitude1, double lineLongitude1, double lineLatitude2, double lineLongitude2, double pointLatitude, double pointLongitude)
        {
            double angle1;

            // A point on either line point is distance 0. This avoids dist1 = 0 in the denominator
            // below.
            if (((pointLatitude == lineLatitude1) && (pointLongitude == lineLongitude1)) || ((pointLatitude == lineLatitude2) && (pointLongitude == lineLongitude2)))
            {
                return 0;
            }
            else
            {
                double dist2 = WgsDistanzPunkte(lineLatitude2, lineLongitude2, pointLatitude, pointLongitude);
                double dist3 = WgsDistanzPunkte(lineLatitude1, lineLongitude1, lineLatitude2, lineLongitude2);
                double dist1 = WgsDistanzPunkte(pointLatitude, pointLongitude, lineLatitude1, lineLongitude1);

                // Law of cosines for the angle at the first line point. s is the cosine of the
                // angle between the line and the direction to the point, and dist1 * sin(angle) is
                // the perpendicular distance to the infinite great-circle line through both
                // points. Example: dist1 = 5, dist3 = 4, dist2 = 3 gives s = (9 - 16 - 25) / -40 =
                // 0.8, angle 36.87 degrees, distance 3.
                double s = (dist2 * dist2) - (dist3 * dist3) - (dist1 * dist1);
                s = s / (-2 * dist3 * dist1);
                angle1 = System.Math.Acos(s);

                return (dist1 * (System.Math.Sin(angle1)));
            }
        }

        /// <summary>
        /// Ermittelt den dichtesten Punkt auf Linie l12 zum Punkt P.
        /// </summary>
        /// <param name="lineLatitude1">Geografische Breite des 1. Stützpunktes der Linie.</param>
        /// <param name="lineLongitude1">Geografische Länge des 1. Stützpunktes der Linie.</param>
        /// <param name="lineLatitude2">Geografische Breite des 2. Stützpunktes der Linie.</param>
        /// <param name="lineLongitude2">Geografische  Länge des 2. Stützpunktes der Linie.</param>
        /// <param name="pointLatitude">Geografische Breite des zu prüfenden Punktes.</param>
        /// <param name="pointLongitude">Geografische Länge des zu prüfenden Punktes.</param>
        /// <param name="nearestPointOnStreetLatitude">Rückgabe der Geografische<para></para> Breite des dichtesten Punktes für den Fall ein neuer Punkt ist gebildet worden.</param>
        /// <param name="nearestPointOnStreetLongitude">Geografische Länge des dichtesten Punktes für den Fall ein neuer Punkt ist gebildet worden.</param>
        /// <returns>Der Abstand in Metern.</returns>
        public static double WgsAbstandPunktGerade(double lineLatitude1, double lineLongitude1, double lineLatitude2, double lineLongitude2, double pointLatitude, double pointLongitude, out double nearestPointOnStreetLatitude, out double nearestPointOnStreetLongitude)
        {
            double dist, angle1;
            double dist2 = WgsDistanzPunkte(lineLatitude2, lineLongitude2, pointLatitude, pointLongitude);
            double dist3 = WgsDistanzPunkte(lineLatitude1, lineLongitude1, lineLatitude2, lineLongitude2);
            double dist1 = WgsDistanzPunkte(pointLatitude, pointLongitude, lineLatitude1, lineLongitude1);

            double s = (dist2 * dist2) - (dist3 * dist3) - (dist1 * dist1);
            s = s / (-2 * dist3 * dist1);

            // The distance is 0 at a line point, but the foot point is still computed from s
            // below.
            if (((pointLatitude == lineLatitude1) && (pointLongitude == lineLongitude1)) || ((pointLatitude == lineLatitude2) && (pointLongitude == lineLongitude2)))
            {
                dist = 0;
                s = 1;
            }
            else
            {
                angle1 = System.Math.Acos(s);

                dist = dist1 * (System.Math.Sin(angle1));
            }

            // dist1 * cos(angle) is the length of the projection along the line. Dividing by the
            // line length gives the position of the foot: 0 at point 1 and 1 at point 2. It is
            // below 0 or above 1 when the foot lies beyond the ends. In the example above, 5 * 0.8
            // / 4 = 1.0, which is point 2.
            double auxDist = dist1 * s;
            double relativeDist = auxDist / dist3;

            // The foot point is interpolated linearly in degrees between the two line points, not
            // along the great circle.
            nearestPointOnStreetLatitude = lineLatitude1 + (relativeDist * (lineLatitude2 - lineLatitude1));
            nearestPointOnStreetLongitude = lineLongitude1 + (relativeDist * (lineLongitude2 - lineLongitude1));

            return dist;
        }

        /// <summary>
        /// Berechnung des Azimuth-Winkels zweier Punkte.
        /// </summary>
        /// <param name="latitude1">Geografische Breit des 1. Punktes.</param>
        /// <param name="longitude1">Geografische Länge des 1. Punktes.</param>
        /// <param name="latitude2">Geografische Breit des 2. Punktes.</param>
        /// <param name="longitude2">Geografische Länge des 2. Punktes.</param>
        /// <returns>Der Winkel.</returns>
        public static double WgsWinkelPunkte(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            var lat1 = GradToBogenmass(latitude1);
            var lat2 = GradToBogenmass(latitude2);
            var deltaLongitude = GradToBogenmass(longitude2 - longitude1);
            var subPart0 = Math.Sin(deltaLongitude) * Math.Cos(lat2);
            var subPart1 = Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(deltaLongitude);
            var subPart2 = Math.Cos(lat1) * Math.Sin(lat2) - subPart1;

            // Atan2 gives the initial great-circle bearing in (-180, 180] degrees, clockwise from
            // north.
            var result = Math.Atan2(subPart0, subPart2);

            // Adding 360 and taking % 360 maps the bearing to [0, 360). Example: -90 becomes 270.
            return (BogenmassToGrad(result) + 360.0) % 360.0;
        }

        /// <summary>
        /// Ermittlung einer Polygonfläche in qmeter.
        /// </summary>
        /// <param name="points">Eingabe der Punkte des Polygons.</param>
        /// <returns>Die Fläche des Polygons in qmeter.</returns>
        /// <remarks>Framework-Version.</remarks>
        public static double GradFlaecheBerechnen(GeoPoint[] points)
        {
            // Uses the whole array as the point count.
            return GradFlaecheBerechnen(points, Convert.ToUInt32(points.LongLength));
        }

        /// <summary>
        /// Ermittlung einer Polygonfläche in qmeter.
        /// </summary>
        /// <param name="points">Eingabe der Punkte des Polygons.</param>
        /// <param name="anzahlPunkte">Eingabe- Anzahl der Punkte des Polygons.</param>
        /// <returns>Die Fläche des Polygons in qmeter.</returns>
        public static double GradFlaecheBerechnen(GeoPoint[] points, uint anzahlPunkte)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points", "Übergebener Satz von Punkten ist null");
            }

            // Fewer than three points cannot enclose an area, so this throws instead of returning
            // 0.
            if (anzahlPunkte < 3)
            {
                throw new ArgumentException("Es gibt weniger Punkte, als zur Berechnung einer Polygonenfläche benötigt werden", "anzahlPunkte");
            }

            double dFlaeche = 0;

            // The bounding box covers only the first anzahlPunkte points, so the fan origin
            // matches the points actually summed.
            GeoBoundbox polyBounds = new GeoBoundbox();
            polyBounds.AddPoints(points, (int)anzahlPunkte);

            // Every triangle shares the bounding box's lower-left corner (MinX, MinY). All
            // vertices therefore lie at or northeast of it, and each elevation angle stays between
            // 0 and pi/2.
            GeoPoint domainZero = new GeoPoint(polyBounds.MinX, polyBounds.MinY);

            // Fan of signed triangles over every edge. Parts that lie outside the polygon cancel
            // by sign, which leaves the polygon area.
            for (uint i = 1; i < anzahlPunkte; i++)
            {
                dFlaeche += fDreiecksFlaecheBerechnen(points[i - 1], points[i], domainZero);
            }

            // Closing edge from the last point back to the first. If the input already repeats the
            // first point, this edge has zero length and adds nothing.
            dFlaeche += fDreiecksFlaecheBerechnen(points[anzahlPunkte - 1], points[0], domainZero);

            // The sign depends only on turning direction, so the absolute value makes the result
            // independent of orientation.
            if (dFlaeche < 0)
            {
                dFlaeche *= -1;
            }

            return dFlaeche;
        }

        /// <summary>
        /// Signed area of the triangle m-a-b in square metres. Each side from m is a WGS distance.
        /// Each angle is the elevation of a or b over the east-west line through m, found as
        /// asin(east-west leg / side). The area is 0.5 * |ma| * |mb| * sin(angle b - angle a), and
        /// its sign follows the turning direction a to b.
        /// </summary>
        private static double fDreiecksFlaecheBerechnen(GeoPoint a, GeoPoint b, GeoPoint m)
        {
            double dFlaeche = 0;
            double dSeiteMA = 0;
            double dSeiteMB = 0;
            double dSeiteMH = 0;
            double dWinkelAMH = 0;
            double dWinkelBMH = 0;
            double w = 0;

            dSeiteMA = WgsDistanzPunkte(a.Latitude, a.Longitude, m.Latitude, m.Longitude);
            dSeiteMB = WgsDistanzPunkte(b.Latitude, b.Longitude, m.Latitude, m.Longitude);
            // East-west leg: distance along m's latitude from m's longitude to a's longitude.
            dSeiteMH = WgsDistanzPunkte(m.Latitude, a.Longitude, m.Latitude, m.Longitude);

            // A vertex that coincides with m contributes angle 0. Its side length is 0, so the
            // triangle area is 0 anyway.
            if (dSeiteMA == 0)
            {
                dWinkelAMH = 0;
            }
            else
            {
                // Rounding can make the leg slightly longer than the hypotenuse. Clamping keeps
                // the asin argument at most 1, so the angle cannot become NaN.
                if (dSeiteMH > dSeiteMA)
                {
                    dSeiteMH = dSeiteMA;
                }

                dWinkelAMH = System.Math.Asin(dSeiteMH / dSeiteMA);
            }

            dSeiteMH = WgsDistanzPunkte(m.Latitude, b.Longitude, m.Latitude, m.Longitude);

            if (dSeiteMB == 0)
            {
                dWinkelBMH = 0;
            }
            else
            {
                if (dSeiteMH > dSeiteMB)
                {
                    dSeiteMH = dSeiteMB;
                }

                dWinkelBMH = System.Math.Asin(dSeiteMH / dSeiteMB);
            }

            w = dWinkelBMH - dWinkelAMH;
            dSeiteMH = System.Math.Sin(w);
            dFlaeche = 0.5 * dSeiteMA * dSeiteMB * dSeiteMH;

            return dFlaeche;
        }

        /// <summary>
        /// Berechnen einer Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="latitude">Geografische Breite des Pixels in Grad.</param>
        /// <param name="longitude">Geografische Länge des Pixels in Grad.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungFoot">Entfernung des Punktes in Fuss.</param>
        /// <returns>Die Position des Pixels.</returns>
        public static GeoPoint GradKoordinatePlusOffsetFoot(double latitude, double longitude, double richtungGrad, double entfernungFoot)
        {
            return GradKoordinatePlusOffset(latitude, longitude, richtungGrad, entfernungFoot * foot2meter);
        }

        /// <summary>
        /// Berechnen einer Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="koordinate">Die Koordinate des Pixels.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungFoot">Entfernung des Punktes in Fuss.</param>
        /// <returns>Die Position des Pixels.</returns>
        public static GeoPoint GradKoordinatePlusOffsetFoot(GeoPoint koordinate, double richtungGrad, double entfernungFoot)
        {
            // GeoPoint overloads pass Y as latitude and X as longitude.
            return GradKoordinatePlusOffset(koordinate.Y, koordinate.X, richtungGrad, entfernungFoot * foot2meter);
        }

        /// <summary>
        /// Berechnen einer Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="koordinate">Die Koordinate des Pixels.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungMeter">Entfernung des Punktes in Meter.</param>
        /// <returns>Die Position des Pixels.</returns>
        public static GeoPoint GradKoordinatePlusOffset(GeoPoint koordinate, double richtungGrad, double entfernungMeter)
        {
            return GradKoordinatePlusOffset(koordinate.Y, koordinate.X, richtungGrad, entfernungMeter);
        }

        /// <summary>
        /// Berechnen einer Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="latitude">Die geografische Breite des Pixels in Grad.</param>
        /// <param name="longitude">Die geografische Länge des Pixels in Grad.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungMeter">Entfernung des Punktes in Meter.</param>
        /// <returns>Die Position des Pixels.</returns>
        public static GeoPoint GradKoordinatePlusOffset(double latitude, double longitude, double richtungGrad, double entfernungMeter)
        {
            double latitudeBogen = latitude * dBogenmass;
            double longitudeBogen = longitude * dBogenmass;
            richtungGrad *= GeoBerechnungen.dBogenmass;
            // Converts metres to an angular distance in radians: divide by 1852 metres per
            // nautical mile, then by 3437.7467..., the number of arc minutes per radian (10800 /
            // pi). Example: 1852 m gives 1 arc minute, about 0.000291 rad.
            entfernungMeter /= 1852;
            entfernungMeter /= 3437.746770784939;

            double destLatitude, distanceSin, distanceCos;
            double latitudeSin, latitudeCos;
            double richtungSin, richtungCos;
            fGeoSinCosBerechnen(entfernungMeter, out distanceSin, out distanceCos);
            fGeoSinCosBerechnen(richtungGrad, out richtungSin, out richtungCos);
            fGeoSinCosBerechnen(latitudeBogen, out latitudeSin, out latitudeCos);

            double locLength, locWidth;
            locLength = latitudeSin * distanceCos;
            locWidth = latitudeCos * distanceSin * richtungCos;
            // Latitude of the destination on the sphere: asin(sin lat * cos d + cos lat * sin d *
            // cos course). The result is in radians.
            destLatitude = System.Math.Asin(locLength + locWidth);

            locLength = richtungSin * distanceSin * latitudeCos;
            locWidth = latitudeSin * System.Math.Sin(destLatitude);
            // Longitude change toward the destination. latitudeCos is reused here to hold this
            // angle, not a cosine.
            latitudeCos = System.Math.Atan2(locLength, distanceCos - locWidth);
            // The change is subtracted from the start longitude, then pi is added, the value is
            // wrapped with a truncating modulo of 2 pi, and pi is taken off again.
            locLength = longitudeBogen - latitudeCos;
            locLength += System.Math.PI;
            locWidth = fLoc_ModBerechnen(locLength, 2 * System.Math.PI);
            locWidth -= System.Math.PI;

            // GeoPoint is built as (X = longitude, Y = latitude), both converted back to degrees.
            return new GeoPoint(locWidth * dGradmass, destLatitude * dGradmass);
        }

        /// <summary>
        /// Berechnung des Erdradius für eine geografische Breite (WGS).
        /// </summary>
        /// <param name="Latitude">Geografische Breite in Grad von WGS</param>
        /// <returns>Der Radius in Metern.</returns>
        public static double WgsRadius(double Latitude)
        {
            double radius;
            double wgs84Sin, wgs84Cos;
            Latitude *= GeoBerechnungen.dBogenmass;

            fGeoSinCosBerechnen(Latitude, out wgs84Sin, out wgs84Cos);
            double sinSquared, cosSquared;
            // Radius of the WGS ellipsoid at this latitude as a^2 / sqrt(a^2 cos^2 + b^2 sin^2).
            // It equals 6378137 m at the equator.
            cosSquared = System.Math.Pow(wgs84Cos, 2);
            sinSquared = System.Math.Pow(wgs84Sin, 2);
            radius = awgsQ * cosSquared;
            radius += SemiMinorAxisSquaredWgs * sinSquared;
            radius = awgsQ / System.Math.Sqrt(radius);
            return radius;
        }

        /// <summary>
        /// Winkel zwischen zwei GPS-Richtungen in Grad.
        /// GPS, 0 Grad Norden oder Osten (je nach der Richtung des Breitengrades) , Norden.
        /// </summary>
        /// <param name="heading1">Eingabe- GPS-Richtung in Grad.</param>
        /// <param name="heading2">Eingabe- GPS-Richtung in Grad.</param>
        /// <returns>Winkel in Grad, -180 k. w.</returns>
        public static double GradWinkelZwischenZweiRichtungen(double heading1, double heading2)
        {
            // The difference is wrapped to [-180, 180]. Both 180 and -180 can be returned as they
            // are. Example: 10 - 350 = -340 becomes 20.
            double diff = heading1 - heading2;

            while (diff < -180)
            {
                diff += 360;
            }

            while (diff > 180)
            {
                diff -= 360;
            }

            return diff;
        }

        /// <summary>
        /// Berechnet den Drehwinkel zwischen zwei gegebenen Punkten in einem gegebenen datum(WGS).
        /// </summary>
        /// <param name="point1">Geografische Koordinaten des Referenzpunktes.</param>
        /// <param name="point2">Geografische Koordinaten des zweiten Punktes.</param>
        /// <returns>Der Drehwinkel zwischen dem ersten und dem zweiten Punkt in Grad.</returns>
        public static double GradWinkelZwischenZweiPunkten(GeoPoint point1, GeoPoint point2)
        {
            return GradWinkelZwischenZweiPunkten(point1.Y, point1.X, point2.Y, point2.X);
        }

        /// <summary>
        /// Berechnet den Drehwinkel zwischen zwei gegebenen Punkten in einem gegebenen datum(WGS).
        /// </summary>
        /// <param name="Latitude1">geografische Lat. ref. P.(Grad).</param>
        /// <param name="Longitude1">geografische Long. ref. P.(Grad).</param>
        /// <param name="Latitude2">geografische Lat. second point(Grad).</param>
        /// <param name="Longitude2">geografische Long. second point(Grad).</param>
        /// <returns>Der Drehwinkel zwischen dem ersten und dem zweiten Punkt in Grad.</returns>
        public static double GradWinkelZwischenZweiPunkten(double Latitude1, double Longitude1, double Latitude2, double Longitude2)
        {

            double bearing;
            double trueHeading;

            // Identical points have no direction and return 0 before any trigonometry.
            if (((Latitude1 == Latitude2) && (Longitude1 == Longitude2)))
            {
                return 0;
            }
            else
            {
                double latitude1 = Latitude1 * GeoBerechnungen.dBogenmass;
                double longitude1 = Longitude1 * GeoBerechnungen.dBogenmass;
                double latitude2 = Latitude2 * GeoBerechnungen.dBogenmass;
                double longitude2 = Longitude2 * GeoBerechnungen.dBogenmass;

                double latitude2Sin, latitude2Cos, latitude1Sin, latitude1Cos, longitude1Longitude2Sin, longitude1Longitude2Cos;
                fGeoSinCosBerechnen(latitude2, out latitude2Sin, out latitude2Cos);
                fGeoSinCosBerechnen(latitude1, out latitude1Sin, out latitude1Cos);
                // Uses longitude1 - longitude2, the reverse of the usual order. This flips the
                // sign of the atan2 result and is undone by the sign handling below.
                fGeoSinCosBerechnen(longitude1 - longitude2, out longitude1Longitude2Sin, out longitude1Longitude2Cos);

                bearing = System.Math.Atan2(longitude1Longitude2Sin * latitude2Cos, latitude1Cos * latitude2Sin - latitude1Sin * latitude2Cos * longitude1Longitude2Cos);

                // Truncating modulo keeps the sign of bearing, so trueHeading stays in (-2 pi, 2
                // pi) and can be negative.
                trueHeading = fLoc_ModBerechnen(bearing, 2 * System.Math.PI);

                if (Double.IsNaN(trueHeading))
                {
                    trueHeading = 0;
                }
                trueHeading = trueHeading * GeoBerechnungen.dGradmass;
                // Turns the flipped atan2 angle into degrees clockwise from north. Target due
                // east: atan2 gives -90, returned as 90. Due west: +90 becomes 270. Due south
                // gives 180. Due north gives atan2 0, so the result is 360, not 0; the range is
                // (0, 360].
                if (trueHeading < 0)
                {
                    trueHeading = -trueHeading;
                }
                else
                {
                    trueHeading = 360 - trueHeading;
                }

                return trueHeading;
            }
        }

        /// <summary>
        /// Ermittlung der Entfernung zweier kartesischer Koordinaten.
        /// </summary>
        /// <param name="point1">Eingabe- Koordinaten des 1. Punktes.</param>
        /// <param name="point2">Eingabe- Koordinaten des 2. Punktes.</param>
        /// <returns>Die Entfernung der beiden Punkte in Meter.</returns>
        public static double KartDistanzPunkte(GeoPoint point1, GeoPoint point2)
        {
            return KartDistanzPunkte(point1.X, point1.Y, point2.X, point2.Y);
        }

        /// <summary>
        /// Ermittlung der Entfernung zweier kartesischer Koordinaten.
        /// </summary>
        /// <param name="x1">Eingabe- X-Koordinate des 1.Punktes.</param>
        /// <param name="y1">Eingabe- Y-Koordinate des 1.Punktes.</param>
        /// <param name="x2">Eingabe- X-Koordinate des 2.Punktes.</param>
        /// <param name="y2">Eingabe- Y-Koordinate des 2.Punktes.</param>
        /// <returns>Die Entfernung der beiden Punkte in Meter.</returns>
        public static double KartDistanzPunkte(double x1, double y1, double x2, double y2)
        {
            double distance, x, y;
            y = y1 - y2;
            y *= y;
            x = x1 - x2;
            x *= x;
            distance = System.Math.Sqrt(y + x);
            if (Double.IsNaN(distance))
            {
                return 0;
            }
            return distance;
        }

        /// <summary>
        /// Ermittlung der Polygonfläche in Meter.
        /// </summary>
        /// <param name="points">Eingabe- Punkte des Polygons.</param>
        /// <param name="anzahlPunkte">Eingabe- Anzahl der Punkte des Polygons.</param>
        /// <returns>Die Polygonenfläche in qmeter. Der Sign wird an dieser Stelle ignoriert.</returns>
        public static double KartFlaecheBerechnen(GeoPoint[] points, uint anzahlPunkte)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points", "Übergebener Satz von Punkten ist null");
            }

            if (anzahlPunkte < 3)
            {
                throw new ArgumentException("Es gibt weniger Punkte, als zur Berechnung einer Polygonenfläche benötigt werden", "anzahlPunkte");
            }

            double dFlaeche = 0;

            for (uint i = 1; i < anzahlPunkte; i++)
            {
                // Shoelace formula. Example: the square (0,0), (2,0), (2,2), (0,2) gives terms 0,
                // 4, 4, 0, times 0.5, which is 4.
                dFlaeche += .5 * ((points[i - 1].X * points[i].Y) - (points[i - 1].Y * points[i].X));
            }

            // The closing term pairs the last point with the first. With a repeated first point
            // the term is 0.
            dFlaeche += .5 * ((points[anzahlPunkte - 1].X * points[0].Y) - (points[anzahlPunkte - 1].Y * points[0].X));

            // The sign only reflects orientation (positive counter-clockwise with Y up), so the
            // absolute value is returned.
            if (dFlaeche < 0)
            {
                dFlaeche *= -1;
            }

            return dFlaeche;
        }

        /// <summary>
        /// Ermittlung des Winkels zwischen zwei Punkten.
        /// </summary>
        /// <param name="point1">Eingabe- Koordinaten des 1. Punktes.</param>
        /// <param name="point2">Eingabe- Koordinaten des 2. Punktes.</param>
        /// <returns>Der Winkel in Grad.</returns>
        public static double KartWinkelZwischenZweiPunkten(GeoPoint point1, GeoPoint point2)
        {
            return KartWinkelZwischenZweiPunkten(point1.X, point1.Y, point2.X, point2.Y);
        }

        /// <summary>
        /// Ermittlung des Winkels zwischen zwei Punkten.
        /// </summary>
        /// <param name="x1">Eingabe- X-Koordinate des 1.Punktes.</param>
        /// <param name="y1">Eingabe- Y-Koordinate des 1.Punktes.</param>
        /// <param name="x2">Eingabe- X-Koordinate des 2.Punktes.</param>
        /// <param name="y2">Eingabe- Y-Koordinate des 2.Punktes.</param>
        /// <returns>Der Winkel in Grad.</returns>
        public static double KartWinkelZwischenZweiPunkten(double x1, double y1, double x2, double y2)
        {
            // Angle clockwise from +Y. Identical points fall into this branch and return 0.
            // Vertical and horizontal cases return exact 0, 90, 180 or 270 with no division by
            // zero.
            if (x1 == x2)
            {
                if (y1 > y2)
                {
                    return 180;
                }
                return 0;
            }

            if (y1 == y2)
            {
                if (x1 > x2)
                {
                    return 270;
                }
                return 90;
            }

            // Acute angle of the segment against the Y axis. The quadrant checks below map it onto
            // 0..360. Example: (0,0) to (1,1) gives 45, and (0,0) to (1,-1) gives 135.
            double angle = System.Math.Atan(System.Math.Abs(x1 - x2) / System.Math.Abs(y1 - y2));
            angle *= GeoBerechnungen.dGradmass;

            if (x1 < x2)
            {
                if (y1 > y2)
                {
                    return 180 - angle;
                }
                return angle;
            }

            if (y1 > y2)
            {
                return 180 + angle;
            }
            return 360 - angle;
        }

        /// <summary>
        /// Umrechnung des Bogenmaßes in Grad.
        /// </summary>
        /// <param name="angle">Der umzurechnende Wert in Bogenmaß.</param>
        /// <returns>Der umgerechnete Wert in Grad.</returns>
        public static double BogenmassToGrad(double angle)
        {
            return angle * GeoBerechnungen.dGradmass;
        }

        /// <summary>
        /// Konvertierung eines Winkels von Grad in Bogenmaß.
        /// </summary>
        /// <param name="angle">Der umzurechnende Wert in Grad.</param>
        /// <returns>Der umgerechnete Wert in Bogenmaß.</returns>
        public static double GradToBogenmass(double angle)
        {
            return angle * GeoBerechnungen.dBogenmass;
        }

        /// <summary>
        /// Berechnet eine Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="latitude">Geografische Breit des Pixels in Grad.</param>
        /// <param name="longitude">Geografische Länge des Pixels in Grad.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungFoot">Entfernung des Punktes in Fuss.</param>
        /// <returns>Die Bessel-Position des Pixels.</returns>
        public static GeoPoint KartKoordinatePlusOffsetFoot(double latitude, double longitude, double richtungGrad, double entfernungFoot)
        {
            return KartKoordinatePlusOffset(latitude, longitude, richtungGrad, entfernungFoot * foot2meter);
        }

        /// <summary>
        /// Berechnet eine Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="koordinate">Koordinaten des Pixels.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungFoot">Entfernung des Punktes in Fuss.</param>
        /// <returns>Die Bessel-Position des Pixels.</returns>
        public static GeoPoint KartKoordinatePlusOffsetFoot(GeoPoint koordinate, double richtungGrad, double entfernungFoot)
        {
            return KartKoordinatePlusOffset(koordinate.Y, koordinate.X, richtungGrad, entfernungFoot * foot2meter);
        }

        /// <summary>
        /// Berechnet eine Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="koordinate">Koordinaten des Pixels.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungMeter">Entfernung des Punktes in Meter.</param>
        /// <returns>Die Bessel-Position des Pixels.</returns>
        public static GeoPoint KartKoordinatePlusOffset(GeoPoint koordinate, double richtungGrad, double entfernungMeter)
        {
            return KartKoordinatePlusOffset(koordinate.Y, koordinate.X, richtungGrad, entfernungMeter);
        }

        /// <summary>
        /// Berechnet eine Pixel-Adresse aus Koordinaten.
        /// </summary>
        /// <param name="latitude">Geografische Breit des Pixels in Grad.</param>
        /// <param name="longitude">Geografische Länge des Pixels in Grad.</param>
        /// <param name="richtungGrad">Richtung in Grad.</param>
        /// <param name="entfernungMeter">Entfernung des Punktes in Meter.</param>
        /// <returns>Die Bessel-Position des Pixels.</returns>
        public static GeoPoint KartKoordinatePlusOffset(double latitude, double longitude, double richtungGrad, double entfernungMeter)
        {
            // Planar offset: direction 0 moves along latitude (Y), direction 90 moves along
            // longitude (X). The distance is added in coordinate units with no metre conversion.
            // Example: direction 90 and distance 10 add 10 to the longitude.
            richtungGrad *= GeoBerechnungen.dBogenmass;
            double newLongitude = longitude + (entfernungMeter * System.Math.Sin(richtungGrad));
            double newLatitude = latitude + (entfernungMeter * System.Math.Cos(richtungGrad));
            // GeoPoint gets (X = longitude, Y = latitude).
            return new GeoPoint(newLongitude, newLatitude);
        }

        /// <summary>
        /// Ermittlung der Entfernung eines kartesischen Punktes von einer (Strecken)Linie.
        /// </summary>
        /// <param name="geradePunkt1">Eingabe- Erster Punkt einer Geraden.</param>
        /// <param name="geradePunkt2">Eingabe- Zweiter Punkt einer Geraden.</param>
        /// <param name="punkt">Eingabe- Zu prüfender Punkt.</param>
        /// <returns>Die Entfernung des Punktes in Meter. Für den Fall, das der Winkel des Ergebnisses nicht 0... 360 beträgt, wird ein negativer Wert liefert.</returns>
        public static double KartDistanzPunktGerade(GeoPoint geradePunkt1, GeoPoint geradePunkt2, GeoPoint punkt)
        {
            return KartDistanzPunktGerade(geradePunkt1.X, geradePunkt1.Y, geradePunkt2.X, geradePunkt2.Y, punkt.X, punkt.Y);
        }

        /// <summary>
        /// Ermittlung der Entfernung eines kartesischen Punktes von einer (Strecken)Linie.
        /// </summary>
        /// <param name="geradeX1">Eingabe- X-Koordinate des zur Erbildung der ersten Geraden herangezogenen 1. Punktes.</param>
        /// <param name="geradeY1">Eingabe- Y-Koordinate des zur Erbildung der ersten Geraden herangezogenen 1. Punktes.</param>
        /// <param name="geradeX2">Eingabe- X-Koordinate des zur Erbildung der ersten Geraden herangezogenen 2. Punktes.</param>
        /// <param name="geradeY2">Eingabe- Y-Koordinate des zur Erbildung der ersten Geraden herangezogenen 2. Punktes.</param>
        /// <param name="punkt">Eingabe- Zu prüfender Punkt.</param>
        /// <returns>Die Entfernung des Punktes in Meter. Für den Fall, das der Winkel des Ergebnisses nicht 0... 360 beträgt, wird ein negativer Wert liefert.</returns>
        public static double KartDistanzPunktGerade(double geradeX1, double geradeY1, double geradeX2, double geradeY2, GeoPoint punkt)
        {
            return KartDistanzPunktGerade(geradeX1, geradeY1, geradeX2, geradeY2, punkt.X, punkt.Y);
        }

        /// <summary>
        /// Ermittlung der Entfernung eines kartesischen Punktes von einer (Strecken)Linie.
        /// </summary>
        /// <param name="geradeX1">Eingabe- X-Koordinate des zur Erbildung der ersten Geraden herangezogenen 1. Punktes.</param>
        /// <param name="geradeY1">Eingabe- Y-Koordinate des zur Erbildung der ersten Geraden herangezogenen 1. Punktes.</param>
        /// <param name="geradeX2">Eingabe- X-Koordinate des zur Erbildung der ersten Geraden herangezogenen 2. Punktes.</param>
        /// <param name="geradeY2">Eingabe- Y-Koordinate des zur Erbildung der ersten Geraden herangezogenen 2. Punktes.</param>
        /// <param name="punktX">Eingabe- X-Koordinate des zu prüfenden Punktes.</param>
        /// <param name="punktY">Eingabe- Y-Koordinate des zu prüfenden Punktes.</param>
        /// <returns>Die Entfernung des Punktes in Meter. Für den Fall, das der Winkel des Ergebnisses nicht 0... 360 beträgt, wird ein negativer Wert liefert.</returns>
        public static double KartDistanzPunktGerade(double geradeX1, double geradeY1, double geradeX2, double geradeY2, double punktX, double punktY)
        {
            // A vertical or horizontal line gives an unsigned distance. The oblique case below
            // returns a signed value.
            if (geradeX1 == geradeX2)
            {
                return System.Math.Abs(punktX - geradeX1);
            }

            if (geradeY1 == geradeY2)
            {
                return System.Math.Abs(punktY - geradeY1);
            }

            // Slope-intercept form y = m x + b. Both coordinates differ here, so m is finite and
            // nonzero.
            double m = (geradeY2 - geradeY1) / (geradeX2 - geradeX1);
            double b = geradeY1 - (m * geradeX1);

            // d = (mx0 - y0 + b)/Sqrt(m^2 + 1)
            double rad = (m * m) + 1;
            rad = System.Math.Sqrt(rad);
            // Signed distance: positive when the point lies below the line. Example: line y = x
            // and point (1, 0) give c = 1 and distance 1 / sqrt(2), about 0.707.
            double c = (m * punktX) - punktY + b;
            return c / rad;
        }

        /// <summary>
        /// Tauscht die übergebenen Werte.
        /// </summary>
        /// <param name="a">Erster Wert.</param>
        /// <param name="b">Zweiter Wert.</param>
        private static void fWerteTauschen(ref double a, ref double b)
        {
            // Swap through a temporary value; both arguments are passed by reference.
            double _x = a;
            a = b;
            b = _x;
        }

        /// <summary>
        /// Rückgabe des ganzzahligen Restes aus der Division.
        /// </summary>
        /// <param name="a">Der zu dividierende Wert.</param>
        /// <param name="b">Der Divisor.</param>
        /// <returns>Rückgabe des ganzzahligen Restes nach Division.</returns>
        private static double fLoc_ModBerechnen(double a, double b)
        {
            int i = 0;
            if (b == 0)
            {
                return double.NaN;
            }
            else
            {
                // Truncates toward zero, so the remainder has the sign of a. Example: a = -7, b =
                // 3 gives i = -2 and result -1, not 2. A zero divisor returns NaN.
                i = (int)(a / b);
                return a - (i * b);
            }
        }

        /// <summary>
        /// Hilfsfunktion für Ermittlung des Schnittpunkts zweier (Strecken-)Geraden.
        /// </summary>
        /// <param name="L1_X1">Eingabe - X-Koordinate des 1. Punktes der 1. Strecken-Geraden.</param>
        /// <param name="L1_Y1">Eingabe - Y-Koordinate des 1. Punktes der 1. Strecken-Geraden.</param>
        /// <param name="L1_X2">Eingabe - X-Koordinate des 2. Punktes der 1. Strecken-Geraden.</param>
        /// <param name="L1_Y2">Eingabe - Y-Koordinate des 2. Punktes der 1. Strecken-Geraden.</param>
        /// <param name="L2_X1">Eingabe - X-Koordinate des 1. Punktes der 2. Strecken-Geraden.</param>
        /// <param name="L2_Y1">Eingabe - Y-Koordinate des 1. Punktes der 2. Strecken-Geraden.</param>
        /// <param name="L2_X2">Eingabe - X-Koordinate des 2. Punktes der 2. Strecken-Geraden.</param>
        /// <param name="L2_Y2">Eingabe - Y-Koordinate des 2. Punktes der 2. Strecken-Geraden.</param>
        /// <param name="S_X">Eingabe - Rückgabe der X-Koordinate des Schnittpunktes.</param>
        /// <param name="S_Y">Eingabe - Rückgabe der Y-Koordinate des Schnittpunktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle eines Schnittpunktes.</para>
        /// <para>false im Falle eines NON-Punktes.</para></returns>
        /// <remarks>
        /// Spezialfälle: wobei Gx jeweils für die 1. bzw. 2. Geraden steht.
        /// 1 == parallele Geraden, First Gerade vertikal liegt, Second Gerade horizontal liegend.
        /// 2 == die Geraden parallel sind, die 1. Gerade vertikal liegt, die zweite Gerade horizontal liegt.
        /// 3 == die Geraden beide vertikal liegen.
        /// 4 == die Geraden beide parallel sind, die erste Gerade horizontal liegt, die zweite Gerade vertikal liegt
        /// 5 == die erste Gerade vertikal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegt, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 6 == die zweite Gerade vertikal liegt, die erste Gerade ist nicht entweder die vertikale noch horizontale, aber die beiden Schnittpunkt Linien in ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden ist.
        /// 7 == die erste Gerade horizontal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegend, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 8 == die zweite Gerade ist horizontal liegend, die erste Gerade ist nicht vertikal noch horizontal liegend, aber die zwei Geraden haben Schnittpunkt ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden.
        /// 9 == die Geraden nicht parallel und gleichzeitig nicht (vertikal oder horizontal) verlaufen.
        /// </remarks>
        public static bool KartSchnittpunktStrecken(double L1_X1, double L1_Y1, double L1_X2, double L1_Y2, double L2_X1, double L2_Y1, double L2_X2, double L2_Y2, ref double S_X, ref double S_Y)
        {
            // Intersects the infinite lines first. The point then has to lie in both segments'
            // bounding boxes to count as a segment crossing.
            if (KartSchnittpunktGeraden(L1_X1, L1_Y1, L1_X2, L1_Y2, L2_X1, L2_Y1, L2_X2, L2_Y2, ref S_X, ref S_Y) == false)
            {
                return false;
            }

            GeoBoundbox Gerade1Bounds = new GeoBoundbox();
            Gerade1Bounds.AddPoint(L1_X1, L1_Y1);
            Gerade1Bounds.AddPoint(L1_X2, L1_Y2);
            if (Gerade1Bounds.IsPointInBoundbox(S_X, S_Y) == false)
            {
                return false;
            }

            GeoBoundbox Gerade2Bounds = new GeoBoundbox();
            Gerade2Bounds.AddPoint(L2_X1, L2_Y1);
            Gerade2Bounds.AddPoint(L2_X2, L2_Y2);
            if (Gerade2Bounds.IsPointInBoundbox(S_X, S_Y) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüfung, ob (Strecken)Gerade die 2. kreuzt.
        /// </summary>
        /// <param name="start1">Eingabe- Start der 1. Strecke.</param>
        /// <param name="end1">Eingabe- Endpunkt der 1. Strecke.</param>
        /// <param name="start2">Eingabe- Start der 2. Strecke.</param>
        /// <param name="end2">Eingabe- Endpunkt der 2. Strecke.</param>
        /// <param name="S_X">Rückgabe für X-Koordinate des Schnittpunktes.</param>
        /// <param name="S_Y">Rückgabe für Y-Koordinate des Schnittpunktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle eines Schnittpunktes.</para>
        /// <para>false im Falle eines NON-Punktes.</para></returns>
        /// <remarks>
        /// Spezialfälle: wobei Gx jeweils für die 1. bzw. 2. Geraden steht.
        /// 1 == parallele Geraden, First Gerade vertikal liegt, Second Gerade horizontal liegend.
        /// 2 == die Geraden parallel sind, die 1. Gerade vertikal liegt, die zweite Gerade horizontal liegt.
        /// 3 == die Geraden beide vertikal liegen.
        /// 4 == die Geraden beide parallel sind, die erste Gerade horizontal liegt, die zweite Gerade vertikal liegt
        /// 5 == die erste Gerade vertikal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegt, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 6 == die zweite Gerade vertikal liegt, die erste Gerade ist nicht entweder die vertikale noch horizontale, aber die beiden Schnittpunkt Linien in ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden ist.
        /// 7 == die erste Gerade horizontal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegend, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 8 == die zweite Gerade ist horizontal liegend, die erste Gerade ist nicht vertikal noch horizontal liegend, aber die zwei Geraden haben Schnittpunkt ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden.
        /// 9 == die Geraden nicht parallel und gleichzeitig nicht (vertikal oder horizontal) verlaufen.
        /// </remarks>
        public static bool KartSchnittpunktGeraden(GeoPoint start1, GeoPoint end1, GeoPoint start2, GeoPoint end2, ref double S_X, ref double S_Y)
        {
            return KartSchnittpunktGeraden(start1.X, start1.Y, end1.X, end1.Y, start2.X, start2.Y, end2.X, end2.Y, ref S_X, ref S_Y);
        }

        /// <summary>
        /// Prüfung, ob (Strecken)Geraden einander kreuzen.
        /// </summary>
        /// <param name="L1_X1">Eingabe - X-Koordinate des 1. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="L1_Y1">Eingabe - Y-Koordinate des 1. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="L1_X2">Eingabe - X-Koordinate des 2. Punktes der 1. (Strecken)Gerade. </param>
        /// <param name="L1_Y2">Eingabe - Y-Koordinate des 2. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="L2_X1">Eingabe - X-Koordinate des 1. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="L2_Y1">Eingabe - Y-Koordinate des 1. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="L2_X2">Eingabe - X-Koordinate des 2. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="L2_Y2">Eingabe - Y-Koordinate des 2. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="S_X">Rückgabe für X-Koordinate des Schnittpunktes.</param>
        /// <param name="S_Y">Rückgabe für Y-Koordinate des Schnittpunktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle eines Schnittpunktes.</para>
        /// <para>false im Falle eines NON-Punktes.</para></returns>
        /// <remarks>
        /// Spezialfälle: wobei Gx jeweils für die 1. bzw. 2. Geraden steht.
        /// 1 == parallele Geraden, First Gerade vertikal liegt, Second Gerade horizontal liegend.
        /// 2 == die Geraden parallel sind, die 1. Gerade vertikal liegt, die zweite Gerade horizontal liegt.
        /// 3 == die Geraden beide vertikal liegen.
        /// 4 == die Geraden beide parallel sind, die erste Gerade horizontal liegt, die zweite Gerade vertikal liegt
        /// 5 == die erste Gerade vertikal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegt, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 6 == die zweite Gerade vertikal liegt, die erste Gerade ist nicht entweder die vertikale noch horizontale, aber die beiden Schnittpunkt Linien in ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden ist.
        /// 7 == die erste Gerade horizontal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegend, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 8 == die zweite Gerade ist horizontal liegend, die erste Gerade ist nicht vertikal noch horizontal liegend, aber die zwei Geraden haben Schnittpunkt ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden.
        /// 9 == die Geraden nicht parallel und gleichzeitig nicht (vertikal oder horizontal) verlaufen.
        /// </remarks>
        public static bool KartSchnittpunktGeraden(double L1_X1, double L1_Y1, double L1_X2, double L1_Y2, double L2_X1, double L2_Y1, double L2_X2, double L2_Y2, ref double S_X, ref double S_Y)
        {
            bool intersectFound = false;
            double L1_Steigung = 0;
            double L2_Steigung = 0;
            double L1_Offset = 0;
            double L2_Offset = 0;

            // Orders each segment so X1 <= X2. Every range test below assumes this order. The
            // swaps change only the local parameter copies.
            if (L1_X2 < L1_X1)
            {
                fWerteTauschen(ref L1_X1, ref L1_X2);
                fWerteTauschen(ref L1_Y1, ref L1_Y2);
            }

            if (L2_X2 < L2_X1)
            {
                fWerteTauschen(ref L2_X1, ref L2_X2);
                fWerteTauschen(ref L2_Y1, ref L2_Y2);
            }

            // For vertical segments Y1 <= Y2 as well, since their Y range checks rely on it.
            if (L1_X1 == L1_X2 && L1_Y2 < L1_Y1)
            {
                fWerteTauschen(ref L1_X1, ref L1_X2);
                fWerteTauschen(ref L1_Y1, ref L1_Y2);
            }

            if (L2_X1 == L2_X2 && L2_Y2 < L2_Y1)
            {
                fWerteTauschen(ref L2_X1, ref L2_X2);
                fWerteTauschen(ref L2_Y1, ref L2_Y2);
            }

            // Both vertical: they meet only on the same X with overlapping Y ranges.
            if (L1_X1 == L1_X2 && L2_X1 == L2_X2)
            {
                if (L1_X1 == L2_X1 && ((L1_Y1 >= L2_Y1 && L1_Y1 <= L2_Y2) || (L2_Y1 >= L1_Y1 && L2_Y1 <= L1_Y2)))
                {
                    intersectFound = true;
                }
            }
            else if (L1_Y1 == L1_Y2 && L2_Y1 == L2_Y2)
            {
                if (L1_Y1 == L2_Y1 && ((L1_X1 >= L2_X1 && L1_X1 <= L2_X2) || (L2_X1 >= L1_X1 && L2_X1 <= L1_X2)))
                {
                    intersectFound = true;
                }
            }
            else if (L1_X1 == L1_X2 && L2_Y1 == L2_Y2)
            {
                if (L1_X1 >= L2_X1 && L1_X1 <= L2_X2 && L2_Y1 >= L1_Y1 && L2_Y1 <= L1_Y2)
                {
                    intersectFound = true;
                }
            }
            else if (L1_Y1 == L1_Y2 && L2_X1 == L2_X2)
            {
                if (L1_Y1 >= L2_Y1 && L1_Y1 <= L2_Y2 && L2_X1 >= L1_X1 && L2_X1 <= L1_X2)
                {
                    intersectFound = true;
                }
            }
            else
            {
                // One vertical segment and one oblique segment: evaluate the oblique line at the
                // vertical X and check both ranges.
                if (L1_X1 == L1_X2)
                {
                    L2_Steigung = (L2_Y2 - L2_Y1) / (L2_X2 - L2_X1);
                    L2_Offset = L2_Y2 - (L2_Steigung * L2_X2);
                    double L1_Ysn = (L2_Steigung * L1_X1) + L2_Offset;
                    if (L1_X1 >= L2_X1 && L1_X1 <= L2_X2 && L1_Ysn >= L1_Y1 && L1_Ysn <= L1_Y2)
                    {
                        intersectFound = true;
                    }
                }
                else if (L2_X1 == L2_X2)
                {
                    L1_Steigung = (L1_Y2 - L1_Y1) / (L1_X2 - L1_X1);
                    L1_Offset = L1_Y2 - (L1_Steigung * L1_X2);
                    double L2_Ysn = (L1_Steigung * L2_X1) + L1_Offset;

                    if (L2_X1 >= L1_X1 && L2_X1 <= L1_X2 && L2_Ysn >= L2_Y1 && L2_Ysn <= L2_Y2)
                    {
                        intersectFound = true;
                    }
                }
                else
                {
                    // Horizontal against oblique: solve the oblique line for the horizontal Y. The
                    // oblique slope is nonzero here, so the division is defined.
                    if (L1_Y1 == L1_Y2)
                    {
                        L2_Steigung = (L2_Y2 - L2_Y1) / (L2_X2 - L2_X1);
                        L2_Offset = L2_Y2 - (L2_Steigung * L2_X2);
                        double L1_Xns = (L1_Y1 - L2_Offset) / L2_Steigung;
                        if (L1_Xns >= L1_X1 && L1_Xns <= L1_X2 && L1_Xns >= L2_X1 && L1_Xns <= L2_X2)
                        {
                            intersectFound = true;
                        }
                    }
                    else if (L2_Y1 == L2_Y2)
                    {
                        L1_Steigung = (L1_Y2 - L1_Y1) / (L1_X2 - L1_X1);
                        L1_Offset = L1_Y2 - (L1_Steigung * L1_X2);
                        double L2_Xns = (L2_Y1 - L1_Offset) / L1_Steigung;
                        if (L2_Xns >= L2_X1 && L2_Xns <= L2_X2 && L2_Xns >= L1_X1 && L2_Xns <= L1_X2)
                        {
                            intersectFound = true;
                        }
                    }
                    else
                    {
                        L1_Steigung = (L1_Y2 - L1_Y1) / (L1_X2 - L1_X1);
                        L1_Offset = L1_Y2 - (L1_Steigung * L1_X2);
                        L2_Steigung = (L2_Y2 - L2_Y1) / (L2_X2 - L2_X1);
                        L2_Offset = L2_Y2 - (L2_Steigung * L2_X2);
                        // Equal slopes: they meet only if the lines coincide at L1_X1 and that X
                        // lies within the second segment.
                        if (L2_Steigung == L1_Steigung)
                        {
                            if ((L1_Steigung * L1_X1) + L1_Offset == (L2_Steigung * L1_X1) + L2_Offset && L1_X1 >= L2_X1 && L1_X1 <= L2_X2)
                            {
                                intersectFound = true;
                            }
                        }
                        else
                        {
                            // Different slopes always meet somewhere on the infinite lines.
                            // Segment limits are checked later by KartSchnittpunktStrecken through
                            // bounding boxes.
                            intersectFound = true;
                        }
                    }
                }
            }

            if (intersectFound == true)
            {
                // Slopes and offsets of both lines; vertical lines are handled by X alone below.
                L1_Steigung = (L1_Y2 - L1_Y1) / (L1_X2 - L1_X1);
                L1_Offset = L1_Y2 - (L1_Steigung * L1_X2);
                L2_Steigung = (L2_Y2 - L2_Y1) / (L2_X2 - L2_X1);
                L2_Offset = L2_Y2 - (L2_Steigung * L2_X2);
                if (L1_X1 == L1_X2)
                {
                    S_X = L1_X1;
                    S_Y = (L2_X1 == L2_X2) ? System.Math.Max(L1_Y1, L2_Y1) : (L2_Steigung * S_X) + L2_Offset;
                }
                else if (L2_X1 == L2_X2)
                {
                    S_X = L2_X1;
                    S_Y = (L1_Steigung * S_X) + L1_Offset;
                }
                else if (L1_Steigung == L2_Steigung)
                {
                    S_X = System.Math.Max(L1_X1, L2_X1);
                    S_Y = (L1_Steigung * S_X) + L1_Offset;
                }
                else
                {
                    // Intersection of y = m1 x + o1 and y = m2 x + o2: x = (o1 - o2) / (m2 - m1).
                    S_X = (L1_Offset - L2_Offset) / (L2_Steigung - L1_Steigung);
                    S_Y = (L1_Steigung * S_X) + L1_Offset;
                }
            }

            return intersectFound;
        }

        /// <summary>
        /// Prüfung, ob (Strecken)Gerade die 2. kreuzt.
        /// </summary>
        /// <param name="Gerade1X1">Eingabe - X-Koordinate des 1. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="Gerade1Y1">Eingabe - Y-Koordinate des 1. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="Gerade1X2">Eingabe - X-Koordinate des 2. Punktes der 1. (Strecken)Gerade. </param>
        /// <param name="Gerade1Y2">Eingabe - Y-Koordinate des 2. Punktes der 1. (Strecken)Gerade.</param>
        /// <param name="Gerade2X1">Eingabe - X-Koordinate des 1. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="Gerade2Y1">Eingabe - Y-Koordinate des 1. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="Gerade2X2">Eingabe - X-Koordinate des 2. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="Gerade2Y2">Eingabe - Y-Koordinate des 2. Punktes der 2. (Strecken)Gerade.</param>
        /// <param name="SchnittX">Rückgabe für X-Koordinate des Schnittpunktes.</param>
        /// <param name="SchnittY">Rückgabe für Y-Koordinate des Schnittpunktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle eines Schnittpunktes.</para>
        /// <para>false im Falle eines NON-Punktes.</para></returns>
        public static bool KartSchnittpunktStreckenNeu(double Gerade1X1, double Gerade1Y1, double Gerade1X2, double Gerade1Y2, double Gerade2X1, double Gerade2Y1,
                                      double Gerade2X2, double Gerade2Y2, out double SchnittX, out double SchnittY)
        {
            // Same bounding-box filter as KartSchnittpunktStrecken, here applied to the
            // normalized-equation solver.
            if (KartSchnittpunktGeradenNeu(Gerade1X1, Gerade1Y1, Gerade1X2, Gerade1Y2, Gerade2X1, Gerade2Y1,
                                          Gerade2X2, Gerade2Y2, out SchnittX, out SchnittY) == false)
            {
                return false;
            }

            GeoBoundbox Gerade1Bounds = new GeoBoundbox();
            Gerade1Bounds.AddPoint(Gerade1X1, Gerade1Y1);
            Gerade1Bounds.AddPoint(Gerade1X2, Gerade1Y2);
            if (Gerade1Bounds.IsPointInBoundbox(SchnittX, SchnittY) == false)
            {
                return false;
            }

            GeoBoundbox Gerade2Bounds = new GeoBoundbox();
            Gerade2Bounds.AddPoint(Gerade2X1, Gerade2Y1);
            Gerade2Bounds.AddPoint(Gerade2X2, Gerade2Y2);
            if (Gerade2Bounds.IsPointInBoundbox(SchnittX, SchnittY) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prüfung, ob eine (Strecken)Gerade eine andere (Strecken)Gerade kreuzt.
        /// </summary>
        /// <param name="start1">Eingabe- Startpunkt der 1. (Strecken)Gerade.</param>
        /// <param name="end1">Eingabe- Endpunkt der 1. (Strecken)Gerade.</param>
        /// <param name="start2">Eingabe- Startpunkt der 2. (Strecken)Gerade.</param>
        /// <param name="end2">Eingabe- Endpunkt der 2. (Strecken)Gerade.</param>
        /// <param name="S_X">Rückgabe für X-Koordinate des Schnittpunktes.</param>
        /// <param name="S_Y">Rückgabe für Y-Koordinate des Schnittpunktes.</param>
        /// <returns>Ein bool'scher Wert:
        /// <para>true im Falle eines Schnittpunktes.</para>
        /// <para>false im Falle eines NON-Punktes.</para></returns>
        /// <remarks>
        /// Spezialfälle: wobei Gx jeweils für die 1. bzw. 2. Geraden steht.
        /// 1 == parallele Geraden, First Gerade vertikal liegt, Second Gerade horizontal liegend.
        /// 2 == die Geraden parallel sind, die 1. Gerade vertikal liegt, die zweite Gerade horizontal liegt.
        /// 3 == die Geraden beide vertikal liegen.
        /// 4 == die Geraden beide parallel sind, die erste Gerade horizontal liegt, die zweite Gerade vertikal liegt
        /// 5 == die erste Gerade vertikal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegt, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 6 == die zweite Gerade vertikal liegt, die erste Gerade ist nicht entweder die vertikale noch horizontale, aber die beiden Schnittpunkt Linien in ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden ist.
        /// 7 == die erste Gerade horizontal liegt, die zweite Gerade ist nicht vertikal oder horizontal liegend, aber die beiden Linien Schnittpunkt an einem X-Wert ist zwischen der Minimum- und Maximum-X-Wert der beiden Geraden.
        /// 8 == die zweite Gerade ist horizontal liegend, die erste Gerade ist nicht vertikal noch horizontal liegend, aber die zwei Geraden haben Schnittpunkt ein X-Wert zwischen den Minimum-und Maximum-X-Wert der beiden Geraden.
        /// 9 == die Geraden nicht parallel und gleichzeitig nicht (vertikal oder horizontal) verlaufen.
        /// </remarks>
        public static bool KartSchnittpunktGeradenNeu(GeoPoint start1, GeoPoint end1, GeoPoint start2, GeoPoint end2, out double S_X, out double S_Y)
        {
            return KartSchnittpunktGeradenNeu(start1.X, start1.Y, end1.X, end1.Y, start2.X, start2.Y, end2.X, end2.Y, out S_X, out S_Y);
        }

        /// <summary>
        /// Berechnung des Schnittpunktes zweier Geraden.
        /// </summary>
        /// <param name="Gerade1X1">geografische Breite des 1. Stützpunktes der 1. Geraden.</param>
        /// <param name="Gerade1Y1">geografische Länge des 1. Stützpunktes der 1. Geraden.</param>
        /// <param name="Gerade1X2">geografische Breite des 2. Stützpunktes der 1. Geraden.</param>
        /// <param name="Gerade1Y2">geografische Länge des 2. Stützpunktes der 1. Geraden.</param>
        /// <param name="Gerade2X1">geografische Breite des 1. Stützpunktes der 2. Geraden.</param>
        /// <param name="Gerade2Y1">geografische Länge des 1. Stützpunktes der 2. Geraden.</param>
        /// <param name="Gerade2X2">geografische Breite des 2. Stützpunktes der 2. Geraden.</param>
        /// <param name="Gerade2Y2">geografische Länge des 2. Stützpunktes der 2. Geraden.</param>
        /// <param name="SchnittX">Rückgabe der geografischen Breite des Schnittpunktes für den Fall, das kein Fehler aufgetreten ist.</param>
        /// <param name="SchnittY">Rückgabe der geografischen Länge des Schnittpunktes für den Fall, das kein Fehler aufgetreten ist.</param>
        /// <returns>Der Schnittpunkt.</returns>
        public static bool KartSchnittpunktGeradenNeu(double Gerade1X1, double Gerade1Y1, double Gerade1X2, double Gerade1Y2, double Gerade2X1, double Gerade2Y1,
                                     double Gerade2X2, double Gerade2Y2, out double SchnittX, out double SchnittY)
        {
            double[] ptA1 = new double[] { Gerade1X1, Gerade1Y1 };
            double[] ptA2 = new double[] { Gerade1X2, Gerade1Y2 };
            double[] ptB1 = new double[] { Gerade2X1, Gerade2Y1 };
            double[] ptB2 = new double[] { Gerade2X2, Gerade2Y2 };

            double[] ptS;
            int retSchnitt;
            bool retVal = false;
            DoLinesIntersect(ptA1, ptA2, ptB1, ptB2, out retSchnitt, out ptS);
            // Only a single intersection point (1) counts. Coincident lines (2), no result (0) and
            // errors (negative) all return false with NaN coordinates.
            if (retSchnitt == 1)
            {
                retVal = true;
                SchnittX = ptS[0];
                SchnittY = ptS[1];
            }
            else
            {
                SchnittX = Double.NaN;
                SchnittY = Double.NaN;
            }
            return retVal;
        }

        /// <summary>
        /// Berechnet den Zwischenpunkt auf einer Strecke.
        /// </summary>
        /// <param name="point1">geografische Koordinate P1</param>
        /// <param name="point2">geografische Koordinate P2</param>
        /// <param name="alpha">gebrochene Zahl zwischen 0(=P1) und 1(=P2)</param>
        /// <returns>Der Zwischenpunkt.</returns>
        public static GeoPoint GetZwischenpunkt(GeoPoint point1, GeoPoint point2, double alpha)
        {
            // Per the parameter description, alpha 0 yields point1 and alpha 1 yields point2, with
            // values in between interpolated linearly.
            return point1 + (alpha * (point2 - point1));
        }

        /// <summary>
        /// Finds the intersection of two lines
        /// </summary>
        /// <param name="ptA1">point 1, first line</param>
        /// <param name="ptA2">point 2, first line</param>
        /// <param name="ptB1">point 1, second line</param>
        /// <param name="ptB2">point 2, second line</param>
        /// <param name="ret">1 intersect, 2 coincident lines, 0 no result, negative for an error</param>
        /// <param name="ptS">The intersection point.</param>
        private static void DoLinesIntersect(double[] ptA1, double[] ptA2, double[] ptB1, double[] ptB2, out int ret, out double[] ptS)
        {
            double a1 = 0.0;
            double a2 = 0.0;
            double b1 = 0.0;
            double b2 = 0.0;
            double c1 = 0.0;
            double c2 = 0.0;
            bool isPointA, isPointB;
            double[] result = new double[2];
            ret = 0;

            // Exact coordinate equality marks a segment that collapses to a point. No line
            // constants are computed for such a segment, so a, b and c stay 0.
            isPointA = AreDoublesEqual(2, ptA1, ptA2);
            isPointB = AreDoublesEqual(2, ptB1, ptB2);

            if (!isPointA)
            {
                DoNormalizedConstants(ptA1, ptA2, out a1, out b1, out c1);
            }

            if (!isPointB)
            {
                DoNormalizedConstants(ptB1, ptB2, out a2, out b2, out c2);
            }

            // Both segments are points: they intersect only if the two points are identical.
            if (isPointA && isPointB)
            {// a single point everywhere
                if (AreDoublesEqual(2, ptA1, ptB1))
                {
                    ret = 1;
                    DoMakeArray(2, ptA1, out result);
                }
            }
            else if (isPointA)
            {// a single point this side
                // A point-shaped first segment intersects only if it satisfies the other line's
                // equation exactly. There is no tolerance, so rounding can turn a near hit into no
                // result.
                if (a2 * ptA1[0] + b2 * ptA1[1] == -c2)
                {
                    ret = 1;
                    DoMakeArray(2, ptA1, out result);
                }
            }
            else if (isPointB)
            {
                if (a1 * ptB1[0] + b1 * ptB1[1] == -c1)
                {
                    ret = 1;
                    DoMakeArray(2, ptB1, out result);
                }
            }
            else
            {
                DoLinesIntersect(a1, b1, c1, a2, b2, c2, out ret, out result);
            }

            ptS = result;
        }

        /// <summary>
        /// Returns truth that two object instances are equal.
        /// </summary>
        /// <param name="n">rank or order</param>
        /// <param name="x">a 1 X n array</param>
        /// <param name="y">a 1 X n array</param>
        /// <returns>TRUE if all coordinate values are identical</returns>
        private static bool AreDoublesEqual(int n, double[] x, double[] y)
        {
            // Compares only the first n entries, exactly and with no tolerance.
            for (int i = 0; i < n; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns normalized constants from two points.
        /// </summary>
        /// <param name="pt1">Point 1 (x, y)</param>
        /// <param name="pt2">Point 2 (x, y)</param>
        /// <param name="a">Normalized first coefficient</param>
        /// <param name="b">Normalized second coefficient</param>
        /// <param name="c">Normalized third coefficient</param>
        private static void DoNormalizedConstants(double[] pt1, double[] pt2,
                            out double a, out double b, out double c)
        {
            a = pt2[1] - pt1[1];
            // Line through two points in the form a x + b y + c = 0. Example: (0,0) and (1,1) give
            // a = 1, b = -1, c = 0, which is x - y = 0.
            b = pt1[0] - pt2[0];
            c = pt2[0] * pt1[1] - pt1[0] * pt2[1];
        }

        /// <summary>
        /// Copies the first n values into a new array.
        /// </summary>
        /// <param name="n">rank</param>
        /// <param name="x">a 1 X n array</param>
        /// <param name="y">a 1 X n array</param>
        private static void DoMakeArray(int n, double[] x, out double[] y)
        {
            // The copy has its own array, so a later change to the input does not alter the
            // returned intersection.
            int i;
            double[] a = new double[n];
            for (i = 0; i < n; i++)
            {
                a[i] = x[i];
            }
            y = a;
        }

        /// <summary>
        /// Solve two linear equations to locate the point of intersection of two lines.
        /// </summary>
        /// <param name="a1">normalized coefficient of x in line 1</param>
        /// <param name="b1">normalized coefficient of y in line 1</param>
        /// <param name="c1">normalized constant in line 1</param>
        /// <param name="a2">normalized coefficient of x in line 2</param>
        /// <param name="b2">normalized coefficient of y in line 2</param>
        /// <param name="c2">normalized constant in line 2</param>
        /// <param name="ret"> 1 gives an intersection, 2 coincident lines, negative for an error</param>
        /// <param name="ptS">solution array of dimension 2.</param>
        private static void DoLinesIntersect(double a1, double b1, double c1, double a2, double b2,
             double c2, out int ret, out double[] ptS)
        {// solving simultaneous equations
            double[] inverse;
            double[] solution = new double[2];
            ret = 0;
            ptS = solution;
            double[] matrix = new double[4];
            // A line with a = b = 0 has no equation; the results -1 and -2 mark whether the first
            // or the second line is degenerate.
            if (a1 == 0.0 && b1 == 0.0)
            {
                ret = -1;
                return;
            }
            if (a2 == 0.0 && b2 == 0.0)
            {
                ret = -2;
                return;
            }
            // Coefficients are stored as [a1, a2, b1, b2], so the determinant below is a1 * b2 -
            // b1 * a2.
            matrix[0] = a1; matrix[2] = b1; matrix[1] = a2; matrix[3] = b2;
            if ((inverse = DoElementMatrixInverse(matrix)) != null)
            {
                ret = 1;
                // Solves a1 x + b1 y = -c1 and a2 x + b2 y = -c2 with the inverse. Example: x - y
                // = 0 and x + y - 2 = 0 give determinant 2, inverse [0.5, -0.5, 0.5, 0.5], and the
                // solution (1, 1).
                solution[0] = -inverse[0] * c1 - inverse[2] * c2;
                solution[1] = -inverse[1] * c1 - inverse[3] * c2;
            }
            else
            {
                // Parallel lines: the result is 2 only when the constants are proportional,
                // meaning the lines are the same. Otherwise it stays 0 for no intersection.
                ret = 0;     // Warning: singular matrix or unreliable solution
                if (a1 == 0.0)
                {
                    if (b2 * c1 == c2 * b1) ret = 2;  // two coincident lines
                }
                else if (a2 * c1 == c2 * a1) ret = 2;
            }
            ptS = solution;
            return;
        }

        /// <summary>
        /// Element inverse from a 2 y 2 matrix.
        /// </summary>
        /// <param name="A">Element of 2X2 matrix</param>
        /// <returns>A 1 x 4 inverted array.</returns>
        private static double[] DoElementMatrixInverse(double[] A)
        {
            double[] inverse;
            // Exact zero determinant means parallel lines. A nearly singular matrix still passes
            // and can produce very large coordinates.
            double delta = A[0] * A[3] - A[2] * A[1];
            if (delta == 0) return null;
            inverse = new double[4];
            inverse[0] = A[3] / delta;
            inverse[2] = -A[2] / delta;
            inverse[1] = -A[1] / delta;
            inverse[3] = A[0] / delta;
            return inverse;
        }

        /// <summary>
        /// richtung des Polygonpunktes die umlaufrichtung.
        /// </summary>
        public enum PolygonOrientation
        {
            /// <summary>
            /// im uhrzeigersinn.
            /// </summary>
            clockwise = 0,

            /// <summary>
            /// gegen den uhrzeigersinn.
            /// </summary>
            counterclock = 1
        }

        /// <summary>
        /// Orientation of a set of coordinates forming a ring
        /// </summary>
        private enum RingOrientation
        {
            /// <summary>
            /// The coordinates are neither clockwise nor counter-clockwise
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// The coordinates form a clockwise ring
            /// </summary>
            Clockwise = -1,

            /// <summary>
            /// The vertices form a counter-clockwise ring
            /// </summary>
            CounterClockwise = 1
        }
    }
}

namespace Peltator.Api.Math
{
    /// <summary>
    /// Ein Punkt mit X (= geografische Länge) und Y (= geografische Breite).
    /// </summary>
    public struct GeoPoint
    {
        /// <summary>
        /// X-Koordinate bzw. geografische Länge.
        /// </summary>
        public double X;

        /// <summary>
        /// Y-Koordinate bzw. geografische Breite.
        /// </summary>
        public double Y;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        public GeoPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Geografische Breite (= Y).
        /// </summary>
        public double Latitude { get { return Y; } set { Y = value; } }

        /// <summary>
        /// Geografische Länge (= X).
        /// </summary>
        public double Longitude { get { return X; } set { X = value; } }

        public static GeoPoint operator +(GeoPoint a, GeoPoint b)
        {
            return new GeoPoint(a.X + b.X, a.Y + b.Y);
        }

        public static GeoPoint operator -(GeoPoint a, GeoPoint b)
        {
            return new GeoPoint(a.X - b.X, a.Y - b.Y);
        }

        public static GeoPoint operator *(double faktor, GeoPoint p)
        {
            return new GeoPoint(faktor * p.X, faktor * p.Y);
        }
    }
}

namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Returns a coordinate.
    /// </summary>
    public struct LGeoCoordinate
    {
        /// <summary>
        /// Creates the trans coordinate.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public LGeoCoordinate(double x, double y)
        {
            // This is a value type, so each assignment or collection access copies it.
            X = x;
            Y = y;
        }

        /// <summary>
        /// Accessor functions for the x coordinate.(m_CoordinateXXX : World Coordinates) / Also the y coordinate.
        /// </summary>
        public double X;
        public double Y;
    }
}

/*
 * Keeps a growing axis-aligned rectangle of X/Y values. m_blnInit records whether any point or
 * explicit bounds have been given yet. The first AddPoint sets all four limits to that point, and
 * later points only widen them. Set assigns the limits directly. Add merges another box by feeding
 * its two corners through AddPoint. IsPointInBoundbox refuses to answer while the box is still
 * empty.
 */
using System;

namespace Peltator.Api.Math
{
    /// <summary>
    /// Begrenzungsrechteck von Geo-Punkten; leer bis zum ersten Punkt oder Set.
    /// </summary>
    public class GeoBoundbox
    {
        private double m_xMin;
        private double m_xMax;
        private double m_yMin;
        private double m_yMax;
        /// <summary>
        /// Stays false until the first AddPoint or Set. Until then the min and max fields are 0 and
        /// carry no meaning.
        /// </summary>
        private bool m_blnInit;

        public double MinX { get { return m_xMin; } }

        public double MaxX { get { return m_xMax; } }

        public double MinY { get { return m_yMin; } }

        public double MaxY { get { return m_yMax; } }

        public GeoBoundbox()
        {
            m_blnInit = false;
        }

        public GeoBoundbox( GeoBoundbox boundbox )
        {
            if( boundbox == null )
                throw new ArgumentNullException( "boundbox" );

            m_xMin = boundbox.m_xMin;
            m_xMax = boundbox.m_xMax;
            m_yMin = boundbox.m_yMin;
            m_yMax = boundbox.m_yMax;
            // The empty state is copied too, so a copy of an empty box is also empty.
            m_blnInit = boundbox.m_blnInit;
        }

        public GeoBoundbox( GeoPoint[] points )
        {
            if( points == null )
                throw new ArgumentNullException( "points" );

            // An empty array leaves the box uninitialized.
            this.AddPoints( points, points.Length );
        }

        public GeoBoundbox( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            this.Set( minimumX, maximumX, minimumY, maximumY );
        }

        public void Set( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            // Equal minimum and maximum values are allowed, so a box may be a single point or a
            // line.
            if( maximumX < minimumX || maximumY < minimumY )
                throw new ArgumentException( "Boundbox-Values invalid" );

            m_xMin = minimumX;
            m_xMax = maximumX;

            m_yMin = minimumY;
            m_yMax = maximumY;

            m_blnInit = true;
        }

        public bool IsPointInBoundbox( GeoPoint point )
        {
            return this.IsPointInBoundbox( point.X, point.Y );
        }

        public bool IsPointInBoundbox( double x, double y )
        {
            if( !m_blnInit )
                throw new InvalidOperationException( "Boundbox-Object was not initialzed" );

            // The test is inclusive on all four edges. For example, with X in [0,10], x = 10 is
            // inside.
            return m_xMin <= x && x <= m_xMax && m_yMin <= y && y <= m_yMax;
        }

        public void Add( GeoBoundbox bounds )
        {
            if( bounds == null )
                throw new ArgumentNullException( "bounds" );

            // Eine leere Box verändert nichts.
            if( !bounds.m_blnInit )
                return;

            // Adding the min corner and then the max corner is enough to cover the other box. For
            // example, [0,10]x[0,5] plus [8,12]x[-1,3] gives [0,12]x[-1,5].
            this.AddPoint( bounds.MinX, bounds.MinY );
            this.AddPoint( bounds.MaxX, bounds.MaxY );
        }

        public void AddPoints( GeoPoint[] points, int numPoints )
        {
            if( points == null )
                throw new ArgumentNullException( "points" );

            // Only the first numPoints entries are used. numPoints must not exceed points.Length,
            // or indexing throws.
            for( int i = 0; i < numPoints; i++ )
                this.AddPoint( points[i].X, points[i].Y );
        }

        public void AddPoint( GeoPoint point )
        {
            this.AddPoint( point.X, point.Y );
        }

        public void AddPoint( double x, double y )
        {
            // The four comparisons are independent, so one point can widen an X limit and a Y
            // limit at the same time.
            if( m_blnInit )
            {
                if( x < m_xMin )
                    m_xMin = x;
                if( x > m_xMax )
                    m_xMax = x;

                if( y < m_yMin )
                    m_yMin = y;
                if( y > m_yMax )
                    m_yMax = y;
            }
            else
            {
                m_xMin = x;
                m_xMax = x;

                m_yMin = y;
                m_yMax = y;

                m_blnInit = true;
            }
        }
    }
}

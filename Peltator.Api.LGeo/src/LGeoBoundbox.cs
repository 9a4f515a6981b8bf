/*
 * Keeps an axis-aligned rectangle as min and max X and Y plus a flag that tells whether these hold
 * real bounds. A box starts uninitialised. The value constructor, Set, or the first Add or
 * AddPoint initialises it, and later adds only widen it. Point and intersection tests throw while
 * the box is uninitialised. Reset clears only the flag, so the next add overwrites the old numbers
 * instead of merging with them. Equality compares the four bounds and requires both boxes to be
 * initialised.
 */
using System;

namespace Peltator.Api.LGeo
{
    public class LGeoBoundbox
    {
        private double m_xMin;
        private double m_xMax;
        private double m_yMin;
        private double m_yMax;
        /// <summary>
        /// False until bounds are set, and false again after Reset. The MinX to MaxY getters do not
        /// check it, so on such a box they return 0 or the values from before Reset.
        /// </summary>
        private bool m_blnInit;

        public double MinX { get { return m_xMin; } }

        public double MaxX { get { return m_xMax; } }

        public double MinY { get { return m_yMin; } }

        public double MaxY { get { return m_yMax; } }

        public bool IsInit { get { return m_blnInit; } }

        public LGeoBoundbox()
        {
            m_blnInit = false;
        }

        /// <summary>
        /// IsValid needs max &gt;= min on each axis, so zero-width boxes are allowed. For example,
        /// (1, 1, 0, 5) is accepted, while (2, 1, 0, 5) throws.
        /// </summary>
        public LGeoBoundbox( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            if( !LGeoBoundbox.IsValid( minimumX, maximumX, minimumY, maximumY ) )
                throw new ArgumentException( "Boundbox-Values invalid" );

            m_xMin = minimumX;
            m_xMax = maximumX;

            m_yMin = minimumY;
            m_yMax = maximumY;

            m_blnInit = true;
        }

        public void Set( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            if( !LGeoBoundbox.IsValid( minimumX, maximumX, minimumY, maximumY ) )
                throw new ArgumentException( "Boundbox-Values invalid" );

            m_xMin = minimumX;
            m_xMax = maximumX;

            m_yMin = minimumY;
            m_yMax = maximumY;

            m_blnInit = true;
        }

        public bool IsPointInBoundbox( LGeoCoordinate point )
        {
            if( !this.IsInit )
                throw new InvalidOperationException( "Boundbox-Object was not initialzed" );

            // All edges are inclusive. In a box from 0..6 by 0..3, the corner point (6, 3) counts
            // as inside.
            if( m_xMin <= point.X && point.X <= m_xMax && m_yMin <= point.Y && point.Y <= m_yMax )
                return true;
            else
                return false;
        }

        public bool IsPointInBoundbox( double x, double y )
        {
            if( !this.IsInit )
                throw new InvalidOperationException( "Boundbox-Object was not initialzed" );

            if( m_xMin <= x && x <= m_xMax && m_yMin <= y && y <= m_yMax )
                return true;
            else
                return false;
        }

        public void Add( LGeoBoundbox bounds )
        {
            if( bounds == null )
                throw new ArgumentNullException( "bounds" );

            // An uninitialised box adds nothing, so its zero or stale numbers never leak into this
            // union.
            if( !bounds.IsInit )
                return;

            // Forms the union. For example, this box 0..2 by 0..2 plus 1..5 by -1..1 gives 0..5 by
            // -1..2.
            if( this.IsInit == true )
            {
                if( bounds.MinX < m_xMin )
                    m_xMin = bounds.MinX;
                if( bounds.MaxX > m_xMax )
                    m_xMax = bounds.MaxX;

                if( bounds.MinY < m_yMin )
                    m_yMin = bounds.MinY;
                if( bounds.MaxY > m_yMax )
                    m_yMax = bounds.MaxY;
            }
            else
            {
                m_xMin = bounds.MinX;
                m_xMax = bounds.MaxX;

                m_yMin = bounds.MinY;
                m_yMax = bounds.MaxY;

                m_blnInit = true;
            }
        }

        public void Add( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            if( !LGeoBoundbox.IsValid( minimumX, maximumX, minimumY, maximumY ) )
                throw new ArgumentException( "Boundbox-Values invalid" );

            if( this.IsInit == true )
            {
                if( minimumX < m_xMin )
                    m_xMin = minimumX;
                if( maximumX > m_xMax )
                    m_xMax = maximumX;

                if( minimumY < m_yMin )
                    m_yMin = minimumY;
                if( maximumY > m_yMax )
                    m_yMax = maximumY;
            }
            else
            {
                m_xMin = minimumX;
                m_xMax = maximumX;

                m_yMin = minimumY;
                m_yMax = maximumY;

                m_blnInit = true;
            }
        }

        /// <summary>
        /// Reads points[pointOffset] through points[pointOffset + numPoints - 1]. An index past the
        /// array end throws IndexOutOfRangeException, and numPoints of 0 or less adds nothing.
        /// </summary>
        public void AddPoints( LGeoCoordinate[] points, int numPoints, int pointOffset )
        {
            if( points == null )
                throw new ArgumentNullException( "points" );

            for( int i = 0; i < numPoints; i++ )
                this.AddPoint( points[i + pointOffset] );
        }

        public void AddPoints( LGeoCoordinate[] points, int numPoints )
        {
            if( points == null )
                throw new ArgumentNullException( "points" );

            for( int i = 0; i < numPoints; i++ )
                this.AddPoint( points[i] );
        }

        public void AddPoint( LGeoCoordinate point )
        {
            if( this.IsInit == true )
            {
                // Using else-if is sound because min <= max holds once the box is initialised: a
                // value below min cannot also be above max.
                if( point.X < m_xMin )
                    m_xMin = point.X;
                else if( point.X > m_xMax )
                    m_xMax = point.X;

                if( point.Y < m_yMin )
                    m_yMin = point.Y;
                else if( point.Y > m_yMax )
                    m_yMax = point.Y;
            }
            else
            {
                // The first point sets both min and max to itself, which gives a zero-area box at
                // that point.
                m_xMin = point.X;
                m_xMax = point.X;

                m_yMin = point.Y;
                m_yMax = point.Y;

                m_blnInit = true;
            }
        }

        public void AddPoint( double x, double y )
        {
            if( this.IsInit == true )
            {
                if( x < m_xMin )
                    m_xMin = x;
                else if( x > m_xMax )
                    m_xMax = x;

                if( y < m_yMin )
                    m_yMin = y;
                else if( y > m_yMax )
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

        public bool HasIntersection( LGeoBoundbox bounds )
        {
            if( bounds == null )
                throw new ArgumentNullException( "bounds" );

            if( !this.IsInit || !bounds.IsInit )
                throw new InvalidOperationException( "Boundbox-Object was not initialzed" );

            // Separating-axis test on closed intervals. Boxes that only touch are treated as
            // intersecting, for example this MaxX of 5 against the other MinX of 5.
            if( m_xMax < bounds.MinX || bounds.MaxX < m_xMin )
                return false; // X outside of box.
            if( m_yMax < bounds.MinY || bounds.MaxY < m_yMin )
                return false; // Y outside of box.

            return true; // All phases indicate possibility for intersection.
        }

        public void Reset()
        {
            // Only the flag is cleared. The next Add or AddPoint then overwrites the bounds rather
            // than widening them.
            m_blnInit = false;
        }

        public bool HasIntersection( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            if( !this.IsInit )
                throw new InvalidOperationException( "Boundbox-Object was not initialzed" );

            if( m_xMax < minimumX || maximumX < m_xMin )
                return false; // X outside of box.
            if( m_yMax < minimumY || maximumY < m_yMin )
                return false; // Y outside of box.

            return true; // All phases indicate possibility for intersection.
        }

        /// <summary>
        /// Any comparison with NaN is false, so bounds containing NaN pass this check.
        /// </summary>
        public static bool IsValid( double minimumX, double maximumX, double minimumY, double maximumY )
        {
            if( maximumX < minimumX )
                return false;
            if( maximumY < minimumY )
                return false;

            return true;
        }

        public bool Equals( LGeoBoundbox compareBox )
        {
            // An uninitialised box never equals anything, not even itself.
            if( ( object )compareBox == null || !this.IsInit || !compareBox.IsInit )
                return false;

            return this.MaxX == compareBox.MaxX &&
                this.MinX == compareBox.MinX &&
                this.MaxY == compareBox.MaxY &&
                this.MinY == compareBox.MinY;
        }

        public override bool Equals( object obj )
        {
            if( obj == null )
                return false;

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain LGeoBoundbox.
            if( this.GetType() != obj.GetType() )
                return false;

            return this.Equals( ( LGeoBoundbox )obj );
        }

        public override int GetHashCode()
        {
            // Adds the four component hashes. Boxes that are equal under Equals have identical
            // bounds and therefore get the same hash.
            return m_xMin.GetHashCode() +
                m_xMax.GetHashCode() +
                m_yMin.GetHashCode() +
                m_yMax.GetHashCode();
        }
    }
}

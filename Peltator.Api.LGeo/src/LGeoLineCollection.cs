/*
 * Holds a list of lines and can keep a bounding box over every coordinate of every line. With
 * auto-update on, which the parameterless constructor selects, each Add, RemoveAt and Clear
 * rebuilds the box from scratch through RecalcBoundbox. With it off, the caller must call
 * RecalcBoundbox after changes. The BoundBox setter can swap in another box object, and
 * RecalcBoundbox then resets and refills that one.
 */
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    public class LGeoLineCollection : System.Collections.IEnumerable
    {
        private bool m_UpdateBoundbox;
        private List<LGeoLine> m_Lines = new List<LGeoLine>();
        private LGeoBoundbox m_Boundbox = new LGeoBoundbox();

        public LGeoLineCollection()
        {
            m_UpdateBoundbox = true;
        }

        public LGeoLineCollection( bool UpdateBoundbox )
        {
            m_UpdateBoundbox = UpdateBoundbox;
        }

        public LGeoBoundbox BoundBox { get { return m_Boundbox; } set { m_Boundbox = value; } }

        public void Add( LGeoLine line )
        {
            m_Lines.Add( line );

            if( m_UpdateBoundbox )
                this.RecalcBoundbox();
        }

        public void Add( LGeoCoordinateVector vector )
        {
            LGeoLine line = new LGeoLine( vector );

            m_Lines.Add( line );

            if( m_UpdateBoundbox )
                this.RecalcBoundbox();
        }

        public void Add( LGeoCoordinate[] coords )
        {
            LGeoLine line = new LGeoLine( coords );

            m_Lines.Add( line );

            if( m_UpdateBoundbox )
                this.RecalcBoundbox();
        }

        public void Clear()
        {
            m_Lines.Clear();

            if( m_UpdateBoundbox )
                this.RecalcBoundbox();
        }

        public int Count { get { return m_Lines.Count; } }

        public void RemoveAt( int index )
        {
            // Removes by value through Remove, which deletes the first element equal to the line
            // at index. If the same line occurs earlier in the list, that earlier copy is the one
            // removed. An index out of range throws from the indexer.
            m_Lines.Remove( m_Lines[ index ] );

            if( m_UpdateBoundbox )
                this.RecalcBoundbox();
        }

        public void RecalcBoundbox()
        {
            // Each call rescans all coordinates, so adding n lines one at a time with auto-update
            // costs time quadratic in the total size. An empty collection leaves the box
            // uninitialised.
            m_Boundbox.Reset();

            foreach( LGeoLine curLine in m_Lines )
            {
                foreach( LGeoCoordinate curCoord in curLine )
                {
                    m_Boundbox.AddPoint( curCoord );
                }
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach( LGeoLine line in m_Lines )
            {
                yield return line;
            }
        }
    }
}

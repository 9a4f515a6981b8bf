/*
 * Represents a set of points as a coordinate vector with an attribute map. It reports
 * lgeoMultiPoint both through its own GetType and through ILGeoObject.GetTyp. The copy constructor
 * enumerates the source's coordinates and adds them to a new vector, but it leaves the attributes
 * empty. Enumeration yields the coordinates in vector order.
 */
using System.Collections;

namespace Peltator.Api.LGeo
{
    public class LGeoMultiPoint : ILGeoObject, IEnumerable
    {
        private LGeoCoordinateVector m_Coordinates = new LGeoCoordinateVector();
        private LGeoAttributeMap m_Attributes = new LGeoAttributeMap();

        public LGeoMultiPoint()
        {
            this.m_Coordinates = new LGeoCoordinateVector();
        }

        /// <summary>
        /// Only the coordinates are taken from the source. Attributes start as a new empty map.
        /// </summary>
        public LGeoMultiPoint( LGeoMultiPoint point )
        {
            this.m_Coordinates = new LGeoCoordinateVector();
            foreach( LGeoCoordinate c in point )
            {
                this.m_Coordinates.Add( c );
            }
        }

        /// <summary>
        /// A null array throws NullReferenceException when Length is read.
        /// </summary>
        private LGeoMultiPoint( LGeoCoordinate[] coords )
        {
            this.m_Coordinates = new LGeoCoordinateVector();
            for( int c = 0; c < coords.Length; c++ )
            {
                this.m_Coordinates.Add( coords[ c ] );
            }
        }

        /// <summary>
        /// Hides object.GetType only for calls made on this static type. Called through an object
        /// or base reference, GetType still returns the runtime System.Type.
        /// </summary>
        public LGeoObjectType GetType()
        {
            return LGeoObjectType.lgeoMultiPoint;
        }

        public LGeoCoordinateVector Coordinates { get { return this.m_Coordinates; } set { this.m_Coordinates = value; } }

        public LGeoAttributeMap Attributes { get { return m_Attributes; } set { m_Attributes = value; } }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach( LGeoCoordinate coord in m_Coordinates )
                yield return coord;
        }

        LGeoObjectType ILGeoObject.GetTyp()
        {
            return LGeoObjectType.lgeoMultiPoint;
        }
    }
}

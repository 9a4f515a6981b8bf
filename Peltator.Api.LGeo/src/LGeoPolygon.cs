using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Stores a polygon.
    /// </summary>
    public class LGeoPolygon : ILGeoObject
    {
        #region Constructor

        /// <summary>
        /// Creates a polygon.
        /// </summary>
        public LGeoPolygon()
        {
            // The coordinate vector and attribute map come from the field initialisers.
            m_IsHole = false;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="polygon"></param>
        public LGeoPolygon(LGeoPolygon polygon)
        {
            m_IsHole = polygon.IsHole;
            // The vector and the attribute map are shared with the source polygon, not copied, so
            // changes to one show in the other.
            m_Coordinates = polygon.Coordinates;
            m_Attributes = polygon.Attributes;
        }

        /// <summary>
        /// Creates a polygon from an array of coordinates.
        /// </summary>
        /// <param name="coordinates"></param>
        public LGeoPolygon(LGeoCoordinate[] coordinates)
        {
            // The field initialiser has already created the vector, so this adds to it and grows
            // its boundbox.
            m_Coordinates.AddRange(coordinates);
        }

        /// <summary>
        /// Creates a polygon from an array of coordinates.
        /// </summary>
        /// <param name="coordinate"></param>
        /// <param name="isHole"></param>
        public LGeoPolygon(LGeoCoordinate[] coordinate, bool isHole)
            : this(coordinate)
        {
            m_IsHole = isHole;
        }

        /// <summary>
        /// Creates a polygon from a coordinatevector.
        /// </summary>
        /// <param name="vector"></param>
        public LGeoPolygon(LGeoCoordinateVector vector)
            : this()
        {
            // The polygon keeps the caller's vector by reference.
            m_Coordinates = vector;
        }

        /// <summary>
        /// Creates a polygon from a coordinatevector.
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="isHole"></param>
        public LGeoPolygon(LGeoCoordinateVector vector, bool isHole)
        {
            m_IsHole = isHole;
            m_Coordinates = vector;
        }
        #endregion

        /// <summary>
        /// Gives you the info about a hole.
        /// </summary>
        public bool IsHole { get { return m_IsHole; } set { m_IsHole = value; } }

        /// <summary>
        /// returns the stored coordinatevector.
        /// </summary>
        public LGeoCoordinateVector Coordinates { get { return m_Coordinates; } set { m_Coordinates = value; } }

        /// <summary>
        /// Accessor function for the attribute list asssociated with the line.
        /// </summary>
        public LGeoAttributeMap Attributes{ get{ return m_Attributes; } set{m_Attributes = value;}}

        /// <summary>
        /// This hides object.GetType() with a different return type; code typed as object still
        /// gets the runtime Type.
        /// </summary>
        public LGeoObjectType GetType()
        {
            return LGeoObjectType.lgeoPolygon;
        }

        /// <summary>
        /// This explicit implementation is the one that LGeoObjectCollection.AddRange switches on.
        /// </summary>
        LGeoObjectType ILGeoObject.GetTyp()
        {
            return LGeoObjectType.lgeoPolygon;
        }

        #region Fields

        private bool m_IsHole;
        private LGeoCoordinateVector m_Coordinates = new LGeoCoordinateVector();
        private LGeoAttributeMap m_Attributes = new LGeoAttributeMap();
    
        #endregion
    }
}

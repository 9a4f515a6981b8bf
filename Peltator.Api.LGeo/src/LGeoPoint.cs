/*
 * Holds a single X/Y position with an attribute map and reports itself as lgeoPoint.
 */
namespace Peltator.Api.LGeo
{
    public class LGeoPoint : ILGeoObject
    {
        private double m_X;
        private double m_Y;
        private LGeoAttributeMap m_Attributes = new LGeoAttributeMap();

        public LGeoPoint() 
        { 
        }

        public LGeoPoint(LGeoPoint point)
        {
            m_X = point.X;
            m_Y = point.Y;
            // Takes over the source's Attributes value instead of the empty map created by the
            // field initializer.
            m_Attributes = point.Attributes;
        }

        /// <summary>
        /// Points built from coordinates keep the empty attribute map from the field initializer.
        /// </summary>
        public LGeoPoint(double newX, double newY)
        {
            m_X = newX;
            m_Y = newY;
        }

        public double X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public LGeoAttributeMap Attributes
        {
            get { return m_Attributes; }
            set { m_Attributes = value; }
        }

        public LGeoObjectType GetTyp()
        {
            return LGeoObjectType.lgeoPoint;
        }
    }
}

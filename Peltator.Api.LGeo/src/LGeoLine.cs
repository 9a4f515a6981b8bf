/*
 * Holds a polyline as a coordinate vector plus an attribute map and reports itself as lgeoLine.
 * Enumerating a line yields its coordinates, which lets one line be appended to another through
 * AddRange.
 */
using System.Collections;

namespace Peltator.Api.LGeo
{
    public class LGeoLine : IEnumerable, ILGeoObject
    {
        private LGeoCoordinateVector m_coordinates = new LGeoCoordinateVector();
        private LGeoAttributeMap m_attributes = new LGeoAttributeMap();

        public LGeoLine()
        {
        }

        /// <summary>
        /// Copies only the coordinates; the new line starts with an empty attribute map.
        /// </summary>
        public LGeoLine(LGeoLine line)
        {
            m_coordinates.AddRange(line);
        }

        public LGeoLine(LGeoCoordinate[] coords)
        {
            m_coordinates.AddRange(coords);
        }

        public LGeoLine(LGeoCoordinateVector coordinates)
        {
            m_coordinates.AddRange(coordinates);
        }

        /// <summary>
        /// Hides object.GetType for references typed as LGeoLine and returns the same value as
        /// GetTyp.
        /// </summary>
        public LGeoObjectType GetType()
        {
            return LGeoObjectType.lgeoLine;
        }

        public void AddRange(LGeoLine line)
        {
            m_coordinates.AddRange(line);
        }

        public LGeoCoordinateVector Coordinates
        {
            get { return m_coordinates; }
            // Replaces the stored vector itself rather than copying its points into the current
            // one.
            set { m_coordinates = value; }
        }

        public LGeoAttributeMap Attributes
        {
            get { return m_attributes; }
            set { m_attributes = value; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (LGeoCoordinate c in this.m_coordinates)
            {
                yield return c;
            }
        }

        public LGeoObjectType GetTyp()
        {
            return LGeoObjectType.lgeoLine;
        }
    }
}

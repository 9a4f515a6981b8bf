using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Stores a number of coordinates and the total boundingbox.
    /// </summary>
    public class LGeoCoordinateVector : System.Collections.IEnumerable
    {
        #region Constructor

        /// <summary>
        /// Constructs an empty coordinatevector.
        /// </summary>
        public LGeoCoordinateVector()
        {
            // The boundbox starts empty and each Add and AddRange grows it with the new points.
            m_Boundbox = new LGeoBoundbox();
            m_Coordinates = new List<LGeoCoordinate>();
        }

        /// <summary>
        /// Copy-Constructor
        /// </summary>
        /// <param name="vector"></param>
        public LGeoCoordinateVector(LGeoCoordinateVector vector)
            : this()
        {
            // Only the coordinates are taken over; the boundbox stays as built by this(). Call
            // RecalcBoundbox to fit it to the copied points.
            foreach (LGeoCoordinate coord in vector)
            {
                m_Coordinates.Add(coord);
            }
        }

        /// <summary>
        /// Construct a coordinatevector from a list of coordinates.
        /// </summary>
        /// <param name="coords"></param>
        public LGeoCoordinateVector(List<LGeoCoordinate> coords)
            : this()
        {
            // The list is added without touching the boundbox; call RecalcBoundbox if it must
            // cover these points.
            m_Coordinates.AddRange(coords);
        }

        /// <summary>
        /// Construct a coordinatevector from an Array of coordinates.
        /// </summary>
        /// <param name="coordinates"></param>
        public LGeoCoordinateVector(LGeoCoordinate[] coordinates)
            : this()
        {
            // These reassign the fields that this() has already set, so the vector starts empty
            // before the array is copied in.
            m_Boundbox = new LGeoBoundbox();
            m_Coordinates = new List<LGeoCoordinate>();
            foreach (LGeoCoordinate c in coordinates)
            {
                m_Coordinates.Add(c);
            }
        }

        #endregion

        /// <summary>
        /// Returns the latlon vector on the given index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LGeoCoordinate this[int index]
        {
            get
            {
                // This returns a copy of the struct, so changing X or Y on the result does not
                // change the stored coordinate.
                return m_Coordinates[index];
            }
        }

        /// <summary>
        /// Adds an array of coordinates to the collection.
        /// </summary>
        /// <param name="coords"></param>
        public void AddRange(LGeoCoordinate[] coords)
        {
            foreach (LGeoCoordinate c in coords)
            {
                m_Coordinates.Add(c);
            }
            // The boundbox takes the whole array at once, with its length as the point count.
            m_Boundbox.AddPoints(coords, coords.Length);
        }

        /// <summary>
        /// Adds a list of coordinates to the collection.
        /// </summary>
        /// <param name="coords"></param>
        public void AddRange(List<LGeoCoordinate> coords)
        {
            foreach (LGeoCoordinate c in coords)
            {
                m_Coordinates.Add(c);
                m_Boundbox.AddPoint(c);
            }
        }

        /// <summary>
        /// Adds a list of coordinates to the collection.
        /// </summary>
        /// <param name="vec"></param>
        public void AddRange(LGeoCoordinateVector vec)
        {
            foreach (LGeoCoordinate c in vec)
            {
                m_Coordinates.Add(c);
                m_Boundbox.AddPoint(c);
            }
        }

        /// <summary>
        /// Add a list of coordinates to the collection
        /// </summary>
        /// <param name="coords"></param>
        private void AddRange(IEnumerable<LGeoCoordinate> coords)
        {
            // The sequence is walked twice, once for the boundbox and once for the list, so it
            // must give the same items both times.
            foreach (LGeoCoordinate coordinate in coords)
            {
                m_Boundbox.AddPoint(coordinate);
            }
            m_Coordinates.AddRange(coords);
        }

        /// <summary>
        /// Add a line to the collection
        /// </summary>
        /// <param name="line"></param>
        public void AddRange(LGeoLine line)
        {
            foreach (LGeoCoordinate c in line)
            {
                m_Coordinates.Add(c);
                m_Boundbox.AddPoint(c);
            }
        }

        /// <summary>
        /// Add a coordinate to the collection
        /// </summary>
        /// <param name="coord"></param>
        public void Add(LGeoCoordinate coord)
        {
            m_Coordinates.Add(coord);
            m_Boundbox.AddPoint(coord);
        }

        /// <summary>
        /// Add a coordinate to the collection
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Add(double x, double y)
        {
            m_Boundbox.AddPoint(x, y);
            m_Coordinates.Add(new LGeoCoordinate(x, y));
        }

        /// <summary>
        /// Accessor function to get the already computed boundbox.
        /// </summary>
        public LGeoBoundbox Boundbox { get { return m_Boundbox; } set { m_Boundbox = value; } }

        /// <summary>
        /// Enumerator.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Yields in insertion order; changing the list during the loop makes List<T> throw.
            foreach (LGeoCoordinate c in m_Coordinates)
            {
                yield return c;
            }
        }

        /// <summary>
        /// Removes the latlon vector from the collection.
        /// </summary>
        public void Clear()
        {
            // Only the coordinates are removed; the boundbox keeps the extent it had before.
            m_Coordinates.Clear();
        }

        /// <summary>
        /// Returns the number of latrans vector in this collection.
        /// </summary>
        public int Count { get { return m_Coordinates.Count; } }

        #region Fields

        /// <summary>
        /// Removes the coordinate at the given position from the collection.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            m_Coordinates.RemoveAt(index);
        }

        /// <summary>
        /// Recalculate the boundbox if one of the coordinates has been changed by the [] Opearator.
        /// </summary>
        public void RecalcBoundbox()
        {
            // Resets first so that points that were removed no longer widen the box; with no
            // coordinates the box stays in its reset state.
            m_Boundbox.Reset();
            foreach (LGeoCoordinate c in m_Coordinates)
            {
                m_Boundbox.AddPoint(c);
            }
        }

        private List<LGeoCoordinate> m_Coordinates;
        /// <summary>
        /// This is public and also reachable through Boundbox, so outside code can replace it or
        /// share it between vectors.
        /// </summary>
        public LGeoBoundbox m_Boundbox; //< the boundingbox of the coordinate vector.

        #endregion
    
    }
}

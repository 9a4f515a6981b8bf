using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Holds objects of any ILGeoObject kind in insertion order.
    /// </summary>
    public class LGeoObjectCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// The setter replaces the list itself, so outside code can share it or add to it directly.
        /// </summary>
        public List<ILGeoObject> ObjectList { get { return m_Objects; } set { m_Objects = value; } }

        /// <summary>
        /// Add a LGeoPoint to the list.
        /// </summary>
        /// <param name="point"></param>
        public void Add(LGeoPoint point)
        {
            m_Objects.Add(point);
        }

        /// <summary>
        /// Add a LGeoLine to the list.
        /// </summary>
        /// <param name="line"></param>
        public void Add(LGeoLine line)
        {
            m_Objects.Add(line);
        }

        /// <summary>
        /// Add a LGeoPolygon to the list.
        /// </summary>
        /// <param name="polygon"></param>
        public void Add(LGeoPolygon polygon)
        {
            m_Objects.Add(polygon);
        }

        /// <summary>
        /// Add a LGeoMultiPoint to the list.
        /// </summary>
        /// <param name="multiPoint"></param>
        public void Add(LGeoMultiPoint multiPoint)
        {
            m_Objects.Add(multiPoint);
        }

        /// <summary>
        /// Add a LGeoMultiLine to the list.
        /// </summary>
        /// <param name="multiLine"></param>
        public void Add(LGeoMultiLine multiLine)
        {
            m_Objects.Add(multiLine);
        }

        /// <summary>
        /// Add a LGeoMultiPolygon to the list.
        /// </summary>
        /// <param name="multiPolygon"></param>
        public void Add(LGeoMultiPolygon multiPolygon)
        {
            m_Objects.Add(multiPolygon);
        }

        /// <summary>
        /// Add a LGeoTreatmentGrid to the list.
        /// </summary>
        /// <param name="grid"></param>
        public void Add(LGeoTreatmentGrid grid)
        {
            m_Objects.Add(grid);
        }

        /// <summary>
        /// Add a LGeoTreatmentMap to the list.
        /// </summary>
        /// <param name="map"></param>
        public void Add(LGeoTreatmentMap map)
        {
            m_Objects.Add(map);
        }

        /// <summary>
        /// Adds a list of objects to the collection.
        /// </summary>
        /// <param name="objects"></param>
        public void AddRange(LGeoObjectCollection objects)
        {
            foreach (ILGeoObject obj in objects.ObjectList)
            {
                switch (obj.GetTyp())
                {
                    // "as" gives null when GetTyp does not match the actual class, and that null
                    // is then added to the list.
                    case LGeoObjectType.lgeoPoint:
                        Add(obj as LGeoPoint);
                        break;

                    case LGeoObjectType.lgeoLine:
                        Add(obj as LGeoLine);
                        break;

                    case LGeoObjectType.lgeoPolygon:
                        Add(obj as LGeoPolygon);
                        break;

                    case LGeoObjectType.lgeoMultiPoint:
                        Add(obj as LGeoMultiPoint);
                        break;

                    case LGeoObjectType.lgeoMultiLine:
                        Add(obj as LGeoMultiLine);
                        break;

                    case LGeoObjectType.lgeoMultiPolygon:
                        Add(obj as LGeoMultiPolygon);
                        break;

                    case LGeoObjectType.lgeoTreatmentGrid:
                        Add(obj as LGeoTreatmentGrid);
                        break;

                    case LGeoObjectType.lgeoTreatmentMap:
                        Add(obj as LGeoTreatmentMap);
                        break;

                    default:
                        // Only reached for a type value outside the declared enum members.
                        throw new Exception("Fehler beim Hinzufügen von Objekten zur ObjectCollection");
                }
            }
        }

        /// <summary>
        /// Clears the collection.
        /// </summary>
        public void Clear()
        {
            m_Objects.Clear();
        }

        /// <summary>
        /// returns the number of objects in this collection.
        /// </summary>
        public int Count {get{return m_Objects.Count;}}

        /// <summary>
        /// removes the object anf given index from the collection.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(uint index)
        {
            // An index past the end is ignored instead of throwing. Since the index is unsigned,
            // it cannot be negative.
            if (index >= m_Objects.Count)
            {
                // Return, if the index is too large
                return;
            }

            m_Objects.RemoveAt((int)index);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (ILGeoObject obj in m_Objects)
            {
                yield return obj;
            }
        }

        private List<ILGeoObject> m_Objects = new List<ILGeoObject>();
    };
}

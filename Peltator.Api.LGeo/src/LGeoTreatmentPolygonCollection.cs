/*
 * Keeps an ordered list of treatment polygons together with a bounding box covering them. When box
 * updates are on, which the parameterless constructor selects, Add and AddRange grow the box by
 * each polygon's Polygons.BoundBox. RemoveAt instead rebuilds it through RecalcBoundbox, since a
 * box can only be grown by adding. With updates off, the box changes only through the BoundBox
 * setter or an explicit RecalcBoundbox call. Clear leaves BoundBox as it was; RecalcBoundbox on
 * the emptied collection resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    public class LGeoTreatmentPolygonCollection : IEnumerable
    {
        private List<LGeoTreatmentPolygon> m_Polygons = new List<LGeoTreatmentPolygon>();
        private LGeoBoundbox m_BoundBox = new LGeoBoundbox();
        private bool m_UpdateBoundbox;

        public LGeoTreatmentPolygonCollection()
        {
            m_UpdateBoundbox = true;
        }

        public LGeoTreatmentPolygonCollection(bool updateBoundbox)
        {
            m_UpdateBoundbox = updateBoundbox;
        }

        public LGeoBoundbox BoundBox
        {
            get { return m_BoundBox; }
            set { m_BoundBox = value; }
        }

        public void Add(LGeoTreatmentPolygon polygon)
        {
            if (m_UpdateBoundbox)
            {
                m_BoundBox.Add(polygon.Polygon.Polygons.BoundBox);
            }
            m_Polygons.Add(polygon);
        }

        /// <summary>
        /// The flag is checked once and then every item is appended in order. Passing this same
        /// collection makes the list grow while it is being enumerated, which the list enumerator
        /// rejects with InvalidOperationException.
        /// </summary>
        public void AddRange(LGeoTreatmentPolygonCollection polygons)
        {
            if (m_UpdateBoundbox)
            {
                foreach (LGeoTreatmentPolygon treatmentPolygon in polygons)
                {
                    m_BoundBox.Add(treatmentPolygon.Polygon.Polygons.BoundBox);
                    m_Polygons.Add(treatmentPolygon);
                }
            }
            else
            {
                foreach (LGeoTreatmentPolygon treatmentPolygon in polygons)
                {
                    m_Polygons.Add(treatmentPolygon);
                }
            }
            
        }

        public void Clear()
        {
            m_Polygons.Clear();
        }

        public int Count
        {
            get { return m_Polygons.Count; }
        }

        /// <summary>
        /// An index at or past Count is ignored without error, and the unsigned type rules out
        /// negative indices.
        /// </summary>
        public void RemoveAt(uint index)
        {
            if (index >= m_Polygons.Count)
            {
                return;
            }
            m_Polygons.RemoveAt((int)index);
            if (m_UpdateBoundbox)
            {
                RecalcBoundbox();
            }
        }

        /// <summary>
        /// Resets the box and grows it again from every remaining polygon; it runs regardless of
        /// the update flag.
        /// </summary>
        public void RecalcBoundbox()
        {
            m_BoundBox.Reset();
            foreach (LGeoTreatmentPolygon treatmentPolygon in m_Polygons)
            {
                m_BoundBox.Add(treatmentPolygon.Polygon.Polygons.BoundBox);
            }
        }

        /// <summary>
        /// Iterates the underlying list lazily, so adding or removing polygons during a foreach
        /// over the collection causes the list enumerator to throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (LGeoTreatmentPolygon treatmentPolygon in m_Polygons)
            {
                yield return treatmentPolygon;
            }
        }
    }
}

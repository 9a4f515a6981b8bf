using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using Peltator.Api.Math;

namespace Peltator.Api.Grafik
{
    /// <summary>
    /// Klasse zum darstellen einer Linie.
    /// </summary>
    public class CGeoLinie
    {
        /// <summary>
        /// Only AddPoint adds to this list, so every element is a GeoPoint and the casts in Draw,
        /// BerechneLaenge and GetPoints hold.
        /// </summary>
        private ArrayList    m_Punkte  = null;
        /// <summary>
        /// Grows with each AddPoint, so it always encloses every point in m_Punkte.
        /// </summary>
        private GeoBoundbox  m_Boundbox = null;
        #region Konstruktoren
        /// <summary>
        /// Konstruktor
        /// </summary>
        public CGeoLinie()
        {
            m_Punkte = new ArrayList();
            m_Boundbox = new GeoBoundbox();
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="_lineToCopy">Linie die dupliziert werden soll</param>
        public CGeoLinie(CGeoLinie _lineToCopy) : this()
        {
            // A null source leaves the empty line already built by this().
            if (null != _lineToCopy)
            {
                m_Boundbox = new GeoBoundbox(_lineToCopy.Boundbox);
                // A new list is built from the returned array, so later AddPoint calls on the copy
                // leave the source line's list unchanged.
                m_Punkte = new ArrayList(_lineToCopy.GetPoints());
            }
        }
        #endregion
        #region Eigenschaften
        /// <summary>
        /// Rückgabe der Anzahl der Punkte der Linie
        /// </summary>
        public int AnzahlPunkte { get { if (null == m_Punkte) return 0; return m_Punkte.Count; } } 
        /// <summary>
        /// Rückgabe der Box
        /// </summary>
        public GeoBoundbox Boundbox { get { return m_Boundbox; } }
        #endregion
        #region Methoden
        /// <summary>
        /// Hinzufügen eines weiteren Punktes
        /// </summary>
        /// <param name="point">Punkt</param>
        public void AddPoint(GeoPoint point)
        {
            m_Punkte.Add(point);
            m_Boundbox.AddPoint(point);
        }
        /// <summary>
        /// Zeichen der Linie in der übergebenen Graphik
        /// </summary>
        /// <param name="graph">Graphik</param>
        /// <param name="gpsmap">GPSMap</param>
        public void Draw(Graphics graph, GpsMap gpsmap)
        {
            // Fewer than two points gives no segment, so nothing is drawn.
            if (m_Punkte.Count > 1)
            {
                Point ptStart = new Point();
                Point ptEnd = new Point();
                GeoPoint actPoint = new GeoPoint();
                Pen pen = new Pen(Color.Blue, 2.0f);

                actPoint = (GeoPoint)m_Punkte[0];
                actPoint = gpsmap.WorldToScreen(actPoint);
                // Convert.ToInt32 rounds to the nearest pixel and sends halves to even, so 2.5
                // becomes 2 and 3.5 becomes 4.
                ptStart.X = Convert.ToInt32(actPoint.X);
                ptStart.Y = Convert.ToInt32(actPoint.Y);
                for (int i = 1; i < m_Punkte.Count; i++)
                {
                    actPoint = (GeoPoint)m_Punkte[i];
                    actPoint = gpsmap.WorldToScreen(actPoint);
                    ptEnd.X = Convert.ToInt32(actPoint.X);
                    ptEnd.Y = Convert.ToInt32(actPoint.Y);
                    graph.DrawLine(pen, ptStart, ptEnd);
                    // Point is a struct, so this copies. Each segment starts where the previous
                    // one ended, and n points give n-1 segments.
                    ptStart = ptEnd;
                }
                pen.Dispose();
            }
        }
        /// <summary>
        /// Berechnung der Länge der Linie
        /// </summary>
        /// <returns>Länge der Linie in Metern</returns>
        public double  BerechneLaenge()
        {
            double dblLaenge = 0.0;

            // Empty and single-point lines have length 0.
            if (m_Punkte.Count > 1)
            {
                GeoPoint ptLastPoint = new GeoPoint();

                ptLastPoint = (GeoPoint)m_Punkte[0];
                for (int i = 1; i < m_Punkte.Count; i++)
                {
                    // Sums consecutive segments. For segments of 100 and 50, the result is 150.
                    dblLaenge += GeoBerechnungen.KartDistanzPunkte(ptLastPoint, (GeoPoint)m_Punkte[i]);
                    ptLastPoint = (GeoPoint)m_Punkte[i];
                }
            }

            return dblLaenge;
        }
        /// <summary>
        /// Rückgabe eines bestimmtens Punktes der Linie
        /// </summary>
        /// <param name="index">Index des Punktes</param>
        /// <returns>gewünschter Punkt</returns>
        public GeoPoint GetPoint(ushort index)
        {
            // An index past the end returns (0,0) rather than throwing, and a caller cannot tell
            // this from a real point at (0,0).
            GeoPoint ptReturn = new GeoPoint(0, 0);

            if (m_Punkte.Count > 0 && index < m_Punkte.Count)
            {
                ptReturn = (GeoPoint)m_Punkte[index];
            }
            return ptReturn;
        }
        /// <summary>
        /// Rückgabe aller Punkte einer Linie
        /// </summary>
        /// <returns>Array mit Geo-Punkten</returns>
        public GeoPoint[] GetPoints()
        {
            // Returns a new array on each call, and an empty array when there are no points.
            return m_Punkte.ToArray(typeof(GeoPoint)) as GeoPoint[];
        }
        /// <summary>
        /// Klont die Linie
        /// </summary>
        /// <returns>Linie</returns>
        public CGeoLinie Clone()
        {
            CGeoLinie geoLinieReturn = new CGeoLinie();

            // Rebuilt through AddPoint, so the clone's box is computed from the points rather than
            // copied.
            foreach (GeoPoint ptTemp in m_Punkte)
            {
                geoLinieReturn.AddPoint(ptTemp);
            }
            return geoLinieReturn;
        }
        
        #endregion

    }
}

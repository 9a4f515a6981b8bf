using System.Drawing;

using Peltator.Api.Math;

namespace Peltator.Api.Grafik
{
    /// <summary>
    /// Kartenausschnitt: bildet Weltkoordinaten auf Bildschirmpunkte einer Zeichenfläche ab.
    /// </summary>
    public class GpsMap
    {
        private GeoBoundbox m_Ausschnitt;
        private Size m_Groesse;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="ausschnitt">sichtbarer Bereich in Weltkoordinaten</param>
        /// <param name="groesse">Größe der Zeichenfläche in Pixeln</param>
        public GpsMap(GeoBoundbox ausschnitt, Size groesse)
        {
            m_Ausschnitt = ausschnitt;
            m_Groesse = groesse;
        }

        /// <summary>
        /// Umrechnung einer Weltkoordinate in Bildschirmkoordinaten; der Maßstab ist in beiden
        /// Richtungen gleich, Y wächst nach unten.
        /// </summary>
        /// <param name="point">Weltkoordinate</param>
        /// <returns>Bildschirmkoordinate</returns>
        public GeoPoint WorldToScreen(GeoPoint point)
        {
            double breite = m_Ausschnitt.MaxX - m_Ausschnitt.MinX;
            double hoehe = m_Ausschnitt.MaxY - m_Ausschnitt.MinY;
            double massstab = System.Math.Min(m_Groesse.Width / breite, m_Groesse.Height / hoehe);
            return new GeoPoint((point.X - m_Ausschnitt.MinX) * massstab, (m_Ausschnitt.MaxY - point.Y) * massstab);
        }
    }
}

using System.Collections.Generic;
using SharpMap.Geometries;
using navGuideDesktopV2.Enums;

namespace navGuideDesktopV2.Struct
{
    /// <summary>
    /// Informationen eines Schlages: welche Abschnitte vorhanden sind, ihre Geometrien und das
    /// Rechteck, das sie umschließt.
    /// </summary>
    public class FieldInfo
    {
        /// <summary>
        /// Angezeigter Schlagname.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Schlagname, wie er im Speicher steht.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Formatversion des Schlages; leer, solange keine gelesen wurde.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Die Daten des Schlages konnten nicht gelesen werden.
        /// </summary>
        public bool Corrupted { get; set; }

        /// <summary>
        /// Die vorhandenen Abschnitte.
        /// </summary>
        public NavGuideObjectTypes AvailableFieldInfo { get; set; }

        /// <summary>
        /// Die Objekte je Abschnitt; null, solange keines gelesen wurde.
        /// </summary>
        public Dictionary<NavGuideObjectTypes, NavGuideObject> FieldObjects { get; set; }

        /// <summary>
        /// Umschließendes Rechteck aller Objekte; null, wenn es keine gibt.
        /// </summary>
        public BoundingBox FieldObjectsBoundBox { get; set; }

        /// <summary>
        /// Referenzpunkt der GPS-Kalibrierung (WGS84); null, wenn keiner gesetzt ist.
        /// </summary>
        public Point GpsCalibRefPoint { get; set; }

        public FieldInfo()
        {
            Version = string.Empty;
        }
    }
}

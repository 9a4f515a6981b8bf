using navGuideDesktopV2.Enums;

namespace navGuideDesktopV2.Struct
{
    /// <summary>
    /// Ein zu exportierendes Objekt eines Schlages.
    /// </summary>
    public class ExportStruct
    {
        /// <summary>
        /// Pfad der Shape-Datei ohne Endung.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Der Abschnitt; bei RefPoint nicht benutzt.
        /// </summary>
        public NavGuideObjectTypes NavGuideObject { get; set; }

        /// <summary>
        /// Den Referenzpunkt exportieren.
        /// </summary>
        public bool RefPoint { get; set; }

        /// <summary>
        /// Fahrspuren als ein Polygon, an der Feldgrenze abgeschnitten ("Komplexes Polygon").
        /// </summary>
        public bool Clipped { get; set; }
    }
}

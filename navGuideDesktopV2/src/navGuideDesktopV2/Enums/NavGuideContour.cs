namespace navGuideDesktopV2.Enums
{
    /// <summary>
    /// Art der Leitlinie. Bei NavGuide V1 steht der Wert als NavMode im Kopf der Fahrspuren; 0
    /// (Unknown) heißt, dass keine Leitlinie gesetzt ist.
    /// </summary>
    public enum NavGuideContour
    {
        /// <summary>
        /// Keine bzw. unbekannte Leitlinie.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// AB-Linie.
        /// </summary>
        ABLine = 1,
        /// <summary>
        /// Punkt A und Winkel.
        /// </summary>
        AplusAngle = 2,
        /// <summary>
        /// Geglättete Kontur.
        /// </summary>
        SmoothedContour = 3,
        /// <summary>
        /// Identische Kontur.
        /// </summary>
        IdenticalContour = 4,
        /// <summary>
        /// Nur zur Anzeige: die verlängerte AB- bzw. A+-Linie.
        /// </summary>
        IncreaseLine = 5
    }
}

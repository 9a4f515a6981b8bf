namespace navGuideDesktopV2.Enums
{
    /// <summary>
    /// Herkunft einer Applikationskarte; sie bestimmt die Spalte mit dem Zonenwert.
    /// </summary>
    public enum ApplicationMapType
    {
        /// <summary>
        /// Unbekannt.
        /// </summary>
        Unknonw,
        /// <summary>
        /// Farmstar (Spalte NO).
        /// </summary>
        Farmstar,
        /// <summary>
        /// Agro-Net (Spalte WERT).
        /// </summary>
        AgroNet,
        /// <summary>
        /// Landasin (Spalte WERT).
        /// </summary>
        Landasin
    }
}

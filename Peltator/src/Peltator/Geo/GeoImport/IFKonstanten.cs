namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Konstanten für den Importfilter 
    /// </summary>
    internal sealed class IFKonstanten
    {
        /// <summary>
        /// This text is compared or shown as is, so changing it changes what matches.
        /// </summary>
        public static readonly string textUserDefined = "Benutzerdefiniert";
    }
}

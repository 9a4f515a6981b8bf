namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Dezimaltrennzeichen, das der Spaltensortierer vor der Zahlerkennung ersetzt.
    /// </summary>
    internal static class Resources8
    {
        internal const string SeparatorSearch = ",";
        internal const string SeparatorReplace = ".";
    }
}

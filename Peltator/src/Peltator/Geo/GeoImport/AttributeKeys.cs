namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Schlüssel der Attribute, die der Import an Geo-Objekte hängt.
    /// </summary>
    internal static class AttributeKeys
    {
        public const string SprayMark = "SprayMark";
    }
}

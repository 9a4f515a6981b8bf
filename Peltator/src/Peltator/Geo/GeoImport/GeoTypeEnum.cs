namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Geometrietyp eines Geo-Objekts
    /// </summary>
    public enum GeoTypeEnum
    {
        Point,
        PolyLine,
        Polygon
    }
}

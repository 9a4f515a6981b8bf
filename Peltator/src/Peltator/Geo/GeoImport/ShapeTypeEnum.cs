using System;

namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Auswahl der einzulesenden Geometriearten; die Werte lassen sich kombinieren.
    /// </summary>
    [Flags]
    public enum ShapeTypeEnum
    {
        Point = 1,
        PolyLine = 2,
        Polygon = 4
    }
}

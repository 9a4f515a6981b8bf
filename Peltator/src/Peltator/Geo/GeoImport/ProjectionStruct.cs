/*
 * Mutable value type grouping an integer SRID with two string properties.
 */
namespace Peltator.Geo.GeoImport
{
    public struct ProjectionStruct
    {
        public int SRID { get; set; }
        public string Name { get; set; }
        public string InitString { get; set; }
    }
}

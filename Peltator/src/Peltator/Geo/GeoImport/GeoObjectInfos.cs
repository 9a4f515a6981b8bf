/*
 * Holds one imported geo object: its coordinates, geometry type and name-value attribute pairs;
 * Add overwrites rather than appends.
 */
using Peltator.Api.Math;

namespace Peltator.Geo.GeoImport
{
    class GeoObjectInfos
    {
        public GeoPoint[] Coordinates;
        internal DBaseInfos[] DBaseInfo;
        public GeoTypeEnum GeoType;
    }

    class DBaseInfos
    {
        internal string Name { get; set; }
        internal string Value { get; set; }

        internal void Add(string Name, string Value)
        {
            this.Name = Name;
            this.Value = Value;
        }
    }
}

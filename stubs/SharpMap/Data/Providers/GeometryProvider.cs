// Stand-in (replacement) for SharpMap 0.9: SharpMap.Data.Providers.GeometryProvider, a data source
// holding geometries in memory.
using System.Collections.Generic;
using SharpMap.Geometries;

namespace SharpMap.Data.Providers
{
    public class GeometryProvider
    {
        public GeometryProvider(Geometry geometry)
        {
            Geometries = new List<Geometry> { geometry };
        }

        public List<Geometry> Geometries { get; set; }

        /// <summary>
        /// Box around all geometries; null when none has coordinates.
        /// </summary>
        public BoundingBox GetExtents()
        {
            return Geometry.Join(Geometries);
        }
    }
}

using Peltator.Api.Math;
using Peltator.Geo.GeoImport;
using NamedLabels;

namespace GeoImportData
{
    /// <summary>
    /// Geometriedaten eines eingelesenen Shapes
    /// </summary>
    internal class ShapeData
    {
        /// <summary>
        /// Punkte des Shapes
        /// </summary>
        public GeoPoint[] Points;

        /// <summary>
        /// Teile des Shapes
        /// </summary>
        internal ShapePart[] Parts;

        /// <summary>
        /// Geometrietyp des Shapes
        /// </summary>
        public GeoTypeEnum GeoType;
    }
}

/*
 * Bundles a SharpMap geometry with a display color and an attribute object, settable through
 * properties or constructors.
 */
using System.Drawing;
using SharpMap.Geometries;

namespace navGuideDesktopV2.Struct
{
    public class NavGuideGeometryObject
    {
        public SharpMap.Geometries.Geometry FieldGeometry { get; set; }

        public Color ObjectColor { get; set;}

        public Attribute Attributes { get; set; }

        public NavGuideGeometryObject ()
        {
        }

        public NavGuideGeometryObject(SharpMap.Geometries.Geometry fieldGeometry, Color objectColor, Attribute attributes)
        {
            FieldGeometry = fieldGeometry;
            ObjectColor = objectColor;
            Attributes = attributes;
        }

        /// <summary>
        /// Chains to the three-argument constructor, so a geometry-only object starts with a
        /// transparent color and null Attributes until the caller sets them.
        /// </summary>
        public NavGuideGeometryObject (SharpMap.Geometries.Geometry fieldGeometry):this(fieldGeometry, Color.Transparent, null)
        {
        }
    }
}

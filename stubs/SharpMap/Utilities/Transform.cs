// Stand-in (replacement) for SharpMap 0.9: SharpMap.Utilities.Transform, between world coordinates
// and image pixels of a map (pixel Y runs downwards, world Y upwards).
using System.Drawing;
using Point = SharpMap.Geometries.Point;

namespace SharpMap.Utilities
{
    public static class Transform
    {
        /// <summary>
        /// Pixel position of a world point.
        /// </summary>
        public static PointF WorldtoMap(Point p, Map map)
        {
            double left = map.Center.X - map.Zoom * 0.5;
            double top = map.Center.Y + map.MapHeight * 0.5;
            return new PointF((float)((p.X - left) / map.PixelWidth), (float)((top - p.Y) / map.PixelHeight));
        }

        /// <summary>
        /// World point at a pixel position.
        /// </summary>
        public static Point MapToWorld(PointF p, Map map)
        {
            double left = map.Center.X - map.Zoom * 0.5;
            double top = map.Center.Y + map.MapHeight * 0.5;
            return new Point(left + p.X * map.PixelWidth, top - p.Y * map.PixelHeight);
        }
    }
}

// Stand-in (replacement) for SharpMap 0.9: SharpMap.Geometries.BoundingBox with the members that
// the program and the map call.
namespace SharpMap.Geometries
{
    /// <summary>
    /// Axis-parallel box given by its lower-left (Min) and upper-right (Max) corner.
    /// </summary>
    public class BoundingBox
    {
        public BoundingBox(double minX, double minY, double maxX, double maxY)
        {
            Min = new Point(System.Math.Min(minX, maxX), System.Math.Min(minY, maxY));
            Max = new Point(System.Math.Max(minX, maxX), System.Math.Max(minY, maxY));
        }

        public Point Min { get; set; }
        public Point Max { get; set; }

        public double Width
        {
            get { return Max.X - Min.X; }
        }

        public double Height
        {
            get { return Max.Y - Min.Y; }
        }

        public Point GetCentroid()
        {
            return new Point((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2);
        }

        /// <summary>
        /// New box around this one and the given one; a null box adds nothing.
        /// </summary>
        public BoundingBox Join(BoundingBox box)
        {
            if (box == null)
                return new BoundingBox(Min.X, Min.Y, Max.X, Max.Y);
            return new BoundingBox(System.Math.Min(Min.X, box.Min.X), System.Math.Min(Min.Y, box.Min.Y),
                System.Math.Max(Max.X, box.Max.X), System.Math.Max(Max.Y, box.Max.Y));
        }
    }
}

// Stand-in (replacement) for SharpMap 0.9: the geometry classes of SharpMap.Geometries with the
// members that the program calls (simple features in two dimensions).
using System.Collections.Generic;

namespace SharpMap.Geometries
{
    /// <summary>
    /// Base of all geometries.
    /// </summary>
    public abstract class Geometry
    {
        /// <summary>
        /// Smallest axis-parallel box around the geometry; null when it has no coordinates.
        /// </summary>
        public abstract BoundingBox GetBoundingBox();

        /// <summary>
        /// Box around all given geometries; null when none has coordinates.
        /// </summary>
        internal static BoundingBox Join<T>(IEnumerable<T> geometries) where T : Geometry
        {
            BoundingBox box = null;
            foreach (T g in geometries)
                box = (box == null) ? g.GetBoundingBox() : box.Join(g.GetBoundingBox());
            return box;
        }
    }

    public class Point : Geometry
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point()
        {
        }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public override BoundingBox GetBoundingBox()
        {
            return new BoundingBox(X, Y, X, Y);
        }

        /// <summary>
        /// Pixel position of the point in the map's image.
        /// </summary>
        public System.Drawing.PointF TransformToImage(Map map)
        {
            return Utilities.Transform.WorldtoMap(this, map);
        }
    }

    public class LineString : Geometry
    {
        public List<Point> Vertices { get; set; }

        public LineString() : this(new List<Point>())
        {
        }

        public LineString(List<Point> vertices)
        {
            Vertices = vertices;
        }

        public int NumPoints
        {
            get { return Vertices.Count; }
        }

        public override BoundingBox GetBoundingBox()
        {
            return Join(Vertices);
        }
    }

    public class LinearRing : LineString
    {
        public LinearRing() : base()
        {
        }

        public LinearRing(List<Point> vertices) : base(vertices)
        {
        }

        /// <summary>
        /// True when the vertices run counter-clockwise (positive signed area).
        /// </summary>
        public bool IsCCW()
        {
            double twiceArea = 0;
            for (int i = 0, j = Vertices.Count - 1; i < Vertices.Count; j = i++)
                twiceArea += Vertices[j].X * Vertices[i].Y - Vertices[i].X * Vertices[j].Y;
            return twiceArea > 0;
        }

        /// <summary>
        /// True when the point lies inside the ring (crossing count of a ray to +X).
        /// </summary>
        public bool IsPointWithin(Point p)
        {
            bool inside = false;
            for (int i = 0, j = Vertices.Count - 1; i < Vertices.Count; j = i++)
            {
                Point a = Vertices[i];
                Point b = Vertices[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }

    public class Polygon : Geometry
    {
        public LinearRing ExteriorRing { get; set; }
        public List<LinearRing> InteriorRings { get; set; }

        public Polygon(LinearRing exteriorRing) : this(exteriorRing, new List<LinearRing>())
        {
        }

        public Polygon(LinearRing exteriorRing, List<LinearRing> interiorRings)
        {
            ExteriorRing = exteriorRing;
            InteriorRings = interiorRings;
        }

        public override BoundingBox GetBoundingBox()
        {
            return ExteriorRing == null ? null : ExteriorRing.GetBoundingBox();
        }
    }

    public class MultiPoint : Geometry
    {
        public List<Point> Points { get; set; }

        public MultiPoint()
        {
            Points = new List<Point>();
        }

        public override BoundingBox GetBoundingBox()
        {
            return Points == null ? null : Join(Points);
        }
    }

    public class MultiLineString : Geometry
    {
        public List<LineString> LineStrings { get; set; }

        public MultiLineString()
        {
            LineStrings = new List<LineString>();
        }

        public override BoundingBox GetBoundingBox()
        {
            return LineStrings == null ? null : Join(LineStrings);
        }
    }

    public class MultiPolygon : Geometry
    {
        public List<Polygon> Polygons { get; set; }

        public MultiPolygon()
        {
            Polygons = new List<Polygon>();
        }

        public override BoundingBox GetBoundingBox()
        {
            return Polygons == null ? null : Join(Polygons);
        }
    }
}

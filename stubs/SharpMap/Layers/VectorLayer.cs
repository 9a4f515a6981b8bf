// Stand-in (replacement) for SharpMap 0.9: SharpMap.Layers, a layer base and the VectorLayer that
// draws its data source's geometries with its VectorStyle.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SharpMap.Data.Providers;
using SharpMap.Geometries;
using SharpMap.Styles;
using SharpMap.Utilities;
using Point = SharpMap.Geometries.Point;

namespace SharpMap.Layers
{
    public abstract class Layer
    {
        /// <summary>
        /// World box of the layer's content; null when it has none.
        /// </summary>
        public abstract BoundingBox Envelope { get; }

        public abstract void Render(Graphics g, Map map);
    }

    public class VectorLayer : Layer
    {
        public VectorLayer(string layername)
        {
            Style = new VectorStyle();
        }

        public GeometryProvider DataSource { get; set; }

        public VectorStyle Style { get; set; }

        public override BoundingBox Envelope
        {
            get { return DataSource == null ? null : DataSource.GetExtents(); }
        }

        public override void Render(Graphics g, Map map)
        {
            if (DataSource == null)
                return;
            foreach (Geometry geometry in DataSource.Geometries)
                Draw(g, map, geometry);
        }

        private void Draw(Graphics g, Map map, Geometry geometry)
        {
            if (geometry is MultiPolygon)
                foreach (Polygon polygon in ((MultiPolygon)geometry).Polygons)
                    DrawPolygon(g, map, polygon);
            else if (geometry is MultiLineString)
                foreach (LineString line in ((MultiLineString)geometry).LineStrings)
                    DrawLine(g, map, line);
            else if (geometry is MultiPoint)
                foreach (Point point in ((MultiPoint)geometry).Points)
                    DrawPoint(g, map, point);
            else if (geometry is Polygon)
                DrawPolygon(g, map, (Polygon)geometry);
            else if (geometry is LineString)
                DrawLine(g, map, (LineString)geometry);
            else if (geometry is Point)
                DrawPoint(g, map, (Point)geometry);
        }

        private static PointF[] ToImage(List<Point> vertices, Map map)
        {
            PointF[] pixels = new PointF[vertices.Count];
            for (int i = 0; i < vertices.Count; i++)
                pixels[i] = Transform.WorldtoMap(vertices[i], map);
            return pixels;
        }

        /// <summary>
        /// Fills the exterior ring minus the interior rings, then outlines all rings when
        /// EnableOutline is set.
        /// </summary>
        private void DrawPolygon(Graphics g, Map map, Polygon polygon)
        {
            using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
            {
                List<LinearRing> rings = new List<LinearRing> { polygon.ExteriorRing };
                if (polygon.InteriorRings != null)
                    rings.AddRange(polygon.InteriorRings);
                foreach (LinearRing ring in rings)
                    if (ring != null && ring.Vertices.Count >= 3)
                        path.AddPolygon(ToImage(ring.Vertices, map));
                if (path.PointCount == 0)
                    return;
                if (Style.Fill != null)
                    g.FillPath(Style.Fill, path);
                if (Style.EnableOutline && Style.Outline != null)
                    g.DrawPath(Style.Outline, path);
            }
        }

        /// <summary>
        /// The outline pen goes under the line pen when EnableOutline is set.
        /// </summary>
        private void DrawLine(Graphics g, Map map, LineString line)
        {
            if (line.Vertices.Count < 2)
                return;
            PointF[] pixels = ToImage(line.Vertices, map);
            if (Style.EnableOutline && Style.Outline != null)
                g.DrawLines(Style.Outline, pixels);
            if (Style.Line != null)
                g.DrawLines(Style.Line, pixels);
        }

        /// <summary>
        /// The Symbol is centred on the point; without one a circle of 8 pixels is filled with
        /// Fill and outlined with Outline when EnableOutline is set.
        /// </summary>
        private void DrawPoint(Graphics g, Map map, Point point)
        {
            PointF pixel = Transform.WorldtoMap(point, map);
            if (Style.Symbol != null)
            {
                g.DrawImage(Style.Symbol, pixel.X - Style.Symbol.Width / 2f, pixel.Y - Style.Symbol.Height / 2f,
                    Style.Symbol.Width, Style.Symbol.Height);
                return;
            }
            RectangleF circle = new RectangleF(pixel.X - 4, pixel.Y - 4, 8, 8);
            if (Style.Fill != null)
                g.FillEllipse(Style.Fill, circle);
            if (Style.EnableOutline && Style.Outline != null)
                g.DrawEllipse(Style.Outline, circle);
        }
    }
}

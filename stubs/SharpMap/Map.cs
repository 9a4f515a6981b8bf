// Stand-in (replacement) for SharpMap 0.9: SharpMap.Map, the map view (centre, zoom, size) over
// its layers, and a plain System.Drawing renderer for GetMap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SharpMap.Geometries;
using SharpMap.Layers;
using Point = SharpMap.Geometries.Point;

namespace SharpMap
{
    /// <summary>
    /// The view: Center in world units, Zoom as the world width shown across Size (pixels).
    /// </summary>
    public class Map : IDisposable
    {
        private double m_Zoom = 1;

        public Map(Size size)
        {
            Size = size;
            Layers = new List<Layer>();
            BackColor = Color.Transparent;
            Center = new Point(0, 0);
            MinimumZoom = 0;
            MaximumZoom = double.MaxValue;
        }

        public List<Layer> Layers { get; private set; }

        /// <summary>
        /// Image size in pixels.
        /// </summary>
        public Size Size { get; set; }

        public Color BackColor { get; set; }

        /// <summary>
        /// World coordinate shown in the middle of the image.
        /// </summary>
        public Point Center { get; set; }

        public double MinimumZoom { get; set; }

        public double MaximumZoom { get; set; }

        /// <summary>
        /// World width shown across the image, kept between MinimumZoom and MaximumZoom.
        /// </summary>
        public double Zoom
        {
            get { return m_Zoom; }
            set { m_Zoom = System.Math.Min(MaximumZoom, System.Math.Max(MinimumZoom, value)); }
        }

        public double PixelWidth
        {
            get { return Zoom / Size.Width; }
        }

        public double PixelHeight
        {
            get { return PixelWidth; }
        }

        /// <summary>
        /// World height shown down the image.
        /// </summary>
        public double MapHeight
        {
            get { return Zoom * Size.Height / Size.Width; }
        }

        /// <summary>
        /// Box around all layers; null when no layer has coordinates.
        /// </summary>
        public BoundingBox GetExtents()
        {
            if (Layers.Count == 0)
                throw new InvalidOperationException("No layers to zoom to");
            BoundingBox box = null;
            foreach (Layer layer in Layers)
                box = (box == null) ? layer.Envelope : box.Join(layer.Envelope);
            return box;
        }

        public void ZoomToExtents()
        {
            ZoomToBox(GetExtents());
        }

        /// <summary>
        /// Centres the view on the box and sets the zoom so that the whole box is shown. As in
        /// SharpMap the zoom is set past the Minimum/MaximumZoom limits.
        /// </summary>
        public void ZoomToBox(BoundingBox bbox)
        {
            if (bbox == null)
                return;
            m_Zoom = System.Math.Max(bbox.Width, bbox.Height * Size.Width / Size.Height);
            Center = bbox.GetCentroid();
        }

        /// <summary>
        /// Draws all layers into a new image of the map's size.
        /// </summary>
        public Image GetMap()
        {
            if (Layers.Count == 0)
                throw new InvalidOperationException("No layers to render");
            Bitmap img = new Bitmap(Size.Width, Size.Height);
            using (Graphics g = Graphics.FromImage(img))
            {
                g.Clear(BackColor);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                foreach (Layer layer in Layers)
                    layer.Render(g, this);
            }
            return img;
        }

        public void Dispose()
        {
            Layers.Clear();
        }
    }
}

/*
 * Wraps a SharpMap map that is drawn into a WinForms PictureBox, so callers can add geometry
 * layers, highlight them, zoom and pan by clicking, and convert between pixel and world
 * coordinates. The constructor sizes the map to the picture box and subscribes to its SizeChanged
 * event, so the map size follows the control from then on. The zoom and pan methods first change
 * the map's Center and Zoom, and UpdateMap then renders the map into the box. The pixel/world
 * conversions read the same Center, Zoom and Size, so they match the picture only while that state
 * is the one last rendered.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SharpMap;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using SharpMap.Utilities;

namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Owns m_Map and the image it puts into the picture box; Dispose releases both.
    /// </summary>
    public class SharpMapUtil
    {
        #region Private fields

        private SharpMap.Map m_Map;
        private PictureBox m_drawingBoard;
        /// <summary>
        /// Holds the keys "CENTER" and "ZOOM", set in the constructor and rewritten by ChangeStatus
        /// after each change of view.
        /// </summary>
        private Dictionary<string, object> m_oldStatus;

        #endregion

        #region construction and destruction

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="DrawingBoard"></param>
        public SharpMapUtil(PictureBox DrawingBoard)
        {
            m_oldStatus = new Dictionary<string, object>();

            this.m_drawingBoard = DrawingBoard;
            // The handler resizes the map to the new control size and re-renders, so clicks keep
            // mapping to the right world point.
            this.m_drawingBoard.SizeChanged += new System.EventHandler(mapBox_SizeChanged);

            // Any image already in the box is disposed first, because this class replaces and
            // disposes the box image from here on.
            if (this.m_drawingBoard.Image != null)
            {
                this.m_drawingBoard.Image.Dispose();
                this.m_drawingBoard.Image = null;
            }

            // 左边的地图
            this.m_Map = new SharpMap.Map(new System.Drawing.Size(this.m_drawingBoard.Width, this.m_drawingBoard.Height));
            // SharpMap's Zoom is the view width in world units, so the view can be at most 360
            // units and at least 360/120000 = 0.003 units wide.
            this.m_Map.MaximumZoom = 360;
            this.m_Map.MinimumZoom = 360 * 1.0 / 120000;
            // Records the map's initial view, taken before any layer exists.
            m_oldStatus.Add("CENTER", this.m_Map.Center);
            m_oldStatus.Add("ZOOM", this.m_Map.Zoom);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~SharpMapUtil()
        {
            this.Dispose();
        }

        /// <summary>
        /// 显示释放资源
        /// </summary>
        public void Dispose()
        {
            // Releases the map and the rendered image; the picture box itself stays with its
            // owner.
            if (this.m_Map != null)
                this.m_Map.Dispose();
            if (this.m_drawingBoard.Image != null)
            {
                this.m_drawingBoard.Image.Dispose();
                this.m_drawingBoard.Image = null;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// 向地图中添加矢量图层
        /// </summary>
        /// <param name="Name">矢量图层名称</param>
        /// <param name="points">矢量点集</param>
        /// <param name="geoType">几何图形类型</param>
        public void AddVektorLayer(string Name, List<SharpMap.Geometries.Point> points, GeoTypeEnum geoType)
        {
            // Builds one geometry from the points according to geoType; for any other type the
            // layer is still added, but with no data source.
            VectorLayer vectorLayer = new VectorLayer(Name);
            switch (geoType)
            {
                case GeoTypeEnum.Polygon:
                    // For a polygon, all the points form the exterior ring and no holes are added.
                    SharpMap.Geometries.LinearRing ext = new SharpMap.Geometries.LinearRing(points);
                    SharpMap.Geometries.Polygon newPolygon = new SharpMap.Geometries.Polygon(ext);
                    vectorLayer.DataSource = new GeometryProvider(newPolygon);
                    Color semiTransparentGreen = Color.FromArgb(127, Color.Green);
                    vectorLayer.Style.Fill = new HatchBrush(HatchStyle.DiagonalCross, Color.Green, semiTransparentGreen);
                    vectorLayer.Style.Outline = new Pen(Color.Green, 2);
                    vectorLayer.Style.EnableOutline = true;
                    break;

                case GeoTypeEnum.Point:
                    // Only the first point is used; an empty list throws here.
                    SharpMap.Geometries.Point singlePoint = new SharpMap.Geometries.Point(points[0].X, points[0].Y);
                    vectorLayer.DataSource = new GeometryProvider(singlePoint);
                    // Point symbol: an 8×8 green disc with a half-transparent green 6×6 centre,
                    // matching the unselected look in ChangeFillColor.
                    Bitmap bmp = new Bitmap(8, 8);
                    Graphics g = Graphics.FromImage(bmp);
                    g.FillEllipse(new SolidBrush(Color.Green), new Rectangle(0, 0, 8, 8));
                    g.FillEllipse(new SolidBrush(Color.FromArgb(127, Color.Green)), new Rectangle(1, 1, 6, 6));
                    vectorLayer.Style.Symbol = bmp;
                    break;

                case GeoTypeEnum.PolyLine:
                    var line = new SharpMap.Geometries.LineString(points);
                    vectorLayer.DataSource = new GeometryProvider(line);
                    vectorLayer.Style.Outline = new Pen(Color.Green, 2);
                    vectorLayer.Style.EnableOutline = true;
                    break;
                default:
                    break;
            }
            this.m_Map.Layers.Add(vectorLayer);

            // Fits the view to the extent of all layers, not only the new one. Example: one point
            // layer has a zero-width extent, so Zoom becomes 0, is raised to 0.003 and then
            // becomes 0.00315 after the 5% margin.
            m_Map.ZoomToExtents();
            if (m_Map.Zoom < m_Map.MinimumZoom)
            {
                // 放大一点
                m_Map.Zoom = m_Map.MinimumZoom;
            }
            m_Map.Zoom *= 1.05;
        }

        /// <summary>
        /// 获取地图的比例
        /// </summary>
        /// <returns>地图的当前比例</returns>
        public double GetZoom()
        {
            // Returns 0.0 when there is no map.
            if (this.m_Map != null)
                return this.m_Map.Zoom;
            else
                return 0.0;
        }

        /// <summary>
        /// 更改图层填充颜色
        /// </summary>
        /// <param name="indexOfLayer">图层索引</param>
        /// <param name="geoType">几何类型</param>
        /// <param name="selectField">是否选中</param>
        public void ChangeFillColor(int indexOfLayer, GeoTypeEnum geoType, bool selectField)
        {
            // Throws if the index is out of range or the layer there is not a VectorLayer.
            VectorLayer vec = (VectorLayer)this.m_Map.Layers[indexOfLayer];

            // Selected layers turn blue; unselected ones get the same green styles that
            // AddVektorLayer gives, so the two calls toggle a highlight. Nothing is re-rendered
            // here; call UpdateMap to see the change.
            if (selectField)
            {
                if (geoType == GeoTypeEnum.Point)
                {
                    // 点
                    Bitmap bmp = new Bitmap(8, 8);
                    Graphics g = Graphics.FromImage(bmp);
                    Color semiTransparentBlue = Color.FromArgb(127, Color.Blue);
                    g.FillEllipse(new SolidBrush(Color.Blue), new Rectangle(0, 0, 8, 8));
                    // The selected point symbol fills its centre with a blue hatch, where the
                    // unselected one uses a plain half-transparent fill.
                    g.FillEllipse(new HatchBrush(HatchStyle.DiagonalCross,
                        Color.Blue, semiTransparentBlue),
                        new Rectangle(1, 1, 6, 6));
                    vec.Style.Symbol = bmp;
                }
                else
                {
                    // 线
                    // 面
                    Color semiTransparentBlue = Color.FromArgb(127, Color.Blue);
                    vec.Style.Fill = new HatchBrush(HatchStyle.DiagonalCross,
                        Color.Blue, semiTransparentBlue);
                    vec.Style.Outline = new Pen(Color.Blue, 2);
                }
            }
            else
            {
                if (geoType == GeoTypeEnum.Point)
                {
                    // 点
                    Bitmap bmp = new Bitmap(8, 8);
                    Graphics g = Graphics.FromImage(bmp);
                    g.FillEllipse(new SolidBrush(Color.Green), new Rectangle(0, 0, 8, 8));
                    g.FillEllipse(new SolidBrush(Color.FromArgb(127, Color.Green)), new Rectangle(1, 1, 6, 6));

                    vec.Style.Symbol = bmp;
                }
                else
                {
                    // 线
                    // 面
                    Color semiTransparentGreen = Color.FromArgb(127, Color.Green);
                    vec.Style.Fill = new HatchBrush(HatchStyle.DiagonalCross,
                        Color.Green, semiTransparentGreen);
                    vec.Style.Outline = new Pen(Color.Green, 2);
                }
            }
        }

        /// <summary>
        /// 移动图层到屏幕中心
        /// </summary>
        /// <param name="indexOfLayer">图层索引</param>
        public void CenterOnLayer(int indexOfLayer)
        {
            // Works in pixels: the envelope corners are turned into image points and their
            // midpoint is handed to ChangeStatus, which turns it back into a world centre and
            // renders.
            VectorLayer vec = (VectorLayer)this.m_Map.Layers[indexOfLayer];

            // Image Y grows downward, so min.Y can be the larger pixel value; the midpoint is the
            // same either way. Example: corners at (100,300) and (200,100) give (150,200).
            PointF min = vec.Envelope.Min.TransformToImage(m_Map);
            PointF max = vec.Envelope.Max.TransformToImage(m_Map);

            // Math.Round here rounds halves to even, so 150.5 becomes 150, unlike the
            // away-from-zero rounding in ConvertGeoCoordToPixel.
            int centerX = (int)System.Math.Round((min.X + max.X) / 2, 0);
            int centerY = (int)System.Math.Round((min.Y + max.Y) / 2, 0);

            Point center = new Point(centerX, centerY);

            this.ChangeStatus(center, ZoomAction.DoNothing); // 不缩放
        }

        /// <summary>
        /// 像素点转地理坐标
        /// </summary>
        /// <param name="clickPoint">单击的屏幕坐标点</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <returns>bool值表示地图上是否有内容</returns>
        public bool GetGeoCoordinates(System.Drawing.Point clickPoint, ref double x, ref double y)
        {
            // With no layers it returns false and leaves x and y unchanged.
            if (this.m_Map == null || this.m_Map.Layers.Count == 0)
            {
                return false;
            }
            else
            {
                // The result depends on the current Center, Zoom and Size, so it is only right for
                // a click on the picture rendered with that state.
                SharpMap.Geometries.Point geoCoord = Transform.MapToWorld(clickPoint, this.m_Map);
                x = geoCoord.X;
                y = geoCoord.Y;
                return true;
            }
        }

        /// <summary>
        /// 地理坐标点转像素点
        /// </summary>
        /// <param name="geoCoord">地理坐标点</param>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <returns>bool值表示地图上是否有内容</returns>
        public bool ConvertGeoCoordToPixel(System.Drawing.PointF geoCoord, ref int x, ref int y)
        {
            // Same no-layer rule as GetGeoCoordinates: false, and x and y are left unchanged.
            if (this.m_Map == null || this.m_Map.Layers.Count == 0)
            {
                return false;
            }
            else
            {
                SharpMap.Geometries.Point geoPoint = new SharpMap.Geometries.Point(geoCoord.X, geoCoord.Y);
                PointF pp = Transform.WorldtoMap(geoPoint, this.m_Map);
                // Halves round away from zero, so 10.5 becomes 11 and -10.5 becomes -11.
                x = (int)System.Math.Round(pp.X, 0, System.MidpointRounding.AwayFromZero);
                y = (int)System.Math.Round(pp.Y, 0, System.MidpointRounding.AwayFromZero);
                return true;
            }
        }

        /// <summary>
        /// 更改地图状态
        /// </summary>
        /// <param name="clickPoint">鼠标点击点</param>
        /// <param name="zoomAction">操作类型对象</param>
        public void ChangeStatus(Point clickPoint, ZoomAction zoomAction)
        {
            // Does nothing, and renders nothing, until at least one layer exists.
            if (this.m_Map == null || this.m_Map.Layers.Count == 0) return;

            // Zoom is a view width, so zooming in divides it by 1.5 and zooming out multiplies it.
            // Example: a width of 3 becomes 2 or 4.5.
            double zoomOutFactor = 1.5;
            double zoomInFactor = 1 / zoomOutFactor;

            // The clicked pixel becomes the new centre for every action, including DoNothing,
            // which is how CenterOnLayer pans.
            m_Map.Center = Transform.MapToWorld(clickPoint, m_Map);

            switch (zoomAction)
            {
                case ZoomAction.ZoomIn:
                    m_Map.Zoom = (m_Map.Zoom *= zoomInFactor);
                    this.m_oldStatus["ZOOM"] = this.m_Map.Zoom;
                    break;

                case ZoomAction.ZoomOut:
                    m_Map.Zoom = m_Map.Zoom *= zoomOutFactor;
                    this.m_oldStatus["ZOOM"] = this.m_Map.Zoom;
                    break;

                // ZoomToExtents sets its own centre over the one taken from the click, and adds
                // the same 5% margin as FullScreen. Only CENTER is stored for this action.
                case ZoomAction.ZoomToExtents:
                    m_Map.ZoomToExtents();
                    m_Map.Zoom *= 1.05;
                    break;
            }

            // Stored after every action, so it holds the centre that is finally rendered.
            this.m_oldStatus["CENTER"] = this.m_Map.Center;

            UpdateMap();
        }

        /// <summary>
        /// 全屏显示
        /// </summary>
        public void FullScreen()
        {
            // Shows all layers with a 5% margin; UpdateMap then draws nothing if there are no
            // layers.
            m_Map.ZoomToExtents();
            m_Map.Zoom *= 1.05;
            UpdateMap();
        }

        /// <summary>
        /// Adds a geometry as its own layer in the given colour: areas filled with it (an opaque
        /// colour at half transparency) and outlined, lines and points drawn in it.
        /// </summary>
        public void AddGeometryLayer(string Name, SharpMap.Geometries.Geometry geometry, Color color)
        {
            // Outline, line and point symbol always use the colour with full alpha. The fill uses
            // 127 alpha only when the given colour is fully opaque, otherwise it keeps the
            // caller's alpha. Example: a colour with A=255 fills at A=127, while A=80 stays 80.
            Color opaque = Color.FromArgb(255, color);
            VectorLayer vectorLayer = new VectorLayer(Name);
            vectorLayer.DataSource = new GeometryProvider(geometry);
            vectorLayer.Style.Fill = new SolidBrush(color.A == 255 ? Color.FromArgb(127, color) : color);
            vectorLayer.Style.Outline = new Pen(opaque, 2);
            vectorLayer.Style.Line = new Pen(opaque, 2);
            vectorLayer.Style.EnableOutline = true;
            // Points are drawn as a solid 8×8 disc in the opaque colour.
            Bitmap bmp = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.FillEllipse(new SolidBrush(opaque), new Rectangle(0, 0, 8, 8));
            }
            vectorLayer.Style.Symbol = bmp;
            // Neither zooms nor renders; callers follow with ZoomToBox, FullScreen or UpdateMap.
            this.m_Map.Layers.Add(vectorLayer);
        }

        /// <summary>
        /// Shows the box with the same 5% margin as AddVektorLayer.
        /// </summary>
        public void ZoomToBox(SharpMap.Geometries.BoundingBox box)
        {
            // Like AddVektorLayer: the zoom is raised to the minimum when the box is too small,
            // then widened by 5%. It does not render.
            m_Map.ZoomToBox(box);
            if (m_Map.Zoom < m_Map.MinimumZoom)
            {
                m_Map.Zoom = m_Map.MinimumZoom;
            }
            m_Map.Zoom *= 1.05;
        }

        /// <summary>
        /// 地图更新
        /// </summary>
        public void UpdateMap()
        {
            // The new image is set before the old one is disposed, so the box never holds a
            // disposed image. Any rendering exception is swallowed, and the previous picture
            // stays.
            if (this.m_Map == null || this.m_Map.Layers.Count == 0) return;
            try
            {
                System.Drawing.Image oldImage = m_drawingBoard.Image;
                m_drawingBoard.Image = m_Map.GetMap();
                if (oldImage != null)
                    oldImage.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 生成指定大小的地图图片
        /// </summary>
        /// <param name="width">图片宽度</param>
        /// <param name="height">图片高度</param>
        /// <param name="zoomToExtents">是否显示全部图层</param>
        /// <param name="transparent">背景是否透明</param>
        /// <returns>地图图片</returns>
        public Image GetMap(int width, int height, bool zoomToExtents, bool transparent)
        {
            // Size, view and background are put back afterwards, so the picture box keeps its
            // map and the pixel/world conversions stay right.
            Size oldSize = m_Map.Size;
            // All four values are read before anything changes, so the finally block can put them
            // back.
            SharpMap.Geometries.Point oldCenter = m_Map.Center;
            double oldZoom = m_Map.Zoom;
            Color oldBackColor = m_Map.BackColor;
            try
            {
                m_Map.Size = new Size(width, height);
                // A transparent background is used only when asked for; otherwise it is white.
                m_Map.BackColor = transparent ? Color.Transparent : Color.White;
                if (zoomToExtents)
                {
                    // Same 5% margin as FullScreen.
                    m_Map.ZoomToExtents();
                    m_Map.Zoom *= 1.05;
                }
                // The returned image is not put into the picture box; the caller owns it and must
                // dispose it.
                return m_Map.GetMap();
            }
            finally
            {
                m_Map.Size = oldSize;
                m_Map.Center = oldCenter;
                m_Map.Zoom = oldZoom;
                m_Map.BackColor = oldBackColor;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Raised by the picture box through the subscription made in the constructor; the sender
        /// is cast to PictureBox.
        /// </summary>
        private void mapBox_SizeChanged(object sender, System.EventArgs e)
        {
            PictureBox pictureBox = (PictureBox)sender;
            m_Map.Size = new Size(pictureBox.Width, pictureBox.Height);
            UpdateMap();
        }

        #endregion

        #region Public types

        /// <summary>
        /// 绘制物件
        /// </summary>
        public enum DrawObjectType
        {
            Unknown,
            Lane,
            Boundary,
            Boundary2,
            Obstacle
        }

        /// <summary>
        /// 控制地图放大缩小的用的类型
        /// </summary>
        public enum ZoomAction
        {
            /// <summary>
            /// DoNothing only moves the centre to the clicked point, then renders.
            /// </summary>
            DoNothing,
            ZoomIn,
            ZoomOut,
            ZoomToExtents
        }

        #endregion
    }
}

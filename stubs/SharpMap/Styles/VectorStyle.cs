// Stand-in (replacement) for SharpMap 0.9: SharpMap.Styles.VectorStyle, the pens, brush and
// symbol a VectorLayer draws with (defaults as in SharpMap: black pens, white fill, no outline).
using System.Drawing;

namespace SharpMap.Styles
{
    public class VectorStyle
    {
        public VectorStyle()
        {
            Line = new Pen(Color.Black, 1);
            Outline = new Pen(Color.Black, 1);
            Fill = new SolidBrush(Color.White);
            EnableOutline = false;
        }

        /// <summary>
        /// Pen for lines.
        /// </summary>
        public Pen Line { get; set; }

        /// <summary>
        /// Pen for polygon borders and for the border drawn under lines.
        /// </summary>
        public Pen Outline { get; set; }

        public bool EnableOutline { get; set; }

        /// <summary>
        /// Brush for polygons.
        /// </summary>
        public Brush Fill { get; set; }

        /// <summary>
        /// Image drawn centred on each point.
        /// </summary>
        public Bitmap Symbol { get; set; }
    }
}

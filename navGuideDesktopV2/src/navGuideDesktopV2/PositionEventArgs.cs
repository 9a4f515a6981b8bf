using System;

namespace navGuideDesktopV2
{
    /// <summary>
    /// Position des Mauszeigers auf der Karte: X ist die Länge, Y die Breite (WGS84).
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        public double X { get; private set; }
        public double Y { get; private set; }

        public PositionEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}

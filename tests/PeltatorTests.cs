using System;
using System.Linq;
using Peltator.Api.Math;
using Xunit;

namespace navGuide.Tests
{
    public class PeltatorTests
    {
        [Fact]
        public void GeoBerechnungenGivesAreaAndOrientationOfAKnownPolygon()
        {
            // 0.01 degrees square at 50 degrees north: 1111.9 m north-south (earth radius
            // a^2/sqrt(a^2 cos^2 + b^2 sin^2) at 50 degrees) times 714.7 m east-west.
            GeoPoint[] uhrzeigersinn = TestStore.Square(10, 50, 0.01, true);
            GeoPoint[] gegenUhrzeigersinn = Enumerable.Reverse(uhrzeigersinn).ToArray();
            // 50.005 is the square's middle latitude, 50 to 50.01; the axes are those of WGS 84.
            double radius = 6378137.0 * 6378137.0 / Math.Sqrt(Math.Pow(6378137.0 * Math.Cos(50.005 * Math.PI / 180), 2) + Math.Pow(6356752.31425 * Math.Sin(50.005 * Math.PI / 180), 2));
            // North-south side times east-west side; the east-west side is shortened by
            // cos(latitude).
            double erwartet = (radius * 0.01 * Math.PI / 180) * (radius * Math.Cos(50.005 * Math.PI / 180) * 0.01 * Math.PI / 180);

            // Both windings give the same area within 0.1 %.
            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(uhrzeigersinn, 5), erwartet * 0.001);
            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(gegenUhrzeigersinn, 5), erwartet * 0.001);

            GeoBerechnungen.PolygonOrientation orientation;
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(uhrzeigersinn, 5, new GeoBoundbox(uhrzeigersinn), out orientation));
            // Square's last argument true gives a clockwise ring.
            Assert.Equal(GeoBerechnungen.PolygonOrientation.clockwise, orientation);
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(gegenUhrzeigersinn, 5, new GeoBoundbox(gegenUhrzeigersinn), out orientation));
            Assert.Equal(GeoBerechnungen.PolygonOrientation.counterclock, orientation);
        }
    }
}

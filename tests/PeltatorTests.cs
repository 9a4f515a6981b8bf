/*
 * Checks Peltator geometry and file readers against inputs built by hand. Area and ring
 * orientation from GeoBerechnungen are compared with a closed-form ellipsoid estimate. A
 * ShapefileReader walks a three-object polyline file and is then rewound. KML placemarks are
 * imported as treatment maps. Inputs come from TestStore, which makes squares of known orientation
 * and writes shapefiles into a fresh folder; tests that create files remove them in a finally
 * block, so a failed assertion still cleans up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.LGeo;
using Peltator.Api.Math;
using Peltator.Api.UI.InternalThread;
using Peltator.Geo.GeoImport;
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
            // Reversing the clockwise ring gives the same square counter-clockwise; the area must
            // stay the same and the orientation must flip.
            GeoPoint[] gegenUhrzeigersinn = Enumerable.Reverse(uhrzeigersinn).ToArray();
            // Evaluated at 50.005, the middle latitude of the square from 50 to 50.01, using the
            // well-known WGS84 semi-major and semi-minor axes.
            double radius = 6378137.0 * 6378137.0 / Math.Sqrt(Math.Pow(6378137.0 * Math.Cos(50.005 * Math.PI / 180), 2) + Math.Pow(6356752.31425 * Math.Sin(50.005 * Math.PI / 180), 2));
            // North-south length (radius times 0.01 degrees in radians) times east-west length,
            // which shrinks by the cosine of the middle latitude.
            double erwartet = (radius * 0.01 * Math.PI / 180) * (radius * Math.Cos(50.005 * Math.PI / 180) * 0.01 * Math.PI / 180);

            // The tolerance is 0.1 % of the expected area, about 795 square metres for the roughly
            // 795,000 square metres of this square.
            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(uhrzeigersinn, 5), erwartet * 0.001);
            Assert.Equal(erwartet, GeoBerechnungen.GradFlaecheBerechnen(gegenUhrzeigersinn, 5), erwartet * 0.001);

            GeoBerechnungen.PolygonOrientation orientation;
            // The call returns whether an orientation could be found and gives it through the out
            // parameter; the ring's bounding box is passed in separately.
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(uhrzeigersinn, 5, new GeoBoundbox(uhrzeigersinn), out orientation));
            Assert.Equal(GeoBerechnungen.PolygonOrientation.clockwise, orientation);
            Assert.True(GeoBerechnungen.GeoGetPolygonOrientation(gegenUhrzeigersinn, 5, new GeoBoundbox(gegenUhrzeigersinn), out orientation));
            Assert.Equal(GeoBerechnungen.PolygonOrientation.counterclock, orientation);
        }

        [Fact]
        public void ShapefileReaderFindsPartsAndNextObjectsWhateverWasReadBefore()
        {
            string dir = TestStore.NewFolder("PeltatorTests");
            try
            {
                // Ten points 0.001 degrees apart along 52 N form the only part of the first
                // object.
                GeoPoint[] longLine = Enumerable.Range(0, 10).Select(i => new GeoPoint(13 + i * 0.001, 52)).ToArray();
                // The two nulls write no attribute column; each following array is one object made
                // of parts: one part of 10 points, then parts of 2 and 3, then one part of 2.
                string shp = TestStore.Shapefile(Path.Combine(dir, "linien"), ShapeType.PolyLine, null, null, new[] { longLine },
                    new[] { new[] { new GeoPoint(13, 52.1), new GeoPoint(13.1, 52.1) }, new[] { new GeoPoint(13, 52.2), new GeoPoint(13.1, 52.2), new GeoPoint(13.2, 52.2) } },
                    new[] { new[] { new GeoPoint(13, 52.3), new GeoPoint(13.1, 52.3) } });
                using (ShapefileReader reader = new ShapefileReader())
                {
                    Assert.True(reader.Open(shp));
                    List<int> partSizes = new List<int>();
                    while (reader.Read())
                    {
                        // a point first, then all points twice, then the parts
                        Assert.Equal(13.0, reader.ReadPoint(0).X);
                        GeoPoint[] points = new GeoPoint[reader.GetObjectNumPoints];
                        reader.ReadPoints(points, points.Length);
                        reader.ReadPoints(points, points.Length);
                        // Part sizes are queried after the point reads, so they must still
                        // describe the current object and not the next one.
                        partSizes.AddRange(Enumerable.Range(0, reader.GetObjectNumParts).Select(reader.GetObjectPointsInPart));
                    }
                    Assert.Equal(new[] { 10, 2, 3, 2 }, partSizes);

                    // back to the first object, then on through the others
                    Assert.True(reader.MoveToFirstObject());
                    // Counting starts at 1 because MoveToFirstObject already stands on the first
                    // object; the loop then visits the other two.
                    int objects = 1;
                    while (reader.Read())
                        objects++;
                    Assert.Equal(3, objects);
                }
            }
            finally
            {
                // Recursive delete in finally removes the shapefile set even when an assertion
                // fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void KmlPolygonsGetOneZoneEach()
        {
            string kml = Path.GetTempFileName();
            // A closed ring: the first and last coordinates match, leaving three distinct corners.
            string ring = "<coordinates>13.0,52.0,0.0 13.1,52.0,0.0 13.1,52.1,0.0 13.0,52.0,0.0</coordinates>";
            string placemark = "<Placemark><name>{0}</name><Polygon><outerBoundaryIs><LinearRing>" + ring + "</LinearRing></outerBoundaryIs></Polygon></Placemark>";
            // Two placemarks, A and B, in one document give two polygons from a single file.
            File.WriteAllText(kml, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" + string.Format(placemark, "A") + string.Format(placemark, "B") + "</Document></kml>");
            try
            {
                ErrorMessage error;
                LGeoObjectCollection read = ReadKMLFile.ReadKMLFileEx(new[] { kml }, ShapeTypeEnum.Polygon, out error);
                // Each placemark becomes its own treatment map holding one treatment polygon, and
                // zone codes are numbered 0 and 1 in document order.
                Assert.Equal(new[] { 0, 1 }, read.ObjectList.Cast<LGeoTreatmentMap>().Select(map => map.TreatmentPolygons.Cast<LGeoTreatmentPolygon>().Single().TreatmentZone.Code));
            }
            finally
            {
                File.Delete(kml);
            }
        }
    }
}

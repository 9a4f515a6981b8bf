using System;
using System.Collections.Generic;
using System.IO;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.DBase;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.LGeo;
using Peltator.Api.Math;
using SharpMap.Geometries;
using Xunit;

namespace navGuide.Tests
{
    public class DataViewTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("DataViewTests");

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static GeoPoint[] ReadFirstPart(string shapeFile)
        {
            using (ShapefileReader reader = new ShapefileReader())
            {
                Assert.True(reader.Open(shapeFile));
                Assert.Equal(ShapeType.Polygon, reader.GetShapeType());
                Assert.True(reader.MoveToFirstObject());
                int numPoints = reader.GetObjectPointsInPart(0);
                GeoPoint[] points = new GeoPoint[numPoints];
                reader.ReadPointsOfPart(0, points, numPoints);
                return points;
            }
        }

        private static LGeoTreatmentMap Square(double x, double y, double size)
        {
            LGeoPolygon polygon = new LGeoPolygon();
            polygon.Coordinates.Add(x, y);
            polygon.Coordinates.Add(x + size, y);
            polygon.Coordinates.Add(x + size, y + size);
            polygon.Coordinates.Add(x, y + size);
            LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
            multiPolygon.Polygons.Add(polygon);
            LGeoTreatmentMap treatMap = new LGeoTreatmentMap();
            treatMap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(multiPolygon, new LGeoTreatmentZone()));
            return treatMap;
        }

        private static Polygon SharpMapSquare(double x, double y, double size)
        {
            return new Polygon(new LinearRing(new List<Point> { new Point(x, y), new Point(x + size, y), new Point(x + size, y + size), new Point(x, y + size) }));
        }

        [Fact]
        public void BoundaryOfAV1FieldExportsToAShapefileThatReadsBack()
        {
            string iio = TestStore.Create(m_Dir, "nav1");
            Assert.True(NavGuideV1.CreateField(iio, "Acker"));
            Assert.True(NavGuideV1._ImportBoundary(iio, "Acker", Square(13.1, 52.2, 0.01)));

            FieldInfo fieldInfo = NavGuideV1.GetFieldInfo(iio, "Acker");
            string shapeFile = Path.Combine(m_Dir, "grenze");
            ExportFieldObjects.ExportData(fieldInfo, new List<ExportStruct> { new ExportStruct { FileName = shapeFile, NavGuideObject = NavGuideObjectTypes.Boundary } });

            GeoPoint[] points = ReadFirstPart(shapeFile + ".shp");
            Assert.Equal(5, points.Length);
            Assert.Equal(13.11, points[1].X, 6);
            Assert.Equal(52.21, points[2].Y, 6);
            DBaseReader dbfReader = new DBaseReader();
            Assert.True(dbfReader.Open(shapeFile + ".dbf"));
            Assert.True(dbfReader.MoveToFirstRecord());
            Assert.Equal(1, dbfReader.ReadFieldAsInt(0));
            Assert.False(dbfReader.MoveToNextRecord());
            dbfReader.Close();
        }

        [Fact]
        public void ComplexPolygonCutsTheLanesAtTheBoundary()
        {
            FieldInfo fieldInfo = new FieldInfo();
            fieldInfo.FieldObjects = new Dictionary<NavGuideObjectTypes, NavGuideObject>();
            fieldInfo.FieldObjects.Add(NavGuideObjectTypes.Boundary, new NavGuideObject { NavGuideGeometries = new List<NavGuideGeometryObject> { new NavGuideGeometryObject(SharpMapSquare(10, 50, 1)) } });
            MultiPolygon lanes = new MultiPolygon();
            lanes.Polygons.Add(SharpMapSquare(10.5, 50.5, 1));
            fieldInfo.FieldObjects.Add(NavGuideObjectTypes.Lanes, new NavGuideObject { NavGuideGeometries = new List<NavGuideGeometryObject> { new NavGuideGeometryObject(lanes) } });

            string shapeFile = Path.Combine(m_Dir, "spuren");
            ExportFieldObjects.ExportData(fieldInfo, new List<ExportStruct> { new ExportStruct { FileName = shapeFile, NavGuideObject = NavGuideObjectTypes.Lanes, Clipped = true } });

            GeoBoundbox box = new GeoBoundbox(ReadFirstPart(shapeFile + ".shp"));
            Assert.Equal(10.5, box.MinX, 9);
            Assert.Equal(11.0, box.MaxX, 9);
            Assert.Equal(51.0, box.MaxY, 9);
        }
    }
}

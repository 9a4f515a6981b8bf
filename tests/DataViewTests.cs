/*
 * Checks that exporting the lanes with Clipped set writes polygons cut at the field boundary: a
 * boundary square and an offset lane square go into a FieldInfo, the lanes are exported, and the
 * extent of the points read back is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;
using SharpMap.Geometries;
using Xunit;

namespace navGuide.Tests
{
    public class DataViewTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string m_Dir = TestStore.NewFolder("DataViewTests");

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static Polygon SharpMapSquare(double x, double y, double size)
        {
            return new Polygon(new LinearRing(TestStore.Square(x, y, size, false).Select(p => new Point(p.X, p.Y)).ToList()));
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

            // The name has no extension; the written shapefile is read back as this name plus
            // ".shp".
            string shapeFile = Path.Combine(m_Dir, "spuren");
            ExportFieldObjects.ExportData(fieldInfo, new List<ExportStruct> { new ExportStruct { FileName = shapeFile, NavGuideObject = NavGuideObjectTypes.Lanes, Clipped = true } });

            GeoBoundbox box = new GeoBoundbox(TestStore.ReadPoints(shapeFile + ".shp", ShapeType.Polygon));
            // The lane reaches past the boundary to the right and top. After the cut, its left
            // edge stays at 10.5, and its right and top edges lie on the boundary at 11.0 and
            // 51.0, compared to 9 decimal places.
            Assert.Equal(10.5, box.MinX, 9);
            Assert.Equal(11.0, box.MaxX, 9);
            Assert.Equal(51.0, box.MaxY, 9);
        }
    }
}

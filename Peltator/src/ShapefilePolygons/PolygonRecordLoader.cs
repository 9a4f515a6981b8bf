/*
 * Finds the first polygon record whose attribute field matches a key value and returns its first
 * ring, both as points and as packed bytes. Each call resets the readers and output arrays, then
 * walks shape objects and attribute records in lockstep. Returns false when the shape type isn't
 * polygon, either source has no first record, or a FormatException is thrown.
 */
using System;
using System.Runtime.CompilerServices;
using Peltator.Api.Files.DBase;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;

namespace ShapefilePolygons {
    internal class PolygonRecordLoader {
        private ShapefileReader shapefileReader;
        private DBaseReader dbaseReader;
        private GeoPoint[]     points;
        private Int32          pointCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean TryLoadPolygon(String FilePath, String propertyKeyFieldName,
                                  String propertyKeyValue, out Byte[] polygonBytes,
                                  out GeoPoint[] polygonPoints) {
            shapefileReader = new ShapefileReader();
            dbaseReader = new DBaseReader();
            points = new GeoPoint[0];
            polygonPoints = new GeoPoint[0];
            polygonBytes = new Byte[0];
            pointCount = 0;

            shapefileReader.Open(FilePath);
            if (shapefileReader.GetShapeType() == ShapeType.Polygon) {
                // The attribute file path comes from swapping one table string for another in
                // FilePath, and it is opened only if that file exists.
                var strFileV = FilePath.Replace(Resources2.StringTable.i4nB8r0NTM(9844), Resources2.StringTable.i4nB8r0NTM(9856));
                if (System.IO.File.Exists(strFileV))
                    dbaseReader.Open(strFileV);

                // Find if there is a record with the desired value
                if (!shapefileReader.MoveToFirstObject()) {
                    return false;
                }

                if (!dbaseReader.MoveToFirstRecord()) {
                    return false;
                }

                try {
                    do {
                        // Only leading spaces are trimmed, and the comparison is exact and
                        // case-sensitive.
                        if (dbaseReader.ReadFieldAsString(propertyKeyFieldName)
                                .TrimStart(new Char[] {' '}) == propertyKeyValue) {
                            // Get the object
                            if (!shapefileReader.ReadObjectHeader())
                                break;
                            var numParts = shapefileReader.GetObjectNumParts;
                            if (numParts <= 0) break;
                            // Only the first polygon
                            pointCount = shapefileReader.GetObjectPointsInPart(0);
                            points = new GeoPoint[pointCount];
                            shapefileReader.ReadPointsOfPart(0, points, pointCount);
                            polygonPoints = points;

                            // Each point takes 16 bytes, X then Y; for example, 4 points give 64
                            // bytes, with Y of point 2 at offset 40.
                            polygonBytes = new Byte[16*pointCount];
                            var offset = 0;

                            for (var index = 0; index < pointCount; index++) {
                                // BitConverter writes in the machine's byte order.
                                BitConverter.GetBytes(points[index].X).CopyTo(polygonBytes, offset); //8
                                offset += 8;
                                BitConverter.GetBytes(points[index].Y).CopyTo(polygonBytes, offset); //8
                                offset += 8;
                            }

                            break;
                        }
                    } while (shapefileReader.MoveToNextObject() && dbaseReader.MoveToNextRecord());
                }
                catch (FormatException) {
                    return false;
                }
            }
            else {
                return false;
            }
            // This is also reached when nothing matched, with both outputs left empty.
            return true;
        }
    }
}

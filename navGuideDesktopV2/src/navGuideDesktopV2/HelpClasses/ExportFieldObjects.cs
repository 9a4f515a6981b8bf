using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GpcWrapper;
using Peltator.Api.Files.Shapefiles;
using SharpMap.Geometries;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Struct;
using Point = SharpMap.Geometries.Point;
using Polygon = SharpMap.Geometries.Polygon;

namespace navGuideDesktopV2.HelpClasses
{
    /// <summary>
    /// Schreibt Objekte eines Schlages als Shape-Dateien (.shp, .shx, .dbf), eine je Exporteintrag,
    /// in WGS84 wie gespeichert.
    /// </summary>
    internal static class ExportFieldObjects
    {
        /// <summary>
        /// Einträge ohne Objekte im Schlag erzeugen keine Datei.
        /// </summary>
        internal static void ExportData(FieldInfo fieldInfo, List<ExportStruct> exportObjects)
        {
            foreach (ExportStruct exportObject in exportObjects)
            {
                ShapeType shapeType = ShapeType.Point;
                List<List<List<Point>>> records = new List<List<List<Point>>>();
                if (exportObject.RefPoint)
                {
                    if (fieldInfo.GpsCalibRefPoint != null)
                        AddRecords(fieldInfo.GpsCalibRefPoint, records, ref shapeType);
                }
                else if (exportObject.Clipped)
                {
                    shapeType = ShapeType.Polygon;
                    AddClippedLanes(fieldInfo, records);
                }
                else
                {
                    foreach (Geometry geometry in GetGeometries(fieldInfo, exportObject.NavGuideObject))
                        AddRecords(geometry, records, ref shapeType);
                }

                if (records.Count > 0)
                    WriteShapefile(exportObject.FileName, shapeType, records);
            }
        }

        /// <summary>
        /// Die Geometrien des Abschnitts; die nur zur Anzeige verlängerte Leitlinie gehört nicht
        /// dazu.
        /// </summary>
        private static List<Geometry> GetGeometries(FieldInfo fieldInfo, NavGuideObjectTypes navGuideObject)
        {
            List<Geometry> geometries = new List<Geometry>();
            if (fieldInfo.FieldObjects == null || !fieldInfo.FieldObjects.ContainsKey(navGuideObject) || fieldInfo.FieldObjects[navGuideObject].NavGuideGeometries == null)
                return geometries;

            foreach (NavGuideGeometryObject ngo in fieldInfo.FieldObjects[navGuideObject].NavGuideGeometries)
            {
                if (ngo.FieldGeometry == null)
                    continue;
                if (ngo.Attributes != null && ngo.Attributes.ContainsKey("Type") && (NavGuideContour)ngo.Attributes["Type"] == NavGuideContour.IncreaseLine)
                    continue;
                geometries.Add(ngo.FieldGeometry);
            }
            return geometries;
        }

        /// <summary>
        /// Ein Datensatz je Punkt, Linie oder Polygon; ein Datensatz ist eine Liste von Teilen, ein
        /// Teil eine Liste von Punkten.
        /// </summary>
        private static void AddRecords(Geometry geometry, List<List<List<Point>>> records, ref ShapeType shapeType)
        {
            if (geometry is MultiPoint)
            {
                foreach (Point point in ((MultiPoint)geometry).Points)
                    AddRecords(point, records, ref shapeType);
            }
            else if (geometry is MultiLineString)
            {
                foreach (LineString line in ((MultiLineString)geometry).LineStrings)
                    AddRecords(line, records, ref shapeType);
            }
            else if (geometry is MultiPolygon)
            {
                foreach (Polygon polygon in ((MultiPolygon)geometry).Polygons)
                    AddRecords(polygon, records, ref shapeType);
            }
            else if (geometry is Point)
            {
                shapeType = ShapeType.Point;
                records.Add(new List<List<Point>> { new List<Point> { (Point)geometry } });
            }
            else if (geometry is Polygon)
            {
                shapeType = ShapeType.Polygon;
                List<List<Point>> parts = new List<List<Point>>();
                parts.Add(ClosedRing(((Polygon)geometry).ExteriorRing.Vertices));
                if (((Polygon)geometry).InteriorRings != null)
                {
                    foreach (LinearRing ring in ((Polygon)geometry).InteriorRings)
                        parts.Add(ClosedRing(ring.Vertices));
                }
                records.Add(parts);
            }
            else if (geometry is LineString)
            {
                shapeType = ShapeType.PolyLine;
                records.Add(new List<List<Point>> { ((LineString)geometry).Vertices });
            }
        }

        private static List<Point> ClosedRing(List<Point> vertices)
        {
            List<Point> ring = new List<Point>(vertices);
            if (ring.Count > 0 && (ring[0].X != ring[ring.Count - 1].X || ring[0].Y != ring[ring.Count - 1].Y))
                ring.Add(ring[0]);
            return ring;
        }

        /// <summary>
        /// Alle Fahrspuren vereint als ein Datensatz, an der Feldgrenze abgeschnitten, wenn der
        /// Schlag eine hat.
        /// </summary>
        private static void AddClippedLanes(FieldInfo fieldInfo, List<List<List<Point>>> records)
        {
            MultiPolygon lanes = ToMultiPolygon(GetGeometries(fieldInfo, NavGuideObjectTypes.Lanes));
            if (lanes.Polygons.Count == 0)
                return;
            GpcWrapper.Polygon result = ToGpcPolygon(NavGuideV1.UnionMultiPolygon(lanes));
            MultiPolygon boundary = ToMultiPolygon(GetGeometries(fieldInfo, NavGuideObjectTypes.Boundary));
            if (boundary.Polygons.Count > 0)
                result = GpcWrapper.GpcWrapper.Clip(GpcOperation.Intersection, result, ToGpcPolygon(boundary));

            List<List<Point>> parts = new List<List<Point>>();
            for (int i = 0; i < result.NofContours; i++)
            {
                List<Point> points = new List<Point>();
                foreach (Vertex vertex in result.Contour[i].Vertex)
                    points.Add(new Point(vertex.X, vertex.Y));
                parts.Add(ClosedRing(points));
            }
            if (parts.Count > 0)
                records.Add(parts);
        }

        private static MultiPolygon ToMultiPolygon(List<Geometry> geometries)
        {
            MultiPolygon multiPolygon = new MultiPolygon();
            foreach (Geometry geometry in geometries)
            {
                if (geometry is MultiPolygon)
                    multiPolygon.Polygons.AddRange(((MultiPolygon)geometry).Polygons);
                else if (geometry is Polygon)
                    multiPolygon.Polygons.Add((Polygon)geometry);
            }
            return multiPolygon;
        }

        private static GpcWrapper.Polygon ToGpcPolygon(MultiPolygon multiPolygon)
        {
            GpcWrapper.Polygon gpcPolygon = new GpcWrapper.Polygon();
            foreach (Polygon polygon in multiPolygon.Polygons)
            {
                NavGuideV1.RingToGpcPoly(polygon.ExteriorRing, false, ref gpcPolygon);
                NavGuideV1.InteriorRingsToGpcPoly(polygon.InteriorRings, ref gpcPolygon);
            }
            return gpcPolygon;
        }

        private static void WriteShapefile(string fileName, ShapeType shapeType, List<List<List<Point>>> records)
        {
            using (ShapefileWriter writer = new ShapefileWriter())
            {
                writer.Create(fileName, shapeType);
                foreach (List<List<Point>> record in records)
                {
                    writer.CreateObject();
                    for (int i = 0; i < record.Count; i++)
                    {
                        // The first point opens part 0 by itself.
                        if (i > 0)
                            writer.StartNewPart();
                        foreach (Point point in record[i])
                            writer.AddPoint(point.X, point.Y);
                    }
                    writer.FinishObject();
                }
                writer.Finish();
            }
            WriteDBase(fileName + ".dbf", records.Count);
        }

        /// <summary>
        /// dBase-III-Tabelle mit einem Feld ID (N 10), Satz i gehört zu Objekt i der .shp-Datei.
        /// </summary>
        private static void WriteDBase(string fileName, int recordCount)
        {
            using (BinaryWriter writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write), Encoding.ASCII))
            {
                DateTime now = DateTime.Now;
                writer.Write((byte)0x03);
                writer.Write((byte)(now.Year - 1900));
                writer.Write((byte)now.Month);
                writer.Write((byte)now.Day);
                writer.Write(recordCount);
                writer.Write((ushort)(32 + 32 + 1)); // Kopf, ein Feld, Endezeichen
                writer.Write((ushort)(1 + 10)); // Löschmarke, ID
                writer.Write(new byte[20]);

                byte[] name = new byte[11];
                Encoding.ASCII.GetBytes("ID").CopyTo(name, 0);
                writer.Write(name);
                writer.Write((byte)'N');
                writer.Write(new byte[4]);
                writer.Write((byte)10);
                writer.Write((byte)0);
                writer.Write(new byte[14]);
                writer.Write((byte)0x0D);

                for (int i = 1; i <= recordCount; i++)
                    writer.Write(Encoding.ASCII.GetBytes(" " + i.ToString().PadLeft(10)));
                writer.Write((byte)0x1A);
            }
        }
    }
}

/*
 * Edits and reads per-field SpatiaLite databases stored as two entries, fieldName + ".gdb" and
 * fieldName + ".ini", inside the store file passed as fsifFile. Most edits make one round trip.
 * They copy both entries to fixed temp files, open the .gdb with SpatiaLite, clear the affected
 * tables and insert new geometry, then recompute the extent of every geometry table. Finally they
 * rewrite the .ini [BoundBox] section and copy both files back after the field's old entries are
 * removed. The contour imports skip the extent step and return the extracted .ini unchanged.
 * Reading copies the .gdb to a tick-stamped temp file and builds a FieldInfo section by section,
 * each section widening a shared FieldObjectsBoundBox. New fields get an embedded template
 * database or a freshly built schema with default rows, depending on the store's version entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Data.SpatiaLite;
using System.Diagnostics;
using Peltator.Api.Math;
using Peltator.Api.LGeo;
using System.Data.SQLite;
using System.Drawing;
using SharpMap.Geometries;
using SharpMap.Converters.WellKnownBinary;
using SharpMap.Converters.WellKnownText;
using Point = SharpMap.Geometries.Point;

namespace navGuideDesktopV2.HelpClasses {
    /// <summary>
    /// Static helper with no per-call state: everything passes through parameters and temp files,
    /// and the logger is the only static field.
    /// </summary>
    public static class NavGuideV2 {

        /// <summary>
        /// Used only in catch blocks, which log the message together with the exception and then
        /// return a neutral value instead of rethrowing.
        /// </summary>
        private static log4net.ILog m_Logger = log4net.LogManager.GetLogger("NavGuideV2.cs");

        #region public methods

        /// <summary>
        /// The internal entry points below forward one-to-one to the underscore methods;
        /// ImportBoundary reaches the file overload, while the overload that takes a ready
        /// LGeoTreatmentMap is called directly.
        /// </summary>
        internal static navGuideDesktopV2.Struct.FieldInfo GetFieldInfo(string fsifFile, string fieldName) {
            return _GetFieldInfo(fsifFile, fieldName);
        }

        internal static bool CreateField(string fsifFile, string fieldName) {
            return _CreateField(fsifFile, fieldName);
        }

        internal static bool DeleteFieldSection(string fsifFile, string fieldName, navGuideDesktopV2.Enums.NavGuideObjectTypes section) {
            return _DeleteFieldSection(fsifFile, fieldName, section);
        }

        internal static bool ImportApplicationMap(string fsifFile, string fieldName, string file, navGuideDesktopV2.Enums.ApplicationMapType appMapType) {
            return _ImportApplicationMap(fsifFile, fieldName, file, appMapType);
        }

        internal static bool ImportObstacle(string fsifFile, string fieldName, string file) {
            return _ImportObstacle(fsifFile, fieldName, file);
        }

        /// <summary>
        /// The srid string is passed unchanged to NavGuideV1.GetTreatmentMapForPolygon together
        /// with the points, which builds the treatment map that the boundary is stored from.
        /// </summary>
        internal static bool ImportBoundaryManual(string fsifFile, string fieldName, string srid, List<GeoPoint> points) {
            return _ImportBoundaryManual(fsifFile, fieldName, srid, points);
        }
        
        internal static bool ImportBoundary(string fsifFile, string fieldName, string file) {
            return _ImportBoundary(fsifFile, fieldName, file);
        }

        internal static bool ImportContourABLine(string fsifFile, string fieldName, GeoPoint geoPointA, GeoPoint geoPointB) {
            return _ImportContourABLine(fsifFile, fieldName, geoPointA, geoPointB);
        }

        internal static bool ImportContourAplusAngle(string fsifFile, string fieldName, GeoPoint geoPoint, double angularDegree) {
            return _ImportContourAplusAngle(fsifFile, fieldName, geoPoint, angularDegree);
        }

        internal static bool ImportContour(string fsifFile, string fieldName, string file, navGuideDesktopV2.Enums.NavGuideContour navGuideContour) {
            return _ImportContour(fsifFile, fieldName, file, navGuideContour);
        }
        #endregion

        #region import methods
        /// <summary>
        /// Replaces the field's prescription map with zones read from file and returns false if
        /// extraction fails or the file yields no polygons; on false the store is left untouched.
        /// </summary>
        internal static bool _ImportApplicationMap(string fsifFile, string fieldName, string file, navGuideDesktopV2.Enums.ApplicationMapType appMapType) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            // Both names are fixed, so every edit method here reads and writes the same two temp
            // files; _GetFieldInfo uses a tick-stamped name so reading does not share them.
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            // Clearing leftovers first matters because a previous call that returned false after
            // extraction leaves its temp copies behind.
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            // The .ini must exist in the store for the import to proceed, even though its content
            // is discarded: CreateINI later deletes and rewrites the temp copy.
            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // The database is changed before the store is touched, so a false result here leaves
            // the store's entries as they were.
            if (UpdateApplicationMap(tmpGDB, file, appMapType)) {
                GeoBoundbox bb;
                // The extent is read back from the edited database over all geometry tables, not
                // only from the new map, so the .ini covers boundary, obstacles, lanes and
                // headlands too.
                bool state = DetermineNewBoundBox(tmpGDB, out bb);
                // When no table has a geometry, state is false and the .ini is written with
                // Valid=0 and the coordinates of an empty GeoBoundbox.
                CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

                // The old entries are cleared first so the two copies that follow replace them
                // under the same names.
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
                navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
                navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
                // Temp files are removed only on the success path; the next call's own deletes
                // clear them otherwise.
                DeleteFile(tmpINI);
                DeleteFile(tmpGDB);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Succeeds only when the file yields a map with at least one treatment polygon, which also
        /// guarantees GetmaxValue sees a value.
        /// </summary>
        private static bool UpdateApplicationMap(string tmpGDB, string file, navGuideDesktopV2.Enums.ApplicationMapType appMapType) {
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMap(file, appMapType);
            if (treatMap != null && treatMap.TreatmentPolygons.Count > 0) {
                UpdateApplicationMap(tmpGDB, treatMap);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Rebuilds PrescriptionMaps and PrescriptionZones from treatMap. Polygons go one per row
        /// into a temporary table, one map row is added with the extent of all polygons, and the
        /// temporary rows are then merged into one zone per distinct value. The connection stays
        /// open across all steps, since the merge reads the temporary table built by the loop.
        /// </summary>
        private static void UpdateApplicationMap(string tmpGDB, LGeoTreatmentMap treatMap) {
            // Lives for this whole rebuild, so GetColorPlanB gives the same colour to every
            // polygon with the same value and a new colour per new value.
            Dictionary<double, int> colorIndex = new Dictionary<double, int>();
            // Starts empty and is widened by each GetMultiPoly call; it becomes the map's BoundBox
            // after the loop.
            GeoBoundbox mapBB = new GeoBoundbox();

            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = tmpGDB;
            using (SpatiaLiteConnection cnnSpatial = new SpatiaLiteConnection(builder.ToString())) {
                cnnSpatial.Open();

                // Existing zones are deleted before maps, and both before new rows go in, so the
                // new map never mixes with old zones.
                DeleteApplicationMap(cnnSpatial);

                string tempTableName = "PrescriptionZonesTemporary";
                // A temporary table left by an earlier run has its spatial index and geometry
                // column dropped before CreatePrescriptionZonesTemp drops and recreates it.
                DeleteSpatialIndexFromPrescriptionZonesTemp(cnnSpatial, tempTableName);
                CreatePrescriptionZonesTemp(cnnSpatial, tempTableName);

                //Ermittle den größten Wert
                double maxValue = GetmaxValue(treatMap);

                // One temporary row per treatment polygon; polygons sharing a value are merged
                // only in the grouping step below.
                foreach (LGeoTreatmentPolygon treatPoly in treatMap.TreatmentPolygons) {
                    using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                        // MapId is written as 1 here only to satisfy NOT NULL; the merge step
                        // replaces it with the real id returned by the map insert.
                        cmd.CommandText = "INSERT INTO " + tempTableName + " (MapId, Value, ColorRGBA, AreaGeom) VALUES(@MapId, @Value, @ColorRGBA, MPolyFromWKB(@AreaGeom, 4326))";
                        // The colour depends only on the polygon's value, so rows merged into one
                        // zone by the grouping carry the same colour.
                        int color = ARGB2RGBA(GetColor(treatPoly.TreatmentZone.Value, maxValue, ref colorIndex));
                        // Also widens mapBB by this polygon's extent as a side effect, which the
                        // map insert below depends on.
                        byte[] wkBytes = GetMultiPoly(treatPoly, ref mapBB);

                        cmd.Parameters.Add("@MapId", System.Data.DbType.Int32).Value = 1;
                        cmd.Parameters.Add("@Value", System.Data.DbType.Double).Value = treatPoly.TreatmentZone.Value;
                        cmd.Parameters.Add("@ColorRGBA", System.Data.DbType.Int32).Value = color;
                        cmd.Parameters.Add("@AreaGeom", System.Data.DbType.Binary).Value = wkBytes;
                        cmd.ExecuteNonQuery();
                    }
                }

                // Overwritten by the scalar result; the 1 only matters if that result cannot be
                // read.
                int applicationMapId = 1;
                using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                    // Insert and id read run as one batch so last_insert_rowid belongs to this
                    // insert; ExecuteScalar returns the first column of the first row produced,
                    // the new MapId.
                    cmd.CommandText = "INSERT INTO PrescriptionMaps (DeviceID, IsoDeviceClass, IsoUnitID, Description, BoundBox) VALUES(@DeviceID, @IsoDeviceClass, @IsoUnitID, @Description, PolyFromWKB(@BoundBox, 4326)); SELECT last_insert_rowid() FROM PrescriptionMaps";
                    cmd.Parameters.Add("@DeviceID", System.Data.DbType.Int32).Value = 1;
                    cmd.Parameters.Add("@IsoDeviceClass", System.Data.DbType.Int32).Value = -1;
                    cmd.Parameters.Add("@IsoUnitID", System.Data.DbType.Int32).Value = 1;
                    cmd.Parameters.Add("@Description", System.Data.DbType.String).Value = string.Empty;
                    // Built from the extent collected over every polygon in the loop; with no
                    // polygons it would be an empty GeoBoundbox, which the caller's count check
                    // prevents.
                    cmd.Parameters.Add("@BoundBox", System.Data.DbType.Binary).Value = GetBoundbox(mapBB);
                    applicationMapId = Convert.ToInt32(cmd.ExecuteScalar());
                }

                using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                    // One output row per distinct Value, sorted ascending, with GUNION merging
                    // that value's geometries. ZoneId counts temporary rows whose value is at most
                    // the group's value, so values 5, 5, 10 give zone ids 2 and 3, and 1, 2, 3
                    // give 1, 2, 3.
                    cmd.CommandText = "INSERT INTO PrescriptionZones SELECT (SELECT COUNT(0) FROM " + tempTableName + " PV1 WHERE PV1.Value <= PV2.Value) As ZoneId, " + applicationMapId + " AS MapId, Value, ColorRGBA, GUNION(AreaGeom) AS AreaGeom FROM " + tempTableName + " PV2 GROUP BY Value ORDER BY VALUE";
                    int cnt = cmd.ExecuteNonQuery();
                }

                // Index tables and geometry metadata go before the table itself, the same order
                // used before CreatePrescriptionZonesTemp.
                DeleteSpatialIndexFromPrescriptionZonesTemp(cnnSpatial, tempTableName);
                DeleteTable(cnnSpatial, tempTableName);

                // Run last so statistics and file size reflect the finished tables before the file
                // is copied back into the store.
                AnalyzeAndVacuum(cnnSpatial);

                cnnSpatial.Close();
            }
        }

        /// <summary>
        /// For value 50 with maxValue 100, faktor is 127.5, giving RGB (128, 64, 32) after Convert
        /// rounding, and MixColor then blends 12 percent white into it. Negative values, or a
        /// maxValue of zero or below, go to the indexed palette instead.
        /// </summary>
        private static int GetColor(double value, double maxValue, ref Dictionary<double, int> colorIndex) {
            if (value >= 0 && maxValue > 0) {
                double faktor = (value * 255 / maxValue);
                // Green and blue scale as a half and a quarter of red, so all shades share one hue
                // and only brightness follows the value; faktor never exceeds 255 because value
                // never exceeds maxValue.
                Color col = Color.FromArgb(Convert.ToInt32(faktor), Convert.ToInt32(faktor*0.5), Convert.ToInt32(faktor*0.25));
                return MixColor(col, 12);
            }
            else
                return GetColorPlanB(value, ref colorIndex);
        }

        /// <summary>
        /// Blends the colour towards white with integer division: for (128, 64, 32) at 12 percent,
        /// red is 255*12/100 + 128*88/100 = 30 + 112 = 142, green 30 + 56 = 86, blue 30 + 28 = 58.
        /// A percent outside 0..100 becomes 50. The returned int is opaque ARGB.
        /// </summary>
        private static int MixColor(Color color, int percent) {
            if (percent < 0 || percent > 100)
                percent = 50;
            Color white = Color.FromArgb(255, 255, 255);
            int r = white.R * percent / 100 + color.R * (100 - percent) / 100;
            int g = white.G * percent / 100 + color.G * (100 - percent) / 100;
            int b = white.B * percent / 100 + color.B * (100 - percent) / 100;
            return Color.FromArgb(r, g, b).ToArgb();
        }

        /// <summary>
        /// Gives each distinct value the next entry of the index list in first-seen order and turns
        /// it into a colour via ISOColor.GetISOColorHalfTransparent.
        /// </summary>
        private static int GetColorPlanB(double value, ref Dictionary<double, int> colorIndex) {
            int[] colors = new[] {
                                        88, // rot
                                        90, // dunkelrot
                                        124, // dunkelrot
                                        126, // dunkelrot
                                        128, // dunkelrot
                                        130, // dunkelrot
                                        160, // dunkelrot
                                        162, // dunkelrot
                                        166, // rot
                                        172, // hellorange
                                        178, // gelborange
                                        184, // hellgelb s-gelb
                                        214, // gelborange
                                        220, // gelb / hellgelb
                                        227, // hellgelb
                                        79,
                                        81,
                                        82,
                                        84,
                                        219, // gelb / hellgelb
                                        225};
            // The index is the number of values seen so far modulo the list length (21 entries),
            // so the 22nd distinct value reuses the first entry.
            if (!colorIndex.ContainsKey(value)) {
                int index = colorIndex.Count % colors.Count();
                colorIndex.Add(value, colors[index]);
            }
            return ISOColor.GetISOColorHalfTransparent(colorIndex[value]).ToArgb();
        }

        /// <summary>
        /// Returns double.MinValue for a map without polygons; UpdateApplicationMap is only reached
        /// with at least one.
        /// </summary>
        private static double GetmaxValue(LGeoTreatmentMap treatMap) {
            double maxVal = double.MinValue;
            foreach (LGeoTreatmentPolygon treatPoly in treatMap.TreatmentPolygons) {
                //Ermittle den größten Wert
                if (treatPoly.TreatmentZone.Value > maxVal)
                    maxVal = treatPoly.TreatmentZone.Value;
            }
            return maxVal;
        }

        /// <summary>
        /// ANALYZE refreshes the query statistics and VACUUM rebuilds the file; VACUUM fails if a
        /// transaction is open on this connection.
        /// </summary>
        private static void AnalyzeAndVacuum(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "ANALYZE";
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "VACUUM";
                cmd.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Drops any existing table of that name, then creates the plain columns, registers
        /// AreaGeom through SpatiaLite as a 2-D MULTIPOLYGON with SRID 4326 and adds a spatial
        /// index. The geometry column must be added through AddGeometryColumn rather than in CREATE
        /// TABLE, or SpatiaLite would not know it.
        /// </summary>
        private static void CreatePrescriptionZonesTemp(SpatiaLiteConnection connection, string tableName) {
            DeleteTable(connection, tableName);
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = string.Format("CREATE TABLE {0} (" +
                    "ZoneId INTEGER PRIMARY KEY AUTOINCREMENT, " +
                    "MapId INTEGER NOT NULL, " +
                    "Value DOUBLE NOT NULL, " +
                    "ColorRGBA INTEGER);", tableName);
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format("SELECT AddGeometryColumn('{0}', 'AreaGeom', 4326, 'MULTIPOLYGON', 2);", tableName);
                cmd.ExecuteNonQuery();
                cmd.CommandText = string.Format("SELECT CreateSpatialIndex('{0}', 'AreaGeom');", tableName);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Matches type and name case-insensitively by upper-casing both sides, so
        /// "prescriptionzonestemporary" finds "PrescriptionZonesTemporary".
        /// </summary>
        public static bool ExistTable(SpatiaLiteConnection connection, string tableName) {
            string sqlText = "SELECT COUNT(*) FROM SQLITE_MASTER WHERE UPPER(type) = @Type AND UPPER(name) = @Table;";

            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                cmd.Parameters.Add("@Type", System.Data.DbType.String).Value = "TABLE";
                cmd.Parameters.Add("@Table", System.Data.DbType.String).Value = tableName.ToUpper();

                // Any count above zero means the table exists.
                return (Convert.ToInt32(cmd.ExecuteScalar()) == 0) ? false : true;
            }
        }

        /// <summary>
        /// Does nothing when the table is missing. Otherwise disables the index, unregisters the
        /// geometry column and drops the four index tables that CreateSpatialIndex made for
        /// AreaGeom.
        /// </summary>
        public static void DeleteSpatialIndexFromPrescriptionZonesTemp(SpatiaLiteConnection connection, string tableName) {
            if (ExistTable(connection, tableName)) {
                string sqlText = string.Format("SELECT DisableSpatialIndex('{0}', 'AreaGeom');", tableName);
                using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                    cmd.ExecuteNonQuery();
                }
                sqlText = string.Format("SELECT DiscardGeometryColumn('{0}', 'AreaGeom');", tableName);
                using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                    cmd.ExecuteNonQuery();
                }
                // Names follow the pattern idx_<table>_<column> with the suffixes _node, _parent
                // and _rowid; each drop is skipped when ExistTable finds no such table.
                DeleteTable(connection, string.Format("idx_{0}_{1}", tableName, "AreaGeom"));
                DeleteTable(connection, string.Format("idx_{0}_{1}_node", tableName, "AreaGeom"));
                DeleteTable(connection, string.Format("idx_{0}_{1}_parent", tableName, "AreaGeom"));
                DeleteTable(connection, string.Format("idx_{0}_{1}_rowid", tableName, "AreaGeom"));
            }
        }

        /// <summary>
        /// The ExistTable check and the IF EXISTS clause both guard the drop; the table name goes
        /// into the SQL text unescaped, so only internal names are passed here.
        /// </summary>
        public static void DeleteTable(SpatiaLiteConnection connection, string tableName) {
            if (ExistTable(connection, tableName)) {
                string sqlText = string.Format("DROP TABLE IF EXISTS {0};", tableName);
                using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Turns one treatment polygon into WKB MULTIPOLYGON bytes. It builds one closed ring per
        /// part, orients outer rings and holes oppositely, takes rings that SharpMap does not
        /// report as counter-clockwise as exteriors, and attaches the remaining rings as holes to
        /// each exterior containing one of their vertices. The caller's boundbox is widened by the
        /// result's extent.
        /// </summary>
        private static byte[] GetMultiPoly(LGeoTreatmentPolygon treatmentpolygon, ref GeoBoundbox boundbox) {
            List<LinearRing> linearRings = new List<LinearRing>();
            foreach (LGeoPolygon polygonPart in treatmentpolygon.Polygon) {
                List<Point> points = new List<Point>();
                GeoBoundbox polygonBB = new GeoBoundbox();
                List<GeoPoint> geoPoints = new List<GeoPoint>();
                foreach (LGeoCoordinate coordinate in polygonPart.Coordinates) {
                    points.Add(new Point(coordinate.X, coordinate.Y));
                    polygonBB.AddPoint(new GeoPoint(coordinate.X, coordinate.Y));
                    geoPoints.Add(new GeoPoint(coordinate.X, coordinate.Y));
                }
                // A part with fewer than three coordinates cannot enclose an area and is left out
                // entirely, so it becomes neither exterior nor hole.
                if (points.Count < 3)
                    continue;
                //prüfe auf Richtung
                bool dirOrientedCounterClockwise = false;
                // The orientation test works on a closed copy; points is closed separately after
                // it may have been reversed.
                if (geoPoints.First().X != geoPoints.Last().X || geoPoints.First().Y != geoPoints.Last().Y)
                    geoPoints.Add(geoPoints.First());

                GeoBerechnungen.PolygonOrientation orientation;
                // If the orientation cannot be determined, the ring is treated as clockwise for
                // the reversal test.
                if (GeoBerechnungen.GeoGetPolygonOrientation(geoPoints.ToArray(), geoPoints.Count, polygonBB, out orientation))
                    dirOrientedCounterClockwise = orientation == GeoBerechnungen.PolygonOrientation.counterclock;
                
                // Reverses an outer ring found counter-clockwise or a hole found clockwise, so
                // outer rings and holes end up in opposite directions; an outer ring already
                // clockwise stays as it is.
                if (polygonPart.IsHole != dirOrientedCounterClockwise)
                    points.Reverse();
                
                // Closing after the reversal keeps the closing point equal to the new first point.
                if (points.First().X != points.Last().X || points.First().Y != points.Last().Y)
                    points.Add(points.First());

                linearRings.Add(new LinearRing(points));
            }

            //polygons bilden
            List<Polygon> polygons = new List<Polygon>();
            // Walks backwards so RemoveAt does not shift indexes still to be visited; each ring
            // taken here becomes the exterior of its own polygon.
            for (int i = linearRings.Count - 1; i >= 0; i--) {
                if (!linearRings[i].IsCCW()) {
                    polygons.Add(new Polygon(linearRings[i]));
                    linearRings.RemoveAt(i);
                }
            }

            // If every ring reports counter-clockwise, all of them are reversed in place and used
            // as exteriors, so no hole remains for the step below.
            if (polygons.Count == 0) {
                for (int i = linearRings.Count - 1; i >= 0; i--) {
                    linearRings[i].Vertices.Reverse();
                    polygons.Add(new Polygon(linearRings[i]));
                    linearRings.RemoveAt(i);
                }
            }

            // A remaining ring is added as a hole to every exterior that HoleInExteriorRing
            // accepts; rings accepted by none are dropped from the result.
            foreach (Polygon poly in polygons) {
                for (int i = linearRings.Count - 1; i >= 0; i--) {
                    if (HoleInExteriorRing(poly.ExteriorRing, linearRings[i]))
                        poly.InteriorRings.Add(linearRings[i]);
                }
            }

            MultiPolygon multiPoly = new MultiPolygon();
            multiPoly.Polygons.AddRange(polygons);
            // The extent of the whole multipolygon, holes included, is added to the running box
            // that becomes the prescription map's BoundBox.
            BoundingBox bb = multiPoly.GetBoundingBox();
            boundbox.Add(new GeoBoundbox(bb.Min.X, bb.Max.X, bb.Min.Y, bb.Max.Y));

            // The bytes carry no SRID; the INSERT assigns 4326 through MPolyFromWKB.
            return GeometryToWKB.Write(multiPoly);
        }

        /// <summary>
        /// Decides hole membership with a cheap bounding-box rejection and then a vertex test: true
        /// as soon as one vertex of the hole lies within the exterior ring.
        /// </summary>
        private static bool HoleInExteriorRing(LinearRing exteriorRing, LinearRing hole) {
            //Primay boundingbox check
            BoundingBox bbHole = hole.GetBoundingBox();
            BoundingBox bbExteriorRing = exteriorRing.GetBoundingBox();

            // Boxes count as overlapping unless one lies wholly left, right, above or below the
            // other; touching edges still count as overlapping.
            bool bbIntersecting = !(bbHole.Max.X < bbExteriorRing.Min.X || bbExteriorRing.Max.X < bbHole.Min.X || bbHole.Max.Y < bbExteriorRing.Min.Y || bbExteriorRing.Max.Y < bbHole.Min.Y);
            if (!bbIntersecting)
                return false;

            //primary Point check
            for (int i = 0; i < hole.NumPoints; i++) {
                // One contained vertex is enough, so a ring partly inside the exterior is also
                // accepted as its hole.
                if (exteriorRing.IsPointWithin(hole.Vertices[i])) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a four-corner rectangle starting at the top-left corner, (MinX, MaxY) → (MinX,
        /// MinY) → (MaxX, MinY) → (MaxX, MaxY), and converts it with LGeoSpatiaLite.PolygonToWKB
        /// for the map's BoundBox column.
        /// </summary>
        private static byte[] GetBoundbox(GeoBoundbox boundbox) {
            LGeoPolygon boundaryPolygon = new LGeoPolygon();
            boundaryPolygon.Coordinates.Add(new LGeoCoordinate(boundbox.MinX, boundbox.MaxY));
            boundaryPolygon.Coordinates.Add(new LGeoCoordinate(boundbox.MinX, boundbox.MinY));
            boundaryPolygon.Coordinates.Add(new LGeoCoordinate(boundbox.MaxX, boundbox.MinY));
            boundaryPolygon.Coordinates.Add(new LGeoCoordinate(boundbox.MaxX, boundbox.MaxY));
            return LGeoSpatiaLite.PolygonToWKB(boundaryPolygon);
        }

        /// <summary>
        /// Replaces all obstacles with points read from file, using the same extract, edit, extent,
        /// .ini, copy-back sequence as the other imports; false when extraction fails or the file
        /// yields no map.
        /// </summary>
        internal static bool _ImportObstacle(string fsifFile, string fieldName, string file) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // Only a null map fails; a map with no polygons still clears every obstacle table and
            // counts as success.
            if (UpdateObstacle(tmpGDB, file)) {
                GeoBoundbox bb;
                bool state = DetermineNewBoundBox(tmpGDB, out bb);
                CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
                navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
                navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
                DeleteFile(tmpINI);
                DeleteFile(tmpGDB);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the file through NavGuideV1.GetTreatmentMapForPoints and hands any non-null result
        /// to the database step.
        /// </summary>
        private static bool UpdateObstacle(string tmpGDB, string file) {
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPoints(file);
            if (treatMap != null) {
                UpdateObstacle(tmpGDB, treatMap);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Clears areas, lines and points, then stores every coordinate of every polygon of the map
        /// as its own ObstaclePoints row; the polygons themselves are not kept as shapes.
        /// </summary>
        private static void UpdateObstacle(string tmpGDB, LGeoTreatmentMap treatMap) {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = tmpGDB;
            using (SpatiaLiteConnection cnnSpatial = new SpatiaLiteConnection(builder.ToString())) {
                cnnSpatial.Open();

                DeleteObstacle(cnnSpatial);

                // Three nested loops over polygons, parts and coordinates; each coordinate gets
                // its own command object.
                foreach (LGeoTreatmentPolygon treatPoly in treatMap.TreatmentPolygons)
                    foreach (LGeoPolygon polygon in treatPoly.Polygon)
                        foreach(LGeoCoordinate coordinate in polygon.Coordinates)
                            using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                        cmd.CommandText = "INSERT INTO ObstaclePoints (Name, Type, ModiTime, PointGeom) VALUES(@Name, @Type, @ModiTime, PointFromWKB(@PointGeom, 4326))";
                        cmd.Parameters.Add("@Name", System.Data.DbType.String).Value = string.Empty;
                        cmd.Parameters.Add("@Type", System.Data.DbType.String).Value = 1;
                        // Every row gets the current UTC Unix timestamp from GlobalMethods,
                        // floored to a whole number and stored as Int64.
                        cmd.Parameters.Add("@ModiTime", System.Data.DbType.Int64).Value = Convert.ToInt64(Math.Floor(GlobalMethods.GetUnixTimestampUtc()));
                        // Each coordinate becomes WKB through LGeoSpatiaLite.PointToWKB;
                        // PointFromWKB in the SQL assigns SRID 4326.
                        cmd.Parameters.Add("@PointGeom", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(coordinate.X, coordinate.Y));
                        cmd.ExecuteNonQuery();
                    }
                AnalyzeAndVacuum(cnnSpatial);

                cnnSpatial.Close();
            }
        }

        /// <summary>
        /// Stores a boundary typed in as points; fails when extraction fails, when no map can be
        /// built from the srid and points, or when NavGuideV1.CheckTreatMap rejects it.
        /// </summary>
        private static bool _ImportBoundaryManual(string fsifFile, string fieldName, string srid, List<GeoPoint> points) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // The boundary is written only after the map passes CheckTreatMap, so a rejected map
            // leaves the store unchanged.
            if (UpdateBoundary(tmpGDB, srid, points)) {
                GeoBoundbox bb;
                bool state = DetermineNewBoundBox(tmpGDB, out bb);
                CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
                navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
                navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
                DeleteFile(tmpINI);
                DeleteFile(tmpGDB);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// CheckTreatMap receives the map by ref, so the version that reaches the database is
        /// whatever the check leaves in treatMap.
        /// </summary>
        private static bool UpdateBoundary(string tmpGDB, string srid, List<GeoPoint> points) {
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPolygon(srid, points);
            if (treatMap != null) {
                if (NavGuideV1.CheckTreatMap(ref treatMap)) {
                    UpdateBoundary(tmpGDB, treatMap);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Variant for callers that already hold a map; the map is checked only after both entries
        /// have been extracted, so a null or rejected map returns false and leaves the temp copies
        /// in place.
        /// </summary>
        internal static bool _ImportBoundary(string fsifFile, string fieldName, LGeoTreatmentMap treatMap) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // A null map short-circuits before CheckTreatMap is called.
            if (treatMap == null || !NavGuideV1.CheckTreatMap(ref treatMap))
                return false;
            else {
                UpdateBoundary(tmpGDB, treatMap);
                GeoBoundbox bb;
                bool state = DetermineNewBoundBox(tmpGDB, out bb);
                CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
                navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
                navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
                DeleteFile(tmpINI);
                DeleteFile(tmpGDB);
                return true;
            }
        }

        /// <summary>
        /// Same sequence as the manual variant, but the map is read from file through
        /// NavGuideV1.GetTreatmentMapForPolygon.
        /// </summary>
        internal static bool _ImportBoundary(string fsifFile, string fieldName, string file) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            if (UpdateBoundary(tmpGDB, file)) {
                GeoBoundbox bb;
                bool state = DetermineNewBoundBox(tmpGDB, out bb);
                CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
                navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
                navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
                DeleteFile(tmpINI);
                DeleteFile(tmpGDB);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns false when no map can be read from file or the check rejects it; only then does
        /// the database stay unopened.
        /// </summary>
        private static bool UpdateBoundary(string tmpGDB, string file) {
            LGeoTreatmentMap treatMap = NavGuideV1.GetTreatmentMapForPolygon(file);
            if (treatMap != null) {
                if (NavGuideV1.CheckTreatMap(ref treatMap)) {
                    UpdateBoundary(tmpGDB, treatMap);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Replaces every Field row with one new row holding the boundary multipolygon, its area
        /// and the current time.
        /// </summary>
        private static void UpdateBoundary(string tmpGDB, LGeoTreatmentMap treatMap) {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = tmpGDB;
            using (SpatiaLiteConnection cnnSpatial = new SpatiaLiteConnection(builder.ToString())) {
                cnnSpatial.Open();

                // Deleting every Field row first keeps one row per field, which GetFieldBoundary
                // relies on when it reads only the first row.
                DeleteBoundary(cnnSpatial);

                using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                    cmd.CommandText = "INSERT INTO Field (Name, Description, StartTime, BoundaryTime, ReferenceTime, CalibrationTime, AreaQM, BoundaryGeom, ReferencePoint, CalibrationPoint) VALUES(@Name, @Description, @StartTime, @BoundaryTime, @ReferenceTime, @CalibrationTime, @AreaQM, MPolyFromWKB(@BoundaryGeom, 4326), PointFromWKB(@ReferencePoint, 4326), PointFromWKB(@CalibrationPoint, 4326))";
                    double areaSize;
                    // areaSize is the sum of outer-part areas minus hole areas, computed by the
                    // other GetMultiPoly overload.
                    byte[] wkBytes = GetMultiPoly(treatMap, out areaSize);
                    cmd.Parameters.Add("@Name", System.Data.DbType.String).Value = string.Empty;
                    cmd.Parameters.Add("@Description", System.Data.DbType.String).Value = string.Empty;
                    // StartTime and BoundaryTime take two separate reads of the clock, so they can
                    // differ if a second boundary passes between them.
                    cmd.Parameters.Add("@StartTime", System.Data.DbType.Int64).Value = Convert.ToInt64(Math.Floor(GlobalMethods.GetUnixTimestampUtc()));
                    cmd.Parameters.Add("@BoundaryTime", System.Data.DbType.Int64).Value = Convert.ToInt64(Math.Floor(GlobalMethods.GetUnixTimestampUtc()));
                    // ReferenceTime stays null, and GetFieldBoundary reads ReferencePoint only
                    // when ReferenceTime is set, so the point written below is never read back as
                    // a calibration point.
                    cmd.Parameters.Add("@ReferenceTime", System.Data.DbType.Int64).Value = null;
                    cmd.Parameters.Add("@CalibrationTime", System.Data.DbType.Int64).Value = null;
                    cmd.Parameters.Add("@AreaQM", System.Data.DbType.Double).Value = areaSize;
                    cmd.Parameters.Add("@BoundaryGeom", System.Data.DbType.Binary).Value = wkBytes;
                    // Reference and calibration points are both written as the fixed point
                    // (999.999, 999.999).
                    cmd.Parameters.Add("@ReferencePoint", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(999.999, 999.999));
                    cmd.Parameters.Add("@CalibrationPoint", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(999.999, 999.999));
                    cmd.ExecuteNonQuery();
                }

                AnalyzeAndVacuum(cnnSpatial);

                cnnSpatial.Close();
            }
        }

        /// <summary>
        /// Converts every treatment polygon into one LGeoMultiPolygon of its parts and sums a
        /// signed area: outer parts add, holes subtract. With an outer part of 10 000 and a hole of
        /// 1 500, areaSize is 8 500 in the units GradFlaecheBerechnen returns.
        /// </summary>
        private static byte[] GetMultiPoly(LGeoTreatmentMap treatMap, out double areaSize) {
            areaSize = 0;
            List<LGeoMultiPolygon> polys = new List<LGeoMultiPolygon>();
            foreach (LGeoTreatmentPolygon treatPoly in treatMap.TreatmentPolygons) {
                LGeoMultiPolygon multi = new LGeoMultiPolygon();
                foreach (LGeoPolygon poly in treatPoly.Polygon) {
                    multi.Polygons.Add(poly.Coordinates);
                    // The sign follows the IsHole flag only, not the ring's direction, unlike the
                    // ring orientation work in the other GetMultiPoly.
                    if (poly.IsHole) {
                        areaSize -= GetAreaSize(poly.Coordinates);
                    }
                    else {
                        areaSize += GetAreaSize(poly.Coordinates);
                    }
                }
                // Treatment polygons without parts are skipped so no empty member enters the WKB.
                if (multi.Polygons.Count > 0)
                    polys.Add(multi);
            }
            // All treatment polygons are written together as one multipolygon for the single Field
            // row.
            return LGeoSpatiaLite.MultiPolygonToWKB(polys);
        }

        /// <summary>
        /// Copies the coordinates into GeoPoint values and has GeoBerechnungen.GradFlaecheBerechnen
        /// compute the area from the array and its count.
        /// </summary>
        private static double GetAreaSize(LGeoCoordinateVector lGeoCoordinateVector) {
            List<GeoPoint> points = new List<GeoPoint>();
            foreach (LGeoCoordinate coordinate in lGeoCoordinateVector)
                points.Add(new GeoPoint(coordinate.X, coordinate.Y));
            return GeoBerechnungen.GradFlaecheBerechnen(points.ToArray(), (uint)points.Count);
        }

        /// <summary>
        /// Sets the guidance contour from a line file: SmoothedContour is stored as line mode 2 and
        /// every other enum value as mode 3. Fails when extraction fails or no line can be read;
        /// otherwise always returns true.
        /// </summary>
        internal static bool _ImportContour(string fsifFile, string fieldName, string file, navGuideDesktopV2.Enums.NavGuideContour navGuideContour) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // The line is read only after both entries are extracted, so a null line returns false
            // with the temp copies left for the next call to delete.
            LGeoLine line = NavGuideV1.GetGeoLine(file);
            if (line == null)
                return false;
            byte[] lineWKB = GetWKBFromLine(line);
            // The mode numbers match GetNavGuideContour: 2 reads back as SmoothedContour and 3 as
            // IdenticalContour.
            int lineMode = navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.SmoothedContour ? 2 : 3;
            // Heading 0 and the fixed point (999.999, 999.999) fill the A-plus fields, which only
            // mode 1 reads.
            UpdateContour(tmpGDB, lineMode, 0, GetWKBFromPoint(new LGeoPoint(999.999, 999.999)), lineWKB);

            // No extent is recomputed here, so the .ini goes back to the store exactly as it was
            // extracted.
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
            navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            return true;
        }

        /// <summary>
        /// Stores an A-plus line: mode 1, the point A and the heading, with a two-point line at
        /// (999.999, 999.999) as teach line. GetTramLineGeometry later derives the second point
        /// from A and the heading.
        /// </summary>
        internal static bool _ImportContourAplusAngle (string fsifFile, string fieldName, GeoPoint geoPoint, double angularDegree) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;

            // Heading and point are passed through unchanged; only mode 1 makes GetContour use
            // them.
            UpdateContour(tmpGDB, 1, angularDegree, GetWKBFromPoint(new LGeoPoint(geoPoint.X, geoPoint.Y)), GetWKBFromLine(new[] { new LGeoPoint(999.999, 999.999), new LGeoPoint(999.999, 999.999) }));

            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
            navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            return true;
        }

        /// <summary>
        /// Stores an AB line as line mode 0 with a two-point teach line from A to B; the A-plus
        /// point is the fixed point (999.999, 999.999).
        /// </summary>
        private static bool _ImportContourABLine(string fsifFile, string fieldName, GeoPoint geoPointA, GeoPoint geoPointB) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB) || !ExtractDatabase(fsifFile, iniFieldName, tmpINI))
                return false;
            // GetTramLineGeometry returns this two-point line as it is, because it has exactly two
            // vertices.
            UpdateContour(tmpGDB, 0, 0, GetWKBFromPoint(new LGeoPoint(999.999, 999.999)), GetWKBFromLine(new[] { new LGeoPoint(geoPointA.X, geoPointA.Y), new LGeoPoint(geoPointB.X, geoPointB.Y) }));

            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
            navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            return true;
        }

        /// <summary>
        /// Replaces the contour. DeleteContour removes the HeadlandId = -1 sets with their tram
        /// lines and the NavMode preference, then inserts a default set with SetId 1. The UPDATE
        /// fills that default row, and one NavMode preference row records the line mode. The UPDATE
        /// has no row to change without the default row inserted by DeleteContour, so this order is
        /// required.
        /// </summary>
        private static void UpdateContour(string tmpGDB, int lineMode, double aplusHeading, byte[] aplusPoint, byte[] teachLine) {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = tmpGDB;
            using (SpatiaLiteConnection cnnSpatial = new SpatiaLiteConnection(builder.ToString())) {
                cnnSpatial.Open();

                // Must run before the UPDATE; it is also what supplies the row that the UPDATE
                // targets.
                DeleteContour(cnnSpatial);

                using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                    // Every set with HeadlandId = -1 is updated, which after DeleteContour is just
                    // the new default row.
                    cmd.CommandText = "UPDATE TramLineSets SET WorkWidth = @WorkWidth, LineMode = @LineMode, Interval = @Interval, TeachLineValid = @TeachLineValid, ModiTime = @ModiTime, Description = @Description, APlusHeading = @APlusHeading, CircleIrrigatorHeading = @CircleIrrigatorHeading, HeadlandId = @HeadlandId, APlusPoint = PointFromWKB(@APlusPoint, 4326), CircleCenterPoint = PointFromWKB(@CircleCenterPoint, 4326),  TeachLine = LineFromWKB(@TeachLine, 4326) WHERE HeadlandId = -1;";
                    cmd.Parameters.Add("@WorkWidth", System.Data.DbType.Double).Value = 0;
                    cmd.Parameters.Add("@LineMode", System.Data.DbType.Int32).Value = lineMode;
                    cmd.Parameters.Add("@Interval", System.Data.DbType.Int32).Value = 1;
                    // TeachLineValid 1 is what lets GetContour select this row; the default row
                    // has 0 and is ignored when reading.
                    cmd.Parameters.Add("@TeachLineValid", System.Data.DbType.Int32).Value = 1;
                    cmd.Parameters.Add("@ModiTime", System.Data.DbType.Int64).Value = Convert.ToInt64(Math.Floor(GlobalMethods.GetUnixTimestampUtc()));
                    cmd.Parameters.Add("@Description", System.Data.DbType.String).Value = "Default";
                    cmd.Parameters.Add("@APlusHeading", System.Data.DbType.Double).Value = aplusHeading;
                    cmd.Parameters.Add("@CircleIrrigatorHeading", System.Data.DbType.Double).Value = 0;
                    cmd.Parameters.Add("@HeadlandId", System.Data.DbType.Int32).Value = -1;
                    cmd.Parameters.Add("@APlusPoint", System.Data.DbType.Binary).Value = aplusPoint;
                    cmd.Parameters.Add("@CircleCenterPoint", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(999.999, 999.999));
                    cmd.Parameters.Add("@TeachLine", System.Data.DbType.Binary).Value = teachLine;
                    cmd.ExecuteNonQuery();
                }

                using (SQLiteCommand cmd = new SQLiteCommand(cnnSpatial)) {
                    // The earlier NavMode row was deleted by DeleteContour, so one NavMode row
                    // remains, its ValueInt equal to the line mode.
                    cmd.CommandText = "INSERT INTO Preferences (PrefType, ValueDouble, ValueInt, ValueString) VALUES(@PrefType, @ValueDouble, @ValueInt, @ValueString);";
                    cmd.Parameters.Add("@PrefType", System.Data.DbType.String).Value = "NavMode";
                    cmd.Parameters.Add("@ValueDouble", System.Data.DbType.Double).Value = 0;
                    cmd.Parameters.Add("@ValueInt", System.Data.DbType.Int32).Value = lineMode;
                    cmd.Parameters.Add("@ValueString", System.Data.DbType.String).Value = string.Empty;
                    cmd.ExecuteNonQuery();
                }

                // Runs after both writes, on the same open connection.
                AnalyzeAndVacuum(cnnSpatial);

                cnnSpatial.Close();
            }
        }

        #endregion import methods
        #region delete methods

        /// <summary>
        /// Clears one kind of content from the field. Only the .gdb has to exist in the store,
        /// because the .ini is written new from the remaining extent. Returns false only when
        /// extraction fails.
        /// </summary>
        private static bool _DeleteFieldSection(string fsifFile, string fieldName, navGuideDesktopV2.Enums.NavGuideObjectTypes section) {
            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB))
                return false;

            // Opens its own connection to the temp copy; the extent below is read afterwards from
            // the edited file.
            DeleteFieldSection(tmpGDB, section);

            GeoBoundbox bb;
            bool state = DetermineNewBoundBox(tmpGDB, out bb);
            // After removing the last geometry, state is false and the .ini says Valid=0.
            CreateINI(tmpINI, state, bb.MinX, bb.MaxX, bb.MinY, bb.MaxY);

            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");
            navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);
            return true;
        }

        /// <summary>
        /// Löscht Inhalte aus der Datenbank
        /// </summary>
        /// <param name="dbFile">Datenbank</param>
        /// <param name="section">Inhalt der gelöscht werden soll</param>
        private static void DeleteFieldSection(string dbFile, navGuideDesktopV2.Enums.NavGuideObjectTypes section) {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = dbFile;
            using (SpatiaLiteConnection cnn = new SpatiaLiteConnection(builder.ToString())) {
                cnn.Open();
                // The three version lines go to the console only and do not affect the deletion.
                Console.WriteLine("SpatiaLite-Version: " + cnn.SpatiaLiteVersion);
                Console.WriteLine("PROJ4-Version: " + cnn.PROJ4Version);
                Console.WriteLine("GEOS-Version: " + cnn.GEOSVersion);

                DeleteFieldSection(cnn, section);

                cnn.Close();
            }
        }

        /// <summary>
        /// Datenbanksitzung für das Löschen von Inhalten
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        /// <param name="section">Inhalte, die gelöscht werden sollen</param>
        private static void DeleteFieldSection(SpatiaLiteConnection connection, navGuideDesktopV2.Enums.NavGuideObjectTypes section) {
            // Only the six listed values delete anything; any other section value leaves the
            // database unchanged without an error.
            if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.ApplicationMap) {
                DeleteApplicationMap(connection);
            }
            else if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.Boundary) {
                DeleteBoundary(connection);
            }
            else if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.Contour) {
                DeleteContour(connection);
            }
            else if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.Headland) {
                DeleteHeadland(connection);
            }
            else if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.Lanes) {
                DeleteLane(connection);
            }
            else if (section == navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle) {
                DeleteObstacle(connection);
            }
        }
        /// <summary>
        /// Löscht alle Inhalte, die in der Tabelle ObstaclePoints, ObstacleLines und ObstacleAreas gepflegt werden
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteObstacle(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "DELETE FROM ObstacleAreas";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ObstacleLines";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM ObstaclePoints";
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Löscht die Tabelle WorkAreas, CondensedWorkAreas
        /// Diese Tabellen enthalten lane Informationen
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteLane(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "DELETE FROM WorkAreas";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM CondensedWorkAreas";
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Löscht die Tabelle HeadlandAreas und ggf. die damit verbundenen Tabellen der Tabelle TramLineSets
        /// Diese Tabellen enthalten headland Informationen
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteHeadland(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "DELETE FROM HeadlandAreas";
                cmd.ExecuteNonQuery();
                // Tram line sets tied to a headland are those with HeadlandId other than -1; each
                // one loses its TramLines rows and its set row.
                cmd.CommandText = "SELECT SetId FROM TramLineSets WHERE HeadlandId <> -1";
                using (SQLiteDataReader dataReader = cmd.ExecuteReader()) {
                    while (dataReader.Read()) {
                        DeleteContourPart(connection, Convert.ToInt32(dataReader[0]));
                    }
                }
            }
        }
        /// <summary>
        /// Löscht alle Inhalte der Tabelle TramLines und TramLineSets wenn HeadlandId = -1 wahr, die mit Contour als Inhalt markiert sind
        /// Löscht die Tabelle Preferences die mit NavMode als Inhalt markiert ist
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteContour(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                // Collects every contour set (HeadlandId = -1) and deletes its tram lines and the
                // set itself while reading.
                cmd.CommandText = "SELECT SetId FROM TramLineSets WHERE HeadlandId = -1";
                using (SQLiteDataReader dataReader = cmd.ExecuteReader()) {
                    while (dataReader.Read()) {
                        DeleteContourPart(connection, Convert.ToInt32(dataReader[0]));
                    }
                }
                // Reuses the command after its reader is disposed; the helper clears the
                // parameters and inserts the default set with SetId 1, LineMode -1 and
                // TeachLineValid 0, so a contour set row always exists after a delete.
                AddDefaultRowTramLineSets(cmd);
            }

            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                // LIKE without wildcards matches NavMode the way = would, except that SQLite's
                // LIKE ignores ASCII letter case.
                cmd.CommandText = "DELETE FROM Preferences WHERE PrefType LIKE 'NavMode'";
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Löscht alle Datensätze der Tabelle TramLines und TramLineSets zum betreffenden SetId 
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        /// <param name="setID">Schlüsselwert zur Ermittlung der zu Löschenden Datensätze.</param>
        private static void DeleteContourPart(SpatiaLiteConnection connection, int setID) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                // setID is an int read from the table, so concatenating it into the SQL yields a
                // plain numeric literal.
                cmd.CommandText = "DELETE FROM TramLines WHERE SetId = " + setID;
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM TramLineSets WHERE SetId = " + setID;
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Löscht alle Inhalte, die in Tabelle Field gepflegt werden
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteBoundary(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "DELETE FROM Field";
                cmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Löscht alle Inhalte, die in den betreffenden Tabellen PrescriptionMaps, PrescriptionZones gepflegt werden
        /// </summary>
        /// <param name="connection">Datenbankverbindung</param>
        private static void DeleteApplicationMap(SpatiaLiteConnection connection) {
            using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                cmd.CommandText = "DELETE FROM PrescriptionZones";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "DELETE FROM PrescriptionMaps";
                cmd.ExecuteNonQuery();
            }
        }

        #endregion delete methods
        #region get methods

        /// <summary>
        /// Returns true and the union of the bounding rectangles of every geometry in seven tables
        /// when at least one row has all four bounds; otherwise false with an empty GeoBoundbox.
        /// </summary>
        private static bool DetermineNewBoundBox(string gdbFile, out GeoBoundbox boundBox) {
            bool state = false;
            boundBox = new GeoBoundbox();
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = gdbFile;
            using (SpatiaLiteConnection cnn = new SpatiaLiteConnection(builder.ToString())) {
                cnn.Open();
                Console.WriteLine("SpatiaLite-Version: " + cnn.SpatiaLiteVersion);
                Console.WriteLine("PROJ4-Version: " + cnn.PROJ4Version);
                Console.WriteLine("GEOS-Version: " + cnn.GEOSVersion);

                // UNION ALL keeps one row per geometry from every table; the column order MaxX,
                // MaxY, MinX, MinY is the same in every branch, which the fixed indexes below rely
                // on.
                string sqlText = 
                    "SELECT MbrMaxX(AreaGeom) AS MaxX, MbrMaxY(AreaGeom) AS MaxY, MbrMinX(AreaGeom) AS MinX, MbrMinY(AreaGeom) AS MinY FROM CondensedWorkAreas " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(BoundaryGeom) AS MaxX, MbrMaxY(BoundaryGeom) AS MaxY, MbrMinX(BoundaryGeom) AS MinX, MbrMinY(BoundaryGeom) AS MinY FROM Field " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(AreaGeom) AS MaxX, MbrMaxY(AreaGeom) AS MaxY, MbrMinX(AreaGeom) AS MinX, MbrMinY(AreaGeom) AS MinY FROM HeadlandAreas " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(AreaGeom) AS MaxX, MbrMaxY(AreaGeom) AS MaxY, MbrMinX(AreaGeom) AS MinX, MbrMinY(AreaGeom) AS MinY FROM ObstacleAreas " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(LineGeom) AS MaxX, MbrMaxY(LineGeom) AS MaxY, MbrMinX(LineGeom) AS MinX, MbrMinY(LineGeom) AS MinY FROM ObstacleLines " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(PointGeom) AS MaxX, MbrMaxY(PointGeom) AS MaxY, MbrMinX(PointGeom) AS MinX, MbrMinY(PointGeom) AS MinY FROM ObstaclePoints " +
                    "UNION ALL " +
                    "SELECT MbrMaxX(AreaGeom) AS MaxX, MbrMaxY(AreaGeom) AS MaxY, MbrMinX(AreaGeom) AS MinX, MbrMinY(AreaGeom) AS MinY FROM PrescriptionZones";
                // Maps column names to the ordinals of the SELECT, so the constructor call below
                // can be read by name.
                Dictionary<string, int> columns = new Dictionary<string, int>();
                columns.Add("MaxX", 0);
                columns.Add("MaxY", 1);
                columns.Add("MinX", 2);
                columns.Add("MinY", 3);

                using (SQLiteCommand cmd = new SQLiteCommand(sqlText, cnn)) {

                    using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // Rows with a null geometry give null MBR values and are skipped; one
                            // such row does not make the result invalid.
                            if (dr[0] != null && !DBNull.Value.Equals(dr[0]) && dr[1] != null && !DBNull.Value.Equals(dr[1]) && dr[2] != null && !DBNull.Value.Equals(dr[2]) && dr[3] != null && !DBNull.Value.Equals(dr[3])) {
                                // GeoBoundbox takes minX, maxX, minY, maxY in that order; Add
                                // grows boundBox to include each rectangle.
                                boundBox.Add(new GeoBoundbox(dr.GetDouble(columns["MinX"]), dr.GetDouble(columns["MaxX"]), dr.GetDouble(columns["MinY"]), dr.GetDouble(columns["MaxY"])));
                                state = true;
                            }
                        }
                    }
                }

                cnn.Close();
            }
            return state;
        }

        /// <summary>
        /// Reads a field without changing the store. A failed extraction returns a default
        /// FieldInfo with no FieldName set.
        /// </summary>
        internal static navGuideDesktopV2.Struct.FieldInfo _GetFieldInfo(string fsifFile, string fieldName) {
            string gdbFieldName = fieldName + ".gdb";
            // The tick count makes each read use its own file, so a read neither clashes with the
            // fixed field.gdb of an import nor with another read.
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), string.Format("field{0}.gdb", DateTime.Now.Ticks));

            if (!ExtractDatabase(fsifFile, gdbFieldName, tmpGDB))
                return new navGuideDesktopV2.Struct.FieldInfo();

            navGuideDesktopV2.Struct.FieldInfo fieldInfo = GetFieldInfoFromDatabase(tmpGDB, fieldName);

            DeleteFile(tmpGDB);
            return fieldInfo;
        }

        /// <summary>
        /// Ermittelt die aktuelle Datenbankstruktur, versucht jedes gefundene Datenelement mit dessen Inhalt zu lesen.
        /// Der Inhalt wird in ein Object gelegt das als Value in einem Dictionary steht. Der Schlüssel im Dictionary ist wiederum ein Attribut-String.
        /// </summary>
        /// <param name="sqliteFile">Datenpfad zur Datenbank.</param>
        /// <param name="fieldName">Schlagname.</param>
        /// <returns>navGuideDesktopV2.Struct.FieldInfo befüllt mit der aktuellen Datenbankstruktur.</returns>
        private static navGuideDesktopV2.Struct.FieldInfo GetFieldInfoFromDatabase(string sqliteFile, string fieldName) {
            navGuideDesktopV2.Struct.FieldInfo fieldInfo = new navGuideDesktopV2.Struct.FieldInfo();
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = sqliteFile;
            using (SpatiaLiteConnection cnn = new SpatiaLiteConnection(builder.ToString())) {
                cnn.Open();
                Console.WriteLine("SpatiaLite-Version: " + cnn.SpatiaLiteVersion);
                Console.WriteLine("PROJ4-Version: " + cnn.PROJ4Version);
                Console.WriteLine("GEOS-Version: " + cnn.GEOSVersion);

                fieldInfo = GetFieldInfoFromDatabase(cnn);
                fieldInfo.FieldName = fieldName;

                cnn.Close();
            }
            return fieldInfo;
        }

        /// <summary>
        /// Fills fieldInfo in a fixed order: work areas, boundary, headlands, obstacles, contour,
        /// application map. Each section that finds geometry sets its flag in AvailableFieldInfo,
        /// adds its entry to FieldObjects and joins its extent into FieldObjectsBoundBox, creating
        /// the box on first use.
        /// </summary>
        private static navGuideDesktopV2.Struct.FieldInfo GetFieldInfoFromDatabase(SQLiteConnection connection) {
            navGuideDesktopV2.Struct.FieldInfo fieldInfo = new navGuideDesktopV2.Struct.FieldInfo();

            // Work areas and application maps are filtered by this device id; the imports write
            // their prescription map with DeviceID 1, matching the Devices default row.
            int deviceID = GetDeviceID(connection);
            fieldInfo.Version = GetVersion(connection);

            //Betriebsflächen
            GetWorkArea(connection, deviceID, ref fieldInfo);

            //Boundary
            GetFieldBoundary(connection, ref fieldInfo);

            //Vorgewendeflächen
            GetHeadlandArea(connection, ref fieldInfo);

            //Hindernisse
            GetObstacles(connection, ref fieldInfo);

            //Spurlinien
            GetContour(connection, ref fieldInfo);

            //ApplicationMap
            GetApplicationMap(connection, deviceID, ref fieldInfo);
            return fieldInfo;
        }

        /// <summary>
        /// Every zone of the device's prescription maps becomes its own drawable object carrying
        /// ZoneId, MapId, Value and IsoColor, ordered by map then value. All their polygons are
        /// also collected into one multipolygon used only for the extent.
        /// </summary>
        private static void GetApplicationMap(SQLiteConnection connection, int deviceID, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            List<navGuideDesktopV2.Struct.NavGuideGeometryObject> vraZones = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
            MultiPolygon vraPolies = new MultiPolygon();
            // The LEFT JOIN yields one row with null zone columns for a map without zones; the
            // null ColorRGBA check below drops it.
            string sqlText = "SELECT PrescriptionZones.ZoneId, PrescriptionZones.MapId, PrescriptionZones.Value, PrescriptionZones.ColorRGBA, AsText(PrescriptionZones.AreaGeom) FROM PrescriptionMaps LEFT JOIN PrescriptionZones ON PrescriptionMaps.MapId = PrescriptionZones.MapId WHERE PrescriptionMaps.DeviceId = @DeviceId ORDER BY PrescriptionMaps.MapId, PrescriptionZones.Value";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                cmd.Parameters.Add("@DeviceId", System.Data.DbType.Int32).Value = deviceID;

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        // A null colour marks either a map without zones or a zone row without
                        // colour; neither is shown.
                        if (DBNull.Value.Equals(dr[3]))
                            continue;
                        navGuideDesktopV2.Struct.Attribute attributes = new navGuideDesktopV2.Struct.Attribute();
                        navGuideDesktopV2.Struct.NavGuideGeometryObject geo = new navGuideDesktopV2.Struct.NavGuideGeometryObject();
                        // The stored RGBA int is turned back into opaque ARGB for Color.FromArgb,
                        // while the IsoColor attribute keeps the raw stored value.
                        int argb = RGBA2ARGB(Convert.ToInt32(dr[3] ?? 0));
                        attributes.Add("ZoneId", dr[0]);
                        attributes.Add("MapId", dr[1]);
                        attributes.Add("Value", dr[2]);
                        attributes.Add("IsoColor", dr[3]);
                        geo.Attributes = attributes;
                        geo.ObjectColor = Color.FromArgb(argb);

                        if (dr[4] != null && !DBNull.Value.Equals(dr[4])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[4]);
                            // Geometries that are not a MultiPolygon are skipped, so their zone is
                            // left out rather than drawn wrongly.
                            if (g.GetType() == typeof(MultiPolygon) && ((MultiPolygon)g).Polygons != null) {
                                geo.FieldGeometry = g;
                                vraZones.Add(geo);
                                foreach (Polygon poly in ((MultiPolygon)g).Polygons)
                                    vraPolies.Polygons.Add(poly);
                            }
                        }
                    }
                }
            }

            // FieldObjects uses Add, so this throws if an ApplicationMap entry already exists;
            // each section is added once per read.
            if (vraZones.Count > 0) {
                List<navGuideDesktopV2.Struct.NavGuideGeometryObject> geometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
                geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject(vraPolies));

                fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.ApplicationMap;
                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.ApplicationMap, new navGuideDesktopV2.Struct.NavGuideObject() { CanDraw = true, NavGuideGeometries = vraZones, NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.ApplicationMap });
                BoundingBox bb = vraPolies.GetBoundingBox();
                // The first section with geometry sets the box; later ones join theirs into it.
                fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
            }
        }

        /// <summary>
        /// Inverse of ARGB2RGBA on a little-endian machine: 0x00302010 gives bytes 10 20 30 00,
        /// reordered to 30 20 10 FF, which reads back as 0xFF102030. The stored fourth byte is
        /// ignored and alpha is always 255.
        /// </summary>
        private static int RGBA2ARGB(int rgba) {
            byte[] b = BitConverter.GetBytes(rgba);
            return BitConverter.ToInt32(new byte[] { b[2], b[1], b[0], 255 }, 0);
        }

        /// <summary>
        /// On a little-endian machine ARGB 0xFF102030 gives bytes 30 20 10 FF; the copy puts red,
        /// green, blue in bytes 0 to 2 and leaves byte 3 zero, giving 0x00302010.
        /// </summary>
        private static int ARGB2RGBA(int argb) {
            byte[] b = BitConverter.GetBytes(argb);
            byte[] rgbaBytes = new byte[4];
            rgbaBytes[0] = b[2];
            rgbaBytes[1] = b[1];
            rgbaBytes[2] = b[0];
            return BitConverter.ToInt32(rgbaBytes, 0);
        }

        /// <summary>
        /// Reads the first valid contour set and shows it as a drawable line, plus an extended line
        /// for AB and A-plus modes. A missing row keeps lineMode -1, and an unknown mode or a
        /// geometry that cannot be built leaves fieldInfo unchanged.
        /// </summary>
        private static void GetContour(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            int lineMode = -1;
            double aplusHeading = 0;
            double circleHeading = 0;
            Point aplusPoint = null;
            Point circlePoint = null;
            LineString teachLine = null;
            // TeachLineValid = 1 excludes the default set written after a delete or on creation,
            // whose value is 0.
            string sqlText = "SELECT LineMode, APlusHeading, CircleIrrigatorHeading, AsText(APlusPoint), AsText(CircleCenterPoint), AsText(TeachLine) FROM TramLineSets WHERE HeadlandId = -1 AND TeachLineValid = 1 LIMIT 1;";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        lineMode = Convert.ToInt32(dr[0] ?? -1);
                        aplusHeading = Convert.ToDouble(dr[1] ?? 0);
                        circleHeading = Convert.ToDouble(dr[2] ?? 0);
                        aplusPoint = (dr[3] != null && !DBNull.Value.Equals(dr[3])) ? GetGeomPoint(dr[3]) : null;
                        circlePoint = (dr[4] != null && !DBNull.Value.Equals(dr[4])) ? GetGeomPoint(dr[4]) : null;
                        teachLine = (dr[5] != null && !DBNull.Value.Equals(dr[5])) ? GetGeomLineString(dr[5]) : null;

                        // LIMIT 1 already caps the rows; the break keeps the loop to a single read
                        // either way.
                        break;
                    }
                }
            }

            // Only modes 0 to 3 have a shape; -1 from the default row and any other value end here
            // without adding anything.
            if (lineMode == 0 || lineMode == 1 || lineMode == 2 || lineMode == 3) {
                navGuideDesktopV2.Enums.NavGuideContour navGuideContour = GetNavGuideContour(lineMode);
                // Returns null when the needed point or line is missing, so a contour with null
                // geometry columns is not shown.
                LineString ls = GetTramLineGeometry(navGuideContour, aplusHeading, circleHeading, aplusPoint, circlePoint, teachLine);
                if (ls == null)
                    return;
                List<navGuideDesktopV2.Struct.NavGuideGeometryObject> geometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
                geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() { Attributes = new navGuideDesktopV2.Struct.Attribute("Type", navGuideContour), FieldGeometry = ls, ObjectColor = Color.Transparent });

                //AB-Linie und A+ Winkel: zusätzlich wird die verlängerte Linie gezeichnet
                if (navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.ABLine || navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.AplusAngle) {
                    // NavGuideV1.StretchLine supplies a second geometry from the two-point line,
                    // tagged IncreaseLine, for AB and A-plus only.
                    geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() { Attributes = new navGuideDesktopV2.Struct.Attribute("Type", navGuideDesktopV2.Enums.NavGuideContour.IncreaseLine), FieldGeometry = NavGuideV1.StretchLine(ls), ObjectColor = Color.Transparent });
                }

                fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.Contour;
                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.Contour, new navGuideDesktopV2.Struct.NavGuideObject() { AreaSizeGross = 0, AreaSizeNet = 0, CanDraw = true, NavGuideGeometries = geometries, NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.Contour });
                BoundingBox bb = ls.GetBoundingBox();
                fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
            }
        }

        /// <summary>
        /// Builds the displayed line per mode: AB as a two-point line, A-plus as A plus a point
        /// offset from it, and both contour modes as the stored teach line. A null point or line
        /// throws inside the try, is logged and returns null.
        /// </summary>
        private static LineString GetTramLineGeometry(navGuideDesktopV2.Enums.NavGuideContour navGuideContour, double aplusHeading, double circleIrrigatorHeading, Point aplusPoint, Point circleCenterPoint, LineString teachLine) {
            try {
                if (navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.ABLine) {
                    // A teach line with more than two vertices is reduced to its first and last
                    // vertex, so AB always displays as a straight segment.
                    if (teachLine.Vertices.Count == 2)
                        return teachLine;
                    else {
                        List<Point> linePoints = new List<Point>();
                        linePoints.Add(new Point(teachLine.Vertices.FirstOrDefault().X, teachLine.Vertices.FirstOrDefault().Y));
                        linePoints.Add(new Point(teachLine.Vertices.LastOrDefault().X, teachLine.Vertices.LastOrDefault().Y));
                        return new LineString(linePoints);
                    }
                }
                else if (navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.AplusAngle) {
                    GeoPoint geoPointA = new GeoPoint(aplusPoint.X, aplusPoint.Y);
                    // The second point lies 20.0 from A along the negated heading, as computed by
                    // GeoBerechnungen.GradKoordinatePlusOffset; only the direction from A matters
                    // for the stretched line drawn later.
                    GeoPoint geoPointB = GeoBerechnungen.GradKoordinatePlusOffset(geoPointA, aplusHeading * (-1), 20.0);
                    List<Point> linePoints = new List<Point>();
                    linePoints.Add(new Point(geoPointA.X, geoPointA.Y));
                    linePoints.Add(new Point(geoPointB.X, geoPointB.Y));
                    return new LineString(linePoints);
                }
                else if (navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.SmoothedContour || navGuideContour == navGuideDesktopV2.Enums.NavGuideContour.IdenticalContour) {
                    return teachLine;
                }
                else
                    return null;
            }
            catch (Exception ex) {
                // The exception is logged with its message on a new line, and callers see only the
                // null result.
                m_Logger.Error(string.Format("Geometrie ermitteln:{1}{0}", ex.Message, Environment.NewLine), ex);
                return null;
            }
        }

        /// <summary>
        /// Inverse of the numbers written by the imports: 0 AB line, 1 A-plus angle, 2 smoothed
        /// contour, 3 identical contour; anything else maps to Unknown.
        /// </summary>
        private static navGuideDesktopV2.Enums.NavGuideContour GetNavGuideContour(int contour) {
            switch (contour) {
                case 0:
                    return navGuideDesktopV2.Enums.NavGuideContour.ABLine;
                case 1:
                    return navGuideDesktopV2.Enums.NavGuideContour.AplusAngle;
                case 2:
                    return navGuideDesktopV2.Enums.NavGuideContour.SmoothedContour;
                case 3:
                    return navGuideDesktopV2.Enums.NavGuideContour.IdenticalContour;
                default:
                    return navGuideDesktopV2.Enums.NavGuideContour.Unknown;
            }
        }

        /// <summary>
        /// Parses WKT into a LineString. A non-string value, another geometry type or a parse error
        /// gives an empty LineString instead of null, so callers check for an empty result rather
        /// than null.
        /// </summary>
        private static LineString GetGeomLineString(object value) {
            try {
                if (value == null || value.GetType() != typeof(System.String)) {
                    return new LineString();
                }
                Geometry geometry = GeometryFromWKT.Parse(value.ToString());
                if (geometry.GetType() == typeof(LineString)) {
                    return ((LineString)geometry);
                }
                else {
                    return new LineString();
                }
            }
            catch (Exception ex) {
                m_Logger.Error(string.Format("Umwandeln WKT in LineString:{1}{0}", ex.Message, Environment.NewLine), ex);
                return new LineString();
            }
        }

        /// <summary>
        /// Same pattern as GetGeomLineString for points: a non-string value, another type or a
        /// parse error gives an empty Point rather than null.
        /// </summary>
        private static Point GetGeomPoint(object value) {
            try {
                if (value == null || value.GetType() != typeof(System.String)) {
                    return new Point();
                }
                Geometry geometry = GeometryFromWKT.Parse(value.ToString());
                if (geometry.GetType() == typeof(Point)) {
                    return ((Point)geometry);
                }
                else {
                    return new Point();
                }
            }
            catch (Exception ex) {
                m_Logger.Error(string.Format("Umwandeln WKT in Punkt:{1}{0}", ex.Message, Environment.NewLine), ex);
                return new Point();
            }
        }

        /// <summary>
        /// Order matters only for which kind creates the single Obstacle entry: points first, then
        /// lines, then areas.
        /// </summary>
        private static void GetObstacles(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            GetObstaclesPoints(connection, ref fieldInfo);
            GetObstaclesLines(connection, ref fieldInfo);
            GetObstaclesAreas(connection, ref fieldInfo);
        }

        /// <summary>
        /// All obstacle areas are shown as one MultiPolygon in the field's Obstacle object.
        /// </summary>
        private static void GetObstaclesAreas(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            MultiPolygon areas = new MultiPolygon();
            string sqlText = "SELECT AsText(AreaGeom) FROM ObstacleAreas";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        if (dr[0] != null && !DBNull.Value.Equals(dr[0])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[0]);
                            // Only MultiPolygon rows are taken; a plain Polygon row is not
                            // converted and is left out.
                            if (g.GetType() == typeof(MultiPolygon) && ((MultiPolygon)g).Polygons != null)
                                areas.Polygons.AddRange(((MultiPolygon)g).Polygons);
                        }
                    }
                }
            }

            if (areas.Polygons.Count > 0)
                AddObstacleGeometry(areas, ref fieldInfo);
        }

        /// <summary>
        /// All obstacle lines are shown as one MultiLineString in the field's Obstacle object.
        /// </summary>
        private static void GetObstaclesLines(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            MultiLineString lines = new MultiLineString();
            string sqlText = "SELECT AsText(LineGeom) FROM ObstacleLines";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        if (dr[0] != null && !DBNull.Value.Equals(dr[0])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[0]);
                            // Only LineString rows are taken; a MultiLineString row is left out.
                            if (g.GetType() == typeof(LineString))
                                lines.LineStrings.Add((LineString)g);
                        }
                    }
                }
            }

            if (lines.LineStrings.Count > 0)
                AddObstacleGeometry(lines, ref fieldInfo);
        }

        /// <summary>
        /// A field has one Obstacle object: points, lines and areas each join it, the first starts it.
        /// </summary>
        private static void AddObstacleGeometry(Geometry geometry, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle;
            fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
            // The first kind that finds data creates the entry; later kinds append their geometry
            // to its list instead of calling Add again, which would throw on the duplicate key.
            if (!fieldInfo.FieldObjects.ContainsKey(navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle))
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle, new navGuideDesktopV2.Struct.NavGuideObject() { AreaSizeGross = 0, AreaSizeNet = 0, CanDraw = true, NavGuideGeometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>(), NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle });
            fieldInfo.FieldObjects[navGuideDesktopV2.Enums.NavGuideObjectTypes.Obstacle].NavGuideGeometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() {Attributes = null, FieldGeometry = geometry, ObjectColor = Color.Transparent });
            BoundingBox bb = geometry.GetBoundingBox();
            fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
        }

        /// <summary>
        /// All stored points are gathered into one MultiPoint; nothing is added when there are
        /// none.
        /// </summary>
        private static void GetObstaclesPoints(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            MultiPoint points = new MultiPoint();
            string sqlText = "SELECT AsText(PointGeom) FROM ObstaclePoints";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        if (dr[0] != null && !DBNull.Value.Equals(dr[0])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[0]);
                            if (g.GetType() == typeof(Point))
                                points.Points.Add((Point)g);
                        }
                    }
                }
            }

            if (points.Points.Count > 0)
                AddObstacleGeometry(points, ref fieldInfo);
        }

        /// <summary>
        /// Merges the polygons of every HeadlandAreas row into one multipolygon; headlands report
        /// no area, so both sizes are 0.
        /// </summary>
        private static void GetHeadlandArea(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            MultiPolygon headlandPolies = new MultiPolygon();
            string sqlText = "SELECT AsText(AreaGeom) FROM HeadlandAreas";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        if (dr[0] != null && !DBNull.Value.Equals(dr[0])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[0]);
                            if (g.GetType() == typeof(MultiPolygon) && ((MultiPolygon)g).Polygons != null) {
                                foreach (Polygon poly in ((MultiPolygon)g).Polygons)
                                    headlandPolies.Polygons.Add(poly);
                            }
                        }
                    }
                }
            }

            if (headlandPolies.Polygons.Count > 0) {
                List<navGuideDesktopV2.Struct.NavGuideGeometryObject> geometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
                geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() {Attributes = null, FieldGeometry = headlandPolies, ObjectColor = Color.Transparent });

                fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.Headland;
                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.Headland, new navGuideDesktopV2.Struct.NavGuideObject() { AreaSizeGross = 0, AreaSizeNet = 0, CanDraw = true, NavGuideGeometries = geometries, NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.Headland });
                BoundingBox bb = headlandPolies.GetBoundingBox();
                fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
            }
        }

        /// <summary>
        /// Reads only the first Field row. It takes the stored area, the boundary multipolygon and,
        /// when ReferenceTime is set, the reference point as GpsCalibRefPoint.
        /// </summary>
        private static void GetFieldBoundary(SQLiteConnection connection, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            double fieldArea = 0;
            MultiPolygon fieldPolies = new MultiPolygon();
            Point gpsCalibRefPoint = null;
            string sqlText = "SELECT AreaQM, AsText(BoundaryGeom), ReferenceTime, AsText(ReferencePoint) FROM Field";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        // The area is read even when the boundary geometry is null, but is only
                        // used when the boundary has polygons.
                        fieldArea = Convert.ToDouble(dr[0] ?? 0);
                        if (dr[1] != null && !DBNull.Value.Equals(dr[1])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[1]);
                            if (g.GetType() == typeof(MultiPolygon) && ((MultiPolygon)g).Polygons != null) {
                                fieldPolies = (MultiPolygon)g;
                            }
                            // Without a ReferenceTime the point is the 999.999 "not set" point.
                            if (!DBNull.Value.Equals(dr[2]) && dr[3] != null && !DBNull.Value.Equals(dr[3])) {
                                g = GeometryFromWKT.Parse((System.String)dr[3]);
                                if (g.GetType() == typeof(Point)) {
                                    gpsCalibRefPoint = (Point)g;
                                }
                            }
                        }
                        // Stops after the first row, so further Field rows would be ignored;
                        // UpdateBoundary writes only one.
                        break;
                    }
                }
            }

            if (fieldPolies.Polygons.Count > 0) {
                List<navGuideDesktopV2.Struct.NavGuideGeometryObject> geometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
                geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() {Attributes = null, FieldGeometry = fieldPolies, ObjectColor = Color.Transparent });

                fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.Boundary;
                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
                // The stored AreaQM serves as both gross and net area, since the boundary has no
                // separate net value.
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.Boundary, new navGuideDesktopV2.Struct.NavGuideObject() { AreaSizeGross = fieldArea, AreaSizeNet = fieldArea, CanDraw = true, NavGuideGeometries = geometries, NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.Boundary });
                BoundingBox bb = fieldPolies.GetBoundingBox();
                fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
            }
            if (gpsCalibRefPoint != null) {
                fieldInfo.GpsCalibRefPoint = gpsCalibRefPoint;
            }
        }

        /// <summary>
        /// Sums AreaQM over all WorkAreas rows of the device for the gross area and merges their
        /// polygons; the net area comes from CondensedWorkAreas.
        /// </summary>
        private static void GetWorkArea(SQLiteConnection connection, int deviceID, ref navGuideDesktopV2.Struct.FieldInfo fieldInfo) {
            double fieldArea = 0;
            MultiPolygon lanePolies = new MultiPolygon();
            string sqlText = "SELECT AreaQM, AsText(AreaGeom) FROM WorkAreas WHERE DeviceId = @DeviceId";

            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                cmd.Parameters.Add("@DeviceId", System.Data.DbType.Int32).Value = deviceID;

                using (SQLiteDataReader dr = cmd.ExecuteReader()) {
                    while (dr.Read()) {
                        // Each row adds its area even if its geometry is null or not a
                        // MultiPolygon, so the gross figure can include rows that are not drawn.
                        fieldArea += Convert.ToDouble(dr[0] ?? 0);
                        if (dr[1] != null && !DBNull.Value.Equals(dr[1])) {
                            Geometry g = GeometryFromWKT.Parse((System.String)dr[1]);
                            if (g.GetType() == typeof(MultiPolygon) && ((MultiPolygon)g).Polygons != null) {
                                foreach (Polygon poly in ((MultiPolygon)g).Polygons)
                                    lanePolies.Polygons.Add(poly);
                            }
                        }
                    }
                }
            }

            if (lanePolies.Polygons.Count > 0) {
                List<navGuideDesktopV2.Struct.NavGuideGeometryObject> geometries = new List<navGuideDesktopV2.Struct.NavGuideGeometryObject>();
                geometries.Add(new navGuideDesktopV2.Struct.NavGuideGeometryObject() {Attributes = null, FieldGeometry = lanePolies, ObjectColor = Color.Transparent });

                fieldInfo.AvailableFieldInfo |= navGuideDesktopV2.Enums.NavGuideObjectTypes.Lanes;
                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<navGuideDesktopV2.Enums.NavGuideObjectTypes, navGuideDesktopV2.Struct.NavGuideObject>();
                // Net area is queried only when there are lane polygons to show.
                fieldInfo.FieldObjects.Add(navGuideDesktopV2.Enums.NavGuideObjectTypes.Lanes, new navGuideDesktopV2.Struct.NavGuideObject() { AreaSizeGross = fieldArea, AreaSizeNet = GetCondensedWorkAreaValue(connection, deviceID), CanDraw = true, NavGuideGeometries = geometries, NavGuideType = navGuideDesktopV2.Enums.NavGuideObjectTypes.Lanes });
                BoundingBox bb = lanePolies.GetBoundingBox();
                fieldInfo.FieldObjectsBoundBox = (fieldInfo.FieldObjectsBoundBox == null) ? bb : fieldInfo.FieldObjectsBoundBox.Join(bb);
            }
        }

        /// <summary>
        /// Takes the AreaQM of the first CondensedWorkAreas row for the device; no row gives a null
        /// scalar, which becomes 0.
        /// </summary>
        private static double GetCondensedWorkAreaValue(SQLiteConnection connection, int deviceID) {
            string sqlText = "SELECT AreaQM FROM CondensedWorkAreas WHERE DeviceId = @DeviceId";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                cmd.Parameters.Add("@DeviceId", System.Data.DbType.Int32).Value = deviceID;
                return Convert.ToDouble(cmd.ExecuteScalar() ?? 0);
            }
        }

        /// <summary>
        /// Adds one to the stored major version, with defaults 1 for a null major and 0 for a null
        /// minor: major 1 with minor 0 gives "2.0". An empty DBInfo table yields a null scalar and
        /// the same "2.0".
        /// </summary>
        private static string GetVersion(SQLiteConnection connection) {
            string sqlText = "SELECT TRIM(COALESCE(DBVersionMajor, 1) + 1 || '.' || COALESCE(DBVersionMinor, 0)) AS Version FROM DBInfo LIMIT 1";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                return (string)cmd.ExecuteScalar() ?? "2.0";
            }
        }

        /// <summary>
        /// The first Devices row decides the device id; an empty table gives 1, the id that
        /// AddDefaultRowDevices writes.
        /// </summary>
        private static int GetDeviceID(SQLiteConnection connection) {
            string sqlText = "SELECT DeviceID From Devices Limit 1";
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, connection)) {
                return Convert.ToInt32(cmd.ExecuteScalar() ?? 1);
            }
        }

        /// <summary>
        /// Copies one store entry to a local file after deleting any old copy there. It returns the
        /// copy's result, and any exception is logged and becomes false, so callers only check the
        /// bool.
        /// </summary>
        private static bool ExtractDatabase(string fsifFile, string source, string destination) {
            try {
                DeleteFile(destination);
                bool state = navGuideDesktopFSIFReader.CopyFileFromFSIF(source, destination, fsifFile);
                // Pumps pending Windows messages once after the copy, while the caller is still on
                // the UI thread.
                System.Windows.Forms.Application.DoEvents();
                return state;
            }
            catch (Exception ex) {
                m_Logger.Error(string.Format("Datenbank extrahieren:{1}{0}", ex.Message, Environment.NewLine), ex);
                return false;
            }
        }

        /// <summary>
        /// Errors are swallowed, so a file that cannot be deleted stays in place; the later
        /// FileMode.CreateNew in CreateINI or CreateGDB would then throw.
        /// </summary>
        private static void DeleteFile(string file) {
            try {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch { }
        }

        #endregion get methods

        #region create new field

        /// <summary>
        /// Creates an empty field. The field's old entries are removed before anything is built, so
        /// a false return from CreateGDB leaves the field with no entries in the store.
        /// </summary>
        internal static bool _CreateField(string fsifFile, string fieldName) {
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");

            string iniFieldName = fieldName + ".ini";
            string gdbFieldName = fieldName + ".gdb";
            string tmpINI = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.ini");
            string tmpGDB = Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.gdb");

            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);

            // A new field has no geometry, so its .ini carries Valid=0 and all four bounds as
            // zero.
            CreateINI(tmpINI, false, 0, 0, 0, 0);

            if (!CreateGDB(tmpGDB, fsifFile))
                return false;

            navGuideDesktopFSIFReader.CopyFileToFSIF(iniFieldName, tmpINI, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(gdbFieldName, tmpGDB, fsifFile);
            DeleteFile(tmpINI);
            DeleteFile(tmpGDB);
            return true;
        }

        /// <summary>
        /// Store version 2 gets the embedded record template written byte for byte. Any other
        /// version gets a new SpatiaLite file: metadata, the init script when needed, the tables
        /// from the NavGuideStorage resource, then the default rows. Returns false when table
        /// creation or the default rows fail.
        /// </summary>
        private static bool CreateGDB(string tmpGDB, string ngstoreFile) {
            bool state = false;
            int nGVersion = GetNGVersion(ngstoreFile);
            // The template path skips schema creation and default rows and always reports success.
            if (nGVersion == 2) {
                using (FileStream fs = new FileStream(tmpGDB, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite)) {
                    using (BinaryWriter sw = new BinaryWriter(fs)) {
                        sw.Write(navGuideDesktopV2.Properties.Resources.record_template);
                        sw.Flush();
                        sw.Close();
                    }
                    fs.Close();
                }
                state = true;
            }
            else {
                SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                builder.DataSource = tmpGDB;
                builder.CacheSize = 2000;
                builder.SyncMode = SynchronizationModes.Full;
                using (SpatiaLiteConnection connection = new SpatiaLiteConnection(builder.ToString())) {
                    // The named native library is loaded to open the connection; the spatial
                    // metadata is initialised right after.
                    connection.Open("libspatialite-1.dll");
                    connection.InitSpatialMetaData();

                    // Runs the embedded init script only when the file still reports a non-spatial
                    // layout after InitSpatialMetaData.
                    Init_Spatialite(connection);
                    if (CreateTables(connection))
                        state = InsertDefaultValues(connection);
                    connection.Close();
                }
            }
            return state;
        }

        /// <summary>
        /// Reads "~info.txt" from the store and returns the number after "StoreVersion=", matched
        /// case-insensitively, so a text containing "StoreVersion=2" gives 2. A missing entry,
        /// content of 20 bytes or fewer, no match or a number too large for int all give 1.
        /// </summary>
        private static int GetNGVersion(string ngstoreFile) {
            byte[] content = new byte[0];
            if (navGuideDesktopFSIFReader.GetFileContent(ngstoreFile, "~info.txt", out content)) {
                // Content of 20 bytes or fewer is not searched at all.
                if (content.Length > 20) {
                    Match storeVersion = Regex.Match(Encoding.ASCII.GetString(content), @"StoreVersion=\d+", RegexOptions.IgnoreCase);
                    if (storeVersion.Success) {
                        string strVersion = Regex.Match(storeVersion.Value, @"\d+", RegexOptions.IgnoreCase).Value;
                        int version = 0;
                        if (Int32.TryParse(strVersion, out version))
                            return version;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Inserts DBInfo, Devices and TramLineSets defaults through one shared command; each
        /// helper clears the parameters left by the previous one. Any exception is logged and makes
        /// the result false.
        /// </summary>
        private static bool InsertDefaultValues(SpatiaLiteConnection connection) {
            try {
                using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                    AddDefaultRowDBInfo(cmd);
                    AddDefaultRowDevices(cmd);
                    AddDefaultRowTramLineSets(cmd);
                }
                return true;
            }
            catch (Exception ex) {
                m_Logger.Error(string.Format("Set default value in table:{1}{0}", ex.Message, Environment.NewLine), ex);
                return false;
            }

        }

        /// <summary>
        /// Inserts the contour set with SetId 1, LineMode -1 and TeachLineValid 0, whose points and
        /// line are all at (999.999, 999.999). GetContour skips this row, and UpdateContour fills
        /// it in; it is reused after DeleteContour.
        /// </summary>
        private static int AddDefaultRowTramLineSets(SQLiteCommand command) {
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO TramLineSets (SetId, WorkWidth, LineMode, Interval, TeachLineValid, ModiTime, Description, APlusHeading, CircleIrrigatorHeading, HeadlandId, APlusPoint, CircleCenterPoint, TeachLine) VALUES (@SetId, @WorkWidth, @LineMode, @Interval, @TeachLineValid, @ModiTime, @Description, @APlusHeading, @CircleIrrigatorHeading, @HeadlandId, PointFromWKB(@APlusPoint, 4326), PointFromWKB(@CircleCenterPoint, 4326), LineFromWKB(@TeachLine, 4326))";
            command.Parameters.Add("@SetId", System.Data.DbType.Int32).Value = 1;
            command.Parameters.Add("@WorkWidth", System.Data.DbType.Double).Value = 0;
            command.Parameters.Add("@LineMode", System.Data.DbType.Int32).Value = -1;
            command.Parameters.Add("@Interval", System.Data.DbType.Int32).Value = 1;
            command.Parameters.Add("@TeachLineValid", System.Data.DbType.Int32).Value = 0;
            command.Parameters.Add("@ModiTime", System.Data.DbType.Int64).Value = 0;
            command.Parameters.Add("@Description", System.Data.DbType.String).Value = "Default";
            command.Parameters.Add("@APlusHeading", System.Data.DbType.Double).Value = 0;
            command.Parameters.Add("@CircleIrrigatorHeading", System.Data.DbType.Double).Value = 0;
            command.Parameters.Add("@HeadlandId", System.Data.DbType.Int32).Value = -1;
            command.Parameters.Add("@APlusPoint", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(999.999, 999.999));
            command.Parameters.Add("@CircleCenterPoint", System.Data.DbType.Binary).Value = GetWKBFromPoint(new LGeoPoint(999.999, 999.999));
            command.Parameters.Add("@TeachLine", System.Data.DbType.Binary).Value = GetWKBFromLine(new[] { new LGeoPoint(999.999, 999.999), new LGeoPoint(999.999, 999.999) });
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts device 1, the id that GetDeviceID falls back to and that the prescription map
        /// import writes as DeviceID.
        /// </summary>
        private static int AddDefaultRowDevices(SQLiteCommand command) {
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO Devices (DeviceID, IsoDeviceClass, DeviceIdentifier, TerminalId, UnitId, Name) VALUES (@DeviceID, @IsoDeviceClass, @DeviceIdentifier, @TerminalId, @UnitId, @Name)";
            command.Parameters.Add("@DeviceID", System.Data.DbType.Int32).Value = 1;
            command.Parameters.Add("@IsoDeviceClass", System.Data.DbType.Int32).Value = 0;
            command.Parameters.Add("@DeviceIdentifier", System.Data.DbType.String).Value = "DEVICEIDENT";
            command.Parameters.Add("@TerminalId", System.Data.DbType.String).Value = "00000000";
            command.Parameters.Add("@UnitId", System.Data.DbType.Int32).Value = 0;
            command.Parameters.Add("@Name", System.Data.DbType.String).Value = "DEVICENAME";
            return command.ExecuteNonQuery();
        }

        private static int AddDefaultRowDBInfo(SQLiteCommand command) {
            string[] versionParts = Application.ProductVersion.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO DBInfo (DBVersionMajor, DBVersionMinor, SWName, SWVersionMajor, SWVersionMinor) VALUES (@DBVersionMajor, @DBVersionMinor, @SWName, @SWVersionMajor, @SWVersionMinor)";
            command.Parameters.Add("@DBVersionMajor", System.Data.DbType.Int32).Value = 1;
            command.Parameters.Add("@DBVersionMinor", System.Data.DbType.Int32).Value = 0;
            command.Parameters.Add("@SWName", System.Data.DbType.String).Value = "NavGuideDesktop";
            command.Parameters.Add("@SWVersionMajor", System.Data.DbType.Int32).Value = Convert.ToInt32(versionParts[0]);
            command.Parameters.Add("@SWVersionMinor", System.Data.DbType.Int32).Value = (Convert.ToInt32(versionParts[1]) * 10000) + Convert.ToInt32(versionParts[2]);
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Collects the points into an LGeoLine in the given order; two equal points still form a
        /// two-point line.
        /// </summary>
        private static byte[] GetWKBFromLine(params LGeoPoint[] points) {
            LGeoLine line = new LGeoLine();
            foreach (LGeoPoint point in points) {
                line.Coordinates.Add(point.X, point.Y);
            }
            return GetWKBFromLine(line);
        }

        private static byte[] GetWKBFromLine(LGeoLine line) {
            return LGeoSpatiaLite.LineToWKB(line);
        }

        private static byte[] GetWKBFromPoint(LGeoPoint point) {
            return LGeoSpatiaLite.PointToWKB(point);
        }

        /// <summary>
        /// Checks the metadata layout and, only for a non-spatial file, writes the embedded init
        /// script to a temp file as UTF-8 and runs it there before deleting that file.
        /// </summary>
        private static void Init_Spatialite(SpatiaLiteConnection connection) {
            SpatialDatabaseLayout spatialDatabaseLayout = connection.CheckSpatialMetadata();
            if (spatialDatabaseLayout == SpatialDatabaseLayout.NonSpatial) {
                // GetTempFileName creates an empty file, which is why FileMode.Open succeeds on
                // it.
                string tempFile = Path.GetTempFileName();
                using (FileStream fs = new FileStream(tempFile, FileMode.Open, FileAccess.Write)) {
                    using (TextWriter sw = new StreamWriter(fs, Encoding.UTF8)) {
                        sw.Write(Properties.Resources.init_spatialite_2_4);
                        sw.Close();
                    }
                    fs.Close();
                }
                connection.ExecuteSpatialInitScript(tempFile);
                DeleteFile(tempFile);
            }
        }

        /// <summary>
        /// Runs every statement that GetSQLiteStatement keeps from the NavGuideStorage resource on
        /// one command; the first failing statement stops the run, is logged and returns false, so
        /// a partly built schema can remain.
        /// </summary>
        private static bool CreateTables(SpatiaLiteConnection connection) {
            try {
                string allSqliteCommandText = navGuideDesktopV2.Properties.Resources.NavGuideStorage;
                // Execute the SQLite Command to create a database
                using (SQLiteCommand cmd = new SQLiteCommand(connection)) {
                    // Statements run in resource order, so tables must precede the geometry
                    // columns, indexes and triggers that refer to them.
                    foreach (string sqlite_command in GetSQLiteStatement(allSqliteCommandText)) {
                        if (string.Compare(sqlite_command, "commit", true) == 0)
                            Debugger.Break();

                        cmd.CommandText = sqlite_command;
                        int cnt = cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex) {
                m_Logger.Error(string.Format("Anlegen der Tabellen:{1}{0}", ex.Message, Environment.NewLine), ex);
                return false;
            }
        }

        /// <summary>
        /// Splits the script at Environment.NewLine and yields each trimmed line that starts with
        /// one of the listed prefixes. Each statement must fit on one line: continuation lines of a
        /// multi-line statement start with none of the prefixes and are dropped.
        /// </summary>
        private static IEnumerable<String> GetSQLiteStatement(String sqliteCommandText) {
            String[] sqlite_commands = sqliteCommandText.Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < sqlite_commands.Length; i++) {
                String sqlite_command = sqlite_commands[i].Trim().Replace(Environment.NewLine, String.Empty);
                // Comments, inserts and other statements are skipped because they start with none
                // of these prefixes.
                if (CanCommandUse(sqlite_command, "BEGIN TRANSACTION;", "COMMIT;", "CREATE TABLE", "CREATE UNIQUE INDEX", "SELECT AddGeometryColumn", "SELECT CreateSpatialIndex", "CREATE TRIGGER")) {
                    yield return sqlite_command;
                }
            }
        }

        /// <summary>
        /// True when text starts with any of the given prefixes, comparing case-insensitively under
        /// the current culture.
        /// </summary>
        private static bool CanCommandUse(String text, params String[] commands) {
            foreach (String command in commands) {
                if (text.IndexOf(command, StringComparison.CurrentCultureIgnoreCase) == 0) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the .ini from scratch with a [BoundBox] section holding Valid and the four
        /// bounds in Y-then-X order, each in the fixed exponent format of ExponentialGraph.
        /// </summary>
        private static void CreateINI(string file, bool valid, double minX, double maxX, double minY, double maxY) {
            DeleteFile(file);
            using (FileStream fs = new FileStream(file, FileMode.CreateNew, FileAccess.Write, FileShare.Write)) {
                using (TextWriter sw = new StreamWriter(fs)) {
                    sw.WriteLine("[BoundBox]");
                    sw.WriteLine(string.Format("Valid={0}", valid ? 1 : 0));
                    // Written as MinY, MaxY, MinX, MaxX, which differs from the parameter order
                    // minX, maxX, minY, maxY.
                    sw.WriteLine(string.Format("MinY={0}", ExponentialGraph(minY)));
                    sw.WriteLine(string.Format("MaxY={0}", ExponentialGraph(maxY)));
                    sw.WriteLine(string.Format("MinX={0}", ExponentialGraph(minX)));
                    sw.WriteLine(string.Format("MaxX={0}", ExponentialGraph(maxX)));
                    // Appends six '\0' characters after the last line.
                    sw.Write(new char[6]);
                    sw.Flush();
                    sw.Close();
                }
                fs.Close();
            }
        }

        /// <summary>
        /// Scales by the power from GetDecimalPower and writes ten decimals with a three-digit
        /// positive exponent: 52.5 becomes "5.2500000000E+001". Values of magnitude 1 or less are
        /// not scaled, so 0.5 becomes "0.5000000000E+000". The en-US culture keeps '.' as decimal
        /// separator.
        /// </summary>
        private static string ExponentialGraph(double value) {
            int pwr = GetDecimalPower(value, 0);
            value = (value / Math.Pow(10, pwr));
            return string.Format(new CultureInfo("en-US"), "{0:0.0000000000}E+{1:000}", value, pwr);
        }

        /// <summary>
        /// Recursively raises power by one until 10^power ≤ |value| &lt; 10^(power+1); 52.5 stops
        /// at 1 and 1234 at 3. Magnitudes of 1 or less return 0 at once.
        /// </summary>
        private static int GetDecimalPower(double value, byte power) {
            value = Math.Abs(value);

            if (value <= 1)
                return 0;

            if (value >= Math.Pow(10, power) && value < Math.Pow(10, power + 1))
                return power;

            return GetDecimalPower(value, ++power);
        }

        #endregion create new field
    }
}

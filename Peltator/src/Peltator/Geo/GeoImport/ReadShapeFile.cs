using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Peltator.Api.LGeo;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Files.DBase;
using Peltator.Api.Math;
using ProjApi;
using Peltator.Api.UI.InternalThread;
using Resources2;

namespace Peltator.Geo.GeoImport
{
    /// <summary>
    /// Klasse, um Shape Dateien zu Öffnen und auszulesen
    /// Außerdem werden gegebenenfalls Projektionen der Koordinatenwerte durchgeführt
    /// </summary>
    public sealed class ReadShapeFile
    {
        #region Member

        /// <summary>
        /// log4net Logger
        /// </summary>
        private static readonly ILog Log;

        /// <summary>
        /// Ist SourceCoordinateSystem = TargetCoordinateSystem
        /// </summary>
        private static bool ProjectionEqual;

        /// <summary>
        /// Typ der Quellkoordinaten des aktuell eingelesenen Shape Files
        /// </summary>
        static ProjectionStruct sourceProjection;

        /// <summary>
        /// Typ der Zielkoordinaten des aktuell eingelesenen Shape Files
        /// </summary>
        static ProjectionStruct targetProjection;

        #endregion //Member

        /// <summary>
        /// Statische Initialisierung des Loggers
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ReadShapeFile()
        {
            Log = LogManager.GetLogger(StringTable.i4nB8r0NTM(9742));
            ProjectionEqual = false;
        }

        #region ReadShapeFile

        /// <summary>
        /// Einlesen der Shapefiles in die TreatmentMap
        /// </summary>
        /// <param name="shpFileList">SHP File list</param>
        /// <param name="shapeTyp">Shape Typ</param>
        /// <param name="codePage">Codepage</param>
        /// <returns>TreatmentMap mit eingelesenen Objekten</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LGeoTreatmentMap ReadShapeFileEx(string[] shpFileList, ShapeTypeEnum shapeTyp, string codePage, out ErrorMessage errMessage)
        {
            // Both projections are default structs here; their SRIDs therefore compare equal,
            // which makes the read copy coordinates unchanged.
            return ReadShapeFileEx(shpFileList, shapeTyp, codePage, new ProjectionStruct(), new ProjectionStruct(), out errMessage);
        }

        /// <summary>
        /// Einlesen der Shapefiles in die TreatmentMap
        /// </summary>
        /// <param name="shpFileList">SHP File list</param>
        /// <param name="shapeTyp">Shape Typ</param>
        /// <param name="codePage">Codepage</param>
        /// <param name="sourceProjection">Quell Projektion</param>
        /// <param name="targetProjection">Ziel Projektion</param>
        /// <returns>TreatmentMap mit eingelesenen Objekten</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LGeoTreatmentMap ReadShapeFileEx(string[] shpFileList, ShapeTypeEnum shapeTyp, string codePage, ProjectionStruct sourceProjection, ProjectionStruct targetProjection, out ErrorMessage errMessage)
        {
            LGeoObjectCollection objCol = ReadShapeFileObjects(shpFileList, shapeTyp, codePage, sourceProjection, targetProjection, out errMessage);
            // Null is returned when the collection holds no treatment map, e.g. for a point or
            // line file, or when the read was aborted and the collection is null.
            return objCol == null ? null : objCol.OfType<LGeoTreatmentMap>().FirstOrDefault();
        }

        /// <summary>
        /// Einlesen der Shapefiles in LGeoObjectCollection
        /// </summary>
        /// <param name="shpFileList">SHP File list</param>
        /// <param name="shapeTypFlag">Shape Typ</param>
        /// <param name="codePage">Code Page</param>
        /// <param name="sourceProjection">Projektion der Quelldaten</param>
        /// <param name="targetProjection">Projektion der Daten, in der sie auf die CAT geladen werden</param>
        /// <param name="errMessage">Auftretende Fehler</param>
        /// <returns>Eingelesene Objekte</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LGeoObjectCollection ReadShapeFileObjects(string[] shpFileList, ShapeTypeEnum shapeTypFlag, string codePage, ProjectionStruct sourceProjection, ProjectionStruct targetProjection, out ErrorMessage errMessage)
        {
            LGeoObjectCollection objCol = new LGeoObjectCollection();
            errMessage = new ErrorMessage();

            // Projection state is kept in static fields, so concurrent imports would overwrite
            // each other's settings; the SRID equality decides whether coordinates are copied or
            // transformed.
            ProjectionEqual = sourceProjection.SRID == targetProjection.SRID;

            //Projektionen festlegen
            ReadShapeFile.sourceProjection = sourceProjection;
            ReadShapeFile.targetProjection = targetProjection;

            bool first = false;

            foreach (string shpFile in shpFileList)
            {
                // first is set to true for every file, so the column names of each file are
                // captured from its first record only; column lists are not compared across files.
                first = true;
                try
                {
                    //Dateien bestimmen
                    string tmpFilePath = shpFile.Substring(0, shpFile.LastIndexOf('.'));
                    // The file names are built from the temp folder plus the name without its
                    // extension, so the shape and attribute files are expected as copies under the
                    // temp path; a name without a dot makes LastIndexOf return -1 and Substring
                    // throw, which the catch below turns into an error message.
                    string shpFilePath = Path.Combine(Path.GetTempPath(), tmpFilePath + StringTable.i4nB8r0NTM(6976));
                    string dbfFilePath = Path.Combine(Path.GetTempPath(), tmpFilePath + StringTable.i4nB8r0NTM(6988));

                    // Any failure aborts the whole import: objCol becomes null and the remaining
                    // files are not read, so callers must check for null.
                    if (!IsValidFiles(shpFilePath, dbfFilePath, out errMessage))
                    {
                        objCol = null;
                        break;
                    }

                    using (ShapefileReader shpReader = new ShapefileReader())
                    {
                        if (shpReader.Open(shpFilePath))
                        {
                            shpReader.MoveToFirstObject();
                            using (DBaseReader dbReader = new DBaseReader(codePage))
                            {
                                if (dbReader.Open(dbfFilePath))
                                {
                                    dbReader.MoveToFirstRecord();
                                    ShapeType shapeTyp = shpReader.GetShapeType();
                                    if (IsSupportedShapeTyp(shapeTypFlag, shapeTyp))
                                    {
                                        ReadObjects(dbReader, shpReader, shapeTyp, first, ref objCol, ref errMessage);
                                    }
                                    else
                                    {
                                        // Formatting with an empty argument array only works if
                                        // the stored text holds no placeholders.
                                        Log.Error(string.Format(StringTable.i4nB8r0NTM(7000), new object[0]));
                                        errMessage.SetErrorMessage(string.Format(StringTable.i4nB8r0NTM(7158), new object[0]), MessageInfo.Information);
                                        objCol = null;
                                        break;
                                    }
                                }
                                else
                                {
                                    Log.Error(StringTable.i4nB8r0NTM(7282));
                                    errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(7402));
                                    objCol = null;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Log.Error(StringTable.i4nB8r0NTM(7488));
                            errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(7608));
                            objCol = null;
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Error(string.Format(StringTable.i4nB8r0NTM(7694), ex.Message));
                    errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(7804), ex);
                    objCol = null;
                    break;
                }
            }
            return objCol;
        }
        #endregion //ReadShapeFile

        #region ReadObjects
        /// <summary>
        /// Einlesen der Objekte der Dateien
        /// </summary>
        /// <param name="dbReader">DB Reader</param>
        /// <param name="shpReader">Shape Reader</param>
        /// <param name="shapeTyp">Shape Typ</param>
        /// <param name="first">Kommpare der Columns?</param>
        /// <param name="objCol"></param>
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ReadObjects(DBaseReader dbReader, ShapefileReader shpReader, ShapeType shapeTyp, bool first, ref LGeoObjectCollection objCol, ref ErrorMessage errMessage)
        {
            List<string> oldColumnText = new List<string>();
            List<string> newColumnText = new List<string>();
            int polygonValue = 0;
            LGeoTreatmentMap treatmentMap = new LGeoTreatmentMap();
            do
            {
                LGeoAttributeMap attrMap = new LGeoAttributeMap();
                ReadDBaseHeaderAndValues(dbReader, ref attrMap, ref newColumnText);
                // Because first is cleared after the first record and oldColumnText starts empty
                // in every call, this branch only ever fills oldColumnText; IsColumnsTextEqual is
                // reached only if first were still set on a later record.
                if (first)
                {
                    if (oldColumnText.Count == 0)
                    {
                        oldColumnText = new List<string>(newColumnText);
                    }
                    else if (!IsColumnsTextEqual(oldColumnText, newColumnText))
                    {
                        Log.Error(StringTable.i4nB8r0NTM(7870));
                        errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(8002));
                        objCol = null;
                        return;
                    }
                    first = false;
                }

                shpReader.ReadObjectHeader();

                switch (shapeTyp)
                {
                    case ShapeType.Polygon:
                        int numParts = shpReader.GetObjectNumParts;
                        if (numParts > 0)
                        {
                            LGeoTreatmentPolygon treatmentPolygon = new LGeoTreatmentPolygon();
                            // numParts is forced to 1 here, so only the first ring of each polygon
                            // record is read and any further parts (holes or islands) in the same
                            // record are not imported.
                            numParts = 1;
                            // polygonValue++ passes the current value and then increments it, so
                            // the polygons of one file get the zone values 0, 1, 2 and so on in
                            // read order.
                            ReadShapefilePolygonXY(shpReader, attrMap, polygonValue++, numParts, ref treatmentPolygon, ref errMessage);
                            treatmentMap.TreatmentPolygons.Add(treatmentPolygon);
                        }
                        break;
                    case ShapeType.Point:
                        LGeoPoint point = new LGeoPoint();
                        // On the point path errMessage is replaced by a fresh instance, so errors
                        // collected earlier for this file are dropped.
                        if (ReadShapefilePoint(shpReader, ref point, out errMessage))
                        {
                            point.Attributes = attrMap;
                            objCol.Add(point);
                        }
                        break;
                    case ShapeType.PolyLine:
                        int no_of_parts = shpReader.GetObjectNumParts;
                        if (no_of_parts > 0)
                        {
                            LGeoMultiLine multiLine = new LGeoMultiLine();
                            if (ReadShapefileMultiLine(shpReader, no_of_parts, ref multiLine, out errMessage))
                            {
                                multiLine.Attributes = attrMap;
                                objCol.Add(multiLine);
                            }
                        }
                        break;
                }
            }
            while (shpReader.MoveToNextObject() && dbReader.MoveToNextRecord());
            // The treatment map is added only when at least one polygon was read; a file without
            // polygons yields no LGeoTreatmentMap in the collection.
            if (treatmentMap.TreatmentPolygons.Count > 0)
            {
                objCol.Add(treatmentMap);
            }
        }

        /// <summary>
        /// Lese die geometrie des aktuellen Objektes aus
        ///** Darstellung einer Polygon.
        /// 
        ///* based on Figure 3. "Polygon. Each part is composed of connected vertices" from
        ///* http://www.esri.com/library/whitepapers/pdfs/shapefile.pdf
        ///* Part 1 is an outer/clockwise polygon.
        ///* Part 2 is an inner hole/counterclockwise polygon
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="attrMap"></param>
        /// <param name="polygonValue"></param>
        /// <param name="numParts"></param>
        /// <param name="treatmentPolygon"></param>
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ReadShapefilePolygonXY(ShapefileReader shpReader, LGeoAttributeMap attrMap, int polygonValue, int numParts, ref LGeoTreatmentPolygon treatmentPolygon, ref ErrorMessage errMessage)
        {
            LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
            LGeoTreatmentZone zoneTyp = new LGeoTreatmentZone();
            // ReadShapefilePolygonParts always returns true, so the zone is built even if no ring
            // survived compression; the polygon then has no rings.
            if (ReadShapefilePolygonParts(shpReader, numParts, ref multiPolygon, ref errMessage))
            {
                // Value and Code both receive the same number; the increment of the parameter
                // afterwards affects only the local copy.
                zoneTyp.Value = polygonValue;
                zoneTyp.Code = polygonValue++;
                multiPolygon.Attributes.AddRange(attrMap);
                treatmentPolygon = new LGeoTreatmentPolygon(multiPolygon, zoneTyp);
            }
        }

        /// <summary>
        /// Ist der aktuell eingelesene Typ in den Supportieren Shape Typen enthalten ?
        /// </summary>
        /// <param name="shapeTypFlag"></param>
        /// <param name="shapeTyp"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsSupportedShapeTyp(ShapeTypeEnum shapeTypFlag, ShapeType shapeTyp)
        {
            // The flag is a bit set, so several shape types can be allowed at once; the file type
            // must match one of the set bits.
            if ((shapeTypFlag & ShapeTypeEnum.Point) == ShapeTypeEnum.Point)
            {
                if (shapeTyp == ShapeType.Point)
                    return true;
            }

            if ((shapeTypFlag & ShapeTypeEnum.Polygon) == ShapeTypeEnum.Polygon)
            {
                if (shapeTyp == ShapeType.Polygon)
                    return true;
            }

            if ((shapeTypFlag & ShapeTypeEnum.PolyLine) == ShapeTypeEnum.PolyLine)
            {
                if (shapeTyp == ShapeType.PolyLine)
                    return true;
            }
            return false;
        }
        #endregion //ReadObjects

        #region Helper Methode für das ein und auslesen der DBF Werte

        /// <summary>
        /// Vergleichen der Attribut Beschriftungen der unterschiedlichen Objekte
        /// </summary>
        /// <param name="oldColumnText"></param>
        /// <param name="newColumnText"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsColumnsTextEqual(List<string> oldColumnText, List<string> newColumnText)
        {
            if (oldColumnText.Count != newColumnText.Count)
            {
                return false;
            }
            for (int i = 0; i < oldColumnText.Count; i++)
            {
                // Column names are compared case-insensitively, so NAME and name count as equal.
                if (string.Compare(oldColumnText[i], newColumnText[i], true) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lese das Polygon ein und fülle fülle die übergebene Liste mit den Koordinaten
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="numParts"></param>
        /// <param name="multiPolygon">Zurückzuliefernde Koordinatenliste</param>
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ReadShapefilePolygonParts(ShapefileReader shpReader, int numParts, ref LGeoMultiPolygon multiPolygon, ref ErrorMessage errMessage)
        {
            errMessage = new ErrorMessage();
            for (int j = 0; j < numParts; j++)
            {
                LGeoPolygon poly = new LGeoPolygon();
                LGeoCoordinate[] geoCoordinates;
                if (ReadShapefilePartsFromShapefilePoints(shpReader, ShapeType.Polygon, j, out geoCoordinates, ref errMessage))
                {
                    poly.Coordinates.AddRange(geoCoordinates);
                    // The orientation is computed after compression; a ring that gets too short
                    // there keeps its default IsHole value.
                    CalculatePolygonOrientation(ref poly);
                    multiPolygon.Polygons.Add(poly);
                }
            }
            return true;
        }

        /// <summary>
        /// Lese den Punkt ein und fülle den übergebenen Punkt mit den Koordinaten
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="point"></param>
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ReadShapefilePoint(ShapefileReader shpReader, ref LGeoPoint point, out ErrorMessage errMessage)
        {
            errMessage = new ErrorMessage();
            point = new LGeoPoint();

            LGeoCoordinate coordinate;
            if (ReadShapefilePointPartsFromShapefilePoints(shpReader, ShapeType.Point, out coordinate, ref errMessage))
            {
                point.X = coordinate.X;
                point.Y = coordinate.Y;
            }
            // Returns true even when the coordinate could not be read, so the point is still
            // added, with default coordinates.
            return true;
        }

        /// <summary>
        /// Lese die Polylinie ein und fülle fülle die übergebene Liste mit den Koordinaten
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="numParts"></param>
        /// <param name="multiLine">Zurückzuliefernde Koordinatenliste</param>
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ReadShapefileMultiLine(ShapefileReader shpReader, int numParts, ref LGeoMultiLine multiLine, out ErrorMessage errMessage)
        {
            errMessage = new ErrorMessage();
            for (int j = 0; j < numParts; j++)
            {
                LGeoLine line = new LGeoLine();
                LGeoCoordinate[] geoCoordinates;
                if (ReadShapefilePartsFromShapefilePoints(shpReader, ShapeType.PolyLine, j, out geoCoordinates, ref errMessage))
                {
                    line.Coordinates.AddRange(geoCoordinates);
                    multiLine.Lines.Add(line);
                }
            }
            return true;
        }

        /// <summary>
        /// Einlesen des Punktes des aktuellen Objektes
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="shapeType"></param>
        /// <param name="geoCoordinate"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ReadShapefilePointPartsFromShapefilePoints(ShapefileReader shpReader, ShapeType shapeType, out LGeoCoordinate geoCoordinate, ref ErrorMessage errMessage)
        {
            bool retVal = false;
            geoCoordinate = new LGeoCoordinate();
            int numPoints = shpReader.GetObjectNumPoints;
            GeoPoint[] shpPoints = new GeoPoint[numPoints];
            shpReader.ReadPoints(shpPoints, numPoints);

            // Compression runs before the point count check, so a point record stored twice at the
            // same position still counts as a single point.
            Compress(ref shpPoints);

            //Nach Komprimierung kann is evtl nicht mehr definierter Shape (Z.B. Line + keine 2 Punkte) vorliegen.
            //In diesem Fall wird der Shape auf der OSTB nicht unterstützt und daher verworfen
            if (!IsNumberOfPointsEqualToShapeType(shapeType, shpPoints.Length))
            {
                Log.Error(StringTable.i4nB8r0NTM(8134));
                errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(8282));
                return false;
            }

            LGeoCoordinate[] geoCoordinates = new LGeoCoordinate[shpPoints.Length];
            if (CalcCoordinatesProjection(shpPoints, ref geoCoordinates, ref errMessage))
            {
                geoCoordinate = geoCoordinates[0];
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Einlesen des Parts
        /// </summary>
        /// <param name="shpReader"></param>
        /// <param name="shapeType"></param>
        /// <param name="numPart"></param>
        /// <param name="geoCoordinates"></param>
        /// <param name="errMessage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ReadShapefilePartsFromShapefilePoints(ShapefileReader shpReader, ShapeType shapeType, int numPart, out LGeoCoordinate[] geoCoordinates, ref ErrorMessage errMessage)
        {
            bool retVal = false;
            int numPoints = shpReader.GetObjectPointsInPart(numPart);
            GeoPoint[] shpPoints = new GeoPoint[numPoints];
            shpReader.ReadPointsOfPart(numPart, shpPoints, numPoints);

            Compress(ref shpPoints);

            //Nach Komprimierung kann is evtl nicht mehr definierter Shape (Z.B. Line + keine 2 Punkte) vorliegen.
            //In diesem Fall wird der Shape auf der OSTB nicht unterstützt und daher verworfen
            if (!IsNumberOfPointsEqualToShapeType(shapeType, shpPoints.Length))
            {
                Log.Error(StringTable.i4nB8r0NTM(8430));
                errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(8578));
                geoCoordinates = null;
                return false;
            }

            geoCoordinates = new LGeoCoordinate[shpPoints.Length];
            if (CalcCoordinatesProjection(shpPoints, ref geoCoordinates, ref errMessage))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Wandele die Shapefilepoints in Koordinaten.
        /// Diese werden bei Bedarf in die Targetprojektion projeziert.
        /// </summary>
        /// <param name="shpPoints">Einzulesende Shape Punkt</param>
        /// <param name="geoCoordinates">Einzuschreibende Tasche Punkt</param>
        /// <param name="errMessage">Aufgetretene Fehler</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool CalcCoordinatesProjection(GeoPoint[] shpPoints, ref LGeoCoordinate[] geoCoordinates, ref ErrorMessage errMessage)
        {
            //projection type wird nicht verändert, dann direkt übenehmen
            if (ProjectionEqual)
            {
                for (int i = 0; i < geoCoordinates.Length; i++)
                {
                    geoCoordinates[i].X = shpPoints[i].X;
                    geoCoordinates[i].Y = shpPoints[i].Y;
                }
            }
            else if ((!string.IsNullOrEmpty(sourceProjection.InitString)) && (!string.IsNullOrEmpty(targetProjection.InitString)))
            {
                // New projection objects are created for every call, i.e. once per part or point.
                Projection sourceProj = new Projection(ReadShapeFile.sourceProjection.InitString);
                Projection targetProj = new Projection(ReadShapeFile.targetProjection.InitString);

                try
                {
                    for (int i = 0; i < geoCoordinates.Length; i++)
                    {
                        double[] xwert = new double[] { shpPoints[i].X };
                        double[] ywert = new double[] { shpPoints[i].Y };
                        // Transform writes its results back into the one-element arrays, which is
                        // why the values are read from index 0 afterwards.
                        sourceProj.Transform(targetProj, xwert, ywert);

                        geoCoordinates[i].X = xwert[0];
                        geoCoordinates[i].Y = ywert[0];
                    }
                }
                catch (System.Exception ex)
                {
                    Log.Error(StringTable.i4nB8r0NTM(8726), ex);
                    errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(8852));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prüfe die Ausrichtung des Polygons und konvertiere es ggf. in die korrekte Ausrichtung. 
        /// </summary>
        /// <param name="poly">Zu prüfendes Polygon</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void CalculatePolygonOrientation(ref LGeoPolygon poly)
        {
            GeoPoint[] gPList = new GeoPoint[poly.Coordinates.Count];
            for (int i = 0; i < poly.Coordinates.Count; i++)
            {
                gPList[i] = new GeoPoint(poly.Coordinates[i].X, poly.Coordinates[i].Y);
            }
            Compress(ref gPList);
            if (!IsNumberOfPointsEqualToShapeType(ShapeType.Polygon, gPList.Count()))
            {
                return;
            }
            GeoBoundbox gEnvelopeBbX = new GeoBoundbox();
            gEnvelopeBbX.AddPoints(gPList, gPList.Length);

            GeoBerechnungen.PolygonOrientation polygonOrientation;
            if (GeoBerechnungen.GeoGetPolygonOrientation(gPList, gPList.Length, gEnvelopeBbX, out polygonOrientation))
            {
                // Counterclockwise rings are marked as holes, following the shape file rule that
                // outer rings run clockwise; if no orientation can be determined IsHole stays
                // unchanged.
                poly.IsHole = (polygonOrientation == GeoBerechnungen.PolygonOrientation.counterclock);
            }
        }

        /// <summary>
        /// Prüft ob die Zahl der zu erwartenden Punkte mit dem ShapeTyp übereinstimmt
        /// </summary>
        /// <param name="shapeType">Shape Typ</param>
        /// <param name="countOfPoint">Anzahl der Punkte</param>
        /// <returns>bei true ist alles gut bei false wird Warnung ausgegeben</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsNumberOfPointsEqualToShapeType(ShapeType shapeType, int countOfPoint)
        {
            switch (shapeType)
            {
                case ShapeType.Point:
                    return (countOfPoint == 1);
                case ShapeType.Polygon:
                    // A polygon needs more than three points after compression, because the
                    // closing point repeats the first; a triangle stored as A,B,C,A (four points)
                    // passes, while A,B,A (three) is rejected.
                    return (countOfPoint > 3);
                case ShapeType.PolyLine:
                    return (countOfPoint > 1);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Eliminiert doppelte identische aufeinanderfolgende Punkte
        /// </summary>
        /// <param name="GPList">zu prüfende Punktliste</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Compress(ref GeoPoint[] GPList)
        {
            List<GeoPoint> list = GPList.ToList();

            // Walks from the end toward the start so that RemoveAt(i) on the copy never shifts an
            // index still to be compared; comparison uses the untouched array, so a run like
            // A,A,A,B keeps only the first A (A,B). Only consecutive exact duplicates are removed,
            // and an empty or single-point array is returned unchanged.
            for (int i = (GPList.Count() - 1); i > 0; i--)
            {
                //Eliminierung nur, wenn mehr als ein Punkt vorhanden und die Punkte identisch sind
                if (((GPList[i].X == GPList[i - 1].X) && (GPList[i].Y == GPList[i - 1].Y)))
                {
                    list.RemoveAt(i);
                }
            }
            GPList = list.ToArray();
        }
        #endregion

        #region DBF
        /// <summary>
        /// Einlesen der Attribute des DBF-Files
        /// </summary>
        /// <param name="dbReader">DB Reader</param>
        /// <param name="attrMap">enhält hinterher die ausgelesenen Attribute</param>
        /// <param name="newColumnText">enhält hinterher die ausgelesenen Attribut-Bezeichner</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ReadDBaseHeaderAndValues(DBaseReader dbReader, ref LGeoAttributeMap attrMap, ref List<string> newColumnText)
        {
            newColumnText = new List<string>();

            //erstmal einen leeren Attributsatz vorbelegen, damit Zeilenstruktur der Tabelle immer gleich ist
            attrMap.Add(string.Empty, string.Empty);
            //jedes einzelne Feld lesen
            for (int i = 0; i < dbReader.Fields.Count(); i++)
            {
                //Name des Feldes eintragen
                string name = dbReader.Fields[i].FieldName;
                newColumnText.Add(name);

                switch (dbReader.Fields[i].DataType)
                {
                    case DBaseDataType.Numerical:
                        // Numeric fields without decimal places are read as int, others as double,
                        // so the attribute type depends on the field definition of the table.
                        if (dbReader.Fields[i].Decimal == 0)
                        {
                            int nummeric_dec = dbReader.ReadFieldAsInt(i);
                            attrMap.Add(name, nummeric_dec);
                        }
                        else
                        {
                            double nummeric_float = dbReader.ReadFieldAsDouble(i);
                            attrMap.Add(name, nummeric_float);
                        }
                        break;
                    case DBaseDataType.Date:
                        LGeoDateTime date= DateConvert(dbReader.ReadFieldAsDate(i));
                        attrMap.Add(name, date);
                        break;
                    default:
                        string str = dbReader.ReadFieldAsString(i);
                        attrMap.Add(name, str);
                        break;
                }
            }
            // A closing entry with an empty value is appended after the fields so that every row
            // also ends the same way.
            attrMap.Add(AttributeKeys.YOqU0inyTM, string.Empty);
        }

        /// <summary>
        /// Datum konvertieren von DateTime nach LGeoDateTime
        /// </summary>
        /// <param name="dtValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LGeoDateTime DateConvert(DateTime dtValue)
        {
            LGeoDateTime tmpDate = new LGeoDateTime();
            // The components are narrowed to short; years and all time parts fit this range, and
            // seconds below one are dropped.
            tmpDate.day = (short)dtValue.Day;
            tmpDate.month = (short)dtValue.Month;
            tmpDate.year = (short)dtValue.Year;
            tmpDate.hour = (short)dtValue.Hour;
            tmpDate.minute = (short)dtValue.Minute;
            tmpDate.second = (short)dtValue.Second;
            return tmpDate;
        }
        #endregion DBF

        #region FileCheck
        /// <summary>
        /// Extent ist nicht im korrekten Wertebereich
        /// </summary>
        /// <param name="str">Dateiname für Fehlernachricht</param>
        /// <param name="useTemp">verwendet zwischenkopierte Datei</param>
        /// <param name="fileReader">FileOpner</param>
        /// <param name="errMessage">Zu erstellende Fehlernachricht</param>
        /// <returns>Status</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsValidExtent(string str, bool useTemp, ShapefileReader fileReader, out ErrorMessage errMessage)
        {
            errMessage = new ErrorMessage();

            GeoBoundbox gb = fileReader.GetBoundbox;

            //Fehlerbehandlung falls Shapeextend fehlerhaft
            if ((gb.MaxX > 180 || gb.MaxY > 90 || gb.MinX < -180 || gb.MinY < -90))
            {
                // With useTemp an out-of-range extent is accepted and an in-range extent is
                // rejected; without useTemp it is the other way round.
                if (!useTemp)
                {
                    Log.Error(StringTable.i4nB8r0NTM(8978));
                    errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(9084));
                    return false;
                }
            }
            else if (useTemp)
            {
                Log.Error(StringTable.i4nB8r0NTM(9190));
                errMessage.SetErrorMessage(string.Format(StringTable.i4nB8r0NTM(9326), str));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Die für den Import relevanten Dateien sind vorhanden
        /// </summary>
        /// <param name="shpPath"></param>
        /// <param name="dbfPath"></param>        
        /// <param name="errMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsValidFiles(string shpPath, string dbfPath, out ErrorMessage errMessage)
        {
            errMessage = new ErrorMessage();

            //Sicherstellen, dass überhaupt Daten vorhalte sind
            if (!File.Exists(shpPath))
            {
                Log.Error(StringTable.i4nB8r0NTM(9462));
                errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(9532));
                return false;
            }

            //Sicherstellen, dass überhaupt Daten vorhalte sind
            if (!File.Exists(dbfPath))
            {
                Log.Error(StringTable.i4nB8r0NTM(9602));
                errMessage.SetErrorMessage(StringTable.i4nB8r0NTM(9672));
                return false;
            }
            return true;
        }
        #endregion
    }
}

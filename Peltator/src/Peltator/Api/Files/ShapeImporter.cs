/*
 * Reads one polygon from a shapefile, selected by a column value in the matching .dbf file. Shapes
 * and dBase records are walked in step until the first record whose column, with leading spaces
 * trimmed, equals the value. Only the points of that shape's first part are read. They are
 * returned and packed into a byte blob of X then Y as 8-byte doubles. Returns false for
 * non-polygon files, an empty file or a FormatException, and true otherwise, even when nothing
 * matched.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Peltator.API.Files
{
    class ShapeImporter
    {
        Peltator.Api.Files.Shapefiles.ShapefileReader reader;
        Peltator.Api.Files.DBase.DBaseReader dbReader;
        Peltator.Api.Math.GeoPoint[] gpArray;
        int AnzahlPts;

       
        public bool ShapeAuslesen(string FileName, string ColumName, string ColumnValue,out byte[] Blob, out Peltator.Api.Math.GeoPoint[] Points)
        {
            reader = new Peltator.Api.Files.Shapefiles.ShapefileReader();
            dbReader = new Peltator.Api.Files.DBase.DBaseReader();
            // Outputs start empty, so paths that end without a match still hand back defined,
            // zero-length arrays.
            gpArray = new Api.Math.GeoPoint[0];
            Points = new Api.Math.GeoPoint[0];
            Blob = new Byte[0];

            AnzahlPts = 0;
            reader.Open(FileName);
            if (reader.GetShapeType() == Peltator.Api.Files.Shapefiles.ShapeType.Polygon)
            {
                // Only the extension of the path is replaced. If no dbf file
                // exists, dbReader is never opened, but the first-record call below still runs
                // against it.
                string dbfFile = System.IO.Path.ChangeExtension(FileName, ".dbf");
                if (System.IO.File.Exists(dbfFile))
                {
                    dbReader.Open(dbfFile);
                }
                if (reader.MoveToFirstObject() == false)
                    return false;

                if (dbReader.MoveToFirstRecord() == false)
                    return false;

                try
                {
                    // Both cursors advance together, so the nth shape pairs with the nth record;
                    // the loop ends when either runs out.
                    do
                    {
                        // Only leading spaces are trimmed, so a stored value with trailing spaces
                        // never equals ColumnValue.
                        if (dbReader.ReadFieldAsString(ColumName).TrimStart(' ') == ColumnValue)
                        {

                            int x;
                            int offset = 0;
                            if (reader.ReadObjectHeader() == false)
                                break;
                            Int32 AnzPart = reader.GetObjectNumParts;
                            if (AnzPart <= 0)
                                break;

                            // Only part 0 is read; any further parts of a multipart polygon are
                            // ignored.
                            AnzahlPts = reader.GetObjectPointsInPart(0);
                            gpArray = new Api.Math.GeoPoint[AnzahlPts];
                            reader.ReadPointsOfPart(0, gpArray, AnzahlPts);
                            Points = gpArray;
                            // Each point takes 16 bytes: 5 points give an 80-byte blob, with point
                            // 3 at offsets 48 (X) and 56 (Y).
                            Blob= new byte[AnzahlPts * 16];
                            for (x = 0; x < AnzahlPts; ++x)
                            {
                                BitConverter.GetBytes(gpArray[x].X).CopyTo(Blob, offset);
                                offset += 8;
                                BitConverter.GetBytes(gpArray[x].Y).CopyTo(Blob, offset);
                                offset += 8;
                            }
                            break;
                        }
                    }
                    while ((reader.MoveToNextObject() != false) && (dbReader.MoveToNextRecord() != false));
                }
                catch(FormatException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }    
}

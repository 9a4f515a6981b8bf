/*
 * Stores a collection of point, line, polygon and treatment objects in a SQLite database and reads
 * them back. Writing recreates five tables, then gives each object one Objects row with its shape
 * type and bounding box, plus GeoData, Attributes, TreatmentGrids and TreatmentZones rows keyed by
 * that ObjectID. Parts of multi-shapes and treatment maps are further Objects rows whose
 * RefObjectID holds the parent's id. Reading starts from rows with a NULL RefObjectID and follows
 * those links down. Row ids are taken as the current maximum plus one, read just before each
 * insert, and both entry points open and close the connection themselves.
 */
using System;
using System.Data;
using System.Data.SQLite;


namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Holds only static members. Both internal entry points call Open on the connection, so they
    /// expect a connection that is not yet open.
    /// </summary>
    public class LGeoSQLiteSerializer
    {
        #region SerializationHelper

        /// <summary>
        /// Splits a database DATETIME value into the six Int16 fields of LGeoDateTime when a
        /// TypeDateTime attribute is read back. Fractions of a second are dropped.
        /// </summary>
        static private LGeoDateTime ConvertDateTimeToLGeoDateTime(object objDatetime)
        {
            DateTime dt = Convert.ToDateTime(objDatetime);
            LGeoDateTime lDateTime = new LGeoDateTime();
            if (objDatetime == DBNull.Value) return lDateTime;
            lDateTime.day = Convert.ToInt16(dt.Day);
            lDateTime.hour = Convert.ToInt16(dt.Hour);
            lDateTime.minute = Convert.ToInt16(dt.Minute);
            lDateTime.month = Convert.ToInt16(dt.Month);
            lDateTime.second = Convert.ToInt16(dt.Second);
            lDateTime.year = Convert.ToInt16(dt.Year);
            return lDateTime;
        }

        /// <summary>
        /// Builds a DateTime from the six fields when a date attribute is written. The DateTime
        /// constructor throws ArgumentOutOfRangeException when a field is out of range, for example
        /// month 0 or day 31 in April.
        /// </summary>
        static private DateTime ConvertLGeoDateTimeToDateTime(LGeoDateTime datetime)
        {
            return new DateTime(datetime.year, datetime.month, datetime.day, datetime.hour, datetime.minute, datetime.second);
        }

        /// <summary>
        /// Turns DBNull into null so column values can go to Convert methods, which give a default
        /// for null. For example, Convert.ToInt32(null) is 0 and Convert.ToBoolean(null) is false.
        /// An unboxing cast such as (double) on the null result throws instead.
        /// </summary>
        static private object CheckForDBNull(object value)
        {
            if (value == DBNull.Value) return null;
            else return value;
        }

        /// <summary>
        /// Packs coordinates into the GeoData blob layout. Each coordinate takes 16 bytes, the 8
        /// bytes of X followed by the 8 bytes of Y, in the machine byte order that BitConverter
        /// uses. Three coordinates give 48 bytes, with the X values at offsets 0, 16 and 32. An
        /// empty vector gives an empty array.
        /// </summary>
        static private byte[] SerializeLGeoCoordinateVector(LGeoCoordinateVector vector)
        {
            int count = (vector.Count ) * 2 * 8; //Anzahl Punkte * LGeoPoint size, Size LGeoPoint= 2*Size(Double)=2* 8
            byte[] bytes = new byte[count];
            byte[] doubleByte = new byte[8];
            var i = 0;
            // i is the write offset and moves by 8 after X and by 8 after Y, so coordinate n
            // starts at byte 16*n.
            foreach (LGeoCoordinate p in vector)
            {
                
                doubleByte = BitConverter.GetBytes(p.X);
                for (int x = 0; x < 8; x++)
                {
                    bytes[i + x] = doubleByte[x];
                }
                i += 8;
                doubleByte = BitConverter.GetBytes(p.Y);
                for (int x = 0; x < 8; x++)
                {
                    bytes[i + x] = doubleByte[x];
                }
                i += 8;
            }
            return bytes;
        }

        static private LGeoCoordinateVector DeSerializeBLOB(byte[] bytes)
        {
            int count = bytes.Length;
            LGeoCoordinateVector vector = new LGeoCoordinateVector();
            LGeoCoordinate coord = new LGeoCoordinate();
            byte[] Doublebytes = new byte[8];
            for (int i = 0; i < count; i += 2 * 8) //2 Doubles  mit jeweil 8 Bytes
            {
                coord.X = BitConverter.ToDouble(bytes, i);
                coord.Y = BitConverter.ToDouble(bytes, (i + 8));
                vector.Add(coord);

            }
            return vector;
        }

        /// <summary>
        /// Resets the schema: it drops the five tables if they exist, vacuums, then creates the
        /// tables and their indexes. Any data already in the file is lost. It always returns 0, and
        /// a failure while creating is thrown to the caller.
        /// </summary>
        static private long CreateTableStructure(SQLiteConnection con)
        {
            //Neue Datenbank wird erstellt und aktuelle Tabellen gelöscht
            SQLiteCommand cmd = new SQLiteCommand(con);
            //Alle Tabellen werden gelöscht wenn eine bereits vorhandene Datenbank verwendet wird
            try
            {
                // SQLite table names are case-insensitive, so OBJECTS here drops the Objects table
                // created below. Each drop has its own try, so a missing table does not stop the
                // others.
                cmd.CommandText = "DROP TABLE OBJECTS";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                //Tabelle existiert nicht macht auch nichts ist ein Kinderspiel daher auch keine Fehlermeldung
            }

            try
            {
                cmd.CommandText = "DROP TABLE GEODATA";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
            }

            try
            {
                cmd.CommandText = "DROP TABLE ATTRIBUTES";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
            }

            try
            {
                cmd.CommandText = "DROP TABLE TreatmentGrids";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
            }
            try
            {
                cmd.CommandText = "DROP TABLE TreatmentZones";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
            }
            //Komprimiert Datenbank d.h. Löscht leere Seiten
            try
            {
                // VACUUM rebuilds the file. It runs here, before SerializeObjects opens its
                // transaction, because SQLite does not allow VACUUM inside a transaction.
                cmd.CommandText = "Vacuum";
                cmd.ExecuteNonQuery();
            }
                catch(SQLiteException )
            {
                ;
            }
            //Neue Tabelle erstellen
            cmd.CommandText = "CREATE TABLE Objects (ObjectID INTEGER  NOT NULL PRIMARY KEY, ShapeType INTEGER NOT NULL, MinX DOUBLE NOT NULL, MaxX DOUBLE NOT NULL, MinY DOUBLE NOT NULL, MaxY DOUBLE NOT NULL, RefObjectID INTEGER)";
            // RefObjectID may be NULL. NULL marks a top-level object, and DeSerializeObjects reads
            // only those rows. Parts of multi-lines, multi-polygons and treatment maps carry their
            // parent's ObjectID here.
            cmd.ExecuteNonQuery();
            // NumPoints is stored next to the blob because the readers derive the blob length from
            // it as NumPoints*16.
            cmd.CommandText = "CREATE TABLE GeoData (GeoDataID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, ObjectID INTEGER NOT NULL, NumPoints INTEGER NOT NULL, IsHole BOOLEAN, Points BLOB  NOT NULL)";
            cmd.ExecuteNonQuery();
            // There is one Attributes row per key and one Value column per data type. Only the
            // column that matches DataType is filled, and the others stay NULL.
            cmd.CommandText = "CREATE TABLE Attributes (AttrID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, ObjectID INTEGER NOT NULL, Key VARCHAR(50) NOT NULL, DataType INTEGER NOT NULL, Length INTEGER, Decimal INTEGER, ValueString VARCHAR(255), ValueInt32 INTEGER, ValueInt64 LONG, ValueDouble DOUBLE, ValueBool BOOLEAN, ValueDateTime DATETIME)";
            cmd.ExecuteNonQuery();
            // TreatmentGrids uses the Objects row's ObjectID as its primary key, so each grid
            // object has at most one grid row.
            cmd.CommandText = "CREATE TABLE TreatmentGrids (ObjectID INTEGER NOT NULL PRIMARY KEY, NumRows INTEGER NOT NULL, NumColums INTEGER NOT NULL, CellEastSize DOUBLE NOT NULL, CellNorthSize DOUBLE NOT NULL, Cells BLOB NOT NULL)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE TABLE TreatmentZones (ZoneID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, ObjectID INTEGER NOT NULL, ZoneCode INTEGER NOT NULL, IsoColor INTEGER, Value DOUBLE, Designator VARCHAR(50), UnitName VARCHAR(10))";
            cmd.ExecuteNonQuery();
           
            //Indizes anlegen
            cmd.CommandText = "CREATE INDEX IDX_OBJ_SHAPETYPE ON Objects(ShapeType)";
            cmd.ExecuteNonQuery();
            // The RefObjectId index serves the child lookups made by the multi-line, multi-polygon
            // and treatment-map readers.
            cmd.CommandText = "CREATE INDEX IDX_OBJ_REFOBJ ON Objects(RefObjectId)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE INDEX IDX_GEODATA_OBJID ON GeoData(ObjectID)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE INDEX IDX_ATTR_OBJID ON Attributes(ObjectID, Key)";
            cmd.ExecuteNonQuery();
            // This index is unique on (ObjectID, ZoneCode). A second zone with the same code for
            // one object makes its insert throw SQLiteException.
            cmd.CommandText = "CREATE UNIQUE INDEX IDX_TREATZONE_INDEX ON TreatmentZones(ObjectID, ZoneCode)";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "CREATE INDEX IDX_TREATZONE_OBJID ON TreatmentZones(ObjectID)";
            cmd.ExecuteNonQuery();
          

            return 0;
        }
               #endregion //SerializationHelper

        #region Serialize
        #region specificTypes

        /// <summary>
        /// Stores a point with a bounding box of zero size: MinX=MaxX=X and MinY=MaxY=Y.
        /// DeSerializePoint reads the point back from MinX and MinY and does not read the GeoData
        /// row written here.
        /// </summary>
        static private void SerializePoint(SQLiteConnection con, LGeoPoint point)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.Point, point.X, point.X, point.Y, point.Y);
            // Uses the same 16-byte X-then-Y layout as SerializeLGeoCoordinateVector, with
            // NumPoints set to 1.
            var pointByte = new byte[2 * 8];
            Array.Copy(BitConverter.GetBytes(point.X), 0, pointByte, 0, 8);
            Array.Copy(BitConverter.GetBytes(point.Y), 0, pointByte, 8, 8);
            var geoDataId = InsertGeoData(con, objectId, 1, pointByte, false);
			SerializeAttributes(con, objectId, point.Attributes);
        }

        /// <summary>
        /// Writes one Objects row with the bounding box of all points and one GeoData blob that
        /// holds every point.
        /// </summary>
        static private void SerializeMultiPoint(SQLiteConnection con, LGeoMultiPoint multiPoint)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.MultiPoint,  multiPoint.Coordinates.Boundbox.MinX, multiPoint.Coordinates.Boundbox.MaxX, multiPoint.Coordinates.Boundbox.MinY, multiPoint.Coordinates.Boundbox.MaxY);
            var geoDataId = InsertGeoDataCollection(con, objectId, multiPoint.Coordinates, false);
			SerializeAttributes(con, objectId, multiPoint.Attributes);
        }

        /// <summary>
        /// A refObjectId of 0 leaves RefObjectID NULL (see InsertObject), which makes the line a
        /// top-level object. A non-zero value makes it a part of that parent.
        /// </summary>
        static private void SerializeLine(SQLiteConnection con, LGeoLine line, int refObjectId)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.Line, line.Coordinates.Boundbox.MinX, line.Coordinates.Boundbox.MaxX, line.Coordinates.Boundbox.MinY, line.Coordinates.Boundbox.MaxY, refObjectId);
            var geoDataId = InsertGeoDataCollection(con, objectId, line.Coordinates, false);
			SerializeAttributes(con, objectId, line.Attributes);
        }
        static private void SerializeLine(SQLiteConnection con, LGeoLine line)
        {
            SerializeLine(con, line, 0);
        }

        /// <summary>
        /// Writes the parent row first so its ObjectID is known, then each line as its own Objects
        /// row pointing back at it. DeSerializeMultiLine rebuilds the lines from those child rows.
        /// The parent's attributes are written after the children.
        /// </summary>
        static private void SerializeMultiLine(SQLiteConnection con, LGeoMultiLine multiLine)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.MultiLine, multiLine.Lines.BoundBox.MinX, multiLine.Lines.BoundBox.MaxX, multiLine.Lines.BoundBox.MinY, multiLine.Lines.BoundBox.MaxY);
            foreach (LGeoLine line in multiLine)
            {
                SerializeLine(con, line, objectId);
            }
            SerializeAttributes(con, objectId, multiLine.Attributes);
        }

        /// <summary>
        /// Writes the polygon's coordinates together with its IsHole flag. refObjectId links the
        /// polygon to a multi-polygon parent, or is 0 for a top-level polygon.
        /// </summary>
        static private void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, int refObjectId, int newId)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.Polygon, polygon.Coordinates.Boundbox.MinX, polygon.Coordinates.Boundbox.MaxX, polygon.Coordinates.Boundbox.MinY, polygon.Coordinates.Boundbox.MaxY, refObjectId);
            var geoDataId = InsertGeoDataCollection(con, objectId, polygon.Coordinates, polygon.IsHole);
            SerializeAttributes(con, objectId, polygon.Attributes);
        }
        static private void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, int refObjectId)
        {
            SerializePolygon(con, polygon, refObjectId, 0);
        }

        static private void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, long newID)
        {
            SerializePolygon(con, polygon, 0 , (int)newID);
        }

        static private void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon)
        {
            SerializePolygon(con, polygon, 0, 0);
        }
        
        /// <summary>
        /// Writes the multi-polygon row with refObjectId as its parent (0 for top level), then each
        /// member polygon as a child row pointing at it, then the attributes. It returns the
        /// multi-polygon's own ObjectID, which SerializeTreatmentMap uses as the owner of the
        /// treatment zone.
        /// </summary>
        static private int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, int destObjectId, int refObjectId)
        {
            var objectId = 0;
            objectId = InsertObject(con, (int)LGeoObjectType.MultiPolygon, polygons.Polygons.BoundBox.MinX, polygons.Polygons.BoundBox.MaxX, polygons.Polygons.BoundBox.MinY, polygons.Polygons.BoundBox.MaxY, refObjectId);
            if(destObjectId==0)destObjectId = objectId;
            var polyId = objectId +1;
            foreach (LGeoPolygon polygon in polygons)
            {
                SerializePolygon(con, polygon, objectId, polyId);
                polyId++;
            }
            SerializeAttributes(con, objectId, polygons.Attributes);
            return objectId;
        }
        static private int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, int destObjectId)
        {
            return SerializeMultiPolygon(con, polygons, destObjectId, 1);
        }
        /// <summary>
        /// SerializeTreatmentMap calls this overload to place a multi-polygon under the map's row.
        /// The long parameter type keeps it apart from the overload that takes an int destObjectId.
        /// </summary>
        static private int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, long refObjectId)
        {
            return SerializeMultiPolygon(con, polygons, 0, (int)refObjectId);
        }
        static private int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons)
        {
            return SerializeMultiPolygon(con, polygons, 0, 0);
        }
        /// <summary>
        /// Inserts one Attributes row per entry, all under objectId, with AttrIDs counted up from
        /// the current maximum plus one. An empty map returns 0 at once without querying the table.
        /// It always returns 0.
        /// </summary>
        static private long SerializeAttributes(SQLiteConnection con, int objectId, LGeoAttributeMap attributes)
        {
            int newAttrId = 1;
			
			if(attributes.Count == 0)return 0;
			
            // On an empty table Max is NULL, ExecuteScalar gives DBNull, and Convert.ToString
            // turns that into an empty string, so newAttrId stays 1. If the highest AttrID is 7,
            // numbering starts at 8.
            var maxIdCommand = new SQLiteCommand("Select Max(AttrID)+1 from Attributes", con);
            var resultString = Convert.ToString(maxIdCommand.ExecuteScalar());
            if (resultString.Length > 0)
                newAttrId = Convert.ToInt32(resultString);

			
            // One command is prepared and reused for every attribute; only the parameter values
            // change from row to row.
            SQLiteCommand cmd = new SQLiteCommand(con);
            cmd = CreateAttrInsert(cmd);
            foreach (LGeoAttribute attr in attributes)
            {
                cmd.Parameters["@AttrId"].Value = newAttrId;
                cmd.Parameters["@ObjectId"].Value = objectId;
                cmd.Parameters["@Key"].Value = attr.Key;
                cmd.Parameters["@DataType"].Value = attr.DataType;
                cmd.Parameters["@Length"].Value = attr.Length;
                cmd.Parameters["@Decimal"].Value = attr.Decimal;
                // All six value parameters are cleared on each pass, so a value from the previous
                // attribute cannot carry into a row of another type.
                cmd.Parameters["@ValueString"].Value = null;
                cmd.Parameters["@ValueInt32"].Value = null;
                cmd.Parameters["@ValueInt64"].Value = null;
                cmd.Parameters["@ValueDouble"].Value = null;
                cmd.Parameters["@ValueBool"].Value = null;
                cmd.Parameters["@ValueDateTime"].Value = null;
                switch (attr.DataType)
                {
                    case LGeoDatatypeEnum.TypeString:
                        cmd.Parameters["@ValueString"].Value = attr.ValueString;
                        break;
                    case LGeoDatatypeEnum.TypeDouble:
                        cmd.Parameters["@ValueDouble"].Value = attr.ValueDouble;
                        break;
                    case LGeoDatatypeEnum.TypeInt32:
                        cmd.Parameters["@ValueInt32"].Value = attr.ValueInt32;
                        break;
                    case LGeoDatatypeEnum.TypeInt64:
                        cmd.Parameters["@ValueInt64"].Value = attr.ValueInt64;
                        break;
                    case LGeoDatatypeEnum.TypeBool:
                        cmd.Parameters["@ValueBool"].Value = attr.ValueBool;
                        break;
                    case LGeoDatatypeEnum.TypeDateTime:
                        cmd.Parameters["@ValueDateTime"].Value = (ConvertLGeoDateTimeToDateTime(attr.DateTime));
                        break;
                    // A DataType outside the six handled cases throws, and serialization stops at
                    // this attribute.
                    default:
                        throw new Exception("Der Datentyp des Attributes konnte nicht zugordnet werden");

                }
                cmd.ExecuteNonQuery();
                newAttrId++;
            }
           
            return 0;
        }
        /// <summary>
        /// Writes the grid's Objects row, then one TreatmentGrids row with the same ObjectID that
        /// holds the dimensions, cell sizes and the raw Cells blob. Its zones and attributes follow
        /// under that ObjectID. DeSerializeTreatmentGrid reads them back in the same arrangement.
        /// </summary>
        static private  void SerializeTreatmentGrid(SQLiteConnection con, LGeoTreatmentGrid grid)
        {
            var objectId = InsertObject(con, (int)LGeoObjectType.TreatmentGrid, grid.BoundBox.MinX, grid.BoundBox.MaxX, grid.BoundBox.MinY, grid.BoundBox.MaxY);
            var cmd = new SQLiteCommand("INSERT INTO TreatmentGrids (ObjectID, NumRows, NumColums, CellEastSize, CellNorthSize, Cells) " +
                                "Values (@ObjectID, @NumRows, @NumColums, @CellEastSize, @CellNorthSize, @Cells)", con);
            cmd.Parameters.Add("@ObjectID", DbType.Int32);
            cmd.Parameters["@ObjectID"].Value = objectId;
            cmd.Parameters.Add("@NumRows", DbType.Int32);
            cmd.Parameters["@NumRows"].Value = grid.NumRows;
            cmd.Parameters.Add("@NumColums", DbType.Int32);
            // The schema spells this column NumColums, and the parameter name uses the same
            // spelling.
            cmd.Parameters["@NumColums"].Value = grid.NumColumns;
            cmd.Parameters.Add("@CellEastSize", DbType.Double);
            cmd.Parameters["@CellEastSize"].Value = grid.CellWidth;
            cmd.Parameters.Add("@CellNorthSize", DbType.Double);
            cmd.Parameters["@CellNorthSize"].Value = grid.CellHeight;
            cmd.Parameters.Add("@Cells", DbType.Binary);
            cmd.Parameters["@Cells"].Value = grid.Cells;
            cmd.ExecuteNonQuery();

            SerializeTreatmentZones(con, objectId, grid.TreatmentZones);
            SerializeAttributes(con, objectId, grid.Attributes);
        }
        /// <summary>
        /// Writes the map row, then for each treatment polygon a multi-polygon row whose
        /// RefObjectID is the map's id. Each also gets one TreatmentZones row owned by that
        /// multi-polygon rather than by the map. DeSerializeTreatmentMap depends on this layout
        /// when it walks the map's child rows. Returns the result of SerializeAttributes, which is
        /// 0.
        /// </summary>
        static private long SerializeTreatmentMap(SQLiteConnection con, LGeoTreatmentMap map)
        {
            int objectId;  
            int multiPolygonId=-1;
            objectId = InsertObject(con, (int)LGeoObjectType.TreatmentMap, map.TreatmentPolygons.BoundBox.MinX, map.TreatmentPolygons.BoundBox.MaxX, map.TreatmentPolygons.BoundBox.MinY, map.TreatmentPolygons.BoundBox.MaxY);
            int treatmentZoneId;
            //Polygone und TreatmentZone serialisieren
            foreach (LGeoTreatmentPolygon polygon in map.TreatmentPolygons)
            {
                // Both branches pass the map's objectId as the parent. The first call uses the
                // long overload and later calls use the four-argument form; each returns the id of
                // the multi-polygon it just wrote.
                if(multiPolygonId == -1)
                multiPolygonId = SerializeMultiPolygon(con, polygon.Polygon, (long)objectId);
                else
                multiPolygonId = SerializeMultiPolygon(con, polygon.Polygon, multiPolygonId,objectId);
                // The zone row is owned by the multi-polygon just written, not by the map.
                treatmentZoneId = InsertTreatmentZone(con, multiPolygonId, polygon.TreatmentZone.Code, polygon.TreatmentZone.IsoColor, polygon.TreatmentZone.Value, polygon.TreatmentZone.UnitName, polygon.TreatmentZone.Designator);
            }
            //Attribute speichern
            return SerializeAttributes(con, objectId, map.Attributes);
           
        }
        /// <summary>
        /// Inserts the grid's zones under objectId, with ZoneIDs counted up from the current
        /// maximum plus one. An empty list returns before any query. Zones are numbered in list
        /// order, and DeSerializeTreatmentGrid sorts by ZoneID to restore that order.
        /// </summary>
        static private void SerializeTreatmentZones(SQLiteConnection con, int objectId, System.Collections.Generic.List<LGeoTreatmentZone> zones)
        {
            int newZoneId = 1;
            if (zones.Count == 0) return;
            var maxIdCommand = new SQLiteCommand("Select Max(ZoneID)+1 from TreatmentZones", con);
            var maxId = maxIdCommand.ExecuteScalar();
            // The NULL from an empty table arrives as DBNull, so the check leaves the start value
            // at 1 in that case.
            if(maxId != DBNull.Value)
                newZoneId = Convert.ToInt32(maxId);
            // The command from CreateTreatmentZoneInsert has no connection, so one is attached
            // before the loop.
            SQLiteCommand cmd = CreateTreatmentZoneInsert();
            cmd.Connection = con;
            foreach(LGeoTreatmentZone zone in zones)
            {
                cmd.Parameters["@ZoneId"].Value = newZoneId;
                cmd.Parameters["@ObjectId"].Value = objectId;
                cmd.Parameters["@ZoneCode"].Value = zone.Code;
                cmd.Parameters["@Designator"].Value = zone.Designator;;
                cmd.Parameters["@IsoColor"].Value = zone.IsoColor;
                cmd.Parameters["@Value"].Value = zone.Value;
                cmd.Parameters["@UnitName"].Value = zone.UnitName;
                cmd.ExecuteNonQuery();
                newZoneId++;

            }
            return;
        }
        #endregion //specificTypes

         /// <summary>
         /// Picks the next ObjectID as the current maximum plus one, or 1 on an empty table, and
         /// inserts the Objects row. Every caller uses the returned id as the ObjectID for its
         /// GeoData, Attributes, TreatmentGrids and TreatmentZones rows, and as the parent id for
         /// child shapes.
         /// </summary>
         static private int InsertObject(SQLiteConnection con, int shapeType, double xMin, double xMax, double yMin, double yMax, int refObjectId)
        {
            string resultString="";
            int newId = 1;
            var idCmd = new SQLiteCommand("Select Max(ObjectID)+1 from Objects", con);
            // ToString on DBNull gives an empty string, which is how an empty table is detected.
            resultString = idCmd.ExecuteScalar().ToString();
            if (resultString.Length != 0)
                newId = Convert.ToInt32(resultString);
            // The same command object is reused for the insert: CreateObjectInsert replaces its
            // text and adds the parameters.
            var cmd = idCmd;
            CreateObjectInsert(ref cmd);
            cmd.Parameters["@ObjectId"].Value = newId;
            cmd.Parameters["@ShapeType"].Value = shapeType;
            cmd.Parameters["@MinX"].Value = xMin;
            cmd.Parameters["@MaxX"].Value = xMax;
            cmd.Parameters["@MinY"].Value = yMin;
            cmd.Parameters["@MaxY"].Value = yMax;
            // 0 means no parent and is stored as NULL, which is the value the top-level query in
            // DeSerializeObjects selects on. Because ObjectIDs start at 1, 0 never names a real
            // row.
            if (refObjectId == 0)
            {
                cmd.Parameters["@RefObjectID"].Value = null;
            }
            else
            {
                cmd.Parameters["@RefObjectID"].Value = refObjectId;
            }
            cmd.ExecuteNonQuery();
            return newId;
        }
         static private int InsertObject(SQLiteConnection con, int shapeType, double xMin, double xMax, double yMin, double yMax)
        {
            return InsertObject(con, shapeType, xMin, xMax, yMin, yMax, 0);
        }

        /// <summary>
        /// Inserts one GeoData row for objectId, using the current maximum GeoDataID plus one, and
        /// returns that id. numPoints must equal the number of 16-byte pairs in data, because the
        /// readers size their buffer as numPoints*16 and read only that many bytes.
        /// </summary>
        static private int InsertGeoData(SQLiteConnection con, int objectId, int numPoints, byte[] data, bool isHole)
        {
            string resultString;
            int newId = 1;
            var idCmd = new SQLiteCommand("Select Max(GeoDataID)+1 from GeoData", con);
            resultString = Convert.ToString(idCmd.ExecuteScalar());
            if (resultString.Length > 0)
                newId = Convert.ToInt32(resultString);
            var cmd = new SQLiteCommand();
            cmd = CreateGeoDataInsert();
            cmd.Connection = con;
            cmd.Parameters["@GeoDataId"].Value = newId;
            cmd.Parameters["@ObjectId"].Value = objectId;
            cmd.Parameters["@NumPoints"].Value = numPoints;
            // A true flag is stored as 1, while a false flag is passed as the bool value itself.
            if (isHole) cmd.Parameters["@isHole"].Value = 1;
            else
            {
                cmd.Parameters["@isHole"].Value = isHole;
            }
            cmd.Parameters["@Points"].Value = data;
            cmd.ExecuteNonQuery();
            return newId;
        }
        /// <summary>
        /// Counts and packs the vector in one step, so NumPoints and the blob length always agree.
        /// </summary>
        static private int InsertGeoDataCollection(SQLiteConnection con, int objectId, LGeoCoordinateVector coords, bool isHole)
        {
            return InsertGeoData(con, objectId, coords.Count, SerializeLGeoCoordinateVector(coords), isHole);
        }

        /// <summary>
        /// Inserts a single zone for a treatment map. The id is chosen in the same way as in
        /// SerializeTreatmentZones and is returned.
        /// </summary>
        static private int InsertTreatmentZone(SQLiteConnection con, int objectId, int zoneCode, int isoColor, double value, string unitName, string designator)
        {
            int newId =1;
            var maxIdCommand = new SQLiteCommand("Select Max(ZoneId)+1 from TreatmentZones", con);
            string resultString = Convert.ToString(maxIdCommand.ExecuteScalar());
            if(resultString.Length > 0)
                newId = Convert.ToInt32(resultString);
            var cmd = new SQLiteCommand(); 
            cmd = CreateTreatmentZoneInsert();
            cmd.Connection = con;
            cmd.Parameters["@ZoneId"].Value = newId;
            cmd.Parameters["@ObjectId"].Value = objectId;
            cmd.Parameters["@ZoneCode"].Value = zoneCode;
            cmd.Parameters["@IsoColor"].Value = isoColor;
            cmd.Parameters["@Value"].Value = value;
            cmd.Parameters["@Designator"].Value = designator;
            cmd.Parameters["@UnitName"].Value = unitName;
            cmd.ExecuteNonQuery();
            return newId;
        }

        #region SQLiteHelper

        /// <summary>
        /// Fills the command in place through ref. Parameters are added without clearing, so each
        /// command should pass through here only once; InsertObject creates a new command on each
        /// call.
        /// </summary>
        static private void CreateObjectInsert(ref SQLiteCommand cmd)
        {
            cmd.CommandText = "INSERT INTO Objects (ObjectID, ShapeType, MinX, MaxX, MinY, MaxY, RefObjectID) " +
                                    "Values (@ObjectID, @ShapeType, @MinX, @MaxX, @MinY, @MaxY, @RefObjectID)";
            cmd.Parameters.Add("@ObjectID", DbType.Int32);
            cmd.Parameters.Add("@ShapeType", DbType.Int32);
            cmd.Parameters.Add("@MinX", DbType.Double);
            cmd.Parameters.Add("@MaxX", DbType.Double);
            cmd.Parameters.Add("@MinY", DbType.Double);
            cmd.Parameters.Add("@MaxY", DbType.Double);
            cmd.Parameters.Add("@RefObjectID", DbType.Double);
        }

        /// <summary>
        /// Returns a command without a connection, so callers set Connection before executing.
        /// IsHole starts as "0" and callers overwrite it.
        /// </summary>
        static private SQLiteCommand CreateGeoDataInsert()
        {
            var cmd = new SQLiteCommand("INSERT INTO GeoData (GeoDataId, ObjectID, IsHole, NumPoints, Points) " +
                                                                "Values (@GeoDataId, @ObjectID, @IsHole, @NumPoints, @Points)");
            cmd.Parameters.Add("@GeoDataId", DbType.Int32);
            cmd.Parameters.Add("@ObjectID", DbType.Int32);
            cmd.Parameters.Add("@IsHole", DbType.Boolean);
            cmd.Parameters["@isHole"].Value = "0";
            cmd.Parameters.Add("@NumPoints", DbType.Int32);
            cmd.Parameters.Add("@Points", DbType.Binary);
            return cmd;
        }

        /// <summary>
        /// Fills the given command and returns the same instance. SerializeAttributes builds a new
        /// command for each call and runs it once per attribute.
        /// </summary>
        static private SQLiteCommand CreateAttrInsert(SQLiteCommand destCommand)
        {
          
                    destCommand.CommandText = "INSERT INTO Attributes (AttrId, ObjectID, Key, DataType, Length, Decimal, ValueString, " +
                                                "ValueInt32, ValueInt64, ValueDouble,ValueBool, ValueDateTime) " +
                                                "Values (@AttrId, @ObjectID, @Key, @DataType, @Length, @Decimal, @ValueString, @ValueInt32, " +
                                                "@ValueInt64, @ValueDouble, @ValueBool, @ValueDateTime)";
                    destCommand.Parameters.Add("@AttrId", DbType.Int32);
                    destCommand.Parameters.Add("@ObjectID", DbType.Int32);
                    destCommand.Parameters.Add("@Key", DbType.String);
                    destCommand.Parameters.Add("@DataType", DbType.Int32);
                    destCommand.Parameters.Add("@Length", DbType.Int32);
                    destCommand.Parameters.Add("@Decimal", DbType.Int32);
                    destCommand.Parameters.Add("@ValueString", DbType.String);
                    destCommand.Parameters.Add("@ValueInt32", DbType.Int32);
                    destCommand.Parameters.Add("@ValueInt64", DbType.Int64);
                    destCommand.Parameters.Add("@ValueDouble", DbType.Double);
                    destCommand.Parameters.Add("@ValueBool", DbType.Boolean);
                    destCommand.Parameters.Add("@ValueDateTime", DbType.DateTime);
                    return destCommand;
                    
        }

        /// <summary>
        /// Each call returns a new command without a connection. Both zone writers attach one
        /// before executing.
        /// </summary>
        private static SQLiteCommand CreateTreatmentZoneInsert()
        {
            return new SQLiteCommand(){
                CommandText = "INSERT INTO TreatmentZones (ZoneID, ObjectID, ZoneCode, Designator, IsoColor, Value, UnitName) " +
                              "Values(@ZoneID, @ObjectID, @ZoneCode, @Designator, @IsoColor, @Value, @UnitName)",
                          Parameters = {
                                           { "@ZoneID", DbType.Int32 },
                                           { "@ObjectID", DbType.Int32 },
                                           { "@ZoneCode", DbType.Int32 },
                                           { "@Designator", DbType.String },
                                           { "@IsoColor", DbType.Int32 },
                                           { "@Value", DbType.Double },
                                           { "@UnitName", DbType.String }  
                                       }}; 
        }

              
        
        #endregion //SQLiteHelper

        /// <summary>
        /// Entry point for writing. It opens con, drops and recreates the schema, writes every
        /// object inside one transaction and commits. After the commit it runs ANALYZE and VACUUM
        /// and closes the connection. It returns 0. An object of an unknown type throws.
        /// </summary>
        internal static long SerializeObjects(SQLiteConnection con, LGeoObjectCollection objects)
        {
            //Datenbankverbindung aufbauen
            try
            {
                con.Open();
            }

            catch(SQLiteException )
            {
                // The SQLiteException is replaced by a plain Exception, and its message is not
                // passed on.
                throw new Exception("Fehler beim Öffnen der Datenbank Verbindung");
            }
         
            //tabellenstruktur erstellen
            CreateTableStructure(con);
            
            //Transaktion vorbereiten
            var trans = con.BeginTransaction();
            
            // Each object is dispatched on GetTyp and cast with as. The writer for that type
            // produces all of that object's rows.
            foreach (ILGeoObject obj in objects)
            {
                switch (obj.GetTyp())
                {
                    case LGeoObjectType.Point:
                        {
                            var point = obj as LGeoPoint;
                            SerializePoint(con, point);
                            break;
                        }
                    case LGeoObjectType.Line:
                        {
                            var line = obj as LGeoLine;
                            SerializeLine(con, line);
                            break;
                        }
                    case LGeoObjectType.Polygon:
                        {
                            var polygon = obj as LGeoPolygon;
                            SerializePolygon(con, polygon);
                            break;
                        }
                    case LGeoObjectType.MultiPoint:
                        {
                            var multiPoint = obj as LGeoMultiPoint;
                            SerializeMultiPoint(con, multiPoint);
                            break;
                        }
                    case LGeoObjectType.MultiLine:
                        {
                            var multiline = obj as LGeoMultiLine;
                            SerializeMultiLine(con, multiline);
                            break;
                        }
                    case LGeoObjectType.MultiPolygon:
                        {
                            var multiPolygon = obj as LGeoMultiPolygon;
                            SerializeMultiPolygon(con, multiPolygon);
                            break;
                        }
                    case LGeoObjectType.TreatmentGrid:
                        var grid = obj as LGeoTreatmentGrid;
                        SerializeTreatmentGrid(con, grid);
                        break;
                    case LGeoObjectType.TreatmentMap:
                        var map = obj as LGeoTreatmentMap;
                        SerializeTreatmentMap(con, map);
                        break;
                    // An unmatched type throws here, so Commit is never reached.
                    default:
                        throw new Exception("Beim Serialisieren konnte der Datentyp nicht zugeordnet werden");
                }
            }

            // A failed commit is rolled back and the error is passed on to the caller.
            try
            {
                trans.Commit();
            }
            catch
            {
                trans.Rollback();
                throw;
            }
            // ANALYZE and VACUUM run only after the commit, since SQLite does not allow VACUUM
            // inside an open transaction.
            var cmd = new SQLiteCommand("ANALYZE", con);
            cmd.ExecuteNonQuery();
            cmd.CommandText = "VACUUM";
            cmd.ExecuteNonQuery();
            //Datenbankverbindung schliessen
            con.Close();
            return 0;
        }

        #endregion //Serialize

        #region Deserialize
        #region deserializespecific

        /// <summary>
        /// Reads the coordinate from the Objects row's MinX and MinY, which SerializePoint set
        /// equal to X and Y, so no GeoData query is needed. reader must be positioned on the
        /// point's Objects row.
        /// </summary>
        static private void DeSerializePoint(SQLiteConnection con, SQLiteDataReader reader, LGeoPoint point)
        {
            point.X = reader.GetDouble(reader.GetOrdinal("MinX"));
            point.Y = reader.GetDouble(reader.GetOrdinal("MinY"));
            LGeoAttributeMap Attr = point.Attributes;
            DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), Attr);
            point.Attributes = Attr;
            
        }

        /// <summary>
        /// Reads the object's GeoData row, copies NumPoints*16 bytes of its blob into the point
        /// list, then reads the attributes. It returns -1 without adding points or attributes when
        /// no GeoData row exists, and 0 otherwise. DeSerializeObjects adds the object in both
        /// cases.
        /// </summary>
        static private int DeSerializeMultiPoint(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiPoint multiPoint)
        {
            var geoDataCmdString = string.Format("Select * from GeoData where ObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId")));
            var geoDataCmd = new SQLiteCommand(geoDataCmdString, con);
            var geoDataReader = geoDataCmd.ExecuteReader();
            if (!geoDataReader.Read()) return -1;
            var numPoints = geoDataReader.GetInt32(geoDataReader.GetOrdinal("NumPoints"));
            // For example, 5 points give an 80-byte buffer, which is decoded as 5 coordinates.
            var bytes = new byte[numPoints * 2 * 8];
            geoDataReader.GetBytes(geoDataReader.GetOrdinal("Points"), 0, bytes, 0, bytes.Length);
            multiPoint.Coordinates.AddRange(DeSerializeBLOB(bytes));
            geoDataReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiPoint.Attributes);
            return 0;
        }


        /// <summary>
        /// Follows the same steps as DeSerializeMultiPoint for a line. It also serves the child
        /// rows of a multi-line, in which case reader belongs to the child query.
        /// </summary>
        static private int DeSerializeLine(SQLiteConnection con, SQLiteDataReader reader, LGeoLine line)
        {
            var objectId = reader.GetInt32(reader.GetOrdinal("ObjectId"));
            var geoDataCmd = new SQLiteCommand(string.Format("Select * from GeoData where ObjectId = {0}", objectId), con);
            var geoDataReader = geoDataCmd.ExecuteReader();
            if (!geoDataReader.Read()) return -1;
            var numPoints = geoDataReader.GetInt32(geoDataReader.GetOrdinal("NumPoints"));
            var bytes = new byte[(numPoints * 2 * 8)]; // numPoints* 2*size(Double)= numPoints*2*8
            geoDataReader.GetBytes(geoDataReader.GetOrdinal("Points"), 0L, bytes, 0, bytes.Length);
            line.Coordinates.AddRange(DeSerializeBLOB(bytes));
            geoDataReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), line.Attributes);
            return 0;
        }

        /// <summary>
        /// Finds the lines as Objects rows whose RefObjectId is this multi-line's id, reads each
        /// one through DeSerializeLine, then reads the multi-line's own attributes. The outer
        /// reader stays open meanwhile, so several readers are active on con at once.
        /// </summary>
        static private void DeSerializeMultiLine(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiLine multiline)
        {
            var linesCmd = new SQLiteCommand(string.Format("Select * from Objects where RefObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId"))), con);
            var linesReader = linesCmd.ExecuteReader();
            while (linesReader.Read())
            {
                var line = new LGeoLine();
                DeSerializeLine(con, linesReader, line);
                multiline.Lines.Add(line);
            }
            linesReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiline.Attributes);
        }

        /// <summary>
        /// Reads the coordinates, IsHole flag and attributes of a top-level polygon. If no GeoData
        /// row exists it returns -1 and fills nothing.
        /// </summary>
        static private long DeSerializePolygon(SQLiteConnection con, SQLiteDataReader reader, LGeoPolygon polygon)
        {
            var GeoDataCmd = new SQLiteCommand(string.Format("Select * from GeoData where ObjectID = {0}", Convert.ToInt32(reader["ObjectId"])), con);
            var GeoDataRead = GeoDataCmd.ExecuteReader();
            if (!GeoDataRead.Read()) return -1;
            int byteCount = GeoDataRead.GetInt32(GeoDataRead.GetOrdinal("NumPoints")) * 2 * 8;//NumPoints * 2 * size(double)
            var pointBytes = new byte[byteCount];
            GeoDataRead.GetBytes(GeoDataRead.GetOrdinal("Points"), 0L, pointBytes, 0, byteCount);
            LGeoCoordinateVector vector = DeSerializeBLOB(pointBytes);
            polygon.Coordinates.AddRange(vector);
            polygon.IsHole = (bool)CheckForDBNull(GeoDataRead.GetValue(GeoDataRead.GetOrdinal("IsHole")));
            GeoDataRead.Close();
            LGeoAttributeMap attrs = polygon.Attributes;
            DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), polygon.Attributes);
            polygon.Attributes = attrs;
            return 0;
        }

        /// <summary>
        /// Rebuilds the member polygons with one joined query over Objects and GeoData for the rows
        /// whose RefObjectId is this object. Each row gives one polygon with its coordinates,
        /// IsHole flag and the member's own attributes. ORDER BY IsHole DESC puts rings flagged as
        /// holes before outer rings, so the order can differ from the write order. SQLite sorts
        /// NULL lowest, so NULL flags come last.
        /// </summary>
        static private void DeSerializeMultiPolygon(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiPolygon multiPolygon)
        {
            var geoDataCmd = new SQLiteCommand(string.Format("Select * from Objects inner join GeoData on objects.objectId= Geodata.ObjectId where RefObjectId = {0} order by IsHole DESC", Convert.ToInt32(reader["ObjectId"])), con);
            var geoDataReader = geoDataCmd.ExecuteReader();
            while (geoDataReader.Read())
            {
                var polygon = new LGeoPolygon();
                var byteCount = geoDataReader.GetInt32(geoDataReader.GetOrdinal("NumPoints"))*2*8;// NumPoints * 2 * size(double)
                var bytes = new byte[byteCount];
                geoDataReader.GetBytes(geoDataReader.GetOrdinal("Points"), 0, bytes, 0, byteCount);
                var vector = DeSerializeBLOB(bytes);
                polygon.Coordinates.AddRange(vector);
                // Convert.ToBoolean of the null from CheckForDBNull gives false, so a NULL flag
                // reads as an outer ring.
                polygon.IsHole = Convert.ToBoolean(CheckForDBNull(geoDataReader.GetValue(geoDataReader.GetOrdinal("IsHole"))));
                DeSerializeAttributes(con, geoDataReader.GetInt32(geoDataReader.GetOrdinal("ObjectId")), polygon.Attributes);
                multiPolygon.Polygons.Add(polygon);
            }
            geoDataReader.Close();
            DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiPolygon.Attributes);
        }

        /// <summary>
        /// Reads the TreatmentGrids row and initialises the grid from the Objects row's MinY and
        /// MinX plus the stored cell sizes and counts. It then loads the Cells blob, the zones in
        /// ZoneID order and the attributes. It returns -1 if no grid row exists or InitGrid returns
        /// false. DeSerializeObjects adds the grid in every case.
        /// </summary>
        private static int DeSerializeTreatmentGrid(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentGrid grid)
        {
            var gridCmd = new SQLiteCommand(string.Format("Select * from TreatmentGrids where ObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId"))), con);
            var gridreader = gridCmd.ExecuteReader();
            // InitGrid takes values from both readers: the origin from the Objects row, and the
            // sizes and counts from the TreatmentGrids row. North comes before east, and columns
            // before rows.
            if (!gridreader.Read()) return -1;
            else if(!grid.InitGrid(reader.GetDouble(reader.GetOrdinal("MinY")), 
                reader.GetDouble(reader.GetOrdinal("MinX")), 
                gridreader.GetDouble(gridreader.GetOrdinal("CellNorthSize")), 
                gridreader.GetDouble(gridreader.GetOrdinal("CellEastSize")), gridreader.GetInt32(gridreader.GetOrdinal("NumColums")), 
                gridreader.GetInt32(gridreader.GetOrdinal("NumRows"))))
            {
                return -1;
            }
            grid.SetZones((byte[])gridreader["Cells"]);
            gridreader.Close();
            // Sorting by ZoneID restores the list order, because SerializeTreatmentZones numbers
            // zones in ascending list order.
            var zoneCmd = new SQLiteCommand("Select * from TreatmentZones where ObjectId = @ObjectId order by ZoneID", con);
            zoneCmd.Parameters.Add("@ObjectId", DbType.Int32);
            zoneCmd.Parameters["@ObjectId"].Value = reader.GetInt32(reader.GetOrdinal("ObjectId"));
            var zoneReader = zoneCmd.ExecuteReader();
            while (zoneReader.Read())
            {
                var zone = new LGeoTreatmentZone();
                DeSerializeTreatmentzone(con, zoneReader, zone);
                grid.TreatmentZones.Add(zone);
            }
            zoneReader.Close();
            DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), grid.Attributes);
            return 0;
           
           
        }

        /// <summary>
        /// Reads each child row of the map as a multi-polygon and looks up its zone by that child's
        /// ObjectID, which matches how SerializeTreatmentMap stored it. Only the first zone row
        /// found is used. If there is none, the polygon keeps the zone it was created with.
        /// </summary>
        private static void DeSerializeTreatmentMap(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentMap map)
        {
            SQLiteCommand mapPolyCmd = new SQLiteCommand(string.Format("Select * from Objects where RefObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId"))), con);
            SQLiteDataReader objectsReader = mapPolyCmd.ExecuteReader();
            while(objectsReader.Read())
            {
                var polygon = new LGeoTreatmentPolygon();
                DeSerializeMultiPolygon(con, objectsReader, polygon.Polygon);
                SQLiteCommand zoneCmd = new SQLiteCommand("Select * from TreatmentZones where ObjectId = @ObjectId", con);
                zoneCmd.Parameters.Add("@ObjectId", DbType.Int32);
                zoneCmd.Parameters["@ObjectId"].Value = objectsReader.GetInt32(objectsReader.GetOrdinal("ObjectId"));
                SQLiteDataReader zoneReader = zoneCmd.ExecuteReader();
                if (zoneReader.Read())
                {
                    DeSerializeTreatmentzone(con, zoneReader, polygon.TreatmentZone);
                }
                zoneReader.Close();
                map.TreatmentPolygons.Add(polygon);

            }
            objectsReader.Close();
            DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), map.Attributes);
        }
        /// <summary>
        /// Copies one TreatmentZones row into zone. A NULL ZoneCode, IsoColor or Value becomes 0
        /// through CheckForDBNull and Convert. A NULL Designator or UnitName becomes an empty
        /// string, because Convert.ToString of DBNull is empty.
        /// </summary>
        static private void DeSerializeTreatmentzone(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentZone zone)
        {
            zone.Designator = Convert.ToString(reader.GetValue(reader.GetOrdinal("Designator")));
            zone.Code = Convert.ToInt32(CheckForDBNull(reader.GetValue(reader.GetOrdinal("ZoneCode"))));
            zone.IsoColor = Convert.ToInt32(CheckForDBNull(reader.GetValue(reader.GetOrdinal("IsoColor"))));
            zone.Value = Convert.ToDouble(CheckForDBNull(reader.GetValue(reader.GetOrdinal("Value"))));
            zone.UnitName = Convert.ToString(reader.GetValue(reader.GetOrdinal("UnitName")));
        }
  
        /// <summary>
        /// Adds every Attributes row of ObjectId to destCollection. It dispatches on the stored
        /// DataType to read the matching Value column and add it under the row's Key. A DataType
        /// outside the six handled cases throws.
        /// </summary>
        static private void DeSerializeAttributes(SQLiteConnection con, int ObjectId, LGeoAttributeMap destCollection)
        {
            SQLiteCommand cmd = new SQLiteCommand(string.Format("Select * from Attributes where ObjectId = {0}", ObjectId), con);
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                switch (reader.GetInt32(reader.GetOrdinal("DataType")))
                {
                    case (int)LGeoDatatypeEnum.TypeString:
                        {
                            // A NULL string value becomes an empty string rather than failing.
                            var value = Convert.ToString(reader.GetValue(reader.GetOrdinal("ValueString")));
                            destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), value);
                            break;
                        }
                    case (int)LGeoDatatypeEnum.TypeDouble:
                        destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (double)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueDouble"))));
                        break;
                    case (int)LGeoDatatypeEnum.TypeInt32:
                        // SQLite returns INTEGER columns as long, so a long value is narrowed
                        // back to int before it is added.
                        if (CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))).GetType() == typeof(long))
                            destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (int)(long)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))));
                        else
                            destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (int)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))));
                        break;
                    // The value is unboxed directly, so the column must come back as a long.
                    case (int)LGeoDatatypeEnum.TypeInt64:
                        destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (long)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt64"))));
                        break;
                    case (int)LGeoDatatypeEnum.TypeBool:
                        destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (bool)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueBool"))));
                        break;
                    case (int)LGeoDatatypeEnum.TypeDateTime:
                        {
                            // The raw column value is passed on, and ConvertDateTimeToLGeoDateTime
                            // splits it into the six fields.
                            destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), ConvertDateTimeToLGeoDateTime(reader.GetValue(reader.GetOrdinal("ValueDateTime"))));
                            break;
                        }
                    default:
                        throw new Exception("Datentyp konnte beim Serialisieren nicht zugeordnet werden[LGeoSQLiteSerializer::DeserializeAttributes]");
                }
            }
            reader.Close();

        }

        #endregion //deserializespecific
        /// <summary>
        /// Entry point for reading. It opens con and walks every top-level Objects row. For each
        /// one it creates the object matching ShapeType, fills it with that type's reader and adds
        /// it to destObjects. It then closes the connection and returns 0. Child rows are reached
        /// only through their parents. An unknown ShapeType throws.
        /// </summary>
        internal static long DeSerializeObjects(SQLiteConnection con, ref LGeoObjectCollection destObjects)
        {
            //Datenbankverbindung aufbauen
            try
            {
                con.Open();
            }
            catch (SQLiteException )
            {
                // A failure to open is rethrown as a new SQLiteException with this message.
                throw new SQLiteException("Verbindung zum DeSerialisieren der Objecte konnte nicht geöffnet werden[SQLiteSerializer::DeserializeObjects()]");
            }
            //SQLCommand zum lesen erstellen
            SQLiteCommand objCmd = new SQLiteCommand("Select * from Objects where RefObjectId IS NULL", con);
            // Only rows with a NULL RefObjectId are top level; InsertObject writes NULL for
            // exactly those rows.
            SQLiteDataReader objReader = objCmd.ExecuteReader();
            while (objReader.Read())
            {
                
                // The per-type readers open nested readers on con while this reader is still
                // positioned on the current row.
                switch (objReader.GetInt32(objReader.GetOrdinal("ShapeType")))
                {
                    case (int)LGeoObjectType.Point:
                        var point = new LGeoPoint();
                        DeSerializePoint(con, objReader, point); 
                        destObjects.Add(point);
                        break;
                    case (int)LGeoObjectType.Line:
                        var line = new LGeoLine();
                        DeSerializeLine(con, objReader, line);
                        destObjects.Add(line);
                        break;
                    case (int)LGeoObjectType.Polygon:
                        var polygon = new LGeoPolygon();
                        DeSerializePolygon(con, objReader, polygon);
                        destObjects.Add(polygon);
                        break;
                    case (int)LGeoObjectType.MultiPolygon:
                        var multiPolygon = new LGeoMultiPolygon();
                        DeSerializeMultiPolygon(con, objReader, multiPolygon);
                        destObjects.Add(multiPolygon);
                        break;
                    case (int)LGeoObjectType.MultiPoint:
                        var multiPoint = new LGeoMultiPoint();
                        DeSerializeMultiPoint(con, objReader, multiPoint);
                        destObjects.Add(multiPoint);
                        break;
                    case (int)LGeoObjectType.MultiLine:
                        var multiline = new LGeoMultiLine();
                        DeSerializeMultiLine(con, objReader, multiline);
                        destObjects.Add(multiline);
                        break;
                    case (int)LGeoObjectType.TreatmentGrid:
                        var grid = new LGeoTreatmentGrid();
                        DeSerializeTreatmentGrid(con, objReader, grid);
                        destObjects.Add(grid);
                        break;
                    case (int)LGeoObjectType.TreatmentMap:
                        var map = new LGeoTreatmentMap();
                        DeSerializeTreatmentMap(con, objReader, map);
                        destObjects.Add(map);
                        break;
                    default:
                        throw new Exception("Fehler beim Deserialisieren[LGeoSQLiteSerializer::DeSerializeObjects()");

                }


            }
            objReader.Close();
            con.Close();
            return 0;
        }

        internal static long DeSerializeObjects(SQLiteConnection con, ref LGeoObjectCollection destObjects, LGeoObjectType objectsType)
        {

            
            return 0;
        }
        #endregion //Deserialize
    }
}

/*
 * Writes a collection of LGeo geometry objects into a SQLite database and reads them back.
 * SerializeObjects rebuilds the schema, then sends each object to a type-specific Serialize
 * method. Those methods insert one Objects row with a shape type code and bounding box, plus
 * GeoData coordinate blobs, Attributes rows and treatment grid or zone rows keyed by that
 * ObjectID. Multi-objects and treatment maps store their parts as further Objects rows whose
 * RefObjectID points at the parent. DeSerializeObjects reads only rows with a NULL RefObjectID,
 * and each DeSerialize method follows those links back down through the same tables. New ids for
 * each table come from a Max(id)+1 query run just before the insert, so inserts must happen one
 * after another on the same connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace Peltator.Api.LGeo
{
	/// <summary>
	/// Klasse, welche LGeoObjekte in die SQLite Datenbank serialisieren oder auch wieder deserialisieren kann.
	/// </summary>
	public class LGeoSQLiteSerializer
	{
		//Methoden zum konvertieren von LGeoDateTime <-> .NET DateTime
		private static LGeoDateTime ConvertDateTimeToLGeoDateTime(object objDatetime)
		{
			// Converts a value read from the ValueDateTime column into an LGeoDateTime; a DBNull
			// column returns the freshly constructed LGeoDateTime with none of its fields set
			// here.
			LGeoDateTime ldt = new LGeoDateTime();

			if(objDatetime == DBNull.Value)
				return ldt;			

			// Convert.ToDateTime accepts a DateTime or a parsable string; only components down to
			// the second are copied, so milliseconds are dropped, and each component fits in a
			// short (year at most 9999).
			System.DateTime dt = Convert.ToDateTime(objDatetime);

			ldt.day = Convert.ToInt16(dt.Day);
			ldt.hour = Convert.ToInt16(dt.Hour);
			ldt.minute = Convert.ToInt16(dt.Minute);
			ldt.month = Convert.ToInt16(dt.Month);
			ldt.second = Convert.ToInt16(dt.Second);
			ldt.year = Convert.ToInt16(dt.Year);
		
			return ldt;		
		}
		private static System.DateTime ConvertLGeoDateTimeToDateTime(LGeoDateTime datetime)
		{			
			// Inverse of the conversion above; the DateTime constructor throws
			// ArgumentOutOfRangeException when the six fields do not form a valid date, e.g. month
			// 0 or 31 April.
			return new DateTime(datetime.year, datetime.month, datetime.day, datetime.hour, datetime.minute, datetime.second);
		}
		
		private static object CheckForDBNull(object value)
		{
			if(value == DBNull.Value)
				return null;				
			else
				return value;
		}



		/// <summary>
		/// serialisiert einen LGeoVektor in einen Binärstream.
		/// </summary>
		/// <param name="vector">Zu Serialisierendes LGeoCoordinatenfeld</param>
		/// <returns>Der Stream mit den serialisierten Koordinaten</returns>
		private static byte[] SerializeLGeoCoordinateVector(LGeoCoordinateVector vector)
		{
			//Jede Koordinate benötigt 16Bytes (2*sizeof(double))
			//Speicher reservieren
			int streamsize = 16*vector.Count;
			// Each coordinate takes 16 bytes, so 3 coordinates give a 48-byte array; an empty
			// vector gives a zero-length array, which still satisfies the NOT NULL constraint on
			// Points.
			byte[] destBytes=new byte[streamsize];
			
			//Variable für DoubleBytes(Müssen erst in ein 8Byte-Array konvertiert werden
			byte[] doubleBytes = new Byte[8];
			int pos=0;  //Position im Stream wird immer um 8 erhöht
			
			foreach (LGeoCoordinate c in vector)
			{
				// X goes to pos..pos+7 and Y to pos+8..pos+15 in BitConverter's machine byte
				// order; for the second coordinate X lands at bytes 16–23 and Y at 24–31.
				// DeSerializeBLOB reads the same layout.
				doubleBytes=BitConverter.GetBytes(c.X);
				for(int i=0; i<8;i++)
					destBytes[pos+i]=doubleBytes[i];
				pos+=8; 
				doubleBytes=BitConverter.GetBytes(c.Y);
				for(int i=0; i<8;i++)
					destBytes[pos+i]=doubleBytes[i];
				pos+=8;  
			}
			return destBytes;
		}

		/// <summary>
		/// deserialisiert einen Bytestream in ein LGeoKoordinatenVektor
		/// </summary>
		/// <param name="bytes">Den zu deserialisierenden BLOB-Stream</param>
		/// <returns>Das deserialisierte Koordinatenfeld</returns>
		private static LGeoCoordinateVector DeSerializeBLOB(byte [] bytes)
		{
			// Expects the length to be a multiple of 16; the deserializers size the buffer as
			// NumPoints*16, so each step of the loop finds a complete X/Y pair.
			int arrayLenght = bytes.Length;					
			LGeoCoordinateVector destCoords = new LGeoCoordinateVector();
			LGeoCoordinate aCoord = new LGeoCoordinate();
			
			// Walks the blob in 16-byte steps: a 48-byte array gives i = 0, 16, 32 and therefore
			// three coordinates, with Y read 8 bytes after X.
			for(int i=0; i<arrayLenght; i=i+16)
			{
				aCoord.X=BitConverter.ToDouble(bytes, i);
				aCoord.Y=BitConverter.ToDouble(bytes, i+8);       
				destCoords.Add(aCoord);
			}
			return destCoords;
		}

		/// <summary>
		/// Erstellt die Datenbank Struktur auf der Verbindung con in der der Serialisiervorgang durchgeführt werden solls
		/// </summary>
		private static long CreateTableStructure(SQLiteConnection con)
		{
			// Drops the five tables one by one, each in its own try block, so a table that does
			// not exist yet (SQLiteException) does not stop the others; all data previously stored
			// in the file is removed.
			SQLiteCommand cmd = new SQLiteCommand(con);
			
			//oBJECTS
			try
			{
				cmd.CommandText = "DROP TABLE OBJECTS";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}

			//GEODATA
			try
			{
				cmd.CommandText = "DROP TABLE GEODATA";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}

			//ATTRIBUTES
			try
			{
				cmd.CommandText = "DROP TABLE ATTRIBUTES";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}

			//TREATMENTGRID
			try
			{
				cmd.CommandText = "DROP TABLE TreatmentGrids";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}

			//TREATMENTZONE
			try
			{
				cmd.CommandText = "DROP TABLE TreatmentZones";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}
	
			//VACUUM
			try
			{
				// VACUUM after the drops frees the pages of the old tables before the new ones are
				// created.
				cmd.CommandText = "Vacuum";
				cmd.ExecuteNonQuery();
			}
			catch (SQLiteException) {}
			// One row per geometry. ObjectID is set explicitly by InsertObject rather than
			// generated, ShapeType holds the codes 0–7 dispatched in DeSerializeObjects, and
			// RefObjectID is NULL for top-level objects and holds the parent's ObjectID for parts.
			cmd.CommandText = "CREATE TABLE Objects (ObjectID INTEGER  NOT NULL PRIMARY KEY, " +
								"ShapeType INTEGER NOT NULL, " + 
								"MinX DOUBLE NOT NULL, " +
								"MaxX DOUBLE NOT NULL, " +
								"MinY DOUBLE NOT NULL, " +
								"MaxY DOUBLE NOT NULL, " +
								"RefObjectID INTEGER)";
			cmd.ExecuteNonQuery();

			// Holds the coordinate blobs; NumPoints always equals the blob length divided by 16,
			// which the deserializers use to size their read buffer.
			cmd.CommandText = "CREATE TABLE GeoData (GeoDataID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " +
							"ObjectID INTEGER NOT NULL, "+
							"NumPoints INTEGER NOT NULL, " +
							"IsHole BOOLEAN, " +
							"Points BLOB  NOT NULL)";   
			cmd.ExecuteNonQuery();

			// One row per attribute; only the Value column that matches DataType is filled, and
			// the others are left NULL.
			cmd.CommandText = "CREATE TABLE Attributes (AttrID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " +
							  "ObjectID INTEGER NOT NULL, " +
							  "Key VARCHAR(50) NOT NULL, " +
							  "DataType INTEGER NOT NULL, " +
							  "Length INTEGER," +
							  "Decimal INTEGER," +
							  "ValueString VARCHAR(255)," + 
							  "ValueInt32 INTEGER," +
							  "ValueInt64 LONG," +
							  "ValueDouble DOUBLE," +
							  "ValueBool BOOLEAN," +
							  "ValueDateTime DATETIME)";
			cmd.ExecuteNonQuery();

			// ObjectID is the primary key here, so there can be only one grid row for each shape
			// type 6 Objects row.
			cmd.CommandText = "CREATE TABLE TreatmentGrids (ObjectID INTEGER NOT NULL PRIMARY KEY, " +
							  "NumRows INTEGER NOT NULL, " +
							  "NumColums INTEGER NOT NULL, " +
							  "CellEastSize DOUBLE NOT NULL, " +
							  "CellNorthSize DOUBLE NOT NULL, " +
							  "Cells BLOB NOT NULL)";
			cmd.ExecuteNonQuery();

			// Zone rows for both treatment grids (many per grid) and treatment maps (one per
			// multi-polygon part).
			cmd.CommandText = "CREATE TABLE TreatmentZones (ZoneID INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, " +
							  "ObjectID INTEGER NOT NULL, " +
							  "ZoneCode INTEGER NOT NULL, " +
							  "IsoColor INTEGER, " +
							  "Value DOUBLE, " +
							  "Designator VARCHAR(50), " + 
							  "UnitName VARCHAR(10))";
			cmd.ExecuteNonQuery();


			cmd.CommandText = "CREATE INDEX IDX_OBJ_SHAPETYPE ON Objects(ShapeType)";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "CREATE INDEX IDX_OBJ_REFOBJ ON Objects(RefObjectId)";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "CREATE INDEX IDX_GEODATA_OBJID ON GeoData(ObjectID)";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "CREATE INDEX IDX_ATTR_OBJID ON Attributes(ObjectID, Key)";
			cmd.ExecuteNonQuery();

			// With this unique index, a second zone with the same code for the same object makes
			// the insert throw.
			cmd.CommandText = "CREATE UNIQUE INDEX IDX_TREATZONE_INDEX ON TreatmentZones(ObjectID, ZoneCode)";
			cmd.ExecuteNonQuery();

			cmd.CommandText = "CREATE INDEX IDX_TREATZONE_OBJID ON TreatmentZones(ObjectID)";
			cmd.ExecuteNonQuery();

			// Always returns 0; a failing CREATE statement throws instead of returning.
			return 0;
		}



		private static void SerializePoint(SQLiteConnection con, LGeoPoint point)
		{
			// Shape type 0. The bounding box collapses to the point itself (min = max), and
			// DeSerializePoint later takes the point's coordinates from MinX and MinY.
			int newObjectId = InsertObject(con, 0, point.X, point.X, point.Y, point.Y);
			byte[] pointBytes;
			
			// Builds a 16-byte blob with the same X-then-Y layout as
			// SerializeLGeoCoordinateVector, stored with NumPoints 1.
			pointBytes = new byte[2*8]; //Punkt hat 2 Doubles
	
			System.Array.Copy(BitConverter.GetBytes(point.X),0,pointBytes,0,8);
			System.Array.Copy(BitConverter.GetBytes(point.Y),0,pointBytes,8,8);
			InsertGeoData(con, newObjectId, 1, pointBytes, false);
			// Attributes are written last because they need the ObjectID that InsertObject
			// returned.
			SerializeAttributes(con, newObjectId, point.Attributes);
		}

		private static void SerializeMultiPoint(SQLiteConnection con, LGeoMultiPoint multiPoint)
		{
			// Shape type 3. All points share one GeoData row, and the bounding box comes from the
			// coordinate vector.
			int newObjectId = InsertObject(con, 3, multiPoint.Coordinates.Boundbox.MinX, multiPoint.Coordinates.Boundbox.MaxX, multiPoint.Coordinates.Boundbox.MinY, multiPoint.Coordinates.Boundbox.MaxY);
			InsertGeoDataCollection(con, newObjectId, multiPoint.Coordinates, false);
			SerializeAttributes(con, newObjectId, multiPoint.Attributes);
		}
		
		/// <summary>
		/// serialisiert eine Linie, welche auch Teil eines Multi-Linen-Objektes sien kann
		/// </summary>
		/// <param name="con">Die SQLiteVerbindung</param>
		/// <param name="line">Die Linie selbst</param>
		/// <param name="refObjectId">Die Referenzobject-Id --> Muss die Object-ID des MultiLine Objektes sein.</param>
		private static void SerializeLine(SQLiteConnection con, LGeoLine line, int refObjectId)
		{
			// Shape type 1. A refObjectId of 0 is stored as NULL by InsertObject, which makes the
			// line top-level; any other value makes it a part of that parent.
			int newObjectId = InsertObject(con, 1, line.Coordinates.Boundbox.MinX, line.Coordinates.Boundbox.MaxX, line.Coordinates.Boundbox.MinY, line.Coordinates.Boundbox.MaxY, refObjectId);
			InsertGeoDataCollection(con, newObjectId, line.Coordinates, false);
			SerializeAttributes(con, newObjectId, line.Attributes);
		}
		private static void SerializeLine(SQLiteConnection con, LGeoLine line)
		{
			// Top-level line with no parent.
			SerializeLine(con, line, 0);
		}
		private static void SerializeMultiLine(SQLiteConnection con, LGeoMultiLine multiLine)
		{
			// Shape type 4. The multi-line row itself gets no GeoData; each line is stored as its
			// own type 1 row pointing back here through RefObjectID.
			int newObjectId=InsertObject(con, 4, multiLine.Lines.BoundBox.MinX, multiLine.Lines.BoundBox.MaxX, multiLine.Lines.BoundBox.MinY, multiLine.Lines.BoundBox.MaxY);
			// Each line becomes its own Objects row with RefObjectID set to the multi-line's id;
			// DeSerializeMultiLine finds them again through that column.
			foreach (LGeoLine l in multiLine)
				SerializeLine(con, l, newObjectId);
			// These are the attributes of the multi-line itself; each line's own attributes were
			// already written inside SerializeLine.
			SerializeAttributes(con, newObjectId, multiLine.Attributes);
		}

		private static void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, int refObjectId, int newId)
		{
			// Shape type 2. The hole flag is stored on the GeoData row rather than on the Objects
			// row, which is why DeSerializePolygon reads IsHole from GeoData.
			int newObjectId=InsertObject(con, 2, polygon.Coordinates.Boundbox.MinX, polygon.Coordinates.Boundbox.MaxX, polygon.Coordinates.Boundbox.MinY, polygon.Coordinates.Boundbox.MaxY, refObjectId);
			InsertGeoDataCollection(con, newObjectId, polygon.Coordinates, polygon.IsHole);
			SerializeAttributes(con, newObjectId, polygon.Attributes);
		}
		private static void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, int refObjectId)
		{
			// Polygon stored as a part of refObjectId.
			SerializePolygon(con, polygon, refObjectId, 0);
		}
		private static void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon, long newID)
		{
			// Polygon with no parent; the id is narrowed to int and passed on as the last
			// argument.
			SerializePolygon(con, polygon, 0, (int)newID);
		}
		private static void SerializePolygon(SQLiteConnection con, LGeoPolygon polygon)
		{
			// Top-level polygon with no parent.
			SerializePolygon(con, polygon, 0, 0);
		}

		/// <summary>
		/// Serialisiert einen Multi-Polygon. Neue Id muss als neue Objekt-Id der Attribute/Geodaten und der Polygone dieses Multipolygons (bzw des Multimeters)
		/// </summary>
		/// <param name="destObjectId">neue Obejct-Id</param>
		/// <returns>die Id des eingefügten Multi-Polygon Objektes</returns>
		private static int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, int destObjectId, int refObjectId)
		{
			// Shape type 5. A refObjectId of 0 makes the multi-polygon top-level;
			// SerializeTreatmentMap passes the map's id so that it becomes a child of the map.
			int newId=0;
			newId = InsertObject(con, 5, polygons.Polygons.BoundBox.MinX, polygons.Polygons.BoundBox.MaxX, polygons.Polygons.BoundBox.MinY, polygons.Polygons.BoundBox.MaxY, refObjectId);
			if(destObjectId == 0)
				destObjectId = newId;

			// The counter starts one past the multi-polygon's id. Because nothing else inserts
			// into Objects in between, it matches the ids InsertObject hands out: multi-polygon 10
			// gives polygons 11, 12 and so on.
			int index= newId+1;
			foreach (LGeoPolygon p in polygons)
			{
				// Each polygon becomes a type 2 row whose RefObjectID is the multi-polygon's id;
				// DeSerializeMultiPolygon joins these rows back in.
				SerializePolygon(con, p, newId, index);
				index++;
			}	
			SerializeAttributes(con, newId, polygons.Attributes);
			// Returns the multi-polygon's own ObjectID so SerializeTreatmentMap can attach a zone
			// row to it.
			return newId;
		}
		private static int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, int destObjectId)
		{
			// Stores the multi-polygon with RefObjectID 1, so DeSerializeObjects does not read it
			// as a top-level row.
			return SerializeMultiPolygon(con, polygons, destObjectId, 1);
		}
		private static  int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons, long refObjectId)
		{
			// Multi-polygon stored as a child of refObjectId; SerializeTreatmentMap uses this
			// overload for the first polygon of a map.
			return SerializeMultiPolygon(con, polygons, 0, (int)refObjectId);
		}
		private static int SerializeMultiPolygon(SQLiteConnection con, LGeoMultiPolygon polygons)
		{
			// Top-level multi-polygon with no parent.
			return SerializeMultiPolygon(con, polygons, 0, 0);
		}

		private static long SerializeAttributes(SQLiteConnection con, int objectId, LGeoAttributeMap attributes)
		{
			// Ids start at 1 for an empty table; an empty map returns 0 before any query runs.
			int attrId=1;
			string strRes;
			if(attributes.Count==0) return 0;

			// Die letzte Attr-Id in den Attr-Table ermitteln um sich kollisionen zu ersparen
			SQLiteCommand cmd = new SQLiteCommand("Select Max(AttrID)+1 from Attributes", con);
			// On an empty table Max(AttrID)+1 is NULL, and Convert.ToString turns that DBNull into
			// "", so attrId stays 1; with a current maximum of 41 the first new attribute gets 42.
			strRes = Convert.ToString(cmd.ExecuteScalar());
			if(strRes.Length>0)
				attrId = Convert.ToInt32(strRes);
							
			//das Insert-Statement erstellen
			SQLiteCommand insertCmd = new SQLiteCommand(con);;
			// A single command and parameter set is reused for every attribute, so each loop pass
			// has to overwrite every parameter.
			insertCmd=CreateAttrInsert(insertCmd);
			
			//innerste For-Ebene
			foreach (LGeoAttribute attr in attributes)
			{
				insertCmd.Parameters["@AttrId"].Value=attrId;
				insertCmd.Parameters["@ObjectID"].Value=objectId;       
				insertCmd.Parameters["@Key"].Value=attr.Key;
				insertCmd.Parameters["@DataType"].Value=attr.DataType;   //hier ändert sich der Attrtype
				insertCmd.Parameters["@Length"].Value=attr.Length;
				insertCmd.Parameters["@Decimal"].Value=attr.Decimal;

				//Hier doch alle auf Null setzen. Falsche Datenträger oder usw kommt nicht in frage --> unnötige Checks sparen
				insertCmd.Parameters["@ValueString"].Value=null;
				insertCmd.Parameters["@ValueInt32"].Value=null;
				insertCmd.Parameters["@ValueInt64"].Value=null;
				insertCmd.Parameters["@ValueDouble"].Value=null;
				insertCmd.Parameters["@ValueBool"].Value=null;
				insertCmd.Parameters["@ValueDateTime"].Value=null;

				//Danach abhängig vom Typen den jeweiligen Parameter auf den Wert setzen.
				switch(attr.DataType)
				{
					// Only the column that matches DataType gets a value; any other enum value
					// throws, and the attributes inserted before it remain in the table.
					case LGeoDatatypeEnum.lgeoString:
						insertCmd.Parameters["@ValueString"].Value=attr.ValueString;
						break;
					case LGeoDatatypeEnum.lgeoDouble:
						insertCmd.Parameters["@ValueDouble"].Value=attr.ValueDouble;
						break;
					case LGeoDatatypeEnum.lgeoInt32:
						insertCmd.Parameters["@ValueInt32"].Value=attr.ValueInt32;
						break;
					case LGeoDatatypeEnum.lgeoInt64:
						insertCmd.Parameters["@ValueInt64"].Value=attr.ValueInt64;
						break;
					case LGeoDatatypeEnum.lgeoBool:
						insertCmd.Parameters["@ValueBool"].Value=attr.ValueBool;
						break;
					case LGeoDatatypeEnum.lgeoDateTime:
						// The LGeoDateTime is converted to a DateTime, which throws if its fields
						// do not form a valid date.
						insertCmd.Parameters["@ValueDateTime"].Value= ConvertLGeoDateTimeToDateTime(attr.DateTime);
						break;
					default:
						throw new Exception("Der Datentyp des Attributes konnte nicht zugordnet werden"); 		 
				}
                insertCmd.ExecuteNonQuery();  				
				// Ids are handed out consecutively from the value computed above.
				attrId++;
			}
			// Always returns 0, whether or not anything was inserted.
			return 0;      
		}

		private static void SerializeTreatmentGrid(SQLiteConnection con, LGeoTreatmentGrid grid)
		{
			// Shape type 6, top-level, with the bounding box taken from the grid.
			int objId = InsertObject(con, 6, grid.BoundBox.MinX, grid.BoundBox.MaxX, grid.BoundBox.MinY, grid.BoundBox.MaxY);
			SQLiteCommand cmd = new SQLiteCommand("INSERT INTO TreatmentGrids (ObjectID, NumRows, NumColums, CellEastSize, CellNorthSize, Cells) Values (@ObjectID, @NumRows, @NumColums, @CellEastSize, @CellNorthSize, @Cells)", con);
			cmd.Parameters.Add("@ObjectID", DbType.Int32);
			cmd.Parameters["@ObjectID"].Value = objId;
			cmd.Parameters.Add("@NumRows", DbType.Int32);
			cmd.Parameters["@NumRows"].Value = grid.NumRows;
			cmd.Parameters.Add("@NumColums", DbType.Int32);
			cmd.Parameters["@NumColums"].Value = grid.NumColumns;
			cmd.Parameters.Add("@CellEastSize", DbType.Double);
			cmd.Parameters["@CellEastSize"].Value = grid.CellWidth;
			cmd.Parameters.Add("@CellNorthSize", DbType.Double);
			cmd.Parameters["@CellNorthSize"].Value = grid.CellHeight;
			cmd.Parameters.Add("@Cells", DbType.Binary);
			// The cell bytes are stored exactly as the grid holds them; DeSerializeTreatmentGrid
			// hands the same bytes back to SetZones.
			cmd.Parameters["@Cells"].Value = grid.Cells;
			cmd.ExecuteNonQuery();

			// Zones and attributes are both keyed by the grid's ObjectID.
			SerializeTreatmentZones(con, objId, grid.TreatmentZones);
			SerializeAttributes(con, objId, grid.Attributes);
		}

		private static long SerializeTreatmentMap(SQLiteConnection con, LGeoTreatmentMap map)
		{
			// A curObjId of -1 means that no multi-polygon of this map has been written yet.
			int objId=-1, curObjId=-1;			

			// Shape type 7, top-level; its bounding box is that of all treatment polygons
			// together.
			objId = InsertObject(con, 7, map.TreatmentPolygons.BoundBox.MinX, map.TreatmentPolygons.BoundBox.MaxX, map.TreatmentPolygons.BoundBox.MinY, map.TreatmentPolygons.BoundBox.MaxY);
			foreach (LGeoTreatmentPolygon tp in map.TreatmentPolygons)
			{
				// Both branches store the multi-polygon with RefObjectID objId, so every part
				// becomes a child of the map. The first pass uses the long overload; later passes
				// use the four-argument form and pass the previous id as destObjectId.
				if(curObjId == -1)
					curObjId = SerializeMultiPolygon(con, tp.Polygon, (long)objId);
				else
					curObjId = SerializeMultiPolygon(con, tp.Polygon, curObjId, objId);
				// Exactly one zone row per treatment polygon, keyed by that multi-polygon's
				// ObjectID; DeSerializeTreatmentMap reads the first zone row of each child.
				InsertTreatmentZone(con, curObjId, tp.TreatmentZone.Code, tp.TreatmentZone.IsoColor, tp.TreatmentZone.Value, tp.TreatmentZone.UnitName, tp.TreatmentZone.Designator);
			}
			// Map attributes are written last; the 0 that SerializeAttributes returns becomes this
			// method's result.
			return SerializeAttributes(con, objId, map.Attributes);			
		}

		private static void SerializeTreatmentZones(SQLiteConnection con, int objectId, System.Collections.Generic.List<LGeoTreatmentZone> zones)
		{
			int index = 1;

			// An empty zone list returns before the id query runs.
			if(zones.Count == 0) return;
			
			SQLiteCommand cmd = new SQLiteCommand("Select Max(ZoneID)+1 from TreatmentZones", con);							
			Object nextId = cmd.ExecuteScalar();
			// Here the DBNull that an empty table returns is checked directly, so index stays 1;
			// otherwise the next id is one past the current maximum.
			if(nextId != DBNull.Value)				
				index = Convert.ToInt32(nextId);
						
			// The command is built without a connection, so it has to be assigned before it runs.
			SQLiteCommand insertCmd = CreateTreatmentZoneInsert();		
			insertCmd.Connection = con;

			foreach (LGeoTreatmentZone zone in zones)
			{
				// Consecutive ZoneIDs keep the grid's zones in list order, which
				// DeSerializeTreatmentGrid restores with ORDER BY ZoneID.
				insertCmd.Parameters["@ZoneID"].Value = index;
				insertCmd.Parameters["@ObjectID"].Value = objectId;
				insertCmd.Parameters["@ZoneCode"].Value = zone.Code;
				insertCmd.Parameters["@Designator"].Value = zone.Designator;
				insertCmd.Parameters["@IsoColor"].Value = zone.IsoColor;
				insertCmd.Parameters["@Value"].Value = zone.Value;
				insertCmd.Parameters["@UnitName"].Value = zone.UnitName;
					
				insertCmd.ExecuteNonQuery();


				index++;
			}
		}

		private static void DeSerializePoint(SQLiteConnection con, SQLiteDataReader reader, LGeoPoint point)
		{
			// Coordinates come from the Objects row rather than the GeoData blob; this works
			// because SerializePoint writes the point into both MinX/MaxX and MinY/MaxY.
			point.X = reader.GetDouble(reader.GetOrdinal("MinX"));
			point.Y = reader.GetDouble(reader.GetOrdinal("MinY"));
			// The attribute map is filled in place and then assigned back to the point.
			LGeoAttributeMap attributes = point.Attributes;
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), attributes);
			point.Attributes=attributes;
		}
		
		private static int DeSerializeMultiPoint(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiPoint multiPoint)
		{
			// ObjectId comes from the current row of the caller's reader; the query text is built
			// by formatting that integer.
			string query = string.Format("Select * from GeoData where ObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId")));
			SQLiteCommand cmd = new SQLiteCommand(query, con);
			// Wird eine Zeile aus der Objects-Tabelle übergeben, so muss es trotzdem entweder mehrere oder
			// aber einen Punkt geben. Der Punkt wird dann referenziert zur Koordinatenverwaltung übergeben
			SQLiteDataReader geoReader=cmd.ExecuteReader();
			// Without a GeoData row this returns -1 and leaves the multi-point empty;
			// DeSerializeObjects ignores the return value and adds the object anyway.
			if(!(geoReader.Read()))
				return -1;

			int numPoints = geoReader.GetInt32(geoReader.GetOrdinal("NumPoints"));
			// The buffer is NumPoints*16 bytes, so 4 points give 64 bytes; GetBytes copies that
			// many bytes from the start of the blob.
			byte[] bytes = new byte[numPoints*2*8];
			geoReader.GetBytes(geoReader.GetOrdinal("Points"), 0, bytes, 0, bytes.Length);
			// Decoded coordinates are appended to whatever the multi-point already holds.
			multiPoint.Coordinates.AddRange(DeSerializeBLOB(bytes));
			geoReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiPoint.Attributes);
			return 0;
		}

		private static int DeSerializeLine(SQLiteConnection con, SQLiteDataReader reader, LGeoLine line)
		{
			// The reader can be a top-level row from DeSerializeObjects or a child row from
			// DeSerializeMultiLine; either way the id comes from its ObjectId column.
			int objId = reader.GetInt32(reader.GetOrdinal("ObjectId"));
			string query = string.Format("Select * from GeoData where ObjectId = {0}", objId);
			SQLiteCommand cmd = new SQLiteCommand(query, con);
			SQLiteDataReader geoReader=cmd.ExecuteReader();
			if(!(geoReader.Read()))
				return -1;
			int numCoords=geoReader.GetInt32(geoReader.GetOrdinal("NumPoints"));
			byte [] bytes= new byte[numCoords*2*8];
			geoReader.GetBytes(geoReader.GetOrdinal("Points"),0,bytes,0,bytes.Length);
			// Coordinates are appended in the order they were stored in the blob.
			line.Coordinates.AddRange(DeSerializeBLOB(bytes));
			geoReader.Close();
			
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), line.Attributes);
			return 0;
		}

		private static void DeSerializeMultiLine(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiLine multiline)
		{
			SQLiteDataReader objectReader;
			LGeoLine line;
			// Finds the lines through their RefObjectId and hands each child row to
			// DeSerializeLine, which runs its own GeoData and attribute queries.
			SQLiteCommand cmd = new SQLiteCommand(string.Format("Select * from Objects where RefObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId"))), con);                 
			objectReader=cmd.ExecuteReader();
			while(objectReader.Read())
			{
				line = new LGeoLine();
				DeSerializeLine(con, objectReader, line);
				multiline.Lines.Add(line);
			}
			objectReader.Close();
			// These are the multi-line's own attributes, keyed by the parent id.
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiline.Attributes);
		}

		private static long DeSerializePolygon(SQLiteConnection con, SQLiteDataReader reader, LGeoPolygon polygon)
		{
			// The ObjectId is read through the reader's indexer and converted to int before it is
			// formatted into the query.
			SQLiteCommand cmd = new SQLiteCommand(string.Format("Select * from GeoData where ObjectID = {0}", Convert.ToInt32(reader["ObjectId"])), con);
			SQLiteDataReader geoReader = cmd.ExecuteReader();
			 
			if(!(geoReader.Read()))
				return -1;

			// Size in bytes: NumPoints times two doubles of 8 bytes each, e.g. 5 points give 80
			// bytes.
			int numBytes=(geoReader.GetInt32(geoReader.GetOrdinal("NumPoints")) * 2 * 8);
			byte[] bytes = new byte[numBytes];
			geoReader.GetBytes(geoReader.GetOrdinal("Points"), 0, bytes, 0, numBytes);            

			LGeoCoordinateVector coords=DeSerializeBLOB(bytes);
			polygon.Coordinates.AddRange(coords);
			// IsHole comes from the GeoData row, where SerializePolygon stored it.
			polygon.IsHole = (bool)CheckForDBNull(geoReader.GetValue(geoReader.GetOrdinal("IsHole")));

			geoReader.Close();
			LGeoAttributeMap attributes = polygon.Attributes;
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), polygon.Attributes);
			polygon.Attributes=attributes;
			return 0;
		}

		private static void DeSerializeMultiPolygon(SQLiteConnection con, SQLiteDataReader reader, LGeoMultiPolygon multiPolygon)
		{
			LGeoPolygon polygon;
			// Only members that have a GeoData row are joined; hole rings sort first because
			// IsHole is ordered descending.
			SQLiteCommand cmd = new SQLiteCommand(string.Format("Select * from Objects inner join GeoData on objects.objectId= Geodata.ObjectId where RefObjectId = {0} order by IsHole DESC", Convert.ToInt32(reader["ObjectId"])), con);
			SQLiteDataReader sqlite_reader = cmd.ExecuteReader();
			// Each joined row carries both the Objects and the GeoData columns, so the blob and
			// IsHole are read directly, without a separate GeoData query per polygon.
			while (sqlite_reader.Read())
			{
				polygon = new LGeoPolygon(); 
				 
				int numBytes=(sqlite_reader.GetInt32(sqlite_reader.GetOrdinal("NumPoints")) * 2 * 8);
				byte[] bytes = new byte[numBytes];
				sqlite_reader.GetBytes(sqlite_reader.GetOrdinal("Points"),0,bytes,0,numBytes);
				LGeoCoordinateVector coords = DeSerializeBLOB(bytes);
				polygon.Coordinates.AddRange(coords);
				polygon.IsHole = (bool)CheckForDBNull(sqlite_reader.GetValue(sqlite_reader.GetOrdinal("IsHole")));
				// Each polygon's attributes are looked up by its own ObjectId from the joined row.
				DeSerializeAttributes(con, sqlite_reader.GetInt32(sqlite_reader.GetOrdinal("ObjectId")), polygon.Attributes);

				multiPolygon.Polygons.Add(polygon);
			}
			sqlite_reader.Close();
			// Attributes of the multi-polygon itself, keyed by the parent row's id.
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), multiPolygon.Attributes);
		}

		private static int DeSerializeTreatmentGrid(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentGrid grid)
		{
			// The grid row shares its ObjectId with the Objects row that the caller's reader
			// points at.
			string query = string.Format("Select * from TreatmentGrids where ObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId")));
			SQLiteCommand cmd = new SQLiteCommand(query, con);
			
			SQLiteDataReader tgReader = cmd.ExecuteReader();
			if(!(tgReader.Read()))
				return -1;			

			// InitGrid gets MinY, MinX, CellNorthSize, CellEastSize, NumColums and NumRows in that
			// order; if it returns false, the method returns -1 before cells, zones or attributes
			// are loaded.
			if(!(grid.InitGrid(reader.GetDouble(reader.GetOrdinal("MinY")), reader.GetDouble(reader.GetOrdinal("MinX")), tgReader.GetDouble(tgReader.GetOrdinal("CellNorthSize")), tgReader.GetDouble(tgReader.GetOrdinal("CellEastSize")), tgReader.GetInt32(tgReader.GetOrdinal("NumColums")), tgReader.GetInt32(tgReader.GetOrdinal("NumRows")))))
				return -1;			
			// The Cells blob is cast to byte[] and passed to SetZones unchanged, mirroring
			// SerializeTreatmentGrid.
			grid.SetZones((byte[])tgReader["Cells"]);
			tgReader.Close();
			// Ordering by ZoneID restores list order, because SerializeTreatmentZones assigned
			// increasing ids in list order.
			SQLiteCommand zoneCmd = new SQLiteCommand("Select * from TreatmentZones where ObjectId = @ObjectId order by ZoneID", con);
			zoneCmd.Parameters.AddWithValue("@ObjectId", reader.GetInt32(reader.GetOrdinal("ObjectId")));
			SQLiteDataReader zoneReader = zoneCmd.ExecuteReader();
			while(zoneReader.Read())
			{
				LGeoTreatmentZone zone = new LGeoTreatmentZone();
				DeSerializeTreatmentzone(con, zoneReader, zone);
				grid.TreatmentZones.Add(zone);
			}
			zoneReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), grid.Attributes);
			return 0;
		}

		private static void DeSerializeTreatmentMap(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentMap map)
		{
			LGeoTreatmentPolygon tp;
			// One parameterized command is reused for every child; only the @ObjectId value
			// changes per pass.
			SQLiteCommand zoneCmd = new SQLiteCommand("Select * from TreatmentZones where ObjectId = @ObjectId", con);
			zoneCmd.Parameters.Add("@ObjectId", DbType.Int32);
			SQLiteDataReader zoneReader;

			// The map's children are the type 5 multi-polygons written by SerializeTreatmentMap,
			// each read by DeSerializeMultiPolygon.
			SQLiteCommand childCmd = new SQLiteCommand(string.Format("Select * from Objects where RefObjectId = {0}", reader.GetInt32(reader.GetOrdinal("ObjectId"))), con);
			SQLiteDataReader childReader = childCmd.ExecuteReader();
			while(childReader.Read())
			{				
				tp = new LGeoTreatmentPolygon();
				DeSerializeMultiPolygon(con, childReader, tp.Polygon);
				zoneCmd.Parameters["@ObjectId"].Value = childReader.GetInt32(childReader.GetOrdinal("ObjectId"));
				zoneReader = zoneCmd.ExecuteReader();
				// Only the first zone row of a child is used, matching the single zone that
				// SerializeTreatmentMap writes per multi-polygon.
				if(zoneReader.Read())
				{
					DeSerializeTreatmentzone(con, zoneReader, tp.TreatmentZone);
				}
				zoneReader.Close();
				map.TreatmentPolygons.Add(tp);
			}
			childReader.Close();
			DeSerializeAttributes(con, reader.GetInt32(reader.GetOrdinal("ObjectId")), map.Attributes);
		}

		private static void DeSerializeTreatmentzone(SQLiteConnection con, SQLiteDataReader reader, LGeoTreatmentZone zone)
		{
			// Convert.ToString turns a NULL Designator or UnitName into "", while the numeric
			// columns pass through CheckForDBNull and become 0 when NULL.
			zone.Designator = Convert.ToString(reader.GetValue(reader.GetOrdinal("Designator")));
			zone.Code = Convert.ToInt32(CheckForDBNull(reader.GetValue(reader.GetOrdinal("ZoneCode"))));
			zone.IsoColor = Convert.ToInt32(CheckForDBNull(reader.GetValue(reader.GetOrdinal("IsoColor"))));
			zone.Value = Convert.ToDouble(CheckForDBNull(reader.GetValue(reader.GetOrdinal("Value"))));
			zone.UnitName = Convert.ToString(reader.GetValue(reader.GetOrdinal("UnitName")));
		}
	
		private static void DeSerializeAttributes(SQLiteConnection con, int ObjectId, LGeoAttributeMap destCollection)
		{
			//alle Attribute aus der Tabelle lesen die zur Id passen			
			SQLiteCommand cmd = new SQLiteCommand(string.Format("Select * from Attributes where ObjectId = {0}", ObjectId), con);

			SQLiteDataReader reader = cmd.ExecuteReader();		
			while(reader.Read())
			{	
				//anhand des Datatype die Beschreibten Spalten auslesen und entsprechend AddAttribute aufrufen.
				switch(reader.GetInt32(reader.GetOrdinal("DataType")))
				{
					case 0:										
						// A NULL ValueString becomes "" through Convert.ToString.
						string rString = Convert.ToString(reader.GetValue(reader.GetOrdinal("ValueString")));
						destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), rString);
					break;
					case 1:                                                              
						destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (double)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueDouble"))));
					break;
					case 2:
						// The ValueInt32 column can come back as Int64, so the runtime type
						// decides whether the long or the int overload of Add is called.
						if(CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))).GetType() == typeof(System.Int64))
						{
							destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (long)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))));                            
						}
						else
						{
							destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (int)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt32"))));
                        }
					break;
					case 3:                    
						destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (long)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueInt64"))));
					break;
					case 4:
						destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), (bool)CheckForDBNull(reader.GetValue(reader.GetOrdinal("ValueBool"))));
					break;
					case 5:														
						// A NULL ValueDateTime becomes an LGeoDateTime with no fields set, via
						// ConvertDateTimeToLGeoDateTime.
						destCollection.Add(reader.GetString(reader.GetOrdinal("Key")), ConvertDateTimeToLGeoDateTime(reader.GetValue(reader.GetOrdinal("ValueDateTime"))));
					break;
					default:
						throw(new Exception("Datentyp konnte beim Serialisieren nicht zugeordnet werden[LGeoSQLiteSerializer::DeserializeAttributes]"));
				}
			}
			reader.Close();
		}

		/// <param name="refObjectId">Referenz-Id, speziell für die MultiOBjektverwaltung, sonst irrelevant</param>
		private static int InsertObject(SQLiteConnection con, int shapeType, double xMin, double xMax, double yMin, double yMax, int refObjectId)
		{			
			string strRes;
			// Object ids start at 1 in an empty table, so 0 is never assigned and can serve as the
			// "no parent" value below.
			int index=1;
			//in der Datenbank die Maximale ObjektId ermitteln
			SQLiteCommand cmd = new SQLiteCommand("Select Max(ObjectID)+1 from Objects", con);
			// On an empty table the scalar is DBNull, whose ToString() is "", so index stays 1;
			// with a current maximum of 9 the new object gets 10.
			strRes=(cmd.ExecuteScalar()).ToString();

			if(strRes.Length!=0)
				index=Convert.ToInt32(strRes);
      
			// The same command that just ran the parameterless Max query is turned into the INSERT
			// by adding the statement text and its parameters.
			CreateObjectInsert(ref cmd);
			cmd.Parameters["@ObjectID"].Value=index;
			cmd.Parameters["@ShapeType"].Value=shapeType;
			cmd.Parameters["@MinX"].Value=xMin;
			cmd.Parameters["@MaxX"].Value=xMax;
			cmd.Parameters["@MinY"].Value=yMin;
			cmd.Parameters["@MaxY"].Value=yMax;
			
			// A refObjectId of 0 is stored as NULL, which marks a top-level row for
			// DeSerializeObjects.
			if(refObjectId==0)
			{
				cmd.Parameters["@RefObjectID"].Value=null; 
			}
			else
			{
				cmd.Parameters["@RefObjectID"].Value=refObjectId;				
			}
			cmd.ExecuteNonQuery();
			// Returns the assigned ObjectID so the caller can key GeoData, attributes and child
			// rows to it.
			return index; 
		}

		private static int InsertObject(SQLiteConnection con, int shapeType, double xMin, double xMax, double yMin, double yMax)
		{
			// Top-level object with no parent.
			return InsertObject(con, shapeType, xMin, xMax, yMin, yMax, 0);            
		}

		private static int InsertGeoData(SQLiteConnection con, int objectId, int numPoints, byte[] data, bool isHole)
		{
			string strRes;
			int index=1; 	
            SQLiteCommand cmd = new SQLiteCommand("Select Max(GeoDataID)+1 from GeoData", con);
			// Same Max+1 scheme as the other tables: an empty table yields "" and index 1.
			strRes=Convert.ToString(cmd.ExecuteScalar());
			if(strRes.Length>0)
				index=Convert.ToInt32(strRes);
										
			SQLiteCommand insertCmd = CreateGeoDataInsert();
			insertCmd.Connection=con;

			insertCmd.Parameters["@GeoDataId"].Value = index;
			insertCmd.Parameters["@ObjectID"].Value = objectId;
			insertCmd.Parameters["@NumPoints"].Value = numPoints;    

			//Performance getweakt: filde = "0" sei gar nicht möglich
			if(isHole)
			{
				insertCmd.Parameters["@IsHole"].Value = 1;
			}
			else
			{
				insertCmd.Parameters["@IsHole"].Value = isHole;
			}

			// The blob is stored unchanged; NumPoints must match its length divided by 16 for
			// reading to decode it fully.
			insertCmd.Parameters["@Points"].Value = data;
  			insertCmd.ExecuteNonQuery();
	        
			return index;
		}

		private static int InsertGeoDataCollection(SQLiteConnection con, int objectId, LGeoCoordinateVector coords, bool isHole)
		{
			// NumPoints is the vector's Count and the blob is 16*Count bytes, so the two stay
			// consistent.
			return InsertGeoData(con, objectId, coords.Count, SerializeLGeoCoordinateVector(coords), isHole);
		}
		
		private static int InsertTreatmentZone(SQLiteConnection con, int objectId, int
			zoneCode, int isoColor, double value, string unitName, string designator)
		{
			int index = 1;

			SQLiteCommand cmd = new SQLiteCommand("Select Max(ZoneId)+1 from TreatmentZones", con);							
			// Same Max+1 id scheme as SerializeTreatmentZones, but for a single row.
			string strRes = Convert.ToString(cmd.ExecuteScalar());
			if(strRes.Length>0)
				index = Convert.ToInt32(strRes);

			SQLiteCommand insertCmd = CreateTreatmentZoneInsert();

			insertCmd.Connection = con;
			insertCmd.Parameters["@ZoneID"].Value = index;
			insertCmd.Parameters["@ObjectID"].Value = objectId;
			insertCmd.Parameters["@ZoneCode"].Value = zoneCode;
			insertCmd.Parameters["@IsoColor"].Value = isoColor;
			insertCmd.Parameters["@Value"].Value = value;
			insertCmd.Parameters["@Designator"].Value = designator;
			insertCmd.Parameters["@UnitName"].Value = unitName;
			
			insertCmd.ExecuteNonQuery();

			// Returns the ZoneID that was assigned.
			return index;
		}

		private static void CreateObjectInsert(ref SQLiteCommand cmd)
		{
			// Replaces the command text and adds seven parameters, so it expects a command that
			// has no parameters yet, as in InsertObject.
			cmd.CommandText ="INSERT INTO Objects (ObjectID, ShapeType, MinX, MaxX, MinY, MaxY, RefObjectID) Values (@ObjectID, @ShapeType, @MinX, @MaxX, @MinY, @MaxY, @RefObjectID)";
		 	cmd.Parameters.Add("@ObjectID",System.Data.DbType.Int32);
			cmd.Parameters.Add("@ShapeType",System.Data.DbType.Int32);
			cmd.Parameters.Add("@MinX",System.Data.DbType.Double);
			cmd.Parameters.Add("@MaxX",System.Data.DbType.Double);
			cmd.Parameters.Add("@MinY",System.Data.DbType.Double);
			cmd.Parameters.Add("@MaxY",System.Data.DbType.Double);
			cmd.Parameters.Add("@RefObjectID",System.Data.DbType.Double);
		}

		private static SQLiteCommand CreateGeoDataInsert()
		{
			// Built without a connection; InsertGeoData assigns the connection before executing.
			SQLiteCommand cmd = new SQLiteCommand("INSERT INTO GeoData (GeoDataId, ObjectID, IsHole, NumPoints, Points) Values (@GeoDataId, @ObjectID, @IsHole, @NumPoints, @Points)");
			cmd.Parameters.Add("@GeoDataId",System.Data.DbType.Int32);
			cmd.Parameters.Add("@ObjectID",System.Data.DbType.Int32);
			cmd.Parameters.Add("@IsHole",System.Data.DbType.Boolean);
			cmd.Parameters["@IsHole"].Value="0"; //FALSE nicht möglich. OPtimierung
			cmd.Parameters.Add("@NumPoints",System.Data.DbType.Int32);
			cmd.Parameters.Add("@Points",System.Data.DbType.Binary);
			return cmd;
		}

		private static SQLiteCommand CreateAttrInsert(SQLiteCommand destCommand)
		{
			// Replaces the text of the given command and adds twelve parameters, then returns the
			// same instance.
			destCommand.CommandText ="INSERT INTO Attributes (AttrId, ObjectID, Key, DataType, Length, Decimal, ValueString, ValueInt32, ValueInt64, ValueDouble,ValueBool, ValueDateTime) Values (@AttrId, @ObjectID, @Key, @DataType, @Length, @Decimal, @ValueString, @ValueInt32, @ValueInt64, @ValueDouble, @ValueBool, @ValueDateTime)";
			destCommand.Parameters.Add("@AttrId", System.Data.DbType.Int32);
			destCommand.Parameters.Add("@ObjectID",System.Data.DbType.Int32);
			destCommand.Parameters.Add("@Key",System.Data.DbType.String);
			destCommand.Parameters.Add("@DataType",System.Data.DbType.Int32);
			destCommand.Parameters.Add("@Length",System.Data.DbType.Int32);
			destCommand.Parameters.Add("@Decimal",System.Data.DbType.Int32);
			destCommand.Parameters.Add("@ValueString",System.Data.DbType.String);
			destCommand.Parameters.Add("@ValueInt32",System.Data.DbType.Int32);
			destCommand.Parameters.Add("@ValueInt64",System.Data.DbType.Int64);
			destCommand.Parameters.Add("@ValueDouble",System.Data.DbType.Double);
			destCommand.Parameters.Add("@ValueBool",System.Data.DbType.Boolean);
			destCommand.Parameters.Add("@ValueDateTime",System.Data.DbType.DateTime);
			return destCommand;
		}

		private static SQLiteCommand CreateTreatmentZoneInsert()
		{
			// Built without a connection; both callers set Connection before executing.
			SQLiteCommand cmd = new SQLiteCommand();

			cmd.CommandText = "INSERT INTO TreatmentZones (ZoneID, ObjectID, ZoneCode, Designator, IsoColor, Value, UnitName) Values" + 
				"(@ZoneID, @ObjectID, @ZoneCode, @Designator, @IsoColor, @Value, @UnitName)";
			cmd.Parameters.Add("@ZoneID", DbType.Int32);
			cmd.Parameters.Add("@ObjectID", DbType.Int32);
			cmd.Parameters.Add("@ZoneCode", DbType.Int32);
			cmd.Parameters.Add("@Designator", DbType.String);
			cmd.Parameters.Add("@IsoColor", DbType.Int32);
			cmd.Parameters.Add("@Value", DbType.Double);
			cmd.Parameters.Add("@UnitName", DbType.String);

			return cmd;
		}


		#region interne Rufmethoden

		/// <summary>
		/// Opens the connection, rebuilds the schema and then writes every object inside one
		/// transaction. The tables are dropped first, so any data already in the file is lost.
		/// Returns 0 on success and throws on any failure.
		/// </summary>
		internal static long SerializeObjects(SQLiteConnection con,  LGeoObjectCollection objects)
		{						
			//Verbinung öffnen			
			try
			{
				// Expects a connection that is not yet open; an open failure is rethrown as a
				// plain Exception.
				con.Open();
			}
			catch(SQLiteException)
			{
				throw(new Exception("Fehler beim Öffnen der Datenbank Verbindung"));
			}

			//Objektstruktur der Datenbank anlegen
			CreateTableStructure(con);

			// The transaction starts after CreateTableStructure, so the DROP and CREATE statements
			// are not part of it.
			SQLiteTransaction trans = con.BeginTransaction();

			foreach (ILGeoObject o in objects)
			{
				o.GetTyp();
				//Anhand des derzeitigen Objektstyps in der For-Schleife die jeweilige Serialisierungs-Methode aufrufen
				switch(o.GetTyp())
				{
					case LGeoObjectType.lgeoPoint:	
						SerializePoint(con, o as LGeoPoint);
						break;
						
					case LGeoObjectType.lgeoLine:
						SerializeLine(con, o as LGeoLine);
						break;

					case LGeoObjectType.lgeoPolygon:
						SerializePolygon(con, o as LGeoPolygon);
						break;

					case LGeoObjectType.lgeoMultiPoint:
						SerializeMultiPoint(con, o as LGeoMultiPoint);
						break;
					
					case LGeoObjectType.lgeoMultiLine:
						SerializeMultiLine(con, o as LGeoMultiLine);
						break;

					case LGeoObjectType.lgeoMultiPolygon:
						SerializeMultiPolygon(con, o as LGeoMultiPolygon);
						break;
						
					case LGeoObjectType.lgeoTreatmentGrid:
						SerializeTreatmentGrid(con, o as LGeoTreatmentGrid);
						break;

					case LGeoObjectType.lgeoTreatmentMap:
						SerializeTreatmentMap(con, o as LGeoTreatmentMap);
						break;

					default:
						// Any object type without a case throws before the commit is reached.
						throw(new Exception("Beim Serialisieren konnte der Datentyp nicht zugeordnet werden"));                                        
				}
			}
			try 
			{
				// A failed commit is rolled back and the error is passed on to the caller.
				trans.Commit();
			}
			catch(Exception)
			{
				trans.Rollback();
				throw;
			}
			// ANALYZE and VACUUM run after the commit, since SQLite does not allow VACUUM inside a
			// transaction.
			SQLiteCommand cmd = new SQLiteCommand("ANALYZE", con);
			cmd.ExecuteNonQuery();

			cmd.CommandText = "VACUUM";
			cmd.ExecuteNonQuery();

			// The connection is closed again before returning, so it is not left open for the
			// caller.
			con.Close();

			return 0;
		}

		/// <summary>
		/// Opens the connection, reads every top-level Objects row and rebuilds the matching LGeo
		/// object, appending it to destObjects. The children of each object are loaded by its
		/// DeSerialize method. Existing entries in destObjects are kept.
		/// </summary>
		internal static long DeSerializeObjects(SQLiteConnection con, ref LGeoObjectCollection destObjects)
		{
			try
			{
				con.Open();
			}
			catch(SQLiteException)
			{
				throw new SQLiteException("Verbindung zum DeSerialisieren der Objecte konnte nicht geöffnet werden[SQLiteSerializer::DeserializeObjects()]");
			}
	
			LGeoPoint point;
			LGeoLine line;
			LGeoPolygon polygon;
			LGeoMultiPoint multipoint;
			LGeoMultiLine multiline;
			LGeoMultiPolygon multipolygon;
			LGeoTreatmentGrid treatmentGrid;
			LGeoTreatmentMap treatmentMap;

			//SELECT such auf toplevel(RefID ist NULL) der Objects Tabelle für Objektart
			SQLiteCommand cmd = new SQLiteCommand("Select * from Objects where RefObjectId IS NULL",con);

			// Only rows with a NULL RefObjectId are read here; parts of multi-objects and
			// treatment maps are reached through their parents.
			SQLiteDataReader reader = cmd.ExecuteReader();
			while(reader.Read())
			{	
				
				// The return codes of the DeSerialize methods are ignored, so an object whose
				// GeoData or grid row is missing is still added, only partly filled.
				switch(reader.GetInt32(reader.GetOrdinal("ShapeType")))
				{

					case 0: //======> Point
					{
						point = new LGeoPoint();												
						DeSerializePoint(con, reader, point);
						destObjects.Add(point);							
						break;
					}
					case 1: //======> Line
					{
						line = new LGeoLine();
						DeSerializeLine(con, reader, line);
						destObjects.Add(line);
						break;
					}
					case 2: //======> Polygon
					{						
						polygon = new LGeoPolygon();
						DeSerializePolygon(con, reader, polygon);
						destObjects.Add(polygon);									
						break;
					}
					case 5: //======> MultiPolygon
					{
						multipolygon = new LGeoMultiPolygon();
						DeSerializeMultiPolygon(con, reader, multipolygon);
						destObjects.Add(multipolygon);
						break;
					}		
					case 3: //======> MultiPoint
					{
						multipoint = new LGeoMultiPoint();
						DeSerializeMultiPoint(con, reader, multipoint);
						destObjects.Add(multipoint);
						break;
					}
					case 4: //======> MultiLine
					{
						multiline = new LGeoMultiLine();
						DeSerializeMultiLine(con, reader, multiline);
						destObjects.Add(multiline);
						break;
					}
					case 6: //=====> TreatmentGrid
					{
						treatmentGrid = new LGeoTreatmentGrid();
						DeSerializeTreatmentGrid(con, reader, treatmentGrid);
						destObjects.Add(treatmentGrid);
						break;
					}
					case 7: //======> TreatmentMap
					{
						treatmentMap = new LGeoTreatmentMap();												
						DeSerializeTreatmentMap(con, reader, treatmentMap);
						destObjects.Add(treatmentMap);
						break;
					}
					default:
						// A ShapeType outside 0–7 throws while the reader and connection are still
						// open.
						throw(new Exception("Fehler beim Deserialisieren[LGeoSQLiteSerializer::DeSerializeObjects()"));
				}											

			}//while(reader.Read())
			//schließen
			reader.Close();
			// The connection is closed again after the outer reader.
			con.Close();
			return 0;
		} //DeSerializeObjects(This)


		/// <summary>
		/// Returns 0 without reading the database or changing destObjects.
		/// </summary>
		internal static long DeSerializeObjects(SQLiteConnection con, ref LGeoObjectCollection destObjects, LGeoObjectType objectsType)
		{
			return 0;
		}

		#endregion
	}
}

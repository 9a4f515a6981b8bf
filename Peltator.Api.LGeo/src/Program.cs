/*
 * Entry point that exercises the library with fixed test data. It builds a treatment grid, reads
 * its properties, assigns four zones and queries them, then un-initialises the grid. Finally it
 * buffers a three-point line to the left into a multipolygon. The other static methods are
 * factories that build sample coordinates, polygons, lines, attributes, maps and treatment
 * objects, with values derived from an integer argument.
 */
using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static int Main()
        {
            LGeoTreatmentGrid testGrid = new LGeoTreatmentGrid();
            testGrid.InitGrid( 6.0, 5.0, 4.0, 3.0, 2, 2 );


            // These reads only exercise the property getters; the values are not used afterwards.
            bool isInit = testGrid.IsInit;
            int numColumns = testGrid.NumColumns;
            int numRows = testGrid.NumRows;
            LGeoBoundbox boundBox = testGrid.BoundBox;
            double cellHeight = testGrid.CellHeight;
            byte[] cells = testGrid.Cells;
            double cellWidth = testGrid.CellWidth;
            testGrid.GetTyp();

            // Adds four zones with codes 0 to 3 to the grid's zone collection.
            for( int i = 0; i < 4; i++ )
            {
                testGrid.TreatmentZones.Add( CreateLGeoTreatmentZone( i ) );
            }

            // Builds the bytes 0, 1, 2, 3, one for each zone added above, and passes them to
            // SetZones.
            Byte[] bytes = new Byte[ 4 ];
            for( int i = 0; i < 4; i++ )
            {
                bytes[ i ] = Convert.ToByte( i );
            }
            testGrid.SetZones( bytes );
            LGeoTreatmentZone zone = testGrid.GetZone( 0, 1 );
            Byte zoneIndex = testGrid.GetZoneIndex( 1, 1 );
            testGrid.UnInit();


            LGeoMultiPolygon multyPolygonTest1 = new LGeoMultiPolygon();
            LGeoCoordinateVector coordinateCoordTest1 = new LGeoCoordinateVector();
            // Three points along y = 50, spaced 0.1 apart in x. BufferLine writes its result into
            // multyPolygonTest1 through the ref argument.
            coordinateCoordTest1.Add( 10.0, 50.0 );
            coordinateCoordTest1.Add( 10.1, 50.0 );
            coordinateCoordTest1.Add( 10.2, 50.0 );
            LGeoBerechnungen.BufferLine( ref multyPolygonTest1, coordinateCoordTest1, 100.00, LGeoExtensions.LGeoBufferDirection.bufferLeft );
            return 0;
        }
        public static LGeoCoordinate CreateLGeoCoordinate( int CoordMultiplicator )
        {
            // Scales both axes by the argument. For example, 3 gives (1.5, 0.9) and 0 gives the
            // origin.
            return new LGeoCoordinate( 0.5 * CoordMultiplicator, 0.3 * CoordMultiplicator );
        }
        public static LGeoCoordinate[] CreateLGeoCoordinateArray( int CoordinateCount )
        {
            // Element i is CreateLGeoCoordinate(i), so a count of 3 gives (0,0), (0.5,0.3) and
            // (1.0,0.6).
            LGeoCoordinate[] coordArray = new LGeoCoordinate[ CoordinateCount ];
            for( int i = 0; i < CoordinateCount; i++ )
            {
                coordArray[ i ] = CreateLGeoCoordinate( i );
            }
            return coordArray;
        }
        public static LGeoCoordinateVector CreateCoordinateVector( int Multiplikator )
        {

            LGeoCoordinate Coord = new LGeoCoordinate();
            LGeoCoordinateVector vector = new LGeoCoordinateVector();
            // Always ten points, at (i*m, i*(m+1)) for i = 0 to 9. For example, m = 2 gives (0,0),
            // (2,3) and so on up to (18,27), and m = 0 gives (0,0), (0,1) up to (0,9).
            for( int i = 0; i < 10; i++ )
            {
                Coord.X = i * Multiplikator;
                Coord.Y = i * ( Multiplikator + 1 );
                vector.Add( Coord );
            }
            return vector;
        }
        public static LGeoPolygon CreatePolygon( LGeoCoordinateVector vector )
        {
            LGeoPolygon polygon = new LGeoPolygon();
            // Copies the vector's coordinates, then adds a string attribute holding "TestString"
            // and a date-time attribute built by CreateDateTime.
            polygon.Coordinates.AddRange( vector );

            LGeoAttribute attri1 = CreateAttribute( LGeoDatatypeEnum.lgeoString, "TestSchlüssel" );
            polygon.Attributes.Add( ref attri1 );
            LGeoAttribute attri2 = CreateAttribute( LGeoDatatypeEnum.lgeoDateTime, "TestSchlüssel2" );
            polygon.Attributes.Add( ref attri2 );
            return polygon;
        }

        public static LGeoMultiPolygon CreateMultiPolygon( LGeoPolygonCollection polygonCollection )
        {
            LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
            foreach( LGeoPolygon polygon in polygonCollection )
                multiPolygon.Polygons.Add( polygon );
            return multiPolygon;
        }
        public static LGeoPolygonCollection CreatePolygonCollection( int PolygonCount )
        {
            LGeoPolygonCollection polygonCollection = new LGeoPolygonCollection();
            for( int i = 0; i < PolygonCount; i++ )
            {

                // Only indices 0 to 5 produce a polygon, so a count above 6 still yields at most
                // six. Polygon i uses coordinate multiplier i+1 and gets one extra attribute of a
                // different value type. CreatePolygonCollection(3), for example, holds three
                // polygons built with multipliers 1, 2 and 3.
                switch( i )
                {
                    case 0:
                        {
                            //Polygon und 1. Attribut
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "1. Attribut", true );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                    case 1:
                        {
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "2. Attribut", 1.2344 );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                    case 2:
                        {
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "3. Attribut", 12345 );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                    case 3:
                        {
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "4. Attribut", CreateDateTime() );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                    case 4:
                        {
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "5. Attribut", 187629876 );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                    case 5:
                        {
                            LGeoPolygon polygon = CreatePolygon( CreateCoordinateVector( i + 1 ) );
                            LGeoAttribute Attri = new LGeoAttribute( "6. Attribut", "String Test Value" );
                            polygon.Attributes.Add( ref Attri );
                            polygonCollection.Add( polygon );
                        }
                        break;
                }
            }
            return polygonCollection;
        }

        public static LGeoBoundbox CreateBoundBox()
        {
            return new LGeoBoundbox();
        }

        public static LGeoLine CreateLGeoLine( int iCount )
        {
            LGeoLine line = new LGeoLine();
            // Both parts follow the argument: CreateLGeoLine(5) gives 5 attributes and 5
            // coordinates, from (0,0) up to (2.0,1.2).
            line.Attributes.AddRange( Program.CreateAttributeMap( iCount ) );
            line.Coordinates.AddRange( Program.CreateLGeoCoordinateArray( iCount ) );
            return line;
        }
        public static LGeoLineCollection CreateLGeoLineCollection( int LineCount )
        {
            // Auto-update is on, so the collection's bounding box is rebuilt after each line is
            // added.
            LGeoLineCollection LineCollection = new LGeoLineCollection( true );
            for( int i = 0; i < LineCount; i++ )
            {
                LGeoLine line = CreateLGeoLine( 5 );
                LGeoAttribute atrribute = CreateAttribute( LGeoDatatypeEnum.lgeoDateTime, "Line Test Key" );
                line.Attributes.Add( ref atrribute );
                LineCollection.Add( line );
            }
            return LineCollection;
        }
        public static LGeoMultiLine CreateLGeoMultiLine( int LineCount )
        {
            LGeoMultiLine multiLine = new LGeoMultiLine();
            multiLine.Lines = Program.CreateLGeoLineCollection( 2 );
            LGeoAttribute attri = CreateAttribute( LGeoDatatypeEnum.lgeoDateTime, "DateTime" );
            multiLine.Attributes.Add( ref attri );
            return multiLine;
        }
        public static LGeoPoint CreateLGeoPoint( int iCharacteristic )
        {
            LGeoPoint point = new LGeoPoint();
            // Both axes get the square of the argument, so 3 gives (9, 9).
            point.X = iCharacteristic * iCharacteristic;
            point.Y = iCharacteristic * iCharacteristic;
            point.Attributes = CreateAttributeMap( 1 );

            return point;
        }

        public static LGeoMultiPoint CreateLGeoMultiPoint( int PointCount )
        {
            LGeoMultiPoint multiPoint = new LGeoMultiPoint();

            // PointCount acts as the coordinate multiplier, not as a count: CreateCoordinateVector
            // always makes ten points. For example, 4 gives (0,0), (4,5) up to (36,45).
            multiPoint.Coordinates = CreateCoordinateVector( PointCount );
            multiPoint.Attributes = CreateAttributeMap( 2 );

            return multiPoint;
        }

        public static LGeoAttribute[] CreateLGeoAttributeArray( int AttributeCount )
        {
            LGeoAttribute[] attributeArray = new LGeoAttribute[ AttributeCount ];
            for( int i = 0; i < AttributeCount; i++ )
            {
                // Keys run "0.ter Key", "1.ter Key" and so on, and every value is "test".
                attributeArray[ i ] = new LGeoAttribute( string.Format( "{0}.ter Key", i ), "test" );
            }
            return attributeArray;
        }

        public static LGeoObjectCollection CreateLgeoObjectCollection( int iCharacteristics )
        {
            LGeoObjectCollection geoObjectCollection = new LGeoObjectCollection();
            geoObjectCollection.Add( Program.CreateMultiPolygon( Program.CreatePolygonCollection( iCharacteristics ) ) );
            // Both members get the same argument, so 3 gives a three-polygon multipolygon and a
            // treatment map with three attributes and three extra treatment polygons.
            geoObjectCollection.Add( Program.CreateLGeoTreatmentmap( iCharacteristics ) );

            return geoObjectCollection;
        }



        public static LGeoTreatmentMap CreateLGeoTreatmentmap( int AttributANDPolygonCount )
        {
            LGeoTreatmentMap treatmentmap = new LGeoTreatmentMap();
            treatmentmap.Attributes = CreateAttributeMap( AttributANDPolygonCount );
            treatmentmap.BoundBox = CreateBoundBox();
            treatmentmap.DeviceElementIdRefs = CreateDeviceElementIdRefs( AttributANDPolygonCount );
            // First one treatment polygon built from a three-polygon multipolygon with zone 4. The
            // AddRange then appends AttributANDPolygonCount more.
            treatmentmap.TreatmentPolygons.Add( CreateTreatmentPolygon() );
            treatmentmap.TreatmentPolygons.AddRange( CreateTreatmentPolygoneCollection( AttributANDPolygonCount ) );

            return treatmentmap;
        }
        public static LGeoTreatmentPolygon CreateTreatmentPolygon()
        {
            return new LGeoTreatmentPolygon( Program.CreateMultiPolygon( Program.CreatePolygonCollection( 3 ) ), Program.CreateLGeoTreatmentZone( 4 ) );
        }
        public static LGeoTreatmentPolygonCollection CreateTreatmentPolygoneCollection( int treatmentPolygonCount )
        {
            LGeoTreatmentPolygonCollection treatmentPolygoneCollection = new LGeoTreatmentPolygonCollection( true );
            LGeoTreatmentPolygon treatmentPolygon;
            for( int i = 0; i < treatmentPolygonCount; i++ )
            {
                // Treatment polygon i uses multiplier i and zone i. For i = 0, all ten coordinates
                // have X = 0, running from (0,0) to (0,9).
                treatmentPolygon = new LGeoTreatmentPolygon( Program.CreatePolygon( Program.CreateCoordinateVector( i ) ), CreateLGeoTreatmentZone( i ) );
                treatmentPolygoneCollection.Add( treatmentPolygon );
            }
            return treatmentPolygoneCollection;
        }
        public static LGeoTreatmentZone CreateLGeoTreatmentZone( int Characteristics )
        {
            LGeoTreatmentZone treatmentZone = new LGeoTreatmentZone();
            treatmentZone.Code = Characteristics;
            treatmentZone.Designator = string.Format( "Designator{0}", Characteristics );
            // Every numeric field gets the argument, and the two strings carry it as a suffix, so
            // 2 gives "Designator2" and "UnitName2".
            treatmentZone.IsoColor = Characteristics;
            treatmentZone.UnitName = string.Format( "UnitName{0}", Characteristics );
            treatmentZone.Value = Characteristics;

            return treatmentZone;
        }
        public static LGeoTreatmentZoneCollection CreateLGeoTreatmentZoneCollection( int iCharacteristics )
        {
            LGeoTreatmentZoneCollection treatmentZoneCollection = new LGeoTreatmentZoneCollection();
            treatmentZoneCollection.Add( CreateLGeoTreatmentZone( iCharacteristics ) );
            return treatmentZoneCollection;
        }
        public static LGeoTreatmentGrid CreateLGeoTreatmentGrid()
        {
            LGeoTreatmentGrid treatmentGrid = new LGeoTreatmentGrid();
            treatmentGrid.Attributes.AddRange( CreateLGeoAttributeArray( 5 ) );
            treatmentGrid.DeviceElementIdRefs = CreateDeviceElementIdRefs( 5 );
            LGeoBoundbox boundbox = treatmentGrid.BoundBox;
            double cellheight = treatmentGrid.CellHeight;
            double cellwidth = treatmentGrid.CellWidth;
            return treatmentGrid;
        }

        public static LGeoAttribute CreateAttribute( LGeoDatatypeEnum datatyp, string key )
        {
            // Any enum value not listed below reaches the default branch and throws.
            LGeoAttribute attri = null;

            switch( datatyp )
            {
                case LGeoDatatypeEnum.lgeoString:
                    attri = new LGeoAttribute( key, "TestString" );
                    break;
                case LGeoDatatypeEnum.lgeoDouble:
                    attri = new LGeoAttribute( key, 6.66 );
                    break;
                case LGeoDatatypeEnum.lgeoInt32:
                    attri = new LGeoAttribute( key, 666 );
                    break;
                case LGeoDatatypeEnum.lgeoInt64:
                    // 6666666666 exceeds int.MaxValue, so the literal is typed long and the long
                    // constructor overload is chosen.
                    attri = new LGeoAttribute( key, 6666666666 );
                    break;
                case LGeoDatatypeEnum.lgeoBool:
                    attri = new LGeoAttribute( key, true );
                    break;
                case LGeoDatatypeEnum.lgeoDateTime:
                    attri = new LGeoAttribute( key, CreateDateTime() );
                    break;
                default: throw new Exception( "ungültigen Datentyp an CreateAttribute() übergeben" );
            }
            return attri;
        }
        public static LGeoAttributeMap CreateAttributeMap( int AttributCount )
        {
            LGeoAttributeMap attrMap = new LGeoAttributeMap();
            LGeoAttribute attri = null;

            for( int i = 0; i < AttributCount; i++ )
            {
                // i % 5 cycles through the enum values numbered 0 to 4, and a value that
                // CreateAttribute does not handle throws there. Every entry shares one key, which
                // the map accepts because it allows duplicates.
                attri = CreateAttribute( ( LGeoDatatypeEnum )( i % 5 ), "Attributemap Key" );
                attrMap.Add( ref attri );
            }
            return attrMap;

        }
        public static List<string> CreateDeviceElementIdRefs( int IDsCount )
        {
            // Capacity is preset to the final count. Labels start at "1. DeviceElementIDRef".
            List<string> IDsList = new List<string>( IDsCount );
            for( int i = 0; i < IDsCount; i++ )
            {
                IDsList.Add( string.Format( "{0}. DeviceElementIDRef", i + 1 ) );
            }
            return IDsList;

        }

        public static LGeoDateTime CreateDateTime()
        {
            LGeoDateTime dateTime = new LGeoDateTime();

            // Every field is set to 1, giving one fixed timestamp for all test attributes.
            dateTime.day = 1;
            dateTime.hour = 1;
            dateTime.month = 1;
            dateTime.minute = 1;
            dateTime.second = 1;
            dateTime.year = 1;
            return dateTime;
        }
    }
}

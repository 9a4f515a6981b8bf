/*
 * Parses a pair of binary streams, a header/index stream and a points stream, into PNxHeader and
 * PNxPoints. All the work happens in the constructor. It checks both streams and normalizes the
 * index file name, then ReadPnhFile reads the fixed-layout header and the per-zone index records.
 * Only when the version tag is recognized does ReadPnrFile run; it uses EntityType and ObjectType
 * to choose a point layout and passes control to ReadPolygon. ReadPolygon reads each index
 * record's points from its file offset, reverses counter-clockwise records and, for invalid-object
 * files, merges all records into one. An unknown version leaves both results null and sets
 * WrongVersion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Peltator.Api.Math;
using navGuideDesktopV2.HelpClasses;

namespace NavGuideDaten
{
    internal class PNxFileReader
    {
        #region Variablen

        /// <summary>
        /// Each tag is eight characters, padded with NULs, and is compared against the first eight
        /// characters of the header.
        /// </summary>
        private const string cVersion110 = "V1.10\0\0\0";
        private const string cVersion120 = "V1.20\0\0\0";
        private const string cVersion130 = "V1.30\0\0\0";

        // Kleinste Anzahl Bytes, die ein Index-Record bzw. ein Punkt in der Datei belegt
        private const long cMinIndexRecordSize = 24;
        /// <summary>
        /// 24 is the six 4-byte index fields. 10 is X and Y (4 bytes each) plus the 2-byte ID. A
        /// plain point actually occupies 12 bytes and a labelled one at least 28, so both are lower
        /// bounds used for size checks before allocating.
        /// </summary>
        private const long cMinPointRecordSize = 10;

        private string m_FSIFFileName = string.Empty;
        private PnhFileHeaderStruct m_PnhFile = null;
        private List<PnrFileStruct[]> m_PnrFile = null;
        /// <summary>
        /// The reader owns both streams after construction; the close methods dispose them and null
        /// the fields.
        /// </summary>
        private Stream m_HeaderStream = null;
        private Stream m_PointsStream = null;
        private string m_Version = string.Empty;
        private bool m_WrongVersion;

        #endregion Variablen

        #region PROPERTIES

        protected internal string FSIFFileName
        {
            get { return m_FSIFFileName; }
            set { m_FSIFFileName = value; }
        }

        protected internal PnhFileHeaderStruct PNxHeader
        {
            get { return m_PnhFile; }
            set { m_PnhFile = value; }
        }

        protected internal List<PnrFileStruct[]> PNxPoints
        {
            get { return m_PnrFile; }
            set { m_PnrFile = value; }
        }

        protected internal bool WrongVersion
        {
            get { return m_WrongVersion; }
            set { m_WrongVersion = value; }
        }

        #endregion PROPERTIES

        #region CONSTRUCTOR

        /// <summary>
        /// Reading can throw from here: ArgumentNullException, ArgumentException for unreadable
        /// streams or unknown entity/object types, and EndOfStreamException when point data is
        /// shorter than the index says.
        /// </summary>
        public PNxFileReader(Stream openHeaderStream, Stream openPointsStream, string fsifFileName)
        {
            if (openHeaderStream == null || openPointsStream == null)
            {
                throw new ArgumentNullException();
            }

            if (!openHeaderStream.CanRead || !openPointsStream.CanRead)
            {
                throw new ArgumentException("Unable to read Stream");
            }

            m_FSIFFileName = CheckFileExtension(fsifFileName);

            m_HeaderStream = openHeaderStream;
            m_PointsStream = openPointsStream;

            // Order matters: ReadPnrFile walks PNxHeader.RecordStruct, so the header and index
            // records must be read first.
            if (ReadPnhFile())
            {
                ReadPnrFile();
                WrongVersion = false;
            }
            else
            {
                // A header object was created before the version check failed; it is dropped here
                // so callers see only null results.
                this.PNxHeader = null;
                this.PNxPoints = null;
                WrongVersion = true;
            }
        }

        /// <summary>
        /// Wird der Dateiname ohne Dateiendung übergeben,
        /// wandelt dieser die Methode in den korrekten Dateinamen um
        /// </summary>
        /// <param name="fsifFileName">Dateiname für den Index</param>
        /// <returns></returns>
        private static string CheckFileExtension(string fsifFileName)
        {
            // The comparison ignores case. Example: "field" becomes "field.iio", "field.DATA"
            // becomes "field.iio", and "a.IIO" is returned unchanged.
            if (string.Compare(StringUtil.Right(fsifFileName, 4), ".iio", true) == 0)
            {
                return fsifFileName;
            }

            if (string.Compare(StringUtil.Right(fsifFileName, 5), ".data", true) == 0)
            {
                return fsifFileName.Substring(0, (fsifFileName.Length - 5)) + ".iio";
            }

            return fsifFileName + ".iio";
        }

        #endregion CONSTRUCTOR

        #region DESTRUCTOR

        /// <summary>
        /// Runs only at garbage collection, so the streams stay open until then unless a
        /// BinaryReader has already closed them.
        /// </summary>
        ~PNxFileReader()
        {
            Close();
        }

        #endregion DESTRUCTOR

        #region METHODS

        private void Close()
        {
            CloseHeaderStream();
            ClosePointStream();
        }

        private void CloseHeaderStream()
        {
            // Exceptions from Dispose are swallowed so that the finalizer cannot throw.
            try
            {
                if (m_HeaderStream != null)
                {
                    m_HeaderStream.Dispose();
                    m_HeaderStream = null;
                }
            }
            catch
            { }
        }

        private void ClosePointStream()
        {
            try
            {
                if (m_PointsStream != null)
                {
                    m_PointsStream.Dispose();
                    m_PointsStream = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Liest die .iio Datei und macht die Header Struktur daraus.
        /// </summary>
        /// <returns>True, wenn neuer Index. False, wenn alter Index.</returns>
        private bool ReadPnhFile()
        {
            // Disposing this reader at the end of the using block also closes m_HeaderStream,
            // including on the early return for an unknown version.
            using (BinaryReader binRead = new BinaryReader(m_HeaderStream, Encoding.GetEncoding("UTF-8")))
            {
                // Resets the stream so that the version is read from byte 0 wherever the caller
                // left the stream.
                m_HeaderStream.Position = 0;
                this.PNxHeader = new PnhFileHeaderStruct();
                this.PNxHeader.Version = new char[8];
                binRead.Read(this.PNxHeader.Version, 0, 8);
                m_Version = new string(PNxHeader.Version);

                // Only the three known tags continue; any other tag returns false, and the
                // constructor then reports WrongVersion.
                switch (m_Version)
                {
                    case cVersion110:
                        Console.WriteLine(cVersion110.Replace("\0", string.Empty));
                        break;

                    case cVersion120:
                        Console.WriteLine(cVersion120.Replace("\0", string.Empty));
                        break;

                    case cVersion130:
                        Console.WriteLine(cVersion130.Replace("\0", string.Empty));
                        break;

                    default:
                        return false;
                }

                //Standard data
                PNxHeader.AnzahlPunkte = binRead.ReadUInt32();
                PNxHeader.AnzahlZonen = binRead.ReadUInt32();
                PNxHeader.MinX = binRead.ReadInt32();
                PNxHeader.MinY = binRead.ReadInt32();
                PNxHeader.MaxX = binRead.ReadInt32();
                PNxHeader.MaxY = binRead.ReadInt32();
                PNxHeader.ObjectType = binRead.ReadUInt16();
                PNxHeader.EntityType = binRead.ReadUInt16();

                //Session data
                binRead.BaseStream.Position = 40;

                // The standard fields end at byte 36 (8 for the version, 2×4 for the counts, 4×4
                // for the bounds, 2×2 for the types). The seek to 40 skips four bytes, and after
                // this one-byte flag the reader jumps to 48.
                PNxHeader.SessionData = new NavigationDataStruct();
                PNxHeader.SessionData.RefPunkteGesetzt = binRead.ReadBoolean();

                binRead.BaseStream.Position = 48;

                PNxHeader.SessionData.RefPunkt1x = binRead.ReadDouble();
                PNxHeader.SessionData.RefPunkt1y = binRead.ReadDouble();
                PNxHeader.SessionData.RefPunkt2x = binRead.ReadDouble();
                PNxHeader.SessionData.RefPunkt2y = binRead.ReadDouble();
                PNxHeader.SessionData.Strecke = binRead.ReadSingle();
                PNxHeader.SessionData.Flaeche = binRead.ReadSingle();
                PNxHeader.SessionData.AnzahlBeete = binRead.ReadInt32();
                PNxHeader.SessionData.NavMode = binRead.ReadInt32();
                PNxHeader.SessionData.AktiveSpur = binRead.ReadInt32();
                PNxHeader.SessionData.ArbeitsbreiteGesamt = binRead.ReadInt32();
                PNxHeader.SessionData.ArbeitsbreiteLinks = binRead.ReadInt32();
                PNxHeader.SessionData.ArbeitsbreiteRechts = binRead.ReadInt32();
                PNxHeader.SessionData.LeitspurenUeberlappung = binRead.ReadInt32();
                PNxHeader.SessionData.MaxQuality = binRead.ReadByte();

                //BMP Support
                binRead.BaseStream.Position += 1;

                //Extrafelder
                PNxHeader.SessionData.szExtra = new ushort[65];
                // The bound of 64 inclusive gives the 65 entries the array holds.
                for (int i = 0; i <= 64; i++)
                    PNxHeader.SessionData.szExtra[i] = binRead.ReadUInt16();
                PNxHeader.SessionData.MaxRecordsPerZone = binRead.ReadUInt32();

                //Gps calibration data
                binRead.BaseStream.Position = 256;
                // The session fields from 48 end at 252: 32 bytes of doubles, 8 of floats, 28 of
                // ints, 1 byte plus 1 skipped, 130 for the extras and 4 for MaxRecordsPerZone. The
                // seek to 256 then skips 4 bytes.
                PNxHeader.SessionData.GpsCalibRef_Lat = binRead.ReadDouble();
                PNxHeader.SessionData.GpsCalibRef_Lon = binRead.ReadDouble();
                PNxHeader.SessionData.GpsCalibCal_Lat = binRead.ReadDouble();
                PNxHeader.SessionData.GpsCalibCal_Lon = binRead.ReadDouble();
                PNxHeader.SessionData.GpsCalibLastCalibTime = new SystemTime();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Year = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Month = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.DayOfWeek = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Day = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Houre = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Minute = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Second = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibLastCalibTime.Milliseconds = binRead.ReadUInt16();
                PNxHeader.SessionData.GpsCalibStateFlag = new byte[1];
                binRead.Read(PNxHeader.SessionData.GpsCalibStateFlag, 0, 1);

                // The GPS block is 32 bytes of doubles, 16 of time fields and 1 flag byte, so 256
                // becomes 305; skipping 3 bytes lands on 308.
                binRead.BaseStream.Position += 3;

                // The layouts split here: V1.10 and V1.20 carry 7 unused bytes and 4 reserved
                // characters around the overlap area, while V1.30 carries the headland, angle,
                // column-name, factor and 216-character block instead.
                if (String.Compare(m_Version, cVersion110, true) == 0 || String.Compare(m_Version, cVersion120, true) == 0)
                {
                    PNxHeader.SessionData.unusedpublic = new byte[7];
                    binRead.Read(PNxHeader.SessionData.unusedpublic, 0, 7);
                }
                PNxHeader.SessionData.FlaecheUeberlappungen = binRead.ReadSingle();

                if (String.Compare(m_Version, cVersion110, true) == 0 || String.Compare(m_Version, cVersion120, true) == 0)
                {
                    PNxHeader.SessionData.reserved = new char[4];
                    binRead.Read(PNxHeader.SessionData.reserved, 0, 4);
                }

                if (String.Compare(m_Version, cVersion130, true) == 0)
                {
                    PNxHeader.SessionData.HeadlandState = binRead.ReadInt32();
                    PNxHeader.SessionData.HeadlandWeight = binRead.ReadInt32();
                    PNxHeader.SessionData.APlusWinkel = binRead.ReadDouble();
                    PNxHeader.SessionData.AppliedValueColumnName = new char[16];
                    binRead.Read(PNxHeader.SessionData.AppliedValueColumnName, 0, 16);
                    PNxHeader.SessionData.AppliedValueUnitConvertFactor = binRead.ReadDouble();
                    PNxHeader.SessionData.Data = new char[216];
                    binRead.Read(PNxHeader.SessionData.Data, 0, 216);
                }

                // Coordsys data
                PNxHeader.CoordSysData = new CoordSysDataStruct();
                // The coordinate-system block is 32 bytes: two ints, two doubles and two ints.
                PNxHeader.CoordSysData.Coordsys = binRead.ReadInt32();
                PNxHeader.CoordSysData.Coordsysvalid = binRead.ReadInt32();
                PNxHeader.CoordSysData.dbl_utm_coord_source_x = binRead.ReadDouble();
                PNxHeader.CoordSysData.dbl_utm_coord_source_y = binRead.ReadDouble();
                PNxHeader.CoordSysData.Hemisphere = binRead.ReadInt32();
                PNxHeader.CoordSysData.Zone = binRead.ReadInt32();

                if (String.Compare(m_Version, cVersion130, true) == 0)
                {
                    // Absolute seek: the timestamps start at 600 however many bytes the character
                    // arrays above consumed. With one byte per character the reader is already
                    // there (308 + 4 + 40 + 216 + 32).
                    binRead.BaseStream.Position = 600;
                    PNxHeader.TimestampBegin = new DateTimeType();
                    ReadDateTime(PNxHeader.TimestampBegin, binRead);

                    PNxHeader.TimestampEnd = new DateTimeType();
                    ReadDateTime(PNxHeader.TimestampEnd, binRead);

                    // The two 14-byte timestamps take 600 to 628, and these 36 bytes end at 664,
                    // the V1.30 index start set by the padding step.
                    PNxHeader.Data = new byte[36];
                    binRead.Read(PNxHeader.Data, 0, 36);
                }

                //Padding
                if (String.Compare(m_Version, cVersion110, true) == 0 || String.Compare(m_Version, cVersion120, true) == 0)
                    binRead.BaseStream.Position = 272 + 80;
                else
                    // V1.30
                    binRead.BaseStream.Position = 272 + 392;

                //Index records
                long remainingHeaderBytes = Math.Max(0L, m_HeaderStream.Length - binRead.BaseStream.Position);
                // After the padding step, index records start at the absolute offset 352 for
                // V1.10/V1.20 or 664 for V1.30. The array is the declared zone count capped by how
                // many 24-byte records the remaining bytes could hold, rounded up. Example: 100
                // remaining bytes gives (100 + 23) / 24 = 5 slots even if the header claims 1000
                // zones.
                long zoneCapacity = Math.Min((long)PNxHeader.AnzahlZonen,
                    (remainingHeaderBytes + cMinIndexRecordSize - 1) / cMinIndexRecordSize);
                PNxHeader.RecordStruct = new IndexRecordStruct[zoneCapacity];

                int iTotalPoints = 0;
                long ix;
                // Loops over the declared count, not the capped one. Each record consumes at least
                // 24 bytes, so the reader reaches the end of the stream before overrunning the
                // capped array. A partial trailing record throws EndOfStreamException from the
                // reader instead.
                for (ix = 0; ix < PNxHeader.AnzahlZonen; ix++)
                {
                    if (binRead.BaseStream.Position >= m_HeaderStream.Length)
                    {
                        // Too many zones in header?
                        // Corrupted header!
                        IndexRecordStruct[] recordStructs = new IndexRecordStruct[ix];
                        // Shrinks everything to the records actually read. Example: the header
                        // claims 10 zones but the stream ends after 3, so RecordStruct holds 3
                        // records, AnzahlZonen is 3 and AnzahlPunkte is the sum of those three
                        // counts.
                        Array.Copy(PNxHeader.RecordStruct, recordStructs, (int)ix);

                        // Reduce our total points count to actual points read
                        PNxHeader.RecordStruct = recordStructs;
                        PNxHeader.AnzahlPunkte = (uint)iTotalPoints;
                        PNxHeader.AnzahlZonen = (uint)ix;
                        break;
                    }

                    // A record takes 24 bytes plus a 2-byte pad and 2 skipped bytes (28 in all) in
                    // V1.10/V1.20, or 24 + 4 + 14 + 86 = 128 bytes in V1.30.
                    PNxHeader.RecordStruct[ix] = new IndexRecordStruct();
                    PNxHeader.RecordStruct[ix].Anzahl = binRead.ReadUInt32();
                    PNxHeader.RecordStruct[ix].MinX = binRead.ReadInt32();
                    PNxHeader.RecordStruct[ix].MinY = binRead.ReadInt32();
                    PNxHeader.RecordStruct[ix].MaxX = binRead.ReadInt32();
                    PNxHeader.RecordStruct[ix].MaxY = binRead.ReadInt32();
                    PNxHeader.RecordStruct[ix].file_offset = binRead.ReadUInt32();
                    if (String.Compare(m_Version, cVersion110, true) == 0 || String.Compare(m_Version, cVersion120, true) == 0)
                        PNxHeader.RecordStruct[ix].pad = binRead.ReadUInt16();

                    if (String.Compare(m_Version, cVersion130, true) == 0)
                    {
                        PNxHeader.RecordStruct[ix].Quality = binRead.ReadUInt32();
                        PNxHeader.RecordStruct[ix].Timestamp = new DateTimeType();
                        ReadDateTime(PNxHeader.RecordStruct[ix].Timestamp, binRead);
                        PNxHeader.RecordStruct[ix].Data = new byte[86];
                        binRead.Read(PNxHeader.RecordStruct[ix].Data, 0, 86);
                    }

                    if (String.Compare(m_Version, cVersion110, true) == 0 || String.Compare(m_Version, cVersion120, true) == 0)
                        binRead.BaseStream.Position += 2;

                    // Sums counts as int; only the truncation branch above uses this total.
                    iTotalPoints += (int)PNxHeader.RecordStruct[ix].Anzahl; // Count total points
                }
            }
            // Returns true for every recognized version, even when the zone list was cut short.
            return true;
        }

        /// <summary>
        /// Seven 16-bit fields, 14 bytes, starting with seconds; this is the reverse of the
        /// year-first order used for the GPS calibration time.
        /// </summary>
        private void ReadDateTime(DateTimeType dateTimeType, BinaryReader binRead)
        {
            dateTimeType.Second = binRead.ReadInt16();
            dateTimeType.Minute = binRead.ReadInt16();
            dateTimeType.Houre = binRead.ReadInt16();
            dateTimeType.Day = binRead.ReadInt16();
            dateTimeType.Month = binRead.ReadInt16();
            dateTimeType.Year = binRead.ReadInt16();
            dateTimeType.DayOfWeek = binRead.ReadInt16();
        }

        /// <summary>
        /// Liest die .data Datei und macht die PNxPoints Struktur daraus.
        /// </summary>
        private void ReadPnrFile()
        {
            // Polygon or None entities with Other, Volatile or Invalid objects read plain points,
            // and only Invalid merges them into one polygon. Label entities with Session objects
            // read labelled points. Any other combination throws out of the constructor.
            if (PNxHeader.EntityType == (ushort)FSIFEntityType.FSIF_ET_POLYGON ||
                PNxHeader.EntityType == (ushort)FSIFEntityType.FSIF_ET_NONE)
            {
                // File contains only points
                if (this.PNxHeader.ObjectType == (ushort)FSIFObjectType.FSIF_OT_OTHER ||
                    this.PNxHeader.ObjectType == (ushort)FSIFObjectType.FSIF_OT_VOLATILE ||
                    this.PNxHeader.ObjectType == (ushort)FSIFObjectType.FSIF_OT_INVALID)
                {
                    //Polygon mit ID
                    ReadPolygon(false, this.PNxHeader.ObjectType == (ushort)FSIFObjectType.FSIF_OT_INVALID ? true : false);
                }
                else
                {
                    throw new ArgumentException("Unbekannter ObjectType");
                }
            }
            else if (PNxHeader.EntityType == (ushort)FSIFEntityType.FSIF_ET_LABEL)
            {
                if (this.PNxHeader.ObjectType == (ushort)FSIFObjectType.FSIF_OT_SESSION)
                {
                    //Polygon mit Label
                    ReadPolygon(true, false);
                }
                else
                {
                    throw new ArgumentException("Unbekannter EntityType");
                }
            }
            else
            {
                throw new ArgumentException("Unbekannter EntityType");
            }
        }

        /// <summary>
        /// Liest einen Polygon Datensatz aus der .data Datei
        /// </summary>
        /// <param name="isLabel">true, wenn dieser Datensatz IDs mit Text enthält (Datendokumentation)</param>
        private void ReadPolygon(bool isLabel, bool onePolygon)
        {
            // With an empty points stream nothing is read and PNxPoints stays null.
            if (m_PointsStream.Length == 0)
            {
                return;
            }

            this.PNxPoints = new List<PnrFileStruct[]>();
            // Disposing this reader also closes m_PointsStream.
            using (BinaryReader binRead = new BinaryReader(m_PointsStream, Encoding.GetEncoding("UTF-8")))
            {
                m_PointsStream.Position = 0;

                foreach (IndexRecordStruct record in PNxHeader.RecordStruct)
                {
                    //Offset exist
                    long remainingPointBytes = Math.Max(0L, m_PointsStream.Length - record.file_offset);
                    // Checks the minimum size before allocating. Example: offset 1000, stream
                    // length 1100 and 11 points gives 110 > 100, which throws. Because 10 is only
                    // a lower bound, passing this check does not guarantee a full read.
                    if ((long)record.Anzahl * cMinPointRecordSize > remainingPointBytes)
                    {
                        throw new EndOfStreamException();
                    }

                    PnrFileStruct[] actPoints = new PnrFileStruct[record.Anzahl];
                    GeoBoundbox polyBoundingBox = new GeoBoundbox();
                    GeoPoint[] polyPoints = new GeoPoint[record.Anzahl];

                    binRead.BaseStream.Position = record.file_offset;

                    for (int y = 0; y < record.Anzahl; y++)
                    {
                        actPoints[y] = new PnrFileStruct();
                        actPoints[y].GpsX = binRead.ReadInt32();
                        actPoints[y].GpsY = binRead.ReadInt32();

                        polyPoints[y].X = actPoints[y].GpsX;
                        polyPoints[y].Y = actPoints[y].GpsY;

                        polyBoundingBox.AddPoint(polyPoints[y]);

                        // Point layout: X, Y and the 2-byte ID, then 16 label characters only for
                        // labelled files, then 2 skipped bytes.
                        actPoints[y].ID = binRead.ReadUInt16();

                        if (isLabel)
                        {
                            actPoints[y].Label = new char[16];
                            binRead.Read(actPoints[y].Label, 0, 16);
                        }

                        binRead.BaseStream.Position += 2;
                    }

                    // Stays clockwise when ValidatePolygon rejects the record (fewer than 4
                    // points), so short records keep their read order.
                    var polygonOrientation = GeoBerechnungen.PolygonOrientation.clockwise;

                    // ValidatePolygon may append the first point to polyPoints to close the ring;
                    // that copy only feeds the orientation test, and actPoints is left as read.
                    if (GlobalMethods.ValidatePolygon(ref polyPoints))
                        GeoBerechnungen.GeoGetPolygonOrientation(polyPoints, polyPoints.Count(), polyBoundingBox, out polygonOrientation);

                    // Clockwise records and single-polygon records are added as they were read;
                    // counter-clockwise records are reversed before they are added.
                    if (polygonOrientation == GeoBerechnungen.PolygonOrientation.clockwise || onePolygon)
                        this.PNxPoints.Add(actPoints);

                    else
                    {
                        SwitchPoints(ref actPoints);
                        this.PNxPoints.Add(actPoints);
                    }
                }
            }

            // Mache ein Polygon daraus
            if (onePolygon && PNxPoints.Count != 0) Various2OnePolygon();
        }

        /// <summary>
        /// Builds a new array in reverse order and replaces the caller's reference. Example: [A, B,
        /// C] becomes [C, B, A].
        /// </summary>
        private void SwitchPoints(ref PnrFileStruct[] points)
        {
            PnrFileStruct[] reversed = new PnrFileStruct[points.Count()];
            int sourceIndex = 0;

            for (int x = 0; x < points.Count(); x++)
            {
                sourceIndex = (points.Count() - (x + 1));
                reversed[x] = points[sourceIndex];
            }
            points = reversed;
        }

        /// <summary>
        /// Bei FSIF_OT_INVALID gibt es zu jedem IndexRecord je einen Polygon,
        /// dabei können mehrere IndexRecords innerhalb eines Breakpoints vorsommen,
        /// deswegen werden die IndexRecordStructs vereint als auch der PolygonStructs
        /// </summary>
        private void Various2OnePolygon()
        {
            // The merged total replaces AnzahlPunkte, which may differ from the header's original
            // count.
            long totalPoints = 0;
            foreach (PnrFileStruct[] pointsOfRecord in PNxPoints)
            {
                totalPoints += pointsOfRecord.Length;
            }
            PNxHeader.AnzahlPunkte = (uint)totalPoints;

            PnrFileStruct[] All2OnePolygon = new PnrFileStruct[totalPoints];

            // Zusammenlegen aller IndexRecords als auch den Polygons
            int targetIndex = 0;
            // PNxPoints holds one array per index record in the same order, so index x addresses
            // the matching points.
            for (int x = 0; x < PNxHeader.RecordStruct.GetLength(0); x++)
            {
                PnrFileStruct[] pnrFileStructs = PNxPoints[x];
                foreach (PnrFileStruct pnrFileStruct in pnrFileStructs)
                {
                    All2OnePolygon[targetIndex] = pnrFileStruct;
                    targetIndex++;
                }
            }

            // One record now covers all points, using file offset 0 and the header's overall
            // bounds. Example: records of 5, 3 and 4 points become one 12-point array with Anzahl
            // 12.
            PNxHeader.RecordStruct = null;
            PNxHeader.RecordStruct = new IndexRecordStruct[1];
            PNxHeader.RecordStruct[0] = new IndexRecordStruct();
            PNxHeader.RecordStruct[0].Anzahl = PNxHeader.AnzahlPunkte;
            PNxHeader.RecordStruct[0].file_offset = 0;
            PNxHeader.RecordStruct[0].MinX = PNxHeader.MinX;
            PNxHeader.RecordStruct[0].MinY = PNxHeader.MinY;
            PNxHeader.RecordStruct[0].MaxX = PNxHeader.MaxX;
            PNxHeader.RecordStruct[0].MaxY = PNxHeader.MaxY;
            PNxHeader.RecordStruct[0].pad = 0;

            PNxPoints.Clear();
            PNxPoints.Add(All2OnePolygon);
        }

        #endregion METHODS
    }
}

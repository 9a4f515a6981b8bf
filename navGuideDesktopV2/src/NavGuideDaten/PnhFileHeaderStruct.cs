/*
 * Carries the header values of one data file as a mutable object with no behaviour of its own.
 * Every property reads and writes its backing field directly, with no validation, conversion or
 * link between members. Fields may therefore be set in any order, and any left unset keep their
 * type's default value, such as null for the arrays and 0 for the counts and bounds.
 */
using System;
using NavGuideDaten;

namespace NavGuideDaten
{
    public class PnhFileHeaderStruct 
    {
        /// <summary>
        /// Version returns and stores this array reference itself, so edits made through either the
        /// caller's array or the returned one change the header.
        /// </summary>
        private char[] version;
        /// <summary>
        /// The counts are unsigned, so they range from 0 to 4294967295; nothing here checks them
        /// against the length of RecordStruct.
        /// </summary>
        private uint anzahlPunkte;
        private uint anzahlZonen;
        private int minX;
        private int minY;
        private int maxX;
        private int maxY;
        private ushort objectType;
        private ushort entityType;

        private NavigationDataStruct sessionData;
        private CoordSysDataStruct coordSysData;

        private DateTimeType timestampBegin;
        private DateTimeType timestampEnd;

        /// <summary>
        /// Data and RecordStruct likewise hand out the stored array references, not copies.
        /// </summary>
        private byte[] data;
        private IndexRecordStruct[] recordStruct;

        // Version number
        public char[] Version
        {
            get { return version; }
            set { version = value; }
        }

        // number of points
        public uint AnzahlPunkte
        {
            get { return anzahlPunkte; }
            set { anzahlPunkte = value; }
        }

        // number of zones
        public uint AnzahlZonen
        {
            get { return anzahlZonen; }
            set { anzahlZonen = value; }
        }
        
        // Bounding Box
        public int MinX
        {
            // The four bounds are stored as given; this class does not require MinX to be at most
            // MaxX or MinY to be at most MaxY.
            get { return minX; }
            set { minX = value; }
        }

        public int MinY
        {
            get { return minY; }
            set { minY = value; }
        }

        public int MaxX
        {
            get { return maxX; }
            set { maxX = value; }
        }

        public int MaxY
        {
            get { return maxY; }
            set { maxY = value; }
        }

        // Object Type
        public ushort ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }

        public ushort EntityType
        {
            get { return entityType; }
            set { entityType = value; }
        }

        // structure with navigation data
        public NavigationDataStruct SessionData
        {
            get { return sessionData; }
            set { sessionData = value; }
        }

        // structure with coordinate system data
        public CoordSysDataStruct CoordSysData
        {
            get { return coordSysData; }
            set { coordSysData = value; }
        }

        // Begin of Session
        public DateTimeType TimestampBegin
        {
            get { return timestampBegin; }
            set { timestampBegin = value; }
        }

        // End of Session
        public DateTimeType TimestampEnd
        {
            get { return timestampEnd; }
            set { timestampEnd = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }
       
        public IndexRecordStruct[] RecordStruct
        {
            get { return recordStruct; }
            set { recordStruct = value; }
        }
    }
}

/*
 * Holds one index record: a count, bounds given by MinX, MinY, MaxX and MaxY, a file offset, a
 * padding word, a quality value, a timestamp and a byte payload. Each property passes straight
 * through to its field with no checks, conversion or copying.
 */
namespace NavGuideDaten
{
    /// <summary>
    /// Although named Struct, this is a class, so assigning a record to another variable shares the
    /// same instance rather than copying it.
    /// </summary>
    public class IndexRecordStruct
    {
        uint anzahl;
        int minX;
        int minY;
        int maxX;
        int maxY;
        uint fileOffset;
        ushort padding;
        uint quality;
        DateTimeType timestamp;
        byte[] data;

        public uint Anzahl
        {
            get
            {
                return anzahl;
            }

            set
            {
                anzahl = value;
            }
        }

        /// <summary>
        /// Nothing keeps MinX &lt;= MaxX or MinY &lt;= MaxY; callers must keep the bounds in order
        /// themselves.
        /// </summary>
        public int MinX
        {
            get
            {
                return minX;
            }

            set
            {
                minX = value;
            }
        }

        public int MinY
        {
            get
            {
                return minY;
            }

            set
            {
                minY = value;
            }
        }

        public int MaxX
        {
            get
            {
                return maxX;
            }

            set
            {
                maxX = value;
            }
        }

        public int MaxY
        {
            get
            {
                return maxY;
            }

            set
            {
                maxY = value;
            }
        }

        public uint file_offset
        {
            get
            {
                return fileOffset;
            }

            set
            {
                fileOffset = value;
            }
        }

        public ushort pad
        {
            get
            {
                return padding;
            }

            set
            {
                padding = value;
            }
        }

        public uint Quality
        {
            get
            {
                return quality;
            }

            set
            {
                quality = value;
            }
        }

        public DateTimeType Timestamp
        {
            get
            {
                return timestamp;
            }

            set
            {
                timestamp = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself and the setter stores the caller's array
        /// without copying, so later changes on either side show in the record; null is accepted.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
    }
}

/*
 * Holds one keyed attribute value. The value type is fixed by which constructor is used: each
 * constructor stores the key, sets the matching DataType and fills the single value field for that
 * type. All other value fields keep their defaults. Callers read DataType first to know which
 * Value property is meaningful. Length and Decimal are free settable properties that no
 * constructor touches.
 */
namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Key and typed value of one attribute; DataType tells which value member is set.
    /// </summary>
    public class LGeoAttribute
    {
        private string m_Key;
        private LGeoDatatypeEnum m_DataType;
        /// <summary>
        /// Only the field that matches m_DataType is assigned; the others stay at their type
        /// defaults. For example, a string attribute reports ValueDouble 0 and ValueBool false.
        /// </summary>
        private string m_ValueString;
        private double m_ValueDouble;
        private int m_ValueInt32;
        private long m_ValueInt64;
        private bool m_ValueBool;
        private LGeoDateTime m_DateTime;

        public LGeoAttribute( string key, string value )
        {
            // The key is stored as given, with no null or empty check.
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoString;
            m_ValueString = value;
        }

        public LGeoAttribute( string key, double value )
        {
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoDouble;
            m_ValueDouble = value;
        }

        public LGeoAttribute( string key, int value )
        {
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoInt32;
            m_ValueInt32 = value;
        }

        public LGeoAttribute( string key, long value )
        {
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoInt64;
            m_ValueInt64 = value;
        }

        public LGeoAttribute( string key, bool value )
        {
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoBool;
            m_ValueBool = value;
        }

        public LGeoAttribute( string key, LGeoDateTime datetime )
        {
            m_Key = key;
            m_DataType = LGeoDatatypeEnum.lgeoDateTime;
            m_DateTime = datetime;
        }

        public string Key { get { return m_Key; } }

        public LGeoDatatypeEnum DataType { get { return m_DataType; } }

        /// <summary>
        /// Field length and decimal places of the source table, where it has them.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Like Length, this is never set by a constructor and stays 0 until a caller assigns it.
        /// </summary>
        public int Decimal { get; set; }

        public string ValueString { get { return m_ValueString; } }

        public double ValueDouble { get { return m_ValueDouble; } }

        public int ValueInt32 { get { return m_ValueInt32; } }

        public long ValueInt64 { get { return m_ValueInt64; } }

        public bool ValueBool { get { return m_ValueBool; } }

        public LGeoDateTime DateTime { get { return m_DateTime; } }
    }
}

using System;
using System.Data.SQLite;

namespace SQLite.UtilityClass
{
    /// <summary>
    ///   Stellt die Classe für der Datenbankverbindung bereit.
    /// </summary>
    public sealed class ConnectionClass
    {
        /// <summary>
        ///   Die Version von der Datenbankverbindung
        /// </summary>
        public byte Version
        {
            get
            {
                return m_Version;
            }
        }
        /// <summary>
        /// Read-only and fixed at 3; there is no setter.
        /// </summary>
        private byte m_Version = 3;

        /// <summary>
        ///   Soll die SQLite-Datenbank-Datei neu angelegt werden ?
        /// </summary>
        public bool New
        {
            get
            {
                return m_New;
            }
            set
            {
                m_New = value;
            }
        }
        private bool m_New = false;

        /// <summary>
        ///   Soll die SQLite-Datenbank-Datei gepackt werden ?
        /// </summary>
        public bool Compress
        {
            get
            {
                return m_Compress;
            }
            set
            {
                m_Compress = value;
            }
        }
        private bool m_Compress = false;

        /// <summary>
        ///   Die Version 3 soll Unicode UTF16 bei der Datenbank-Datei benutzten ?
        /// </summary>
        public bool UseUTF16Encoding
        {
            get
            {
                return m_UseUTF16Encoding;
            }
            set
            {
                m_UseUTF16Encoding = value;
            }
        }
        private bool m_UseUTF16Encoding = false;

        /// <summary>
        ///   Der Page Cache Size der Datenbank-Datei.
        /// </summary>
        public uint CacheSize
        {
            get
            {
                return m_CacheSize;
            }
            set
            {
                m_CacheSize = value;
            }
        }
        /// <summary>
        /// Default of 2000 pages; any uint is accepted without limits.
        /// </summary>
        private uint m_CacheSize = 2000;

        /// <summary>
        ///   Die Version 3 die Page Größe der Datenbank-Datei. 
        ///   Der Wert wird auf den Bereich von 512 bis 32768 begrenzt.
        /// </summary>
        public uint PageSize
        {
            get
            {
                return m_PageSize;
            }
            set
            {
                // Out-of-range values are clamped, not rejected: 100 becomes 512 and 65536 becomes
                // 32768. The check does not force a power of two, so 1000 stays 1000.
                m_PageSize = CheckValue(value, 512, 32768);
            }
        }
        /// <summary>
        /// The default 1024 lies inside the clamping range.
        /// </summary>
        private uint m_PageSize = 1024;

        /// <summary>
        ///   Gibt an wie die Synchronisation der Datenbank-Datei betrieben werden soll.
        /// </summary>
        public SynchronizationModes Synchronous
        {
            get
            {
                return m_Synchronous;
            }
            set
            {
                m_Synchronous = value;
            }
        }
        private SynchronizationModes m_Synchronous = SynchronizationModes.Normal;

        /// <summary>
        ///   Das Passwort, das für die Datenbank-Datei gilt.
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                // Surrounding spaces are removed, so " abc " is stored as "abc"; null throws a
                // NullReferenceException.
                m_Password = value.Trim();
            }
        }
        private string m_Password = string.Empty;

        /// <summary>
        ///   Gibt an ob die Datenbank-Datei im Lesemodus geöffnet werden soll.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                m_ReadOnly = value;
            }
        }
        private bool m_ReadOnly = false;

        /// <summary>
        ///   Standard Konstruktor
        /// </summary>
        public ConnectionClass()
        {
        }

        /// <summary>
        ///   Überprüft die Werte
        /// </summary>
        /// <param name="value"></param>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        private uint CheckValue(uint value, uint minValue, uint maxValue)
        {
            // Clamps value into [minValue, maxValue]; assumes minValue is not greater than
            // maxValue.
            if (value < minValue) value = minValue;
            if (value > maxValue) value = maxValue;
            return value;
        }
    }
}

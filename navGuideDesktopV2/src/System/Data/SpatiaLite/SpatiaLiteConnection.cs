using System.Data.SQLite;
using System.IO;

namespace System.Data.SpatiaLite
{
    /// <summary>
    /// SQLite-Verbindung mit geladener SpatiaLite-Erweiterung (mod_spatialite). Sie wird überall dort
    /// übergeben, wo eine SQLiteConnection erwartet wird.
    /// </summary>
    public sealed class SpatiaLiteConnection : IDisposable
    {
        /// <summary>
        /// Name der SpatiaLite-Erweiterung, wie SQLite sie lädt (Debian: libsqlite3-mod-spatialite)
        /// </summary>
        private const string SpatiaLiteExtension = "mod_spatialite";

        private SQLiteConnection m_Connection;

        public SpatiaLiteConnection(string connectionString)
        {
            m_Connection = new SQLiteConnection(connectionString);
        }

        public static implicit operator SQLiteConnection(SpatiaLiteConnection connection)
        {
            return connection.m_Connection;
        }

        /// <summary>
        /// Öffnet die Datenbank und lädt SpatiaLite
        /// </summary>
        public void Open()
        {
            Open(SpatiaLiteExtension);
        }

        /// <summary>
        /// Öffnet die Datenbank und lädt die angegebene SpatiaLite-Bibliothek. Eine Windows-DLL gibt es
        /// unter Linux nicht: dort steht (wie bei Monos dllmap) mod_spatialite für sie.
        /// </summary>
        public void Open(string extensionFile)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && extensionFile.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                extensionFile = SpatiaLiteExtension;
            m_Connection.Open();
            m_Connection.EnableExtensions(true);
            m_Connection.LoadExtension(extensionFile);
        }

        public void Close()
        {
            m_Connection.Close();
        }

        public void Dispose()
        {
            m_Connection.Dispose();
        }

        public string SpatiaLiteVersion
        {
            get { return ExecuteScalar("SELECT spatialite_version()"); }
        }

        public string PROJ4Version
        {
            get { return ExecuteScalar("SELECT proj4_version()"); }
        }

        public string GEOSVersion
        {
            get { return ExecuteScalar("SELECT geos_version()"); }
        }

        /// <summary>
        /// Legt die Geometrie-Metadaten an (spatial_ref_sys mit den WGS84-Systemen, geometry_columns ...);
        /// alle Geometrien des Speichers liegen in WGS84 (SRID 4326).
        /// </summary>
        public void InitSpatialMetaData()
        {
            ExecuteScalar("SELECT InitSpatialMetaData(1, 'WGS84')");
        }

        public SpatialDatabaseLayout CheckSpatialMetadata()
        {
            return (SpatialDatabaseLayout)Convert.ToInt32(ExecuteScalar("SELECT CheckSpatialMetaData()"));
        }

        /// <summary>
        /// Führt ein SQL-Skript zum Anlegen der Metadaten aus (z.B. init_spatialite-2.4.sql)
        /// </summary>
        public void ExecuteSpatialInitScript(string scriptFile)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(scriptFile), m_Connection))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private string ExecuteScalar(string sqlText)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sqlText, m_Connection))
            {
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }
    }
}

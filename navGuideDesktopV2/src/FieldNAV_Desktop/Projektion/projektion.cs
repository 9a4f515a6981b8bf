using System.Data;
using System.Data.SQLite;
using System.IO;

using navGuideDesktopV2.FolderClassHelper;

namespace FieldNAV_Desktop.Projektion
{
    /// <summary>
    /// Koordinatensysteme: die Datenbank mit den wählbaren Systemen (REFSYS_LANGNAMES) und ihren
    /// PROJ-Parametern (REFSYS). Sie wird beim ersten Zugriff aus projektion.sql angelegt.
    /// </summary>
    public static class projektion
    {
        private static readonly object m_Lock = new object();
        private static bool m_Created = false;

        /// <summary>
        /// Verbindung zur Koordinatensystem-Datenbank im lokalen Anwendungsdatenverzeichnis
        /// </summary>
        public static SQLiteConnectionStringBuilder GetConnectionString()
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = Path.Combine(Folder.LocalApplicationDataDirectory, "projektion.db3");
            lock (m_Lock)
            {
                if (!m_Created)
                {
                    CreateDatabase(builder);
                    m_Created = true;
                }
            }
            return builder;
        }

        /// <summary>
        /// PROJ-Parameter des Koordinatensystems, null wenn die SRID nicht bekannt ist
        /// </summary>
        public static string GetProjektionsParameter(string srid)
        {
            using (SQLiteConnection cnn = new SQLiteConnection(GetConnectionString().ToString()))
            {
                cnn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT PROJ4TEXT FROM REFSYS WHERE SRID = @SRID;", cnn))
                {
                    cmd.Parameters.Add("@SRID", DbType.Int32).Value = srid;
                    return (string)cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Legt die Datenbank neu aus der eingebetteten projektion.sql an
        /// </summary>
        private static void CreateDatabase(SQLiteConnectionStringBuilder builder)
        {
            if (File.Exists(builder.DataSource))
                File.Delete(builder.DataSource);

            string sqlText;
            using (StreamReader reader = new StreamReader(typeof(projektion).Assembly.GetManifestResourceStream("FieldNAV_Desktop.Projektion.projektion.sql")))
            {
                sqlText = reader.ReadToEnd();
            }

            using (SQLiteConnection cnn = new SQLiteConnection(builder.ToString()))
            {
                cnn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sqlText, cnn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}

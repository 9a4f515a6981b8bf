using Peltator.Api.Math;
using Peltator.Api.UI.InternalThread;
using NavGuideDaten;
using Peltator.Geo.GeoImport;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Management;
using System.Threading;

using log4net;

namespace navGuideDesktopV2.HelpClasses
{
    public static class GlobalMethods
    {
        private static ILog m_Logger = LogManager.GetLogger("GlobalMethods.cs");

        #region Zeitfunktionen

        /// <summary>
        /// Ermittelt den UTC Zeitstempel, Sekunden seit 1970
        /// </summary>
        /// <returns></returns>
        public static double GetUnixTimestampUtc()
        {
            // Returns seconds as a fractional value, with sub-second precision kept.
            return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Holt den UnixTimestamp der Lokalenzeit,
        /// Sekunden seit 1970
        /// </summary>
        /// <returns></returns>
        public static double GetUnixTimestamp()
        {
            return (DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;
        }

        #endregion Zeitfunktionen

        /// <summary>
        /// Setzt den Thread-Wert für nicht namespace abhängige Classen bei sonst App-thread
        /// Verantwortlich für das Sprachverhalten bei der Datumsanzeige innerhalb Navguide
        /// </summary>
        public static void SetUserdefinedCulture()
        {
            try
            {
                // Worker threads start with the system culture. This applies the chosen language
                // on the calling thread, and keeps the current one if LanguageUtil has not run
                // yet.
                Thread.CurrentThread.CurrentUICulture = LanguageHelpClasses.LanguageUtil.CurrentCultur ?? Thread.CurrentThread.CurrentUICulture;
                Application.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
            }
            catch (Exception ex)
            {
                m_Logger.Error("[SetUserdefinedCulture]: Fehler beim Festlegen der Sprache." +
                               Environment.NewLine + ex.Message, ex);
            }
        }

        /// <summary>
        /// Defragenmiert den letzten bekannten Index auf der letzen bekannten
        /// Festplatte
        /// </summary>
        /// <param name="parentForm">Form von der aus der Defrag ausgeführt wird</param>
        public static void RunDefrag(Form parentForm)
        {
            //Abfangen wenn eine andere Dialogbox offen ist
            if (USBInfo.m_IsFileDialogOpen || !USBInfo.IsLastSelectedDeviceConnected()) return;

            string iioPath = USBInfo.GetLastIIOFile();

            if (iioPath.Length == 0)
            {
                MessageBox.Show("Keine Daten vorhanden!", navGuideDesktopV2.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                var independentThread = new IndependentThread(parentForm, IndependentThread.DialogProperty.wait);
                independentThread.Start(() =>
                    {
                        // The culture has to be set inside the worker thread, because
                        // SetUserdefinedCulture affects only the thread it runs on.
                        SetUserdefinedCulture();
                        bool processSuccessful = navGuideDesktopFSIFReader.DefragFSIF(iioPath);
                    });
            }
        }

        /// <summary>
        /// Konvertiert einen UTF-8 codierten Text in einen ANSI codierten Text.
        /// Zeichen, die bei der UTF-8 zulässig sind und bei der ANSI-Zeichenkodierung nicht angezeigt
        /// werden können, werden in "?" umgewandelt.
        /// </summary>
        /// <param name="text">UTF-8 codierter Text</param>
        /// <returns>ANSI codierter Text</returns>
        public static string EncodedUTF8ToANSI(string text)
        {
            // This first encodes with Windows-1252, so characters outside that code page are
            // already '?' before Encoding.Convert runs.
            Encoding myAnsi = Encoding.GetEncoding(1252);
            byte[] bytes = myAnsi.GetBytes(text);
            byte[] results = Encoding.Convert(Encoding.UTF8, Encoding.Default, bytes);
            return Encoding.Default.GetString(results);
        }

        /// <summary>
        /// Konvertiert einen ANSI codierten Text in einen UTF-8 codierten Text.
        /// Zeichen, die bei der ANSI-Zeichenkodierung nicht angezeigt werden können,
        /// werden in "?" umgewandelt.
        /// </summary>
        /// <param name="text">ANSI codierter Text</param>
        /// <returns>UTF-8 codierter Text</returns>
        public static string EncodedANSIToUTF8(string text)
        {
            Encoding myAnsi = Encoding.GetEncoding(1252);
            byte[] bytes = Encoding.Default.GetBytes(text);
            byte[] results = Encoding.Convert(Encoding.Default, Encoding.UTF8, bytes);
            return myAnsi.GetString(results);
        }

        /// <summary>
        /// SharpMap Listenbereinigung
        /// </summary>
        /// <param name="smUtil">Referenz von SharpMap</param>
        /// <param name="picMap">Auf das PictureBox Image doll reagiert die SharpMap</param>
        public static void ClearDrawingBoard(ref SharpMapUtil smUtil, ref PictureBox picMap)
        {
            // The old SharpMapUtil and image are disposed before a new SharpMapUtil is built on
            // the same PictureBox. Both refs are replaced, so the caller gets the fresh instance.
            if (smUtil != null)
            {
                smUtil.Dispose();
                smUtil = null;
            }

            if (picMap.Image != null)
            {
                picMap.Image.Dispose();
                picMap.Image = null;
            }
            smUtil = new SharpMapUtil(picMap);
        }

        /// <summary>
        /// if the last point of the polygon is not the same as the first one, 
        /// then the polygon must be closed
        /// </summary>
        /// <param name="arrPoints">GepPoint array from polygon</param>
        /// <returns>true if polygon is correct defined</returns>
        public static bool ValidatePolygon(ref GeoPoint[] arrPoints)
        {
            // Fewer than 4 points are rejected without being changed. An open ring gets a copy of
            // its first point appended, so 4 points become 5.
            if (arrPoints.Length < 4) return false;

            if (arrPoints[0].X != arrPoints[arrPoints.Length - 1].X || arrPoints[0].Y != arrPoints[arrPoints.Length - 1].Y)
            {
                List<GeoPoint> TMPPoints = arrPoints.ToList();
                TMPPoints.Add(arrPoints.First());
                arrPoints = TMPPoints.ToArray();
            }

            return true;
        }
        
        /// <summary>
        /// Der Spatial Reference Identifier um die Datenbank auslesen zu können
        /// </summary>
        public static int GetSRID()
        {
            // Suche in der Datenbank nach dem CSys Projekten,
            // ansonsten wird die WGS84 (4326) zurückgegeben
            try
            {
                // The stored setting is compared as an SRID. If it is unknown, missing,
                // non-numeric, or the database fails, WGS84 (4326) is returned.
                string CoordinateSystem = (string)Properties.Settings.Default["CoordinateSystem"];

                using (var dbConnection = new SQLiteConnection(FieldNAV_Desktop.Projektion.projektion.GetConnectionString().ToString()))
                {
                    dbConnection.Open();

                    using (var dbCommand = new SQLiteCommand(dbConnection))
                    {
                        dbCommand.CommandText = "SELECT COUNT(*) FROM REFSYS_LANGNAMES WHERE SRID = @SRID;";
                        dbCommand.Parameters.Add("@SRID", DbType.Int32).Value = CoordinateSystem;

                        if (Convert.ToInt32(dbCommand.ExecuteScalar()) == 0)
                        {
                            return 4326;
                        }
                        return Convert.ToInt32(CoordinateSystem);
                    }
                }
            }
            catch
            {
                return 4326;
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using navGuideDesktopV2.HelpClasses;

namespace navGuideDesktopV2.FolderClassHelper
{
    /// <summary>
    /// Verzeichnisse der Anwendung: lokale Anwendungsdaten (Logdatei, Fenstergrößen) und der
    /// temporäre Arbeitsordner für ausgepackte Schlagdateien
    /// </summary>
    public static class Folder
    {
        /// <summary>
        /// Lokales Anwendungsdatenverzeichnis des Produkts, wird bei Bedarf angelegt
        /// </summary>
        public static string LocalApplicationDataDirectory
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Temporärer Arbeitsordner, wird bei Bedarf angelegt
        /// </summary>
        public static string GetTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), Application.ProductName);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Löscht den temporären Arbeitsordner mit seinem Inhalt
        /// </summary>
        public static void DeleteTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), Application.ProductName);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>
        /// Zeigt die Datei an: unter Windows markiert im Explorer, sonst mit dem Standardprogramm des
        /// Desktops (xdg-open aus Debians xdg-utils)
        /// </summary>
        public static void SelectFile(string file)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                NGDUtil.SelectFile(file);
            else
                Process.Start("xdg-open", string.Format("\"{0}\"", file));
        }
    }
}

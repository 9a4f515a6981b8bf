using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.IO;
using System.Windows.Forms;
using navGuideDesktopV2.Properties;

namespace navGuideDesktopV2.HelpClasses
{
    /// <summary>
    /// Klasse liest Datei vom USB-Stick, falls diese während der Laufzeit angesteckt wurde
    /// einmalig aus und zwischenspeichert, da diese Aktion sehr rechenintensiv ist.
    /// </summary>
    public static class USBInfo
    {
        /// <summary>
        /// Static state shared across the whole application; no locking, so it assumes use from the
        /// UI thread.
        /// </summary>
        private static FileInfo m_LastFile = null;
        private static string m_LastDeviceID = string.Empty;
        public static bool m_IsFileDialogOpen = false;

        public static void SetNGStoreFile(FileInfo file)
        {
            m_LastFile = file;
            if ((m_LastFile != null) && m_LastFile.Exists)
            {
                m_LastDeviceID = GetVolumeSerialNumber(GetDrive(file.FullName));
            }
            else
            {
                m_LastDeviceID = string.Empty;
            }
        }

        public static void SetNGStoreFile()
        {
            // ...nur noch Settings prüfen
            string stIIOFile = Settings.Default["IIOFile"] as String;
            // Only restores a remembered file that still exists; otherwise the cached state is
            // left unchanged.
            if (stIIOFile != null && stIIOFile.Length > 0 && File.Exists(stIIOFile))
            {
                SetNGStoreFile(new FileInfo(stIIOFile));
            }
        }

        /// <summary>
        /// True only if the cached .iio file still exists and its drive's serial matches the one
        /// recorded, so a different stick mounted under the same letter does not count.
        /// </summary>
        public static bool IsLastSelectedDeviceConnected()
        {
            // ... wenn gar nichts im Speicher vorgehalten wird 
            if (m_LastFile == null || 
                !m_LastFile.FullName.EndsWith(".iio", StringComparison.CurrentCultureIgnoreCase) ||
                !File.Exists(m_LastFile.FullName))
            {
                return false;
            }
            // ... oder keine passende Datei gespeichert wurde => gibt die letzte verwendete Datei keinen Sinn
            // ... wenn die IIO-Datei vorgehalten wird, dann auch immer den letzten verwendeten USB-Stick vorhalten (für den Vergleich)
            return string.Compare(m_LastDeviceID, GetVolumeSerialNumber(GetDrive(m_LastFile.FullName))) == 0;
        }

        public static string GetLastIIOFile()
        {
            return m_LastFile != null ? m_LastFile.FullName : string.Empty;
        }

        /// <summary>
        /// Laufwerk der Datei: der längste Laufwerksname, mit dem der Pfad beginnt
        /// ("E:" unter Windows, unter Mono der Einhängepunkt, z.B. "/media/stick").
        /// </summary>
        private static string GetDrive(string pathFile)
        {
            string drive = DriveInfo.GetDrives().Select(d => d.Name.TrimEnd('\\'))
                .Where(n => pathFile.StartsWith(n.TrimEnd('/') + Path.DirectorySeparatorChar)).OrderBy(n => n.Length).LastOrDefault();
            return drive ?? pathFile.Substring(0, 2);
        }

        private static string GetVolumeSerialNumber(string drive)
        {
            // Backslashes and quotes are escaped so the drive name cannot break the WQL string
            // literal.
            string escapedDrive = (drive ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            string wmiQuery = string.Format("SELECT * FROM WIN32_LogicalDisk WHERE Name='{0}'", escapedDrive);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiQuery);
            foreach (ManagementObject wmi in searcher.Get())
            {
                if (wmi.Properties != null)
                {
                    foreach (PropertyData p in wmi.Properties)
                    {
                        if (string.Compare(p.Name, "VolumeSerialNumber") == 0)
                        {
                            return Convert.ToString(p.Value);
                        }
                    }
                }
            }
            // Empty when no disk matches or the property is missing; comparing two empty serials
            // counts as a match.
            return string.Empty;
        }

        public static string GetNGStoreFromUSB()
        {
            /*
             *       ACHTUNG
             *       
             *       Die Datenbank mit ihren Tabellen MUSS im Verzeichnis ..\navigationguideV2\Data\nav1.iio 
             *       auf der SD-Karte, bzw. bei der Remote-Version auf dem USB-Stick liegen!!!
             */
            // ... wenn der zuletzt verwendete Datenträger noch angesteckt ist, dessen Datei nehmen
            if (IsLastSelectedDeviceConnected())
            {
                return GetLastIIOFile();
            }

            string[] namesWOpath = navGuideDesktopV2.Properties.Resources.NGSTORE_FILE.Split(new String[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            string pathFileName = string.Empty;
            DriveInfo[] driveInfo = DriveInfo.GetDrives();
            var struFile = new
            {
                files = new List<FileInfo>()
            };

            // ... erst alle Treffer auf den Wechseldatenträgern einsammeln
            // ... ausser Laufwerk A!!!
            foreach (var drive in driveInfo)
            {
                foreach (string name in namesWOpath)
                {
                    // Drive A: is skipped so a floppy drive is not probed.
                    // Mono meldet keinen Wechseldatenträger: die unter /media bzw. /run/media eingehängten Laufwerke zählen als solche
                    if ((drive.DriveType == DriveType.Removable || drive.Name.StartsWith("/media/") || drive.Name.StartsWith("/run/media/")) && drive.Name.CompareTo("A:\\") != 0)
                    {
                        string fullPathFileName = Path.Combine(drive.RootDirectory.ToString(), name);
                        if (File.Exists(fullPathFileName))
                        {
                            struFile.files.Add(new FileInfo(fullPathFileName));
                        }
                    }
                }
            }

            // ... wenn mindestend 1 Treffer im lokalen Dateisystem eingesammelt wurde
            if (struFile.files.Count > 0)
            {
                // ... prüfen ob doppelte gibt; falls ja Auswahl per Dateidialog
                if (!CheckTwiceFiles(struFile.files, ref pathFileName))
                {
                    // ... falls eine Datei schon eimal vorher verwendet wurde, dann aussuchen        
                    if (m_LastFile != null)
                    {
                        if (struFile.files.Any(v => v.FullName == m_LastFile.FullName))
                        {
                            pathFileName = m_LastFile.FullName;
                        }
                    }
                    // ... ansonsten wenn noch kein Pfad gesetzt wurde, 
                    // dann die zuletzt geänderte Datei in der Liste nehmen!
                    if (pathFileName == null || pathFileName.Length == 0)
                    {
                        // Newest file by write time wins; on a tie the first in drive order is
                        // used.
                        pathFileName = struFile.files.Where(v => v.LastWriteTime == struFile.files.Max(v2 => v2.LastWriteTime)).FirstOrDefault().FullName;
                    }
                }
            }

            if (pathFileName != null && pathFileName.Length > 0 && File.Exists(pathFileName))
            {
                m_LastFile = new FileInfo(pathFileName);
                m_LastDeviceID = GetVolumeSerialNumber(GetDrive(pathFileName));
            }

            // Saved to settings only if the file exists, so an empty result never overwrites the
            // remembered path.
            SaveIIOFilePath(pathFileName);

            return pathFileName != null ? pathFileName : string.Empty;
        }

        private static bool CheckTwiceFiles(List<FileInfo> files, ref string pathFileName)
        {
            // Only the first directory with more than one hit is offered; hits spread across
            // different drives are not treated as duplicates.
            var struFile = files.
                GroupBy(v => v.DirectoryName).
                Select(v => new { Key = v.Key, Count = v.Count() }).
                Where(v => v.Count > 1).FirstOrDefault();

            if (struFile == null) return false;

            return GetFileFromOFD(struFile.Key, ref pathFileName);
        }

        public static bool GetFileFromOFD(string initialDirectory, ref string iioFile)
        {
            // Public flag so other code can see that a modal dialog is open; it is reset on both
            // return paths.
            m_IsFileDialogOpen = true;

            OpenFileDialog ofd = new OpenFileDialog();

            ofd.CheckFileExists = true;
            ofd.CheckPathExists = true;
            ofd.DefaultExt = "iio";
            ofd.DereferenceLinks = true;
            ofd.InitialDirectory = initialDirectory;
            ofd.Filter = "NGStore " + MultiLang.ml.ml_string(73, "Datei") + " (*.iio)|*.iio";
            ofd.FilterIndex = 1;
            ofd.Multiselect = false;
            ofd.Title = MultiLang.ml.ml_string(126, "Datei auswählen");

            // The extension is checked again because the user can type a name that bypasses the
            // filter.
            if (ofd.ShowDialog() == DialogResult.OK && ofd.FileName.EndsWith(".iio", StringComparison.CurrentCultureIgnoreCase))
            {
                iioFile = ofd.FileName;
                m_IsFileDialogOpen = false;
                return true;
            }

            m_IsFileDialogOpen = false;
            return false;
        }

        private static void SaveIIOFilePath(string file)
        {
            if (file != null && file.Length > 0 && File.Exists(file))
            {
                Settings.Default["IIOFile"] = file;
                Settings.Default.Save();
            }
        }
    }
}

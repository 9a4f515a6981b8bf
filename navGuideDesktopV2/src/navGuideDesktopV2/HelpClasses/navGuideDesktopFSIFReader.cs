using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using log4net;

using Peltator.Api.Math;
using Peltator.Api.UI.InternalThread;

using Calromex.FSIF;


using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Struct;

namespace navGuideDesktopV2.HelpClasses
{
    /// <summary>
    /// Lesen und Schreiben in den FSIF-Dateien.
    /// </summary>
    internal sealed class navGuideDesktopFSIFReader
    {
        private static ILog m_Logger = LogManager.GetLogger("navGuideDesktopFSIFReader.cs");

        /// <summary>
        /// Liest alle Feldnamen aus dem FSIF und prüft auch die Version der FSIF.
        /// </summary>
        /// <param name="iioPathFile">Pfad und Datei welche gelesen werden soll.</param>
        /// <param name="fieldNames">Liste mit den Feldnamen die gefunden wurden.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="utf8">True wenn es UTF8 kodiert ist.</param>
        /// <returns>true -> es konnten alle Feldnamen ermittelt werden.</returns>
        internal static bool GetFieldsFromFSIF(string iioPathFile, out List<string> fieldNames, out NavGuideVersion version, out bool utf8)
        {
            fieldNames = new List<string>();

            version = NavGuideVersion.Unknown;
            utf8 = false;
            if (File.Exists(iioPathFile) == false)
                return false;
            if (iioPathFile.EndsWith(".iio") == false)
                return false;

            // The container is addressed by its path without the ".iio" suffix. The 4 characters
            // cut off are exactly ".iio", which the check above guarantees.
            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);
            // An existing lock is removed without asking before the container is opened for
            // writing. OpenFSIFFiles instead asks the user first.
            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            using(FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
            {
                string[] fileNames;
                fileSystem.Glob("*.*", out fileNames);
                // A container holding "~info.txt" is treated as Version2. Every other container is
                // treated as Version1.
                version = fileNames.Contains("~info.txt") ? NavGuideVersion.Version2 : NavGuideVersion.Version1;
                // Field names are stored encoded whenever the container is Version2 or carries the
                // marker file "ngstore_utf8.info". Only then are they converted back for display.
                utf8 = version == NavGuideVersion.Version2 || fileNames.Contains("ngstore_utf8.info");
                Regex regEx = new Regex(@"^.*\.pnr$|^.*\.pnh$|^.*\.gdb$", RegexOptions.IgnoreCase);
                // Only files ending in .pnr, .pnh or .gdb are kept, and they are sorted so the
                // field list comes out in name order.
                var files = fileNames.Where(f => regEx.Matches(f).Count > 0).OrderBy(f => f);
                foreach(string fileName in files)
                {
                    string ext = fileName.Substring(fileName.LastIndexOf('.'));
                    // .pnr files match the filter above but never add a field name. Only .pnh and
                    // .gdb files define a field.
                    if(String.Compare(ext, ".pnh", true)==0 ||
                        String.Compare(ext, ".gdb", true)==0)
                    {
                        string fName = CutFileName(fileName);
                        string fldName = utf8 ? GlobalMethods.EncodedUTF8ToANSI(fName) : fName;
                        // One field owns several files, such as the boundary, obstacles and
                        // headland files. This check keeps each field name in the list only once.
                        if(!fieldNames.Contains(fldName))
                        {
                            fieldNames.Add(fldName);
                        }
                    }
                }
                fileSystem.Close();
            }
            return true;
        }

        /// <summary>
        /// Liest die Dateiinhalte mit dem Suchmuster das uebergeben wird.
        /// </summary>
        /// <param name="iioPathFile">der pfad und Adressbuchdatei wo die Dateien gesucht werden sollen.</param>
        /// <param name="pattern">das suchmuster fuer die Dateien. Dei * steht fuer alle Dateien.</param>
        /// <returns>Gibt ein Array mit den gefundenen Dateinamen.</returns>
        internal static string[] OpenFSIFFiles(string iioPathFile, string pattern)
        {
            string[] files = new string[0];
            if (File.Exists(iioPathFile) == false)
                return files;
            if (iioPathFile.EndsWith(".iio") == false)
                return files;

            // A pattern made only of blanks falls back to all files. A null pattern throws here
            // instead.
            if (pattern.Trim().Length == 0)
                pattern = "*.*";

            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);
            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                // The user decides whether the lock is removed. If they refuse, an empty array is
                // returned, so the caller cannot tell that apart from an empty container.
                if (MessageBox.Show(MultiLang.ml.ml_string(120, "Das Dateisystem ist gesperrt.") +
                        MultiLang.ml.ml_string(121, "Sperrung aufheben?"), 
                        navGuideDesktopEx.Properties.Resources.MDI_Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    FSIFFilesystem.Unlock(fsifFile);
                }
                else
                {
                    return files;
                }
            }
            FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW);
            fileSystem.Glob(pattern, out files);
            fileSystem.Close();
            return files;
        }

        /// <summary>
        /// Feldnamen ohne Extension zurueckgeben.
        /// </summary>
        /// <param name="fileName">Dateiname von dem der Schlagnamen ermittelt werden soll.</param>
        /// <returns>Ausgabe Schlagname.</returns>
        private static string CutFileName(string fileName)
        {
            // Matches the first dot followed by an optional sub-part (bound, bound2, obstacles,
            // headland, headlandtramlines) and then pnh or gdb. Example: "Acker.bound.pnh" gives
            // "Acker".
            Regex regEx = new Regex(@"\.{1}(bound\.|bound2\.|obstacles\.|headland\.|headlandtramlines\.)?(pnh|gdb)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string extension = regEx.Match(fileName).Value;
            // When nothing matches, the match is empty and the full file name is returned
            // unchanged.
            return fileName.Substring(0, fileName.Length - extension.Length);
        }

        /// <summary>
        /// Kopiert eine Datei in das Dateisystem.
        /// </summary>
        /// <param name="destinationFile">Zieldatei im Dateisystem.</param>
        /// <param name="sourcePathFile">Datei, welche kopiert werden soll.</param>
        /// <param name="iioPathFile">Dateisystem in dem abgelegt werden soll.</param>
        /// <returns>true - kopieren war erfolgreich.</returns>
        internal static bool CopyFileToFSIF(string destinationFile, string sourcePathFile, string iioPathFile)
        {
            string[] fileNames = new string[0];
            if (File.Exists(iioPathFile) == false)
                return false;

            if (iioPathFile.EndsWith(".iio") == false)
                return false;

            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            // Copy errors are logged and reported as false. In that case Close is skipped, and
            // only Dispose at the end of the using block closes the container.
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
            {
                try
                {
                    fileSystem.CopyFromHost(sourcePathFile, destinationFile);
                }
                catch (System.Exception e) {
                    m_Logger.Error("CopyFileToFSIF:" + Environment.NewLine + e.Message, e);
                    return false;
                }
                fileSystem.Close();
            }
            return true;
        }

        /// <summary>
        /// Kopiert eine Datei aus dem FSIF heraus.
        /// </summary>
        /// <param name="source">Datei, welche kopiert werden soll.</param>
        /// <param name="destination">Zielpfad in welche abgelegt werden soll.</param>
        /// <param name="iioPathFile">Dateisystem aus dem kopiert werden soll.</param>
        /// <returns>true - kopieren war erfolgreich.</returns>
        internal static bool CopyFileFromFSIF(string source, string destination, string iioPathFile)
        {
            string[] fileNames = new string[0];

            if (File.Exists(iioPathFile) == false)
                return false;

            if (iioPathFile.EndsWith(".iio") == false)
                return false;

            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
            {
                try
                {
                    fileSystem.CopyToHost(source, destination);
                }
                catch(Exception e){
                    // Unlike the copy into the container, a failure here is written only to the
                    // console and not to the log.
                    Console.WriteLine(e.Message);
                    return false;
                }
                fileSystem.Close();
            }
            return true;
        }

        /// <summary>
        /// Liest aus dem FSIF den angegebenen Inhalt und gibt diesen als Bytearray zurueck.
        /// </summary>
        /// <param name="iioPathFile">Dateipfad welche gelesen werden soll.</param>
        /// <param name="file">suchmuster nach welchen der Inhalt gelesen wird.</param>
        /// <param name="content">Ausgabe wird als Bytestream zurueckgegeben.</param>
        /// <returns>true - Daten wurden gelesen.</returns>
        internal static bool GetFileContent(string iioPathFile, string file,out byte[] content)
        {
            content = new byte[0];

            if (File.Exists(iioPathFile) == false)
                return false;

            if (iioPathFile.EndsWith(".iio") == false)
                return false;

            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
            {
                try
                {
                    string[] fileNames = new string[0];
                    fileSystem.Glob(file, out fileNames);
	                // The content is read only when the pattern matches exactly one file. Zero or
	                // several matches return false and leave the content empty.
	                if (fileNames.Count() != 1)
	                {
	                    return false;
	                }
	                FSIFFileStream fileStream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDONLY);
                    using(BinaryReader reader = new BinaryReader(fileStream))
                    {
                        // The whole stream is read in one go. The length is cast to int, so a file
                        // larger than int.MaxValue bytes cannot be held this way.
                        content = reader.ReadBytes((int)reader.BaseStream.Length);
                        reader.Close();
                    }
                    return true;
                }
                catch (Exception e) {
                    m_Logger.Error(e.Message,e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Turns a fixed-size char buffer into a string. Every NUL character is removed, including
        /// those in the middle, not just the trailing padding. A null array gives an empty string.
        /// </summary>
        public static string CharArrayToString(char[] charArray) {
            if (charArray==null)
                return String.Empty;
            string val = new string(charArray);
            val = val.Replace("\0", String.Empty);
            return val;
        }

        /// <summary>
        /// Kopiert die Punkten in den Zielpuffer.
        /// </summary>
        /// <param name="destBuffer">Zielpuffer wo die Punkten hinkopiert werden.</param>
        /// <param name="points">zu kopierende Punkte.</param>
        /// <param name="numPoints">Anzahl zu kopierende Punkte.</param>
        public static void CopyGeoPointToBuffer(ref byte[] destBuffer, GeoPoint[] points,int numPoints)
        {
            // Each point takes 16 bytes: X as 8 bytes, then Y as 8 bytes, in the byte order
            // BitConverter uses on this machine. The buffer must hold at least numPoints * 16
            // bytes, and points must have at least numPoints entries, or an exception is thrown.
            int offset = 0;
            for (int ind = 0; (ind < numPoints); ind++) {
                BitConverter.GetBytes(points[ind].X).CopyTo(destBuffer, offset);
                offset += 8;
                BitConverter.GetBytes(points[ind].Y).CopyTo(destBuffer, offset);
                offset += 8;
            }
        }

        /// <summary>
        /// Zaehlt die Groesse aller Dateien im Dateisystem.
        /// Gleicht die neue Groesse an das Dateisystemverhalten an
        /// und vergleicht sie mit der Datei Groesse auf der Festplatte.
        /// Gibt die Faktor zurueck auf wieviel Prozent das FSIF
        /// Dateisystem ausgenutzt ist.
        /// Gibt -1 wenn es ein Fehler gibt auf den Festplatte.
        /// </summary>
        /// <param name="iioPathFile">Dateisystem vom einem Schlag.</param>
        /// <returns>double &gt;= 0 - faktor wie viel Prozent es aussspruetzt.
        /// -1 - Fehler beim Berechnnen.</returns>
        internal static double FragmentationDegree(string iioPathFile)
        {
            string[] fileNames = new string[0];
            double sumFileSize = 0;

            if (File.Exists(iioPathFile) == false)
                return -1;

            if (iioPathFile.EndsWith(".iio") == false)
                return -1;

            string fsifFile = iioPathFile.Substring(0, iioPathFile.Length - 4);

            // Unlike the other methods, a locked container is not unlocked here. The measurement
            // is left out and -1 is returned.
            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                return -1;
            }

            // This instance is not in a using block, so an exception from Glob or FileGetSize
            // leaves it open without calling Close.
            FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW);
            fileSystem.Glob("*.*", out fileNames);
            foreach (string fileName in fileNames)
            {
                sumFileSize += fileSystem.FileGetSize(fileName);
            }
            fileSystem.Close();

            string fileOnDisk = fsifFile + ".data";
            FileInfo fileInfoOnDisk = null;
            if (File.Exists(fileOnDisk))
                fileInfoOnDisk = new FileInfo(fileOnDisk);
            else
                return -1;
            // The sizes are written to the console only when the ".data" length differs from the
            // value held in GlobaleVariable.InternalCacheB. This keeps repeated calls on an
            // unchanged container from writing the same line again.
            if (GlobaleVariable.InternalCacheB != fileInfoOnDisk.Length) 
            {
                GlobaleVariable.InternalCacheB = fileInfoOnDisk.Length;
                Console.WriteLine("Summe Dateien: {0}  ...  FSIF-Größe: {1}", sumFileSize, fileInfoOnDisk.Length);
            }
            // The rounded sum is divided by the real length of the ".data" file on disk and scaled
            // to percent. Example: 196608 rounded against a 393216-byte ".data" file gives 50. A
            // ".data" file of length 0 gives a division by zero in double arithmetic, so the
            // result is infinity or NaN instead of -1.
            return (TransformToRegularFileSize(sumFileSize) * 100.0) / fileInfoOnDisk.Length;
        }

        /// <summary>
        /// Xchange Dateisystem berechnet die Dateigrößen generell ab einer Blockgröße von 65536 Bytes.
        /// Die Summe wird auf volle Blöcke aufgerundet.
        /// 
        /// Ist der Restplatz im letzten Block kleiner als 1024 Bytes, wird ein weiterer Block von 65536 Bytes aufaddiert.
        /// </summary>
        /// <param name="sumFileSize">Größe der Summe aller Dateien.</param>
        /// <returns>Gibt die Größe der Dateien zurück wie sie auf die Festplatte abgelegt wird.</returns>
        private static double TransformToRegularFileSize(double sumFileSize)
        {
            // Rounds the summed file size up to whole 65536-byte blocks. Example: 100000 bytes
            // fills two blocks, so the result is 131072. A sum of 0 stays 0, and the check below
            // then adds one block.
            double sizeOnDisk = Math.Ceiling((sumFileSize / 65536)) * 65536;
            // When less than 1024 bytes are left free in the last block, one more block is
            // counted. Example: 130500 bytes rounds up to 131072, only 572 bytes are left, so the
            // result is 196608. An exact multiple such as 131072 also gets one more block, because
            // 131072 - 1024 is below the sum.
            if (sizeOnDisk - 1024 < sumFileSize)
	            sizeOnDisk += 65536;
            return sizeOnDisk;
        }

        /// <summary>
        /// defragmentieren des Dateisystems.
        /// </summary>
        /// <param name="iioPathFile">Dateisystem welches zu defragmentieren ist.</param>
        /// <returns>true - defragmentieren erfolgreich</returns>
        internal static bool DefragFSIF(string iioPathFile) 
        {

            // The temporary folder name is built from the tick count in upper-case hex, so that
            // two runs started at different times do not share a folder.
            string tmpFolder = Path.Combine(Path.GetTempPath(), "TMPFSIF" + String.Format("{0:x}", Environment.TickCount).ToUpper());
            string tmpPathFSIF = Path.Combine(tmpFolder, @"fsif");
            string fsifPath = Directory.GetParent(iioPathFile).FullName;
            // Only the file name without its extension is kept. It is the base name shared by the
            // container's .iio, .data and .stat files on disk.
            string fsifFile = Path.GetFileName(iioPathFile);
            fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

            if (File.Exists(iioPathFile) == false)
                return false;

            if (iioPathFile.EndsWith(".iio") == false)
                return false;

            // Compaction works in two steps. First every file is copied into a fresh container in
            // the temp folder. Only after that succeeds are the old container files replaced. If
            // the first step fails, the original stays untouched.
            if (!CreateTemporaryFolderAndFsif(fsifPath, tmpPathFSIF, fsifFile)) 
            {
                DeleteTemporaryFolder(tmpFolder);
                return false;
            }
            // If deleting succeeds but copying back fails, the original container files are
            // already gone, so the copy in the temp folder is kept and its location is logged.
            if (!DeleteAndCopyNewFiles(fsifPath, tmpPathFSIF, fsifFile)) 
            {
                m_Logger.Error("DefragFSIF: " + tmpPathFSIF);
                return false;
            }
            DeleteTemporaryFolder(tmpFolder);
            return true;            
        }

        /// <summary>
        /// Loescht die Dateien des alten fsif und kopiert aus dem temporaeren fsif die neuen fsif Dateien.
        /// </summary>
        /// <param name="fsifPath">fsif Pfad.</param>
        /// <param name="tmpPathFSIF">temporaere fsif Path. In diesem liegt die Datei.</param>
        /// <param name="fsifFile">fsif Datei.</param>
        /// <returns>true - kopieren erfogreich.</returns>
        private static bool DeleteAndCopyNewFiles(string fsifPath, string tmpPathFSIF, string fsifFile)
        {
            // Matches the base name followed by a dot and an extension of 3 or 4 characters, so
            // .iio, .data and .stat all count. The base name is matched literally, and the match
            // covers the whole file name, so other containers' files are left alone.
            Regex regEx = new Regex("^" + Regex.Escape(fsifFile) + @"\..{3,4}$", RegexOptions.IgnoreCase);
            var files = Directory.GetFiles(fsifPath).Where(f => regEx.Matches(Path.GetFileName(f)).Count > 0);
            try
            {
                // Stops at the first file that cannot be deleted and returns false, even when some
                // files are already gone.
                foreach (string fileName in files)
                {
                    File.Delete(fileName);
                }
            }
            catch { return false; }
            return CopyFilesFromDirectory(tmpPathFSIF, fsifPath);
        }

        /// <summary>
        /// kopiert alle fsif relevanten Dateien in den uebergebenden Pfad.
        /// </summary>
        /// <param name="sourceFolder">Dateien zum kopieren.</param>
        /// <param name="destFolder">zielpfad wo die Dateien hin sollen.</param>
        /// <returns>true - fehlerfrei.</returns>
        private static bool CopyFilesFromDirectory(string sourceFolder, string destFolder)
        {
            string[] files = Directory.GetFiles(sourceFolder);

            // Only the container's own files are copied back. Anything else in the temp folder is
            // ignored.
            string[] extension = new string[] { ".data", ".iio", ".stat" };
            try
            {
                foreach (string fileName in files)
                {
                    // A file name without a dot gives index -1, and Substring(-1) throws. That
                    // exception is caught below and returns false.
                    if (extension.Contains(fileName.Substring(fileName.LastIndexOf('.'))))
                    {
                        string name = Path.GetFileName(fileName);

                        File.Copy(fileName, Path.Combine(destFolder, name), true);
                    }
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// loescht den temporaeren Temp Ordner.
        /// </summary>
        /// <param name="tmpPath">Pfad zu dem Temp Ordner.</param>
        private static void DeleteTemporaryFolder(string tmpPath) {
            try 
            {
                // Cleanup errors are swallowed, so a leftover temp folder never turns a successful
                // compaction into a failure.
                if(Directory.Exists(tmpPath))
                Directory.Delete(tmpPath, true);
            }
            catch { }
        }

        /// <summary>
        /// kopiert alle Dateien in einen tmp Ordner und schreibt die Daten in die fsif rein.
        /// </summary>
        /// <param name="fsifPath">pfad zum defragmentieren. wird die schlag.iio gezogen.</param>
        /// <param name="tmpPathFSIF">pfad fuer die tmp-Datei.</param>
        /// <param name="fsifName">Dateiname welches man defragmentierne will.</param>
        /// <returns>true - alles erfolgreich</returns>
        private static bool CreateTemporaryFolderAndFsif(string fsifPath, string tmpPathFSIF, string fsifName) 
        {
            try
            {
                Directory.CreateDirectory(tmpPathFSIF);

                string oldFSIFPath = Path.Combine(fsifPath, fsifName);
                FSIFFilesystem oldFileSystem = new FSIFFilesystem(oldFSIFPath, FSIFFilesystem.StartFlags.FS_RW);

                string tmpFSIFPath = Path.Combine(tmpPathFSIF, fsifName);
                // The new container is created with the CurrentFSIF of the old one, so it takes on
                // the same container settings.
                FSIFFilesystem newFileSystem = new FSIFFilesystem(tmpFSIFPath, FSIFFilesystem.StartFlags.FS_RW, oldFileSystem.CurrentFSIF);
                newFileSystem.FileCreate(tmpFSIFPath);

                string[] fileNames = new string[0];
                oldFileSystem.Glob("*.*", out fileNames);
                foreach (string fileName in fileNames)
                {
                    // Files are written one after another into the fresh container, so their data
                    // ends up stored without the gaps left by earlier deletes.
                    CopyFileFromFSIFtoFSIF(oldFileSystem, newFileSystem, fileName);
                }

                // Both containers must be closed before their files on disk are deleted or copied
                // in the next step. If an exception happens earlier, they are not closed here.
                oldFileSystem.Close();
                oldFileSystem.Dispose();
                newFileSystem.Close();
                newFileSystem.Dispose();

            }
            catch(Exception e) 
            { 
                m_Logger.Error(e.Message);
                return false; 
            }
            return true;
        }

        /// <summary>
        /// kopiert eine Datei und deren Inhalt von einem fsif in eine andere fsif.
        /// </summary>
        /// <param name="oldFileSystem">Dateisystem aus welcher die Datei kommt.</param>
        /// <param name="newFileSystem">Dateisystem wo die Datei hin kommt.</param>
        /// <param name="fileName">Dateiname welche kopiert werden soll.</param>
        private static void CopyFileFromFSIFtoFSIF(FSIFFilesystem oldFileSystem, FSIFFilesystem newFileSystem, string fileName)
        {
            FSIFFileStream reader = new FSIFFileStream(oldFileSystem, fileName, FSIFFileStream.OpenFlags.O_RDONLY);
            FSIFFileStream writer = new FSIFFileStream(newFileSystem, fileName, FSIFFileStream.OpenFlags.O_WRONLY | FSIFFileStream.OpenFlags.O_CREAT);
            byte[] buffer;
            // The whole file is read into memory before the target is written. The encoding given
            // only matters for text methods and does not affect ReadBytes or Write(byte[]).
            using (BinaryReader binReader = new BinaryReader(reader, Encoding.GetEncoding("UTF-8"))) {
                buffer = binReader.ReadBytes((int)binReader.BaseStream.Length);
            }
            reader.Close();
            reader.Dispose();
            using (BinaryWriter binWriter = new BinaryWriter(writer, Encoding.GetEncoding("UTF-8"))) {
                binWriter.Write(buffer);
            }
            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Prueft ob die Datei vorhanden ist.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="fileName">Dateiname wo geprueft werden soll ob die Datei vorhanden ist.</param>
        /// <returns>true - wenn die Datei vorhanden ist.</returns>
        public static bool ExistFile(string fsifFile, string fileName)
        {
            if (File.Exists(fsifFile) == false)
                return false;

            if (fsifFile.EndsWith(".iio") == false)
                return false;

            // Cuts off everything from the last dot, which here is always ".iio".
            fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            bool result = false;
            // Opened read-only, because the check writes nothing.
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_READ))
            {
                result = fileSystem.FileExists(fileName);
                fileSystem.Close();
            }
            return result;
        }

        /// <summary>
        /// Loescht alle Dateien im Dateisystem welche der suchnmuster uebereinstimmt.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="fileName">Schlagname wo geloescht werden soll.</param>
        /// <param name="pattern">Suchmuster fuer loeschen der Dateien.</param>
        public static void DeleteFile(string fsifFile, string fileName, string pattern)
        {
            if (File.Exists(fsifFile) == false)
                return;

            if (fsifFile.EndsWith(".iio") == false)
                return;

            fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
            {
                // The pattern is appended directly to the field name. Example: "Acker" with ".*"
                // deletes every file of that field.
                fileName += pattern;
                string[] fileNames;
                fileSystem.Glob(fileName, out fileNames);
                foreach (string file in fileNames)
                {
                    fileSystem.FileDelete(file);
                }
                fileSystem.Close();
            }
        }

        /// <summary>
        /// Loescht Dateien des Schlages. Wird in der Funktion zum Umbenenen verwendet.
        /// </summary>
        /// <param name="fileSystem">Dateisystem des Schlages.</param>
        /// <param name="fileName">Dateiname der entsprechdenden Datei.</param>
        /// <param name="pattern">Suchmuster der Dateien.</param>
        private static void DeleteFiles(FSIFFilesystem fileSystem, string fileName, string pattern)
        {
            fileName += pattern;
            string[] fileNames;
            fileSystem.Glob(fileName, out fileNames);
            foreach (string file in fileNames)
            {
                fileSystem.FileDelete(file);
            }
        }

        /// <summary>
        /// Versuch einen Schlag zum öffnen. Informationen zu einem Schlag werden zurueckgegeben.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="fieldName">Schlagname der geöffnet werden soll.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <returns>FieldInfo - Informationen des Schlages.</returns>
        internal static FieldInfo GetFieldInfo(string fsifFile, string fieldName, NavGuideVersion version)
        {
            try
            {
                // An empty or null field name is rejected before any version-specific code runs.
                if (fieldName == null || fieldName.Length == 0)
                {
                    return null;
                }
                // The work is handed to the version-specific implementation.
                // NavGuideVersion.Unknown, or any other value, gives null.
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.GetFieldInfo(fsifFile, fieldName);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.GetFieldInfo(fsifFile, fieldName);
                }
                return null;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Informationen über einen Schlag ermitteln." + Environment.NewLine + e.Message, e);
                // After an error the calling thread is blocked for 300000 ms, which is five
                // minutes, before null is returned.
                System.Threading.Thread.Sleep(300000);
                return null;
            }
        }

        /// <summary>
        /// Legt ein neues Schlag an.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="fieldName">Schlagname der geöffnet werden soll.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <returns>bool - true - wenn Schlag angelegt wird</returns>
        internal static bool CreateField(string fsifFile, string fieldName, NavGuideVersion version)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1) {
                    return NavGuideV1.CreateField(fsifFile, fieldName);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.CreateField(fsifFile, fieldName);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Anlegen eines neuen Schlages." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Exportiert FFS Schlag in ein Anderes Format.
        /// </summary>
        /// <param name="parent">Parent-Form fuer die Statuszeilenanzeige.</param>
        /// <param name="fieldInfo">Informationen zu einem Schlag welche Dateien und Objekten man exportieren will.</param>
        internal static void ExportFieldInfo(Form parent, FieldInfo fieldInfo)
        {
            FormExport frm = new FormExport();
            frm.NavGuideObjects = fieldInfo.AvailableFieldInfo;
            frm.HasGpsRefPoint = (fieldInfo.GpsCalibRefPoint != null);
            if (frm.ShowDialog(parent) == DialogResult.OK)
            {
                if (frm.ExportObjects != null && frm.ExportObjects.Count > 0)
                {
                    // The export runs in a worker thread with a progress bar. The completion
                    // message below is shown once Start returns.
                    IndependentThread independentThread = new IndependentThread(parent, IndependentThread.DialogProperty.Bar);
                    independentThread.Start(() =>
                    {
                        // The worker thread does not take over the UI thread's culture, so the
                        // user-defined culture is set again before number formatting takes place.
                        GlobalMethods.SetUserdefinedCulture();
                        ExportFieldObjects.ExportData(fieldInfo, frm.ExportObjects);
                    });

                    MessageBox.Show(MultiLang.ml.ml_string(122, "Export abgeschlossen!"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    NGDUtil.SelectFolder(frm.DestinationFolder);
                }
            }
        }

        /// <summary>
        /// Benennt ein Schlag um.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="oldFieldName">alter Schlagname.</param>
        /// <param name="newFieldName">Neuer Schlagname.</param>
        internal static bool RenameField(string fsifFile, string oldFieldName, string newFieldName)
        {
            string iioPathFile = fsifFile;
            try
            {
                if (File.Exists(fsifFile) == false)
                    return false;

                if (fsifFile.EndsWith(".iio") == false)
                    return false;

                fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

                if (FSIFFilesystem.IsLocked(fsifFile))
                {
                    FSIFFilesystem.Unlock(fsifFile);
                }

                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
                {
                    string[] fileNames;
                    // Every file of the old field matches "oldName.*". The new name is formed by
                    // swapping only the leading field name, so sub-parts such as ".bound.pnh" are
                    // kept.
                    string pattern = ".*";
                    string fName = oldFieldName + pattern;

                    // The glob pattern is the old name taken as it is. Wildcard characters in a
                    // field name would match other fields too.
                    fileSystem.Glob(fName, out fileNames);
                    foreach (string file in fileNames)
                    {
                        string newFileName = newFieldName + file.Substring(oldFieldName.Length);
                        // All new files are written before any old file is deleted, so a failure
                        // partway through leaves the old field complete.
                        CopyDataFromOldFileInNewFile(fileSystem, file, newFileName);
                    }
                    // The old files are removed only after every copy succeeded.
                    DeleteFiles(fileSystem, oldFieldName, pattern);
                    fileSystem.Close();
                }
            }
            catch (System.Exception e)
            {
                // if an exception occured delete the new created and filled files,
                // so the old file is restored
                navGuideDesktopFSIFReader.DeleteFile(iioPathFile, newFieldName, ".*");
                m_Logger.Error("Fehler beim umbenennen eines Schlages." + Environment.NewLine + e.Message, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dateiinhalt wird aus der alten Datei in die neue Datei geschrieben.
        /// </summary>
        /// <param name="filesystem">Dateisystem wo die Datei vorhanden ist.</param>
        /// <param name="oldFile">Zu kopierende Datei.</param>
        /// <param name="newFile">Zielpfad der Datei.</param>
        private static void CopyDataFromOldFileInNewFile(FSIFFilesystem filesystem, string oldFile, string newFile)
        {
            // The source is read completely before the target is opened. The target is opened with
            // create and write-only flags, and it may live in the same container as the source.
            byte[] content;
            //Read data from old file
            using (FSIFFileStream fileStream = new FSIFFileStream(filesystem, oldFile, FSIFFileStream.OpenFlags.O_RDONLY))
            {
                using (BinaryReader reader = new BinaryReader(fileStream, Encoding.GetEncoding("UTF-8")))
                {
                    content = reader.ReadBytes((int)reader.BaseStream.Length);
                }
                fileStream.Close();
                fileStream.Dispose();
            }
            //write to new file
            using (FSIFFileStream fileStream = new FSIFFileStream(filesystem, newFile, FSIFFileStream.OpenFlags.O_WRONLY | FSIFFileStream.OpenFlags.O_CREAT))
            {
                using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                {
                    writer.Write(content);
                }
                fileStream.Close();
                fileStream.Dispose();
            }
        }

        /// <summary>
        /// Loescht ein Abschnitt der Feldinformationen.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="fieldName">Schlagname der geöffnet werden soll.</param>
        /// <param name="section">Abchschnitt welches geloescht werden soll.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <returns>bool - true wenn loeschen war erfolgreich.</returns>
        internal static bool DeleteFieldSection(string fsifFile, string fieldName, NavGuideObjectTypes section, NavGuideVersion version)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.DeleteFieldSection(fsifFile, fieldName, section);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.DeleteFieldSection(fsifFile, fieldName, section);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Informationen über einen Schlag ermitteln." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Kopiert die Arbeitskarte ins Dateisystem um.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="file">Der Pfad zur gez. Datei.</param>
        /// <param name="appMapType">Art wie er es liest.</param>
        /// <param name="errMessage">Hier drin wird ein Fehler gemeldet wenn was schiefgeht.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportApplicationMap(string fsifFile, NavGuideVersion version, string fieldName, string file, ApplicationMapType appMapType, out string errMessage)
        {
            errMessage = null;
            try
            {
                // Imports that read from a file also reject an empty path before they reach the
                // version-specific code.
                if (fieldName == null || fieldName.Length == 0 || file == null || file.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportApplicationMap(fsifFile, fieldName, file, appMapType);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportApplicationMap(fsifFile, fieldName, file, appMapType);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Applikationskarte importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Hindernisse ins Dateisystem legen.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="file">Der Pfad zur gez. Datei.</param>
        /// <param name="errMessage">Hier drin wird ein Fehler gemeldet wenn was schiefgeht.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportObstacle(string fsifFile, NavGuideVersion version, string fieldName, string file, out string errMessage)
        {
            errMessage = null;
            try
            {
                if (fieldName == null || fieldName.Length == 0 || file == null || file.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportObstacle(fsifFile, fieldName, file);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportObstacle(fsifFile, fieldName, file);
                }
                return false;
            }
            catch (System.Exception e)
            {
                // This import returns the exception text through errMessage. ImportApplicationMap
                // only logs it and leaves errMessage null.
                errMessage = e.Message;
                m_Logger.Error("Hinternisse importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Feldgrenzen ins Dateisystem legen.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="file">Der Pfad zur gez. Datei.</param>
        /// <param name="errMessage">Hier drin wird ein Fehler gemeldet wenn was schiefgeht.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportBoundary(string fsifFile, NavGuideVersion version, string fieldName, string file, out string errMessage)
        {
            errMessage = null;
            try
            {
                if (fieldName == null || fieldName.Length == 0 || file == null || file.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportBoundary(fsifFile, fieldName, file);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportBoundary(fsifFile, fieldName, file);
                }
                return false;
            }
            catch (System.Exception e)
            {
                errMessage = e.Message;
                m_Logger.Error("Feldgrenze importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Feldgrenzen ins Dateisystem legen.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="srid">Koordinatsystem.</param>
        /// <param name="points">Punkte der Feldgrenze.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportBoundaryManual(string fsifFile, NavGuideVersion version, string fieldName, string srid, List<GeoPoint> points)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportBoundaryManual(fsifFile, fieldName, srid, points);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportBoundaryManual(fsifFile, fieldName, srid, points);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Feldgrenze importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Ablinie ins Dateisystem legen
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="geoPointA">Punkt A.</param>
        /// <param name="geoPointB">Punkt B.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportContourABLine(string fsifFile, NavGuideVersion version, string fieldName, GeoPoint geoPointA, GeoPoint geoPointB)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportContourABLine(fsifFile, fieldName, geoPointA, geoPointB);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportContourABLine(fsifFile, fieldName, geoPointA, geoPointB);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("AB Linie importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// A+Winkel ins Dateisystem legen
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="geoPoint">Punkt A.</param>
        /// <param name="angularDegree">Winkel von Nord im uhrzeiger sinn.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportContourAplusAngle(string fsifFile, NavGuideVersion version, string fieldName, GeoPoint geoPoint, double angularDegree)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportContourAplusAngle(fsifFile, fieldName, geoPoint, angularDegree);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportContourAplusAngle(fsifFile, fieldName, geoPoint, angularDegree);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("A+Winkel importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Kontur ins Dateisystem legen.
        /// </summary>
        /// <param name="fsifFile">schlag.iio wo alles drin gespeichert wird.</param>
        /// <param name="version">Version des navGuide.</param>
        /// <param name="fieldName">Schlagname wo geprueft werden soll ob der Schlag vorhanden ist.</param>
        /// <param name="file">Der Pfad zur gez. Datei.</param>
        /// <param name="navGuideContour">Kontureinstellungen für Autopilot.</param>
        /// <returns>bool - true wenn es fehlerfrei ist.</returns>
        internal static bool ImportContour(string fsifFile, NavGuideVersion version, string fieldName, string file, Enums.NavGuideContour navGuideContour)
        {
            try
            {
                if (fieldName == null || fieldName.Length == 0 || file == null || file.Length == 0)
                {
                    return false;
                }
                if (version == NavGuideVersion.Version1)
                {
                    return NavGuideV1.ImportContour(fsifFile, fieldName, file, navGuideContour);
                }
                else if (version == NavGuideVersion.Version2)
                {
                    return NavGuideV2.ImportContour(fsifFile, fieldName, file, navGuideContour);
                }
                return false;
            }
            catch (System.Exception e)
            {
                m_Logger.Error("Kontur importieren." + Environment.NewLine + e.Message, e);
                return false;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharpMap.Geometries;
using Peltator.Api.Math;
using Peltator.Api.Files.DBase;
using Peltator.Api.Files.Shapefiles;
using InternalThread;
using Peltator.Api.LGeo;
using NavGuideDaten;
using FieldNAV_Desktop.Projektion;
using log4net;
using System.IO;
using Calromex.FSIF;
using GpcWrapper;
using System.Drawing;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Struct;
using System.Windows.Forms;
using navGuideDesktopEx.Properties;
using System.Data.SQLite;
using System.Globalization;
using Point = SharpMap.Geometries.Point;
using Polygon = SharpMap.Geometries.Polygon;
using Attribute = navGuideDesktopV2.Struct.Attribute;

namespace navGuideDesktopV2.HelpClasses
{
    public static class NavGuideV1
    {
        private static ILog m_Logger = LogManager.GetLogger("NavGuideV1.cs");
        private const string TmpDBName = "LGeoSerialTmp.s3db";

        internal enum EntityType
        {
            etTrace = 0,
            etShape = 1,
            etLabeledObject = 2
        }

        internal enum ObjectType
        {
            OBJ_POLYGON_ZERO = 0,
            OBJ_POINT_WITH_LABEL = 1,
            OBJ_POLYGON = 5,
            OBJ_SPLITTED_POLYGON = 31
        }

        /// <summary>
        /// Deletes every file of the field, then writes an empty .pnr (0 bytes) and a header with
        /// one zeroed index record.
        /// </summary>
        internal static bool _CreateField(string fsifFile, string fieldName)
        {
            //Delete Files
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".*");

            string fileName_PNH = fieldName + ".pnh";
            string fileName_PNR = fieldName + ".pnr";
            string pNHOutputfileName = System.IO.Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.pnh");
            string pNROutputfileName = System.IO.Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.pnr");
            
            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);

            List<PnrFileStruct[]> points = new List<PnrFileStruct[]>();
            WritePNR(pNROutputfileName, points, ObjectType.OBJ_POLYGON);
            WritePNH(pNHOutputfileName, GetEmptyHeaderStruct());

            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNH, pNHOutputfileName, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNR, pNROutputfileName, fsifFile);

            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);

            return true;
        }

        internal static void DeleteIfExist(string file)
        {
            if (System.IO.File.Exists(file))
                 System.IO.File.Delete(file);
        }

        internal static List<long> m_FileOffset;

        /// <summary>
        /// Builds the point file and resets the static m_FileOffset list. It returns false and logs
        /// on any exception instead of throwing.
        /// </summary>
        private static bool WritePNR(string filePNR, List<PnrFileStruct[]> pointStruct, NavGuideV1.ObjectType obType)
        {
            m_FileOffset = new List<long>();
            try
            {
                // Each zone's points are written as 12-byte records: GpsX and GpsY as 4-byte ints,
                // a 2-byte index, then two '\0' chars. With the UTF-8 writer each '\0' takes one
                // byte. Labeled points add 16 zero chars, which makes their records 28 bytes.
                // Example: a zone of 5 polygon points takes 60 bytes.
                using (FileStream tempFileStream = new FileStream(filePNR, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    using (BinaryWriter tempBinStreamWriter = new BinaryWriter(tempFileStream, Encoding.GetEncoding("UTF-8")))
                    {
                        for (int i = 0; i < pointStruct.Count(); i++)
                        {
                            // The index is pre-incremented, so points are numbered from 1 within
                            // each zone, and numbering restarts at every zone.
                            ushort index = 0;

                            // This records where each zone starts in the .pnr file. WritePNH later
                            // copies these offsets into the index records, so WritePNR must run
                            // before WritePNH for the same data.
                            m_FileOffset.Add(tempBinStreamWriter.BaseStream.Position);

                            // A null zone adds an offset entry but no bytes, so it ends up with
                            // the same offset as the next zone.
                            if (pointStruct[i] != null)
                            {
                                foreach (PnrFileStruct item in pointStruct[i])
                                {
                                    tempBinStreamWriter.Write(item.GpsX);
                                    tempBinStreamWriter.Write(item.GpsY);
                                    tempBinStreamWriter.Write(index = (ushort)(index + 1));
                                    if (obType == ObjectType.OBJ_POINT_WITH_LABEL)
                                        tempBinStreamWriter.Write(new char[16]);
                                    tempBinStreamWriter.Write('\0');
                                    tempBinStreamWriter.Write('\0');
                                }
                            }

                        }
                    }
                    tempFileStream.Close();

                }
                return true;
            }
            catch (System.IO.IOException e)
            {
                m_Logger.Error("RecordStruct schreiben:" + Environment.NewLine + e.Message, e);
                return false;
            }
            catch (Exception e)
            {
                m_Logger.Error("RecordStruct schreiben:" + Environment.NewLine + e.Message, e);
                return false;
            }
        }


        private static NavGuideDaten.PnhFileHeaderStruct GetEmptyHeaderStruct()
        {
            PnhFileHeaderStruct pnhFileHeaderStruct = new PnhFileHeaderStruct();
            pnhFileHeaderStruct.MinX = 0;
            pnhFileHeaderStruct.MinY = 0;
            pnhFileHeaderStruct.MaxX = 0;
            pnhFileHeaderStruct.MaxY = 0;
            pnhFileHeaderStruct.AnzahlPunkte = 0;
            pnhFileHeaderStruct.AnzahlZonen = 0;
            pnhFileHeaderStruct.EntityType = 1;
            pnhFileHeaderStruct.ObjectType = 0;          

            pnhFileHeaderStruct.SessionData = new NavigationDataStruct();
            pnhFileHeaderStruct.SessionData.NavMode = 0;
            pnhFileHeaderStruct.SessionData.RefPunkteGesetzt = false;
            pnhFileHeaderStruct.SessionData.RefPunkt1x = 0;
            pnhFileHeaderStruct.SessionData.RefPunkt1y = 0;
            pnhFileHeaderStruct.SessionData.RefPunkt2x = 0;
            pnhFileHeaderStruct.SessionData.RefPunkt2x = 0;

            pnhFileHeaderStruct.RecordStruct = new IndexRecordStruct[1];
            pnhFileHeaderStruct.RecordStruct[0] = new IndexRecordStruct();
            pnhFileHeaderStruct.RecordStruct[0].Anzahl = 0;
            pnhFileHeaderStruct.RecordStruct[0].MaxX = 0;
            pnhFileHeaderStruct.RecordStruct[0].MaxY = 0;
            pnhFileHeaderStruct.RecordStruct[0].MinY = 0;
            pnhFileHeaderStruct.RecordStruct[0].MinX = 0;

            return pnhFileHeaderStruct;
        }

        /// <summary>
        /// Writes the fixed-layout header. Fields sit at absolute positions: 0 version, 40
        /// ref-point flag, 48 four reference doubles, 92 NavMode, 256 second block, 600 Lidar
        /// block, 664 index records. ReadContourFile, ResetValueForFieldSectionContour and
        /// OverwriteContour seek to the same 40/48/92 positions, so these offsets must stay in
        /// step.
        /// </summary>
        private static bool WritePNH(string filePNH, NavGuideDaten.PnhFileHeaderStruct headerStruct)
        {
            try
            {
                using (FileStream tempFileStream = new FileStream(filePNH, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    using (BinaryWriter tempBinStreamWriter = new BinaryWriter(tempFileStream, Encoding.GetEncoding("UTF-8")))
                    {
                        // The version text is copied into an 8-char array, so it is zero-padded to
                        // 8 bytes. A value longer than 8 chars would throw in CopyTo.
                        string tempValue = "V1.30";
                        char[] tempArray = new char[8];
                        tempValue.CopyTo(0, tempArray, 0, tempValue.Length);
                        tempBinStreamWriter.Write(tempArray);
                        tempBinStreamWriter.Write(headerStruct.AnzahlPunkte);
                        tempBinStreamWriter.Write(headerStruct.AnzahlZonen);
                        tempBinStreamWriter.Write(headerStruct.MinX);
                        tempBinStreamWriter.Write(headerStruct.MinY);
                        tempBinStreamWriter.Write(headerStruct.MaxX);
                        tempBinStreamWriter.Write(headerStruct.MaxY);
                        tempBinStreamWriter.Write(headerStruct.ObjectType);
                        tempBinStreamWriter.Write(headerStruct.EntityType);

                        // UserData --> Datum der Datei - nicht gesetzt
                        tempBinStreamWriter.BaseStream.Position = 40;
                        // D_RefPts --> Referenzpunkte vorhanden/nicht
                        tempBinStreamWriter.Write(headerStruct.SessionData.RefPunkteGesetzt);

                        // Referenzpunkt 1 x
                        tempBinStreamWriter.BaseStream.Position = 48;
                        // After the 1-byte flag at 40, the gap up to 48 is skipped. Four doubles
                        // then run from 48 to 80, two floats to 88, and one int to 92, where
                        // NavMode lands.
                        tempBinStreamWriter.Write(headerStruct.SessionData.RefPunkt1x);

                        // Referenzpunkt 1 y
                        tempBinStreamWriter.Write(headerStruct.SessionData.RefPunkt1y);

                        // Referenzpunkt 2 x
                        tempBinStreamWriter.Write(headerStruct.SessionData.RefPunkt2x);

                        // Referenzpunkt 2 y
                        tempBinStreamWriter.Write(headerStruct.SessionData.RefPunkt2y);

                        // A von B
                        tempBinStreamWriter.Write((float)0);

                        // Phi
                        tempBinStreamWriter.Write(headerStruct.SessionData.Flaeche);

                        // nicht genutzt
                        tempBinStreamWriter.Write(0);

                        // NavFunction --> Navigationsmodus
                        tempBinStreamWriter.Write(headerStruct.SessionData.NavMode);

                        // Max_IdCode
                        tempBinStreamWriter.Write(0);

                        // PasswordString
                        tempBinStreamWriter.Write(0);
                        tempBinStreamWriter.Write(0);
                        tempBinStreamWriter.Write(0);

                        // nicht genutzt
                        tempBinStreamWriter.Write(0);

                        // Fill
                        tempBinStreamWriter.Write((byte)0);

                        tempBinStreamWriter.BaseStream.Position = tempBinStreamWriter.BaseStream.Position + 1;
                        for (int i = 0; i <= 64; i++)
                            tempBinStreamWriter.Write((ushort)0); // FCodeChange (64)

                        tempBinStreamWriter.Write((uint)0); // Temperature

                        // Beginn Record 256
                        tempBinStreamWriter.BaseStream.Position = 256;

                        tempBinStreamWriter.Write(0.0); // MaxUTMx
                        tempBinStreamWriter.Write(0.0); // MaxUTMy
                        tempBinStreamWriter.Write(0.0); // MinUTMx
                        tempBinStreamWriter.Write(0.0); // MinUTMy

                        tempBinStreamWriter.Write((ushort)0); // MinLonDeg
                        tempBinStreamWriter.Write((ushort)0); // MinLonMinInt
                        tempBinStreamWriter.Write((ushort)0); // MinLonMinDez
                        tempBinStreamWriter.Write((ushort)0); // MinLatDeg
                        tempBinStreamWriter.Write((ushort)0); // MinLatMin
                        tempBinStreamWriter.Write((ushort)0); // MinLatMin
                        tempBinStreamWriter.Write((ushort)0); // Gebiet

                        tempBinStreamWriter.Write(new byte[1]); // ModifCode
                        tempBinStreamWriter.Write(new byte[7]); // Ver_Array

                        tempBinStreamWriter.Write((float)0); // Dipol

                        tempBinStreamWriter.Write(new char[4]); // software_version

                        tempBinStreamWriter.Write(0); // brightness
                        tempBinStreamWriter.Write(0); // contrast
                        tempBinStreamWriter.Write(0.0); // UTM_max_E
                        tempBinStreamWriter.Write(new char[16]); // System_2000_EPSG_INFO
                        tempBinStreamWriter.Write(0.0); // UTM_max_N
                        tempBinStreamWriter.Write(new char[216]); // unused

                        tempBinStreamWriter.Write(0); // GpsCalibState
                        tempBinStreamWriter.Write(0); // ShowOffset
                        tempBinStreamWriter.Write(0.0); // GpsCalibLatitude
                        tempBinStreamWriter.Write(0.0); // GpsCalibLongitude
                        tempBinStreamWriter.Write(0); // backlight
                        tempBinStreamWriter.Write(0); // contrast

                        // Additional (256) - bis 511

                        tempBinStreamWriter.BaseStream.Position = 600;
                        tempBinStreamWriter.Write((ushort)0); //  Anzahl_Lidar_Punkte,
                        tempBinStreamWriter.Write((ushort)0); //Punkt_Pos_Links 
                        tempBinStreamWriter.Write((ushort)0); // Punkt_Pos_Rechts
                        tempBinStreamWriter.Write((ushort)0); // Punkt_Pos_Allgemein, 
                        tempBinStreamWriter.Write((ushort)0); // Anzahl_Lidar_Scans
                        tempBinStreamWriter.Write((ushort)0); // aktuelles_Profil, 
                        tempBinStreamWriter.Write((ushort)0); // Punkt_Pos_Untergrunds 
                        tempBinStreamWriter.Write((ushort)0); // Punkt_Pos_Vegetations
                        tempBinStreamWriter.Write((ushort)0); // Pos_Offestpunkt_Links 
                        tempBinStreamWriter.Write((ushort)0); // Pos_Offestpunkt_Rechts
                        tempBinStreamWriter.Write((ushort)0); // Pos_Offestpunkt_Allgemein
                        tempBinStreamWriter.Write((ushort)0); // QualiFlags
                        tempBinStreamWriter.Write((ushort)0); // Fill
                        tempBinStreamWriter.Write((ushort)0); // Fill 
                        tempBinStreamWriter.Write(new byte[36]); // unused

                        tempBinStreamWriter.BaseStream.Position = 664;

                        // Each index record is 128 bytes: 4 (Anzahl) + 16 (bounds) + 4 (offset) +
                        // 4 + 14 (seven ushorts) + 86. Record i therefore starts at 664 + 128*i;
                        // record 2 is at 920.
                        for (int i = 0; i < headerStruct.RecordStruct.Count(); i++)
                        {
                            tempBinStreamWriter.Write(headerStruct.RecordStruct[i].Anzahl);
                            tempBinStreamWriter.Write(headerStruct.RecordStruct[i].MinX);
                            tempBinStreamWriter.Write(headerStruct.RecordStruct[i].MinY);
                            tempBinStreamWriter.Write(headerStruct.RecordStruct[i].MaxX);
                            tempBinStreamWriter.Write(headerStruct.RecordStruct[i].MaxY);
                            // Records without a matching offset from the last WritePNR call get
                            // offset 0. This is what happens when the .pnr list is empty but the
                            // header carries one record.
                            if (m_FileOffset.Count <= i)
                                tempBinStreamWriter.Write(0);
                            else
                                tempBinStreamWriter.Write((uint)m_FileOffset[i]);
                            tempBinStreamWriter.Write(0);
                            //Genauigkeitsflags
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write((ushort)0);
                            tempBinStreamWriter.Write(new byte[86]);
                        }

                    }
                    tempFileStream.Close();
                }
                return true;
            }
            catch (System.IO.IOException e)
            {
                m_Logger.Error("Header schreiben:" + Environment.NewLine + e.Message, e);
                return false;
            }
            catch (Exception e)
            {
                m_Logger.Error("Header schreiben:" + Environment.NewLine + e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Each section maps to its own file pattern. Contour and Lanes go through header-aware
        /// deletes, and any other section returns false.
        /// </summary>
        internal static bool _DeleteFieldSection(string fsifFile, string fieldName, NavGuideObjectTypes section)
        {
            if (section == NavGuideObjectTypes.ApplicationMap)
            {
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".gdb");
                return true;
            }
            else if (section == NavGuideObjectTypes.Boundary)
            {
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".bound.*");
                return true;
            }
            else if (section == NavGuideObjectTypes.Boundary2)
            {
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".bound2.*");
                return true;
            }
            else if (section == NavGuideObjectTypes.Headland)
            {
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".headland.*");
                return true;
            }
            else if (section == NavGuideObjectTypes.Obstacle)
            {
                navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".obstacles.*");
                return true;
            }
            else if (section == NavGuideObjectTypes.Contour)
            {
                return DeleteFieldSectionContour(fsifFile, fieldName);
            }
            else if (section == NavGuideObjectTypes.Lanes)
            {
                return DeleteFieldSectionLane(fsifFile, fieldName);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the lane header and an empty point file while keeping the reference points and
        /// NavMode read from the old header. If the old header cannot be read, nothing is deleted.
        /// </summary>
        private static bool DeleteFieldSectionLane(string fsifFile, string fieldName)
        {
            string file = fieldName + ".pnh";

            object[] contourInformation = ReadContourFile(fsifFile, file);

            if (contourInformation == null)
                return false;

            //Delete Files
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".pnh");
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".pnr");

            //Lege Dateien erstellen
            string fileName_PNH = fieldName + ".pnh";
            string fileName_PNR = fieldName + ".pnr";
            string pNHOutputfileName = System.IO.Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.pnh");
            string pNROutputfileName = System.IO.Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "field.pnr");

            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);

            PnhFileHeaderStruct pnhStruct = GetEmptyHeaderStruct();
            pnhStruct.SessionData.RefPunkteGesetzt = (bool)contourInformation[0];
            pnhStruct.SessionData.RefPunkt1x = (double)contourInformation[1];
            pnhStruct.SessionData.RefPunkt1y = (double)contourInformation[2];
            pnhStruct.SessionData.RefPunkt2x = (double)contourInformation[3];
            pnhStruct.SessionData.RefPunkt2y = (double)contourInformation[4];
            pnhStruct.SessionData.NavMode = (int)contourInformation[5];

            WritePNR(pNROutputfileName, new List<PnrFileStruct[]>(), ObjectType.OBJ_POLYGON);
            WritePNH(pNHOutputfileName, pnhStruct);

            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNH, pNHOutputfileName, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNR, pNROutputfileName, fsifFile);

            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);
            return true;
        }

        /// <summary>
        /// Returns { ref flag, ref1 x, ref1 y, ref2 x, ref2 y, NavMode } in this order.
        /// DeleteFieldSectionLane casts by these positions. It returns null if the image is
        /// missing, is not .iio, or cannot be read.
        /// </summary>
        private static object[] ReadContourFile(string fsifFile, string file)
        {
            try
            {
                object[] retObject = new object[6];

                if (!File.Exists(fsifFile))
                    return null;

                if (!fsifFile.EndsWith(".iio"))
                    return null;

                // The FSIF API takes the image path without its .iio extension, and a lock left on
                // the image is cleared before opening it.
                fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

                if (FSIFFilesystem.IsLocked(fsifFile))
                {
                    FSIFFilesystem.Unlock(fsifFile);
                }

                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_READ))
                {
                    using (FSIFFileStream fileStream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDONLY))
                    {
                        using (BinaryReader reader = new BinaryReader(fileStream, Encoding.GetEncoding("UTF-8")))
                        {
                            reader.BaseStream.Position = 40;
                            retObject[0] = reader.ReadBoolean();
                            reader.BaseStream.Position = 48;
                            retObject[1] = reader.ReadDouble(); // RefPunkt1x
                            retObject[2] = reader.ReadDouble(); // RefPunkt1y
                            retObject[3] = reader.ReadDouble(); // RefPunkt2x
                            retObject[4] = reader.ReadDouble(); // RefPunkt2y
                            reader.BaseStream.Position = 92;
                            retObject[5] = reader.ReadInt32(); // NavMode      
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    fileSystem.Close();
                }

                return retObject;
            }
            catch (Exception ex)
            {
                m_Logger.Error("Lesen der Konturinformation:" + Environment.NewLine + ex.Message, ex);
                return null;
            }
            
        }

        /// <summary>
        /// Resets the reference data in the header before deleting the contour files. If the reset
        /// fails, the files stay.
        /// </summary>
        private static bool DeleteFieldSectionContour(string fsifFile, string fieldName)
        {
            string file = fieldName + ".pnh";

            if (!ResetValueForFieldSectionContour(fsifFile, file))
                return false;

            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".contour.dat");
            navGuideDesktopFSIFReader.DeleteFile(fsifFile, fieldName, ".contourbuffer.dat");
            return true;

        }

        private static bool ResetValueForFieldSectionContour(string fsifFile, string file)
        {
            try
            {
                if (!File.Exists(fsifFile))
                    return false;

                if (!fsifFile.EndsWith(".iio"))
                    return false;

                fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

                if (FSIFFilesystem.IsLocked(fsifFile))
                {
                    FSIFFilesystem.Unlock(fsifFile);
                }

                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
                {
                    using (FSIFFileStream fileStream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDWR))
                    {
                        using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                        {
                            writer.Seek(40, SeekOrigin.Begin);
                            writer.Write(false);
                            writer.Seek(48, SeekOrigin.Begin);
                            writer.Write((double)0); // RefPunkt1x
                            writer.Write((double)0); // RefPunkt1y
                            writer.Write((double)0); // RefPunkt2x
                            writer.Write((double)0); // RefPunkt2y
                            writer.Seek(92, SeekOrigin.Begin);
                            writer.Write(0);
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    fileSystem.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                m_Logger.Error("Überschreiben der Konturinformation:" + Environment.NewLine + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the line in the contour file and writes its first and last points as reference
        /// points A and B into the field header.
        /// </summary>
        internal static bool _ImportContour(string fsifFile, string fieldName, string file, NavGuideContour navGuideContour)
        {
            LGeoLine geoLine = GetGeoLine(file);
            if (geoLine == null)
                return false;

            int last = geoLine.Coordinates.Count - 1;

            GeoPoint geoPointA = new GeoPoint(geoLine.Coordinates[0].X, geoLine.Coordinates[0].Y);
            GeoPoint geoPointB = new GeoPoint(geoLine.Coordinates[last].X, geoLine.Coordinates[last].Y);

            // The contour section is cleared first, so a failed reset of the header leaves the old
            // contour in place and nothing is written.
            if (_DeleteFieldSection(fsifFile, fieldName, NavGuideObjectTypes.Contour))
            {
                CreateContourFile(fsifFile, fieldName, geoLine);
                return OverwriteContour(fsifFile, fieldName, (int)navGuideContour, geoPointA, geoPointB, double.NaN, true);
            }
            else
            {
                return false;
            }            
        }

        private static void CreateContourFile(string fsifFile, string fieldName, LGeoLine line)
        {
            string file = fieldName + ".contour.dat";
            string outputfileName = Path.GetTempFileName();

            using (FileStream fileStream = new FileStream(outputfileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                {
                    foreach (LGeoCoordinate coordinate in line.Coordinates)
                    {
                        // Each record is written as dimension 2, error code 0, X, Y, then zero Z
                        // and zero course. This is the 40-byte layout read back when the field is
                        // loaded.
                        writer.Write(2);
                        writer.Write(0);
                        writer.Write(coordinate.X);
                        writer.Write(coordinate.Y);
                        writer.Write((double)0);
                        writer.Write((double)0);
                    }
                }
            }

            navGuideDesktopFSIFReader.CopyFileToFSIF(file, outputfileName, fsifFile);
            DeleteIfExist(outputfileName);
        }

        /// <summary>
        /// Returns the line in WGS84 degrees, or null after showing the user a message.
        /// </summary>
        internal static LGeoLine GetGeoLine(string file)
        {
            string taskSRID = Convert.ToString(GlobalMethods.GetSRID());
            ProjApi.Projection sourceProjection = new ProjApi.Projection(projektion.GetProjektionsParameter(taskSRID));
            ProjApi.Projection destinationProjection = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));

            int partIndex = 0;

            string fileNameShape = file;
            using (ShapefileReader reader = new ShapefileReader())
            {
                if (reader.Open(fileNameShape))
                {
                    GeoBoundbox bbox = reader.GetBoundbox;
                    bool isWGS84 = true;

                    // A bounding box within ±180 on both axes is taken as geographic degrees.
                    // Anything outside is assumed to be projected in the task SRID and is
                    // reprojected to EPSG:4326.
                    if (bbox.MaxX > 180 || bbox.MaxY > 180 || bbox.MinX < -180 || bbox.MinY < -180)
                        isWGS84 = false;

                    // Projected data is rejected when coordinate system selection is turned off,
                    // or when the task SRID is already 4326 and so cannot describe projected
                    // input.
                    if (string.Compare(Resources.CAN_COORDSYS_SELECT, "1") != 0 && !isWGS84 || !isWGS84 && taskSRID == "4326")
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(169, "Das Quellformat scheint nicht im WGS84 vorzuliegen."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return null;
                    }

                    reader.MoveToFirstObject();

                    #region Nur ein Polyline-Objekt
                    // Uses only the first single-part polyline with at least two points.
                    // Multi-part objects are skipped, and empty or one-point objects are logged
                    // before moving on to the next object.
                    if (reader.GetShapeType() == ShapeType.PolyLine)
                    {
                        do
                        {                                  
                            int objectNumParts = reader.GetObjectNumParts;
                            if (objectNumParts == 0)
                            {
                                ArgumentOutOfRangeException x = new ArgumentOutOfRangeException(MultiLang.ml.ml_string(170, "Es muss mindestens ein Objekt vorhanden sein!"));
                                m_Logger.Error(x.Message, x);
                            }
                            // Alle Koordinaten einlesen
                            else if (objectNumParts > 1)
                            {
                                // In a do-while, continue jumps to the MoveToNextObject condition,
                                // so the loop still advances.
                                continue;
                            }
                            else
                            {
                                int numPoints = reader.GetObjectPointsInPart(partIndex);
                                if (numPoints < 2)
                                {
                                    ArgumentOutOfRangeException x = new ArgumentOutOfRangeException(MultiLang.ml.ml_string(171, "Anzahl Punkte ist zu klein!"));
                                    m_Logger.Error(x.Message, x);
                                }
                                else
                                {
                                    GeoPoint[] polyGeoPoint = new GeoPoint[numPoints];
                                    reader.ReadPointsOfPart(partIndex, polyGeoPoint, numPoints);

                                    LGeoCoordinateVector lgeoCoordinteVector = new LGeoCoordinateVector();
                                    foreach (GeoPoint point in polyGeoPoint)
                                    {
                                        try
                                        {
                                            Double[] coordX = { point.X };
                                            Double[] coordY = { point.Y };
                                            // Transform works on arrays in place, which is why
                                            // each coordinate is wrapped in a one-element array.
                                            if (!isWGS84)
                                                sourceProjection.Transform(destinationProjection, coordX, coordY);
                                            lgeoCoordinteVector.Add(new LGeoCoordinate(coordX[0], coordY[0]));
                                        }
                                        catch
                                        {
                                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(172, "Fehler bei der Konvertierung des Koordinatensystems."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                            return null;
                                        }
                                    }

                                    return new LGeoLine(lgeoCoordinteVector);
                                }
                            }
                        } while (reader.MoveToNextObject());
                    }
                    else
                    #endregion
                    {
                        ArgumentException x = new ArgumentException(MultiLang.ml.ml_string(173, "GeoObjekt ist vom falschen Typ!"));
                        m_Logger.Error(x.Message, x);
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return null;
                    }
                }
                else
                {
                    System.IO.FileLoadException x = new System.IO.FileLoadException(String.Format(MultiLang.ml.ml_string(175, "Shape-Datei '{0}' konnte nicht geöffnet werden!"), fileNameShape));
                    m_Logger.Error(x.Message, x);
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(176, "Shape-Datei konnte nicht geöffnet werden."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Point A is passed as both reference points, and the direction comes only from the angle.
        /// </summary>
        internal static bool _ImportContourAplusAngle(string fsifFile, string fieldName, GeoPoint geoPoint, double angularDegree)
        {
            if (_DeleteFieldSection(fsifFile, fieldName, NavGuideObjectTypes.Contour))
            {
                return OverwriteContour(fsifFile, fieldName, (int)NavGuideContour.AplusAngle, geoPoint, geoPoint, angularDegree, true);
            }
            else
            {
                return false;
            }
        }

        internal static bool _ImportContourABLine(string fsifFile, string fieldName, GeoPoint geoPointA, GeoPoint geoPointB)
        {
            if (_DeleteFieldSection(fsifFile, fieldName, NavGuideObjectTypes.Contour))
            {
                return OverwriteContour(fsifFile, fieldName, (int)NavGuideContour.ABLine, geoPointA, geoPointB, double.NaN, true);
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// Writes reference points and mode into an existing header at the fixed offsets. The angle
        /// goes to offset 320 only when it is not NaN, so AB imports leave any stored angle
        /// untouched.
        /// </summary>
        private static bool OverwriteContour(string fsifFile, string file, int navMode, GeoPoint geoPointA, GeoPoint geoPointB, double angle, bool hasRefPoint)
        {
            try
            {
                if (!File.Exists(fsifFile))
                    return false;

                if (!fsifFile.EndsWith(".iio"))
                    return false;

                fsifFile = fsifFile.Substring(0, fsifFile.LastIndexOf('.'));

                if (FSIFFilesystem.IsLocked(fsifFile))
                {
                    FSIFFilesystem.Unlock(fsifFile);
                }

                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_RW))
                {
                    using (FSIFFileStream fileStream = new FSIFFileStream(fileSystem, file + ".pnh", FSIFFileStream.OpenFlags.O_RDWR))
                    {
                        using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                        {
                            writer.Seek(40, SeekOrigin.Begin);
                            writer.Write(hasRefPoint);
                            writer.Seek(48, SeekOrigin.Begin);

                            writer.Write(geoPointA.X);
                            writer.Write(geoPointA.Y);
                            writer.Write(geoPointB.X);
                            writer.Write(geoPointB.Y);

                            writer.Seek(92, SeekOrigin.Begin);
                            writer.Write(navMode);
                            if (!double.IsNaN(angle))
                            {
                                writer.Seek(320, SeekOrigin.Begin);
                                writer.Write(angle);
                            }
                        }
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    fileSystem.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                m_Logger.Error("Überschreiben der Konturinformation:" + Environment.NewLine + ex.Message, ex);
                return false;
            }
        }

        internal static bool _ImportBoundaryManual(string fsifFile, string fieldName, string srid, List<GeoPoint> points)
        {           
            LGeoTreatmentMap treatMap = GetTreatmentMapForPolygon(srid, points);

            if (treatMap != null)
            {
                if (CheckTreatMap(ref treatMap))
                {
                    CreateBoundaryPnx(fsifFile, fieldName, treatMap);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        internal static bool _ImportBoundary(string fsifFile, string fieldName, string file)
        {            
            LGeoTreatmentMap treatMap = GetTreatmentMapForPolygon(file);

            if (treatMap != null)
            {
                if (CheckTreatMap(ref treatMap))
                {
                    CreateBoundaryPnx(fsifFile, fieldName, treatMap);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        internal static bool _ImportBoundary(string fsifFile, string fieldName, LGeoTreatmentMap treatMap)
        {
            if (treatMap != null)
            {
                if (CheckTreatMap(ref treatMap))
                {
                    CreateBoundaryPnx(fsifFile, fieldName, treatMap);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private static void CreateBoundaryPnx(string fsifFile, string fieldName, LGeoTreatmentMap treatMap)
        {
            List<PnrFileStruct[]> points;
            PnhFileHeaderStruct header;
            BuildPNxStructure(treatMap, EntityType.etShape, ObjectType.OBJ_POLYGON, out header, out points);

            // The area is stored in the header as a float, so it keeps only about 7 significant
            // digits.
            header.SessionData.Flaeche = (float)DetermineAreaSize(points);

            string fileName_PNH = fieldName + ".bound.pnh";
            string fileName_PNR = fieldName + ".bound.pnr";
            string pNHOutputfileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "field.bound.pnh");
            string pNROutputfileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "field.bound.pnr");

            WritePNR(pNROutputfileName, points, ObjectType.OBJ_POLYGON);
            WritePNH(pNHOutputfileName, header);

            // The obstacle section is deleted here before the boundary files are copied in, so
            // importing a boundary also removes existing obstacles.
            _DeleteFieldSection(fsifFile, fieldName, NavGuideObjectTypes.Obstacle);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNH, pNHOutputfileName, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNR, pNROutputfileName, fsifFile);

            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);
        }

        private static double DetermineAreaSize(List<PnrFileStruct[]> pnxPoints)
        {
            double retValue = 0;
            List<GeoPoint> geoPoints;
            foreach (PnrFileStruct[] item in pnxPoints)
            {
                geoPoints = new List<GeoPoint>();
                foreach (PnrFileStruct point in item)
                {
                    // Reverses the 1e7 scaling before computing area. Zones with fewer than 3
                    // points enclose no area and are skipped.
                    geoPoints.Add(new GeoPoint(point.GpsX / 1e7, point.GpsY / 1e7));
                }

                if (geoPoints.Count < 3)
                    continue;

                retValue += GeoBerechnungen.GradFlaecheBerechnen(geoPoints.ToArray(), (uint)geoPoints.Count);
            }
            return retValue;
        }

        /// <summary>
        /// A single polygon is accepted directly. For several polygons the user picks in a dialog,
        /// and a null map coming back from the dialog means cancel.
        /// </summary>
        internal static bool CheckTreatMap(ref LGeoTreatmentMap treatMap)
        {
            if (treatMap.TreatmentPolygons.Count == 1)
            {
                if (!IsSinglePolygon(treatMap))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                if (!IsSinglePolygon(treatMap))
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }

                navGuideDesktopV2.Forms.FormAuswahlDialog dialogForm = new navGuideDesktopV2.Forms.FormAuswahlDialog();
                dialogForm.treatMap = treatMap;
                dialogForm.ShowDialog();
                treatMap = dialogForm.treatMap;
                if (treatMap == null)
                    return false;
            }

            return true;
        }

        private static bool IsSinglePolygon(LGeoTreatmentMap treatMap)
        {
            return true;
        }

        /// <summary>
        /// Builds a one-polygon treatment map from manually entered points in the given SRID.
        /// Clockwise input is reversed, so the stored ring is counterclockwise.
        /// </summary>
        internal static LGeoTreatmentMap GetTreatmentMapForPolygon(string srid, List<GeoPoint> points)
        {
            ProjApi.Projection sourceProjection = new ProjApi.Projection(projektion.GetProjektionsParameter(srid));
            ProjApi.Projection destinationProjection = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));

            // Only an SRID of exactly "4326" skips reprojection.
            bool isWGS84 = string.Compare(srid, "4326") == 0;

            // Determine if the given polygon is counter clockwise. If it is not then reverse the point list.
            GeoBerechnungen.PolygonOrientation orientation;
            GeoPoint[] geoPointArray = points.ToArray();
            GeoBoundbox tempBoundBox = new GeoBoundbox();
            tempBoundBox.AddPoints(geoPointArray, geoPointArray.Length);
            if (GlobalMethods.ValidatePolygon(ref geoPointArray))
            {
                if (GeoBerechnungen.GeoGetPolygonOrientation(geoPointArray, geoPointArray.Length, tempBoundBox, out orientation))
                {
                    if (orientation == GeoBerechnungen.PolygonOrientation.clockwise)
                        points.Reverse();
                }
            }

            LGeoPolygon lgeoPolygon = new LGeoPolygon();
            if (isWGS84)
            {
                for (int j = 0; j < points.Count; j++)
                {
                    lgeoPolygon.Coordinates.Add(points[j].X, points[j].Y);
                }
            }
            else
            {
                for (int j = 0; j < points.Count; j++)
                {
                    try
                    {
                        Double[] coordX = { points[j].X };
                        Double[] coordY = { points[j].Y };
                        sourceProjection.Transform(destinationProjection, coordX, coordY);
                        lgeoPolygon.Coordinates.Add(coordX[0], coordY[0]);
                    }
                    catch
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(172, "Fehler bei der Konvertierung des Koordinatensystems."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return null;
                    }

                }
            }   

            int treatPolyCode = 0;

            LGeoTreatmentMap treatMap = new LGeoTreatmentMap();
            LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
            LGeoTreatmentZone treatZone = new LGeoTreatmentZone();

            lgeoPolygon.IsHole = false;
            multiPolygon.Polygons.Add(lgeoPolygon);
         
            treatZone.Code = treatPolyCode++;            
            multiPolygon.Attributes = new LGeoAttributeMap();
            treatMap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(multiPolygon, treatZone));

            return treatMap;
        }

        /// <summary>
        /// Reads a polygon shapefile with its dbf attributes into a treatment map in WGS84. It
        /// returns null after a message when the file cannot be opened, is not a polygon type or
        /// cannot be reprojected.
        /// </summary>
        internal static LGeoTreatmentMap GetTreatmentMapForPolygon(string fileName)
        {
            string taskSRID = Convert.ToString(GlobalMethods.GetSRID());
            ProjApi.Projection sourceProjection = new ProjApi.Projection(projektion.GetProjektionsParameter(taskSRID));
            ProjApi.Projection destinationProjection = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));
            
            string filePathWithoutExt = fileName.Substring(0, fileName.LastIndexOf('.'));
            // Path.Combine returns the second path unchanged when it is rooted. An absolute input
            // therefore keeps its own folder, and only relative names resolve under the temp path.
            string fileNameShape = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".shp");
            string fileNameDBase = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".dbf");
            
            bool isWGS84 = true;

            ShapefileReader reader = new ShapefileReader();
            DBaseReader dbfReader = new DBaseReader();

            LGeoTreatmentMap treatMap = new LGeoTreatmentMap();
            GeoBerechnungen.PolygonOrientation orientation;
            GeoBoundbox tempBoundBox = new GeoBoundbox();
            LGeoAttributeMap attributes = new LGeoAttributeMap();

            int treatPolyCode = 0;
            if (reader.Open(fileNameShape))
            {
                GeoBoundbox bbox = reader.GetBoundbox;
                if (bbox.MaxX > 180 || bbox.MaxY > 180 || bbox.MinX < -180 || bbox.MinY < -180)
                    isWGS84 = false;

                if (string.Compare(Resources.CAN_COORDSYS_SELECT, "1") != 0 && !isWGS84 ||
                    !isWGS84 && taskSRID == "4326")
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(169, "Das Quellformat scheint nicht im WGS84 vorzuliegen."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return null;
                }

                dbfReader.Open(fileNameDBase);
                if (!dbfReader.IsOpen)
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(177, "Shape-Datei konnte nicht gelesen werden."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return null;
                }
                dbfReader.MoveToFirstRecord();

                // The dbf record pointer moves in step with the shape objects. The loop ends as
                // soon as either file runs out, so extra records on one side are ignored.
                if (reader.GetShapeType() == ShapeType.Polygon && reader.MoveToFirstObject())
                {
                    do
                    {
                        LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
                        LGeoTreatmentZone treatZone = new LGeoTreatmentZone();
                        attributes.Clear();

                        for (int j = 0; j < dbfReader.Fields.Count(); j++)
                        {
                            string columnName = dbfReader.Fields[j].FieldName;

                            switch (dbfReader.Fields[j].DataType)
                            {
                                case DBaseDataType.Numerical:
                                    if (dbfReader.Fields[j].Decimal == 0)
                                    {
                                        int intValue = dbfReader.ReadFieldAsInt(j);
                                        attributes.Add(columnName, intValue);
                                    }
                                    else
                                    {
                                        double doubleValue = dbfReader.ReadFieldAsDouble(j);
                                        attributes.Add(columnName, doubleValue);
                                    }
                                    break;

                                case DBaseDataType.Date:
                                    LGeoDateTime dateTime = TransformDateTime(dbfReader.ReadFieldAsDate(j));
                                    attributes.Add(columnName, dateTime);
                                    break;
                                default:
                                    string stringValue = dbfReader.ReadFieldAsString(j);
                                    attributes.Add(columnName, stringValue);
                                    break;
                            }

                            // NO is parsed with en-US number format, so the decimal separator must
                            // be a point, regardless of the machine culture.
                            if (string.Compare(columnName, "NO", true) == 0)
                                treatZone.Value = Convert.ToDouble(dbfReader.ReadFieldAsString(j), (new CultureInfo("en-US")).NumberFormat);
                        }

                        reader.ReadObjectHeader();

                        int objectNumParts = reader.GetObjectNumParts;

                        for (int j = 0; j < objectNumParts; j++)
                        {
                            int numPoints = reader.GetObjectPointsInPart(j);

                            GeoPoint[] polyGeoPoint = new GeoPoint[numPoints];
                            reader.ReadPointsOfPart(j, polyGeoPoint, numPoints);
                            tempBoundBox = new GeoBoundbox();
                            tempBoundBox.AddPoints(polyGeoPoint, numPoints);

                            LGeoPolygon lgeoPolygon = new LGeoPolygon();
                            if (isWGS84)
                            {   
                                for (int k = 0; k < numPoints; k++)
                                {
                                    lgeoPolygon.Coordinates.Add(polyGeoPoint[k].X, polyGeoPoint[k].Y);
                                }
                                
                            }
                            else
                            {
                                for (int k = 0; k < numPoints; k++)
                                {
                                    try
                                    {
                                        Double[] coordX = { polyGeoPoint[k].X };
                                        Double[] coordY = { polyGeoPoint[k].Y };
                                        sourceProjection.Transform(destinationProjection, coordX, coordY);
                                        lgeoPolygon.Coordinates.Add(coordX[0], coordY[0]);
                                    }
                                    catch
                                    {
                                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(172, "Fehler bei der Konvertierung des Koordinatensystems."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        return null;
                                    }
                                    
                                }
                            }

                            lgeoPolygon.IsHole = false;
                            // Orientation is taken from the source coordinates before
                            // reprojection; holes of a shapefile run counter-clockwise.
                            if (GlobalMethods.ValidatePolygon(ref polyGeoPoint))
                            {
                                if (GeoBerechnungen.GeoGetPolygonOrientation(polyGeoPoint, numPoints, tempBoundBox, out orientation))
                                {
                                    lgeoPolygon.IsHole = (orientation == GeoBerechnungen.PolygonOrientation.counterclock);           
                                }
                            }

                            multiPolygon.Polygons.Add(lgeoPolygon);
                        }

                        // Codes are assigned 0, 1, 2… in file order.
                        treatZone.Code = treatPolyCode++;
                        multiPolygon.Attributes.AddRange(attributes);
                        treatMap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(multiPolygon, treatZone));
                    } while (reader.MoveToNextObject() && dbfReader.MoveToNextRecord());
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    reader.Close();
                    return null;
                }


                reader.Close();

                return treatMap;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(176, "Shape-Datei konnte nicht geöffnet werden."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
        }

        internal static bool _ImportObstacle(string fsifFile, string fieldName, string file)
        {            
            LGeoTreatmentMap treatMap = GetTreatmentMapForPoints(file);

            if (treatMap != null)
            {
                CreateObstaclePnx(fsifFile, fieldName, treatMap);
                return true;
            }
            else
            {                
                return false;
            }           
        }

        private static void CreateObstaclePnx(string fsifFile, string fieldName, LGeoTreatmentMap treatMap)
        {
            List<PnrFileStruct[]> points;
            PnhFileHeaderStruct header;
            BuildPNxStructure(treatMap, EntityType.etLabeledObject, ObjectType.OBJ_POINT_WITH_LABEL, out header, out points);

            string fileName_PNH = fieldName + ".obstacles.pnh";
            string fileName_PNR = fieldName + ".obstacles.pnr";
            string pNHOutputfileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "field.obstacles.pnh");
            string pNROutputfileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "field.obstacles.pnr");

            WritePNR(pNROutputfileName, points, ObjectType.OBJ_POINT_WITH_LABEL);
            WritePNH(pNHOutputfileName, header);

            // Old obstacles are removed so that the new .pnh/.pnr pair replaces them completely.
            _DeleteFieldSection(fsifFile, fieldName, NavGuideObjectTypes.Obstacle);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNH, pNHOutputfileName, fsifFile);
            navGuideDesktopFSIFReader.CopyFileToFSIF(fileName_PNR, pNROutputfileName, fsifFile);

            DeleteIfExist(pNHOutputfileName);
            DeleteIfExist(pNROutputfileName);
        }

        private static void BuildPNxStructure(LGeoTreatmentMap treatMap, NavGuideV1.EntityType enType, NavGuideV1.ObjectType obType, out PnhFileHeaderStruct pnxHeader, out List<PnrFileStruct[]> pnxPoints)
        {
            pnxPoints = new List<PnrFileStruct[]>();
            pnxHeader = new PnhFileHeaderStruct();

            int numPoints = 0;
            int nPoly = 0;
            IndexRecordStruct[] pnxRecordStruct = new IndexRecordStruct[0];


            foreach (LGeoTreatmentPolygon polygon in treatMap.TreatmentPolygons)
            {
                nPoly++;
                int zonePointCount = 0;
                PnrFileStruct[] pntPoints = new PnrFileStruct[0];

                foreach (LGeoPolygon poly in polygon.Polygon)
                {
                    numPoints += poly.Coordinates.Count;

                    // The array is resized to nPoly, so a treatment polygon with several rings
                    // keeps one record; its points are appended to the same zone array, and the
                    // record counts them all (zonePointCount of the rings before plus this ring's).
                    Array.Resize(ref pnxRecordStruct, nPoly);

                    pnxRecordStruct[nPoly - 1] = new IndexRecordStruct();
                    pnxRecordStruct[nPoly - 1].Anzahl = (uint)(zonePointCount + poly.Coordinates.Count);
                    // Coordinates are stored as degrees times 1e7, truncated toward zero into an
                    // int. Example: 13.4050123 becomes 134050123. The int range of about ±214.7
                    // degrees covers every valid longitude and latitude.
                    pnxRecordStruct[nPoly - 1].MinX = (int)(poly.Coordinates.Boundbox.MinX * 1e7);
                    pnxRecordStruct[nPoly - 1].MaxX = (int)(poly.Coordinates.Boundbox.MaxX * 1e7);
                    pnxRecordStruct[nPoly - 1].MinY = (int)(poly.Coordinates.Boundbox.MinY * 1e7);
                    pnxRecordStruct[nPoly - 1].MaxY = (int)(poly.Coordinates.Boundbox.MaxY * 1e7);

                    foreach (LGeoCoordinate point in poly.Coordinates)
                    {
                        Array.Resize(ref pntPoints, zonePointCount + 1);
                        pntPoints[zonePointCount] = new PnrFileStruct();
                        pntPoints[zonePointCount].GpsX = (int)(point.X * 1e7);
                        pntPoints[zonePointCount].GpsY = (int)(point.Y * 1e7);
                        pntPoints[zonePointCount].Label = new char[1];
                        zonePointCount++;
                    }
                }
                pnxPoints.Add(pntPoints);
            }
            pnxHeader.RecordStruct = new IndexRecordStruct[pnxRecordStruct.Count()];
            pnxHeader.RecordStruct = pnxRecordStruct;

            pnxHeader.MinX = (int)(treatMap.BoundBox.MinX * 1e7);
            pnxHeader.MaxX = (int)(treatMap.BoundBox.MaxX * 1e7);
            pnxHeader.MinY = (int)(treatMap.BoundBox.MinY * 1e7);
            pnxHeader.MaxY = (int)(treatMap.BoundBox.MaxY * 1e7);
            // AnzahlPunkte is the total over all rings and zones, and AnzahlZonen is the number of
            // treatment polygons.
            pnxHeader.AnzahlPunkte = (uint)numPoints;
            pnxHeader.AnzahlZonen = (uint)nPoly;
            pnxHeader.EntityType = (ushort)enType;
            pnxHeader.ObjectType = (ushort)obType;

            pnxHeader.SessionData = new NavigationDataStruct();
            pnxHeader.SessionData.NavMode = 0;
            pnxHeader.SessionData.RefPunkteGesetzt = false;
            pnxHeader.SessionData.RefPunkt1x = 0;
            pnxHeader.SessionData.RefPunkt1y = 0;
            pnxHeader.SessionData.RefPunkt2x = 0;
            pnxHeader.SessionData.RefPunkt2x = 0;
        }

        /// <summary>
        /// Reads a point shapefile into one single-coordinate polygon per point, so obstacles can
        /// reuse the polygon-based PNx writer.
        /// </summary>
        internal static LGeoTreatmentMap GetTreatmentMapForPoints(string fileName)
        {
            string taskSRID = Convert.ToString(GlobalMethods.GetSRID());
            ProjApi.Projection sourceProjection = new ProjApi.Projection(projektion.GetProjektionsParameter(taskSRID));
            ProjApi.Projection destinationProjection = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));

            string filePathWithoutExt = fileName.Substring(0, fileName.LastIndexOf('.'));
            string fileNameShape = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".shp");
            string fileNameDBase = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".dbf");

            bool isWGS84 = true;

            ShapefileReader reader = new ShapefileReader();
            DBaseReader dbfReader = new DBaseReader();

            LGeoTreatmentMap treatMap = new LGeoTreatmentMap();
          
            int treatPolyCode = 0;
            if (reader.Open(fileNameShape))
            {
                GeoBoundbox bbox = reader.GetBoundbox;
                if (bbox.MaxX > 180 || bbox.MaxY > 180 || bbox.MinX < -180 || bbox.MinY < -180)
                    isWGS84 = false;

                if (System.String.Compare(Resources.CAN_COORDSYS_SELECT, "1") != 0 && !isWGS84 ||
                    !isWGS84 && taskSRID == "4326")
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(169, "Das Quellformat scheint nicht im WGS84 vorzuliegen."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return null;
                }

                dbfReader.Open(fileNameDBase);
                dbfReader.MoveToFirstRecord();

                if (reader.GetShapeType() == ShapeType.Point && reader.MoveToFirstObject())
                {
                    do
                    {
                        LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
                        LGeoTreatmentZone treatZone = new LGeoTreatmentZone();
                    
                        reader.ReadObjectHeader();
                        // The point count of the object sets how often the read point is added. A
                        // normal point object yields one coordinate.
                        int objectNumPoints = reader.GetObjectNumPoints;

                        GeoPoint geoPoint = new GeoPoint();
                        geoPoint = reader.ReadPoint();
                        LGeoPolygon lgeoPolygon = new LGeoPolygon();

                        if (isWGS84)
                        {                               
                            for (int j = 0; j < objectNumPoints; j++)
                            {
                                lgeoPolygon.Coordinates.Add(geoPoint.X, geoPoint.Y);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < objectNumPoints; j++)
                            {   
                                try
                                {
                                    Double[] coordX = { geoPoint.X };
                                    Double[] coordY = { geoPoint.Y };
                                    sourceProjection.Transform(destinationProjection, coordX, coordY);
                                    lgeoPolygon.Coordinates.Add(coordX[0], coordY[0]);
                                }
                                catch
                                {
                                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(172, "Fehler bei der Konvertierung des Koordinatensystems."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    return null;
                                }                                  
                            }
                        }

                        lgeoPolygon.IsHole = false;
                        multiPolygon.Polygons.Add(lgeoPolygon);
                                                   
                        treatZone.Code = treatPolyCode++;
                                                                              
                        treatMap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(multiPolygon, treatZone));
                    } while (reader.MoveToNextObject() && dbfReader.MoveToNextRecord());
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    reader.Close();
                    return null;
                }


                reader.Close();

                return treatMap;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(176, "Shape-Datei konnte nicht geöffnet werden."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;

            }
        }

        internal static bool _ImportApplicationMap(string fsifFile, string fieldName, string file, ApplicationMapType appMapType)
        {
            if (!ReadShapeApplicationMap(file, appMapType))
            {
                return false;
            }

            return CopyDatabaseOnFSIF(fsifFile, fieldName + ".gdb");           
        }

        /// <summary>
        /// Copies the temp database into the image and then deletes it whether or not the copy
        /// worked. Delete errors are ignored, so the return value reflects only the copy.
        /// </summary>
        private static bool CopyDatabaseOnFSIF(string fsifFile, string dbImportName)
        {
            bool retValue = false;

            string dbExportName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), TmpDBName);

            if (navGuideDesktopFSIFReader.CopyFileToFSIF(dbImportName, dbExportName, fsifFile))
            {
                retValue = true;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Fehler beim Import auf FSIF.", navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);     
                retValue = false;
            }

            if (File.Exists(dbExportName))
            {
                try
                {
                    File.Delete(dbExportName);
                }
                catch { }
            }

            return retValue;
        }

        private static bool ReadShapeApplicationMap(string fileName, ApplicationMapType appMapType)
        {
            LGeoTreatmentMap treatMap = GetTreatmentMap(fileName, appMapType);
            LGeoObjectCollection objList = new LGeoObjectCollection();

            if (treatMap != null)
            {
                objList.Add(treatMap);

                if (objList.Count > 0)
                {
                    string dbExport = System.IO.Path.Combine(System.IO.Path.GetTempPath(), TmpDBName);

                    // The old temp database is removed first, so the serializer starts from an
                    // empty file.
                    if (File.Exists(dbExport))
                        File.Delete(dbExport);

                    SQLiteConnectionStringBuilder sqliteBuilder = new SQLiteConnectionStringBuilder("Data Source = " + dbExport + "; New = true; Compress = True; Version = 3");
                    using (SQLiteConnection sqliteConn = new SQLiteConnection(sqliteBuilder.ToString()))
                    {
                        LGeoSQLiteSerializer.SerializeObjects(sqliteConn, objList);
                    }

                    SetISOColor(dbExport);
                }

                return true;
            }
            else
            {
                return false;
            }            
        }

        private static void SetISOColor(string dbDatei)
        {
            SQLiteConnectionStringBuilder sbDB = new SQLiteConnectionStringBuilder("Data Source = " + dbDatei + "; New = true; Compress = True; Version = 3");

            using (SQLiteConnection conn = new SQLiteConnection(sbDB.ToString()))
            {
                conn.Open();
                SQLiteCommand cmdSelect = new SQLiteCommand();
                cmdSelect = conn.CreateCommand();
                cmdSelect.Connection = conn;

                SQLiteCommand cmdUpdate = new SQLiteCommand();
                cmdUpdate = conn.CreateCommand();
                cmdUpdate.Connection = conn;

                // Zones sorted by value descending get colours from the table in order. After the
                // 21st zone the table wraps around, so zone 22 shares the first colour.
                cmdSelect.CommandText = "Select ZoneID FROM TreatmentZones ORDER BY VALUE DESC;";

                SQLiteDataReader reader = cmdSelect.ExecuteReader();
                int isoColorIndex = 0;
                int zoneIndex = 0;
                int[] colorArray = new int[] { 88, 90, 124, 126, 128, 130, 160, 162, 166, 172, 178, 184, 214, 220, 227, 79, 81, 82, 84, 219, 225 };
                while (reader.Read())
                {
                    zoneIndex = Convert.ToInt32(reader["ZoneID"]);

                    cmdUpdate.CommandText = "UPDATE TreatmentZones  SET IsoColor = @IsoColor WHERE ZoneID = @ZoneID;";
                    cmdUpdate.Parameters.Clear();
                    cmdUpdate.Parameters.AddWithValue("@IsoColor", colorArray[isoColorIndex]);
                    cmdUpdate.Parameters.AddWithValue("@ZoneID", zoneIndex);
                    cmdUpdate.ExecuteNonQuery();

                    isoColorIndex++;
                    if (isoColorIndex == colorArray.Length)
                        isoColorIndex = 0;
                }
            }
        }

        /// <summary>
        /// Same reading as the polygon import, but the zone value column depends on the map type:
        /// NO for Farmstar, WERT otherwise.
        /// </summary>
        internal static LGeoTreatmentMap GetTreatmentMap(string fileName, ApplicationMapType appMapType)
        {
            string taskSRID = Convert.ToString(GlobalMethods.GetSRID());
            ProjApi.Projection sourceProjection = new ProjApi.Projection(projektion.GetProjektionsParameter(taskSRID));
            ProjApi.Projection destinationProjection = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));

            string filePathWithoutExt = fileName.Substring(0, fileName.LastIndexOf('.'));
            string fileNameShape = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".shp");
            string fileNameDBase = System.IO.Path.Combine(System.IO.Path.GetTempPath(), filePathWithoutExt + ".dbf");
            bool isWGS84 = true;

            ShapefileReader reader = new ShapefileReader();
            DBaseReader dbfReader = new DBaseReader();

            LGeoTreatmentMap treatMap = new LGeoTreatmentMap();
            GeoBerechnungen.PolygonOrientation orientation;
            GeoBoundbox tempBoundBox = new GeoBoundbox();
            LGeoAttributeMap attributes = new LGeoAttributeMap();

            int treatPolyCode = 0;

            if (reader.Open(fileNameShape))
            {
                GeoBoundbox bbox = reader.GetBoundbox;

                if (bbox.MaxX > 180 || bbox.MaxY > 180 || bbox.MinX < -180 || bbox.MinY < -180)
                    isWGS84 = false;

                if (System.String.Compare(Resources.CAN_COORDSYS_SELECT, "1") != 0 && !isWGS84 ||
                    !isWGS84 && taskSRID == "4326")
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(169, "Das Quellformat scheint nicht im WGS84 vorzuliegen."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return null;
                }

                dbfReader.Open(fileNameDBase);
                dbfReader.MoveToFirstRecord();

                if (reader.GetShapeType() == ShapeType.Polygon && reader.MoveToFirstObject())
                {
                    do
                    {
                        LGeoMultiPolygon multiPolygon = new LGeoMultiPolygon();
                        LGeoTreatmentZone treatZone = new LGeoTreatmentZone();
                        attributes.Clear();

                        for (int j = 0; j < dbfReader.Fields.Count(); j++)
                        {
                            string columnName = dbfReader.Fields[j].FieldName;

                            switch (dbfReader.Fields[j].DataType)
                            {
                                case DBaseDataType.Numerical:
                                    if (dbfReader.Fields[j].Decimal == 0)
                                    {
                                        int intValue = dbfReader.ReadFieldAsInt(j);
                                        attributes.Add(columnName, intValue);
                                    }
                                    else
                                    {
                                        double doubleValue = dbfReader.ReadFieldAsDouble(j);
                                        attributes.Add(columnName, doubleValue);
                                    }
                                    break;

                                case DBaseDataType.Date:
                                    LGeoDateTime dateTime = TransformDateTime(dbfReader.ReadFieldAsDate(j));
                                    attributes.Add(columnName, dateTime);
                                    break;
                                default:
                                    string stringValue = dbfReader.ReadFieldAsString(j);
                                    attributes.Add(columnName, stringValue);
                                    break;
                            }

                            if (appMapType == ApplicationMapType.Farmstar)
                            {
                                if (string.Compare(columnName, "NO", true) == 0)
                                    treatZone.Value = Convert.ToDouble(dbfReader.ReadFieldAsString(j),(new CultureInfo("en-US")).NumberFormat);
                            }
                            else if (appMapType == ApplicationMapType.AgroNet)
                            {
                                if (string.Compare(columnName, "WERT", true) == 0)
                                    treatZone.Value = Convert.ToDouble(dbfReader.ReadFieldAsString(j), (new CultureInfo("en-US")).NumberFormat);
                            }
                            else
                            {
                                if (string.Compare(columnName, "WERT", true) == 0)
                                    treatZone.Value = Convert.ToDouble(dbfReader.ReadFieldAsString(j), (new CultureInfo("en-US")).NumberFormat);
                            }
                        }

                        reader.ReadObjectHeader();

                        int objectNumParts = reader.GetObjectNumParts;

                        for (int j = 0; j < objectNumParts; j++)
                        {
                            int numPoints = reader.GetObjectPointsInPart(j);

                            GeoPoint[] polyGeoPoint = new GeoPoint[numPoints];
                            reader.ReadPointsOfPart(j, polyGeoPoint, numPoints);
                            tempBoundBox = new GeoBoundbox();
                            tempBoundBox.AddPoints(polyGeoPoint, numPoints);

                            LGeoPolygon lgeoPolygon = new LGeoPolygon();
                            if (isWGS84)
                            {
                                for (int k = 0; k < numPoints; k++)
                                {
                                    lgeoPolygon.Coordinates.Add(polyGeoPoint[k].X, polyGeoPoint[k].Y);
                                }

                            }
                            else
                            {
                                for (int k = 0; k < numPoints; k++)
                                {
                                    try
                                    {
                                        Double[] coordX = { polyGeoPoint[k].X };
                                        Double[] coordY = { polyGeoPoint[k].Y };
                                        sourceProjection.Transform(destinationProjection, coordX, coordY);
                                        lgeoPolygon.Coordinates.Add(coordX[0], coordY[0]);
                                    }
                                    catch
                                    {
                                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(172, "Fehler bei der Konvertierung des Koordinatensystems."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                        return null;
                                    }

                                }
                            }

                            lgeoPolygon.IsHole = false;
                            if (GlobalMethods.ValidatePolygon(ref polyGeoPoint))
                            {
                                if (GeoBerechnungen.GeoGetPolygonOrientation(polyGeoPoint, numPoints, tempBoundBox, out orientation))
                                {
                                    lgeoPolygon.IsHole = (orientation == GeoBerechnungen.PolygonOrientation.counterclock);
                                }
                            }

                            multiPolygon.Polygons.Add(lgeoPolygon);
                        }

                        treatZone.Code = treatPolyCode++;
                        multiPolygon.Attributes.AddRange(attributes);
                        treatMap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(multiPolygon, treatZone));
                    } while (reader.MoveToNextObject() && dbfReader.MoveToNextRecord());
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(174, "Falscher Shape-Typ."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    reader.Close();
                    return null;
                }


                reader.Close();

                return treatMap;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(176, "Shape-Datei konnte nicht geöffnet werden."), navGuideDesktopEx.Properties.Resources.MDI_Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return null;
            }
        }

        private static void CounterRotate(LGeoTreatmentMap treatMap)
        {
            foreach (LGeoTreatmentPolygon polygon in treatMap.TreatmentPolygons)
            {
                CounterRotate(polygon.Polygon);
            }
        }

        private static void CounterRotate(LGeoMultiPolygon multiPolygon)
        {
            for (int i = 0; i < multiPolygon.Polygons.Count; i++)
            {
                multiPolygon.Polygons[i].Coordinates = CounterRotate(multiPolygon.Polygons[i].Coordinates);
            }
        }

        /// <summary>
        /// Returns the vertices in reverse order with a recalculated bounding box, which flips the
        /// ring orientation.
        /// </summary>
        private static LGeoCoordinateVector CounterRotate(LGeoCoordinateVector lGeoCoordinateVector)
        {
            LGeoCoordinateVector rotateVector = new LGeoCoordinateVector();

            for (int i = lGeoCoordinateVector.Count - 1; i >= 0; i--)
            {
                rotateVector.Add(lGeoCoordinateVector[i]);
            }

            rotateVector.RecalcBoundbox();

            return rotateVector;
        }

        /// <summary>
        /// Only whole seconds are kept, and the fields are narrowed to short.
        /// </summary>
        private static LGeoDateTime TransformDateTime(DateTime dateTime)
        {
            return new LGeoDateTime()
            {
                day = (short)dateTime.Day,
                month = (short)dateTime.Month,
                year = (short)dateTime.Year,
                hour = (short)dateTime.Hour,
                minute = (short)dateTime.Minute,
                second = (short)dateTime.Second
            };
        }

        internal static FieldInfo _GetFieldInfo(string fsifFile, string fieldName)
        {
            FieldInfo fieldInfo = new FieldInfo();

            foreach (NavGuideObjectTypes item in Enum.GetValues(typeof(NavGuideObjectTypes)))
            {
                if (!item.GetBooleanValue())
                    continue;

                string file = string.Format("{0}.{1}", fieldName, item.GetStringValue());

                if (!navGuideDesktopFSIFReader.ExistFile(fsifFile, file))
                {
                    continue;
                }

                if (item == NavGuideObjectTypes.ApplicationMap)
                {
                    ReadApplicationMap(fsifFile, file, ref fieldInfo);
                    continue;
                }

                // PNx section names are expected to end in ".pnh". The extension is removed
                // because ReadPNxFile appends .pnh and .pnr itself.
                file = file.Substring(0, file.LastIndexOf(".pnh"));
                
                try
                {
                    PNxFileReader reader = ReadPNxFile(fsifFile, file);
                    if (reader != null)
                    {
                        // Only the Lanes header supplies the version and the GPS calibration
                        // point. A missing version aborts the whole read with null.
                        if (item == NavGuideObjectTypes.Lanes)
                        {
                            if (reader.PNxHeader == null || reader.PNxHeader.Version == null)
                            {
                                m_Logger.Fatal("Es konnten keine Versionsinformationen ermittelt werden: " + fieldName);           
                                return null;
                            }
                            fieldInfo.FieldName = fieldName;
                            fieldInfo.Version = new string(reader.PNxHeader.Version).Replace("\0", "");

                            if (reader.PNxHeader.SessionData.GpsCalibStateFlag.FirstOrDefault() > 0)
                            {
                                fieldInfo.GpsCalibRefPoint = new Point(reader.PNxHeader.SessionData.GpsCalibRef_Lon,
                                                                       reader.PNxHeader.SessionData.GpsCalibRef_Lat);
                            } 
                        }

                        fieldInfo.AvailableFieldInfo |= item;

                        if (fieldInfo.FieldObjects == null)
                        {
                            fieldInfo.FieldObjects = new Dictionary<NavGuideObjectTypes, NavGuideObject>();
                        }

                        AddFieldObjectType(reader, item, ref fieldInfo);

                        // Contour has no file of its own here. It is derived from the Lanes header
                        // mode and reference points.
                        if (item == NavGuideObjectTypes.Lanes)
                        {
                            CheckForContour(reader, fieldName, NavGuideObjectTypes.Contour, ref fieldInfo);
                            if(fieldInfo.FieldObjects.ContainsKey(NavGuideObjectTypes.Contour))
                            {
                                fieldInfo.AvailableFieldInfo |= NavGuideObjectTypes.Contour;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_Logger.Fatal("Feldinformationen auslesen:" + Environment.NewLine + ex.Message, ex);
                }
            }

            // A field holding only an application map gets its name here, because the name is
            // otherwise set only from the Lanes header.
            if (fieldInfo.FieldName == null && fieldInfo.FieldObjects != null && fieldInfo.FieldObjects.Count > 0 && fieldInfo.AvailableFieldInfo == NavGuideObjectTypes.ApplicationMap)
            {
                fieldInfo.FieldName = fieldName;
            }


            // Sections whose first geometry is null are dropped before the bounding box is
            // computed.
            CheckNullValueGeometry(ref fieldInfo);
            SetBoundBox(ref fieldInfo);

            return fieldInfo;
        }

        private static void SetBoundBox(ref FieldInfo fieldInfo)
        {
            foreach (KeyValuePair<NavGuideObjectTypes, NavGuideObject> kv in fieldInfo.FieldObjects)
            {
                if (kv.Value.NavGuideGeometries != null)
                {                   
                    foreach (NavGuideGeometryObject drawObj in kv.Value.NavGuideGeometries)
                    {
                        if (CanGetBoundBox(drawObj, kv.Value))
                        {
                            fieldInfo.FieldObjectsBoundBox = fieldInfo.FieldObjectsBoundBox == null ? drawObj.FieldGeometry.GetBoundingBox() : fieldInfo.FieldObjectsBoundBox.Join(drawObj.FieldGeometry.GetBoundingBox());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The stretched IncreaseLine is left out of the bounding box, since its long extensions
        /// would blow up the extent.
        /// </summary>
        private static bool CanGetBoundBox(NavGuideGeometryObject drawObj, NavGuideObject navGuideObject)
        {
            if (drawObj.FieldGeometry == null)
                return false;

            if (navGuideObject.NavGuideType != NavGuideObjectTypes.Contour)
                return true; 

            if (drawObj.Attributes == null || drawObj.Attributes.Count == 0 || !drawObj.Attributes.ContainsKey("Type"))
            {
                return false;
            }

            NavGuideContour navGuideContour = (NavGuideContour)drawObj.Attributes["Type"];
            if (navGuideContour == NavGuideContour.IncreaseLine)
                return false;

            return true;
        }

        private static void CheckNullValueGeometry(ref FieldInfo fieldInfo)
        {
            foreach (NavGuideObjectTypes item in fieldInfo.AvailableFieldInfo.GetSelectedFlags())
            {
                if (fieldInfo.FieldObjects.ContainsKey(item))
                {
                    if (fieldInfo.FieldObjects[item].NavGuideGeometries == null || fieldInfo.FieldObjects[item].NavGuideGeometries.First().FieldGeometry == null)
                    {
                        fieldInfo.FieldObjects.Remove(item);
                        fieldInfo.AvailableFieldInfo &= ~item;
                    }
                }
            }
        }

        private static void ReadApplicationMap(string fsifFile, string file,ref FieldInfo fieldInfo)
        {
            // The database is copied out to a temp file, deserialized and deleted again, and a
            // previous leftover is removed first.
            string fileName = System.IO.Path.Combine(FolderClassHelper.Folder.GetTempFolder(), "tmp.s3db");

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            if (navGuideDesktopFSIFReader.CopyFileFromFSIF(file, fileName, fsifFile))
            {
                SQLiteConnectionStringBuilder sqliteDB = new SQLiteConnectionStringBuilder("Data Source = " + fileName + "; New = true; Compress = True; Version = 3");
                LGeoObjectCollection objList = new LGeoObjectCollection();

                using (SQLiteConnection sqliteConn = new SQLiteConnection(sqliteDB.ToString()))
                {
                    LGeoSQLiteSerializer.DeSerializeObjects(sqliteConn, ref  objList);
                }
                File.Delete(fileName);

                fieldInfo.AvailableFieldInfo |= (NavGuideObjectTypes.ApplicationMap);
                NavGuideObject navGuideObject = new NavGuideObject();
                navGuideObject.CanDraw = true;
                navGuideObject.NavGuideType = NavGuideObjectTypes.ApplicationMap;           
                navGuideObject.NavGuideGeometries = AddApplicationMapGeometry(objList);

                fieldInfo.FieldObjects = fieldInfo.FieldObjects ?? new Dictionary<NavGuideObjectTypes, NavGuideObject>();
                fieldInfo.FieldObjects.Add(navGuideObject.NavGuideType, navGuideObject);
            }
        }

        private static List<NavGuideGeometryObject> AddApplicationMapGeometry(LGeoObjectCollection objList)
        {
            List<NavGuideGeometryObject> list = new List<NavGuideGeometryObject>();

            foreach (LGeoTreatmentMap map in objList)
            {
                foreach (LGeoTreatmentPolygon poly in map.TreatmentPolygons)
                {
                    foreach (LGeoPolygon polygonPart in poly.Polygon.Polygons)
                    {
                        NavGuideGeometryObject drawObj = new NavGuideGeometryObject();
                        List<Point> points = new List<Point>();
                        foreach (LGeoCoordinate coord in polygonPart.Coordinates)
                        {
                            points.Add(new Point(coord.X, coord.Y));
                        }
                        LinearRing linearRing = new LinearRing(points);
                        drawObj.FieldGeometry = new Polygon(linearRing);

                        drawObj.Attributes = new Attribute();
                        drawObj.Attributes.Add("Code", poly.TreatmentZone.Code);
                        drawObj.Attributes.Add("Designator", poly.TreatmentZone.Designator);
                        drawObj.Attributes.Add("IsoColor", poly.TreatmentZone.IsoColor);
                        drawObj.Attributes.Add("UnitName", poly.TreatmentZone.UnitName);
                        drawObj.Attributes.Add("Value", poly.TreatmentZone.Value);
                        drawObj.ObjectColor = ISOColor.GetISOColorHalfTransparent(poly.TreatmentZone.IsoColor);
                        list.Add(drawObj);
                    }              
                }   
            }

            return list;
        }
      
        private static void CheckForContour(PNxFileReader reader, string fieldName, NavGuideObjectTypes ngType, ref FieldInfo fieldInfo)
        {
            int modeInt = reader.PNxHeader.SessionData.NavMode;

            if (!Enum.IsDefined(typeof(NavGuideContour), modeInt))
                return;


            NavGuideContour navGuideContour = (NavGuideContour)Enum.ToObject(typeof(NavGuideContour), modeInt);

            // AB and A-plus-angle lines need reference points to be set. The two contour modes
            // instead rely on the contour file.
            if ((reader.PNxHeader.SessionData.RefPunkteGesetzt &&
                (navGuideContour == NavGuideContour.ABLine ||
                 navGuideContour == NavGuideContour.AplusAngle)) ||
                navGuideContour == NavGuideContour.IdenticalContour ||
                navGuideContour == NavGuideContour.SmoothedContour)
            {
                NavGuideObject navGuideObject = new NavGuideObject();
                navGuideObject.CanDraw = true;
                navGuideObject.NavGuideType = ngType;
                navGuideObject.NavGuideGeometries = AddTramLineGeometry(reader, fieldName, ngType, navGuideContour);
                fieldInfo.FieldObjects.Add(ngType, navGuideObject);
            }
        }

        private static List<NavGuideGeometryObject> AddTramLineGeometry(PNxFileReader reader, string fieldName, NavGuideObjectTypes ngType, NavGuideContour navGuideContour)
        {
            List<NavGuideGeometryObject> list = new List<NavGuideGeometryObject>();
            list.Add(new NavGuideGeometryObject() { Attributes = new Attribute("Type", navGuideContour), ObjectColor = Color.Transparent, FieldGeometry = GetTramLineGeometry(reader, fieldName, navGuideContour) });

            // AB and A-plus-angle lines get a second, stretched copy for display.
            if (navGuideContour == NavGuideContour.ABLine || navGuideContour == NavGuideContour.AplusAngle)
            {
                list.Add(new NavGuideGeometryObject() { Attributes = new Attribute("Type", NavGuideContour.IncreaseLine), ObjectColor = Color.Transparent, FieldGeometry = StretchLine((LineString)list[0].FieldGeometry) });
            }

            return list;
        }

        private static Geometry GetTramLineGeometry(PNxFileReader reader, string fieldName, NavGuideContour navGuideContour)
        {
            if (navGuideContour == NavGuideContour.ABLine)
            {
                List<Point> points = new List<Point>();
                points.Add(new Point(reader.PNxHeader.SessionData.RefPunkt1x, reader.PNxHeader.SessionData.RefPunkt1y));
                points.Add(new Point(reader.PNxHeader.SessionData.RefPunkt2x, reader.PNxHeader.SessionData.RefPunkt2y));
                return new LineString(points);            
            }
            else if (navGuideContour == NavGuideContour.IdenticalContour || navGuideContour == NavGuideContour.SmoothedContour)
            {
                return ReadContourFile(reader, fieldName);
            }
            else //NavGuideContour.AplusAngle
            {
                GeoPoint geoPointA = new GeoPoint(reader.PNxHeader.SessionData.RefPunkt1x, reader.PNxHeader.SessionData.RefPunkt1y);
                double course = reader.PNxHeader.SessionData.APlusWinkel;
                // B is placed at offset 20 from A along the negated stored course, only to give
                // the line a direction.
                GeoPoint geoPointB = GeoBerechnungen.GradKoordinatePlusOffset(geoPointA, course * -1, 20);
                List<Point> points = new List<Point>();
                points.Add(new Point(geoPointA.X, geoPointA.Y));
                points.Add(new Point(geoPointB.X, geoPointB.Y));
                return new LineString(points);
            }
            
        }

        private static Geometry ReadContourFile(PNxFileReader reader, string fieldName)
        {
            string file = string.Format("{0}.{1}", fieldName, "contour.dat");

            if (!navGuideDesktopFSIFReader.ExistFile(reader.FSIFFileName, file))
                return null;

            string fsifFile = reader.FSIFFileName.Substring(0, reader.FSIFFileName.LastIndexOf('.'));

            if (FSIFFilesystem.IsLocked(fsifFile))
            {
                FSIFFilesystem.Unlock(fsifFile);
            }

            List<ContourStruct> listContours = new List<ContourStruct>();
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsifFile, FSIFFilesystem.StartFlags.FS_READ))
            {
                if (fileSystem.FileGetSize(file) != 0)
                {
                    long filesize = fileSystem.FileGetSize(file);
                    // Contour records are 40 bytes: two ints followed by four doubles, the same
                    // layout CreateContourFile writes. A trailing partial record is ignored by the
                    // integer division.
                    long recordCount = filesize / 40;

                    using (FSIFFileStream fileStream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDONLY))
                    {
                        using (BinaryReader binReader = new BinaryReader(fileStream))
                        {
                            for (int i = 0; i < recordCount; i++)
                            {
                                listContours.Add(new ContourStruct()
                                {
                                    Dimension = binReader.ReadInt32(),
                                    ErrorCode = binReader.ReadInt32(),
                                    CoordinateX = binReader.ReadDouble(),
                                    CoordinateY = binReader.ReadDouble(),
                                    CoordinateZ = binReader.ReadDouble(),
                                    Course = binReader.ReadDouble()
                                });
                            }
                        }
                        fileStream.Close();
                    }
                }
                fileSystem.Close();
            }

            // A line needs at least two points, so shorter contours yield no geometry.
            if (listContours.Count < 2)
                return null;

            List<Point> points = new List<Point>();
            foreach (ContourStruct item in listContours)
            {
                points.Add(new Point(item.CoordinateX, item.CoordinateY));
            }

            return new LineString(points);
        }

        /// <summary>
        /// Adds one point before the first vertex and one after the last, each computed from the
        /// end vertex, the bearing to its neighbour and an offset of -2500. The line needs at least
        /// two vertices.
        /// </summary>
        internal static Geometry StretchLine(LineString lineString)
        {
            double gradWinkelZwischenZweiPunkten = 360.0 - GeoBerechnungen.GradWinkelZwischenZweiPunkten(lineString.Vertices[0].Y,
                lineString.Vertices[0].X, lineString.Vertices[1].Y, lineString.Vertices[1].X);
            GeoPoint graddKoordinatePlusOffset = GeoBerechnungen.GradKoordinatePlusOffset(
                new GeoPoint(lineString.Vertices[0].X, lineString.Vertices[0].Y), gradWinkelZwischenZweiPunkten, -2500.0);

            var maxIndex = lineString.Vertices.Count() - 1;
            gradWinkelZwischenZweiPunkten = 360.0 - GeoBerechnungen.GradWinkelZwischenZweiPunkten(lineString.Vertices[maxIndex].Y,
                lineString.Vertices[maxIndex].X, lineString.Vertices[maxIndex - 1].Y, lineString.Vertices[maxIndex - 1].X);
            GeoPoint graddKoordinatePlusOffsetB = GeoBerechnungen.GradKoordinatePlusOffset(
                new GeoPoint(lineString.Vertices[maxIndex].X, lineString.Vertices[maxIndex].Y), gradWinkelZwischenZweiPunkten, -2500.0);

            List<Point> pointList = new List<Point>();
            pointList.Add(new Point(graddKoordinatePlusOffset.X, graddKoordinatePlusOffset.Y));
            pointList.AddRange(lineString.Vertices);
            pointList.Add(new Point(graddKoordinatePlusOffsetB.X, graddKoordinatePlusOffsetB.Y));
            return new LineString(pointList);
        }

        private static void AddFieldObjectType(PNxFileReader reader, NavGuideObjectTypes ngType, ref FieldInfo fieldInfo)
        {
            NavGuideObject navGuideObject = new NavGuideObject();
            navGuideObject.CanDraw = true;
            navGuideObject.NavGuideType = ngType;
            navGuideObject.NavGuideGeometries = AddGeometry(reader, ngType);
            navGuideObject.AreaSizeGross = GetGrossAreaSize(navGuideObject.NavGuideGeometries);
            navGuideObject.AreaSizeNet = GetNetAreaSize(navGuideObject.NavGuideGeometries);
            fieldInfo.FieldObjects.Add(ngType, navGuideObject);
        }

        private static List<NavGuideGeometryObject> AddGeometry(PNxFileReader reader, NavGuideObjectTypes ngType)
        {
            return new List<NavGuideGeometryObject>(){new NavGuideGeometryObject() 
                                                    { Attributes = null, ObjectColor = Color.Transparent, 
                                                      FieldGeometry = GetGeometry(reader, ngType) }};
        }

        private static Geometry GetGeometry(PNxFileReader reader, NavGuideObjectTypes navGuideObjectTypes)
        {
            if (reader.PNxPoints == null)
                return null;

            if (navGuideObjectTypes == NavGuideObjectTypes.Obstacle)
            {
                MultiPoint spatialPoint = new MultiPoint();

                // Each obstacle zone contributes only its first point.
                for (int i = 0; i < reader.PNxHeader.RecordStruct.GetLength(0); i++)
                {
                    List<Point> points = GetSpatialPointList(reader, i);
                    if (navGuideObjectTypes == NavGuideObjectTypes.Obstacle)
                    {
                        spatialPoint.Points.Add(new Point(points[0].X, points[0].Y));
                    }
                }
                return spatialPoint;
            }
            else
            {
                MultiPolygon spatialPolygon = new MultiPolygon();

                for (int i = 0; i < reader.PNxHeader.RecordStruct.GetLength(0); i++)
                {
                    List<Point> points = GetSpatialPointList(reader, i);
                    LinearRing ring = new LinearRing(points);
                    spatialPolygon.Polygons.Add(new Polygon(ring));
                }
                return spatialPolygon;              
            }
        }

        private static List<Point> GetSpatialPointList(PNxFileReader reader, int index)
        {
            int i = 0;
            int pointCount = reader.PNxPoints[index].GetLength(0);
            List<Point> points = new List<Point>();
            GeoPoint[] geoPoints = new GeoPoint[pointCount];

            foreach (PnrFileStruct item in reader.PNxPoints[index])
            {
                geoPoints[i].X = item.GpsX / 1e7;
                geoPoints[i].Y = item.GpsY / 1e7;
                Point point = new Point();
                point.X = geoPoints[i].X;
                point.Y = geoPoints[i].Y;
                points.Add(point);
                i++;
            }
            return points;
        }

        /// <summary>
        /// Returns null when the image is missing or not .iio, or when the .pnh has size 0.
        /// </summary>
        private static PNxFileReader ReadPNxFile(string iioPathFile, string fileName)
        {
            if (!File.Exists(iioPathFile))
                return null;

            if (!iioPathFile.EndsWith(".iio"))
                return null;

            string pnh = fileName + ".pnh";
            string pnr = fileName + ".pnr";

            PNxFileReader reader = null;

            iioPathFile = iioPathFile.Substring(0, iioPathFile.LastIndexOf('.'));

            if (FSIFFilesystem.IsLocked(iioPathFile))
            {
                FSIFFilesystem.Unlock(iioPathFile);
            }

            using (FSIFFilesystem fileSystem = new FSIFFilesystem(iioPathFile, FSIFFilesystem.StartFlags.FS_READ))
            {
                // Both streams are open while the reader is constructed, so it must read all data
                // in its constructor.
                if (fileSystem.FileGetSize(pnh) != 0)
                {
                    using (FSIFFileStream fileStream_PNH = new FSIFFileStream(fileSystem, pnh, FSIFFileStream.OpenFlags.O_RDONLY))
                    {
                        using (FSIFFileStream fileStream_PNR = new FSIFFileStream(fileSystem, pnr, FSIFFileStream.OpenFlags.O_RDONLY))
                        {
                            reader = new PNxFileReader(fileStream_PNH, fileStream_PNR, iioPathFile);
                            fileStream_PNR.Close();
                        }
                        fileStream_PNH.Close();
                    }
                }
                fileSystem.Close();
            }

            return reader;
        }

        /// <summary>
        /// Sums exterior areas minus holes. It handles only lists whose geometries are all Polygon
        /// or all MultiPolygon; a mix returns 0.
        /// </summary>
        internal static double GetGrossAreaSize(List<NavGuideGeometryObject> list)
        {
            double returnValue = 0;
            if (list.FirstOrDefault().FieldGeometry == null)
                return returnValue;

            // GroupBy reads GetType on every element, so any null FieldGeometry after the first
            // one throws here.
            var tmpTypes = list.GroupBy(v => v.FieldGeometry.GetType());
            if (tmpTypes.Count() == 1 && tmpTypes.First().Key == typeof(Polygon))
            {
                MultiPolygon data = GetMultiPolygonFromPolygonList(list.Select(v => v.FieldGeometry));
                returnValue = GetAreaSizeFromMultipolygon(returnValue, data);

            }
            else if (tmpTypes.Count() == 1 && tmpTypes.First().Key == typeof(MultiPolygon))
            {
                foreach (NavGuideGeometryObject drawObj in list)
                {
                    if (drawObj.FieldGeometry == null)
                        continue;
                    if (drawObj.FieldGeometry.GetType() == typeof(MultiPolygon))
                    {
                        returnValue = GetAreaSizeFromMultipolygon(returnValue, (MultiPolygon)drawObj.FieldGeometry);
                    }
                }
            }

            return returnValue;
        }

        private static MultiPolygon GetMultiPolygonFromPolygonList(IEnumerable<Geometry> polygonList)
        {
            MultiPolygon data = new MultiPolygon();

            foreach (Polygon polygon in polygonList)
            {
                if (polygon == null)
                    continue;

                data.Polygons.Add(polygon);
            }

            return data;
        }

        /// <summary>
        /// Accumulates into the passed value, so callers can chain several multipolygons into one
        /// total.
        /// </summary>
        private static double GetAreaSizeFromMultipolygon(double value, MultiPolygon multiPolygon)
        {
            foreach (Polygon polygon in multiPolygon.Polygons)
            {
                value += GetAreaSize(polygon.ExteriorRing);
                value -= GetAreaSizeFromInteriorRings(polygon.InteriorRings);
            }

            return value;
        }

        private static double GetAreaSizeFromInteriorRings(List<LinearRing> list)
        {
            double returnValue = 0;

            if (list == null || list.Count == 0)
                return returnValue;

            foreach (LinearRing ring in list)
            {
               returnValue += GetAreaSize(ring);
            }

            return returnValue;
        }

        private static double GetAreaSize(LinearRing linearRing)
        {
            double area = 0;

            if (linearRing.Vertices.Count < 3)
                return area;

            List<GeoPoint> geoPointList = new List<GeoPoint>();
            foreach (Point item in linearRing.Vertices)
            {
                geoPointList.Add(new GeoPoint(item.X, item.Y));
            }

            area = GeoBerechnungen.GradFlaecheBerechnen(geoPointList.ToArray(), (uint)geoPointList.Count);

            return area;
        }

        /// <summary>
        /// Net area is computed from the union, so overlaps count once. Gross area sums each
        /// polygon as it is. Example: two 1 ha squares overlapping by 0.2 ha give gross 2.0 ha and
        /// net 1.8 ha.
        /// </summary>
        internal static double GetNetAreaSize(List<NavGuideGeometryObject> list)
        {
            double returnValue = 0;

            if (list.FirstOrDefault().FieldGeometry == null)
                return returnValue;

            var tmpTypes = list.GroupBy(v => v.FieldGeometry.GetType());
            if (tmpTypes.Count() == 1 && tmpTypes.First().Key == typeof(Polygon))
            {
                MultiPolygon data = GetMultiPolygonFromPolygonList(list.Select(v => v.FieldGeometry));
                MultiPolygon unionMultiPolygon = UnionMultiPolygon(data);
                returnValue = GetAreaSizeFromMultipolygon(returnValue, unionMultiPolygon);

            }
            else if (tmpTypes.Count() == 1 && tmpTypes.First().Key == typeof(MultiPolygon))
            {

                foreach (NavGuideGeometryObject drawObj in list)
                {
                    if (drawObj.FieldGeometry == null)
                        continue;
                    if (drawObj.FieldGeometry.GetType() == typeof(MultiPolygon))
                    {
                        MultiPolygon unionMultiPolygon = UnionMultiPolygon((MultiPolygon)drawObj.FieldGeometry);
                        returnValue = GetAreaSizeFromMultipolygon(returnValue, unionMultiPolygon);
                    }
                }
            }

            return returnValue;
        }

        internal static void InteriorRingsToGpcPoly(List<LinearRing> list, ref GpcWrapper.Polygon polygon)
        {
            if (list == null || list.Count == 0)
                return;

            foreach (LinearRing ring in list)
            {
                RingToGpcPoly(ring, true, ref polygon);
            }
        }

        internal static void RingToGpcPoly(LinearRing linearRing, bool isHole, ref GpcWrapper.Polygon polygon)
        {
            // Rings with fewer than 3 vertices cannot form an area and are left out of the GPC
            // polygon.
            if (linearRing.Vertices.Count < 3)
                return;

            int i = 0;
            VertexList vertexList = new VertexList();
            vertexList.Vertex = new Vertex[linearRing.Vertices.Count];
            vertexList.NofVertices = linearRing.Vertices.Count;
            foreach (Point item in linearRing.Vertices)
            {
                vertexList.Vertex[i].X = item.X;
                vertexList.Vertex[i].Y = item.Y;
                i++;
            }

            polygon.AddContour(vertexList, isHole);
        }

        /// <summary>
        /// Unions all polygons, so overlapping areas are counted once. GPC contours come back as
        /// outer rings and holes; each hole is attached to every outer ring that contains any of
        /// its vertices.
        /// </summary>
        public static MultiPolygon UnionMultiPolygon(MultiPolygon multiPolygon)
        {
            List<GpcWrapper.Polygon> list = new List<GpcWrapper.Polygon>();
            foreach (Polygon polygon in multiPolygon.Polygons)
            {
               
                GpcWrapper.Polygon tmpPolygondata = new GpcWrapper.Polygon();
                RingToGpcPoly(polygon.ExteriorRing, false, ref tmpPolygondata);
                InteriorRingsToGpcPoly(polygon.InteriorRings, ref tmpPolygondata);
                list.Add(tmpPolygondata);

            }

            GpcWrapper.Polygon clip = ClipMultiThread(list);

            MultiPolygon resultPolygon = new MultiPolygon();
            resultPolygon.Polygons = new List<Polygon>();

            List<LinearRing> intenriorRings = new List<LinearRing>();
            List<List<GeoPoint>> tmpPolyList = new List<List<GeoPoint>>();
            LinearRing linearRing;
            Polygon polygonTmp;
            for(int i = 0; i < clip.NofContours; i++)
            {
                VertexList tmpPolygon = clip.Contour[i];
                
                List<Point> points = new List<Point>();
                List<GeoPoint> tmpGeoPoint = new List<GeoPoint>();
                foreach (Vertex item in tmpPolygon.Vertex)
                {
                    points.Add(new Point(item.X, item.Y));
                    tmpGeoPoint.Add(new GeoPoint(item.X , item.Y));
                }

                linearRing = new LinearRing(points);

                if (clip.ContourIsHole[i])
                {
                    intenriorRings.Add(linearRing); 
                }
                else
                {                   
                    polygonTmp = new Polygon(linearRing);
                    resultPolygon.Polygons.Add(polygonTmp);
                    tmpPolyList.Add(tmpGeoPoint);
                }

            }

            // Holes are matched after all outers are known, because GPC does not promise that a
            // hole follows its outer contour.
            if (intenriorRings != null && resultPolygon.Polygons != null && resultPolygon.Polygons.Count > 0)
            {
                foreach (LinearRing iRing in intenriorRings)
                {
                    for (int i = 0; i < resultPolygon.Polygons.Count; i++)
                    {
                        if (InteriorRingTouchPolygon(tmpPolyList[i].ToArray(), iRing))
                        {
                            if (resultPolygon.Polygons[i].InteriorRings == null)
                            {
                                resultPolygon.Polygons[i].InteriorRings = new List<LinearRing>();
                                
                            }

                            resultPolygon.Polygons[i].InteriorRings.Add(iRing);
                        }
                    }
                }
            }
           
            return resultPolygon;
        }

        private static bool InteriorRingTouchPolygon(GeoPoint[] geoPoint, LinearRing interiorRing)
        {
            foreach (Point vertice in interiorRing.Vertices)
            {
                if (GeoBerechnungen.GeoPointInPolygon(geoPoint, geoPoint.Count(), vertice.X, vertice.Y))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits the union across threads in chunks of ceil(n / threads). Example: 10 polygons on
        /// 4 cores gives chunks of 3, 3, 3 and 1. Each chunk is unioned on its own, and the partial
        /// results are then unioned in order. With no more polygons than cores, or with one core,
        /// everything runs on the calling thread.
        /// </summary>
        private static GpcWrapper.Polygon ClipMultiThread(List<GpcWrapper.Polygon> polygonList)
        {
            int numOfThreads = Environment.ProcessorCount;

            if (polygonList.Count <= numOfThreads || numOfThreads == 1)
                return WrapPolygon(polygonList);


            List<WrapPolygonCallback> list = new List<WrapPolygonCallback>();
            List<IAsyncResult> listAsyncResult = new List<IAsyncResult>();
            List<GpcWrapper.Polygon> tmpPolygonList = new List<GpcWrapper.Polygon>();

            int count = (int)Math.Ceiling((double)(polygonList.Count) / numOfThreads);

            for (int i = 0; i < numOfThreads; i++)
            {
                for (int j = 0; j < polygonList.Count; j++)
                {
                    tmpPolygonList.Add(polygonList[j]);

                    if (tmpPolygonList.Count == count)
                    {
                        break;
                    }
                }

                if (tmpPolygonList.Count > 0)
                {
                    list.Add(new WrapPolygonCallback(WrapPolygon));
                    listAsyncResult.Add(list[i].BeginInvoke(tmpPolygonList, null, null));
                }
                // Removing the consumed chunk from the front means every pass takes the next
                // elements from index 0. This also empties the caller's list.
                polygonList.RemoveRange(0, tmpPolygonList.Count);
                tmpPolygonList = new List<GpcWrapper.Polygon>();
            }
            GpcWrapper.Polygon retValue = new GpcWrapper.Polygon();
            for (int i = 0; i < listAsyncResult.Count; i++)
            {
                // Waits for each chunk and folds it into the running union. Union is
                // order-independent, so the result does not depend on which thread finishes first.
                listAsyncResult[i].AsyncWaitHandle.WaitOne();

                retValue = GpcWrapper.GpcWrapper.Clip(GpcOperation.Union, list[i].EndInvoke(listAsyncResult[i]), retValue);
            }

            return retValue;
        }

        private delegate GpcWrapper.Polygon WrapPolygonCallback(List<GpcWrapper.Polygon> polygonList);

        private static GpcWrapper.Polygon WrapPolygon(List<GpcWrapper.Polygon> polygonList)
        {
            
            GpcWrapper.Polygon polygon = new GpcWrapper.Polygon();

            foreach (GpcWrapper.Polygon item in polygonList)
            {
                polygon = GpcWrapper.GpcWrapper.Clip(GpcOperation.Union, item, polygon);
            }

            return polygon;
        }

        public static FieldInfo GetFieldInfo(string fsifFile, string fieldName)
        {
            return _GetFieldInfo(fsifFile, fieldName);
        }

        internal static bool CreateField(string fsifFile, string fieldName)
        {
            return _CreateField(fsifFile, fieldName);
        }

        internal static bool DeleteFieldSection(string fsifFile, string fieldName, NavGuideObjectTypes section) 
        {
            return _DeleteFieldSection(fsifFile, fieldName, section);
        }

        internal static bool ImportApplicationMap(string fsifFile, string fieldName, string file, ApplicationMapType appMapType)
        {
            return _ImportApplicationMap(fsifFile, fieldName, file, appMapType);
        }

        internal static bool ImportObstacle(string fsifFile, string fieldName, string file)
        {
            return _ImportObstacle(fsifFile, fieldName, file);
        }

        internal static bool ImportBoundary(string fsifFile, string fieldName, string file)
        {
            return _ImportBoundary(fsifFile, fieldName, file);
        }

        internal static bool ImportBoundaryManual(string fsifFile, string fieldName, string srid, List<GeoPoint> points)
        {
            return _ImportBoundaryManual(fsifFile, fieldName, srid, points);
        }

        internal static bool ImportContourABLine(string fsifFile, string fieldName, GeoPoint geoPointA, GeoPoint geoPointB)
        {
            return _ImportContourABLine(fsifFile, fieldName, geoPointA, geoPointB);
        }

        internal static bool ImportContourAplusAngle(string fsifFile, string fieldName, GeoPoint geoPoint, double angularDegree)
        {
            return _ImportContourAplusAngle(fsifFile, fieldName, geoPoint, angularDegree);
        }

        internal static bool ImportContour(string fsifFile, string fieldName, string file, NavGuideContour navGuideContour)
        {
            return _ImportContour(fsifFile, fieldName, file, navGuideContour);
        }
    }
}

/*
 * Keeps the list of fields held in a navigation store file found on a USB device, together with a
 * cache of each field's details that is read on demand. The constructor finds the store file and
 * reads the field names, store version and UTF8 flag; every later call passes these values to the
 * reader. Field names are held in display form, and when UTF8 is set they are converted to the
 * stored form before each call into the store. Create, delete and rename calls update the store
 * first and change the name list and cache only when the store reports success. Section deletion
 * and export work only on fields whose details are already cached by GetFieldDetails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Peltator.Api.UI.InternalThread;
using Peltator.Api.Threading;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;

namespace navGuideDesktopV2.Struct
{
    /// <summary>
    /// FieldList. Es können nur Änderungen an den Feldinformationen / Feldgeometrien gemacht werden.
    /// </summary>
    public class FieldList
    {
        private static log4net.ILog m_Logger = log4net.LogManager.GetLogger("FieldList.cs");
        private Form m_ParentForm = null;
        /// <summary>
        /// Cache of read field details, keyed by the display name that was passed to
        /// GetFieldDetails; it stays null until the first read and is set back to null by Close.
        /// </summary>
        private Dictionary<string, FieldInfo> m_FieldInfos = null;

        /// <summary>
        /// Store path taken from the USB device; an empty string means no field names were read.
        /// </summary>
        public string NGStoreFile { get; private set; }
        public List<string> FieldNames { get; private set; }
        public NavGuideVersion Version { get; private set; }
        /// <summary>
        /// When true, names are converted between display form and stored form in both directions.
        /// </summary>
        public bool UTF8 { get; private set; }

        public FieldList(Form parent)
        {
            NGStoreFile = USBInfo.GetNGStoreFromUSB();
            m_ParentForm = parent;
            // Must run after NGStoreFile is set, because the field names are read from that path.
            DetermineFieldNames();
        }
        /// <summary>
        /// Runs only if Close was not called, because Close suppresses finalization.
        /// </summary>
        ~FieldList()
        {
            Close();
        }

        /// <summary>
        /// After this call FieldNames is null, so the create, delete, export and rename calls
        /// return early until a new list is built.
        /// </summary>
        public void Close()
        {
            if ( FieldNames != null )
            {
                FieldNames.Clear();
                FieldNames = null;
            }
            if (m_FieldInfos != null)
            {
                m_FieldInfos.Clear();
                m_FieldInfos = null;
            }
            FolderClassHelper.Folder.DeleteTempFolder();
            // Once closed, the finalizer must not delete the temporary folder again while the
            // next list works in it.
            GC.SuppressFinalize(this);
        }

        //routinen für SchlagInformationen

        /// <summary>
        /// Liest SchlagInformationen und die Informationen der einzelnen NavGuideObjekte
        /// </summary>
        /// <param name="fieldName">der Basename des Schlages der gelesen werden soll</param>
        /// <returns>ein FieldInfo-Objekt mit allen Informationen</returns>
        public FieldInfo GetFieldDetails(string fieldName)
        {
            // The cache is created lazily, so a closed list can still read details again.
            if (m_FieldInfos == null)
            {
                m_FieldInfos = new Dictionary<string, FieldInfo>();
            }
            FieldInfo fieldInfo = null;
            // A cache hit skips the store read; corrupted placeholders are cached too, so the
            // error message appears once per name until RefreshFieldDetail removes the entry.
            if (m_FieldInfos.ContainsKey(fieldName)) fieldInfo = m_FieldInfos[fieldName];
            if (fieldInfo == null)
            {
                IndependentThread readFieldInfo = null;
                bool successfull = false;
                // The reader expects the stored form of the name.
                string origFileName = (UTF8) ? GlobalMethods.EncodedANSIToUTF8(fieldName) : fieldName;
                readFieldInfo = new IndependentThread(m_ParentForm, IndependentThread.DialogProperty.baseForm);
                readFieldInfo.Start(() =>
                {
                    GlobalMethods.SetUserdefinedCulture();
                    // The callback is the only place that sets successfull and fieldInfo;
                    // GetFieldInfo always reports true, so the flag stays false only when the
                    // callback never ran.
                    Timeout.Start(() => { return GetFieldInfo(origFileName, (s, fi) => { successfull = s; fieldInfo = fi; }); }, 10 * 1000, 0, 1);
                });
                // The flags are read right after Start returns; a false flag yields a placeholder
                // with no sections, marked Corrupted and cached under the display name.
                if (!successfull)
                {
                    MessageBox.Show(MultiLang.ml.ml_string(157, "Die Daten konnten nicht gelesen werden, wahrscheinlich ist die Datei korrupt!"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    fieldInfo = new FieldInfo();
                    fieldInfo.FieldName = fieldName;
                    fieldInfo.FileName = (UTF8) ? GlobalMethods.EncodedANSIToUTF8(fieldName) : fieldName;
                    fieldInfo.AvailableFieldInfo = NavGuideObjectTypes.None;
                    fieldInfo.Corrupted = true;
                    m_FieldInfos.Add(fieldName, fieldInfo);
                }
                else if (fieldInfo != null && fieldInfo.FieldName != null)
                {
                    fieldInfo.FileName = fieldInfo.FieldName;
                    fieldInfo.FieldName = (UTF8) ? GlobalMethods.EncodedUTF8ToANSI(fieldInfo.FieldName) : fieldInfo.FieldName;
                    m_FieldInfos.Add(fieldName, fieldInfo);
                }
                else
                {
                    fieldInfo = new FieldInfo();
                    fieldInfo.FieldName = fieldName;
                    fieldInfo.FileName = (UTF8) ? GlobalMethods.EncodedANSIToUTF8(fieldName) : fieldName;
                    fieldInfo.AvailableFieldInfo = NavGuideObjectTypes.None;
                }
            }
            return fieldInfo;
        }

        /// <summary>
        /// Always reports success through the callback and the return value; any exception from the
        /// reader propagates to the caller instead.
        /// </summary>
        private bool GetFieldInfo(string origFileName, Action<bool, FieldInfo> result)
        {
            FieldInfo fieldInfo = navGuideDesktopFSIFReader.GetFieldInfo(this.NGStoreFile, origFileName, this.Version);
            result(true, fieldInfo);
            return true;
        }

        /// <summary>
        /// Drops the cached details so that the next GetFieldDetails call reads the store again;
        /// unknown names are ignored.
        /// </summary>
        public void RefreshFieldDetail(string fieldName)
        {
            if (m_FieldInfos != null)
            {
                if (m_FieldInfos.ContainsKey(fieldName)) m_FieldInfos.Remove(fieldName);
            }
        }

        /// <summary>
        /// Every bit of navGuideObject must be set in AvailableFieldInfo, and the same value is
        /// then used as the FieldObjects key, so it is expected to name one object type.
        /// </summary>
        public bool CanNavGuideObjectTypeDraw(string fieldName, NavGuideObjectTypes navGuideObject)
        {
            if (!m_FieldInfos.ContainsKey(fieldName) || m_FieldInfos[fieldName] == null || (m_FieldInfos[fieldName].AvailableFieldInfo & navGuideObject) != navGuideObject)
            {
                return false;
            }
            return m_FieldInfos[fieldName].FieldObjects[navGuideObject].CanDraw;
        }

        /// <summary>
        /// Uses the same availability test as CanNavGuideObjectTypeDraw and silently ignores fields
        /// or types that are not available.
        /// </summary>
        public void AllowDrawNavGuideObjectType(string fieldName, NavGuideObjectTypes navGuideObject, bool allow)
        {
            if (!m_FieldInfos.ContainsKey(fieldName) || m_FieldInfos[fieldName] == null || (m_FieldInfos[fieldName].AvailableFieldInfo & navGuideObject) != navGuideObject)
            {
                return;
            }
            m_FieldInfos[fieldName].FieldObjects[navGuideObject].CanDraw = allow;
        }

        /// <summary>
        /// The duplicate test uses a case-sensitive List.Contains, unlike RenameField; the display
        /// name is added only after the store creates the field.
        /// </summary>
        public bool CreateNewField(string fieldName)
        {
            if (FieldNames == null)
            {
                return false;
            }
            if (FieldNames.Contains(fieldName))
            {
                return false;
            }
            string convFieldName;
            if (UTF8)
            {
                convFieldName = GlobalMethods.EncodedANSIToUTF8(fieldName);
            }
            else
            {
                convFieldName = fieldName;
            }
            if (navGuideDesktopFSIFReader.CreateField(NGStoreFile, convFieldName, Version))
            {
                FieldNames.Add(fieldName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Names that are not listed are ignored; a store error is logged and not rethrown, leaving
        /// the list and cache unchanged.
        /// </summary>
        public void DeleteField(string fieldName)
        {
            if (FieldNames == null)
            {
                return;
            }
            if (!FieldNames.Contains(fieldName))
            {
                return;
            }
            string convFieldName;
            if (UTF8)
            {
                convFieldName = GlobalMethods.EncodedANSIToUTF8(fieldName);
            }
            else
            {
                convFieldName = fieldName;
            }
            // Any cached FieldInfo for the name is dropped once the store deletion succeeds.
            try
            {
                navGuideDesktopFSIFReader.DeleteFile(NGStoreFile, convFieldName, ".*");
                FieldNames.Remove(fieldName);
                RefreshFieldDetail(fieldName);
            }
            catch (Exception e)
            {
                m_Logger.Error(MultiLang.ml.ml_string(158, "Löschen eines Schlages.") + Environment.NewLine + e.Message, e);
            }
        }

        /// <summary>
        /// Each name is deleted on its own, so a failing name is logged and the loop goes on with
        /// the rest.
        /// </summary>
        public void DeleteFields(List<string> fieldNames)
        {
            foreach (string fieldName in fieldNames)
            {
                DeleteField(fieldName);
            }
        }

        /// <summary>
        /// Needs the field's details in the cache, so GetFieldDetails must run first; export errors
        /// are logged and not rethrown.
        /// </summary>
        public void ExportField(string fieldName)
        {
            if (FieldNames == null)
            {
                return;
            }
            if (!FieldNames.Contains(fieldName))
            {
                return;
            }
            if (!m_FieldInfos.ContainsKey(fieldName))
            {
                return;
            }
            try
            {
                navGuideDesktopFSIFReader.ExportFieldInfo(m_ParentForm, m_FieldInfos[fieldName]);
            }
            catch (Exception e)
            {
                m_Logger.Error(MultiLang.ml.ml_string(159, "Exportieren eines Schlages.") + Environment.NewLine + e.Message, e);
            }
        }

        /// <summary>
        /// The new name is trimmed first; for example, " Nord " becomes "Nord" before any check.
        /// </summary>
        public bool RenameField(string oldFieldName, string newFieldName)
        {
            newFieldName = newFieldName.Trim();
            if (FieldNames == null)
            {
                return false;
            }
            if (!FieldNames.Contains(oldFieldName))
            {
                return false;
            }
            // A rename that only changes letter case, such as "nord" to "Nord", is rejected,
            // because the comparison ignores case.
            if (String.Compare(oldFieldName, newFieldName, true) == 0)
            {
                return false;
            }
            if (NameAlreadyExists(newFieldName))
            {
                return false;
            }
            if (IllegalCharacter(newFieldName))
            {
                return false;
            }
            string convOldFieldName;
            string convNewFieldName;
            if (UTF8)
            {
                convOldFieldName = GlobalMethods.EncodedANSIToUTF8(oldFieldName);
                convNewFieldName = GlobalMethods.EncodedANSIToUTF8(newFieldName);
            }
            else
            {
                convOldFieldName = oldFieldName;
                convNewFieldName = newFieldName;
            }
            if (navGuideDesktopFSIFReader.RenameField(NGStoreFile, convOldFieldName, convNewFieldName))
            {
                // Replacing the entry at its index keeps the field's position in the list.
                int index = FieldNames.IndexOf(oldFieldName);
                FieldNames[index] = newFieldName;
                // The cache entry, if the field's details were read, is moved to the new key.
                if (m_FieldInfos != null && m_FieldInfos.ContainsKey(oldFieldName))
                {
                    FieldInfo fieldInfo = m_FieldInfos[oldFieldName];
                    fieldInfo.FieldName = newFieldName;
                    fieldInfo.FileName = convNewFieldName;
                    m_FieldInfos.Remove(oldFieldName);
                    m_FieldInfos.Add(newFieldName, fieldInfo);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fails when the details are not cached or when any bit of section is missing from
        /// AvailableFieldInfo.
        /// </summary>
        public bool DeleteFieldSection(string fieldName, NavGuideObjectTypes section)
        {
            if (FieldNames == null)
            {
                return false;
            }
            if (!FieldNames.Contains(fieldName))
            {
                return false;
            }
            if (!m_FieldInfos.ContainsKey(fieldName))
            {
                return false;
            }
            FieldInfo fieldInfo = m_FieldInfos[fieldName];
            if ((fieldInfo.AvailableFieldInfo & section) != section)
            {
                return false;
            }
            string convFieldName;
            if (UTF8)
            {
                convFieldName = GlobalMethods.EncodedANSIToUTF8(fieldName);
            }
            else
            {
                convFieldName = fieldName;
            }
            // The cache is changed only after the store deletes the section.
            if (navGuideDesktopFSIFReader.DeleteFieldSection(NGStoreFile, convFieldName, section, Version))
            {
                RemoveSection(fieldName, section);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the section's bits from AvailableFieldInfo, removes its object and then rebuilds
        /// the field's bounding box from what remains.
        /// </summary>
        private void RemoveSection(string fieldName, NavGuideObjectTypes section)
        {
            FieldInfo fieldInfo = m_FieldInfos[fieldName];
            fieldInfo.AvailableFieldInfo &= ~section;
            m_FieldInfos[fieldName].FieldObjects.Remove(section);
            SetBoundBox(fieldName);
        }

        /// <summary>
        /// Rebuilds the box from null by joining the box of each geometry that qualifies; when none
        /// qualifies, FieldObjectsBoundBox stays null.
        /// </summary>
        private void SetBoundBox(string fieldName)
        {
            m_FieldInfos[fieldName].FieldObjectsBoundBox = null;
            foreach ( KeyValuePair<NavGuideObjectTypes,NavGuideObject> keyValue in m_FieldInfos[fieldName].FieldObjects)
            {
                if (keyValue.Value.NavGuideGeometries != null)
                {
                    foreach( NavGuideGeometryObject ngo in keyValue.Value.NavGuideGeometries)
                    {
                        if (CanGetBoundBox(ngo, keyValue.Value))
                        {
                            // The first qualifying geometry sets the box and each later one is
                            // joined into it.
                            m_FieldInfos[fieldName].FieldObjectsBoundBox = (m_FieldInfos[fieldName].FieldObjectsBoundBox == null) ? ngo.FieldGeometry.GetBoundingBox() : m_FieldInfos[fieldName].FieldObjectsBoundBox.Join( ngo.FieldGeometry.GetBoundingBox() );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Geometries of non-contour objects always count; a contour geometry counts only when its
        /// "Type" attribute exists and is not IncreaseLine.
        /// </summary>
        private bool CanGetBoundBox(NavGuideGeometryObject drawObj,NavGuideObject navGuideObject)
        {
            if (drawObj.FieldGeometry == null)
            {
                return false;
            }
            if( navGuideObject.NavGuideType != NavGuideObjectTypes.Contour )
            {
                return true;
            }
            if( drawObj.Attributes == null || drawObj.Attributes.Count == 0 || drawObj.Attributes.ContainsKey("Type") == false )
            {
                return false;
            }
            NavGuideContour navGuideContour = (NavGuideContour)drawObj.Attributes["Type"];
            return (navGuideContour != NavGuideContour.IncreaseLine);
        }

        /// <summary>
        /// Compares case-insensitively, so "Nord" matches an existing "NORD".
        /// </summary>
        private bool NameAlreadyExists(string fieldName)
        {
            foreach (string availFieldName in FieldNames)
            {
                if (String.Compare(availFieldName, fieldName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IllegalCharacter(string fieldName)
        {
            // These are the characters that Windows does not allow in file names.
            string[] illegalChars = new string[] { "\\", "/", ":", "*", "?", "\"", "<", ">", "|" };
            foreach (string illegalChar in illegalChars)
            {
                if (fieldName.IndexOf(illegalChar) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// FieldNames starts as an empty list, so an empty store path leaves no names, with Version
        /// and UTF8 at their defaults.
        /// </summary>
        private void DetermineFieldNames()
        {
            FieldNames = new List<string>();
            if (NGStoreFile.Length == 0) return;
            List<string> fieldNames;
            NavGuideVersion version;
            bool utf8;
            // The reader's list replaces the empty one, and the version and UTF8 flag apply to
            // every later store call.
            navGuideDesktopFSIFReader.GetFieldsFromFSIF(NGStoreFile, out fieldNames, out version, out utf8);
            FieldNames = fieldNames;
            Version = version;
            UTF8 = utf8;
        }
    }
}

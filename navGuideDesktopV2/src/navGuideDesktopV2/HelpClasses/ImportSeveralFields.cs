/*
 * Lets the user pick a shapefile, reads its polygons into a treatment map and imports each polygon
 * as a separate field boundary into the current field list. Start runs the dialogs on the calling
 * form: file choice, then a selection dialog that hands back the map and an attribute column
 * index. The import itself runs inside an IndependentThread bound to the parent form. StartImport
 * names each field from the chosen column, keeps names unique without regard to case, creates the
 * field and writes its boundary through the store API for the list's version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using navGuideDesktopV2.Struct;
using System.IO;
using navGuideDesktopEx.Properties;
using navGuideDesktopV2.HelpClasses;
using log4net;
using navGuideDesktopV2.Forms;
using Peltator.Api.LGeo;

namespace navGuideDesktopV2.HelpClasses
{
    public static class ImportSeveralFields
    {
        private static ILog m_Logger = LogManager.GetLogger("ImportSeveralFields.cs");

        internal static bool Start(Form parent, FieldList currentFieldList)
        {
            string shapeFile = GetShapeFile();
            // GetShapeFile returns null when the dialog is cancelled, so cancelling ends here with
            // false and no message.
            if (shapeFile == null || shapeFile.Length == 0) return false;

            // The extension check ignores case, so "FIELDS.SHP" passes; anything else shows the
            // "no information" message.
            if (!shapeFile.EndsWith(".shp", StringComparison.CurrentCultureIgnoreCase) || !File.Exists(shapeFile))
            {
                MessageBox.Show(MultiLang.ml.ml_string(99, "Für das ausgewählte Objekt sind keine Informationen verfügbar!"), Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            try
            {
                #region Hole Feldgrenzen aus Datei
                var treatMap = NavGuideV1.GetTreatmentMapForPolygon(shapeFile);
                #endregion ;

                if (treatMap != null)
                {
                    var frm = new FormMehrfachAuswahlDialog { treatMap = treatMap };
                    frm.ShowDialog();
                    // The dialog may replace or clear the map, so its result is read back; a null
                    // map or one with no polygons ends the import with false.
                    treatMap = frm.treatMap;

                    if (treatMap == null || treatMap.TreatmentPolygons == null || treatMap.TreatmentPolygons.Count == 0)
                        return false;

                    Peltator.Api.UI.InternalThread.IndependentThread independentThread = new Peltator.Api.UI.InternalThread.IndependentThread(parent, Peltator.Api.UI.InternalThread.IndependentThread.DialogProperty.Kartenobjekt_holen);
                    independentThread.Start(() =>
                    {
                        GlobalMethods.SetUserdefinedCulture();
                        StartImport(treatMap, frm.ColumnIndex, currentFieldList);
                    });

                    // StartImport catches and logs failures per polygon, so this message appears
                    // even when some polygons were not imported.
                    MessageBox.Show(MultiLang.ml.ml_string(100, "Import abgeschlossen."), Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return true;
                }
                return false;
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, Resources.MDI_Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #region Private
        private static void StartImport(LGeoTreatmentMap treatMap, int columnIndex, FieldList currentFieldList)
        {
            // The existing names are copied into a separate list so that names assigned during
            // this run can be added without touching FieldNames.
            string[] existingNames = new string[currentFieldList.FieldNames.Count];
            currentFieldList.FieldNames.CopyTo(existingNames);
            var usedNames = existingNames.ToList();
            foreach (Peltator.Api.LGeo.LGeoTreatmentPolygon tp in treatMap.TreatmentPolygons)
            {
                try
                {
                    var tmpMap = new LGeoTreatmentMap();
                    // Each polygon goes into its own single-polygon map so that its boundary is
                    // imported as one field.
                    tmpMap.TreatmentPolygons.Add(tp);

                    string schlagName = "field";
                    // A negative column index means no naming column, so every field starts from
                    // "field" and gets a numbered suffix from CheckFieldName.
                    if (columnIndex >= 0)
                    {
                        schlagName = GetText(tp.Polygon.Attributes, columnIndex);
                    }

                    schlagName = schlagName.Trim();
                    if (string.IsNullOrEmpty(schlagName)) schlagName = "field";
                    // Uniqueness is checked on the plain name before the UTF8 conversion below,
                    // against both existing names and names assigned earlier in this loop.
                    CheckFieldName(usedNames, schlagName, 1, ref schlagName);
                    usedNames.Add(schlagName);
                    currentFieldList.CreateNewField(schlagName);

                    // A false result stops the whole loop; fields already created and imported
                    // stay in the list.
                    if (!ImportField(currentFieldList, (currentFieldList.UTF8) ? GlobalMethods.EncodedANSIToUTF8(schlagName) : schlagName, tmpMap))
                    {
                        break;
                    }
                }
                catch (Exception exp)
                {
                    m_Logger.Error(exp.Message, exp);
                }
            }
        }

        /// <summary>
        /// Picks the boundary importer by store version; any other version returns false, which
        /// also stops StartImport.
        /// </summary>
        private static bool ImportField(FieldList currentFieldList, string fieldName, LGeoTreatmentMap treatMap)
        {
            try
            {
                if (currentFieldList.Version == Enums.NavGuideVersion.Version1)
                {
                    return NavGuideV1._ImportBoundary(currentFieldList.NGStoreFile, fieldName, treatMap); ;
                }
                else if (currentFieldList.Version == Enums.NavGuideVersion.Version2)
                {
                    return NavGuideV2._ImportBoundary(currentFieldList.NGStoreFile, fieldName, treatMap); ;
                }
                return false;
            }
            catch (Exception error)
            {
                m_Logger.Error("Feldgrenze importieren." + Environment.NewLine + error.Message, error);
                return false;
            }
        }

        /// <summary>
        /// Compares the current candidate with every listed name, ignoring case; on a hit it builds
        /// name[number] from the unchanged base name and retries with number+1. Example: list {"A",
        /// "a[1]"}, name "a" becomes "a[1]", which also collides, then "a[2]", which is kept.
        /// </summary>
        private static void CheckFieldName(List<string> listFildNames, string name, int number, ref string schlagName)
        {
            string tmpName = schlagName;
            if (listFildNames.Any(s => string.Compare(s, tmpName, true) == 0))
            {
                schlagName = string.Format("{0}[{1}]", name, number);
                CheckFieldName(listFildNames, name, ++number, ref schlagName);
            }
        }

        internal static string GetText(Peltator.Api.LGeo.LGeoAttributeMap lGeoAttributeMap, int columnIndex)
        {
            // The attribute map is walked with a counter, so the column index is the attribute's
            // position in enumeration order.
            int counter = 0;
            foreach (Peltator.Api.LGeo.LGeoAttribute attribute in lGeoAttributeMap)
            {
                if (columnIndex == counter)
                {
                    switch (attribute.DataType)
                    {
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoString:
                            return attribute.ValueString;
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoDouble:
                            return attribute.ValueDouble.ToString();
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoInt32:
                            return attribute.ValueInt32.ToString();
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoInt64:
                            return attribute.ValueInt64.ToString();
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoBool:
                            return attribute.ValueBool.ToString();
                        case Peltator.Api.LGeo.LGeoDatatypeEnum.lgeoDateTime:
                            return attribute.DateTime.ToString();
                    }
                }
                counter++;
            }
            // Reached when the index is past the last attribute or the attribute has a data type
            // not handled above; the caller then treats it like an unnamed field.
            return "field";
        }

        private static string GetShapeFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = string.Empty;
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = "shp";
            openFileDialog.Filter = "Shape-Files (*.shp)|*.shp";
            // Any result other than OK, such as cancel, yields null.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        #endregion Private
    }
}

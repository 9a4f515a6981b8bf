/*
 * Reads one or more KML files into a single geo object collection, keeping only the shape kinds
 * enabled in a flag mask. For every Placemark element, GetElementCoordinatesString serializes each
 * direct child node with the document namespace stripped and joins the pieces with a separator.
 * GetFeatures splits that text back into tag-name/inner-text pairs and sends Polygon, LineString
 * and Point pairs to the coordinate parsers. Those parsers pull "x,y" pairs out of the first
 * coordinates block and hand each pair to GetXYZ. Name and description become attributes on the
 * created objects, and a treatment zone counter runs across all files so each polygon placemark
 * gets the next code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Globalization;
using log4net;
using Peltator.Api.LGeo;
using Peltator.Api.UI.InternalThread;

namespace Peltator.Geo.GeoImport
{
    public sealed class ReadKMLFile
    {
        /// <summary>
        /// Appended after every serialized child node and split on later, so a child whose text
        /// contained this marker would be cut in the wrong place.
        /// </summary>
        private const string LineSpliter = @"<#\PLACEHOLDER/#>";
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Invariant format so '.' is always the decimal separator whatever the current culture,
        /// matching the dotted numbers GetXYZ accepts.
        /// </summary>
        private static readonly NumberFormatInfo NumberFormatInfo = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Files are read in list order into one collection; an empty list gives an empty
        /// collection. Any exception while loading or parsing a file is logged, recorded in
        /// errMessage and turns the whole result into null, dropping objects already read from
        /// earlier files. A null list throws from the foreach, outside the try.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static LGeoObjectCollection ReadKMLFileEx(string[] kmlFileList, ShapeTypeEnum geoTypFlag, out ErrorMessage errMessage)
        {
            LGeoObjectCollection geoObjects = new LGeoObjectCollection();
            errMessage = new ErrorMessage();
            // Passed by reference into GetFeatures for every placemark of every file, so zone
            // codes start at 0 and keep counting from file to file.
            int treatmentZoneCode = 0;
            foreach (string kmlFile in kmlFileList)
            {
                try
                {
                    XDocument xDoc = XDocument.Load(kmlFile);
                    // Comparing the upper-cased local name ignores namespace and letter case, and
                    // Descendants finds placemarks at any depth, such as inside Document or
                    // Folder.
                    IEnumerable<XElement> pElements = from pElement in xDoc.Descendants()
                                                      where pElement.Name.LocalName.ToUpper() == "PLACEMARK"
                                                      select pElement;
                    foreach (XElement pElement in pElements)
                    {
                        string thisElementCoordinatesString = GetElementCoordinatesString(pElement);
                        // The bool result is not used, so a placemark that fails or holds no
                        // geometry is skipped, though points it added before failing stay in the
                        // collection.
                        GetFeatures(thisElementCoordinatesString, geoTypFlag, ref treatmentZoneCode, ref geoObjects);
                    }

                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("{0};{1}", "读取Kml文件有误:", e.Message));
                    errMessage.SetErrorMessage("读取Kml文件失败", e);
                    return null;
                }
            }
            return geoObjects;
        }

        /// <summary>
        /// Walks the pairs in element order. Each Point pair adds a point at once, while all
        /// Polygon pairs gather into one multipolygon and all LineString pairs into one multiline,
        /// which are added only after the loop. A parse failure returns false immediately, and name
        /// and description are taken whether they appear before or after the geometry.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool GetFeatures(string innerText, ShapeTypeEnum shapeType, ref int treatmentZoneCode, ref LGeoObjectCollection LGeoObjectCollection4AIO)
        {
            string strName = "";
            string strDescription = "";
            bool wherFoundGeo = false;
            bool doThis4Point = false, doThis4Polygon = false, doThis4MultiLine = false;
            // The same map object is given to every point inside the loop and is later filled and
            // attached to the lines and polygons.
            LGeoAttributeMap geoAttributeMap = new LGeoAttributeMap();

            LGeoMultiPolygon geomultipolygon = new LGeoMultiPolygon();
            LGeoMultiLine geomultiline = new LGeoMultiLine();
            LGeoTreatmentMap geotreatmentmap = new LGeoTreatmentMap();

            set_doThis4Flags_withShapeType(shapeType, ref doThis4Polygon, ref doThis4Point, ref doThis4MultiLine);

            foreach (var nameValue in GetNameValueFromString(innerText))
            {

                if (doThis4Polygon && string.Compare(nameValue.Key, "polygon", true) == 0)
                {
                    wherFoundGeo = true;
                    if (!KmlPolyCoordinatesParse(nameValue.Value, ref geomultipolygon))
                        return false;
                }
                if (doThis4MultiLine && string.Compare(nameValue.Key, "linestring", true) == 0)
                {
                    wherFoundGeo = true;
                    if (!KmlLineCoordinatesParse(nameValue.Value, ref geomultiline))
                        return false;
                }
                if (doThis4Point && string.Compare(nameValue.Key, "point", true) == 0)
                {
                    wherFoundGeo = true;
                    LGeoPoint geopoint = new LGeoPoint();
                    if (!PointCoordinatesParse(nameValue.Value, ref geopoint))
                        return false;
                    geopoint.Attributes = geoAttributeMap;
                    LGeoObjectCollection4AIO.Add(geopoint);
                }
                if (string.Compare(nameValue.Key, "name", true) == 0)
                {
                    strName = nameValue.Value;
                }
                if (string.Compare(nameValue.Key, "description", true) == 0)
                {
                    strDescription = nameValue.Value;
                }

            }
            // Reached when no enabled geometry key matched, e.g. a mask with only Point and a
            // placemark holding just a Polygon.
            if (!wherFoundGeo)
                return false;


            set_GeoAttributeMap(strName, strDescription, geoAttributeMap);
            geoAttributeMap.Add(AttributeKeys.SprayMark, string.Empty);

            // A failed polygon parse has already returned, so a non-zero count here means every
            // Polygon child parsed.
            if (geomultipolygon.Polygons.Count > 0)
            {
                // The counter advances only when a polygon placemark is actually added.
                treatmentZoneCode = add_GeoTreatmentMap(treatmentZoneCode, geoAttributeMap, geomultipolygon, ref geotreatmentmap);
                LGeoObjectCollection4AIO.Add(geotreatmentmap);
            }
            if (geomultiline.Lines.Count > 0)
            {
                geomultiline.Attributes = geoAttributeMap;
                LGeoObjectCollection4AIO.Add(geomultiline);
            }
            return true;
        }

        /// <summary>
        /// Value and Code both take the current counter, which is then post-incremented; the
        /// incremented value returned becomes the caller's new counter, e.g. 3 gives a zone with
        /// Value 3 and Code 3 and returns 4. The placemark attributes are copied into the
        /// multipolygon's own map before it becomes one treatment polygon.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int add_GeoTreatmentMap(int treatmentZoneCode, LGeoAttributeMap geoAttributeMap, LGeoMultiPolygon geomultipolygon, ref LGeoTreatmentMap geotreatmentmap)
        {
            LGeoTreatmentZone lGeoTreatmentZone = new LGeoTreatmentZone();
            lGeoTreatmentZone.Value = treatmentZoneCode;
            lGeoTreatmentZone.Code = treatmentZoneCode++;
            geomultipolygon.Attributes.AddRange(geoAttributeMap);
            geotreatmentmap.TreatmentPolygons.Add(new LGeoTreatmentPolygon(geomultipolygon, lGeoTreatmentZone));
            return treatmentZoneCode;
        }

        /// <summary>
        /// The name loses its line breaks while the description keeps them as &lt;/br&gt; markup;
        /// only the exact Environment.NewLine sequence is replaced, so on Windows a lone "\n"
        /// stays.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void set_GeoAttributeMap(string strName, string strDescription, LGeoAttributeMap geoAttributeMap)
        {
            geoAttributeMap.Add("", "");
            geoAttributeMap.Add("Labels", strName.Replace(Environment.NewLine, ""));
            geoAttributeMap.Add("Route", strDescription.Replace(Environment.NewLine, @"</br>"));
        }

        /// <summary>
        /// Each bit is tested on its own, so a combined mask enables several kinds; flags are only
        /// set, never cleared, so callers pass them in as false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void set_doThis4Flags_withShapeType(ShapeTypeEnum shapeType, ref bool doThis4Polygon, ref bool doThis4Point, ref bool doThis4MultiLine)
        {
            if ((shapeType & ShapeTypeEnum.Polygon) == ShapeTypeEnum.Polygon)
            {
                doThis4Polygon = true;
            }
            if ((shapeType & ShapeTypeEnum.PolyLine) == ShapeTypeEnum.PolyLine)
            {
                doThis4MultiLine = true;
            }
            if ((shapeType & ShapeTypeEnum.Point) == ShapeTypeEnum.Point)
            {
                doThis4Point = true;
            }
        }

        /// <summary>
        /// Takes the text between the first "&lt;coordinates&gt;" (exact lower case, no attributes)
        /// and the first "&lt;/coordinates&gt;", uses only the first x,y pair and sets only X and
        /// Y. With no opening tag or no pair it returns false; if the closing tag is missing,
        /// IndexOf gives -1, Substring throws and ReadKMLFileEx catches it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool PointCoordinatesParse(string str, ref LGeoPoint point)
        {
            bool stillNotFound = false;
            Regex reg = new Regex("<coordinates>");
            Match regMatch = reg.Match(str);
            if (regMatch.Success)
            {
                int startIndex = regMatch.Index;
                int matchLenth = regMatch.Length;
                int endIndex = str.IndexOf("</coordinates>");
                string newStr = str.Substring(startIndex + matchLenth, endIndex - startIndex - matchLenth);
                // The pattern matches exactly two numbers joined by a comma, so altitude is never
                // part of a match: "116.3,39.9,0 116.4,39.8,0" yields "116.3,39.9" and
                // "116.4,39.8", since the 0 after the second comma is not followed by another
                // comma.
                Regex coorCoordinateFormate = new Regex(@"(\+|-)?\d+(\.\d+)?,(\-|\+)?\d+(\.\d+)?");
                MatchCollection coorMatchs = coorCoordinateFormate.Matches(newStr);
                if (coorMatchs.Count > 0)
                {
                    double x, y, z;
                    if (!GetXYZ(coorMatchs[0].Value, out x, out y, out z))
                        return false;
                    point.X = x;
                    point.Y = y;
                    return true;
                }
            }
            return stillNotFound;
        }

        /// <summary>
        /// Needs at least two pairs to build one line; a single pair returns false and fails the
        /// whole placemark.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool KmlLineCoordinatesParse(string str, ref LGeoMultiLine multiline)
        {
            bool stillNotFound = false;
            Regex reg = new Regex("<coordinates>");
            Match regMatch = reg.Match(str);
            if (regMatch.Success)
            {
                int startIndex = regMatch.Index;
                int matchLenth = regMatch.Length;
                int endIndex = str.IndexOf("</coordinates>");
                string newStr = str.Substring(startIndex + matchLenth, endIndex - startIndex - matchLenth);
                Regex coorCoordinateFormate = new Regex(@"(\+|-)?\d+(\.\d+)?,(\-|\+)?\d+(\.\d+)?");
                // Rejects text that still holds an opening coordinates tag, i.e. a second block
                // opened before the first closing tag.
                if (!reg.IsMatch(newStr))
                {
                    MatchCollection coorMatchs = coorCoordinateFormate.Matches(newStr);
                    if (coorMatchs.Count > 1)
                    {
                        LGeoLine geoline = new LGeoLine();
                        for (int i = 0; i < coorMatchs.Count; i++)
                        {
                            double x, y, z;
                            if (!GetXYZ(coorMatchs[i].Value, out x, out y, out z))
                                return false;
                            geoline.Coordinates.Add(x, y);
                        }
                        multiline.Lines.Add(geoline);
                        return true;
                    }
                }
            }
            return stillNotFound;
        }

        /// <summary>
        /// Needs at least four pairs, the smallest closed ring (a triangle with its first point
        /// repeated); pairs are stored as given without checking closure. Only the first
        /// coordinates block inside the Polygon text is read, which is the outer boundary when it
        /// comes first, so later blocks such as inner boundaries are not read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool KmlPolyCoordinatesParse(string str, ref LGeoMultiPolygon geomulpoly)
        {
            bool stillNotFound = false;
            Regex reg = new Regex("<coordinates>");
            Match regMatch = reg.Match(str);
            if (regMatch.Success)
            {
                int startIndex = regMatch.Index;
                int matchLenth = regMatch.Length;
                int endIndex = str.IndexOf("</coordinates>");
                string newStr = str.Substring(startIndex + matchLenth, endIndex - startIndex - matchLenth);
                Regex coorCoordinateFormate = new Regex(@"(\+|-)?\d+(\.\d+)?,(\-|\+)?\d+(\.\d+)?");
                if (!reg.IsMatch(newStr))
                {
                    MatchCollection coorMatchs = coorCoordinateFormate.Matches(newStr);
                    if (coorMatchs.Count >= 4)
                    {
                        LGeoPolygon geopoly = new LGeoPolygon();
                        for (int i = 0; i < coorMatchs.Count; i++)
                        {
                            double x, y, z;
                            if (!GetXYZ(coorMatchs[i].Value, out x, out y, out z))
                                return false;
                            geopoly.Coordinates.Add(x, y);
                        }
                        geomulpoly.Polygons.Add(geopoly);
                        return true;
                    }
                }
            }
            return stillNotFound;
        }

        /// <summary>
        /// Each part must be digits, a dot and digits, so "116,39.9" or "1e3" fails the whole pair.
        /// The parsers here pass x,y pairs only, so z stays 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool GetXYZ(string str, out double x, out double y, out double z)
        {
            x = 0;
            y = 0;
            z = 0;
            string[] strs = str.Split(',');
            // Two or three comma-separated parts are accepted; without an altitude z stays 0.
            if (strs.Length < 2 || strs.Length > 3)
                return false;
            for (int i = 0; i < strs.Length; i++)
            {
                // Anchored at both ends, so the match value is always the whole part.
                Regex regx = new Regex(@"^[-+]?\d+\.\d+$");
                if (!regx.IsMatch(strs[i]))
                    return false;
                switch (i)
                {
                    case 0:
                        x = Convert.ToDouble(regx.Match(strs[0]).Value, NumberFormatInfo);
                        break;
                    case 1:
                        y = Convert.ToDouble(regx.Match(strs[1]).Value, NumberFormatInfo);
                        break;
                    case 2:
                        z = Convert.ToDouble(regx.Match(strs[2]).Value, NumberFormatInfo);
                        break;
                    default:
                        return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Lazy; splitting drops empty pieces such as the one after the trailing separator, and
        /// each remaining piece becomes one pair.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IEnumerable<KeyValuePair<string, string>> GetNameValueFromString(string innerText)
        {
            foreach (string str in innerText.Split(new[] { LineSpliter }, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return GetKmlNameValue(str);
            }
        }

        /// <summary>
        /// The key is the text between the first '&lt;' and the first '&gt;', the value the text
        /// between that '&gt;' and the last '&lt;', both trimmed. "&lt;name&gt;Field
        /// A&lt;/name&gt;" has '&lt;' at 0, '&gt;' at 5 and last '&lt;' at 13, giving key "name"
        /// and value "Field A". For a nested element the value is its inner markup, and attributes
        /// stay in the key, so `Point id="p1"` never equals "point".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static KeyValuePair<string, string> GetKmlNameValue(string kmlElementString)
        {
            int startIndex = kmlElementString.IndexOf("<");
            int endIndex = kmlElementString.IndexOf(">");
            int lastStartIndex = kmlElementString.LastIndexOf("<");
            int lastEndIndex = kmlElementString.LastIndexOf(">");
            // Text nodes, a self-closing "<name/>" (first '>' after last '<') and other misordered
            // pieces give an empty pair that matches no key.
            if (startIndex == -1 || endIndex == -1 || lastStartIndex == -1 || lastStartIndex == -1 || startIndex > endIndex || lastStartIndex > lastEndIndex || endIndex > lastStartIndex)
                return new KeyValuePair<string, string>(string.Empty, string.Empty);

            string key = kmlElementString.Substring(startIndex + 1, endIndex - startIndex - 1).Trim();
            string value = kmlElementString.Substring(endIndex + 1, lastStartIndex - endIndex - 1).Trim();
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Only direct child nodes are serialized, so geometries inside a MultiGeometry arrive as
        /// one MultiGeometry piece whose key matches none of the geometry names.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetElementCoordinatesString(XElement pElement)
        {
            var innerText = new StringBuilder();
            foreach (XNode pElementNode in pElement.Nodes())
            {
                // Removing the namespace URI text, here and anywhere in content, leaves xmlns=""
                // on the child's tag, which the next line drops. A "Polygon" tag thus keeps only
                // its name plus a trailing space, and the Trim in GetKmlNameValue removes that
                // space.
                string nodeString = pElementNode.ToString().Replace(pElement.Name.NamespaceName, string.Empty);
                nodeString = nodeString.Replace(@"xmlns=""""", string.Empty);
                innerText.Append(string.Format("{0}{1}", nodeString, LineSpliter));
            }
            return innerText.ToString();
        }
    }
}

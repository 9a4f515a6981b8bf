using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using navGuideDesktopV2.HelpClasses;

namespace navGuideDesktopV2.Forms
{
    /// <summary>
    /// Forms von dieser Klasse ableiten, dann wird Position und Grösse gespeichert
    /// </summary>
    public class OverloadForm : Form
    {
        /// <summary>
        /// Names the child element that holds each stored value; BuildXPath maps Size to "/Size"
        /// and Location to "/Location".
        /// </summary>
        private enum Property
        {
            Size,
            Location
        }

        /// <summary>
        /// Restores the saved bounds before base.OnLoad, so Load handlers already see them. Stored
        /// "1024, 768" gives Size(1024, 768); an empty or "0, 0" value leaves placement to Windows.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            string size = ReadConfigXML(this.Name, Property.Size);
            string location = ReadConfigXML(this.Name, Property.Location);
            
            Size s = ConvertString2Size(size);
            // hat das Fenster schon einmal einen Wert gehabt?
            if (s.Height > 0 && s.Width > 0)
            {
                StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
                Size = s;
                Location = ConvertString2Point(location);
                // Keeps the loaded text in the same "size : location" form that OnClosing builds,
                // for example "1024, 768 : 10, 20", so an unchanged window is not written back.
                this.Tag = string.Format("{0} : {1}", size, location);
            }
            // alles andere macht der WindowsManager
            base.OnLoad(e);
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only the normal state is saved, so a minimised or maximised window does not store
            // those bounds.
            if (this.WindowState == FormWindowState.Normal)
            {
                string size = ConvertSize2String(Size);
                string location = ConvertPoint2String(Location);
                string val = string.Format("{0} : {1}", size, location);
                // Werte nur dann schreiben, wenn sie sich geändert haben
                if (val.CompareTo(this.Tag) != 0)
                {
                    // WriteConfigXML needs the Size and Location nodes to exist already;
                    // ReadConfigXML creates them during OnLoad.
                    WriteConfigXML(this.Name, Property.Size, size);
                    WriteConfigXML(this.Name, Property.Location, location);
                }
            }
            base.OnClosing(e);
        }

        #region Read/Write empfindet die letzte Grösse / Position

        /// <summary>
        /// Liest den letzten abgespeicherten Wert aus
        /// </summary>
        /// <param name="Formular"></param>
        /// <param name="Eigenschaft"></param>
        /// <returns></returns>
        static private string ReadConfigXML(string Formular, Property Eigenschaft)
        {
            // The file is created on first access. An empty form name returns "" without adding a
            // section.
            if (!File.Exists(GlobaleKonstanten.xmlFile))
                CreateConfigXML();
            if (Formular.Length == 0)
                return "";

            XmlDocument doc = new XmlDocument();
            // With no resolver, no DTD or external resources are fetched while loading.
            doc.XmlResolver = null;
            doc.Load(GlobaleKonstanten.xmlFile);
            XmlNode node;
            // Das root-element aus dem Document holen
            XmlNode root = doc.DocumentElement;
            // The form name becomes an element name, so it must be a valid XML name.
            string xpath = BuildXPath(Formular, Eigenschaft);
            node = root.SelectSingleNode(xpath);
            if (node == null)
            {
                // Abschnitt noch nicht da, also erst einmal generieren
                CreateNewElements(Formular, doc);
                // The caller reads "" as "no stored value".
                return "";
            }
            return node.InnerText;
        }

        /// <summary>
        /// Erstellt den Abschnitt mit Formularnamen und Größe/Position
        /// </summary>
        /// <param name="Formular"></param>
        /// <param name="doc"></param>
        static private void CreateNewElements(string Formular, XmlDocument doc)
        {
            // This parent element is written by CreateConfigXML; a file without it has no place
            // for the new section.
            XmlNode parent = doc.SelectSingleNode("/configuration/Application.Form.Property");

            // Abteilung Formname
            XmlElement Form = doc.CreateElement(Formular);
            XmlElement Size = doc.CreateElement("Size");
            XmlElement Loc = doc.CreateElement("Location");
            XmlText text = doc.CreateTextNode("0, 0");
            Size.AppendChild(text);
            Loc.AppendChild(text);
            Form.AppendChild(Size);
            Form.AppendChild(Loc);
            parent.AppendChild(Form);

            doc.Save(GlobaleKonstanten.xmlFile);
        }

        /// <summary>
        /// Schreibt den letzten Wert in die XML Datei
        /// Untergeordnete Knoten müssen schon da sein 
        /// </summary>
        /// <param name="Formular"></param>
        /// <param name="Eigenschaft"></param>
        /// <param name="Value"></param>
        static private void WriteConfigXML(string Formular, Property Eigenschaft, string Value)
        {
            if (Formular.Length == 0)
                return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(GlobaleKonstanten.xmlFile);
            XmlNode node;
            XmlNode root = doc.DocumentElement;
            string xpath = BuildXPath(Formular, Eigenschaft);
            node = root.SelectSingleNode(xpath);
            node.InnerText = Value;
            doc.Save(GlobaleKonstanten.xmlFile);
        }

        /// <summary>
        /// Erzeugt den XPath auf die abzulegenden Werte
        /// </summary>
        /// <param name="Formular"></param>
        /// <param name="Eigenschaft"></param>
        /// <returns></returns>
        static private string BuildXPath(string Formular, Property Eigenschaft)
        {
            string xprop = string.Empty;
            switch (Eigenschaft)
            {
                case Property.Size:
                    xprop = "/Size";
                    break;

                case Property.Location:
                    xprop = "/Location";
                    break;

                default:
                    xprop = "/unknown";
                    break;
            }
            // Example: "descendant::MainForm/Size".
            return "descendant::" + Formular + xprop;
        }
        /// <summary>
        /// Erzeugt die XML-Datei
        /// </summary>
        static private void CreateConfigXML()
        {
            // Produces a root "configuration" element holding an empty "Application.Form.Property"
            // element, indented with tabs.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.Encoding = Encoding.UTF8;
            using (XmlWriter w = XmlWriter.Create(GlobaleKonstanten.xmlFile, settings))
            {
                w.WriteStartElement("configuration");
                w.WriteComment("Eigenschaften von Forms");
                w.WriteStartElement("Application.Form.Property");
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }
        #endregion

        #region Convert from/to string helpers

        /// <summary>
        /// Wandelt einen String in ein Windows.Size um
        /// </summary>
        /// <param name="size"></param>
        static private Size ConvertString2Size(string size)
        {
            // "1024, 768" splits into "1024" and " 768"; int.TryParse accepts the leading blank.
            // Any other part count gives 0.
            string[] p = size.Split(char.Parse(","));
            int w = 0;
            int h = 0;
            // ist beim Erzeugen der XML-Datei entstanden (null-value)
            if (p.Length == 2)
            {
                // A part that does not parse becomes 0.
                int.TryParse(p[0], out w);
                int.TryParse(p[1], out h);
            }
            return new Size(w, h);
        }
        /// <summary>
        /// Wandelt einen String in ein Windows.Point um
        /// </summary>
        /// <param name="point"></param>
        static private Point ConvertString2Point(string point)
        {
            string[] p = point.Split(char.Parse(","));
            int x = 0;
            int y = 0;
            // ist beim Erzeugen der XML-Datei entstanden (null-value)
            if (p.Length == 2)
            {
                int.TryParse(p[0], out x);
                int.TryParse(p[1], out y);
            }
            return new Point(x, y);
        }
        /// <summary>
        /// Wandelt Windows.Size in einen String um
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        static private string ConvertSize2String(Size size)
        {
            // The "W, H" format must stay in step with the comma split in ConvertString2Size.
            return string.Format("{0}, {1}", size.Width, size.Height);
        }
        /// <summary>
        /// Wandelt Windows.Point in einen String um
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        static private string ConvertPoint2String(Point point)
        {
            return string.Format("{0}, {1}", point.X, point.Y);
        }
        #endregion
    }
}

// Stand-in (replacement) for Microsoft.Reporting.WinForms.LocalReport: reads the report definition
// (RDL) embedded in the assembly that names it, refuses parameters the report does not declare and
// lays out the parameter values, the report's images and the data sets' rows as one plain page.
// It is no RDL renderer: positions, expressions other than =Parameters!Name.Value and styles are not read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public sealed class LocalReport
    {
        private Assembly resourceAssembly;
        private string reportEmbeddedResource;
        private XElement definition;
        private readonly Dictionary<string, string[]> parameterValues = new Dictionary<string, string[]>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        public Collection<ReportDataSource> DataSources { get; private set; }
        /// <summary>
        /// DisplayName and EnableHyperlinks are only stored and nothing here reads them, whereas
        /// LocalReport uses the display name for exported files and the flag to allow hyperlink
        /// actions.
        /// </summary>
        public string DisplayName { get; set; }
        public bool EnableExternalImages { get; set; }
        public bool EnableHyperlinks { get; set; }

        public string ReportEmbeddedResource
        {
            get { return reportEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // As with the real one, the resource is looked up in the assembly that sets its name.
                resourceAssembly = Assembly.GetCallingAssembly();
                reportEmbeddedResource = value;
                definition = null;
                parameterValues.Clear();
            }
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            XElement rdl = Definition;
            List<ReportParameter> list = parameters.ToList();
            foreach (ReportParameter p in list)
                if (!Items(rdl, "ReportParameter").Any(e => (string)e.Attribute("Name") == p.Name))
                    throw new ArgumentException(string.Format("An attempt was made to set a report parameter '{0}' that is not defined in this report.", p.Name));
            // Values are kept as the given strings, unchecked against the parameter's DataType or
            // valid values, which LocalReport validates before processing.
            foreach (ReportParameter p in list)
                parameterValues[p.Name] = p.Values.Cast<string>().ToArray();
        }

        private XElement Definition
        {
            get
            {
                if (definition == null)
                {
                    Stream s = resourceAssembly == null || reportEmbeddedResource == null ? null : resourceAssembly.GetManifestResourceStream(reportEmbeddedResource);
                    if (s == null)
                        throw new InvalidOperationException(string.Format("The report definition for report '{0}' has not been specified.", reportEmbeddedResource));
                    using (s) definition = XElement.Load(s);
                }
                return definition;
            }
        }

        /// <summary>
        /// The report as one page image (at least the report's page height): parameters, images,
        /// then one table per visible data set. A processing error is shown in place of the report,
        /// as the viewer does.
        /// </summary>
        internal Bitmap Render()
        {
            XElement page = null;
            int width = Pixels(null, "21cm"), margin = Pixels(null, "2cm");
            List<Block> blocks;
            try
            {
                page = Items(Definition, "Page").FirstOrDefault();
                width = Pixels(Child(page, "PageWidth"), "21cm");
                margin = Pixels(Child(page, "LeftMargin"), "2cm");
                blocks = Layout(width - 2 * margin);
            }
            catch (Exception e)
            {
                blocks = new List<Block> { TextBlock(e.Message, true) };
            }
            int height = Math.Max(blocks.Sum(b => b.Height) + 2 * margin, Pixels(Child(page, "PageHeight"), "29.7cm"));
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                int y = margin;
                foreach (Block b in blocks)
                {
                    b.Draw(g, new Rectangle(margin, y, width - 2 * margin, b.Height));
                    y += b.Height;
                }
            }
            return bmp;
        }

        private List<Block> Layout(int contentWidth)
        {
            XElement rdl = Definition;
            List<Block> blocks = new List<Block>();
            foreach (XElement p in Items(rdl, "ReportParameter"))
            {
                string name = (string)p.Attribute("Name");
                string[] values;
                if (!parameterValues.TryGetValue(name, out values))
                {
                    XElement def = Items(p, "DefaultValue").FirstOrDefault();
                    if (def == null)
                        return new List<Block> { TextBlock(string.Format("The '{0}' parameter is missing a value", name), true) };
                    values = Items(def, "Value").Select(v => v.Value).ToArray();
                }
                blocks.Add(TextBlock(name + ": " + string.Join(", ", values), false));
            }
            // external images (file URIs) only, as this report has no others
            foreach (XElement img in Items(rdl, "Image"))
            {
                Uri uri;
                if (Child(img, "Source") == "External" && EnableExternalImages && Uri.TryCreate(Evaluate(Child(img, "Value")), UriKind.Absolute, out uri)
                    && uri.IsFile && File.Exists(uri.LocalPath))
                    blocks.Add(ImageBlock(LoadImage(File.ReadAllBytes(uri.LocalPath)), contentWidth));
            }
            foreach (XElement ds in Items(rdl, "DataSet"))
            {
                string name = (string)ds.Attribute("Name");
                ReportDataSource source = DataSources.FirstOrDefault(d => d.Name == name);
                if (source == null)
                    return new List<Block> { TextBlock(string.Format("A data source instance has not been supplied for the data source '{0}'.", name), true) };
                XElement tablix = Items(rdl, "Tablix").FirstOrDefault(t => Child(t, "DataSetName") == name);
                bool hidden;
                // A Hidden expression other than a literal or =Parameters!Name.Value evaluates to
                // null here, so TryParse fails and the table is drawn, whereas LocalReport
                // evaluates the expression and may hide it.
                if (tablix != null && bool.TryParse(Evaluate(Child(Items(tablix, "Visibility").FirstOrDefault(), "Hidden")), out hidden) && hidden)
                    continue;
                List<XElement> fields = Items(ds, "Field").ToList();
                List<string[]> rows = new List<string[]> { fields.Select(f => (string)f.Attribute("Name")).ToArray() };
                IEnumerable list = source.Value is IListSource ? ((IListSource)source.Value).GetList() : source.Value as IEnumerable;
                if (list != null)
                    foreach (object row in list)
                        rows.Add(fields.Select(f => FieldValue(row, Child(f, "DataField"))).ToArray());
                blocks.Add(TextBlock(name, true));
                blocks.Add(TableBlock(rows));
            }
            return blocks;
        }

        private string Evaluate(string expression)
        {
            if (expression == null || !expression.StartsWith("=")) return expression;
            string[] values;
            if (expression.StartsWith("=Parameters!") && expression.EndsWith(".Value")
                && parameterValues.TryGetValue(expression.Substring(12, expression.Length - 18), out values))
                return values.FirstOrDefault();
            return null;
        }

        private static string FieldValue(object row, string dataField)
        {
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(dataField, false);
            return pd == null ? "#Error" : Convert.ToString(pd.GetValue(row));
        }

        private static Image LoadImage(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            using (Image image = Image.FromStream(ms))
                return new Bitmap(image);
        }

        private static IEnumerable<XElement> Items(XElement e, string name)
        {
            return e == null ? Enumerable.Empty<XElement>() : e.Descendants().Where(x => x.Name.LocalName == name);
        }

        private static string Child(XElement e, string name)
        {
            XElement c = e == null ? null : e.Elements().FirstOrDefault(x => x.Name.LocalName == name);
            return c == null ? null : c.Value;
        }

        /// <summary>RDL size ("21cm", "8.5in", "10pt") in pixels at 96 dpi.</summary>
        private static int Pixels(string size, string fallback)
        {
            string s = (size ?? fallback).Trim();
            double perUnit = s.EndsWith("in") ? 96 : s.EndsWith("cm") ? 96 / 2.54 : s.EndsWith("mm") ? 96 / 25.4 : s.EndsWith("pt") ? 96 / 72.0 : 16;
            return (int)(double.Parse(s.Substring(0, s.Length - 2), CultureInfo.InvariantCulture) * perUnit);
        }

        private sealed class Block
        {
            public int Height;
            public Action<Graphics, Rectangle> Draw;
        }

        private static readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 9f);
        private static readonly Font BoldFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
        private static readonly int LineHeight = TextFont.Height + 4;

        private static Block TextBlock(string text, bool bold)
        {
            return new Block { Height = LineHeight, Draw = (g, r) => g.DrawString(text, bold ? BoldFont : TextFont, Brushes.Black, r) };
        }

        private static Block ImageBlock(Image image, int contentWidth)
        {
            // an image wider than the page is scaled down to its width
            float scale = Math.Min(1f, (float)contentWidth / image.Width);
            return new Block { Height = (int)(image.Height * scale) + 8, Draw = (g, r) => g.DrawImage(image, r.X, r.Y + 4, image.Width * scale, image.Height * scale) };
        }

        private static Block TableBlock(List<string[]> rows)
        {
            return new Block
            {
                Height = rows.Count * LineHeight + 8,
                Draw = (g, r) =>
                {
                    int columns = rows[0].Length, w = r.Width / Math.Max(1, columns);
                    for (int i = 0; i < rows.Count; i++)
                        for (int c = 0; c < columns; c++)
                        {
                            Rectangle cell = new Rectangle(r.X + c * w, r.Y + i * LineHeight, w, LineHeight);
                            string text = rows[i][c] ?? string.Empty;
                            // a colour value (an application map's legend) is shown as a swatch
                            if (i > 0 && text.Trim().Length == 7 && text.Trim().StartsWith("#"))
                                using (Brush brush = new SolidBrush(ColorTranslator.FromHtml(text.Trim())))
                                    g.FillRectangle(brush, cell.X + 2, cell.Y + 2, LineHeight - 4, LineHeight - 4);
                            g.DrawRectangle(Pens.LightGray, cell);
                            g.DrawString(text, i == 0 ? BoldFont : TextFont, Brushes.Black, new Rectangle(cell.X + LineHeight, cell.Y + 2, cell.Width - LineHeight, cell.Height - 2));
                        }
                }
            };
        }
    }
}

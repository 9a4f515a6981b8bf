// Stand-in (replacement) for Microsoft.Reporting.WinForms: the report's data sources, parameters
// and the viewer's modes, as FormReportFieldInfo uses them.
using System.Collections.Specialized;

namespace Microsoft.Reporting.WinForms
{
    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value, bool visible)
        {
            Name = name;
            Values = new StringCollection();
            Values.Add(value);
            Visible = visible;
        }

        public string Name { get; set; }
        public StringCollection Values { get; private set; }
        public bool Visible { get; set; }
    }

    public sealed class ReportDataSource
    {
        /// <summary>Name of the report's data set the rows belong to.</summary>
        public string Name { get; set; }
        /// <summary>The rows: an enumerable (BindingSource, array, DataTable ...).</summary>
        public object Value { get; set; }
    }

    public enum DisplayMode
    {
        PrintLayout
    }

    public enum ZoomMode
    {
        FullPage
    }
}

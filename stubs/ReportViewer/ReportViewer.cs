// Stand-in (replacement) for Microsoft.Reporting.WinForms.ReportViewer: a plain control that shows
// the page its LocalReport lays out (see LocalReport.cs), a whole page fitted to the control.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private readonly PictureBox page = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            BackColor = SystemColors.ControlDark;
            Controls.Add(page);
        }

        public LocalReport LocalReport { get; private set; }

        // The toolbar and prompt areas of the real viewer: this one has none to show.
        public bool ShowBackButton { get; set; }
        public bool ShowCredentialPrompts { get; set; }
        public bool ShowDocumentMapButton { get; set; }
        public bool ShowExportButton { get; set; }
        public bool ShowFindControls { get; set; }
        public bool ShowParameterPrompts { get; set; }
        public bool ShowProgress { get; set; }
        public bool ShowPromptAreaButton { get; set; }
        public bool ShowRefreshButton { get; set; }
        public bool ShowStopButton { get; set; }

        /// <summary>Whole pages fitted to the control are the only view this viewer has.</summary>
        public ZoomMode ZoomMode { get; set; }

        /// <summary>The print layout (whole pages) is the only mode this viewer has.</summary>
        public void SetDisplayMode(DisplayMode mode)
        {
        }

        public void RefreshReport()
        {
            Image old = page.Image;
            page.Image = LocalReport.Render();
            if (old != null) old.Dispose();
        }
    }
}

// Stand-in (replacement) for Microsoft.Reporting.WinForms.ReportViewer: a plain control that shows
// the page its LocalReport lays out (see LocalReport.cs), fitted to the control or at full size.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
        private readonly PictureBox page = new PictureBox();
        private ZoomMode zoomMode = ZoomMode.Percent;

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            DisplayMode = DisplayMode.Normal;
            AutoScroll = true;
            BackColor = SystemColors.ControlDark;
            Controls.Add(page);
            ApplyZoom();
        }

        public LocalReport LocalReport { get; private set; }
        public DisplayMode DisplayMode { get; private set; }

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

        public ZoomMode ZoomMode
        {
            get { return zoomMode; }
            set { zoomMode = value; ApplyZoom(); }
        }

        /// <summary>PrintLayout shows whole pages; Normal only as high as the content. Takes effect on RefreshReport.</summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        public void RefreshReport()
        {
            Image old = page.Image;
            page.Image = LocalReport.Render(DisplayMode == DisplayMode.PrintLayout);
            if (old != null) old.Dispose();
            ApplyZoom();
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            ApplyZoom();
        }

        private void ApplyZoom()
        {
            if (zoomMode == ZoomMode.FullPage)
            {
                page.Dock = DockStyle.Fill;
                page.SizeMode = PictureBoxSizeMode.Zoom;
            }
            else if (zoomMode == ZoomMode.PageWidth && page.Image != null)
            {
                int w = ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
                page.Dock = DockStyle.None;
                page.SizeMode = PictureBoxSizeMode.StretchImage;
                page.Size = new Size(w, page.Image.Height * w / page.Image.Width);
            }
            else
            {
                // Percent: shown at 100 %
                page.Dock = DockStyle.None;
                page.SizeMode = PictureBoxSizeMode.AutoSize;
            }
        }
    }
}

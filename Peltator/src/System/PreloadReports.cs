using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace System
{
    /// <summary>
    /// Pre-loads a Crystal Reports report in the background so that later report requests run faster.
    /// </summary>
    public class PreloadReports
    {
        private bool m_PreLoadInProgress = false;
        private ReportClass m_ReportClass;
        /// <summary>
        /// Occurs when this process has signalled that it is ready to process report requests.
        /// </summary>
        public event PreLoadCompleteDelegate PreLoadComplete;
        /// <summary>
        /// Delegate that is signature that is required to receive PreLoadComplete messages.
        /// </summary>
        public delegate void PreLoadCompleteDelegate();
        /// <summary>
        /// Constructor, specify the type of the report you want to work with.
        /// </summary>
        /// <param name="reportType"></param>
        public PreloadReports(Type reportType)
        {
            // If reportType does not derive from ReportClass this leaves null and the preload
            // silently does nothing.
            this.m_ReportClass = Activator.CreateInstance(reportType) as ReportClass;
        }
        /// <summary>
        /// Perform the Pre-Load step via a background task.
        /// </summary>
        public void Preload()
        {
            //if a pre-load is already in progress, just return.
            if (this.m_PreLoadInProgress == true)
                return;

            // The flag is set and cleared without locking, so repeat calls are only ignored when
            // made from the same thread.
            this.m_PreLoadInProgress = true;

            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = false;
            bgw.WorkerSupportsCancellation = false;
            bgw.DoWork += new DoWorkEventHandler(bgwPreLoad_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwPreLoad_RunWorkerCompleted);
            bgw.RunWorkerAsync(this.m_ReportClass);
        }

        private void bgwPreLoad_DoWork(object sender, DoWorkEventArgs e)
        {
            // One empty table gives the report a data source without querying any real data.
            DataSet tds = new DataSet();
            tds.Tables.Add(new DataTable());

            ReportClass rc = e.Argument as ReportClass;
            if (rc != null)
            {
                rc.SetDataSource(tds);

                //create an instance of the CrystalReportViewer
                using (CrystalReportViewer crv = new CrystalReportViewer())
                {
                    // Assigning the report to a viewer is what makes the engine load; the viewer
                    // is only needed for that and is disposed straight after.
                    crv.ReportSource = rc;
                }

                // The same report instance passed in the constructor is disposed here, so a second
                // Preload call hands the worker a disposed report.
                rc.Dispose();
            }

            tds.Dispose();
        }
        private void bgwPreLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared before raising the event so a handler can start another preload.
            this.m_PreLoadInProgress = false;
            if (PreLoadComplete != null)
                PreLoadComplete();
        }
    }
}

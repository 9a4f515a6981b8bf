using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FieldNAV_Desktop.Projektion;
using navGuideDesktopV2;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using Xunit;

namespace navGuide.Tests
{
    [Collection("WinForms")]
    public class StartTests
    {
        [Fact]
        public void MainFormLoadsWithDataViewDateAndGermanMenu()
        {
            // a store for the data view to read (without one it says so in a message box)
            string dir = TestStore.NewFolder("StartTests");
            navGuideDesktopV2.Properties.Settings.Default["IIOFile"] = TestStore.Create(dir, "nav1");
            try
            {
                using (MainForm frm = new MainForm())
                {
                    frm.Show();
                    Application.DoEvents();

                    Assert.StartsWith("LD Agro Map", frm.Text);
                    Assert.IsType<DataTransferForm>(Assert.Single(frm.MdiChildren));
                    Assert.Equal(DateTime.Now.ToLongDateString(), frm.Controls.OfType<StatusStrip>().Single().Items[0].Text);
                    ToolStripMenuItem[] menus = new[] { "mnuFile", "mnuTools", "hilfeToolStripMenuItem" }.Select(name => (ToolStripMenuItem)frm.MainMenuStrip.Items[name]).ToArray();
                    Assert.Equal(new[] { "Datei", "Extras", "Hilfe" }, menus.Select(m => m.Text));
                    Assert.Equal(new[] { "Stick suchen", "Datei auswählen", "", "Beenden" }, menus[0].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    Assert.Equal(new[] { "Defragmentieren", "", "Optionen" }, menus[1].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    Assert.Equal(new[] { "Peltator Hilfe", "", "Info..." }, menus[2].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    frm.Close();
                }
            }
            finally
            {
                navGuideDesktopV2.Properties.Settings.Default["IIOFile"] = string.Empty;
                USBInfo.SetNGStoreFile(null);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OptionsSaveCoordinateSystemThatGetSRIDReturns()
        {
            try
            {
                using (OptionsForm frm = new OptionsForm())
                {
                    frm.Show();
                    ComboBox cbo = (ComboBox)frm.Controls.Find("cboCoordinateSystem", true).Single();
                    cbo.SelectedIndex = cbo.FindStringExact("ETRS89 / UTM Zone 32N");
                    ((Button)frm.Controls.Find("btnOK", true).Single()).PerformClick();
                }
                navGuideDesktopV2.Properties.Settings.Default.Reload();

                Assert.Equal(25832, GlobalMethods.GetSRID());
            }
            finally
            {
                navGuideDesktopV2.Properties.Settings.Default["CoordinateSystem"] = string.Empty;
                navGuideDesktopV2.Properties.Settings.Default.Save();
            }
        }

        [Fact]
        public void ProjectionTransformsWgs84ToUtm32()
        {
            ProjApi.Projection wgs84 = new ProjApi.Projection(projektion.GetProjektionsParameter("4326"));
            ProjApi.Projection utm32 = new ProjApi.Projection(projektion.GetProjektionsParameter("32632"));
            double[] x = { 9.0 };
            double[] y = { 48.0 };

            wgs84.Transform(utm32, x, y);

            // on the zone's central meridian: false easting, northing = 0.9996 * meridian arc
            Assert.Equal(500000.0, x[0], 2);
            Assert.Equal(5316300.22, y[0], 1);
        }
    }
}

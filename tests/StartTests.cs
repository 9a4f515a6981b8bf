/*
 * Drives the main window and the options dialog on Mono and checks what they show and what they
 * start. InMainForm gives each main-window test a fresh empty store, shows the form, pumps pending
 * messages and runs the check. Afterwards it forgets the store setting and deletes the folder.
 * Tests that start an outside program put a script from TestStore.Script where the program is
 * looked for, call TestStore.BeforeStart right before the click, and read the recorded arguments
 * with TestStore.Ran.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using navGuideDesktopV2;
using navGuideDesktopV2.FolderClassHelper;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using Xunit;

namespace navGuide.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these forms never share the
    /// message loop or the saved settings with another test class running at the same time.
    /// </summary>
    [Collection("WinForms")]
    public class StartTests
    {
        [Fact]
        public void MainFormLoadsWithDataViewDateAndGermanMenu()
        {
            InMainForm(frm =>
            {
                Assert.StartsWith("LD Agro Map", frm.Text);
                // The data view is the only MDI child the main window opens by itself.
                Assert.IsType<DataTransferForm>(Assert.Single(frm.MdiChildren));
                // The first status strip item holds today's date in the long format of the current
                // culture.
                Assert.Equal(DateTime.Now.ToLongDateString(), frm.Controls.OfType<StatusStrip>().Single().Items[0].Text);
                ToolStripMenuItem[] menus = new[] { "mnuFile", "mnuTools", "hilfeToolStripMenuItem" }.Select(name => (ToolStripMenuItem)frm.MainMenuStrip.Items[name]).ToArray();
                Assert.Equal(new[] { "Datei", "Extras", "Hilfe" }, menus.Select(m => m.Text));
                // Items with empty text sit between the groups and count in the expected order.
                Assert.Equal(new[] { "Stick suchen", "Datei auswählen", "", "Beenden" }, menus[0].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Defragmentieren", "", "Optionen" }, menus[1].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "Peltator Hilfe", "", "Info..." }, menus[2].DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            });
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
                // Reload drops any in-memory value, so the check below only passes if btnOK wrote
                // the choice to the saved settings.
                navGuideDesktopV2.Properties.Settings.Default.Reload();

                Assert.Equal(25832, GlobalMethods.GetSRID());
            }
            finally
            {
                // Resetting and saving the setting keeps this coordinate system from reaching
                // later tests.
                navGuideDesktopV2.Properties.Settings.Default["CoordinateSystem"] = string.Empty;
                navGuideDesktopV2.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Runs run in the main window over an empty store (without one the data view says so in a message box).
        /// </summary>
        private static void InMainForm(Action<MainForm> run)
        {
            string dir = TestStore.NewFolder("StartTests");
            navGuideDesktopV2.Properties.Settings.Default["IIOFile"] = TestStore.Create(dir, "nav1");
            try
            {
                using (MainForm frm = new MainForm())
                {
                    frm.Show();
                    // Lets the load and show handlers run before run looks at the form.
                    Application.DoEvents();
                    run(frm);
                    frm.Close();
                }
            }
            finally
            {
                // Clears both the chosen store and the saved IIOFile so the next test does not
                // reopen a deleted folder.
                TestStore.Forget();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void BeendenClosesTheMainWindow()
        {
            InMainForm(frm =>
            {
                TestStore.Get<ToolStripMenuItem>(frm, "mnuExit").PerformClick();
                // Beenden closes the form, and closing a shown non-modal form disposes it.
                Assert.True(frm.IsDisposed);
            });
        }

        [Fact]
        public void InfoShowsTheAboutBoxWithTheProductAndItsVersion()
        {
            string product = null;
            // Answering reads the label and closes the modal about box; product is checked after
            // InMainForm has returned.
            InMainForm(frm => TestStore.Answering(() => TestStore.Get<ToolStripMenuItem>(frm, "infoToolStripMenuItem").PerformClick(), about =>
            {
                product = about.Controls.Find("lblProduct", true).Single().Text;
                about.Close();
            }));
            Assert.Equal("LD Agro Map " + typeof(MainForm).Assembly.GetName().Version, product);
        }

        [Fact]
        public void PeltatorHilfeStartsTheHelpBesideTheProgram()
        {
            // The script takes the help program's name in the startup folder, so the menu item
            // starts it.
            string help = Path.Combine(Application.StartupPath, "peltator_hilfe.exe");
            string ran = TestStore.Script(help);
            try
            {
                InMainForm(frm =>
                {
                    TestStore.BeforeStart();
                    TestStore.Get<ToolStripMenuItem>(frm, "peltatorHilfeToolStripMenuItem").PerformClick();
                });
                // An empty string means the script ran with no arguments; null would mean it was
                // never started.
                Assert.Equal(string.Empty, TestStore.Ran(ran));
            }
            finally
            {
                File.Delete(help);
                File.Delete(ran);
            }
        }

        [Fact]
        public void CtrlDoubleClickOnTheUpperLogoHandsTheLogFileOn()
        {
            // an xdg-open of the test's own, first on PATH
            string dir = TestStore.NewFolder("StartTests");
            string ran = TestStore.Script(Path.Combine(dir, "xdg-open"));
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepending the folder with ":" makes the shell find this xdg-open before any other
            // one on PATH.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            string log = Path.Combine(Folder.LocalApplicationDataDirectory, "log.txt");
            // The handler gets an existing log file even where none has been written yet.
            if (!File.Exists(log))
                File.WriteAllText(log, string.Empty);
            try
            {
                InMainForm(frm =>
                {
                    // Mono's X11 keyboard state, as a held Ctrl key sets it
                    byte[] keys = (byte[])typeof(Form).Assembly.GetType("System.Windows.Forms.X11Keyboard").GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
                    // Set only around the double click and cleared afterwards, so no later input
                    // sees Ctrl as held.
                    keys[(int)Keys.ControlKey] = 0x80;
                    TestStore.BeforeStart();
                    // OnDoubleClick is protected, so reflection raises the upper logo's
                    // DoubleClick handlers as a real double click would.
                    typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TestStore.Get<PictureBox>(frm, "picLogoUpperPart"), new object[] { EventArgs.Empty });
                    keys[(int)Keys.ControlKey] = 0;
                });
                // The log path must be the only argument passed on.
                Assert.Equal(log, TestStore.Ran(ran));
            }
            finally
            {
                // Restores PATH so later process starts no longer find the test's xdg-open.
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}

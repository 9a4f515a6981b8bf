/*
 * Drives the field handling of the desktop program against a real V1 store created per test: the
 * data view's buttons, FieldList, the manual-entry dialog, the main window's map and status bar,
 * and the reader's import and file functions. The constructor registers the store as if chosen by
 * the user, so forms opened later read it; Dispose resets the coordinate-system setting that one
 * test changes, calls TestStore.Forget and deletes the folder. Dialogs raised during a click are
 * answered in order by the actions given to TestStore.Answering, which returns the texts of the
 * message boxes shown. Protected event methods such as OnClick and OnMouseMove are called by
 * reflection, with the flags held in Private.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.Forms;
using navGuideDesktopV2.HelpClasses;
using navGuideDesktopV2.Struct;
using Peltator.Api.Files.Shapefiles;
using Peltator.Api.Math;
using Xunit;
using FieldInfo = navGuideDesktopV2.Struct.FieldInfo;

namespace navGuide.Tests
{
    /// <summary>
    /// Fields of a NavGuide V1 store in the data view: new, rename, delete, boundary and obstacles,
    /// the field's details, the status bar.
    /// </summary>
    [Collection("WinForms")]
    public class FieldTests : IDisposable
    {
        /// <summary>
        /// Protected instance methods such as OnClick, OnMouseMove and OnMouseLeave are reached
        /// with these flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string m_Dir = TestStore.NewFolder("FieldTests");
        private readonly string m_Iio;

        public FieldTests()
        {
            m_Iio = TestStore.Create(m_Dir, "nav1");
            // Datei -> Datei auswählen
            USBInfo.SetNGStoreFile(new FileInfo(m_Iio));
        }

        public void Dispose()
        {
            // The setting is global; a test switching to UTM would otherwise change the status bar
            // for every later test.
            navGuideDesktopV2.Properties.Settings.Default.CoordinateSystem = string.Empty;
            TestStore.Forget();
            Directory.Delete(m_Dir, true);
        }

        private static Action<Form> Type(string text, string button)
        {
            return dialog =>
            {
                // A text box directly on the dialog is taken first; only if there is none is
                // txtFieldName searched in nested controls.
                dialog.Controls.OfType<TextBox>().Concat(dialog.Controls.Find("txtFieldName", true).OfType<TextBox>()).First().Text = text;
                // With no button named, the dialog's AcceptButton is clicked, as Enter would.
                if (button == null)
                    ((Button)dialog.AcceptButton).PerformClick();
                else
                    TestStore.Click(dialog, button);
            };
        }

        [Fact]
        public void NewRenameAndDeleteInTheDataView()
        {
            using (DataTransferForm frm = new DataTransferForm())
            {
                frm.Show();
                ListBox lstFields = TestStore.Get<ListBox>(frm, "lstFields");
                TestStore.Answering(() => TestStore.Click(frm, "btnNew"), Type("Acker", null));
                TestStore.Answering(() => TestStore.Click(frm, "btnNew"), Type("Wiese", null));
                Assert.Equal(new[] { "Acker", "Wiese" }, lstFields.Items.Cast<string>());

                // Edit -> OK: a name that exists ignoring case is refused, then the rename is done
                lstFields.SelectedItem = "Acker";
                // Answers in order: WIESE is typed and refused, the message is confirmed, the
                // dialog returns and Weide is accepted; only the single refusal appears in the
                // returned list.
                Assert.Equal(new[] { "Can not be renamed because already exists!" }, TestStore.Answering(() => TestStore.Click(frm, "btnEdit"), Type("WIESE", "btnOK"), TestStore.Ok, Type("Weide", "btnOK")));
                // The list is compared sorted since the rename may change the item order.
                Assert.Equal(new[] { "Weide", "Wiese" }, lstFields.Items.Cast<string>().OrderBy(n => n));
                Assert.Equal("Weide", lstFields.SelectedItem);
                // Each field is stored as one .pnh and one .pnr file named after it, so the rename
                // must rename both.
                Assert.Equal(new[] { "Weide.pnh", "Weide.pnr", "Wiese.pnh", "Wiese.pnr" }, navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*").OrderBy(n => n));

                // Weide stays selected from the rename, so adding Wiese selects both fields for
                // one delete.
                lstFields.SelectedItems.Add("Wiese");
                TestStore.Answering(() => TestStore.Click(frm, "btnDelete"), TestStore.Yes);
                Assert.Empty(lstFields.Items);
                Assert.Empty(navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*"));
                frm.Close();
            }
        }

        [Fact]
        public void BoundaryWithHoleAndObstaclesGiveTheFieldDetails()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // as EditForm's "Einlesen aus Shape-Datei" and "Hindernisse Import" hand them on
                GeoPoint[] outer = TestStore.Square(13.0, 52.0, 0.01, true);
                GeoPoint[] hole = TestStore.Square(13.003, 52.003, 0.003, false);
                ImportBoundaryAndObstacles(fieldList, outer, hole);

                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");

                Assert.False(fieldInfo.Corrupted);
                Assert.Equal("V1.30", fieldInfo.Version);
                Assert.Equal(NavGuideObjectTypes.Boundary | NavGuideObjectTypes.Obstacle, fieldInfo.AvailableFieldInfo);
                // Both obstacle points end up in a single multipoint geometry.
                Assert.Equal(2, ((SharpMap.Geometries.MultiPoint)fieldInfo.FieldObjects[NavGuideObjectTypes.Obstacle].NavGuideGeometries[0].FieldGeometry).Points.Count);
                // The box spans the outer square only, 13.0 to 13.01 and 52.0 to 52.01; rounding
                // to seven places matches the store's precision.
                Assert.Equal(new[] { 13.0, 52.0, 13.01, 52.01 }, new[] { fieldInfo.FieldObjectsBoundBox.Min.X, fieldInfo.FieldObjectsBoundBox.Min.Y, fieldInfo.FieldObjectsBoundBox.Max.X, fieldInfo.FieldObjectsBoundBox.Max.Y }.Select(v => Math.Round(v, 7)));
                double area = GeoBerechnungen.GradFlaecheBerechnen(outer, 5) - GeoBerechnungen.GradFlaecheBerechnen(hole, 5);
                NavGuideObject boundary = fieldInfo.FieldObjects[NavGuideObjectTypes.Boundary];
                // 1e-7 degrees in the store: a few square metres
                Assert.InRange(boundary.AreaSizeGross, area - 10, area + 10);
                Assert.InRange(boundary.AreaSizeNet, area - 10, area + 10);

                // a new field under the deleted one's name has none of its objects
                fieldList.DeleteField("Acker");
                Assert.True(fieldList.CreateNewField("Acker"));
                Assert.Equal(NavGuideObjectTypes.None, fieldList.GetFieldDetails("Acker").AvailableFieldInfo);
                fieldList.Close();
            }
        }

        private void ImportBoundaryAndObstacles(FieldList fieldList, GeoPoint[] outer, GeoPoint[] hole)
        {
            string message;
            // One polygon shape whose two rings are the outer square and the hole; the message
            // returned on failure is not checked.
            Assert.True(navGuideDesktopFSIFReader.ImportBoundary(fieldList.NGStoreFile, fieldList.Version, "Acker", TestStore.Shapefile(Path.Combine(m_Dir, "grenze"), ShapeType.Polygon, null, null, new[] { outer, hole }), out message));
            // Two point shapes of one point each, both inside the outer square.
            Assert.True(navGuideDesktopFSIFReader.ImportObstacle(fieldList.NGStoreFile, fieldList.Version, "Acker",
                TestStore.Shapefile(Path.Combine(m_Dir, "hindernis"), ShapeType.Point, null, null, new[] { new[] { new GeoPoint(13.001, 52.001) } }, new[] { new[] { new GeoPoint(13.008, 52.009) } }), out message));
        }

        [Fact]
        public void EditFormDeletesTheBoundaryAndTheObstacles()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                ImportBoundaryAndObstacles(fieldList, TestStore.Square(13.0, 52.0, 0.01, true), TestStore.Square(13.003, 52.003, 0.003, false));
                // The list is closed first so the edit form opens the store on its own.
                fieldList.Close();
            }
            List<string> questions = null;
            // Both delete buttons ask for confirmation; each question is answered Yes and the
            // texts are recorded.
            TestStore.Edit(m_Iio, "Acker", frm => questions = TestStore.Answering(() => { TestStore.Click(frm, "btnDeleteBoundary"); TestStore.Click(frm, "btnDeleteObstacle"); }, TestStore.Yes, TestStore.Yes));

            Assert.Equal(new[] { "Wirklich löschen?", "Wirklich löschen?" }, questions);
            // Read straight from the store, not through a list, so the deletion must have been
            // written.
            Assert.Equal(NavGuideObjectTypes.None, navGuideDesktopFSIFReader.GetFieldInfo(m_Iio, "Acker", NavGuideVersion.Version1).AvailableFieldInfo);
        }

        [Fact]
        public void ManualBoundaryInUtmGivesTheField()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // "Manuelle Dateneingabe": a 100 m square around 9° E 48° N in WGS 84 / UTM zone 32N
                using (GatheringOfDataForm frm = new GatheringOfDataForm())
                {
                    frm.Show();
                    ComboBox cbo = (ComboBox)frm.Controls.Find("cboCoordinateSystem", true).Single();
                    // Items pair a numeric code with a display name; 32632 is WGS 84 / UTM zone
                    // 32N as named in the comment above.
                    cbo.SelectedItem = cbo.Items.Cast<KeyValuePair<long, string>>().Single(i => i.Key == 32632);
                    DataGridView dgvPoints = (DataGridView)frm.Controls.Find("dgvPoints", true).Single();
                    // Only the first four points are entered; the square runs 499950 to 500050
                    // east and 5316250 to 5316350 north, so its centre is 500000, 5316300.
                    foreach (GeoPoint p in TestStore.Square(499950, 5316250, 100, false).Take(4))
                        dgvPoints.Rows.Add(p.X.ToString(), p.Y.ToString());
                    TestStore.Click(frm, "btnOK");
                    // The dialog only collects the system and points; this call writes them as the
                    // field's boundary.
                    Assert.True(navGuideDesktopFSIFReader.ImportBoundaryManual(fieldList.NGStoreFile, fieldList.Version, "Acker", frm.CoordinateSystem, frm.Points));
                }
                FieldInfo fieldInfo = fieldList.GetFieldDetails("Acker");
                Assert.Equal(9.0, fieldInfo.FieldObjectsBoundBox.GetCentroid().X, 5);
                Assert.Equal(48.0, fieldInfo.FieldObjectsBoundBox.GetCentroid().Y, 5);
                // A 100 m square is 10000 square metres; the range allows for the transformation
                // to degrees and back.
                Assert.InRange(fieldInfo.FieldObjects[NavGuideObjectTypes.Boundary].AreaSizeNet, 9900, 10100);
                fieldList.Close();
            }
        }

        /// <summary>
        /// Runs view in the main window's data view with the field Acker, a 100 m square at 9° E 48° N, selected.
        /// </summary>
        private void InTheDataView(Action<MainForm, DataTransferForm> view)
        {
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, "Acker", NavGuideVersion.Version1));
            // The same 100 m UTM square as in the manual-entry test, written straight into the
            // store.
            Assert.True(navGuideDesktopFSIFReader.ImportBoundaryManual(m_Iio, NavGuideVersion.Version1, "Acker", "32632", TestStore.Square(499950, 5316250, 100, false).Take(4).ToList()));
            using (MainForm main = new MainForm())
            {
                main.Show();
                // The main window opens exactly one MDI child, the data view.
                DataTransferForm frm = (DataTransferForm)main.MdiChildren.Single();
                TestStore.Get<ListBox>(frm, "lstFields").SelectedItem = "Acker";
                view(main, frm);
                main.Close();
            }
        }

        [Fact]
        public void SelectedFieldShowsItsInfoAndItsLayerIsSwitched()
        {
            InTheDataView((main, frm) =>
            {
                ListView lvwInfo = TestStore.Get<ListView>(frm, "lvwInfo");
                // 1.00 ha is the 100 m by 100 m square.
                Assert.Equal(new[] { "Feldname:|Acker", "Version|V1.30", "Feldgrenze|1.00 ha" }, lvwInfo.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text));
                CheckBox chkBoundary = (CheckBox)frm.Controls.Find("chkBoundary", true).Single();
                Assert.True(chkBoundary.Enabled && chkBoundary.Checked);
                // CheckBox has no PerformClick, so the protected OnClick is called, which toggles
                // Checked as a user click does.
                typeof(CheckBox).GetMethod("OnClick", Private).Invoke(chkBoundary, new object[] { EventArgs.Empty });
                // Unchecking also tells the field list to stop drawing the boundary, not only the
                // box.
                Assert.False(chkBoundary.Checked || TestStore.Get<FieldList>(frm, "m_FieldList").CanNavGuideObjectTypeDraw("Acker", NavGuideObjectTypes.Boundary));
            });
        }

        [Fact]
        public void PointerOverTheMapIsShownInTheStatusBarInTheChosenSystem()
        {
            InTheDataView((main, frm) =>
            {
                // the pointer in the middle of the map is the middle of the field
                PictureBox picMap = TestStore.Get<PictureBox>(frm, "picMap");
                // The pointer is placed in the middle of the map, where the field's centre is
                // drawn.
                Action pointToCentre = () => typeof(Control).GetMethod("OnMouseMove", Private).Invoke(picMap, new object[] { new MouseEventArgs(MouseButtons.None, 0, picMap.Width / 2, picMap.Height / 2, 0) });
                // The second status item carries the pointer position.
                ToolStripItem status = main.Controls.OfType<StatusStrip>().Single().Items[1];
                pointToCentre();
                Match wgs84 = Regex.Match(status.Text, @"^WGS84: LAT=(4\d\.\d{8}) LON=(\d\.\d{8})$");
                Assert.True(wgs84.Success, status.Text);
                // Compared to four decimal places, allowing for the map's pixel size.
                Assert.Equal(48.0, double.Parse(wgs84.Groups[1].Value), 4);
                Assert.Equal(9.0, double.Parse(wgs84.Groups[2].Value), 4);
                // Extras -> Optionen: WGS 84 / UTM zone 32N
                navGuideDesktopV2.Properties.Settings.Default.CoordinateSystem = "32632";
                // The new projection is only used after SetProjection reads the setting again.
                MainForm.SetProjection();
                pointToCentre();
                // In a projected system the status shows X and Y first, with the geographic
                // position in brackets.
                Match utm = Regex.Match(status.Text, @"^X=(\d+\.\d{8}) Y=(\d+\.\d{8}) ┈ \[WGS84: LAT=4\d\.\d{8} LON=\d\.\d{8}\]$");
                Assert.True(utm.Success, status.Text);
                // The field's centre is 500000, 5316300 in UTM, so ten metres either way allow for
                // the pixel size.
                Assert.InRange(double.Parse(utm.Groups[1].Value), 499990, 500010);
                Assert.InRange(double.Parse(utm.Groups[2].Value), 5316290, 5316310);
                typeof(Control).GetMethod("OnMouseLeave", Private).Invoke(picMap, new object[] { EventArgs.Empty });
                // Leaving the map clears the position.
                Assert.Equal(string.Empty, status.Text);
            });
        }

        [Fact]
        public void SaveImageWritesTheMapOfTheSelectedField()
        {
            string file = Path.Combine(m_Dir, "karte.png");
            List<string> messages = null;
            // Answers the file dialog with the target path and the confirmation with OK; the
            // messages are kept to check below.
            InTheDataView((main, frm) => messages = TestStore.Answering(() => TestStore.Click(frm, "btnSaveImage"), TestStore.ChooseFile(file, 3), TestStore.Ok));

            Assert.Equal(new[] { "Fertig" }, messages);
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(file))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
                // The image size is fixed at 1024 by 768, not the size of the map control.
                Assert.Equal(new System.Drawing.Size(1024, 768), image.Size);
                // the field's outline crosses the middle row, the corner stays transparent
                Assert.Equal(0, image.GetPixel(0, 0).A);
                // Row 384 is the middle of 768 rows.
                Assert.Contains(Enumerable.Range(0, 1024), x => image.GetPixel(x, 384).A != 0);
            }
        }

        /// <summary>
        /// A list closed when the store is read again is not closed a second time by its
        /// finalizer, which would delete the temporary folder that the next list writes in.
        /// </summary>
        [Fact]
        public void AClosedFieldListLeavesTheTemporaryFolderToTheNextList()
        {
            // Closing happens in a separate method so the list is unreachable once the call
            // returns.
            CloseAList();
            // The next list would use this temporary folder; the file stands for its content.
            string file = Path.Combine(navGuideDesktopV2.FolderClassHelper.Folder.GetTempFolder(), "field.pnh");
            File.WriteAllText(file, string.Empty);
            // Forces the closed list's finalizer to run; if it closed again, the folder with the
            // file would be deleted.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// Without inlining the list cannot stay referenced from this test's frame and escape
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CloseAList()
        {
            using (Form parent = new Form())
                new FieldList(parent).Close();
        }

        [Fact]
        public void FieldWithADamagedPnrIsCorrupted()
        {
            using (Form parent = new Form())
            {
                FieldList fieldList = new FieldList(parent);
                Assert.True(fieldList.CreateNewField("Acker"));
                // 4326 gives the square in degrees directly, with no projection.
                Assert.True(navGuideDesktopFSIFReader.ImportBoundaryManual(m_Iio, fieldList.Version, "Acker", "4326", TestStore.Square(13.0, 52.0, 0.01, false).ToList()));
                // the field's own .pnh/.pnr with a zone of 5 points, its .pnr cut short
                foreach (string ext in new[] { ".pnh", ".pnr" })
                {
                    byte[] content;
                    Assert.True(navGuideDesktopFSIFReader.GetFileContent(m_Iio, "Acker.bound" + ext, out content));
                    string file = Path.Combine(m_Dir, "Acker" + ext);
                    // The .pnh is copied whole, the .pnr cut to 30 bytes, so the header promises
                    // more points than the data holds.
                    File.WriteAllBytes(file, content.Take(ext == ".pnr" ? 30 : content.Length).ToArray());
                    Assert.True(navGuideDesktopFSIFReader.CopyFileToFSIF("Acker" + ext, file, m_Iio));
                }
                // The original boundary files are removed so only the damaged copies describe the
                // field.
                navGuideDesktopFSIFReader.DeleteFile(m_Iio, "Acker", ".bound.*");

                FieldInfo fieldInfo = null;
                // Reading the damaged field shows one message, answered with OK.
                Assert.Equal(new[] { "Die Daten konnten nicht gelesen werden, wahrscheinlich ist die Datei korrupt!" }, TestStore.Answering(() => fieldInfo = fieldList.GetFieldDetails("Acker"), TestStore.Ok));
                Assert.True(fieldInfo.Corrupted);
                // A corrupted field reports no objects at all rather than part of its boundary.
                Assert.Equal(NavGuideObjectTypes.None, fieldInfo.AvailableFieldInfo);
                fieldList.Close();
            }
        }
    }
}

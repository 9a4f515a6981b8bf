/*
 * Checks the FSIF store functions of navGuideDesktopFSIFReader and the main window's file choice
 * against a real container. xUnit builds a new instance for each test, so each test gets its own
 * temp folder with an empty nav1 container from the field initializer and the constructor. Dispose
 * deletes that folder with everything in it. HostFile writes host files of known size and content
 * that tests copy into the store and compare after reading them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;
using Xunit;

namespace navGuide.Tests
{
    [Collection("WinForms")]
    public class StoreTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("StoreTests");
        private readonly string m_Iio;

        public StoreTests()
        {
            m_Iio = TestStore.Create(m_Dir, "nav1");
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private string HostFile(string name, int size)
        {
            string file = Path.Combine(m_Dir, name);
            // Byte i is i * 7 cut to its low eight bits, for example 259 becomes 3 at i = 37, so
            // the content is not uniform and a misplaced block changes it.
            File.WriteAllBytes(file, Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray());
            return file;
        }

        [Fact]
        public void V1StoreListsEachFieldOnce()
        {
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, "Wiese", NavGuideVersion.Version1));
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, "Acker", NavGuideVersion.Version1));

            List<string> names;
            NavGuideVersion version;
            bool utf8;
            Assert.True(navGuideDesktopFSIFReader.GetFieldsFromFSIF(m_Iio, out names, out version, out utf8));
            // Listed alphabetically, not in the order they were created.
            Assert.Equal(new[] { "Acker", "Wiese" }, names);
            Assert.Equal(NavGuideVersion.Version1, version);
            // The store holds no ngstore_utf8.info, so utf8 stays false.
            Assert.False(utf8);
        }

        [Fact]
        public void Utf8StoreKeepsUtf8NamesInTheContainerAndListsThemDecoded()
        {
            // as FieldList.CreateNewField names a field in a store marked UTF-8
            Assert.True(navGuideDesktopFSIFReader.CopyFileToFSIF("ngstore_utf8.info", HostFile("info", 0), m_Iio));
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, GlobalMethods.EncodedANSIToUTF8("Grünland"), NavGuideVersion.Version1));

            List<string> names;
            NavGuideVersion version;
            bool utf8;
            Assert.True(navGuideDesktopFSIFReader.GetFieldsFromFSIF(m_Iio, out names, out version, out utf8));
            Assert.True(utf8);
            Assert.Equal(new[] { "Grünland" }, names);
            // the terminal reads the name as UTF-8
            string index = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(m_Iio));
            Assert.Contains(Encoding.GetEncoding(1252).GetString(Encoding.UTF8.GetBytes("Grünland.pnh")), index);
        }

        [Fact]
        public void DefragKeepsEveryFileAndLeavesNoGaps()
        {
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, "Acker", NavGuideVersion.Version1));
            Assert.True(navGuideDesktopFSIFReader.CopyFileToFSIF("Acker.bound.pnh", HostFile("bound", 3000), m_Iio));
            Assert.True(navGuideDesktopFSIFReader.CopyFileToFSIF("Wiese.pnh", HostFile("wiese", 150000), m_Iio));
            // Deleting the large Wiese file leaves a gap behind the Acker files.
            navGuideDesktopFSIFReader.DeleteFile(m_Iio, "Wiese", ".*");
            string[] files = navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*");
            // Contents are read before defragmenting, to be compared with what the store holds
            // afterwards.
            Dictionary<string, byte[]> contents = files.ToDictionary(f => f, f => { byte[] c; navGuideDesktopFSIFReader.GetFileContent(m_Iio, f, out c); return c; });
            // A degree below 50 shows the gap is counted; 100 after DefragFSIF means none is left.
            Assert.True(navGuideDesktopFSIFReader.FragmentationDegree(m_Iio) < 50);
            // a copy of the store beside it is not the store's
            string backup = HostFile("nav1.iio.bak", 100);

            Assert.True(navGuideDesktopFSIFReader.DefragFSIF(m_Iio));

            Assert.Equal(100, navGuideDesktopFSIFReader.FragmentationDegree(m_Iio));
            Assert.True(File.Exists(backup));
            // The file list must come back in the same order.
            Assert.Equal(files, navGuideDesktopFSIFReader.OpenFSIFFiles(m_Iio, "*.*"));
            foreach (string file in files)
            {
                byte[] content;
                Assert.True(navGuideDesktopFSIFReader.GetFileContent(m_Iio, file, out content));
                Assert.Equal(contents[file], content);
            }
        }

        [Fact]
        public void DateiAuswaehlenReadsTheChosenStoreAndKeepsTheSerialOfItsDrive()
        {
            Assert.True(navGuideDesktopFSIFReader.CreateField(m_Iio, "Acker", NavGuideVersion.Version1));
            try
            {
                // With no store remembered, the main window shows a message box at start, which
                // Answering closes because it is given no answers.
                TestStore.Forget();
                using (MainForm frm = new MainForm())
                {
                    // no store at the start: "Keine Daten vorhanden!"
                    TestStore.Answering(() => { frm.Show(); Application.DoEvents(); });
                    // The file dialog gets m_Iio typed in, with the first filter selected.
                    TestStore.Answering(() => TestStore.Get<ToolStripMenuItem>(frm, "mnuSelectFile").PerformClick(), TestStore.ChooseFile(m_Iio, 1));
                    Assert.Equal(new[] { "Acker" }, ((ListBox)frm.MdiChildren.Single().Controls.Find("lstFields", true).Single()).Items.Cast<string>());
                    frm.Close();
                }
                // Choosing the file must leave a device ID in USBInfo's private static field.
                Assert.NotEmpty((string)typeof(USBInfo).GetField("m_LastDeviceID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
            finally
            {
                // Runs even on failure, so no later test opens this store, whose folder Dispose
                // deletes.
                TestStore.Forget();
            }
        }
    }
}

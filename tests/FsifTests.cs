/*
 * Tests the container file system directly and through the reader: writing and reading files in
 * FS03 and FS05 containers, locking, finding a store on a drive mounted under /media, deleting a
 * field with brackets in its name, and keeping a new store at FS05 once both library versions are
 * loaded. Write and Read move UTF-8 text through container streams, Run starts an external program
 * and returns its exit code, and FieldNames lists a store's fields through the reader. Each test
 * works in its own folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Calromex.FSIF;
using navGuideDesktopV2;
using navGuideDesktopV2.Enums;
using navGuideDesktopV2.HelpClasses;
using Xunit;

namespace navGuide.Tests
{
    [Collection("WinForms")]
    public class FsifTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("FsifTests");

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static void Write(FSIFFilesystem fileSystem, string file, string text)
        {
            // BinaryWriter.Write with a byte array writes the raw bytes without a length prefix,
            // so Read can take the whole stream as text.
            using (FSIFFileStream stream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_WRONLY | FSIFFileStream.OpenFlags.O_CREAT))
            using (BinaryWriter writer = new BinaryWriter(stream))
                writer.Write(Encoding.UTF8.GetBytes(text));
        }

        private static string Read(FSIFFilesystem fileSystem, string file)
        {
            // The whole stream is read in one call; the cast limits files to what fits in an int.
            using (FSIFFileStream stream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDONLY))
            using (BinaryReader reader = new BinaryReader(stream))
                return Encoding.UTF8.GetString(reader.ReadBytes((int)stream.Length));
        }

        private static int Run(string file, string arguments)
        {
            TestStore.BeforeStart();
            // Shell execution is off so the exit code of the program itself is returned.
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static List<string> FieldNames(string iio)
        {
            List<string> names;
            NavGuideVersion version;
            bool utf8;
            // Only the names are returned; the version and the UTF-8 flag are discarded.
            Assert.True(navGuideDesktopFSIFReader.GetFieldsFromFSIF(iio, out names, out version, out utf8));
            return names;
        }

        [Fact]
        public void Fs03AndFs05ContainersOpenWithTheirOwnVersion()
        {
            foreach (FSIFFilesystem.SupportedFSIF version in new[] { FSIFFilesystem.SupportedFSIF.FSIF3, FSIFFilesystem.SupportedFSIF.FSIF5 })
            {
                string fsif = Path.Combine(m_Dir, version.ToString());
                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW, version))
                    Write(fileSystem, "a.txt", version.ToString());
                // Opened without naming a version, so CurrentFSIF must come from the container
                // itself.
                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_READ))
                {
                    Assert.Equal(version, fileSystem.CurrentFSIF);
                    Assert.Equal(version.ToString(), Read(fileSystem, "a.txt"));
                }
            }
        }

        [Fact]
        public void LockedContainerOpensOnlyAfterUnlock()
        {
            string fsif = Path.Combine(m_Dir, "nav1");
            new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW).Close();
            // An empty file next to the container with the .lock extension marks it as locked.
            File.WriteAllText(fsif + ".lock", "");

            Assert.True(FSIFFilesystem.IsLocked(fsif));
            // Opening a locked container fails instead of sharing it.
            Assert.ThrowsAny<Exception>(() => new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW));
            FSIFFilesystem.Unlock(fsif);
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW))
                Assert.True(fileSystem.Started);
            // Opening and disposing after unlocking leaves no lock behind.
            Assert.False(FSIFFilesystem.IsLocked(fsif));
        }

        [Fact]
        public void StickSuchenFindsTheStoreOnADriveMountedUnderMedia()
        {
            // a stick as Mono sees it: a folder bind-mounted under /media (as root)
            string data = Path.Combine(m_Dir, "navigationguideV2", "Data");
            Directory.CreateDirectory(data);
            Assert.True(navGuideDesktopFSIFReader.CreateField(TestStore.Create(data, "nav1"), "Acker", NavGuideVersion.Version1));
            string stick = Path.Combine("/media", Path.GetFileName(m_Dir));
            Directory.CreateDirectory(stick);
            try
            {
                // A bind mount needs root rights; the test folder appears under /media with the
                // store in navigationguideV2/Data.
                Assert.Equal(0, Run("mount", "--bind " + m_Dir + " " + stick));
                TestStore.Forget();
                using (MainForm frm = new MainForm())
                {
                    // the start and Datei -> Stick suchen both read the store on the stick
                    Assert.Empty(TestStore.Answering(() => { frm.Show(); Application.DoEvents(); }));
                    ListBox lstFields = (ListBox)frm.MdiChildren.Single().Controls.Find("lstFields", true).Single();
                    Assert.Equal(new[] { "Acker" }, lstFields.Items.Cast<string>());
                    // The list is emptied so the refill below can only come from the menu's new
                    // search.
                    lstFields.Items.Clear();
                    Assert.Empty(TestStore.Answering(() => TestStore.Get<ToolStripMenuItem>(frm, "mnuCheckStick").PerformClick()));
                    Assert.Equal(new[] { "Acker" }, lstFields.Items.Cast<string>());
                    frm.Close();
                }
                // the store as named in NGSTORE_FILE, with backslashes; no second, empty container
                // named so in the stick's root
                Assert.Equal(new[] { "Acker" }, FieldNames(Path.Combine(stick, "navigationguideV2\\Data\\nav1.iio")));
                // No file may appear directly in the stick's root, the place a wrongly named
                // container would be created.
                Assert.Empty(Directory.GetFiles(m_Dir));
            }
            finally
            {
                TestStore.Forget();
                // Unmounting in finally keeps a failed test from leaving the mount behind.
                Run("umount", stick);
                Directory.Delete(stick);
            }
        }

        [Fact]
        public void FieldNamedWithBracketsIsDeleted()
        {
            // as ImportSeveralFields names a second field of a taken name
            string iio = TestStore.Create(m_Dir, "nav1");
            Assert.True(navGuideDesktopFSIFReader.CreateField(iio, "Westschlag", NavGuideVersion.Version1));
            Assert.True(navGuideDesktopFSIFReader.CreateField(iio, "Westschlag[1]", NavGuideVersion.Version1));

            // The pattern built from the bracketed name must match only that field's files, so
            // Westschlag remains.
            navGuideDesktopFSIFReader.DeleteFile(iio, "Westschlag[1]", ".*");

            Assert.Equal(new[] { "Westschlag" }, FieldNames(iio));
        }

        [Fact]
        public void Fs05StoreStaysFs05WhenBothLibrariesAreLoaded()
        {
            // an FS03 store loads the FS03 library, a new store the FS05 one
            string fs03 = Path.Combine(m_Dir, "fs03");
            new FSIFFilesystem(fs03, FSIFFilesystem.StartFlags.FS_RW, FSIFFilesystem.SupportedFSIF.FSIF3).Close();
            string iio = TestStore.Create(m_Dir, "nav1");

            Assert.True(navGuideDesktopFSIFReader.CreateField(iio, "Acker", NavGuideVersion.Version1));
            Assert.True(navGuideDesktopFSIFReader.CreateField(iio, "Wiese", NavGuideVersion.Version1));

            // The first four bytes of the container name its format.
            Assert.Equal("FS05", Encoding.ASCII.GetString(File.ReadAllBytes(iio), 0, 4));
            // where the FS05 library was loaded first (other tests before): the FS03 start with a key calls its own start
            new FSIFFilesystem(fs03, FSIFFilesystem.StartFlags.FS_RW, (string)null, FSIFFilesystem.SupportedFSIF.FSIF3).Close();
        }
    }
}

using System;
using System.IO;
using System.Text;
using Calromex.FSIF;
using Xunit;

namespace navGuide.Tests
{
    public class FsifTests : IDisposable
    {
        private readonly string m_Dir = TestStore.NewFolder("FsifTests");

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static void Write(FSIFFilesystem fileSystem, string file, string text)
        {
            using (FSIFFileStream stream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_WRONLY | FSIFFileStream.OpenFlags.O_CREAT))
            using (BinaryWriter writer = new BinaryWriter(stream))
                writer.Write(Encoding.UTF8.GetBytes(text));
        }

        private static string Read(FSIFFilesystem fileSystem, string file)
        {
            using (FSIFFileStream stream = new FSIFFileStream(fileSystem, file, FSIFFileStream.OpenFlags.O_RDONLY))
            using (BinaryReader reader = new BinaryReader(stream))
                return Encoding.UTF8.GetString(reader.ReadBytes((int)stream.Length));
        }

        [Fact]
        public void NewContainerKeepsCreatedCopiedAndDeletedFiles()
        {
            string fsif = Path.Combine(m_Dir, "nav1");
            string host = Path.Combine(m_Dir, "host.txt");
            File.WriteAllText(host, "vom Rechner");
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW))
            {
                Assert.Equal(FSIFFilesystem.SupportedFSIF.FSIF5, fileSystem.CurrentFSIF);
                Write(fileSystem, "Acker.pnh", "Kopf");
                Write(fileSystem, "Wiese.pnh", "weg");
                fileSystem.CopyFromHost(host, "Acker.pnr");
                fileSystem.FileDelete("Wiese.pnh");
            }
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW))
            {
                string[] files;
                fileSystem.Glob("*.*", out files, 0);
                Assert.Equal(new[] { "Acker.pnh", "Acker.pnr" }, files);
                Assert.Equal("Kopf", Read(fileSystem, "Acker.pnh"));
                Assert.False(fileSystem.FileExists("Wiese.pnh"));
                fileSystem.CopyToHost("Acker.pnr", host + ".back");
            }
            Assert.Equal("vom Rechner", File.ReadAllText(host + ".back"));
        }

        [Fact]
        public void Fs03AndFs05ContainersOpenWithTheirOwnVersion()
        {
            foreach (FSIFFilesystem.SupportedFSIF version in new[] { FSIFFilesystem.SupportedFSIF.FSIF3, FSIFFilesystem.SupportedFSIF.FSIF5 })
            {
                string fsif = Path.Combine(m_Dir, version.ToString());
                using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW, version))
                    Write(fileSystem, "a.txt", version.ToString());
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
            File.WriteAllText(fsif + ".lock", "");

            Assert.True(FSIFFilesystem.IsLocked(fsif));
            Assert.ThrowsAny<Exception>(() => new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW));
            FSIFFilesystem.Unlock(fsif);
            using (FSIFFilesystem fileSystem = new FSIFFilesystem(fsif, FSIFFilesystem.StartFlags.FS_RW))
                Assert.True(fileSystem.Started);
            Assert.False(FSIFFilesystem.IsLocked(fsif));
        }
    }
}

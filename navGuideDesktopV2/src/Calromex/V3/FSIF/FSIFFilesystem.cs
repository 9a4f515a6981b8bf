/*
 * Runs one session on an FSIF3 container through CoreFSIF. A constructor or StartEncrypted obtains
 * a handle, every other instance call passes that handle to the library, and Close ends the
 * session. Library results go through Check, which throws FSIFException with the library's error
 * text on a negative code and otherwise returns the value as a count, size or flag. The copy
 * methods open a file in the container, move data in m_BufferSize blocks through a pinned buffer,
 * and close the file in a finally block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Calromex.V3.FSIF
{
    /// <summary>
    /// One session on an FSIF3 container through CoreFSIF (fsif32_3.dll), from the constructor
    /// to Close.
    /// </summary>
    public class FSIFFilesystem
    {
        /// <summary>
        /// IntPtr.Zero means no session is open. Started and Close both test this value.
        /// </summary>
        private IntPtr m_Handle = IntPtr.Zero;
        private string m_Filename;
        private CoreFSIF.StartFlags m_Flags;
        /// <summary>
        /// The block size for CopyFromHost and CopyToHost. It is only changed by the three-argument
        /// constructor.
        /// </summary>
        private int m_BufferSize = 65536;

        public FSIFFilesystem(string filename, CoreFSIF.StartFlags flags)
        {
            // fsif_start returns the session handle, and Start rejects a zero handle.
            Start(filename, flags, CoreFSIF.fsif_start(filename, (int)flags));
        }

        /// <summary>
        /// The buffer size is the block in which CopyFromHost and CopyToHost copy.
        /// </summary>
        public FSIFFilesystem(string filename, CoreFSIF.StartFlags flags, int bufferSize)
            : this(filename, flags)
        {
            // This runs after the chained constructor has already started the session; only the
            // copy block size changes.
            m_BufferSize = bufferSize;
        }

        /// <summary>
        /// Ends the session and starts it again with the key.
        /// </summary>
        public void StartEncrypted(string filename, CoreFSIF.StartFlags flags, string key)
        {
            Close();
            // Close has already cleared the handle. If the encrypted start fails, Start throws
            // before assigning a new one, so the object is left with no session.
            Start(filename, flags, CoreFSIF.fsif_start_encrypted(filename, (int)flags, key));
        }

        private void Start(string filename, CoreFSIF.StartFlags flags, IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                throw new CoreFSIF.FSIFException(CoreFSIF.fsif_serror(IntPtr.Zero));
            m_Handle = handle;
            m_Filename = filename;
            m_Flags = flags;
        }

        /// <summary>
        /// A negative result is an error of the library: it is thrown with the library's message.
        /// </summary>
        private int Check(int result)
        {
            // Non-negative results are returned unchanged, so callers can wrap calls that return
            // counts, sizes or file numbers.
            if (result < 0)
                throw new CoreFSIF.FSIFException(CoreFSIF.fsif_serror(m_Handle));
            return result;
        }

        internal IntPtr Handle
        {
            get { return m_Handle; }
        }

        public bool Started
        {
            get { return m_Handle != IntPtr.Zero; }
        }

        public string Filename
        {
            get { return m_Filename; }
        }

        public void Glob(string pattern, out string[] results, CoreFSIF.GlobFlags flags)
        {
            CoreFSIF.GlobStruct glob = new CoreFSIF.GlobStruct();
            // The return code is kept rather than checked at once, so the glob structure can be
            // read and freed before any error is thrown.
            int result = CoreFSIF.fsif_glob(m_Handle, pattern, (int)flags, null, ref glob);
            // A no-match result yields an empty array instead of reading PathC.
            results = new string[result == (int)CoreFSIF.GlobErrors.GLOB_NOMATCH ? 0 : glob.PathC];
            for (int i = 0; i < results.Length; i++)
                results[i] = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(glob.filenames, i * IntPtr.Size));
            CoreFSIF.fsif_glob_free(m_Handle, ref glob);
            // Only codes other than success and no-match count as errors. The check comes after
            // fsif_glob_free, so the native result is released either way.
            if (result != 0 && result != (int)CoreFSIF.GlobErrors.GLOB_NOMATCH)
                throw new CoreFSIF.FSIFException(CoreFSIF.fsif_serror(m_Handle));
        }

        public void FileDelete(string filename)
        {
            Check(CoreFSIF.fsif_file_unlink(m_Handle, filename));
        }

        public void FileCreate(string filename)
        {
            IntPtr file = CoreFSIF.fsif_file_create(m_Handle, filename, (int)(CoreFSIF.FilePermission.S_IREAD | CoreFSIF.FilePermission.S_IWRITE));
            // The created file is closed at once, leaving an empty file. Its handle is checked
            // before it is passed to close.
            Check(CoreFSIF.fsif_file_close(m_Handle, Check(file.ToInt32())));
        }

        public bool FileExists(string filename)
        {
            // Any positive result means the file exists.
            return Check(CoreFSIF.fsif_file_exists(m_Handle, filename)) != 0;
        }

        public Int64 FileGetSize(string filename)
        {
            return Check(CoreFSIF.fsif_file_size_unopened(m_Handle, filename));
        }

        /// <summary>
        /// FSIF3 has no copy of its own: the file is copied block by block, and progressFunc gets
        /// the bytes still to copy before each block.
        /// </summary>
        public unsafe void CopyFromHost(string hostFilename, string fsifFilename, Calromex.FSIF.FSIFFilesystem.ProgressDelegate progressFunc)
        {
            byte[] buffer = new byte[m_BufferSize];
            using (FileStream host = File.OpenRead(hostFilename))
            fixed (byte* p = buffer)
            {
                // O_TRUNC makes an existing file in the container be overwritten, not appended to.
                int file = Check(CoreFSIF.fsif_file_open(m_Handle, fsifFilename, (int)(CoreFSIF.OpenFlags.O_WRONLY | CoreFSIF.OpenFlags.O_CREAT | CoreFSIF.OpenFlags.O_TRUNC),
                    (int)(CoreFSIF.FilePermission.S_IREAD | CoreFSIF.FilePermission.S_IWRITE)));
                try
                {
                    int count;
                    while ((count = host.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (progressFunc != null)
                            progressFunc(host.Length - host.Position + count);
                        Check(CoreFSIF.fsif_file_write(m_Handle, file, (IntPtr)p, count));
                    }
                }
                finally
                {
                    // The container file is closed even if a read or write throws.
                    Check(CoreFSIF.fsif_file_close(m_Handle, file));
                }
            }
        }

        public unsafe void CopyToHost(string fsifFilename, string hostFilename, Calromex.FSIF.FSIFFilesystem.ProgressDelegate progressFunc)
        {
            byte[] buffer = new byte[m_BufferSize];
            int file = Check(CoreFSIF.fsif_file_open(m_Handle, fsifFilename, (int)CoreFSIF.OpenFlags.O_RDONLY, 0));
            try
            {
                using (FileStream host = File.Create(hostFilename))
                fixed (byte* p = buffer)
                {
                    // The starting size is the total to copy. It is reported before each block,
                    // then reduced by the bytes written.
                    long toCopy = Check(CoreFSIF.fsif_file_size(m_Handle, file));
                    int count;
                    // Reading stops when fsif_file_read returns 0. A negative value throws through
                    // Check.
                    while ((count = Check(CoreFSIF.fsif_file_read(m_Handle, file, (IntPtr)p, buffer.Length))) > 0)
                    {
                        if (progressFunc != null)
                            progressFunc(toCopy);
                        host.Write(buffer, 0, count);
                        toCopy -= count;
                    }
                }
            }
            finally
            {
                // The file handle is closed even if creating the host file fails.
                Check(CoreFSIF.fsif_file_close(m_Handle, file));
            }
        }

        /// <summary>
        /// Ends the session; the container is removed when it was started with FS_REMOVE_ON_CLOSE.
        /// </summary>
        public void Close()
        {
            if (m_Handle != IntPtr.Zero)
            {
                // The second argument tells fsif_end whether to remove the container: 1 only when
                // the session was started with FS_REMOVE_ON_CLOSE.
                CoreFSIF.fsif_end(m_Handle, (m_Flags & CoreFSIF.StartFlags.FS_REMOVE_ON_CLOSE) != 0 ? 1 : 0);
                m_Handle = IntPtr.Zero;
            }
        }

        public static bool IsLocked(string filesystemName, CoreFSIF.FilePermission permission)
        {
            // This is static and needs no session; only a positive result counts as locked.
            return CoreFSIF.fsif_is_locked(filesystemName, (int)permission) > 0;
        }

        public static bool IsLocked(string filesystemName)
        {
            // Without a permission argument, the check covers both read and write.
            return IsLocked(filesystemName, CoreFSIF.FilePermission.S_IREAD | CoreFSIF.FilePermission.S_IWRITE);
        }
    }
}

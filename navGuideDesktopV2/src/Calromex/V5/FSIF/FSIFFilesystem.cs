/*
 * Holds one open session on an FSIF5 container as the native handle that fsif_start or
 * fsif_start_auth returns. Each constructor hands that handle to Start, which throws if it is
 * zero, so a constructed object keeps a non-zero handle until Close. Instance methods pass
 * m_Handle to the library and route integer results through Check, which turns a negative result
 * into an FsifException carrying the library's message. IsLarge and IsLocked are static, work on a
 * container name and need no session.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Calromex.V5.FSIF
{
    /// <summary>
    /// One session on an FSIF5 container through FsifDll (fsif32_5.dll), from the constructor to
    /// Close.
    /// </summary>
    public class FSIFFilesystem
    {
        /// <summary>
        /// Zero means there is no session, both before Start succeeds and after Close; Started
        /// reads exactly this.
        /// </summary>
        private IntPtr m_Handle = IntPtr.Zero;
        private string m_Filename;
        private FsifDll.DatabaseMode m_Mode;

        public FSIFFilesystem(string filename, FsifDll.DatabaseMode mode)
        {
            Start(filename, mode, FsifDll.fsif_start(filename, (int)mode));
        }

        /// <summary>
        /// The key goes to the library as a BSTR, as for FSIF3.
        /// </summary>
        public FSIFFilesystem(string filename, FsifDll.DatabaseMode mode, string key)
        {
            // The BSTR is unmanaged memory; the finally block frees it whether fsif_start_auth
            // returns or Start throws.
            IntPtr keyPointer = Marshal.StringToBSTR(key);
            try
            {
                Start(filename, mode, FsifDll.fsif_start_auth(filename, (int)mode, IntPtr.Zero, keyPointer));
            }
            finally
            {
                Marshal.FreeBSTR(keyPointer);
            }
        }

        /// <summary>
        /// FSIF5 copies inside the library (fsif_copy_from_host/fsif_copy_to_host), so there is no
        /// buffer to size here.
        /// </summary>
        public FSIFFilesystem(string filename, FsifDll.DatabaseMode mode, int bufferSize)
            : this(filename, mode)
        {
        }

        private void Start(string filename, FsifDll.DatabaseMode mode, IntPtr handle)
        {
            // No handle exists yet, so the error text is requested with IntPtr.Zero.
            if (handle == IntPtr.Zero)
                throw new FsifException(FsifDll.fsif_serror(IntPtr.Zero));
            m_Handle = handle;
            m_Filename = filename;
            m_Mode = mode;
        }

        /// <summary>
        /// A negative result is an error of the library: it is thrown with the library's message.
        /// </summary>
        private int Check(int result)
        {
            if (result < 0)
                throw new FsifException(FsifDll.fsif_serror(m_Handle));
            // Returning the value lets calls be nested: FileCreate passes the result of
            // fsif_file_create straight to fsif_file_close.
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

        public void Glob(string pattern, out string[] results, FsifDll.GlobMode flags)
        {
            FsifDll.fsif_glob_t glob = new FsifDll.fsif_glob_t();
            int result = FsifDll.fsif_glob(m_Handle, pattern, (int)flags, IntPtr.Zero, ref glob);
            // GLOB_NOMATCH gives an empty array without reading gl_pathc; otherwise there is one
            // slot per matched path.
            results = new string[result == (int)FsifDll.GlobError.GLOB_NOMATCH ? 0 : glob.gl_pathc];
            for (int i = 0; i < results.Length; i++)
                results[i] = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(glob.gl_pathv, i * IntPtr.Size));
            // The glob is freed before the error check, so the library's glob memory is released
            // even when an exception follows.
            FsifDll.fsif_glob_free(m_Handle, ref glob);
            if (result != 0 && result != (int)FsifDll.GlobError.GLOB_NOMATCH)
                throw new FsifException(FsifDll.fsif_serror(m_Handle));
        }

        public void FileDelete(string filename)
        {
            Check(FsifDll.fsif_file_unlink(m_Handle, filename));
        }

        public void FileCreate(string filename)
        {
            // If creation fails, the inner Check throws before fsif_file_close is reached;
            // otherwise the new file is closed at once and left empty.
            Check(FsifDll.fsif_file_close(m_Handle, Check(FsifDll.fsif_file_create(m_Handle, filename, (int)FsifDll.CrtFilePermission.S_IDEFAULT))));
        }

        public bool FileExists(string filename)
        {
            // Any positive result counts as existing and zero as absent.
            return Check(FsifDll.fsif_file_exists(m_Handle, filename)) != 0;
        }

        public Int64 FileGetSize(string filename)
        {
            // Check returns int, so the size is the library's int result widened to Int64.
            return Check(FsifDll.fsif_file_size_unopened(m_Handle, filename));
        }

        /// <summary>
        /// An existing file of that name is overwritten; progressFunc gets the bytes to copy.
        /// </summary>
        public void CopyFromHost(string hostFilename, string fsifFilename, Calromex.FSIF.FSIFFilesystem.ProgressDelegate progressFunc)
        {
            if (progressFunc != null)
                progressFunc(new FileInfo(hostFilename).Length);
            Check(FsifDll.fsif_copy_from_host(m_Handle, hostFilename, fsifFilename, true));
        }

        public void CopyToHost(string fsifFilename, string hostFilename, Calromex.FSIF.FSIFFilesystem.ProgressDelegate progressFunc)
        {
            if (progressFunc != null)
                progressFunc(FileGetSize(fsifFilename));
            Check(FsifDll.fsif_copy_to_host(m_Handle, fsifFilename, hostFilename, true));
        }

        /// <summary>
        /// Ends the session; the container is removed when it was started with FS_REMOVE_ON_CLOSE.
        /// </summary>
        public void Close()
        {
            // Only the first call ends the session; later calls do nothing.
            if (m_Handle != IntPtr.Zero)
            {
                // The second argument is 1 only when the mode given at start contains
                // FS_REMOVE_ON_CLOSE.
                FsifDll.fsif_end(m_Handle, (m_Mode & FsifDll.DatabaseMode.FS_REMOVE_ON_CLOSE) != 0 ? 1 : 0);
                m_Handle = IntPtr.Zero;
            }
        }

        public static bool IsLarge(string filesystemName)
        {
            // Only a positive result means true; zero and negative results both give false, and
            // nothing is thrown here.
            return FsifDll.fsif_is_large(filesystemName) > 0;
        }

        public static bool IsLocked(string filesystemName, FsifDll.CrtFilePermission permission)
        {
            return FsifDll.fsif_is_locked(filesystemName, (int)permission) > 0;
        }

        public static bool IsLocked(string filesystemName)
        {
            // Uses S_IDEFAULT, the same permission that FileCreate uses.
            return IsLocked(filesystemName, FsifDll.CrtFilePermission.S_IDEFAULT);
        }
    }
}

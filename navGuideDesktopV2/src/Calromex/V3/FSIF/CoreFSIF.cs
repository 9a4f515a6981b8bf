/*
 * Declares the managed side of a native library, fsif32_3.dll, that keeps a file system inside one
 * file, with the C-style constants and struct its functions take. A session starts with fsif_start
 * or one of the password or key wrappers, which return an IntPtr handle that each per-file call
 * takes first. Files opened in it are then addressed by the int descriptor from fsif_file_open for
 * seek, tell, read, write, size and close, and fsif_end takes the handle last. Enum values travel
 * as plain ints, so callers cast or OR them.
 */
using System;
using System.Runtime.InteropServices;

namespace Calromex.V3.FSIF
{
    public static class CoreFSIF
    {
        public enum FilePermission
        {
            S_IREAD = 0x1000,
            S_IWRITE = 0x2000,
            S_IEXEC = 0x4000
        }

        /// <summary>
        /// O_RDONLY is 0, so an oflag with no access bit means read-only and a HasFlag test for it
        /// is true for any value; combine the others with |, e.g. O_WRONLY|O_CREAT|O_TRUNC =
        /// 0x0301.
        /// </summary>
        [Flags]
        public enum OpenFlags
        {
            O_RDONLY = 0x00,
            O_WRONLY = 0x01,
            O_RDWR = 0x02,
            O_APPEND = 0x08,
            O_CREAT = 0x0100,
            O_TRUNC = 0x0200,
            O_EXCL = 0x0400

        }

        /// <summary>
        /// FS_RW equals FS_READ|FS_WRITE (0x01|0x02 = 0x03); these bits go in the flags int of
        /// fsif_start and the two auth wrappers.
        /// </summary>
        [Flags]
        public enum StartFlags
        {
            FS_READ = 0x01,
            FS_WRITE = 0x02,
            FS_RW = 0x03,
            FS_REMOVE_ON_CLOSE = 0x04,
            FS_PASS_PROTECTED = 0x08,
            FS_ENCRYPTED_CIPH1 = 0x10,
            FS_ENCRYPTED_AES = 0x20
        }

        public enum GlobErrors
        {
            GLOB_NOSPACE = 1,
            GLOB_ABORTED = 2,
            GLOB_NOMATCH = 3,
            GLOB_NOSYS = 4
        }

        /// <summary>
        /// Passed as whence to fsif_file_lseek; the numbers carry the meaning, not the member
        /// order, so SEEK_SET is 0 though listed last.
        /// </summary>
        public enum SeekMethod
        {
            SEEK_CUR = 1,
            SEEK_END = 2,
            SEEK_SET = 0
        }

        [Flags]
        public enum GlobFlags
        {
            GLOB_ERR = (1 << 0),
            GLOB_MARK = (1 << 1),
            GLOB_NOSORT = (1 << 2),
            GLOB_DOOFFS = (1 << 3),
            /// <summary>
            /// Same bit as GLOB_DOOFFS (value 8), so either name sets the same flag and Enum
            /// formatting may show either name.
            /// </summary>
            GLOB_DOOFS = (1 << 3),
            GLOB_NOCHECK = (1 << 4),
            GLOB_APPEND = (1 << 5),
            GLOB_NOESCAPE = (1 << 6),
            GLOB_PERIOD = (1 << 7),
            GLOB_MAGCHAR = (1 << 8),
            GLOB_ALTDIRFUNC = (1 << 9),
            GLOB_BRACE = (1 << 10),
            GLOB_NOMAGIC = (1 << 11),
            GLOB_TILDE = (1 << 12),
            GLOB_ONLYDIR = (1 << 13),
            GLOB_TILDE_CHECK = (1 << 14)
        }

        /// <summary>
        /// Pack = 1 removes padding, so filenames sits at offset 4 and offs at 8 in a 32-bit
        /// process, offs at 12 in a 64-bit one; the struct is passed by ref to fsif_glob and
        /// fsif_glob_free.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GlobStruct
        {
            public int PathC;
            public IntPtr filenames;
            public int offs;
        }

        /// <summary>
        /// A delegate passed to fsif_glob is marshalled as a native function pointer, so the
        /// managed delegate must stay referenced for as long as native code may call it.
        /// </summary>
        public delegate int FSIFErrorFunc(string message, int errorcode);

        #region Exceptions

        /// <summary>
        /// Message comes only from m_Message, so the parameterless constructor gives a null Message
        /// and the base Exception never receives the text.
        /// </summary>
        public class FSIFException : System.Exception
        {
            private string m_Message;

            public override string Message
            {
                get
                {
                    return m_Message;
                }
            }

            public FSIFException()
            {
            }

            public FSIFException(string message)
            {
                m_Message = message;
            }
        }

        #endregion Exceptions


        #region Methods

        // General FSIF functions

        /// <summary>
        /// Check to see if the fs exists and if it is really a fs
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>Returns 0 if it is really a fs</returns>
        [DllImport("fsif32_3.dll")]
        public static extern int fsif_exists(string filename);

        /// <summary>
        /// Start a new file session.
        /// </summary>
        /// <param name="filename">The filesystem to open.</param>
        /// <param name="flags"></param>
        /// <returns>Returns a fsif handle.</returns>
        [DllImport("fsif32_3.dll")]
        public static extern IntPtr fsif_start(string filename, int flags);

        [DllImport("fsif32_3.dll")]
        public static extern void fsif_end(IntPtr fsifHandle, int remove_fs);

        /// <summary>
        /// No CharSet is given, so path strings here and in the other imports are marshalled as
        /// ANSI char pointers.
        /// </summary>
        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_exists(IntPtr fsifHandle, string path);


        // File functions (a file is a file opened with fsif_file_open)

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_open(IntPtr fsifHandle, string path, int oflag, int pmode);


        /// <summary>
        /// Returns an IntPtr, whereas fsif_file_open returns the int descriptor that the close,
        /// seek, read and write imports take.
        /// </summary>
        [DllImport("fsif32_3.dll")]
        public static extern IntPtr fsif_file_create(IntPtr fsifHandle, string path, int pmode);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_close(IntPtr fsifHandle, int filedes);


        /// <summary>
        /// offset and the result are 32-bit ints, so positions past Int32.MaxValue cannot be
        /// expressed; whence takes a SeekMethod value cast to int.
        /// </summary>
        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_lseek(IntPtr fsifHandle, int filedes, int offset, int whence);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_tell(IntPtr fsifHandle, int filedes);


        /// <summary>
        /// destBuf must point to unmanaged or pinned memory of at least nbyte bytes, for example
        /// from Marshal.AllocHGlobal, with the data copied into a managed array afterwards.
        /// </summary>
        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_read(IntPtr fsifHandle, int filedes, IntPtr destBuf, int nbyte);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_write(IntPtr fsifHandle, int filedes, IntPtr buf, int nbyte);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_link(IntPtr fsifHandle, string existing_path, string new_path);



        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_unlink(IntPtr fsifHandle, string path);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_inc_refcount(IntPtr fsifHandle, string path);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_dec_refcount(IntPtr fsifHandle, string path);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_glob(IntPtr fsifHandle, string pattern, int flags, FSIFErrorFunc ErrFunc, ref GlobStruct pglob);


        [DllImport("fsif32_3.dll")]
        public static extern void fsif_glob_free(IntPtr fsifHandle, ref GlobStruct pglob);


        [DllImport("fsif32_3.dll")]
        public static extern void fsif_perror(IntPtr fsifHandle, string s);


        [DllImport("fsif32_3.dll")]
        public static extern string fsif_serror(IntPtr fsifHandle);


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_is_locked(string filename, int permissions);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_is_pass_protected(string filename);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_is_encrypted(string filename);


        /// <summary>
        /// Private; reached only through fsif_start_passprotected and fsif_start_encrypted, which
        /// each pass one BSTR pointer and IntPtr.Zero for the other.
        /// </summary>
        [DllImport("fsif32_3.dll", EntryPoint = "fsif_start_auth")]
        static extern IntPtr fsif_start_auth(string filename, int flags, IntPtr password, IntPtr key);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_umask(IntPtr fsifHandle, int mask);


        public static IntPtr fsif_start_passprotected(string filename, int flags, string password)
        {
            IntPtr pwdpointer = Marshal.StringToBSTR(password); //BSTR is expected
            IntPtr fsifhandle = fsif_start_auth(filename, flags, pwdpointer, IntPtr.Zero);
            // The BSTR is freed as soon as fsif_start_auth returns, so the native side may use the
            // password only during that call.
            Marshal.FreeBSTR(pwdpointer);
            return fsifhandle;
        }

        public static IntPtr fsif_start_encrypted(string filename, int flags, string key)
        {
            IntPtr keypointer = Marshal.StringToBSTR(key); //BSTR is expected
            IntPtr fsifhandle = fsif_start_auth(filename, flags, IntPtr.Zero, keypointer);
            Marshal.FreeBSTR(keypointer);
            return fsifhandle;
        }


        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_size(IntPtr fsifHandle, int filedes);

        /// <summary>
        /// The _unopened variants take a path within the session instead of an open descriptor.
        /// </summary>
        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_size_unopened(IntPtr fsifHandle, string path);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_attr(IntPtr fsifHandle, int filedes);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_attr_unopened(IntPtr fsifHandle, string path);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_truncate(IntPtr fsifHandle, int filedes, uint size);

        [DllImport("fsif32_3.dll")]
        public static extern int fsif_file_eof(IntPtr fsifHandle, int filedes);

        #endregion Methods

    }
}

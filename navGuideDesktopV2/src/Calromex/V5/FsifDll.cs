/*
 * Exposes one static API over the fsif native library and routes each call to one of two builds of
 * it, fsif32_5.dll or fsif64_5.dll, chosen by the shared static flag LargeFileSupport at the
 * moment of the call. Every public wrapper has the same name and parameters as its pair of private
 * imports, and it only forwards arguments and the result, with no checks or conversions of its
 * own. A caller gets an IntPtr handle from fsif_start, fsif_start_auth or the out parameter of
 * fsif_defrag, passes it as the fs argument of the file, glob, error and flush calls, and finally
 * hands it to fsif_end. The nested enums and struct hold the flag values and the glob result
 * layout that these calls exchange as plain ints and pointers.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Calromex.V5
{	
    /// <summary>
    /// Has no instance members: every member is static or a nested type, so callers reach
    /// everything as FsifDll.fsif_file_open(...), FsifDll.CrtFileMode and so on.
    /// </summary>
    public class FsifDll
    {
        /// <summary>
        /// Selects the library for every wrapper call: true routes to fsif64_5.dll, false (the
        /// default) to fsif32_5.dll. Each wrapper reads it afresh on each call, so set it before
        /// the first call and keep it unchanged while any handle or descriptor is open. For
        /// example, a handle returned by fsif_start64 while the flag was true would go to
        /// fsif32_5.dll if the flag were flipped before the next fsif_file_open. P/Invoke loads a
        /// library only on the first call to one of its imports, so a library the flag never
        /// selects is never loaded.
        /// </summary>
        public static bool LargeFileSupport = false;
#region Imported functions

        /// <summary>
        /// Imports bound to fsif32_5.dll. With the default DllImport settings each string argument
        /// is marshalled as an ANSI char*, while int, uint and IntPtr pass through unchanged. All
        /// imports are private, so the wrappers further down are their only callers.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_exists")]
        private static extern int fsif_exists32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_is_locked")]
        private static extern int fsif_is_locked32(string filename, int permissions);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_is_pass_protected")]
        private static extern int fsif_is_pass_protected32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_unsafe_unlock")]
        private static extern int fsif_unsafe_unlock32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_is_encrypted")]
        private static extern int fsif_is_encrypted32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_is_large")]
        private static extern int fsif_is_large32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_get_fsif_format")]
        private static extern int fsif_get_fsif_format32(string filename);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_supports_format")]
        private static extern int fsif_supports_format32(int format_id);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_supports_large_databases")]
        private static extern int fsif_supports_large_databases32();
        /// <summary>
        /// The IntPtr returned here is the handle that every later fs parameter takes. The
        /// start_auth variant receives password and key as raw pointers, so the caller must
        /// allocate, fill and later release that native memory itself.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_start")]
        private static extern IntPtr fsif_start32(string filename, int flags);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_start_auth")]
        private static extern IntPtr fsif_start_auth32(string filename, int flags, IntPtr password, IntPtr key);
        /// <summary>
        /// fsif_end returns nothing, so neither it nor its wrapper gives any result that could
        /// report a failed close.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_end")]
        private static extern void fsif_end32(IntPtr fs, int remove_fs);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_exists")]
        private static extern int fsif_file_exists32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_umask")]
        private static extern int fsif_file_umask32(IntPtr fs, int mask);
        /// <summary>
        /// The int result of open and create is passed on as the filedes argument of close, lseek,
        /// tell, size, attr, truncate, read, write, eof and flush, always together with the same fs
        /// handle.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_open")]
        private static extern int fsif_file_open32(IntPtr fs, string path, int oflag, int pmode);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_create")]
        private static extern int fsif_file_create32(IntPtr fs, string path, int pmode);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_close")]
        private static extern int fsif_file_close32(IntPtr fs, int filedes);
        /// <summary>
        /// Offsets, positions and sizes are int in these signatures and truncate takes a uint, so
        /// values outside those 32-bit ranges cannot be passed through either library's imports.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_lseek")]
        private static extern int fsif_file_lseek32(IntPtr fs, int filedes, int offset, int whence);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_tell")]
        private static extern int fsif_file_tell32(IntPtr fs, int filedes);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_size")]
        private static extern int fsif_file_size32(IntPtr fs, int filedes);
        /// <summary>
        /// The _unopened variants take a path instead of a descriptor, so a size or attribute can
        /// be queried without an open/close pair.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_size_unopened")]
        private static extern int fsif_file_size_unopened32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_attr")]
        private static extern int fsif_file_attr32(IntPtr fs, int filedes);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_attr_unopened32")]
        private static extern int fsif_file_attr_unopened32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_truncate")]
        private static extern int fsif_file_truncate32(IntPtr fsifHandle, int filedes, uint size);
        /// <summary>
        /// buf is an unmanaged pointer to at least nbyte bytes, for example from
        /// Marshal.AllocHGlobal or a pinned byte[]. The marshaller copies nothing for an IntPtr, so
        /// the memory must stay valid and pinned until the call returns.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_read")]
        private static extern int fsif_file_read32(IntPtr fs, int filedes, IntPtr buf, int nbyte);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_write")]
        private static extern int fsif_file_write32(IntPtr fs, int filedes, IntPtr buf, int nbyte);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_eof")]
        private static extern int fsif_file_eof32(IntPtr fs, int filedes);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_link")]
        private static extern int fsif_file_link32(IntPtr fs, string existing_path, string new_path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_unlink")]
        private static extern int fsif_file_unlink32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_inc_refcount")]
        private static extern int fsif_file_inc_refcount32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_dec_refcount")]
        private static extern int fsif_file_dec_refcount32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_get_refcount")]
        private static extern int fsif_file_get_refcount32(IntPtr fs, string path);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_file_flush")]
        private static extern int fsif_file_flush32(IntPtr fs, int filedes);
        /// <summary>
        /// pglob is passed by reference, so the native side can write gl_pathc, gl_pathv and
        /// gl_offs straight into the caller's struct. fsif_glob_free then takes that same struct
        /// back.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_glob")]
        private static extern int fsif_glob32(IntPtr fs, string pattern, int flags, IntPtr reserved, ref fsif_glob_t pglob);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_glob_free")]
        private static extern void fsif_glob_free32(IntPtr fs, ref fsif_glob_t pglob);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_perror")]
        private static extern void fsif_perror32(IntPtr fs, string prefix);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_serror")]
        private static extern string fsif_serror32(IntPtr fs);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_flush")]
        private static extern int fsif_flush32(IntPtr fs);
        /// <summary>
        /// fs is an out parameter here, unlike in every other call: the handle comes back from the
        /// library instead of being passed in.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_defrag")]
        private static extern int fsif_defrag32(out IntPtr fs, int flags, string swap_space_dir);
        /// <summary>
        /// Both copy calls take a managed bool, which the default marshalling sends as a 4-byte
        /// Win32 BOOL.
        /// </summary>
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_copy_from_host")]
        private static extern int fsif_copy_from_host32(IntPtr fs, string host_path, string target_path, bool overwrite);
        [DllImport("fsif32_5.dll", EntryPoint = "fsif_copy_to_host")]
        private static extern int fsif_copy_to_host32(IntPtr fs, string source_path, string host_path, bool overwrite);

        /// <summary>
        /// Mirror of the block above bound to fsif64_5.dll with identical parameter and return
        /// types, so each wrapper can pass the same arguments to either library.
        /// </summary>
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_exists")]
        private static extern int fsif_exists64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_is_locked")]
        private static extern int fsif_is_locked64(string filename, int permissions);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_is_pass_protected")]
        private static extern int fsif_is_pass_protected64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_unsafe_unlock")]
        private static extern int fsif_unsafe_unlock64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_is_encrypted")]
        private static extern int fsif_is_encrypted64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_is_large")]
        private static extern int fsif_is_large64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_get_fsif_format")]
        private static extern int fsif_get_fsif_format64(string filename);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_supports_format")]
        private static extern int fsif_supports_format64(int format_id);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_supports_large_databases")]
        private static extern int fsif_supports_large_databases64();
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_start")]
        private static extern IntPtr fsif_start64(string filename, int flags);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_start_auth")]
        private static extern IntPtr fsif_start_auth64(string filename, int flags, IntPtr password, IntPtr key);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_end")]
        private static extern void fsif_end64(IntPtr fs, int remove_fs);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_exists")]
        private static extern int fsif_file_exists64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_umask")]
        private static extern int fsif_file_umask64(IntPtr fs, int mask);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_open")]
        private static extern int fsif_file_open64(IntPtr fs, string path, int oflag, int pmode);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_create")]
        private static extern int fsif_file_create64(IntPtr fs, string path, int pmode);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_close")]
        private static extern int fsif_file_close64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_lseek")]
        private static extern int fsif_file_lseek64(IntPtr fs, int filedes, int offset, int whence);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_tell")]
        private static extern int fsif_file_tell64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_size")]
        private static extern int fsif_file_size64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_size_unopened")]
        private static extern int fsif_file_size_unopened64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_attr")]
        private static extern int fsif_file_attr64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_attr_unopened64")]
        private static extern int fsif_file_attr_unopened64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_truncate")]
        private static extern int fsif_file_truncate64(IntPtr fsifHandle, int filedes, uint size);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_read")]
        private static extern int fsif_file_read64(IntPtr fs, int filedes, IntPtr buf, int nbyte);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_write")]
        private static extern int fsif_file_write64(IntPtr fs, int filedes, IntPtr buf, int nbyte);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_eof")]
        private static extern int fsif_file_eof64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_link")]
        private static extern int fsif_file_link64(IntPtr fs, string existing_path, string new_path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_unlink")]
        private static extern int fsif_file_unlink64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_inc_refcount")]
        private static extern int fsif_file_inc_refcount64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_dec_refcount")]
        private static extern int fsif_file_dec_refcount64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_get_refcount")]
        private static extern int fsif_file_get_refcount64(IntPtr fs, string path);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_file_flush")]
        private static extern int fsif_file_flush64(IntPtr fs, int filedes);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_glob")]
        private static extern int fsif_glob64(IntPtr fs, string pattern, int flags, IntPtr reserved, ref fsif_glob_t pglob);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_glob_free")]
        private static extern void fsif_glob_free64(IntPtr fs, ref fsif_glob_t pglob);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_perror")]
        private static extern void fsif_perror64(IntPtr fs, string prefix);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_serror")]
        private static extern string fsif_serror64(IntPtr fs);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_flush")]
        private static extern int fsif_flush64(IntPtr fs);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_defrag")]
        private static extern int fsif_defrag64(out IntPtr fs, int flags, string swap_space_dir);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_copy_from_host")]
        private static extern int fsif_copy_from_host64(IntPtr fs, string host_path, string target_path, bool overwrite);
        [DllImport("fsif64_5.dll", EntryPoint = "fsif_copy_to_host")]
        private static extern int fsif_copy_to_host64(IntPtr fs, string source_path, string host_path, bool overwrite);

#endregion

#region Redirection from platform specific functions to generic
        /// <summary>
        /// Like every wrapper below, this tests LargeFileSupport on each call and forwards to the
        /// 64 or 32 import of the same name. Results and out or ref values come back untouched, so
        /// error codes and handles keep whatever meaning the chosen library gives them.
        /// </summary>
        public static int fsif_exists(string filename)
        {
            if (LargeFileSupport)
                return fsif_exists64(filename);
            else
                return fsif_exists32(filename);
        }
        public static int fsif_is_locked(string filename, int permissions)
        {
            if (LargeFileSupport)
                return fsif_is_locked64(filename, permissions);
            else
                return fsif_is_locked32(filename, permissions);
        }
        public static int fsif_is_pass_protected(string filename)
        {
            if (LargeFileSupport)
                return fsif_is_pass_protected64(filename);
            else
                return fsif_is_pass_protected32(filename);
        }
        public static int fsif_unsafe_unlock(string filename)
        {
            if (LargeFileSupport)
                return fsif_unsafe_unlock64(filename);
            else
                return fsif_unsafe_unlock32(filename);
        }
        public static int fsif_is_encrypted(string filename)
        {
            if (LargeFileSupport)
                return fsif_is_encrypted64(filename);
            else
                return fsif_is_encrypted32(filename);
        }
        public static int fsif_is_large(string filename)
        {
            if (LargeFileSupport)
                return fsif_is_large64(filename);
            else
                return fsif_is_large32(filename);
        }
        public static int fsif_get_fsif_format(string filename)
        {
            if (LargeFileSupport)
                return fsif_get_fsif_format64(filename);
            else
                return fsif_get_fsif_format32(filename);
        }
        public static int fsif_supports_format(int format_id)
        {
            if (LargeFileSupport)
                return fsif_supports_format64(format_id);
            else
                return fsif_supports_format32(format_id);
        }
        public static int fsif_supports_large_databases()
        {
            if (LargeFileSupport)
                return fsif_supports_large_databases64();
            else
                return fsif_supports_large_databases32();
        }
        /// <summary>
        /// The handle is tied to the library that produced it. With LargeFileSupport true it comes
        /// from fsif_start64, so every later call that receives it must also run with the flag
        /// true.
        /// </summary>
        public static IntPtr fsif_start(string filename, int flags)
        {
            if (LargeFileSupport)
                return fsif_start64(filename, flags);
            else
                return fsif_start32(filename, flags);
        }
        /// <summary>
        /// password and key are forwarded as given; this class neither allocates nor frees them,
        /// and it does not check them for IntPtr.Zero.
        /// </summary>
        public static IntPtr fsif_start_auth(string filename, int flags, IntPtr password, IntPtr key)
        {
            if (LargeFileSupport)
                return fsif_start_auth64(filename, flags, password, key);
            else
                return fsif_start_auth32(filename, flags, password, key);
        }
        /// <summary>
        /// The wrapper does not zero or track the handle, so the caller's IntPtr still holds the
        /// old value after this returns. remove_fs is forwarded as a raw int.
        /// </summary>
        public static void fsif_end(IntPtr fs, int remove_fs)
        {
            if (LargeFileSupport)
                fsif_end64(fs, remove_fs);
            else
                fsif_end32(fs, remove_fs);
        }
        /// <summary>
        /// Takes a path inside the container opened as fs, unlike fsif_exists, which takes only a
        /// filename and no handle.
        /// </summary>
        public static int fsif_file_exists(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_exists64(fs, path);
            else
                return fsif_file_exists32(fs, path);
        }
        public static int fsif_file_umask(IntPtr fs, int mask)
        {
            if (LargeFileSupport)
                return fsif_file_umask64(fs, mask);
            else
                return fsif_file_umask32(fs, mask);
        }
        /// <summary>
        /// oflag is built from CrtFileMode bits and pmode from CrtFilePermission bits, each cast to
        /// int. For example, (int)(O_RDWR | O_CREAT) is 0x0102 and (int)S_IDEFAULT is 0x3000.
        /// </summary>
        public static int fsif_file_open(IntPtr fs, string path, int oflag, int pmode)
        {
            if (LargeFileSupport)
                return fsif_file_open64(fs, path, oflag, pmode);
            else
                return fsif_file_open32(fs, path, oflag, pmode);
        }
        public static int fsif_file_create(IntPtr fs, string path, int pmode)
        {
            if (LargeFileSupport)
                return fsif_file_create64(fs, path, pmode);
            else
                return fsif_file_create32(fs, path, pmode);
        }
        /// <summary>
        /// The descriptor must be closed through the same fs handle and the same LargeFileSupport
        /// setting that opened it.
        /// </summary>
        public static int fsif_file_close(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_close64(fs, filedes);
            else
                return fsif_file_close32(fs, filedes);
        }
        /// <summary>
        /// whence takes a CrtSeekMode value cast to int. For example, offset -4 with SEEK_END (2)
        /// aims four bytes before the end, and the int result comes straight back from the library.
        /// </summary>
        public static int fsif_file_lseek(IntPtr fs, int filedes, int offset, int whence)
        {
            if (LargeFileSupport)
                return fsif_file_lseek64(fs, filedes, offset, whence);
            else
                return fsif_file_lseek32(fs, filedes, offset, whence);
        }
        public static int fsif_file_tell(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_tell64(fs, filedes);
            else
                return fsif_file_tell32(fs, filedes);
        }
        public static int fsif_file_size(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_size64(fs, filedes);
            else
                return fsif_file_size32(fs, filedes);
        }
        /// <summary>
        /// Reads the size from a path, so it needs no descriptor and no close afterwards.
        /// </summary>
        public static int fsif_file_size_unopened(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_size_unopened64(fs, path);
            else
                return fsif_file_size_unopened32(fs, path);
        }
        public static int fsif_file_attr(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_attr64(fs, filedes);
            else
                return fsif_file_attr32(fs, filedes);
        }
        public static int fsif_file_attr_unopened(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_attr_unopened64(fs, path);
            else
                return fsif_file_attr_unopened32(fs, path);
        }
        /// <summary>
        /// size is a uint, while lseek, tell and size use int. A size above int.MaxValue can be
        /// passed here even though no int position can reach it.
        /// </summary>
        public static int fsif_file_truncate(IntPtr fsifHandle, int filedes, uint size)
        {
            if (LargeFileSupport)
                return fsif_file_truncate64(fsifHandle, filedes, size);
            else
                return fsif_file_truncate32(fsifHandle, filedes, size);
        }
        /// <summary>
        /// nbyte is the number of bytes that buf can hold. The int result is forwarded unchanged,
        /// so the caller has to compare it with nbyte to detect a short read.
        /// </summary>
        public static int fsif_file_read(IntPtr fs, int filedes, IntPtr buf, int nbyte)
        {
            if (LargeFileSupport)
                return fsif_file_read64(fs, filedes, buf, nbyte);
            else
                return fsif_file_read32(fs, filedes, buf, nbyte);
        }
        /// <summary>
        /// Same buffer rule as fsif_file_read: buf must point to nbyte readable bytes for the whole
        /// call.
        /// </summary>
        public static int fsif_file_write(IntPtr fs, int filedes, IntPtr buf, int nbyte)
        {
            if (LargeFileSupport)
                return fsif_file_write64(fs, filedes, buf, nbyte);
            else
                return fsif_file_write32(fs, filedes, buf, nbyte);
        }
        public static int fsif_file_eof(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_eof64(fs, filedes);
            else
                return fsif_file_eof32(fs, filedes);
        }
        public static int fsif_file_link(IntPtr fs, string existing_path, string new_path)
        {
            if (LargeFileSupport)
                return fsif_file_link64(fs, existing_path, new_path);
            else
                return fsif_file_link32(fs, existing_path, new_path);
        }
        public static int fsif_file_unlink(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_unlink64(fs, path);
            else
                return fsif_file_unlink32(fs, path);
        }
        /// <summary>
        /// The three refcount wrappers address a file by path within fs, not by descriptor, so they
        /// work whether or not the file is open.
        /// </summary>
        public static int fsif_file_inc_refcount(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_inc_refcount64(fs, path);
            else
                return fsif_file_inc_refcount32(fs, path);
        }
        public static int fsif_file_dec_refcount(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_dec_refcount64(fs, path);
            else
                return fsif_file_dec_refcount32(fs, path);
        }
        public static int fsif_file_get_refcount(IntPtr fs, string path)
        {
            if (LargeFileSupport)
                return fsif_file_get_refcount64(fs, path);
            else
                return fsif_file_get_refcount32(fs, path);
        }
        /// <summary>
        /// Takes a descriptor, while fsif_flush further down takes only the container handle.
        /// </summary>
        public static int fsif_file_flush(IntPtr fs, int filedes)
        {
            if (LargeFileSupport)
                return fsif_file_flush64(fs, filedes);
            else
                return fsif_file_flush32(fs, filedes);
        }
        /// <summary>
        /// flags takes GlobMode bits cast to int; for example, GLOB_MARK | GLOB_NOSORT gives 0x2 |
        /// 0x4 = 0x6. reserved is forwarded unchanged, and pglob is handed through by ref, so the
        /// results land in the caller's own struct.
        /// </summary>
        public static int fsif_glob(IntPtr fs, string pattern, int flags, IntPtr reserved, ref fsif_glob_t pglob)
        {
            if (LargeFileSupport)
                return fsif_glob64(fs, pattern, flags, reserved, ref pglob);
            else
                return fsif_glob32(fs, pattern, flags, reserved, ref pglob);
        }
        /// <summary>
        /// Must receive the same struct that fsif_glob filled, under the same LargeFileSupport
        /// value, so that the library that produced the results is the one handed them back.
        /// </summary>
        public static void fsif_glob_free(IntPtr fs, ref fsif_glob_t pglob)
        {
            if (LargeFileSupport)
                fsif_glob_free64(fs, ref pglob);
            else
                fsif_glob_free32(fs, ref pglob);
        }
        public static void fsif_perror(IntPtr fs, string prefix)
        {
            if (LargeFileSupport)
                fsif_perror64(fs, prefix);
            else
                fsif_perror32(fs, prefix);
        }
        /// <summary>
        /// The marshaller turns the returned native char* into a managed string, so callers get a
        /// string and never a pointer.
        /// </summary>
        public static string fsif_serror(IntPtr fs)
        {
            if (LargeFileSupport)
                return fsif_serror64(fs);
            else
                return fsif_serror32(fs);
        }
        public static int fsif_flush(IntPtr fs)
        {
            if (LargeFileSupport)
                return fsif_flush64(fs);
            else
                return fsif_flush32(fs);
        }
        /// <summary>
        /// The handle written to fs belongs to whichever library the flag selected, so the same
        /// pairing rule applies as for fsif_start.
        /// </summary>
        public static int fsif_defrag(out IntPtr fs, int flags, string swap_space_dir)
        {
            if (LargeFileSupport)
                return fsif_defrag64(out fs, flags, swap_space_dir);
            else
                return fsif_defrag32(out fs, flags, swap_space_dir);
        }
        /// <summary>
        /// Passes overwrite through as a bool; the two copy directions differ only in which of the
        /// two path arguments is the host path.
        /// </summary>
        public static int fsif_copy_from_host(IntPtr fs, string host_path, string target_path, bool overwrite)
        {
            if (LargeFileSupport)
                return fsif_copy_from_host64(fs, host_path, target_path, overwrite);
            else
                return fsif_copy_from_host32(fs, host_path, target_path, overwrite);
        }
        public static int fsif_copy_to_host(IntPtr fs, string source_path, string host_path, bool overwrite)
        {
            if (LargeFileSupport)
                return fsif_copy_to_host64(fs, source_path, host_path, overwrite);
            else
                return fsif_copy_to_host32(fs, source_path, host_path, overwrite);
        }

#endregion

#region Data exchange types/constants
        /// <summary>
        /// FS_RW equals FS_READ | FS_WRITE (0x1 | 0x2 = 0x3), so HasFlag(FS_RW) is true only when
        /// both bits are set.
        /// </summary>
        [Flags]
        public enum DatabaseMode
        {
            FS_READ = 0x0001, FS_WRITE = 0x0002, FS_RW = 0x0003, FS_REMOVE_ON_CLOSE = 0x0004,
            /// <summary>
            /// The bits from 0x0008 upward are distinct single bits, so they combine freely with
            /// the access bits; for example, FS_RW | FS_PASS_PROTECTED is 0x000B.
            /// </summary>
            FS_PASS_PROTECTED = 0x0008, FS_ENCRYPTED_CIPH1 = 0x0010, FS_ENCRYPTED_AES = 0x0020
        }

        /// <summary>
        /// S_IDEFAULT is S_IREAD | S_IWRITE, that is 0x1000 | 0x2000 = 0x3000, and it does not
        /// include S_IEXEC.
        /// </summary>
        [Flags]
        public enum CrtFilePermission
        {
            S_IREAD = 0x1000, S_IWRITE = 0x2000, S_IEXEC = 0x4000, S_IDEFAULT = 0x3000
        }

        /// <summary>
        /// O_RDONLY is 0, so HasFlag(O_RDONLY) returns true for every value. The access mode has to
        /// be read from the low two bits (value &amp; 0x3). For example, O_WRONLY | O_CREAT |
        /// O_TRUNC is 0x0301, and 0x0301 &amp; 0x3 = 1 means write-only.
        /// </summary>
        [Flags]
        public enum CrtFileMode
        {
            O_RDONLY = 0x0000, O_WRONLY = 0x0001, O_RDWR = 0x0002, O_APPEND = 0x0008, O_CREAT = 0x0100, 
            O_TRUNC = 0x0200, O_EXCL = 0x0400
        }

        /// <summary>
        /// Not a [Flags] enum: each value is a whole whence code, passed as (int) to
        /// fsif_file_lseek.
        /// </summary>
        public enum CrtSeekMode
        {
            SEEK_SET = 0, SEEK_CUR = 1, SEEK_END = 2
        }

        /// <summary>
        /// A plain enum of whole values that are compared for equality, not bit-tested.
        /// MAGIC_INVALID is 0, so a zeroed int converts to it.
        /// </summary>
        public enum FormatSpecifier
        {
            MAGIC_INVALID = 0x00000000, MAGIC = 0x35305346, MAGIC_LEGACY3 = 0x34305346, 
            MAGIC_LEGACY2 = 0x33305346, MAGIC_LEGACY1 = 0x46495346, MAGIC_LEGACY0 = 0x44434241
        }

        /// <summary>
        /// Has a single bit so far, 0x0001, for the flags argument of fsif_defrag.
        /// </summary>
        [Flags]
        public enum DefragStrategy
        {
            FSIF_DEFRAG_RECREATE = 0x0001
        }

        /// <summary>
        /// GLOB_ABORTED and GLOB_ABEND share the value 2, so a code of 2 cannot tell them apart. A
        /// switch that lists both as case labels does not compile, because the two labels hold the
        /// same value.
        /// </summary>
        public enum GlobError
        {
            GLOB_NOSPACE = 1,
            GLOB_ABORTED = 2,
            GLOB_ABEND = 2,
            GLOB_NOMATCH = 3,
            GLOB_NOSYS = 4
        }

        /// <summary>
        /// Each member is one bit, so members combine with | into the flags int for fsif_glob.
        /// GLOB_DOOFS is an alias with the same bit as GLOB_DOOFFS, so ToString may print either
        /// name for 0x8.
        /// </summary>
        [Flags]
        public enum GlobMode
        {
            GLOB_ERR = (1 << 0),        /* Return on read errors.  */
            GLOB_MARK = (1 << 1),       /* Append a slash to each name.  */
            GLOB_NOSORT = (1 << 2),     /* Don't sort the names.  */
            GLOB_DOOFFS = (1 << 3),     /* Insert PGLOB->gl_offs NULLs.  */
            GLOB_DOOFS = GLOB_DOOFFS,
            GLOB_NOCHECK = (1 << 4),    /* If nothing matches, return the pattern.  */
            GLOB_APPEND = (1 << 5),     /* Append to results of a previous call.  */
            GLOB_NOESCAPE = (1 << 6),   /* Backslashes don't quote metacharacters.  */
            GLOB_PERIOD = (1 << 7),     /* Leading '.' can be matched by metachars.  */
            GLOB_MAGCHAR = (1 << 8),     /* Set in gl_flags if any metachars seen.  */
            GLOB_ALTDIRFUNC = (1 << 9),  /* Use gl_opendir et al functions.  */
            GLOB_BRACE = (1 << 10),       /* Expand "{a,b}" to "a" "b".  */
            GLOB_NOMAGIC = (1 << 11),     /* If no magic chars, return the pattern.  */
            GLOB_TILDE = (1 << 12),       /* Expand ~user and ~ to home directories. */
            GLOB_ONLYDIR = (1 << 13),     /* Match only directories.  */
            GLOB_TILDE_CHECK =(1 << 14)  /* Like GLOB_TILDE but return an error
                                         if the user name is not available. */
        }
        #endregion

        /// <summary>
        /// Pack = 1 lays the fields end to end with no padding: gl_pathc at offset 0, gl_pathv at
        /// 4, and gl_offs at 4 + IntPtr.Size, which is 8 with a 4-byte pointer and 12 with an
        /// 8-byte one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct fsif_glob_t
        {
            public int gl_pathc;
            /// <summary>
            /// A raw native pointer, not a managed array. The path strings behind it have to be
            /// read with the Marshal methods before fsif_glob_free receives the struct.
            /// </summary>
            public IntPtr gl_pathv;
            public int gl_offs;
        };
    }
}

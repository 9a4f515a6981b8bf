/*
 * Wraps two container-filesystem implementations, a version 3 and a version 5, behind one class,
 * so callers can open, query, glob, copy into and out of, and close a filesystem without knowing
 * which format it uses. The format is picked once, in the constructor, from a four-byte header in
 * a sibling ".iio" index file; a missing index defaults to version 5. The chosen backend object is
 * stored untyped and recast on every call according to CurrentFSIF, so the two must always agree.
 * Static helpers detect size and lock state from the filename alone, without opening anything.
 */
using System;
using System.Text;
using System.IO;

namespace Calromex.FSIF
{
	[Serializable]
	public class FSIFFilesystem : IDisposable
	{
		public enum SupportedFSIF
		{
			Unknown,
			FSIF3,
			FSIF5
		}

		/// <summary>
		/// Every instance method casts m_FSIF by this value, so setting it to a version other than
		/// the one the constructor created makes those casts fail.
		/// </summary>
		public FSIFFilesystem.SupportedFSIF CurrentFSIF
		{
			get { return m_CurrentFSIF; }
			set { m_CurrentFSIF = value; }
		}

		/// <summary>
		/// Process-wide switch forwarded to the version 5 native layer; it has no effect on version
		/// 3 filesystems.
		/// </summary>
		public static bool LargeFileSupport
		{
			get { return Calromex.V5.FsifDll.LargeFileSupport; }
			set { Calromex.V5.FsifDll.LargeFileSupport = value; }
		}

		/// <summary>
		/// False when no backend exists, both before a successful construction and after Close has
		/// released it.
		/// </summary>
		public bool Started
		{
			get
			{
				if (m_FSIF != null)
					switch (CurrentFSIF)
					{
						case SupportedFSIF.FSIF3:
							return ((V3.FSIF.FSIFFilesystem)m_FSIF).Started;
						case SupportedFSIF.FSIF5:
							return ((V5.FSIF.FSIFFilesystem)m_FSIF).Started;
						default:
							throw new BadImageFormatException("Unknown FSIF file version.");
					}
				return false;
			}
		}
		/// <summary>
		/// The numeric values are passed unchanged to each backend's own permission enum by
		/// casting, so they must match the bit values both backends expect.
		/// </summary>
		public enum FilePermission
		{
			S_IREAD = 4096,
			S_IWRITE = 8192,
			S_IEXEC = 16384,
		}

		/// <summary>
		/// The constructors cast these values directly to the version 3 start flags or the version
		/// 5 database mode, so the bits are shared by both backends.
		/// </summary>
		[Flags]
		public enum StartFlags
		{
			//! rights for reading
			FS_READ = 1, //0x0001

			//! rights for writing
			FS_WRITE = 2, //0x0002

			//! rights for read-write
			FS_RW = (FS_READ | FS_WRITE),

			//! remove from filesystem after closing
			FS_REMOVE_ON_CLOSE = 4,

			//! open for access protected files
			FS_PASS_PROTECTED = 8,

			//! encrypt/decrypt written/read data using Ciph1
			FS_ENCRYPTED_CIPH1 = 16,

			//! encrypt/decrypt written/read data using AES
			FS_ENCRYPTED_AES = 32,
		}
		/// <summary>
		/// Null when no backend exists, for example after Close.
		/// </summary>
		public string Filename
		{
			get
			{
				if (m_FSIF != null)
					switch (CurrentFSIF)
					{
						case SupportedFSIF.FSIF3:
							return ((V3.FSIF.FSIFFilesystem)m_FSIF).Filename;
						case SupportedFSIF.FSIF5:
							return ((V5.FSIF.FSIFFilesystem)m_FSIF).Filename;
						default:
							throw new BadImageFormatException("Unknown FSIF file version.");
					}
				return null;
			}
		}
		/// <summary>
		/// Cast straight to each backend's glob enum, so only the numeric values matter.
		/// GLOB_DOOFFS and GLOB_DOOFS share the value 8.
		/// </summary>
		[Flags]
		public enum GlobFlags
		{
			GLOB_ERR = 1,			/* Return on error.  */
			GLOB_MARK = 2,			/* Append a slash to each name.  */
			GLOB_NOSORT = 4,		/* Don't sort the names.  */
			GLOB_DOOFFS = 8,		/* Insert PGLOB->gl_offs NULLs.  */
			GLOB_DOOFS = 8,			/* Insert PGLOB->gl_offs NULLs.  */
			GLOB_NOCHECK = 16,		/* If nothing matches, return the pattern.  */
			GLOB_APPEND = 32,		/* Append to results of a previous call.  */
			GLOB_NOESCAPE = 64,		/* Backslashes don't quote metacharacters.  */
			GLOB_PERIOD = 128,		/* Leading `.' can be matched by metachars.  */

			GLOB_MAGCHAR = 256,		/* Set in gl_flags if any metachars seen.  */
			GLOB_ALTDIRFUNC = 512,	/* Use gl_opendir et al functions.  */
			GLOB_BRACE = 1024,		/* Expand "{a,b}" to "a" "b".  */
			GLOB_NOMAGIC = 2048,	/* If no magic chars, return the pattern.  */
			GLOB_TILDE = 4096,		/* Expand ~user and ~ to home directories. */
			GLOB_ONLYDIR = 8192,	/* Match only directories.  */
			GLOB_TILDE_CHECK = 16384/* Like GLOB_TILDE but return an error
                                   if the user name is not available.  */
		}

		/// <summary>
		/// Holds either a version 3 or a version 5 filesystem, or null after Close; its real type
		/// is given by m_CurrentFSIF.
		/// </summary>
		private object m_FSIF;
		FSIFFilesystem.SupportedFSIF m_CurrentFSIF = FSIFFilesystem.SupportedFSIF.Unknown;
		
		#region Constructors
		/// <summary>
		/// Detects the version from the index header and then delegates to the explicit-version
		/// overload.
		/// </summary>
		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags)
			: this(filename, flags, DetermineCurrentFSIF(filename))
		{
		}
		
		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags, FSIFFilesystem.SupportedFSIF supportedFSIF)
		{
			// An Unknown version is resolved by CheckFSIF first, and anything still unresolved
			// reaches the default branch and throws.
			CurrentFSIF = CheckFSIF(supportedFSIF, filename);
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					m_FSIF = new V3.FSIF.FSIFFilesystem(filename, (V3.FSIF.CoreFSIF.StartFlags)flags);
					break;
				case SupportedFSIF.FSIF5:
					m_FSIF = new V5.FSIF.FSIFFilesystem(filename, (V5.FsifDll.DatabaseMode)flags);
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		/// <summary>
		/// Same detection as the unkeyed constructor, but opens with a key.
		/// </summary>
		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags, string key)
			: this(filename, flags, key, DetermineCurrentFSIF(filename))
		{
		}
		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags, string key, FSIFFilesystem.SupportedFSIF supportedFSIF)
		{
			CurrentFSIF = CheckFSIF(supportedFSIF, filename);
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					// Version 3 takes the key in a second step, StartEncrypted, called with the
					// same filename and flags; version 5 receives it in its constructor.
					m_FSIF = new V3.FSIF.FSIFFilesystem(filename, (V3.FSIF.CoreFSIF.StartFlags)flags);
					((V3.FSIF.FSIFFilesystem)m_FSIF).StartEncrypted(filename, (V3.FSIF.CoreFSIF.StartFlags)flags, key);
					break;
				case SupportedFSIF.FSIF5:
					m_FSIF = new V5.FSIF.FSIFFilesystem(filename, (V5.FsifDll.DatabaseMode)flags, key);
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}

		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags, int bufferSize)
			: this(filename, flags, bufferSize, DetermineCurrentFSIF(filename))
		{
		}
		/// <summary>
		/// Passes a buffer size through to whichever backend is chosen.
		/// </summary>
		public FSIFFilesystem(string filename, FSIFFilesystem.StartFlags flags, int bufferSize, FSIFFilesystem.SupportedFSIF supportedFSIF)
		{
			CurrentFSIF = CheckFSIF(supportedFSIF, filename);
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					m_FSIF = new V3.FSIF.FSIFFilesystem(filename, (V3.FSIF.CoreFSIF.StartFlags)flags, bufferSize);
					break;
				case SupportedFSIF.FSIF5:
					m_FSIF = new V5.FSIF.FSIFFilesystem(filename, (V5.FsifDll.DatabaseMode)flags, bufferSize);
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		#endregion

		/// <summary>
		/// Resolves only an Unknown request: with no index file it assumes version 5, while an
		/// existing index whose header was not recognised keeps Unknown, so the caller throws.
		/// </summary>
		private SupportedFSIF CheckFSIF(SupportedFSIF supportedFSIF, string filename)
		{
			if (supportedFSIF == SupportedFSIF.Unknown)
			{
				// For "C:\maps\data.fsif" this builds "C:\maps\data.iio".
				string indexFilename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename)) + ".iio";
				if (File.Exists(indexFilename))
					return supportedFSIF;
				else
					return SupportedFSIF.FSIF5;
			}
			else
			{
				return supportedFSIF;
			}
		}
		/// <summary>
		/// Finalization releases the backend through the same Close used explicitly.
		/// </summary>
		~FSIFFilesystem()
		{
			Close();
		}

		/// <summary>
		/// Defaults to unsorted results.
		/// </summary>
		public void Glob(string pattern, out string[] results)
		{
			Glob(pattern, out results, FSIFFilesystem.GlobFlags.GLOB_NOSORT);
		}
		public void Glob(string pattern, out string[] results, FSIFFilesystem.GlobFlags flags)
		{
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					((V3.FSIF.FSIFFilesystem)m_FSIF).Glob(pattern, out results, (V3.FSIF.CoreFSIF.GlobFlags)flags);
					break;
				case SupportedFSIF.FSIF5:
					((V5.FSIF.FSIFFilesystem)m_FSIF).Glob(pattern, out results, (V5.FsifDll.GlobMode)flags);
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}

		public object FSIFSystem
		{
			get { return m_FSIF; }
		}

		public void FileDelete(string filename)
		{
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					((V3.FSIF.FSIFFilesystem)m_FSIF).FileDelete(filename);
					break;
				case SupportedFSIF.FSIF5:
					((V5.FSIF.FSIFFilesystem)m_FSIF).FileDelete(filename);
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		public void FileCreate(string filename)
		{
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					((V3.FSIF.FSIFFilesystem)m_FSIF).FileCreate(filename);
					break;
				case SupportedFSIF.FSIF5:
					((V5.FSIF.FSIFFilesystem)m_FSIF).FileCreate(filename);
					break;
				default:
					// Unlike the other members, an unknown version here throws
					// NotSupportedException rather than BadImageFormatException.
					throw new NotSupportedException();
			}
		}
		public bool FileExists(string filename)
		{
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					return ((V3.FSIF.FSIFFilesystem)m_FSIF).FileExists(filename);
				case SupportedFSIF.FSIF5:
					return ((V5.FSIF.FSIFFilesystem)m_FSIF).FileExists(filename);
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		public void CopyFromHost(string hostFilename, string fsifFilename)
		{
			CopyFromHost(hostFilename, fsifFilename, null);
		}
		public delegate void ProgressDelegate(Int64 bytesToCopy);
		/// <summary>
		/// The optional callback is handed unchanged to the backend; the one-argument overload
		/// passes null.
		/// </summary>
		public void CopyFromHost(string hostFilename, string fsifFilename, ProgressDelegate progressFunc)
		{
			try
			{
				switch (CurrentFSIF)
				{
					case SupportedFSIF.FSIF3:
						((V3.FSIF.FSIFFilesystem)m_FSIF).CopyFromHost(hostFilename, fsifFilename, progressFunc);
						break;
					case SupportedFSIF.FSIF5:
						((V5.FSIF.FSIFFilesystem)m_FSIF).CopyFromHost(hostFilename, fsifFilename, progressFunc);
						break;
					default:
						throw new BadImageFormatException("Unknown FSIF file version.");
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void CopyToHost(string fsifFilename, string hostFilename)
		{
			CopyToHost(fsifFilename, hostFilename, null);
		}
		public void CopyToHost(string fsifFilename, string hostFilename, ProgressDelegate progressFunc)
		{
			try
			{
				switch (CurrentFSIF)
				{
					case SupportedFSIF.FSIF3:
						((V3.FSIF.FSIFFilesystem)m_FSIF).CopyToHost(fsifFilename, hostFilename, progressFunc);
						break;
					case SupportedFSIF.FSIF5:
						((V5.FSIF.FSIFFilesystem)m_FSIF).CopyToHost(fsifFilename, hostFilename, progressFunc);
						break;
					default:
						throw new BadImageFormatException("Unknown FSIF file version.");
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Can be called repeatedly: once m_FSIF is null it does nothing. Any exception from the
		/// backend's Close is discarded, and because m_FSIF is cleared only after a successful
		/// close, a later Close call tries again.
		/// </summary>
		public void Close()
		{
			if (m_FSIF != null)
			{
				try
				{
					switch (CurrentFSIF)
					{
						case SupportedFSIF.FSIF3:
							((V3.FSIF.FSIFFilesystem)m_FSIF).Close();
							m_FSIF = null;
							break;
						case SupportedFSIF.FSIF5:
							((V5.FSIF.FSIFFilesystem)m_FSIF).Close();
							m_FSIF = null;
							break;
						default:
							throw new BadImageFormatException("Unknown FSIF file version.");
					}
				}
				catch
				{
				}
			}
		}
		public Int64 FileGetSize(string filename)
		{
			switch (CurrentFSIF)
			{
				case SupportedFSIF.FSIF3:
					return ((V3.FSIF.FSIFFilesystem)m_FSIF).FileGetSize(filename);
				case SupportedFSIF.FSIF5:
					return ((V5.FSIF.FSIFFilesystem)m_FSIF).FileGetSize(filename);
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}

		/// <summary>
		/// Version 3 filesystems are always reported as not large, without being opened; only
		/// version 5 is queried.
		/// </summary>
		public static bool IsLarge(string filesystemName)
		{
			switch (DetermineCurrentFSIF(filesystemName))
			{
				case SupportedFSIF.FSIF3:
					return false;
				case SupportedFSIF.FSIF5:
					return V5.FSIF.FSIFFilesystem.IsLarge(filesystemName);
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		public static bool IsLocked(string filesystemName, FSIFFilesystem.FilePermission permission)
		{
			switch (DetermineCurrentFSIF(filesystemName))
			{
				case SupportedFSIF.FSIF3:
						return V3.FSIF.FSIFFilesystem.IsLocked(filesystemName, (V3.FSIF.CoreFSIF.FilePermission)permission);
				case SupportedFSIF.FSIF5:
					return V5.FSIF.FSIFFilesystem.IsLocked(filesystemName, (V5.FsifDll.CrtFilePermission)permission);
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		public static bool IsLocked(string filesystemName)
		{
			switch (DetermineCurrentFSIF(filesystemName))
			{
				case SupportedFSIF.FSIF3:
					return V3.FSIF.FSIFFilesystem.IsLocked(filesystemName);
				case SupportedFSIF.FSIF5:
					return V5.FSIF.FSIFFilesystem.IsLocked(filesystemName);
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}
		/// <summary>
		/// Deletes a host file named after the filesystem plus ".lock", e.g. "data.fsif" gives
		/// "data.fsif.lock"; nothing happens if it is absent.
		/// </summary>
		public static void Unlock(string filesystemName)
		{
			string filename = filesystemName + ".lock";
			if (File.Exists(filename))
				File.Delete(filename);
		}

		/// <summary>
		/// Returns Unknown when the index is missing, shorter than four bytes, or starts with
		/// neither tag.
		/// </summary>
		private static SupportedFSIF DetermineCurrentFSIF(string filename)
		{
			string indexFilename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename)) + ".iio";
			if (File.Exists(indexFilename) == false || new FileInfo(indexFilename).Length < 4)
				return SupportedFSIF.Unknown;
			// ReadWrite sharing lets detection run while another handle holds the index open.
			FileStream fs = new FileStream(indexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			try
			{
				using (BinaryReader br = new BinaryReader(fs))
				{
					byte[] header = new byte[4];
					fs.Read(header, 0, 4);
					string headerText = Encoding.ASCII.GetString(header); // "FS03"
					// The comparison ignores case, so "fs03" also selects version 3.
					if (String.Compare(headerText, "FS03", true) == 0)
						return SupportedFSIF.FSIF3;
					else if (String.Compare(headerText, "FS05", true) == 0)
						return SupportedFSIF.FSIF5;
				}
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}
			return SupportedFSIF.Unknown;
		}

		#region IDisposable Members

		/// <summary>
		/// Suppressing finalization after Dispose stops the finalizer from calling Close a second
		/// time.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
            //Take yourself off the Finalization queue
            //to prevent finalization code for this object
            //from executing a second time.            
			GC.SuppressFinalize( this );
		}

		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the 
		// runtime from inside the finalizer and you should not reference 
		// other objects. Only unmanaged resources can be disposed.
		private bool disposed = false;
		/// <summary>
		/// The disposed flag makes repeated calls do nothing, and it is set even when Close fails
		/// silently.
		/// </summary>
		protected void Dispose(bool disposing)
		{

			// Check to see if Dispose has already been called.
			if(!this.disposed)
			{
				if(disposing)
				{
				}
				
				Close();

			}
			disposed = true;			
		}

		#endregion
	}
}

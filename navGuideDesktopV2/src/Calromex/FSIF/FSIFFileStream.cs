using System;
using System.IO;

namespace Calromex.FSIF
{
	/// <summary>
	/// A file inside an FSIF container as a Stream; reads and writes go straight to the
	/// version's library (CoreFSIF for FSIF3, FsifDll for FSIF5).
	/// </summary>
	public class FSIFFileStream : Stream
	{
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

		private FSIFFilesystem m_FileSystem;
		private bool m_FSIF3;
		private IntPtr m_Handle;
		private int m_File = -1;
		private OpenFlags m_Flags;

		public FSIFFileStream(FSIFFilesystem fileSystem, string filename, FSIFFileStream.OpenFlags flags)
		{
			m_FileSystem = fileSystem;
			m_Flags = flags;
			switch (fileSystem.CurrentFSIF)
			{
				case FSIFFilesystem.SupportedFSIF.FSIF3:
					m_FSIF3 = true;
					m_Handle = ((V3.FSIF.FSIFFilesystem)fileSystem.FSIFSystem).Handle;
					m_File = Check(V3.FSIF.CoreFSIF.fsif_file_open(m_Handle, filename, (int)flags, (int)(V3.FSIF.CoreFSIF.FilePermission.S_IREAD | V3.FSIF.CoreFSIF.FilePermission.S_IWRITE)));
					break;
				case FSIFFilesystem.SupportedFSIF.FSIF5:
					m_Handle = ((V5.FSIF.FSIFFilesystem)fileSystem.FSIFSystem).Handle;
					m_File = Check(V5.FsifDll.fsif_file_open(m_Handle, filename, (int)flags, (int)V5.FsifDll.CrtFilePermission.S_IDEFAULT));
					break;
				default:
					throw new BadImageFormatException("Unknown FSIF file version.");
			}
		}

		/// <summary>
		/// A negative result is an error of the library: it is thrown with the library's message.
		/// </summary>
		private int Check(int result)
		{
			if (result >= 0)
				return result;
			if (m_FSIF3)
				throw new V3.FSIF.CoreFSIF.FSIFException(V3.FSIF.CoreFSIF.fsif_serror(m_Handle));
			throw new V5.FsifException(V5.FsifDll.fsif_serror(m_Handle));
		}

		public override bool CanRead
		{
			get { return m_File >= 0 && (m_Flags & (OpenFlags.O_WRONLY | OpenFlags.O_RDWR)) != OpenFlags.O_WRONLY; }
		}

		public override bool CanWrite
		{
			get { return m_File >= 0 && (m_Flags & (OpenFlags.O_WRONLY | OpenFlags.O_RDWR)) != 0; }
		}

		public override bool CanSeek
		{
			get { return m_File >= 0; }
		}

		public override long Length
		{
			get { return Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_size(m_Handle, m_File) : V5.FsifDll.fsif_file_size(m_Handle, m_File)); }
		}

		public override long Position
		{
			get { return Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_tell(m_Handle, m_File) : V5.FsifDll.fsif_file_tell(m_Handle, m_File)); }
			set { Seek(value, SeekOrigin.Begin); }
		}

		/// <summary>
		/// SeekOrigin has the numbers of SEEK_SET, SEEK_CUR and SEEK_END.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_lseek(m_Handle, m_File, checked((int)offset), (int)origin)
				: V5.FsifDll.fsif_file_lseek(m_Handle, m_File, checked((int)offset), (int)origin));
		}

		public override unsafe int Read(byte[] buffer, int offset, int count)
		{
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException();
			fixed (byte* p = buffer)
			{
				IntPtr dest = (IntPtr)(p + offset);
				return Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_read(m_Handle, m_File, dest, count) : V5.FsifDll.fsif_file_read(m_Handle, m_File, dest, count));
			}
		}

		public override unsafe void Write(byte[] buffer, int offset, int count)
		{
			if (offset < 0 || count < 0 || offset + count > buffer.Length)
				throw new ArgumentOutOfRangeException();
			fixed (byte* p = buffer)
			{
				IntPtr src = (IntPtr)(p + offset);
				Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_write(m_Handle, m_File, src, count) : V5.FsifDll.fsif_file_write(m_Handle, m_File, src, count));
			}
		}

		public override void SetLength(long value)
		{
			Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_truncate(m_Handle, m_File, checked((uint)value))
				: V5.FsifDll.fsif_file_truncate(m_Handle, m_File, checked((uint)value)));
		}

		/// <summary>
		/// Nothing is buffered here; FSIF5 writes the container's index, FSIF3 has no flush and
		/// does that when the file is closed.
		/// </summary>
		public override void Flush()
		{
			if (!m_FSIF3)
				Check(V5.FsifDll.fsif_file_flush(m_Handle, m_File));
		}

		/// <summary>
		/// Closes the file once; after the container was closed, its files are closed with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			int file = m_File;
			m_File = -1;
			if (file >= 0 && m_FileSystem.Started)
				Check(m_FSIF3 ? V3.FSIF.CoreFSIF.fsif_file_close(m_Handle, file) : V5.FsifDll.fsif_file_close(m_Handle, file));
			base.Dispose(disposing);
		}
	}
}

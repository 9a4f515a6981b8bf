/*
 * Writes an ESRI shapefile pair, the .shp geometry records and the .shx index, one object at a
 * time. Create opens both files and writes a provisional header. For each object the caller runs
 * CreateObject, then AddPoint and StartNewPart, then FinishObject. Finish rewrites the header with
 * the final lengths and overall bounding box and closes everything. Point data cannot be written
 * straight to the .shp, because the record header in front of it holds the point count, part list
 * and box, which are only known once the object is finished.
 */
using System;
using System.IO;

using Peltator.Api.Math;

namespace Peltator.Api.Files.Shapefiles
{
	/// <summary>
	/// Writes .shp records and .shx index entries; point coordinates are staged in m_rbuffer and
	/// spilled to the temp file m_tempFile when full.
	/// </summary>
	public class ShapefileWriter : IDisposable
	{
		FileStream m_tempFile;
		ShapeType m_shapeType;

		FileStream m_shp;
		FileStream m_shx;

		byte[] m_rbuffer;
		ushort m_rbSize;
		ushort m_rbPos;

		/// <summary>
		/// m_mBoundbox covers the object being built; m_fBoundbox is the union over finished
		/// objects and goes into the file header.
		/// </summary>
		GeoBoundbox m_mBoundbox;
		GeoBoundbox m_fBoundbox;

		bool m_objOpen;

		uint m_objNo;
		/// <summary>
		/// Content length of the current record in bytes, excluding the 8-byte record header; it is
		/// halved to 16-bit words when written.
		/// </summary>
		uint m_objLen;
		uint m_objParts;
		uint m_objPoints;
		/// <summary>
		/// For each part, the index within the object of that part's first point.
		/// </summary>
		uint[] m_Parts;

		string m_tempPath;
		int m_bufsize;

		/// <summary>
		/// Set by Create and reported by IsOpen; nothing here resets it.
		/// </summary>
		bool m_getInit;

		//
		// public member functions
		//
		public ShapefileWriter()
		{
			m_bufsize = 1024;
			m_mBoundbox = new GeoBoundbox();
			m_fBoundbox = new GeoBoundbox();

			// The spill file sits in the application data folder; terminate deletes it.
			m_tempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			m_tempPath = m_tempPath + "\\tempbuf";
			m_getInit = false;

			m_Parts = new uint[100];
		}

		public bool Create(string name, ShapeType shapeType)
		{
			m_shapeType = shapeType;

			// Create temp file
			m_tempFile = new FileStream(m_tempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

			if (m_rbuffer == null)
			{
				m_rbuffer = new byte[m_bufsize];
				m_rbSize = Convert.ToUInt16(m_bufsize);
			}
			if (m_Parts == null)
			{
				m_Parts = new uint[100];
			}
			m_rbPos = 0;

			string fileName = name + ".shp";
			m_shp = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			fileName = name + ".shx";
			m_shx = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);

			// Writes a header with lengths at their minimum, leaving the .shp and .shx positions
			// just past it, so the first record follows the header.
			setInitialAttributes();

			m_objOpen = false;
			m_objNo   = 0;
			m_objPoints = 0;

			m_getInit = true;

			return true;
		}

		public bool Finish()
		{
			// Runs before closing, so the header holds the final file lengths and the merged
			// bounding box.
			setInitialAttributes();
			terminate();

			return true;
		}

		public bool CreateObject()
		{
			m_objLen = 0;
			m_objParts = 0;
			m_objPoints = 0;
			m_mBoundbox = new GeoBoundbox();

			m_objNo++;
			// Truncates the spill file so points spilled for the previous object are not copied
			// into this record.
			m_tempFile.SetLength(0);

			m_rbPos = 0;

			// Sets the fixed content bytes that come before the point data. Each point later adds
			// 16 and each part 4. A PolyLine with one part of 3 points gives 44 + 4 + 48 = 96
			// bytes, written as 48 words.
			switch (m_shapeType)
			{
				case ShapeType.Point:
					m_objLen += 4; // UInt32 ShapeType
					break;
				case ShapeType.MultiPoint:
					m_objLen += 4; // UInt32 ShapeType
					m_objLen += 32; // Double Boundbox (minX, minY, maxX, maxY)
					m_objLen += 4; // UInt32 NumPoints
					break;
				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					m_objLen += 4; // UInt32 ShapeType
					m_objLen += 32; // Double Boundbox (minX, minY, maxX, maxY)
					m_objLen += 8; // UInt32 NumParts, UInt32 NumPoints
					break;
				case ShapeType.Multipatch:
					break;
				case ShapeType.PointZ:
					break;
			}

			m_objOpen = true;

			return true;
		}

		public bool FinishObject()
		{
			uint offset;
			ushort pos = 0;
			byte[] buf = new byte[m_bufsize];
			ushort i;

			if (!m_objOpen)
			{
				return false;
			}

			// The first finished object's box seeds the file box; later boxes are merged into it.
			if (m_objNo == 1)
			{
				m_fBoundbox			= m_mBoundbox; 
			}
			else
			{
				m_fBoundbox.Add(m_mBoundbox);
			}
			// The byte offset where this record starts, read before anything is written; it goes
			// into the .shx entry.
			offset = Convert.ToUInt32(m_shp.Length);

			// The record header holds the record number and the content length in words, both
			// big-endian. The content after it is little-endian.
			NumberKonvert.UInt32ToBufferBE(buf, pos, m_objNo);
			pos += 4;
			NumberKonvert.UInt32ToBufferBE(buf, pos, m_objLen / 2);
			pos += 4;
			NumberKonvert.UInt32ToBufferLE(buf, pos, (uint)m_shapeType);
			pos += 4;
			switch (m_shapeType)
			{
				case ShapeType.Point:
					break;
				case ShapeType.MultiPoint:
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MinX);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MinY);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MaxX);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MaxY);
					pos += 8;

					NumberKonvert.UInt32ToBufferLE(buf, pos, m_objPoints);
					pos += 4;

					break;

				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MinX);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MinY);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MaxX);
					pos += 8;
					NumberKonvert.DoubleToBufferLE(buf, pos, m_mBoundbox.MaxY);
					pos += 8;

					NumberKonvert.UInt32ToBufferLE(buf, pos, m_objParts);
					pos += 4;
					NumberKonvert.UInt32ToBufferLE(buf, pos, m_objPoints);
					pos += 4;

					// The part start indices follow the counts; buf grows by 1024 bytes whenever
					// fewer than 4 bytes remain.
					for (i = 0; i < m_objParts; i++)
					{
						if (((buf.Length - 4) < pos))
						{
							Array.Resize<Byte>(ref buf, buf.Length + 1024);
						}
						NumberKonvert.UInt32ToBufferLE(buf, pos, m_Parts[i]);
						pos += 4;
					}
					break;

				case ShapeType.Multipatch:
					break;
				case ShapeType.PointZ:
					break;
			}

			// write to file
			m_shp.Write(buf, 0, pos);
			// if Buffer in Filesize write filestream
			if (m_tempFile.Length > 0)
			{
				// Spilled points are written before those still in the buffer, which keeps point
				// order. The seek is needed because writing left the temp stream positioned at its
				// end.
				m_tempFile.Seek(0, SeekOrigin.Begin);
				byte[] filebuf = new byte[m_tempFile.Length];
				m_tempFile.Read(filebuf, 0, Convert.ToInt32(m_tempFile.Length));
				m_shp.Write(filebuf, 0, Convert.ToInt32(m_tempFile.Length));
			}
			m_shp.Write(m_rbuffer, 0, m_rbPos);


			// The .shx entry is the record offset and the content length, both in 16-bit words,
			// written into the reused buf.
			NumberKonvert.UInt32ToBufferBE(buf, 0, offset / 2);
			NumberKonvert.UInt32ToBufferBE(buf, 4, m_objLen / 2);
			m_shx.Write(buf, 0, 8);

			m_objOpen = false;

			return true;
		}

		public bool StartNewPart()
		{
			switch (m_shapeType)
			{
				case ShapeType.PolyLine:
					break;
				case ShapeType.MultiPoint:
					break;
				case ShapeType.Polygon:
					break;
			}

			// Each part adds a 4-byte start index to the record content.
			m_objLen += 4;

			if (m_Parts.Length == (int)m_objParts)
			{
				Array.Resize(ref m_Parts, m_Parts.Length + 100);
			}

			// A part starts at the count of points already added; after 5 points, the new part's
			// index is 5.
			m_Parts[m_objParts] = m_objPoints;
			m_objParts++;

			return true;
		}

		public bool AddPoint(double x, double y)
		{
			if (!m_objOpen) { return false; }

			m_objLen += 16;
			switch (m_shapeType)
			{
				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					// PolyLine and Polygon points must belong to a part, so the first point opens
					// part 0 at index 0.
					if (m_objParts == 0)
					{
						this.StartNewPart();
					}
					break;
				case ShapeType.Point:
				case ShapeType.MultiPoint:
					break;
			}
			// Spills when less than one 16-byte point fits; with the 1024-byte buffer this happens
			// on the 65th point.
			if ((m_rbSize - m_rbPos) < 16)
			{
				m_tempFile.Write(this.m_rbuffer, 0, m_rbPos);
				m_rbPos = 0;
			}
			m_objPoints++;

			// get minimum & maximum BoundingBox
			if (m_objPoints == 1)
			{
				m_mBoundbox.AddPoint(x, y);
			}
			else
			{
				m_mBoundbox.AddPoint(x, y);
			}

			// Each coordinate is a little-endian double, x before y.
			NumberKonvert.DoubleToBufferLE(m_rbuffer, m_rbPos, x);
			m_rbPos += 8;
			NumberKonvert.DoubleToBufferLE(m_rbuffer, m_rbPos, y);
			m_rbPos += 8;

			return true;
		}

		public bool IsOpen()
		{
			return this.m_getInit;
		}


		//
		// explicit interface implementation
		//
		void IDisposable.Dispose()
		{
			// Closes the files and deletes the spill file without rewriting the header, which only
			// Finish does.
			terminate();
		}
		//
		// private member functions
		//
		private bool setInitialAttributes()
		{
			uint lenshp;
			uint lenshx;
			byte[] buf = new byte[1000];

			// set minium value
			lenshp = Convert.ToUInt32(System.Math.Max(m_shp.Length, Shapefiles.SHAPE_HEADER_LEN) / 2);
			lenshx = Convert.ToUInt32(System.Math.Max(m_shx.Length, Shapefiles.SHAPE_HEADER_LEN) / 2);

			uint bigE = Shapefiles.SHAPE_FILEINDENT;

			// Main header layout: big-endian file code at 0 and big-endian length at 24;
			// little-endian version at 28, shape type at 32 and bounding box from 36 to 67. Unset
			// bytes stay zero.
			NumberKonvert.UInt32ToBufferBE(buf, 0, bigE);
			uint litle = Shapefiles.SHAPE_VERSION; // Version 1000
			NumberKonvert.UInt32ToBufferLE(buf, 28, litle);
			litle = (uint)m_shapeType;
			NumberKonvert.UInt32ToBufferLE(buf, 32, litle);
			NumberKonvert.DoubleToBufferLE(buf, 36, m_fBoundbox.MinX);
			NumberKonvert.DoubleToBufferLE(buf, 44, m_fBoundbox.MinY);
			NumberKonvert.DoubleToBufferLE(buf, 52, m_fBoundbox.MaxX);
			NumberKonvert.DoubleToBufferLE(buf, 60, m_fBoundbox.MaxY);

			// setter Filelaenge shp
			NumberKonvert.UInt32ToBufferBE(buf, 24, lenshp);
			m_shp.Seek(0, SeekOrigin.Begin);
			m_shp.Write(buf, 0, Shapefiles.SHAPE_HEADER_LEN);
			// setter Filelaenge shx
			NumberKonvert.UInt32ToBufferBE(buf, 24, lenshx);
			m_shx.Seek(0, SeekOrigin.Begin);
			m_shx.Write(buf, 0, Shapefiles.SHAPE_HEADER_LEN);

			return true;
		}

		private void terminate()
		{
			m_tempFile.Close();
			m_shx.Close();
			m_shp.Close();
			// Removes the spill file. The parts array and point buffer are cleared, and Create
			// allocates them again.
			System.IO.File.Delete(this.m_tempPath);
			m_Parts = null;
			this.m_rbuffer = null;
		}
	}
}

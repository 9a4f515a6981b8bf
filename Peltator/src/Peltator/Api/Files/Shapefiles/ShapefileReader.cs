using System;
using System.IO;
using Peltator.Api.Math;

namespace Peltator.Api.Files.Shapefiles
{
	/// <summary>
	/// ESRI Shapefile Reader
	/// </summary>
	/// <remarks>
	/// <para>
	/// Reads ESRI Shapefiles (.shp)
	/// </para>
	/// <para>
	/// References http://www.esri.com/library/whitepapers/pdfs/shapefile.pdf
	/// </para>
	/// <para>
	/// Supports: Null Shapes, Points, MultiPoints, PolyLines, Polygons.
	/// </para>
	/// </remarks>
	public class ShapefileReader : IDisposable
	{
		/// <summary>
		/// File stream.
		/// </summary>
		private FileStream fStream;

		/// <summary>
		/// File ShapeType.
		/// </summary>
		private ShapeType fileST;

		/// <summary>
		/// Object ShapeType.
		/// </summary>
		private ShapeType objectST;

		/// <summary>
		/// Whether file is opened.
		/// </summary>
		private bool isOpen;

		/// <summary>
		/// File bounding box.
		/// </summary>
		private GeoBoundbox fileBb = new GeoBoundbox();

		/// <summary>
		/// Object bounding box.
		/// </summary>
		private GeoBoundbox objectBb = new GeoBoundbox();

		/// <summary>
		/// File length in 16-bit words.
		/// </summary>
		private long fileLength;

		/// <summary>
		/// File Version.
		/// </summary>
		private long fileVersion;

		/// <summary>
		/// Stream position in 16-bit words.
		/// </summary>
		private long streamPosition;

		/// <summary>
		/// Current object's index, -1 if not initialized.
		/// </summary>
		private int objectIndex = -1;

		/// <summary>
		/// Current object's length in 16-bit words.
		/// </summary>
		private int objectLength;

		/// <summary>
		/// Start position of current object.
		/// </summary>
		private long objectStart;

		/// <summary>
		/// Whether object header has been read.
		/// </summary>
		private bool objectHeaderRead;

		/// <summary>
		/// Current object's number of Parts.
		/// </summary>

		private int objectNumParts;

		/// <summary>
		/// Current object's number of Points
		/// </summary>
		private int objectNumPoints;

		/// <summary>
		/// Object's parts.
		/// </summary>
		private int[] objectParts;

		/// <summary>
		/// Buffer.
		/// </summary>
		private byte[] buffer;

		/// <summary>
		/// Buffer length.
		/// </summary>
		private int bufferLength = 1024;

		/// <summary>
		/// Initializes an instance of the Peltator.Api.Files.Shapefiles.ShapefileReader class.
		/// </summary>
		public ShapefileReader ()
		{
		}

		/// <summary>
		/// Initializes an instance of the Peltator.Api.Files.Shapefiles.ShapefileReader class.
		/// </summary>
		/// <param name="readBufferLength">Length of read buffer for file reading.</param>
		public ShapefileReader (int readBufferLength)
		{
			this.ReadBufferLength = readBufferLength;
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// Peltator.Api.Files.Shapefiles.ShapefileReader instance is reclaimed by garbage collection.
		/// </summary> 
		~ShapefileReader ()
		{
			if (this.IsOpen())
			{
				this.Close();
			}
		}

		/// <summary>
		/// Gets/Sets read buffer length.
		/// </summary>
		public int ReadBufferLength
		{ 
			get
			{ 
				return this.bufferLength;
			} 

			set
			{
				// Open reads the whole 100-byte file header into the buffer in one call, so a
				// smaller buffer could not hold it.
				if (value < 100)
				{
					throw new ArgumentOutOfRangeException("Value", "Value has to be greater than or equal to 100.");
				}
				this.bufferLength = value;
			} 
		}

		/// <summary>
		/// Gets underlying file stream
		/// </summary>
		/// <returns>underlying file stream</returns>
		public FileStream GetStream()
		{ 
			return this.fStream;
		}

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by this Peltator.Api.Files.Shapefiles.ShapefileReader.
		/// </summary>
		void System.IDisposable.Dispose ()
		{
			// Close file
			this.Close();
		}

		#endregion

		/// <summary>
		/// Opens a Shapefile.
		/// </summary>
		/// <param name="filename">Shapefile filename.</param>
		/// <returns>Whether operation succeeded.</returns>
		public bool Open(string filename)
		{
			return this.Open(filename, FileAccess.Read);
		}

		/// <summary>
		/// Opens a Shapefile with specified access mode.
		/// </summary>
		/// <param name="filename">Shapefile filename.</param>
		/// <param name="fileAccessMode">File access mode.</param>
		/// <returns>Whether operation succeeded.</returns>
		public bool Open(string filename, System.IO.FileAccess fileAccessMode)
		{
			if (this.IsOpen())
			{
				this.Close();
			}

			this.buffer = new byte[this.bufferLength];

			if (!System.IO.File.Exists(filename))
			{
				return false;
			}

			this.fStream = new FileStream(filename, FileMode.Open, fileAccessMode);
			this.isOpen = true;
			this.streamPosition = 0;
			// Opening a file resets the record cursor, so the next Read() starts again from the
			// first record.
			this.objectIndex = -1;
			this.objectStart = 0;
			this.fileST = ShapeType.NullShape;
			this.objectST = ShapeType.NullShape;

			try
			{
				// Read in the first 100 bytes
				this.ReadFull(this.buffer, Shapefiles.SHAPE_HEADER_LEN);
			}
			catch (EndOfStreamException)
			{
				// A file shorter than the 100-byte header gives false, not an exception, and the
				// stream is closed.
				if (this.isOpen)
				{
					this.fStream.Close();
					this.isOpen = false;
				}
				return false;
			}

			// Check file code.
			uint tmpUInt = System.NumberKonvert.BufferBEtoUInt32(this.buffer, 0);
			// The file code and file length are big-endian, while version, shape type and box are
			// little-endian.
			if (tmpUInt != Shapefiles.SHAPE_FILEINDENT)
			{
				throw new FormatException("File is not a Shapefile.");
			}

			// Get file length.
			this.fileLength = System.NumberKonvert.BufferBEtoUInt32(this.buffer, 24);

			// Get file version
			this.fileVersion = System.NumberKonvert.BufferLEtoUInt32(this.buffer, 28);

			if (this.fileVersion != Shapefiles.SHAPE_VERSION)
			{
				throw new NotSupportedException("File version is not supported.");
			}

			// Get file ShapeType
			tmpUInt = System.NumberKonvert.BufferLEtoUInt32(this.buffer, 32);
			if (!CodeTable.IsKnownCode((int)tmpUInt))
			{
				this.Close();
				throw new FormatException("ShapeType is unrecognized/invalid.");
			}
			this.fileST = (ShapeType)tmpUInt;

			// Can the shapeType be read?
			switch (this.fileST)
			{
				case ShapeType.NullShape:
				case ShapeType.Point:
				case ShapeType.MultiPoint:
				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					break;

				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}

			// Get Bounding Box
			GetBb(ref this.fileBb, this.buffer, 36);

			// All good, return success
			return this.isOpen;
		}
		
		/// <summary>
		/// Returns true when the reader is positioned at the EOF of the file.
		/// </summary>
		/// <returns>true if there are no more objects in the file, false otherwise</returns>
		public bool EOF()
		{
			if (!this.IsOpen())
			{
				throw new InvalidOperationException("File isn't open");
			} 
			return this.streamPosition >= this.fileLength;
		}

		/// <summary>
		/// Sets the file reader to the stream position indicated by
		/// the EOF.
		/// </summary>
		private void SetEOF()
		{
			this.streamPosition = this.fileLength;
		}

		/// <summary>
		/// Returns whether a file is open.
		/// </summary>
		/// <returns>Whether a file is open.</returns>
		public bool IsOpen()
		{
			return this.isOpen;
		}

		/// <summary>
		/// Gets file ShapeType.
		/// </summary>
		/// <returns>File ShapeType.</returns>
		public ShapeType GetShapeType()
		{
			return this.fileST;
		}

		/// <summary>
		/// Gets file Bounding Box.
		/// </summary>
		public GeoBoundbox GetBoundbox { get { return this.fileBb; } }

		/// <summary>
		/// Closes the opened file.
		/// </summary>
		public void Close()
		{
			if (this.IsOpen())
			{
				this.fStream.Close();
				this.isOpen = false;
			}

			// Throw all variables away
			this.buffer = null;
			this.objectParts = null;
		}

		/// <summary>
		/// Moves to next object.
		/// </summary>
		/// <returns>False when there are no more objects.</returns>
		/// <remarks>
		/// <para>Moves file reader pointer to next object.</para>
		/// <para>After calling Read(), use the Get*() methods to read the object contents.</para>
		/// </remarks>
		public bool Read()
		{
			// Open sets objectIndex to -1, so the first Read() after Open goes to the first
			// record. Each later call follows the previous record's length.
			if (this.objectIndex < 0) //not initialized, read first object
				return this.MoveToFirstObject();
			else
				return this.MoveToNextObject();
		}

		/// <summary>
		/// Moves the file reader to the first object.
		/// </summary>
		/// <returns>Whether operation succeeded.</returns>
		public bool MoveToFirstObject()
		{
			if (!this.IsOpen())
			{
				throw new InvalidOperationException("Use Open() to open a file first.");
			}

			long fileLocation = 0;

			this.objectIndex = 0; //index of first object is 0

			fileLocation = Shapefiles.SHAPE_HEADER_LEN; //File Header is 100 bytes
			return this.ReadNextObject(fileLocation);
		}

		/// <summary>
		/// Moves the file reader to the next object.
		/// </summary>
		/// <returns>Whether operation succeeded.</returns>
		public bool MoveToNextObject()
		{
			if (!this.IsOpen())
			{
				throw new InvalidOperationException("Use Open() to open a file first.");
			}

			// Once EOF is reached, including after a short read or a failed seek, no further
			// record is read.
			if (this.EOF())
			{
				return false;
			}

			long fileLocation = 0;

			// The next record starts right after this one: 8 bytes of record number and length,
			// then objectLength words of content. Example: objectStart 100 and objectLength 10
			// give 128. This does not depend on how much of the current record was read.
			fileLocation = this.objectStart + 8 + this.objectLength*2;

			return this.ReadNextObject(fileLocation);
		}
		
		/// <summary>
		/// Moves the file reader to an object starting at a certain file location.
		/// </summary>
		/// <param name="fileLocation"></param>
		/// <returns></returns>
		private bool ReadNextObject(long fileLocation)
		{
			// Move to Object
			try
			{
				this.Seek(fileLocation);
			}
			catch (System.IO.IOException)
			{
				// A failed seek ends iteration rather than throwing.
				this.SetEOF();
				return false;
			}

			// Read First Header data.
			// Track changes to objectIndex while reading object header
			int currentObjectIndex;
			try
			{
				currentObjectIndex = this.objectIndex;
				// Read object record header.
				this.ReadObjectRecordHeader();

				// Mark Object header as not yet read
				this.objectHeaderRead = false;

				// Check Object index.
				if (this.objectIndex != currentObjectIndex + 1)
				{
					throw new FormatException("Object header error!");
				}
			}
			catch (EndOfStreamException)
			{
				// A record header cut short by the end of the file ends iteration. The length,
				// type and index checks still throw.
				this.SetEOF();
				return false;
			}

			// Object header tested, proceed to reading object header
			return this.ReadObjectHeader();
		}

		/// <summary>
		/// Reads object header into memory.
		/// </summary>
		/// <returns>Whether operation succeeded.</returns>
		/// <remarks>
		/// <para>
		/// This method is called automatically by operations like MoveToFirstObject,
		/// MoveToNextObject, and Read to cache certain attributes (boundbox, number of points, etc)
		/// of the object.
		/// </para>
		/// <para>
		/// The purpose of this method is solely to make forward calls of Get*() methods,
		/// possible, as the original shapefile structure supports only pointer movement in
		/// forward direction.
		/// </para>
		/// <para>
		/// Note, however, that Get*() point access methods are available as it is possible 
		/// to move the pointer without fetching the points.
		/// </para>
		/// </remarks>
		public bool ReadObjectHeader()
		{
			if (!this.IsOpen())
			{
				throw new InvalidOperationException("Use Open() to open a file first.");
			}

			// Check whether the header has already been read
			if (this.objectHeaderRead)
				return true;

			// Initialize variables to zero before proceeding to resolve errors
			// by accessing data that has not been read.
			this.objectNumParts = 0;
			// A NullShape or Point record keeps these zero parts, and a NullShape record also
			// keeps zero points.
			this.objectNumPoints = 0;

			// Read
			switch (this.objectST)
			{
				// A Point record carries no box or count. Its single point is read later by
				// seeking past the shape type, so nothing is read here.
				case ShapeType.Point:
					this.objectNumPoints = 1;
					// yes, no break here intentionally
					goto case ShapeType.NullShape;

				// The record header read already consumed the shape type, so the stream is at the
				// box. This reads 32 bytes of box and a 4-byte point count.
				case ShapeType.MultiPoint:
					try
					{
						this.ReadFull(this.buffer, 36);
					}
					catch (EndOfStreamException)
					{
						this.SetEOF();
					}
					GetBb(ref this.objectBb, this.buffer, 0);
					// Get Points
					this.objectNumPoints = System.NumberKonvert.BufferLEtoInt32(this.buffer, 32);
					// record content: type(4) + box(32) + numPoints(4) + points(16 each)
					if (this.objectNumPoints < 0 || 40L + 16L*this.objectNumPoints > 2L*this.objectLength)
					{
						this.objectNumPoints = 0;
						throw new FormatException("Object's number of points does not fit into record length.");
					}
					// yes, no break here intentionally
					goto case ShapeType.NullShape;

				// This reads 32 bytes of box, then the part and point counts. The part indices
				// that follow are read later by ReadParts.
				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					try
					{
						this.ReadFull(this.buffer, 40);
					}
					catch (EndOfStreamException)
					{
						this.SetEOF();
					}
					GetBb(ref this.objectBb, this.buffer, 0);
					// Get parts and points
					this.objectNumParts = System.NumberKonvert.BufferLEtoInt32(this.buffer, 32);
					this.objectNumPoints = System.NumberKonvert.BufferLEtoInt32(this.buffer, 36);
					// record content: type(4) + box(32) + numParts(4) + numPoints(4) + parts(4 each) + points(16 each)
					if (this.objectNumParts < 0 || this.objectNumPoints < 0 ||
						44L + 4L*this.objectNumParts + 16L*this.objectNumPoints > 2L*this.objectLength)
					{
						this.objectNumParts = 0;
						this.objectNumPoints = 0;
						throw new FormatException("Object's number of parts or points does not fit into record length.");
					}
					goto case ShapeType.NullShape;

				case ShapeType.NullShape:
					this.objectHeaderRead = true;
					return true;

				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}
		}

		/// <summary>
		/// Returns current object's ShapeType.
		/// </summary>
		/// <returns>Current object's ShapeType.</returns>
		public ShapeType GetObjectShapeType
		{ 
			get { return this.objectST; }
		}

		/// <summary>
		/// Returns index of current object.
		/// </summary>
		/// <returns>Index of current object.</returns>
		public int GetObjectIndex
		{ 
			get { return this.objectIndex; }
		}

		/// <summary>
		/// Returns Object Bounding Box.
		/// </summary>
		/// <returns>Object Bounding Box.</returns>
		public GeoBoundbox GetObjectBoundbox
		{ 
			get
			{ 
				if (!this.objectHeaderRead)
				{
					throw new InvalidOperationException("Read object header first.");
				} 
				return this.objectBb;
			}
		}

		/// <summary>
		/// Returns object's number of Parts.
		/// </summary>
		/// <returns>Object's number of parts.</returns>
		public int GetObjectNumParts
		{ 
			get
			{ 
				if (!this.objectHeaderRead)
				{
					throw new InvalidOperationException("Read object header first.");
				}
				return this.objectNumParts;
			}
		}

		/// <summary>
		/// Returns object's number of points.
		/// </summary>
		/// <returns>Object's number of points.</returns>
		public int GetObjectNumPoints
		{ 
			get
			{ 
				if (!this.objectHeaderRead)
				{
					throw new InvalidOperationException("Read object header first.");
				}
				return this.objectNumPoints;
			}
		}

		/// <summary>
		/// Returns the number of points in a part.
		/// </summary>
		/// <param name="partIndex">Part Index</param>
		/// <returns>Number of points in part</returns>
		public int GetObjectPointsInPart(int partIndex)
		{
			if (!this.objectHeaderRead)
			{
				throw new InvalidOperationException("Read object header first.");
			}
			switch (this.objectST)
			{
				case ShapeType.NullShape:
				case ShapeType.Point:
				case ShapeType.MultiPoint:
					throw new InvalidOperationException("This method is applicable to PolyLine, Polygon objects");

				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					//check to see whether parts were read
					if (this.objectParts == null)
					{
						//read parts
						this.ReadParts();
					}
					// The parts are loaded before the index is checked, so even a call with a bad
					// index reads the parts array.
					if (partIndex >= this.objectNumParts)
					{
						throw new ArgumentOutOfRangeException("Part index is out of range. Use Get*NumParts() methods to retrieve number of parts.");
					}
					if (partIndex < 0)
					{
						throw new ArgumentOutOfRangeException("Part index must be non negative.");
					}
					// The last part runs to the end of the object's points, and each other part
					// ends where the next one starts. Example: parts [0, 3] with 5 points give 3
					// points in part 0 and 2 in part 1.
					if (partIndex == this.objectNumParts - 1)
					{
						return this.objectNumPoints - this.objectParts[partIndex]; //total points in object less previous part points
					}
					else
					{
						return this.objectParts[partIndex + 1] - this.objectParts[partIndex];
					}
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Reads the Parts array into memory
		/// </summary>
		/// <returns></returns>
		public bool ReadParts()
		{
			// Total number of Ints fit into buffer
			int totalInts = this.bufferLength/4;

			// Check whether header has been read?
			if (!this.objectHeaderRead)
			{
				throw new InvalidOperationException("Read object header first.");
			}

			// The parts array follows the record header (8), shape type (4), box (32) and the
			// part and point counts (4 each).
			switch (this.objectST)
			{
				case ShapeType.NullShape:
				case ShapeType.Point:
				case ShapeType.MultiPoint:
					throw new InvalidOperationException("This method is applicable to PolyLine, Polygon objects");

				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					//check to see whether parts were read
					if (this.objectParts == null)
					{
						// initialize parts
						this.objectParts = new int[this.objectNumParts];
						this.Seek(this.objectStart + 8 + 4 + 32 + 4 + 4);
						int left = this.objectNumParts;
						int progress = 0;
						int toRead;
						int i;

						while (left > 0)
						{
							// Each pass reads at most bufferLength/4 ints. With the default
							// 1024-byte buffer that is 256 part indices per read.
							toRead = System.Math.Min(left, totalInts);
							this.ReadFull(this.buffer, 4*toRead);
							for (i = 0; i < toRead; i++)
							{
								int partStart = System.NumberKonvert.BufferLEtoInt32(this.buffer, (i*4));
								// Each start must be an index into the object's points, 0 to
								// objectNumPoints inclusive. On failure the array is dropped so no
								// half-filled array stays cached.
								if (partStart < 0 || partStart > this.objectNumPoints)
								{
									this.objectParts = null;
									throw new FormatException("Part start index is outside object's points.");
								}
								this.objectParts[progress] = partStart;
								progress++;
							}
							left -= toRead;
						}
					}
					break;
				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}
			return true;
		}

		/// <summary>
		/// Reads a point.
		/// </summary>
		/// <returns>Point.</returns>
		public GeoPoint ReadPoint()
		{
			return this.ReadPoint(0);
		}

		/// <summary>
		/// Reads a point.
		/// </summary>
		/// <param name="pointOffset">Point offset.</param>
		/// <returns>Point.</returns>
		public GeoPoint ReadPoint(int pointOffset)
		{
			GeoPoint result = new GeoPoint();
			if (pointOffset < 0)
			{
				throw new ArgumentOutOfRangeException("Point offset must be non negative");
			}
			if (!this.objectHeaderRead)
			{
				throw new InvalidOperationException("Read object header first.");
			}
			switch (this.objectST)
			{
				case ShapeType.NullShape:
					throw new InvalidOperationException("Current type has no points.");

				// A Point record has no box, so X and Y follow the 8-byte record header and the
				// 4-byte shape type. The point is checked against the file box instead.
				case ShapeType.Point:
					if (pointOffset != 0)
					{
						throw new ArgumentOutOfRangeException("Point offset must be zero for point objects.");
					}
                    // Seek to point offset
					this.Seek(this.objectStart + 8 + 4);
					// Read 16 data bytes
					this.ReadFull(this.buffer, 16);
					// Get data
					result.X = System.NumberKonvert.BufferLEtoDouble(this.buffer, 0);
					result.Y = System.NumberKonvert.BufferLEtoDouble(this.buffer, 8);
					// check integrity
					if (!this.fileBb.IsPointInBoundbox(result))
					{
						throw new FormatException("Point is outside file's bounding box.");
					}
					return result;

				// Points follow the record header (8), shape type (4), box (32) and point count
				// (4), at 16 bytes each. Example: point 2 starts 48 + 32 = 80 bytes after
				// objectStart.
				case ShapeType.MultiPoint:
					if (pointOffset >= this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("Ordinal must be less than object's number of points.");
					}
                    // Seek to point offset
					this.Seek(this.objectStart + 8 + 4 + 32 + 4 + (pointOffset)*16);
					// Read 16 data bytes
					this.ReadFull(this.buffer, 16);
					// Get data
					result.X = System.NumberKonvert.BufferLEtoDouble(this.buffer, 0);
					result.Y = System.NumberKonvert.BufferLEtoDouble(this.buffer, 8);
					// check integrity
					if (!this.objectBb.IsPointInBoundbox(result))
					{
						throw new FormatException("Point is outside object's bounding box.");
					}
					return result;

				// Here the part indices, 4 bytes each, sit between the counts and the points.
				// Example: with 2 parts, point 0 starts 8 + 4 + 32 + 4 + 4 + 8 = 60 bytes after
				// objectStart.
				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					if (pointOffset >= this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("Point offset must be less than object's number of points.");
					}
                    // Seek to point
					this.Seek(this.objectStart + 8 + 4 + 32 + 4 + 4 + this.objectNumParts*4 + (pointOffset)*16);
					// Read 16 data bytes
					this.ReadFull(this.buffer, 16);
					// Get data
					result.X = System.NumberKonvert.BufferLEtoDouble(this.buffer, 0);
					result.Y = System.NumberKonvert.BufferLEtoDouble(this.buffer, 8);
					// check integrity
					if (!this.objectBb.IsPointInBoundbox(result))
					{
						throw new FormatException("Point is outside object's bounding box.");
					}
					return result;

				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}
		}

		/// <summary>
		/// Reads points of the object starting from the current ordinal position.
		/// </summary>
		/// <param name="destArray">Destination point array.</param>
		/// <param name="numPoints">Number of points to read.</param>
		/// <returns>Whether operation succeeded.</returns>
		/// <remarks>
		/// For Point type objects only 1 read is supported.
		/// </remarks>
		public bool ReadPoints(Peltator.Api.Math.GeoPoint[] destArray, int numPoints)
		{
			return this.ReadPoints(destArray, numPoints, 0);
		}

		/// <summary>
		/// Reads points of the object starting from an offset.
		/// </summary>
		/// <param name="destArray">Destination point array.</param>
		/// <param name="numPoints">Number of points to read.</param>
		/// <param name="pointOffset">Offset starting from which to read numPoints.</param>
		/// <returns>Whether operation succeeded.</returns>
		/// <remarks>
		/// For Point type objects only 1 read is supported.
		/// </remarks>
		public bool ReadPoints(Peltator.Api.Math.GeoPoint[] destArray, int numPoints, int pointOffset)
		{
			if (!this.objectHeaderRead)
			{
				throw new InvalidOperationException("Read object header first.");
			}
			if (destArray == null)
			{
				throw new ArgumentNullException("DestArray", "DestArray cannot be null.");
			}
			if (numPoints < 0)
			{
				throw new ArgumentOutOfRangeException("numPoints has to be positive.");
			}
			// Zero points returns true before the shape type is looked at, even for a NullShape
			// object.
			if (numPoints == 0)
			{
				return true;
			}
			switch (this.objectST)
			{
				case ShapeType.NullShape:
					throw new InvalidOperationException("Current type has no points.");

				case ShapeType.Point:
					if (numPoints > 1)
					{
						throw new ArgumentOutOfRangeException("numPoints has to be 1 for Point type objects.");
					}
					if (pointOffset != 0)
					{
						throw new ArgumentOutOfRangeException("pointOffset has to be 0 for Point type objects.");
					}
                    // Seek to point
					this.Seek(this.objectStart + 8 + 4);
					// Perform read
					this.ReadPoints(destArray, 1, this.fileBb);
					break;

				case ShapeType.MultiPoint:
					if (numPoints > this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("numPoints must be less than object's number of points.");
					}
					// Offset plus count may reach but not exceed the number of points. Example: 5
					// points allow offset 2 with 3 points.
					if (numPoints + pointOffset > this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("Total point count (numPoints + pointOffset) has to be less than object's number of points.");
					}
                    // Seek to point
					this.Seek(this.objectStart + 8 + 4 + 32 + 4 + (pointOffset)*16);
					// Perform read
					this.ReadPoints(destArray, numPoints, this.objectBb);
					break;

				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					if (numPoints > this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("numPoints must be less than object's number of points.");
					}
					if (numPoints + pointOffset > this.objectNumPoints)
					{
						throw new ArgumentOutOfRangeException("Total point count (numPoints + pointOffset) has to be less than object's number of points.");
					}
                    // Seek to point
					this.Seek(this.objectStart + 8 + 4 + 32 + 4 + 4 + this.objectNumParts*4 + (pointOffset)*16);
					// Perform read
					this.ReadPoints(destArray, numPoints, this.objectBb);
					break;

				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}
			return true;
		}

		/// <summary>
		/// Seeks to file offset.
		/// </summary>
		/// <param name="offset">Offset in bytes</param>
		private void Seek(long offset)
		{
			if (offset != this.fStream.Position)
			{
				this.fStream.Seek(offset - this.fStream.Position, SeekOrigin.Current);
			}
		}

		/// <summary>
		/// Reads specified number of points into destArray, starting from a position
		/// in a stream.
		/// </summary>
		/// <param name="destArray">Destination array.</param>
		/// <param name="numPoints">Number of points to read.</param>
		/// <param name="bb">Bounding box in which all points are supposed to lie.</param>
		private void ReadPoints(Peltator.Api.Math.GeoPoint[] destArray, int numPoints, Peltator.Api.Math.GeoBoundbox bb)
		{
			// Total number of Points fit into buffer
			int totalPoints = this.bufferLength/16;
			// Number of points to be read
			int left = numPoints;
			// Progress index
			int progress = 0;
			int toRead;
			int i;

			while (left > 0)
			{
				// Each pass reads at most bufferLength/16 points, which is 64 with the default
				// 1024-byte buffer. The first point outside bb throws, and earlier points have
				// already been written to destArray by then.
				toRead = System.Math.Min(left, totalPoints);
				this.ReadFull(this.buffer, 16*toRead);
				for (i = 0; i < toRead; i++)
				{
					destArray[progress].X = System.NumberKonvert.BufferLEtoDouble(this.buffer, (i*16));
					destArray[progress].Y = System.NumberKonvert.BufferLEtoDouble(this.buffer, (i*16) + 8);

					if (!bb.IsPointInBoundbox(destArray[progress]))
					{
						throw new FormatException("Data integrity not maintained. Point is outside Object's or file's bounding box.");
					}
					progress++;
				}
				left -= toRead;
			}
		}

		/// <summary>
		/// Reads points of a part starting from the current ordinal position.
		/// </summary>
		/// <param name="partIndex">Part index.</param>
		/// <param name="destArray">Destination point array.</param>
		/// <param name="numPoints">Number of points to read.</param>
		/// <returns>Whether operation succeeded.</returns>
		public bool ReadPointsOfPart(int partIndex, Peltator.Api.Math.GeoPoint[] destArray, int numPoints)
		{
			return this.ReadPointsOfPart(partIndex, destArray, numPoints, 0);
		}

		/// <summary>
		/// Reads points of a part starting from an offset.
		/// </summary>
		/// <param name="partIndex">Part index.</param>
		/// <param name="destArray">Destination point array.</param>
		/// <param name="numPoints">Number of points to read.</param>
		/// <param name="pointOffset">Point offset.</param>
		/// <returns>Whether operation succeeded.</returns>
		public bool ReadPointsOfPart(int partIndex, Peltator.Api.Math.GeoPoint[] destArray, int numPoints, int pointOffset)
		{
			if (!this.objectHeaderRead)
			{
				throw new InvalidOperationException("Read object header first.");
			}
			if (destArray == null)
			{
				throw new ArgumentNullException("DestArray", "DestArray cannot be null.");
			}
			switch (this.objectST)
			{
				case ShapeType.NullShape:
					throw new InvalidOperationException("Current type has no points.");

				case ShapeType.Point:
				case ShapeType.MultiPoint:
					throw new InvalidOperationException("This method is applicable to PolyLine, Polygon objects");

				case ShapeType.PolyLine:
				case ShapeType.Polygon:
					if (partIndex < 0)
					{
						throw new ArgumentOutOfRangeException("Part index has to be positive.");
					}
					if (partIndex >= this.GetObjectNumParts)
					{
						throw new ArgumentOutOfRangeException("Part index has to be less than object's number of parts.");
					}
					// Besides the count, this call loads the parts array.
					int pointsInPart = this.GetObjectPointsInPart(partIndex);
					// The same limit applies within the part. Example: a part of 3 points allows
					// offset 1 with 2 points.
					if (numPoints + pointOffset > pointsInPart)
					{
						throw new ArgumentOutOfRangeException("pointOffset", "Total number of points (numPoints + pointOffset) cannot exceed Number of points in part.");
					}
					// The offset within the part becomes an offset within the object. Example:
					// part 1 starting at point 3 with pointOffset 1 reads from object point 4.
					return this.ReadPoints(destArray, numPoints, pointOffset + this.objectParts[partIndex]);
				default:
					throw new NotImplementedException("Current ShapeType is unsupported.");
			}
		}

		/// <summary>
		/// Reads full amount of bytes into a buffer.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="bytes">Number of Bytes to read.</param>
		private void ReadFull(byte[] buffer, int bytes)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("Buffer", "Buffer must not be null");
			}

			// Callers read whole 4-byte fields, so bytes/2 below is always a whole word count.
			if (bytes%4 != 0)
			{
				throw new ArgumentOutOfRangeException("bytes", "Bytes to read should be a multiple of 4");
			}

			if (this.fStream.Read(buffer, 0, bytes) != bytes)
			{
				// Any short read is treated as the end of the file. The position is set to
				// fileLength so EOF() returns true from then on.
				this.streamPosition = this.fileLength;
				throw new EndOfStreamException();
			}

			// streamPosition is the stream position after the last read, in 16-bit words to match
			// fileLength; Seek alone leaves it unchanged. After the 100-byte header it is 50.
			this.streamPosition = this.fStream.Position/2;
		}

		/// <summary>
		/// Reads Object header into memory.
		/// </summary>
		private void ReadObjectRecordHeader()
		{
			this.objectHeaderRead = false;

			// Get offset and record length
			this.objectStart = this.fStream.Position;

			// Initialize parts to NULL
			this.objectParts = null;

			// Read object header
			this.ReadFull(this.buffer, 12);

			// Object Index
			this.objectIndex = System.NumberKonvert.BufferBEtoInt32(this.buffer, 0);
			// Object Length
			this.objectLength = System.NumberKonvert.BufferBEtoInt32(this.buffer, 4);
			// The shape type is the first 4 bytes of the record content. It is little-endian,
			// unlike the two big-endian header fields. After this read the stream sits at
			// objectStart + 12.
			this.objectST = (ShapeType)System.NumberKonvert.BufferLEtoUInt32(this.buffer, 8);

			// record.content.header.ln*2 <= max allowed ln
			if (this.objectStart + 8 + this.objectLength*2 > this.fileLength*2)
			{
				throw new FormatException("Inner object length is bigger than file length.");
			}
			// A record may be NullShape in any file; any other record must match the type from the
			// file header.
			if (this.objectST != this.fileST && this.objectST != ShapeType.NullShape)
			{
				throw new FormatException("Inner Shapefile.Record ShapeType doesn't match File's ShapeType");
			}
			// A NullShape record holds only its 4-byte shape type, so its length must be 2 words.
			if (this.objectST == ShapeType.NullShape && this.objectLength*2 != 4)
			{
				throw new FormatException("Inner Shapefile.Record ShapeType is NullShape, but length is not equal to 4 16-bit words.");
			}
		}

		/// <summary>
		/// Gets bounding box of an object into memory.
		/// </summary>
		/// <param name="boundbox">Bounding box.</param>
		/// <param name="b">Buffer.</param>
		/// <param name="startIndex">Buffer index to position from where to read bounding box.</param>
		/// <returns>Whether operation succeeded.</returns>
		private static bool GetBb(ref Peltator.Api.Math.GeoBoundbox boundbox, byte[] b, int startIndex)
		{
			// The format stores the box as Xmin, Ymin, Xmax, Ymax at +0, +8, +16, +24. Set
			// receives them as +0, +16, +8, +24, that is both X values before both Y values.
			boundbox.Set(System.NumberKonvert.BufferLEtoDouble(b, startIndex), System.NumberKonvert.BufferLEtoDouble(b, startIndex + 16), System.NumberKonvert.BufferLEtoDouble(b, startIndex + 8), System.NumberKonvert.BufferLEtoDouble(b, startIndex + 24));
			return true;
		}
	}
}

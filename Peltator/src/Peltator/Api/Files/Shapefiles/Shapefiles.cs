namespace Peltator.Api.Files.Shapefiles
{
    /// <summary>
	/// Defines some integer constants specific to esri Shapefiles
	/// </summary>
	internal class Shapefiles
	{
		/// <summary>
		/// The length (in bytes) of a double. Not really Shapefile-specific
		/// but since Shapefiles are defined around this I don't see a portable 
		/// library around this.
		/// </summary>
		public const int SHAPE_DOUBLE_SIZE = 8;

		/// <summary>
		/// The length (in bytes) of an integer
		/// </summary>
		public const int SHAPE_INT_SIZE = 4;

		/// <summary>
		/// The length (in bytes) of a point structure in the shp file.
		/// A point strucutre is two doubles, the x and y coordinates.
		/// </summary>
		public const int SHAPE_POINT_SIZE = (2 * SHAPE_DOUBLE_SIZE);

		/// <summary>
		/// The length (in bytes) of a bounding box structure.
		/// a bounding box has two points, the lower left (or top left)
		/// and the upper right (or bottom right).
		/// </summary>
		public const int SHAPE_BOUNDBOX_SIZE = (2 * SHAPE_POINT_SIZE);

		/// <summary>
		/// The length (in bytes) of a shapefile header.
		/// </summary>
		public const int SHAPE_HEADER_LEN = ((9 * SHAPE_INT_SIZE) + 
			(SHAPE_BOUNDBOX_SIZE * 2));

		/// <summary>
		/// The length (in bytes) of a record header.
		/// </summary>
		public const int SHAPE_RECHEADER_LEN = (2 * SHAPE_INT_SIZE);

		/// <summary>
		/// The version of the shapefile
		/// </summary>
		public const int SHAPE_VERSION = 1000;

		/// <summary>
		/// The file code
		/// </summary>
		public const int SHAPE_FILEINDENT = 9994;

		/// <summary>
		/// Private constructor so consumers can't instantiate
		/// (since client code will probably implement these
		/// constants).
		/// </summary>
		private Shapefiles()
		{
		}

		/// <summary>
		/// Returns true if value is a valid ShapeType value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool IsShapeTypeValid(int value)
		{
			// Only these type codes pass; any other value, including 2, 4 or negatives, returns
			// false. The list is fixed here, so a newly supported type must be added as a case.
			switch (value) 
			{
				// Zero is accepted, so a file whose header declares no shape type still counts as
				// valid.
				case 0:
				case 1:
				case 3:
				case 5:
				case 8:
				case 11:
				case 13:
				case 15:
				case 18:
				case 21:
				case 23:
				case 25:
				case 28:
				case 31:
					return true;
				default:
					return false;
			}
		}
	}
}

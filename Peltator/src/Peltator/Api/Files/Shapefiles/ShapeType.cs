namespace Peltator.Api.Files.Shapefiles
{
	/// <summary>
	/// The esri shape types, numbered as they are stored in the .shp header and records.
	/// </summary>
	public enum ShapeType
	{
		NullShape = 0,
		Point = 1,
		PolyLine = 3,
		Polygon = 5,
		MultiPoint = 8,
		PointZ = 11,
		PolyLineZ = 13,
		PolygonZ = 15,
		MultiPointZ = 18,
		PointM = 21,
		PolyLineM = 23,
		PolygonM = 25,
		MultiPointM = 28,
		Multipatch = 31
	}
}

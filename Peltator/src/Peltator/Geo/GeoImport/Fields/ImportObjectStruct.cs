/*
 * Groups one imported object's geometry with three text fields as a value type. Copying the struct
 * copies the array reference, not the array, so edits to GeoPoints elements through one copy show
 * in all copies. A default instance has a null array and null strings.
 */
using Peltator.Api.Math;

namespace Peltator.Geo.GeoImport.Fields
{
public struct ImportObjectStruct
	{
		private GeoPoint[] geoPoints;

		private string name;

		private string nummer;

		private string ort;

		public GeoPoint[] GeoPoints
		{
			get
			{
				return this.geoPoints;
			}
			set
			{
				this.geoPoints = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string Nummer
		{
			get
			{
				return this.nummer;
			}
			set
			{
				this.nummer = value;
			}
		}

		public string Ort
		{
			get
			{
				return this.ort;
			}
			set
			{
				this.ort = value;
			}
		}
	}
}

/*
 * Plain data holder with settable ID, SNR, Elevation, Azimuth, Active and Channel values for one
 * satellite, with no logic of its own.
 */
namespace OpenNETCF.IO.Serial.GPS
{
	public class Satellite
	{
		public int ID { get; set; }

		public int SNR { get; set; }

		public int Elevation { get; set; }

		public int Azimuth { get; set; }

		public bool Active { get; set; }

		public int Channel { get; set; }
	}
}

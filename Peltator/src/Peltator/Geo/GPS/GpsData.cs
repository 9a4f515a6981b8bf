/*
 * Takes a snapshot of a GPS receiver's state at construction. Position and Movement are taken
 * through clone(), and the dilution values, satellite counts, fix details, status and last message
 * type are copied as they are. The class also serves the IPositionData interface through explicit
 * members. X maps to longitude, Y to latitude and TimeStamp to the position's satellite date, each
 * converted between the decimal storage and the interface's types. The getters return defaults
 * when no Position exists, and the setters create one on demand.
 */
using OpenNETCF.IO.Serial.GPS;
using System;

namespace Peltator.Geo.GPS
{
public class GpsData : IPositionData
	{
		private Position position;

		private Movement movement;

		private StatusType gpsState;

		private decimal hdop;

		private decimal vdop;

		private decimal pdop;

		private int satUsed;

		private int satInView;

		private Fix_Mode fixMode;

		private Fix_Indicator fixIndicator;

		private Fix_Type fixType;

		private Fix_TypeMode fixTypeMode;

		private MessageType lastProcessedMessage;

		public Position Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public Movement Movement
		{
			get
			{
				return this.movement;
			}
			set
			{
				this.movement = value;
			}
		}

		public StatusType GpsState
		{
			get
			{
				return this.gpsState;
			}
			set
			{
				this.gpsState = value;
			}
		}

		public decimal Hdop
		{
			get
			{
				return this.hdop;
			}
			set
			{
				this.hdop = value;
			}
		}

		public decimal Vdop
		{
			get
			{
				return this.vdop;
			}
			set
			{
				this.vdop = value;
			}
		}

		public decimal Pdop
		{
			get
			{
				return this.pdop;
			}
			set
			{
				this.pdop = value;
			}
		}

		public int SatUsed
		{
			get
			{
				return this.satUsed;
			}
			set
			{
				this.satUsed = value;
			}
		}

		public int SatInView
		{
			get
			{
				return this.satInView;
			}
			set
			{
				this.satInView = value;
			}
		}

		public Fix_Mode FixMode
		{
			get
			{
				return this.fixMode;
			}
			set
			{
				this.fixMode = value;
			}
		}

		public Fix_Indicator FixIndicator
		{
			get
			{
				return this.fixIndicator;
			}
			set
			{
				this.fixIndicator = value;
			}
		}

		public Fix_Type FixType
		{
			get
			{
				return this.fixType;
			}
			set
			{
				this.fixType = value;
			}
		}

		public Fix_TypeMode FixTypeMode
		{
			get
			{
				return this.fixTypeMode;
			}
			set
			{
				this.fixTypeMode = value;
			}
		}

		public MessageType LastProcessedMessage
		{
			get
			{
				return this.lastProcessedMessage;
			}
			set
			{
				this.lastProcessedMessage = value;
			}
		}

		public GpsData(OpenNETCF.IO.Serial.GPS.GPS gps)
		{
			// Position and Movement come from clone() rather than the receiver's own Pos and Mov
			// references. Every other member is a value copied at this moment.
			this.Position = gps.Pos.clone();
			this.Movement = gps.Mov.clone();
			this.FixIndicator = gps.FixIndicator;
			this.FixMode = gps.FixMode;
			this.FixType = gps.FixType;
			this.FixTypeMode = gps.FixTypeMode;
			this.GpsState = gps.GpsState;
			this.Hdop = gps.Hdop;
			this.Pdop = gps.Pdop;
			this.Vdop = gps.Vdop;
			this.SatInView = gps.SatInView;
			this.SatUsed = gps.SatUsed;
			this.LastProcessedMessage = gps.LastProcessedMessage;
		}

		/// <summary>
		/// Reached only through an IPositionData reference. It returns 0.0 rather than throwing
		/// when no position is held.
		/// </summary>
		double IPositionData.X
		{
			get
			{
				if (this.Position == null)
				{
					return 0.0;
				}
				return (double)this.Position.Longitude_Decimal;
			}
			// Writing a coordinate before any position exists creates an empty Position first, so
			// the value is not lost. The double-to-decimal cast throws OverflowException for NaN,
			// infinity or magnitudes beyond decimal's range.
			set
			{
				if (this.Position == null)
				{
					this.Position = new Position();
				}
				this.Position.Longitude_Decimal = (decimal)value;
			}
		}

		/// <summary>
		/// Same pattern as X, but it reads and writes latitude.
		/// </summary>
		double IPositionData.Y
		{
			get
			{
				if (this.Position == null)
				{
					return 0.0;
				}
				return (double)this.Position.Latitude_Decimal;
			}
			set
			{
				if (this.Position == null)
				{
					this.Position = new Position();
				}
				this.Position.Latitude_Decimal = (decimal)value;
			}
		}

		DateTime IPositionData.TimeStamp
		{
			// DateTime.MinValue stands for "no time" when Position is null, mirroring the 0.0
			// default of the coordinates.
			get
			{
				if (this.Position == null)
				{
					return DateTime.MinValue;
				}
				return this.Position.SatDate;
			}
			set
			{
				if (this.Position == null)
				{
					this.Position = new Position();
				}
				this.Position.SatDate = value;
			}
		}
	}
}

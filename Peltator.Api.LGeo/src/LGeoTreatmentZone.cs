using System;


namespace Peltator.Api.LGeo
{
    /// <summary>
    /// A single zone with its attachments.
    /// </summary>
    public class LGeoTreatmentZone
    {
        /// <summary>
        /// A zone is picked by its position in LGeoTreatmentGrid.TreatmentZones, not by Code.
        /// </summary>
        public Int32 Code;
        public String Designator;
        public double Value;
        public Int32 IsoColor;
        public String UnitName;
    }
}

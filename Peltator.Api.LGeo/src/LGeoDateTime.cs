/*
 * Holds a date and time as six separate Int16 fields, from second up to year, with no range
 * checks.
 */
using System;


namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Type safe representation.
    /// </summary>
    public struct LGeoDateTime
    {
        public Int16 second;
        public Int16 minute;
        public Int16 hour;
        public Int16 day;
        public Int16 month;
        public Int16 year;
    }
}

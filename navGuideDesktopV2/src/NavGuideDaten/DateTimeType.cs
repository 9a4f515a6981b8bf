/*
 * Holds a date and time as seven separate Int16 fields, each read and written through a property
 * with no validation.
 */
using System;

namespace NavGuideDaten
{
    public class DateTimeType
    {
        private Int16 second;
        public Int16 Second
        {
            get { return second; }
            set { second = value; }
        }

        private Int16 minute;
        public Int16 Minute
        {
            get { return minute; }
            set { minute = value; }
        }

        private Int16 hour;
        /// <summary>
        /// The hour field goes through Houre, and any Int16 value is stored as given.
        /// </summary>
        public Int16 Houre
        {
            get { return hour; }
            set { hour = value; }
        }

        private Int16 day;
        public Int16 Day
        {
            get { return day; }
            set { day = value; }
        }

        private Int16 month;
        public Int16 Month
        {
            get { return month; }
            set { month = value; }
        }

        private Int16 year;
        public Int16 Year
        {
            get { return year; }
            set { year = value; }
        }

        private Int16 dayOfWeek;
        /// <summary>
        /// DayOfWeek is never derived from Day, Month and Year, so callers must keep it consistent.
        /// </summary>
        public Int16 DayOfWeek
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }



        /// <summary>
        /// Every field starts at zero.
        /// </summary>
        public DateTimeType()
            : base()
        {
        }
    }
}

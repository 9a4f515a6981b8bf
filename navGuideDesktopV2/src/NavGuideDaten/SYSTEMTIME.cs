/*
 * Mutable holder for a date and time split into separate unsigned 16-bit parts, from year down to
 * milliseconds, plus a day-of-week number. Every setter stores its value unchecked, so nothing
 * here ties the parts together or limits them to calendar ranges.
 */
namespace NavGuideDaten
{
    public class SystemTime
    {
        /// <summary>
        /// The ushort type bounds each part to 0 through 65535, so a year such as 2024 fits while
        /// month 13 or day 40 is still accepted.
        /// </summary>
        private ushort m_Year;
        public ushort Year
        {
            get => m_Year;
            set => m_Year = value;
        }

        private ushort m_Month;
        public ushort Month
        {
            get => m_Month;
            set => m_Month = value;
        }

        /// <summary>
        /// Stored apart from Year, Month and Day; changing the date leaves this value as it was.
        /// </summary>
        private ushort m_DayOfWeek;
        public ushort DayOfWeek
        {
            get => m_DayOfWeek;
            set => m_DayOfWeek = value;
        }

        private ushort m_Day;
        public ushort Day
        {
            get => m_Day;
            set => m_Day = value;
        }

        private ushort m_Houre;
        public ushort Houre
        {
            get => m_Houre;
            set => m_Houre = value;
        }

        private ushort m_Minute;
        public ushort Minute
        {
            get => m_Minute;
            set => m_Minute = value;
        }

        private ushort m_Second;
        public ushort Second
        {
            get => m_Second;
            set => m_Second = value;
        }

        private ushort m_Milliseconds;
        public ushort Milliseconds
        {
            get => m_Milliseconds;
            set => m_Milliseconds = value;
        }
    }
}

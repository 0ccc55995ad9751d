/*
 * Describes one reporting interval of a simulation and turns it into calendar dates in a fixed
 * base year. Every constructor goes through SetDate, which stores the fields, maps the day name to
 * a DayOfWeek, infers Frequency from which fields were left as the int.MinValue sentinel, and
 * derives the sub-hour step width. StartDate, DateAtInterval and DateAtIntervalEnd then build
 * dates from those fields, while the static helpers step, size and format dates for a given
 * frequency. Write and the BinaryReader constructor read and write a matching record of eight
 * integers.
 */
using System;
using System.Globalization;
using System.IO;

namespace UtilityClasses
{
    public class IntervalDate
    {
        public IntervalDate() { }

        public IntervalDate(int dayOfSim, int month, int dayOfMonth, int daylightSavings, int hour, int startMinute, int endMinute, string dow)
        {
            SetDate(dayOfSim, month, dayOfMonth, daylightSavings, hour, startMinute, endMinute, dow);
        }

        /// <summary>
        /// Fields a constructor leaves out are set to int.MinValue, and GetFrequency reads that
        /// sentinel to decide the interval's frequency.
        /// </summary>
        public IntervalDate(int dayOfSim, int month, int dayOfMonth, int daylightSavings, string dow)
        {
            SetDate(dayOfSim, month, dayOfMonth, daylightSavings, int.MinValue, int.MinValue, int.MinValue, dow);
        }

        public IntervalDate(int dayOfSim, int month)
        {
            SetDate(dayOfSim, month, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, "");
        }

        public IntervalDate(int dayOfSim)
        {
            SetDate(dayOfSim, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, int.MinValue, "");
        }

        /// <summary>
        /// Reads eight Int32 values in the order Write emits them; the last is a DayOfWeek number,
        /// turned into its name and parsed back by GetDayOfWeek.
        /// </summary>
        public IntervalDate(BinaryReader br)
        {
            SetDate(br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), br.ReadInt32(), ((DayOfWeek)br.ReadInt32()).ToString());
        }

        public const int DateFieldCount = 8;
        /// <summary>
        /// Every date built from the fields uses this year, so DayOfSim and DaylightSavings never
        /// affect the dates produced.
        /// </summary>
        public const int BaseYear = 2002;

        public int Timestep { get; set; }
        public int TimestepsPerHour { get; set; }
        public int IntervalCount { get; set; }
        public FrequencyType Frequency { get; set; }
        /// <summary>
        /// The start of interval IntervalCount; for example, a Daily interval starting 3 March with
        /// IntervalCount 5 ends on 8 March.
        /// </summary>
        public DateTime EndDate { get { return DateAtInterval(IntervalCount); } }
        public DateTime StartDate
        {
            get
            {
                // Each case reads only the fields that its frequency guarantees are set, since an
                // int.MinValue field passed to the DateTime constructor would throw.
                switch (Frequency)
                {
                    case FrequencyType.TimeStep:
                    case FrequencyType.Hourly: return new DateTime(BaseYear, Month, DayOfMonth, Hour, StartMinute, 0);
                    case FrequencyType.Daily: return new DateTime(BaseYear, Month, DayOfMonth);
                    case FrequencyType.Monthly: return new DateTime(BaseYear, Month, 1);
                    case FrequencyType.RunPeriod: return new DateTime(BaseYear, 1, 1);
                    default: return DateTime.MinValue;
                }
            }
        }

        public int DayOfSim { get; set; }
        public int Month { get; set; }
        public int DayOfMonth { get; set; }
        public int DaylightSavings { get; set; }
        public int Hour { get; set; }
        public int StartMinute { get; set; }
        public int EndMinute { get; set; }
        public DayOfWeek DayOfTheWeek { get; set; }

        /// <summary>
        /// True only for an interval running from minute 0 to minute 60.
        /// </summary>
        public bool IsHourly { get { return StartMinute == 0 && EndMinute == 60; } }

        /// <summary>
        /// Returns the length of one interval in days, the unit of OLE automation dates: a
        /// subHourTimestep of 15 gives 60/15 = 4, so 1/96 day. Values of 0 or less, or 60 or more,
        /// count as 1 minute, and the integer division truncates, so 7 gives 8 steps per hour and
        /// 1/192 day.
        /// </summary>
        public static double OLETimestep(DateTime date, FrequencyType freq, int subHourTimestep)
        {
            switch (freq)
            {
                case FrequencyType.TimeStep:
                    subHourTimestep = subHourTimestep > 0 && subHourTimestep < 60 ? subHourTimestep : 1;
                    return 1.0 / (24 * (60 / subHourTimestep));
                case FrequencyType.Hourly:
                    return 1.0 / 24;
                case FrequencyType.Daily:
                    return 1;
                case FrequencyType.Monthly:
                    return DateTime.DaysInMonth(date.Year, date.Month);
                case FrequencyType.RunPeriod:
                    return (DateTime.IsLeapYear(date.Year) ? 366 : 365);
                default:
                    return double.MinValue;
            }
        }
        
        /// <summary>
        /// Unlike OLETimestep, TimeStep adds subHourTimestep minutes without any range check.
        /// </summary>
        public static DateTime AddTimestep(DateTime dt, FrequencyType freq, int subHourTimestep)
        {
            switch (freq)
            {
                case FrequencyType.TimeStep:
                    return dt.AddMinutes(subHourTimestep);
                case FrequencyType.Hourly:
                    return dt.AddHours(1);
                case FrequencyType.Daily:
                    return dt.AddDays(1);
                case FrequencyType.Monthly:
                    return dt.AddMonths(1);
                case FrequencyType.RunPeriod:
                    return dt.AddYears(1);
                default:
                    return dt;
            }
        }
        
        /// <summary>
        /// Month names follow the current culture. TimeStep drops the year and uses two spaces
        /// before the time, as in "5 March  14:30", while Hourly gives "5 March 2002 14:00".
        /// </summary>
        public static string StrDate(DateTime dt, FrequencyType freq)
        {
            var monthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dt.Month);
            switch (freq)
            {
                case FrequencyType.TimeStep:
                    return dt.Day + " " + monthName + "  " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00");
                case FrequencyType.Hourly:
                    return dt.Day + " " + monthName + " " + dt.Year + " " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00");
                case FrequencyType.Daily:
                    return dt.Day + " " + monthName + " " + dt.Year;
                case FrequencyType.Monthly:
                    return monthName + " " + dt.Year;
                case FrequencyType.RunPeriod:
                    return "" + dt.Year;
                default:
                    return "";
            }
        }
        
        /// <summary>
        /// Interval 0 is StartDate. For TimeStep the offset is Timestep minutes times interval, so
        /// Timestep 15 and interval 3 add 45 minutes.
        /// </summary>
        public DateTime DateAtInterval(int interval)
        {
            switch (Frequency)
            {
                case FrequencyType.TimeStep:
                    return StartDate.AddMinutes(Timestep * interval);
                case FrequencyType.Hourly:
                    return StartDate.AddHours(interval);
                case FrequencyType.Daily:
                    return StartDate.AddDays(interval);
                case FrequencyType.Monthly:
                    return StartDate.AddMonths(interval);
                case FrequencyType.RunPeriod:
                    return StartDate.AddYears(interval);
                default:
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Adds the interval's width in minutes to its start: Hourly 14:00 at interval 2 gives
        /// 16:00 plus 60, so 17:00. Where both minute fields are int.MinValue the difference is 0.
        /// </summary>
        public DateTime DateAtIntervalEnd(int interval)
        {
            switch (Frequency)
            {
                case FrequencyType.TimeStep:
                    return StartDate.AddMinutes(Timestep * interval).AddMinutes(EndMinute - StartMinute);
                case FrequencyType.Hourly:
                    return StartDate.AddHours(interval).AddMinutes(EndMinute - StartMinute);
                case FrequencyType.Daily:
                    return StartDate.AddDays(interval).AddMinutes(EndMinute - StartMinute);
                case FrequencyType.Monthly:
                    return StartDate.AddMonths(interval).AddMinutes(EndMinute - StartMinute);
                case FrequencyType.RunPeriod:
                    return StartDate.AddYears(interval).AddMinutes(EndMinute - StartMinute);
                default:
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// The order must match the BinaryReader constructor. Frequency and Timestep are rebuilt by
        /// SetDate on reading, and IntervalCount is not stored.
        /// </summary>
        public void Write(BinaryWriter bw)
        {
            bw.Write(DayOfSim);
            bw.Write(Month);
            bw.Write(DayOfMonth);
            bw.Write(DaylightSavings);
            bw.Write(Hour);
            bw.Write(StartMinute);
            bw.Write(EndMinute);
            bw.Write((int)DayOfTheWeek);
        }

        public override string ToString()
        {
            return "day of sim=" + DayOfSim + ", month=" + Month + ", day of month=" + DayOfMonth + ", daylight savings=" + DaylightSavings + ", hour=" + Hour + ", start minute=" + StartMinute + ", end minute=" + EndMinute + ", day=" + DayOfTheWeek;
        }

        /// <summary>
        /// Compares the day of week, month, day of simulation, hour and both minutes; DayOfMonth,
        /// DaylightSavings and the derived properties are ignored.
        /// </summary>
        public bool Compare(IntervalDate other)
        {
            return DayOfTheWeek == other.DayOfTheWeek &&
                Month == other.Month &&
                DayOfSim == other.DayOfSim &&
                Hour == other.Hour &&
                StartMinute == other.StartMinute &&
                EndMinute == other.EndMinute;
        }

        /// <summary>
        /// Matching ignores case and surrounding spaces; any other text, including the empty string
        /// passed by the shorter constructors, maps to Sunday.
        /// </summary>
        private static DayOfWeek GetDayOfWeek(String dow)
        {
            switch (dow.Trim().ToLower())
            {
                case "monday": return DayOfWeek.Monday;
                case "tuesday": return DayOfWeek.Tuesday;
                case "wednesday": return DayOfWeek.Wednesday;
                case "thursday": return DayOfWeek.Thursday;
                case "friday": return DayOfWeek.Friday;
                case "saturday": return DayOfWeek.Saturday;
                case "sunday": return DayOfWeek.Sunday;
                default: return DayOfWeek.Sunday;
            }
        }

        /// <summary>
        /// The first sentinel field found decides the frequency: the (dayOfSim, month) constructor
        /// leaves DayOfMonth unset and gives Monthly. Minutes 0 to 15 give TimeStep.
        /// </summary>
        private FrequencyType GetFrequency()
        {
            if (Month == int.MinValue)
                return FrequencyType.RunPeriod;
            if (DayOfMonth == int.MinValue)
                return FrequencyType.Monthly;
            if (Hour == int.MinValue)
                return FrequencyType.Daily;
            if (!IsHourly)
                return FrequencyType.TimeStep;
            return FrequencyType.Hourly;
        }

        private void SetDate(int dayOfSim, int month, int dayOfMonth, int daylightSavings, int hour, int startMinute, int endMinute, String dow)
        {
            DayOfSim = dayOfSim;
            Month = month; DayOfMonth = dayOfMonth;
            DaylightSavings = daylightSavings;
            Hour = hour;
            StartMinute = startMinute;
            EndMinute = endMinute;
            DayOfTheWeek = GetDayOfWeek(dow);
            Frequency = GetFrequency();
            // A 0 to 15 interval gives Timestep 15 and 4 steps per hour; every other frequency
            // gets 0 for both.
            Timestep = Frequency == FrequencyType.TimeStep ? EndMinute - StartMinute : 0;
            TimestepsPerHour = Timestep == 0 ? 0 : 60 / Timestep;
        }

        /// <summary>
        /// Starts at 02:00 on StartDate's day and moves forward, so a Sunday start returns that
        /// same day.
        /// </summary>
        public DateTime NearestSundayAfter()
        {
            var dt = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 2, 0, 0);
            for(;dt.DayOfWeek != DayOfWeek.Sunday; dt=dt.AddDays(1)){ }
            return dt;
        }

        /// <summary>
        /// Counts the 7-day steps back that stay in the month, which gives the weekday's ordinal in
        /// that month: the 15th visits 15, 8 and 1, so the result is 3. It does not check that the
        /// date is a Sunday.
        /// </summary>
        public int SundayInMonth(DateTime date)
        {
            int result = 0;
            for (var dt = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0); dt.Month == date.Month; dt = dt.AddDays(-7))
                result++;
            return result;
        }

        /// <summary>
        /// Starts at 01:00 and moves backward, so a Sunday start returns that same day.
        /// </summary>
        public DateTime NearestSundayBefore()
        {
            var dt = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 1, 0, 0);
            for (; dt.DayOfWeek != DayOfWeek.Sunday; dt = dt.AddDays(-1)) { }
            return dt;
        }
    }
}

/*
 * Builds throwaway input for the tests: a new folder under the temp path for each call, and a
 * small EnergyPlus ESO text file. The file holds a data dictionary of time-record ids 1 to 5 and
 * report variables 7 to 11, followed by two days of records. Each hour writes a time record (id 2)
 * and values for ids 7, 8 and 9. Each day then closes with a daily time record (id 3) and values
 * for ids 10 and 11. The assembly attribute turns off parallel test runs, so tests that change
 * static settings or language files never overlap.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaLor.Tests
{
    /// <summary>
    /// Writes the small ESO results file the tests import: two days of hourly and daily report
    /// variables, one of them a meter.
    /// </summary>
    public static class TestFiles
    {
        public static string NewFolder()
        {
            // A random name gives each call its own folder. Nothing here deletes the folders
            // afterwards.
            var dir = Path.Combine(Path.GetTempPath(), "renlalor-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Hourly temperature in C: 10 + hour of the run / 2.</summary>
        public static double Temperature(int hour) { return 10 + hour / 2.0; }
        /// <summary>Hourly heating energy in J: 3600 * (hour of the run + 1), so 1..48 W as power.</summary>
        public static double Heating(int hour) { return 3600.0 * (hour + 1); }

        /// <summary>
        /// The file name without its extension becomes the results set identity the session tests
        /// check, such as "run" or "other".
        /// </summary>
        public static string WriteEso(string folder, string name = "run.eso")
        {
            var sb = new StringBuilder();
            sb.AppendLine("Program Version,EnergyPlus, Version 9.0.1");
            sb.AppendLine("1,5,Environment Title[],Latitude[deg],Longitude[deg],Time Zone[],Elevation[m]");
            sb.AppendLine("2,8,Day of Simulation[],Month[],Day of Month[],DST Indicator[1=yes 0=no],Hour[],StartMinute[],EndMinute[],DayType");
            sb.AppendLine("3,5,Cumulative Day of Simulation[],Month[],Day of Month[],DST Indicator[1=yes 0=no],DayType  ! When Daily Report Variables Requested");
            sb.AppendLine("4,2,Cumulative Days of Simulation[],Month[]  ! When Monthly Report Variables Requested");
            sb.AppendLine("5,1,Cumulative Days of Simulation[] ! When Run Period Report Variables Requested");
            sb.AppendLine("7,1,Environment,Site Outdoor Air Drybulb Temperature [C] !Hourly");
            sb.AppendLine("8,1,ZONE ONE,Zone Air System Sensible Heating Energy [J] !Hourly");
            sb.AppendLine("9,1,Electricity:Facility [J] !Hourly");
            sb.AppendLine("10,7,Environment,Site Outdoor Air Drybulb Temperature [C] !Daily [Value,Min,Hour,Minute,Max,Hour,Minute]");
            sb.AppendLine("11,1,ZONE ONE,Zone Air System Sensible Heating Energy [J] !Daily");
            sb.AppendLine("End of Data Dictionary");
            sb.AppendLine("1,CHICAGO RUN,41.98,-87.92,-6.00,190.00");
            for (int day = 1; day <= 2; day++)
            {
                var dow = day == 1 ? "Tuesday" : "Wednesday";
                for (int h = 1; h <= 24; h++)
                {
                    // Zero-based hour of the run, for example day 2, hour 1 gives i = 24.
                    int i = (day - 1) * 24 + h - 1;
                    sb.AppendLine($"2,{day},1,{day},0,{h},0.00,60.00,{dow}");
                    // Invariant culture keeps a dot as the decimal separator, as in 10.5 for i =
                    // 1.
                    sb.AppendLine("7," + Temperature(i).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    sb.AppendLine("8," + Heating(i));
                    // The meter rises by 1000 J each hour, from 1000 at i = 0 to 48000 at i = 47.
                    sb.AppendLine("9," + (1000 * (i + 1)));
                }
                sb.AppendLine($"3,{day},1,{day},0,{dow}");
                // Fields follow dictionary id 10: value day * 5, then min, hour, minute, and max,
                // hour, minute.
                sb.AppendLine($"10,{day * 5}.0,1.0,1,60,20.0,14,60");
                // day * 86400 J, an average of 1 W over day 1 and 2 W over day 2.
                sb.AppendLine("11," + day * 86400);
            }
            sb.AppendLine("End of Data");
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, sb.ToString());
            return path;
        }
    }
}

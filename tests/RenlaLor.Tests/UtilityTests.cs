/*
 * Unit tests for the UtilityClasses helpers: unit conversion, interval dates, localised text
 * lookup and exception logging. Each test calls the public API directly and checks worked values.
 * The language test writes a file beside the assembly and changes the static current language, so
 * its finally block restores both for later tests.
 */
using System;
using System.IO;
using System.Reflection;
using UtilityClasses;
using Xunit;

namespace RenlaLor.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void UnitConverterConvertsByTableOverIntervalsAndScales()
        {
            var uc = new UnitConverter();
            // ConvertBack takes the units in reverse order: 100 C gives 212 F, and 212 F gives
            // back 100 C.
            Assert.Equal(212, uc.Convert("C", "F", 100), 9);
            Assert.Equal(100, uc.ConvertBack("F", "C", 212), 9);
            Assert.Equal(0.000526565, uc.Convert("J/K", "Btu/F", 1), 12);
            // A null target unit picks a default and returns it through the out parameter, so 1 W
            // becomes about 3.412 Btu/h.
            Assert.Equal(3.4121412858518, uc.Convert("W", null, 1, out var defaultUnits), 9);
            Assert.Equal("Btu/h", defaultUnits);
            var hour = new IntervalDate(1, 1, 1, 0, 0, 0, 60, "Monday");
            // Over one 60-minute interval, true turns 7200 J into 7200 / 3600 = 2 W. False turns 2
            // W back into 7200 J.
            Assert.Equal(2, uc.ConvertToPowerOrEnergy(2002, 1, 31, true, "J", 7200, 0, hour, out var power), 9);
            Assert.Equal("W", power);
            Assert.Equal(7200, uc.ConvertToPowerOrEnergy(2002, 1, 31, false, "W", 2, 0, hour, out var energy), 9);
            Assert.Equal("J", energy);
            // The result puts the first unit's prefix on the third unit: k on Wh gives kWh with
            // factor 1e-3, and G on J gives GJ with 1e-9.
            Assert.Equal(0.001, uc.GetScaleFactor("kJ", "kW", "Wh", out var scaled), 12);
            Assert.Equal("kWh", scaled);
            Assert.Equal(1E-09, uc.GetScaleFactor("GJ", "W", "J", out scaled), 15);
            Assert.Equal("GJ", scaled);
            // An unknown unit gives NaN, while double.MinValue comes back unchanged.
            Assert.True(double.IsNaN(uc.Convert("furlong", "m", 1)));
            Assert.Equal(double.MinValue, uc.Convert("C", "F", double.MinValue));
            Assert.True(uc.NeedToConvertEnergy(true, false, "kWh", "J", out var units));
            Assert.Equal("Wh", units);
            Assert.False(uc.NeedToConvertPower(true, false, "kW", "W", out _));
        }

        [Fact]
        public void IntervalDateTakesFrequencyFromItsFields()
        {
            // A 15-to-30-minute span makes a TimeStep interval of 15 minutes, 4 per hour. The year
            // 2002 in the expected dates comes from IntervalDate, not from the arguments.
            var quarter = new IntervalDate(1, 7, 4, 1, 13, 15, 30, "Thursday");
            Assert.Equal(FrequencyType.TimeStep, quarter.Frequency);
            Assert.Equal(15, quarter.Timestep);
            Assert.Equal(4, quarter.TimestepsPerHour);
            Assert.Equal(new DateTime(2002, 7, 4, 14, 0, 0), quarter.DateAtInterval(3));
            Assert.Equal(DayOfWeek.Thursday, quarter.DayOfTheWeek);
            Assert.Equal(FrequencyType.Hourly, new IntervalDate(1, 1, 1, 0, 5, 0, 60, "x").Frequency);
            // The five-argument form gives Daily. Feb 1 2002 plus 30 days is Mar 3, since February
            // has 28 days.
            var daily = new IntervalDate(32, 2, 1, 0, "monday");
            Assert.Equal(FrequencyType.Daily, daily.Frequency);
            Assert.Equal(new DateTime(2002, 3, 3), daily.DateAtInterval(30));
            // Two intervals after month 11 land on Jan 1 of the next year.
            var monthly = new IntervalDate(31, 11);
            Assert.Equal(FrequencyType.Monthly, monthly.Frequency);
            Assert.Equal(new DateTime(2003, 1, 1), monthly.DateAtInterval(2));
            Assert.Equal(FrequencyType.RunPeriod, new IntervalDate(365).Frequency);
            Assert.Equal(new DateTime(2002, 1, 6, 2, 0, 0), new IntervalDate(1, 1, 1, 0, "Tuesday").NearestSundayAfter());

            // Writes the date to a BinaryWriter and reads it back from the start of the stream.
            // Compare must accept the round trip.
            var ms = new MemoryStream();
            quarter.Write(new BinaryWriter(ms));
            ms.Position = 0;
            Assert.True(quarter.Compare(new IntervalDate(new BinaryReader(ms))));
        }

        [Fact]
        public void LocalisedTextGivesCodesAndChangesLanguage()
        {
            Assert.Equal("OK", LocalisedText.Current["14600"]);
            // An unknown code yields an empty string rather than throwing.
            Assert.Equal("", LocalisedText.Current["99999"]);
            var folder = Path.GetDirectoryName(typeof(LocalisedText).Assembly.Location);
            // Language 2 is read from a file named by its number beside the assembly, holding
            // tab-separated code and text lines.
            var italian = Path.Combine(folder, "RV_LocalisedText_2.txt");
            File.WriteAllText(italian, "14600\tVa bene\n");
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            LocalisedText.UiLanguageChanged += handler;
            try
            {
                LocalisedText.ChangeUILanguage(2);
                Assert.Equal("Va bene", LocalisedText.Current["14600"]);
                // Language 3 has no file here, so the Italian text stays and the event count stays
                // at 1.
                LocalisedText.ChangeUILanguage(3);
                Assert.Equal("Va bene", LocalisedText.Current["14600"]);
                Assert.Equal(1, raised);
            }
            finally
            {
                File.Delete(italian);
                // Switching back to 1 raises the second event before the handler is removed, so
                // the count ends at 2.
                LocalisedText.ChangeUILanguage(1);
                LocalisedText.UiLanguageChanged -= handler;
            }
            Assert.Equal("OK", LocalisedText.Current["14600"]);
            Assert.Equal(2, raised);
        }

        [Fact]
        public void LogExceptionWritesTheMessageAndStackToAFile()
        {
            var folder = Path.Combine(TestFiles.NewFolder(), "log");
            Exception caught;
            // The exception is thrown so it carries a stack trace for the log.
            try { throw new InvalidOperationException("disc full"); }
            catch (Exception e) { caught = e; }
            // The log subfolder does not exist beforehand, yet exactly one error_*.txt file is
            // expected in it.
            Assert.True(Utils.LogException("Saving failed", caught, folder, false));
            var text = File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "error_*.txt")));
            Assert.Contains("Saving failed", text);
            Assert.Contains("Error message 'disc full'", text);
            Assert.Contains("Stacktrace: ", text);
            // A path with a null character and a null exception make it return false instead of
            // throwing.
            Assert.False(Utils.LogException("x", null, "\0bad", false));
        }
    }
}

/*
 * Checks RenlaLorFile, which converts an ESO results file into a binary .drb beside it and reads
 * frequencies, dates, variable labels and values back from it. Import is the shared setup for most
 * checks. A hand-written version-1 file checks that the older layout is still read, and DumpFile
 * renders a .drb as text.
 */
using System;
using System.IO;
using System.Linq;
using BelreTec;
using UtilityClasses;
using Xunit;

namespace RenlaLor.Tests
{
    public class ResultsFileTests
    {
        /// <summary>
        /// Converts a freshly written ESO file. The .drb sits beside it under the same name.
        /// </summary>
        private static RenlaLorFile Import(out string drb)
        {
            var eso = TestFiles.WriteEso(TestFiles.NewFolder());
            var file = new RenlaLorFile();
            file.ImportESOResults(eso);
            drb = Path.ChangeExtension(eso, ".drb");
            return file;
        }

        [Fact]
        public void ImportedEsoReadsBackFrequenciesDatesValuesAndLabels()
        {
            var file = Import(out var drb);
            Assert.True(File.Exists(drb));
            Assert.Equal(new[] { FrequencyType.Hourly, FrequencyType.Daily }, file.PossibleRFs);
            // Two days of data give 48 hourly intervals and 2 daily ones.
            Assert.Equal(48, file.GetIntervalCount(FrequencyType.Hourly));
            Assert.Equal(2, file.GetIntervalCount(FrequencyType.Daily));
            file.Frequency = FrequencyType.Hourly;
            // Hourly data starts at 00:00 on the first day, and the last interval starts at 23:00
            // on the second. The hourly range ends 48 hours after the start.
            Assert.Equal(new DateTime(2002, 1, 1, 0, 0, 0), file.StartDate);
            Assert.Equal(new DateTime(2002, 1, 2, 23, 0, 0), file.EndDate.StartDate);
            Assert.Equal(new DateTime(2002, 1, 3), file.GetStartDate(FrequencyType.Hourly).EndDate);
            Assert.Equal(FrequencyType.Daily, file.GetStartDate(FrequencyType.Daily).Frequency);

            Assert.True(file.GetVariableResults("Zone Air System Sensible Heating Energy", "ZONE ONE", out var heating));
            Assert.Equal(Enumerable.Range(0, 48).Select(TestFiles.Heating), heating);
            Assert.True(file.GetVariableResults("Site Outdoor Air Drybulb Temperature", "Environment", out var temp));
            Assert.Equal(10.5, temp[1]);
            file.Frequency = FrequencyType.Daily;
            Assert.True(file.GetVariableResults("Site Outdoor Air Drybulb Temperature", "Environment", out var daily));
            Assert.Equal(new[] { 5.0, 10.0 }, daily);

            // The labels keep the file's order, with ids 0, 1 and 2. The meter's area is its own
            // name plus the unit in the file.
            var labels = file.GetResultsVariableLabels(FrequencyType.Hourly);
            Assert.Equal(new[] { "Site Outdoor Air Drybulb Temperature", "Zone Air System Sensible Heating Energy", "Electricity:Facility" }, labels.Select(l => l.reportType));
            Assert.Equal(new[] { "Environment", "ZONE ONE", "Electricity:Facility [J]" }, labels.Select(l => l.area));
            Assert.Equal(new[] { "C", "J", "J" }, labels.Select(l => l.unit));
            Assert.Equal(new[] { 0, 1, 2 }, labels.Select(l => l.id));
            Assert.Equal(new[] { "Environment", "ZONE ONE" }, file.GetAreas(FrequencyType.Daily));
            Assert.Null(file.DstStartDate);

            // A second instance can read the file while the first holds it open.
            file.OpenDRB();
            var second = new RenlaLorFile();
            second.InitialiseDRB(drb);
            file.Close();
            Assert.Equal(file.PossibleRFs, second.PossibleRFs);
        }

        [Fact]
        public void EsoValueWithExponentIsReadAndABadValueFailsTheImport()
        {
            var eso = TestFiles.WriteEso(TestFiles.NewFolder());
            // One value line is rewritten in exponent form, and it has to read back as 1500.
            File.WriteAllText(eso, File.ReadAllText(eso).Replace("\n9,1000\n", "\n9,1.5E+03\n"));
            var file = new RenlaLorFile();
            file.ImportESOResults(eso);
            file.Frequency = FrequencyType.Hourly;
            Assert.True(file.GetVariableResults("Electricity:Facility", "Electricity:Facility [J]", out var values));
            Assert.Equal(new[] { 1500.0, 2000 }, values.Take(2));

            // A value that is not a number makes the whole import throw, and the message names the
            // text.
            File.WriteAllText(eso, File.ReadAllText(eso).Replace("\n8,7200\n", "\n8,abc\n"));
            var error = Assert.Throws<Exception>(() => new RenlaLorFile().ImportESOResults(eso));
            Assert.Contains("Failed to convert 'abc' to double", error.Message);
        }

        [Fact]
        public void AbsentVariableOrFrequencyGivesFalseOrEmpty()
        {
            var file = Import(out _);
            file.Frequency = FrequencyType.Hourly;
            // A missing variable, a missing area or a frequency absent from the file all return
            // false. The out value is null when the variable is missing.
            Assert.False(file.GetVariableResults("No Such Variable", "Environment", out var r));
            Assert.Null(r);
            Assert.False(file.GetVariableResults("Site Outdoor Air Drybulb Temperature", "NO ZONE", out _));
            file.Frequency = FrequencyType.Monthly;
            Assert.False(file.GetVariableResults("Site Outdoor Air Drybulb Temperature", "Environment", out _));
            // A frequency absent from the file gives 0 intervals and a null area list or start
            // date.
            Assert.Equal(0, file.GetIntervalCount(FrequencyType.Monthly));
            Assert.Null(file.GetAreas(FrequencyType.RunPeriod));
            Assert.Null(file.GetStartDate(FrequencyType.TimeStep));
        }

        [Fact]
        public void Version1FileWithoutHeaderTagIsRead()
        {
            var path = Path.Combine(TestFiles.NewFolder(), "old.drb");
            using (var bw = new BinaryWriter(File.Create(path)))
            {
                // The header is six longs. long.MinValue marks a frequency with no data, and only
                // the third slot points at the block just past the 48-byte header, which reads
                // back as Daily only.
                const long block = 6 * sizeof(long);
                bw.Write(long.MinValue); bw.Write(long.MinValue); bw.Write(block); bw.Write(long.MinValue); bw.Write(long.MinValue);
                // The sixth long points past the fixed data that follows, at 48 + 12 + 32 + 16 +
                // 12 = 120 bytes. The string tables come after it, each written as a count
                // followed by its strings.
                bw.Write(block + 3 * 4 + 8 * 4 + 2 * 8 + 3 * 4);
                bw.Write(1); bw.Write(2); bw.Write(sizeof(double));
                new IntervalDate(1, 3, 5, 0, "Friday").Write(bw);
                // These two values are what the daily results read back.
                bw.Write(21.5); bw.Write(22.5);
                bw.Write(0); bw.Write(0); bw.Write(0);
                bw.Write(1); bw.Write("Zone A");
                bw.Write(1); bw.Write("Zone Mean Air Temperature");
                bw.Write(1); bw.Write("C");
                bw.Write(0);
            }
            // Read into an instance that already holds another file.
            var file = Import(out _);
            // InitialiseDRB replaces everything left from the earlier import: only Daily remains,
            // and EndDate is null.
            file.InitialiseDRB(path);
            Assert.Equal(new[] { FrequencyType.Daily }, file.PossibleRFs);
            file.Frequency = FrequencyType.Daily;
            Assert.Equal(new DateTime(2002, 3, 5), file.StartDate);
            Assert.Null(file.EndDate);
            Assert.True(file.GetVariableResults("Zone Mean Air Temperature", "Zone A", out var values));
            Assert.Equal(new[] { 21.5, 22.5 }, values);
        }

        [Fact]
        public void DumpFileWritesBlocksValuesAndStringTables()
        {
            var file = Import(out var drb);
            var dump = drb + ".txt";
            file.DumpFile(dump);
            var text = File.ReadAllText(dump);
            Assert.Contains("***** DRB Version: 2", text);
            // Frequency slot 0 has no data in the ESO file, so it is reported as not requested.
            Assert.Contains("Report Frequency 0 was not requested", text);
            Assert.Contains("Hourly: variables=3, intervals=48, data size=8", text);
            Assert.Contains("Daily: variables=2, intervals=2, data size=8", text);
            // These are the daily temperatures 5 and 10.
            Assert.Contains(":  5, 10, ", text);
            Assert.Contains("\t1 = Zone Air System Sensible Heating Energy(J)", text);
            Assert.Contains("***** Unit string table", text);
            Assert.Contains("1: \"J\"", text);
        }
    }
}

/*
 * Checks the charting side end to end. CGraphSet holds graphs of plots and aligns plots of
 * different lengths and step sizes onto one time sequence. TalteDorControl draws the current set
 * into a ProEssentials chart and turns mouse clicks and context-menu choices into plot selection,
 * a crosshair readout and events. CGraphs is a separate graph model with its own add, find, remove
 * and count calls. The helpers build sets from IntervalDate ranges, host the control in a real
 * shown form, and reach the chart's protected mouse handlers and its private menu by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using TalteDor;
using UtilityClasses;
using Xunit;

namespace RenlaLor.Tests
{
    public class ChartTests
    {
        /// <summary>
        /// Builds a date range starting at the given hour whose first step ends at minute
        /// endMinute. The tests below show 60 gives hourly stamps starting at 01:00 and 15 gives
        /// quarter-hour stamps starting at 00:15. IntervalCount sets how many steps the range
        /// holds.
        /// </summary>
        private static IntervalDate Interval(int hour, int endMinute, int count)
        {
            return new IntervalDate(1, 1, 1, 0, hour, 0, endMinute, "Tuesday") { IntervalCount = count };
        }

        /// <summary>
        /// Materialises f(0) to f(count - 1) as a list, so Values(3, i =&gt; 10 + i) is 10, 11, 12.
        /// </summary>
        private static List<double> Values(int count, Func<int, double> f)
        {
            return Enumerable.Range(0, count).Select(f).ToList();
        }

        /// <summary>
        /// Adds a plot to whichever graph is current in the set, under the run name "run", starting
        /// at the interval's own start date, with null for three further arguments.
        /// </summary>
        private static PlotData Add(CGraphSet set, string reportType, string area, string unit, IntervalDate interval, List<double> values)
        {
            return set.CurrentGraph.AddPlot("run", reportType, area, unit, interval, interval.StartDate, null, null, null, values);
        }

        /// <summary>An hourly set with a temperature in C and a heating power in W over one day.</summary>
        private static CGraphSet HourlySet()
        {
            var set = new CGraphSet(FrequencyType.Hourly);
            set.Add("Graph 1");
            // The two plots have different units, so the display gives each its own y axis, as the
            // first test checks.
            Add(set, "Temp", "Environment", "C", Interval(0, 60, 24), Values(24, i => 10 + i));
            Add(set, "Heating", "ZONE ONE", "W", Interval(0, 60, 24), Values(24, i => 100.25 * i));
            return set;
        }

        /// <summary>
        /// Calls a protected Control method such as OnMouseMove by reflection, which raises the
        /// matching event as though the user had moved or clicked. MainWindowTests reuses it for
        /// its chart clicks.
        /// </summary>
        internal static void Invoke(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Hosts a TalteDorControl for the set in a shown 480 x 300 form and draws it. The fixed
        /// size is what makes a click at chart.Width / 2 land on point 12 of a 24-point plot in
        /// later tests. The caller owns and disposes the form.
        /// </summary>
        private static TalteDorControl Shown(CGraphSet set, Form form)
        {
            var control = new TalteDorControl { Graphs = set };
            form.ClientSize = new Size(480, 300);
            form.Controls.Add(control);
            form.Show();
            control.Display();
            return control;
        }

        private static void ChooseMenuItem(PESGOGraph chart, int item)
        {
            // A right-button mouse-up opens the chart's context menu. The next line checks that
            // the menu is not attached through ContextMenuStrip, so the open menu is read from the
            // private field instead.
            Invoke(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
            Assert.Null(chart.ContextMenuStrip);
            var menu = (ContextMenuStrip)typeof(Pesgo).GetField("_menu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chart);
            // Items are addressed by position, e.g. (int)DBContextMenu.DeleteGraph. Closing the
            // menu afterwards lets the next call open it afresh.
            menu.Items[item].PerformClick();
            menu.Close();
        }

        [Fact]
        public void DisplayPutsEveryPlotIntoTheChart()
        {
            using (var form = new Form())
            {
                var chart = Shown(HourlySet(), form).Graph;
                // The two arrays read back from the chart are expected to hold, subset after
                // subset, the x stamps and the y values: 2 subsets x 24 points = 48 entries each.
                var x = Api.GetValues(chart.PeSpecial.HObject, 3013);
                var y = Api.GetValues(chart.PeSpecial.HObject, 3014);
                Assert.Equal(48, x.Length);
                // Stamps are hour-ending: the first hourly point sits at 01:00 and the 24th at the
                // midnight that closes the day.
                Assert.Equal(new DateTime(2002, 1, 1, 1, 0, 0).ToOADate(), x[0], 9);
                Assert.Equal(new DateTime(2002, 1, 2).ToOADate(), x[23], 9);
                // Both subsets share one time axis, so the second 24 stamps repeat the first.
                Assert.Equal(x.Take(24), x.Skip(24));
                Assert.Equal(Values(24, i => 10 + i).Concat(Values(24, i => 100.25 * i)), y);
                Assert.Equal(2, chart.PeData.Subsets);
                Assert.Equal(24, chart.PeData.Points);
                // An Environment plot is labelled by its report type alone. Any other area is
                // appended after a comma.
                Assert.Equal("Temp", chart.PeString.SubsetLabels[0]);
                Assert.Equal("Heating, ZONE ONE", chart.PeString.SubsetLabels[1]);
                // Working selects which annotation table Text and Rows refer to. Table 0 carries
                // the graph title, and table 1 has one row per plot in plot order.
                var table = chart.PeAnnotation.Table;
                Assert.Equal("Graph 1", table.Text[0, 0]);
                table.Working = 1;
                Assert.Equal(2, table.Rows);
                Assert.Equal("Temp", table.Text[0, 1]);
                Assert.Equal("Heating, ZONE ONE", table.Text[1, 1]);
                table.Working = 0;
                // The two unit axes are overlapped in the first graph area with one subset on the
                // second axis, and each axis label is its plot's unit.
                Assert.Equal(2, chart.PeGrid.OverlapMultiAxes[0]);
                Assert.Equal(1, chart.PeGrid.MultiAxesSubsets[1]);
                chart.PeGrid.WorkingAxis = 0;
                Assert.Equal("C", chart.PeString.YAxisLabel);
                chart.PeGrid.WorkingAxis = 1;
                Assert.Equal("W", chart.PeString.RYAxisLabel);
                Assert.Equal("Date/Time", chart.PeString.XAxisLabel);
                // The custom menu text is a single entry holding nine '|'-separated parts.
                Assert.Equal(9, chart.PeUserInterface.Menu.CustomMenuText[0].Split('|').Length);
            }
        }

        [Fact]
        public void AlignedResultsForHourlyDailyAndTimestepPlots()
        {
            var hourly = new CGraphSet(FrequencyType.Hourly);
            hourly.Add("Graph 1");
            var day = Add(hourly, "Temp", "Environment", "C", Interval(0, 60, 24), Values(24, i => i));
            var half = Add(hourly, "Solar", "Environment", "W", Interval(0, 60, 12), Values(12, i => 5));
            // GetPlotCounts runs before GetAllPlotResults. The results line up every plot in the
            // set on one time sequence, as long as the longest plot.
            hourly.GetPlotCounts();
            var all = hourly.GetAllPlotResults(false);
            Assert.Equal(24, all.TimeSequence.Count);
            Assert.Equal(Values(24, i => i), all.Results[day]);
            // The 12-point plot fills the first 12 of the 24 slots. The remaining slots hold
            // double.MinValue, the gap value that the CSV test later writes as an empty field.
            Assert.Equal(Values(12, i => 5).Concat(Enumerable.Repeat(double.MinValue, 12)), all.Results[half]);

            var daily = new CGraphSet(FrequencyType.Daily);
            daily.Add("Graph 1");
            // The five-argument IntervalDate gives a daily range. Three days give stamps at the
            // midnights of days 1, 2 and 3.
            var d = Add(daily, "Temp", "Environment", "C", new IntervalDate(1, 1, 1, 0, "Tuesday") { IntervalCount = 3 }, new List<double> { 1, 2, 3 });
            daily.GetPlotCounts();
            all = daily.GetAllPlotResults(true);
            Assert.Equal(new[] { 1.0, 2, 3 }.Select(n => new DateTime(2002, 1, (int)n).ToOADate()), all.TimeSequence);
            Assert.Equal(new[] { 1.0, 2, 3 }, all.Results[d]);

            var timestep = new CGraphSet(FrequencyType.TimeStep);
            timestep.Add("Graph 1");
            var q = Add(timestep, "Temp", "Environment", "C", Interval(0, 15, 8), Values(8, i => i * 2));
            // A 15-minute plot over 8 steps. GetPlotCounts reports success and records the minute
            // marks used within an hour, 15 to 60, and the total step count.
            Assert.True(timestep.GetPlotCounts());
            Assert.Equal(new List<int> { 15, 30, 45, 60 }, timestep.TimestepsUsed);
            Assert.Equal(8, timestep.TotalTimesteps);
            all = timestep.GetAllPlotResults(true);
            // The sequence runs from 00:15 to 02:00, i.e. 8 quarter-hour stamps.
            Assert.Equal(new DateTime(2002, 1, 1, 0, 15, 0).ToOADate(), all.TimeSequence[0], 9);
            Assert.Equal(new DateTime(2002, 1, 1, 2, 0, 0).ToOADate(), all.TimeSequence[7], 9);
            Assert.Equal(Values(8, i => i * 2), all.Results[q]);

            // A 30-minute plot added to the same set has its four values on every second slot of
            // the 15-minute sequence. Each slot in between gets the average of its neighbours, so
            // 0, 4, 8, 12 becomes 0, 2, 4, 6, 8, 10, 12.
            var thirty = Add(timestep, "Solar", "Environment", "W", Interval(0, 30, 4), new List<double> { 0, 4, 8, 12 });
            timestep.GetPlotCounts();
            all = timestep.GetAllPlotResults(true);
            Assert.Equal(new[] { 0.0, 2, 4, 6, 8, 10, 12 }, all.Results[thirty].Take(7));
        }

        /// <summary>
        /// Keeps its values only in object-typed properties, so a backup has to bring back each
        /// value with its runtime type.
        /// </summary>
        private class Tagged
        {
            public object Tag { get; set; }
            public object Name { get; set; }
        }

        [Fact]
        public void BackupAndRestoreKeepNumbersAndTextInObjectProperties()
        {
            var tagged = new Tagged { Tag = 5, Name = "first" };
            // BackupClass takes a snapshot. The overwrites below put in null and a value of a
            // different type before RestoreClass brings back the int 5 and the string.
            var backup = tagged.BackupClass();
            tagged.Tag = null;
            tagged.Name = 7.5;
            // The cast to StringBuilder picks the RestoreClass overload, and null is passed for
            // that argument.
            tagged.RestoreClass(backup, (System.Text.StringBuilder)null);
            Assert.Equal(5, tagged.Tag);
            Assert.Equal("first", tagged.Name);
        }

        [Fact]
        public void CrosshairReadoutSkipsMinutesThatAreNotThePlotsOwn()
        {
            var set = new CGraphSet(FrequencyType.TimeStep);
            set.Add("Graph 1");
            var quarter = Add(set, "Temp", "Environment", "C", Interval(0, 15, 8), Values(8, i => i));
            var half = Add(set, "Solar", "Environment", "W", Interval(0, 30, 4), Values(4, i => i));
            set.GetPlotCounts();
            set.AllConvertedPlots = set.GetAllPlotResults(false);
            // Slot 0 belongs to the 15-minute plot, so its index comes back. The half-hourly plot
            // has no value at that slot and gets -1 unless the last argument is true.
            Assert.Equal(0, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, quarter, 0, false));
            Assert.Equal(-1, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, half, 0, false));
            Assert.Equal(1, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, half, 1, false));
            Assert.Equal(0, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, half, 0, true));
            // Even with the last argument true, an index one past the 8 quarter-hour slots, or
            // below zero, gives -1.
            Assert.Equal(-1, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, quarter, 8, true));
            Assert.Equal(-1, TalteDorControl.GetTimeIndex(set, set.TimestepsUsed, set.Frequency, quarter, -1, true));
        }

        [Fact]
        public void DataPointClickSelectsThePlotAndShowsTheCrosshairReadout()
        {
            using (var form = new Form())
            {
                var control = Shown(HourlySet(), form);
                var chart = control.Graph;
                var changed = new List<int>();
                var clicked = new List<DataPointClickedEventArgs>();
                // Each event is recorded so that its count and payload can be checked after the
                // clicks.
                control.SelectedPlotChanged += (s, e) => changed.Add(((SelectedPlotChangedEventArgs)e).PlotIndex);
                control.DataPointClicked += (s, e) => clicked.Add((DataPointClickedEventArgs)e);
                control.IsShowCrosshairEnabled = true;
                // The cursor's subset decides which plot the click picks. Subset 1 is the Heating
                // plot.
                chart.PeUserInterface.Cursor.Subset = 1;
                // A move comes before the click, as with a real mouse. The x position is
                // mid-width, so the hit is point 12 of 24.
                Invoke(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, chart.Width / 2, 20, 0));
                Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, chart.Width / 2, 20, 0));

                var graph = control.Graphs.CurrentGraph;
                Assert.Equal("Heating", graph.SelectedPlot.ReportType);
                Assert.Equal(12, graph.SelectedPlotXIndex);
                Assert.Equal(new[] { 1 }, changed);
                Assert.Same(graph.SelectedPlot, Assert.Single(clicked).Plot);
                Assert.Equal(12, clicked[0].Index);
                chart.PeAnnotation.Table.Working = 3;
                // Table 3 is the crosshair readout. Row 1 shows Heating at point 12, 100.25 x 12 =
                // 1203 W with one decimal, and row 0 shows Temp, 10 + 12 = 22 C with two decimals.
                Assert.Equal("1203.0 W", chart.PeAnnotation.Table.Text[1, 0]);
                Assert.Equal("22.00 C", chart.PeAnnotation.Table.Text[0, 0]);

                // With the crosshair off, a click still raises DataPointClicked but leaves the
                // readout row empty.
                control.IsShowCrosshairEnabled = false;
                Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, chart.Width / 2, 20, 0));
                chart.PeAnnotation.Table.Working = 3;
                Assert.Equal("", chart.PeAnnotation.Table.Text[1, 0]);

                // With no points left, the click raises a third DataPointClicked event that
                // carries a null plot.
                chart.PeData.Points = 0;
                Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 20, 0));
                Assert.Null(clicked[2].Plot);
            }
        }

        [Fact]
        public void ClickOnTheSecondGraphColoursOnlyItsTables()
        {
            using (var form = new Form())
            {
                var set = HourlySet();
                set.Add("Graph 2");
                var solar = Add(set, "Solar", "Environment", "W", Interval(0, 60, 24), Values(24, i => 1));
                var control = Shown(set, form);
                var chart = control.Graph;
                // The first graph is made current so that the click on Solar's subset has to
                // switch to Graph 2.
                set.CurrentGraph = set.MyGraphs[0];
                control.IsShowCrosshairEnabled = true;
                chart.PeUserInterface.Cursor.Subset = solar.PESubsetIndex;
                Invoke(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, chart.Width / 2, 20, 0));
                Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, chart.Width / 2, 20, 0));

                Assert.Equal("Graph 2", set.CurrentGraph.Title);
                var table = chart.PeAnnotation.Table;
                // Table 4 takes a colour for the current graph. Tables 0, 1 and 3 belong to the
                // first graph and stay uncoloured, while tables 5 and 7 share table 4's colour.
                table.Working = 4;
                var current = table.BackColor;
                Assert.NotEqual(Color.Empty, current);
                foreach (var graphOne in new[] { 0, 1, 3 })
                {
                    table.Working = graphOne;
                    Assert.Equal(Color.Empty, table.BackColor);
                }
                foreach (var graphTwo in new[] { 5, 7 })
                {
                    table.Working = graphTwo;
                    Assert.Equal(current, table.BackColor);
                }
            }
        }

        [Fact]
        public void DeleteGraphAndRestoreDefaultMenuItemsRaiseTheirEvents()
        {
            using (var form = new Form())
            {
                var set = HourlySet();
                set.Add("Graph 2");
                var control = Shown(set, form);
                var raised = new List<string>();
                control.DirtyChanged += (s, e) => raised.Add("dirty");
                control.DisplayRestoredToDefault += (s, e) => raised.Add("restored");
                control.CustomizeMenuExited += (s, e) => raised.Add("exited");
                control.AxisRangeRequested += (s, e) => raised.Add("axis");

                // Deleting the current Graph 2 leaves Graph 1 current and raises DirtyChanged,
                // then CustomizeMenuExited.
                ChooseMenuItem(control.Graph, (int)PESGOGraph.DBContextMenu.DeleteGraph);
                Assert.Equal(new[] { "Graph 1" }, set.MyGraphs.Select(g => g.Title));
                Assert.Equal("Graph 1", set.CurrentGraph.Title);
                Assert.Equal(new[] { "dirty", "exited" }, raised);

                // A changed title gives RestoreDefault something to undo. It puts back the
                // frequency's name on both the set and the chart.
                set.MainTitle = "Mine";
                set.MainTitleChanged = true;
                raised.Clear();
                ChooseMenuItem(control.Graph, (int)PESGOGraph.DBContextMenu.RestoreDefault);
                Assert.Equal("Hourly", set.MainTitle);
                Assert.Equal("Hourly", control.Graph.PeString.MainTitle);
                Assert.Equal(new[] { "restored", "exited" }, raised);

                raised.Clear();
                // The menu item at position 8 raises AxisRangeRequested.
                ChooseMenuItem(control.Graph, 8);
                Assert.Equal(new[] { "axis", "exited" }, raised);

                // With only one graph left, DeleteGraph keeps the graph and empties its plots
                // instead.
                ChooseMenuItem(control.Graph, (int)PESGOGraph.DBContextMenu.DeleteGraph);
                Assert.Equal(new[] { "Graph 1" }, set.MyGraphs.Select(g => g.Title));
                Assert.Empty(set.CurrentGraph.Plots);
            }
        }

        [Fact]
        public void CsvHoldsTheCurrentGraphsPlotsWithGapsEmpty()
        {
            using (var form = new Form())
            {
                var set = HourlySet();
                // A third plot with only 12 points leaves the last 12 rows without a Solar value.
                Add(set, "Solar", "Environment", "W", Interval(0, 60, 12), Values(12, i => 0.5));
                var control = Shown(set, form);
                var file = Path.Combine(TestFiles.NewFolder(), "graph.csv");
                control.WriteResultsCsv(file);
                var lines = File.ReadAllLines(file);
                // One header line plus one line per hourly stamp: 1 + 24 = 25.
                Assert.Equal(25, lines.Length);
                // Each column header is report type, area and [unit], quoted because it contains a
                // comma. Unlike the chart labels, the Environment area is kept.
                Assert.Equal("Date/Time,\"Temp, Environment [C]\",\"Heating, ZONE ONE [W]\",\"Solar, Environment [W]\"", lines[0]);
                Assert.Equal("2002-01-01 01:00,10,0,0.5", lines[1]);
                // The last row holds 10 + 23 = 33 and 100.25 x 23 = 2305.75, with the Solar gap
                // written as an empty field.
                Assert.Equal("2002-01-02 00:00,33,2305.75,", lines[24]);
            }
        }

        [Fact]
        public void AddNewGraphRefusesASeventhGraph()
        {
            using (var form = new Form())
            {
                var control = Shown(HourlySet(), form);
                int dirty = 0;
                control.DirtyChanged += (s, e) => dirty++;
                // The set starts with one graph, so graphs 2 to 6 are accepted and the seventh is
                // refused.
                for (int i = 2; i <= 6; i++)
                    Assert.True(control.AddNewGraph(false));
                Assert.False(control.AddNewGraph(false));
                Assert.Equal(6, control.Graphs.Count);
                // DirtyChanged fires only for the five accepted additions.
                Assert.Equal(5, dirty);
                Assert.Equal("Graph 6", control.Graphs.CurrentGraph.Title);
            }
        }

        [Fact]
        public void ComGraphModelAddsFindsRemovesAndCounts()
        {
            // Timestep is measured in days, so 1.0 / 24 is one hour per point.
            var graphs = new CGraphs("Main", "", new DateTime(2002, 1, 1)) { Timestep = 1.0 / 24, RFString = "hourly" };
            graphs.Add("A");
            var values = new float[] { 1, 5, 3 };
            // Both plots are added from the same three-value array.
            graphs.CurrentGraph.Plots.Add("run", "Temp", "Zone", "C", ref values);
            graphs.CurrentGraph.Plots.Add("other", "Power", "Zone", "W", ref values);
            graphs.Add("B");
            Assert.Equal(2, graphs.Count);
            Assert.Equal(3, graphs.GetPlotCount(true));
            Assert.Equal(2, graphs.GetPlotCount(false));
            Assert.Equal(3, graphs.PointCount);
            // Graph A has two axes, one for each unit.
            Assert.Equal(2, graphs.Item(0).AxisCount);
            var plot = graphs.Item(0).Plots.Find("run", "Temp", "Zone");
            Assert.Equal(5, plot.MaxResult);
            Assert.Equal(1, plot.MinResult);
            Assert.Null(graphs.Item(0).Plots.Find("run", "Temp", "Roof"));
            Assert.True(graphs.IncludesTime);
            // The subtitle spans from the start date to start + PointCount x Timestep = 3 hours
            // later, followed by RFString.
            Assert.Equal(new DateTime(2002, 1, 1).ToLongDateString() + " - " + new DateTime(2002, 1, 1, 3, 0, 0).ToLongDateString() + ", hourly", graphs.SubTitle);
            Assert.True(graphs.GraphNameAlreadyUsed("A", false));
            // RemoveThesePlots drops the plots of run "other". Removing the same plot a second
            // time returns false.
            graphs.RemoveThesePlots("other");
            Assert.Equal(1, graphs.Item(0).Plots.Count);
            Assert.True(graphs.Item(0).Plots.Remove("run", "Temp", "Zone"));
            Assert.False(graphs.Item(0).Plots.Remove("run", "Temp", "Zone"));
            // Removing A makes B current, and with one graph left, asking for index 1 throws.
            Assert.True(graphs.Remove("A"));
            Assert.Equal("B", graphs.CurrentGraph.Title);
            Assert.Throws<Exception>(() => graphs.Item(1));
        }
    }
}

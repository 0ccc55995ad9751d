/*
 * Drives the main form end to end on ESO files written by TestFiles, covering three flows: saving
 * and reopening a session, removing a results set, and copying hourly graphs to the daily tab.
 * Each test starts a form from file paths and picks report variables by row index in the form's
 * private _grid. It then checks graph, plot, axis, zoom and crosshair state read from the tab's
 * GraphControl. In the session test a second form reads the session folder the first form wrote.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RenreMex;
using RenreMex.Properties;
using TalteDor;
using UtilityClasses;
using Xunit;
using static RenlaLor.Tests.MainWindowTests;

namespace RenlaLor.Tests
{
    public class SessionTests
    {
        [Fact]
        public void SessionSavedAndReopenedGivesBackGraphsPlotsAxisRangeZoomAndCrosshair()
        {
            // The session file gets its own fresh folder. After saving, run.drb is expected beside
            // it, and on reopening Disc.SessionTempFolder must equal that folder.
            var dsr = Path.Combine(TestFiles.NewFolder(), "session.dsr");
            // Set inside the first form and checked inside the second, so it is declared outside
            // both using blocks.
            double zoomMin;
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var tab = Tab(form, FrequencyType.Hourly);
                DoubleClick(Field<DataGridView>(form, "_grid"), 2);
                var axis = tab.GraphControl.Graphs.CurrentGraph.Plots[0].MyAxis;
                axis.UseDefaultRange = false;
                axis.RangeMin = -5;
                axis.RangeMax = 60;
                tab.GraphControl.Display();
                // WorkingAxis is set to 0 before reading the chart's manual limits, here and again
                // after reopening, so both reads address the same axis.
                tab.GraphControl.Graph.PeGrid.WorkingAxis = 0;
                Assert.Equal(60, tab.GraphControl.Graph.PeGrid.Configure.ManualMaxY);
                // After reopening there must be two graphs titled Graph 1 and Graph 2, with the
                // first still current.
                tab.GraphControl.AddNewGraph(false);
                var times = tab.GraphControl.Graphs.AllConvertedPlots.TimeSequence;
                zoomMin = times[3];
                // Zooms from time index 3 to 20. After reopening, CursorPageAmount is expected to
                // be 20 - 3 = 17.
                tab.SetZoom(true, zoomMin, times[20], 0, 0);
                // After reopening, crosshair index 5 on plot 0 must come back as CrosshairPoint,
                // SelectedPlotXIndex and SelectedPlot.
                tab.SaveCrosshairPosition(0, 5);
                form.SaveSession(dsr);
                Assert.False(tab.IsDirty);
            }
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(dsr), "run.drb")));

            using (var form = Start(dsr))
            {
                Assert.Equal(Path.GetDirectoryName(dsr), Disc.SessionTempFolder);
                Assert.Equal("run", form.CurrentSet.Identity);
                Assert.Equal(new[] { "Hourly", "Daily" }, form.GraphTabs.Select(t => t.Text));
                var tab = Tab(form, FrequencyType.Hourly);
                var graphs = tab.GraphControl.Graphs;
                Assert.Equal(new[] { "Graph 1", "Graph 2" }, graphs.MyGraphs.Select(g => g.Title));
                var plot = Assert.Single(graphs.MyGraphs[0].Plots);
                Assert.Equal("Zone Air System Sensible Heating Energy", plot.ReportType);
                // Heating is 3600 * (i + 1) J per hour, so as power hour i = 0..47 gives 1..48 W.
                Assert.Equal(Enumerable.Range(1, 48).Select(i => (double)i), plot.Results);
                Assert.Same(graphs.MyGraphs[0], graphs.CurrentGraph);
                Assert.False(plot.MyAxis.UseDefaultRange);
                Assert.Equal(-5, plot.MyAxis.RangeMin);
                var chart = tab.GraphControl.Graph;
                chart.PeGrid.WorkingAxis = 0;
                Assert.Equal(-5, chart.PeGrid.Configure.ManualMinY);
                Assert.True(chart.PeGrid.Zoom.Mode);
                Assert.Equal(zoomMin, chart.PeGrid.Zoom.MinX);
                Assert.Equal(17, chart.PeUserInterface.Scrollbar.CursorPageAmount);
                Assert.Equal(5, tab.CrosshairPoint);
                Assert.Equal(5, graphs.CurrentGraph.SelectedPlotXIndex);
                Assert.Same(plot, graphs.CurrentGraph.SelectedPlot);
                Assert.NotNull(Field<DataGridView>(form, "_grid").Rows[2].Cells[0].Value);

                // AutoSave is a shared user setting. Reset runs in finally so later tests see the
                // default even if closing throws.
                Settings.Default.AutoSave = true;
                try
                {
                    // Row 0 adds Electricity:Facility. With AutoSave on, closing rewrites the
                    // .dsr, which the final assertion reads.
                    DoubleClick(Field<DataGridView>(form, "_grid"), 0);
                    form.Close();
                }
                finally
                {
                    Settings.Default.Reset();
                }
            }
            Assert.Contains("<ReportType>Electricity:Facility</ReportType>", File.ReadAllText(dsr));
        }

        [Fact]
        public void RemoveResultsDropsTheSetsPlotsAndItsDrb()
        {
            var folder = TestFiles.NewFolder();
            var html = Path.Combine(folder, "other.html");
            File.WriteAllText(html, "<html><body></body></html>");
            // Two ESO files and an HTML file go in one folder. The set named after the last ESO,
            // "other", is expected to be current after start.
            using (var form = Start(TestFiles.WriteEso(folder), TestFiles.WriteEso(folder, "other.eso"), html))
            {
                var grid = Field<DataGridView>(form, "_grid");
                var other = form.CurrentSet;
                Assert.Equal("other", other.Identity);
                // Plots from "other", then switches the results combo to index 0 ("run") and plots
                // row 1, so the graph holds one plot per set in that order.
                DoubleClick(grid, 0);
                Field<ToolStripComboBox>(form, "_resultsCombo").SelectedIndex = 0;
                DoubleClick(grid, 1);
                var plots = Tab(form, FrequencyType.Hourly).GraphControl.Graphs.CurrentGraph.Plots;
                Assert.Equal(new[] { "other", "run" }, plots.Select(p => p.ResultsSetId));
                Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(1, 1));

                // Removing "other" must leave the run plot selected, delete that set's results
                // file, and keep both tabs.
                form.RemoveResults(other);
                Assert.Equal("run", Tab(form, FrequencyType.Hourly).GraphControl.Graphs.CurrentGraph.SelectedPlot.ResultsSetId);
                Assert.False(File.Exists(other.ResultsFileFullPath));
                Assert.Equal("run", Assert.Single(plots = Tab(form, FrequencyType.Hourly).GraphControl.Graphs.CurrentGraph.Plots).ResultsSetId);
                Assert.Equal("run", form.CurrentSet.Identity);
                Assert.Equal(new[] { "Hourly", "Daily" }, Field<TabControl>(form, "_tabs").TabPages.Cast<TabPage>().Select(t => t.Text));

                // Removing the last remaining set clears every tab and leaves CurrentSet null.
                form.RemoveResults(form.CurrentSet);
                Assert.Empty(form.GraphTabs);
                Assert.Null(form.CurrentSet);
            }
        }

        [Fact]
        public void CopyingAnHourlyGraphToDailyPlotsTheDailyData()
        {
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                DoubleClick(Field<DataGridView>(form, "_grid"), 2);
                // Row 0 is Electricity:Facility, which the ESO writes only hourly. So after the
                // copy the daily graph holds only the heating plot.
                DoubleClick(Field<DataGridView>(form, "_grid"), 0);
                form.CopyGraphs(Tab(form, FrequencyType.Hourly), FrequencyType.Daily);
                var daily = Tab(form, FrequencyType.Daily);
                Assert.Same(daily, Field<TabControl>(form, "_tabs").SelectedTab);
                var graph = Assert.Single(daily.GraphControl.Graphs.MyGraphs);
                Assert.Equal("Graph 1", graph.Title);
                var plot = Assert.Single(graph.Plots);
                Assert.Equal("Zone Air System Sensible Heating Energy", plot.ReportType);
                Assert.Equal("kWh", plot.Unit);
                // The daily heating values are day * 86400 J, which is 0.024 and 0.048 kWh.
                // Rounding to 9 places absorbs floating-point error.
                Assert.Equal(new[] { 0.024, 0.048 }, plot.Results.Select(v => System.Math.Round(v, 9)));
                Assert.True(daily.IsDirty);
            }
        }
    }
}

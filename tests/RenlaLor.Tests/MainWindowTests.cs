/*
 * Drives RenlaLorForm the way a user would. Each form starts from command-line style arguments
 * with its own session temp folder. The private variable grid and tab control are reached by
 * reflection and their protected handlers are raised directly. The arguments cover converting an
 * ESO file to a .drb, resetting settings, loading an ESO file and adding an HTML report. Grid
 * double-clicks add and remove plots on the graph tab for the shown frequency, single clicks on
 * the grid or the chart keep the grid row and the selected plot in step, and header clicks sort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelreTec;
using Gigasoft.ProEssentials;
using RenreMex;
using RenreMex.Properties;
using TalteDor;
using UtilityClasses;
using Xunit;

namespace RenlaLor.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Each form gets a fresh session temp folder, so files written by one form are not seen by
        /// another. The caller disposes the form.
        /// </summary>
        internal static RenlaLorForm Start(params string[] args)
        {
            Disc.SessionTempFolder = TestFiles.NewFolder();
            var form = new RenlaLorForm { Args = args.ToList() };
            form.Show();
            return form;
        }

        /// <summary>
        /// Reads a private instance field by name. If no field has that name, GetField returns null
        /// and the GetValue call throws.
        /// </summary>
        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Uses the same reflection approach as ChartTests.Invoke, but for DataGridView's protected
        /// handlers.
        /// </summary>
        internal static void Raise(DataGridView grid, string method, EventArgs e)
        {
            typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
        }

        /// <summary>
        /// Returns the cell values of one column, row by row, cast to string.
        /// </summary>
        internal static List<string> Column(DataGridView grid, int column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).ToList();
        }

        internal static void DoubleClick(DataGridView grid, int row)
        {
            // The current cell is moved to the row first, so the grid's state matches what a real
            // double-click would leave.
            grid.CurrentCell = grid.Rows[row].Cells[1];
            Raise(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(1, row));
        }

        /// <summary>
        /// Returns the first graph tab whose graph set has the given frequency.
        /// </summary>
        internal static GraphTab Tab(RenlaLorForm form, FrequencyType frequency)
        {
            return form.GraphTabs.First(t => t.GraphControl.Graphs.Frequency == frequency);
        }

        internal static void Select(RenlaLorForm form, TabPage tab)
        {
            // Pending window messages are processed before the tab is switched through the private
            // tab control.
            Application.DoEvents();
            Field<TabControl>(form, "_tabs").SelectedTab = tab;
        }

        [Fact]
        public void ConvertArgumentWritesTheDrbBesideTheEso()
        {
            var eso = TestFiles.WriteEso(TestFiles.NewFolder());
            // -convert writes the .drb next to the ESO file, and a fresh file object reads it
            // back.
            Program.Main(new[] { "-convert", eso });
            var file = new RenlaLorFile();
            file.InitialiseDRB(Path.ChangeExtension(eso, ".drb"));
            Assert.Equal(new[] { FrequencyType.Hourly, FrequencyType.Daily }, file.PossibleRFs);
        }

        [Fact]
        public void ResetArgumentPutsSettingsBackToDefaults()
        {
            using (var form = Start())
            {
                Settings.Default.EnergyUnits = "GJ";
                Settings.Default.ShowCrossHair = false;
                // Closing the form is expected to save the changed settings, which the reload then
                // confirms.
                form.Close();
            }
            Settings.Default.Reload();
            Assert.Equal("GJ", Settings.Default.EnergyUnits);
            Assert.False(Settings.Default.ShowCrossHair);
            // -reset puts back the defaults: kWh energy units and the crosshair on.
            Program.Main(new[] { "-reset" });
            Settings.Default.Reload();
            Assert.Equal("kWh", Settings.Default.EnergyUnits);
            Assert.True(Settings.Default.ShowCrossHair);
        }

        [Fact]
        public void EsoArgumentListsTheHourlyVariablesInDisplayUnits()
        {
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var grid = Field<DataGridView>(form, "_grid");
                Assert.Equal(new[] { "Hourly", "Daily" }, form.GraphTabs.Select(t => t.Text));
                Assert.Equal("run", form.CurrentSet.Identity);
                // The rows come out in name order here, unlike the file's order. Column 2 holds
                // the area, where a meter gives its own name with the display unit. Column 3 is
                // the display unit and column 4 the unit in the file, so energy in J is shown as W
                // on the hourly tab.
                Assert.Equal(new[] { "Electricity:Facility", "Site Outdoor Air Drybulb Temperature", "Zone Air System Sensible Heating Energy" }, Column(grid, 1));
                Assert.Equal(new[] { "Electricity:Facility [W]", "Environment", "ZONE ONE" }, Column(grid, 2));
                Assert.Equal(new[] { "W", "C", "W" }, Column(grid, 3));
                Assert.Equal(new[] { "J", "C", "J" }, Column(grid, 4));
                Assert.True(grid.Enabled);
            }
        }

        [Fact]
        public void DoubleClickPlotsInDisplayUnitsAndAgainRemoves()
        {
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var grid = Field<DataGridView>(form, "_grid");
                var hourly = Tab(form, FrequencyType.Hourly).GraphControl;
                // Row 2 is the heating variable. Double-clicking it plots the variable on the
                // current hourly graph in W.
                DoubleClick(grid, 2);
                var plot = Assert.Single(hourly.Graphs.CurrentGraph.Plots);
                Assert.Equal("W", plot.Unit);
                Assert.Equal("ZONE ONE", plot.Area);
                Assert.Equal(Enumerable.Range(1, 48).Select(i => (double)i), plot.Results);
                Assert.Equal(plot.Results, Api.GetValues(hourly.Graph.PeSpecial.HObject, 3014));
                Assert.Equal(48, Api.GetValues(hourly.Graph.PeSpecial.HObject, 3013).Length);
                // Column 0 marks the rows that are plotted.
                Assert.NotNull(grid.Rows[2].Cells[0].Value);
                Assert.Null(grid.Rows[1].Cells[0].Value);
                Assert.True(Tab(form, FrequencyType.Hourly).IsDirty);

                // A second double-click on a plotted row removes the plot and its mark.
                DoubleClick(grid, 2);
                Assert.Empty(hourly.Graphs.CurrentGraph.Plots);
                Assert.Null(grid.Rows[2].Cells[0].Value);

                // Rows 0 and 2 are plotted, row 2 is selected by a click, and row 0 is removed
                // again. The selected plot stays on heating.
                DoubleClick(grid, 0);
                DoubleClick(grid, 2);
                Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(1, 2));
                DoubleClick(grid, 0);
                Assert.Equal("Zone Air System Sensible Heating Energy", hourly.Graphs.CurrentGraph.SelectedPlot.ReportType);

                // The daily tab lists only the two variables the file has at daily frequency, with
                // energy shown in kWh.
                Select(form, Tab(form, FrequencyType.Daily));
                Assert.Equal(new[] { "Site Outdoor Air Drybulb Temperature", "Zone Air System Sensible Heating Energy" }, Column(grid, 1));
                Assert.Equal(new[] { "C", "kWh" }, Column(grid, 3));
                DoubleClick(grid, 1);
                var daily = Assert.Single(Tab(form, FrequencyType.Daily).GraphControl.Graphs.CurrentGraph.Plots);
                Assert.Equal("kWh", daily.Unit);
                Assert.Equal(0.024, daily.Results[0], 9);
                Assert.Equal(0.048, daily.Results[1], 9);
            }
        }

        [Fact]
        public void HeaderClickSortsAndAgainReverses()
        {
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var grid = Field<DataGridView>(form, "_grid");
                // Row -1 addresses the header of column 3, the display unit.
                var header = new DataGridViewCellMouseEventArgs(3, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Raise(grid, "OnColumnHeaderMouseClick", header);
                Assert.Equal(new[] { "C", "W", "W" }, Column(grid, 3));
                Assert.Equal("Site Outdoor Air Drybulb Temperature", grid.Rows[0].Cells[1].Value);
                Assert.Equal(SortOrder.Ascending, grid.Columns[3].HeaderCell.SortGlyphDirection);
                // A second click on the same header reverses the order.
                Raise(grid, "OnColumnHeaderMouseClick", header);
                Assert.Equal(new[] { "W", "W", "C" }, Column(grid, 3));
                Assert.Equal(SortOrder.Descending, grid.Columns[3].HeaderCell.SortGlyphDirection);
            }
        }

        [Fact]
        public void ResizedColumnLeavesTheColumnsFillingTheGrid()
        {
            // The setting is saved here and put back after the form closes, because the test
            // changes it.
            var unitsVisible = Settings.Default.GridUnitsVisible;
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var grid = Field<Grid>(form, "_grid");
                Settings.Default.GridUnitsVisible = true;
                grid.SetDataGridColumnWidths();
                var filled = grid.Columns.Cast<DataGridViewColumn>().Sum(c => c.Width);
                // Each narrowing of column 3, 4 or 2 by 20 has to be taken up by the other
                // columns, so the total width stays the same.
                foreach (var column in new[] { 3, 4, 2 })
                {
                    grid.Columns[column].Width -= 20;
                    Assert.Equal(filled, grid.Columns.Cast<DataGridViewColumn>().Sum(c => c.Width));
                }
            }
            Settings.Default.GridUnitsVisible = unitsVisible;
        }

        [Fact]
        public void GridClickSelectsThePlotAndChartClickSelectsTheRow()
        {
            using (var form = Start(TestFiles.WriteEso(TestFiles.NewFolder())))
            {
                var grid = Field<DataGridView>(form, "_grid");
                var control = Tab(form, FrequencyType.Hourly).GraphControl;
                DoubleClick(grid, 0);
                DoubleClick(grid, 2);
                // A single click on row 0 selects its plot and is remembered as the hourly tab's
                // last active row.
                Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(1, 0));
                Assert.Equal("Electricity:Facility", control.Graphs.CurrentGraph.SelectedPlot.ReportType);
                Assert.Equal(0, form.CurrentSet.LastActiveVariableRows[(int)FrequencyType.Hourly]);

                // With the grid selection cleared, a click near the chart's left edge on the
                // heating subset has to select that plot and mark grid row 2.
                grid.ClearSelection();
                var chart = control.Graph;
                chart.PeUserInterface.Cursor.Subset = control.Graphs.CurrentGraph.Plots[1].PESubsetIndex;
                ChartTests.Invoke(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 3, 20, 0));
                ChartTests.Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 3, 20, 0));
                Assert.Equal("Zone Air System Sensible Heating Energy", control.Graphs.CurrentGraph.SelectedPlot.ReportType);
                Assert.True(grid.Rows[2].Cells[0].Selected);
            }
        }

        [Fact]
        public void ReportArgumentMakesAStyledReportTabAndDisablesTheGrid()
        {
            var folder = TestFiles.NewFolder();
            var html = Path.Combine(folder, "summary.html");
            File.WriteAllText(html, "<html><head></head><BODY><p>Totals</p></BODY></html>");
            // A second argument naming an HTML file adds a report tab named after the file, after
            // the two frequency tabs.
            using (var form = Start(TestFiles.WriteEso(folder), html))
            {
                var tabs = Field<TabControl>(form, "_tabs");
                var report = tabs.TabPages.Cast<TabPage>().Last();
                Assert.Equal("summary", report.Text);
                Assert.Equal(3, tabs.TabPages.Count);
                var page = File.ReadAllText(Disc.FullPath(form.CurrentSet.HtmlFile));
                // The page is copied into the session folder under the run name with "_ds_" before
                // the file name. A style element is inserted just ahead of BODY.
                Assert.Equal("run_ds_summary.html", form.CurrentSet.HtmlFile);
                Assert.Contains("</style>\n<BODY>", page.Replace("\r", ""));
                Select(form, report);
                // The grid is disabled while the report tab is selected.
                Assert.False(Field<DataGridView>(form, "_grid").Enabled);
            }
        }
    }
}

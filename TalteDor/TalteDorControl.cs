/*
 * Shows a graph set on a PESGOGraph, with a hidden read-only DataGridView in the same space that
 * can list the same results. Display recomputes Graphs.AllConvertedPlots and redraws. Both the
 * grid and the CSV export read that cached result, so they show the state of the last Display. A
 * left click on a data point makes its graph current and selects the plot and point, then raises
 * SelectedPlotChanged and DataPointClicked. The chart's custom menu is mapped to grid, CSV, title,
 * graph and axis actions, each followed by CustomizeMenuExited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using UtilityClasses;

[assembly: InternalsVisibleTo("RenlaLor.Tests")]

namespace TalteDor
{
    /// <summary>
    /// Hosts one PESGOGraph showing one CGraphSet, or in its place a read-only grid of the set's
    /// results, and turns the chart's menu and clicks into the events a host listens to.
    /// </summary>
    public class TalteDorControl : UserControl, ITalteDorControl
    {
        /// <summary>
        /// Lies in the same dock space as the chart; GraphMode keeps exactly one of the two
        /// visible.
        /// </summary>
        private readonly DataGridView _resultsGrid;
        private bool _graphMode = true;

        public TalteDorControl()
        {
            Dock = DockStyle.Fill;
            // Starts with an empty graph set; Display adds its first graph.
            Graphs = new CGraphSet();
            Graph = new PESGOGraph("TalteDorGraph");
            Graph.PeCustomMenu += OnCustomMenu;
            Graph.MouseClick += OnChartClick;
            _resultsGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                Visible = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false
            };
            // The grid has no menu of its own, so a right click on it goes back to the chart.
            _resultsGrid.MouseClick += (s, e) => { if (e.Button == MouseButtons.Right) GraphMode = true; };
            Controls.Add(Graph);
            Controls.Add(_resultsGrid);
        }

        public event EventHandler DataPointClicked;
        public event EventHandler SelectedPlotChanged;
        public event EventHandler CustomizeMenuExited;
        public event EventHandler DirtyChanged;
        public event EventHandler MainTitleChanged;
        public event EventHandler SubTitleChanged;
        public event EventHandler SelectedGraphRenamed;
        public event EventHandler DisplayRestoredToDefault;
        public event EventHandler CopyGraphsRequested;
        public event EventHandler AxisRangeRequested;

        /// <summary>The graph set shown.</summary>
        public CGraphSet Graphs { get; set; }

        /// <summary>The hosted chart.</summary>
        public PESGOGraph Graph { get; private set; }

        /// <summary>
        /// Read on each data-point click to decide whether the crosshair cursor is shown.
        /// </summary>
        public bool IsShowCrosshairEnabled { get; set; }

        /// <summary>True shows the chart, false the results grid in its place.</summary>
        public bool GraphMode
        {
            get { return _graphMode; }
            set
            {
                _graphMode = value;
                Graph.Visible = value;
                _resultsGrid.Visible = !value;
                // Switching to the grid refills it from the last computed results; switching back
                // leaves the grid as it is.
                if (!value)
                    FillResultsGrid();
            }
        }

        /// <summary>
        /// Gives the same set as the Graphs property, through an out parameter.
        /// </summary>
        public void GetGraphs(out CGraphSet graphs)
        {
            graphs = Graphs;
        }

        public void Display()
        {
            // The chart always has at least one graph to show.
            if (Graphs.Count == 0)
                Graphs.Add(false);
            // Plot counts are refreshed before the converted results are built, and the results
            // are built before the chart draws. A visible grid is then refilled from the new
            // results.
            Graphs.GetPlotCounts();
            Graphs.AllConvertedPlots = Graphs.GetAllPlotResults(Graph.ShowInterpolatedValues);
            Graph.DisplayGraph(Graphs);
            if (!GraphMode)
                FillResultsGrid();
        }

        /// <summary>False when six graphs exist (the chart has table places for six) or the prompt was cancelled.</summary>
        public bool AddNewGraph(bool promptForGraphName)
        {
            // The count is checked first, so at six graphs no name prompt appears. Display and
            // DirtyChanged follow only when a graph was actually added.
            if (Graphs.Count >= 6 || !Graphs.Add(promptForGraphName))
                return false;
            Display();
            Raise(DirtyChanged);
            return true;
        }

        public void RenameCurrentGraph()
        {
            // A cancelled or refused rename redraws nothing and raises nothing.
            if (!Graphs.RenameCurrent())
                return;
            Display();
            Raise(SelectedGraphRenamed);
        }

        /// <summary>Asks for a .csv file and writes the current graph's plots to it; "" when cancelled.</summary>
        public string SaveSelectedResultsToCSV()
        {
            using (var dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv", DefaultExt = "csv" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return "";
                WriteResultsCsv(dialog.FileName);
                return dialog.FileName;
            }
        }

        /// <summary>A header, then a row per point of the time sequence: the date, then each plot's value.</summary>
        internal void WriteResultsCsv(string fileName)
        {
            // Uses the results of the last Display. Columns are the current graph's plots only,
            // while rows cover the whole time sequence.
            var all = Graphs.AllConvertedPlots;
            var plots = Graphs.CurrentGraph.Plots;
            using (var writer = new StreamWriter(fileName))
            {
                // Each plot header is quoted because it contains a comma between report type and
                // area, as in "Type, Zone [kW]".
                writer.WriteLine(string.Join(",", new[] { LocalisedText.Current["14918"] }.Concat(plots.Select(p => "\"" + PlotHeader(p) + "\""))));
                for (int i = 0; i < all.TimeSequence.Count; i++)
                {
                    // Values use the invariant culture and the default number format, so the file
                    // reads the same on any locale. A gap, or a point past a plot's row, becomes
                    // an empty cell.
                    var cells = plots.Select(p => ValueText(all.Results[p], i, null, CultureInfo.InvariantCulture));
                    // Times are held as OLE Automation dates and written as yyyy-MM-dd HH:mm.
                    writer.WriteLine(DateTime.FromOADate(all.TimeSequence[i]).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "," + string.Join(",", cells));
                }
            }
        }

        public void CrosshairShownChanged(bool show)
        {
            Graph.EnableCrosshairCursor(show, true);
        }

        public void SetCrosshairPosition(int subset, int point)
        {
            // The cursor is placed first. The crosshair readout is updated only when the subset
            // names a plot, which SelectPoint also makes current.
            Graph.PeUserInterface.Cursor.Subset = subset;
            Graph.PeUserInterface.Cursor.Point = point;
            if (SelectPoint(subset, point) != null)
                Graph.UpdateCrossHairData();
        }

        public void SetZoom(bool zoomed, double minX, double maxX, double minY, double maxY)
        {
            // The zoom values are written first. Mark-point and paging settings are then
            // recomputed and the image is reset before the repaint, so they match the new range.
            var zoom = Graph.PeGrid.Zoom;
            zoom.Mode = zoomed;
            zoom.MinX = minX;
            zoom.MaxX = maxX;
            zoom.MinY = minY;
            zoom.MaxY = maxY;
            Graph.SetMarkDataPoints();
            Graph.SetPagingSize();
            Graph.PeFunction.ResetImage(0, 0);
            Graph.Refresh();
        }

        /// <summary>
        /// A small modal prompt; result is the trimmed text on OK, null on Cancel or when the text is empty.
        /// </summary>
        public static DialogResult GetItemFromDialog(string caption, string prompt, string defaultValue, out string result)
        {
            using (var form = new Form
            {
                Text = caption,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(360, 105)
            })
            {
                var text = new TextBox { Text = defaultValue, Left = 10, Top = 35, Width = 340 };
                var ok = new Button { Text = LocalisedText.Current["14600"], DialogResult = DialogResult.OK, Left = 190, Top = 70 };
                var cancel = new Button { Text = LocalisedText.Current["14575"], DialogResult = DialogResult.Cancel, Left = 275, Top = 70 };
                form.Controls.AddRange(new Control[] { new Label { Text = prompt, Left = 10, Top = 10, Width = 340 }, text, ok, cancel });
                // Enter presses OK and Escape presses Cancel.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var dialogResult = form.ShowDialog();
                // Example: "  Title " gives "Title". Text of only spaces gives null even when OK
                // was pressed, so callers must check result as well as the returned DialogResult.
                result = dialogResult == DialogResult.OK && text.Text.Trim().Length > 0 ? text.Text.Trim() : null;
                return dialogResult;
            }
        }

        /// <summary>
        /// The index of the crosshair's point in the plot's row of set.AllConvertedPlots; -1 when
        /// xIndex is outside that row, or, for a TimeStep set with interpolated values hidden, when
        /// the point's minute is not one of the plot's own timesteps.
        /// </summary>
        public static int GetTimeIndex(CGraphSet set, List<int> timestepsUsed, FrequencyType frequency, PlotData plot, int xIndex, bool showInterpolatedValues)
        {
            List<double> row;
            // The answer is -1 when there are no results, the plot is missing from them, or the
            // index lies outside its row.
            if (set.AllConvertedPlots == null || !set.AllConvertedPlots.Results.TryGetValue(plot, out row) || xIndex < 0 || xIndex >= row.Count)
                return -1;
            // Example: with timestepsUsed 10, 20, 30, 40, 50, 60 and a plot timestep of 20, xIndex
            // 7 reads 20 and is kept, while xIndex 6 reads 10 and gives -1. A null or empty list
            // skips this check.
            if (frequency == FrequencyType.TimeStep && !showInterpolatedValues && timestepsUsed != null && timestepsUsed.Count > 0
                && timestepsUsed[xIndex % timestepsUsed.Count] % plot.Interval.Timestep != 0)
                return -1;
            return xIndex;
        }

        private static string PlotHeader(PlotData plot)
        {
            // Example: report type "Type", area "Zone" and unit "kW" give "Type, Zone [kW]".
            return plot.ReportType + ", " + plot.Area + " [" + plot.Unit + "]";
        }

        /// <summary>A row's value at point i as text; "" for a gap (double.MinValue) or past the row's end.</summary>
        private static string ValueText(List<double> row, int i, string format, IFormatProvider provider)
        {
            // A null format gives the default number text.
            return i < row.Count && !row[i].Equals(double.MinValue) ? row[i].ToString(format, provider) : "";
        }

        private void Raise(EventHandler handler, EventArgs e = null)
        {
            // A null handler means no subscribers; a null argument becomes EventArgs.Empty.
            if (handler != null)
                handler(this, e ?? EventArgs.Empty);
        }

        private void FillResultsGrid()
        {
            // The grid is rebuilt from nothing each time; with no computed results it stays
            // without columns.
            _resultsGrid.Columns.Clear();
            var all = Graphs.AllConvertedPlots;
            if (all == null)
                return;
            // Unlike the CSV, the grid lists every plot of every graph in the set.
            var plots = all.Results.Keys.ToList();
            _resultsGrid.Columns.Add("DateTime", LocalisedText.Current["14918"]);
            foreach (var plot in plots)
                _resultsGrid.Columns.Add("", PlotHeader(plot));
            for (int i = 0; i < all.TimeSequence.Count; i++)
            {
                // Dates are shown as IntervalDate.StrDate formats them for the set's frequency,
                // and values in each unit's format and the current culture.
                var cells = new List<object> { IntervalDate.StrDate(DateTime.FromOADate(all.TimeSequence[i]), Graphs.Frequency) };
                cells.AddRange(plots.Select(p => ValueText(all.Results[p], i, GraphData.GetUnitFormat(p.Unit), CultureInfo.CurrentCulture)));
                _resultsGrid.Rows.Add(cells.ToArray());
            }
        }

        /// <summary>Makes the graph holding the subset current, with that plot and point selected.</summary>
        private PlotData SelectPoint(int subset, int point)
        {
            // subset is the plot's index across the whole set, not within one graph. An unknown
            // index returns null and changes nothing.
            var plot = Graphs.GetPlotByIndex(subset);
            if (plot == null)
                return null;
            var graph = Graphs.MyGraphs.First(g => g.Plots.Contains(plot));
            // The graph holding the plot becomes current before the plot and point are set on it.
            Graphs.CurrentGraph = graph;
            graph.SetPlotByPEIndex(subset);
            graph.SelectedPlotXIndex = point;
            return plot;
        }

        private void OnChartClick(object sender, MouseEventArgs e)
        {
            // Clicks with other buttons are ignored here.
            if (e.Button != MouseButtons.Left)
                return;
            var hotSpot = Graph.GetHotspotInfo();
            // A click away from a data point raises DataPointClicked with no plot and index -1,
            // and skips SelectedPlotChanged.
            var plot = hotSpot.Type == HotSpotType.DataPoint ? SelectPoint(hotSpot.Subset, hotSpot.Point) : null;
            if (plot == null)
            {
                Raise(DataPointClicked, new DataPointClickedEventArgs { Plot = null, Index = -1 });
                return;
            }
            // The chart is partly redrawn with the new selection before the events fire.
            // SelectedPlotChanged comes before DataPointClicked.
            Graph.UpdateHighlighting();
            Graph.UpdateLegends();
            Graph.EnableCrosshairCursor(IsShowCrosshairEnabled, true);
            Graph.DisplayGraphPartial();
            Raise(SelectedPlotChanged, new SelectedPlotChangedEventArgs { PlotIndex = hotSpot.Subset });
            Raise(DataPointClicked, new DataPointClickedEventArgs { Plot = plot, Index = hotSpot.Point });
        }

        private void OnCustomMenu(object sender, CustomMenuEventArgs e)
        {
            switch ((PESGOGraph.DBContextMenu)e.MenuIndex)
            {
                case PESGOGraph.DBContextMenu.DisplayGrid:
                    GraphMode = false;
                    break;
                case PESGOGraph.DBContextMenu.SaveGrid:
                    SaveSelectedResultsToCSV();
                    break;
                case PESGOGraph.DBContextMenu.CopyGraphs:
                    Raise(CopyGraphsRequested);
                    break;
                case PESGOGraph.DBContextMenu.ChangeMainTitle:
                    // Title changes and deletion redraw and raise their event only when the set
                    // reports a change.
                    if (Graphs.ChangeMainTitle())
                    {
                        Display();
                        Raise(MainTitleChanged);
                    }
                    break;
                case PESGOGraph.DBContextMenu.ChangeSubTitle:
                    if (Graphs.ChangeSubTitle())
                    {
                        Display();
                        Raise(SubTitleChanged);
                    }
                    break;
                case PESGOGraph.DBContextMenu.DeleteGraph:
                    if (Graphs.RemoveCurrent())
                    {
                        Display();
                        Raise(DirtyChanged);
                    }
                    break;
                case PESGOGraph.DBContextMenu.RestoreDefault:
                    Graph.RestoreDefaults(Graphs);
                    Raise(DisplayRestoredToDefault);
                    break;
                case PESGOGraph.DBContextMenu.RenameGraph:
                    RenameCurrentGraph();
                    break;
                default:
                    // The ninth item, "Set axis range...", follows the enum's items.
                    Raise(AxisRangeRequested);
                    break;
            }
            // Raised after every item, including the axis-range one.
            Raise(CustomizeMenuExited);
        }
    }
}

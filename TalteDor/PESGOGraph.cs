/*
 * A WinForms chart control, built on the ProEssentials Pesgo graph, that draws a CGraphSet as
 * stacked multi-axis time-series graphs, each with its own title, legend and crosshair annotation
 * tables. DisplayGraph is the full rebuild path. It saves the cursor, resets the chart from a
 * property snapshot, numbers axes and subsets, sets the data properties, and pushes concatenated
 * X/Y arrays. It then draws the DST markers, titles and legends and restores the cursor. Each
 * graph owns a block of annotation table slots, four wide with titles or three without: title
 * first, then legend, crosshair in the last slot. MyGraphSet is assigned by DisplayGraph; some
 * public methods return early while it is null, others dereference it directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;
using UtilityClasses;

#region GigaSoft PESGraph code

namespace TalteDor
{
    public sealed class PESGOGraph : Pesgo
    {
        #region Properties

        private const string TableFont = @"Arial";
        private const LineType GraphLineType = LineType.ThinSolid;
        private const PointType GraphPointType = PointType.DotSolid;
        private const LegendAnnotationType LegendLineType = LegendAnnotationType.MediumSolidLine;
        private const LegendAnnotationType LegendPointType = LegendAnnotationType.DotSolid;

        /// <summary>
        /// Tint for the title, legend and crosshair tables of the current graph; every other
        /// graph's tables get Color.Empty, so only one graph looks selected.
        /// </summary>
        private readonly Color _titleBackground;

        /// <summary>
        /// Null until DisplayGraph runs; DisplayGraphPartial, LocaliseGraph, SetDstAnnotations and
        /// UpdateCrossHairData return or skip when it is null, while UpdateHighlighting,
        /// InitialiseSubsetsAndAxes and RaiseSelectedPlot dereference it unguarded.
        /// </summary>
        private CGraphSet MyGraphSet { get; set; }

        public bool DisplayGraphTitles { get; set; }

        public bool IncludeDatasetName { get; set; }

        public bool ShowInterpolatedValues { get; set; }

        public bool MarkDataPoints { get; set; }

        /// <summary>
        /// When set together with MarkDataPoints, SetMarkDataPoints hides markers once the number
        /// of points in view exceeds MarkDataPointsThreshhold.
        /// </summary>
        public bool MarkDataPointsUseThreshhold { get; set; }

        public int MarkDataPointsThreshhold { get; set; }

        public bool MarkDataPointsSet { get; set; }

        /// <summary>Gets the index in the Y array</summary>
        public int ClickedDataPointYIndex
        {
            get
            {
                // Y values are laid out subset by subset in blocks of TotalTimesteps. For example,
                // subset 2 with 100 timesteps and x index 5 gives 2*100+5 = 205.
                return (MyGraphSet.CurrentGraph.SelectedPlot.PESubsetIndex*MyGraphSet.TotalTimesteps) + MyGraphSet.CurrentGraph.SelectedPlotXIndex;
            }
        }

        public bool IsCrosshairEnabled
        {
            get
            {
                return PeUserInterface.Cursor.Mode == CursorMode.CrossHair;
            }
        }

        public bool ValidDataPoint
        {
            get
            {
                PlotData plot = MyGraphSet.CurrentGraph.SelectedPlot;
                int pointIndex = MyGraphSet.CurrentGraph.SelectedPlotXIndex;
                // False when nothing is selected or the selected x index lies outside
                // 0..TotalTimesteps-1; the crosshair table and EnableCrosshairCursor check this
                // before reading values.
                return pointIndex >= 0 && pointIndex < MyGraphSet.TotalTimesteps && plot != null;
            }
        }

        /// <summary>
        /// Table positions indexed by graph position in the set; with six entries, a seventh
        /// graph's index would throw in UpdateLegends and UpdateCrossHairData.
        /// </summary>
        private readonly SGraphTALocation[] _graphAxisLocation =
            new[]
            {
                SGraphTALocation.InsideAxis0,
                SGraphTALocation.InsideAxis1,
                SGraphTALocation.InsideAxis2,
                SGraphTALocation.InsideAxis3,
                SGraphTALocation.InsideAxis4,
                SGraphTALocation.InsideAxis5
            };

        /// <summary>
        /// X and Y values for every subset, appended in subset order by SetPlotResults during
        /// DoPlots and sent to the chart in one call each at its end.
        /// </summary>
        private readonly List<double> _myX = new List<double>();
        private readonly List<double> _myY = new List<double>();

        /// <summary>
        /// Ten property-class snapshots whose positions are fixed: BackupPesgo adds them in the
        /// same order RestorePesgo reads them back by index.
        /// </summary>
        private readonly List<Dictionary<string, object>> _pesgoProperties = new List<Dictionary<string, object>>();

        #endregion

        /// <summary>
        /// The engine is reset before the defaults are applied so they land on a clean chart; graph
        /// titles start enabled, giving four table slots per graph.
        /// </summary>
        public PESGOGraph(string graphId)
        {
            Location = new Point(0, 0);
            Name = graphId;
            Size = new Size(151, 148);
            TabIndex = 0;
            Text = graphId;
            Dock = DockStyle.Fill;
            PeFunction.Reset();

            SetDefaultPeProperties();

            _titleBackground = Color.FromArgb(255, 230, 247, 238);
            DisplayGraphTitles = true;
        }

        /// <summary>
        /// Its members follow the order of the localised items in InitCustomMenu.
        /// </summary>
        public enum DBContextMenu
        {
            DisplayGrid,
            SaveGrid,
            CopyGraphs,
            ChangeMainTitle,
            ChangeSubTitle,
            DeleteGraph,
            RestoreDefault,
            RenameGraph,
        }

        /// <summary>
        /// Clears the titles of the set currently shown, so MyGraphSet must already be assigned;
        /// then reapplies the baseline look, recounts plots on the passed set and runs the full
        /// DisplayGraph rebuild on it.
        /// </summary>
        public void RestoreDefaults(CGraphSet graphs)
        {
            MyGraphSet.MainTitle = "";
            MyGraphSet.SubTitle = "";
            SetDefaultPeProperties();
            graphs.GetPlotCounts();
            DisplayGraph(graphs);
        }


        /// <summary> Display the specified graph</summary>
        public void DisplayGraph(CGraphSet graphSet)
        {
            // The cursor subset and point are read before ResetPesgo so they can be put back once
            // the chart is rebuilt.
            Cursor.Current = Cursors.WaitCursor;
            int subset = PeUserInterface.Cursor.Subset;
            int point = PeUserInterface.Cursor.Point;

            // Crosshair mode is switched off during the rebuild and back on afterwards, but only
            // when the mouse drives the cursor.
            if (PeUserInterface.Cursor.MouseCursorControl)
                PeUserInterface.Cursor.Mode = CursorMode.None;

            // Order matters: the reset comes before new data, and InitialiseSubsetsAndAxes must
            // assign PEAxisIndex and PESubsetIndex before DoPlots writes per-axis and per-subset
            // properties.
            ResetPesgo();
            MyGraphSet = graphSet;
            InitialiseSubsetsAndAxes();
            SetUpPeDataProperties();
            DoPlots();

            SetDstAnnotations();
            DoGraphTitlesAndLegends();

            PeUserInterface.Cursor.Subset = subset;
            PeUserInterface.Cursor.Point = point;
            UpdateCrossHairData();
            if (PeUserInterface.Cursor.MouseCursorControl)
                PeUserInterface.Cursor.Mode = CursorMode.CrossHair;

            // Forces the engine to regenerate its image from the new properties before the control
            // repaints.
            PeFunction.ResetImage(0, 0);
            Refresh();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Light refresh after the current graph changes: only table backgrounds and DST markers
        /// are redone, with no data rebuild.
        /// </summary>
        public void DisplayGraphPartial()
        {
            if (MyGraphSet == null) return;
            SetGraphBackground();

            SetDstAnnotations();
            PeFunction.ResetImage(0, 0);
            Refresh();
        }

        public HotSpotData GetHotspotInfo()
        {
            // Hotspot lookup at the last mouse-move position, so the result describes whatever
            // lies under the pointer.
            Point p = PeUserInterface.Cursor.LastMouseMove;
            PeFunction.GetHotSpot(p.X, p.Y);
            return PeFunction.GetHotSpotData();
        }

        /// <summary>
        /// Toggles crosshair mode and mouse control, then shows or hides each graph's crosshair
        /// table, the last slot of each block. With titles on and three graphs, that is slots 3, 7
        /// and 11.
        /// </summary>
        public void EnableCrosshairCursor(bool enabled, bool updateData)
        {
            PeUserInterface.Cursor.Mode = enabled ? CursorMode.CrossHair : CursorMode.None;
            PeUserInterface.Cursor.MouseCursorControl = enabled;
            if (MyGraphSet == null || MyGraphSet.MyGraphs == null || MyGraphSet.MyGraphs.Count == 0)
                return;
            int stepSize = DisplayGraphTitles ? 4 : 3;
            for (int i = stepSize - 1; i < stepSize * MyGraphSet.MyGraphs.Count; i += stepSize)
            {
                PeAnnotation.Table.Working = i;
                PeAnnotation.Table.Show = enabled;
            }
            // Working is reset to 0, the slot the other table routines also leave selected.
            PeAnnotation.Table.Working = 0;
            if(updateData && ValidDataPoint)
                UpdateCrossHairData();
        }

        /// <summary>
        /// Changes only the Axis objects; the colours reach the chart when ConfigureAxis or
        /// UpdateAxisColour copies axis.Colour.
        /// </summary>
        public void UpdateHighlighting()
        {
            foreach(GraphData g in MyGraphSet.MyGraphs)
                foreach (Axis a in g.Axes)
                    a.SetDefaultColour();
            if(MyGraphSet.CurrentGraph.SelectedPlot != null)
                MyGraphSet.CurrentGraph.SelectedPlot.MyAxis.SetHighlightColour();
                
        }

        private static IEnumerable<double> RoundResults(IEnumerable<double> results)
        {
            // Six decimal places; ToList evaluates the projection once, before it is appended.
            return results.Select(result => Math.Round(result, 6)).ToList();
        }

        /// <summary>
        /// Numbers axes and subsets consecutively across all graphs. A graph with no plots gets a
        /// single placeholder left axis with null Plots and still uses one axis index and one
        /// subset index. Example: graph A with axes holding 2 and 1 plots, then an empty graph B,
        /// gives axes 0, 1, 2 and subsets 0, 1, 2 for A and 3 for B's placeholder, matching
        /// TotalPlots + EmptyGraphs in SetUpPeDataProperties.
        /// </summary>
        public void InitialiseSubsetsAndAxes()
        {
            int actualSubset = 0;
            int axisSubset = 0;
            foreach(GraphData g in MyGraphSet.MyGraphs)
            {
                if (g.Plots.Count == 0)
                {
                    g.Axes.Clear();
                    g.Axes.Add(new Axis { Plots = null, IsLeftAxis = true, Units = "", PEAxisIndex = axisSubset });
                    axisSubset++;
                    actualSubset++;
                }
                else
                {
                    foreach(Axis a in g.Axes)
                    {
                        a.PEAxisIndex = axisSubset++;
                        a.SetDefaultColour();
                        foreach (PlotData p in a.Plots)
                            p.PESubsetIndex = actualSubset++;
                    }
                }
                
            }
            if (MyGraphSet.CurrentGraph.SelectedPlot != null)
            {
                MyGraphSet.CurrentGraph.SelectedPlot.MyAxis.SetHighlightColour();
            }
        }


        /// <summary>
        /// Adds a copy of the selected plot, with "Highlight" prefixed to its report type, to the
        /// same graph; only the first graph that has a selection is handled.
        /// </summary>
        public void RaiseSelectedPlot()
        {
            foreach(GraphData graph in MyGraphSet.MyGraphs)
            {
                PlotData p = graph.SelectedPlot;
                if (p != null)
                {
                    graph.AddPlot(p.ResultsSetId, @"Highlight" + p.ReportType, p.Area, p.Unit,
                                  p.Interval, p.Start, p.End, p.DstStart, p.DstEnd, p.Results);
                    break;
                }
            }
        }

        /// <summary>
        /// Snapshots the property classes, resets the engine, restores the snapshot and
        /// reinitialises, so the property-class settings survive the reset; the empty path means no
        /// dump file.
        /// </summary>
        private void ResetPesgo()
        {
            BackupPesgo();
            PeFunction.Reset();
            RestorePesgo("");
            PeFunction.Reinitialize();
        }


        /// <summary> Displays Daylight saving markers </summary>
        public void SetDstAnnotations()
        {
            // DST markers are cleared and hidden first, then shown only for hourly or timestep
            // frequency with at least one boundary. Line annotation slot 0 holds the start marker
            // at the nearest Sunday after the start date, and slot 1 holds the end marker at the
            // nearest Sunday before the end date.
            if (MyGraphSet == null) return;
            PeGrid.Option.DayLightSavings = false;
            PeFont.GraphAnnotationTextSize = 115;
            PeAnnotation.InFront = false;
            PeUserInterface.Menu.AnnotationControl = true;
            PeAnnotation.Show = false;
            IntervalDate dstS = MyGraphSet.DstStart;
            IntervalDate dstE = MyGraphSet.DstEnd;
            if (MyGraphSet.Frequency == FrequencyType.Hourly || MyGraphSet.Frequency == FrequencyType.TimeStep)
            {
                if (dstS != null || dstE != null)
                {
                    PeGrid.Option.DayLightSavings = true;
                    PeAnnotation.Show = true;
                    PeAnnotation.Line.TopMargin = "000";
                    if (dstS != null)
                    {
                        DateTime dt = dstS.NearestSundayAfter();
                        int sundayInMonth = dstS.SundayInMonth(dt);
                        PeFunction.SetSpringDayLight(dstS.StartDate.Month, sundayInMonth, 2);
                        // The annotation X position is an OLE Automation date, the same units
                        // DateTimeMode uses for the X data.
                        double dstSValue = dt.ToOADate();
                        PeAnnotation.Line.XAxis[0] = dstSValue;
                        PeAnnotation.Line.XAxisText[0] = @"|HDST Start";
                        PeAnnotation.Line.XAxisColor[0] = Color.FromArgb(198, 0, 0);
                        PeAnnotation.Line.XAxisType[0] = LineAnnotationType.AxisText;
                    }
                    if (dstE != null)
                    {
                        DateTime dt = dstE.NearestSundayBefore();
                        int sundayInMonth = dstE.SundayInMonth(dt);
                        PeFunction.SetFallDayLight(dstE.StartDate.Month, sundayInMonth, 2);
                        double dstEValue = dt.ToOADate();
                        PeAnnotation.Line.XAxis[1] = dstEValue;
                        PeAnnotation.Line.XAxisText[1] = @"|HDST End";
                        PeAnnotation.Line.XAxisColor[1] = Color.FromArgb(198, 0, 0);
                        PeAnnotation.Line.XAxisType[1] = LineAnnotationType.AxisText;
                    }
                }
            }
        }


        #region Pesgo Property Stuff

        /* Used for creating a snapshot of the pesgo graph object prior to modification
         * so that it can restore it's default properties */

        private void BackupPesgo()
        {
            // Cleared first so that exactly ten snapshots exist and RestorePesgo's fixed indexes 0
            // to 9 line up.
            _pesgoProperties.Clear();
            _pesgoProperties.Add(PeAnnotation.BackupClass());
            _pesgoProperties.Add(PeColor.BackupClass());
            _pesgoProperties.Add(PeConfigure.BackupClass());
            _pesgoProperties.Add(PeFont.BackupClass());
            _pesgoProperties.Add(PeLegend.BackupClass());
            _pesgoProperties.Add(PeSpecial.BackupClass());
            _pesgoProperties.Add(PeUserInterface.BackupClass());
            _pesgoProperties.Add(PeData.BackupClass());
            _pesgoProperties.Add(PeGrid.BackupClass());
            _pesgoProperties.Add(PePlot.BackupClass());
        }

        private void RestorePesgo(String dumpFile)
        {
            // A non-empty path gives RestoreClass a writer to dump into; null or empty passes
            // null. The writer is closed after all ten classes are restored.
            var tw = string.IsNullOrEmpty(dumpFile) ? null : new System.IO.StreamWriter(dumpFile);
            PeAnnotation.RestoreClass(_pesgoProperties[0], tw, "PeAnnotation");
            PeColor.RestoreClass(_pesgoProperties[1], tw, "PeColor");
            PeConfigure.RestoreClass(_pesgoProperties[2], tw, "PeConfigure");
            PeFont.RestoreClass(_pesgoProperties[3], tw, "PeFont");
            PeLegend.RestoreClass(_pesgoProperties[4], tw, "PeLegend");
            PeSpecial.RestoreClass(_pesgoProperties[5], tw, "PeSpecial");
            PeUserInterface.RestoreClass(_pesgoProperties[6], tw, "PeUserInterface");
            PeData.RestoreClass(_pesgoProperties[7], tw, "PeData");
            PeGrid.RestoreClass(_pesgoProperties[8], tw, "PeGrid");
            PePlot.RestoreClass(_pesgoProperties[9], tw, "PePlot");
            
            if (tw != null)
                tw.Close();
        }

        #endregion

        /// <summary>
        /// Creates a new set of custom menu items on the right click context menu.
        /// </summary>
        private void InitCustomMenu()
        {
            // Items are joined with '|' into one string; their order matches DBContextMenu.
            string customMenuText0 = LocalisedText.Current["14908"] + // "Display results as grid..."
                                     @"|" +
                                     LocalisedText.Current["14909"] + // "Save results in .csv format"
                                     @"|" +
                                     LocalisedText.Current["14910"] + // "Copy graph..."
                                     @"|" +
                                     LocalisedText.Current["14911"] + // "Change Chart Title..."
                                     @"|" +
                                     LocalisedText.Current["14912"] + // "Change Sub Title..."
                                     @"|" +
                                     LocalisedText.Current["14913"] + // "Delete this graph"
                                     @"|" +
                                     LocalisedText.Current["14914"] + // "Restore Default Look"
                                     @"|" +
                                     LocalisedText.Current["14915"];// "Rename this graph"
            // The extra item is offered only when graph titles are displayed.
            string customMenuText1 = customMenuText0 +
                                     @"|" +
                                     LocalisedText.Current["14916"];
            
            PeUserInterface.Menu.CustomMenuText[0] = DisplayGraphTitles ? customMenuText1 : customMenuText0;
            PeUserInterface.Menu.CustomMenuText[1] = @"|";
            PeUserInterface.Menu.CustomMenuLocation[0] = CustomMenuLocation.TopOfUserMenu;
            PeUserInterface.Menu.CustomMenuLocation[1] = CustomMenuLocation.TopOfUserMenu;
        }

        /// <summary>
        /// Builds the placeholder used for empty graphs, then, for every axis of every graph,
        /// configures the axis and appends X/Y values per subset. It records how many subsets each
        /// axis holds and how many axes each graph overlaps. Marker and paging settings follow, and
        /// the accumulated arrays are sent last. With no empty graphs the placeholder is a blank
        /// one-point plot; otherwise it carries localised text and TotalTimesteps points, or 1 when
        /// TotalTimesteps is int.MinValue.
        /// </summary>
        private void DoPlots()
        {
            int actualSubsetCount = 0;
            PlotData emptyPlot = MyGraphSet.EmptyGraphs == 0 
                ? new PlotData(@"", 1) 
                : new PlotData(LocalisedText.Current["14917"], MyGraphSet.TotalTimesteps == int.MinValue ? 1 : MyGraphSet.TotalTimesteps);

            _myX.Clear();
            _myY.Clear();
            FinalResults allPlotResults = MyGraphSet.GetAllPlotResults(true);


            foreach (GraphData g in MyGraphSet.MyGraphs)
            {
                foreach (Axis a in g.Axes)
                {
                    ConfigureAxis(a);
                    if (g.Plots.Count == 0)
                    {
                        // An empty graph still gets one subset of values, using the shared time
                        // sequence and the placeholder's results.
                        SetPlotResults(null, allPlotResults.TimeSequence, emptyPlot.Results);
                    }
                    else
                    {
                        foreach(PlotData p in a.Plots)
                            SetPlotResults(p, allPlotResults.TimeSequence, allPlotResults.Results[p]);
                    }
                    // A placeholder axis has null Plots but still owns one subset, hence 1.
                    PeGrid.MultiAxesSubsets[a.PEAxisIndex] = (a.Plots == null ? 1 : a.Plots.Count);
                }
                // Indexed by graph position; the count tells the engine how many axes share that
                // graph's plot area.
                PeGrid.OverlapMultiAxes[actualSubsetCount++] = g.Axes.Count;
            }
            SetMarkDataPoints();
            SetPagingSize();
            // Manually set the x,y values.
            Api.PEvsetW(PeSpecial.HObject, 3013, _myX.ToArray(), _myX.Count);
            Api.PEvsetW(PeSpecial.HObject, 3014, _myY.ToArray(), _myY.Count);
        }


        /// <summary>
        /// Turns markers on only when MarkDataPoints is set and, if the threshold is in use, the
        /// points in view do not exceed it. Example: threshold 50 while zoomed to 80 points turns
        /// markers off. Without zoom, the whole time sequence counts.
        /// </summary>
        public void SetMarkDataPoints()
        {
            if (MarkDataPoints)
            {
                PePlot.MarkDataPoints = true;
                if (MarkDataPointsUseThreshhold)
                {
                    double dataPointsInView;
                    if (PeGrid.Zoom.Mode)
                    {
                        double minx  = PeGrid.Zoom.MinX;
                        double maxx  = PeGrid.Zoom.MaxX;
                        // Both indexes are inclusive, as in SetPagingSize.
                        int lowLimitIndex = FindDataPoint(minx, true);
                        int highLimitIndex = FindDataPoint(maxx, false);
                        dataPointsInView = highLimitIndex - lowLimitIndex + 1;
                    }
                    else
                    {
                        dataPointsInView = MyGraphSet.AllConvertedPlots.TimeSequence.Count;
                    }
                    if (dataPointsInView > MarkDataPointsThreshhold)
                    {
                        PePlot.MarkDataPoints = false;
                        return;
                    }
                }
            }
            else
            {
                PePlot.MarkDataPoints = false;
            }
        }


        /// <summary>
        /// The scrollbar page equals the number of points visible: the zoomed range when zoom is
        /// active, otherwise the whole time sequence.
        /// </summary>
        public void SetPagingSize()
        {
            double maxNumberOfDataPoints;
            if (PeGrid.Zoom.Mode)
            {
                double minX = PeGrid.Zoom.MinX;
                double maxX = PeGrid.Zoom.MaxX;

                int lowIndex = FindDataPoint(minX, true);
                int highIndex = FindDataPoint(maxX, false);

                // Number of points within the two zoom limits. For example, a low index of 10 and
                // a high index of 19 give 19-10+1 = 10.
                maxNumberOfDataPoints = highIndex - lowIndex + 1;
            }
            else
            {
                maxNumberOfDataPoints = MyGraphSet.AllConvertedPlots.TimeSequence.Count;
            }
            PeUserInterface.Scrollbar.CursorPageAmount = (int)maxNumberOfDataPoints;
        }

        /// <summary>
        /// Scans the sorted time sequence for the first value greater than the limit. For a lower
        /// limit it returns that value's index; for an upper limit it returns the index before it.
        /// When no value exceeds the limit, that is the count, or for an upper limit the last index.
        /// </summary>
        private int FindDataPoint(double limit, bool isLowerLimit)
        {
            // Linear scan, so the sequence must be ascending. For [1,2,3,4] and limit 2.5, a lower
            // limit gives 2 and an upper limit gives 1; for limit 10 they give 4 and 3.
            int index = 0;
            var xArray = MyGraphSet.AllConvertedPlots.TimeSequence;
            foreach (double xValue in xArray)
            {
                if (xValue > limit)
                {
                    return isLowerLimit ? index : index - 1;
                }
                index++;
            }
            return isLowerLimit ? index : index - 1;
        }

        /// <summary>
        /// Copies the set's titles and rebuilds the context menu, whose contents depend on
        /// DisplayGraphTitles, so it must run again after that flag changes.
        /// </summary>
        public void LocaliseGraph()
        {
            if (MyGraphSet == null) return;
            PeString.MainTitle = MyGraphSet.MainTitle;
            PeString.SubTitle = MyGraphSet.SubTitle;

            PeString.XAxisLabel = LocalisedText.Current["14918"]; //"Date/Time"
            InitCustomMenu();
        }

        private void SetUpTitlesAndAnnotations()
        {
            LocaliseGraph();
            // Axis 0 is selected again because ConfigureAxis leaves WorkingAxis on the last axis
            // configured.
            PeGrid.WorkingAxis = 0;
              /* Apply all of the sets we made above */
            PeFunction.Reinitialize();
        }


        /// <summary>
        /// WorkingAxis chooses which axis the next colour write affects; left axes use YAxis and
        /// right axes use RYAxis.
        /// </summary>
        public void UpdateAxisColour(Axis axis)
        {
            PeGrid.WorkingAxis = axis.PEAxisIndex;
            if (axis.IsLeftAxis)
                PeColor.YAxis = axis.Colour;
            else
                PeColor.RYAxis = axis.Colour;
        }

        /// <summary> Sets up the properties required by the pesgo object </summary>
        private void ConfigureAxis(Axis axis)
        {
            // Same left/right split as UpdateAxisColour. Autoscale is the default, and a custom
            // range switches to ManualNoZoom with RangeMin and RangeMax.
            PeGrid.WorkingAxis = axis.PEAxisIndex;
            if (axis.IsLeftAxis)
            {
                PeColor.YAxis = axis.Colour;
                PeString.YAxisLabel = axis.Units;
                PeGrid.Configure.ManualScaleControlY = ManualScaleControl.AutoScale;
                if (!axis.UseDefaultRange)
                {
                    PeGrid.Configure.ManualScaleControlY = ManualScaleControl.ManualNoZoom;
                    PeGrid.Configure.ManualMinY = axis.RangeMin;
                    PeGrid.Configure.ManualMaxY = axis.RangeMax;
                }
            }
            else
            {
                PeColor.RYAxis = axis.Colour;
                PeString.RYAxisLabel = axis.Units;
                PeGrid.Configure.ManualScaleControlRY = ManualScaleControl.AutoScale;
                if (!axis.UseDefaultRange)
                {
                    PeGrid.Configure.ManualScaleControlRY = ManualScaleControl.ManualNoZoom;
                    PeGrid.Configure.ManualMinRY = axis.RangeMin;
                    PeGrid.Configure.ManualMaxRY = axis.RangeMax;
                }
            }
        }

        private void SetPlotResults(PlotData plot, List<double> x, List<double> y)
        {
            // X is always appended. A null plot means the placeholder: its Y values go in
            // unrounded, and no label, colour or method is set for it.
            _myX.AddRange(x);
            if (plot == null)
            {
                _myY.AddRange(y);
                return;
            }
            _myY.AddRange(RoundResults(y));

            int subset = plot.PESubsetIndex;
            Axis axis = plot.MyAxis;
            // The "Environment" area is left out of the label; for example, report type "Flow" in
            // area "Zone1" becomes "Flow, Zone1", while "Flow" in "Environment" stays "Flow".
            string area = plot.Area == @"Environment" ? @"" : @", " + plot.Area;
            PeString.SubsetLabels[subset] = plot.ReportType + area;
            PeColor.SubsetColors[subset] = plot.Colour;
            // A plot with a single result has no line to draw, so it is shown as a point; the
            // legend symbol in CreateLegendRow follows the same rule.
            if (plot.Results.Count > 1)
            {
                PePlot.Methods[subset] = SGraphPlottingMethods.Line;
                PePlot.SubsetLineTypes[subset] = GraphLineType;
            }
            else
            {
                PePlot.Methods[subset] = SGraphPlottingMethods.Point;
                PePlot.SubsetPointTypes[subset] = GraphPointType;
            }
            // Right-axis plots get BarSeparate OR-ed into the method chosen above.
            if (!axis.IsLeftAxis)  // secondary axis
                PePlot.Methods[subset] = PePlot.Methods[subset]|SGraphPlottingMethods.BarSeparate;
        }

        /// <summary>Sets up the default properties required by the pesgo object prior to any graph being drawn. </summary>
        private void SetUpPeDataProperties()
        {

            //SetupPeConfigureProperites
            PeConfigure.PrepareImages = true;

            int arraySize = MyGraphSet.TotalTimesteps;
            // The subset count includes one placeholder subset per empty graph, matching the
            // numbering in InitialiseSubsetsAndAxes.
            int totalSets = MyGraphSet.TotalPlots + MyGraphSet.EmptyGraphs;

            PeData.Subsets = totalSets;
            PeData.Points = arraySize;

            PeGrid.WorkingAxis = 0;

            // Data labels are shown only when there is a single timestep.
            PePlot.Option.GraphDataLabels = arraySize == 1;
            // double.MinValue marks missing values; with NullDataGaps they break the line, and
            // CreateCrossHairRow leaves such values blank.
            PeData.NullDataValue = double.MinValue;

            PePlot.Option.NullDataGaps = true;
            // Allows excel ole dates to be used directly
            //// (Start date is between -657435.0 (January 1, 100 A.D.) and 2958466.0 (January 1, 9999 A.D.))
            PeData.UsingXDataii = true;
            PeData.UsingYDataii = true;
            PeData.DateTimeMode = true;

            PeData.SpeedBoost = 1;

            PeData.ScaleForYData = 0;
            PeData.ScaleForRYData = 0;

            PeGrid.Configure.AutoMinMaxPaddingX = 1;
            PeGrid.Configure.AutoPadBeyondZeroY = true;

            // Only horizontal zoom is allowed, so SetMarkDataPoints and SetPagingSize need only
            // Zoom.MinX and Zoom.MaxX.
            PeUserInterface.Allow.Zooming = AllowZooming.Horizontal;
            PeUserInterface.Scrollbar.ScrollingHorzZoom = true;
        }

        /// <summary>
        /// Baseline look applied by the constructor and RestoreDefaults: UI options, hidden menu
        /// entries and dialog pages, grid, legend, fonts, colours and rendering.
        /// </summary>
        private void SetDefaultPeProperties()
        {
            // Dialog/UI
            PeUserInterface.Allow.MultiAxesSizing = true;
            PeGrid.Option.MultiAxisStyle = MultiAxisStyle.IndependentScaling;
            
            PeUserInterface.Allow.FocalRect = false;
            PeUserInterface.HotSpot.Data = true;
            PeUserInterface.HotSpot.Size = HotSpotSize.Medium;

            PeUserInterface.Menu.IncludeDataLabels = MenuControl.Hide;
            PeUserInterface.Menu.ShowLegend = MenuControl.Hide;
            PeUserInterface.Menu.DataPrecision = MenuControl.Hide;
            PeUserInterface.Menu.DataShadow = MenuControl.Hide;
            PeUserInterface.Menu.MarkDataPoints = MenuControl.Hide;
            PeUserInterface.Menu.UndoZoom = MenuControl.Hide;
            PeUserInterface.Menu.PlotMethod = MenuControl.Hide;
            PeUserInterface.Menu.ViewingStyle = MenuControl.Hide;
            
            PeUserInterface.Dialog.Page1 = false;
            PeUserInterface.Dialog.Page2 = false;
            PeUserInterface.Dialog.Subsets = false;
            PeUserInterface.Dialog.Axis = false;
            PeUserInterface.Dialog.Style = false;

            /* Gridlines */
            PeGrid.LineControl = GridLineControl.Both;
            PeGrid.Style = GridStyle.Dot;

            /* Legend */
            PeLegend.SimplePoint = true;
            PeLegend.SimpleLine = true;
            PeLegend.Style = LegendStyle.LineKeyValue;

            /* Font */
            PeFont.Fixed = false;
            PeFont.MainTitle.Font = TableFont;
            PeFont.MainTitle.Bold = true;
            PeFont.SubTitle.Font = TableFont;
            PeFont.Label.Font = TableFont;
            PeFont.FontSize = FontSize.Small;

            /* Colors */
            PePlot.Option.LineShadows = true;
            PePlot.Option.GradientBars = 8;
            
            PeGrid.Option.MultiAxesSeparators = MultiAxesSeparators.Thin;
            PePlot.MarkDataPoints = false;

            PeColor.BitmapGradientMode = false;
            PeColor.QuickStyle = QuickStyle.InYourUserPalette;
            PeColor.Desk = Color.White;
            PeColor.GraphBackground = Color.FromArgb(239, 241, 241);
            PeColor.ViewingStyle = ViewingStyle.Color;

            /* Misc */
            PeSpecial.DpiX = 600;
            PeSpecial.DpiY = 600;
            PeConfigure.TextShadows = TextShadows.Solid;
            PeConfigure.RenderEngine = RenderEngine.GDIPlus;
            PeConfigure.AntiAliasGraphics = true;
            PeConfigure.AntiAliasText = true;
            PeConfigure.BorderTypes = TABorder.SingleLine;
        }
        
        /// <summary>
        /// Column 0 holds the symbol, a line for multi-point plots and a point otherwise. Column 1
        /// holds the report type, plus ", area" unless the area is Environment, plus " -
        /// ResultsSetId" when IncludeDatasetName is set. Bold is cleared here so that UpdateLegends
        /// can bold only the selected row.
        /// </summary>
        private void CreateLegendRow(int row, PlotData plot)
        {
            PeAnnotation.Table.Type[row, 0] = plot.Results.Count > 1
                ? LegendLineType
                : LegendPointType;
            PeAnnotation.Table.Color[row, 0] = plot.Colour;

            string area = plot.Area == @"Environment" ? plot.ReportType : (plot.ReportType + @", " + plot.Area);
            string datasetName = IncludeDatasetName ? @" - " + plot.ResultsSetId : "";
            PeAnnotation.Table.Text[row, 1] = area + datasetName;
            PeAnnotation.Table.Bold[row, 1] = false;
            PeAnnotation.Table.HotSpot[row, 0] = true;
            PeAnnotation.Table.HotSpot[row, 1] = true;
        }

        private void CreateCrossHairRow(int row, PlotData plot)
        {
            // The cell is blanked first so that a stale value disappears when no valid point or
            // time index exists.
            PeAnnotation.Table.Text[row, 0] = "";
            if (PeUserInterface.Cursor.MouseCursorControl && ValidDataPoint)
            {
                // A return of -1 means no matching time index, and the cell stays blank.
                int timeIndex = TalteDorControl.GetTimeIndex(MyGraphSet, MyGraphSet.TimestepsUsed, MyGraphSet.Frequency, plot, MyGraphSet.CurrentGraph.SelectedPlotXIndex, ShowInterpolatedValues);
                if (timeIndex != -1)
                {
                    PeAnnotation.Table.Justification[row, 0] = TAJustification.Right;
                    PeAnnotation.Table.Color[row, 0] = Color.Blue;
                    double value = MyGraphSet.AllConvertedPlots.Results[plot][timeIndex];
                    // The double.MinValue and double.MaxValue sentinels are shown as blank, not as
                    // numbers.
                    if (!value.Equals(double.MinValue) && !value.Equals(double.MaxValue))
                        PeAnnotation.Table.Text[row, 0] = value.ToString(GraphData.GetUnitFormat(plot.Unit)) + @" " + plot.Unit;
                }
            }
        }

        /// <summary>
        /// For each graph, fills the crosshair table in the last slot of its block with one row per
        /// plot, sets its background and position, colours the selected plot's row red and draws
        /// it. Example: with titles on, graph 1 uses slot 4+4-1 = 7.
        /// </summary>
        public void UpdateCrossHairData()
        {
            if (MyGraphSet != null)
            {
                int graphIndex = 0;
                int stepSize = DisplayGraphTitles ? 4 : 3;
                foreach (GraphData graph in MyGraphSet.MyGraphs)
                {
                    PeAnnotation.Table.Working = (graphIndex * stepSize) + stepSize - 1;
                    PeAnnotation.Table.Rows = graph.Plots.Count;
                    PeAnnotation.Table.Columns = 1;
                    PeAnnotation.Table.Border = TABorder.DropShadow;
                    PeAnnotation.Table.BackColor = (graph == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    PeAnnotation.Table.Font = TableFont;
                    PeAnnotation.Table.TextSize = 95;
                    PeAnnotation.Table.FontSizeFixed = true;
                    PeAnnotation.Table.Location = _graphAxisLocation[graphIndex];
                    PeAnnotation.Table.AxisLocation = SGraphTAAxisLocation.InBetween;
                    int index = 0;
                    foreach (PlotData plot in graph.Plots)
                        CreateCrossHairRow(index++, plot);
                    if (graph.SelectedPlotByIndex != -1)
                        PeAnnotation.Table.Color[graph.SelectedPlotByIndex, 0] = Color.Red;

                    PeAnnotation.Table.Show = true; 
                    PeFunction.DrawTable(PeAnnotation.Table.Working);
                    graphIndex++;
                }
                PeAnnotation.Table.Working = 0;
            }
        }


        /// <summary>
        /// Titles are applied and the chart reinitialised before the legend tables are built; the
        /// engine's own legend is turned off because the annotation tables replace it.
        /// </summary>
        public void DoGraphTitlesAndLegends() 
        {
            SetUpTitlesAndAnnotations();
            PeLegend.Show = false;
            UpdateLegends();
        }

        /// <summary>
        /// Each graph's block starts at graphIndex*stepSize. With titles on, the title table takes
        /// the start slot and Working++ moves the legend to the next one; without titles, the
        /// legend takes the start slot. Example: with titles on, graph 2 uses title 8, legend 9 and
        /// crosshair 11.
        /// </summary>
        public void UpdateLegends()
        {
            int graphIndex = 0;
            int stepSize = DisplayGraphTitles ? 4 : 3;
            if (MyGraphSet == null || !MyGraphSet.MyGraphs.Any()) 
                return;
            foreach(GraphData g in MyGraphSet.MyGraphs)
            {
                PeAnnotation.Table.Working = graphIndex*stepSize;
                if (DisplayGraphTitles)
                {
                    PeAnnotation.Table.Rows = 1;
                    PeAnnotation.Table.Columns = 1;
                    PeAnnotation.Table.Font = TableFont;
                    PeAnnotation.Table.Text[0, 0] = g.Title;
                    PeAnnotation.Table.Justification[0, 0] = TAJustification.Center;
                    PeAnnotation.Table.Color[0, 0] = Color.Black;
                    PeAnnotation.Table.Border = TABorder.DropShadow;
                    PeAnnotation.Table.TextSize = 120;
                    PeAnnotation.Table.BackColor = (g == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    PeAnnotation.Table.Location = _graphAxisLocation[graphIndex];
                    PeAnnotation.Table.AxisLocation = SGraphTAAxisLocation.TopLeft;
                    PeAnnotation.Table.Show = true;
                    PeAnnotation.Table.Working++;
                }
                // An empty graph gets a 1x1 table with no symbol.
                if (g.Plots.Count == 0)
                {
                    PeAnnotation.Table.Border = TABorder.DropShadow;
                    PeAnnotation.Table.BackColor = (g == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    PeAnnotation.Table.Rows = 1;
                    PeAnnotation.Table.Columns = 1;
                    PeAnnotation.Table.Type[0, 0] = LegendAnnotationType.NoSymbol; // when there are no result sets
                                                                                   // there is no palette index
                }
                else
                {
                    PeAnnotation.Table.Border = TABorder.DropShadow;
                    PeAnnotation.Table.BackColor = (g == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    PeAnnotation.Table.Rows = g.Plots.Count;
                    PeAnnotation.Table.Columns = 2;
                    PeAnnotation.Table.Font = TableFont;
                    PeAnnotation.Table.TextSize = 95;
                    PeAnnotation.Table.FontSizeFixed = false;
                    PeAnnotation.Table.Location = _graphAxisLocation[graphIndex];
                    PeAnnotation.Table.AxisLocation = (SGraphTAAxisLocation)SGraphTALocation.InsideAxis0;

                    PeAnnotation.Table.Show = true;
                    int index = 0;
                    foreach (PlotData plot in g.Plots)
                        CreateLegendRow(index++, plot);
                    // The selected plot's legend text is bolded through its row index.
                    if (g.SelectedPlot != null)
                        PeAnnotation.Table.Bold[g.SelectedPlotByIndex, 1] = true;
                    PeFunction.DrawTable(PeAnnotation.Table.Working);
                }
                graphIndex++;
            }
            PeAnnotation.Table.Working = 0;
        }

        /// <summary>
        /// Recolours only backgrounds, so that just the current graph keeps the tint. It walks the
        /// same block layout as UpdateLegends: the title slot, then the legend slot after the
        /// increment, then the crosshair slot. A graph with no plots has only its title recoloured.
        /// </summary>
        private void SetGraphBackground()
        {
            PeAnnotation.Table.Working = 0;
            int stepSize = DisplayGraphTitles ? 4 : 3;
            int blockStart = 0;

            foreach (GraphData graph in MyGraphSet.MyGraphs)
            {
                PeAnnotation.Table.Working = blockStart;
                if (DisplayGraphTitles)
                {
                    PeAnnotation.Table.BackColor = (graph == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    PeAnnotation.Table.Working++;
                }
                if (graph.Plots.Count > 0)
                {
                    PeAnnotation.Table.BackColor = (graph == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                    // The crosshair table is the last slot of the block, as in UpdateCrossHairData.
                    PeAnnotation.Table.Working = blockStart + stepSize - 1;
                    PeAnnotation.Table.BackColor = (graph == MyGraphSet.CurrentGraph ? _titleBackground : Color.Empty);
                }
                blockStart += stepSize;
            }
            PeAnnotation.Table.Working = 0;
        }
    }
}
#endregion

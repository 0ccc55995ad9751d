using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using UtilityClasses;

namespace TalteDor
{
    /// <summary>
    /// Represents a set of graphs.
    /// </summary>
    public class CGraphSet
    {
        #region fields

        /// <summary>
        /// The list of graphs
        /// </summary>
        private readonly List<GraphData> _myGraphs = new List<GraphData>();

        /// <summary>
        /// Title for the graph set.
        /// </summary>
        private string _maintitle;

        /// <summary>
        /// User-defined subtitle for the graph set
        /// </summary>
        private string _subtitle;
        #endregion fields

        #region constructor
        /// <summary>
        /// Initializes a new instance of the CGraphSet class.
        /// </summary>
        public CGraphSet()
            : this(FrequencyType.RunPeriod)
        {
            // Nothing to do.
        }

        /// <summary>
        /// Initializes a new instance of the CGraphSet class, with the specified <paramref name="frequency"/>.
        /// </summary>
        /// <param name="frequency">The frequency for the graph set.</param>
        public CGraphSet(FrequencyType frequency)
            : this(string.Empty, string.Empty, frequency)
        {
            // Nothing to do.
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CGraphSet"/> class with the specified <paramref name="mainTitle"/>, <paramref name="subTitle"/>, 
        /// and <paramref name="frequency"/>.
        /// </summary>
        /// <param name="mainTitle">The main title for the graph set.</param>
        /// <param name="subTitle">The subtitle for the graph set.</param>
        /// <param name="frequency">The frequency for the graph set.</param>
        public CGraphSet(string mainTitle, string subTitle, FrequencyType frequency)
        {
            Frequency = frequency;

            _subtitle = subTitle;
            MainTitle = mainTitle;

            // Both flags start false so the getters return generated defaults even though titles
            // were passed in; only ChangeMainTitle and ChangeSubTitle set them true.
            MainTitleChanged = false;
            SubTitleChanged = false;
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// Gets or sets the current graph index.
        /// </summary>
        public int CurrentGraphIndex { get; set; }

        /// <summary>
        /// Gets or sets the frequency for the graph set.
        /// </summary>
        public FrequencyType Frequency { get; set; }

        // IMPORTANT: NOTE WHEN THE VALUE IS SET - IT IS ASSUMED THAT IT WAS SET BECAUSE THE SUBTITLE OBJECT CHANGE EVENT WAS FIRED
        // IE: THIS ASSUMES THAT SETTING THESE VALUES => USER MODIFICATION
        /// <summary>
        /// Gets or sets the main title.
        /// </summary>
        /// 
        /// <value>
        /// The main title.
        /// </value>
        public string MainTitle
        {
            get
            {
                // Return a default value if this has not been set already.
                if (string.IsNullOrEmpty(_maintitle) || !MainTitleChanged)
                {
                    // The stored title is kept but hidden until MainTitleChanged is true, so a
                    // title passed to the constructor never shows; the default follows Frequency.
                    return Utils.FrequencyTypeAsLocalisedString(Frequency);
                }

                return _maintitle;
            }

            set { _maintitle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the main title has been changed.
        /// </summary>
        public bool MainTitleChanged { get; set; }

        /// <summary>
        /// Gets or sets the subtitle.
        /// </summary>
        /// 
        /// <value>
        /// The subtitle.
        /// </value>
        public string SubTitle
        {
            get
            {
                // Return a default value if the underlying string hasn't been set or the value has not been changed by the user via the UI. 
                if (string.IsNullOrEmpty(_subtitle) || !SubTitleChanged)
                {
                    // The default subtitle calls GetPlotCounts, so reading SubTitle recomputes and
                    // overwrites the counts, dates and TimestepsUsed on this set.
                    return GetDefaultSubtitle();
                }

                return _subtitle;
            }

            set { _subtitle = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the subtitle has been changed.
        /// </summary>
        public bool SubTitleChanged { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime MinStartDate { get; set; }

        /// <summary>
        /// Gets or sets the minimum end date.
        /// </summary>
        public DateTime MinEndDate { get; set; }

        /// <summary>
        /// Gets or sets the maximum end date.
        /// </summary>
        public DateTime MaxEndDate { get; set; }

        /// <summary>
        /// Gets or sets the total timesteps.
        /// </summary>
        /// 
        /// <remarks>
        /// Timestep specifies when the interval is measured, not necessarily the length of the interval.
        /// </remarks>
        public int TotalTimesteps { get; set; }

        /// <summary>
        /// Gets or sets the minimum timestep.
        /// </summary>
        public int MinTimestep { get; set; }

        /// <summary>
        /// Gets or sets the total number of plots.
        /// </summary>
        public int TotalPlots { get; set; }

        /// <summary>
        /// Gets or sets the number of empty graphs.
        /// </summary>
        public int EmptyGraphs { get; set; }

        /// <summary>
        /// Gets or sets the timesteps used.
        /// </summary>
        public List<int> TimestepsUsed { get; set; }

        /// <summary>
        /// Gets or sets the total number of hours
        /// </summary>
        public int TotalHours { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the crosshair cursor should be shown.
        /// </summary>
        /// 
        /// <value>
        /// <c>true</c> if [show crosshair cursor]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCrosshairCursor { get; set; }

        /// <summary>
        /// Gets my list of graphs.
        /// </summary>
        public List<GraphData> MyGraphs
        {
            get { return _myGraphs; }
        }

        /// <summary>
        /// Gets or sets the all converted plots.
        /// </summary>
        [XmlIgnore]
        public FinalResults AllConvertedPlots;

        /// <summary>
        /// Gets or sets the current graph.
        /// </summary>
        [XmlIgnore]
        public GraphData CurrentGraph { get; set; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            get
            {
                return _myGraphs.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CGraphSet"/> includes a time.
        /// </summary>
        public bool IncludesTime
        {
            get
            {
                return Frequency == FrequencyType.Hourly || Frequency == FrequencyType.TimeStep;
            }
        }

        /// <summary>
        /// Gets the next title for a graph.
        /// </summary>
        public string NextGraphTitle
        {
            get
            {
                int index = 1;

                // Ends because the graph list is finite: with n graphs, one of "Graph 1" to "Graph
                // n+1" is always free.
                while (true)
                {
                    var title = "Graph " + index;

                    if (_myGraphs.Find(x => x.Title == title) == null)
                    {
                        return title;
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Gets or sets the start date and time.
        /// </summary>
        [XmlIgnore]
        public IntervalDate Start { get; set; }

        /// <summary>
        /// Gets or sets the end date and time.
        /// </summary>
        [XmlIgnore]
        public IntervalDate End { get; set; }

        /// <summary>
        /// Gets or sets the DST start.
        /// </summary>
        [XmlIgnore]
        public IntervalDate DstStart { get; set; }

        /// <summary>
        /// Gets or sets the DST end.
        /// </summary>
        [XmlIgnore]
        public IntervalDate DstEnd { get; set; }
        #endregion properties

        #region public methods
        /// <summary>
        /// Returns a string that represents the current object.
        /// The frequency of the graph set is used as its name.
        /// </summary>
        /// 
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return Frequency.ToString();
        }

        /// <summary>
        /// Gets all the plot results.
        /// </summary>
        /// 
        /// <param name="interpolate">True to interpolate plot results.</param>
        /// 
        /// <returns>The time sequence and the results for every plot.</returns>
        public FinalResults GetAllPlotResults(bool interpolate)
        {
            var all = new FinalResults();

            all.TimeSequence = GetDateRow();

            all.Results = new Dictionary<PlotData, List<double>>();

            foreach (var plot in _myGraphs.SelectMany(graph => graph.Plots))
            {
                all.Results.Add(plot, GetResultsRow(plot, interpolate));
            }

            return all;
        }

        /// <summary>
        /// Gets the graph for the specified <paramref name="index"/>.
        /// </summary>
        /// 
        /// <param name="index">The index.</param>
        public PlotData GetPlotByIndex(int index)
        {
            return _myGraphs.SelectMany(graph => graph.Plots).FirstOrDefault(plot => plot.PESubsetIndex == index);
        }

        /// <summary>
        /// Gets the number of plots, empty graphs, min timestep, total timesteps, min and max start dates, end dates and timesteps used.
        /// The graph set frequency must be set first before this method is called.
        /// </summary>
        /// 
        /// <returns>True if there was a min start within range, false if no data was found.</returns>
        public bool GetPlotCounts()
        {
            // Extremes are seeded inverted so the first plot always replaces them; if no plot sets
            // them they stay at MaxValue and MinValue.
            MinTimestep = int.MaxValue;
            TotalTimesteps = int.MinValue;

            // Make them stupid so that if they arn't changed something went wrong
            MinStartDate = DateTime.MaxValue;
            MaxEndDate = DateTime.MinValue;

            TotalPlots = 0;
            EmptyGraphs = 0;

            // Cleared first so a set with no Timestep plots never keeps a list from an earlier
            // call.
            TimestepsUsed = null;

            foreach (GraphData g in _myGraphs)
            {
                if (g.Plots.Count > 0)
                {
                    TotalPlots += g.Plots.Count;
                }
                else
                {
                    EmptyGraphs++;
                    // Empty graphs are counted but add nothing to the dates or timesteps.
                    continue;
                }

                foreach (PlotData p in g.Plots)
                {
                    // Only look for Min Time Steps in the Timestep graph
                    // Other graph types use the timestep for interpolation
                    if (Frequency == FrequencyType.TimeStep && p.Interval.Timestep < MinTimestep)
                    {
                        MinTimestep = p.Interval.Timestep;
                    }

                    if (p.Interval.IntervalCount > TotalTimesteps)
                    {
                        TotalTimesteps = p.Interval.IntervalCount;
                    }

                    if (p.Interval.EndDate > MaxEndDate)
                    {
                        MaxEndDate = p.Interval.EndDate;
                    }

                    if (p.Interval.StartDate < MinStartDate)
                    {
                        MinStartDate = p.Interval.StartDate;
                        // MinEndDate follows the plot with the earliest start, not the smallest
                        // end; it is that plot's start plus its EndMinute offset, if one is set.
                        MinEndDate = p.Interval.StartDate;

                        if (p.Interval.EndMinute != int.MinValue)
                        {
                            MinEndDate = MinEndDate.AddMinutes(p.Interval.EndMinute);
                        }
                    }
                }
            }

            if (TotalPlots > 0 && Frequency == FrequencyType.TimeStep)
            {
                TimestepsUsed = GetTimestepsUsed(_myGraphs);

                // Then work out totalTimesteps from timestepsused
                TotalHours = (int)MaxEndDate.Subtract(MinStartDate).TotalHours;

                // For a Timestep set the count is whole hours times timesteps used per hour. For
                // example, 48 hours with timesteps at minutes 15, 30, 45 and 60 gives 48 * 4 =
                // 192.
                TotalTimesteps = TotalHours * TimestepsUsed.Count;
            }

            return TotalPlots != 0;
        }

        /// <summary>
        /// Creates a new GraphData record, with the specified <paramref name="title"/>, and makes it current.
        /// </summary>
        /// 
        /// <param name="title">The title for the graph.</param>
        /// 
        /// <returns>True if a graph was added - this will be false if the number of graphs exceeds the maximum.</returns>
        public bool Add(string title)
        {
            // The overload without a prompt always returns true, so the title is always applied.
            bool added = Add(false);

            if (added)
            {
                CurrentGraph.Title = title;
            }

            return added;
        }

        /// <summary>
        /// Creates a new GraphData record and makes it current.
        /// </summary>
        /// 
        /// <param name="promptForTitle">True to prompt for a title, false to use a default.</param>
        /// 
        /// <returns>True if a graph was added, false if the user cancelled the prompt.</returns>
        public bool Add(bool promptForTitle)
        {
            // PROMPT FOR A NEW GRAPH NAME
            string title = NextGraphTitle; 
            string newGraphName;

            // The user can continue to specify a graph name until they cancel, or until the name entered is unique.
            if (promptForTitle)
            {
                while (true)
                {
                    // The dialog is reopened until the name is unique or the user cancels, so
                    // graph titles stay unique.
                    DialogResult dr = TalteDorControl.GetItemFromDialog(string.Empty, LocalisedText.Current["14900"], title, out newGraphName);

                    if (dr != DialogResult.OK)
                    {
                        return false;
                    }

                    if (GraphNameAvailable(newGraphName))
                    {
                        break;
                    }

                    MessageBox.Show(LocalisedText.Current["14901"]);
                }
            }
            else
            {
                newGraphName = title;
            }

            var graph = new GraphData { Title = newGraphName };
            _myGraphs.Add(graph);
            CurrentGraph = graph;

            return true;
        }

        /// <summary>
        /// Changes the main title.
        /// </summary>
        /// 
        /// <returns>True if the title was changed.</returns>
        public bool ChangeMainTitle()
        {
            string res;
            DialogResult dr = TalteDorControl.GetItemFromDialog(string.Empty, LocalisedText.Current["14897"], MainTitle, out res);

            if (dr != DialogResult.OK)
            {
                return false;
            }

            MainTitle = res;
            MainTitleChanged = true;
            
            return true;
        }

        /// <summary>
        /// Changes the sub title.
        /// </summary>
        /// 
        /// <returns>True if the title was changed.</returns>
        public bool ChangeSubTitle()
        {
            string res;
            DialogResult dr = TalteDorControl.GetItemFromDialog(string.Empty, LocalisedText.Current["14898"], SubTitle, out res);

            if (dr != DialogResult.OK)
            {
                return false;
            }

            SubTitle = res;
            SubTitleChanged = true;
            
            return true;
        }

        /// <summary>
        /// Renames the current graph.
        /// </summary>
        /// 
        /// <returns>True if the current graph was renamed.</returns>
        public bool RenameCurrent()
        {
            string res;

            while (true)
            {
                DialogResult dr = TalteDorControl.GetItemFromDialog(string.Empty, LocalisedText.Current["14899"], CurrentGraph.Title, out res);

                if (dr != DialogResult.OK)
                {
                    return false;
                }

                if (GraphNameAvailable(res))
                {
                    break;
                }

                MessageBox.Show(LocalisedText.Current["14901"]);
            }

            CurrentGraph.Title = res;

            return true;
        }

        /// <summary>
        /// Removes the current graph.
        /// </summary>
        /// <returns>True if the current graph was removed.</returns>
        public bool RemoveCurrent()
        {
            bool res = _myGraphs.Remove(CurrentGraph);

            if (res)
            {
                // Removing the current graph makes the first remaining graph current, or null when
                // none are left.
                CurrentGraph = _myGraphs.Count > 0 ? _myGraphs[0] : null;
            }

            return res;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            _myGraphs.Clear();
            CurrentGraph = null;
        }

        /// <summary>
        /// Removes plots associated with the specified results set.
        /// </summary>
        /// <param name="resultsSetId">The results set's id.</param>
        public void RemoveThesePlots(string resultsSetId)
        {
            foreach (var graphData in _myGraphs)
            {
                graphData.RemovePlots(resultsSetId);
            }
        }

        /// <summary>
        /// Gets the plots for the specified <paramref name="id"/>.
        /// </summary>
        /// 
        /// <param name="id">The ID for the plot.</param>
        /// 
        /// <returns>A list of plot data.</returns>
        public List<PlotData> GetPlotsPerId(string id)
        {
            List<PlotData> plots = new List<PlotData>();

            foreach (GraphData gd in _myGraphs)
            {
                plots.AddRange(gd.Plots.Where(plot => plot.ResultsSetId == id));
            }

            return plots;
        }

        /// <summary>
        /// Gets all the plots.
        /// </summary>
        /// 
        /// <returns>List of plots.</returns>
        public List<PlotData> GetAllPlots()
        {
            return _myGraphs.SelectMany(graph => graph.Plots).ToList();
        }

        /// <summary>
        /// Prepares this instance for saving.
        /// </summary>
        public void PrepareForSave()
        {
            // The current graph might be null, in which case a default of -1 value has been set, elsewhere things break.
            CurrentGraphIndex = MyGraphs.FindIndex(item => item == CurrentGraph);
        }

        /// <summary>
        /// Prepares post data load.
        /// </summary>
        public void PrepareForLoad()
        {
            if (MyGraphs.Count == 0)
            {
                return;
            }

            // Set the current graph to the last current graph used
            if (CurrentGraphIndex >= 0)
            {
                // This assumes the saved index is still in range for the loaded list.
                CurrentGraph = MyGraphs[CurrentGraphIndex];
            }

            // Assign Plots to groups so we can do stuff with the stuff from the new graph
            SetPlotsPerAxisAllGraphs();
        }

        /// <summary>
        /// Sets the plot cluster to graph to graph index.
        /// </summary>
        public void SetPlotsPerAxisAllGraphs()
        {
            foreach (GraphData gd in MyGraphs)
            {
                gd.SetPlotsPerAxis();
            }
        }

        /// <summary>
        /// Clears the selected plots.
        /// </summary>
        ///
        /// <param name="clearCurrentGraph">Clear current graph.</param>
        public void ClearSelectedPlots(bool clearCurrentGraph)
        {
            foreach (GraphData gd in MyGraphs)
            {
                if (!clearCurrentGraph && gd == CurrentGraph)
                {
                    continue;
                }

                gd.SelectedPlotByIndex = -1;
            }
        }
        #endregion public methods

        #region private methods

        /// <summary>
        /// Determines whether the specified graph name is available.
        /// </summary>
        /// <param name="name">Name of the graph.</param>
        /// 
        /// <returns>True if the name is available.</returns>
        private bool GraphNameAvailable(string name)
        {
            return _myGraphs.All(graph => graph.Title != name);
        }

        /// <summary>
        /// Gets the timesteps used.
        /// </summary>
        /// 
        /// <param name="graphs">The graphs.</param>
        /// 
        /// <returns>The list of timesteps that are used.</returns>
        private static List<int> GetTimestepsUsed(List<GraphData> graphs)
        {
            List<int> res = new List<int>();
            // Index 0 is unused and entries 1 to 60 stand for minutes in the hour. Each product i
            // * Timestep must stay at or below 60.
            bool[] worked = new bool[61];

            foreach (PlotData p in graphs.SelectMany(graph => graph.Plots))
            {
                for (int i = 1; i <= p.Interval.TimestepsPerHour; i++)
                {
                    // For example, a 15-minute step with 4 timesteps per hour marks minutes 15,
                    // 30, 45 and 60.
                    worked[i * p.Interval.Timestep] = true;
                }
            }

            for (int i = 1; i <= 60; i++)
            {
                if (worked[i])
                {
                    res.Add(i);
                }
            }
            
            return res;
        }

        /// <summary>
        /// Aligns (interpolates) the results to what will be graphed, in this case results/timesteps.
        /// </summary>
        /// 
        /// <param name="results">Resulting row to be added to.</param>
        /// <param name="result1">The first result value.</param>
        /// <param name="result2">The second result value.</param>
        /// <param name="count">The count for how many results values should there be - not including the ones we have already.</param>
        /// <param name="interpolate">True to interpolate result values.</param>
        private static void AlignResults(ICollection<double> results, double result1, double result2, int count, bool interpolate)
        {
            results.Add(result1);

            if (count == 0)
            {
                return;
            }

            if (interpolate)
            {
                // The count values fill the span evenly: count + 1 steps lead from result1 to
                // result2, and neither end is added again.
                double incr = (result2 - result1) / (count + 1);

                for (int x = 0; x < count; x++)
                {
                    results.Add(result1 + (incr * (x + 1)));
                }
            }
            else
            {
                for (int x = 0; x < count; x++)
                {
                    // double.MinValue marks a gap that readers must check for, the same flag used
                    // in GetResultsRow.
                    results.Add(double.MinValue);
                }
            }
        }

        /// <summary>
        /// Gets aligned (interpolated) the results.
        /// </summary>
        /// 
        /// <param name="plot">The plot.</param>
        /// <param name="allTimesteps">All timesteps.</param>
        /// <param name="interpolate">True to interpolate plot results.</param>
        /// 
        /// <returns>The list of aligned results.</returns>
        private static List<double> GetAlignedResults(PlotData plot, List<int> allTimesteps, bool interpolate)
        {
            var res = new List<double>();

            // Non-Timestep results and 1-minute timesteps already match the date row one to one,
            // so they are copied as they are.
            if (plot.Interval.Frequency != FrequencyType.TimeStep || plot.Interval.Timestep == 1)
            {
                // Normal YYYYMM or Y graphs - just return the results as they are
                res.AddRange(plot.Results);
                
                return res;
            }

            if (allTimesteps == null)
            {
                return res;
            }

            int resCount = 0;
            int count = 0;

            // Go through the used timesteps hour by hour until all the results have been aligned
            while (true)
            {
                // Just looking at the Timestep graphs now
                int currTime = plot.Interval.Timestep;

                foreach (int timestep in allTimesteps)
                {
                    if (timestep != currTime)
                    {
                        count++;
                        continue;
                    }

                    resCount++;

                    // The last result has no successor to interpolate towards, so it is added
                    // alone and ends the row.
                    if (resCount == plot.Results.Count)
                    {
                        res.Add(plot.Results[resCount - 1]);
                        return res;
                    }

                    AlignResults(res, plot.Results[resCount - 1], plot.Results[resCount], count, interpolate);
                    count = 0;

                    // This steps to the plot's next due minute. The outer loop resets it at the
                    // start of each hour.
                    currTime += plot.Interval.Timestep;
                }
            }
        }

        /// <summary>
        /// Returns the results for the specified <paramref name="plot"/>.
        /// </summary>
        /// 
        /// <param name="plot">The plot.</param>
        /// <param name="interpolate">True to interpolate plot results.</param>
        /// 
        /// <returns>The row of results.</returns>
        private List<double> GetResultsRow(PlotData plot, bool interpolate)
        {
            // The capacity is only a hint, and the row length comes from the loop below.
            var res = new List<double>(TotalTimesteps);

            var plotInterval = plot.Interval;
            var plotStart = plotInterval.StartDate;
            var plotEnd = plotInterval.EndDate;

            for (DateTime x = MinEndDate; x.CompareTo(MaxEndDate) <= 0; x = x.AddDays(IntervalDate.OLETimestep(x, Frequency, MinTimestep)))
            {
                if (x.CompareTo(plotStart) >= 0 && x.CompareTo(plotEnd) <= 0)
                {
                    res.AddRange(GetAlignedResults(plot, TimestepsUsed, interpolate));
                    // All of the plot's values are added at once, so the loop jumps to the plot
                    // end. The next step then moves past it.
                    x = plotEnd;
                }
                else
                {
                    // This value is basically being used as a flag, anyone that reads this row of values will have to check for a special value of double.MinValue and take appropriate action. 
                    res.Add(double.MinValue);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns a list of ole dates/times (spaced at intervals appropriate to the set frequency).
        /// </summary>
        /// 
        /// <returns>The list of ole dates/times.</returns>
        private List<double> GetDateRow()
        {
            var res = new List<double>();
            DateTime currTime;

            // Add the dates and times
            // No time - just add the MinEndDate MaxEndDate
            if (Frequency == FrequencyType.TimeStep)
            {
                if (TimestepsUsed == null)
                {
                    return res;
                }

                // Work out differences of timesteps that are used
                int lastMin = 0;
                var timeDiffs = new List<int>();

                foreach (int s in TimestepsUsed)
                {
                    // Turns minutes into gaps. For example, used minutes 15, 30 and 60 give gaps
                    // of 15, 15 and 30, which add up to one hour.
                    timeDiffs.Add(s - lastMin);
                    lastMin = s;
                }

                currTime = MinEndDate;
                for (int x = 0; x < TotalHours; x++)
                {
                    foreach (int t in timeDiffs)
                    {
                        res.Add(currTime.ToOADate());
                        currTime = currTime.AddMinutes(t);
                    }
                }
            }
            else
            {
                // Hourly includes MaxEndDate itself, but the other frequencies stop before it.
                for (DateTime dt = MinEndDate; dt.CompareTo(MaxEndDate) < (Frequency == FrequencyType.Hourly ? 1 : 0); dt = dt.AddDays(IntervalDate.OLETimestep(dt, Frequency, MinTimestep)))
                {
                    res.Add(dt.ToOADate());
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the date formatted with or without the time.
        /// </summary>
        /// 
        /// <param name="dt">The date to be formatted.</param>
        /// <param name="includeTime">True to include the time, false to return just the date.</param>
        /// 
        /// <returns>Formatted date.</returns>
        private string FormatDate(DateTime dt, bool includeTime)
        {
            if (!includeTime)
            {
                return dt.ToShortDateString();
            }

            return dt.ToShortDateString() + " " + dt.ToShortTimeString();
        }

        /// <summary>
        /// Returns the default subtitle.
        /// </summary>
        /// 
        /// <returns>Default subtitle.</returns>
        private string GetDefaultSubtitle()
        {
            if (!GetPlotCounts())
            {
                return string.Empty;
            }

            // Any frequency ordered at or before Hourly shows times. Start and End, when set,
            // override the computed dates.
            string start = FormatDate(Start == null ? MinEndDate : Start.StartDate, (Frequency <= FrequencyType.Hourly));
            string end = FormatDate(End == null ? MaxEndDate : End.StartDate, (Frequency <= FrequencyType.Hourly));

            return start + " - " + end + ", " + Utils.FrequencyTypeAsLocalisedString(Frequency);
        }
        #endregion private methods
    }
}

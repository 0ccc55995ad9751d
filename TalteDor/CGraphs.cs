/*
 * Keeps an ordered list of graphs for a COM client, along with one current graph, and derives
 * report metadata from them. Add makes the new graph current, and removals fall back to the first
 * remaining graph or to null. The point count comes from the first plot of the first non-empty
 * graph. Together with StartDate and Timestep, that count produces the default subtitle. To reset
 * a populated instance, call Initialise: the private Init resets only the scalar settings and
 * leaves the graphs in place.
 */
namespace TalteDor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CGraphs : IGraphs, IEnumerable
    {
        public double Timestep { get; set; }
        public string RFString { get; set; }
        public string MainTitle { get; set; }
        public CGraph CurrentGraph { get; set; }
        public DateTime StartDate { get; set; }

        public int Count
        {
            get { return _myGraphs.Count; }
        }

        public int PointCount
        {
            get { return GetPointCount(); }
        }

        private string _subtitle;
        public string SubTitle
        {
            get
            {
                // A subtitle that was set explicitly wins. A null or empty one falls back to a
                // date range that is recomputed on every read.
                if (!string.IsNullOrEmpty(_subtitle))
                    return _subtitle;

                return GetDefaultSubtitle();
            }
            set
            {
                _subtitle = value;
            }
        }

        private readonly List<CGraph> _myGraphs = new List<CGraph>();

        [ComVisible(false)]
        public List<CGraph> MyGraphs
        {
            get { return _myGraphs; }
        }

        public bool IncludesTime
        {
            // Only these two exact, case-sensitive RFString values count as including a time of
            // day.
            get { return RFString == "hourly" || RFString == "timestep"; }
        }

        /// <summary>
        /// Create empty
        /// </summary>
        public CGraphs()
        {
            Init("", "", DateTime.MinValue);
        }

        public CGraphs(string mainTitle, string subTitle, DateTime startDate)
        {
            Init(mainTitle, subTitle, startDate);
        }

        public void Initialise(string mainTitle, string subTitle, DateTime startDate)
        {
            Clear();
            Init(mainTitle, subTitle, startDate);
        }

        private void Init(string mainTitle, string subTitle, DateTime startDate)
        {
            Timestep = 0;
            RFString = "";
            MainTitle = mainTitle;
            _subtitle = subTitle;
            StartDate = startDate;
        }

        public IEnumerator GetEnumerator()
        {
            return _myGraphs.GetEnumerator();
        }

        public CGraph Item(int index)
        {
            if (index < 0 || index >= _myGraphs.Count)
                throw new Exception("CGraph Item index is out of bounds '" + index + "'");
            else
                return _myGraphs[index];
        }

        public void Add(string title)
        {
            var graph = new CGraph(title);
            _myGraphs.Add(graph);
            CurrentGraph = graph;
        }

        public bool RemoveCurrent()
        {
            // If CurrentGraph is null or no longer in the list, Remove returns false and the
            // current graph is left as it is.
            var result = _myGraphs.Remove(CurrentGraph);
            if (result)
            {
                CurrentGraph = _myGraphs.Count > 0 ? _myGraphs[0] : null;
            }
            return result;
        }

        public bool Remove(string title)
        {
            // Only the first graph with a matching title is removed, and returning straight after
            // the removal stops the enumeration over the changed list. The current graph resets to
            // the first graph whether or not it was the one removed.
            foreach (var graph in _myGraphs)
            {
                if (graph.Title == title)
                {
                    _myGraphs.Remove(graph);
                    CurrentGraph = _myGraphs.Count > 0 ? _myGraphs[0] : null;
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            _myGraphs.Clear();
            CurrentGraph = null;
        }

        public bool GraphNameAlreadyUsed(string name, bool checkCurrentGraph)
        {
            // With checkCurrentGraph false, every graph titled like the current one is skipped, so
            // keeping the current graph's own name is not reported as a clash. This path reads
            // CurrentGraph.Title.
            return _myGraphs.Where(graph => checkCurrentGraph || graph.Title != CurrentGraph.Title).Any(graph => graph.Title == name);
        }

        public void RenameCurrentGraph(string newName)
        {
            CurrentGraph.Title = newName;
        }

        private string GetDefaultSubtitle()
        {
            // OLE Automation dates count in days, so Timestep is taken in days. For example, 48
            // points at a Timestep of 1/24 put the end date two days after StartDate.
            var endDate = StartDate.ToOADate() + Timestep * GetPointCount();
            return StartDate.ToLongDateString() + " - " + DateTime.FromOADate(endDate).ToLongDateString() + ", " + RFString;
        }

        public int GetPlotCount(bool IncludeEmptyPlots)
        {
            int count = 0;
            foreach (var graph in _myGraphs)
            {
                // A graph with no plots adds nothing, or adds one when IncludeEmptyPlots is set.
                // For example, graphs holding 3, 0 and 2 plots give 5, or 6 with the flag.
                if (graph.Plots.Count > 0)
                    count += graph.Plots.Count;
                else if (IncludeEmptyPlots)
                    count++;
            }
            return count;
        }

        private int GetPointCount()
        {
            int pointCount = 0;
            foreach (var graph in _myGraphs)
            {
                // The first plot found stands for every plot's length. The result is zero when no
                // graph has any plots.
                if (graph.Plots.Count > 0)
                {
                    pointCount = graph.Plots.Item(0).Results.Count;
                    break;
                }
            }
            return pointCount;
        }

        public void RemoveThesePlots(string resultsSetId)
        {
            foreach (var graph in _myGraphs)
            {
                graph.Plots.Remove(resultsSetId);
            }
        }
    }
}

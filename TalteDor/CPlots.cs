/*
 * Holds an ordered list of plots for a COM client, with lookups by index, by results-set id, or by
 * the triple of results-set id, report type and area. Removal by that triple finds the position
 * through GetIndex and then deletes it through RemoveByIndex.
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
    public class CPlots : IPlots, IEnumerable
    {
        public int Count
        {
            get { return _myPlots.Count; }
        }

        private List<CPlot> _myPlots = new List<CPlot>();

        public IEnumerator GetEnumerator()
        {
            return _myPlots.GetEnumerator();
        }

        public CPlot Item(int index)
        {
            if (index < 0 || index >= _myPlots.Count)
                throw new Exception("CPlot Item index is out of bounds '" + index + "'");
            else
                return _myPlots[index];
        }

        public void Add(string resultsSetId, string reportType, string area, string unit, ref Single[] results)
        {
            // The array's values are copied into a new list, so later changes to the caller's
            // array do not reach the plot.
            _myPlots.Add(new CPlot(resultsSetId, reportType, area, unit, new List<float>(results)));
        }

        public void Add(CPlot plot)
        {
            _myPlots.Add(plot);
        }

        public bool RemoveByIndex(int index)
        {
            // Out-of-range indices return false here, whereas Item throws for them.
            if (index < 0 || index >= _myPlots.Count)
                return false;
            else
            {
                _myPlots.RemoveAt(index);
                return true;
            }
        }

        public void Remove(string resultsSetId)
        {
            // Rebuilds the list without any plot of that results set. An unknown id leaves the
            // contents unchanged.
            _myPlots = _myPlots.Where(plot => plot.ResultsSetId != resultsSetId).ToList();
        }

        private int GetIndex(string resultsSetId, string reportType, string area)
        {
            // Counts the plots before the first one that matches all three keys, so the result
            // equals Count when none match. With three plots and a match at the second, it returns
            // 1; with no match, it returns 3.
            return _myPlots.TakeWhile(plot => (plot.ResultsSetId != resultsSetId || plot.Area != area || plot.ReportType != reportType)).Count();
        }

        public bool Remove(CPlot plot)
        {
            return _myPlots.Remove(plot);
        }

        public bool Remove(string resultsSetId, string reportType, string area)
        {
            var index = GetIndex(resultsSetId, reportType, area);
            if (index == _myPlots.Count)
                return false;
            else
                return RemoveByIndex(index);
        }

        public bool Exists(CPlot plot)
        {
            return _myPlots.Exists(element => element == plot);
        }

        public CPlot Find(string resultsSetId, string reportType, string area)
        {
            return _myPlots.FirstOrDefault(plot => plot.ResultsSetId == resultsSetId && plot.Area == area && plot.ReportType == reportType);
        }

        public void Clear()
        {
            _myPlots.Clear();
        }
    }
}

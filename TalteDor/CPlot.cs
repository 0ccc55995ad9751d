/*
 * Holds one series of float results with its identifying strings, unit and a free tag object.
 * Every constructor goes through Initialize, and array inputs, including those given to
 * SetResults, are copied into a new list before being stored.
 */
namespace TalteDor
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Single data series exposed to COM; MaxResult and MinResult are recomputed whenever Results
    /// is assigned.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CPlot : IPlot
    {
        private object _tag;
        private List<float> _results;

        public string ResultsSetId { get; set; }
        public string ReportType { get; set; }
        public string Area { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Publicly settable, so these can differ from Results until Results is next assigned.
        /// </summary>
        public float MaxResult { get; set; }
        public float MinResult { get; set; }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Hidden from COM; COM callers pass an array through SetResults instead.
        /// </summary>
        [ComVisible(false)]
        public List<float> Results
        {
            // Returns the stored list itself, so editing it in place does not update MaxResult or
            // MinResult.
            get { return _results; }
            set
            {
                _results = value;
                GetMaxMin();
            }
        }

        public CPlot()
        {
            // A null list makes GetMaxMin return early, so MaxResult and MinResult keep their
            // default of 0.
            Initialize("", "", "", "", null, null);
        }

        public CPlot(string resultsSetId, string reportType, string area, string unit, List<float> results)
        {
            Initialize(resultsSetId, reportType, area, unit, null, results);
        }

        public CPlot(string resultsSetId, string reportType, string area, string unit, Single[] results)
        {
            // _tag is still null here, so the tag starts out null.
            Initialize(resultsSetId, reportType, area, unit, _tag, new List<float>(results));
        }

        public void SetResults(ref Single[] results)
        {
            Results = new List<float>(results);
        }

        private void Initialize(string resultsSetId, string reportType, string area, string unit, object tag, List<float> results)
        {
            ResultsSetId = resultsSetId;
            ReportType = reportType;
            Area = area;
            Unit = unit;
            Tag = tag;
            // Assigned through the property so the setter runs GetMaxMin.
            Results = results;
        }

        private void GetMaxMin()
        {
            // A null list keeps the previous extremes; an empty list gives MaxResult =
            // float.MinValue and MinResult = float.MaxValue.
            if (_results == null) return;

            // Start from the opposite extremes so the first value replaces both; for [3, -1, 5]
            // the loop ends with max 5 and min -1.
            var maxResult = float.MinValue;
            var minResult = float.MaxValue;

            foreach (var result in _results)
            {
                if (result > maxResult) maxResult = result;
                if (result < minResult) minResult = result;
            }

            MaxResult = maxResult;
            MinResult = minResult;
        }
    }
}

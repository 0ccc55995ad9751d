/*
 * Holds one series of results for plotting, together with its identifying strings, unit, interval,
 * start, end and daylight-saving dates, colour and drawing axis. Every constructor goes through
 * Initialize, and assigning Results recomputes MaxResult and MinResult. Colour and MyAxis are
 * excluded from XML serialization, and the colour is carried as an HTML colour string through
 * ColorHex instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using UtilityClasses;

namespace TalteDor
{
    public class PlotData
    {
        private List<double> _results;

        /// <summary>
        /// Passes null results, so Results stays null and MaxResult and MinResult keep their
        /// default of zero.
        /// </summary>
        public PlotData()
        {
            Initialize("", "", "", "", null, null, Color.Empty);
        }

        /// <summary>
        /// Builds a placeholder series with the unit "Empty", drawn in grey. For example,
        /// pointCount 3 gives three double.MinValue entries, so MaxResult and MinResult both become
        /// double.MinValue.
        /// </summary>
        public PlotData(string reportType, int pointCount)
        {
            var results = new List<double>(pointCount);

            for (int i = 0; i < pointCount; ++i)
            {
                results.Add(double.MinValue);
            }

            Initialize("", reportType, "", "Empty", new IntervalDate(1), results, Color.Gray);
        }

        /// <summary>
        /// Initialize sets the shared fields first; the start, end and daylight-saving bounds are
        /// assigned afterwards.
        /// </summary>
        public PlotData(string resultsSetId, string reportType, string area, string unit, IntervalDate interval, DateTime start, IntervalDate end, IntervalDate dstStart, IntervalDate dstEnd, List<double> results, Color colour)
        {
            Initialize(resultsSetId, reportType, area, unit, interval, results, colour);

            Start = start;
            End = end;
            DstStart = dstStart;
            DstEnd = dstEnd;
        }

        #region Properties

        public List<double> Results
        {
            get { return _results; }
            // Each assignment rescans the whole list, but changing the list in place afterwards
            // does not update the bounds. Assigning null makes the rescan throw
            // NullReferenceException.
            set
            {
                _results = value;

                GetMaxMin();
            }
        }

        public object Tag { get; set; }
        public string ResultsSetId { get; set; }
        public string ReportType { get; set; }
        public string Area { get; set; }
        public string Unit { get; set; }
        public double MaxResult { get; set; }
        public double MinResult { get; set; }
        public IntervalDate Interval { get; set; }

        public DateTime Start { get; set; }
        public IntervalDate End { get; set; }
        public IntervalDate DstStart { get; set; }
        public IntervalDate DstEnd { get; set; }

        [XmlIgnore]
        public Axis MyAxis { get; set; } // The axis the plot is currently drawn on
        public int PESubsetIndex { get; set; } // The data set in PE that this line draws from
        [XmlIgnore]
        public Color Colour { get; set; }

        /// <summary>
        /// ToHtml writes named colours as their names, such as "Red", and writes other colours as
        /// #RRGGBB hex; FromHtml parses either form back.
        /// </summary>
        public string ColorHex
        {
            get { return ColorTranslator.ToHtml(Colour); }
            set { Colour = ColorTranslator.FromHtml(value); }
        }

        #endregion

        /// <summary>
        /// Matches only on report type and area; ResultsSetId and Unit are ignored, and
        /// object.Equals is not overridden.
        /// </summary>
        public bool Equals(string reportType, string area)
        {
            return ReportType == reportType && Area == area;
        }

        #region Utility Functions
        private void Initialize(string resultsSetId, string reportType, string area, string unit, IntervalDate interval, List<double> results, Color colour)
        {
            ResultsSetId = resultsSetId;
            ReportType = reportType;
            Area = area;
            Unit = unit;
            Interval = interval;

            // A null list is skipped, so the Results setter never scans it.
            if (results != null)
            {
                Results = results;
            }

            // Working on the basis that if we've passed an empty colour as the colour parameter...
            // ... we don't actually want to set the colour and would prefer to set it manually after construction
            // ... or set it elsewhere with a dedicated color palette.
            if (colour != Color.Empty)
            {
                Colour = colour;
            }
        }

        private void GetMaxMin()
        {
            // Starting from the opposite extremes lets the first value replace both bounds; for 4,
            // 9, 2 the max ends at 9 and the min at 2.
            double max = double.MinValue;
            double min = double.MaxValue;

            foreach (double d in _results)
            {
                if (d > max)
                {
                    max = d;
                }

                if (d < min)
                {
                    min = d;
                }
            }

            // An empty list leaves MaxResult at double.MinValue and MinResult at double.MaxValue.
            MaxResult = max;
            MinResult = min;
        }
        #endregion
    }
}

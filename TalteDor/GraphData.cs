/*
 * Holds the plots of one graph together with a selected plot and the axes the plots are drawn on.
 * The selection is stored as an index into Plots. Every change made through SelectedPlotByIndex
 * raises a changing event and a changed event, each carrying the selected plot's PESubsetIndex, or
 * -1 when no plot is selected. Adding or removing plots rebuilds the axes through SetPlotsPerAxis,
 * so each axis holds the plots of one unit and each plot links back to its axis.
 */
namespace TalteDor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using UtilityClasses;

    public class GraphData
    {
        private static readonly Dictionary<string, int> UnitDecimalPlaces = new Dictionary<string, int>
        {
            {"C", 2}, 
            {"W", 1}, 
            {"J", 0}, 
            {"%", 2},
            {"ach", 2},
            {"deg", 2} , 
            {"Pa", 1} , 
            {"kg/s", 6},
            {"m3/s", 6} , 
            {"W/m2", 2},
            {"Rest", 6}
        };

        public static string GetUnitFormat(string unit)
        {
            // Units missing from the table use the "Rest" entry. For example, "W" gives "0.0",
            // "kg/s" gives "0.000000", and an unlisted unit gets the six-place format.
            var decimalPlaces = UnitDecimalPlaces.ContainsKey(unit) ? UnitDecimalPlaces[unit] : UnitDecimalPlaces["Rest"];
            return "0." + "0000000000".Substring(0, decimalPlaces);
        }

        #region Events & Event args

        public class PlotChangeEventArgs : EventArgs
        {
            public int PlotPeIndex { get; set; }
        }

        public delegate void SelectedPlotChangingEvent(object sender, PlotChangeEventArgs args);

        public event SelectedPlotChangingEvent SelectedPlotChanging;

        public delegate void SelectedPlotChangedEvent(object sender, PlotChangeEventArgs args);

        public event SelectedPlotChangedEvent SelectedPlotChanged;

        #endregion

        #region Properties

        [XmlIgnore]
        public PlotData SelectedPlot
        {
            get
            {
                // Returns null for any negative index or an empty list. Any other index is used on
                // Plots directly.
                if (SelectedPlotByIndex <= -1 || Plots.Count <= 0) return null;
                return Plots[SelectedPlotByIndex];
            }
        }

        public int SelectedPlotXIndex { get; set; }

        private int _selectedPlotByIndex;

        public int SelectedPlotByIndex
        {
            get { return _selectedPlotByIndex; }

            set 
            {
                // The changing event reports the selection before the new index is stored, and the
                // changed event reports it afterwards, so handlers see the old value and then the
                // new one.
                if (SelectedPlotChanging != null)
                    SelectedPlotChanging(this, new PlotChangeEventArgs {PlotPeIndex = (SelectedPlot == null ? -1 : SelectedPlot.PESubsetIndex)});
                _selectedPlotByIndex = value;
                if (SelectedPlotChanged != null)
                    SelectedPlotChanged(this, new PlotChangeEventArgs { PlotPeIndex = (SelectedPlot == null ? -1 : SelectedPlot.PESubsetIndex) });
            }
        }

        public string Title { get; set; }

        private List<PlotData> _plots = new List<PlotData>();

        public List<PlotData> Plots
        {
            get { return _plots; }
            set { _plots = value; }
        }

        private List<Axis> _axes = new List<Axis>();

        public List<Axis> Axes
        {
            get { return _axes; }
            set { _axes = value; }
        }

        #endregion

        public PlotData FindPlot(string resultsSetId, string reportType, string area, string units, string sourceUnits)
        {
            // Stored plot areas carry the source unit in brackets, so the displayed unit is
            // swapped back before matching. With units "kW" and sourceUnits "W", "Zone [kW]" is
            // looked up as "Zone [W]".
            var areaUnconverted = area.Replace("[" + units + "]", "[" + sourceUnits + "]");
            return _plots.Find(p => p.ResultsSetId == resultsSetId && p.ReportType == reportType && p.Area == areaUnconverted);
        }

        public bool FindPlotAndSetAsSelected(string resultsSetId, string reportType, string area)
        {
            try
            {
                // A missing plot gives index -1, which clears the selection and returns false. An
                // exception raised while setting the selection, including one from an event
                // handler, also returns false.
                var index = _plots.FindIndex(p => p.ResultsSetId == resultsSetId && p.ReportType == reportType && p.Area == area);
                SelectedPlotByIndex = index;
                return SelectedPlotByIndex > -1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool FindPlotAndSetAsSelected(PlotData plot)
        {
            try
            {
                var index = _plots.FindIndex(p => p == plot);
                SelectedPlotByIndex = index;
                // FindIndex returns -1 when the plot is absent, which also clears the selection.
                return SelectedPlotByIndex > -1;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SetPlotByPEIndex(int index)
        {
            for (var i = 0; i < Plots.Count; i++)
            {
                // Selects the first plot with this PESubsetIndex, and leaves the selection
                // unchanged when there is none.
                if (Plots[i].PESubsetIndex == index)
                {
                    SelectedPlotByIndex = i;
                    return true;
                }
            }
            return false;
        }

        private readonly ColourPicker _myColours = new ColourPicker();

        public PlotData AddPlot(string id, string reportType, string area, string units, IntervalDate date, DateTime start, IntervalDate end, IntervalDate dstStart, IntervalDate dstEnd, List<double> results)
        {
            // The colour picker is given the colours of all existing plots when it chooses the new
            // plot's colour.
            var newPlot = new PlotData(id, reportType, area, units, date, start, end, dstStart, dstEnd, results, _myColours.GetNextColour(_plots.Select(p => p.Colour).ToList()));

            _plots.Add(newPlot);
            SetPlotsPerAxis();

            return newPlot;
        }

        public void RemovePlots(string resultsSetId)
        {
            var newList = _plots.Where(plot => plot.ResultsSetId != resultsSetId).ToList();
            // A removed selection is cleared before the list is swapped; a kept one is then moved
            // to its index in the new list.
            var selected = SelectedPlot;
            if (!newList.Contains(selected)) SelectedPlotByIndex = -1;

            _plots = newList;
            // Assigned to the field, so no events fire again. With plots A, B and C and C
            // selected, removing B moves the index from 2 to 1, while a removed selection ends at
            // -1.
            _selectedPlotByIndex = _plots.IndexOf(selected);
            SetPlotsPerAxis();
        }

        public bool RemovePlot(PlotData plot)
        {
            if(!_plots.Exists(item => item.Equals(plot)))
                return false;
            // As in RemovePlots: a removed selection is cleared, a kept one follows its plot.
            var selected = SelectedPlot;
            if (plot.Equals(selected)) SelectedPlotByIndex = -1;
            _plots.Remove(plot);
            // This also bypasses the events, since a cleared selection has already raised them
            // above.
            _selectedPlotByIndex = _plots.IndexOf(selected);
            SetPlotsPerAxis();

            return true;
        }

        public void SetPlotsPerAxis()
        {
            var dict = new Dictionary<string, List<PlotData>>();
            foreach (var plot in _plots)
            {
                if (!dict.ContainsKey(plot.Unit))
                    dict.Add(plot.Unit, new List<PlotData>());
                dict[plot.Unit].Add(plot);
            }
            
            var newAxes = new List<Axis>();
            var index = -1;
            // Axes alternate sides in dictionary enumeration order: the first, third and so on go
            // on the left, and the others on the right.
            foreach (var pair in dict)
            {
                index++;
                Axis oldAxis = null;
                try
                {
                    // An existing axis with the same units passes on its range and its
                    // default-range choice. A unit new to the graph starts at 0 to 0 with the
                    // default range.
                    oldAxis = _axes.Find(a => a.Units == pair.Key); 
                }
                catch (Exception)
                {
                }
                newAxes.Add(new Axis
                                {
                                    Plots = pair.Value, 
                                    IsLeftAxis = (index % 2 == 0), 
                                    Units = pair.Key,
                                    RangeMin = (oldAxis == null ? 0 : oldAxis.RangeMin),
                                    RangeMax = (oldAxis == null ? 0 : oldAxis.RangeMax),
                                    UseDefaultRange = (oldAxis == null || oldAxis.UseDefaultRange)
                                }
                    );
            }
            // Axes for units that no longer appear are dropped here, and each plot is pointed back
            // at the axis that now holds it.
            _axes = newAxes;
            foreach (var axis in _axes)
            {
                foreach (var plot in axis.Plots)
                    plot.MyAxis = axis;
            }
        }


    }
}

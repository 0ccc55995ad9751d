/*
 * Holds a titled graph and its plot collection, and groups the plots by their Unit so that each
 * distinct unit can be drawn on its own axis. AxisCount is simply the number of those groups.
 */
namespace TalteDor
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CGraph : IGraph
    {
        public string Title { get; set; }
        public CPlots Plots { get; set; }

        public int AxisCount
        {
            get { return GetPlotsPerAxis().Count; }
        }

        /// <summary>
        /// Create empty graph
        /// </summary>
        public CGraph()
        {
            Title = "";
            Plots = new CPlots();
        }

        public CGraph(string title)
        {
            Title = title;
            Plots = new CPlots();
        }

        /// <summary>
        /// Builds a fresh grouping on every call, keyed by Unit, and keeps plots in collection
        /// order within each group. An empty graph yields an empty dictionary.
        /// </summary>
        public Dictionary<string, List<CPlot>> GetPlotsPerAxis()
        {
            var dict = new Dictionary<string, List<CPlot>>();
            foreach (CPlot plot in Plots)
            {
                if (!dict.ContainsKey(plot.Unit))
                    dict.Add(plot.Unit, new List<CPlot>());
                dict[plot.Unit].Add(plot);
            }
            return dict;
        }
    }
}

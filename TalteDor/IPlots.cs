/*
 * COM-visible contract for a collection of plots. Plots are added from identifying strings and a
 * float array, and removed by position or by the results set, report type and area.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace TalteDor
{
    [ComVisible(true)]
    public interface IPlots : IEnumerable
    {
        new IEnumerator GetEnumerator();

        int Count { get; }

        CPlot Item(int index);
        void Add(string resultsSetId, string reportType, string area, string unit, ref float[] results);
        bool RemoveByIndex(int index);
        bool Remove(string resultsSetId, string reportType, string area);
        void Clear();
    }
}

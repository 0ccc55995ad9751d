/*
 * COM-visible contract for one plotted series, with its identifying strings, unit and result
 * bounds, whose float values are passed by reference.
 */
using System.Runtime.InteropServices;

namespace TalteDor
{
    [ComVisible(true)]
    public interface IPlot
    {
        string ResultsSetId { get; set; }
        string ReportType { get; set; }
        string Area { get; set; }
        string Unit { get; set; }
        float MaxResult { get; set; }
        float MinResult { get; set; }

        void SetResults(ref float[] results);
    }
}

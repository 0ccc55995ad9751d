/*
 * COM-visible contract for the control: graph mode, access to its graph set, display, renaming,
 * adding graphs and CSV export.
 */
using System.Runtime.InteropServices;

namespace TalteDor
{
    [ComVisible(true)]
    public interface ITalteDorControl
    {
        bool GraphMode { get; set; }
        void GetGraphs(out CGraphSet graphs);
        void Display();
        string SaveSelectedResultsToCSV();
        void RenameCurrentGraph();
        bool AddNewGraph(bool promptForGraphName);
    }
}

/*
 * COM-visible contract for a single graph: its title and its plots.
 */
using System.Runtime.InteropServices;

namespace TalteDor
{
    [ComVisible(true)]
    public interface IGraph
    {
        string Title { get; set; }
        CPlots Plots { get; set; }

    }
}

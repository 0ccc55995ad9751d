/*
 * Numbers data point intervals, visible to COM.
 */
using System.Runtime.InteropServices;

namespace UtilityClasses
{
    /// <summary>
    /// Supported data point intervals.
    /// </summary>
    [ComVisible(true)]
    public enum FrequencyType
    {
        NonNumericData = -2,
        infoData = -1,
        /// <summary>
        /// Only TimeStep through RunPeriod get power/energy scaling and their own localised label.
        /// </summary>
        TimeStep = 0,
        Hourly = 1,
        Daily = 2,
        Monthly = 3,
        RunPeriod = 4,
        none = 5
    }
}

using System;

namespace TalteDor
{
    /// <summary>
    /// Event args for a data point clicked event.
    /// </summary>
    public class DataPointClickedEventArgs : EventArgs
    {
        #region properties
        /// <summary>
        /// Gets or sets the plot.
        /// </summary>
        public PlotData Plot { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// 
        /// <value>
        /// The index.
        /// </value>
        public int Index { get; set; }
        #endregion properties
    }
}

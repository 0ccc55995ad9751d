using System;

namespace TalteDor
{
  using UtilityClasses;

  /// <summary>
  /// Class SelectedPlotChangedEventArgs.
  /// Implements the <see cref="EventArgs" />
  /// </summary>
  /// <seealso cref="EventArgs" />
  public class SelectedPlotChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Gets or sets the index of the plot.
    /// </summary>
    /// <value>The index of the plot.</value>
    public int PlotIndex { get; set; }
  }
}

using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace TalteDor
{
    /// <summary>
    /// An axis on a chart.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Initializes a new instance of the Axis class.
        /// </summary>
        public Axis()
        {
            // A new axis starts on the default range, so RangeMin and RangeMax are ignored until
            // UseDefaultRange is cleared.
            UseDefaultRange = true;
            // Colour is excluded from XML, so every axis, including one just loaded, starts grey
            // until it is highlighted.
            SetDefaultColour();
        }

        /// <summary>
        /// Gets or sets the plots.
        /// </summary>
        [XmlIgnore]
        public List<PlotData> Plots { get; set; }

        /// <summary>
        /// Gets or sets the colour.
        /// </summary>
        [XmlIgnore]
        public Color Colour { get; set; }

        /// <summary>
        /// Gets or sets the index of the Pro-Essentials axis.
        /// </summary>
        /// <remarks>
        /// This is zero-based, and the left axis is the last one.
        /// </remarks>
        [XmlIgnore]
        public int PEAxisIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is the left axis.
        /// </summary>
        [XmlIgnore]
        public bool IsLeftAxis { get; set; }

        /// <summary>
        /// Gets or sets the units.
        /// </summary>
        public string Units { get; set; }

        /// <summary>
        /// Gets or sets the minimum value for the range.
        /// </summary>
        public double RangeMin { get; set; }

        /// <summary>
        /// Gets or sets the maximum value for the range.
        /// </summary>
        public double RangeMax { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the default range values should be used.
        /// </summary>
        public bool UseDefaultRange { get; set; }

        /// <summary>
        /// Sets the default colour.
        /// </summary>
        public void SetDefaultColour()
        {
            Colour = Color.Gray;
        }

        /// <summary>
        /// Sets the highlight colour.
        /// </summary>
        public void SetHighlightColour()
        {
            // Black marks the highlighted axis against the grey default; SetDefaultColour restores
            // it.
            Colour = Color.Black;
        }
    }
}

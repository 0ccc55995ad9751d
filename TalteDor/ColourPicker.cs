using System.Collections.Generic;
using System.Drawing;

namespace TalteDor
{
    /// <summary>
    /// Picks plot colours from a fixed palette of distinct colours.
    /// </summary>
    public class ColourPicker
    {
        private static readonly Color[] Palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal,
            Color.Brown, Color.Magenta, Color.Olive, Color.Navy, Color.DeepPink, Color.DarkCyan
        };

        /// <summary>
        /// The first palette colour not in <paramref name="used"/>; when every colour is used the
        /// palette starts again.
        /// </summary>
        public Color GetNextColour(List<Color> used)
        {
            foreach (var colour in Palette)
            {
                if (!used.Contains(colour))
                    return colour;
            }
            return Palette[used.Count % Palette.Length];
        }
    }
}

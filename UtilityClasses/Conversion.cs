/*
 * Holds a unit conversion: source and target unit names, a multiplier, and two bias values that
 * default to zero; no code in this class applies them.
 */
using System;

namespace UtilityClasses
{
    public class Conversion
    {
        public Conversion(String fromUnits, String toUnits, Double multiplier, Double postBias=0, Double preBias=0)
        {
            FromUnits = fromUnits;
            ToUnits = toUnits;
            Multiplier = multiplier;
            PostBias = postBias;
            PreBias = preBias;
        }

        public String FromUnits { get; set; }
        public String ToUnits { get; set; }
        public Double Multiplier { get; set; }
        public Double PostBias { get; set; }
        public Double PreBias { get; set; }
    }
}

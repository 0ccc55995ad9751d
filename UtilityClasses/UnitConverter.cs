using System;
using System.Collections.Generic;
using System.Linq;

namespace UtilityClasses
{
    /// <summary>
    /// Converts values between units using the fixed linear table below, and between power and
    /// energy over a reporting interval. Unit names match case-insensitively in the table lookups
    /// but case-sensitively everywhere else.
    /// </summary>
    public class UnitConverter
    {
        /// <summary>
        /// The units IsSiUnit accepts, matched exactly; "Wh" and "kWh" are not among them.
        /// </summary>
        private readonly string[] _siUnits= new[] { "kJ", "MJ", "GJ", "J", "kW", "MW", "GW", "W"};
        /// <summary>
        /// Order matters because StripPrefix takes the first entry found in the input. "Btu/h" must
        /// precede "Btu", and "Wh" must precede "W"; with "W" first, "kWh" would leave "kh" as the
        /// prefix and come back unchanged.
        /// </summary>
        private readonly string[] _scalableUnits = { "Btu/h", "Wh", "Btu", "J", "W"};
        /// <summary>
        /// GetScaleFactor checks these before the power units, so a target such as "Wh" is tried as
        /// energy first even though it also contains "W".
        /// </summary>
        private readonly string[] _scalableEnergyUnits = new[] { "Btu", "J", "Wh"};
        private readonly string[] _scalablePowerUnits = new[] { "W", "Btu/h"};
        /// <summary>
        /// Factor that takes a value in the base unit to the prefixed unit: 5000 J × 0.001 = 5 kJ.
        /// The empty key makes an unprefixed unit scale by 1.
        /// </summary>
        private readonly Dictionary<string, double> _scales = new Dictionary<string, double> {{"", 1}, {"k", 0.001}, { "M", 1E-06}, { "G", 1E-09}};

        /// <summary>
        /// Rows are searched in order with FirstOrDefault. When Convert gets no target, the first
        /// row for a unit is its default, so "W" goes to "Btu/h", "J" to "Wh" and "m3/s" to
        /// "ft3/min". The identity rows such as "W"→"W" sit after those, so they are reached only
        /// when asked for by name. Adding an earlier row for an existing source unit changes that
        /// default.
        /// </summary>
        private readonly IList<Conversion> _conversions = new List<Conversion>
            {
                new Conversion("$/(m3/s)", "$/(ft3/min)", 0.000472000059660808, 0, 0),
                new Conversion("$/(W/K)", "$/(Btu/h-F)", 0.52667614683731, 0, 0),
                new Conversion("$/kW", "$/(kBtuh/h)", 0.293083235638921, 0, 0),
                new Conversion("$/m2", "$/ft2", 0.0928939733269818, 0, 0),
                new Conversion("$/m3", "$/ft3", 0.0283127014102352, 0, 0),
                new Conversion("(kg/s)/W", "(lbm/sec)/(Btu/hr)", 0.646078115385742, 0, 0),
                new Conversion("1/K", "1/F", 0.555555555555556, 0, 0),
                new Conversion("1/m", "1/ft", 0.3048, 0, 0),
                new Conversion("A/K", "A/F", 0.555555555555556, 0, 0),
                new Conversion("C", "F", 1.8, 32, 0),
                new Conversion("cm", "in", 0.3937, 0, 0),
                new Conversion("cm2", "inch2", 0.15500031000062, 0, 0),
                new Conversion("deltaC", "deltaF", 1.8, 0, 0),
                new Conversion("deltaC/hr", "deltaF/hr", 1.8, 0, 0),
                new Conversion("deltaJ/kg", "deltaBtu/lb", 0.0004299, 0, 0),
                new Conversion("g/GJ", "lb/MWh", 0.00793664091373665, 0, 0),
                new Conversion("g/kg", "grains/lb", 7, 0, 0),
                new Conversion("g/MJ", "lb/MWh", 7.93664091373665, 0, 0),
                new Conversion("g/mol", "lb/mol", 0.0022046, 0, 0),
                new Conversion("g/m-s", "lb/ft-s", 0.000671968949659, 0, 0),
                new Conversion("g/m-s-K", "lb/ft-s-F", 0.000373574867724868, 0, 0),
                new Conversion("GJ", "ton-hrs", 78.9889415481832, 0, 0),
                new Conversion("J", "Wh", 0.000277777777777778, 0, 0),
                new Conversion("J/K", "Btu/F", 0.000526565, 0, 0),
                new Conversion("J/kg", "Btu/lb", 0.00042986, 0, 0),
                new Conversion("J/kg-K", "Btu/lb-F", 0.000239005736137667, 0, 0),
                new Conversion("J/kg-K2", "Btu/lb-F2", 0.000132889924714692, 0, 0),
                new Conversion("J/kg-K3", "Btu/lb-F3", 7.38277359526066E-05, 0, 0),
                new Conversion("J/m2-K", "Btu/ft2-F", 4.89224766847393E-05, 0, 0),
                new Conversion("J/m3", "Btu/ft3", 2.68096514745308E-05, 0, 0),
                new Conversion("J/m3-K", "Btu/ft3-F", 1.49237004739337E-05, 0, 0),
                new Conversion("K", "R", 1.8, 0, 0),
                new Conversion("K/m", "F/ft", 0.54861322767449, 0, 0),
                new Conversion("kg", "lb", 2.2046, 0, 0),
                new Conversion("kg/J", "lb/Btu", 2325.83774250441, 0, 0),
                new Conversion("kg/kg-K", "lb/lb-F", 0.555555555555556, 0, 0),
                new Conversion("kg/m", "lb/ft", 0.67196893069637, 0, 0),
                new Conversion("kg/m2", "lb/ft2", 0.204794053596664, 0, 0),
                new Conversion("kg/m3", "lb/ft3", 0.062428, 0, 0),
                new Conversion("kg/m-s", "lb/ft-s", 0.67196893069637, 0, 0),
                new Conversion("kg/m-s-K", "lb/ft-s-F", 0.373316072609094, 0, 0),
                new Conversion("kg/m-s-K2", "lb/ft-s-F2", 0.207397818116164, 0, 0),
                new Conversion("kg/Pa-s-m2", "lb/psi-s-ft2", 1412.00523459398, 0, 0),
                new Conversion("kg/s", "lb/s", 2.20462247603796, 0, 0),
                new Conversion("kg/s2", "lb/s2", 2.2046, 0, 0),
                new Conversion("kg/s-m", "lb/s-ft", 0.67196893069637, 0, 0),
                new Conversion("kJ/kg", "Btu/lb", 0.429925, 0, 0),
                new Conversion("kPa", "psi", 0.145038, 0, 0),
                new Conversion("L/day", "pint/day", 2.11337629827348, 0, 0),
                new Conversion("L/GJ", "gal/kWh", 0.000951022349025202, 0, 0),
                new Conversion("L/kWh", "pint/kWh", 2.11337629827348, 0, 0),
                new Conversion("L/MJ", "gal/kWh", 0.951022349025202, 0, 0),
                new Conversion("lux", "foot-candles", 0.092902267, 0, 0),
                new Conversion("m", "ft", 3.28083989501312, 0, 0),
                new Conversion("m/hr", "ft/hr", 3.28083989501312, 0, 0),
                new Conversion("m/s", "ft/min", 196.850393700787, 0, 0),
                new Conversion("m/s", "miles/hr", 2.2369362920544, 0, 0),
                new Conversion("m/yr", "inch/yr", 39.3700787401575, 0, 0),
                new Conversion("m2", "ft2", 10.7639104167097, 0, 0),
                new Conversion("m2/m", "ft2/ft", 3.28083989501312, 0, 0),
                new Conversion("m2/person", "ft2/person", 10.764961, 0, 0),
                new Conversion("m2/s", "ft2/s", 10.7639104167097, 0, 0),
                new Conversion("m2-K/W", "ft2-F-hr/Btu", 5.678263, 0, 0),
                new Conversion("m3", "ft3", 35.3146667214886, 0, 0),
                new Conversion("m3", "gal", 264.172037284185, 0, 0),
                new Conversion("m3/GJ", "ft3/MWh", 127.13292, 0, 0),
                new Conversion("m3/hr", "ft3/hr", 35.3146667214886, 0, 0),
                new Conversion("m3/hr-m2", "ft3/hr-ft2", 3.28083989501312, 0, 0),
                new Conversion("m3/hr-person", "ft3/hr-person", 35.3146667214886, 0, 0),
                new Conversion("m3/kg", "ft3/lb", 16.018, 0, 0),
                new Conversion("m3/m2", "ft3/ft2", 3.28083989501312, 0, 0),
                new Conversion("m3/MJ", "ft3/kWh", 127.13292, 0, 0),
                new Conversion("m3/person", "ft3/person", 35.3146667214886, 0, 0),
                new Conversion("m3/s", "ft3/min", 2118.88000328931, 0, 0),
                new Conversion("m3/s-m", "ft3/min-ft", 645.89, 0, 0),
                new Conversion("m3/s-m2", "ft3/min-ft2", 196.85, 0, 0),
                new Conversion("m3/s-person", "ft3/min-person", 2118.6438, 0, 0),
                new Conversion("m3/s-W", "(ft3/min)/(Btu/h)", 621.099127332943, 0, 0),
                new Conversion("N-m", "lbf-in", 8.85074900525547, 0, 0),
                new Conversion("N-s/m2", "lbf-s/ft2", 0.0208857913669065, 0, 0),
                new Conversion("Pa", "psi", 0.000145037743897283, 0, 0),
                new Conversion("percent/K", "percent/F", 0.555555555555556, 0, 0),
                new Conversion("person/m2", "person/ft2", 0.0928939733269818, 0, 0),
                new Conversion("s/m", "s/ft", 0.3048, 0, 0),
                new Conversion("V/K", "V/F", 0.555555555555556, 0, 0),
                new Conversion("W", "Btu/h", 3.4121412858518, 0, 0),
                new Conversion("W/(m3/s)", "W/(ft3/min)", 0.0004719475, 0, 0),
                new Conversion("W/K", "Btu/h-F", 1.89563404769544, 0, 0),
                new Conversion("W/m", "Btu/h-ft", 1.04072, 0, 0),
                new Conversion("W/m2", "Btu/h-ft2", 0.316957210776545, 0, 0),
                new Conversion("W/m2", "W/ft2", 0.09290304, 0, 0),
                new Conversion("W/m2-K", "Btu/h-ft2-F", 0.176110194261872, 0, 0),
                new Conversion("W/m2-K2", "Btu/h-ft2-F2", 0.097826, 0, 0),
                new Conversion("W/m-K", "Btu-in/h-ft2-F", 6.93481276005548, 0, 0),
                new Conversion("W/m-K2", "Btu/h-F2-ft", 0.321418310071648, 0, 0),
                new Conversion("W/m-K3", "Btu/h-F3-ft", 0.178565727817582, 0, 0),
                new Conversion("W/person", "Btu/h-person", 3.4121412858518, 0, 0),
                new Conversion("kPa", "inHg", 0.29523, 0, 0),
                new Conversion("m", "in", 39.3700787401575, 0, 0),
                new Conversion("m3/s", "gal/min", 15850.3222370511, 0, 0),
                new Conversion("Pa", "ftH2O", 0.00033455, 0, 0),
                new Conversion("Pa", "inH2O", 0.00401463, 0, 0),
                new Conversion("Pa", "inHg", 0.00029613, 0, 0),
                new Conversion("Pa", "Pa", 1, 0, 0),
                new Conversion("W", "W", 1, 0, 0),
                new Conversion("W/m2", "W/m2", 1, 0, 0),
                new Conversion("W/m-K", "Btu/h-ft-F", 0.577796066000163, 0, 0),
                new Conversion("W/person", "W/person", 1, 0, 0),
                new Conversion("J", "J", 1, 0, 0),
                new Conversion("J", "Btu", 0.00094781712, 0, 0)
            };

        /// <summary>
        /// Convert units.
        /// </summary>
        /// <param name="fromUnits">The units to convert from.</param>
        /// <param name="toUnits">The units to convert to.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The value in the new units. Returns double.NaN if a conversion cannot be found.</returns>
        public double Convert(string fromUnits, string toUnits, double value)
        {
            string newUnits;
            return Convert(fromUnits, toUnits, value, out newUnits);
        }

        /// <summary>
        /// Convert units.
        /// </summary>
        /// <param name="fromUnits">The units to convert from.</param>
        /// <param name="toUnits">The units to convert to.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="newUnits">Returned as the new units.</param>
        /// <returns>The value in the new units. Returns double.NaN if a conversion cannot be found.</returns>
        public double Convert(string fromUnits, string toUnits, double value, out string newUnits)
        {
            // newUnits stays the source label unless a row is found, so both the pass-through and
            // the no-match paths report the units unchanged.
            newUnits = fromUnits;
            // Infinities and the extreme finite values pass through unscaled; multiplying MaxValue
            // by 3.41 would overflow to infinity. NaN is not caught here and comes back as NaN.
            if (value.Equals(double.NegativeInfinity)
                || value.Equals(double.PositiveInfinity)
                || value.Equals(double.MinValue)
                || value.Equals(double.MaxValue))
            {
                return value; //Just return the value.
            }

            // A null toUnits selects the first row for fromUnits, so table order sets the default
            // target. A null fromUnits matches no row and yields NaN.
            var conversion = toUnits==null
                        ? _conversions.FirstOrDefault(c => c.FromUnits.Equals(fromUnits, StringComparison.InvariantCultureIgnoreCase))
                        : _conversions.FirstOrDefault(c => c.FromUnits.Equals(fromUnits, StringComparison.InvariantCultureIgnoreCase) 
                                                            && c.ToUnits.Equals(toUnits, StringComparison.InvariantCultureIgnoreCase));
            if (conversion != null)
            {
                newUnits = conversion.ToUnits;
                // Linear map with optional offsets. For example, a Multiplier of 1.8 with PostBias
                // 32 turns 100 into 212; with both biases zero it is a plain scale.
                return ((value + conversion.PreBias)*conversion.Multiplier + conversion.PostBias);
            }
            // Callers test the result with double.NaN.Equals, because NaN == NaN is always false.
            return double.NaN;
        }

        /// <summary>
        ///  Converts from the toUnits to the fromUnits.
        /// </summary>
        /// <param name="fromUnits">The units to convert from.</param>
        /// <param name="toUnits">The units to convert to.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>The value in the new units. Returns double.NaN if a conversion cannot be found.</returns>
        public double ConvertBack(string fromUnits, string toUnits, double value)
        {
            // Same pass-through of infinities and extreme values as Convert.
            if (value.Equals(double.NegativeInfinity)
                || value.Equals(double.PositiveInfinity)
                || value.Equals(double.MinValue)
                || value.Equals(double.MaxValue))
            {
                return value; //Just return the value.
            }

            // Looks up the forward row with the arguments swapped: ConvertBack("F", "C", 212) uses
            // the "C"→"F" row.
            var conversion = _conversions.FirstOrDefault(c => c.FromUnits.Equals(toUnits, StringComparison.InvariantCultureIgnoreCase)
                                                    && c.ToUnits.Equals(fromUnits, StringComparison.InvariantCultureIgnoreCase));
            if (conversion != null)
            { 
                // Undoes Convert's steps in reverse order: (212 − 32) / 1.8 − 0 = 100.
                return (value - conversion.PostBias) / conversion.Multiplier - conversion.PreBias;
            }
            return double.NaN;
        }

        /// <summary>
        /// Get the value with which to scale to different SI units, MJ->GJ for example.
        /// E.g. energyUnits=J, powerUnits=W, targetUnits=kWh, scaledUnits will
        /// equal kJ, kW, kWh.
        /// </summary>
        /// <param name="energyUnits">Base energy units.</param>
        /// <param name="powerUnits">Base power units</param>
        /// <param name="targetUnits">Target units</param>
        /// <param name="scaledUnits">Returned as the scaled target units.</param>
        /// <returns>The scale factor.</returns>
        public double GetScaleFactor(string energyUnits, string powerUnits, string targetUnits, out string scaledUnits)
        {
            scaledUnits = targetUnits;
            double value = 1;

            foreach (var vl in _scalableEnergyUnits)
            {
                if (targetUnits.Contains(vl))
                {
                    var unitsWithoutPrefix = energyUnits.Replace(vl, "");
                    // A leftover that is not a known prefix is skipped and the search goes on.
                    // With energyUnits "kJ" and target "Wh", "kJ" is skipped, and powerUnits "kW"
                    // then gives "kWh" with 0.001.
                    if (_scales.Keys.Contains(unitsWithoutPrefix))
                    {
                        value = _scales[unitsWithoutPrefix];
                        scaledUnits = targetUnits.Replace(vl, energyUnits);
                        return value;
                    }
                }
            }

            foreach (var vl in _scalablePowerUnits)
            {
                if (targetUnits.Contains(vl))
                {
                    var unitsWithoutPrefix = powerUnits.Replace(vl, "");
                    if (_scales.Keys.Contains(unitsWithoutPrefix))
                    {
                        value = _scales[unitsWithoutPrefix];
                        scaledUnits = targetUnits.Replace(vl, powerUnits);
                        return value;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Determine if we need to convert numbers from W to something else.
        /// </summary>
        /// <param name="siUnits">Flag to indicate use SI units.</param>
        /// <param name="asPower">Want units as power flag.</param>
        /// <param name="powerUnits">The target power SI units.</param>
        /// <param name="units">The input units.</param>
        /// <param name="newUnits">Returned as the new units.</param>
        /// <returns>True if conversion needed, false otherwise.</returns>
        public bool NeedToConvertPower(bool siUnits, bool asPower, string powerUnits, string units, out string newUnits)
        {
            bool canConvert = false;
            newUnits = units;
            if (units.Equals("W"))
            {
                var outUnits = StripPrefix(powerUnits);
                // && short-circuits, so when asPower is false Convert is never called and newUnits
                // stays units.
                canConvert = asPower && !double.NaN.Equals(Convert(units, outUnits, 1, out newUnits)); 
            }         
            return canConvert;
        }

        /// <summary>
        /// Determine if we need to convert numbers from J to something else.
        /// </summary>
        /// <param name="siUnits">Flag to indicate use SI units.</param>
        /// <param name="asPower">Want units as power flag.</param>
        /// <param name="energyUnits">The target energy SI units.</param>
        /// <param name="units">The input units.</param>
        /// <param name="newUnits">Returned as the new units.</param>
        /// <returns>True if conversion needed, false otherwise.</returns>
        public bool NeedToConvertEnergy(bool siUnits, bool asPower, string energyUnits, string units, out string newUnits)
        {
            bool canConvert = false;
            newUnits = units;
            if (units.Equals("J"))
            {
                var outUnits = StripPrefix(energyUnits);
                canConvert = !asPower && !double.NaN.Equals(Convert(units, outUnits, 1, out newUnits));
            }
            return canConvert;
        }

        /// <summary>
        /// Determine if we need to convert numbers to something else.
        /// </summary>
        /// <param name="siUnits">Flag to indicate use SI units.</param>
        /// <param name="energyUnits">The target energy SI units.</param>
        /// <param name="powerUnits">The target power SI units.</param>
        /// <param name="units">The input units.</param>
        /// <param name="newUnits">Returned as the new units.</param>
        /// <returns>True if conversion needed, false otherwise.</returns>
        public bool NeedToConvertOther(bool siUnits, string energyUnits, string powerUnits, string units, out string newUnits)
        {
            newUnits = units;
            // Convert runs last, so newUnits changes only when every earlier test passes.
            bool canConvert = !siUnits &&
                          (!(units.Contains("J") && IsSiUnit(energyUnits))
                           && !(units.Contains("W") && IsSiUnit(powerUnits))
                          && !double.NaN.Equals(Convert(units, null, 1, out newUnits)));
            return canConvert;
        }

        /// <summary>
        /// Convert from power to energy and vice-versa.
        /// </summary>
        /// <param name="year">The year.</param>
        /// <param name="month">The month [1-12].</param>
        /// <param name="daysInMonth">The number of days in the month.</param>
        /// <param name="asPower">Flag to indicate want power.</param>
        /// <param name="units">The units to convert from.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="timesteps">The number of timesteps.</param>
        /// <param name="interval">The datapoints interval.</param>
        /// <param name="newUnits">The new units.</param>
        /// <returns>The value converted from power to energy or vice versa.</returns>
        public double ConvertToPowerOrEnergy(int year, int month, int daysInMonth, bool asPower, string units, double value, long timesteps, IntervalDate interval, out string newUnits)
        {
            double newValue = value;
            newUnits = units;
            switch (units)
            {
                case "J":
                    if (asPower)
                    {
                        newValue = value * ConvertFromEnergyToPower(year, daysInMonth, timesteps, interval);
                        newUnits = "W";
                    }
                    break;
                case "W":
                    if (!asPower)
                    {
                        newValue = value * ConvertFromPowerToEnergy(year, daysInMonth, timesteps, interval);
                        newUnits = "J";
                    }
                    break;
                case "W/M2":
                case "W/m2":
                    if (!asPower)
                    {
                        newValue = value * ConvertFromPowerToEnergy(year, daysInMonth, timesteps, interval);
                        newUnits = "J/m2";
                    }
                    break;
            }
            return newValue;
        }

        /// <summary>
        /// Strip any prefixes from a units string.
        /// </summary>
        /// <param name="units">The units to search.</param>
        /// <returns>Returns the source string with any prefixes removed.</returns>
        public string StripPrefix(string units)
        {
            var baseUnit = "";
            foreach (var scaledUnit in _scalableUnits)
            {
                if (units.Contains(scaledUnit))
                {
                    baseUnit = units.Replace(scaledUnit, "");
                    break;
                }
            }
            return !string.IsNullOrEmpty(baseUnit) ? units.Replace(baseUnit, "") : units;
        }

        /// <summary>
        /// Determine if the units string is a 'Standard' energy SI unit.
        /// </summary>
        /// <param name="units">The units to search.</param>
        /// <returns>True if it is a energy SI unit, false otherwise.</returns>
        public bool IsSiUnit(string units)
        {
            // Exact, case-sensitive match, so "kj" and "MJ/m2" return false.
            return _siUnits.Contains(units);
        }

        /// <summary>
        /// Returns the seconds in one reporting interval. TimeStep treats timesteps as steps per
        /// hour, so 4 gives 900 s and 0 gives infinity. Monthly with 31 days gives 2,678,400 s.
        /// Frequencies without a case leave 1.
        /// </summary>
        private double ConvertFromPowerToEnergy(int year, int daysInMonth, long timesteps, IntervalDate interval)
        {
            double energyScale = 1;
          
            switch (interval.Frequency)
            {
                case FrequencyType.TimeStep:
                    energyScale = 3600.0 / timesteps;
                    break;
                case FrequencyType.Hourly:
                    energyScale = 3600;
                    break;
                case FrequencyType.Daily:
                    energyScale = 3600 * 24;
                    break;
                case FrequencyType.Monthly:
                    energyScale = 3600 * (24 * daysInMonth);
                    break;
                case FrequencyType.RunPeriod:
                    int daysInYear = DateTime.IsLeapYear(year) ? 366 : 365;
                    // Uses DayOfSim days, capped at the length of the given year: DayOfSim 90
                    // gives 7,776,000 s, and a longer run counts at most 365 or 366 days.
                    daysInYear = interval.DayOfSim < daysInYear ? interval.DayOfSim : daysInYear;
                    energyScale = 3600 * (24 * daysInYear);
                    break;
            }
            return energyScale;
        }

        /// <summary>
        /// Reciprocal of ConvertFromPowerToEnergy case by case, so the two must change together.
        /// TimeStep with 4 steps per hour gives 1/900. Zero days in Monthly or RunPeriod gives
        /// infinity.
        /// </summary>
        private double ConvertFromEnergyToPower(int year, int daysInMonth, long timesteps, IntervalDate interval)
        {
            double energyScale = 1;
            switch (interval.Frequency)
            {
                case FrequencyType.TimeStep:
                    energyScale = timesteps / 3600.0;
                    break;
                case FrequencyType.Hourly:
                    energyScale = 1 / 3600.0;
                    break;
                case FrequencyType.Daily:
                    energyScale = 1 / (24.0 * 3600);
                    break;
                case FrequencyType.Monthly:
                    energyScale = 1 / (24.0 * daysInMonth * 3600);
                    break;
                case FrequencyType.RunPeriod:
                    int daysInYear = DateTime.IsLeapYear(year) ? 366 : 365;
                    daysInYear = interval.DayOfSim < daysInYear ? interval.DayOfSim : daysInYear;
                    energyScale = 1 / (24.0 * daysInYear * 3600);
                    break;
            }
            return energyScale;
        }
    }
}

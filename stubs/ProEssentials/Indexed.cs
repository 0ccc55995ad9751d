// Plain stand-in for the commercial chart control: the indexed property types. Each keeps what
// is written and grows on write; an index never written reads as the type's default.
using System.Collections.Generic;
using System.Drawing;
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials
{
    public class OneDimensionalValues<T>
    {
        private readonly List<T> _values = new List<T>();
        public int Count { get { return _values.Count; } }
        public T this[int i]
        {
            get { return i < _values.Count ? _values[i] : default(T); }
            set
            {
                while (_values.Count <= i) _values.Add(default(T));
                _values[i] = value;
            }
        }
    }

    public class TwoDimensionalValues<T>
    {
        private readonly Dictionary<long, T> _values = new Dictionary<long, T>();
        public T this[int row, int col]
        {
            get { T v; return _values.TryGetValue(((long)row << 32) + col, out v) ? v : default(T); }
            set { _values[((long)row << 32) + col] = value; }
        }
    }

    public class OneDimensionalString : OneDimensionalValues<string> { }
    public class OneDimensionalDouble : OneDimensionalValues<double> { }
    public class OneDimensionalInt : OneDimensionalValues<int> { }
    public class OneDimensionalColor : OneDimensionalValues<Color> { }
    public class OneDimensionalLineAnnotationType : OneDimensionalValues<LineAnnotationType> { }
    public class OneDimensionalCustomMenuLocation : OneDimensionalValues<CustomMenuLocation> { }
    public class OneDimensionalPlottingMethods : OneDimensionalValues<SGraphPlottingMethods> { }
    public class OneDimensionalLineType : OneDimensionalValues<LineType> { }
    public class OneDimensionalPointType : OneDimensionalValues<PointType> { }
    public class TwoDimensionalString : TwoDimensionalValues<string> { }
    public class TwoDimensionalBool : TwoDimensionalValues<bool> { }
    public class TwoDimensionalColor : TwoDimensionalValues<Color> { }
    public class TwoDimensionalLegendAnnotationType : TwoDimensionalValues<LegendAnnotationType> { }
    public class TwoDimensionalJustification : TwoDimensionalValues<TAJustification> { }
}

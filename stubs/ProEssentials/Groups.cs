// Plain stand-in for the commercial chart control: its property groups, holding what the project
// sets so that it can be read back. Only the members the project uses. Nested groups are never
// null; no public writable property refers back to an owner.
using System.Collections.Generic;
using System.Drawing;
using Gigasoft.ProEssentials.Enums;

namespace Gigasoft.ProEssentials
{
    public class PeAnnotationGroup
    {
        public bool InFront { get; set; }
        public bool Show { get; set; }
        public LineAnnotations Line { get; set; } = new LineAnnotations();
        public SGraphTableAnnotationItems Table { get; set; } = new SGraphTableAnnotationItems();
    }

    public class LineAnnotations
    {
        public string TopMargin { get; set; }
        public OneDimensionalDouble XAxis { get; set; } = new OneDimensionalDouble();
        public OneDimensionalString XAxisText { get; set; } = new OneDimensionalString();
        public OneDimensionalColor XAxisColor { get; set; } = new OneDimensionalColor();
        public OneDimensionalLineAnnotationType XAxisType { get; set; } = new OneDimensionalLineAnnotationType();
    }

    /// <summary>Table annotations: Working selects the table that the other members address.</summary>
    public class SGraphTableAnnotationItems
    {
        private class TableValues
        {
            public int Rows, Columns, TextSize;
            public TABorder Border;
            public Color BackColor;
            public string Font;
            public bool FontSizeFixed, Show;
            public SGraphTALocation Location;
            public SGraphTAAxisLocation AxisLocation;
            public TwoDimensionalString Text = new TwoDimensionalString();
            public TwoDimensionalLegendAnnotationType Type = new TwoDimensionalLegendAnnotationType();
            public TwoDimensionalColor Color = new TwoDimensionalColor();
            public TwoDimensionalBool Bold = new TwoDimensionalBool();
            public TwoDimensionalBool HotSpot = new TwoDimensionalBool();
            public TwoDimensionalJustification Justification = new TwoDimensionalJustification();
        }

        private readonly Dictionary<int, TableValues> _tables = new Dictionary<int, TableValues>();

        private TableValues T
        {
            get
            {
                TableValues t;
                if (!_tables.TryGetValue(Working, out t)) _tables[Working] = t = new TableValues();
                return t;
            }
        }

        public int Working { get; set; }
        public int Rows { get { return T.Rows; } set { T.Rows = value; } }
        public int Columns { get { return T.Columns; } set { T.Columns = value; } }
        public int TextSize { get { return T.TextSize; } set { T.TextSize = value; } }
        public TABorder Border { get { return T.Border; } set { T.Border = value; } }
        public Color BackColor { get { return T.BackColor; } set { T.BackColor = value; } }
        public string Font { get { return T.Font; } set { T.Font = value; } }
        public bool FontSizeFixed { get { return T.FontSizeFixed; } set { T.FontSizeFixed = value; } }
        public bool Show { get { return T.Show; } set { T.Show = value; } }
        public SGraphTALocation Location { get { return T.Location; } set { T.Location = value; } }
        public SGraphTAAxisLocation AxisLocation { get { return T.AxisLocation; } set { T.AxisLocation = value; } }
        public TwoDimensionalString Text { get { return T.Text; } set { T.Text = value; } }
        public TwoDimensionalLegendAnnotationType Type { get { return T.Type; } set { T.Type = value; } }
        public TwoDimensionalColor Color { get { return T.Color; } set { T.Color = value; } }
        public TwoDimensionalBool Bold { get { return T.Bold; } set { T.Bold = value; } }
        public TwoDimensionalBool HotSpot { get { return T.HotSpot; } set { T.HotSpot = value; } }
        public TwoDimensionalJustification Justification { get { return T.Justification; } set { T.Justification = value; } }
    }

    public class PeColorGroup
    {
        public bool BitmapGradientMode { get; set; }
        public Color Desk { get; set; }
        public Color GraphBackground { get; set; }
        public QuickStyle QuickStyle { get; set; }
        public Color YAxis { get; set; }
        public Color RYAxis { get; set; }
        public OneDimensionalColor SubsetColors { get; set; } = new OneDimensionalColor();
        public ViewingStyle ViewingStyle { get; set; }
    }

    public class PeConfigureGroup
    {
        public bool PrepareImages { get; set; }
        public TextShadows TextShadows { get; set; }
        public RenderEngine RenderEngine { get; set; }
        public bool AntiAliasGraphics { get; set; }
        public bool AntiAliasText { get; set; }
        public TABorder BorderTypes { get; set; }
    }

    public class FontItem
    {
        public string Font { get; set; }
        public bool Bold { get; set; }
    }

    public class PeFontGroup
    {
        public bool Fixed { get; set; }
        public FontSize FontSize { get; set; }
        public int GraphAnnotationTextSize { get; set; }
        public FontItem MainTitle { get; set; } = new FontItem();
        public FontItem SubTitle { get; set; } = new FontItem();
        public FontItem Label { get; set; } = new FontItem();
    }

    public class PeLegendGroup
    {
        public bool Show { get; set; }
        public bool SimpleLine { get; set; }
        public bool SimplePoint { get; set; }
        public LegendStyle Style { get; set; }
    }

    public class PeSpecialGroup
    {
        internal PeSpecialGroup(System.IntPtr handle) { HObject = handle; }
        public int DpiX { get; set; }
        public int DpiY { get; set; }
        public System.IntPtr HObject { get; private set; }
    }

    public class PeUserInterfaceGroup
    {
        public AllowItems Allow { get; set; } = new AllowItems();
        public CursorItems Cursor { get; set; } = new CursorItems();
        public DialogItems Dialog { get; set; } = new DialogItems();
        public HotSpotItems HotSpot { get; set; } = new HotSpotItems();
        public MenuItems Menu { get; set; } = new MenuItems();
        public ScrollbarItems Scrollbar { get; set; } = new ScrollbarItems();
    }

    public class AllowItems
    {
        public bool FocalRect { get; set; }
        public bool MultiAxesSizing { get; set; }
        public AllowZooming Zooming { get; set; }
    }

    public class CursorItems
    {
        public Point LastMouseMove { get; set; }
        public CursorMode Mode { get; set; }
        public bool MouseCursorControl { get; set; }
        public int Point { get; set; }
        public int Subset { get; set; }
    }

    public class DialogItems
    {
        public bool Axis { get; set; }
        public bool Page1 { get; set; }
        public bool Page2 { get; set; }
        public bool Style { get; set; }
        public bool Subsets { get; set; }
    }

    public class HotSpotItems
    {
        public bool Data { get; set; }
        public HotSpotSize Size { get; set; }
    }

    public class MenuItems
    {
        public bool AnnotationControl { get; set; }
        public OneDimensionalString CustomMenuText { get; set; } = new OneDimensionalString();
        public OneDimensionalCustomMenuLocation CustomMenuLocation { get; set; } = new OneDimensionalCustomMenuLocation();
        public MenuControl DataPrecision { get; set; }
        public MenuControl DataShadow { get; set; }
        public MenuControl IncludeDataLabels { get; set; }
        public MenuControl MarkDataPoints { get; set; }
        public MenuControl PlotMethod { get; set; }
        public MenuControl ShowLegend { get; set; }
        public MenuControl UndoZoom { get; set; }
        public MenuControl ViewingStyle { get; set; }
    }

    public class ScrollbarItems
    {
        public int CursorPageAmount { get; set; }
        public bool ScrollingHorzZoom { get; set; }
    }

    public class PeDataGroup
    {
        public bool DateTimeMode { get; set; }
        public double NullDataValue { get; set; }
        public int Points { get; set; }
        public int Subsets { get; set; }
        public int ScaleForYData { get; set; }
        public int ScaleForRYData { get; set; }
        public int SpeedBoost { get; set; }
        public bool UsingXDataii { get; set; }
        public bool UsingYDataii { get; set; }
    }

    public class PeGridGroup
    {
        public PeGridGroup() { Configure = new ConfigureItems(this); }
        public int WorkingAxis { get; set; }
        public ConfigureItems Configure { get; set; }
        public GridLineControl LineControl { get; set; }
        public OneDimensionalInt MultiAxesSubsets { get; set; } = new OneDimensionalInt();
        public OneDimensionalInt OverlapMultiAxes { get; set; } = new OneDimensionalInt();
        public GridOptionItems Option { get; set; } = new GridOptionItems();
        public GridStyle Style { get; set; }
        public ZoomItems Zoom { get; set; } = new ZoomItems();
    }

    /// <summary>Axis scale settings; the Y and RY members are kept per working axis.</summary>
    public class ConfigureItems
    {
        private readonly PeGridGroup _grid;
        private readonly Dictionary<string, object> _perAxis = new Dictionary<string, object>();
        internal ConfigureItems(PeGridGroup grid) { _grid = grid; }

        private T Get<T>(string name) { object v; return _perAxis.TryGetValue(name + _grid.WorkingAxis, out v) ? (T)v : default(T); }
        private void Set(string name, object value) { _perAxis[name + _grid.WorkingAxis] = value; }

        public int AutoMinMaxPaddingX { get; set; }
        public bool AutoPadBeyondZeroY { get; set; }
        public ManualScaleControl ManualScaleControlY { get { return Get<ManualScaleControl>("SY"); } set { Set("SY", value); } }
        public double ManualMinY { get { return Get<double>("MinY"); } set { Set("MinY", value); } }
        public double ManualMaxY { get { return Get<double>("MaxY"); } set { Set("MaxY", value); } }
        public ManualScaleControl ManualScaleControlRY { get { return Get<ManualScaleControl>("SRY"); } set { Set("SRY", value); } }
        public double ManualMinRY { get { return Get<double>("MinRY"); } set { Set("MinRY", value); } }
        public double ManualMaxRY { get { return Get<double>("MaxRY"); } set { Set("MaxRY", value); } }
    }

    public class GridOptionItems
    {
        public bool DayLightSavings { get; set; }
        public MultiAxesSeparators MultiAxesSeparators { get; set; }
        public MultiAxisStyle MultiAxisStyle { get; set; }
    }

    public class ZoomItems
    {
        public bool Mode { get; set; }
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
    }

    public class PePlotGroup
    {
        public bool MarkDataPoints { get; set; }
        public OneDimensionalPlottingMethods Methods { get; set; } = new OneDimensionalPlottingMethods();
        public PlotOptionItems Option { get; set; } = new PlotOptionItems();
        public OneDimensionalLineType SubsetLineTypes { get; set; } = new OneDimensionalLineType();
        public OneDimensionalPointType SubsetPointTypes { get; set; } = new OneDimensionalPointType();
    }

    public class PlotOptionItems
    {
        public int GradientBars { get; set; }
        public bool GraphDataLabels { get; set; }
        public bool LineShadows { get; set; }
        public bool NullDataGaps { get; set; }
    }

    /// <summary>Titles and labels; the Y axis labels are kept per working axis.</summary>
    public class PeStringGroup
    {
        private readonly Pesgo _chart;
        private readonly Dictionary<int, string> _y = new Dictionary<int, string>(), _ry = new Dictionary<int, string>();
        internal PeStringGroup(Pesgo chart) { _chart = chart; }

        public string MainTitle { get; set; }
        public string SubTitle { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get { string s; return _y.TryGetValue(_chart.PeGrid.WorkingAxis, out s) ? s : null; } set { _y[_chart.PeGrid.WorkingAxis] = value; } }
        public string RYAxisLabel { get { string s; return _ry.TryGetValue(_chart.PeGrid.WorkingAxis, out s) ? s : null; } set { _ry[_chart.PeGrid.WorkingAxis] = value; } }
        public OneDimensionalString SubsetLabels { get; set; } = new OneDimensionalString();
    }
}

// Plain stand-in for the commercial chart control's enums: only the members the project uses.
using System;

namespace Gigasoft.ProEssentials.Enums
{
    public enum LineType { ThinSolid }
    public enum PointType { DotSolid }
    public enum LegendAnnotationType { NoSymbol, MediumSolidLine, DotSolid }
    public enum CursorMode { None, CrossHair }
    public enum SGraphTALocation { InsideAxis0, InsideAxis1, InsideAxis2, InsideAxis3, InsideAxis4, InsideAxis5 }
    public enum SGraphTAAxisLocation { InBetween, TopLeft }
    public enum ManualScaleControl { AutoScale, ManualNoZoom }
    [Flags]
    public enum SGraphPlottingMethods { Line = 1, Point = 2, BarSeparate = 4 }
    public enum LineAnnotationType { AxisText }
    public enum CustomMenuLocation { TopOfUserMenu }
    public enum TABorder { SingleLine, DropShadow }
    public enum TAJustification { Center, Right }
    public enum MenuControl { Show, Hide }
    public enum GridLineControl { Both }
    public enum GridStyle { Dot }
    public enum LegendStyle { LineKeyValue }
    public enum FontSize { Small }
    public enum QuickStyle { InYourUserPalette }
    public enum ViewingStyle { Color }
    public enum TextShadows { Solid }
    public enum RenderEngine { GDIPlus }
    public enum MultiAxesSeparators { Thin }
    public enum MultiAxisStyle { IndependentScaling }
    public enum AllowZooming { None, Horizontal }
    public enum HotSpotSize { Medium }
    public enum HotSpotType { None, DataPoint }
}

namespace Gigasoft.ProEssentials.Structs
{
    using Gigasoft.ProEssentials.Enums;

    /// <summary>What GetHotSpot found: a data point (its subset and point) or none.</summary>
    public struct HotSpotData
    {
        public HotSpotType Type;
        public int Subset;
        public int Point;
    }
}

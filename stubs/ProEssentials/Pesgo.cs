// Plain stand-in for the commercial scientific-graph control, which can't be had here. It draws
// nothing: it keeps what the project sets so that it can be read back, finds the data point under
// the mouse, and turns the custom menu text into a right-click menu that raises PeCustomMenu.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Gigasoft.ProEssentials.Enums;
using Gigasoft.ProEssentials.Structs;

namespace Gigasoft.ProEssentials
{
    /// <summary>Carries the index of the chosen custom menu item.</summary>
    public class CustomMenuEventArgs : EventArgs
    {
        public CustomMenuEventArgs(int menuIndex) { MenuIndex = menuIndex; }
        public int MenuIndex { get; private set; }
    }

    public class Pesgo : Control
    {
        private static int _lastHandle;
        private readonly IntPtr _handle = new IntPtr(++_lastHandle);
        private ContextMenuStrip _menu;

        public Pesgo()
        {
            PeFunction = new PeFunctionGroup(this);
            CreateGroups();
        }

        public PeAnnotationGroup PeAnnotation { get; private set; }
        public PeColorGroup PeColor { get; private set; }
        public PeConfigureGroup PeConfigure { get; private set; }
        public PeFontGroup PeFont { get; private set; }
        public PeLegendGroup PeLegend { get; private set; }
        public PeSpecialGroup PeSpecial { get; private set; }
        public PeUserInterfaceGroup PeUserInterface { get; private set; }
        public PeDataGroup PeData { get; private set; }
        public PeGridGroup PeGrid { get; private set; }
        public PePlotGroup PePlot { get; private set; }
        public PeStringGroup PeString { get; private set; }
        public PeFunctionGroup PeFunction { get; private set; }

        /// <summary>Raised with the index of the custom menu item chosen.</summary>
        public event EventHandler<CustomMenuEventArgs> PeCustomMenu;

        internal void CreateGroups()
        {
            PeAnnotation = new PeAnnotationGroup();
            PeColor = new PeColorGroup();
            PeConfigure = new PeConfigureGroup();
            PeFont = new PeFontGroup();
            PeLegend = new PeLegendGroup();
            PeSpecial = new PeSpecialGroup(_handle);
            PeUserInterface = new PeUserInterfaceGroup();
            PeData = new PeDataGroup();
            PeGrid = new PeGridGroup();
            PePlot = new PePlotGroup();
            PeString = new PeStringGroup(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PeUserInterface.Cursor.LastMouseMove = e.Location;
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            // Kept out of ContextMenuStrip, which the control would show by itself on the next right-click.
            var menu = _menu = new ContextMenuStrip();
            var items = (PeUserInterface.Menu.CustomMenuText[0] ?? "").Split('|');
            for (int i = 0; i < items.Length; i++)
            {
                int index = i;
                menu.Items.Add(items[i], null, (s, a) =>
                {
                    menu.Close();
                    PeCustomMenu?.Invoke(this, new CustomMenuEventArgs(index));
                });
            }
            menu.Show(this, e.Location);
        }
    }

    public class PeFunctionGroup
    {
        private readonly Pesgo _chart;
        private HotSpotData _hotSpot;
        internal PeFunctionGroup(Pesgo chart) { _chart = chart; }

        /// <summary>The last arguments of SetSpringDayLight and SetFallDayLight: month, week, hour.</summary>
        public int[] SpringDayLight { get; private set; }
        public int[] FallDayLight { get; private set; }

        /// <summary>Puts every property group back to its initial values.</summary>
        public void Reset() { _chart.CreateGroups(); }
        public void Reinitialize() { _chart.Invalidate(); }
        public void ResetImage(int width, int height) { _chart.Invalidate(); }
        public void DrawTable(int table) { _chart.Invalidate(); }
        public void SetSpringDayLight(int month, int week, int hour) { SpringDayLight = new[] { month, week, hour }; }
        public void SetFallDayLight(int month, int week, int hour) { FallDayLight = new[] { month, week, hour }; }

        /// <summary>Finds the point at x of the cursor's subset.</summary>
        public void GetHotSpot(int x, int y)
        {
            int points = _chart.PeData.Points;
            _hotSpot = new HotSpotData();
            if (points <= 0 || _chart.Width <= 0) return;
            _hotSpot.Type = HotSpotType.DataPoint;
            _hotSpot.Subset = _chart.PeUserInterface.Cursor.Subset;
            _hotSpot.Point = Math.Max(0, Math.Min(points - 1, x * points / _chart.Width));
        }

        public HotSpotData GetHotSpotData() { return _hotSpot; }
    }

    /// <summary>Raw value access by object handle and property number (3013 X data, 3014 Y data).</summary>
    public static class Api
    {
        private static readonly Dictionary<string, double[]> Values = new Dictionary<string, double[]>();

        public static void PEvsetW(IntPtr hObject, int property, double[] values, int count)
        {
            var copy = new double[count];
            Array.Copy(values, copy, count);
            Values[hObject + ":" + property] = copy;
        }

        /// <summary>Reads back what PEvsetW kept, null when nothing was set.</summary>
        public static double[] GetValues(IntPtr hObject, int property)
        {
            double[] v;
            return Values.TryGetValue(hObject + ":" + property, out v) ? v : null;
        }
    }
}

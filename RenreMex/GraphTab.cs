/*
 * Hosts a TalteDorControl graph inside a results tab and keeps the tab's view state: the crosshair
 * position, the zoom bounds and a dirty flag. Crosshair state is a subset index and a point index,
 * and -1 in either means no position is stored. Graph clicks save the clicked position. Title
 * changes, renames, display resets and customize-menu exits mark the tab dirty, and IsDirty raises
 * DirtyChanged. Callers store a position and then restore it; SetCurrentDataPoint does both and
 * shows the crosshair.
 */
using System;
using System.Windows.Forms;
using TalteDor;
using RenreMex.Dialogs;

namespace RenreMex
{
	internal class GraphTab : ResultsTab
	{
		public GraphTab() { }

		public GraphTab(string label) : base(label) 
		{
			CrosshairSubset = -1;
			CrosshairPoint = -1;
			Frequency = label;

			GraphControl = new TalteDorControl();
			GraphControl.DataPointClicked += OnDataPointClicked;
			GraphControl.CustomizeMenuExited += OnCustomizeMenuExited;
			GraphControl.DirtyChanged += OnDirtied;
			GraphControl.MainTitleChanged += OnDirtied;
			GraphControl.SubTitleChanged += OnDirtied;
			GraphControl.SelectedGraphRenamed += OnDirtied;
			GraphControl.DisplayRestoredToDefault += OnDirtied;

			Initialised = false;

			if (!Controls.Contains(GraphControl))
				Controls.Add(GraphControl);
		}

		public int CrosshairSubset { get; set; }
		public int CrosshairPoint { get; set; }
		public TalteDorControl GraphControl { get; set; }
		public bool Initialised { get; set; }
		public string Frequency { get; set; }
		private bool _isZoomed;
		private double _zoomMinX;
		private double _zoomMaxX;
		private double _zoomMinY;
		private double _zoomMaxY;

		public event EventHandler DirtyChanged;
		private bool _isDirty;
		public bool IsDirty
		{
			get { return _isDirty; }
			set
			{
				bool oldValue = _isDirty;
				_isDirty = value;
				// The event fires only when the value actually flips. Repeated graph events that
				// each set true raise DirtyChanged once, until something sets IsDirty back to
				// false.
				if ((oldValue != _isDirty) && (DirtyChanged != null))
				{
					DirtyChanged(this, new EventArgs());
				}
			}
		}
		
		private void OnDataPointClicked(object sender, EventArgs e)
		{
			if (!GraphControl.IsShowCrosshairEnabled) return;

			DataPointClickedEventArgs d = e as DataPointClickedEventArgs;
			if (d == null) return;

			// A click that hits no plot stores -1,-1, so a later RestoreCrosshairPosition returns
			// without moving anything.
			if (d.Plot == null)
			{
				SaveCrosshairPosition(-1, -1);
				return;
			}

			SaveCrosshairPosition(d.Plot.PESubsetIndex, d.Index);
		}


		private void OnDirtied(object sender, EventArgs e)
		{
			IsDirty = true;
		}

		private void OnCustomizeMenuExited(object sender, EventArgs e)
		{
			IsDirty = true;
		}


		public void CrosshairShownChanged(bool show)
		{
			// The crosshair is shown only when a full position is stored. For example, subset 2
			// with point -1 hides it even when show is true.
			var value = show && CrosshairSubset >= 0 && CrosshairPoint >= 0;
			GraphControl.CrosshairShownChanged(value);
		}


		public void SetNoCrosshairPosition()
		{
			CrosshairSubset = -1;
			CrosshairPoint = -1;
			GraphControl.CrosshairShownChanged(false);
		}


		public void SaveCrosshairPosition(int subset, int point)
		{
			CrosshairSubset = subset;
			CrosshairPoint = point;
		}
		

		public void RestoreCrosshairPosition()
		{
			if (CrosshairSubset < 0 || CrosshairPoint < 0) return;
			GraphControl.SetCrosshairPosition(CrosshairSubset, CrosshairPoint);
		}


		public void SetCurrentDataPoint(int subset, int dataPoint)
		{
			CrosshairSubset = subset;
			CrosshairPoint = dataPoint;
			// Shows the crosshair using the indices just stored, then moves it to them.
			CrosshairShownChanged(true);
			RestoreCrosshairPosition();
		}


		public void SetZoom(bool zoomed, double minX, double maxX, double minY, double maxY)
		{
			_isZoomed = zoomed;
			_zoomMinX = minX;
			_zoomMaxX = maxX;
			_zoomMinY = minY;
			_zoomMaxY = maxY;
			GraphControl.SetZoom(_isZoomed, _zoomMinX, _zoomMaxX, _zoomMinY, _zoomMaxY);
		}
	}
}

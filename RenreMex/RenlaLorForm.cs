/*
 * Runs the main window. Files from the command line or the Open dialog are routed by extension
 * into results sets, sessions or reports, and each results set is kept both in _resultsSets and as
 * an item of the toolbar combo, so the two must change together. Chart tabs are rebuilt from the
 * frequencies that all open sets share, reusing any tab whose frequency remains, and report tabs
 * follow them. The grid shows the combo's current set at the selected chart tab's frequency;
 * clicks on it add, remove or select plots, and chart events select rows in return. Sessions save
 * and restore the sets, the graph sets and each tab's zoom and crosshair as XML.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using BelreTec;
using RenreMex.Dialogs;
using RenreMex.Properties;
using TalteDor;
using UtilityClasses;

namespace RenreMex
{
	/// <summary>
	/// The main window: the variable grid of the current results set beside a chart tab per
	/// common frequency and a tab per attached report.
	/// </summary>
	public partial class RenlaLorForm : Form
	{
		/// <summary>
		/// Used for both the dialog's label and its pattern. It includes .dsr, so a session picked
		/// here is routed to OpenSession by OpenFile.
		/// </summary>
		private const string ResultsFilter = "*.eso;*.drb;*.dsr;*.htm;*.html";
		/// <summary>
		/// The open results sets in opening order. AttachReport takes the last one and
		/// CreateGraphTab the first.
		/// </summary>
		private readonly List<ResultsDataSet> _resultsSets = new List<ResultsDataSet>();
		/// <summary>
		/// One image shared by every ticked Selected cell of the grid.
		/// </summary>
		private readonly Bitmap _tick = new Bitmap(16, 16);
		/// <summary>
		/// Null until a session is saved or opened; after that, OnFormClosing saves into it without
		/// asking for a name.
		/// </summary>
		private string _sessionFile;

		public RenlaLorForm()
		{
			InitializeComponent();
			Args = new List<string>();
			// The button gets the form's BindingContext before the binding is added. With
			// OnPropertyChanged each check change is written to ShowCrossHair at once, and
			// CreateGraphTab reads that setting for later tabs.
			_crosshairButton.BindingContext = BindingContext;
			_crosshairButton.DataBindings.Add("Checked", Settings.Default, "ShowCrossHair", false, DataSourceUpdateMode.OnPropertyChanged);
			Localise();
		}

		/// <summary>
		/// Files to open on load, in order; they can be set after construction and before the form
		/// is shown.
		/// </summary>
		public List<string> Args { get; set; }

		/// <summary>
		/// Null when the combo is empty or nothing is selected.
		/// </summary>
		internal ResultsDataSet CurrentSet
		{
			get { return _resultsCombo.SelectedItem as ResultsDataSet; }
		}

		/// <summary>
		/// Only chart tabs, in tab order; report tabs are skipped.
		/// </summary>
		internal IEnumerable<GraphTab> GraphTabs
		{
			get { return _tabs.TabPages.OfType<GraphTab>(); }
		}

		public static void HandleException(string message, Exception e)
		{
			Utils.LogException(message, e, Disc.AppDataPath, true);
		}

		/// <summary>
		/// Does nothing until the page has a body; a zoom of 150 sets the style to "zoom:150%".
		/// </summary>
		public static void UpdateBrowserZoom(WebBrowser browser, decimal zoom)
		{
			if (browser.Document == null || browser.Document.Body == null)
				return;
			browser.Document.Body.Style = "zoom:" + zoom + "%";
		}

		private void Localise()
		{
			Text = LocalisedText.Current["14711"];
			_fileMenu.Text = LocalisedText.Current["14700"];
			_openItem.Text = LocalisedText.Current["14701"];
			_openSessionItem.Text = LocalisedText.Current["14702"];
			_saveSessionItem.Text = LocalisedText.Current["14703"];
			_removeResultsItem.Text = LocalisedText.Current["14704"];
			_dumpItem.Text = LocalisedText.Current["14705"];
			_newGraphItem.Text = LocalisedText.Current["14706"];
			_exitItem.Text = LocalisedText.Current["14707"];
			_crosshairButton.Text = LocalisedText.Current["14708"];
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Args is read here rather than in the constructor, so a caller can fill it in
			// between.
			OpenFiles(Args);
		}

		/// <summary>Opens each file in turn; one that fails is reported and the others still open.</summary>
		private void OpenFiles(IEnumerable<string> files)
		{
			foreach (var file in files)
			{
				try
				{
					OpenFile(file);
				}
				catch (Exception e)
				{
					HandleException(LocalisedText.Current["14584"] + " '" + file + "' " + LocalisedText.Current["14585"], e);
				}
			}
		}

		/// <summary>.eso/.drb a results set, .dsr a session, .htm/.html the report of the set opened before it.</summary>
		internal void OpenFile(string file)
		{
			// The extension is compared in lower case, so .ESO or .HTML route the same way. A file
			// with no extension, or any other one, falls to OpenResults.
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".dsr":
					OpenSession(file);
					break;
				case ".htm":
				case ".html":
					AttachReport(file);
					break;
				default:
					OpenResults(file);
					break;
			}
		}

		private void OpenResults(string file)
		{
			// The set is added before the tabs are rebuilt, so a frequency the new set lacks loses
			// its chart tab. Selecting the set last also refreshes the grid through the combo's
			// SelectedIndexChanged.
			var set = new ResultsDataSet(file, Disc.SessionTempFolder);
			AddResultsSet(set);
			BuildGraphTabs();
			_resultsCombo.SelectedItem = set;
		}

		private void AddResultsSet(ResultsDataSet set)
		{
			// A set whose list is null gets five entries. The list is indexed by (int)frequency,
			// and -1 means no remembered row, which RefreshGrid's range check skips.
			if (set.LastActiveVariableRows == null)
				set.LastActiveVariableRows = Enumerable.Repeat(-1, 5).ToList();
			_resultsSets.Add(set);
			_resultsCombo.Items.Add(set);
		}

		private void AttachReport(string file)
		{
			// A report always attaches to the most recently opened set, so in a file list a report
			// must follow its results file. With no set open, the exception is reported by
			// OpenFiles when the call comes from there.
			var set = _resultsSets.LastOrDefault();
			if (set == null)
				throw new Exception(LocalisedText.Current["14580"]);
			// Only the file name is stored on the set. The report is copied, overwriting any file
			// of that name, to where Disc.FullPath resolves the name, and the tab is created from
			// that name.
			set.HtmlFile = Path.GetFileName(file);
			File.Copy(file, Disc.FullPath(set.HtmlFile), true);
			AddReportTab(set);
		}

		private void AddReportTab(ResultsDataSet set)
		{
			// Tag ties the tab to its set, and BuildGraphTabs uses it to drop the report tab of a
			// removed set.
			_tabs.TabPages.Add(new HtmlTab(set.HtmlFile) { Text = set.HtmlName, Tag = set });
		}

		/// <summary>
		/// One chart tab per frequency common to all sets, in enum order, ahead of the report tabs;
		/// existing tabs and their graphs are kept.
		/// </summary>
		private void BuildGraphTabs(ResultsDataSet removed = null)
		{
			// Example: if one set has two frequencies and another set has only the second, a
			// single chart tab remains.
			var frequencies = RenlaLorFile.GetCommonFrequencies(_resultsSets.Select(s => s.ResultsFile).ToList());
			frequencies.Sort();
			// The selected tab, the chart tabs and the report tabs are captured before ClearTabs
			// empties the control.
			var selected = _tabs.SelectedTab;
			var existing = GraphTabs.ToList();
			// When removed is given, its report tab is left out; otherwise every report tab is
			// kept.
			var reports = _tabs.TabPages.OfType<HtmlTab>().Where(t => t.Tag != removed).ToList();
			var tabs = new List<TabPage>();
			foreach (var frequency in frequencies)
			{
				// An existing tab is reused by frequency and keeps its graphs and plots. A chart
				// tab whose frequency is no longer common is not re-added, and its graphs go with
				// it.
				var tab = existing.FirstOrDefault(t => t.GraphControl.Graphs.Frequency == frequency);
				if (tab == null)
				{
					// A new graph set starts with one graph, added without a name prompt.
					var graphs = new CGraphSet(frequency);
					graphs.Add(false);
					tab = CreateGraphTab(graphs);
				}
				tabs.Add(tab);
			}
			ClearTabs();
			_tabs.TabPages.AddRange(tabs.Concat(reports).ToArray());
			// The selection is restored only if that tab survived the rebuild.
			if (selected != null && _tabs.TabPages.Contains(selected))
				_tabs.SelectedTab = selected;
			RefreshGrid();
		}

		private void ClearTabs()
		{
			// Mono moves the focus to a visible tab control while its last page goes, and fails there.
			_tabs.Visible = false;
			_tabs.TabPages.Clear();
			_tabs.Visible = true;
		}

		private GraphTab CreateGraphTab(CGraphSet graphs)
		{
			// Daylight-saving start and end come from the first open set. With no set open they
			// are left as the graph set had them.
			var first = _resultsSets.FirstOrDefault();
			if (first != null)
			{
				graphs.DstStart = first.DstStartDate;
				graphs.DstEnd = first.DstEndDate;
			}
			// The tab title is the localised name of its frequency, and the chart options come
			// from the saved settings.
			var tab = new GraphTab(Utils.FrequencyTypeAsLocalisedString(graphs.Frequency));
			var control = tab.GraphControl;
			control.Graphs = graphs;
			control.Graph.IncludeDatasetName = Settings.Default.IncludeDatasetName;
			control.Graph.ShowInterpolatedValues = Settings.Default.ShowInterpolatedValues;
			control.Graph.MarkDataPoints = Settings.Default.MarkDataPoints;
			control.Graph.MarkDataPointsUseThreshhold = Settings.Default.MarkDataPointsUseThreshhold;
			control.Graph.MarkDataPointsThreshhold = Settings.Default.MarkDataPointsThreshhold;
			control.IsShowCrosshairEnabled = Settings.Default.ShowCrossHair;
			// The handlers are attached per tab, so every tab made here, including the tabs of a
			// loaded session, reports back to this form.
			control.SelectedPlotChanged += OnSelectedPlotChanged;
			control.CopyGraphsRequested += OnCopyGraphsRequested;
			control.AxisRangeRequested += OnAxisRangeRequested;
			control.Display();
			return tab;
		}

		/// <summary>The grid shows the selected chart tab's frequency of the current set; disabled on a report tab.</summary>
		internal void RefreshGrid()
		{
			var tab = _tabs.SelectedTab as GraphTab;
			var set = CurrentSet;
			// On a report tab the grid keeps its data but is disabled; the data source is dropped
			// only when no set is current.
			if (tab == null || set == null)
			{
				if (set == null)
					_grid.DataSource = null;
				_grid.GridDisplayEnabled(false);
				return;
			}
			var frequency = tab.GraphControl.Graphs.Frequency;
			// VariableGridColumns is indexed by (int)frequency, like LastActiveVariableRows.
			// InitializeVariableGrid runs after the data source is assigned.
			_grid.DataSource = set.VariableGridColumns[(int)frequency];
			_grid.InitializeVariableGrid();
			// The grid's header handler sorts; Mono would also sort an Automatic column itself.
			foreach (DataGridViewColumn column in _grid.Columns)
				column.SortMode = DataGridViewColumnSortMode.Programmatic;
			// Ticks are set after the grid is filled and configured. Then the last clicked row of
			// this frequency is made current again if it still lies inside the grid.
			_grid.UpdateFromOptions(set.ResultsFile.GetStartDate(frequency));
			_grid.GridDisplayEnabled(true);
			UpdateTicks();
			var row = set.LastActiveVariableRows[(int)frequency];
			if (row >= 0 && row < _grid.Rows.Count)
				_grid.CurrentCell = _grid.Rows[row].Cells[(int)ColumnType.ReportType];
		}

		/// <summary>
		/// True only when a chart tab is selected, a set is current and the grid holds a list of
		/// VariableColumns. All three out values are set in every case.
		/// </summary>
		private bool GetSelection(out GraphTab tab, out ResultsDataSet set, out List<VariableColumns> rows)
		{
			tab = _tabs.SelectedTab as GraphTab;
			set = CurrentSet;
			rows = _grid.DataSource as List<VariableColumns>;
			return tab != null && set != null && rows != null;
		}

		/// <summary>The area as the results file names it: the display units in brackets put back to the source units.</summary>
		private static string SourceArea(VariableColumns row)
		{
			// Example: Area "Zone [kW]" with DisplayUnits "kW" and Units "W" gives "Zone [W]". An
			// area without the bracketed display units is returned unchanged.
			return row.Area.Replace("[" + row.DisplayUnits + "]", "[" + row.Units + "]");
		}

		private static PlotData FindPlot(GraphData graph, ResultsDataSet set, VariableColumns row)
		{
			// A plot matches on set identity, report type, area and both units, so the same
			// variable in another set is a different plot.
			return graph.FindPlot(set.Identity, row.ReportType, row.Area, row.DisplayUnits, row.Units);
		}

		private void UpdateTicks()
		{
			GraphTab tab;
			ResultsDataSet set;
			List<VariableColumns> rows;
			if (!GetSelection(out tab, out set, out rows))
				return;
			// A null current graph clears every tick. The loop stops at the shorter of the list
			// and the grid.
			var graph = tab.GraphControl.Graphs.CurrentGraph;
			for (int i = 0; i < rows.Count && i < _grid.Rows.Count; i++)
				_grid.Rows[i].Cells[(int)ColumnType.Selected].Value = graph != null && FindPlot(graph, set, rows[i]) != null ? _tick : null;
		}

		/// <summary>
		/// The values in display units, by the steps the grid takes for the units: power or energy
		/// per interval, then the unit system, then the scale of the chosen SI units.
		/// </summary>
		internal static List<double> ConvertValues(double[] values, string sourceUnits, IntervalDate interval, out string displayUnits)
		{
			var converter = new UnitConverter();
			// Grid.IsPower decides once whether this frequency is shown as power or energy; the
			// unit settings are read again for each value.
			var asPower = Grid.IsPower(interval.Frequency);
			var siUnits = Settings.Default.SelectedUnits == "SI";
			var result = new List<double>();
			displayUnits = sourceUnits;
			for (int i = 0; i < values.Length; i++)
			{
				// Each value is converted with the date of its own interval, so a monthly value
				// uses that month's day count, from 28 to 31.
				var date = interval.DateAtInterval(i);
				string units, target;
				var value = converter.ConvertToPowerOrEnergy(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), asPower, sourceUnits, values[i], interval.TimestepsPerHour, interval, out units);
				// The energy, power and other checks are tried in that order, and the first that
				// returns true supplies the target. When none does, the value stays in the units
				// that ConvertToPowerOrEnergy returned.
				if (converter.NeedToConvertEnergy(siUnits, asPower, Settings.Default.EnergyUnits, units, out target) ||
					converter.NeedToConvertPower(siUnits, asPower, Settings.Default.PowerUnits, units, out target) ||
					converter.NeedToConvertOther(siUnits, Settings.Default.EnergyUnits, Settings.Default.PowerUnits, units, out target))
					value = converter.Convert(units, target, value);
				else
					target = units;
				// displayUnits is overwritten on each pass, so the last value's units are the ones
				// reported. With no values it stays as sourceUnits and the list is empty.
				value *= converter.GetScaleFactor(Settings.Default.EnergyUnits, Settings.Default.PowerUnits, target, out displayUnits);
				// A double.MinValue source value is kept as is instead of its converted value, so
				// gaps survive conversion.
				result.Add(values[i].Equals(double.MinValue) ? double.MinValue : value);
			}
			return result;
		}

		/// <summary>Reads a variable at a frequency and plots it, in display units, on the graph.</summary>
		private static PlotData AddVariable(GraphData graph, ResultsDataSet set, FrequencyType frequency, string reportType, string sourceArea, string sourceUnits)
		{
			double[] values;
			// Nothing is plotted when reading fails or yields no array; the callers shown ignore
			// the null.
			if (!set.GetVariableResults(frequency, reportType, sourceArea, out values) || values == null)
				return null;
			var interval = set.ResultsFile.GetStartDate(frequency);
			string units;
			var converted = ConvertValues(values, sourceUnits, interval, out units);
			// The plot is stored under the source area but with the converted display units. It
			// also gets the interval start, the file's end date and the set's daylight-saving
			// dates.
			return graph.AddPlot(set.Identity, reportType, sourceArea, units, interval, interval.StartDate, set.ResultsFile.EndDate, set.DstStartDate, set.DstEndDate, converted);
		}

		/// <summary>Toggles the double-clicked row's variable in the current graph.</summary>
		private void OnGridRowDoubleClicked(object sender, EventArgs e)
		{
			GraphTab tab;
			ResultsDataSet set;
			List<VariableColumns> rows;
			if (!GetSelection(out tab, out set, out rows) || _grid.CurrentRow == null)
				return;
			// The current row's index is used on the data list, which relies on grid rows and list
			// entries being in the same order.
			var row = rows[_grid.CurrentRow.Index];
			var graphs = tab.GraphControl.Graphs;
			var plot = FindPlot(graphs.CurrentGraph, set, row);
			if (plot != null)
				graphs.CurrentGraph.RemovePlot(plot);
			else
				AddVariable(graphs.CurrentGraph, set, graphs.Frequency, row.ReportType, SourceArea(row), row.Units);
			// The graph is redrawn before the ticks refresh. The tab is then marked dirty, so
			// closing will offer to save.
			tab.GraphControl.Display();
			UpdateTicks();
			tab.IsDirty = true;
		}

		/// <summary>Selects the clicked row's plot in the current graph.</summary>
		private void OnGridCellClicked(object sender, GridCellClickEventArgs e)
		{
			GraphTab tab;
			ResultsDataSet set;
			List<VariableColumns> rows;
			if (!GetSelection(out tab, out set, out rows))
				return;
			var graphs = tab.GraphControl.Graphs;
			// The row is remembered for this frequency before the plot lookup. RefreshGrid
			// therefore restores it even when the variable is not plotted.
			set.LastActiveVariableRows[(int)graphs.Frequency] = e.Row;
			var plot = FindPlot(graphs.CurrentGraph, set, rows[e.Row]);
			if (plot == null)
				return;
			graphs.CurrentGraph.FindPlotAndSetAsSelected(plot);
			tab.GraphControl.Display();
		}

		/// <summary>The plot selected on the chart selects its grid row.</summary>
		private void OnSelectedPlotChanged(object sender, EventArgs e)
		{
			GraphTab tab;
			ResultsDataSet set;
			List<VariableColumns> rows;
			if (!GetSelection(out tab, out set, out rows))
				return;
			// Only a plot of the current set can match a row; with no match, FindIndex yields -1,
			// and that is what SelectRow receives.
			var plot = tab.GraphControl.Graphs.GetPlotByIndex(((SelectedPlotChangedEventArgs)e).PlotIndex);
			if (plot == null)
				return;
			_grid.SelectRow(rows.FindIndex(r => plot.ResultsSetId == set.Identity && r.ReportType == plot.ReportType && SourceArea(r) == plot.Area));
		}

		private void OnCrosshairChanged(object sender, EventArgs e)
		{
			// The setting is applied to every chart tab, not only the visible one.
			foreach (var tab in GraphTabs)
			{
				tab.GraphControl.IsShowCrosshairEnabled = _crosshairButton.Checked;
				tab.CrosshairShownChanged(_crosshairButton.Checked);
			}
		}

		private void OnOpenClick(object sender, EventArgs e)
		{
			// Several files may be picked; they open in the order the dialog returns them.
			using (var dialog = new OpenFileDialog { Multiselect = true, Filter = LocalisedText.Current["14709"] + " (" + ResultsFilter + ")|" + ResultsFilter })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenFiles(dialog.FileNames);
			}
		}

		private void OnNewGraphClick(object sender, EventArgs e)
		{
			// New graphs can only be added on a chart tab; AddNewGraph declines at six graphs.
			var tab = _tabs.SelectedTab as GraphTab;
			if (tab != null)
				tab.GraphControl.AddNewGraph(true);
		}

		private void OnDumpClick(object sender, EventArgs e)
		{
			var set = CurrentSet;
			if (set == null)
				return;
			using (var dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					set.DumpBinaryFileToAscii(dialog.SelectedPath);
			}
		}

		private void OnRemoveResultsClick(object sender, EventArgs e)
		{
			if (CurrentSet != null)
				RemoveResults(CurrentSet);
		}

		/// <summary>Deletes the set's .drb, drops its plots from every graph set and closes its report tab.</summary>
		internal void RemoveResults(ResultsDataSet set)
		{
			// When RemoveDrb returns false, the set stays open and nothing else changes.
			if (!set.RemoveDrb())
				return;
			_resultsSets.Remove(set);
			_resultsCombo.Items.Remove(set);
			foreach (var tab in GraphTabs)
			{
				tab.GraphControl.Graphs.RemoveThesePlots(set.Identity);
				tab.GraphControl.Display();
			}
			// Removing the selected item leaves the combo without a selection, so the first
			// remaining set is picked, which refreshes the grid through the combo event.
			if (_resultsCombo.SelectedItem == null && _resultsCombo.Items.Count > 0)
				_resultsCombo.SelectedIndex = 0;
			// Passing the removed set drops its report tab. Frequencies are recomputed over the
			// remaining sets, so a frequency the removed set lacked can gain a new chart tab.
			BuildGraphTabs(set);
		}

		private void OnCopyGraphsRequested(object sender, EventArgs e)
		{
			// The source tab is the one whose control raised the request.
			var source = GraphTabs.First(t => t.GraphControl == sender);
			var common = RenlaLorFile.GetCommonFrequencies(_resultsSets.Select(s => s.ResultsFile).ToList());
			using (var dialog = new CopyGraphsDialog())
			{
				foreach (var button in dialog.MyButtons)
				{
					// Each button's Tag holds a frequency as an int. Only frequencies common to
					// all sets, and other than the source's, are enabled; these are the
					// frequencies BuildGraphTabs gives a chart tab.
					var frequency = (FrequencyType)(int)button.Tag;
					button.Enabled = common.Contains(frequency) && frequency != source.GraphControl.Graphs.Frequency;
				}
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// The first checked button wins; if none is checked, nothing is copied.
				var target = dialog.MyButtons.FirstOrDefault(b => b.Checked);
				if (target != null)
					CopyGraphs(source, (FrequencyType)(int)target.Tag);
			}
		}

		/// <summary>
		/// The target frequency's set gets a graph of the same title per source graph and, with
		/// CopyReportTypes, the same variables read at the target frequency where they exist.
		/// </summary>
		internal void CopyGraphs(GraphTab source, FrequencyType frequency)
		{
			// First throws when no chart tab has this frequency; OnCopyGraphsRequested offers only
			// common frequencies.
			var target = GraphTabs.First(t => t.GraphControl.Graphs.Frequency == frequency);
			var graphs = target.GraphControl.Graphs;
			foreach (var graph in source.GraphControl.Graphs.MyGraphs)
			{
				// Graphs are matched by title, so copying twice fills the same graph instead of
				// adding a second one. A newly added graph is taken from CurrentGraph.
				var copy = graphs.MyGraphs.FirstOrDefault(g => g.Title == graph.Title);
				if (copy == null)
				{
					graphs.Add(graph.Title);
					copy = graphs.CurrentGraph;
				}
				// Without CopyReportTypes only the graph titles are copied.
				if (!Settings.Default.CopyReportTypes)
					continue;
				foreach (var plot in graph.Plots)
				{
					var set = _resultsSets.FirstOrDefault(s => s.Identity == plot.ResultsSetId);
					// The variable is looked up among the set's rows for the target frequency, by
					// report type and source area. A variable missing there, from a closed set, or
					// already on the copy is skipped.
					var row = set == null ? null : set.VariableGridColumns[(int)frequency].FirstOrDefault(r => r.ReportType == plot.ReportType && SourceArea(r) == plot.Area);
					if (row != null && FindPlot(copy, set, row) == null)
						AddVariable(copy, set, frequency, row.ReportType, plot.Area, row.Units);
				}
			}
			// The target is redrawn, marked dirty and brought to the front.
			target.GraphControl.Display();
			target.IsDirty = true;
			_tabs.SelectedTab = target;
		}

		private void OnAxisRangeRequested(object sender, EventArgs e)
		{
			var control = (TalteDorControl)sender;
			var graph = control.Graphs.CurrentGraph;
			// The selected plot's axis is used, else the graph's first axis; with neither there is
			// nothing to edit.
			var axis = graph == null ? null : graph.SelectedPlot != null ? graph.SelectedPlot.MyAxis : graph.Axes.FirstOrDefault();
			if (axis == null)
				return;
			using (var dialog = new SetAxisRangeDialog { MyAxis = axis })
			{
				// Only an OK redraws the chart.
				if (dialog.ShowDialog(this) == DialogResult.OK)
					control.Display();
			}
		}

		private void OnSaveSessionClick(object sender, EventArgs e)
		{
			AskAndSaveSession();
		}

		/// <summary>
		/// Returns false when the dialog is cancelled and true after saving.
		/// </summary>
		private bool AskAndSaveSession()
		{
			using (var dialog = new SaveFileDialog { Filter = LocalisedText.Current["14710"] + " (*.dsr)|*.dsr", DefaultExt = "dsr" })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return false;
				SaveSession(dialog.FileName);
				return true;
			}
		}

		/// <summary>
		/// Writes the results sets, graph sets and a TabSetting per chart tab to the .dsr, with each
		/// set's .drb and report beside it; that folder becomes the session folder.
		/// </summary>
		internal void SaveSession(string file)
		{
			// The results and report files are copied next to the .dsr before it is written, so
			// the session folder holds every file the session names.
			var folder = Path.GetDirectoryName(Path.GetFullPath(file));
			foreach (var set in _resultsSets)
			{
				set.PrepareForSave();
				CopyInto(set.ResultsFileFullPath, folder);
				if (set.HasHtml)
					CopyInto(Disc.FullPath(set.HtmlFile), folder);
			}
			// GraphSets and TabSettings are built from the same tab list in the same order, and
			// OpenSession pairs them by index.
			var tabs = GraphTabs.ToList();
			foreach (var tab in tabs)
				tab.GraphControl.Graphs.PrepareForSave();
			var session = new Session
			{
				ResultsSets = _resultsSets.ToList(),
				GraphSets = tabs.Select(t => t.GraphControl.Graphs).ToList(),
				TabSettings = tabs.Select(t =>
				{
					var zoom = t.GraphControl.Graph.PeGrid.Zoom;
					return new TabSetting { Zoomed = zoom.Mode, MinX = zoom.MinX, MaxX = zoom.MaxX, MinY = zoom.MinY, MaxY = zoom.MaxY, Subset = t.CrosshairSubset, DataPoint = t.CrosshairPoint };
				}).ToList()
			};
			using (var writer = new StreamWriter(file))
				new XmlSerializer(typeof(Session)).Serialize(writer, session);
			// After a successful write, the session folder becomes the temporary folder and the
			// file is remembered for later saves. IsDirty is cleared last, so a failed write
			// leaves the tabs dirty.
			Disc.SessionTempFolder = folder;
			_sessionFile = file;
			foreach (var tab in tabs)
				tab.IsDirty = false;
		}

		private static void CopyInto(string file, string folder)
		{
			var copy = Path.Combine(folder, Path.GetFileName(file));
			// The copy is skipped when source and target are the same path, as when saving again
			// into the session folder.
			if (Path.GetFullPath(file) != Path.GetFullPath(copy))
				File.Copy(file, copy, true);
		}

		private void OnOpenSessionClick(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Filter = LocalisedText.Current["14710"] + " (*.dsr)|*.dsr" })
			{
				// The session goes through OpenFiles, so a read error is reported like any other
				// file's.
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenFiles(new[] { dialog.FileName });
			}
		}

		/// <summary>Replaces what is open by the session: its sets, chart tabs with zoom and crosshair, and report tabs.</summary>
		private void OpenSession(string file)
		{
			var folder = Path.GetDirectoryName(Path.GetFullPath(file));
			Session session;
			using (var reader = new StreamReader(file))
				session = (Session)new XmlSerializer(typeof(Session)).Deserialize(reader);
			Disc.SessionTempFolder = folder;
			_resultsSets.Clear();
			_resultsCombo.Items.Clear();
			ClearTabs();
			foreach (var set in session.ResultsSets)
			{
				// Each set is prepared with the session folder, then added through AddResultsSet,
				// which fills a missing row list.
				set.PrepareForLoad(folder);
				AddResultsSet(set);
			}
			for (int i = 0; i < session.GraphSets.Count; i++)
			{
				// Chart tabs are restored in saved order from the graph sets themselves, not
				// rebuilt from common frequencies. TabSettings[i] belongs to GraphSets[i].
				session.GraphSets[i].PrepareForLoad();
				var tab = CreateGraphTab(session.GraphSets[i]);
				_tabs.TabPages.Add(tab);
				var setting = session.TabSettings[i];
				tab.SetZoom(setting.Zoomed, setting.MinX, setting.MaxX, setting.MinY, setting.MaxY);
				tab.SetCurrentDataPoint(setting.Subset, setting.DataPoint);
			}
			// Report tabs follow the chart tabs, the same order BuildGraphTabs uses.
			foreach (var set in _resultsSets.Where(s => s.HasHtml))
				AddReportTab(set);
			_sessionFile = file;
			// Selecting the first set refreshes the grid through the combo event; the explicit
			// call also covers an empty session.
			if (_resultsCombo.Items.Count > 0)
				_resultsCombo.SelectedIndex = 0;
			RefreshGrid();
		}

		/// <summary>Unsaved chart changes: saved with AutoSave and a session file, else the user is asked.</summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Only unsaved chart changes prompt. AskAndSaveSession's result is not checked, so
			// cancelling its dialog still lets the form close.
			if (GraphTabs.Any(t => t.IsDirty))
			{
				if (Settings.Default.AutoSave && _sessionFile != null)
					SaveSession(_sessionFile);
				else if (Utils.Question(LocalisedText.Current["14712"]))
				{
					if (_sessionFile != null)
						SaveSession(_sessionFile);
					else
						AskAndSaveSession();
				}
			}
			// Mono writes a setting still at its default as an empty value, which then reads back as "";
			// a setting given its own value is written as that value.
			foreach (SettingsProperty property in Settings.Default.Properties)
				Settings.Default[property.Name] = Settings.Default[property.Name];
			Settings.Default.Save();
			base.OnFormClosing(e);
		}
	}
}

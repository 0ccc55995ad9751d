/*
 * Shows variables in a data-bound grid whose cell indices come from ColumnType. After binding,
 * InitializeVariableGrid sets column behaviour, headers and widths. UpdateFromOptions rewrites
 * each row's display units, and the units inside the Area text, from the user's unit settings
 * through UnitConverter. Widths are fitted to the parent SplitterPanel and saved as a
 * comma-separated setting. Header clicks sort the bound list while keeping the selected row, and
 * clicks raise GridRowDoubleClicked or GridCellClicked. _columnWidthChangeSuspended marks width
 * changes made by the code itself, so OnColumnWidthChanged does not feed them back into the
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RenreMex.Properties;
using UtilityClasses;

namespace RenreMex
{
	// DataGridView with custom functions
	internal class Grid : DataGridView
	{
		public Grid()
		{
			CellClick += OnCellClick;
			CellDoubleClick += OnCellDoubleClick;
			CellMouseDown += OnCellMouseDown;
			ColumnDividerDoubleClick += OnColumnDividerDoubleClick;
            ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
			ColumnWidthChanged += OnColumnWidthChanged;
		}

		/// <summary>
		/// Raised for a double click on any non-header cell, without row details; handlers read
		/// SelectedGridRow.
		/// </summary>
		public delegate void GridRowDoubleClickedEvent(object sender, EventArgs args);
		public event GridRowDoubleClickedEvent GridRowDoubleClicked;

		/// <summary>
		/// Raised with the row index for a left click on a data cell, and for a right click that
		/// starts a new single-row selection.
		/// </summary>
		public delegate void GridCellClickedEvent(object sender, GridCellClickEventArgs args);
		public event GridCellClickedEvent GridCellClicked;

		private bool _isEnabled;

		/// <summary>
		/// True while code sets widths or column properties. OnColumnWidthChanged returns early
		/// then, which stops SetDataGridColumnWidths from re-entering itself.
		/// </summary>
		private bool _columnWidthChangeSuspended;

		/// <summary>
		/// Set by a divider double click. The width change that follows then re-applies the saved
		/// layout instead of treating it as a drag of one column.
		/// </summary>
		private bool _columnDividerDoubleClicked;

		/// <summary>
		/// The setter mirrors the stored value onto the control's Enabled.
		/// </summary>
		public bool IsEnabled
		{
			set
			{
				_isEnabled = value;
				Enabled = _isEnabled;
			}
			get { return _isEnabled; }
		}

		public bool GridRowIsSelected
		{
			get
			{
			    // A current row can exist without being selected, for example after
			    // ClearSelection, so both conditions are checked.
			    return SelectedGridRow != null && SelectedGridRow.Selected;
			}
		}

		public DataGridViewRow SelectedGridRow
		{
			get { return CurrentRow; }
		}

		public string SelectedArea
		{
			get
			{
			    if (SelectedGridRow == null) return String.Empty;
				// The value is cast directly to string, so the Area cell must hold a string or
				// null.
				return (string)SelectedGridRow.Cells[(int)ColumnType.Area].Value;
			}
		}


		public string SelectedReportType
		{
			get
			{
                if (SelectedGridRow == null) return String.Empty;
                return (string)SelectedGridRow.Cells[(int)ColumnType.ReportType].Value;
			}
		}


		public string SelectedUnits
		{
			get
			{
                if (SelectedGridRow == null) return String.Empty;
                return (string)SelectedGridRow.Cells[(int)ColumnType.DisplayUnits].Value;
			}
		}


		public string SelectedSourceUnits
		{
			get
			{
                if (SelectedGridRow == null) return String.Empty;
                return (string)SelectedGridRow.Cells[(int)ColumnType.Units].Value;
			}
		}

		// Tidy up the columns since DataSource was assigned
		public void InitializeVariableGrid()
		{
			// Suspends width handling so the property changes below do not trigger a relayout. The
			// flag is cleared before SetDataGridColumnWidths, which sets and clears it itself.
			_columnWidthChangeSuspended = true;
			foreach (DataGridViewColumn column in Columns)
			{
				switch (column.Name)
				{
					case "Selected":
						column.SortMode = DataGridViewColumnSortMode.Automatic;
						((DataGridViewImageColumn)column).DefaultCellStyle.NullValue = null;
						column.Resizable = DataGridViewTriState.False;
						break;
					case "Units":
						column.Visible = Settings.Default.GridUnitsVisible;
						break;
				}
				// Turns off auto sizing so the widths assigned by SetDataGridColumnWidths stay as
				// set.
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			}

			LocaliseColumns();

			_columnWidthChangeSuspended = false;

			// With no argument, the saved widths are loaded and the second column takes the
			// remaining space.
			SetDataGridColumnWidths();
		}


		/// <summary>
		/// Sets header text from LocalisedText by column name. The Selected column gets an empty
		/// header, and any other column name is left untouched.
		/// </summary>
		public void LocaliseColumns()
		{
            foreach (DataGridViewColumn column in Columns)
            {
                switch (column.Name)
                {
                    case "Selected":
                        column.HeaderText = string.Empty;
                        break;
                    case "ReportType":
                        column.HeaderText = LocalisedText.Current["14641"];
                        break;
                    case "Area":
                        column.HeaderText = LocalisedText.Current["14642"];
                        break;
                    case "DisplayUnits":
                        column.HeaderText = LocalisedText.Current["14643"];
                        break;
                    case "Units":
                        column.HeaderText = LocalisedText.Current["14666"];
                        break;
                }
            }
		}

		// Called if the user goes into options and changes the Unit, display units settings
		public void UpdateFromOptions(IntervalDate interval)
		{
			// Applies the Units visibility first, so the width recalculation below knows whether
			// the fifth column takes space.
			Columns[(int)ColumnType.Units].Visible = Settings.Default.GridUnitsVisible;

			// Null counts as empty in SetDataGridColumnWidths, so this reloads the saved widths
			// and recomputes the second column's share.
			SetDataGridColumnWidths(null);

			var converter = new UnitConverter();
			foreach (DataGridViewRow row in Rows)
			{
				var origUnits = row.Cells[(int)ColumnType.Units].Value.ToString();
				var timestepIsPower = IsPower(interval.Frequency);
                
				string originalUnit;
				// Only the out value is used here: the row's source unit, normalised for power or
				// energy display. The return value is discarded.
				converter.ConvertToPowerOrEnergy(IntervalDate.BaseYear, 1, 1, timestepIsPower, origUnits, 1d, 1, interval, out originalUnit);
				var displayUnits = originalUnit;
				var convertedString = string.Empty;
				var convert = false;
				// check that current options for units dont match unit for this var
				var siUnits = Settings.Default.SelectedUnits == "SI";
				string targetUnit;
				// The checks short-circuit, so the first one that returns true supplies
				// targetUnit. When all three return false, targetUnit keeps what
				// NeedToConvertOther wrote, and the compound-unit branch below inspects it.
				if (converter.NeedToConvertEnergy(siUnits, timestepIsPower, Settings.Default.EnergyUnits, originalUnit, out targetUnit) ||
					converter.NeedToConvertPower(siUnits, timestepIsPower, Settings.Default.PowerUnits, originalUnit, out targetUnit) ||
					converter.NeedToConvertOther(siUnits, Settings.Default.EnergyUnits, Settings.Default.PowerUnits, originalUnit, out targetUnit))
				{
					displayUnits = targetUnit;
					convert = true;
				}

				// Catch combinations of units (for now, only perform conversion if there is a single unit after the '/')
				if (convert)
				{
					// The out argument replaces targetUnit with the converter's unit string. The
					// scale-factor step below reads that string.
					converter.Convert(originalUnit, displayUnits, 1, out targetUnit);
				}
				// look for other multiples eg 1E+06 Btu/hr-m2 , (flux by area) **
				else if(targetUnit.Contains('/'))
				{
					// check for case |  7937826766.22740 W/m2 -> 2.51712 kW/m2
					// or 46.60897523199001 Btu/hr-m2 -> 62.24829759568955 W/m2
					var additionalUnits = new[] {"(m3/s)", "(W/K)", "kW", "m2", "m3"};
						
					foreach (var additionalUnit in additionalUnits)
					{
						// Matches a unit ending in "/" followed by the escaped suffix. For
						// example, "W/m2" fails "(m3/s)", "(W/K)" and "kW", matches "m2", and
						// leaves newUnits as "W". Only the first matching suffix is handled,
						// because of the break below.
						var regEx = new System.Text.RegularExpressions.Regex(@"^.+\/" + System.Text.RegularExpressions.Regex.Escape(additionalUnit) + "$");
						if(regEx.IsMatch(targetUnit))
						{
							var newUnits = targetUnit.Replace("/" + additionalUnit, string.Empty);

							// Convert current unit to new unit - second case is fix for bug 2438, where both a multiplier and
							// a unit are fed into the unit conversion class, rather than sending the modified unit with no multiplier
							if (!double.IsNaN(converter.Convert(newUnits,
							                                  converter.StripPrefix(timestepIsPower
							                                                        	? Settings.Default.PowerUnits
							                                                        	: Settings.Default.EnergyUnits), 1, out convertedString)))
							{
                                converter.Convert(newUnits,
                                                  converter.StripPrefix(timestepIsPower
                                                                        ? Settings.Default.PowerUnits
                                                                        : Settings.Default.EnergyUnits), 1, out convertedString);

                                // Every occurrence of the numerator text in targetUnit is replaced
                                // by the converted unit, and the suffix is kept.
                                targetUnit = targetUnit.Replace(newUnits, convertedString);
							}
							// bug 1939: and bug 1736 - also need to convert unit suffix
							else if (siUnits != converter.IsSiUnit(converter.StripPrefix(newUnits)) &&
							         !double.IsNaN(converter.Convert(newUnits, null, 1, out convertedString)))
							{
                                converter.Convert(newUnits, null, 1, out convertedString);

								targetUnit = targetUnit.Replace(newUnits, convertedString);
							}

							// Repeat frequently used conversions with $ before
							if (!double.IsNaN(converter.Convert("$/" + additionalUnit,
							                                  converter.StripPrefix(timestepIsPower
							                                                        	? Settings.Default.PowerUnits
							                                                        	: Settings.Default.EnergyUnits), 1, out convertedString)))
							{
                                converter.Convert("$/" + additionalUnit,
                                                  converter.StripPrefix(timestepIsPower
                                                                        ? Settings.Default.PowerUnits
                                                                        : Settings.Default.EnergyUnits), 1, out convertedString);

								targetUnit = targetUnit.Replace(additionalUnit, convertedString.Replace("$/", string.Empty));
							}
							else if (!siUnits &&
							         !double.IsNaN(converter.Convert("$/" + additionalUnit, null, 1, out convertedString)))
							{
                                converter.Convert("$/" + additionalUnit, null, 1, out convertedString);

								targetUnit = targetUnit.Replace(additionalUnit, convertedString.Replace("$/", string.Empty));
							}
							// Ensure we have been updated
							convert = true;
							break;
                        }
					}

                }

                // Special cases like "GJ/152" - truncate the scale factor from the end of the unit string for display purposes
			    var bIsScaled = false;
                // The out argument overwrites displayUnits, so the DisplayUnits column always
                // receives this value. Any factor other than exactly 1 marks the row as scaled.
                var dScaleFactor = converter.GetScaleFactor(Settings.Default.EnergyUnits, Settings.Default.PowerUnits, targetUnit, out displayUnits);
                if (!dScaleFactor.Equals(1))
                    bIsScaled = true;
                
                if (convert || bIsScaled)
                {
                    // Also update longform in grid
                    var originalInfo = row.Cells[(int)ColumnType.Area].Value.ToString();
                    // hard coded assumption that the units are within []
                    if(originalInfo.Contains('['))
                    {
                        // Takes the text between the first '[' and the first ']' and substitutes
                        // displayUnits. For example, "Zone Temp [C]" with display units "F"
                        // becomes "Zone Temp [F]".
                        var originalUnitDescription = originalInfo.Substring(originalInfo.IndexOf('[') + 1,
                                                         originalInfo.IndexOf(']') - originalInfo.IndexOf('[') - 1);
                        row.Cells[(int)ColumnType.Area].Value = originalInfo.Replace("[" + originalUnitDescription + "]",
                                                        "[" + displayUnits + "]");
                    }
                }

				// Update the display untis column
				row.Cells[(int)ColumnType.DisplayUnits].Value = displayUnits;
			}

		}

		// Whether values of this frequency are shown as power, by the user's settings
		internal static bool IsPower(FrequencyType frequency)
		{
			var timestepIsPower = false;
			switch(frequency)
			{
				case FrequencyType.TimeStep:
					timestepIsPower = Settings.Default.DisplayTimestepAsPower;
					break;
				case FrequencyType.Hourly:
					timestepIsPower = Settings.Default.DisplayHourlyAsPower;
					break;
				case FrequencyType.Daily:
					timestepIsPower = Settings.Default.DisplayDailyAsPower;
					break;
				case FrequencyType.Monthly:
					timestepIsPower = Settings.Default.DisplayMonthlyAsPower;
					break;
				case FrequencyType.RunPeriod:
					timestepIsPower = Settings.Default.DisplayYearlyAsPower;
					break;
			}
			return timestepIsPower;
		}

		// Apply widths to column - bigger options dialog forces
		public void SetDataGridColumnWidths()
		{
			SetDataGridColumnWidths(string.Empty);
		}

		public void SetDataGridColumnWidths(string changedColumn)
		{
			// Layout runs only with exactly five columns, so it does nothing before the DataSource
			// has produced them.
			if (Columns.Count != 5) return;

			var col1 = Columns[0];
			var col2 = Columns[1];
			var col3 = Columns[2];
			var col4 = Columns[3];
			var col5 = Columns[4];

			_columnWidthChangeSuspended = true;

			// A fixed 3 is reserved, plus the scrollbar width when the vertical scrollbar is
			// visible.
			int otherWidths = 3;
			var vsb = Controls.OfType<VScrollBar>().First();
			if (vsb.Visible)
				otherWidths += SystemInformation.VerticalScrollBarWidth;
			// The grid must sit directly in a SplitterPanel, or this cast throws.
			var maxWidth = ((SplitterPanel)Parent).Width - otherWidths;

			if (string.IsNullOrEmpty(changedColumn))
			{
				// Read from saved column widths
                var columnSizes = Settings.Default.GridColumnSizes.Split(',');
				col1.Width = int.Parse(columnSizes[0]);
				col3.Width = int.Parse(columnSizes[2]);
				col4.Width = int.Parse(columnSizes[3]);
				col5.Width = int.Parse(columnSizes[4]);
				col2.Width = maxWidth - col1.Width - col3.Width - col4.Width - (Settings.Default.GridUnitsVisible ? col5.Width : 0);
			}
			else
			{
				// New width

				// Work out how much this column wants to take
				var maxProposedWidth = maxWidth - col1.Width;

				// We need to relayout out remaining columns in correct order eg undockColumn 2, col2&5 dock; 3 col 2 dock 5 
				if (changedColumn == col2.Name)
				{
					col3.Width = maxProposedWidth - col2.Width -
						(Settings.Default.GridUnitsVisible ? col5.Width : 0) - col4.Width;
				}
				else if (changedColumn == col3.Name)
				{
					col5.Width = maxProposedWidth - col2.Width - col3.Width - col4.Width;
				}
				else if (changedColumn == col4.Name)
				{
					col2.Width = maxProposedWidth - col4.Width - col3.Width -
						(Settings.Default.GridUnitsVisible ? col5.Width : 0);
				} else if (changedColumn == col5.Name)
				{
					col2.Width = maxProposedWidth - col5.Width - col3.Width - col4.Width;
				}
			}

			_columnWidthChangeSuspended = false;

			// Store column widths
			Settings.Default.GridColumnSizes = col1.Width + "," + col2.Width + "," + col3.Width + "," + col4.Width + "," + col5.Width;
		}

		// get the current number of ticked rows
		public int GetTotalTicks()
		{
			var totalTicked = 0;
			for (var i = 0; i < RowCount; i++)
			{
				if (RowIsTicked(i)) totalTicked++;
			}
			return totalTicked;
		}

		public bool RowIsTicked(int row)
		{
			// A row counts as ticked when its Selected cell holds any non-null value. Out-of-range
			// indices return false.
			return row >= 0 && row < Rows.Count && Rows[row].Cells[(int)ColumnType.Selected].Value != null;
		}

		// Select row programmatically
		public void SelectRow(int row)
		{
			if (row < 0 || row >= Rows.Count) return;
			// Selects the tick cell only, not the whole row.
			Rows[row].Cells[(int)ColumnType.Selected].Selected = true;
		}

		public void GridDisplayEnabled(bool enabled)
		{
			Enabled = enabled;

			// On an empty grid, only Enabled changes and the colours are left as they were.
			if (RowCount <= 0) return;
			// Set grid display enable states
			var foreColor = enabled ? SystemColors.ControlText : SystemColors.GrayText;
			ForeColor = foreColor;
			ColumnHeadersDefaultCellStyle.ForeColor = foreColor;
			// Allows cell text to be grayed out if it becomes disabled 
			EnableHeadersVisualStyles = enabled;

			// Empty any ticks
			if (!enabled)
			{
				// Only rows currently on screen have their ticks cleared. Rows scrolled out of
				// view keep theirs.
				var visibleRows = GetVisibleRows();
				if (visibleRows != null)
				{
					foreach (var row in visibleRows)
					{
						row.Cells[(int)ColumnType.Selected].Value = null;
					}
				}
			}
		}

		#region Grid event handling
		private void OnColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// Ignored with no rows, and during code-driven width changes.
			if (Rows.Count == 0 || _columnWidthChangeSuspended) return;
			// After a divider double click the saved layout is re-applied, and the flag is reset
			// so the next drag is handled per column.
			SetDataGridColumnWidths(_columnDividerDoubleClicked ? string.Empty : e.Column.DataPropertyName);
			_columnDividerDoubleClicked = false;
		}


		private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Ignore double click on header
			if (e != null && e.RowIndex < 0) return;

			// Load graph with double clicked row
			if (GridRowDoubleClicked != null)
				GridRowDoubleClicked(this, new EventArgs());
		}


		private void OnCellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e == null || e.RowIndex < 0) return;

			var dataGridView = sender as DataGridView;
			if (dataGridView == null) return;
			if (GridCellClicked != null)
				GridCellClicked(this, new GridCellClickEventArgs{Row = e.RowIndex});
		}


		private void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Ignore headers
				if (-1 == e.RowIndex || -1 == e.ColumnIndex) return;
				
				// Start a new selection context, out with the old...
				if (SelectedRows.Count <= 1)
				{
				    CurrentCell = Rows[e.RowIndex].Cells[e.ColumnIndex];
				    Rows[e.RowIndex].Selected = true;

				    // Call Graph selection mode
				    if (GridCellClicked != null)
				        GridCellClicked(this, new GridCellClickEventArgs {Row = e.RowIndex});
				}
				Focus();
			}
		}


		private void OnColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
		{
			_columnDividerDoubleClicked = true;
		}


        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Get metadata to retain selected row

            string lastSelectedReportType = GridRowIsSelected ?SelectedReportType : string.Empty;
            string lastSelectedArea = GridRowIsSelected ? SelectedArea : string.Empty;

            var type = ((ColumnType)e.ColumnIndex);
            // The direction comes from VariableComparer for this grid and column. DataSource must
            // be a List<VariableColumns>; it is sorted in place and reassigned to rebind the rows.
            var sortOrder = VariableComparer.GetSortOrder(this, type);

            var variableColumns = (List<VariableColumns>)DataSource;
            variableColumns.Sort(new VariableComparer(type, sortOrder));
            DataSource = variableColumns;
            Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = sortOrder;
            ClearSelection();

            // The first row matching both report type and area becomes current again. With no
            // previous selection, nothing is reselected.
            if (!string.IsNullOrEmpty(lastSelectedReportType))
            {
                foreach (var row in Rows.Cast<DataGridViewRow>().Where(row => row.Cells[(int)ColumnType.ReportType].Value.ToString().Equals(lastSelectedReportType)
                                                                              && row.Cells[(int)ColumnType.Area].Value.ToString().Equals(lastSelectedArea)))
                {
                    CurrentCell = row.Cells[(int)ColumnType.Selected];
                    break;
                }
            }

			Invalidate();
		}

		#endregion
		// Determine the range of visible grid rows and assign to List<> to allow ticks to be set or cleared
		private List<DataGridViewRow> GetVisibleRows()
		{
			var visibleRows = new List<DataGridViewRow>();
			var start = FirstDisplayedScrollingRowIndex;
			// Partially shown rows are included. For example, a first displayed index of 10 with 5
			// rows displayed gives rows 10 to 14.
			var end = start + DisplayedRowCount(true) - 1;
			for (var i = start; i <= end; i++)
			{ 
				visibleRows.Add(Rows[i]);	
			}
			return visibleRows;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RenreMex
{
	/// <summary>
	/// One row of the variable grid; the grid's columns follow the order of the properties.
	/// </summary>
	public class VariableColumns
	{
		public VariableColumns() { }

		public VariableColumns(string reportType, string area, string unit)
		{
			ReportType = reportType;
			Area = area;
			DisplayUnits = unit;
			Units = unit;
		}

		/// <summary>The tick: non-null when the variable is plotted.</summary>
		[XmlIgnore]
		public Bitmap Selected { get; set; }
		public string ReportType { get; set; }
		public string Area { get; set; }
		public string DisplayUnits { get; set; }
		/// <summary>The source units.</summary>
		public string Units { get; set; }
	}

	/// <summary>
	/// The grid's columns by index.
	/// </summary>
	public enum ColumnType
	{
		Selected,
		ReportType,
		Area,
		DisplayUnits,
		Units
	}

	/// <summary>
	/// Orders grid rows by the text of one column.
	/// </summary>
	internal class VariableComparer : IComparer<VariableColumns>
	{
		private readonly ColumnType _column;
		private readonly SortOrder _order;

		public VariableComparer(ColumnType column, SortOrder order)
		{
			_column = column;
			_order = order;
		}

		/// <summary>Descending when the column's header shows Ascending, else Ascending.</summary>
		public static SortOrder GetSortOrder(Grid grid, ColumnType column)
		{
			return grid.Columns[(int)column].HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
		}

		public int Compare(VariableColumns x, VariableColumns y)
		{
			int result = string.Compare(Text(x), Text(y), StringComparison.Ordinal);
			return _order == SortOrder.Descending ? -result : result;
		}

		private string Text(VariableColumns row)
		{
			switch (_column)
			{
				case ColumnType.Selected: return row.Selected == null ? "" : "1";
				case ColumnType.ReportType: return row.ReportType;
				case ColumnType.Area: return row.Area;
				case ColumnType.DisplayUnits: return row.DisplayUnits;
				default: return row.Units;
			}
		}
	}

	/// <summary>
	/// The row of a clicked grid cell.
	/// </summary>
	public class GridCellClickEventArgs : EventArgs
	{
		public int Row { get; set; }
	}
}

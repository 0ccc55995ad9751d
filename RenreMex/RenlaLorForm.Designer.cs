using System.Windows.Forms;
using UtilityClasses;

namespace RenreMex
{
	partial class RenlaLorForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_menu = new MenuStrip();
			_fileMenu = new ToolStripMenuItem();
			_openItem = new ToolStripMenuItem();
			_openSessionItem = new ToolStripMenuItem();
			_saveSessionItem = new ToolStripMenuItem();
			_removeResultsItem = new ToolStripMenuItem();
			_dumpItem = new ToolStripMenuItem();
			_newGraphItem = new ToolStripMenuItem();
			_exitItem = new ToolStripMenuItem();
			_toolStrip = new ToolStrip();
			_resultsCombo = new ToolStripBindableComboBox();
			_crosshairButton = new ToolStripBindableButton();
			_split = new SplitContainer();
			_grid = new Grid();
			_tabs = new TabControl();
			_split.Panel1.SuspendLayout();
			_split.Panel2.SuspendLayout();
			_split.SuspendLayout();
			SuspendLayout();
			// 
			// _menu
			// 
			_fileMenu.DropDownItems.AddRange(new ToolStripItem[] { _openItem, _openSessionItem, _saveSessionItem, _removeResultsItem, _dumpItem, _newGraphItem, new ToolStripSeparator(), _exitItem });
			_menu.Items.Add(_fileMenu);
			_openItem.Click += OnOpenClick;
			_openSessionItem.Click += OnOpenSessionClick;
			_saveSessionItem.Click += OnSaveSessionClick;
			_removeResultsItem.Click += OnRemoveResultsClick;
			_dumpItem.Click += OnDumpClick;
			_newGraphItem.Click += OnNewGraphClick;
			_exitItem.Click += (s, e) => Close();
			// 
			// _toolStrip
			// 
			_resultsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_resultsCombo.Width = 250;
			_resultsCombo.SelectedIndexChanged += (s, e) => RefreshGrid();
			_crosshairButton.CheckOnClick = true;
			_crosshairButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
			_crosshairButton.CheckedChanged += OnCrosshairChanged;
			_toolStrip.Items.AddRange(new ToolStripItem[] { _resultsCombo, _crosshairButton });
			// 
			// _split
			// 
			_split.Dock = DockStyle.Fill;
			_split.Size = new System.Drawing.Size(1000, 590);
			_split.SplitterDistance = 420;
			_split.Panel1.Controls.Add(_grid);
			_split.Panel2.Controls.Add(_tabs);
			// 
			// _grid
			// 
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.AllowUserToDeleteRows = false;
			_grid.ReadOnly = true;
			_grid.RowHeadersVisible = false;
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_grid.MultiSelect = false;
			_grid.GridRowDoubleClicked += OnGridRowDoubleClicked;
			_grid.GridCellClicked += OnGridCellClicked;
			// 
			// _tabs
			// 
			_tabs.Dock = DockStyle.Fill;
			_tabs.SelectedIndexChanged += (s, e) => RefreshGrid();
			// 
			// RenlaLorForm
			// 
			ClientSize = new System.Drawing.Size(1000, 640);
			Controls.Add(_split);
			Controls.Add(_toolStrip);
			Controls.Add(_menu);
			MainMenuStrip = _menu;
			Name = "RenlaLorForm";
			_split.Panel1.ResumeLayout(false);
			_split.Panel2.ResumeLayout(false);
			_split.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		private MenuStrip _menu;
		private ToolStripMenuItem _fileMenu;
		private ToolStripMenuItem _openItem;
		private ToolStripMenuItem _openSessionItem;
		private ToolStripMenuItem _saveSessionItem;
		private ToolStripMenuItem _removeResultsItem;
		private ToolStripMenuItem _dumpItem;
		private ToolStripMenuItem _newGraphItem;
		private ToolStripMenuItem _exitItem;
		private ToolStrip _toolStrip;
		private ToolStripBindableComboBox _resultsCombo;
		private ToolStripBindableButton _crosshairButton;
		private SplitContainer _split;
		private Grid _grid;
		private TabControl _tabs;
	}
}

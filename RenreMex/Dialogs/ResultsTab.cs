using System.Windows.Forms;

namespace RenreMex.Dialogs
{
	/// <summary>
	/// A tab of the results area: a chart tab or a report tab.
	/// </summary>
	public class ResultsTab : TabPage
	{
		public ResultsTab() { }

		public ResultsTab(string label) : base(label) { }
	}
}

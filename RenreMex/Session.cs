using System.Collections.Generic;
using TalteDor;

namespace RenreMex
{
	/// <summary>
	/// What a session (.dsr) file holds: the results sets, the graph set of each chart tab, and
	/// each chart tab's zoom and crosshair.
	/// </summary>
	public class Session
	{
		public List<ResultsDataSet> ResultsSets { get; set; }
		public List<CGraphSet> GraphSets { get; set; }
		public List<TabSetting> TabSettings { get; set; }
	}
}

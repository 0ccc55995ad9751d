namespace BelreTec
{
	/// <summary>
	/// Labels of one report variable of a frequency; id is its position in that frequency.
	/// </summary>
	public class ResultVar
	{
		public int id;
		public string reportType;
		public string area;
		public string unit;
	}
}

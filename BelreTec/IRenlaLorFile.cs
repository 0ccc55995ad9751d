using System;
using System.Runtime.InteropServices;

namespace BelreTec
{
	/// <summary>
	/// COM interface of a results file.
	/// </summary>
	[ComVisible(true)]
	public interface IRenlaLorFile
	{
		DateTime StartDate { get; }
	}
}

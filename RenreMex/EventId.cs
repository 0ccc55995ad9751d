namespace RenreMex
{
	/// <summary>
	/// Identifiers for entries this program writes to the event log.
	/// </summary>
	public enum EventId
	{
		Source = 0,
		UnableToApplyStyle
	}
}

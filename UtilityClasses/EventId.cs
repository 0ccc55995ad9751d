namespace UtilityClasses
{
    /// <summary>
    /// Identifiers for entries written to the event log.
    /// </summary>
    public enum EventId
    {
        Source = 0,
        /// <summary>
        /// Tags the event-log entry written by Utils.LogException.
        /// </summary>
        GenericException = 1
    }
}

namespace TalteDor
{
    public enum EventId
    {
        /// <summary>
        /// Fixed at zero for the event source itself.
        /// </summary>
        Source = 0,

        // Add any other event ids you wish to define.
        // The numbers assigned should start at 2000.
        MinimalRange = 2000
    }
}

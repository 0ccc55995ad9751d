/*
 * Holds four integer indexes that together locate one results variable.
 */
namespace BelreTec
{
    public class ResultsVariable
    {
        public int AreaIndex { get; set; }
        public int ReportTypeIndex { get; set; }
        public int UnitIndex { get; set; }
        public int ScheduleIndex { get; set; }
    }
}

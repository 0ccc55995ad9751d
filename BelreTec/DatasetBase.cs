/*
 * Holds a dataset's offset, interval count and start, end and daylight-saving start and end dates.
 * The end and daylight-saving dates read back as null when unset, or when their stored month
 * equals the matching sentinel value on RenlaLorFile. The setters store whatever they are given,
 * so only the getters do this filtering.
 */
using UtilityClasses;

namespace BelreTec
{
    public class DatasetBase
    {
        #region Public Members

        #region Properties

        /// <summary>
        /// These backing fields keep the raw value, sentinel month included, so the getters can map
        /// it to null.
        /// </summary>
        private IntervalDate _endDate;
        private IntervalDate _dstStartDate;
        private IntervalDate _dstEndDate;

        public long Offset { get; set; }
        public IntervalDate StartDate { get; set; }
        public IntervalDate EndDate
        {
            get
            {
                if (_endDate == null) return null;
                // A month equal to this sentinel counts as no end date, so callers get the same
                // null as for a field that was never set.
                if (_endDate.Month == RenlaLorFile.EmptyEndDate)
                {
                    return null;
                }
                return _endDate;
            }
            set { _endDate = value; }
        }
        public IntervalDate DstStartDate
        {
            get
            {
                if (_dstStartDate == null) return null;
                if (_dstStartDate.Month == RenlaLorFile.EmptyDstStart)
                {
                    return null;
                }
                return _dstStartDate;
            }
            set { _dstStartDate = value; }
        }
        public IntervalDate DstEndDate
        {
            get
            {
                if (_dstEndDate == null) return null;
                if (_dstEndDate.Month == RenlaLorFile.EmptyDstEnd)
                {
                    return null;
                }
                return _dstEndDate;
            }
            set { _dstEndDate = value; }
        }
        public int IntervalCount { get; set; }
        /// <summary>
        /// These are virtual so that derived dataset types can override the count and the required
        /// flag.
        /// </summary>
        public virtual int ResultVariableCount { get; set; }
        public virtual bool IsRequired { get; set; }

        #endregion

        #endregion
    }
}

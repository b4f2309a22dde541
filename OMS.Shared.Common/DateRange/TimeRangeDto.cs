namespace OMS.Shared.Common.DateRange
{
    /// <summary>
    /// Time range with open ends when From or To is null.
    /// </summary>
    public class TimeRangeDto
    {
        public TimeRangeDto()
        {
        }

        public TimeRangeDto(double? from, double? to)
        {
            From = from;
            To = to;
        }

        public double? From { get; set; }

        public double? To { get; set; }

        /// <summary>
        /// Index to identify the time range in routing order.
        /// </summary>
        public int Index { get; set; }
    }
}

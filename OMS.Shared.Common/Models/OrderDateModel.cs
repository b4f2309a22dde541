/*
 * Holds an optional single date or from-to range, with a time frame type and a message.
 */
using OMS.Shared.Common.Models.Enums;

namespace OMS.Shared.Common.Models
{
	public class OrderDateModel
	{
		public DateTime? Date { get; set; }
		public DateTime? DateFrom { get; set; }
		public DateTime? DateTo { get; set; }
		public TimeFrameType TimeFrameType { get; set; }
		public string Message { get; set; }
	}
}

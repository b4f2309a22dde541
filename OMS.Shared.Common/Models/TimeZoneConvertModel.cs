/*
 * Request and result shapes for converting local time in a named zone, the result adding UTC time
 * and an integer offset.
 */
namespace OMS.Shared.Common.Models
{
	public class TimeZoneConvertInfo
	{
		public string Name { get; set; }

		public DateTime LocalTime { get; set; }

		public DateTime UtcTime { get; set; }

		public int Offset { get; set; }
	}
	
	public class TimeZoneConvertRequest
	{
		public string Name { get; set; }

		public DateTime LocalTime { get; set; }
	}
}

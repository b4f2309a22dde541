/*
 * Holds a date, a from-time, an optional to-time, a time frame type and a message, and formats
 * them for display. ToString writes the date with year, then the time or range with an optional
 * lowercased time-frame word and message; ToShortDateString drops the year, the word and the
 * message.
 */
using System.Text;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Shared.Common.Models
{
	public class OutputPresetTimeModel
	{
		public OutputPresetTimeModel()
		{
		}

		public OutputPresetTimeModel(DateTime dateTime, DateTime dateTimeFrom, DateTime? dateTimeTo = null)
		{
			this.DateTime = dateTime;
			this.DateTimeFrom = dateTimeFrom;
			this.DateTimeTo = dateTimeTo;
		}
		
		public OutputPresetTimeModel(DateTime dateTime, DateTime dateTimeFrom, DateTime? dateTimeTo, TimeFrameType timeFrameType, string message)
		{
			this.DateTime = dateTime;
			this.DateTimeFrom = dateTimeFrom;
			this.DateTimeTo = dateTimeTo;
			this.TimeFrameType = timeFrameType;
			this.Message = message;
		}

		public DateTime DateTime { get; set; }

		public DateTime DateTimeFrom { get; set; }

		public DateTime? DateTimeTo { get; set; }
		
		public TimeFrameType TimeFrameType { get; set; }
		
		public string Message { get; set; }

		public override string ToString()
		{
			var builder = new StringBuilder();

			builder.Append(this.DateTime.ToString("MM/dd/yyyy"));
			builder.Append(", ");
			// Equals compares DateTimeFrom with the nullable DateTimeTo, so a null end is never
			// equal and a single time prints only when both are set and identical.
			if (this.DateTimeFrom.Equals(this.DateTimeTo))
			{
				builder.Append(this.DateTimeFrom.ToString("hh:mm tt"));
			}
			else
			{
				// Between and None add no word; in an English culture, Between from 9:00 to 17:00
				// prints "09:00 AM - 05:00 PM" after the date.
				if (this.TimeFrameType != TimeFrameType.Between && this.TimeFrameType != TimeFrameType.None)
				{
					builder.Append($"{this.TimeFrameType.ToString().ToLowerInvariant()} ");
				}
				builder.Append(this.DateTimeFrom.ToString("hh:mm tt"));
				if (this.DateTimeTo != null)
				{
					builder.Append(" - ");
					builder.Append(this.DateTimeTo.Value.ToString("hh:mm tt"));
				}

				// The message is added only when the times differ, so equal times drop it together
				// with the time-frame word.
				if (!string.IsNullOrEmpty(this.Message))
				{
					builder.Append($", {this.Message}");
				}
			}

			return builder.ToString();
		}
		
		public string ToShortDateString()
		{
			var builder = new StringBuilder();

			builder.Append(this.DateTime.ToString("MM/dd"));
			builder.Append(", ");
			if (this.DateTimeFrom.Equals(this.DateTimeTo))
			{
				builder.Append(this.DateTimeFrom.ToString("hh:mm tt"));
			}
			else
			{
				builder.Append(this.DateTimeFrom.ToString("hh:mm tt"));
				if (this.DateTimeTo != null)
				{
					builder.Append(" - ");
					builder.Append(this.DateTimeTo.Value.ToString("hh:mm tt"));
				}
			}

			return builder.ToString();
		}
	}
}

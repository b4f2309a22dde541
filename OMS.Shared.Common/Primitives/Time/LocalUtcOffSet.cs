/*
 * Converts times with a fixed whole-hour UTC offset: local equals UTC plus the offset, and UTC
 * equals local minus it. Single values are shifted here; objects go to the helper with the offset
 * or its negation.
 */
namespace OMS.Shared.Common.Primitives.Time
{
	public class LocalUtcOffSet : ILocalTime
	{
		private readonly int _utcOffSet;
		private readonly Helpers.TimeZoneHelper _timeZoneHelper;

		public LocalUtcOffSet(int utcOffSet, Helpers.TimeZoneHelper timeZoneHelper)
		{
			this._utcOffSet = utcOffSet;
			this._timeZoneHelper = timeZoneHelper;
		}

		/// <summary>
		/// Null passes through as null in both directions.
		/// </summary>
		public DateTime? ConvertDateTime(DateTime? dateTime) => this.ConvertDateTimeInternal(dateTime);

		/// <summary>
		/// A non-null input always yields a value, so these overloads return the shifted time.
		/// </summary>
		public DateTime ConvertDateTime(DateTime dateTime) => this.ConvertDateTimeInternal(dateTime) ?? dateTime;

		/// <summary>
		/// Both directions make the same helper call; the sign of the offset passed
		/// decides the direction.
		/// </summary>
		public object ConvertObjectToUtc(object model)
		{
			this._timeZoneHelper.ConvertObjectOffSet(model, -this._utcOffSet);
			return model;
		}

		public object ConvertObjectToLocalTime(object model)
		{
			this._timeZoneHelper.ConvertObjectOffSet(model, this._utcOffSet);
			return model;
		}

		public DateTime? ConvertToUtc(DateTime? dateTime) => ConvertToUtcInternal(dateTime);

		public DateTime ConvertToUtc(DateTime dateTime) => ConvertToUtcInternal(dateTime) ?? dateTime;

		private DateTime? ConvertToUtcInternal(DateTime? dateTime)
		{
			var convertedDateTime = dateTime;
			if (!convertedDateTime.HasValue)
			{
				return null;
			}

			// With offset -5, local 09:00 becomes 14:00, marked Utc.
			convertedDateTime = convertedDateTime.Value.AddHours(-this._utcOffSet);
			convertedDateTime = DateTime.SpecifyKind(convertedDateTime.Value, DateTimeKind.Utc);

			return convertedDateTime;
		}

		private DateTime? ConvertDateTimeInternal(DateTime? dateTime)
		{
			var convertedDateTime = dateTime;
			if (!convertedDateTime.HasValue)
			{
				return null;
			}

			convertedDateTime = convertedDateTime.Value.AddHours(this._utcOffSet);
			// With offset -5, UTC 14:00 becomes 09:00 marked Local, the kind for the machine's own
			// zone, not the configured offset.
			convertedDateTime = DateTime.SpecifyKind(convertedDateTime.Value, DateTimeKind.Local);

			return convertedDateTime;
		}
	}
}

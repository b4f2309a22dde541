/*
 * Converts times between UTC and one system time zone through TimeZoneHelper, for single values
 * and for objects, which are passed to the helper and returned as the same instance.
 */
namespace OMS.Shared.Common.Primitives.Time
{
	public class LocalTimeZone : ILocalTime
	{
		private readonly Helpers.TimeZoneHelper _timeZoneHelper;
		private readonly TimeZoneInfo _timeZone;

		/// <summary>
		/// This constructor lets FindSystemTimeZoneById throw when the id is not a known system
		/// zone.
		/// </summary>
		public LocalTimeZone(string timeZoneId, Helpers.TimeZoneHelper timeZoneHelper)
			: this(TimeZoneInfo.FindSystemTimeZoneById(timeZoneId), timeZoneHelper)
		{
		}

		public LocalTimeZone(TimeZoneInfo timeZone, Helpers.TimeZoneHelper timeZoneHelper)
		{
			this._timeZone = timeZone;
			this._timeZoneHelper = timeZoneHelper;
		}

		public DateTime? ConvertDateTime(DateTime? dateTime) => this.ConvertDateTimeInternal(dateTime);

		/// <summary>
		/// The non-nullable overloads fall back to the input when the helper returns null.
		/// </summary>
		public DateTime ConvertDateTime(DateTime dateTime) => this.ConvertDateTimeInternal(dateTime) ?? dateTime;

		public object ConvertObjectToUtc(object model)
		{
			// The boolean is the only difference between the two object methods.
			this._timeZoneHelper.ConvertObjectTimeZone(model, true);
			return model;
		}

		public object ConvertObjectToLocalTime(object model)
		{
			this._timeZoneHelper.ConvertObjectTimeZone(model, false);
			return model;
		}

		public DateTime? ConvertToUtc(DateTime? dateTime) => this.ConvertToUtcInternal(dateTime);

		public DateTime ConvertToUtc(DateTime dateTime) => this.ConvertToUtcInternal(dateTime) ?? dateTime;

		public DateTime? ConvertToUtcInternal(DateTime? dateTime)
		{
			// Null returns null without calling the helper.
			if (!dateTime.HasValue)
			{
				return null;
			}

			return this._timeZoneHelper.ConvertTimeToUtc(this._timeZone, dateTime.Value);
		}

		private DateTime? ConvertDateTimeInternal(DateTime? dateTime) =>
			this._timeZoneHelper.GetLocalTime(dateTime, this._timeZone);
	}
}

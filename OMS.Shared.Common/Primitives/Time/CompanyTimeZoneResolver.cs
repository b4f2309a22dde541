/*
 * Chooses how a company's times are converted: a system time zone found by id, else by a title
 * matched as id or display name, else a fixed UTC hour offset, else an exception. Both results
 * share the injected TimeZoneHelper.
 */
namespace OMS.Shared.Common.Primitives.Time
{
	public class CompanyTimeZoneResolver
	{
		private readonly Helpers.TimeZoneHelper _timeZoneHelper;

		public CompanyTimeZoneResolver(Helpers.TimeZoneHelper timeZoneHelper) => this._timeZoneHelper = timeZoneHelper;

		public ILocalTime Resolve(string configuredTimeZone, int? utcOffSet) =>
			Resolve(null, configuredTimeZone, utcOffSet);

		public ILocalTime Resolve(string configuredTimeZoneId, string configuredTimeZone, int? utcOffSet)
		{
			// The id is tried first, so a valid id wins even when the title names another zone.
			var zone = this.FindById(configuredTimeZoneId) ?? this.Find(configuredTimeZone);
			if (zone is not null)
			{
				return new LocalTimeZone(zone, this._timeZoneHelper);
			}

			if (utcOffSet.HasValue)
			{
				return new LocalUtcOffSet(utcOffSet.Value, this._timeZoneHelper);
			}

			throw new InvalidOperationException($"The company time zone is not configured: both CurrentTimeZoneTitle and CurrentTimeZoneOffset are unusable (title was '{configuredTimeZone ?? "(null)"}'). Set the company time zone in Settings - scheduled work cannot decide what 'today' is without it.");
		}

		public TimeZoneInfo FindById(string timeZoneId)
		{
			if (string.IsNullOrWhiteSpace(timeZoneId))
			{
				return null;
			}

			// The id is trimmed here, while Find passes the title to the id lookup untrimmed.
			return TimeZoneInfo.TryFindSystemTimeZoneById(timeZoneId.Trim(), out var timeZone)
				? timeZone
				: null;
		}

		public TimeZoneInfo Find(string configuredTimeZone)
		{
			if (string.IsNullOrWhiteSpace(configuredTimeZone))
			{
				return null;
			}

			if (TimeZoneInfo.TryFindSystemTimeZoneById(configuredTimeZone, out var zone))
			{
				return zone;
			}

			// A title that is not a system id is matched against display names ignoring case; no
			// match gives null.
			return TimeZoneInfo
				.GetSystemTimeZones()
				.FirstOrDefault(x => string.Equals(x.DisplayName, configuredTimeZone, StringComparison.InvariantCultureIgnoreCase));
		}
	}
}

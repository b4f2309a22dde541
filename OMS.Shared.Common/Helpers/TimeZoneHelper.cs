/*
 * Converts dates between UTC and a process-wide local zone, and walks object graphs by reflection
 * to shift or convert writable DateTime properties in place. LocalTimeZone is static state shared
 * by all instances and the static offset helpers; when it is null, the machine zone is used.
 * ConvertObjectOffSet adds a fixed number of hours, while ConvertObjectTimeZone routes each value
 * through ConvertTimeToUtc or GetLocalTime. The remaining methods compute whole-hour offsets and
 * apply an offset change at a DST boundary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Helpers
{
    public class TimeZoneHelper
    {
        private static TimeZoneInfo _localTimeZone;

        public static TimeZoneInfo LocalTimeZone
        {
            get
            {
                return _localTimeZone ?? TimeZoneInfo.Local;
            }
            set
            {
                _localTimeZone = value;
            }
        }

        public static int UtcOffset
        {
            get
            {
                return GetUtcOffset(DateTime.Now);
            }
        }

        public DateTime? GetLocalTime(DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            return GetLocalTime(dateTime.Value);
        }

        /// <summary>
        /// The input is relabeled as UTC whatever its Kind, so 12:00 of any kind becomes 07:00 in a
        /// zone at UTC-5.
        /// </summary>
        public DateTime GetLocalTime(DateTime dateTime)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), LocalTimeZone);
        }

        public DateTime? GetLocalTime(DateTime? dateTime, TimeZoneInfo localTimeZone)
        {
            if (dateTime == null)
            {
                return null;
            }

            return GetLocalTime(dateTime.Value, localTimeZone);
        }

        public DateTime GetLocalTime(DateTime dateTime, TimeZoneInfo localTimeZone)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), localTimeZone);
        }

        public DateTime ConvertTimeToUtc(DateTime dateTime)
        {
            return ConvertTimeToUtc(LocalTimeZone, dateTime);
        }

        public DateTime ConvertTimeToUtc(TimeZoneInfo timeZone, DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime;
            }

            // Start with Unspecified so TimeZoneInfo doesn't reinterpret the existing kind on ConvertTimeToUtc.
            var newDate = DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);

            // Adjustment rules capture the DST delta used by this local date.
            if (timeZone.IsInvalidTime(newDate))
            {
                // A time inside a spring-forward gap does not exist, and ConvertTimeToUtc throws
                // on it. So the time is moved forward by the covering rule's daylight delta, or by
                // one hour when no rule covers the date: 02:30 on a change day becomes 03:30
                // before conversion.
                var adjustment = timeZone.GetAdjustmentRules()
                    .FirstOrDefault(r => r.DateStart <= newDate && r.DateEnd >= newDate)
                    ?.DaylightDelta ?? TimeSpan.FromHours(1);

                newDate = newDate.Add(adjustment);
            }

            return TimeZoneInfo.ConvertTimeToUtc(newDate, timeZone);
        }

        /// <summary>
        /// CAUTION!!!
        /// OffSetValue will only use to move DateTime variable between Timezones!!!
        ///
        /// DO NOT USE OffsetValue to add or subtract hours in DateTime value!
        ///
        /// For that you are should use default .NET mechanisms.
        ///
        /// <param name="model">Every object will be processed recursively, but no circular link processing</param>
        /// <param name="offSet">Offset value you want to change</param>
        /// </summary>
        public void ConvertObjectOffSet(object model, int offSet, PropertyInfo property = null)
        {
            // Recursion starts with property null and model as the root object. Each deeper call
            // passes the owning object as model together with the property to visit, and null
            // children end the walk here.
            if (model == null)
            {
                return;
            }

            var skip = property != null
                && AttributeHelper.GetAttributes<SkipUtcConversionAttribute>(property).Any();

            if (skip)
            {
                return;
            }

            // Below the root, the declared property type is used rather than the runtime type, so
            // properties that exist only on a derived runtime type are not visited.
            var type = property == null ? model.GetType() : property.PropertyType;
            var isCurrentTypeDateTime = type == typeof(DateTime) || type == typeof(DateTime?);
            var isCurrentTypeString = type == typeof(string);
            var isCurrentTypeStruct = type.IsValueType && !isCurrentTypeDateTime;
            var isCurrentTypeIterable = type.GetInterfaces().Contains(typeof(IEnumerable));
            var isCurrentTypeTimeZoneInfo = type == typeof(TimeZoneInfo);

            // Other value types, enums and strings hold no DateTime to shift. DateTime? counts as
            // a DateTime here, not as a struct.
            if (isCurrentTypeStruct || 
                type.IsEnum ||
                isCurrentTypeString)
            {
                return;
            } 

            // A collection reached through a property has each of its elements walked as a new
            // root. A collection passed directly as model is neither enumerated nor walked.
            if (isCurrentTypeIterable && property != null)
            {
                var source = property.GetValue(model) as IEnumerable;
                if (source != null)
                {
                    foreach (var item in source)
                    {
                        this.ConvertObjectOffSet(item, offSet, null);
                    }
                }
            }

            if (isCurrentTypeDateTime && property != null)
            {
                var value = property.GetValue(model);

                // A null DateTime? fails the pattern and is left unchanged. Read-only properties
                // and properties without a public setter are also skipped.
                if (value is DateTime dateTime)
                {
                    if (property.CanWrite && property.GetSetMethod() is { IsPublic: true })
                    {
                        //conversion to local timeZone
                        var deltaToProcess = TimeSpan.FromDays(1);
                        // Values within a day of DateTime.MinValue or MaxValue are written back
                        // unchanged, because AddHours near those limits would throw
                        // ArgumentOutOfRangeException.
                        if (dateTime >= DateTime.MaxValue - deltaToProcess ||
                            dateTime <= DateTime.MinValue + deltaToProcess)
                        {
                            property.SetValue(model, dateTime);

                            return;
                        }

                        var convertedToSystemZone = dateTime.AddHours(offSet);
                        property.SetValue(model, convertedToSystemZone);
                    }
                }

                return;
            }

            // TimeZoneInfo objects and collections are not descended into; any other object has
            // each public property visited in turn.
            if (!isCurrentTypeIterable && !isCurrentTypeTimeZoneInfo)
            {
                foreach (var current in type.GetProperties())
                {
                    var value = property == null ? model : property.GetValue(model);
                    this.ConvertObjectOffSet(value, offSet, current);
                }
            }
        }

        /// <summary>
        /// Uses the same walk and skip rules as ConvertObjectOffSet. Instead of a fixed shift, each
        /// writable DateTime goes through ConvertTimeToUtc or GetLocalTime with the shared
        /// LocalTimeZone, so the result follows DST for each value's own date.
        /// </summary>
        public void ConvertObjectTimeZone(object model, bool toUtc, PropertyInfo property = null)
        {
            if (model == null)
            {
                return;
            }

            var skip = property != null
                && AttributeHelper.GetAttributes<SkipUtcConversionAttribute>(property).Any();

            if (skip)
            {
                return;
            }

            var type = property == null ? model.GetType() : property.PropertyType;
            var isCurrentTypeDateTime = type == typeof(DateTime) || type == typeof(DateTime?);
            var isCurrentTypeString = type == typeof(string);
            var isCurrentTypeStruct = type.IsValueType && !isCurrentTypeDateTime;
            var isCurrentTypeIterable = type.GetInterfaces().Contains(typeof(IEnumerable));
            var isCurrentTypeTimeZoneInfo = type == typeof(System.TimeZoneInfo);

            if (isCurrentTypeStruct ||
                type.IsEnum ||
                isCurrentTypeString)
            {
                return;
            }

            if (isCurrentTypeIterable && property != null)
            {
                var source = property.GetValue(model) as IEnumerable;
                if (source != null)
                {
                    foreach (var item in source)
                    {
                        this.ConvertObjectTimeZone(item, toUtc, null);
                    }
                }
            }

            if (isCurrentTypeDateTime && property != null)
            {
                var value = property.GetValue(model);

                if (value is DateTime dateTime)
                {
                    if (property.CanWrite && property.GetSetMethod() is { IsPublic: true })
                    {
                        var convertedToSystemZone = toUtc ? ConvertTimeToUtc(dateTime) : GetLocalTime(dateTime);
                        property.SetValue(model, convertedToSystemZone);
                    }
                }

                return;
            }

            if (!isCurrentTypeIterable && !isCurrentTypeTimeZoneInfo)
            {
                foreach (var current in type.GetProperties())
                {
                    var value = property == null ? model : property.GetValue(model);
                    this.ConvertObjectTimeZone(value, toUtc, current);
                }
            }
        }

        public static int GetUtcOffset(DateTime dateTime)
        {
            return GetUtcOffset(LocalTimeZone, dateTime);
        }

        /// <summary>
        /// Only an unknown id is mapped to 0. Other failures from FindSystemTimeZoneById, such as a
        /// null id, propagate.
        /// </summary>
        public static int GetUtcOffset(string timeZone, DateTime dateTime)
        {
            TimeZoneInfo current;
            try
            {
                current = TimeZoneInfo.FindSystemTimeZoneById(timeZone);
            }
            catch (TimeZoneNotFoundException)
            {
                current = null;
            }

            if (current == null)
            {
                return 0;
            }

            return GetUtcOffset(current, dateTime);
        }

        /// <summary>
        /// Returns only the Hours component of the offset, so UTC+05:30 gives 5 and UTC-03:30 gives
        /// -3.
        /// </summary>
        public static int GetUtcOffset(TimeZoneInfo timeZone, DateTime dateTime)
        {
            return timeZone.GetUtcOffset(dateTime).Hours;
        }

        /// <summary>
        /// Steps hour by hour from dateTimeFrom up to, but excluding, dateTimeTo and returns the
        /// first hour at which the shared LocalTimeZone reports utcOffsetTo. utcOffsetFrom only
        /// serves to skip the search when the two offsets are equal.
        /// </summary>
        public DateTime? GetLightTimeAdjustmentDate(DateTime dateTimeFrom, int utcOffsetFrom, DateTime dateTimeTo, int utcOffsetTo)
        {
            if (utcOffsetFrom == utcOffsetTo)
            {
                return null;
            }

            for (var currentDateTime = dateTimeFrom; currentDateTime < dateTimeTo; currentDateTime = currentDateTime.AddHours(1))
            {
                var currentUtcOffset = TimeZoneHelper.GetUtcOffset(currentDateTime);
                if (currentUtcOffset == utcOffsetTo)
                {
                    return currentDateTime;
                }
            }

            return null;
        }

        public int DayOfWeekToInt(DayOfWeek dayOfWeek)
        {
            return dayOfWeek == DayOfWeek.Sunday ? 7 : (int)dayOfWeek;
        }

        /// <summary>
        /// Applies offSetFrom before the change point and offSetTo from it onward. With -5 and -4
        /// and a change at 02:00, 01:00 becomes 20:00 and 03:00 becomes 23:00, both on the previous
        /// day. Without a change point, or with equal offsets, offSetFrom is used.
        /// </summary>
        public DateTime? AdjustDate(DateTime? date, int offSetFrom, int offSetTo, DateTime? dayTimeAdjustment)
        {
            if (!date.HasValue)
            {
                return null;
            }

            if (offSetFrom == 0 && offSetTo == 0)
            {
                return date;
            }

            if (offSetFrom == offSetTo)
            {
                return date.Value.AddHours(offSetFrom);
            }

            if (!dayTimeAdjustment.HasValue)
            {
                return date.Value.AddHours(offSetFrom);
            }

            if (date < dayTimeAdjustment)
            {
                return date.Value.AddHours(offSetFrom);
            }

            return date.Value.AddHours(offSetTo);
        }

        /// <summary>
        /// Offsets here come from rounding TotalHours at the current UTC time, so UTC+05:30 gives 6
        /// because Convert rounds halves to even. GetUtcOffset gives 5 for the same zone.
        /// </summary>
        public IList<TimeZoneValue> GetSystemTimeZones()
        {
            var now = DateTime.UtcNow;

            return TimeZoneInfo.GetSystemTimeZones()
                .Select(s => new TimeZoneValue
                {
                    Title = s.DisplayName,
                    Offset = Convert.ToInt32(s.GetUtcOffset(now).TotalHours),
                    Id = s.Id,
                })
                .ToList();
        }

        /// <summary>
        /// Finds the system zone with the same display name, ignoring case, and copies its current
        /// offset and id into value in place. Returns true only when one of them changed, and false
        /// when value is null, unmatched or already current.
        /// </summary>
        public bool ShouldUpdateTimezoneOffset(TimeZoneValue value)
        {
            if (value == null)
            {
                return false;
            }

            var timezone = GetSystemTimeZones().FirstOrDefault(x => x.Title.Equals(value.Title, StringComparison.InvariantCultureIgnoreCase));

            if (timezone == null)
            {
                return false;
            }

            if (timezone.Offset == value.Offset && timezone.Id == value.Id)
            {
                return false;
            }

            value.Offset = timezone.Offset;
            value.Id = timezone.Id;

            return true;
        }
    }
}

/*
 * Builds display strings for order dates and time windows, and for how long ago something
 * happened. The OrderDateModel overloads return null for a null model and otherwise unpack it. The
 * overloads that take a message read a prefix and suffix from a ShipmentDateAndTimeMessage, then
 * hand off to ToUiLabelFormat or ToPdfLabelFormat, which differ in the order of the parts and in
 * how times are cased. The age helpers read the local clock, except ComposeLastDocSummary, which
 * is given the current time.
 */
using OMS.Shared.Common.Models;
using System;
using OMS.Shared.Common.Models.Enums;
using System.Collections.Generic;
using OMS.Shared.Common.Interfaces;
using System.Linq;
using System.Text;

namespace OMS.Shared.Common.Helpers
{
    public static class DateFromToHelper
    {
        public static string GetDateAndTime(OrderDateModel dateModel)
        {
            return dateModel == null
                ? null
                : GetDateAndTime(dateModel.Date, dateModel.DateFrom, dateModel.DateTo, dateModel.TimeFrameType, dateModel.Message);
        }

        /// <summary>
        /// With a null or empty message the message model is used as newly constructed, so Prefix
        /// and Sufix are whatever its constructor leaves; time parts are always shown because
        /// showTimeSelector is passed as true.
        /// </summary>
        public static string GetDateAndTime(DateTime? date, DateTime? dateFrom, DateTime? dateTo, TimeFrameType type, string message)
        {
            var messageModel = new ShipmentDateAndTimeMessage();
            if (!string.IsNullOrEmpty(message))
                messageModel.Deserialize(message);
            return ToUiLabelFormat(date, dateFrom, dateTo, true, type, messageModel.Prefix, messageModel.Sufix);
        }

        /// <summary>
        /// Same message handling as GetDateAndTime, but the string uses the report layout of
        /// ToPdfLabelFormat.
        /// </summary>
        public static string GetDateAndTimeForReport(DateTime? date, DateTime? dateFrom, DateTime? dateTo, TimeFrameType type, string message)
        {
            var messageModel = new ShipmentDateAndTimeMessage();
            if (!string.IsNullOrEmpty(message))
                messageModel.Deserialize(message);
            return ToPdfLabelFormat(date, dateFrom, dateTo, true, type, messageModel.Prefix, messageModel.Sufix);
        }

        public static string GetShortDateAndTime(OrderDateModel dateModel)
        {

            return dateModel == null ? null : GetShortDateAndTime(dateModel.Date, dateModel.DateFrom, dateModel.DateTo);
        }

        /// <summary>
        /// Returns null when date is null, and a dateFrom without a date is ignored. With date and
        /// dateFrom the text comes from OutputPresetTimeModel, with dateTo set only when present;
        /// with date alone it is a zero-padded month/day/year and a 12-hour time.
        /// </summary>
        public static string GetShortDateAndTime(DateTime? date, DateTime? dateFrom, DateTime? dateTo)
        {
            string result = null;
            if (date != null && dateFrom != null)
            {
                var model = new OutputPresetTimeModel(date.Value, dateFrom.Value);
                if (dateTo != null)
                {
                    model.DateTimeTo = dateTo.Value;
                }
                result = model.ToShortDateString();
            }
            else if (date != null)
            {
                result = date.Value.ToString("MM/dd/yyyy hh:mm tt");
            }

            return result;
        }

        /// <summary>
        /// Parts go in the order prefix, from time, to time, suffix, date, each followed by its
        /// separator so the date ends the string; prefix Deliver, from 09:00, to 11:00, type
        /// Between and no suffix give "Deliver, 09:00 AM - 11:00 AM " followed by the date.
        /// </summary>
        public static string ToUiLabelFormat(DateTime? date, DateTime? dateFrom, DateTime? dateTo, bool showTimeSelector, TimeFrameType? type, string prefix, string sufix)
        {
            var dateTimeString = new StringBuilder();

            if (!string.IsNullOrEmpty(prefix))
                dateTimeString.Append($"{prefix}, ");

            if (dateFrom != null && showTimeSelector)
            {
                var dateQualifier = string.Empty;
                // Between and None put no word before the from time; any other type is lowercased
                // and put in front, and a null type passes both checks and adds only a space.
                if (type != TimeFrameType.Between && type != TimeFrameType.None)
                {
                    dateQualifier = $"{type?.ToString().ToLowerInvariant()} ";
                }
                dateTimeString.Append($"{dateQualifier}{dateFrom.Value:hh:mm tt} ");
            }

            if (dateTo != null && showTimeSelector)
            {
                if (dateFrom != null)
                {
                    dateTimeString.Append("- ");
                }
                dateTimeString.Append($"{dateTo.Value:hh:mm tt} ");
            }

            if (!string.IsNullOrEmpty(sufix))
                dateTimeString.Append($"{sufix}, ");

            if (date != null)
            {
                dateTimeString.Append($"{date.Value:M/d/yyyy}");
            }
            return dateTimeString.ToString();
        }

        /// <summary>
        /// Puts the date first and lowercases times with no space before the marker, so 9 PM
        /// appears as 09:00pm; the suffix gets no trailing comma, and the string usually ends with
        /// a space.
        /// </summary>
        public static string ToPdfLabelFormat(DateTime? date, DateTime? dateFrom, DateTime? dateTo, bool showTimeSelector, TimeFrameType? type, string prefix, string sufix)
        {
            var dateTimeString = new StringBuilder();

            if (date != null)
                dateTimeString.Append($"{date.Value:M/d/yyyy} ");

            if (!string.IsNullOrEmpty(prefix))
            {
                dateTimeString.Append($"{prefix}");
                // The comma after the prefix is written only when a time or suffix follows, so a
                // label with only a prefix has no trailing separator.
                if (dateFrom != null || dateTo != null || !string.IsNullOrEmpty(sufix))
                {
                    dateTimeString.Append(", ");
                }
            }

            if (dateFrom != null && showTimeSelector)
            {
                var dateQualifier = string.Empty;
                if (type != TimeFrameType.Between && type != TimeFrameType.None)
                {
                    dateQualifier = $"{type?.ToString().ToLowerInvariant()} ";
                }
                var fromSting = dateFrom.Value.ToString("hh:mmtt").ToLower();
                dateTimeString.Append($"{dateQualifier}{fromSting} ");
            }

            if (dateTo != null && showTimeSelector)
            {
                if (dateFrom != null)
                {
                    dateTimeString.Append("- ");
                }
                var toSting = dateTo.Value.ToString("hh:mmtt").ToLower();
                dateTimeString.Append($"{toSting} ");
            }

            if (!string.IsNullOrEmpty(sufix))
                dateTimeString.Append($"{sufix}");

            return dateTimeString.ToString();
        }

        public static string DateTimeToDaysAgo(DateTime? dateTime, string prefix = null)
        {
            if (!dateTime.HasValue)
                return string.Empty;

            // TotalDays is cut toward zero, so spans under 24 hours and any future time fall into
            // the less-than-a-day branch; the capital L appears only when no prefix is given.
            var timeSpan = DateTime.Now - dateTime.Value;
            int days = (int)timeSpan.TotalDays;
            if (days > 0)
            {
                if (!string.IsNullOrEmpty(prefix))
                    return $"{prefix} {days} days ago";
                else
                    return $"{days} days ago";
            }

            else
            {
                if (!string.IsNullOrEmpty(prefix))
                    return prefix + " less than day ago";
                else
                    return "Less than day ago";
            }

        }

        /// <summary>
        /// Dates after now are clamped to zero and read as today. Months and years use integer
        /// division by 30 and 365: 45 days gives 1mo ago, 364 gives 12mo ago and 400 gives 1y ago,
        /// so a result looks like INV-1 (1mo ago).
        /// </summary>
        public static string ComposeLastDocSummary(string docNumber, DateTime? docDate, DateTime now)
        {
            if (string.IsNullOrEmpty(docNumber) || docDate == null) return null;
            var daysAgo = Math.Max(0, (int)(now - docDate.Value).TotalDays);
            string ageLabel;
            if (daysAgo <= 0)
                ageLabel = "today";
            else if (daysAgo == 1)
                ageLabel = "1d ago";
            else if (daysAgo < 30)
                ageLabel = daysAgo + "d ago";
            else if (daysAgo < 365)
                ageLabel = (daysAgo / 30) + "mo ago";
            else
                ageLabel = (daysAgo / 365) + "y ago";
            return docNumber + " (" + ageLabel + ")";
        }

        public static string DateTimeToTimeAgo(DateTime? dateTime, string prefix = null)
        {
            if (!dateTime.HasValue)
                return String.Empty;

            var timeSpan = DateTime.Now - dateTime.Value;

            // Units run from largest to smallest so Find returns the coarsest nonzero one: 10 days
            // gives year 0, month 0 and week 1, so week with value 1 is chosen.
            var timeUnits = new List<ITimeUnit>
            {
                new TimeUnit("year", (int)timeSpan.TotalDays / 365),
                new TimeUnit("month", (int)timeSpan.TotalDays / 30),
                new TimeUnit("week", (int)timeSpan.TotalDays / 7),
                new TimeUnit("day", (int)timeSpan.TotalDays),
                new TimeUnit("hour", (int)timeSpan.TotalHours),
                new TimeUnit("minute", (int)timeSpan.TotalMinutes)
            };

            var firstNotZeroTimeUnit = timeUnits.Find((unit) => unit.Value > 0);

            // Spans under a minute and future times have no positive unit, since all their values
            // are zero or negative, so a zero-minute unit is used instead.
            if (firstNotZeroTimeUnit == null)
            {
                firstNotZeroTimeUnit = new TimeUnit("minute", 0);
            }

            return firstNotZeroTimeUnit.ToString(prefix);
        }
    }
}

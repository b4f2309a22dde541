/*
 * Formats reader-local times with one fixed 12-hour pattern that includes an AM/PM designator, and
 * the nullable overload passes null through. ToString uses the current culture, so the "/"
 * separator and the designator follow that culture.
 */
using System;

namespace OMS.Shared.Common.Helpers
{
    public static class CrossSystemEventTime
    {
        public const string LogHeadingFormat = "MM/dd/yyyy, hh:mm tt";
        public const string RemoteEventDateTag = "<RemoteEventDate>";

        public static string Format(DateTime readerLocalTime)
        {
            return readerLocalTime.ToString(LogHeadingFormat);
        }

        public static string Format(DateTime? readerLocalTime)
        {
            return readerLocalTime == null ? null : Format(readerLocalTime.Value);
        }
    }
}

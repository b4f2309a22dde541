/*
 * Attribute attaching one read-only status color string, stored as given, to any kind of target.
 */
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.All)]
    public class StatusColorAttribute : Attribute
    {
        public StatusColorAttribute(string statusColor)
        {
            StatusColor = statusColor;
        }
        public string StatusColor { get; }
    }
}

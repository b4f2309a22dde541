/*
 * Property attribute, allowed several times on one property, tagging it with an EmailShortcutType
 * plus an optional format, inner property name and priority.
 */
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Shared.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class EmailShortcutAttribute : Attribute
    {
        public EmailShortcutAttribute(EmailShortcutType shortcutType, string format)
        {
            ShortcutType = shortcutType;
            Format = format;
        }
        /// <summary>
        /// Leaves Format and InnerPropertyName null and Priority 0 unless they are set as named
        /// arguments.
        /// </summary>
        public EmailShortcutAttribute(EmailShortcutType shortcutType)
        {
            ShortcutType = shortcutType;
        }
        public EmailShortcutType ShortcutType { get; set; }
        public string InnerPropertyName { get; set; }
        public string Format { get; set; }
        public int Priority { get; set; }
    }
}

/*
 * Fills email templates by replacing shortcut display names with values read, by reflection, from
 * the template object's properties marked with EmailShortcutAttribute. ParseEmailShortcuts groups
 * these properties by shortcut type. For each shortcut found in the text, it takes the
 * lowest-priority property holding a value and may read an inner property. It then formats the
 * value, HTML-encodes it if asked, and replaces both the raw and the &amp;-escaped display name.
 * ReplaceLink and Replace each make a single substitution.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Emails;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;

namespace OMS.Shared.Common.Helpers.Email
{
    /// <summary>
    /// Pairs one attribute occurrence with the property that carries it; a property with several
    /// EmailShortcutAttributes yields one entry per attribute.
    /// </summary>
    class PropEmailShortcut(string innerPropertyName, string format, int priority, PropertyInfo property)
    {
        public string InnerPropertyName { get; set; } = innerPropertyName;

        public string Format { get; set; } = format;
        public int Priority { get; set; } = priority;
        public PropertyInfo Property { get; set; } = property;
    }

    public static class EmailShortcutsHelper
    {

        /// <summary>
        /// Escapes &amp; only when no &amp;amp; is present at all. "A &amp; B" becomes "A &amp;amp;
        /// B", while both "A &amp;amp; B" and "A &amp; B &amp;amp; C" come back unchanged.
        /// </summary>
        public static string FormatShortcut(string displayName)
        {
            return !string.IsNullOrEmpty(displayName) && displayName.Contains('&') && !displayName.Contains("&amp;")
                ? displayName.Replace("&", "&amp;")
                : displayName;
        }

        public static string ParseEmailShortcuts(string textParam,
            IEnumerable<EmailShortcutDto> emailShortcuts,
            object templateOrder,
            bool needHtmlEncode = false)
        {
            if (string.IsNullOrEmpty(textParam))
            {
                return textParam;
            }

            if (templateOrder == null)
            {
                return textParam;
            }

            string text = textParam;
            // Removes an [l] or [L] marker that sits directly before another bracket, so
            // "[l][[Name]]" becomes "[[Name]]" before matching.
            text = Regex.Replace(text, @"\[[lL]\](?=\[)", string.Empty);
            // Group them by ShortcutType and keep a track of Priority
            // Once we get via the sorted priority, we can pick the first one, which will have the least Priority number
            List<PropertyInfo> props = [.. templateOrder.GetType().GetProperties()
                .Where(prop => Attribute.IsDefined(prop, typeof(EmailShortcutAttribute)))];
            // Maps each shortcut type to every property entry that can supply it; Priority decides
            // among them later.
            Dictionary<EmailShortcutType, IList<PropEmailShortcut>> propDict = [];
            foreach (PropertyInfo prop in props)
            {
                foreach (EmailShortcutAttribute attr in prop.GetCustomAttributes(true).Where(x => x is EmailShortcutAttribute).ToList())
                {
                    if (propDict.Keys.Contains(attr.ShortcutType))
                    {
                        propDict[attr.ShortcutType].Add(new PropEmailShortcut(attr.InnerPropertyName, attr.Format, attr.Priority, prop));
                    }
                    else
                    {
                        propDict.Add(attr.ShortcutType, [new PropEmailShortcut(attr.InnerPropertyName, attr.Format, attr.Priority, prop)]);
                    }
                }
            }

            foreach (EmailShortcutDto shortcut in emailShortcuts)
            {
                string innerPropertyName = null;
                // Presence is tested in both spellings against the input text, not the partly
                // replaced one. A shortcut type with no matching property leaves its display name
                // in the text.
                if (textParam.Contains(FormatShortcut(shortcut.DisplayName)) || textParam.Contains(shortcut.DisplayName))
                {
                    if (propDict.TryGetValue(shortcut.ShortcutType, out IList<PropEmailShortcut> propEmailShortcuts))
                    {
                        object value = null;
                        // The default is the entry with the lowest Priority; the loop then takes
                        // the first entry, in Priority order, whose value is non-null. If all
                        // values are null, value stays null and the default entry's inner name and
                        // format still apply.
                        PropEmailShortcut propEmailShortcut = propEmailShortcuts.MinBy(x => x.Priority);
                        foreach (PropEmailShortcut curPropEmailShortcut in propEmailShortcuts.OrderBy(x => x.Priority))
                        {
                            value = curPropEmailShortcut.Property.GetValue(templateOrder);
                            if (value != null)
                            {
                                propEmailShortcut = curPropEmailShortcut;
                                break;
                            }
                        }

                        innerPropertyName = propEmailShortcut.InnerPropertyName;
                        string format = propEmailShortcut.Format;

                        if (!string.IsNullOrWhiteSpace(innerPropertyName))
                        {
                            // With an inner name set, the value becomes that property of the
                            // object when it exists; if the inner property is missing, the outer
                            // value is kept.
                            PropertyInfo innerProp = value?.GetType().GetProperties()
                                .FirstOrDefault(x => x.Name == innerPropertyName);
                            if (innerProp != null)
                            {
                                value = innerProp.GetValue(value);
                            }
                        }

                        string newValue = string.Empty;
                        // A DateTime renders as a short date in the current culture; any other
                        // value uses ToString, and null becomes empty.
                        if (value is DateTime)
                        {
                            newValue = ((DateTime?)value).Value.ToShortDateString();
                        }
                        else
                        {
                            newValue = value?.ToString() ?? string.Empty;
                        }

                        if (!string.IsNullOrEmpty(format))
                        {
                            // A format overrides that text and is applied to the raw value, so
                            // "Total: {0}" with 5 gives "Total: 5".
                            newValue = string.Format(format, value);
                        }

                        if (needHtmlEncode) // if we want to show the email on UI, we need to encode html special character, for example, change & to &amp;
                        {
                            // Example: "A & <b>B</b>" encodes to "A &amp; &lt;b&gt;B&lt;/b&gt;".
                            newValue = HttpUtility.HtmlEncode(newValue);
                        }

                        // Both spellings are replaced, so the value lands whether the body holds &
                        // or &amp;.
                        text = text
                            .Replace(FormatShortcut(shortcut.DisplayName), newValue)
                            .Replace(shortcut.DisplayName, newValue);
                    }
                }
            }

            return text;
        }

        public static string ReplaceLink(string text, string link, string linkTemplate, string linkShortcut)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(linkShortcut))
            {
                return text;
            }

            // An empty link removes the placeholder; otherwise linkTemplate receives the link as
            // {0}.
            if (string.IsNullOrEmpty(link))
            {
                text = text.Replace(linkShortcut, string.Empty);
            }
            else
            {
                text = text.Replace(linkShortcut, string.Format(linkTemplate, link));
            }

            return text;
        }


        public static string Replace(string text, string shortcut, string newValue)
        {
            // A null newValue leaves the shortcut in place, while an empty string removes it.
            if (string.IsNullOrEmpty(shortcut) || string.IsNullOrEmpty(text) || newValue == null)
            {
                return text;
            }

            return text.Replace(shortcut, newValue);
        }
    }
}

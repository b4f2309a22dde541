using System.Reflection;
using System.Text.RegularExpressions;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Emails;

namespace OMS.Shared.Common.Helpers.Email
{
    /// <summary>
    /// For user task emails, collapses shortcuts that identify the recipient
    /// (assignee, creator, sales rep, or task recipient) to second-person wording,
    /// e.g. "[[AssigneeName]]" becomes "you" and "[[AssigneeName]]'s" becomes "your".
    /// The rewrite is skipped for a shortcut when the rendered value does not match the recipient,
    /// so other people's names are preserved.
    /// </summary>
    public static class RecipientYouShortcutRewriter
    {
        /// <summary>
        /// Only these types are rewritten. Any other shortcut keeps its rendered value even when it
        /// equals the recipient.
        /// </summary>
        private static readonly HashSet<EmailShortcutType> RecipientIdentityShortcutTypes = new()
        {
            EmailShortcutType.UserTaskAssigneeName,
            EmailShortcutType.UserTaskCreatedByName,
            EmailShortcutType.UserTaskSalesRep,
            EmailShortcutType.UserTaskRecipientName
        };

        /// <summary>
        /// Returns <paramref name="text"/> with recipient-identity shortcuts rewritten to "you"
        /// whenever their rendered value resolves to the recipient's name, email, or phone.
        /// </summary>
        /// <param name="text">The (HTML) email body text containing the shortcuts.</param>
        /// <param name="shortcuts">The available shortcut definitions.</param>
        /// <param name="contextDto">The template order/context DTO holding the shortcut values.</param>
        /// <param name="recipientName">Display name of the recipient.</param>
        /// <param name="recipientEmail">Email address of the recipient.</param>
        /// <param name="recipientPhone">Phone number of the recipient.</param>
        public static string Rewrite(string text,
            IEnumerable<EmailShortcutDto> shortcuts,
            object contextDto,
            string recipientName,
            string recipientEmail = null,
            string recipientPhone = null)
        {
            if (string.IsNullOrEmpty(text) || contextDto == null || shortcuts == null)
            {
                return text;
            }

            bool hasName = !string.IsNullOrWhiteSpace(recipientName);
            bool hasEmail = !string.IsNullOrWhiteSpace(recipientEmail);
            bool hasPhone = !string.IsNullOrWhiteSpace(recipientPhone);

            // With no name, email or phone there is nothing to compare against, so the text is
            // returned as is.
            if (!hasName && !hasEmail && !hasPhone)
            {
                return text;
            }

            // Map each email-shortcut type to the first property on the context DTO carrying it.
            Dictionary<EmailShortcutType, PropertyInfo> propertiesByShortcutType = new();
            // Unlike ParseEmailShortcuts, Priority is ignored here. The first property reflection
            // returns for a type is the one compared.
            foreach (PropertyInfo prop in contextDto.GetType().GetProperties())
            {
                foreach (EmailShortcutAttribute attribute in prop.GetCustomAttributes(typeof(EmailShortcutAttribute), inherit: true).Cast<EmailShortcutAttribute>())
                {
                    if (!propertiesByShortcutType.ContainsKey(attribute.ShortcutType))
                    {
                        propertiesByShortcutType.Add(attribute.ShortcutType, prop);
                    }
                }
            }

            foreach (EmailShortcutDto shortcut in shortcuts)
            {
                if (shortcut is null
                    || string.IsNullOrEmpty(shortcut.DisplayName)
                    || !RecipientIdentityShortcutTypes.Contains(shortcut.ShortcutType)
                    || text.IndexOf(shortcut.DisplayName, StringComparison.Ordinal) < 0
                    || !propertiesByShortcutType.TryGetValue(shortcut.ShortcutType, out PropertyInfo prop))
                {
                    continue;
                }

                string value = prop.GetValue(contextDto)?.ToString();
                if (string.IsNullOrWhiteSpace(value)
                    || !((hasName && string.Equals(value.Trim(), recipientName.Trim(), StringComparison.OrdinalIgnoreCase))
                        || (hasEmail && string.Equals(value.Trim(), recipientEmail.Trim(), StringComparison.OrdinalIgnoreCase))
                        || (hasPhone && string.Equals(value.Trim(), recipientPhone.Trim(), StringComparison.OrdinalIgnoreCase))))
                {
                    continue;
                }

                // Escaping makes the brackets of "[[...]]" names literal in the pattern. The
                // lookbehind skips shortcuts prefixed by a [l] marker, which ParseEmailShortcuts
                // later strips.
                string escaped = Regex.Escape(shortcut.DisplayName);

                // Possessive ('s / a typographic apostrophe) must collapse first, otherwise
                // replacing the bare name would leave a stray "you's"/"your's".
                text = Regex.Replace(text, @"(?<!\[[lL]\])" + escaped + @"(?:'s|’s)", "your");
                // Example: "[[AssigneeName]]'s task for [[AssigneeName]]" becomes "your task for
                // you". Matching of the display name is case-sensitive.
                text = Regex.Replace(text, @"(?<!\[[lL]\])" + escaped, "you");
            }

            return text;
        }
    }
}

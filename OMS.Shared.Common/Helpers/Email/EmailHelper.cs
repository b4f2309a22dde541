/*
 * Parses, merges and validates email addresses held in delimited strings. SplitEmails cuts on the
 * shared separator set, trims each part and drops empties. MergeEmails runs each entry of each
 * list through SplitEmails and removes duplicates. GetFirstValidEmail checks comma- or
 * semicolon-separated parts with IsValidEmail.
 */
using OMS.Shared.Common.Constants;
using System.Net.Mail;

namespace OMS.Shared.Common.Helpers.Email
{
    public static class EmailHelper
    {
        public static List<string> SplitEmails(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return [];
            }

            return input
                .Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
        }

        public static List<string> MergeEmails(params IEnumerable<string>[] emailLists)
        {
            List<string> result = [];
            HashSet<string> comparer = new(StringComparer.OrdinalIgnoreCase); // case-insensitive dedupe

            foreach (IEnumerable<string> list in emailLists)
            {
                if (list is null)
                {
                    continue;
                }

                foreach (string email in list.SelectMany(SplitEmails))
                {
                    if (comparer.Add(email))
                    {
                        result.Add(email);
                    }
                }
            }

            return result;
        }

        public static string GetFirstValidEmail(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return string.Empty;
            }

            foreach (string email in input.Split([',', ';'], StringSplitOptions.RemoveEmptyEntries))
            {
                string trimmed = email.Trim();

                if (IsValidEmail(trimmed))
                {
                    return trimmed;
                }
            }

            return string.Empty;
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                // Any exception from the MailAddress constructor, including on null or empty
                // input, counts as invalid.
                _ = new MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}

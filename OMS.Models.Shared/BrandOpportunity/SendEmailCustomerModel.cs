/*
 * Holds one customer's main and CC email addresses and joins them into a single
 * semicolon-separated string for sending.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.BrandOpportunity
{
    public class SendEmailCustomerModel
    {
        public long CustomerId { get; set; }
        public string MainEmail { get; set; }
        public IList<string> CCEmails { get; set; }

        /// <summary>
        /// Main address first, then CCs, with repeats dropped and the first kept; e.g. main A with
        /// CCs B and A gives "A;B". A null or empty main is skipped, and the result is null when no
        /// address remains.
        /// </summary>
        public string GetCombinedEmails()
        {
            var emails = new List<string>();
            if (!string.IsNullOrEmpty(MainEmail))
            {
                emails.Add(MainEmail);
            }
            if (CCEmails?.Count > 0)
            {
                emails.AddRange(CCEmails);
            }
            if (emails.Any())
            {
                return string.Join(";", emails.Distinct());
            }
            else
            {
                return null;
            }
        }
    }
}

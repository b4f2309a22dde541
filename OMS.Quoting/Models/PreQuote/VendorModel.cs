/*
 * One vendor on a new quote request, with its message, its reject settings and the recipient
 * emails. SendTo returns a new array on each read, so recipients can be added only through
 * AddEmailsIfNotExist.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.PreQuote
{
    public class VendorModel
    {
        private readonly List<string> _sendTo;

        public VendorModel()
        {
            _sendTo = new List<string>();
        }

        public long VendorId { get; set; }

        public string Message { get; set; }

        public string[] SendTo => _sendTo.ToArray();

        public bool ShowUnquotedSoItems { get; set; }

        public bool PreReject { get; set; }

        public string RejectReason { get; set; }

        public void AddEmailsIfNotExist(string[] emails)
        {
            foreach (var e in emails)
            {
                if (!_sendTo.Contains(e))
                {
                    _sendTo.Add(e);
                }
            }
        }
    }
}

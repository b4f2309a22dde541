/*
 * Per-vendor settings: personal message, unquoted-items flag, recipients, and a pre-reject flag
 * with a reason.
 */
namespace OMS.Quoting.Models.TenderOrder.Create
{
    public class QuotingVendorServerModel
    {
        public long VendorId { get; set; }

        public string PersonalMessageToVendor { get; set; }

        public bool ShowUnquotedSoItems { get; set; }

        /// <summary>
        /// Nullable array, so null means no recipients were supplied, as opposed to an empty list.
        /// </summary>
        public string[]? SendTo { get; set; }

        public bool PreReject { get; set; }

        public string RejectReason { get; set; }
    }
}

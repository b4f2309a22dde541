/*
 * Recent-transaction quote entry for a panel, adding an optional vendor id and received, pending
 * and approved flags.
 */
using OMS.Domain.Models.RecentTransaction;
using OMS.Quoting.Models.Enums;

namespace OMS.Quoting.Models.VendorQuote
{
    public class VendorQuotePanelInfoModel : RecentTransactionQuoteModel
    {
        #region Properties

        public long? VendorId { get; set; }

        public bool IsReceived { get; set; }

        public bool Pending { get; set; }

        public bool IsApproved { get; set; }

        #endregion
    }
}

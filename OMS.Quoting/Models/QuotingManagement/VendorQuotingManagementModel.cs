/*
 * A vendor quoting management row that adds the vendor name, its quote requests with their
 * statuses, and a quote count that is kept as text.
 */
using System.Collections.Generic;

namespace OMS.Quoting.Models.QuotingManagement
{
    public class VendorQuotingManagementModel : QuotingManagementBaseModel
    {
        #region Properties

        public List<VendorQuoteRequestModel> Vendors { get; set; }

        public string VendorName { get; set; }

        public string CountOfQuotes { get; set; }

        #endregion
    }
}

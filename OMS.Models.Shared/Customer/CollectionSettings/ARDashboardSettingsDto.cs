using OMS.Shared.Common.Enums.CollectionSettings;

namespace OMS.Models.Shared.Customer.CollectionSettings
{
    /// <summary>
    /// User-configurable preferences for the AR Dashboard, flattened into a single shape.
    /// </summary>
    public class ARDashboardSettingsDto
    {
        /// <summary>Default assignee. <see langword="null"/> = Unassigned.</summary>
        public long? DefaultAssigneeUserId { get; set; }

        /// <summary>Display name of the default assignee.</summary>
        public string DefaultAssigneeName { get; set; }

        /// <summary>Days between collection request and vendor payment.</summary>
        public int AvgVendorPaymentDays { get; set; }

        /// <summary>Annual borrowing rate percentage.</summary>
        public decimal AnnualBorrowingRatePct { get; set; }

        /// <summary>Default sort for the To Do Queue.</summary>
        public string DefaultTodoSortKey { get; set; }

        /// <summary>
        /// Default packaging mode for the request attachment PDF.
        /// </summary>
        public PdfPackagingMode RequestPdfPackagingMode { get; set; }

        /// <summary>
        /// Default packaging mode for the invoice-download PDF.
        /// </summary>
        public PdfPackagingMode InvoicePdfPackagingMode { get; set; }

        /// <summary>
        /// When <see langword="true"/> (default), the request PDF attachment bundles
        /// invoices and their linked packing slips.
        /// </summary>
        public bool RequestIncludePackingSlips { get; set; } = true;

        /// <summary>
        /// Same as <see cref="RequestIncludePackingSlips"/> but applies to
        /// the invoice-download PDF. Default on.
        /// </summary>
        public bool InvoiceIncludePackingSlips { get; set; } = true;

        /// <summary>
        /// Folder name for the dashboard's primary tab. Default "AR Inbox".
        /// </summary>
        public string ArInboxLabel { get; set; } = "AR Inbox";

        /// <summary>
        /// Days to push the collection request out when following up later. Default 1.
        /// </summary>
        public int RequestFollowUpDelayDays { get; set; } = 1;
    }
}

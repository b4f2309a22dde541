using System;
using System.Collections.Generic;
using OMS.Models.Shared.Contact;

namespace OMS.Models.Shared.Outlook
{
    /// <summary>
    /// One candidate contact matched from an incoming e-mail. MatchReasons may hold several
    /// signals, while the top-level signal fields describe a single match. Nullable counts and
    /// totals are left unset when not loaded. The 120-day lists give the snapshot documents behind
    /// the 120-day counts.
    /// </summary>
    public class ContactMatchDto
    {
        public long Id { get; set; }
        public ContactLookupKind EntityType { get; set; }
        public string DisplayName { get; set; }
        public IncomingSignal IncomingSignal { get; set; }
        public MatchedOmsField MatchedOmsField { get; set; }
        public string MatchedOnDetail { get; set; }
        public IList<ContactMatchReason> MatchReasons { get; set; }
        public DateTime? MostRecentInteractionAt { get; set; }
        public decimal? OpenBalance { get; set; }
        public int? OpenTasksCount { get; set; }
        public int? OrdersCount90d { get; set; }
        public string LastOrderNumber { get; set; }
        public DateTime? LastOrderDate { get; set; }
        public string LastOrderSummary { get; set; }
        public string ContactEmail { get; set; }

        /// <summary>
        /// Sale orders count in the last 120 days.
        /// </summary>
        public int? SaleOrdersCount120d { get; set; }

        public int? InvoicesCount120d { get; set; }

        /// <summary>
        /// Customer payments count in the last 120 days.
        /// </summary>
        public int? PaymentsCount120d { get; set; }

        public int? ShipOrdersCount120d { get; set; }

        #region Company summary fields

        /// <summary>
        /// Parent customer id.
        /// </summary>
        public long? ParentId { get; set; }

        /// <summary>
        /// Parent customer's full name.
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// Sale orders in the last 120 days.
        /// </summary>
        public IList<ContactDocumentSnapshotItem> SaleOrders120d { get; set; }

        /// <summary>
        /// Invoices in the last 120 days.
        /// </summary>
        public IList<ContactDocumentSnapshotItem> Invoices120d { get; set; }

        /// <summary>
        /// Payments in the last 120 days.
        /// </summary>
        public IList<ContactDocumentSnapshotItem> Payments120d { get; set; }

        /// <summary>
        /// Ship orders in the last 120 days.
        /// </summary>
        public IList<ContactDocumentSnapshotItem> ShipOrders120d { get; set; }

        #endregion
    }

    /// <summary>
    /// One signal-to-field pairing that explains why the contact matched.
    /// </summary>
    public class ContactMatchReason
    {
        public IncomingSignal IncomingSignal { get; set; }
        public MatchedOmsField MatchedOmsField { get; set; }
        public string MatchedOnDetail { get; set; }
    }
}

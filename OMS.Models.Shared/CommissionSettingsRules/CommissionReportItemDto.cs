using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	/// <summary>
	/// Report row. It can also be a totals footer when IsTotalFooter is set.
	/// </summary>
	public class CommissionReportItemDto : IIdModel, IAttentionNeededHeaderDto
	{
        public CommissionReportItemDto()
        {
            // Starts empty so that bands can be appended without a null check.
            this.ComplexCommission = new List<ComplexCommissionDto>();
        }

        public NameDto SalesRep { get; set; }

        public IList<NameDto> Orders { get; set; }

		public IList<NameDto> Customers { get; set; }

		public decimal? OrderTotal { get; set; }

		public decimal? SalesTotal { get; set; }

		public decimal? Commission { get; set; }

		public decimal? OverrideCommission { get; set; }

		public decimal? CommissionPercent { get; set; }

		public decimal? OverrideCommissionPercent { get; set; }

		public bool OverrideByCustomer { get; set; }

		public CommissionType CommissionType { get; set; }

		/// <summary>
		/// The type actually applied, which may differ from CommissionType after an override.
		/// </summary>
		public CommissionType ActualCommissionType { get; set; }

		public CommissionBase CommissionBase { get; set; }

		public CommissionBase ActualCommissionBase{ get; set; }

        public IList<ComplexCommissionDto> ComplexCommission { get; set; }

		public NameDto Bill { get; set; }

		/// <summary>
		/// are these totals?
		/// </summary>
		public bool IsTotalFooter { get; set; }

		/// <summary>
		/// Dates marked SkipUtcConversion are sent as stored, with no UTC shift.
		/// </summary>
		[SkipUtcConversion]
		public DateTime? Date { get; set; }

		public long? Id { get; set; }

		public decimal? OpenBalance { get; set; }

		/// <summary>
		/// For the Open Invoices branch: most recent Payment.Date among the
		/// Invoices' Transactions. Used by the /reports/commissions
		/// Attention-Needed "Unpaid Invoice" check.
		/// </summary>
		[SkipUtcConversion]
		public DateTime? MaxPaymentDate { get; set; }

		/// <summary>
		/// For the Paid Bill branch: most recent Payment.Date among the bills'
		/// Transactions. Distinct from the row's <see cref="Date"/>, which the
		/// Bill branch sets to BillDate (the bill's own effective date) for the
		/// client-side date-range filter — but Paid classification uses bill-
		/// payment recency, not bill recency.
		/// </summary>
		[SkipUtcConversion]
		public DateTime? MaxAppliedDateDate { get; set; }

		[SkipUtcConversion]
		public DateTime? BillDate { get; set; }

		/// <summary>
		/// Terms that will be used for commission calculation.
		/// </summary>
		public int? DaysToPay { get; set; }

		/// <summary>
		/// Age in days of the underlying record.
		/// </summary>
		public int? Age { get; set; }

		/// <summary>
		/// Set when the sales rep has no commission settings.
		/// </summary>
		public bool SalesRepIsNotConfigured { get; set; }

		public decimal? GrossMargin { get; set; }

		/// <summary>
		/// GrossMargin as a percentage of sales.
		/// </summary>
		public decimal? GrossMarginPercent { get; set; }

		public BusinessObjectType Type { get; set; }

		/// <summary>
		/// Total Cost of value. Additional costs included. Used for <see cref="GrossMargin"/> calculation.
		/// </summary>
		public decimal? COGS { get; set; }

		public IList<NameDto> PaymentTypes { get; set; }

		public IList<NameDto> SaleOrders { get; set; } // Historical
		
		public IList<NameDto> Categories { get; set; }

		/// <summary>
		/// Item/vendor margin is below the configured Min Margin %.
		/// </summary>
		public bool MinMarginPercentWarning { get; set; }

		/// <summary>
		/// Item/vendor margin is above the configured Max Margin %.
		/// </summary>
		public bool MaxMarginPercentWarning { get; set; }

		/// <summary>
		/// Landed cost allocation for this bill was incomplete or left
		/// unallocated cost when this row was loaded.
		/// </summary>
		public bool LandedCostNotFullyApplied { get; set; }

		// Attention-needed metadata. Null when the row has no
		// attention-needed mark.
		public long?    AttentionNeededReasonId          { get; set; }
		/// <summary>
		/// These fields are set together with AttentionNeededReasonId.
		/// </summary>
		public string   AttentionNeededReasonName        { get; set; }
		public string   AttentionNeededReasonDescription { get; set; }
		public DateTime? AttentionNeededCreatedDate      { get; set; }
		public string   AttentionNeededUserName          { get; set; }

		// Bookmark pin state for the current user.
		public bool MarkedAsBookmark { get; set; }

		// Per-row commission status (review/approval workflow).
		public CommissionStatus Status { get; set; }
		/// <summary>
		/// Display name of the user who approved the row. Null when the row
		/// has not been approved.
		/// </summary>
		public string ApprovedByName { get; set; }
		/// <summary>
		/// Id of the user who approved the row. Null when not approved.
		/// </summary>
		public long?   ApprovedById   { get; set; }
		[SkipUtcConversion]
		public DateTime? ApprovedDate { get; set; }

		// Comment thread count for this row.
		public int CommentsCount { get; set; }
	}
}

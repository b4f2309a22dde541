using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Bill
{
    /// <summary>
    /// One row of the unpaid bills list, covering both bills and bill credits. The kind of document
    /// is given by Type, and the bill's status by BillStatus.
    /// </summary>
    public class UnpaidBillListItemModel : IdModel, IBrandRelation, ICategoryRelation
    {
     
        /// <summary>
        /// Gets or sets bill or bill credit number
        /// </summary>
        public string BillNumber { get; set; }
        public string WarehouseName { get; set; }
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Gets or sets bill or bill credit issue date
        /// </summary>
        public DateTime BillDate { get; set; }
        /// <summary>
        /// Gets or sets bill or bill credit due date
        /// </summary>
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Last day the payment term's early-payment discount applies (null when the term has none)
        /// </summary>
        public DateTime? PaymentTermsDiscountDate { get; set; }

        /// <summary>
        /// Gets or sets bill or bill credit payment terms type (Net 10 etc)
        /// </summary>
        public string PaymentTermsType { get; set; }

        public PaymentTermDto PaymentTerm { get; set; }
        /// <summary>
        /// Gets or sets writeoff amount
        /// </summary>
        public decimal? WriteOffAmount { get; set; }
        /// <summary>
        /// Gets or sets vendor unique identifier
        /// </summary>
        public long? VendorId { get; set; }
        /// <summary>
        /// Vendor name
        /// </summary>
        public string VendorName { get; set; }
        /// <summary>
        /// Gets or sets bill or bill credit amounth
        /// </summary>
        public decimal OriginalAmount { get; set; }
        /// <summary>
        /// Gets or sets amount of this payment receipt that has not yet been allocated or used to pay a specific invoice.
        /// </summary>
        public decimal OpenBalance { get; set; }
        /// <summary>
        /// Gets or sets bill or bill credit total paid payment amount
        /// </summary>
        public decimal PaidAmount { get; set; }
        /// <summary>
        /// Gets or sets amount of unused credit that can be applied to a specific invoice or just left as a customer credit.
        /// </summary>
        public decimal CreditAmount { get; set; }
        /// <summary>
        /// Gets or sets bill or bill credit memo
        /// </summary>
        public string Memo { get; set; }
        public IList<string> LinkedExpenses { get; set; }

        public IList<NameModel> LinkedDocuments { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public BusinessObjectType Type { get; set; }
        public bool HaveCurrency { get; set; }
        /// <summary>
        /// Nullable, so it holds no value when no deposit amount is suggested.
        /// </summary>
        public decimal? SuggestPurchaseOrderDepositAmount { get; set; }

        public IList<NameDto> Bookings { get; set; }
        public IList<NameDto> ContainerNumbers { get; set; }

        public BillType BillStatus { get; set; }
        public IList<OMS.Models.Shared.Base.NameDto> LinkedSlt { get; set; }
        public bool LandedCostNotFullyApplied { get; set; }
        public bool IgnoreLandedCostNotFullyApplied { get; set; }
        public CostChangeIndicator CostChangeIndicator { get; set; }
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public OMS.Models.Shared.Dictionaries.AttentionNeededReason.AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public bool HasLineAttentionNeeded { get; set; }
        /// <summary>
        /// Starts as an empty list, so code that enumerates it needs no null check unless it is
        /// overwritten with null.
        /// </summary>
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
        public bool RecurringOrder { get; set; }

        public override string ToString()
        {
            return this.BillNumber;
        }
    }
}

/*
 * Carries one invoice row for a list view: identity and dates, customer and warehouse references,
 * invoice type and sub-status, money totals, linked sale-order figures, tag and attention-needed
 * details, open user tasks and related documents. It holds data only. Its one derived value is the
 * sale order status, cast from a stored integer, and ToString yields the invoice number. Its
 * properties meet five interfaces, so code written against any of them can take this row.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;


namespace OMS.Models.Shared.Invoice
{
    public class InvoiceListItemDto : BaseDto, IBrandRelation, ICategoryRelation, IOpenUserTasksDto, ILineAttentionListTarget, IHeaderAttentionTarget
    {
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public string WarehouseName { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public InvoiceType Type { get; set; }
        public InvoiceSubStatus SubStatus { get; set; }
        public int Aging { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalWithoutTax { get; set; }
        /// <summary>
        /// WriteOffAmount, OpenBalance and TaxAmount are nullable, unlike PaidAmount and
        /// TotalAmount, so readers must handle a missing value. Nothing here derives OpenBalance
        /// from TotalAmount minus PaidAmount.
        /// </summary>
        public decimal? WriteOffAmount { get; set; }
        public decimal? OpenBalance { get; set; }
        public decimal? TaxAmount { get; set; }
        public string PaymentTermsType { get; set; }
        public string ShippingAddress { get; set; }
        public long? SaleOrderTaxItemId { get; set; }
        public string BillingAddress { get; set; }
        public string SaleOrderTaxItemName { get; set; }
        public DateTime? DueDate { get; set; }
        public bool IsCheck { get; set; }
        /// <summary>
        /// A plain cast of SaleOrderStatusValue: null stays null, and any integer passes through
        /// unchecked, even one that names no enum member, so a stored 99 yields
        /// (SaleOrderStatus)99. There is no setter, so only the integer is ever written.
        /// </summary>
        public SaleOrderStatus? SaleOrderStatus => (SaleOrderStatus?)SaleOrderStatusValue;
        public int? SaleOrderStatusValue { get; set; }
        public string CustomerPoNumber { get; set; }
        public int OpenUserTasksCount { get; set; }
        /// <summary>
        /// Starts as an empty list, so readers can enumerate it without a null check.
        /// OpenUserTasksCount is set separately and is not tied to this list's Count.
        /// </summary>
        public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public AttentionNeededReasonDto AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public long? CreatedFromShippingRouteId { get; set; }
        public string CreatedFromShippingRouteNumber { get; set; }
        public bool HasLineAttentionNeeded { get; set; }
        public decimal? DeliveryPaymentAmount { get; set; }
        public bool HaveCurrency { get; set; }
        /// <summary>
        /// Also starts empty. HasLineAttentionNeeded is set on its own and is not computed from
        /// whether this list has entries.
        /// </summary>
        public IList<DocumentItemAttentionLineModel> LineAttentionDetails { get; set; } = new List<DocumentItemAttentionLineModel>();
        public decimal SoTotalQty { get; set; }
        public decimal SoTotalAmount { get; set; }
        public decimal SoQtyToShip { get; set; }
        public decimal SoBalanceToShip { get; set; }
        public decimal ShippedInvoicedQty { get; set; }
        public decimal ShippedInvoicedAmount { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? RequestedShipDate { get; set; }
        public DateTime? ShippedDate { get; set; }
        public DateTime? EmailedDate { get; set; }
        public DateTime? EmailScheduleDate { get; set; }
        public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }
        /// <summary>
        /// Unlike OpenUserTasks and LineAttentionDetails, this list and Brands, Categories and
        /// ItemReceipts stay null until assigned.
        /// </summary>
        public IList<NameDto> LinkedDocuments { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public List<NameDto> ItemReceipts { get; set; }
        public bool HasZeroRateItems { get; set; }
        public bool CanBeApprovedWithZeroPrice { get; set; }

        /// <summary>
        /// Gives the invoice number as the row's text form, and returns null when no number is set.
        /// </summary>
        public override string ToString()
        {
            return InvoiceNumber;
        }
    }
}

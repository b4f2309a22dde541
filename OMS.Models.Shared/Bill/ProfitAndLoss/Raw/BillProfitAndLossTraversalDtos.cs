/*
 * Raw row shapes for tracing a bill's profit and loss. Contribution rows pair a bill item, with
 * its quantities, costs and unit-of-measure ids, with an invoice line and its sourced quantity.
 * Credit rows carry customer-credit amounts and returned quantities per invoice item. Source edges
 * record how an invoice item's inventory was added, pointing at a bill item or a parent invoice
 * item. Credit rows and edges are keyed by InvoiceItemId, the same key contribution rows carry.
 */
using System;

namespace OMS.Models.Shared.Bill.ProfitAndLoss.Raw
{
    public class BillProfitAndLossContributionRow
    {
        public long? BillItemId { get; set; }

        public int BillItemIndex { get; set; }

        public long? ItemId { get; set; }

        public string ItemName { get; set; }

        public string ItemDescription { get; set; }

        public long? BillItemUnitOfMeasureId { get; set; }

        public long? ItemDefaultUnitOfMeasureId { get; set; }

        public long? ItemUnitOfMeasureSetId { get; set; }

        public decimal ReceivedQty { get; set; }

        public decimal BillCost { get; set; }

        public bool IsBillInventoryAttributable { get; set; }

        public bool HasUnattributedQuantity { get; set; }

        public decimal LandedCostAmount { get; set; }

        public decimal VendorReturnQty { get; set; }

        public decimal VendorReturnAmount { get; set; }

        public long? InvoiceItemId { get; set; }

        public long? InvoiceId { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public long? CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPo { get; set; }

        public string OrderNumber { get; set; }

        public DateTime? OrderDate { get; set; }

        public decimal InvoiceLineQty { get; set; }

        public decimal InvoiceLineNetSales { get; set; }

        public long? SourceUnitOfMeasureId { get; set; }

        /// <summary>
        /// The effective source unit id is a separate column from SourceUnitOfMeasureId; nothing in
        /// this class derives one from the other.
        /// </summary>
        public long? EffectiveSourceUnitOfMeasureId { get; set; }

        public decimal SourcedQty { get; set; }

        public byte ContributionKind { get; set; }

        public bool IsForwardLifecycleTruncated { get; set; }

        public long TotalCount { get; set; }
    }

    public class BillProfitAndLossCreditRow
    {
        public long CustomerCreditItemId { get; set; }

        public long InvoiceItemId { get; set; }

        public string CustomerCreditNumber { get; set; }

        public decimal CreditedNetSales { get; set; }

        public decimal? InventoryCost { get; set; }

        public int? InventoryCostSourceValue { get; set; }

        /// <summary>
        /// Returns null when InventoryCostSourceValue is missing or is not a defined
        /// CustomerCreditCostSourceType member, and otherwise returns the cast value. An undefined
        /// stored integer therefore reads as null rather than as an unnamed enum value.
        /// </summary>
        public OMS.Models.Shared.Enums.CustomerCreditCostSourceType? InventoryCostSource { get {
                if (!InventoryCostSourceValue.HasValue || !Enum.IsDefined(typeof(OMS.Models.Shared.Enums.CustomerCreditCostSourceType), InventoryCostSourceValue.Value))
                    return null;
                return (OMS.Models.Shared.Enums.CustomerCreditCostSourceType)InventoryCostSourceValue.Value;
            } }

        public decimal ReturnedQty { get; set; }
    }

    public class BillProfitAndLossSourceEdge
    {
        public long InvoiceItemId { get; set; }

        public OMS.Shared.Common.Enums.InventoryAddedByType AddedByType { get; set; }

        public long? BillItemId { get; set; }

        /// <summary>
        /// Both BillItemId and ParentInvoiceItemId are nullable; ParentResolutionStatus is held
        /// beside them as a non-nullable enum.
        /// </summary>
        public long? ParentInvoiceItemId { get; set; }

        public OMS.Shared.Common.Enums.Bill.BillProfitAndLossParentResolutionStatus ParentResolutionStatus { get; set; }

        public long? ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? ItemDefaultUnitOfMeasureId { get; set; }

        public long? EffectiveUnitOfMeasureId { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal Qty { get; set; }

        public decimal ExtendedCost { get; set; }
    }
}

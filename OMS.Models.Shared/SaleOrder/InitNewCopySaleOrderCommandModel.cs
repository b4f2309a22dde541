/*
 * Sets the options for creating a new sale order by copying an existing one. These cover which
 * items to take, the target type, and what to skip. They also set whether to link back to the
 * source, the warehouse, and an optional customer override. Return item models can go along with
 * the copy.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    public class InitNewCopySaleOrderCommandModel
    {
        public long SaleOrderId { get; set; }
        public IList<long> SaleOrderItemIds { get; set; }
        /// <summary>
        /// An instance built without setting these two properties includes items and raises the
        /// date to default. Every other flag starts false, so each skip or link option must be
        /// turned on explicitly.
        /// </summary>
        public bool IncludeItems { get; set; } = true;
        public bool IsRaiseDateDefault { get; set; } = true;
        public SaleOrderType? SaleOrderType { get; set; }
        public bool SkipExpenses { get; set; }
        public bool LinkToSource { get; set; }
        public bool LinkItemsToSource { get; set; }
        public bool SkipProformaInvoice { get; set; }
        public bool SkipInvoicedItems { get; set; }
        public bool DisableCustomerPOValidation { get; set; }
        public bool CreateNotDraftNumber { get; set; }
        public bool SkipLogs { get; set; }
        public SaleOrderSplitModeType SaleOrderSplitModeType { get; set; }
        public IList<SaleOrderItemShortReturnModel> ReturnItemModels { get; set; }
        public bool RaiseItemStatusesToDefault { get; set; }
        public long? WarehouseId { get; set; }
        public bool SkipNotes { get; set; } = false;
        public bool CalculateWarehouse { get; set; }
        public bool CloneCheckPriceCost { get; set; }
        public bool CopyEstimatedCost { get; set; }
        public long? OverrideCustomerId { get; set; }
    }
}

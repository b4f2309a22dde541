/*
 * Models one line of a customer credit: the item, quantities, costs, price level, tax, discount
 * and restocking fee, plus notes, descriptions, tags and child lines for grouped items. It
 * implements the discount, note, description, brand, category and order-item interfaces, so shared
 * code can handle it like any other order line. Three helpers work out group figures from a list
 * of child lines: the net amount after discounts and fees, the amount per unit of this line's
 * quantity, and the first discount rate flagged as applied to the group.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.Domain.Models.CustomerCredit
{
    public class CustomerCreditItemModel : IdModel
        , IDiscountableItem
        , IOrderNoteSource
        , IOrderDescriptionSource
        , IBrandRelation
        , ICategoryRelation
        , IBaseOrderItemModel
        , IBaseOrderItemModel<CustomerCreditItemModel>
        , IBaseOrderItemCustomData
    {
        public CustomerCreditItemModel()
        {
            // Every instance gets a fresh Guid, a distinct key that is independent of the numeric
            // Id.
            InternalUniqueId = Guid.NewGuid();
        }

        public Guid InternalUniqueId { get; set; }
        public SellingItemModel Item { get; set; }
        /// <summary>
        /// Id of the line's item, 0 while no item is chosen.
        /// </summary>
        public long ItemId => Item?.Id ?? 0;
        /// <summary>
        /// Version of the stored line; replaced by the version an update of the credit returns.
        /// </summary>
        public long Version { get; set; }

        public AttentionNeededReasonDto? AttentionNeededReason { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string? AttentionNeededUserName { get; set; }

        public bool IsCustomerDescriptionSet { get; set; }
        public decimal? Qty { get; set; }
        public decimal? CasePack { get; set; }
        public decimal? QtyCasePack { get; set; }
        public decimal? CasePerPallet { get; set; }
        public decimal? NumberOfPallets { get; set; }
        public decimal? ReturnedQty { get; set; }
        public decimal? InvoiceItemQty { get; set; }
        public decimal? InvoiceShippedQty { get; set; }
        public long? InvoiceItemId { get; set; }
        public long? SourceInvoiceId { get; set; }
        public string SourceInvoiceNumber { get; set; }
        public decimal AllocatedInventoriesQty { get; set; }
        public bool CanDelete { get; set; }

        public decimal? ItemCost { get; set; }
        public decimal? InventoryCost { get; set; }
        public CustomerCreditCostSourceType? CostSource { get; set; }
        public PriceLevelType PriceLevelType { get; set; }
        public decimal? Amount { get; set; }
        public long? GroupId { get; set; }
        public decimal? OrderedInGroup { get; set; }
        public OrderItemGroupMode OrderItemGroupMode { get; set; }
        public TaxCodeDto? TaxCode { get; set; }
        public TaxItemDto? TaxItem { get; set; }

        public decimal TaxAmount { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public bool DiscountAppliedToGroup { get; set; }
        public bool DiscountTaxable { get; set; }
        public RestockingFeeType RestockingFeeType { get; set; }
        public decimal? RestockingFeeValue { get; set; }
        public decimal? RestockingFeeRate { get; set; }
        public bool FeeAppliedToGroup { get; set; }
        public bool RestockingFeeTaxable { get; set; }
        public decimal Weight { get; set; }
        public bool IsDamaged { get; set; }

        public decimal? NotTrackableItemCost { get; set; }
        public decimal? NotTrackableTotalCost { get; set; }

        public CartonCBMRuleDto? CartonCBMRule { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public IList<UnitOfMeasureDto>? CaseUnitOfMeasures { get; set; }
        /// <summary>
        /// Child lines of a grouped item; the group helpers below take their list as an argument
        /// and do not read this property.
        /// </summary>
        public IList<CustomerCreditItemModel>? ChildItems { get; set; }
        public ObservableCollection<OrderNoteModel> Notes { get; set; }
        public List<OrderDescriptionModel>? Descriptions { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public ObservableCollection<TagModel> Tags { get; set; }
        public long? ImageId { get; set; }
        public OrderItemCustomDataModel? CustomData { get; set; }
        public NameDescriptionDto? DynamicDictionaryArea { get; set; }
        public CustomerCreditCostSourceDto? CustomerCreditCostSourceDto { get; set; }

        /// <summary>
        /// Sums each child's Amount minus its discount and restocking fee, and a missing discount
        /// or fee counts as zero. A child with a null Amount yields a null term, which Sum skips,
        /// so that child adds nothing. A null list gives null and an empty list gives 0. Example: a
        /// child with Amount 100, discount 10 and fee 5, plus a child with Amount 50 and no
        /// discount or fee, gives 85 + 50 = 135.
        /// </summary>
        public decimal? GetGroupAmount(IList<CustomerCreditItemModel?>? childItems)
        {
            return childItems?.Sum(x => x.Amount - (x.DiscountAmount ?? 0) - (x.RestockingFeeValue ?? 0));
        }

        public decimal? GetGroupRate(IList<CustomerCreditItemModel> childItems)
        {
            // A null or zero Qty is treated as 1, so the division below never divides by zero and
            // the rate falls back to the plain total.
            var qty = Qty != null && Qty != 0 ? Qty : 1;
            var totalAmount = childItems?.Sum(x => x.Amount);

            // Null when childItems is null; otherwise it is the summed child amounts, with nulls
            // skipped, divided by qty. Example: amounts 30 and 60 with Qty 3 give 90 / 3 = 30, and
            // with Qty 0 the result is 90.
            return totalAmount / qty;
        }

        public decimal? GetGroupDiscountRate(IList<CustomerCreditItemModel>? childItems)
        {
            // Takes the DiscountRate of the first child, in list order, that has
            // DiscountAppliedToGroup set, and that rate may itself be null. The result is also
            // null when no child qualifies or the list is null. Later flagged children are
            // ignored.
            return childItems?.Where(x => x.DiscountAppliedToGroup).Select(x => x.DiscountRate).FirstOrDefault();
        }
    }
}

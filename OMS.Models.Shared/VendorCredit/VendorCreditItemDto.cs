/*
 * Read-side view of a vendor credit item line. It holds the item, quantities and packaging, CBM
 * rule, cost and amount, unit of measure, location, customer, flags, notes, tags, descriptions,
 * relations and nested child lines. Each foreign key marked JsonIgnore is left out of JSON, and
 * its related object is sent instead. A line with children counts as a header, and GetGroupAmount
 * sums the amounts of a given child list.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.VendorCredit;

public class VendorCreditItemDto : BaseDto,
    ITargetNotes,
    ITargetOrderDescription,
    IBrandRelation,
    ICategoryRelation,
    IUnitOfMeasured,
    IOrderItemCustomData,
    IHaveOrderTags,
    IAttentionTarget
{
    public Guid? SectionId { get; set; }

    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }

    public long VendorCreditId { get; set; }
    public int Index { get; set; }

    public decimal Qty { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public decimal? CasePack { get; set; }

    public decimal? CBM { get; set; }

    public long? CartonCBMRuleId { get; set; }
    public CartonCBMRuleDto CartonCBMRule { get; set; }

    public decimal ItemCost { get; set; }
    public decimal Amount { get; set; }

    public string DisplayName { get; set; }

    public long? ParentId { get; set; }

    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }

    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    [JsonIgnore]
    public long? InventoryLocationId { get; set; }
    public InventoryLocationDto InventoryLocation { get; set; }

    public decimal AllocatedInOriginalLocation { get; set; }

    [JsonIgnore]
    public long? CustomerId { get; set; }
    public CustomerShortDto Customer { get; set; }

    public bool Billable { get; set; }
    public bool IsDamaged { get; set; }
    public bool RequestDelivery { get; set; }
    /// <summary>
    /// HasBillItem and BillItemId both describe the bill item link, but this class sets neither
    /// from the other.
    /// </summary>
    public bool HasBillItem { get; set; }

    public decimal? OpenForReturnBillQty { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    public IList<string> LinkedExpenses { get; set; }

    public IList<VendorCreditItemDto> ChildItems { get; set; }
    /// <summary>
    /// True only when ChildItems is non-null and has at least one entry; a null or empty list gives
    /// false.
    /// </summary>
    public bool IsHeader => ChildItems != null && ChildItems.Any();

    public OrderItemCustomDataModel CustomData { get; set; }

    public long? BillItemId { get; set; }

    /// <summary>
    /// Works on the list passed in rather than on ChildItems, so callers choose which lines to
    /// total. A null list gives null rather than zero.
    /// </summary>
    public decimal? GetGroupAmount(IList<VendorCreditItemDto> childItems)
    {
        if (childItems == null)
            return null;

        // An empty list gives 0, and children with amounts 10.50 and 4.25 give 14.75. Decimal
        // addition throws OverflowException past the decimal range.
        return childItems.Sum(x => x.Amount);
    }
}

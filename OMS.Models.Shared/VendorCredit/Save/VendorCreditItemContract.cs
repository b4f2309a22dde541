/*
 * One item line of a vendor credit save. It holds the item, quantity with case, pallet and CBM
 * packaging values, cost and amount, grouping, unit of measure, location, billable customer and
 * nested child lines. Through its interfaces, shared note, description, brand, category, custom
 * data, tag and unit of measure code can work on it.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.VendorCredit.Save;

public class VendorCreditItemContract : IdModel, ITargetNotes, ITargetOrderDescription, IBrandRelation, ICategoryRelation, IOrderItemCustomData, IHaveOrderTags, IUnitOfMeasuredOrderItem
{
    public int Index { get; set; }

    public long? ItemId { get; set; }

    public decimal Qty { get; set; }
    public decimal? QtyCasePack { get; set; }
    public decimal? CasePerPallet { get; set; }
    public decimal? NumberOfPallets { get; set; }
    public decimal? CasePack { get; set; }

    public decimal? CBM { get; set; }
    public long? CartonCBMRuleId { get; set; }
    public decimal ItemCost { get; set; }
    public decimal Amount { get; set; }

    public long? GroupId { get; set; }
    public decimal? OrderedInGroup { get; set; }

    public long? UnitOfMeasureId { get; set; }
    public long? InventoryLocationId { get; set; }
    public long? CustomerId { get; set; }
    public bool Billable { get; set; }

    /// <summary>
    /// Child lines use this same contract, so one line can hold a nested tree of lines.
    /// </summary>
    public List<VendorCreditItemContract> ChildItems { get; set; }

    /// <summary>
    /// Linked expenses to create arrive as VendorLinkedExpenseDto objects, matching the expense
    /// contract.
    /// </summary>
    public IList<VendorLinkedExpenseDto> CreateLinkedExpenses { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }
    public IList<OrderTagDto> Tags { get; set; }
    public IList<OrderDescriptionDto> Descriptions { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }

    public OrderItemCustomDataModel CustomData { get; set; }

    public bool IsVendorDescriptionSet { get; set; }

    /// <summary>
    /// Links the line to a bill item, if there is one.
    /// </summary>
    public long? BillItemId { get; set; }
}

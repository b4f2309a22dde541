/*
 * Line item of a vendor credit: the selling item with its quantities, pallet packaging figures,
 * CBM, cost, amount, unit of measure and inventory location, plus notes, tags, descriptions,
 * brands, categories and child items for grouped lines. Each instance gets its own
 * InternalUniqueId, an identity that does not depend on Id. Copy builds an independent duplicate
 * through a JSON round trip, then clears the ids that tie the duplicate to the source's records.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
namespace OMS.Domain.Models.VendorCredit;

public class VendorCreditItemModel : IdModel, IOrderNoteSource, IOrderDescriptionSource, IBrandRelation, ICategoryRelation,
                                     IBaseOrderItemModel, IBaseOrderItemModel<VendorCreditItemModel>, IOrderItemCustomData
{
    public VendorCreditItemModel()
    {
        // Each new instance gets its own Guid; deserialization also runs this constructor, but the
        // serialized value then overwrites it.
        InternalUniqueId = Guid.NewGuid();
    }

    /// <summary>
    /// Represents sequence number inside order. 1 based
    /// </summary>
    public int Index { get; set; }

    public Guid InternalUniqueId { get; set; }

    /// <summary>
    /// Item which is added in cart
    /// </summary>
    public SellingItemModel Item { get; set; }

    /// <summary>
    /// Ordered quantity
    /// </summary>
    public decimal? Qty { get; set; }

    /// <summary>
    /// Kept apart from Qty; nothing here sets or compares the two.
    /// </summary>
    public decimal? OriginalQty { get; set; }

    /// <summary>
    /// Item qty in case (only for pallet packaging type)
    /// </summary>
    public decimal? QtyCasePack { get; set; }

    /// <summary>
    /// Number of units in pallet (only for pallet packaging type)
    /// </summary>
    public decimal? CasePerPallet { get; set; }

    /// <summary>
    /// Number of pallets (only for pallet packaging type)
    /// </summary>
    public decimal? NumberOfPallets { get; set; }

    /// <summary>
    /// Case pack (only for pallet packaging type)
    /// </summary>
    public decimal? CasePack { get; set; }

    /// <summary>
    /// CBM
    /// </summary>
    public decimal? CBM { get; set; }

    public CartonCBMRuleDto CartonCBMRule { get; set; }

    /// <summary>
    /// Item cost
    /// </summary>
    public decimal? ItemCost { get; set; }

    /// <summary>
    /// Amount of item
    /// </summary>
    public decimal? Amount { get; set; }

    public string DisplayName { get; set; }
    public long? ParentId { get; set; }

    public long? GroupId { get; set; }

    /// <summary>
    /// Qty of Item of CreditMemoId which are already ordered
    /// </summary>
    public decimal? OrderedInGroup { get; set; }

    public CustomerShortDto Customer { get; set; }

    /// <summary>
    /// Is item billable
    /// </summary>
    public bool Billable { get; set; }

    public bool IsDamaged { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    /// <summary>
    /// Child lines of the same type; Copy clears only their Id and GroupId, so their
    /// InternalUniqueId and nested note, description and tag ids keep the source values.
    /// </summary>
    public IList<VendorCreditItemModel> ChildItems { get; set; }

    public InventoryLocationDto InventoryLocation { get; set; }

    public decimal AllocatedInOriginalLocation { get; set; }

    public IList<ExpenseItemModel> CreateLinkedExpenses { get; set; }

    public ObservableCollection<OrderNoteModel> Notes { get; set; }

    public ObservableCollection<TagModel> Tags { get; set; }

    public List<OrderDescriptionModel> Descriptions { get; set; }

    /// <summary>
    /// Item brands
    /// </summary>
    public List<BrandDto> Brands { get; set; }

    /// <summary>
    /// Item categories
    /// </summary>
    public List<NameDescriptionDto> Categories { get; set; }

    public List<string> LinkedExpenses { get; set; }

    public bool IsVendorDescriptionSet { get; set; }
    public OrderItemGroupMode OrderItemGroupMode { get; set; }
    public bool HasBillItem { get; set; }
    public long? BillItemId { get; set; }
    public decimal? OpenForReturnBillQty { get; set; }
    public OrderItemCustomDataModel CustomData { get; set; }
    public AttentionNeededReasonDto AttentionNeededReason { get; set; }
    public DateTime? AttentionNeededCreatedDate { get; set; }
    public string AttentionNeededUserName { get; set; }

    /// <summary>
    /// Returns a deep copy that shares no object with the source, since every member is rebuilt
    /// from JSON; any member that Newtonsoft.Json does not serialize is left at its default.
    /// </summary>
    public VendorCreditItemModel Copy()
    {
        var copy = JsonConvert.DeserializeObject<VendorCreditItemModel>(JsonConvert.SerializeObject(this));

        // DeserializeObject can return null, so that case is turned into an exception that names
        // the source Id.
        if (copy == null)
        {
            throw new InvalidOperationException($"Error copying vendor credit item model. Src id '{Id}'.");
        }

        // With Id cleared and a new InternalUniqueId issued, the copy matches the source by
        // neither identifier.
        copy.Id = null;
        copy.InternalUniqueId = Guid.NewGuid();

        // Note, description and tag ids are cleared only on the copy; null entries are skipped and
        // the source's collections are left as they were.
        if (copy.Notes != null)
        {
            foreach (var note in copy.Notes)
            {
                if (note != null)
                {
                    note.Id = null;
                }
            }
        }

        if (copy.Descriptions != null)
        {
            foreach (var description in copy.Descriptions)
            {
                if (description != null)
                {
                    description.Id = null;
                }
            }
        }

        if (copy.Tags != null)
        {
            foreach (var tag in copy.Tags)
            {
                if (tag != null)
                {
                    tag.Id = null;
                }
            }
        }

        // Only the first level of children is reset; deeper descendants keep their copied Id and
        // GroupId.
        if (copy.ChildItems != null)
        {
            foreach (var vendorCreditItemModel in copy.ChildItems)
            {
                vendorCreditItemModel.GroupId = null;
                vendorCreditItemModel.Id = null;
            }
        }

        return copy;
    }
}

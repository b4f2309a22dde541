/*
 * An item-to-vendor link with costs, discount, cost update date, group type and flags; the copy
 * constructor makes a field-by-field duplicate.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;
namespace OMS.Domain.Models.VendorItems;

public class LinkedVendorItemModel : IdModel
{
    /// <summary>
    /// Declaring the copy constructor removes the implicit parameterless one, so this keeps
    /// creating an empty instance possible.
    /// </summary>
    public LinkedVendorItemModel()
    {
    }

    /// <summary>
    /// Copies eleven members; UnitOfMeasureId, VendorQuoteItemId and IsDefault stay at null, null
    /// and false. A null argument throws NullReferenceException on the first read.
    /// </summary>
    public LinkedVendorItemModel(LinkedVendorItemModel copy)
    {
        Id = copy.Id;
        ItemId = copy.ItemId;
        VendorId = copy.VendorId;
        Discount = copy.Discount;
        GroupType = copy.GroupType;
        ItemVendorCostUpdateDate = copy.ItemVendorCostUpdateDate;
        LastCost = copy.LastCost;
        ListCost = copy.ListCost;
        VendorName = copy.VendorName;
        RequestedToBeUnassigned = copy.RequestedToBeUnassigned;
        DontUpdateCostAutomatically = copy.DontUpdateCostAutomatically;
    }

    public bool DontUpdateCostAutomatically { get; set; }
    public string VendorName { get; set; }
    public long VendorId { get; set; }

    public long ItemId { get; set; }

    public decimal ListCost { get; set; }

    public DateTime? ItemVendorCostUpdateDate { get; set; }

    public bool RequestedToBeUnassigned { get; set; }

    public VendorItemGroupType GroupType { get; set; }

    public decimal? LastCost { get; set; }

    /// <summary>
    /// Percentage
    /// </summary>
    public decimal? Discount { get; set; }

    public long? UnitOfMeasureId { get; set; }
    public long? VendorQuoteItemId { get; set; }
    public bool IsDefault { get; set; }
}

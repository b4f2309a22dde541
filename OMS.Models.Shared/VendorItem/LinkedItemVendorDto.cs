/*
 * One row of an item-to-vendor listing. It holds item identity and descriptions, the
 * vendor-specific SKU, costs and discount, and position in a parent-child tree. It also holds
 * stock, incoming and sales quantities and the unit of measure. Id is nullable while ItemId is
 * required.
 */
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using Newtonsoft.Json;

namespace OMS.Models.Shared.VendorItem;

public class LinkedItemVendorDto : ITargetNotes, IUnitOfMeasured, IUomVendorItem
{
    public long? Id { get; set; }
    public long ItemId { get; set; }
    public string Name { get; set; }
    public string ItemDescription { get; set; }
    public string CustomDescription { get; set; }
    public string Note { get; set; }
    public string ManufacturingSku { get; set; }
    public decimal LastCost { get; set; }
    public decimal? ListCost { get; set; }
    public long? VendorItemGroupId { get; set; }
    public bool RequestedToBeUnassigned { get; set; }
    public decimal? Discount { get; set; }
    public long? ParentId { get; set; }
    public int Level { get; set; }
    public long? RootId { get; set; }
    public string DisplayName { get; set; }
    public string DepartmentName { get; set; }

    public IList<OrderNoteDto> Notes { get; set; }

    public bool IsParent { get; set; }

    public ItemType Type { get; set; }

    /// <summary>
    /// Sales are split into four named buckets, from up to 30 days through over 90 days; the class
    /// only holds the values.
    /// </summary>
    public decimal AvailableQty { get; set; }
    public decimal IncomingPO { get; set; }
    public decimal SoldInLast30Days { get; set; }
    public decimal SoldMore30Less60Days { get; set; }
    public decimal SoldMore60Less90Days { get; set; }
    public decimal SoldMore90Days { get; set; }
    public string TaxCode { get; set; }
    public DateTime? LastCountedDate { get; set; }

    /// <summary>
    /// JsonIgnore means only the UnitOfMeasure object is exchanged in JSON.
    /// </summary>
    [JsonIgnore] public long? UnitOfMeasureId { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public long RowsCount { get; set; }
}

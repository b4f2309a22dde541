/*
 * An item as linked to a vendor: names and descriptions, list and last cost, discount, preferred
 * flag, position in the item hierarchy, available and incoming quantities, sales by age band and
 * unit of measure, with ToString giving the name.
 */
using System;
using System.Collections.ObjectModel;
using OMS.Domain.Models.Note;
using OMS.UnitOfMeasure.Models;
namespace OMS.Domain.Models.VendorItems;

public class LinkedItemVendorModel : LinkedItemVendorModelBase, IUnitOfMeasured
{
    public string Name { get; set; }
    public string ItemDescription { get; set; }
    public string CustomDescription { get; set; }
    public long ItemId { get; set; }
    public decimal? ListCost { get; set; }
    public decimal? LastCost { get; set; }
    public decimal? Discount { get; set; }
    public bool Preferred { get; set; }
    /// <summary>
    /// The hierarchy fields ParentId, RootId, NestedLevel and IsParent are each set independently;
    /// none is derived from another here.
    /// </summary>
    public long? ParentId { get; set; }

    /// <summary>
    /// Nested Level
    /// </summary>
    public int NestedLevel { get; set; }

    public long? RootId { get; set; }

    public string DisplayName { get; set; }

    public bool IsParent { get; set; }
    public string DepartmentName { get; set; }

    /// <summary>
    /// Get tax code name
    /// </summary>
    public string TaxCode { get; set; }

    /// <summary>
    /// Available quantity
    /// </summary>
    public decimal AvailableQty { get; set; }

    /// <summary>
    /// Incoming purchase order
    /// </summary>
    public decimal IncomingPO { get; set; }

    /// <summary>
    /// Sales are split into age bands by days: the last 30, 30 to 60, 60 to 90, and beyond 90.
    /// </summary>
    public decimal SoldInLast30Days { get; set; }

    public decimal SoldMore30Less60Days { get; set; }

    public decimal SoldMore60Less90Days { get; set; }

    public decimal SoldMore90Days { get; set; }

    /// <summary>
    /// UnitOfMeasureId and UnitOfMeasure are separate properties; setting one does not update the
    /// other.
    /// </summary>
    public long? UnitOfMeasureId { get; set; }

    public DateTime? LastCountedDate { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }

    public ObservableCollection<OrderNoteModel> Notes { get; set; }

    public override string ToString()
    {
        return Name;
    }
}

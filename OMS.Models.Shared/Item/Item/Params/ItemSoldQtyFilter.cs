/*
 * Filters the item sold-quantity list by date range, item, warehouse, vendor, text fields and
 * classification. Flags select items with no brand, category, item class, department or vendor,
 * and sold, unsold or all items. Both the selected lookup objects and their ids are kept.
 * AssignWithFilter copies another filter's search options into this one, and
 * CountPropertiesWithValues counts how many classification and view options are set.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;

namespace OMS.Models.Shared.Item.Item.Params;

public class ItemSoldQtyFilter : BaseFilter
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public long? ItemId { get; set; }
    public long? WarehouseId { get; set; }
    public IList<long> WarehouseIds { get; set; }
    public long? VendorId { get; set; }
    public string ManufacturingNumber { get; set; }
    public string Description { get; set; }
    public BrandDto SelectedBrand { get; set; }
    public long? BrandId { get; set; }
    public NameDescriptionDto SelectedCategory { get; set; }
    public long? CategoryId { get; set; }
    public NameDescriptionDto SelectedItemClass { get; set; }
    public long? ItemClassId { get; set; }
    public NameDto SelectedDepartment { get; set; }
    public long? DepartmentId { get; set; }

    public bool WithNoItemClass { get; set; }
    public bool WithNoBrand { get; set; }
    public bool WithNoCategory { get; set; }
    public bool WithNoDepartment { get; set; }
    public bool WithNoVendor { get; set; }
    public bool ViewAllItems { get; set; }
    /// <summary>
    /// Defaults to true, so a new filter shows only sold items until this is cleared.
    /// </summary>
    public bool ViewSoldOnlyItems { get; set; } = true;
    public bool ViewUnsoldOnlyItems { get; set; }
    public bool CountSoldQtyFromToday { get; set; }

    /// <summary>
    /// Copies the search options of another filter into this one and returns this filter. Paging
    /// (Skip and Take) is not copied, so a copy used for an export covers every matching row; the
    /// cancellation tokens stay with the source.
    /// </summary>
    public ItemSoldQtyFilter AssignWithFilter(ItemSoldQtyFilter filter)
    {
        // Copies the base filter fields first, then this class's own; a field added to either
        // class keeps its old value in the copy unless a line is added here. A null argument
        // throws a NullReferenceException.
        Query = filter.Query;
        OrderBy = filter.OrderBy;
        OrderDirection = filter.OrderDirection;
        UpdatedFrom = filter.UpdatedFrom;
        UpdatedTo = filter.UpdatedTo;
        IsExtendedSearch = filter.IsExtendedSearch;
        UtcHourOffSet = filter.UtcHourOffSet;
        CurrentId = filter.CurrentId;
        DateFrom = filter.DateFrom;
        DateTo = filter.DateTo;
        ItemId = filter.ItemId;
        WarehouseId = filter.WarehouseId;
        // Lists and the Selected objects are copied by reference, so both filters share them and a
        // change to a list through one filter shows in the other.
        WarehouseIds = filter.WarehouseIds;
        VendorId = filter.VendorId;
        ManufacturingNumber = filter.ManufacturingNumber;
        Description = filter.Description;
        SelectedBrand = filter.SelectedBrand;
        BrandId = filter.BrandId;
        SelectedCategory = filter.SelectedCategory;
        CategoryId = filter.CategoryId;
        SelectedItemClass = filter.SelectedItemClass;
        ItemClassId = filter.ItemClassId;
        SelectedDepartment = filter.SelectedDepartment;
        DepartmentId = filter.DepartmentId;
        WithNoItemClass = filter.WithNoItemClass;
        WithNoBrand = filter.WithNoBrand;
        WithNoCategory = filter.WithNoCategory;
        WithNoDepartment = filter.WithNoDepartment;
        WithNoVendor = filter.WithNoVendor;
        ViewAllItems = filter.ViewAllItems;
        ViewSoldOnlyItems = filter.ViewSoldOnlyItems;
        ViewUnsoldOnlyItems = filter.ViewUnsoldOnlyItems;
        CountSoldQtyFromToday = filter.CountSoldQtyFromToday;

        // Returns this so the call can be chained, as in new
        // ItemSoldQtyFilter().AssignWithFilter(source).
        return this;
    }

    /// <summary>
    /// Counts non-empty text fields, set classification ids and true flags, one point each, up to
    /// 14. Dates, ItemId, WarehouseId, WarehouseIds, VendorId, the Selected objects and
    /// CountSoldQtyFromToday are not counted. A new filter returns 1 because ViewSoldOnlyItems
    /// defaults to true; setting Description to "red" and BrandId to 5 raises it to 3.
    /// </summary>
    public int CountPropertiesWithValues()
    {
        var count = 0;
        if (!string.IsNullOrEmpty(ManufacturingNumber)) count++;
        if (!string.IsNullOrEmpty(Description)) count++;
        if (BrandId != null) count++;
        if (CategoryId != null) count++;
        if (ItemClassId != null) count++;
        if (DepartmentId != null) count++;
        if (WithNoItemClass) count++;
        if (WithNoBrand) count++;
        if (WithNoCategory) count++;
        if (WithNoDepartment) count++;
        if (WithNoVendor) count++;
        if (ViewAllItems) count++;
        if (ViewSoldOnlyItems) count++;
        if (ViewUnsoldOnlyItems) count++;

        return count;
    }
}

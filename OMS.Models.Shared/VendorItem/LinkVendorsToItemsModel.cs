/*
 * Vendors to link to items, plus a fill-from-item flag.
 */
namespace OMS.Models.Shared.VendorItem;

public class LinkVendorsToItemsModel
{
    public IList<long> ItemIds { get; set; }

    public IList<LinkedVendorModel> Vendors { get; set; }

    public bool FillDataFromItem { get; set; }
}

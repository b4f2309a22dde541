/*
 * Item ids paired with vendors, each with an optional vendor item group.
 */
using System.Collections.Generic;
namespace OMS.Domain.Models.VendorItems;

public class LinkVendorsToItemsModel
{
    public IList<long> ItemIds { get; set; }

    public IList<LinkedVendorModel> Vendors { get; set; }
}

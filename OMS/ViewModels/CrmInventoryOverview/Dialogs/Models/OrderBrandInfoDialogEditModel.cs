using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// What the order dialog shows and edits: the brand info and the order's offer type and packaging
/// method.
/// </summary>
public class OrderBrandInfoDialogEditModel
{
    public OrderBrandInfoBase OrderBrandInfo { get; set; }

    public OrderOfferType? OfferType { get; set; }

    public OrderPackagingMethod? PackagingMethod { get; set; }
}

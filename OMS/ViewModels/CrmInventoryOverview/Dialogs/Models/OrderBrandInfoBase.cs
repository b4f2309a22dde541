using OMS.Models.Shared.Crm;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// The brand an order is made for.
/// </summary>
public abstract class OrderBrandInfoBase
{
    public BrandShortDto Brand { get; set; }
}

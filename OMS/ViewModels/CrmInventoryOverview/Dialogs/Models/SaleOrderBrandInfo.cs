using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

/// <summary>
/// Brand info of a sale order: the brand and the kind of supplier account the customer holds
/// with it.
/// </summary>
public class SaleOrderBrandInfo : OrderBrandInfoBase
{
    public CustomerBrandSupplierAccountType BrandSupplierAccountType { get; set; }
}

using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.Models.Shared.Crm;

/// <summary>
/// The supplier account a customer holds with a brand.
/// </summary>
public class BrandSupplierAccountDto : BaseDto
{
    public CustomerBrandSupplierAccountType? Type { get; set; }
}

/*
 * Links a named vendor company-info setting to its VendorSettingsInPdf option.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Domain.Models
{
    public class VendorCompanyInfoSettingItemModel : BaseDto
    {
        public string Name { get; set; } = null!;

        public VendorSettingsInPdf VendorSettingsInPdf { get; set; }
    }
}

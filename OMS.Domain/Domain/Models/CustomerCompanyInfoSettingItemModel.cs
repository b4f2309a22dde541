/*
 * Links a named customer company-info setting to its CustomerSettingsInPdf option.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Domain.Models
{
    public class CustomerCompanyInfoSettingItemModel : BaseDto
    {
        public string Name { get; set; } = null!;

        public CustomerSettingsInPdf CustomerSettingsInPdf { get; set; }
    }
}

/*
 * Carries the company's headquarters and warehouse addresses as formatted strings.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Settings;

public class CompanySettingsFormattedAddressDto
{
    public string CompanyHeadquatersAddress { get; set; }
    public string CompanyWharehouseAddress { get; set; }
}

/*
 * Source of the company name on LTL carrier documents.
 */
namespace OMS.Models.Shared.Enums;

public enum LtlCarrierCompanyNameSource
{
    Company, Store, Carrier
}

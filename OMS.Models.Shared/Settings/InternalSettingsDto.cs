/*
 * Holds internal company data: the last outside inventory update time and the company's price
 * plan.
 */
namespace OMS.Models.Shared.Settings
{
    using OMS.Shared.Common.Enums;
    using System;

    public class InternalSettingsDto
    {
        public DateTime? LastUpdateOutSideInventory { get; set; }
        public PricePlanTypes CompanyPricePlan { get; set; }
    }
}

/*
 * Tabs of the commission settings screen; each tab's Name attribute holds its title text.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Core.Base.Enums
{
    public enum CommissionSettingsTab
    {
        [Name("Commission Settings")]
        CommissionSettings,
        [Name("Commission Penalty")]
        CommissionPenalty
    }
}

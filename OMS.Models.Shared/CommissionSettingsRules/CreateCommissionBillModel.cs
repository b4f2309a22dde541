/*
 * Request to create commission bills from selected orders or from a whole filtered search, with
 * optional overrides for report items.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;
using OMS.Models.Shared.Filter.CommissionSettings;

public class CreateCommissionBillModel
{
    /// <summary>
    /// Has no default and may be null, as do SelectedItems and Filter.
    /// </summary>
    public IList<CommissionReportItemDto> OverrideItems { get; set; }

    public IList<CommissionOrderKey> SelectedItems { get; set; }

    public CommissionReportFilter Filter { get; set; }

    public bool IsAllSearchQuery { get; set; }
}

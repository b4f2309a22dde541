using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Remote.Services.CommissionSettings;
using OMS.Shared.Common.Enums.CommissionRules;

namespace OMS.ViewModels.Commission;

/// <summary>
/// Saves the rule editor through CommissionService.Save: every row with its edited values, and
/// the ids of the rows removed since the last load.
/// </summary>
public static class CommissionServiceExtensions
{
    public static Task<bool> AddRules(this CommissionService commissionService, CommissionSettingsRuleEditViewModel viewModel)
    {
        var rules = viewModel.Items.Select(x =>
        {
            // The reverse of CommissionSettingsRuleEditViewModel.Map: an unset base goes back as None.
            var rule = x.Model;
            rule.CommissionType = x.CommissionType.GetValueOrDefault();
            rule.CommissionBase = x.CommissionBase ?? CommissionBase.None;
            rule.Value = x.Value;
            rule.StartProfitPercent = x.StartProfitPercent;
            rule.UpToProfitPercent = x.UpToProfitPercent;
            rule.ExcludeMainSalesRepWithAltSalesRep = x.ExcludeMainSalesRepWithAltSalesRep;
            return rule;
        }).ToList();

        return commissionService.Save(new SaveCommissionSettingsRuleDto
        {
            Rules = rules,
            DeletedRuleIds = viewModel.DeletedItemIds
        });
    }
}

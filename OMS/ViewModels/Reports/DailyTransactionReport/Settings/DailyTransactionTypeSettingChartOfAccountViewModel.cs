/*
 * Lets the user view and clear the chart-of-account link of a daily transaction type setting.
 * ChartOfAcount reads and writes the ChartOfAccount field of the Model inherited from
 * EditViewModel, and raises a change notification on every set. DeleteItemCommand runs DeleteItem.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings;

public class DailyTransactionTypeSettingChartOfAccountViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : EditViewModel<DailyTransactionTypeSettingDto>(validationManager, viewParams, navigationManager, messenger)
{
    #region Properties
    public NameDto ChartOfAcount
    {
        get => Model.ChartOfAccount;
        set { Model.ChartOfAccount = value; RaisePropertyChanged(() => ChartOfAcount); }
    }
    #endregion

    #region Commands
    public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem);
    #endregion

    #region Command Methods
    private void DeleteItem()
    {
        // Clears through the property rather than Model, so bound views are notified that the
        // account is now null.
        ChartOfAcount = null;
    }
    #endregion
}

/*
 * Lets the user view and clear the selling item linked to a daily transaction type setting.
 * SelectedItem reads and writes the Item field of the Model inherited from EditViewModel, and
 * raises a change notification on every set. DeleteItemCommand runs DeleteItem.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.DailyTransactionReport;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Reports.DailyTransactionReport.Settings;

public class DailyTransactionTypeSettingItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : EditViewModel<DailyTransactionTypeSettingDto>(validationManager, viewParams, navigationManager, messenger)
{
    #region Properties
    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set { Model.Item = value; RaisePropertyChanged(() => SelectedItem); }
    }
    #endregion

    #region Commands
    public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem);
    #endregion

    #region Command Methods
    private void DeleteItem()
    {
        // Clears through the property rather than Model, so bound views are notified that the item
        // is now null.
        SelectedItem = null;
    }
    #endregion   
}

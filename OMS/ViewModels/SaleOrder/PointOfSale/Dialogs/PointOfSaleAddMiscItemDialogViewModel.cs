/*
 * Adds a miscellaneous item at point of sale. On save it fetches the misc selling item from
 * ItemService, overrides its rate with the entered Rate when one is given, stores the item on the
 * model and closes the dialog with the whole model as the result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleAddMiscItemDialogViewModel : EditViewModel<AddMiscItemDialogModel>
{
    private readonly ItemService _itemService;

    public PointOfSaleAddMiscItemDialogViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        Messenger messenger,
        ItemService itemService) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
    }

    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand
    {
        // Enablement calls the inherited CanSave with null and ignores the dialog passed as the
        // parameter.
        get => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => 
            SaveDialogCommand, SaveDialogAsync, x => CanSave(null));
    }

    /// <summary>
    /// Reads and writes straight through to Model.Rate; the required rule rejects an empty value.
    /// </summary>
    [RequiredRule]
    public decimal? Rate { get => Model.Rate; set => SetProperty(() => Rate, () => Model.Rate, Model, value); }

    public string Barcode => Model.Barcode;

    private async Task<bool> SaveDialogAsync(BaseDialogContent dialog)
    {
        // A fresh misc item is fetched on every save, so repeated saves never share one instance.
        var result = await _itemService.GetMiscSellingItem();

        if (Rate.HasValue)
        {
            result.Rate = Rate.Value;
        }

        Model.Item = result;

        // With no dialog or container, no result is set, but the method still reports success.
        dialog?.DialogContainer?.SetResult(Model);

        return true;
    }
}

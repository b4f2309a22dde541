/*
 * Edit screen whose model carries parent-level custom order data. CustomOrderData describes which
 * custom fields and dictionaries the items have and the column they start from.
 * InitCustomOrderData replaces that description in one step. OnCustomOrderDataValueChanged does
 * nothing here and is left for derived screens to override.
 */
using OMS.Domain.Models;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

using OMS.Utils.Helpers.Messenger;

using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Core.Base;

public class EditWithCustomDataViewModel<TModel>(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger)
    : EditViewModel<TModel>(validationManager, viewParams, navigationManager, messenger), IParentCustomOrderDataViewModel<TModel>
    where TModel : IParentOrderItemCustomData
{
    private CustomOrderDataModel? _customOrderData;
    public CustomOrderDataModel? CustomOrderData
    {
        get => _customOrderData;
        set => SetProperty(() => CustomOrderData, ref _customOrderData, value);
    }

    public void InitCustomOrderData(IList<NameIndexDto> itemsCustomFields,
        IList<NameIndexDto> itemsCustomDictionaries,
        string startColumnName)
    {
        // A new model is built on every call instead of changing the old one, so bindings see a
        // single CustomOrderData change.
        CustomOrderData = new CustomOrderDataModel
        {
            ItemsCustomFields = itemsCustomFields,
            ItemsCustomDictionaries = itemsCustomDictionaries,
            StartColumnName = startColumnName
        };
    }

    public virtual void OnCustomOrderDataValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
    }
}

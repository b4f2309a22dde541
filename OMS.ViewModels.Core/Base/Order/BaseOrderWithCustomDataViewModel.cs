/*
 * Adds per-order custom data to the order screen base. InitCustomOrderData builds a
 * CustomOrderDataModel from the lists of item custom fields and custom dictionaries plus a start
 * column name, and stores it through CustomOrderData so that a property change is raised.
 * CustomOrderDataInitialized is a plain flag that this class neither sets nor reads.
 */
using OMS.Domain.Models;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Models.Order;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.ViewModels.Core.Base.Order;

public class BaseOrderWithCustomDataViewModel<TModel, TChildModel, TChildViewModel> : BaseOrderViewModel<TModel, TChildModel, TChildViewModel>,
    IParentCustomOrderDataViewModel<TModel>,
    IParentCustomOrderDataViewModel
    where TModel : IBaseOrderModel<TChildModel>, IParentOrderItemCustomData
    where TChildModel : IBaseOrderItemModel, IBaseOrderItemCustomData
    where TChildViewModel : IBaseOrderItemViewModel,
    ICustomOrderDataViewModel<IParentCustomOrderDataViewModel<TModel>, TChildModel>
{
    private CustomOrderDataModel _customOrderData;

    public BaseOrderWithCustomDataViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        UserOrderActivityService userOrderActivityService,
        ITransactionNavigationHelper transactionNavigationHelper,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper)
        : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
            transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
    }

    public CustomOrderDataModel CustomOrderData
    {
        get => _customOrderData;
        set => SetProperty(() => CustomOrderData, ref _customOrderData, value);
    }

    public bool CustomOrderDataInitialized { get; set; }

    public void InitCustomOrderData(IList<NameIndexDto> itemsCustomFields, IList<NameIndexDto> itemsCustomDictionaries, string startColumnName)
    {
        // Each call replaces the whole model instead of updating the old one, so bindings see a
        // change. The lists are kept as the references passed in, null included.
        CustomOrderData = new CustomOrderDataModel
        {
            ItemsCustomFields = itemsCustomFields,
            ItemsCustomDictionaries = itemsCustomDictionaries,
            StartColumnName = startColumnName
        };
    }

    /// <summary>
    /// Its signature fits PropertyChangedEventHandler. The base ignores every change, and derived
    /// screens override it to react.
    /// </summary>
    public virtual void OnCustomOrderDataValueChanged(object? sender, PropertyChangedEventArgs e)
    {
    }
}

/*
 * Three nested contracts for a row's custom order data. The base one holds custom field texts and
 * chosen dictionary items, keyed by long id, each wrapped in a NotificationObject. The second adds
 * the typed model, and the third adds the typed parent view model.
 */
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Interfaces;

namespace OMS.ViewModels.Core.Base.Interfaces.Order;

public interface ICustomOrderDataViewModel
{
    Dictionary<long, NotificationObject<string>> Fields { get; set; }
    Dictionary<long, NotificationObject<CustomDictionaryItemDto>> Dictionaries { get; set; }
}

public interface ICustomOrderDataViewModel<out TModel> : ICustomOrderDataViewModel
    where TModel : IBaseOrderItemCustomData
{
    TModel Model { get; }
}

public interface ICustomOrderDataViewModel<out TParentViewModel, out TModel> : ICustomOrderDataViewModel<TModel>,
    ICustomOrderDataViewModel
    where TParentViewModel : IParentCustomOrderDataViewModel
    where TModel : IBaseOrderItemCustomData
{
    /// <summary>
    /// Both type parameters are covariant, so a more derived parent or model still fits.
    /// </summary>
    TParentViewModel ParentViewModel { get; }
}

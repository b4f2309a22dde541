/*
 * Contracts for the parent side of custom order data: it owns CustomOrderData and sets it up from
 * the items' custom fields, custom dictionaries and a start column name. The typed form adds the
 * model and a handler shaped like PropertyChanged for value changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;

namespace OMS.ViewModels.Core.Base.Interfaces.Order;

public interface IParentCustomOrderDataViewModel
{
    CustomOrderDataModel CustomOrderData { get; set; }

    void InitCustomOrderData(IList<NameIndexDto> itemsCustomFields, IList<NameIndexDto> itemsCustomDictionaries,
        string startColumnName);
}

public interface IParentCustomOrderDataViewModel<out TModel> : IParentCustomOrderDataViewModel
    where TModel : IParentOrderItemCustomData
{
    TModel Model { get; }
    void OnCustomOrderDataValueChanged(object sender, PropertyChangedEventArgs e);
}

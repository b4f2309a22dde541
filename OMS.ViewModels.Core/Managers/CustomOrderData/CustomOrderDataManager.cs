/*
 * Static helpers that move per-item custom order data between models and view models.
 * MapCustomOrderDataToViewModel first sets up the parent's field and dictionary columns from its
 * model. It then gives each item view model one NotificationObject per column id, filled from the
 * item's stored data. The two OverrideOrderItemData overloads rebuild one item's objects from
 * another source, using the columns the parent already holds. MapCustomOrderDataToModel copies the
 * edited values back into a new OrderItemCustomDataModel, and every value object these methods
 * create reports its changes to the parent's OnCustomOrderDataValueChanged.
 */
using System.ComponentModel;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Orders;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Core.Managers.CustomOrderData
{
    public class CustomOrderDataManager
    {
        #region Public methods
        public static void MapCustomOrderDataToViewModel<TParentModel, TModel>(IParentCustomOrderDataViewModel<TParentModel> parentViewModel, IEnumerable<ICustomOrderDataViewModel<TModel>>  orderItemViewModels, string startColumnName = null) 
            where TParentModel : IParentOrderItemCustomData where TModel : IBaseOrderItemCustomData
        {
            // Copies the column lists, so the parent gets its own lists. A missing model, info
            // object or list, or an empty list, gives an empty list.
            var fieldColumns = parentViewModel.Model?.CustomDataInfoModel?.Fields?.Count > 0
                ? new List<NameIndexDto>(parentViewModel.Model.CustomDataInfoModel.Fields)
                : new List<NameIndexDto>();
            var dictionaryColumns = parentViewModel.Model?.CustomDataInfoModel?.Dictionaries?.Count > 0
                ? new List<NameIndexDto>(parentViewModel.Model.CustomDataInfoModel.Dictionaries)
                : new List<NameIndexDto>();
            
            // The loops below read their columns from parentViewModel.CustomOrderData, not from
            // the lists built above, and do not null-check it.
            parentViewModel.InitCustomOrderData(fieldColumns, dictionaryColumns, startColumnName);

            foreach (var orderItemViewModel in orderItemViewModels)
            {
                var model = orderItemViewModel.Model;
                // Items with no model get null collections, not empty ones.
                if (model == null)
                {
                    orderItemViewModel.Fields = null;
                    orderItemViewModel.Dictionaries = null;
                    continue;
                }

                var itemFields = new Dictionary<long, NotificationObject<string>>();

                foreach (var fieldColumn in parentViewModel.CustomOrderData.ItemsCustomFields)
                {
                    // Columns without an id are skipped. When an id repeats, the object made last
                    // is kept.
                    if (fieldColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<string>>();
                        // Uses the stored value for this column id, or null when the item has no
                        // custom data or no entry for it. For example, column 7 with Fields {7:
                        // "A"} gives "A", and with no key 7 it gives null.
                        itemValue.SetModel(model.CustomData?.Fields.TryGetValue(fieldColumn.Id.Value, out var value) == true ? value : null);
                        // Weak event subscription filtered to the Model property, so the parent's
                        // handler runs only when the value itself changes. The Override methods
                        // instead subscribe with += and hear every property change.
                        PropertyChangedEventManager.AddHandler(itemValue, parentViewModel.OnCustomOrderDataValueChanged, "Model");
                        itemFields[fieldColumn.Id.Value] = itemValue;
                    }
                }
                
                var itemDictionaries = new Dictionary<long, NotificationObject<CustomDictionaryItemDto>>();

                foreach (var dictionaryColumn in parentViewModel.CustomOrderData.ItemsCustomDictionaries)
                {
                    if (dictionaryColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<CustomDictionaryItemDto>>();
                        // Same lookup for dictionary columns, giving the selected
                        // CustomDictionaryItemDto or null.
                        itemValue.SetModel(model.CustomData?.Dictionaries.TryGetValue(dictionaryColumn.Id.Value, out var value) == true ? value : null);
                        PropertyChangedEventManager.AddHandler(itemValue, parentViewModel.OnCustomOrderDataValueChanged, "Model");
                        itemDictionaries[dictionaryColumn.Id.Value] = itemValue;
                    }
                }
                
                orderItemViewModel.Fields = itemFields;
                orderItemViewModel.Dictionaries = itemDictionaries;
            }
        }
        /// <summary>
        /// Rebuilds one item's values from the lists in SellingItemAdditionalInfoModel, using the
        /// columns the parent already holds.
        /// </summary>
        public static void OverrideOrderItemData<TParentModel, TModel>(IParentCustomOrderDataViewModel<TParentModel> parentViewModel, ICustomOrderDataViewModel<TModel> orderItemViewModel, SellingItemAdditionalInfoModel additionalData)
            where TParentModel : IParentOrderItemCustomData where TModel : IBaseOrderItemCustomData
        {
            // An item without a model gets null collections, and nothing else is read.
            if (orderItemViewModel.Model == null)
            {
                orderItemViewModel.Fields = null;
                orderItemViewModel.Dictionaries = null;
                return;
            }
            
            var itemFields = new Dictionary<long, NotificationObject<string>>();

            // A missing CustomOrderData or column list leaves the collection empty instead of
            // being read.
            if (parentViewModel.CustomOrderData?.ItemsCustomFields != null)
            {
                foreach (var fieldColumn in parentViewModel.CustomOrderData.ItemsCustomFields)
                {
                    if (fieldColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<string>>();
                        // Takes the first entry whose Id equals the column id. The result is null
                        // if no entry matches, or if additionalData or its list is null.
                        itemValue.SetModel(additionalData?.CustomFields?.FirstOrDefault(x => x.Id == fieldColumn.Id)?.Value);
                        // Direct subscription, so the parent hears every PropertyChanged raised by
                        // the value, not only Model.
                        itemValue.PropertyChanged += parentViewModel.OnCustomOrderDataValueChanged;
                        itemFields[fieldColumn.Id.Value] = itemValue;
                    }
                }
            }

            var itemDictionaries = new Dictionary<long, NotificationObject<CustomDictionaryItemDto>>();

            if (parentViewModel.CustomOrderData?.ItemsCustomDictionaries != null)
            {
                foreach (var dictionaryColumn in parentViewModel.CustomOrderData.ItemsCustomDictionaries)
                {
                    if (dictionaryColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<CustomDictionaryItemDto>>();
                        // Matches on the entry's nested Dictionary.Id, so entries with a null
                        // Dictionary never match.
                        itemValue.SetModel(additionalData?.CustomDictionaries?.FirstOrDefault(x => x.Dictionary?.Id == dictionaryColumn.Id)?.Value);
                        itemValue.PropertyChanged += parentViewModel.OnCustomOrderDataValueChanged;
                        itemDictionaries[dictionaryColumn.Id.Value] = itemValue;
                    }
                }
            }
            
            orderItemViewModel.Fields = itemFields;
            orderItemViewModel.Dictionaries = itemDictionaries;
        }

        /// <summary>
        /// Same rebuild as the overload above, but the values come from an OrderItemCustomDataModel
        /// keyed by column id, the shape MapCustomOrderDataToModel produces.
        /// </summary>
        public static void OverrideOrderItemData<TParentModel, TModel>(IParentCustomOrderDataViewModel<TParentModel> parentViewModel, ICustomOrderDataViewModel<TModel> orderItemViewModel, OrderItemCustomDataModel customData)
            where TParentModel : IParentOrderItemCustomData where TModel : IBaseOrderItemCustomData
        {
            if (orderItemViewModel.Model == null)
            {
                orderItemViewModel.Fields = null;
                orderItemViewModel.Dictionaries = null;
                return;
            }
            
            var itemFields = new Dictionary<long, NotificationObject<string>>();

            if (parentViewModel.CustomOrderData?.ItemsCustomFields != null)
            {
                foreach (var fieldColumn in parentViewModel.CustomOrderData.ItemsCustomFields)
                {
                    if (fieldColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<string>>();
                        itemValue.SetModel(customData?.Fields?.TryGetValue(fieldColumn.Id.Value, out var fieldValue) == true ? fieldValue : null);
                        itemValue.PropertyChanged += parentViewModel.OnCustomOrderDataValueChanged;
                        itemFields[fieldColumn.Id.Value] = itemValue;
                    }
                }
            }

            var itemDictionaries = new Dictionary<long, NotificationObject<CustomDictionaryItemDto>>();

            if (parentViewModel.CustomOrderData?.ItemsCustomDictionaries != null)
            {
                foreach (var dictionaryColumn in parentViewModel.CustomOrderData.ItemsCustomDictionaries)
                {
                    if (dictionaryColumn.Id.HasValue)
                    {
                        var itemValue = DependencyLocatorBase.Resolve<NotificationObject<CustomDictionaryItemDto>>();
                        itemValue.SetModel(customData?.Dictionaries?.TryGetValue(dictionaryColumn.Id.Value, out var dictionaryValue) == true ? dictionaryValue : null);
                        itemValue.PropertyChanged += parentViewModel.OnCustomOrderDataValueChanged;
                        itemDictionaries[dictionaryColumn.Id.Value] = itemValue;
                    }
                }
            }
            
            orderItemViewModel.Fields = itemFields;
            orderItemViewModel.Dictionaries = itemDictionaries;
        }

        /// <summary>
        /// Builds a new OrderItemCustomDataModel from the view model's current values and assigns
        /// it to model.CustomData, replacing what was there. For example, Fields {3: object with
        /// Model "x"} and no Dictionaries gives Fields {3: "x"} and an empty Dictionaries.
        /// </summary>
        public static void MapCustomOrderDataToModel(IBaseOrderItemCustomData model, ICustomOrderDataViewModel viewModel)
        {
            var itemFields = new Dictionary<long, string>();
            if (viewModel.Fields?.Count > 0)
            {
                foreach (var fieldValue in viewModel.Fields)
                {
                    // A null value object still keeps its key, stored with a null value.
                    itemFields[fieldValue.Key] = fieldValue.Value?.Model;
                }
            }
            
            var itemDictionaries = new Dictionary<long, CustomDictionaryItemDto>();
            if (viewModel.Dictionaries?.Count > 0)
            {
                foreach (var dictionaryValue in viewModel.Dictionaries)
                {
                    itemDictionaries[dictionaryValue.Key] = dictionaryValue.Value?.Model;
                }
            }
            
            model.CustomData = new OrderItemCustomDataModel
            {
                Fields = itemFields,
                Dictionaries = itemDictionaries
            };
        }
        #endregion        
    }
}

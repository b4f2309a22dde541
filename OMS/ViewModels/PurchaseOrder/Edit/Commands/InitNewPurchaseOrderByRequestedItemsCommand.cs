/*
 * Fills a purchase order view model with one new detail row for each item the view model reports
 * as selected for purchase. Each row takes the item's configuration, pricing, amount, quantity,
 * unit, request number, name, message and user categories. The rows are gathered in a local list
 * and appended to OrderItems in a single call, then the first row is selected. The draft flag
 * comes from the model status and the change flag is reset. Only after that are the purchase-order
 * custom fields, dictionaries and item custom data loaded into the model.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Managers.Core;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands
{
    /// <summary>
    /// Команда инициализации нового заказа на закупку по запрашиваемым позициям (под закупку)
    /// </summary>
    public class InitNewPurchaseOrderByRequestedItemsCommand : AsyncCommandBase<PurchaseOrderViewModel, bool>
    {
        // сервис для работы с элементами каталога
        private readonly ItemService _itemService;

        // провайдер с настройками предприятия
        private readonly CompanySettingsProvider _companySettingsProvider;

        // Сервис - пользовательские поля
        private readonly CustomFieldService _customFieldService;

        // Сервис - пользовательские справочники
        private readonly CustomDictionaryService _customDictionaryService;

        public InitNewPurchaseOrderByRequestedItemsCommand(ItemService itemService, 
            CompanySettingsProvider companySettingsProvider,
            CustomFieldService customFieldService,
            CustomDictionaryService customDictionaryService)
        {
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;
        }
        
        protected override async Task<bool> ExecuteInternalAsync(PurchaseOrderViewModel viewModel)
        {
            // The selected items drive the whole command; an empty list yields no rows, and
            // SelectedOrderItem becomes null.
            IList<SellingItemModel> itemsWithAmount = await viewModel.GetSelectedItemListForPurchase();

            CompanySettingsDto settings = await _companySettingsProvider.Get();
            
            List<PurchaseOrderItemViewModel> purchaseOrders = new List<PurchaseOrderItemViewModel>();
            
            // итерация по всем позициям
            foreach (SellingItemModel item in itemsWithAmount)
            {
                // The row is built from the item and then finished below; it only reaches
                // OrderItems through the batch AddRange after the loop.
                PurchaseOrderItemViewModel purchaseOrder = await viewModel.AddPurchaseDetailRow(item, item.ConfigOptions, item.PricingOptions, item.Amount, 
                    item.Quantity,
                    item.UnitOfMeasure,
                    item.ItemRequestNumber,
                    item.Name, 
                    item.Message);
                
                // заранее заполняем данные пользовательских категорий
                if (item.UserCategories is { Count: > 0 })
                {
                    // The property pattern above skips both a null and an empty category list;
                    // categories are appended to SelectedCategories, not swapped in.
                    foreach (var category in item.UserCategories)
                    {
                        purchaseOrder.SelectedCategories.Add(category);
                    }
                }

                purchaseOrder.IsNew = true;

                // Every row gets whatever vendor is selected on the order at execution time, so a
                // vendor chosen later does not reach these rows.
                purchaseOrder.Vendor = viewModel.SelectedVendor;

                // If the row has no resolved catalog item, QuantityOnHand stays null instead of
                // throwing.
                purchaseOrder.QuantityOnHand = purchaseOrder.SelectedItem?.InStock;

                purchaseOrder.CustomFieldInfo?.UpdateItemCustomFieldInfoList();

                purchaseOrders.Add(purchaseOrder);

            }
            viewModel.OrderItems.AddRange(purchaseOrders);
            // FirstOrDefault gives null when no rows exist, leaving nothing selected.
            viewModel.SelectedOrderItem = viewModel.OrderItems.FirstOrDefault();

            // Both Pending and Draft statuses count as draft here; e.g. Pending gives IsDraft =
            // true.
            viewModel.IsDraft = (viewModel.Model.Status == PurchaseOrderStatus.Pending || viewModel.Model.Status == PurchaseOrderStatus.Draft);
            
            // Reset after the rows are built, so the freshly assembled order does not start out
            // marked as edited.
            viewModel.IsChanged = false; 

            await LoadCustomDataAsync(viewModel);

            return true;
        }

        protected async Task LoadCustomDataAsync(PurchaseOrderViewModel viewModel)
        {
            // The three requests are started without awaiting each one, so they run at the same
            // time.
            var customFieldsTask = _customFieldService.LoadOrderCustomFields(null, BusinessObjectType.PurchaseOrder);

            var customDictionaryTask = _customDictionaryService.LoadOrderCustomDictionaries(null, BusinessObjectType.PurchaseOrder);

            var customDataTask = _customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.PurchaseOrderItem);

            // If any request fails, WhenAll throws before the assignments below, and none of the
            // three model properties is set.
            await Task.WhenAll(customFieldsTask, customDictionaryTask, customDataTask);

            // Awaiting a task that has already completed just returns its result without waiting
            // again.
            viewModel.Model.CustomFields = await customFieldsTask;
            viewModel.Model.CustomDictionaries = await customDictionaryTask;
            viewModel.Model.CustomDataInfoModel = await customDataTask;
        }

    }
}

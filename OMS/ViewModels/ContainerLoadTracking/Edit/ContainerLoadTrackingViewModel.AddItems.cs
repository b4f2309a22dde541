/*
 * Turns purchase order items chosen for linking into container load rows and adds them to this
 * screen's item list, and routes window shortcut commands to the screen's close and save routines.
 * Each picked item is mapped to a model and wrapped in a newly resolved row view model. The row is
 * then initialized, given custom data and, optionally, a filled quantity. Once every row is built,
 * the rows are placed in the list and the row numbers, view, totals, related purchases and counts
 * are brought up to date in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using Flurl.Http;
using Microsoft.Win32;
using NLog;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.View.Core.UserControls.Base;
using SimpleInjector;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    public partial class ContainerLoadTrackingViewModel : EditWithCustomDataViewModel<ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ContainerLoadTrackingModel>
    {
        private void AddItems(IList<AvailableToLinkToContainerLoadPurchaseOrderItemModel> items)
        {
            // The caller does not wait for the local async function, so AddItems returns before
            // the new rows appear.
            _ = AddItemsAsync(items);
            return;

            async Task AddItemsAsync(IList<AvailableToLinkToContainerLoadPurchaseOrderItemModel> items)
            {
                // Rows are gathered here and added to Items in one step once every item is set up.
                var viewModels = new List<ContainerLoadTrackingItemViewModel>();

                foreach (var item in items)
                {
                    var itemModel = MapAvailablePurchaseOrderItem(item);
                    var itemViewModel = DependencyLocatorBase.Resolve<ContainerLoadTrackingItemViewModel>();
                    itemViewModel.Model = itemModel;
                    itemViewModel.CanModify = true;
                    itemViewModel.IsEmptyItem = false;
                    itemViewModel.IsHeader = itemModel.Item?.IsHeader ?? false;
                    itemViewModel.ParentViewModel = this;

                    // Model and ParentViewModel are already set at this point, so Initialize runs
                    // with them in place before the descriptions and notes are created.
                    await itemViewModel.Initialize();

                    itemViewModel.TryCreateDescriptions();
                    itemViewModel.TryCreateNotes(item.Notes);

                    // The mapping path runs only when custom data has at least one field or
                    // dictionary, for example zero fields and two dictionaries. Null custom data,
                    // or data with both lists empty, falls through to overriding from the item's
                    // additional info.
                    if (itemModel.CustomData is { Fields.Count: > 0 } || itemModel.CustomData is { Dictionaries.Count: > 0 })
                    {
                        CustomOrderDataManager.MapCustomOrderDataToViewModel<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>(this, new[] { itemViewModel }, null);
                    }
                    else
                    {
                        CustomOrderDataManager.OverrideOrderItemData<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>(this, itemViewModel, item.Item?.AdditionalInfo);
                    }

                    if (SltAutoFillShipQty)
                    {
                        // The flag stays true only while CltQty is set to the item's applied
                        // quantity and is cleared right after.
                        PreventSetTotalUnitQtyBulk = true;
                        itemViewModel.CltQty = item.ApplyQty;
                        PreventSetTotalUnitQtyBulk = false;
                    }

                    // This runs after the optional quantity fill, so the volume reflects that
                    // quantity.
                    itemViewModel.RecalculateCbm();

                    viewModels.Add(itemViewModel);
                }

                // New rows go at the position of the first existing row whose selling item is
                // custom, or at the end when no such row exists.
                var firstMatchingHeaderCustom = Items.FirstOrDefault(item => item.Model?.SellingItem?.Item?.IsCustom ?? false);
                if (firstMatchingHeaderCustom is null)
                {
                    Items.AddRange(viewModels);
                }
                else
                {
                    var index = Items.IndexOf(firstMatchingHeaderCustom);
                    Items.InsertRange(viewModels, index);
                }

                // Inserting shifts positions, so the rows are renumbered afterwards.
                UpdateRowNumbers();

                await RefreshView();
                UpdateTotal();

                // Only the rows added in this call are checked.
                await CheckRelatedPurchases(viewModels);

                UpdateCounts();
            }
        }
        // The window shortcuts call these; they go through the screen's own close, quick save and
        // save (which closes the window after saving).
        public async Task<bool> CloseOrderWindow(BaseChildControl window)
        {
            // Each shortcut passes back the bool from the underlying call unchanged.
            return await CloseOrder(window);
        }
        public async Task<bool> QuickSaveOrderWindow(BaseChildControl window)
        {
            return await QuickSave(window);
        }
        public async Task<bool> SaveOrderWindow(BaseChildControl window)
        {
            return await Save(window);
        }
    }
}

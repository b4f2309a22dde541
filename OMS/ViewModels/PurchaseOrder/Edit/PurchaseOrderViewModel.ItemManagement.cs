using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Core.Native;
using DevExpress.XtraReports.UI;
using NLog;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.PurchaseOrders.LinkToClt;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.WorkOrder;
using OMS.Measurements.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Country;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.CreateNewPurchaseOrderItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure;
using OMS.View;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Project;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.PurchaseOrder.RequestsList;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using OMS.Core.Base;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
    {
        #region Methods

        #region ItemManageAndActions


        #region Private

        #endregion

        #endregion
        
        #region Public
        public bool FinalisePreShippingRequired()
        {
            // Finalising is needed as soon as any line is shipped or partially shipped. It returns
            // false when Items is empty.
            return OrderItems.Where(x =>
                x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyShipped ||
                x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Shipped).Any();
        }

        #region IOrderItemsViewModel For Cut/Paste

        public List<PurchaseOrderItemViewModel> GetSelectedOrderItems(
            bool checkForEmptyItems = true, 
            bool takeAllItemsIfNoneSelected = false, 
            bool checkForAvailableQtyZeroItems = false,
            bool checkForEmptyDescription = false,
            bool takeFirstItemIfNoEmptyDescription = true)
        {
            // The early empty result applies only when takeAllItemsIfNoneSelected is set. In other
            // cases OrderItems is used directly below and must not be null.
            if (takeAllItemsIfNoneSelected && (OrderItems == null || !OrderItems.Any()))
            {
                return new List<PurchaseOrderItemViewModel>();
            }
            // When checking for empty items, group headers, group footers and lines that are
            // shipped, partially shipped, closed, confirmed, fulfilled or complete are all
            // excluded. Otherwise only group footers are dropped.
            var returnItems = checkForEmptyItems
                ? OrderItems.Where(x => !(x is PurchaseOrderGroupFooterItemViewModel) && !(x is PurchaseOrderGroupItemViewModel) && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Shipped
                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.PartiallyShipped && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Closed && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Confirmed
                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Fulfilled && !(
                        x
                        .PurchaseOrderItemStatus == PurchaseOrderItemStatus.Completed)).ToList()
                : OrderItems.Where(x => !(x is PurchaseOrderGroupFooterItemViewModel)).ToList();
            if (checkForAvailableQtyZeroItems == true)
            {
                // A null or zero quantity still requested by purchase order requests removes the
                // line. Negative values are kept.
                returnItems = returnItems.Where(x =>
                    x.Model.RemainderRequestedQty != null && x.Model.RemainderRequestedQty.Value != 0).ToList();
            }
            
            // Connected items are kept only for a Closed order where some selected line has a
            // connection that lacks the SpecificQty label or has no labels at all. SpecificQty
            // links count as fixed allocations and never trigger this.
            bool includeConnectedItems = PurchaseOrderStatus == PurchaseOrderStatus.Closed && 
                                         OrderItems.Any(x => x.Selected && x.ConnectedItems != null && x.ConnectedItems.Where(y => y.ConnectedObjectLabels == null ||
                                             !y.ConnectedObjectLabels.Contains(ConnectedObjectLabel.SpecificQty)).Any());
            if (!includeConnectedItems)
            {
                // Unless connected items are kept, lines already shipped, partially shipped,
                // closed or confirmed are dropped here. In Current and Closed orders they are
                // always dropped; in Cut they stay only when unselected, in Pasted only when
                // selected. This filter only matters when checkForEmptyItems is false, since the
                // first filter already excludes those statuses.
                returnItems.RemoveAll(x => (x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Shipped || x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyShipped || x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Closed || x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Confirmed) && 
                                       ((PurchaseOrderStatus == PurchaseOrderStatus.Current || PurchaseOrderStatus == PurchaseOrderStatus.Closed) || (!(PurchaseOrderStatus == PurchaseOrderStatus.Cut && !x.Selected || PurchaseOrderStatus == PurchaseOrderStatus.Pasted && x.Selected))));
            }
            if (checkForEmptyDescription)
            {
                foreach (var item in returnItems)
                {
                    // When a line has no description, no descriptions, or already has a default
                    // one, a placeholder default description is inserted at the front. This
                    // changes the line's own collection, and calling the method again adds the
                    // placeholder again.
                    if (string.IsNullOrEmpty(item.Model.Description) || !item.Descriptions.Any() || item.Descriptions.Any(x => x.ShowAsDefault))
                    {
                        item.Descriptions.Insert(0,
                            new OrderDescriptionModel()
                            {
                                Text = NoItemDescriptionMessage,
                                ShowAsDefault = true
                            });
                    }
                }
            }
            else
            {
                // Without the empty-description check, descriptions left over from earlier calls
                // are cleaned from each returned line.
                returnItems.ForEach(x => RemoveRedundantDescription(x));
            }

            // When nothing is selected, the first returned line is marked Selected. This also
            // happens by default through takeFirstItemIfNoEmptyDescription, so callers get at
            // least one selected line whenever the list is not empty.
            if ((takeAllItemsIfNoneSelected || takeFirstItemIfNoEmptyDescription) && returnItems.Any() && !returnItems.Any(x => x.Selected))
            {
                returnItems.FirstOrDefault().Selected = true;
            }
            return returnItems;
        } // GetSelectedOrderItems

        public List<IObjectNameDescription> GetAllItems()
        {
            return OrderItems.Cast<IObjectNameDescription>().ToList();
        } // GetAllItems

        public List<IObjectNameDescription> GetAllSelectedItems(bool checkForEmptyItems)
        {
            return GetSelectedOrderItems(checkForEmptyItems).Cast<IObjectNameDescription>().ToList();
        } // GetAllSelectedItems

        public void CutRowItems(List<IObjectNameDescription> itemsToCut)
        {
            // The passed list is not used. What counts as cut is every focused line, which loses
            // focus and selection, and then percentages are recalculated.
            GetAllFocusedItems(true).ForEach(itemViewModel =>
            {
                itemViewModel.IsFocused = false;
                itemViewModel.Selected = false;
            });
            UpdateTotal();
        }

        public Task<bool> PasteNewRowItems(List<IObjectNameDescription> itemsToPaste)
        {
            return LoadPasteedFromOrderModels(itemsToPaste.Cast<PurchaseOrderItemViewModel>().ToList());
        } // PasteNewRowItems

        private async Task<bool> LoadPasteedFromOrderModels(List<PurchaseOrderItemViewModel> itemsToPaste)
        {
            try
            {
                foreach (PurchaseOrderItemViewModel itemViewModel in itemsToPaste)
                {
                    // The copy is taken from the line's model, with a fresh InternalUniqueId so the
                    // pasted line is told apart from its source.
                    var copyItem = itemViewModel.Model.Copy();
                    copyItem.InternalUniqueId = Guid.NewGuid();
                    // Quantity starts empty. Only the Current/Closed rules below can fill it in,
                    // so in other statuses a pasted line always arrives with no quantity.
                    copyItem.Qty = null;
                    if (PurchaseOrderStatus == PurchaseOrderStatus.Current ||
                        PurchaseOrderStatus == PurchaseOrderStatus.Closed)
                    {
                        if (itemViewModel.ConnectedItems != null && itemViewModel.ConnectedItems.Any(x => x.ConnectedObjectLabels != null && (x.ConnectedObjectLabels.Contains(ConnectedObjectLabel.SpecificQty))))
                        {
                            var allocatedQtyToSaleOrder = itemViewModel.ConnectedItems
                                .Where(x => x.ConnectedObjectLabels != null && x.ConnectedObjectLabels.Contains(ConnectedObjectLabel.SpecificQty)).Sum(x => x.LinkToOrderQty ?? 0);
                            // The pasted line carries only the quantity not tied to a specific
                            // sale order. Example: Qty 10 with SpecificQty links of 3 and 2 (a
                            // null link counts as 0) gives 5. If Qty is null the result is null.
                            copyItem.Qty = itemViewModel.Qty - allocatedQtyToSaleOrder;
                            // A line that already exists on the server becomes a new line: the id
                            // is cleared, the source id is kept as its parent, and both timestamps
                            // are reset so the new line is not checked against the source's
                            // modification state.
                            if (copyItem.Id != null)
                            {
                                copyItem.Id = null;
                                copyItem.CopyCutPasteParentId = itemViewModel.Id;
                                copyItem.PurchaseOrderPoItemLastModifiedTimestamp = null;
                                copyItem.PurchaseOrderItemStatusLastModifiedTimestamp = null;
                            }
                        }

                        // Any link to an open order overrides the quantity worked out above and
                        // sets it to 0, so the open order's demand is not moved along with the
                        // line.
                        if(itemViewModel.ConnectedItems != null && itemViewModel.ConnectedItems.Any(x => x.ConnectedObjectType == ConnectedObjectType.OpenOrder))
                        {
                            copyItem.Qty = 0;
                        }
                    }
                    // After a cut the copy must be a new line, so its id is always cleared. After
                    // a paste the id mapped from the source stays and the source becomes the
                    // parent.
                    if (PurchaseOrderStatus == PurchaseOrderStatus.Cut)
                    {
                        copyItem.Id = null;
                    }
                    else if (PurchaseOrderStatus == PurchaseOrderStatus.Pasted)
                    {
                        copyItem.CopyCutPasteParentId = itemViewModel.Id;
                    }
                    // The connected items are set on both the short model and the new view model.
                    // The view model is given the source's connected items collection directly
                    // after mapping.
                    copyItem.ConnectedItems = itemViewModel.ConnectedItems;
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
                    viewModel.ParentViewModel = this;
                    await viewModel.Initialize();
                    await viewModel.Map(copyItem, copyItem.Item);
                    viewModel.ConnectedItems = itemViewModel.ConnectedItems;
                    viewModel.Selected = true;
                    OrderItems.Add(viewModel);
                }
                UpdateTotal();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false. Lines added before the failure stay
                // in OrderItems, and totals are not recalculated for them.
                LogManager.GetCurrentClassLogger().Error(ex);
                return false;
            }
        }

        public void SaveItemsOrDelete()
        {

        }

        public void DeleteUnmodifiedItemsAfterRefresh()
        {
            if (Id != null)
            {
                // Only for a saved order, lines without an id are dropped after a refresh because
                // they exist only on the client. A new order keeps all of its lines.
                OrderItems.RemoveRange(OrderItems.Where(x => x.Id == null).ToList());
            }
        }

        #endregion IOrderItemsViewModel For Cut/Paste

        private async Task fillEmptyFieldsFromDefaultValues(PurchaseOrderItemViewModel viewModel)
        {
            // AddNewItemWithTheFirstSetting applies only the default rules flagged for the module
            // the order was added from, and only when the current user has application rules
            // turned on. The && binds tighter than ||, so each module branch is checked on its
            // own.
            if (OpenItemInPurchaseOrderConflictSetting == OpenItemInPurchaseOrderConflict.AddNewItemWithTheFirstSetting)
            {
                var toAdd =(PurchaseOrderAddedFromModules == PurchaseOrderAddedFromModules.SaleOrder 
                    ? Settings.SaleOrderItemDefaultConflictSettings : Settings.BriefOpenOderItemDefaultConflictSettings).Where(x =>
                    (PurchaseOrderAddedFromModules == PurchaseOrderAddedFromModules.SaleOrder) &&
                    x.UseOnlyWhenCreatingNewCustomerOrder && _securityManager.CurrentUser.IsApplicationRuleUsed ||
                    PurchaseOrderAddedFromModules == PurchaseOrderAddedFromModules.OpenOrders && x.UseOnlyWhenCreatingNewOpenOrder && _securityManager.CurrentUser.IsApplicationRuleUsed).ToList();
                
                foreach (var x in toAdd)
                {
                    await processDefaultConflictSettingItem(viewModel, x);
                }
            }
            else
            {
                // UseDefaultSettingItems applies a rule only when all of its filter ids appear in
                // the conflict dialog's current filter ids. A rule with no filter ids always
                // matches. A null settings list applies nothing.
                if (OpenItemInPurchaseOrderConflictSetting == OpenItemInPurchaseOrderConflict.UseDefaultSettingItems)
                {
                    var items = PurchaseOrderAddedFromModules == PurchaseOrderAddedFromModules.SaleOrder
                        ? Settings.SaleOrderItemDefaultConflictSettings
                        : Settings.BriefOpenOderItemDefaultConflictSettings;
                    foreach (var x in items?.Where(x => x.FilterViewModelIds.All(y => AskItemConflictItemViewModel.FilterViewModelIds.Contains(y))).ToList() ?? new List<DefaultConflictSettingItemDto>())
                    {
                        await processDefaultConflictSettingItem(viewModel, x);
                    }
                }
                else if (OpenItemInPurchaseOrderConflictSetting == OpenItemInPurchaseOrderConflict.UseTheSameItemInPo)
                {
                    return;
                }
            }

            return;
        }

        private async Task processDefaultConflictSettingItem(PurchaseOrderItemViewModel viewModel, DefaultConflictSettingItemDto x)
        {
            // The item field is looked up from the parameter option. If no entry matches, the
            // default pair is used and its key is what gets set by name below.
            var itemFieldParameterKvp = SubOrderItemFieldMap.FirstOrDefault(z => z.Value.Contains(x.ParameterOption));
            
            object value = x.ParameterValue;

            switch (itemFieldParameterKvp.Key)
            {
                case ItemField.Origin_Model:
                    // Origin model and warehouse values are stored as ids. They are turned into
                    // name/description objects, or null when the id is unknown. long.Parse throws
                    // on a value that is not a number, and this happens outside the try below.
                    var originModelDto = await _itemService.GetItemById(long.Parse(x.ParameterValue));
                    value = originModelDto != null ? new NameDescriptionDto { Name = originModelDto.Name, Description = originModelDto.Description } : null;
                    break;

                case ItemField.Warehouse:
                    // The warehouse is looked up among the warehouses the order's warehouse
                    // search has loaded; a warehouse not loaded yet counts as unknown.
                    var warehouseId = long.Parse(x.ParameterValue);
                    var warehouseDto = Warehouses?.FirstOrDefault(w => w.Id == warehouseId);
                    value = warehouseDto != null ? new NameDescriptionDto { Name = warehouseDto.Name, Description = warehouseDto.Address } : null;
                    break;
            }

            try
            {
                // The value is set by reflection, by the field's name. A missing property is
                // skipped silently, and a type mismatch is logged rather than thrown.
                viewModel.GetType().GetProperty(itemFieldParameterKvp.Key.ToString())?.SetValue(viewModel, value);
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Error(e);
            }
        }

        #region Validation

        public new IBaseViewModel GetItemToScrollIfError()
        {
            // The first line that has a validation error on Qty, through the IDataErrorInfo
            // indexer, is the one scrolled to. The result is null when there are no such errors.
            var returnItem = OrderItems.FirstOrDefault(x => !string.IsNullOrEmpty(x["Qty"]));
            return returnItem;
        }

        #endregion Validation

        public List<IObjectNameDescription> GetAllItemsForRePricing()
        {
            // Repricing covers only lines that are not group headers, have a positive shorted
            // quantity and have no agreement statuses.
            var returnItems = OrderItems.Where(x =>
                !(x is PurchaseOrderGroupItemViewModel) && x.ShortedQty != null && x.ShortedQty > 0 && !(
                    x.AllPAgremenetStatuses.Any())
                ).ToList();

            return returnItems.Cast<IObjectNameDescription>().ToList();
        } // GetAllItemsForRePricing

        #region Clt
        public async Task<(IEnumerable<PurchaseOrderLinkToCltItemModel>, IEnumerable<OMS.Domain.Models.PurchaseOrders.RelatedSaleOrderDetailedPanelList.RelatedSaleOrderModel>)> GetPurchaseOrderLinkToCltItems(long orderId)
        {
            // The request uses the order's own Id, which must have a value, rather than the
            // orderId argument.
            return await _purchaseOrderService.GetLinkToCltItems(Id.Value);
        }
        #endregion

        #region Grade

        public List<ItemPurchaseOrderGradeViewModel> GetGradesDataSource()
        {
            return ValueGradeColumns.Select(x => new ItemPurchaseOrderGradeViewModel()
            {
                Grade = x[nameof(ValueGradeItemShortModel.GradeValue)].ToString(),
                GradeItemId = long.Parse(x["Id"].ToString()),
                IsCurrent = IsCurrent,
                GradeTypeId = GradeTypeId,
                ValuesFileTypeModel = (ValueFileTypeAsApiResultModel) x[nameof(ValueGradeItemShortModel.ValuesFileType)]

            }).ToList();
        }

        #endregion
        #region Custom Dictionaries
        public ICustomDictionaryOrderSelectorViewModel GetItemService(string column)
        {
            // The order's custom dictionaries are loaded for BusinessObjectType.PurchaseOrder; the
            // column names the dictionary.
            return CustomDictionaries?.FirstOrDefault(x => x.CustomDictionaryName == column);
        }
        #endregion
        #region Validation

        private bool IsThereEmptyPoAttribute(PurchaseOrderPoAttributeItemShortModel[] items)
        {
            bool returnValue = false;
            
            // The result is true only when adjacent attributes differ in description id. A null or
            // empty array gives false.
            if (items == null || !items.Any())
            {
                returnValue = false;
            }
            else
            {
                var firstValue = items.FirstOrDefault();
                foreach (var item in items)
                {
                    if (firstValue.PoAttributeDescriptionId != item.PoAttributeDescriptionId)
                    {
                        returnValue = true;
                        break;
                    }
                    else
                        firstValue = item;
                }
            }
            return returnValue;
        }

        #endregion Validation

        #region New Item Process

        public async Task CreateNewItemFromModelRemote(IBaseOpenOrder viewModel, bool useRemembered, bool useDefaults = false, VendorItemsListInfoViewModel vendorItem = null, bool refresh = false)
        {
            // The order is refreshed before the item is read, so the new line is built from the
            // server's current state. Id must be set, because Id.Value is read next.
            await RefreshInternal();
            var resultModel = UserSettingsManager.GetModel(Id) ?? new UserSettingsModel();

            // The new line is built the way the order's other new lines are: resolved from the
            // container with this order as its parent; the order's grid shows it once it is in
            // OrderItems.
            var purchaseOrderItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
            purchaseOrderItemViewModel.ParentViewModel = this;
            await purchaseOrderItemViewModel.Initialize();
            await fillEmptyFieldsFromDefaultValues(purchaseOrderItemViewModel);
            var purchaseOrderItemPreparationResult = await purchaseOrderItemViewModel.PrepareForAddingToPurchaseOrder(viewModel.ItemDataModel, resultModel, true);
            
            // If preparation fails, its error is shown in a modal message and nothing is added or
            // saved.
            if (purchaseOrderItemPreparationResult.Success == false)
            {
                _messageDialog.Show(purchaseOrderItemPreparationResult.Error.Message, MessageType.Error);
                return;
            }
            
            // The line is added only if preparation picked an item. The open order's new request
            // quantity is updated first, and the enable flags for moving items up and down are
            // raised because the item count changed.
            if (purchaseOrderItemViewModel.SelectedItem.Id != null)
            {
                viewModel.UpdateNewPoRequestsQty();
                OrderItems.Add(purchaseOrderItemViewModel);
                this.PrepareMainBarForReprice();
                RaisePropertyChanged(nameof(EnablePurchaseOrderItemsMovingUpAndDown));
                RaisePropertyChanged(nameof(EnableOpenItemMoveDownBtn));
                RaisePropertyChanged(nameof(EnableOpenItemMoveUpBtn));
                
                CreateNewPurchaseOrderItemTipManager.ShowScheduleTipOnFirstCreateNewPurchaseOrderItemIfNeeded();
                UpdateTotal();
                this.PrepareMainBarForCurrentReprice(true);
            }
            // Auto-save runs even when no line was added, provided the order has an id.
            if (AutoSave && Id != null)
            {
                await Save(null);
                RaisePropertyChanged(nameof(CanGroupItems));
            }
        } // CreateNewItemFromModelRemote

        private async Task FillWithDefaultValue(PurchaseOrderModel model)
        {

            // Each new order gets its own collections built from the default expenses and
            // attributes, so edits do not affect the shared defaults.
            model.PurchaseOrderExpenses = new ObservableCollection<PurchaseOrderExpenseModel>(defPOExpensesCollection);
            model.PopAttributes = new ObservableCollection<PurchaseOrderPoAttributeItemShortModel>(
                await _purchaseOrderService.GetDefaultPoAttributes(DefaultSearchObject));
        }

        #region ForReportDesigner
        /// <summary>
        /// return - текущий выбранный ордер и его ид
        /// </summary>
        public long? SetCurrentOpenOrderId(long? id = null)
        {
            // An explicit id wins. Otherwise the open order's id is used, and the result is null
            // when no order is loaded.
            if (!id.HasValue)
            {
                if (Model != null)
                {
                    id = Model.Id;
                }
            }
            return id;
        }

        #endregion

        #endregion New Item Process

        #region OpenOrderMessages

        private void NotifySubscribers(string messageType)
        {
            // Only a message type the messenger knows goes out, with the order's id; the messenger
            // hands it to whoever registered for it.
            if (Enum.TryParse<EventMessageTypes>(messageType, out var eventMessageType))
            {
                Messenger.Send(eventMessageType, Id);
            }
        }

        #endregion OpenOrderMessages

        #region ItemFilter

        public void ResetOpenItemsFilter()
        {
            OrderModelQuickFilterItems.ForEach(x => x.Value = false);
        }

        #endregion ItemFilter

        #region Custom List

        public string CustomListFilterIds { get => SelectedCustomItemList.FilterIds; set => SelectedCustomItemList.FilterIds = value; }


        #endregion Custom List

        public string GetItemTitle(long id)
        {
            try
            {
                var model = this.GetItemById(id);
                if (model != null)
                {
                    return model.SelectedItem?.DisplayName;
                }
                else
                {
                    // The literal "id" is returned both when no model is found and on any lookup
                    // error.
                    return "id";
                }
            }
            catch (Exception e)
            {
                return "id";
            }
        }

        #region Materials Allocations
        
        public async Task<List<MetalCertifiedWidgetImageListItemViewModel>> GetAvailableMetalCertificateItems(long itemId)
        {
            return (await _purchaseOrderService.GetAvailableMetalCertificateItems(itemId)).Select(x => new MetalCertifiedWidgetImageListItemViewModel(x.ToShortMetalCertificateModel())).ToList();
        }
        
        #endregion
        
        #endregion
        
        #region DeleteOrder

        public async Task<CancelStatus> DeleteConfirm(string message, string messageId)
        {
            // For Current, Cut and Pasted orders, the confirmation lists what is linked to the
            // order: production requests, customer orders and warehouse orders. Other statuses ask
            // the plain question.
            if (this.PurchaseOrderStatus == PurchaseOrderStatus.Current ||
                this.PurchaseOrderStatus == PurchaseOrderStatus.Cut ||
                this.PurchaseOrderStatus == PurchaseOrderStatus.Pasted)
            {
                var connectedObjects = await _purchaseOrderService.LoadConnectedObjects(this.Id.Value, ActionType.DeleteOrder) ?? new List<ConnectedObjectDto>();
                var saleOrderProductionRequests = connectedObjects.Where(x => x.Type == BusinessObjectType.ProductionRequest).ToList();
                var saleOrderCustomerOrders = connectedObjects.Where(x => x.Type == BusinessObjectType.SaleOrder).ToList();
                var saleOrderWarehouseOrders = connectedObjects.Where(x => x.Type == BusinessObjectType.WarehouseOrder || x.Type == BusinessObjectType.TransferOrder).ToList();

                var customRequestedInDialog = saleOrderProductionRequests
                    .Concat(saleOrderCustomerOrders)
                    .Concat(saleOrderWarehouseOrders)
                    .Select(x => x.DisplayName)
                    .ToList();
                var dialogText = customRequestedInDialog.Any()
                    ? message + Environment.NewLine + string.Join(Environment.NewLine, customRequestedInDialog)
                    : message;

                var dialogResult = _messageDialog.Show(dialogText, string.Format(OMS.Resources.Dictionary.t_deletePOActionManagerTitle, Number), MessageType.Question, MessageBoxButton.YesNo);

                // Only an explicit Yes continues with the delete, returned as Saving. A closed
                // dialog or any other answer cancels.
                return dialogResult == MessageBoxResult.Yes ? CancelStatus.Saving : CancelStatus.Cancel;
            }

            return _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes ? CancelStatus.Saving : CancelStatus.Cancel;
        }
        
        #endregion

        /// <summary>
        /// The placeholder description put first on a line that has none.
        /// </summary>
        public string NoItemDescriptionMessage => OMS.Resources.Dictionary.m_noItemDescription;

        /// <summary>
        /// Takes off a line the placeholder descriptions an earlier call put on it.
        /// </summary>
        private void RemoveRedundantDescription(PurchaseOrderItemViewModel item)
        {
            item.Descriptions?.RemoveAll(x => x.ShowAsDefault && x.Text == NoItemDescriptionMessage);
        }

        /// <summary>
        /// The lines that are the grid's current row, without the empty and finished lines when
        /// checkForEmptyItems is set, as GetSelectedOrderItems counts them.
        /// </summary>
        private List<PurchaseOrderItemViewModel> GetAllFocusedItems(bool checkForEmptyItems)
        {
            var lines = checkForEmptyItems ? GetSelectedOrderItems(true, takeFirstItemIfNoEmptyDescription: false) : OrderItems.ToList();
            return lines.Where(x => x.IsFocused).ToList();
        }

        /// <summary>
        /// The line with the given id, or null.
        /// </summary>
        private PurchaseOrderItemViewModel GetItemById(long id)
        {
            return OrderItems.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Whether a new line takes the module's first default setting, the matching default
        /// settings, or the line of the same item as it stands.
        /// </summary>
        public OpenItemInPurchaseOrderConflict OpenItemInPurchaseOrderConflictSetting { get; set; }

        /// <summary>
        /// The module the order's lines are being added from.
        /// </summary>
        public PurchaseOrderAddedFromModules PurchaseOrderAddedFromModules { get; set; }

        /// <summary>
        /// The company settings as last loaded, which hold the default conflict settings.
        /// </summary>
        public CompanySettingsDto Settings => _companySettingsProvider.GetCached();

        /// <summary>
        /// The item conflict question of the line being added; its filters pick the default
        /// settings that apply.
        /// </summary>
        public AskItemConflictItemViewModel AskItemConflictItemViewModel { get; set; } = new AskItemConflictItemViewModel();

        /// <summary>
        /// The value-grade columns of the order, one cell dictionary each: its "Id" and the cells
        /// named after <see cref="ValueGradeItemShortModel"/>'s members.
        /// </summary>
        public IList<IDictionary<string, object>> ValueGradeColumns { get; set; } = new List<IDictionary<string, object>>();

        /// <summary>
        /// Whether the grades shown are the current ones.
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// The grade type the grades shown belong to.
        /// </summary>
        public long? GradeTypeId { get; set; }

        /// <summary>
        /// The line field each default setting's parameter option names: the option is the field's
        /// name.
        /// </summary>
        private static readonly IDictionary<ItemField, IList<string>> SubOrderItemFieldMap =
            Enum.GetValues<ItemField>().ToDictionary(x => x, x => (IList<string>)new List<string> { x.ToString() });

        /// <summary>
        /// Lines can be moved up and down once the order has more than one line with an item.
        /// </summary>
        public bool EnablePurchaseOrderItemsMovingUpAndDown =>
            OrderItems.Count(x => !(x is PurchaseOrderGroupItemViewModel) && x.SelectedItem?.Id != null) > 1;

        /// <summary>
        /// The focused line can move up when a line stands above it.
        /// </summary>
        public bool EnableOpenItemMoveUpBtn
        {
            get
            {
                var focused = OrderItems.FirstOrDefault(x => x.IsFocused);
                return EnablePurchaseOrderItemsMovingUpAndDown && focused != null && OrderItems.IndexOf(focused) > 0;
            }
        }

        /// <summary>
        /// The focused line can move down when a line with an item stands below it.
        /// </summary>
        public bool EnableOpenItemMoveDownBtn
        {
            get
            {
                var focused = OrderItems.FirstOrDefault(x => x.IsFocused);
                return EnablePurchaseOrderItemsMovingUpAndDown && focused != null &&
                       OrderItems.Skip(OrderItems.IndexOf(focused) + 1).Any(x => x.SelectedItem?.Id != null);
            }
        }

        private bool _autoSave;

        /// <summary>
        /// The order is saved as soon as a line is added from another screen.
        /// </summary>
        public bool AutoSave
        {
            get => _autoSave;
            set => SetProperty(ref _autoSave, value);
        }

        /// <summary>
        /// Lines can be grouped on a saved order with more than one line with an item.
        /// </summary>
        public bool CanGroupItems => Id != null && EnablePurchaseOrderItemsMovingUpAndDown;

        private bool _canRepriceItems;
        private bool _isCurrentReprice;

        /// <summary>
        /// The main bar offers repricing while lines stand that can be repriced.
        /// </summary>
        public bool CanRepriceItems
        {
            get => _canRepriceItems;
            private set => SetProperty(ref _canRepriceItems, value);
        }

        /// <summary>
        /// The main bar's repricing acts on the current line rather than the whole order.
        /// </summary>
        public bool IsCurrentReprice
        {
            get => _isCurrentReprice;
            private set => SetProperty(ref _isCurrentReprice, value);
        }

        /// <summary>
        /// Sets the main bar's repricing button after the lines changed.
        /// </summary>
        private void PrepareMainBarForReprice()
        {
            CanRepriceItems = GetAllItemsForRePricing().Any();
        }

        /// <summary>
        /// Points the main bar's repricing at the current line (or back at the order).
        /// </summary>
        private void PrepareMainBarForCurrentReprice(bool isCurrent)
        {
            IsCurrentReprice = isCurrent && CanRepriceItems;
        }

        /// <summary>
        /// The expenses a new order starts with: the expense lines this order holds.
        /// </summary>
        private IEnumerable<PurchaseOrderExpenseModel> defPOExpensesCollection =>
            Expenses?.Where(x => !x.IsEmptyItem).Select(x => x.Model) ?? Enumerable.Empty<PurchaseOrderExpenseModel>();

        /// <summary>
        /// What the default PO attributes are looked up by: this order.
        /// </summary>
        private IdModel DefaultSearchObject => new IdModel { Id = Id };

        /// <summary>
        /// The quick filters over the order's lines; each is on or off.
        /// </summary>
        public List<OrderQuickFilterItem> OrderModelQuickFilterItems { get; set; } = new List<OrderQuickFilterItem>();

        private CustomItemListModel _selectedCustomItemList = new CustomItemListModel();

        /// <summary>
        /// The custom item list the lines are filtered by.
        /// </summary>
        public CustomItemListModel SelectedCustomItemList
        {
            get => _selectedCustomItemList;
            set => SetProperty(ref _selectedCustomItemList, value ?? new CustomItemListModel());
        }

        /// <summary>
        /// Tells the user, once, how new lines are added from other screens.
        /// </summary>
        private CreateNewPurchaseOrderItemTipManager CreateNewPurchaseOrderItemTipManager => new CreateNewPurchaseOrderItemTipManager(_messageDialog);

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using Microsoft.Win32;
using NLog;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.ECommerce.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.Edit;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;

namespace OMS.ViewModels.TransferOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel,
    TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder,
    IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
{
    public async void Marker_ItemMarkerWizardResult(ItemMarkerWizardResultModel model)
    {
        IList<SellingItemModel>? sellingItems = await _sellingItemService.ListByEanCodesAsync(model.Items.Select(x => x.Code).ToList());
        var editedItems = new List<TransferOrderItemViewModel>();

        foreach (ItemMarkerWizardResultItemModel? result in model.Items)
        {
            SellingItemModel? item = sellingItems?.SingleOrDefault(x => x.Code == result.Code);

            TransferOrderItemViewModel? currentItem = OrderItems.FirstOrDefault(x => x.Model.ItemId == item?.ProductId);

            if (currentItem == null)
            {
                currentItem = await AddItemToUi(item, 1);
                if (currentItem == null)
                {
                    continue;
                }
            }

            if (!editedItems.Contains(currentItem))
            {
                editedItems.Add(currentItem);
            }
        }

        if (model.SetMarkerCreated && model.ItemMarkerCreated != null && editedItems.Count > 0)
        {
            MarkedItemCreatedHandler(model.ItemMarkerCreated, editedItems[0]);
        }

        if (model.ProductCommonFeatures != null)
        {
            if (IsDetailItemFromItemMarker)
            {
                SelectedItem!.Model.ProductCommonFeatures = model.ProductCommonFeatures;
            }
            else
            {
                foreach (TransferOrderItemViewModel? item_ in editedItems)
                {
                    item_.Model.ProductCommonFeatures = model.ProductCommonFeatures;
                }
            }
        }
    }

    public async Task<bool> Edit(long id)
    {
        Wait();
#if DEBUG
        if (_settings.LogTransferOrdersDuration)
        {
            Logger.Info($"BodyChanged({id}) start: {DateTime.Now.TimeOfDay}");
        }
#endif
        ViewParams[ViewParamsDefaultKeys.Id] = id;
        Wait(false);
        try
        {
            await TryShowDialogAsync();
            return true;
        }
        catch (Exception)
        {
            Wait(false);
            throw;
        }
    }

    public List<long> ItemIds { get; set; }

    public async Task<bool> ScanItemEan(string? uri)
    {
        return await ScanFoundEanHandler(uri, IsDetailItemFromMarker);
    }

    #region Barcode button

    public async void PrintBarcode()
    {
        if (!ValidateOrder())
        {
            return;
        }

        await ViewService.ShowOptionsDialogCommand("PrintItemsBarcodesWindow", Model.Id!.Value
            , IsEnterDifferenceVisible, LoggerListenerType.TransferOrder);
    }

    #endregion

    #region RibbonMenu

    private async void DeleteTransferOrder()
    {
        if (ChangedHasAnyUser(OrderInstanceChangeType.Delete))
        {
            if (_messageDialog.Show(string.Format(Dictionary.m_ConfirmToDelete, Dictionary.l_TransferOrder),
                Dictionary.r_ConfirmToDelete, MessageType.Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
        }

        if (Model.Id is null)
        {
            return;
        }

        if (Model.Id is not null)
        {
            await ViewService.ShowDeleteTransferOrderDialogCommand((long)Model.Id);
        }

        _navigationExplorer.ShowTransferOrders();
        NavigationManager.CloseOwnerByViewModel(this);
    }

    private async void StatusHistoryCommand()
    {
        if (Model.Id is not null)
        {
            await ViewService.ShowStatusHistoryWindowCommand((long)Model.Id, EntityAuditType.TransferOrder);
        }
    }

    private async void RemoveSerialNumbers()
    {
        Wait();
        string? messageText = null;
        MessageType? messageType = null;
        TransferOrderItemViewModel selectedItem = SelectedItem;
        bool isItemEntity = selectedItem.Model.PackageId == null;

        var ticketType = isItemEntity
            ? TicketType.RemoveSerialNumberItem
            : TicketType.RemoveSerialNumberPackageItem;
        if (selectedItem.Model.ItemId != null && selectedItem.Model.ItemId!.Value > 0)
        {
            long ticketId = await ViewService.CreateTicket(Model.Id!.Value, IsEnterDifferenceVisible, ticketType,
                                selectedItem.Model.ItemId!.Value,
                                selectedItem.Model.PackageId, LoggerListenerType.TransferOrder);
            messageText = Dictionary.m_serialNumbersForItemWillBeRemoved;
            messageType = MessageType.Info;

            Wait(false);
            if (ticketId == default)
            {
                messageText = Dictionary.m_TicketIdError;
                messageType = MessageType.Error;
                _messageDialog.Show(messageText, messageType.Value);
                return;
            }
            //Return Barcode And Qty
            decimal? barcodeBoxCallback = await ViewService.OpenSafeBoxCommand(_securityManager.CurrentUser.Id, true, false);
            decimal barcodeBox = default;
            if (barcodeBoxCallback.HasValue)

            {
                barcodeBox = barcodeBoxCallback.Value;
            }

            if (barcodeBox == default)
            {
                return;
            }
            selectedItem.Model.InputLogEvent.EntityType =
                InputLoggerHelper.GetEntityType(Model.TransferType,
                    LoggerListenerType.TransferOrder);

            decimal? result = await selectedItem.ScannedBarcode(barcodeBox, default, ticketId);
            if (result > default(decimal))
            {
                await ViewService.ScannerServiceCommand(false);
            }
            else
            {
                await ViewService.ScannerServiceCommand(true);
                return;
            }
        }
        else
        {
            Wait(false);
        }

        if (messageText == null) return;
        _messageDialog.Show(messageText, messageType!.Value);
    }

    private void UploadAttachmentCommand()
    {
        AttachFiles();
    }

    #endregion

    #region Private

    private async System.Threading.Tasks.Task<bool> LoadItemReceiptCommand(BaseChildControl window)
    {
        Wait();

        var itemReceiptId =
            await _transferOrderService.GetDraftItemReceiptId(Model.Id!.Value);

        if (itemReceiptId.HasValue)
        {
            ViewParams["Id"] = itemReceiptId;
        }
        else
        {
            ItemReceiptModel? itemReceiptModel = await _itemReceiptService.InitNew(new ItemReceiptParamModel
            {
                TransferOrderIds = new List<long> { Model.Id!.Value }
            });
            if (itemReceiptModel?.Items == null || itemReceiptModel.Items.Count == 0)
            {
                _messageDialog.Show(Dictionary.m_createItemReceiptFromTransferError, MessageType.Warning);
                Wait(false);
                return true;
            }
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = new ItemReceiptParamModel { Model = itemReceiptModel };
        }

        _navigationExplorer.ShowItemReceipt();
        Wait(false);
        Messenger.Send(EventMessageTypes.TransferOrderDetail_OnShowItemReceipt, (long)Model.Id);
        NavigationManager.CloseWindow(window,
            new CloseParameter()
            {
                IsCancel = false,
                Result = (long)Model.Id
            });
        return true;
    }

    #endregion

    #region Commands

    private async void _Save(
        object? commandParameter)
    {
        await TryCatchCommand(async () =>
        {
            Wait();

            if (!ValidateOrder(true))
            {
                Wait(false);
                return;
            }

            try
            {
                await HandleSaveOrder();
            }
            catch (Exception)
            {
                Wait(false);
                throw;
            }
        });
    }

    public async Task<bool> Save(
        bool quickPrint = false)
    {
        return await TryCatchCommand(async () =>
        {
            Wait();

            if (!ValidateOrder(true))
            {
                Wait(false);
                return false;
            }

            try
            {
                await HandleSaveOrder(quickPrint);

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        });
    }

    private TransferOrderItemViewModel _createItem()
    {
        TransferOrderItemViewModel item = _transferOrderItemViewModelFactory.Create(Model);

        item.ItemDynamicDictionaries
            .ListenToMessage<QuickModel<ItemDynamicDictionaryDto>>(
                EventMessageTypes.QuickDynamicDictionaryCreateButton_Clicked, c =>
                {
                    if (item.Model.PurchaseUnitPrice == null ||
                        item.Model.PurchaseUnitPrice.NetAmount == default(decimal?) &&
                        item.Model.PurchaseUnitPrice.GrossAmount == default(decimal?))
                    {
                        _messageDialog.Show(Dictionary.m_TransferOrderMustHavePurchasePrice,
                            MessageType.Warning);
                        return false;
                    }

                    return true;
                });

        item.ItemDynamicDictionaries
            .ListenToMessage<ItemDynamicDictionaryDto>(EventMessageTypes.QuickDynamicDictionaryCreated, d =>
            {
                item.Model.ItemDynamicDictionaries = new List<ItemDynamicDictionaryDto> { d! };
                return true;
            });

        item.AmountSummary.WarrantyValueChanged += item.ItemDynamicDictionaries.WarrantyMonthsChanged;

        return item;
    }

    #region AddItem

    private async Task<TransferOrderItemViewModel?> EnsureItemAddedToTransferOrder(SellingItemModel? item)
    {
        TransferOrderItemViewModel? currentItem = OrderItems.FirstOrDefault(x => x.Model.ItemId == item!.ProductId);
        if (currentItem == null)
        {
            IList<SupplierDto>? suppliers = null;
            Wait();
            bool isMarkedMined = item!.IsMarkedMined();
            if (isMarkedMined)
            {
                suppliers = await _supplierService.FindSuppliersForItemId(item!.ProductId);
            }

            Wait(false);
            if (!isMarkedMined || suppliers!.Count == 0)
            {
                currentItem = await AddItemToUi(item, 1);
                if (currentItem != null && isMarkedMined && suppliers!.Count == 0)
                {
                    _messageDialog.Show(
                        Dictionary.m_supplierForItemNotFound, MessageType.Warning);
                }
            }
            else
            {
                await ShowItemByAddSupplierItem(item!);
            }
        }

        return currentItem;
    }

    private async Task<TransferOrderItemViewModel?> AddItemToUi(SellingItemModel? item, decimal quantity)
    {
        if (item == null)
        {
            return null;
        }

        Wait();
        SellingItemModel itemSellingModel = await _sellingItemService.ReloadForTransferOrderAsync(item);

        itemSellingModel.ProductCommonFeatures =
            item.ProductCommonFeatures;

        var itemViewModel = _createItem();

        if (!await itemViewModel.Create(itemSellingModel, quantity))
        {
            Wait(false);
            return null;
        }

        itemViewModel.ItemDynamicDictionaries.AssignProductMarker(itemSellingModel);

        itemViewModel.Model.InputLogEvent = InputLoggerHelper.CreateInputLogEvent(Model.Id!.Value,
            Model.TransferType, InputLogEventTypeEnum.Transfer, LoggerListenerType.TransferOrder);

        itemViewModel.CalculateTotals();

        itemViewModel.Model.TransferOrderInstanceId = OrderInstanceId;

        itemViewModel.ItemDynamicDictionaries.AssignDefaultValueToDictionaryFieldValue(
            EventMessageTypes.QuickDynamicDictionaryCreateButton_Clicked,
            r => r.Definition.InputType != FieldValueType.Note, _securityManager.CurrentUser);

        OrderItems.Add(itemViewModel);

        Wait(false);

        return itemViewModel;
    }

    private async Task ShowItemByAddSupplierItem(SellingItemModel item)
    {
        TransferOrderItemViewModel? currentItem = await ShowItemDialog(item);
        currentItem?.RaisePropertyChanged(() => currentItem.IsVisited);
    }

    #endregion

    #endregion

    #region Handle Save

    private async Task HandleSaveOrder(bool quickPrint = false)
    {
        ValidateItemsForReceivedOrShipped(true);
        await base.SaveOrderAsync<TransferOrderSaveResult>(quickPrint);
        NavigationManager.CloseOwnerByViewModel(this, new CloseParameter<object>
        {
            Result = $"{Dictionary.m_saved} {Model.Number}"
        });
    }

    private async void Print()
    {
        _sellingItemHistoryService.Print(Model.Number, Model.Id!.Value, Model.Items);
    }

    #endregion
}

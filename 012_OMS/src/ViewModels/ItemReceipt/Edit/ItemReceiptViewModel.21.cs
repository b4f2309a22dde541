using MireDex.Client.Commands;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Packing.CaseAllocation.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ItemReceipt.Edit;

public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>,
    IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
{
    public void OpenCustomerPriceHistory(ItemReceiptItemViewModel selectedItem)
    {
        if (selectedItem == null)
            return;

        var inputParams = new VendorPriceHistoryPanelInputParams
        {
            ItemId = selectedItem.SelectedItem?.Id,
            UnitOfMeasureId = selectedItem.SelectedUnitOfMeasure?.Id,
            CustomerId = selectedItem.CustomerId,
            VendorId = SelectedVendor?.Id,
            IsCustomerFlow = true
        };
        // The vendor price history panel is reused here in customer mode.
        PriceHistoryDetailedPanelViewModel.ShowTabMode(inputParams, true);
    }

    public async Task UploadAttachedQueue(long? id)
    {
        // Uploading needs the saved receipt id, so with no id nothing is uploaded.
        if (!id.HasValue)
            return;

        await AttachFilesList.UploadAttachedQueue(id.Value);
    }

    private void ShowPriceDetails()
    {
        PriceDetailsPanelViewModel.Show(Model);
    }

    private void AttachFiles()
    {
        AttachFilesList.Show(null);
    }

    private void OpenBill(long? billId)
    {
        if (!billId.HasValue)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId.Value, null, null);
    }

    private void OpenPo(long? poId)
    {
        if (!poId.HasValue)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poId.Value, null, null);
    }

    private void OpenVendorQuote(long? vendorQuoteId)
    {
        if (!vendorQuoteId.HasValue)
            return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, vendorQuoteId.Value, null, null);
    }

    public bool ShowLocationTagSections
    {
        get => _showLocationTagSections;
        private set => SetProperty(() => ShowLocationTagSections, ref _showLocationTagSections, value, false, false);
    }

    internal async Task InitLocationTags()
    {
        var sections = await _locationTagsController.LoadForItemReceipt(Model?.Id, Model?.Number);
        // A null result leaves the current sections and visibility unchanged. An empty list clears
        // them and hides the section area.
        if (sections == null)
            return;

        LocationTagSections.Clear();
        foreach (LocationTagsSectionViewModel section in sections)
        {
            LocationTagSections.Add(section);
        }

        ShowLocationTagSections = LocationTagSections.Count > 0;
    }

    public override DelegateCommand OpenItemCommand
    {
        get
        {
            return GetCommand<DelegateCommand, BaseChildControl>(() => OpenItemCommand, x =>
            {
                var itemId = SelectedItem?.SelectedItem?.Id;
                if (!itemId.HasValue)
                    return;

                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, itemId, null, null);
            }, null);
        }
    }

    public SimpleAsyncDelegateCommand OpenScanItemsCommand
    {
        get { return GetAsyncCommand(() => OpenScanItemsCommand, OpenScanItems, CanOpenScanItems); }
    }

    private async Task OpenScanItems()
    {
        // Scan items need the receipt id and every non-empty row's id, so unsaved data is saved
        // first.
        if (Items.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue) || !Model.Id.HasValue)
        {
            await SaveAndReload();
        }

        var scanItems = Items
            .Where(x => !x.IsEmptyItem)
            .Select(x => new ScanItemModel
            {
                BusinessObjectType = BusinessObjectType.ItemReceiptItem,
                ItemId = x.Model.Item.Id.Value,
                Name = x.Model.Item.Name,
                Description = x.Descriptions.FirstOrDefault(d => d.ShowAsDefault)?.Text,
                OrderQty = x.OriginalQty ?? x.ReceivedQty.GetValueOrDefault(decimal.One),
                EntityId = x.Model.Id.Value,
                EntityType = BusinessObjectType.ItemReceiptItem,
                Location = x.SelectedLocation,
                UnitOfMeasure = x.SelectedUnitOfMeasure,
                CasePack = x.CasePack,
                QtyCasePack = x.QtyCasePack,
                CasePerPallet = x.CasePerPallet,
                NumberOfPallets = x.NumberOfPallets
            })
            .ToList();

        var inputModel = new ScanItemsInputModel
        {
            Items = scanItems,
            EntityType = BusinessObjectType.ItemReceiptItem,
            WarehouseId = Warehouse?.Id,
            OrderId = Model.Id.Value,
            OrderType = BusinessObjectType.ItemReceipt,
            IsVendorMode = true,
            CanApply = Status != ItemReceiptStatus.Closed
        };
        // The dialog reads its input from ViewParams, so this must be set before it is shown.
        ViewParams["InputModel"] = inputModel;

        var scannedItem = _navigationExplorer.ShowScanItems().GetOutputResult<ScanItemModel>();
        if (scannedItem != null)
        {
            await ApplyScannedItems(scannedItem);
            // Scanned results are applied to the rows and saved right away, so the receipt reloads
            // with the new quantities.
            await SaveAndReload();
        }
    }

    private bool CanOpenScanItems()
    {
        return Status != ItemReceiptStatus.Closed;
    }

    public SimpleAsyncDelegateCommand ShowAddLotCommand
    {
        get { return GetAsyncCommand(() => ShowAddLotCommand, ShowAddLotInternalAsync, CanShowAddLot); }
    }

    public DelegateCommand PrintLabelsCommand
    {
        get
        {
            return GetCommand<DelegateCommand, BaseChildControl>(() => PrintLabelsCommand, async window =>
            {
                var printCasesInBoxes = true;
                // The question is asked only when some case sits inside a box two levels up.
                // Otherwise case labels print without asking.
                if (PackingItems.Any(x => x.FreightPacking.Type == FreightPackingType.Case
                                          && x.ParentPackingItem.ParentPackingItem != null
                                          && x.ParentPackingItem.ParentPackingItem.FreightPacking.Type == FreightPackingType.Box))
                {
                    printCasesInBoxes = _messageDialog.Show("Do you want to print case labels that in the Boxes?",
                        MessageType.Question, MessageBoxButton.YesNo, null) == MessageBoxResult.Yes;
                }

                await _itemReceiptLabelPrintHelper.PrintCaseLabels(window, _itemReceiptSaveManager.GetItems(this, true), Model.PackingItems, printCasesInBoxes);
            }, CanPrintCaseLabels);
        }
    }

    public bool UseCases { get; set; }

    public bool UseFreight { get; set; }

    public bool DontAutoCalculateCases { get; set; }

    public IList<ItemReceiptPackingItemDto> PackingItems
    {
        get => Model.PackingItems;
        set
        {
            Model.PackingItems = value;
            // Commands whose availability depends on the packing items are re-evaluated after a
            // replacement.
            this.RaiseCanExecuteChanged();
        }
    }

    private void CreatePackingItems(ItemReceiptItemViewModel item, FreightPackingDto itemFreightPacking, FreightPackingDto caseFreightPacking)
    {
        // Without a received quantity nothing is created and the view model is not marked as
        // changed.
        if (!item.ReceivedQty.HasValue)
            return;

        IsChanged = true;

        // The item-level packing entry is added even when case data is missing. Cases point to it
        // as their parent.
        var itemPackingItem = new ItemReceiptPackingItemDto
        {
            UniqueIdentifier = Guid.NewGuid(),
            FreightPacking = itemFreightPacking,
            Qty = item.ReceivedQty,
            OrderItemId = item.Model.Id,
            OrderItemUniqueIdentifier = item.Model.UniqueIdentifier
        };
        PackingItems.Add(itemPackingItem);

        if (!item.CasePack.HasValue || !item.QtyCasePack.HasValue)
            return;

        // For a cased unit of measure the total is the full case count times the case quantity,
        // not ReceivedQty. Example: CasePack 3, QtyCasePack 10 gives 30.
        var remainingQty = item.IsCasedUom
            ? item.CasePack.Value * item.QtyCasePack.Value
            : item.ReceivedQty.Value;

        // Always makes exactly CasePack cases, each capped at QtyCasePack, with the last one
        // taking the remainder. ReceivedQty 25, CasePack 3, QtyCasePack 10 gives 10, 10, 5.
        // ReceivedQty 15 gives 10, 5, 0, so trailing cases can hold zero.
        for (var caseIndex = 0; caseIndex < item.CasePack; caseIndex++)
        {
            var caseQty = remainingQty > item.QtyCasePack.Value ? item.QtyCasePack.Value : remainingQty;
            var casePackingItem = new ItemReceiptPackingItemDto
            {
                FreightPacking = caseFreightPacking,
                UniqueIdentifier = Guid.NewGuid(),
                Qty = caseQty,
                ParentPackingItem = itemPackingItem,
                OrderItemId = item.Model.Id,
                OrderItemUniqueIdentifier = item.Model.UniqueIdentifier,
                CaseIndex = caseIndex + 1
            };
            remainingQty -= caseQty;
            PackingItems.Add(casePackingItem);
        }
    }

    public void ShowCaseAllocation(ItemReceiptItemViewModel itemViewModel)
    {
        // Saved rows are matched by OrderItemId. Unsaved rows have no id yet and fall back to the
        // row's UniqueIdentifier.
        var casePackingItems = PackingItems
            .Where(x => x.IsCaseAllocation()
                        && ((x.OrderItemId.HasValue && x.OrderItemId == itemViewModel.Model.Id)
                            || (!x.OrderItemId.HasValue && x.OrderItemUniqueIdentifier == itemViewModel.Model.UniqueIdentifier))
                        && x.FreightPacking.Type == FreightPackingType.Case)
            .ToList();

        var cases = casePackingItems
            .Select(x => new CaseAllocationItemModel
            {
                UniqueIdentifier = x.UniqueIdentifier,
                Qty = x.Qty,
                CaseIndex = x.CaseIndex
            })
            .ToList();

        // Requires ReceivedQty and QtyCasePack to have values, because Value throws on null.
        var inputModel = new CaseAllocationInputModel
        {
            Cases = cases,
            Qty = itemViewModel.ReceivedQty.Value,
            MaxCaseQty = itemViewModel.QtyCasePack.Value,
            IsView = IsView
        };
        ViewParams["InputModel"] = inputModel;

        var dialogResult = _navigationExplorer.ShowCaseAllocation();
        if (dialogResult.HasOutputResult<IList<CaseAllocationItemModel>>())
        {
            foreach (var item in dialogResult.GetOutputResult<IList<CaseAllocationItemModel>>())
            {
                // First throws unless every returned case carries an identifier that was passed
                // into the dialog.
                casePackingItems.First(x => x.UniqueIdentifier == item.UniqueIdentifier).Qty = item.Qty;
            }
        }
    }
}

/*
 * Handles an item receipt's navigation and side actions: opening a linked bill, purchase order,
 * vendor quote or item, loading location tag sections, opening the scan items dialog, and printing
 * case labels. The scan flow saves first if the receipt or any non-empty line has no id yet. It
 * then builds one scan model per line, stores the input under ViewParams, and applies and saves
 * any result the dialog returns. Replacing PackingItems writes through to the model and makes
 * commands re-check whether they can run.
 */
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


    private void ShowPriceDetails()
    {
        PriceDetailsPanelViewModel.Show(Model);
    }

    private void AttachFiles()
    {
        AttachFilesList.Show(null);
    }

    /// <summary>
    /// A null id means nothing is linked, so the method returns without opening anything. The
    /// purchase order and vendor quote openers below follow the same rule.
    /// </summary>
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
        // If Model is null, a null id and number are passed. A null result leaves the current
        // sections as they were.
        var sections = await _locationTagsController.LoadForItemReceipt(Model?.Id, Model?.Number);
        if (sections == null)
            return;

        // The list is cleared before refilling so that a reload replaces the sections instead of
        // adding duplicates.
        LocationTagSections.Clear();
        foreach (LocationTagsSectionViewModel section in sections)
        {
            LocationTagSections.Add(section);
        }

        // An empty result hides the location tag area.
        ShowLocationTagSections = LocationTagSections.Count > 0;
    }

    public override DelegateCommand OpenItemCommand
    {
        get
        {
            return GetCommand<DelegateCommand, BaseChildControl>(() => OpenItemCommand, x =>
            {
                // This is the item of the selected line. If no line or no item is selected,
                // nothing opens.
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
        // The scan models below read Model.Id.Value and each line's Model.Id.Value, which would
        // throw on unsaved records. Saving and reloading first gives them ids.
        if (Items.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue) || !Model.Id.HasValue)
        {
            await SaveAndReload();
        }

        // Empty placeholder rows are skipped, so each scan model maps to a saved receipt line.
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

        // OrderQty prefers OriginalQty, then ReceivedQty, then 1. For example, OriginalQty 5 gives
        // 5; both null gives 1.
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
        // The input is stored under the "InputModel" key before the dialog is opened.
        ViewParams["InputModel"] = inputModel;

        var scannedItem = _navigationExplorer.ShowScanItems().GetOutputResult<ScanItemModel>();
        // A null result means nothing came back, so no apply and no second save happen.
        if (scannedItem != null)
        {
            await ApplyScannedItems(scannedItem);
            await SaveAndReload();
        }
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
                // This looks for a case whose grandparent packing item is a box, meaning a case
                // packed inside a box.
                if (PackingItems.Any(x => x.FreightPacking.Type == FreightPackingType.Case
                                          && x.ParentPackingItem.ParentPackingItem != null
                                          && x.ParentPackingItem.ParentPackingItem.FreightPacking.Type == FreightPackingType.Box))
                {
                    // The user is asked only when such nested cases exist. Otherwise they are
                    // printed by default.
                    printCasesInBoxes = _messageDialog.Show("Do you want to print case labels that in the Boxes?",
                        MessageType.Question, MessageBoxButton.YesNo, null) == MessageBoxResult.Yes;
                }

                // The current receipt items, the model's packing items and the user's choice go to
                // the label print helper.
                await _itemReceiptLabelPrintHelper.PrintCaseLabels(window, _itemReceiptSaveManager.GetItems(this, true), Model.PackingItems, printCasesInBoxes);
            }, CanPrintCaseLabels);
        }
    }




    public IList<ItemReceiptPackingItemDto> PackingItems
    {
        get => Model.PackingItems;
        set
        {
            Model.PackingItems = value;
            // Replacing the whole packing list raises CanExecuteChanged, so bound commands
            // re-evaluate whether they can run.
            this.RaiseCanExecuteChanged();
        }
    }


}

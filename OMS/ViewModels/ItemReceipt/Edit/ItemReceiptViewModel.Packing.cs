/*
 * Handles part of the item receipt editor: e-mailing the receipt report, paging the checklist
 * search, opening the marker wizard and the price history panels, and building packing lines
 * either from scan logs or from a line's received quantity and case data. The scan and case paths
 * both write into the shared PackingItems collection; the wizard reads the shared OrderItems list.
 * Several steps depend on Status: the save prompt saves only a Draft, the marker wizard is allowed
 * in Draft or Open, and scanning is blocked once the receipt is Closed.
 */
using OMS.CashRegister;
using OMS.Core;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Client.Data;
using OMS.Shared.Common.Extensions;
using MireDex.Client.Commands;
using static OMS.ViewModels.Core.Helpers.MessageDialog;
using OMS.Models.Shared.Packing;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Schedule.Production;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Printing;
using System.Drawing.Printing;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Item;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Schedule.Common;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using System.Security.Policy;
using System.Runtime.InteropServices.ComTypes;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Shared.Common.Enums.FreightPacking;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {
        public AttachFilesListViewModel AttachFilesList { get; set; }

        /// <summary>
        /// Resolved from DependencyContainer when the view model is constructed; PrintAllocation
        /// uses it.
        /// </summary>
        private readonly OrderReplenishmentService _orderReplenishmentService = DependencyContainer.Resolve<OrderReplenishmentService>();

        /// <summary>
        /// The item whose vendor price history was shown before; no code sets it in this version.
        /// </summary>
        private OMS.Models.Shared.Item.SellingItem.SellingItemModel _previousItemLastVendor;

        /// <summary>
        /// The receipt's number.
        /// </summary>
        public string ReceiptNo => Model?.Number;

        /// <summary>
        /// Null whenever Model is null; EmailReport passes it as the document id.
        /// </summary>
        private long? _id => Model?.Id;

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public OMS.Domain.Models.User.CurrentUserModel CurrentUser => _securityManager.CurrentUser;

        /// <summary>
        /// The purchase order of the selected line; the line carries no order date.
        /// </summary>
        public LastPurchaseOrderInfo LastPurchaseOrder => SelectedItem?.PurchaseOrderId is long purchaseOrderId
            ? new LastPurchaseOrderInfo { Id = purchaseOrderId }
            : null;

        /// <summary>
        /// Prepares the e-mail of the receipt's report for the documents (the subject of the first
        /// is the e-mail's subject) and opens it for sending.
        /// </summary>
        private async Task<bool> ShowTransactionMailDetailedViewModel(IList<DocumentModel> documents)
        {
            // Only the first document is used; its Subject becomes the e-mail subject.
            var document = documents.FirstOrDefault();
            if (document == null)
            {
                // An empty list sends nothing and reports false.
                return false;
            }

            // Builds the report from the current Model and the items returned by the save manager
            // for this view model, and returns whatever the print service reports.
            return await _itemReceiptPrintService.EmailReport(new OMS.ViewModels.Core.Report.BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel>
            {
                Model = Model,
                Items = _itemReceiptSaveManager.GetItems(this),
                Ext = new OMS.Domain.Models.Email.SendEmailExtModel { Subject = document.Subject }
            });
        }
        public override BusinessObjectType BusinessObjectType => BusinessObjectType.ItemReceipt;

        /// <summary>
        /// The name filter is taken from the search filter, and Skip decides between a fresh search
        /// and a further page. For example, Skip 0 returning 20 rows replaces Checklists with those
        /// 20. A later call with Skip 20 appends its rows instead. The result tells whether this
        /// page brought any rows.
        /// </summary>
        private async Task<bool> SearchChecklists(SearchFilterModel filter)
        {
            var checklists = await _orderChecklistService.Search(filter.GetNameFilter());

            // A fresh search replaces the collection so results of an earlier query do not linger.
            if (filter.Skip == 0)
            {
                Checklists = new ObservableRangeCollection<OrderChecklistDto>(checklists);
            }
            else
            {
                Checklists.AddRange(checklists);
            }

            return checklists.Any();
        }

        /// <summary>
        /// Pending changes go through CheckChangedAndQuickSave first. If that reports failure, true
        /// is returned and no e-mail is prepared.
        /// </summary>
        private async Task<bool> EmailReport(BaseChildControl window)
        {
            var isSuccess = await CheckChangedAndQuickSave();
            if (!isSuccess)
            {
                return true;
            }

            return await EmailReport();
        }


        private async Task<bool> EmailReport()
        {
            var documents = new List<DocumentModel>();

            // A receipt without a number has nothing to send, and true is returned without a
            // dialog.
            if (ReceiptNo == null)
            {
                return true;
            }

            // The document is marked as an item receipt, sent by the signed-in user, with an empty
            // path. Its subject is the report resource text followed directly by the receipt
            // number.
            documents.Add(new DocumentModel { DocumentId = _id, DocumentType = DocumentType.ItemReceipt, DocumentPath = string.Empty, SenderId = CurrentUser.Id, Subject = CommonResource.ItemReceiptReport + ReceiptNo });

            return await ShowTransactionMailDetailedViewModel(documents);
        }

        private async Task AskToSaveOrder()
        {
            // An unchanged receipt is never prompted.
            if (!IsChanged)
            {
                return;
            }

            if (_messageDialog.Show(OMS.Resources.Dictionary.YouWantToSaveOrder, MessageType.Question, button: MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            // Only a Draft is saved, so answering Yes on any other status leaves the changes
            // unsaved.
            if (Status == ItemReceiptStatus.Draft)
            {
                await SaveAndReload();
            }
        }

        private void ShowItemMarkerWizard(ItemReceiptItemViewModel purchaseOrderItemViewModel)
        {
            // The wizard gets the receipt's warehouse before it is shown, including when no line
            // is given.
            SaleOrderMarkerWizardPanelViewModel.Warehouse = Warehouse;

            CreateProductionMarkeredRequestPanelInputModel inputModel = null;

            // With no line, the wizard opens with a null input model.
            if (purchaseOrderItemViewModel != null)
            {
                var purchaseOrderItemViewModels = GetDimensionGroupItems(purchaseOrderItemViewModel);

                // Each row of the line's dimension group becomes a wizard item with its item id
                // and received quantity. The rows are disabled when the receipt is only being
                // viewed.
                inputModel = new CreateProductionMarkeredRequestPanelInputModel
                {
                    ItemUniqueIdentifier = purchaseOrderItemViewModel.Model?.UniqueIdentifier,
                    DimensionGroup = purchaseOrderItemViewModel.DimensionsGroup,
                    Items = purchaseOrderItemViewModels.Select(x => new ItemMarkerWizardResultItemModel
                    {
                        Id = x.SelectedItem.Id,
                        Qty = x.ReceivedQty,
                        IsDisabled = IsView
                    }).ToList(),
                };
            }

            SaleOrderMarkerWizardPanelViewModel.Show(inputModel);
        }

        /// <summary>
        /// Collects the rows that follow the given line until the first subtotal row, which is
        /// itself included. Empty rows and rows without an item are skipped. For example, rows A,
        /// B, empty, C, S (subtotal), D started from A give B, C, S. The result is sorted by
        /// RowOrderNumber.
        /// </summary>
        private IList<ItemReceiptItemViewModel> GetDimensionGroupItems(ItemReceiptItemViewModel saleOrderItem)
        {
            var purchaseOrderItemViewModels = new List<ItemReceiptItemViewModel>();

            // If the line is not in OrderItems, IndexOf gives -1 and the scan starts at the first
            // row.
            for (var i = OrderItems.IndexOf(saleOrderItem) + 1; i < OrderItems.Count; i++)
            {
                var purchaseOrderItemViewModel = OrderItems[i];

                if (purchaseOrderItemViewModel.IsEmptyItem || purchaseOrderItemViewModel.SelectedItem == null)
                {
                    continue;
                }

                purchaseOrderItemViewModels.Add(purchaseOrderItemViewModel);

                if (purchaseOrderItemViewModel.IsSubtotal)
                {
                    break;
                }
            }

            return purchaseOrderItemViewModels.OrderBy(x => x.RowOrderNumber).ToList();
        }

        private bool CanShowItemMarkerWizard(ItemReceiptItemViewModel purchaseOrderItemViewModel)
        {
            // The line argument is not consulted; only the receipt status decides.
            return Status is ItemReceiptStatus.Draft or ItemReceiptStatus.Open;
        }

        private async Task SaveSerialNumbersAsync()
        {
            // The manager saves only when it holds values, so a receipt without serial numbers
            // makes no save call.
            if (_uploadSerialNumbersManager.HasValues())
            {
                await _uploadSerialNumbersManager.SaveAsync();
            }
        }

        private bool SkipNotSupportPartialReceivingOnSlt()
        {
            // A shortfall exists when a line's container load quantity exceeds its received
            // quantity, for example 10 loaded and 8 received.
            if (HasContainerLoadOrder && Items.Any(x => x.ContainerLoadOrderQty > x.ReceivedQty))
            {
                var result = _messageDialog.Show(OMS.Resources.Dictionary.m_CurrentlyNotSupportPartialReceivingOnSlt, MessageType.Warning, button: MessageBoxButton.OKCancel);

                if (result == MessageBoxResult.Cancel)
                {
                    // False means the user cancelled at the partial-receiving warning. OK, or no
                    // shortfall, gives true.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies one scan log to the packing line that matches the log and this order line: a
        /// positive scanned quantity adds, a negative one takes away. A new packing line is created
        /// only for a positive scan with no match. It carries the pallet, case data, expiration
        /// date and location from the log. A line whose quantity reaches zero is removed; any other
        /// result has its case count recalculated. For example, an existing quantity of 5 with a
        /// scan of -5 removes the line.
        /// </summary>
        private void TryUpdatePackingItems(ItemReceiptItemViewModel orderItem, ScanExceptionDto log, PalletListDto pallet)
        {
            var existingPackingItemDto = PackingItems.FirstOrDefault(x => FindExistingPackingItem(x, log, orderItem.Model.UniqueIdentifier));

            // A removal scan with nothing to remove from is ignored.
            if (existingPackingItemDto == null && log.ScannedQty < 0) return;

            if (existingPackingItemDto == null)
            {
                if (log.ScannedQty > 0)
                {
                    existingPackingItemDto = new ItemReceiptPackingItemDto
                    {
                        UniqueIdentifier = Guid.NewGuid(),
                        Pallet = pallet,
                        Qty = log.ScannedQty,
                        QtyCasePack = log.QtyCasePack,
                        CasePack = log.CasePack,
                        OrderItemId = orderItem.Model.Id,
                        OrderItemUniqueIdentifier = orderItem.Model.UniqueIdentifier,
                        ExpirationDate = log.ExpirationDate,
                        InventoryLocation = log.Location
                    };

                    PackingItems.Add(existingPackingItemDto);
                }
            }
            else
            {
                existingPackingItemDto.Qty += log.ScannedQty;
            }

            // A zero scanned quantity with no match creates nothing and stops here.
            if (existingPackingItemDto == null) return;

            if (existingPackingItemDto.Qty != 0)
            {
                RecalculatePackingItem(existingPackingItemDto);
                return;
            }

            // Remove the item if the quantity reaches zero after decrement
            PackingItems.Remove(existingPackingItemDto);
        }


        /// <summary>
        /// Derives CasePack as Qty divided by QtyCasePack; for example, Qty 24 with 6 per case
        /// gives 4. Lines without a per-case quantity keep their CasePack.
        /// </summary>
        private void RecalculatePackingItem(ItemReceiptPackingItemDto packingItem)
        {
            if (!packingItem.QtyCasePack.HasValue) return;

            packingItem.CasePack = packingItem.Qty / packingItem.QtyCasePack.Value;
        }

        public bool UseCases { get; set; }
        public bool UseFreight { get; set; }
        public bool DontAutoCalculateCases { get; set; }

        /// <summary>
        /// Returns false, creating nothing, when the line has no received quantity. UseFreight and
        /// UseCases decide whether the Item and Case freight packings are fetched. When neither
        /// flag is set, no search is made and the packing lines get no freight packing.
        /// SingleOrDefault throws if the search returns more than one packing of a type.
        /// </summary>
        public async Task<bool> AutoCalculateCases(ItemReceiptItemViewModel itemViewModel)
        {
            if (!itemViewModel.ReceivedQty.HasValue)
            {
                return false;
            }

            var freightPackingService = ServiceLocator.Current.GetInstance<FreightPackingService>();

            FreightPackingDto itemFreightPacking = null, caseFreightPacking = null;

            if (UseFreight || UseCases)
            {
                var freightPackings = await freightPackingService.Search(null, new[] { FreightPackingType.Item, FreightPackingType.Case }, null, null);

                if (UseFreight)
                {
                    itemFreightPacking = freightPackings.SingleOrDefault(x => x.Type == FreightPackingType.Item);
                }

                if (UseCases)
                {
                    caseFreightPacking = freightPackings.SingleOrDefault(x => x.Type == FreightPackingType.Case);
                }
            }

            CreatePackingItems(itemViewModel, itemFreightPacking, caseFreightPacking);

            return true;
        }

        /// <summary>
        /// Adds one parent packing line holding the full received quantity. When both case pack and
        /// quantity per case are known, it also adds CasePack child cases linked to that parent and
        /// numbered from 1. It only adds, so packing lines created earlier for the same order line
        /// stay in PackingItems.
        /// </summary>
        private void CreatePackingItems(ItemReceiptItemViewModel item, FreightPackingDto itemFreightPacking, FreightPackingDto caseFreightPacking)
        {
            if (!item.ReceivedQty.HasValue)
            {
                return;
            }

            IsChanged = true;

            var itemPackingItem = new ItemReceiptPackingItemDto
            {
                UniqueIdentifier = Guid.NewGuid(),
                FreightPacking = itemFreightPacking,
                Qty = item.ReceivedQty,
                OrderItemId = item.Model.Id,
                OrderItemUniqueIdentifier = item.Model.UniqueIdentifier
            };

            PackingItems.Add(itemPackingItem);

            if (item.CasePack.HasValue && item.QtyCasePack.HasValue)
            {
                // For a cased unit, the amount to spread is cases times per-case quantity;
                // otherwise it is the received quantity.
                var casePackDouble = item.IsCasedUom ? item.CasePack.Value * item.QtyCasePack.Value : item.ReceivedQty.Value;

                for (var i = 0; i < item.CasePack.GetValueOrDefault(); i++)
                {
                    // Each case takes the per-case quantity or whatever remains, if that is less.
                    // For example, 25 received with 10 per case and 3 cases gives 10, 10 and 5.
                    // Once the remainder reaches zero, any further cases get 0.
                    var packingItemQty = casePackDouble > item.QtyCasePack.Value ? item.QtyCasePack.Value : casePackDouble;

                    var packingItem = new ItemReceiptPackingItemDto
                    {
                        FreightPacking = caseFreightPacking,
                        UniqueIdentifier = Guid.NewGuid(),
                        Qty = packingItemQty,
                        ParentPackingItem = itemPackingItem,
                        OrderItemId = item.Model.Id,
                        OrderItemUniqueIdentifier = item.Model.UniqueIdentifier,
                        CaseIndex = i + 1
                    };

                    casePackDouble = casePackDouble - packingItemQty;

                    PackingItems.Add(packingItem);
                }
            }
        }

        private bool ValidateTransferToWarehouse()
        {
            // Valid when no transfer warehouse is chosen, or when it differs from the receipt's
            // own warehouse.
            return TransferToWarehouse != null ? TransferToWarehouse.Id != Warehouse?.Id : true;
        }

        private void OpenItemWarehouseInfo(ItemReceiptItemViewModel itemViewModel)
        {
            // Location info for the line is checked before the panel opens.
            CheckItemLocationsInfo(itemViewModel);
            ItemReceiptItemWarehouseInfoDetailedPanelViewModel.Show(itemViewModel);
        }


        private bool ValidateShippingAddress()
        {
            // Validates the order's shipping address against the configured validation rule.
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress, true, false);
        }



        /// <summary>
        /// Each command passes a nullable id to its handler: the bill, purchase order or vendor
        /// quote to open.
        /// </summary>
        public DelegateCommand OpenBillCommand => GetCommand<DelegateCommand, long?>(() => OpenBillCommand, OpenBill);
        public DelegateCommand OpenPoCommand => GetCommand<DelegateCommand, long?>(() => OpenPoCommand, OpenPo);
        public DelegateCommand OpenVendorQuoteCommand => GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote);

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged; the same holds for the properties below.
        /// </summary>
        public IList<ItemPriceHistoryDto> PriceHistory { get => _priceHistory; set { _priceHistory = value; RaisePropertyChanged(() => PriceHistory); } }

        public bool IsPriceHistoryLoading { get => _isPriceHistoryLoading; set { _isPriceHistoryLoading = value; RaisePropertyChanged(() => IsPriceHistoryLoading); } }

        public bool NoOtherPriceHistory { get => _noOtherPriceHistory; set { _noOtherPriceHistory = value; RaisePropertyChanged(() => NoOtherPriceHistory); } }

        public bool NoCurrentPriceHistory { get => _noCurrentPriceHistory; set { _noCurrentPriceHistory = value; RaisePropertyChanged(() => NoCurrentPriceHistory); } }

        public ObservableCollection<ItemPriceHistoryDto> OtherPriceHistory { get => _otherPriceHistory; set { _otherPriceHistory = value; RaisePropertyChanged(() => OtherPriceHistory); } }

        public ObservableCollection<ItemPriceHistoryDto> CurrentPriceHistory { get => _currentPriceHistory; set { _currentPriceHistory = value; RaisePropertyChanged(() => CurrentPriceHistory); } }


        public void OpenCustomerPriceHistory(ItemReceiptItemViewModel selectedItem)
        {
            // A null line opens nothing.
            if (selectedItem == null)
            {
                return;
            }



            // Opens the panel in customer flow, with the line's customer next to the receipt's
            // vendor, item and unit of measure. Unlike ViewItemPriceHistory, it passes true to
            // ShowTabMode.
            var parameters = new VendorPriceHistoryPanelInputParams
            {
                ItemId = selectedItem.SelectedItem?.Id,
                UnitOfMeasureId = selectedItem.SelectedUnitOfMeasure?.Id,
                CustomerId = selectedItem.CustomerId,
                VendorId = SelectedVendor?.Id,
                IsCustomerFlow = true
            };

            PriceHistoryDetailedPanelViewModel.ShowTabMode(parameters, true);

        }

        public async Task UploadAttachedQueue(long? id)
        {
            // Without an id there is nothing to attach the queued files to, so nothing is
            // uploaded.
            if (!id.HasValue) return;

            await AttachFilesList.UploadAttachedQueue(id.Value);
        }

        public async Task PrintAllocation(long? orderId)
        {
            if (!orderId.HasValue)
            {
                return;
            }

            // The last allocation is looked up for this order id under the ItemReceipt object
            // type.
            await _orderReplenishmentService.GetAndPrintLastAllocation(orderId.Value, BusinessObjectType.ItemReceipt);
        }



        /// <summary>
        /// Opens the vendor price history for the selected line, dated by ReceiptReturnDate.
        /// </summary>
        private async Task ViewItemPriceHistory()
        {
            if (SelectedItem == null)
            {
                return;
            }

            var selectedItem = SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            // OrderItemId is set only when the line's item differs from _previousItemLastVendor.
            // While that field is null, any line with an item counts as different.
            var parameters = new VendorPriceHistoryPanelInputParams
            {
                ItemId = selectedItem.SelectedItem?.Id,
                UnitOfMeasureId = selectedItem.SelectedUnitOfMeasure?.Id,
                OrderItemId = selectedItem.SelectedItem?.Id != _previousItemLastVendor?.Id ? selectedItem.Model.Id : null,
                VendorId = SelectedVendor?.Id,
                EffectiveDate = ReceiptReturnDate
            };

            // Present only when the selected line has a PurchaseOrderId.
            if (LastPurchaseOrder != null)
            {
                parameters.PurchaseOrderId = LastPurchaseOrder.Id;
                parameters.PurchaseOrderDate = LastPurchaseOrder.PurchaseOrderDate;
            }

            PriceHistoryDetailedPanelViewModel.ShowTabMode(parameters);
        }

        private async Task SetLastPrice()
        {
        }






        private bool CanOpenScanItems()
        {
            // Scanning is allowed in every status except Closed.
            return Status != ItemReceiptStatus.Closed;
        }

    }
}

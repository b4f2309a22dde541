/*
 * Runs the sale order's price comparison and customer price screens. It gathers the order's lines,
 * builds or restores a comparison request, and writes the results back into the lines.
 * ComparePrices either rebuilds the saved comparison from the order's CheckPriceCostJson, adding
 * newly chosen lines and their linked vendors and dropping stale ones, or creates a fresh quote
 * request model; either way the view model then opens the screen. UpdateSoItems and
 * OnApproveQuoteRequest apply results back as quantities, rates, price levels and tender statuses.
 * Every method reaches the order through GetViewModel, so Initialize must run first, and group
 * headers are sent in place of their own children.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Models.QuoteRequest;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Remote.Services;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Models.Pricing;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.Converters;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Enums.SaleOrder;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.Managers
{
    public partial class SaleOrderComparePriceManager : BaseViewModelManager<SaleOrderViewModel>
    {
        /// <summary>
        /// Collaborators come in through the constructor and are never reassigned; the three sale
        /// order managers among them are bound to the same view model in Initialize.
        /// </summary>
        private readonly ViewParams _viewParams;
        private readonly Quoting.Navigation.QuotingNavigationExplorer _quotingNavigationExplorer;
        private readonly QuotingService _quotingService;
        private readonly SaleOrderInitManager _saleOrderInitManager;
        private readonly SaleOrderSaveDraftManager _saleOrderSaveDraftManager;
        private readonly SaleOrderUtilsManager _saleOrderUtilsManager;
        private readonly VendorItemsService _vendorItemsService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SaleOrderSaveManager _saleOrderSaveManager;
        private readonly MessageDialog _messageDialog;

        public SaleOrderComparePriceManager(ViewParams viewParams,
            Quoting.Navigation.QuotingNavigationExplorer quotingNavigationExplorer, 
            QuotingService quotingService,
            SaleOrderInitManager saleOrderInitManager, 
            SaleOrderSaveDraftManager saleOrderSaveDraftManager,
            SaleOrderUtilsManager saleOrderUtilsManager,
            VendorItemsService vendorItemsService,
            CompanySettingsProvider companySettingsProvider, 
            SaleOrderSaveManager saleOrderSaveManager, 
            MessageDialog messageDialog)
        {
            _viewParams = viewParams;
            _quotingNavigationExplorer = quotingNavigationExplorer;
            _quotingService = quotingService;
            _saleOrderInitManager = saleOrderInitManager;
            _saleOrderSaveDraftManager = saleOrderSaveDraftManager;
            _saleOrderUtilsManager = saleOrderUtilsManager;
            _vendorItemsService = vendorItemsService;
            _companySettingsProvider = companySettingsProvider;
            _saleOrderSaveManager = saleOrderSaveManager;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// The view model is stored first so GetViewModel works here and in every later call. The
        /// same view model is then handed to the draft, utils and save managers, because
        /// ComparePrices relies on them (UpdateChangedItems, Save) acting on this order.
        /// </summary>
        public void Initialize(SaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);

            _saleOrderSaveDraftManager.Initialize(viewModel);
            _saleOrderUtilsManager.Initialize(viewModel);
            _saleOrderSaveManager.Initialize(viewModel);
        }

        public void AttachEvents()
        {

        }
        
        /// <summary>
        /// Applies a finished comparison to the order's lines, matched by SaleOrderItemId. Quantity
        /// is always copied. Rate, price level and allocation are changed only on lines that are
        /// not locked under a view-only assembly header, so those children keep the header's
        /// pricing.
        /// </summary>
        public async Task UpdateSoItems(CheckPriceCostModel model)
        {
            var viewModel = GetViewModel();

            foreach (var item in model.Items)
            {
                // Outdated quote can contain some unavailable orderitemid, we should prevent error
                var saleOrderItem = viewModel.OrderItems.FirstOrDefault(c => c.Id == item.SaleOrderItemId);

                if (saleOrderItem != null)
                {
                    // The quantity is written even for parent-locked lines, before the lock check,
                    // so their quantity still follows the comparison.
                    saleOrderItem.Ordered = item.Qty;

                    if (!IsParentLockedOnComparison(saleOrderItem))
                    {
                        // A null CustomerRate leaves the current rate untouched. A missing
                        // PriceLevel becomes the enum default.
                        if (item.CustomerRate.HasValue)
                        {
                            await saleOrderItem.SetRate(item.CustomerRate.Value);
                        }
                        saleOrderItem.PriceLevelType = item.PriceLevel.GetValueOrDefault();

                        // A vendor was picked for this line. Any comparison type other than
                        // EnoughInventory turns the line into a tender order and puts the whole
                        // order into AwaitingCustomerApproval. EnoughInventory marks the line
                        // TenderAccepted instead.
                        if (item.HasVendor && model.CheckPriceCostType != Quoting.Models.Enums.CheckPriceCostType.None)
                        {
                            if (model.CheckPriceCostType != Quoting.Models.Enums.CheckPriceCostType.EnoughInventory)
                            {
                                saleOrderItem.Status = Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.TenderOrder;
                                saleOrderItem.AllocationType = Shared.Common.Enums.AllocationType.TenderOrder;
                                
                                viewModel.QuotingStatus = Shared.Common.Enums.SaleOrder.SaleOrderQuotingStatus.AwaitingCustomerApproval;
                            }
                            else
                            {
                                // TenderAccepted is applied to unprocessed lines, or re-applied to
                                // a line that is already TenderAccepted when nothing has shipped
                                // (ShippedQty 0). A processed line in any other status keeps its
                                // status and allocation.
                                if (!saleOrderItem.IsProcessed || (saleOrderItem.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.TenderAccepted && saleOrderItem.ShippedQty == 0))
                                {
                                    saleOrderItem.Status = Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.TenderAccepted;
                                    saleOrderItem.AllocationType = Shared.Common.Enums.AllocationType.TenderAccepted;
                                }
                            }
                        }
                        else
                        {
                            // With no vendor, or a None comparison, a line that earlier came out
                            // of a comparison as TenderAccepted is reverted. This happens only if
                            // it is unprocessed and not already PartiallyAllocated, Allocated or
                            // Ordered. Lines never marked TenderAccepted are left as they are.
                            if (!saleOrderItem.IsProcessed && saleOrderItem.AllocationType == Shared.Common.Enums.AllocationType.TenderAccepted &&
                                saleOrderItem.Status != Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.PartiallyAllocated &&
                                saleOrderItem.Status != Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Allocated &&
                                saleOrderItem.Status != Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Ordered)
                            {
                                // The fallback allocation follows order settings in priority
                                // order: skip-allocation first (TenderOrder), then AllowBackOrders
                                // (Backorder), otherwise None.
                                if (viewModel.CanSkipAllocation)
                                {
                                    saleOrderItem.AllocationType = Shared.Common.Enums.AllocationType.TenderOrder;
                                }
                                else if (viewModel.DefaultAllocationType == Shared.Common.Enums.CompanySettingsAllocationType.AllowBackOrders)
                                {
                                    saleOrderItem.AllocationType = Shared.Common.Enums.AllocationType.Backorder;
                                }
                                else
                                {
                                    saleOrderItem.AllocationType = Shared.Common.Enums.AllocationType.None;
                                }
                                // The status is cleared to None, then the converter derives a
                                // fresh one from the line's model plus the parent order's status
                                // and type.
                                saleOrderItem.Status = Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.None;

                                saleOrderItem.Status = SaleOrderItemStatusConverter.Convert(saleOrderItem.Model, saleOrderItem.ParentViewModel.SalesOrderStatus, saleOrderItem.ParentViewModel.SaleOrderType);
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback after the approve-quote screen closes. Only a positive result refreshes the
        /// chosen lines from the server and re-applies stored prices. In every case the comparison
        /// screen flag is cleared at the end.
        /// </summary>
        public async void OnApproveQuoteRequest(bool actionResult)
        {
            var viewModel = GetViewModel();

            if (actionResult)
            {
                var selectedItems = viewModel.OrderItems.Where(c => c.Selected).ToList();
                // Children of selected group headers are removed, so each group is refreshed once,
                // through its header.
                selectedItems = FilterSaleOrderSelectedItems(selectedItems).ToList();

                // Wait() and Wait(false) wrap the server refresh so the busy state spans only the
                // reload, not the rate pass below.
                viewModel.Wait();
                
                await _saleOrderInitManager.RefreshSoItems(viewModel, viewModel.Model.Id, selectedItems.Select(x => x.Model.Id!.Value).ToList());
                
                viewModel.Wait(false);

                // This loop walks the refreshed OrderItems collection and tests Selected again,
                // instead of reusing selectedItems. This means group children are included here if
                // they are selected.
                foreach (var selectedItem in viewModel.OrderItems)
                {
                    if (selectedItem.Selected)
                    {
                        // A stored level price wins only when it is non-zero. For example, a
                        // level-B line with SalesPriceB 0 matches none of the branches (its level
                        // is not C, A or Custom), so its rate stays as the refresh left it. A
                        // custom price is used only when it has a value, and zero is accepted
                        // there.
                        if (selectedItem.PriceLevelType == Shared.Common.Enums.PriceLevelType.PriceLevelB && selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceB != 0)
                        {
                            selectedItem.Rate = selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceB;
                        }
                        else if (selectedItem.PriceLevelType == Shared.Common.Enums.PriceLevelType.PriceLevelC && selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceC != 0)
                        {
                            selectedItem.Rate = selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceC;
                        }
                        else if (selectedItem.PriceLevelType == Shared.Common.Enums.PriceLevelType.PriceLevelA && selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceA != 0)
                        {
                            selectedItem.Rate = selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceA;
                        }
                        else if (selectedItem.PriceLevelType == Shared.Common.Enums.PriceLevelType.PriceLevelCustom)
                        {
                            if (selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceCustom.HasValue)
                            {
                                selectedItem.Rate = selectedItem.SelectedItemShortModel.AdditionalInfo.SalesPriceCustom;
                            }
                        }
                    }
                }
            }

            viewModel.IsSaleOrderComparePricesShowing = false;
        }
        /// <summary>
        /// The comparison command is enabled only when the order has a customer and at least one
        /// non-empty line. Selection is not required, because ComparePrices falls back to all
        /// non-empty lines.
        /// </summary>
        public bool CanComparePrices(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            if ((viewModel?.OrderItems == null))
            {
                return false;
            }
  
            var selectedItems = viewModel.OrderItems.Where(c => !c.IsEmptyItem).ToList();
            
            return viewModel.SelectedCustomer != null && selectedItems.Any();
        }

        /// <summary>
        /// Opens the price comparison. With saved comparison JSON it merges that state with the
        /// current lines; otherwise it asks the server for a new quote request and passes a fresh
        /// model to the view model. The showing flag is set at the end of both paths.
        /// </summary>
        public async void ComparePrices(BaseChildControl window = null)
        {
            var viewModel = GetViewModel();
            
            if (viewModel == null)
            {
                return;
            }
          
            // An existing, processed order with unsaved changes is never compared directly. The
            // user is asked to save, and the method returns whether or not they agree, so the
            // comparison must be started again after saving.
            if (viewModel.CanUpdate && !viewModel.SalesOrderStatus.IsNotProcessed() && viewModel.IsChanged)
            {
                if (_messageDialog.Show(Resources.Dictionary.m_saveOrderBeforeOpenComparison, MessageType.Info, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    await _saleOrderSaveManager.Save(null, SaveSaleOrderNextAction.None);
                }

                return;
            }

            var settings = await _companySettingsProvider.Get();

            // Pending line edits are pushed to the draft first, so the quantities and rates read
            // below match what the server holds.
            await _saleOrderSaveDraftManager.UpdateChangedItems();

            var selectedItems = viewModel.OrderItems.Where(c => c.Selected).ToList();

            // With nothing selected, every non-empty line is compared.
            if (!selectedItems.Any())
            {
                selectedItems = viewModel.OrderItems.Where(c => !c.IsEmptyItem).ToList();
            }

            selectedItems = FilterSaleOrderSelectedItems(selectedItems).ToList();

            if (!string.IsNullOrWhiteSpace(viewModel.Model.CheckPriceCostJson))
            {
                var checkPriceCostModel = JsonConvert.DeserializeObject<CheckPriceCostModel>(viewModel.Model.CheckPriceCostJson);

                // Customer acknowledgment is required only while the order still needs it and the
                // customer has not yet approved.
                checkPriceCostModel.RequireCustomerAcknowledgment = viewModel.RequireCustomerAcknowledgment && !viewModel.IsApprovedByCustomer;

                var requestedItemIds = new List<long>();

                foreach (var saleOrderItemViewModel in selectedItems)
                {
                    // In effect a line is added only when no saved requested item already carries
                    // its sale order item id. The status clause can be true only when the first
                    // clause already is. Lines already in the saved comparison are not duplicated.
                    if (checkPriceCostModel.RequestedItems.All(c => (c.SaleOrderItemId != saleOrderItemViewModel.Id) ||
                                                (c.SaleOrderItemId != saleOrderItemViewModel.Id && saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.TenderAccepted)))
                    {
                        var requestedItem = new ApproveTenderOrderItemModel
                        {
                            SKUNumber = saleOrderItemViewModel.SelectedItemShortModel?.AdditionalInfo?.SKUNumber,
                            ItemId = saleOrderItemViewModel.SelectedItemShortModel?.Id.Value ?? 0,
                            Description = saleOrderItemViewModel.Descriptions?.FirstOrDefault(c => c.DescriptionType == Shared.Common.Enums.Item.DefaultItemDescriptionType.SaleItem)?.Text,
                            OriginalQty = saleOrderItemViewModel.Ordered.GetValueOrDefault(),
                            SaleOrderItemId = saleOrderItemViewModel.Id,
                            PriceLevelType = saleOrderItemViewModel.PriceLevelType,
                            PriceLevelRates = saleOrderItemViewModel.PriceLevelRates?.Select(c => new PriceLevelRateModel { PriceLevelType = c.Model.PriceLevelType, Rate = c.Model.SalesPrice, DiscountRate = c.Model.DiscountRate }).ToList(),
                            CustomerRate = saleOrderItemViewModel.Rate,
                            ItemName = saleOrderItemViewModel.SelectedItemShortModel?.Name,
                            DiscountAmount = saleOrderItemViewModel.DiscountAmount,
                            DiscountRate = saleOrderItemViewModel.DiscountRate,
                            UnitOfMeasureAbbreviation = saleOrderItemViewModel.UnitOfMeasureAbbreviation,
                            UnitOfMeasureId = saleOrderItemViewModel.SelectedUnitOfMeasure?.Id,
                            DoNotShowOnComparisonScreen = saleOrderItemViewModel.SelectedItemShortModel?.AdditionalInfo?.DoNotShowOnComparisonScreen ?? false,
                            IsParentLockedItem = IsParentLockedOnComparison(saleOrderItemViewModel),
                            IsAssemblyChild = IsAssemblyChildOnComparison(saleOrderItemViewModel),
                            Index = saleOrderItemViewModel.Index,
                            IsHeader = saleOrderItemViewModel?.IsHeader ?? false
                        };

                        checkPriceCostModel.RequestedItems.Add(requestedItem);
                        // Catalog item ids, not sale order item ids, are collected, because vendor
                        // links are looked up per item.
                        requestedItemIds.Add(requestedItem.ItemId);
                    }
                }

                if (requestedItemIds.Any())
                {
                    // Linked vendors are fetched only for the newly added items. Each vendor not
                    // yet in the model is added once per VendorId, selected and visible by
                    // default.
                    var linkedVendors = await _vendorItemsService.GetLinkedVendorsByItemIdAsync(requestedItemIds.ToArray());

                    foreach (var item in linkedVendors)
                    {
                        if (checkPriceCostModel.ApproveVendorQuoteModel.All(c => c.VendorId != item.VendorId))
                        {
                            checkPriceCostModel.ApproveVendorQuoteModel.Add(new ApproveVendorQuoteModel
                            {
                                IsSelected = true,
                                IsVisible = true,
                                VendorId = item.VendorId,
                                VendorName = item.VendorName
                            });
                        }
                    }

                    // Every vendor in the model, saved or just added, receives a quote item for
                    // each linked-vendor row with its VendorId. Items is created on first use.
                    // Pricing fields are taken from the requested item with the same ItemId; the
                    // first match is used when several lines share that item.
                    foreach (var item in checkPriceCostModel.ApproveVendorQuoteModel)
                    {
                        linkedVendors
                            .Where(linkedVendorItem => linkedVendorItem.VendorId == item.VendorId)                            
                            .Select(linkedVendorItem =>
                            {
                                var requestedItem = checkPriceCostModel.RequestedItems.First(c => c.ItemId == linkedVendorItem.ItemId);
                                return new ApproveVendorQuoteItemModel
                                {
                                    Discount = linkedVendorItem.Discount,
                                    ListCost = linkedVendorItem.ListCost,
                                    LastCost = linkedVendorItem.LastCost,
                                    ItemId = linkedVendorItem.ItemId,
                                    IsItemAvail = linkedVendorItem.Id != null,
                                    RequestedToBeUnassigned = linkedVendorItem.RequestedToBeUnassigned,
                                    CustomerRate = requestedItem.CustomerRate,
                                    UnitOfMeasureAbbreviation = requestedItem.UnitOfMeasureAbbreviation,
                                    UnitOfMeasureId = requestedItem.UnitOfMeasureId
                                };
                            }).ToList().ForEach(
                            c =>
                            {
                                if (item.Items == null)
                                {
                                    item.Items = new List<ApproveVendorQuoteItemModel>();
                                }

                                item.Items.Add(c);
                            });
                    }
                }

                // Saved requested items are refreshed from the live lines (quantity, rate, price
                // levels, unit of measure, visibility, index), so edits made since the comparison
                // was saved reach the screen. Items whose line is gone are left as saved and
                // removed below if unselected.
                foreach (var requestedItem in checkPriceCostModel.RequestedItems)
                {

                    var saleOrderItemViewModel = viewModel.OrderItems.FirstOrDefault(c => c.Id == requestedItem.SaleOrderItemId);

                    if (saleOrderItemViewModel != null)
                    {
                        requestedItem.OriginalQty = saleOrderItemViewModel.Ordered.GetValueOrDefault();
                        requestedItem.CustomerRate = saleOrderItemViewModel.Rate;
                        requestedItem.PriceLevelRates = saleOrderItemViewModel.PriceLevelRates?.Select(c => new PriceLevelRateModel { PriceLevelType = c.Model.PriceLevelType, Rate = c.Model.SalesPrice, DiscountRate = c.Model.DiscountRate }).ToList();                        
                        requestedItem.UnitOfMeasureAbbreviation = saleOrderItemViewModel.UnitOfMeasureAbbreviation;
                        requestedItem.UnitOfMeasureId = saleOrderItemViewModel.SelectedUnitOfMeasure?.Id;
                        requestedItem.DoNotShowOnComparisonScreen = saleOrderItemViewModel.SelectedItemShortModel?.AdditionalInfo?.DoNotShowOnComparisonScreen ?? false;
                        requestedItem.Index = saleOrderItemViewModel.Index;
                    }
                }

                // Requested items whose sale order item is not in the current selection are stale.
                // Their catalog item ids decide which vendors to prune.
                var ids = selectedItems.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();

                var items = checkPriceCostModel.RequestedItems.Where(f => f.SaleOrderItemId.HasValue && !ids.Contains(f.SaleOrderItemId.Value)).ToList();

                var itemIds = items.Select(c => c.ItemId);

                // Only vendors quoting at least one stale item are checked. Such a vendor is
                // removed when none of its other items is available. Example: a vendor with stale
                // item 5 and item 7 (IsItemAvail false) is dropped; if item 7 were available it
                // stays. A vendor holding only stale items has an empty remainder and is dropped
                // too.
                foreach (var item in checkPriceCostModel.ApproveVendorQuoteModel.Where(c => c.Items.Any(f => itemIds.Contains(f.ItemId))).ToList())
                {
                    var validVendorItems = item.Items.Where(c => itemIds.Contains(c.ItemId)).ToList();
                    var finalVendorItems = item.Items.Where(c => !itemIds.Contains(c.ItemId)).ToList();
                    

                    if (validVendorItems.Count + finalVendorItems.Count == item.Items.Count)
                    {
                        if (finalVendorItems.All(c => c.IsItemAvail == null || c.IsItemAvail == false))
                        {
                            checkPriceCostModel.ApproveVendorQuoteModel.Remove(item);
                        }
                    }
                }

                // Stale requested items are removed after vendor pruning, because pruning needs
                // their ids.
                foreach (var item in items)
                {
                    checkPriceCostModel.RequestedItems.Remove(item);
                }
                
                // When nothing remains to compare, the saved quote request is opened by its id
                // instead of restoring the comparison.
                if (checkPriceCostModel.RequestedItems.Count == 0)
                {
                    viewModel.OnInitQuoteRequest(checkPriceCostModel.QuoteRequestId);
                }
                else
                {
                    checkPriceCostModel.CanCreateQuoteRequest = viewModel.CanCreateTenderOrder;
                    checkPriceCostModel.CustomerId = viewModel.SelectedCustomer?.Id;
                    checkPriceCostModel.SaleOrderId = viewModel.Model.Id.Value;
                    // The header fields are refreshed from the order every time, overwriting what
                    // the saved JSON held.
                    checkPriceCostModel.CanSaveAndClose = viewModel.IsCanSave(null);
                    checkPriceCostModel.SaleOrderStatus = viewModel.Model.Status;

                    var createQuoteModel = GetModel(viewModel, selectedItems);

                    // The existing quote request id is read before Create runs. When Create
                    // returns null, the flow falls back to that id.
                    var existingQuoteRequestId = await _quotingService.GetQuoteRequestIdBySoId(viewModel.Id);
                    var quoteRequestId = await Create(viewModel, createQuoteModel);
                    if (quoteRequestId == null)
                    {
                        quoteRequestId = existingQuoteRequestId;
                    }

                    QuoteRequestModel quoteRequestModel = null;
                    if (quoteRequestId != null)
                    {
                        quoteRequestModel = await _quotingService.GetQuoteRequestById(quoteRequestId.Value);
                    }

                    // Each remaining requested item gets its line's current index. When it has no
                    // Id yet, it takes the Id of the quote request item for the same sale order
                    // line, so the restored comparison links to server rows.
                    foreach (var saleOrderItem in viewModel.OrderItems.Where(x => !x.IsEmptyItem).ToList())
                    {
                        var orderItemId = saleOrderItem.Model.Id;

                        var requestedItem = checkPriceCostModel.RequestedItems.FirstOrDefault(c => c.SaleOrderItemId == orderItemId);
                        if (requestedItem != null)
                        {
                            requestedItem.Index = saleOrderItem.Index;

                            if (quoteRequestModel != null)
                            {
                                var quoteItem = quoteRequestModel.Items.FirstOrDefault(x => x.SaleOrderItemId == orderItemId);

                                if (quoteItem != null)
                                {
                                    if (requestedItem.Id == null)
                                    {
                                        requestedItem.Id = quoteItem.Id;
                                    }
                                }
                            }
                        }
                    }

                    viewModel.OnRestoreQuoteRequest(checkPriceCostModel);
                }
            }
            else
            {
                // Without saved JSON a fresh request is built from the chosen lines. Company
                // settings only decide how the new comparison opens: whether order mode setup is
                // skipped and whether rate quote is the default.
                var createQuoteModel = GetModel(viewModel, selectedItems);

                var existingQuoteRequestId = await _quotingService.GetQuoteRequestIdBySoId(viewModel.Id);
                var quoteRequestId = await Create(viewModel, createQuoteModel);
                if (quoteRequestId == null)
                {
                    quoteRequestId = existingQuoteRequestId;
                }

                createQuoteModel.SkipSetupComparisonType = settings.DoNotSetupOrderModeOnComparison;
                createQuoteModel.RateQuoteByDefault = settings.RateQuoteIsDefaultOnComparison;
                createQuoteModel.QuoteRequestId = quoteRequestId;
                
                viewModel.OnCreateQuoteRequest(createQuoteModel);
            }

            viewModel.IsSaleOrderComparePricesShowing = true;            
        }

        /// <summary>
        /// Opens the customer price dialog for the selected lines, or for all non-empty lines when
        /// none is selected. Group children are filtered out in both cases. The lines are reloaded
        /// from the server only when the dialog returns true.
        /// </summary>
        public async void CustomerPrices()
        {
            var viewModel = GetViewModel();

            await _saleOrderSaveDraftManager.UpdateChangedItems();

            CustomerPriceItem[] selectedSaleOrderItems = null;
            if (viewModel.HasSelectedItems)
            {
                var selectedItems = viewModel.OrderItems.Where(c => c.Selected).ToList();
                selectedItems = FilterSaleOrderSelectedItems(selectedItems).ToList();

                selectedSaleOrderItems = selectedItems.Select(c => new CustomerPriceItem
                {
                    Id = c.Model.Id.Value,
                    ItemId = c.SelectedItemShortModel.Id,
                    Rate = c.Rate
                }).ToArray();
            }
            else
            {
                var selectedItems = viewModel.OrderItems.Where(c => !c.IsEmptyItem).ToList();
                selectedItems = FilterSaleOrderSelectedItems(selectedItems).ToList();

                selectedSaleOrderItems = selectedItems.Select(c => new CustomerPriceItem
                {
                    Id = c.Model.Id.Value,
                    ItemId = c.SelectedItemShortModel.Id,
                    Rate = c.Rate
                }).ToArray();
            }

            var model = new CustomerPriceNavigationModel
            {
                From = Shared.Common.Enums.BusinessObjectType.SaleOrder,
                SaleOrderItems = selectedSaleOrderItems,
                SaleOrderId = viewModel.Model.Id.Value
            };

            // The dialog reads its input from the shared view parameters under the "Id" key, so
            // this must be set before the dialog is shown.
            _viewParams["Id"] = model;

            // Result waits for the dialog's outcome; a null result counts as not confirmed.
            if (_quotingNavigationExplorer.ShowCustomerPriceDialog().Result ?? false)
            {
                viewModel.Wait();
                await _saleOrderInitManager.RefreshSoItems(viewModel, viewModel.Model.Id, selectedSaleOrderItems.Select(x => x.Id!.Value).ToList());
                viewModel.Wait(false);
            }
        }

        /// <summary>
        /// Drops the children of any group header in the list, so a group is represented once, by
        /// its header. Example: [G, c1, c2, x] with G grouping c1 and c2 gives [G, x]. Without
        /// headers the same list instance is returned; otherwise a new list is, and the input is
        /// not changed.
        /// </summary>
        public IList<SaleOrderItemViewModel> FilterSaleOrderSelectedItems(IList<SaleOrderItemViewModel> selectedItems)
        {
            var group = selectedItems.Where(x => x is SaleOrderGroupItemViewModel).ToList();

            if (!group.Any())
            {
                return selectedItems;
            }

            var filterItems = selectedItems.ToList(); 
            foreach (var groupItem in group)
            {   
                if (groupItem is SaleOrderGroupItemViewModel gitem && gitem.GroupItems.Any())
                {                    
                    foreach (var child in gitem.GroupItems)
                    {
                        filterItems.Remove(child);
                    }
                }
            }

            return filterItems;
        }

        /// <summary>
        /// A sub item that its assembly header shows view-only keeps the header's price on the
        /// comparison.
        /// </summary>
        public bool IsParentLockedOnComparison(SaleOrderItemViewModel saleOrderItem)
        {
            // Requires both a non-null HeaderItem and OnlyViewAssemblyChild. UpdateSoItems uses
            // the result to skip price changes, and the request models use it to set
            // IsParentLockedItem.
            return saleOrderItem is SaleOrderGroupSubItemViewModel { HeaderItem: not null } saleOrderSubItem
                   && saleOrderSubItem.OnlyViewAssemblyChild;
        }

        // The quote request is created on the server from the selected lines; null when the order
        // already has one.
        private async Task<long?> Create(SaleOrderViewModel viewModel, CreateQuoteRequestModel model)
        {
            // An order without an id gets no server call and returns null, leaving callers to use
            // the previously looked-up id.
            if (viewModel.Model?.Id == null)
            {
                return null;
            }

            return await _quotingService.CreateQuoteRequest(model);
        }

        /// <summary>
        /// Only sub items of a group in AssemblyItem mode count as assembly children.
        /// </summary>
        public bool IsAssemblyChildOnComparison(SaleOrderItemViewModel saleOrderItem)
        {
            if (saleOrderItem is not SaleOrderGroupSubItemViewModel saleOrderSubItem)
            {
                return false; // We need just sub item
            }

            if (saleOrderSubItem.OrderItemGroupMode == Shared.Common.Enums.OrderItemGroupMode.AssemblyItem)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Builds the request the server uses to create a comparison-only quote request
        /// (JustComparison true, costs not sent to vendors). ForceReload is set only when the order
        /// has no saved comparison JSON. Lines without a selected catalog item are skipped, since
        /// ItemId comes from that item.
        /// </summary>
        private CreateQuoteRequestModel GetModel(SaleOrderViewModel viewModel, IList<SaleOrderItemViewModel> selectedItems)
        {
            var model = new CreateQuoteRequestModel
            {
                SaleOrderId = viewModel.Model.Id,
                SaleOrderType = viewModel.Model.SaleOrderType,
                SaleOrderStatus = viewModel.Model.Status,
                CanCreateQuoteRequest = viewModel.CanCreateTenderOrder,
                JustComparison = true,
                TruckTypeId = viewModel.TruckType?.Id,
                RequestedDeliveryDate = viewModel.ShipmentDate,
                ForceReload = viewModel.Model.CheckPriceCostJson == null,
                CustomerId = viewModel.SelectedCustomer?.Id,
                RequireCustomerAcknowledgment = viewModel.RequireCustomerAcknowledgment && !viewModel.IsApprovedByCustomer,
                SendToVendorWithCost = false
            };

            foreach (var item in selectedItems)
            {
                if (item.SelectedItemShortModel != null)
                {
                    model.AddItem(new QuoteRequestItemVendorsSaveModel
                    {
                        ItemId = item.SelectedItemShortModel.Id.Value,
                        ItemName = item.SelectedItemShortModel?.Name,
                        Description = item.Descriptions?.FirstOrDefault(c => c.DescriptionType == Shared.Common.Enums.Item.DefaultItemDescriptionType.SaleItem)?.Text,
                        Qty = item.Ordered.GetValueOrDefault(),
                        SaleOrderItemId = item.Id,
                        PriceLevelType = item.PriceLevelType,
                        PriceLevelRates = item.PriceLevelRates.Select(c => new Shared.Common.Models.Pricing.PriceLevelRateModel { PriceLevelType = c.Model.PriceLevelType, Rate = c.Model.SalesPrice, DiscountRate = c.Model.DiscountRate }).ToList(),
                        CustomerRate = item.Rate,
                        DiscountAmount = item.DiscountAmount,
                        DiscountRate = item.DiscountRate,
                        UnitOfMeasureId = item.SelectedUnitOfMeasure?.Id,
                        UnitOfMeasureAbbreviation = item.SelectedUnitOfMeasure?.Abbreviation,
                        SKUNumber = item.SelectedItemShortModel?.AdditionalInfo?.SKUNumber,
                        DoNotShowOnComparisonScreen = item.SelectedItemShortModel?.AdditionalInfo?.DoNotShowOnComparisonScreen ?? false,
                        IsParentLockedItem = IsParentLockedOnComparison(item),
                        IsAssemblyChild = IsAssemblyChildOnComparison(item),
                        Index = item.Index,
                        IsHeader = item?.IsHeader ?? false
                    });
                }
            }

            return model;
        }
    }
}

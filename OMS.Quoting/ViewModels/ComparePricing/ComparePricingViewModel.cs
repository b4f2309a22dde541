/*
 * Drives the compare-pricing screen for a quote request. It loads vendors and requested items,
 * lets the user choose vendors for each item by hand or by an automatic mode (best price, best
 * delivery date, best vendor total or best customer total), and turns the choice into a save or
 * send model. Loading goes through OnRestoreQuoteRequest, OnInitQuoteRequest or
 * InitializeInternal, and each of these can end in InitializeViewModel. That method refreshes the
 * requested items, hands the vendor list to the select-vendors and manage-vendors child view
 * models, merges purchase-order and vendor-quote info from the server, and settles the order-type
 * flags. The save and send commands check those flags, may switch to the vendor tab instead of
 * proceeding, and finally pass a CheckPriceCostModel built by GetModel to OnSaved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.VendorItems;
using OMS.Quoting.Models;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.PreQuote;
using OMS.Quoting.Navigation;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Resources;
using OMS.Quoting.Services;
using OMS.Quoting.ViewModels.ApproveQuote;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ComparePrices;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Quoting.ViewModels.ComparePricing
{
    public class ComparePricingViewModel : ApproveQuoteEditViewModel
    {

        /// <summary>
        /// Backing field for SelectedTab, which only the ShowManageVendors and ShowSelectVendors
        /// handlers change.
        /// </summary>
        private CustomerPricingTabs _selectedTab;
        private bool _supportAvailableOrder;
        private bool _isVendorTabChecked;
        /// <summary>
        /// Starts true, so a new instance opens on the prices tab; each initialization path sets it
        /// back to true as well.
        /// </summary>
        private bool _isPricesTabChecked=true;
        /// <summary>
        /// Kept in addition to passing it to the base constructor, though nothing else in this
        /// class reads it.
        /// </summary>
        private readonly INavigationExplorer _navigationExplorer;

        public ComparePricingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            SelectVendorPanelViewModel selectVendorPanelViewModel, ManageVendorsPanelViewModel manageVendorsPanelViewModel, QuotingService quotingService,
            QuotingNavigationExplorer quotingNavigationExplorer, INavigationExplorer navigationExplorer, SelectVendorsViewModel selectVendorsViewModel,
            ManageVendorsViewModel manageVendorsViewModel, EmailTemplateService emailTemplateService, MessageDialog messageDialog,
            CompanySettingsProvider settingsProvider, VendorItemsService vendorItemsService, UnitOfMeasureManager unitOfMeasureManager, CustomerService customerService)
            : base(validationManager, viewParams, navigationManager, messenger, selectVendorPanelViewModel, manageVendorsPanelViewModel, quotingService,
                quotingNavigationExplorer, navigationExplorer, emailTemplateService, messageDialog, vendorItemsService, unitOfMeasureManager, settingsProvider, customerService)
        {
            // The two child panels are injected, so their ParentViewModel back-reference is set
            // here, before any refresh assigns their Vendors lists.
            _navigationExplorer = navigationExplorer;

            SelectVendorsViewModel = selectVendorsViewModel;
            SelectVendorsViewModel.ParentViewModel = this;

            ManageVendorsViewModel = manageVendorsViewModel;
            ManageVendorsViewModel.ParentViewModel = this;
        }

        /// <summary>
        /// Each command is obtained through GetCommand or GetAsyncCommand with the command's own
        /// property expression plus an execute handler and an optional can-execute guard.
        /// </summary>
        public DelegateCommand ShowManageVendorsCommand => GetCommand(() => ShowManageVendorsCommand, ShowManageVendors);
        public DelegateCommand ShowSelectVendorsCommand => GetCommand(() => ShowSelectVendorsCommand, ShowSelectVendors);
        public DelegateCommand AddVendorCommand => GetCommand(() => ShowSelectVendorsCommand, ShowSelectVendors);
        public AsyncDelegateCommand<BusinessObjectType?> SetOrderTypeCommand => GetAsyncCommand(() => SetOrderTypeCommand, SetOrderType);
        public DelegateCommand ApplyComparePriceActionTypeCommand => GetCommand(() => ApplyComparePriceActionTypeCommand, ApplyComparePriceActionType, CanApplyComparePriceActionType);
        public SimpleAsyncDelegateCommand SaveOrderCommand => GetAsyncCommand(() => SaveOrderCommand, SaveOrder, CanSaveOrder);
        public SimpleAsyncDelegateCommand SendOrderCommand => GetAsyncCommand(() => SendOrderCommand, SendOrder, CanSendOrder);
        /// <summary>
        /// Runs the same SendOrder handler with the same CanSendOrder guard as SendOrderCommand, so
        /// the two differ only in how the view binds them.
        /// </summary>
        public SimpleAsyncDelegateCommand SaveAndCreateQuoteCommand => GetAsyncCommand(() => SaveAndCreateQuoteCommand, SendOrder, CanSendOrder);
        /// <summary>
        /// The three dialog commands receive the hosting window as their parameter so they can
        /// close it through NavigationManager after setting the email flags.
        /// </summary>
        public DelegateCommand SaveDialogCommand => GetCommand<BaseChildControl>(() => SaveDialogCommand, SaveDialog, CanSave);
        public DelegateCommand SaveAndOpenOutlookCommand => GetCommand<BaseChildControl>(() => SaveAndOpenOutlookCommand, SaveAndOpenOutlookDialog, CanSave);
        public DelegateCommand CancelDialogCommand => GetCommand<BaseChildControl>(() => CancelDialogCommand, CancelDialog);
        public SelectVendorsViewModel SelectVendorsViewModel { get; set; }
        public ManageVendorsViewModel ManageVendorsViewModel { get; set; }


        /// <summary>
        /// Plain auto-properties that raise no change notification themselves; SetModel fills them,
        /// and views see new values when a later RaisePropertiesChanged runs.
        /// </summary>
        public string ShipTo { get; set; }
        public string TruckType { get; set; }
        public string RequestedDateDisplay { get; set; }


        public bool SupportAvailableOrder
        {
            get => _supportAvailableOrder;
            set => SetProperty(() => SupportAvailableOrder, ref _supportAvailableOrder, value);
        }

        public CustomerPricingTabs SelectedTab
        {
            get => _selectedTab;
            set => SetProperty(() => SelectedTab, ref _selectedTab, value);
        }

        public bool CanCreateRate => (Vendors?.SelectMany(c => c.VendorItems)?.ToArray()).NullOrAll(c => c.IsHitTestVisible);

        /// <summary>
        /// True whenever there is any requested item at all; InitializeViewModel raises its change
        /// notification after updating the requested items.
        /// </summary>
        public bool ContainsItemsWithoutVendor => RequestedItems.Any();

        public bool IsVendorTabChecked
        {
            get => _isVendorTabChecked;
            // Side effects run only when the value actually changes: entering the vendor tab
            // validates every vendor's required fields and re-evaluates command states, and
            // leaving it re-sorts the vendor columns.
            set
            {
                if (SetProperty(() => IsVendorTabChecked, ref _isVendorTabChecked, value))
                {
                    if (value)
                    {
                        foreach (var vendor in Vendors)
                        {
                            vendor.ValidateRequired();
                        }
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        SortVendors();
                    }
                }
            }
        }

        /// <summary>
        /// Set in UpdateRequestedItems to whether at least one requested item carries a unit of
        /// measure, so the view can decide whether to show a unit column.
        /// </summary>
        public bool HasUom { get; private set; }

        public bool IsPricesTabChecked
        {
            get => _isPricesTabChecked;
            set => SetProperty(() => IsPricesTabChecked, ref _isPricesTabChecked, value);
        }

        /// <summary>
        /// When vendorId is given, only that vendor applies its selection; with no id, every vendor
        /// does. Each requested item's filtered vendor view is refreshed afterwards so its visible
        /// columns follow the new selection.
        /// </summary>
        public override void VendorSelectionChanged(long? vendorId = null)
        {
            // The manage-vendors list is assigned only by Refresh or InitializeViewModel, so a
            // selection change that arrives before either has run is ignored.
            if (ManageVendorsViewModel.Vendors == null)
            {
                return;
            }

            foreach (var vendor in Vendors)
            {
                if (vendorId.HasValue && vendor.VendorId != vendorId.Value)
                {
                    continue;
                }

                vendor.ApplySelected();
            }

            foreach (var item in RequestedItems)
            {
                item.VisibleQuoteRequestItemVendors.Refresh();
            }

            RaiseCanExecuteChanged();
        }

        public override async Task Refresh()
        {
            // Both queries are built before the base refresh so the loops below can restore
            // visibility and selection on the vendor view models that the refresh produces.
            var currentVendorIds = Vendors.Select(x => x.Model.VendorId);

            var selectedVendors = Vendors.Where(x => x.IsVisible);

            await base.Refresh();

            // A vendor whose id matches one from the visible-vendor query built earlier is made
            // visible and selected again.
            foreach (var vendorViewModel in Vendors.Where(x => selectedVendors.FirstOrDefault(c => c.Model.VendorId == x.Model.VendorId) is not null))
            {
                vendorViewModel.IsVisible = vendorViewModel.IsSelected = true;
            }

            // FirstOrDefault yields the default value when no earlier id matches, so vendors that
            // were not in the list before the refresh are shown and selected as well.
            foreach (var vendorViewModel in Vendors.Where(x => currentVendorIds.FirstOrDefault(c => c == x.Model.VendorId) == default))
            {
                vendorViewModel.IsVisible = vendorViewModel.IsSelected = true;
            }

            foreach (var approveQuoteRequestItemViewModel in RequestedItems)
            {
                // Copied to a list so the ids are still available after SelectedVendors.Clear()
                // below.
                var selectedVendorIds = approveQuoteRequestItemViewModel.SelectedVendors.Select(c => c.VendorId).ToList();
                // Each item's vendor list is rebuilt from the visible vendors that carry the item
                // in its unit of measure. Its previous selection is then kept only for vendors
                // that are still in that rebuilt list.
                approveQuoteRequestItemViewModel.Vendors.Clear();
                var vendors = Vendors.Where(c => c.IsItemAvail(approveQuoteRequestItemViewModel.ItemId, approveQuoteRequestItemViewModel.UnitOfMeasureId) && c.IsVisible).ToList();
                approveQuoteRequestItemViewModel.Vendors.AddRange(vendors);
                approveQuoteRequestItemViewModel.VisibleQuoteRequestItemVendors.Refresh();

                if (selectedVendorIds.Any())
                {
                    // The selection is cleared and refilled only when the item had a selection
                    // before the refresh; an item with none keeps its empty selection.
                    approveQuoteRequestItemViewModel.SelectedVendors.Clear();

                    var selectedVendors2 = approveQuoteRequestItemViewModel.Vendors.Where(x => selectedVendorIds.Contains(x.Model.VendorId)).ToList();

                    approveQuoteRequestItemViewModel.SelectedVendors.AddRange(selectedVendors2);
                }
            }

            // The select-vendors panel shares this live collection, while the manage-vendors panel
            // gets its own copy, so adding to or removing from one list does not change the other.
            SelectVendorsViewModel.Vendors = Vendors;
            ManageVendorsViewModel.Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>(Vendors);

            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// Only the select-vendors panel re-evaluates its commands here, since the apply action
        /// lives on that panel.
        /// </summary>
        public override void VendorSelectionForApplyChanged()
        {
            SelectVendorsViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds the screen from a model passed back through navigation, for example after
        /// returning from a follow-up step. IsInitialized stays false until the view model has been
        /// initialized, and Wait() and Wait(false) bracket the whole load.
        /// </summary>
        public async Task OnRestoreQuoteRequest(CheckPriceCostModel model)
        {
            IsInitialized = false;
            IsPricesTabChecked = true;

            Id = model.QuoteRequestId;
            CustomerId = model.CustomerId;
            SaleOrderId = model.SaleOrderId;
            SaleOrderStatus = model.SaleOrderStatus;
            RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;
            SendToVendorWithCost = model.SendToVendorWithCost;
            SkipEmailSending = model.SkipEmailSending;
            ApprovedSendEmail = model.ApprovedSendEmail;
            SkipPOProcessing = model.SkipPOProcessing;
            ApprovedSendEmail = false;
            CanSaveAndClose = model.CanSaveAndClose;

            Wait();

            // The ids of sale order items that already exist for this quote request are loaded
            // before the vendors and items are built from the approve-quote model.
            ExistingSaleOrderItems = await _quotingService.GetSaleOrderItemIdsByQuoteRequestId(model.QuoteRequestId);

            var approveQuoteRequestModel = await _quotingService.GetApproveQuoteByQuoteRequestId(model.QuoteRequestId);
            ApproveQuoteModel quoteRequestModel = approveQuoteRequestModel;

            // Items flagged DoNotShowOnComparisonScreen are dropped, and the rest follow their
            // Index order; the server model is then cut down to the same item ids so both sides
            // describe the same rows.
            var requestedItems = model.RequestedItems.Where(x => x.DoNotShowOnComparisonScreen == false).OrderBy(x => x.Index).ToList();

            var requestItemIds = requestedItems.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            quoteRequestModel.RequestedItems = quoteRequestModel.RequestedItems.Where(x => x.Id.HasValue && requestItemIds.Contains(x.Id.Value)).ToList();

            var linkedVendorItems = await GetLinkedVendorItems(quoteRequestModel);

            // For a quote request still in New status, the vendors come from the navigation model,
            // which holds the user's unsaved edits; otherwise they come from the server copy.
            InitVendors(quoteRequestModel.Status == TenderOrderStatus.New ? model.ApproveVendorQuoteModel : quoteRequestModel.Vendors, requestedItems, linkedVendorItems);
            InitRequestedItems(requestedItems);

            var initItemViewModels = Vendors.SelectMany(c => c.VendorItems).ToArray();
            foreach (var approveVendorQuoteItemViewModel in initItemViewModels)
            {
                // Forces each vendor item to re-evaluate IsHitTestVisible now that vendors and
                // requested items both exist.
                approveVendorQuoteItemViewModel.RaisePropertyChanged(nameof(approveVendorQuoteItemViewModel.IsHitTestVisible));
            }


            // For a New request, list costs are restored from the navigation model, matched by
            // vendor id, item id and sale order item id. A vendor item with no match there
            // receives a null cost.
            if (quoteRequestModel.Status == TenderOrderStatus.New)
            {
                foreach (var approveVendorQuoteItemViewModel in initItemViewModels)
                {
                    var currentApproveVendorQuoteModel = model.ApproveVendorQuoteModel.FirstOrDefault(x => x.VendorId == approveVendorQuoteItemViewModel.ParentViewModel.VendorId);
                    var currentApproveVendorQuoteItemModel = currentApproveVendorQuoteModel?.Items.FirstOrDefault(
                        x => x.ItemId == approveVendorQuoteItemViewModel.ItemId && x.SaleOrderItemId == approveVendorQuoteItemViewModel.SaleOrderItemId);
                    var cost = currentApproveVendorQuoteItemModel?.ListCost;

                    if (cost != approveVendorQuoteItemViewModel.ListCost)
                    {
                        approveVendorQuoteItemViewModel.ListCost = cost;
                    }
                }
            }

            // Maps the saved action back onto the four mutually exclusive order-type flags, the
            // reverse of GetCheckPriceCostType. The switch has no default case, so an unlisted
            // value leaves the flags as they were.
            switch (model.CheckPriceCostType)
            {
                case CheckPriceCostType.RegularComparisonOrder:
                    IsAvailableOrder = false;
                    IsRateQuote = false;
                    IsCreatePo = false;
                    IsSkipPo = true;
                    break;
                case CheckPriceCostType.CreatePo:
                    IsAvailableOrder = false;
                    IsRateQuote = false;
                    IsCreatePo = true;
                    IsSkipPo = false;
                    break;
                case CheckPriceCostType.RateQuote:
                    IsAvailableOrder = false;
                    IsCreatePo = false;
                    IsRateQuote = true;
                    IsSkipPo = false;
                    break;
                case CheckPriceCostType.AvailableQuote:
                    IsRateQuote = false;
                    IsCreatePo = false;
                    IsAvailableOrder = true;
                    IsSkipPo = false;
                    break;
            }

            SelectedEmailTemplate = model.EmailTemplate;
            Subject = model.Subject;
            EmailText = model.EmailText;
            ComparePriceActionType = model.ComparePriceActionType;
            CustomerPriceShowType = model.CustomerPriceShowType;

            // Passes false for both arguments: requested items are not overwritten from
            // CreateQuoteRequestModel, and the business object refs are forced only if the server
            // already has non-draft vendor quote info.
            await InitializeViewModel(false, false);

            IsInitialized = true;

            // Cost and quote-info notifications are raised again after IsInitialized becomes true,
            // so the bindings read values computed once loading has finished.
            foreach (var vendor in Vendors)
            {
                if (vendor.VendorItems != null)
                {
                    foreach (var vendorItem in vendor.VendorItems)
                    {
                        vendorItem.RaisePropertyChanged(nameof(vendorItem.ListCost));
                        vendorItem.RaisePropertyChanged(nameof(vendorItem.DisplayListCost));
                        vendorItem.RaisePropertyChanged(nameof(vendorItem.QuoteRequestInfoModel));
                    }
                }
            }

            RaisePropertiesChanged();

            Wait(false);
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it and any exception surfaces on the
        /// synchronization context. Initialize completes before the quote request id is applied.
        /// </summary>
        public async void OnCreateQuoteRequest(CreateQuoteRequestModel navigationParameters)
        {
            await Initialize();

            OnInitQuoteRequest(navigationParameters.QuoteRequestId);
        }

        /// <summary>
        /// Hides the select-all toggles on every vendor and every vendor item; it does nothing when
        /// vendors have not been built yet.
        /// </summary>
        public void HideIcons()
        {
            if (Vendors == null)
            {
                return;
            }

            foreach (var vendor in Vendors)
            {
                foreach (var item in vendor.VendorItems)
                {
                    item.IsAllSelectedVisible = false;
                }

                vendor.IsAllSelectedVisible = false;
            }
        }

        /// <summary>
        /// Sets Id and loads without overwriting requested items or forcing the refs. It is async
        /// void, so OnCreateQuoteRequest does not wait for it to finish.
        /// </summary>
        public async void OnInitQuoteRequest(long? id)
        {
            IsInitialized = false;
            IsPricesTabChecked = true;

            Id = id;

            await InitializeViewModel(false, false);
            IsInitialized = true;
        }

        /// <summary>
        /// Sums ListCost × Qty over every selected vendor of every requested item, treating a
        /// missing cost or qty as zero. Example: an item with Qty 10 and two selected vendors
        /// costing 2.5 and 3 adds 25 + 30 = 55.
        /// </summary>
        public override void CalculateTotal()
        {
            var total = 0M;

            foreach (var requestedItemViewModel in RequestedItems)
            {
                if (requestedItemViewModel.SelectedVendors.Any())
                {
                    foreach (var approveVendorQuoteViewModel in requestedItemViewModel.SelectedVendors)
                    {
                        total += (approveVendorQuoteViewModel.GetAvailItemWithVendor(requestedItemViewModel.ItemId,
                            requestedItemViewModel.UnitOfMeasureId).Item?.ListCost ?? decimal.Zero) * (requestedItemViewModel.Qty ??
                                 decimal.Zero);
                    }
                }
            }

            Total = total;
            // Takes the latest confirmed delivery date among the selected vendors of the items
            // whose selected vendors all have one. An item with no selected vendor passes the All
            // check but adds no vendor, and if nothing qualifies MaxBy returns null and NoDate is
            // shown.
            var selectedVendor = RequestedItems
                .Where(c => c.SelectedVendors.All(v => v.Model.ConfirmedDeliveryDate?.Date.HasValue ?? false))
                .SelectMany(c => c.SelectedVendors)
                .MaxBy(c => c.Model.ConfirmedDeliveryDate?.Date);

            if (selectedVendor != null)
            {
                var model = selectedVendor.Model;
                ConfirmedDeliveryDateAndTime = DateFromToHelper.GetShortDateAndTime(model.ConfirmedDeliveryDate) ?? Dictionary.NoDate;
            }
            else
            {
                ConfirmedDeliveryDateAndTime = Dictionary.NoDate;
            }
        }

        /// <summary>
        /// Manual mode simply mirrors the totals already computed by CalculateTotal. The automatic
        /// modes compute a preview total for the chosen mode without changing any selection.
        /// </summary>
        public override void GetTotalForSelectModel()
        {
            if (ApproveQuoteModeType == ApproveQuoteModeType.Manual)
            {
                SelectedModeDeliveryDateAndTime = ConfirmedDeliveryDateAndTime;
                SelectedModeTotal = Total;
            }
            else
            {
                var total = 0M;
                var vendors = new List<ApproveVendorQuoteViewModel>();
                foreach (var requestedItemViewModel in RequestedItems)
                {
                    var vendorViewModels = requestedItemViewModel.Vendors.Where(c => c.IsVisible).ToArray();
                    var itemId = requestedItemViewModel.ItemId;
                    var unitOfMeasureId = requestedItemViewModel.UnitOfMeasureId;
                    if (vendorViewModels.Any())
                    {
                        switch (ApproveQuoteModeType)
                        {
                            // For each item, picks the visible vendor whose matching item has the
                            // lowest ListCost and adds that cost × Qty; the vendor is also kept
                            // for the delivery-date preview below.
                            case ApproveQuoteModeType.BestPrice:
                                {
                                    var itemVendor = vendorViewModels
                                        .Select(c => c.GetAvailItemWithVendor(itemId, unitOfMeasureId))
                                        .Where(c => c.Item != null)
                                        .ToArray();

                                    if (itemVendor.Any())
                                    {
                                        var item = itemVendor.MinBy(c => c.Item.ListCost)!;

                                        total += (item.Item.ListCost ?? 0) * (requestedItemViewModel.Qty ?? 0);
                                        vendors.Add(item.Vendor);
                                    }

                                    break;
                                }

                            // Picks the vendor with the earliest ConfirmedDateAndTime among those
                            // that carry the item, and prices the item at that vendor's cost
                            // whether or not it is the cheapest.
                            case ApproveQuoteModeType.BestDeliveryDate:
                                {
                                    var item = vendorViewModels
                                        .Select(c => c.GetAvailItemWithVendor(itemId, unitOfMeasureId)).Where(c => c.Item != null).MinBy(c => c.Vendor.ConfirmedDateAndTime);

                                    if (item is not null)
                                    {
                                        total += (item.Item?.ListCost ?? decimal.Zero) * (requestedItemViewModel.Qty ?? 0);
                                        vendors.Add(item.Vendor);
                                    }

                                    break;
                                }

                            // Takes the lowest VendorTotalAmount among visible vendors whose items
                            // are all available, or zero when none qualify; this case adds no
                            // vendor to the list used for the delivery date.
                            case ApproveQuoteModeType.BestMyTotal:
                                {
                                    var availViewModels = vendorViewModels.Where(x => x.VendorItems.All(c => c.IsItemAvail)).ToArray();

                                    total = availViewModels.Any() ? availViewModels.MinBy(x => x.VendorTotalAmount)?.VendorTotalAmount ?? decimal.Zero : decimal.Zero;
                                    break;
                                }

                            // Same as the vendor-total case, but compares CustomerTotalAmount.
                            case ApproveQuoteModeType.BestCustomerTotal:
                                {
                                    var availViewModels = vendorViewModels.Where(x => x.VendorItems.All(c => c.IsItemAvail)).ToArray();

                                    total = availViewModels.Any() ? availViewModels.MinBy(x => x.CustomerTotalAmount)?.CustomerTotalAmount ?? 0 : 0;

                                    break;
                                }
                        }
                    }
                }

                // Unlike CalculateTotal, the preview shows the earliest confirmed date among the
                // vendors collected above, and NoDate when none of them has one.
                var selectedVendor = vendors.Where(c => c.Model.ConfirmedDeliveryDate?.Date.HasValue ?? false).MinBy(c => c.Model.ConfirmedDeliveryDate?.Date);

                if (selectedVendor != null)
                {
                    var model = selectedVendor.Model;
                    SelectedModeDeliveryDateAndTime = DateFromToHelper.GetShortDateAndTime(model.ConfirmedDeliveryDate) ?? Dictionary.NoDate;
                }
                else
                {
                    SelectedModeDeliveryDateAndTime = Dictionary.NoDate;
                }

                SelectedModeTotal = total;
            }
        }

        /// <summary>
        /// Recomputes both best-total markers on every vendor in New mode.
        /// </summary>
        protected override void CheckBestTotals()
        {
            foreach (var vendor in Vendors)
            {
                vendor.CheckIsBestVendorTotal(ComparePricingMode.New);
                vendor.CheckIsBestCustomerTotal();
            }
        }

        /// <summary>
        /// First fills each requested item's SelectedVendors for the current mode; Manual clears
        /// them all. It then mirrors those selections onto the vendor items' IsSelected flags, and
        /// notifications stay suppressed during the bulk update.
        /// </summary>
        protected override void ApplyMode()
        {
            if (ApproveQuoteModeType == ApproveQuoteModeType.Manual)
            {
                foreach (var requestedItem in RequestedItems)
                {
                    requestedItem.SelectedVendors.Clear();
                }
            }
            else if (ApproveQuoteModeType == ApproveQuoteModeType.BestPrice)
            {
                FillSelectedVendorsByBestPrice(ComparePricingMode.New);
            }
            else if (ApproveQuoteModeType == ApproveQuoteModeType.BestDeliveryDate)
            {
                FillSelectedVendorsByBestDeliveryDate();
            }
            else if (ApproveQuoteModeType == ApproveQuoteModeType.BestMyTotal)
            {
                FillSelectedVendorByBestTotal(ComparePricingMode.New);
            }
            else if (ApproveQuoteModeType == ApproveQuoteModeType.BestCustomerTotal)
            {
                FillSelectedVendorByCustomerBestTotal(ComparePricingMode.New);
            }

            ChangeSuppressProperty(true);
            foreach (var vendorViewModel in Vendors)
            {
                foreach (var item in vendorViewModel.VendorItems)
                {
                    item.Model.IsSelected = false;
                }
            }

            // Vendor items are matched to requested items by position, so VendorItems[i] is
            // assumed to belong to RequestedItems[i]; the bound check skips vendors whose item
            // list is shorter than that.
            for (int i = 0; i < RequestedItems.Count; i++)
            {
                var requestItem = RequestedItems[i];
                var currentVendors = Vendors.Where(x => requestItem.SelectedVendors.Contains(x)).ToArray();
                if (currentVendors.Any())
                {
                    foreach (var vendor in currentVendors)
                    {
                        if (i < vendor.VendorItems.Count)
                        {
                            vendor.VendorItems[i].Model.IsSelected = true;
                        }
                    }
                }
            }

            // Notifications are turned back on before the dependent properties are raised, because
            // raising them while suppressed would not reach the view.
            ChangeSuppressProperty(false);
            foreach (var vendor in Vendors)
            {
                foreach (var vendorItem in vendor.VendorItems)
                {
                    vendorItem.RaiseIsSelectedDependentProperties(true);
                }
            }
            SortVendors();

            RaisePropertiesChanged();
        }

        /// <summary>
        /// Automatic modes can be applied only when at least one visible vendor has at least one
        /// available item; a null vendor list counts as false.
        /// </summary>
        protected override bool CanApplyMode()
            => Vendors?.Any(x => x.IsVisible && (x.VendorItems?.Any(c => c.IsItemAvail) ?? false)) ?? false;

        protected override ApproveVendorQuoteViewModel InitVendorQuoteViewModel(ApproveVendorQuoteModel approveVendorQuoteModel, IList<ApproveTenderOrderItemModel> requestedItems, IList<LinkedVendorItemModel> linkedItems)
        {
            // Each vendor view model is resolved from the container. Its parent is set before Map
            // and FillItems so that any code those calls run can reach this screen.
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ApproveVendorQuoteViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Map(approveVendorQuoteModel);
            viewModel.FillItems(requestedItems, linkedItems, ComparePricingMode.New);

            // Initialize is started but not awaited, so the returned view model may still be
            // initializing.
            _ = viewModel.Initialize();

            return viewModel;
        }

        protected override void SetModel(ApproveQuoteModel model)
        {
            base.SetModel(model);

            ShipTo = model.ShipTo;
            TruckType = model.TruckType;

            var shipmentDateAndTimeMessage = new ShipmentDateAndTimeMessage();
            // The stored delivery-date message is deserialized only to get the prefix and suffix
            // that surround the requested-date label.
            shipmentDateAndTimeMessage.Deserialize(model.RequestedDeliveryDateMessage);

            RequestedDateDisplay = DateFromToHelper.ToUiLabelFormat(model.RequestedDate, model.RequestedDateTimeFrom, model.RequestedDateTimeTo, true,
                model.RequestedDeliveryDateTimeFrameType, shipmentDateAndTimeMessage.Prefix, shipmentDateAndTimeMessage.Sufix);
        }

        /// <summary>
        /// Runs the base initialization first, then reads the company settings for available-order
        /// support and item name display. The full load runs only when an Id is already known, and
        /// it forces both the requested-item update and the ref refresh.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var baseResult = await base.InitializeInternal();
            IsPricesTabChecked = true;
            var companySettings = await SettingsProvider.Get();
            SupportAvailableOrder = companySettings.SupportAvailableOrder;
            ItemNameDisplayMode = companySettings.CustomerItemNameDisplayMode;

            if (Id.HasValue)
            {
                await InitializeViewModel(true, true);
            }

            return baseResult;
        }

        /// <summary>
        /// Child panels are destroyed and ParentOrder is released before the base teardown runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            SelectVendorsViewModel?.Destroy();
            ManageVendorsViewModel?.Destroy();

            ParentOrder = null;

            base.DestroyInternal();
        }

        /// <summary>
        /// The compare-price action is cleared before the base reset so that the reset state never
        /// carries over a PreReject or Unquoted choice.
        /// </summary>
        protected override void Reset()
        {
            ComparePriceActionType = ComparePriceActionType.None;
            base.Reset();
        }

        /// <summary>
        /// Builds one save item per requested item. When result is null, as when no approval dialog
        /// was shown, the related vendor quote status falls back to NotQuoted and no reason is
        /// sent.
        /// </summary>
        protected override ApproveTenderOrderModel GetSaveModel(ApproveTenderOrderResultType approveQuoteRequestResult, QuoteApprovementModel result)
        {
            var model = new ApproveTenderOrderModel
            {
                ApproveQuoteRequestResult = approveQuoteRequestResult,
                TenderOrderId = Id,
                RelatedVendorQuotesStatus = result?.Status ?? VendorQuoteStatus.NotQuoted,
                ChangingStatusReason = result?.Reason
            };

            foreach (var approveQuoteRequestItemViewModel in RequestedItems)
            {
                // The cost and selection state come from the first vendor item, across the
                // selected vendors, that is either selected or carries quote info in any state and
                // belongs to the same sale order item.
                var vendorItem = approveQuoteRequestItemViewModel
                    .SelectedVendors
                    .SelectMany(c => c.VendorItems)
                    .FirstOrDefault(vendorItem => (vendorItem.IsSelected
                                                    || vendorItem.HasQuoteRequestInfoModelItemsInAnyState)
                                                    && vendorItem.SaleOrderItemId == approveQuoteRequestItemViewModel.SaleOrderItemId);

                var itemModel = new ApproveTenderOrderItemSaveModel
                {
                    Id = approveQuoteRequestItemViewModel.Id,
                    VendorIds = approveQuoteRequestItemViewModel.SelectedVendors.Select(c => c.VendorId).ToArray(),
                    VendorQuoteId = approveQuoteRequestItemViewModel.VendorQuoteItem?.QuoteRequestInfoModel?.VendorQuoteInfos?.FirstOrDefault()?.Id,
                    SaleOrderItemId = approveQuoteRequestItemViewModel.SaleOrderItemId,
                    ItemListCost = vendorItem?.ListCost,
                    IsSelected = vendorItem?.IsSelected ?? false,
                    VendorQuoteItemId = approveQuoteRequestItemViewModel.VendorQuoteItem?.Id,
                    Emails = approveQuoteRequestItemViewModel.SelectedVendors.SelectMany(v => v.SelectedVendorContacts).ToList(),
                };

                model.AddItem(itemModel);
            }

            return model;
        }

        /// <summary>
        /// Approval is blocked while any vendor item still has its cost in edit mode or fails
        /// validation. After that, at least one requested item must have selected vendors whose
        /// items all have a cost or have cost validation turned off.
        /// </summary>
        protected override bool CanApprove(BaseChildControl window)
        {
            var existInvalid = Vendors?.Any(x => x.VendorItems?.Any(c => c.ListCostEditing == true || c.Validate() != ValidationResult.Successful) == true);
            if (existInvalid == true)
            {
                return false;
            }

            var existNotChosenPriceItem = RequestedItems?.Any(c => c.SelectedVendors != null && c.SelectedVendors.Any()
                                                                       && c.SelectedVendors.All(selectedVendor => selectedVendor.VendorItems.All(x => x.DisableListCostValidation || x.ListCost.HasValue)));
            return existNotChosenPriceItem == true;
        }

        /// <summary>
        /// Async void override: the caller does not wait for it. OnApproveQuoteRequest runs only
        /// after the server approval call has returned.
        /// </summary>
        protected override async void Approve(BaseChildControl window)
        {
            await ApproveQuoteFromSaleOrder(window);
            OnApproveQuoteRequest(true);
        }

        /// <summary>
        /// When other quotes exist, the approval dialog is shown first, with its options passed
        /// through ViewParams, and the save goes ahead only if the dialog returns true. Without
        /// other quotes it saves at once with no approval result.
        /// </summary>
        protected override async Task ApproveQuoteFromSaleOrder(BaseChildControl window)
        {
            var hasOtherQuote = HasOtherQuotes();
            DialogResult dialogResult = null;
            if (hasOtherQuote)
            {
                ViewParams["InputParameter"] = new QuoteApprovementNavigationModel
                {
                    CanShowOtherQuotesStatus = true,
                    CanShowApproveQuoteResultType = false
                };

                dialogResult = QuotingNavigationExplorer.ShowQuoteApprovementDialogWindow();
            }

            if (!hasOtherQuote || dialogResult.Result is true)
            {
                var result = dialogResult?.GetOutputResult<QuoteApprovementModel>();
                var model = GetSaveModel(ApproveTenderOrderResultType.ApproveAndCreateQuote, result);
                await _quotingService.ApproveQuoteRequest(model);
            }
        }

        /// <summary>
        /// Runs in a fixed order: update the requested items, hand the vendors to the two panels,
        /// load the server quote info, settle the order-type flags, then sort and refresh the refs.
        /// The final step is scheduled on the current synchronization context, which
        /// TaskScheduler.FromCurrentSynchronizationContext requires to exist, so this must run on
        /// the UI thread.
        /// </summary>
        private async Task InitializeViewModel(bool canUpdateRequestedItem, bool force)
        {
            UpdateRequestedItems(canUpdateRequestedItem);

            SelectVendorsViewModel.Vendors = Vendors;
            ManageVendorsViewModel.Vendors = new ObservableRangeCollection<ApproveVendorQuoteViewModel>(Vendors.Where(x => x.IsVisible));

            RaisePropertyChanged(() => ContainsItemsWithoutVendor);
            RaisePropertyChanged(nameof(CanCreateRate));

            await LoadQuoteRequestInfo();

            // Once any vendor item has non-draft vendor quote info on the server, the screen
            // cannot stay in available-order or rate-quote mode. It switches to create-PO mode, or
            // to rate-quote mode for rate-quote sale orders, and forces the ref refresh.
            if (Vendors.Any(c => c.VendorItems.Any(vendorItem => vendorItem.HasQuoteRequestVendorQuoteInfosAtNonDraft)))
            {
                IsAvailableOrder = false;
                IsRateQuote = false;
                if (!IsCreatePo)
                {
                    if (SaleOrderType != Shared.Common.Enums.SaleOrder.SaleOrderType.OrderRateQuote)
                    {
                        IsCreatePo = true;
                    }
                    else
                    {
                        IsRateQuote = true;
                    }

                    force = true;
                }
            }

            SetSendButtonName();
            SortVendors();
            // The ref update runs after a 50 ms delay, on the captured UI context.
            await Task.Delay(50).ContinueWith(async x => { await UpdateBusinessObjectTypeRefs(force); }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Always refreshes each item's visible vendor view. When allowed, it also copies quantity,
        /// unit of measure, customer rate and the header and lock flags from
        /// CreateQuoteRequestModel, matched by sale order item id; when that model is null, nothing
        /// is copied.
        /// </summary>
        private void UpdateRequestedItems(bool canUpdateRequestedItem)
        {
            foreach (var approveQuoteRequestItemViewModel in RequestedItems)
            {
                approveQuoteRequestItemViewModel.VisibleQuoteRequestItemVendors.Refresh();

                if (canUpdateRequestedItem)
                {
                    var requestedItem = CreateQuoteRequestModel?.QuoteRequestItemVendorsSave.FirstOrDefault(c =>
                        c.SaleOrderItemId == approveQuoteRequestItemViewModel.SaleOrderItemId);

                    if (requestedItem != null)
                    {
                        approveQuoteRequestItemViewModel.Model.CustomerRate = requestedItem.CustomerRate;
                        approveQuoteRequestItemViewModel.Qty = requestedItem.Qty;
                        approveQuoteRequestItemViewModel.UnitOfMeasureId = requestedItem.UnitOfMeasureId;
                        approveQuoteRequestItemViewModel.UnitOfMeasureAbbreviation = requestedItem.UnitOfMeasureAbbreviation;
                        approveQuoteRequestItemViewModel.RaisePropertyChanged(nameof(approveQuoteRequestItemViewModel.CustomerRate));
                        approveQuoteRequestItemViewModel.IsParentLockedItem = requestedItem.IsParentLockedItem;
                        approveQuoteRequestItemViewModel.IsHeader = requestedItem.IsHeader;
                    }
                }
            }

            HasUom = RequestedItems.Any(x => x.UnitOfMeasureId.HasValue);
            RaisePropertyChanged(() => HasUom);
        }

        /// <summary>
        /// Does nothing without a sale order or when the server returns no info. Otherwise it
        /// rebuilds each vendor item's quote info from server entries for the same sale order item
        /// and vendor, keeps suitable local entries, and derives availability from the result.
        /// </summary>
        private async Task LoadQuoteRequestInfo()
        {
            if (SaleOrderId == null)
            {
                return;
            }

            var model = await _quotingService.GetCommonQuoteRequestInfo(SaleOrderId.Value);

            if (model is null)
            {
                return;
            }

            foreach (var item in Vendors)
            {
                foreach (var vendorItem in item.VendorItems)
                {
                    var purchaseOrderInfos = model.PurchaseOrderInfos.Where(
                            c => c.SaleOrderItemId == vendorItem.SaleOrderItemId
                                 && c.VendorId == vendorItem.ParentViewModel.VendorId)
                        .ToList();

                    var vendorQuoteInfoDtos = model.VendorQuoteInfos.Where(
                            c => c.SaleOrderItemId == vendorItem.SaleOrderItemId
                                 && c.VendorId == vendorItem.ParentViewModel.VendorId)
                        .ToList();

                    // Entries with Id -1 in the existing model are carried over under the
                    // condition below. When the server returned no entries for this pair, All
                    // holds for the empty list and every -1 entry is kept.
                    if (vendorItem.QuoteRequestInfoModel != null)
                    {
                        var nullPurchaseOrderInfoDtos = vendorItem.QuoteRequestInfoModel.PurchaseOrderInfos.Where(
                                c => c.Id == -1
                                     && purchaseOrderInfos.All(purchaseOrderInfo =>
                                         purchaseOrderInfo.VendorId != item.VendorId
                                         && c.SaleOrderItemId != vendorItem.SaleOrderItemId))
                            .ToList();
                        purchaseOrderInfos.AddRange(nullPurchaseOrderInfoDtos);
                        var modelVendorQuoteInfoDtos = vendorItem.QuoteRequestInfoModel.VendorQuoteInfos.Where(
                                c => c.Id == -1
                                     && vendorQuoteInfoDtos.All(
                                         vendorQuoteInfoDto => vendorQuoteInfoDto.VendorId != item.VendorId
                                                               && c.SaleOrderItemId != vendorItem.SaleOrderItemId))
                            .ToList();
                        vendorQuoteInfoDtos.AddRange(modelVendorQuoteInfoDtos);
                    }

                    // The lists are deep-cloned so that the vendor item does not share entry
                    // objects with the server response or with the previous model.
                    vendorItem.QuoteRequestInfoModel = new CommonQuoteRequestInfoModel
                    {
                        PurchaseOrderInfos = purchaseOrderInfos.DeepClone(),
                        VendorQuoteInfos = vendorQuoteInfoDtos.DeepClone()
                    };

                    // Any purchase-order or vendor-quote info marks the item as available, and a
                    // missing cost becomes 0 so it can pass cost validation.
                    if (purchaseOrderInfos.Any() || vendorQuoteInfoDtos.Any())
                    {
                        if (vendorItem.ListCost == null)
                        {
                            vendorItem.ListCost = 0M;
                        }

                        vendorItem.IsItemAvail = true;
                        vendorItem.RaisePropertyChanged(nameof(vendorItem.DisableListCostValidation));
                    }
                    else if (model.VendorQuoteInfos.Where(c =>
                                 c.ItemId == vendorItem.ItemId &&
                                 c.VendorId == vendorItem.ParentViewModel.VendorId
                                 && c.UnitOfMeasureId == vendorItem.UnitOfMeasureId).ToList().Count > 0)
                    {
                        vendorItem.IsItemAvail = true;
                        vendorItem.RaisePropertyChanged(nameof(vendorItem.DisableListCostValidation));
                    }

                    // Header rows are always treated as available, so they never block the
                    // all-available checks used by the best-total modes.
                    if (!vendorItem.IsItemAvail && vendorItem.GetRequestedItem()?.IsHeader == true)
                    {
                        vendorItem.IsItemAvail = true;
                    }
                }
            }

            // Each vendor re-raises its aggregate flags once all of its items have been updated.
            foreach (var vendorViewModel in Vendors)
            {
                vendorViewModel.RaiseIsAll();
            }
        }

        /// <summary>
        /// Vendors qualify only when visible and every one of their items is available with a
        /// positive cost. The one with the lowest VendorTotalAmount becomes the only selected
        /// vendor of every requested item; when none qualify, the existing selections stay.
        /// </summary>
        private void FillSelectedVendorByBestTotal(ComparePricingMode mode)
        {
            var allAvailVendor =
                Vendors.Where(x => x.IsVisible && x.VendorItems.All(c => c.IsItemAvail && c is {ListCost: not null, ListCost: > 0})).ToArray();

            if (allAvailVendor.Any())
            {
                var bestTotalVendor = allAvailVendor.MinBy(x => x.VendorTotalAmount);

                foreach (var item in RequestedItems)
                {
                    item.SelectedVendors.Clear();
                    item.SelectedVendors.Add(bestTotalVendor);
                }
            }

            // Highlighting is separate from selection: for each item without a purchase order,
            // every visible vendor is told the lowest-Amount item's Cost so it can mark its
            // best-priced line. This happens only in Set and New modes.
            foreach (var item in RequestedItems)
            {
                if (!item.HasPurchaseOrder)
                {
                    var vendor = item.Vendors.Where(c => c.IsVisible).ToArray();

                    if (vendor.Any())
                    {
                        var itemId = item.ItemId;
                        var unitOfMeasureId = item.UnitOfMeasureId;
                        var itemVendor = vendor
                            .Select(c => c.GetAvailItemWithVendor(itemId, unitOfMeasureId))
                            .Where(c => c.Item != null)
                            .ToList();

                        if (itemVendor.Any())
                        {
                            var min = itemVendor.MinBy(c => c.Item.Amount);
                            switch (mode)
                            {
                                case ComparePricingMode.Set:
                                case ComparePricingMode.New:
                                    {
                                        foreach (var v in vendor)
                                        {
                                            v.HighlightBestPriceVendorItems(itemId, unitOfMeasureId,
                                                min.Item.Cost, mode);
                                            v.CheckIsBestVendorTotal(mode);
                                        }

                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as FillSelectedVendorByBestTotal, but the single vendor is chosen by
        /// CustomerTotalAmount and the per-item highlight uses the lowest CustomerAmount.
        /// </summary>
        private void FillSelectedVendorByCustomerBestTotal(ComparePricingMode mode)
        {
            var allAvailVendor =
                Vendors.Where(x => x.IsVisible && x.VendorItems.All(c => c.IsItemAvail && c is { ListCost: not null, ListCost: > 0 })).ToArray();

            if (allAvailVendor.Any())
            {
                var bestTotalVendor = allAvailVendor.MinBy(x => x.CustomerTotalAmount);

                foreach (var item in RequestedItems)
                {
                    item.SelectedVendors.Clear();
                    item.SelectedVendors.Add(bestTotalVendor);
                }
            }

            foreach (var item in RequestedItems)
            {
                if (!item.HasPurchaseOrder)
                {
                    var vendor = item.Vendors.Where(c => c.IsVisible).ToArray();

                    if (vendor.Any())
                    {
                        var itemId = item.ItemId;
                        var unitOfMeasureId = item.UnitOfMeasureId;
                        var itemVendor = vendor
                            .Select(c => c.GetAvailItemWithVendor(itemId, unitOfMeasureId))
                            .Where(c => c.Item != null)
                            .ToList();

                        if (itemVendor.Any())
                        {
                            var min = itemVendor.MinBy(x => x.Item.CustomerAmount);
                            switch (mode)
                            {
                                case ComparePricingMode.Set:
                                case ComparePricingMode.New:
                                    {
                                        foreach (var v in vendor)
                                        {
                                            // The highlight threshold is that item's ListCost, or
                                            // 0 when it has none.
                                            v.HighlightBestPriceVendorItems(itemId, unitOfMeasureId, min.Item?.ListCost ?? default,
                                                mode);
                                            v.CheckIsBestCustomerTotal();
                                        }

                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }

        private void ShowManageVendors()
        {
            SelectedTab = CustomerPricingTabs.ManageVendors;
        }

        private void ShowSelectVendors()
        {
            SelectedTab = CustomerPricingTabs.SelectVendors;
        }

        /// <summary>
        /// Applies the chosen action to every vendor at once: PreReject or Unquoted sets the
        /// matching flag, while None and Accepted change nothing. Each vendor then raises a change
        /// with a null name, which by INotifyPropertyChanged convention means all of its
        /// properties.
        /// </summary>
        private void ApplyComparePriceActionType()
        {
            ChangeSuppressProperty(true);

            foreach (var vendor in Vendors)
            {
                switch (ComparePriceActionType)
                {
                    case ComparePriceActionType.PreReject:
                        vendor.PreReject = true;
                        break;

                    case ComparePriceActionType.Unquoted:
                        vendor.Unquoted = true;
                        break;

                    case ComparePriceActionType.None:
                    case ComparePriceActionType.Accepted:
                    default:
                        break;
                }

                vendor.RaisePropertyChanged(null);
            }

            ChangeSuppressProperty(false);
        }

        private bool CanApplyComparePriceActionType()
            => ComparePriceActionType != ComparePriceActionType.None;

        /// <summary>
        /// When the user is not on the vendor tab and the rate/available or create-PO checks fail,
        /// the vendor tab is opened and nothing is sent. The backing field is set directly, so the
        /// setter's validation and sorting side effects do not run.
        /// </summary>
        private async Task SendOrder()
        {
            var canSaveRateAvailable = CanSaveRateAvailable();
            var canCreatePo = CanCreatePo(true);

            if (!IsVendorTabChecked)
            {
                if (!canSaveRateAvailable || !canCreatePo)
                {
                    _isVendorTabChecked = true;
                    RaisePropertyChanged(nameof(IsVendorTabChecked));
                    return;
                }
            }

            var salesSettings = await SettingsProvider.Get();

            // The customer-rate recalculation is started but not awaited (hence the suppressed
            // warning 4014), so GetModel may read the rates before it finishes.
            if (salesSettings.AutoUpdateCustomerRateOnComparison && CanCustomerRateExecute())
            {
#pragma warning disable 4014
                CalculateCustomerRateInternal(new ApplyCustomerPriceModel {PriceType = UseCustomerPriceType.Default});
#pragma warning restore 4014
            }

            var checkModel = GetModel();

            OnSaved(checkModel);
        }

        /// <summary>
        /// Same steps as SendOrder, with the two checks combined into one condition.
        /// </summary>
        private async Task SaveOrder()
        {
            var rateAvailableValid = CanSaveRateAvailable();
            var purchaseOrderValid = CanCreatePo(true);

            if (!IsVendorTabChecked && (!rateAvailableValid || !purchaseOrderValid))
            {
                _isVendorTabChecked = true;
                RaisePropertyChanged(nameof(IsVendorTabChecked));
                return;
            }

            var settings = await SettingsProvider.Get();

            if (settings.AutoUpdateCustomerRateOnComparison && CanCustomerRateExecute())
            {
#pragma warning disable 4014
                CalculateCustomerRateInternal(new ApplyCustomerPriceModel { PriceType = UseCustomerPriceType.Default });
#pragma warning restore 4014
            }

            OnSaved(GetModel());
        }

        /// <summary>
        /// Only available-order and rate-quote modes need this check. At least one selected vendor
        /// must have a selected item; a pre-rejected vendor needs a reject reason; and, when email
        /// sending is not skipped, each selected vendor needs a template and at least one contact.
        /// </summary>
        private bool CanSaveRateAvailable()
        {
            if (!IsRateQuote && !IsAvailableOrder)
            {
                return true;
            }

            var selectedVendors = Vendors.ToList().Where(c => c.IsSelected
                                                              && c.VendorItems.Any(f => f.IsSelected)).ToList();

            if (selectedVendors.Count == 0)
            {
                return false;
            }

            var canExecute = true;

            foreach (var vendor in selectedVendors)
            {
                if (vendor.PreReject && vendor.SelectedQuoteRejectReason == null)
                {
                    canExecute = false;
                    break;
                }

                if (SkipEmailSending == false)
                {
                    if (vendor.SelectedEmailTemplate == null || !vendor.SelectedVendorContacts.Any())
                    {
                        canExecute = false;
                        break;
                    }
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Captures quantities and rates per requested item, then writes each vendor view model's
        /// contacts, CC list and items back into its model before the vendor models are collected
        /// for the result.
        /// </summary>
        private CheckPriceCostModel GetModel()
        {
            var tenderOrderQtyModel = RequestedItems.Select(requestedItem => new TenderOrderQtyModel
                {
                    Qty = requestedItem.Qty,
                    CustomerRate = requestedItem.CustomerRate,
                    SaleOrderItemId = requestedItem.SaleOrderItemId,
                    HasVendor = requestedItem.SelectedVendors.Any(),
                    PriceLevel = requestedItem.PriceLevelType
                })
                .ToList();

            var requestedItems = RequestedItems.Select(c => c.Model).ToList();
            foreach (var approveVendorQuoteViewModel in Vendors)
            {
                approveVendorQuoteViewModel.Model.SelectedVendorEmails = approveVendorQuoteViewModel.SelectedVendorContacts.ToList();
                // CC is split on semicolons and commas with empty entries dropped, but items are
                // not trimmed: "a; b,,c" becomes "a", " b" and "c". A null CC becomes an empty
                // list.
                approveVendorQuoteViewModel.Model.CC = approveVendorQuoteViewModel.CC?
                    .Split(new[] { ";", "," }, StringSplitOptions.RemoveEmptyEntries)
                    .ToList() ?? new List<string>();
                approveVendorQuoteViewModel.Model.Items = approveVendorQuoteViewModel.VendorItems.Select(c => c.Model).ToList();
            }

            var vendors = Vendors.Select(c => c.Model).ToList();
            vendors.ForEach(f => f.UseSaveModelSelection = true);

            // Create PO takes precedence; available-order and rate-quote modes both map to
            // ApproveAndCreateQuote, and anything else stays a plain ApproveQuote.
            var result = ApproveTenderOrderResultType.ApproveQuote;

            if (IsCreatePo)
            {
                result = ApproveTenderOrderResultType.ApproveAndCreatePo;
            }
            else if (IsAvailableOrder || IsRateQuote)
            {
                result = ApproveTenderOrderResultType.ApproveAndCreateQuote;
            }

            var saveModel = GetSaveModel(result, null);

            // The quote request id is dereferenced without a check, so sending or saving requires a
            // loaded quote request; one of requested items or a pre-quote may have no sale order.
            var checkModel = new CheckPriceCostModel(SaleOrderId.GetValueOrDefault(), Id!.Value, GetCheckPriceCostType(), tenderOrderQtyModel,
                requestedItems, vendors, Subject, EmailText, SelectedEmailTemplate, ComparePriceActionType, CustomerPriceShowType, saveModel)
            {
                RequireCustomerAcknowledgment = RequireCustomerAcknowledgment,
                SendToVendorWithCost = SendToVendorWithCost,
                SkipPOProcessing = SkipPOProcessing,
                SkipEmailSending = SkipEmailSending,
                ApprovedSendEmail = ApprovedSendEmail
            };
            return checkModel;
        }

        /// <summary>
        /// Sending needs at least one selected item on a visible vendor; when there are no visible
        /// vendors, All is true and sending is blocked. Create-PO mode defers to CanCreatePo, and
        /// otherwise sending is allowed off the vendor tab, or on it when rate/available validation
        /// passes.
        /// </summary>
        private bool CanSendOrder()
        {
            if (Vendors == null || RequestedItems == null || Vendors.Where(c => c.IsVisible).All(c => c.VendorItems.All(x => !x.IsSelected)))
            {
                return false;
            }

            if (IsCreatePo)
            {
                return CanCreatePo();
            }

            return !IsVendorTabChecked || ((IsAvailableOrder || IsRateQuote) && CanSaveRateAvailable());
        }

        /// <summary>
        /// Unlike CanSendOrder, saving is allowed when nothing is selected or when the user is off
        /// the vendor tab; the mode checks apply only on the vendor tab.
        /// </summary>
        private bool CanSaveOrder()
        {
            if (Vendors == null || RequestedItems == null)
            {
                return false;
            }

            var allVendorItemNotSelected = Vendors.Where(x => x.IsVisible && x.VendorItems != null).All(vendor => vendor.VendorItems.All(c => !c.IsSelected));

            if (allVendorItemNotSelected)
            {
                return true;
            }

            if (!IsVendorTabChecked)
            {
                return true;
            }

            if (IsCreatePo)
            {
                return CanCreatePo();
            }

            return ((IsAvailableOrder || IsRateQuote) && CanSaveRateAvailable());
        }

        /// <summary>
        /// A sale order waiting for acknowledgement blocks PO creation unless ignoreAcknowledgement
        /// is set: the save and send handlers pass true, while the command guards use the default
        /// false.
        /// </summary>
        private bool CanCreatePo(bool ignoreAcknowledgement = false)
        {
            if (SaleOrderStatus == Shared.Common.Enums.SaleOrder.SaleOrderStatus.AcknowledgementPending && !ignoreAcknowledgement)
            {
                return false;
            }

            if (IsCreatePo)
            {
                foreach (var item in RequestedItems)
                {
                    // Per requested item, at most one visible vendor line for the same sale order
                    // item and item may carry purchase-order info in draft or non-draft state. If
                    // exactly one does, its vendor needs an email template.
                    var vendorItemList = Vendors.Where(vendor => vendor.IsVisible).SelectMany(c => c.VendorItems).Where(vendorItem =>
                            item.SaleOrderItemId == vendorItem.SaleOrderItemId
                            && vendorItem.ItemId == item.ItemId)
                        .ToList();
                    if (vendorItemList.Count(vendorItem => vendorItem.HasQuoteRequestPurchaseOrderInfosAtNonDraft || vendorItem.HasQuoteRequestPurchaseOrderInfosAtDraft) > 1)
                    {
                        return false;
                    }

                    var hasDraftOrAvailInfos = vendorItemList.Where(vendorItem =>
                        vendorItem.HasQuoteRequestPurchaseOrderInfosAtNonDraft || vendorItem.HasQuoteRequestPurchaseOrderInfosAtDraft);
                    if (hasDraftOrAvailInfos.Count() > 1)
                    {
                        return false;
                    }

                    if (hasDraftOrAvailInfos.Count() == 1 && hasDraftOrAvailInfos.First().ParentViewModel.SelectedEmailTemplate == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the order-type flags back in a fixed precedence, CreatePo, then AvailableQuote,
        /// then RateQuote, so the result stays defined even if more than one flag were set.
        /// </summary>
        private CheckPriceCostType GetCheckPriceCostType()
        {
            if (IsCreatePo)
            {
                return CheckPriceCostType.CreatePo;
            }

            if (IsAvailableOrder)
            {
                return CheckPriceCostType.AvailableQuote;
            }

            if (IsRateQuote)
            {
                return CheckPriceCostType.RateQuote;
            }

            return CheckPriceCostType.RegularComparisonOrder;
        }

        /// <summary>
        /// Maps the chosen business object type onto the four order-type flags. Any other value,
        /// null included, means skip PO, and the prices tab is checked when the vendor tab was
        /// showing.
        /// </summary>
        private async Task<bool> SetOrderType(BusinessObjectType? obj)
        {
            if (obj == BusinessObjectType.SaleOrder)
            {
                IsRateQuote = false;
                IsAvailableOrder = false;
                IsCreatePo = true;
                IsSkipPo = false;
            }
            else if (obj == BusinessObjectType.QuoteRequest)
            {
                IsAvailableOrder = false;
                IsCreatePo = false;
                IsRateQuote = true;
                IsSkipPo = false;
            }
            else if (obj == BusinessObjectType.AvailableOrder)
            {
                IsCreatePo = false;
                IsRateQuote = false;
                IsAvailableOrder = true;
                IsSkipPo = false;
            }
            else
            {
                IsCreatePo = false;
                IsRateQuote = false;
                IsAvailableOrder = false;
                IsSkipPo = true;
                if (IsVendorTabChecked)
                {
                    IsPricesTabChecked = true;
                }
            }

            SetSendButtonName();

            // Every vendor item re-derives its quote-request info for the new mode before the
            // vendors re-raise their aggregate flags and the refs are refreshed with force.
            foreach (var vendorItemViewModel in Vendors.SelectMany(c => c.VendorItems).ToList())
            {
                vendorItemViewModel.ChangeQuoteRequestInfo();
            }

            foreach (var vendor in Vendors)
            {
                vendor.RaiseIsAll();
            }

            await UpdateBusinessObjectTypeRefs(true);
            SetVendors();
            return true;
        }

        /// <summary>
        /// Confirms sending email without opening Outlook and closes the dialog normally.
        /// </summary>
        private void SaveDialog(BaseChildControl window)
        {
            SkipEmailSending = false;
            ApprovedSendEmail = true;
            OpenOutlook = false;
            NavigationManager.CloseWindow(window, new CloseParameter());
        }

        /// <summary>
        /// Same as SaveDialog, but also asks for Outlook to be opened.
        /// </summary>
        private void SaveAndOpenOutlookDialog(BaseChildControl window)
        {
            SkipEmailSending = false;
            OpenOutlook = true;
            ApprovedSendEmail = true;
            NavigationManager.CloseWindow(window, new CloseParameter());
        }

        /// <summary>
        /// Marks email sending as skipped and not approved, then closes the dialog with IsCancel so
        /// the caller can tell a cancel from a save.
        /// </summary>
        private void CancelDialog(BaseChildControl window)
        {
            SkipEmailSending = true;
            OpenOutlook = false;
            ApprovedSendEmail = false;
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
        }
    }
}

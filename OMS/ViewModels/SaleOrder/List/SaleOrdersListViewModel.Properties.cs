/*
 * Holds the bindable state of the sale order list: its commands, the filter inputs, bucket and tab
 * selection, profit-and-loss totals and the hold detail of an order. Each command property hands
 * an expression naming itself and a handler to GetAsyncCommand or GetCommand, and some also pass a
 * can-execute check. Most filter properties store through SetProperty, while several read-only
 * ones expose fields that other parts of the class assign. Changing SelectedBucket refreshes the
 * columns and starts a search at once. IsEmptyFilter reads nearly every filter value, and
 * HoldDetail drives whether the override button shows and what it says.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Item;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.List.UpdateSaleOrderItemsStatus;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using SaleOrderStatus = OMS.Shared.Common.Enums.SaleOrder.SaleOrderStatus;
using DateRange = OMS.Shared.Common.DateRange.DateRange;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel : SelectableListViewModel<SaleOrderListItemModel,
        SaleOrderFilter, SaleOrderListItemViewModel>,
    IListViewModelWithStatuses
{
    /// <summary>
    /// Every command property passes a lambda naming itself plus the handler; where a third
    /// argument appears (HasSelectedItems, CanViewItems, CanBulkDeleteOrders, CanBulkAssignTag),
    /// that member is the can-execute check for the command.
    /// </summary>
    public SimpleAsyncDelegateCommand SaveSaleOrdersExcelReportWithItemsCommand
        => GetAsyncCommand(() => SaveSaleOrdersExcelReportWithItemsCommand, SaveSaleOrdersExcelReportWithItems);
    public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);
    public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

    /// <summary>
    /// Parameterized commands receive a SearchFilterModel from the view, so the warehouse and user
    /// name searches get their search input from the caller rather than from a property here.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
        GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

    public SimpleAsyncDelegateCommand MarkAsUnReadCommand => GetAsyncCommand(() => MarkAsUnReadCommand, MarkAsUnRead);
    public SimpleAsyncDelegateCommand MarkAsReadCommand => GetAsyncCommand(() => MarkAsReadCommand, MarkAsRead);

    public SimpleAsyncDelegateCommand BulkProcessCommand => GetAsyncCommand(() => BulkProcessCommand, BulkProcess);
    /// <summary>
    /// Closing in bulk is the only bulk command here gated on HasSelectedItems; BulkProcess,
    /// BulkReserveItems and the read-state commands pass no can-execute check.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkCloseOrdersCommand => GetAsyncCommand(() => BulkCloseOrdersCommand, BulkCloseOrders, HasSelectedItems);
    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);
    public DelegateCommand ApplyTagsCommand => GetCommand(() => ApplyTagsCommand, ApplyTags);
    public SimpleAsyncDelegateCommand SaveNotesDialogCommand => GetAsyncCommand(() => SaveNotesDialogCommand, SaveNotesDialog);
    public SimpleAsyncDelegateCommand BulkReserveItemsCommand => GetAsyncCommand(() => BulkReserveItemsCommand, BulkReserveItems);
    public SimpleAsyncDelegateCommand UnReserveCommand => GetAsyncCommand(() => UnReserveCommand, UnReserve, CanViewItems);
    public SimpleAsyncDelegateCommand BulkDeleteOrdersCommand => GetAsyncCommand(() => BulkDeleteOrdersCommand, BulkDeleteOrders, CanBulkDeleteOrders);
    public SimpleAsyncDelegateCommand ShowItemAvailabilityCommand => GetAsyncCommand(() => ShowItemAvailabilityCommand, ShowItemAvailability);
    public SimpleAsyncDelegateCommand ShipSaleOrdersByExcelCommand =>
       GetAsyncCommand(() => ShipSaleOrdersByExcelCommand, ShipSaleOrdersByExcel);
    public SimpleAsyncDelegateCommand BulkAssignTagCommand =>
    GetAsyncCommand(() => BulkAssignTagCommand, BulkAssignTag, CanBulkAssignTag);

    /// <summary>
    /// Takes the row's view model as the command parameter, so a tag can be applied to a single
    /// row.
    /// </summary>
    public AsyncDelegateCommand<SaleOrderListItemViewModel> AssignTagToRowCommand =>
    GetAsyncCommand(() => AssignTagToRowCommand, AssignTagToRow);
    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);
    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

    public ScheduleShipOrderDetailedPanelViewModel ScheduleOrderDetailedPanel { get; set; }

    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

    public SearchItemViewModel SearchItemViewModel { get; }

    /// <summary>
    /// Chooses which rule CanFilterByShipOrderStatus uses: bucket-based when true, tab-based when
    /// false.
    /// </summary>
    public bool ShowBuckets { get; set; }

    /// <summary>
    /// Computed on each read from SelectedBucket; it is true for both the Drafts and the Holding
    /// bucket.
    /// </summary>
    public bool IsDraft => SelectedBucket == SaleOrderBucket.Drafts || SelectedBucket == SaleOrderBucket.Holding;

    public SaleOrderBucket SelectedBucket
    {
        get => _selectedBucket;
        // The setter has no equality check, so assigning the current bucket again still notifies,
        // refreshes the columns and runs a new search.
        set
        {
            _selectedBucket = value;
            RaisePropertyChanged(() => SelectedBucket);
            // The column selector may be absent, in which case only the search runs; the refresh
            // comes before the search so columns match the new bucket.
            ColumnSelector?.Refresh();
            // The search task is started and not awaited, so the setter returns before results
            // arrive.
            Search().Forget();
        }
    }

    /// <summary>
    /// Deselects every ship order scheduling bucket filter item; it does nothing while the
    /// collection has not been created.
    /// </summary>
    private void ClearShipOrderSchedulingBucketSelection()
    {
        if (ShipOrderSchedulingBucketFilters == null)
        {
            return;
        }

        foreach (var it in ShipOrderSchedulingBucketFilters)
        {
            it.Selected = false;
        }
    }

    /// <summary>
    /// Read-only view of a status field that other parts of the class set.
    /// </summary>
    public SaleOrderStatus SelectedStatus => _selectedStatus;

    /// <summary>
    /// True only when both the Holding bucket and the OnHold status are chosen; either alone gives
    /// false.
    /// </summary>
    public bool OnlyHolded => SelectedBucket == SaleOrderBucket.Holding && SelectedStatus == SaleOrderStatus.OnHold;

    public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags { get => _tags; set => SetProperty(() => Tags, ref _tags, value); }

    public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
    {
        get => _attentionNeededReasons;
        set => SetProperty(() => AttentionNeededReasons, ref _attentionNeededReasons, value);
    }

    /// <summary>
    /// Separate flags for the attention-needed filter, one for each side; IsEmptyFilter does not
    /// look at either.
    /// </summary>
    public bool AttentionNeededOnly { get => _attentionNeededOnly; set => SetProperty(() => AttentionNeededOnly, ref _attentionNeededOnly, value); }
    public bool NoAttentionNeededOnly { get => _noAttentionNeededOnly; set => SetProperty(() => NoAttentionNeededOnly, ref _noAttentionNeededOnly, value); }

    public SaleOrderCounters Counters { get => _counters; set => SetProperty(() => Counters, ref _counters, value); }
    /// <summary>
    /// These counters and IsExtendedSearch only expose fields, so they raise no notification of
    /// their own when those fields change.
    /// </summary>
    public SaleOrderCounters LeftStatusMenuCounters => _leftStatusMenuCounters;
    public SaleOrderCounters InventoryStatusMenuCounters => _inventoryStatusMenuCounters;
    public bool IsExtendedSearch => _isExtendedSearch;

    /// <summary>
    /// Each tab keeps its own order-date filter: on the Closed tab reads and writes go to
    /// ClosedOrderDateRange, on any other tab to OtherOrderDateRange. Setting a range on Closed and
    /// switching to another tab then reads the other, untouched range.
    /// </summary>
    public DateRange OrderDateRange
    {
        get => SelectedTab == SaleOrderListTab.Closed ? ClosedOrderDateRange : OtherOrderDateRange;
        set
        {
            if (SelectedTab == SaleOrderListTab.Closed)
                ClosedOrderDateRange = value;
            else
                OtherOrderDateRange = value;
            // SetProperty on the underlying range only announces that property's name, so the
            // tab-dependent OrderDateRange is announced here as well.
            RaisePropertyChanged(() => OrderDateRange);
        }
    }

    public DateRange OtherOrderDateRange { get => _otherOrderDateRange; set => SetProperty(() => OtherOrderDateRange, ref _otherOrderDateRange, value); }

    public DateRange ClosedOrderDateRange { get => _closedOrderDateRange; set => SetProperty(() => ClosedOrderDateRange, ref _closedOrderDateRange, value); }

    public DateRange CreateDateRange { get => _createDateRange; set => SetProperty(() => CreateDateRange, ref _createDateRange, value); }
    /// <summary>
    /// Null means the age bound is unset; IsEmptyFilter tests these with HasValue, so a bound of 0
    /// still counts as a filter.
    /// </summary>
    public int? AgeFrom { get => _ageFrom; set => SetProperty(() => AgeFrom, ref _ageFrom, value); }
    public int? AgeTo { get => _ageTo; set => SetProperty(() => AgeTo, ref _ageTo, value); }
    public DateRange ShipDateRange { get => _shipDateRange; set => SetProperty(() => ShipDateRange, ref _shipDateRange, value); }
    public DateRange CancelDateRange { get => _cancelDateRange; set => SetProperty(() => CancelDateRange, ref _cancelDateRange, value); }
    public string OrderNumber { get => _orderNumber; set => SetProperty(() => OrderNumber, ref _orderNumber, value); }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value); }

    public string ShipTo { get => _shipTo; set => SetProperty(() => ShipTo, ref _shipTo, value); }
    public string TrackingNumber { get => _trackingNumber; set => SetProperty(() => TrackingNumber, ref _trackingNumber, value); }

    /// <summary>
    /// Null means no amount bound; as with ages, a value of 0 counts as set.
    /// </summary>
    public decimal? OrderAmountFrom { get => _orderAmountFrom; set => SetProperty(() => OrderAmountFrom, ref _orderAmountFrom, value); }
    public decimal? OrderAmountTo { get => _orderAmountTo; set => SetProperty(() => OrderAmountTo, ref _orderAmountTo, value); }

    public ObservableCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }
    /// <summary>
    /// Selections held in List&lt;T&gt; raise no change events when items are added or removed in
    /// place; only assigning a new list notifies.
    /// </summary>
    public List<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }

    public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }
    public List<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }


    public List<SaleOrderItemStatus> SelectedItemStatuses { get => _selectedItemStatuses; set => SetProperty(() => SelectedItemStatuses, ref _selectedItemStatuses, value); }

    public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set => SetProperty(() => PaymentTerms, ref _paymentTerms, value); }
    public List<PaymentTermDto> SelectedPaymentTerms { get => _selectedPaymentTerms; set => SetProperty(() => SelectedPaymentTerms, ref _selectedPaymentTerms, value); }

    public ObservableCollection<ECommerceChannelListItemDto> Channels { get => _channels; set => SetProperty(() => Channels, ref _channels, value); }
    public List<ECommerceChannelListItemDto> SelectedChannels { get => _selectedChannels; set => SetProperty(() => SelectedChannels, ref _selectedChannels, value); }

    public string CustomerPO { get => _customerPo; set => SetProperty(() => CustomerPO, ref _customerPo, value); }

    public ObservableRangeCollection<SalesRepresentativeDto> SalesReps { get => _salesReps; set => SetProperty(() => SalesReps, ref _salesReps, value); }
    /// <summary>
    /// Sales rep selections use observable range collections, unlike the List-based selections for
    /// brands, categories and labels.
    /// </summary>
    public ObservableRangeCollection<SalesRepresentativeDto> SelectedSalesReps { get => _selectedSalesRepsField; set => SetProperty(() => SelectedSalesReps, ref _selectedSalesRepsField, value); }

    public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps { get => _altSalesReps; set => SetProperty(() => AltSalesReps, ref _altSalesReps, value); }
    public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps { get => _selectedAltSalesReps; set => SetProperty(() => SelectedAltSalesReps, ref _selectedAltSalesReps, value); }

    public bool CanChangeAltSalesRepFilter { get => _canChangeAltSalesRepFilter; set => SetProperty(() => CanChangeAltSalesRepFilter, ref _canChangeAltSalesRepFilter, value); }

    public ObservableCollection<LabelDto> Labels { get => _labels; set => SetProperty(() => Labels, ref _labels, value); }
    public List<LabelDto> SelectedLabels { get => _selectedLabels; set => SetProperty(() => SelectedLabels, ref _selectedLabels, value); }
    public bool ShowOnlyEstimates => _showOnlyEstimates;
    public bool OnlyNoLabels { get => _onlyNoLabels; set => SetProperty(() => OnlyNoLabels, ref _onlyNoLabels, value); }

    /// <summary>
    /// Starts true and can only be changed inside this class.
    /// </summary>
    protected bool NeedUpdateProfitAndLossTotal { get; private set; } = true;

    /// <summary>
    /// Loading flags for the item profit-and-loss figures and for the totals, so each part can show
    /// its own busy state.
    /// </summary>
    public bool IsLoadingItemsProfitAndLoss { get => _isLoadingItemsProfitAndLoss; set => SetProperty(() => IsLoadingItemsProfitAndLoss, ref _isLoadingItemsProfitAndLoss, value); }

    public bool IsLoadingProfitAndLossTotal { get => _isIsLoadingProfitAndLossTotal; set => SetProperty(() => IsLoadingProfitAndLossTotal, ref _isIsLoadingProfitAndLossTotal, value); }

    /// <summary>
    /// Totals shown for profit and loss: cost of goods, net value and net percent.
    /// </summary>
    public decimal TotalCOGS { get => _totalCOGS; set => SetProperty(() => TotalCOGS, ref _totalCOGS, value); }

    public decimal TotalNetValue { get => _totalNetValue; set => SetProperty(() => TotalNetValue, ref _totalNetValue, value); }

    public decimal TotalNetPercent { get => _totalNetPercent; set => SetProperty(() => TotalNetPercent, ref _totalNetPercent, value); }

    /// <summary>
    /// These plain auto-properties raise no change notification, so a later change is not pushed to
    /// bindings.
    /// </summary>
    public bool UseBrands { get; set; }

    public bool ShowDepositDue { get; set; }

    public bool UseCategories { get; set; }

    public bool UseLabels { get; set; }

    public bool SupportTax { get => _supportTax; set => SetProperty(() => SupportTax, ref _supportTax, value); }

    public ObservableRangeCollection<UserModel> Users { get => _users; set => SetProperty(() => Users, ref _users, value); }
    public UserModel SelectedUser { get => _selectedUser; set => SetProperty(() => SelectedUser, ref _selectedUser, value); }
    public UserModel AssignedUser { get => _assignedUser; set => SetProperty(() => AssignedUser, ref _assignedUser, value); }

    public ObservableRangeCollection<CompanySize> SelectedCompanySizes { get => _selectedCompanySizes; set => SetProperty(() => SelectedCompanySizes, ref _selectedCompanySizes, value); }
    public bool WithoutCompanySize { get => _withoutCompanySize; set => SetProperty(() => WithoutCompanySize, ref _withoutCompanySize, value); }
    public bool ExcludeChannels { get => _excludeChannels; set => SetProperty(() => ExcludeChannels, ref _excludeChannels, value); }
    public bool ExcludeWholesale { get => _excludeWholesale; set => SetProperty(() => ExcludeWholesale, ref _excludeWholesale, value); }

    /// <summary>
    /// The empty-list message comes from the localized resource dictionary instead of the base
    /// class text.
    /// </summary>
    public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;

    public OrderListViewItemsPanelViewModel SaleOrderListViewItemsPanelViewModel { get; private set; }
    public UpdateSaleOrderItemsStatusPanelViewModel UpdateSaleOrderItemsStatusPanelViewModel { get; private set; }

    public ObservableRangeCollection<NameDto> Zones { get => _zones; set => SetProperty(() => Zones, ref _zones, value); }
    public List<NameDto> SelectedZones { get => _selectedZones; set => SetProperty(() => SelectedZones, ref _selectedZones, value); }

    /// <summary>
    /// Exposes the field directly, and it may be null; ClearShipOrderSchedulingBucketSelection
    /// guards against that.
    /// </summary>
    public ObservableRangeCollection<SaleOrderShipOrderBucketFilterItem> ShipOrderSchedulingBucketFilters =>
        _shipOrderSchedulingBucketFilters;

    /// <summary>
    /// With buckets shown, only the Scheduled, ReadyForShipping, Shipped, ShippingException and All
    /// buckets allow it; otherwise only the Scheduled and Closed tabs do. For example, with
    /// ShowBuckets false and the Closed tab chosen, this is true whatever SelectedBucket holds.
    /// </summary>
    public bool CanFilterByShipOrderStatus
    {
        get
        {
            return ShowBuckets
                ? SelectedBucket is
                    SaleOrderBucket.Scheduled
                    or SaleOrderBucket.ReadyForShipping
                    or SaleOrderBucket.Shipped
                    or SaleOrderBucket.ShippingException
                    or SaleOrderBucket.All
                : SelectedTab is SaleOrderListTab.Scheduled or SaleOrderListTab.Closed;
        }
    }

    public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }
    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value); }
    /// <summary>
    /// ExcludeVoid only exposes a field, yet IsEmptyFilter still counts it as an active filter when
    /// true.
    /// </summary>
    public bool ExcludeVoid => _excludeVoid;
    public bool PendingQuote { get => _pendingQuote; set => SetProperty(() => PendingQuote, ref _pendingQuote, value); }

    /// <summary>
    /// Nullable id; null means no linked sale order.
    /// </summary>
    public long? LinkedSaleOrderId { get; set; }

    public bool IsDebug { get; set; }

    public bool ShowCustomerDisplayName { get; set; }
    public bool ShowSoInProcess { get; set; }
    public bool ShowDraftSo { get; set; }
    public bool ShowEstimates { get; set; }
    public bool ShowRequestOrders { get; set; }

    public bool RenameDraftBucketToEstimates { get; set; }

    public string HoldName { get; set; }

    /// <summary>
    /// The value lives on the user settings object rather than in a field, so SetProperty is given
    /// the settings instance and an expression for its ViewAll member.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    public bool CanViewAll { get => _canViewAll; set => SetProperty(() => CanViewAll, ref _canViewAll, value); }

    public SalesRepresentativeDto DefaultSalesRep { get; set; }

    /// <summary>
    /// Notes gathered for saving, bound to the notes dialog that SaveNotesDialogCommand handles.
    /// </summary>
    public ObservableCollection<OrderNoteModel> NotesToSave { get => _notesToSave; set => SetProperty(() => NotesToSave, ref _notesToSave, value); }

    public bool HoldOrder { get => _holdOrder; set => SetProperty(() => HoldOrder, ref _holdOrder, value); }
    public bool ShowCOGAndNet => _showCOGAndNet;
    public bool ShowOnlyHold { get => _showOnlyHold; set => SetProperty(() => ShowOnlyHold, ref _showOnlyHold, value); }
    public bool IsEmptyList => _isEmptyList;

    public UserModel DefaultUser { get; set; }

    /// <summary>
    /// Returns false at the first filter found to be set and true only when every check passes.
    /// Date ranges count as set when non-null and not IsEmpty, strings when non-empty, collections
    /// when non-null with at least one element, nullable numbers when they have a value, and flags
    /// when true.
    /// </summary>
    public bool IsEmptyFilter
    {
        get
        {
            if (CreateDateRange != null && !CreateDateRange.IsEmpty)
            {
                return false;
            }

            // Reads the tab-dependent range, so only the order-date range of the current tab
            // counts.
            if (OrderDateRange != null && !OrderDateRange.IsEmpty)
            {
                return false;
            }

            // SearchItemViewModel is used here without a null check, so it must be present
            // whenever this property is read.
            if (SearchItemViewModel.SelectedItem != null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(OrderNumber))
            {
                return false;
            }

            if (SelectedCustomer != null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(CustomerPO))
            {
                return false;
            }

            // Customer types, zones, sales reps and channels each count as a filter only when at
            // least one entry is selected; an empty collection counts the same as null.
            if (SelectedCustomerTypes != null && SelectedCustomerTypes.Count > 0)
            {
                return false;
            }

            if (SelectedZones != null && SelectedZones.Count > 0)
            {
                return false;
            }

            if (SelectedSalesReps != null && SelectedSalesReps.Count > 0)
            {
                return false;
            }

            if (SelectedChannels != null && SelectedChannels.Count > 0)
            {
                return false;
            }


            // Any one of these three flags being true counts as a filter.
            if (ExcludeChannels || ExcludeWholesale || HoldOrder)
            {
                return false;
            }

            if (ShipDateRange != null && !ShipDateRange.IsEmpty)
            {
                return false;
            }

            if (CancelDateRange != null && !CancelDateRange.IsEmpty)
            {
                return false;
            }

            // Statuses count as a filter unless all of them are selected; a full selection of both
            // the order statuses and the inventory statuses is treated as no filter.
            if (!AllStatusesSelected || !AllInventoryStatusesSelected)
            {
                return false;
            }

            if (SelectedLabels != null && SelectedLabels.Count > 0)
            {
                return false;
            }

            if (OnlyNoLabels)
            {
                return false;
            }

            if (SelectedLabels != null && SelectedLabels.Count > 0)
            {
                return false;
            }

            // Each bound counts on its own, so a lower amount of 100 with no upper amount already
            // makes the filter non-empty.
            if (OrderAmountFrom.HasValue)
            {
                return false;
            }

            if (OrderAmountTo.HasValue)
            {
                return false;
            }

            if (AgeFrom.HasValue)
            {
                return false;
            }

            if (AgeTo.HasValue)
            {
                return false;
            }

            if (SelectedBrands != null && SelectedBrands.Count > 0)
            {
                return false;
            }

            if (SelectedCategories != null && SelectedCategories.Count > 0)
            {
                return false;
            }

            if (SelectedItemStatuses != null && SelectedItemStatuses.Count > 0)
            {
                return false;
            }

            // AssignedUser is checked, while SelectedUser is not looked at here.
            if (AssignedUser != null)
            {
                return false;
            }

            if (SelectedCompanySizes != null && SelectedCompanySizes.Count > 0)
            {
                return false;
            }

            if (WithoutCompanySize)
            {
                return false;
            }

            // ExcludeVoid, PendingQuote and ShowCOGAndNet also count as filters when true, so the
            // list is not seen as unfiltered while any of them is on.
            if (ExcludeVoid)
            {
                return false;
            }

            if (PendingQuote)
            {
                return false;
            }

            if (ShowCOGAndNet)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Settable only from this class or derived classes.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }
    protected bool ExcludeWarehouseTypeStores { get; set; }

    public OrderHoldDetailDto HoldDetail
    {
        get => _holdDetail;
        set
        {
            // The detail is stored first so that the dependent properties announced next read the
            // new locks.
            SetProperty(() => HoldDetail, ref _holdDetail, value);
            // The override button and its label follow the locks of the loaded detail.
            RaisePropertyChanged(() => HoldOverrideVisible);
            RaisePropertyChanged(() => HoldOverrideLabel);
        }
    }

    /// <summary>
    /// Order entry is locked when the order lock or the account lock covers it and that document
    /// lock has not been overridden.
    /// </summary>
    public bool HoldOrderEntryLocked =>
        HoldDetail?.OrderLock?.OrderEntry is { IsLocked: true, IsOverridden: false }
        || HoldDetail?.AccountLock?.OrderEntry is { IsLocked: true, IsOverridden: false };

    /// <summary>
    /// Shipping is locked when the order lock or the account lock covers it and that document lock
    /// has not been overridden.
    /// </summary>
    public bool HoldShippingLocked =>
        HoldDetail?.OrderLock?.Shipping is { IsLocked: true, IsOverridden: false }
        || HoldDetail?.AccountLock?.Shipping is { IsLocked: true, IsOverridden: false };
    /// <summary>
    /// The override button shows when either order entry or shipping is still locked.
    /// </summary>
    public bool HoldOverrideVisible => HoldOrderEntryLocked || HoldShippingLocked;
    /// <summary>
    /// When order entry is not locked, only shipping can be the lock, so the shipping text is used;
    /// when both are locked the general override text is used; when only order entry is locked the
    /// order text is used. For example, with order entry locked and the shipping lock overridden,
    /// HoldShippingLocked is false and the label is l_overrideOrder.
    /// </summary>
    public string HoldOverrideLabel => !HoldOrderEntryLocked
        ? Resources.Dictionary.l_overrideShipping
        : HoldShippingLocked
            ? Resources.Dictionary.l_override
            : Resources.Dictionary.l_overrideOrder;

    /// <summary>
    /// State of the hold card: whether its detail is loading, whether loading failed and whether
    /// the card is open.
    /// </summary>
    public bool HoldDetailLoading { get => _holdDetailLoading; set => SetProperty(() => HoldDetailLoading, ref _holdDetailLoading, value); }
    public bool HoldDetailError { get => _holdDetailError; set => SetProperty(() => HoldDetailError, ref _holdDetailError, value); }
    public bool IsHoldCardOpen { get => _isHoldCardOpen; set => SetProperty(() => IsHoldCardOpen, ref _isHoldCardOpen, value); }
}

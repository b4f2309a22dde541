using System.Collections.ObjectModel;
using MireDex.Client.Commands;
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
    public SimpleAsyncDelegateCommand SaveSaleOrdersExcelReportWithItemsCommand
        => GetAsyncCommand(() => SaveSaleOrdersExcelReportWithItemsCommand, SaveSaleOrdersExcelReportWithItems);
    public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes);
    public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
        GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

    public SimpleAsyncDelegateCommand MarkAsUnReadCommand => GetAsyncCommand(() => MarkAsUnReadCommand, MarkAsUnRead);
    public SimpleAsyncDelegateCommand MarkAsReadCommand => GetAsyncCommand(() => MarkAsReadCommand, MarkAsRead);

    public SimpleAsyncDelegateCommand BulkProcessCommand => GetAsyncCommand(() => BulkProcessCommand, BulkProcess);
    /// <summary>
    /// Disabled while nothing is selected.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkCloseOrdersCommand => GetAsyncCommand(() => BulkCloseOrdersCommand, BulkCloseOrders, HasSelectedItems);
    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);
    public DelegateCommand ApplyTagsCommand => GetCommand(() => ApplyTagsCommand, ApplyTags);
    public SimpleAsyncDelegateCommand SaveNotesDialogCommand => GetAsyncCommand(() => SaveNotesDialogCommand, SaveNotesDialog);
    public SimpleAsyncDelegateCommand BulkReserveItemsCommand => GetAsyncCommand(() => BulkReserveItemsCommand, BulkReserveItems);
    /// <summary>
    /// Gated by CanViewItems and not by selection, so it can be enabled with no rows selected.
    /// </summary>
    public SimpleAsyncDelegateCommand UnReserveCommand => GetAsyncCommand(() => UnReserveCommand, UnReserve, CanViewItems);
    /// <summary>
    /// Enabled only when CanBulkDeleteOrders allows it.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkDeleteOrdersCommand => GetAsyncCommand(() => BulkDeleteOrdersCommand, BulkDeleteOrders, CanBulkDeleteOrders);
    public SimpleAsyncDelegateCommand ShowItemAvailabilityCommand => GetAsyncCommand(() => ShowItemAvailabilityCommand, ShowItemAvailability);
    public SimpleAsyncDelegateCommand ShipSaleOrdersByExcelCommand =>
       GetAsyncCommand(() => ShipSaleOrdersByExcelCommand, ShipSaleOrdersByExcel);
    /// <summary>
    /// Enabled only when CanBulkAssignTag allows it.
    /// </summary>
    public SimpleAsyncDelegateCommand BulkAssignTagCommand =>
    GetAsyncCommand(() => BulkAssignTagCommand, BulkAssignTag, CanBulkAssignTag);

    /// <summary>
    /// Acts on the row passed as the parameter, not on the current selection.
    /// </summary>
    public AsyncDelegateCommand<SaleOrderListItemViewModel> AssignTagToRowCommand =>
    GetAsyncCommand(() => AssignTagToRowCommand, AssignTagToRow);
    public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);
    public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

    public ScheduleShipOrderDetailedPanelViewModel ScheduleOrderDetailedPanel { get; set; }

    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

    public SearchItemViewModel SearchItemViewModel { get; }

    public bool ShowBuckets { get; set; }

    /// <summary>
    /// Holding counts as a draft bucket along with Drafts.
    /// </summary>
    public bool IsDraft => SelectedBucket == SaleOrderBucket.Drafts || SelectedBucket == SaleOrderBucket.Holding;

    public SaleOrderBucket SelectedBucket => _selectedBucket;

    /// <summary>
    /// A null collection is skipped, so this can run before the bucket filters are loaded. Only the
    /// Selected flags are cleared; the items stay in the collection.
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

    public SaleOrderStatus SelectedStatus => _selectedStatus;

    /// <summary>
    /// True only for the OnHold status inside the Holding bucket. Other statuses in that bucket do
    /// not count.
    /// </summary>
    public bool OnlyHolded => SelectedBucket == SaleOrderBucket.Holding && SelectedStatus == SaleOrderStatus.OnHold;

    public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags => _tags;

    public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons
        => _attentionNeededReasons;

    public bool AttentionNeededOnly => _attentionNeededOnly;
    public bool NoAttentionNeededOnly => _noAttentionNeededOnly;

    public SaleOrderCounters Counters => _counters;
    public SaleOrderCounters LeftStatusMenuCounters => _leftStatusMenuCounters;
    public SaleOrderCounters InventoryStatusMenuCounters => _inventoryStatusMenuCounters;
    public bool IsExtendedSearch => _isExtendedSearch;

    /// <summary>
    /// Closed orders and all other tabs each keep their own date range. The getter and setter pick
    /// one by SelectedTab, so switching tabs shows the other range without losing either. Only
    /// OrderDateRange is raised here. OtherOrderDateRange and ClosedOrderDateRange raise their own
    /// notifications only if their setters do it.
    /// </summary>
    public DateRange OrderDateRange
    {
        get => SelectedTab == SaleOrderListTab.ClosedOrder ? ClosedOrderDateRange : OtherOrderDateRange;
        set
        {
            if (SelectedTab == SaleOrderListTab.ClosedOrder)
                ClosedOrderDateRange = value;
            else
                OtherOrderDateRange = value;
            RaisePropertyChanged(() => OrderDateRange);
        }
    }

    public DateRange OtherOrderDateRange => _otherOrderDateRange;

    public DateRange ClosedOrderDateRange => _closedOrderDateRange;

    public DateRange CreateDateRange => _createDateRange;
    public int? AgeFrom => _ageFrom;
    public int? AgeTo => _ageTo;
    public DateRange ShipDateRange => _shipDateRange;
    public DateRange CancelDateRange => _cancelDateRange;
    public string OrderNumber => _orderNumber;

    public ObservableRangeCollection<CustomerShortDto> Customers => _customers;
    public CustomerShortDto SelectedCustomer => _selectedCustomer;

    public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
    public WarehouseDto SelectedWarehouse => _selectedWarehouse;

    public string ShipTo => _shipTo;
    public string TrackingNumber => _trackingNumber;

    public decimal? OrderAmountFrom => _orderAmountFrom;
    public decimal? OrderAmountTo => _orderAmountTo;

    public ObservableCollection<BrandDto> Brands => _brands;
    public List<BrandDto> SelectedBrands => _selectedBrands;

    public ObservableCollection<NameDescriptionDto> Categories => _categories;
    public List<NameDescriptionDto> SelectedCategories => _selectedCategories;


    public List<SaleOrderItemStatus> SelectedItemStatuses => _selectedItemStatuses;

    public ObservableRangeCollection<PaymentTermDto> PaymentTerms => _paymentTerms;
    public List<PaymentTermDto> SelectedPaymentTerms => _selectedPaymentTerms;

    public ObservableCollection<ECommerceChannelListItemDto> Channels => _channels;
    public List<ECommerceChannelListItemDto> SelectedChannels => _selectedChannels;

    public string CustomerPO => _customerPo;

    public ObservableRangeCollection<SalesRepresentativeDto> SalesReps => _salesReps;
    public ObservableRangeCollection<SalesRepresentativeDto> SelectedSalesReps => _selectedSalesRepsField;

    public ObservableRangeCollection<SalesRepresentativeDto> AltSalesReps => _altSalesReps;
    public ObservableRangeCollection<SalesRepresentativeDto> SelectedAltSalesReps => _selectedAltSalesReps;

    public bool CanChangeAltSalesRepFilter => _canChangeAltSalesRepFilter;

    public ObservableCollection<LabelDto> Labels => _labels;
    public List<LabelDto> SelectedLabels => _selectedLabels;
    public bool ShowOnlyEstimates => _showOnlyEstimates;
    public bool OnlyNoLabels => _onlyNoLabels;

    /// <summary>
    /// Starts true so the first load computes the profit and loss totals. Only this class can reset
    /// it.
    /// </summary>
    protected bool NeedUpdateProfitAndLossTotal { get; private set; } = true;

    public bool IsLoadingItemsProfitAndLoss => _isLoadingItemsProfitAndLoss;

    public bool IsLoadingProfitAndLossTotal => _isIsLoadingProfitAndLossTotal;

    public decimal TotalCOGS => _totalCOGS;

    public decimal TotalNetValue => _totalNetValue;

    /// <summary>
    /// Net value as a percentage of the total. It is kept with TotalCOGS and TotalNetValue, so all
    /// three describe the same load.
    /// </summary>
    public decimal TotalNetPercent => _totalNetPercent;

    public bool UseBrands { get; set; }

    public bool ShowDepositDue { get; set; }

    public bool UseCategories { get; set; }

    public bool UseLabels { get; set; }

    public bool SupportTax => _supportTax;

    public ObservableRangeCollection<UserModel> Users => _users;
    public UserModel SelectedUser => _selectedUser;
    public UserModel AssignedUser => _assignedUser;

    public ObservableRangeCollection<CompanySize> SelectedCompanySizes => _selectedCompanySizes;
    public bool WithoutCompanySize => _withoutCompanySize;
    public bool ExcludeChannels => _excludeChannels;
    public bool ExcludeWholesale => _excludeWholesale;

    public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;

    public OrderListViewItemsPanelViewModel SaleOrderListViewItemsPanelViewModel { get; private set; }
    public UpdateSaleOrderItemsStatusPanelViewModel UpdateSaleOrderItemsStatusPanelViewModel { get; private set; }

    public ObservableRangeCollection<NameDto> Zones => _zones;
    public List<NameDto> SelectedZones => _selectedZones;

    public ObservableRangeCollection<SaleOrderShipOrderBucketFilterItem> ShipOrderSchedulingBucketFilters =>
        _shipOrderSchedulingBucketFilters;

    /// <summary>
    /// With buckets shown, ship-order status filtering is allowed in the shipping-related buckets
    /// and in All. Without buckets, it is allowed only on the Scheduled and ClosedOrder tabs. The
    /// Holding and Drafts buckets never allow it.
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
                : SelectedTab is SaleOrderListTab.Scheduled or SaleOrderListTab.ClosedOrder;
        }
    }

    public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes => _customerTypes;
    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes => _selectedCustomerTypes;
    public bool ExcludeVoid => _excludeVoid;
    public bool PendingQuote => _pendingQuote;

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
    /// The value is stored in user settings, so the choice persists with those settings and not
    /// with this view model.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    public bool CanViewAll => _canViewAll;

    public SalesRepresentativeDto DefaultSalesRep { get; set; }

    public ObservableCollection<OrderNoteModel> NotesToSave => _notesToSave;

    public bool HoldOrder => _holdOrder;
    public bool ShowCOGAndNet => _showCOGAndNet;
    public bool ShowOnlyHold => _showOnlyHold;
    public bool IsEmptyList => _isEmptyList;

    public UserModel DefaultUser { get; set; }

    public bool IsEmptyFilter
    {
        // Returns true only when no list filter is set. Each check returns false as soon as one
        // filter holds a value, so the order of checks changes nothing but how early it stops. A
        // null collection counts the same as an empty one. Add a check here for every new filter
        // property, or the screen will report an empty filter while that filter is in use.
        get
        {
            if (CreateDateRange != null && !CreateDateRange.IsEmpty)
            {
                return false;
            }

            if (OrderDateRange != null && !OrderDateRange.IsEmpty)
            {
                return false;
            }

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


            // Each of these flags narrows the list by itself, so any one of them being true marks
            // the filter as set.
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

            // Statuses count as "no filter" only when all of them are selected. Clearing a single
            // status or inventory status makes the filter non-empty.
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

            if (ExcludeVoid)
            {
                return false;
            }

            if (PendingQuote)
            {
                return false;
            }

            // Showing COG and net counts as a set filter here, even though it is a display toggle.
            if (ShowCOGAndNet)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Identifies one action run. Results tagged with an older identifier can be told apart from
    /// the current one.
    /// </summary>
    protected Guid ActionIdentifier { get; set; }
    protected bool ExcludeWarehouseTypeStores { get; set; }

    public OrderHoldDetailDto HoldDetail => _holdDetail;
    /// <summary>
    /// The override is offered when either order entry or shipping is locked by the hold.
    /// </summary>
    public bool HoldOverrideVisible => HoldOrderEntryLocked || HoldShippingLocked;
    /// <summary>
    /// The label follows the two locks. Only shipping locked gives l_overrideShipping, both locked
    /// give l_override, and only order entry locked gives l_overrideOrder. With neither lock set
    /// the label would read l_overrideShipping, but HoldOverrideVisible is false then.
    /// </summary>
    public string HoldOverrideLabel => !HoldOrderEntryLocked
        ? Resources.Dictionary.l_overrideShipping
        : HoldShippingLocked
            ? Resources.Dictionary.l_override
            : Resources.Dictionary.l_overrideOrder;

    public bool HoldDetailLoading => _holdDetailLoading;
    public bool HoldDetailError => _holdDetailError;
    public bool IsHoldCardOpen => _isHoldCardOpen;
}

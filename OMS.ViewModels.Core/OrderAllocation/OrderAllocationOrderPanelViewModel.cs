/*
 * View model for a panel that lists order allocation groups and prints them. Refresh sends a deep
 * copy of Parameter to Service, adding the two "allocated only" toggles, then copies descriptions
 * from Parameter onto the results and shows them through a collection view filtered by
 * SearchQuery. Parameter must be set first, by Initialize or by InitData, and Service must be
 * assigned before any reload. Print splits sale order lines across inventory locations on a copy
 * of the visible groups and raises PrintAllocationInfo with that copy, while PrintGenericLabel
 * loads one sale order and prints labels for it.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Core.Providers;

namespace OMS.ViewModels.Core.OrderAllocation
{
    /// <summary>
    /// A detail panel over allocation groups whose search is done in memory by the view filter,
    /// while changing either allocation toggle reloads data from Service.
    /// </summary>
    public class OrderAllocationOrderPanelViewModel : DetailedPanelViewModel
    {
        private readonly SaleOrderService _saleOrderService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private readonly INavigationExplorer _navigationExplorer;
        private readonly IDialogNavigationExplorer _dialogNavigationExplorer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly LabelPrintProvider _labelPrintProvider;

        private string? _searchQuery;
        private ICollectionView _itemsView;
        private IList<OrderAllocationInfoGroupDto>? _items;
        /// <summary>
        /// Print raises this with deep-copied, location-split groups, so handlers never receive the
        /// rows bound to the view.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<IList<OrderAllocationInfoGroupDto>>>> PrintAllocationInfo { get; } = new();


        public OrderAllocationOrderPanelViewModel(
           IValidationManager validationManager,
           ViewParams viewParams,
           NavigationManager navigationManager,
           Messenger messenger,
           ITransactionNavigationHelper transactionNavigationHelper,
           CompanySettingsProvider companySettingsProvider,
           INavigationExplorer navigationExplorer,
           IDialogNavigationExplorer dialogNavigationExplorer,
           SaleOrderService saleOrderService,
           LabelPrintProvider labelPrintProvider
           ) : base(
               validationManager,
               viewParams,
               navigationManager,
               messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _dialogNavigationExplorer = dialogNavigationExplorer;
            _saleOrderService = saleOrderService;
            _labelPrintProvider = labelPrintProvider;
        }

        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, OrderAllocationInfoItemDto>(() => OpenItemCommand, OpenItem);

        public DelegateCommand EditNoteCommand => GetCommand<DelegateCommand, OrderAllocationInfoItemDto>(() => EditNoteCommand, EditNote);

        public AsyncDelegateCommand<OrderAllocationInfoItemDto> PrintGenericLabelCommand => GetAsyncCommand<AsyncDelegateCommand<OrderAllocationInfoItemDto>, OrderAllocationInfoItemDto>(() => PrintGenericLabelCommand, PrintGenericLabel);

        public DelegateCommand PrintCommand => GetCommand(() => PrintCommand, Print);

        /// <summary>
        /// The backing fields are cleared directly instead of through the toggle setters, because
        /// each setter would start its own reload; one Refresh at the end reloads with both flags
        /// false. Setting SearchQuery to null only re-filters the current view.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () =>
        {
            SearchQuery = null;
            _allocatedToOrderOnly = false;
            RaisePropertyChanged(() => AllocatedToOrderOnly);
            _allocatedToStockOnly = false;
            RaisePropertyChanged(() => AllocatedToStockOnly);
            Refresh().Forget();
        });

        /// <summary>
        /// Refresh calls LoadOrderAllocationInfo on this without a null check, so it has to be
        /// assigned before any reload is triggered.
        /// </summary>
        public IOrderAllocationService Service { get; set; }
        public IList<OrderAllocationInfoGroupDto>? Items
        {
            get => _items;
            set => SetProperty(() => Items, ref _items, value);
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            set => SetProperty(() => ItemsView, ref _itemsView, value);
        }

        public string? SearchQuery
        {
            get => _searchQuery;
            set
            {
                // The view is re-filtered only when the value really changes, and no server call
                // is made for a search.
                if (SetProperty(() => SearchQuery, ref _searchQuery, value))
                {
                    ItemsView?.Refresh();
                }
            }
        }
        private bool _allocatedToStockOnly;
        public bool AllocatedToStockOnly
        {
            get => _allocatedToStockOnly;
            set
            {
                // A changed value always clears the other flag, so the two setters never leave
                // both toggles true. Each change reloads from Service, because the flags travel in
                // the load parameter.
                if (SetProperty(() => AllocatedToStockOnly, ref _allocatedToStockOnly, value))
                {
                    _allocatedToOrderOnly = false;
                    RaisePropertyChanged(() => AllocatedToOrderOnly);
                    Refresh().Forget();
                } 
            }
        }
        private bool _allocatedToOrderOnly;

        public bool AllocatedToOrderOnly
        {
            get => _allocatedToOrderOnly;
            set
            {
                if (SetProperty(() => AllocatedToOrderOnly, ref _allocatedToOrderOnly, value))
                {
                    _allocatedToStockOnly = false;
                    RaisePropertyChanged(() => AllocatedToStockOnly);
                    Refresh().Forget();
                }
            }
        }
        /// <summary>
        /// Holds the caller's order, transfer and exclusion settings, plus DescriptionItems and
        /// TotalUnits, which Refresh and Print read on the client. Refresh never writes the toggles
        /// into it.
        /// </summary>
        public LoadOrderAllocationInfoParam Parameter { get; set; }
        /// <summary>
        /// The panel loads only when the view params carry "InputParameter". Refresh reads
        /// Parameter, so it must be set before Refresh is called.
        /// </summary>
        /// <summary>
        /// Sets the panel up for an order: what it shows is the allocation of that order (of a
        /// transfer when the type is a transfer order). excludeSaleType leaves the sale stores out
        /// of the allocation shown.
        /// </summary>
        public Task Initialize(EditViewModel order, BusinessObjectType businessObjectType, bool excludeSaleType = false)
        {
            // A null order gives a null Id. Nothing loads here; a reload happens later when a
            // toggle changes or the filter is cleared.
            Parameter = new LoadOrderAllocationInfoParam
            {
                Id = order?.Id,
                FromTransfer = businessObjectType == BusinessObjectType.TransferOrder,
                ExcludeSaleType = excludeSaleType
            };
            RaisePropertyChanged(() => Parameter);

            return Task.CompletedTask;
        }

        protected override async Task InitData(object param)
        {
            // Without an "InputParameter" entry the panel stays empty and Parameter keeps whatever
            // value it had.
            if (ViewParams.HasValue<LoadOrderAllocationInfoParam>("InputParameter"))
            {
                Parameter = ViewParams.Get<LoadOrderAllocationInfoParam>("InputParameter");
                RaisePropertyChanged(() => Parameter);
                await Refresh();
            }
        }

        private async Task Refresh()
        {
            // A cleared or never-set Parameter makes reloads a no-op, for example after
            // ClearDataInternal.
            if (Parameter == null)
            {
                return;
            }

            Wait(true);
            try
            {
                // The copy keeps the current toggle values out of the stored Parameter, so each
                // reload builds its flags from the present state alone.
                var param = Parameter.DeepClone();
                param.AllocatedToOrderOnly = AllocatedToOrderOnly;
                param.AllocatedToStockOnly = AllocatedToStockOnly;
                Items = await Service.LoadOrderAllocationInfo(param);
                // Descriptions are matched by OrderItemId for groups and lines alike. A group or
                // line with no matching entry has its Description set to null.
                if (Parameter.DescriptionItems != null)
                {
                    foreach (var groupItem in Items)
                    {
                        groupItem.Description = Parameter.DescriptionItems.FirstOrDefault(x => x.Id == groupItem.OrderItemId)?.Description;
                        foreach (var item in groupItem.Items)
                        {
                            item.Description = Parameter.DescriptionItems.FirstOrDefault(x => x.Id == item.OrderItemId)?.Description;
                        }
                    }
                }
                // Each load creates a new default view, so the filter has to be attached again;
                // the view from the last load is not reused.
                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = Filter;
            }
            finally
            {
                // The busy state is released in finally, so it is cleared even when the service
                // call throws.
                Wait(false);
            }
        }

        /// <summary>
        /// Reorders groups to follow the ItemId order in ids. With ids [3, 1] and groups whose
        /// ItemIds are 1 and 3, the result is [3, 1]. If some group isn't named, the counts differ
        /// and the original list is returned: ids [3] with two groups gives 1 against 2. Null or
        /// empty ids also return the list unchanged.
        /// </summary>
        private IList<OrderAllocationInfoGroupDto>? SortItems(IList<long>? ids, IList<OrderAllocationInfoGroupDto>? items)
        {
            if (ids == null || !ids.Any())
            {
                return items;
            }

            var result = new List<OrderAllocationInfoGroupDto>();
            foreach (var id in ids)
            {
                var item = items.FirstOrDefault(x => x.ItemId == id);
                if (item != null)
                {
                    result.Add(item);
                }
            }

            if (result.Count != items.Count)
            {
                return items;
            }

            return result;
        }

        protected override void ClosePanel()
        {
            base.ClosePanel();
            // The panel's data is reset after the base close runs.
            ClearData();
        }

        /// <summary>
        /// With Parameter null, later Refresh calls return at once until the panel is set up again.
        /// The flags are reset through their fields so that no reload starts.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Items = null;
            Parameter = null;
            _allocatedToStockOnly = false;
            RaisePropertyChanged(() => AllocatedToStockOnly);
            _allocatedToOrderOnly = false;
            RaisePropertyChanged(() => AllocatedToOrderOnly);
        }

        /// <summary>
        /// A search is a case-insensitive substring test on ItemName, done by upper-casing both
        /// sides with the invariant culture. For example, "bolt" matches "Steel BOLT". An empty
        /// query lets every group through, and objects that are not groups are always rejected.
        /// </summary>
        private bool Filter(object obj)
        {
            if (obj is OrderAllocationInfoGroupDto item)
            {
                if (String.IsNullOrEmpty(SearchQuery))
                {
                    return true;
                }
                
                if (item.ItemName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        private void OpenItem(OrderAllocationInfoItemDto obj)
        {
            if (obj == null)
            {
                return;
            }

            // Opens the order behind the line by its type and id without waiting for the task.
            _transactionNavigationHelper
                .OpenTransaction(obj.OrderType, obj.OrderId, null, null)
                .Forget();
        }

        private void EditNote(OrderAllocationInfoItemDto item)
        {
            if (!item.OrderId.HasValue)
            {
                return;
            }

            // The order id goes into the shared ViewParams under "Id" before the note dialog is
            // shown.
            ViewParams["Id"] = item.OrderId;
            _dialogNavigationExplorer.ShowEditNoteDialog().Forget();
        }

        private void Print()
        {
            // Only the groups that pass the current filter are printed. They are deep-copied so
            // that rewriting lines and quantities never changes the displayed rows.
            var items = ItemsView
                .OfType<OrderAllocationInfoGroupDto>()
                .DeepClone()
                .ToList();
            foreach (var item in items)
            {
                // Location data is found by OrderItemId. Groups with no entry in TotalUnits are
                // printed unchanged.
                var totalUnits = Parameter?.TotalUnits?.FirstOrDefault(x => x.OrderItemId == item.OrderItemId);
                if (totalUnits != null)
                {
                    // By default every line takes the location name from the group's totals,
                    // before any splitting.
                    foreach (var infoItem in item.Items)
                    {
                        infoItem.InventoryLocationName = totalUnits.InventoryLocation?.Name;
                    }
                }
                if (totalUnits != null && totalUnits.LocationsInfo?.Count > 0)
                {
                    // The location entries are copied because their Qty is used up below. The list
                    // is shared by all lines of the group, so stock consumed by one line can't be
                    // given to another line of the same sale order.
                    var locations = totalUnits.LocationsInfo.Select(x => x.DeepClone())
                        .ToList();
                    var items1 = new List<OrderAllocationInfoItemDto>();
                    foreach (var orderAllocationInfoItemDto in item.Items)
                    {
                        // Only sale order lines are split; lines of other order types are kept as
                        // they are.
                        if (orderAllocationInfoItemDto.OrderType != BusinessObjectType.SaleOrder)
                        {
                            items1.Add(orderAllocationInfoItemDto);
                            continue;
                        }

                        // Only entries for this line's sale order that carry a quantity take part
                        // in the split.
                        var locationsInfo = locations
                            .Where(x => x.SaleOrder?.Id == orderAllocationInfoItemDto.OrderId &&
                                x.Qty.HasValue).ToList();
                        if (locationsInfo.Count > 0)
                        {
                            var startCount = items1.Count;
                            var remainingQty = orderAllocationInfoItemDto.AllocatedQty;
                            // Entries are grouped by inventory location id, and each new row takes
                            // its name from the group's first entry.
                            foreach (var group in locationsInfo.GroupBy(x => x.InventoryLocation?.Id))
                            {
                                foreach (var locationInfo in group.Where(x => x.Qty > 0))
                                {
                                    if (remainingQty <= 0)
                                    {
                                        break;
                                    }
                                    // Rows are cut until the allocation is used up. With
                                    // AllocatedQty 10 and location A at 4 and B at 8, A gives a
                                    // row of 4 and leaves 6, then B gives a row of 6 and keeps 2.
                                    if (locationInfo.Qty >= remainingQty)
                                    {
                                        var nItem = orderAllocationInfoItemDto.DeepClone();
                                        nItem.InventoryLocationName = group.FirstOrDefault()?.InventoryLocation
                                            ?.Name;
                                        nItem.AllocatedQty = remainingQty;
                                        items1.Add(nItem);

                                        locationInfo.Qty = locationInfo.Qty -
                                            remainingQty;
                                        remainingQty = 0;
                                        break;
                                    }

                                    // The location holds less than what remains, so it gives all
                                    // of its quantity to one row and is set to zero.
                                    var newItem = orderAllocationInfoItemDto.DeepClone();
                                    newItem.InventoryLocationName = group.FirstOrDefault()?.InventoryLocation
                                        ?.Name;
                                    newItem.AllocatedQty = locationInfo.Qty ?? 0;
                                    items1.Add(newItem);

                                    remainingQty -= locationInfo.Qty ?? 0;
                                    locationInfo.Qty = 0;
                                }
                            }

                            // Whatever the locations could not cover is the allocation minus the
                            // rows added for this line since startCount. With 10 allocated and 7
                            // found, the leftover is 3.
                            var remainingQtyResult = orderAllocationInfoItemDto.AllocatedQty -
                                items1.Skip(startCount).Sum(x => x.AllocatedQty);
                            if (remainingQtyResult > 0)
                            {
                                // The leftover goes to a row named after the first entry without a
                                // sale order; if there is none, the name is null.
                                var location = totalUnits.LocationsInfo.FirstOrDefault(x =>
                                    x.SaleOrder == null);
                                var newItem = orderAllocationInfoItemDto.DeepClone();
                                newItem.InventoryLocationName = location?.InventoryLocation
                                    ?.Name;
                                newItem.AllocatedQty = remainingQtyResult;
                                items1.Add(newItem);
                            }
                        }
                        else
                        {
                            // A sale order line with no matching location entries is kept unsplit,
                            // with the group-level location name.
                            items1.Add(orderAllocationInfoItemDto);
                        }
                    }
                    // The group's lines are replaced by the split rows, in their original order.
                    item.Items = items1;
                }

            }
            PrintAllocationInfo?.Raise(this, new GenericEventArgs<IList<OrderAllocationInfoGroupDto>>(items));
        }

        /// <summary>
        /// Returns false when the line has no order. Otherwise it asks for a label count, loads the
        /// sale order and prints only if a count was given. It returns true even when no count was
        /// given and nothing is printed.
        /// </summary>
        private async Task<bool> PrintGenericLabel(OrderAllocationInfoItemDto item)
        {
            if (item?.OrderId == null)
            {
                return false;
            }
            
            var param = _navigationExplorer.ShowShipOrderGenericLabel();
            var count = param.GetOutputResult<int?>();

            var order = await _saleOrderService
                .Get(item.OrderId.Value);

            // The memo is the customer note, and the mailroom note is used when the customer note
            // is missing or blank.
            var notes = order.Notes?
                .FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Customer)?.Text;

            if (String.IsNullOrWhiteSpace(notes))
            {
                notes = order.Notes?
                    .FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Mailroom)
                    ?.Text;
            }

            // Duplicate ship order numbers are dropped, and the rest are joined with ", ".
            var shipOrderNumbers = order.RelatedShipOrders?
                .Select(x => x.ShipOrderNumber)
                .Distinct()
                .ToList();

            // Lines without a pallet count are skipped, and the total is rounded up to whole
            // pallets, so 1.2 and 0.5 give 1.7 and print as 2.
            var sum = order.OrderItems.Where(x => x.NumberOfPallets != null)
                .Sum(x => x.NumberOfPallets);
            var printModel = new BuildGenericLabelsReportModel()
            {
                CustomerName = order.Customer?.Name,
                CustomerDisplayName = order.Customer?.DisplayName,
                MainPhone = order.Customer?.MainPhone,
                SaleOrderNumber = order.Number,
                ShipOrderNumber = shipOrderNumbers != null
                    ? String.Join(", ", shipOrderNumbers)
                    : null,
                Barcode = order.Barcode,
                LabelPrintSettings = new()
                {
                    UseLabelPrintSettings = false
                },
                ShippingAddress = order.OrderShippingAddress?.FormattedAddress,
                Memo = notes,
                Count = count ?? 0,
                PalletCount = sum.HasValue ? (int)Math.Ceiling(sum.Value) : 0
            };
            
            if (count != null)
            {
                await _labelPrintProvider.PrintGenericLabels(printModel).ShowLoading(Wait);
            }

            return true;
        }
    }
}

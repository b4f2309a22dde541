/*
 * Backs the pick order edit screen with its bindable members. Commands wire UI actions to handler
 * methods, most of them with a predicate that decides when the action may run. Many read-only
 * properties pass values straight through from Model, while others keep their own fields and raise
 * change notification on set. The totals are computed from Items each time they are read, leaving
 * out empty and header rows. The attention-needed pair asks the user for input, calls the service
 * with the order's Id, and reloads the order only when the service reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using OMS.Client.Data;
using OMS.Core;
using OMS.Core.Helpers;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using Timer = System.Timers.Timer;
using OMS.Managers;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.ColumnPicker;
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Orders;
using OMS.Domain.Extensions;
using ZXing.Client.Result;
using OMS.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.PickOrder.Edit
{
    public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
    {
        #region Properties
        
        /// <summary>
        /// Closing uses BaseCanSave as its predicate, so the close action is offered under the same
        /// condition as saving.
        /// </summary>
        public DelegateCommand CloseOrderCommand => GetCommand(() => CloseOrderCommand, Close, BaseCanSave);
        
        /// <summary>
        /// Deleting is allowed only when Model.Id has a value, so a new, unsaved order cannot be
        /// deleted; the BaseChildControl argument passed to the predicate is ignored.
        /// </summary>
        public DelegateCommand DeleteOrderCommand => GetCommand(() => DeleteOrderCommand, DeleteOrder, (BaseChildControl w) => Model.Id.HasValue);
        
        public SimpleAsyncDelegateCommand ConvertToDraftCommand => GetAsyncCommand(() => ConvertToDraftCommand, ConvertToDraft);
        
        public SimpleAsyncDelegateCommand ToggleQcRequiredCommand => GetAsyncCommand(() => ToggleQcRequiredCommand, ToggleQcRequired);
        
        /// <summary>
        /// PrintGroupedLabels shares CanCreateReports with the print and save report commands
        /// below, so all of them are enabled or disabled together.
        /// </summary>
        public DelegateCommand PrintGroupedLabelsCommand => GetCommand(() => PrintGroupedLabelsCommand, PrintGroupedLabels,
            CanCreateReports);

        public DelegateCommand PrintSoPoAddressLabelCommand => GetCommand(() => PrintSoPoAddressLabelCommand, PrintSoPoAddressLabel);
        
        public DelegateCommand PrintReportCommand => GetCommand(() => PrintReportCommand, PrintReport, CanCreateReports);
        
        public DelegateCommand QuickPrintReportCommand => GetCommand(() => QuickPrintReportCommand, QuickPrintReport, CanCreateReports);

        public DelegateCommand SaveReportCommand => GetCommand(() => SaveReportCommand, SaveReport, CanCreateReports);

        public DelegateCommand QuickSaveReportCommand => GetCommand(() => QuickSaveReportCommand, QuickSaveReport, CanCreateReports);

        /// <summary>
        /// The scan history action reuses the save check by calling CanSave with a null argument.
        /// </summary>
        public DelegateCommand ScanItemsHistoryCommand => GetCommand(() => ScanItemsHistoryCommand, ScanItemsHistory, () => CanSave(null));

        public DelegateCommand ScanShippingItemsCommand => GetCommand(() => ScanShippingItemsCommand, ScanShippingItems);

        public DelegateCommand OpenScanItemsCommand => GetCommand(() => OpenScanItemsCommand, OpenScanItems, CanOpenScanItems);

        public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem, CanDeleteItem);
        
        public SimpleAsyncDelegateCommand DeleteLineItemFromSaleOrderCommand => GetAsyncCommand(() => DeleteLineItemFromSaleOrderCommand, DeleteLineItemFromSaleOrderAsync, CanDeleteLineItemFromSaleOrder);
        
        public DelegateCommand AddNewItemCommand => GetCommand(() => AddNewItemCommand, AddNewItem);

        public SimpleAsyncDelegateCommand LoadNewShoItemsCommand => GetAsyncCommand(() => LoadNewShoItemsCommand, LoadNewShoItems, CanLoadNewShoItems);

        public DelegateCommand AddNewUserCommand => GetCommand(() => AddNewUserCommand, AddNewUser);

        public DelegateCommand ViewItemsCommand => GetCommand(() => ViewItemsCommand, ViewItems);

        public DelegateCommand FlipLotCommand => GetCommand(() => FlipLotCommand, FlipLot);

        /// <summary>
        /// The predicate returns false while _isLoadingCategorySort is true, which blocks a second
        /// toggle while the flag is set.
        /// </summary>
        public SimpleAsyncDelegateCommand ToggleCategorySortCommand => GetAsyncCommand(() => ToggleCategorySortCommand, ToggleCategorySort, () => !_isLoadingCategorySort);
        
        /// <summary>
        /// Clearing the filter resets the query text, whose setter refreshes the view.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => { SearchQuery = null; });
        
        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);
        
        /// <summary>
        /// The row's PickOrderItemViewModel is the parameter; this command goes to
        /// OpenScanSerialNumbersOnlyIfNotScanned, while OpenSerialNumbersCommand below calls
        /// ScanSerialNumbers directly for the same kind of row.
        /// </summary>
        public AsyncDelegateCommand<PickOrderItemViewModel> ScanSerialNumbersCommand => GetAsyncCommand(() => ScanSerialNumbersCommand, OpenScanSerialNumbersOnlyIfNotScanned);
        
        public AsyncDelegateCommand<PickOrderItemViewModel> OpenSerialNumbersCommand => GetAsyncCommand(() => OpenSerialNumbersCommand, ScanSerialNumbers);
        
        /// <summary>
        /// The item id, possibly null, is handed unchanged to ItemQuickViewDetailedPanel.Show, so
        /// that panel must be assigned before the command runs.
        /// </summary>
        public DelegateCommand OpenItemQuickViewCommand => GetCommand(() => OpenItemQuickViewCommand, (long? id) => ItemQuickViewDetailedPanel.Show(id));
        
        public DelegateCommand LoadPickQtyCommand => GetCommand(() => LoadPickQtyCommand, LoadPickQty, CanLoadPickQty);
        
        public DelegateCommand SetZeroQtyCommand => GetCommand(() => SetZeroQtyCommand, SetZeroQty, CanSetZeroQty);
        
        public DelegateCommand FillPickQtyCommand => GetCommand(() => FillPickQtyCommand, FillPickQty);
        
        public AsyncDelegateCommand<NameDto> OpenPurchaseOrderCommand => GetAsyncCommand(() => OpenPurchaseOrderCommand, OpenPurchaseOrder);
        
        public AsyncDelegateCommand<NameDto> OpenVendorCommand => GetAsyncCommand(() => OpenVendorCommand, OpenVendor);

        /// <summary>
        /// Yields null, not an error, when the manager's FormBuilderSettingsViewModel is null, so
        /// readers must handle a missing settings object; _formBuilderSettingsManager itself must
        /// be non-null.
        /// </summary>
        private IPickOrderFormBuilderSettingsViewModel PickOrderFormBuilderSettings =>
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.PickOrder;
        
        public UnreserveOrderItemsPanelViewModel UnreserveOrderItemsPanelViewModel { get; private set; }

        public OrderListViewItemsPanelViewModel OrderListViewItemsPanelViewModel { get; private set; }

        public PickOrderFlipLotsPanelViewModel PickOrderFlipLotsPanelViewModel { get; private set; }

        public BulkIncreasePickOrderItemsPanelViewModel BulkIncreasePickOrderItemsPanel { get; private set; }

        public ScanItemsDetailedPanelViewModel ScanItemsDetailedPanelViewModel { get; private set; }

        public AttachFilesListViewModel AttachFilesList { get; set; }
        
        /// <summary>
        /// True for an order with no Id yet, so attachments appear only once the order has been
        /// stored.
        /// </summary>
        public bool HideAttachments => !Model.Id.HasValue;
        
        public ColumnSelectorViewModel ColumnSelector { get => _columnSelector; set { _columnSelector = value; RaisePropertyChanged(() => ColumnSelector); } }

        /// <summary>
        /// Read-only view of _selectAll with no notification here; any change to the field is
        /// announced elsewhere, if at all.
        /// </summary>
        public bool SelectAll => _selectAll;

        public string SearchQuery
        {
            get => _searchQuery;
            // Every assignment stores the text, notifies, then calls RefreshView, even when the
            // new value equals the old one; setting it to null is how ClearFilterCommand drops the
            // filter.
            set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); RefreshView(); }
        }
        
        public ICollectionView OrderItemsView { get => _orderItemsView; set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); } }
        
        /// <summary>
        /// These settings flags are plain auto-properties with no change notification, so a change
        /// made after the view has bound to them is not announced to it.
        /// </summary>
        public bool UsePallets { get; set; }
        
        public bool AlwaysDisplayDefaultPickLocationFromItem { get; set; }
        
        public bool CanReserveFromStorageLocations { get; set; }
        
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }
        
        public bool EnablePickOrderCategorySort { get; set; }
        
        public bool IsSortedByCategory { get => _isSortedByCategory; set { _isSortedByCategory = value; RaisePropertyChanged(() => IsSortedByCategory); } }

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        public ShipOrderQuickViewPanelViewModel ShipOrderQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Pass-through properties read Model on every access and raise no notification themselves,
        /// so the view only sees new values when a refresh announces them.
        /// </summary>
        public string Number => Model.Number;

        public string CreatedBy => Model.CreatedBy;

        public System.Collections.Generic.IList<NameDto> Customers => Model.Customers;

        public System.Collections.Generic.IList<ShipOrderRouteDto> ShipOrders => Model.ShipOrders;

        public System.Collections.Generic.IList<NameDto> SaleOrders => Model.SaleOrders;

        public System.Collections.Generic.IList<NameDto> TransferOrders => Model.TransferOrders;
        
        public PickOrderStatus Status => Model.Status;
        
        public ObservableRangeCollection<PickOrderItemViewModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }
        
        public PickOrderItemViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }
        
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
        
        /// <summary>
        /// Sums Model.PickOrderQty over real item rows. Example: rows with quantities 4 and 6 plus
        /// one header row give 10. When Items is null the total is 0.
        /// </summary>
        public decimal TotalPickQty => Items?.Where(x => !x.IsEmptyItem && !x.IsHeader)
            .Sum(x => x.Model.PickOrderQty) ?? 0;
        
        /// <summary>
        /// A row whose PickedQty is null counts as 0. Example: picked quantities 3, null and 2 give
        /// 5.
        /// </summary>
        public decimal TotalQtyPicked => Items?.Where(x => !x.IsEmptyItem && !x.IsHeader)
            .Sum(x => x.PickedQty ?? 0) ?? 0;

        public bool IsPicked => Status == PickOrderStatus.Picked;
        
        /// <summary>
        /// Counts distinct item ids, so two rows for the same item count once, and rows with no
        /// selected item are skipped. Example: ids 7, 7 and 9 give 2. The Where clause has already
        /// ensured Id has a value before .Value is read, and the count is returned as a decimal.
        /// </summary>
        public decimal TotalSku => Items?.Where(x => !x.IsEmptyItem && x.SelectedItem?.Id != null && !x.IsHeader)
            .Select(x => x.SelectedItem.Id!.Value).Distinct().Count() ?? 0;
        
        public decimal TotalWeight => Model.TotalWeight;
        
        public string WeightUnitOfMeasureAbbreviation { get; set; }
        
        public decimal TotalCases => Model.TotalCases;
        
        public decimal TotalPallets => Model.TotalPallets;
        
        public decimal TotalCBM => Model.TotalCBM;
        
        public bool ShowTotalQtyToPick { get; set; }
        
        public bool ShowTotalWeight { get; set; }
       
        public bool ShowTotalCases { get; set; }

        public bool ShowTotalPallets { get; set; }

        /// <summary>
        /// Unlike the other pass-throughs, these use Model?., so they return 0 rather than throwing
        /// when Model is null.
        /// </summary>
        public decimal ShoSummaryTotalQty => Model?.ShoSummaryTotalQty ?? 0;
       
        public decimal ShoSummaryPickedQty => Model?.ShoSummaryPickedQty ?? 0;

        public decimal ShoSummaryTotalPallets => Model?.ShoSummaryTotalPallets ?? 0;

        public decimal ShoSummaryTotalWeight => Model?.ShoSummaryTotalWeight ?? 0;
        
        /// <summary>
        /// Marks the order date as required for validation; the date is kept on Model.
        /// </summary>
        [RequiredRule]
        public DateTime? Date { get => Model.Date; set => SetProperty(() => Date, () => Model.Date, Model, value); }
        
        public DateTime? ShipDate => Model.ShipDate;
        
        public NameDto Warehouse => Model.Warehouse;

        public ObservableCollection<UserListItemDto> PickUsers => Model.PickUsers;

        public string Memo => Model.Memo;

        public string ScacCodes => Model.ScacCodes;
        
        public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        
        public ObservableRangeCollection<UserListItemDto> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }
        
        public ObservableRangeCollection<UserListItemDto> Checkers { get => _checkers; set { _checkers = value; RaisePropertyChanged(() => Checkers); } }

        public ObservableCollection<UserListItemDto> CheckUsers => Model.CheckUsers;
        
        public bool IsAllowUpdate { get => _isAllowUpdate; set { _isAllowUpdate = value; RaisePropertyChanged(() => IsAllowUpdate); } }
        
        public bool IsQCVerificationEnabled { get; set; }
        
        public string StatusDisplayName => _statusDisplayName;
        
        public bool PickOrderEnableCases { get => _pickOrderEnableCases; set { _pickOrderEnableCases = value; RaisePropertyChanged(() => PickOrderEnableCases); } }
        
        public bool UseCases { get => _useCases; set { _useCases = value; RaisePropertyChanged(() => UseCases); } }
        
        public bool AutomaticallyRoundUpQty { get; set; }

        public bool PickOrderAddNotProcessedShipOrderItems { get => _pickOrderAddNotProcessedShipOrderItems; set { _pickOrderAddNotProcessedShipOrderItems = value; RaisePropertyChanged(() => PickOrderAddNotProcessedShipOrderItems); } }

        /// <summary>
        /// Writes straight into Model.IsFullyScanned and then notifies, instead of going through
        /// SetProperty as Date does.
        /// </summary>
        public bool IsFullyScanned { get => Model.IsFullyScanned; set { Model.IsFullyScanned = value; RaisePropertyChanged(() => IsFullyScanned); } }
        
        public bool IsQcRequired => Model.IsQcRequired;
        
        public bool AttentionNeeded => Model.AttentionNeeded;
        
        public string AttentionNeededMemo => Model.AttentionNeededMemo;
        
        public string AttentionNeededByUserName => Model.AttentionNeededByUserName;
        
        public DateTime? AttentionNeededDate => Model.AttentionNeededDate;
        
        public DateTime? PickerStartTime => Model.PickerStartTime;
        
        public DateTime? PickerEndTime => Model.PickerEndTime;
        
        public DateTime? CheckerStartTime => Model.CheckerStartTime;
        
        public DateTime? CheckerEndTime => Model.CheckerEndTime;
        
        public TimeSpan? TotalPickerTime => Model.TotalPickerTime;
        
        public TimeSpan? TotalCheckerTime => Model.TotalCheckerTime;
        
        /// <summary>
        /// Neither attention command has a predicate, so both stay enabled; the handlers rely on
        /// Model.Id having a value.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeededAsync);
        
        public SimpleAsyncDelegateCommand RemoveAttentionNeededCommand => GetAsyncCommand(() => RemoveAttentionNeededCommand, RemoveAttentionNeededAsync);
        
        private async Task MarkAttentionNeededAsync()
        {
            // Shows one input field, prefilled with the current memo, so marking again starts from
            // the existing text.
            var note = await ViewService.ShowInputGroupPopupAsync("{{MarkForAttention}}", "{{PleaseEnterTheAttentionMemo}}",
                ["{{AttentionMemo}}"], new List<object> { Model.AttentionNeededMemo });
            
            // An empty or whitespace memo, or a reply equal to the cancel text, is taken as
            // the user backing out, so nothing is sent. A memo that happens to include the cancel
            // word is still sent.
            if (string.IsNullOrWhiteSpace(note) || note == MessageResources.Cancel)
            {
                return;
            }

            // Requires a saved order: Model.Id!.Value throws InvalidOperationException when Id is
            // null.
            var result = await _service.MarkAttentionNeeded(Model.Id!.Value, note);
            
            // The reload only runs on success so that the displayed flag, memo, user and date
            // match what the server stored.
            if (result)
            {
                await RefreshInternal();
            }
        }

        /// <summary>
        /// Asks the user to confirm, calls the service to clear the flag, and reloads the order
        /// only when the service returns true.
        /// </summary>
        private async Task RemoveAttentionNeededAsync()
        {
            var confirmed = await ViewService.ShowConfirmationMessageAsync("{{RemoveAttention}}", "{{ClearAttentionNeededFlagConfirmation}}");

            // Declining leaves the flag as it is and makes no server call.
            if (!confirmed)
            {
                return;
            }
            
            // Like marking, this needs Model.Id to have a value or .Value throws.
            var result = await _service.RemoveAttentionNeeded(Model.Id!.Value);
            
            if (result)
            {
                // The reload brings back the cleared flag and its memo, user and date as the
                // server holds them.
                await RefreshInternal();
            }
        }

        public ObservableRangeCollection<ItemPickStatus> ItemStatuses { get => _itemStatuses; set { _itemStatuses = value; RaisePropertyChanged(() => ItemStatuses); } }
        
        /// <summary>
        /// Returns the backing list itself with no setter, so code that adds to or removes from it
        /// changes the selected statuses directly.
        /// </summary>
        public List<ItemPickStatus> SelectedItemStatuses => _selectedItemStatuses;
        
        public ObservableRangeCollection<PickOrderItemVerifiedFilter> VerifiedStatuses { get => _verifiedStatuses; set { _verifiedStatuses = value; RaisePropertyChanged(() => VerifiedStatuses); } }
        
        /// <summary>
        /// Same pattern as SelectedItemStatuses: the returned list is _selectedVerifiedStatuses
        /// itself, so changes made through it change the field.
        /// </summary>
        public List<PickOrderItemVerifiedFilter> SelectedVerifiedStatuses => _selectedVerifiedStatuses;
        
        /// <summary>
        /// The route fields keep their own backing values and notify on set, rather than reading
        /// Model.
        /// </summary>
        public bool ShowRouteInfo { get => _showRouteInfo; set { _showRouteInfo = value; RaisePropertyChanged(() => ShowRouteInfo); } }
        
        public string RouteNumber { get => _routeNumber; set { _routeNumber = value; RaisePropertyChanged(() => RouteNumber); } }
        
        public decimal? StopNumber { get => _stopNumber; set { _stopNumber = value; RaisePropertyChanged(() => StopNumber); } }

        /// <summary>
        /// ShowArea and AreaDictionaryName are plain settings with no notification, like the other
        /// flags here.
        /// </summary>
        public bool ShowArea { get; set; }

        public string AreaDictionaryName { get; set; }

        /// <summary>
        /// These pick settings are also plain auto-properties; their values are read by handlers in
        /// other parts of this class.
        /// </summary>
        public bool PickOrderAllowPickMoreThanOrderQty { get; set; }

        public bool PickOrderSuggestSplitOrderedQtyForOverPicking { get; set; }
        
        public bool PickOrderShowServiceItemPdf { get; set; }

        public bool SupportNegativeInventory { get; set; }

        #endregion
    }
}

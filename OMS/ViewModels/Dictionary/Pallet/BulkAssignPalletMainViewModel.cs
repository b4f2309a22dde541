/*
 * Backs a screen that spreads the lines of one or more ship orders across pallets or other
 * outbound handling units, and then saves the split and prints the labels.
 * LoadPalletsDataInternalAsync loads the units of the handed orders and may first generate new
 * ones through a count dialog. It then widens the order set with any other order already standing
 * on those units, and builds two row collections: unassigned rows hold the quantity still to place
 * for each order line, and assigned rows hold one order line on one unit. Scans, dialogs and
 * commands move quantity between the two collections through ScanItem and DecreaseQtyInternal, and
 * these moves stay in memory until Save or pick-and-generate sends the whole state to the ship
 * order item service. Creating and deleting units go to the pallet service at once, and ViewParams
 * serves as the shared bag that each dialog reads when it opens.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Models;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Pallet;
using OMS.Helpers;
using OMS.Helpers.CartonLabelPrint;
using OMS.Managers.Sound;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Pallet;
using ReportTypes = OMS.Models.Shared.Enums.ReportTypes;
using PrintHelperEx = OMS.Core.Helpers.PrintHelperEx;
using OMS.Models.Shared.ShipOrder;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.DataSources.Label;
using OMS.Reports.ReportDesigner;
using OMS.Resources;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls;
using OMS.UserControls.Dictionary.Pallet.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.Pallet.Models;
using OMS.ViewModels.Dictionary.Pallet.Dialogs;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Dictionary.Pallet
{
    public partial class BulkAssignPalletMainViewModel : EditViewModel, ICloseConfirmationViewModel, ISelectableListViewModel, IBaseViewModel
    {
        /// <summary>
        /// Services and helpers handed in by the constructor; the loading, saving, searching and
        /// printing methods below call them directly, and none of them is replaced after
        /// construction.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly PalletService _palletService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly ShipOrderItemService _shipOrderItemService;
        private readonly ItemService _itemService;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LabelPrintProvider _labelPrintProvider;
        private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
        private readonly ShipOrderReportService _shipOrderReportService;
        private readonly MessageDialog _messageDialog;
        private readonly SoundManager _soundManager;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly CreateLtlLabelManager _createLtlLabelManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CustomerService _customerService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;
        private readonly ReportTypeInitializer _reportTypeInitializer;
        private readonly ShipOrderService _shipOrderService;

        /// <summary>
        /// Mirrors the company setting CustomerUseCases on every load; GetFullQty, Increase and
        /// Decrease receive it, so one scan or one decrease counts in cases when it is true and in
        /// pieces when it is false.
        /// </summary>
        private bool _canShowCases;
        private bool _hasPallets;

        /// <summary>
        /// The same order line can sit in both collections at once: the unassigned row holds what
        /// is left to place, and each assigned row holds what stands on one unit. Rows are matched
        /// by ShipOrderItemId and ItemId, plus PalletId for assigned rows.
        /// </summary>
        private ObservableRangeCollection<BulkAssignPalletItemViewModel> _unassignedItems;
        private ObservableRangeCollection<BulkAssignPalletItemViewModel> _assignedItems;

        private BulkAssignPalletItemViewModel _selectedUnassignedItem;

        /// <summary>
        /// Created anew on each load (null until the first load finishes); AddPalletInternalAsync
        /// appends to it and DeletePalletAsync removes from it, renumbering Index afterwards.
        /// </summary>
        private ObservableRangeCollection<BulkAssignPalletViewModel> _pallets;
        private BulkAssignPalletViewModel _selectedPallet;
        /// <summary>
        /// Default collection view of AssignedItems; replaced on every load because AssignedItems
        /// is replaced, and its filter is attached again at that point.
        /// </summary>
        private ICollectionView _assignedItemView;
        private string _searchQuery;
        private string _errorMessage;
        /// <summary>
        /// Read by SearchItemAsync: when true, one scan moves the row's whole remaining quantity
        /// instead of a single case or piece.
        /// </summary>
        private bool _assignFullQty;
        /// <summary>
        /// ClearSearchField resets this to an empty string while it sets _searchQuery to null; both
        /// are raised together so the bound search fields clear.
        /// </summary>
        private string _externalSearchQuery;
        private ICollectionView _unassignedItemsView;
        private string _searchItemsQuery;

        /// <summary>
        /// Both counts are taken from the filtered views by UpdateRowsCount, so hidden rows (linked
        /// orders, search filter) are not counted.
        /// </summary>
        private int _unassignedRowsCount;
        private int _assignedRowsCount;
        /// <summary>
        /// Recomputed by SelectionChanged from the visible rows only; exposed through read-only
        /// properties.
        /// </summary>
        private bool _selectAllAssignedItems;
        private bool _selectAllUnassignedItems;
        private SetFocusModel _searchFieldFocusModel;

        /// <summary>
        /// Filled by LoadOrdersToAssignAsync from the pallet service after units are created,
        /// deleted or printed, and after linked orders are added.
        /// </summary>
        private int _shipOrdersToAssignCount;
        /// <summary>
        /// Customer filter for the linked-order count and dialog; InitViewParamsInternal fills it
        /// from a single id or from a list handed under the same key.
        /// </summary>
        private IList<long> _customerIds;
        /// <summary>
        /// When false, UnassignedItemsFilter hides every row marked IsLinkedOrder, and the assigned
        /// grid uses the same filter, so those rows vanish from both grids but stay in the
        /// collections and are still saved.
        /// </summary>
        private bool _showLinkedOrders;

        /// <summary>
        /// Item ids from the latest barcode search in SearchItems; null or empty means the views
        /// show rows of every item.
        /// </summary>
        private IList<long> _itemIds;

        private BulkAssignPalletItemViewModel _selectedAssignedItem;

        /// <summary>
        /// IsNegativeIssue starts from the load's not-reserved check, is set again when
        /// HasErrorMessage finds the scanned item not reserved, and is reset by ClearErrorMessage;
        /// HasNegative keeps the load's result until the next load.
        /// </summary>
        private bool _isNegativeIssue;
        private bool _hasNegative;

        private bool _pickAndGenerateLabel;

        /// <summary>
        /// These texts are filled together by ApplyOutboundHandlingUnitTerms from format resources
        /// and the singular, plural and lower-case forms of the current unit type.
        /// </summary>
        private string _unreservedItemsNote;
        private string _createUnitLabel;
        private string _addLinkedUnitsFormat;
        private string _assignToUnitLabel;
        private string _itemsOnUnitLabel;
        private string _pickAndGenerateAfterAssignLabel;
        private string _addUnitsPromptText;
        private string _printUnitLabelLabel;
        private string _printLabelAndCreateUnitLabel;
        private string _assignUnitLabel;
        private string _assignAndPrintUnitsLabel;
        private string _unitEditDialogTitle;
        private string _closeConfirmationMessage;

        /// <summary>
        /// Starts with pallet wording; CreatePalletAsync passes its NumberSubType to the name
        /// generator, so the unit type also shapes generated unit names.
        /// </summary>
        private OutboundHandlingUnitTerms _terms = OutboundHandlingUnitTerms.For(OutboundHandlingUnitType.Pallet);
        private string _unitAbbreviation = OutboundHandlingUnitTerms.For(OutboundHandlingUnitType.Pallet).Abbreviation;

        #region Fields
        /// <summary>
        /// The orders in scope. Orders handed in at launch carry InitialOrder; orders added by
        /// OpenLinkedShipOrdersAsync do not, and AssignAndPrintPalletsAsync removes each order
        /// whose address information was printed.
        /// </summary>
        public IList<PalletShipOrderModel> ShipOrders { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// SetFocusOnSearchQuery assigns a new instance here each time, so the bound field gets a
        /// change notification even when focus was already requested.
        /// </summary>
        public SetFocusModel SearchFieldFocusModel
        {
            get => _searchFieldFocusModel;
            set
            {
                _searchFieldFocusModel = value;
                RaisePropertyChanged(() => SearchFieldFocusModel);
            }
        }

        /// <summary>
        /// Read from ViewParams at start; when true, CanSave and CanCreatePallet both return false.
        /// </summary>
        public bool IsShipped { get; set; }

        /// <summary>
        /// Read from the "Warehouse" parameter; used for the default unit location, the warehouse
        /// record of new units and the linked-order queries.
        /// </summary>
        public long WarehouseId { get; set; }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        /// <summary>
        /// Read-only for bindings; only ClearSearchField writes the backing field in this class.
        /// </summary>
        public string SearchQuery => _searchQuery;

        public bool IsNegativeIssue
        {
            get => _isNegativeIssue;
            set
            {
                _isNegativeIssue = value;
                RaisePropertyChanged(() => IsNegativeIssue);
            }
        }

        public bool HasNegative
        {
            get => _hasNegative;
            set
            {
                _hasNegative = value;
                RaisePropertyChanged(() => HasNegative);
            }
        }

        public string SearchItemsQuery
        {
            get => _searchItemsQuery;
            set
            {
                _searchItemsQuery = value;
                RaisePropertyChanged(() => SearchItemsQuery);
            }
        }

        /// <summary>
        /// Looks items up by barcode only, in piece units, assembly items included, with no paging
        /// limit (Skip 0, Take int.MaxValue). The ids found become the item filter of both views.
        /// Example: a barcode matching items 7 and 9 leaves only rows of those two items visible; a
        /// text matching nothing yields an empty list, which the filter treats as no filter, so
        /// every row shows again.
        /// </summary>
        public async Task SearchItems(string text)
        {
            var currenItems = await _itemService.Search(new SellingItemFilter
            {
                Name = text,
                UomType = UnitOfMeasureBusinessObjectType.Piece,
                IncludeAssemblyItems = true,
                SearchOnlyByBarcode = true,
                Skip = 0,
                Take = int.MaxValue
            });

            // If any result lacks an id, the filter is left as it was and nothing is refreshed.
            if (currenItems.All(x => x.Id.HasValue))
            {
                _itemIds = currenItems.Select(x => x.Id.Value).ToList();

                // The views only re-run UnassignedItemsFilter on refresh, so a new _itemIds has no
                // effect until this call.
                UnassignedItemsView.Refresh();
            }
        }

        public string ExternalSearchQuery => _externalSearchQuery;

        /// <summary>
        /// Set from company settings on each load; decides whether quantities move in cases or
        /// pieces.
        /// </summary>
        public bool CanShowCases
        {
            get => _canShowCases;
            set
            {
                _canShowCases = value;
                RaisePropertyChanged(() => CanShowCases);
            }
        }

        /// <summary>
        /// Set to true on each load; nothing in this class sets it to false.
        /// </summary>
        public bool HasPallets
        {
            get => _hasPallets;
            set
            {
                _hasPallets = value;
                RaisePropertyChanged(() => HasPallets);
            }
        }

        /// <summary>
        /// Read-only here; consulted by SearchItemAsync to choose between a single unit and the
        /// full remaining quantity per scan.
        /// </summary>
        public bool AssignFullQty => _assignFullQty;

        /// <summary>
        /// Close sets this from its confirm argument just before closing the owner window.
        /// </summary>
        public bool ForceClose { get; set; }
        #endregion

        #region Counts
        /// <summary>
        /// Reflects the visible rows of the assigned view at the last UpdateRowsCount call.
        /// </summary>
        public int AssignedRowsCount
        {
            get => _assignedRowsCount;
            set
            {
                _assignedRowsCount = value;
                RaisePropertyChanged(() => AssignedRowsCount);
            }
        }

        public int UnassignedRowsCount
        {
            get => _unassignedRowsCount;
            set
            {
                _unassignedRowsCount = value;
                RaisePropertyChanged(() => UnassignedRowsCount);
            }
        }

        public bool SelectAllAssignedItems => _selectAllAssignedItems;
        public bool SelectAllUnassignedItems => _selectAllUnassignedItems;

        /// <summary>
        /// The number returned by LoadLinkedShipOrdersCounters for the current customers, units and
        /// warehouse.
        /// </summary>
        public int ShipOrdersToAssignCount
        {
            get => _shipOrdersToAssignCount;
            set
            {
                _shipOrdersToAssignCount = value;
                RaisePropertyChanged(() => ShipOrdersToAssignCount);
            }
        }

        public bool ShowLinkedOrders => _showLinkedOrders;
        #endregion

        #region ObservableRangeCollection<BulkAssignPalletItemViewModel>
        /// <summary>
        /// Replaced as a whole on load; rows are added and removed in place by ScanItem,
        /// DecreaseQtyInternal and OpenLinkedShipOrdersAsync.
        /// </summary>
        public ObservableRangeCollection<BulkAssignPalletItemViewModel> UnassignedItems
        {
            get => _unassignedItems;
            set
            {
                _unassignedItems = value;
                RaisePropertyChanged(() => UnassignedItems);
            }
        }

        /// <summary>
        /// Default view of UnassignedItems with UnassignedItemsFilter attached; the row lists used
        /// by commands and counts are read through it, so they follow the filter.
        /// </summary>
        public ICollectionView UnassignedItemsView
        {
            get => _unassignedItemsView;
            set
            {
                _unassignedItemsView = value;
                RaisePropertyChanged(() => UnassignedItemsView);
            }
        }

        public ObservableRangeCollection<BulkAssignPalletItemViewModel> AssignedItems
        {
            get => _assignedItems;
            set
            {
                _assignedItems = value;
                RaisePropertyChanged(() => AssignedItems);
            }
        }

        public ICollectionView AssignedItemsView
        {
            get => _assignedItemView;
            set
            {
                _assignedItemView = value;
                RaisePropertyChanged(() => AssignedItemsView);
            }
        }

        /// <summary>
        /// The highlighted unassigned row; AssignItemToPalletAsync and PrintItemLabelAsync act on
        /// it, and ScanItem sets it to the row just scanned.
        /// </summary>
        public BulkAssignPalletItemViewModel SelectedUnassignedItem
        {
            get => _selectedUnassignedItem;
            set
            {
                _selectedUnassignedItem = value;
                RaisePropertyChanged(() => SelectedUnassignedItem);
            }
        }

        public BulkAssignPalletItemViewModel SelectedAssignedItem
        {
            get => _selectedAssignedItem;
            set
            {
                _selectedAssignedItem = value;
                RaisePropertyChanged(() => SelectedAssignedItem);
            }
        }

        public ObservableRangeCollection<BulkAssignPalletViewModel> Pallets
        {
            get => _pallets;
            set
            {
                _pallets = value;
                RaisePropertyChanged(() => Pallets);
            }
        }

        /// <summary>
        /// The target unit for scans and MoveAll, and the unit whose label PrintPalletLabelAsync
        /// prints; set to the first unit on load and after a deletion, and to each newly created
        /// unit.
        /// </summary>
        public BulkAssignPalletViewModel SelectedPallet
        {
            get => _selectedPallet;
            set
            {
                _selectedPallet = value;
                RaisePropertyChanged(() => SelectedPallet);
            }
        }

        #endregion ObservableRangeCollection<BulkAssignPalletItemViewModel>

        /// <summary>
        /// Initialised from the company default on each load, so a refresh resets any change made
        /// on screen.
        /// </summary>
        public bool PickAndGenerateLabel
        {
            get => _pickAndGenerateLabel;
            set
            {
                _pickAndGenerateLabel = value;
                RaisePropertyChanged(() => PickAndGenerateLabel);
            }
        }

        #region SelectForCloseButton
        /// <summary>
        /// Recomputes both select-all flags from the visible rows, then asks the base to re-check
        /// command availability, since the case-label, bulk-label and other checks read the ticked
        /// rows.
        /// </summary>
        public void SelectionChanged()
        {
            var assignedItems = GetCurrentAssignedItems();
            var unassignedItems = GetCurrentUnassignedItems();

            // A flag is true only when the view has at least one row and every visible row is
            // ticked. Example: 3 visible rows with 2 ticked gives false; an empty grid also gives
            // false.
            _selectAllAssignedItems = (assignedItems.Count > 0) && assignedItems.All(x => x.Selected);
            _selectAllUnassignedItems = (unassignedItems.Count > 0) && unassignedItems.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAllAssignedItems);
            RaisePropertyChanged(() => SelectAllUnassignedItems);

            RaiseCanExecuteChanged();
        }
        #endregion SelectForCloseButton

        #region Command
        /// <summary>
        /// Each command pairs an execute method with an optional can-execute method;
        /// CanCreatePallet, CanBulkPrintItemLabel, PrintCaseLabel and CanPick are those checks.
        /// </summary>
        public SimpleAsyncDelegateCommand CreatePalletCommand => GetAsyncCommand(() => CreatePalletCommand, CreatePalletAsync, CanCreatePallet);
        public DelegateCommand MoveAllCommand => GetCommand(() => MoveAllCommand, MoveAll);
        public SimpleAsyncDelegateCommand PrintItemLabelCommand => GetAsyncCommand(() => PrintItemLabelCommand, PrintItemLabelAsync);
        public SimpleAsyncDelegateCommand BulkPrintItemLabelCommand => GetAsyncCommand(() => BulkPrintItemLabelCommand, BulkPrintItemLabelAsync, CanBulkPrintItemLabel);
        /// <summary>
        /// PrintCaseLabel is the availability check for this command, not a print;
        /// PrintCaseLabelAsync does the printing.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintCaseLabelCommand => GetAsyncCommand(() => PrintCaseLabelCommand, PrintCaseLabelAsync, PrintCaseLabel);
        public SimpleAsyncDelegateCommand PrintPalletLabelCommand => GetAsyncCommand(() => PrintPalletLabelCommand, PrintPalletLabelAsync);
        /// <summary>
        /// Receives the window so the pick-and-generate path can run as a save-style action;
        /// CanPick decides availability.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PickAndGenerateLabelCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PickAndGenerateLabelCommand, PickAndGenerateLabelAsync, CanPick);
        public SimpleAsyncDelegateCommand PrintPalletLabelAndCreatePalletCommand => GetAsyncCommand(() => PrintPalletLabelAndCreatePalletCommand, PrintPalletLabelAndCreatePallet);
        public SimpleAsyncDelegateCommand OpenLinkedShipOrdersCommand => GetAsyncCommand(() => OpenLinkedShipOrdersCommand, OpenLinkedShipOrdersAsync);
        public DelegateCommand OpenDocumentCommand => GetCommand<DelegateCommand, OMS.Shared.Common.Models.INameModel>(() => OpenDocumentCommand, OpenDocument);

        #endregion

        #region Item Commands
        /// <summary>
        /// These commands receive the unit or row as their command parameter instead of reading the
        /// current selection.
        /// </summary>
        public AsyncDelegateCommand<BulkAssignPalletViewModel> DeletePalletCommand => GetAsyncCommand<AsyncDelegateCommand<BulkAssignPalletViewModel>, BulkAssignPalletViewModel>(() => DeletePalletCommand, DeletePalletAsync);
        public AsyncDelegateCommand<BulkAssignPalletViewModel> AssignItemToPalletCommand => GetAsyncCommand<AsyncDelegateCommand<BulkAssignPalletViewModel>, BulkAssignPalletViewModel>(() => AssignItemToPalletCommand, AssignItemToPalletAsync);
        public DelegateCommand DecreaseQtyCommand => GetCommand<DelegateCommand, BulkAssignPalletItemViewModel>(() => DecreaseQtyCommand, DecreaseQty);
        public DelegateCommand RemoveAssignedItemCommand => GetCommand<DelegateCommand, BulkAssignPalletItemViewModel>(() => RemoveAssignedItemCommand, RemoveAssignedItem);

        public DelegateCommand ClearSearchQueryCommand => GetCommand(() => ClearSearchQueryCommand, ClearSearchQuery);
        public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => SearchItemCommand, SearchItemAsync);
        public DelegateCommand SetFocusOnSearchQueryCommand => GetCommand(() => SetFocusOnSearchQueryCommand, SetFocusOnSearchQuery);

        #endregion

        /// <summary>
        /// Only stores the dependencies and creates the two empty item collections; Pallets and
        /// both views stay null until LoadPalletsDataInternalAsync runs, which is why
        /// GetCurrentAssignedItems and GetCurrentUnassignedItems guard against null views.
        /// </summary>
        public BulkAssignPalletMainViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            PalletService palletService,
            NavigationExplorer navigationExplorer,
            WarehouseService warehouseService,
            ShipOrderItemService shipOrderItemService,
            ItemService itemService,
            PrinterSettingManager printerSettingManager,
            LabelPrintProvider labelPrintProvider,
            ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            MessageDialog messageDialog, SoundManager soundManager,
            ITransactionNavigationHelper transactionNavigationHelper,
            ShipOrderReportService shipOrderReportService,
            InventoryLocationService inventoryLocationService,
            CreateLtlLabelManager createLtlLabelManager,
            CustomerService customerService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            CustomReportService customReportService,
            ReportTypeInitializer reportTypeInitializer,
            ShipOrderService shipOrderService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _assignedItems = new ObservableRangeCollection<BulkAssignPalletItemViewModel>();
            _unassignedItems = new ObservableRangeCollection<BulkAssignPalletItemViewModel>();
            _companySettingsProvider = companySettingsProvider;
            _palletService = palletService;
            _navigationExplorer = navigationExplorer;
            _warehouseService = warehouseService;
            _shipOrderItemService = shipOrderItemService;
            _itemService = itemService;
            _printerSettingManager = printerSettingManager;
            _labelPrintProvider = labelPrintProvider;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _messageDialog = messageDialog;
            _soundManager = soundManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _shipOrderReportService = shipOrderReportService;
            _inventoryLocationService = inventoryLocationService;
            _createLtlLabelManager = createLtlLabelManager;
            _customerService = customerService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _customReportService = customReportService;
            _reportTypeInitializer = reportTypeInitializer;
            _shipOrderService = shipOrderService;
        }

        #region Private Methods
        /// <summary>
        /// Reads the launch parameters. ShipOrders and _customerIds are reset here, and the load
        /// reads ShipOrders, so this must run before RefreshDataInternal. A single long under
        /// "CustomerId" is wrapped into the list; a list under the same key replaces it; the "Ids"
        /// names become the initial orders.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            _customerIds = new List<long>();
            ShipOrders = new List<PalletShipOrderModel>();
            WarehouseId = ViewParams.Get<long>("Warehouse");
            if (ViewParams.HasValue<long>("CustomerId"))
            {
                var customerId = ViewParams.Get<long>("CustomerId");
                _customerIds.Add(customerId);
            }
            else if (ViewParams.HasValue<IList<long>>("CustomerId"))
            {
                var customerIds = ViewParams.Get<IList<long>>("CustomerId");
                // The list object from ViewParams is kept as it is rather than copied.
                _customerIds = customerIds;
            }

            if (ViewParams.HasValue<IList<NameDto>>("Ids"))
            {
                var ids = ViewParams.Get<IList<NameDto>>("Ids");
                // Only these launch orders are flagged InitialOrder; save and delete send them to
                // the services as the screen's own orders.
                ShipOrders = ids.Select(x => new PalletShipOrderModel(x) { InitialOrder = true }).ToList();
            }

            // Read without a presence check, so the view parameters are expected to carry it.
            IsShipped = ViewParams.Get<bool>("IsShipped");
        }

        /// <summary>
        /// Each setter raises a change, so the screen's texts follow when
        /// ApplyOutboundHandlingUnitTerms swaps the wording for another unit type.
        /// </summary>
        public string UnreservedItemsNote
        {
            get => _unreservedItemsNote;
            set
            {
                _unreservedItemsNote = value;
                RaisePropertyChanged(() => UnreservedItemsNote);
            }
        }

        public string CreateUnitLabel
        {
            get => _createUnitLabel;
            set
            {
                _createUnitLabel = value;
                RaisePropertyChanged(() => CreateUnitLabel);
            }
        }

        public string AddLinkedUnitsFormat
        {
            get => _addLinkedUnitsFormat;
            set
            {
                _addLinkedUnitsFormat = value;
                RaisePropertyChanged(() => AddLinkedUnitsFormat);
            }
        }

        public string AssignToUnitLabel
        {
            get => _assignToUnitLabel;
            set
            {
                _assignToUnitLabel = value;
                RaisePropertyChanged(() => AssignToUnitLabel);
            }
        }

        public string ItemsOnUnitLabel
        {
            get => _itemsOnUnitLabel;
            set
            {
                _itemsOnUnitLabel = value;
                RaisePropertyChanged(() => ItemsOnUnitLabel);
            }
        }

        public string PickAndGenerateAfterAssignLabel
        {
            get => _pickAndGenerateAfterAssignLabel;
            set
            {
                _pickAndGenerateAfterAssignLabel = value;
                RaisePropertyChanged(() => PickAndGenerateAfterAssignLabel);
            }
        }

        public string AddUnitsPromptText
        {
            get => _addUnitsPromptText;
            set
            {
                _addUnitsPromptText = value;
                RaisePropertyChanged(() => AddUnitsPromptText);
            }
        }

        public string PrintUnitLabelLabel
        {
            get => _printUnitLabelLabel;
            set
            {
                _printUnitLabelLabel = value;
                RaisePropertyChanged(() => PrintUnitLabelLabel);
            }
        }

        public string PrintLabelAndCreateUnitLabel
        {
            get => _printLabelAndCreateUnitLabel;
            set
            {
                _printLabelAndCreateUnitLabel = value;
                RaisePropertyChanged(() => PrintLabelAndCreateUnitLabel);
            }
        }

        public string AssignUnitLabel
        {
            get => _assignUnitLabel;
            set
            {
                _assignUnitLabel = value;
                RaisePropertyChanged(() => AssignUnitLabel);
            }
        }

        public string AssignAndPrintUnitsLabel
        {
            get => _assignAndPrintUnitsLabel;
            set
            {
                _assignAndPrintUnitsLabel = value;
                RaisePropertyChanged(() => AssignAndPrintUnitsLabel);
            }
        }

        public string UnitEditDialogTitle
        {
            get => _unitEditDialogTitle;
            set
            {
                _unitEditDialogTitle = value;
                RaisePropertyChanged(() => UnitEditDialogTitle);
            }
        }

        /// <summary>
        /// Starts as the pallet abbreviation from the field initialiser and is replaced by
        /// ApplyOutboundHandlingUnitTerms.
        /// </summary>
        public string UnitAbbreviation
        {
            get => _unitAbbreviation;
            set
            {
                _unitAbbreviation = value;
                RaisePropertyChanged(() => UnitAbbreviation);
            }
        }

        public string CloseConfirmationMessage
        {
            get => _closeConfirmationMessage;
            set
            {
                _closeConfirmationMessage = value;
                RaisePropertyChanged(() => CloseConfirmationMessage);
            }
        }

        /// <summary>
        /// Switches every unit-dependent text to the wording of the given unit type and keeps the
        /// terms in _terms, which CreatePalletAsync later uses for number generation.
        /// </summary>
        private void ApplyOutboundHandlingUnitTerms(OutboundHandlingUnitType type)
        {
            _terms = OutboundHandlingUnitTerms.For(type);
            UnreservedItemsNote = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitUnreservedNoteFormat, _terms.SingularLower, _terms.PluralLower);
            CreateUnitLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitCreateFormat, _terms.Singular);
            // Passing the literal "{0}" as the first argument leaves a placeholder in the result,
            // so this text can be formatted again later with a count while the plural unit word is
            // already filled in.
            AddLinkedUnitsFormat = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitAddLinkedFormat, "{0}", _terms.Plural);
            AssignToUnitLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitAssignToFormat, _terms.Singular);
            ItemsOnUnitLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitItemsOnFormat, _terms.SingularLower);
            PickAndGenerateAfterAssignLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitPickGenerateFormat, _terms.Singular);
            AddUnitsPromptText = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitAddUnitsPromptFormat, _terms.PluralLower);
            PrintUnitLabelLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitPrintLabelFormat, _terms.Singular);
            PrintLabelAndCreateUnitLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitPrintLabelAndCreateFormat, _terms.Singular);
            AssignUnitLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitAssignFormat, _terms.Singular);
            AssignAndPrintUnitsLabel = string.Format(OMS.Shared.Common.Resources.Dictionary.OutboundHandlingUnitAssignAndPrintFormat, _terms.Plural);
            UnitEditDialogTitle = _terms.EditDialogTitle;
            CloseConfirmationMessage = _terms.CloseBeforeAssignMessage;
            UnitAbbreviation = _terms.Abbreviation;
        }

        /// <summary>
        /// Company defaults are applied here and then once more inside
        /// LoadPalletsDataInternalAsync, which the following RefreshDataInternal call runs.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();

            PickAndGenerateLabel = companySettings.ByDefaultPickAndGenerateLabelAfterAssigningPallets;
            CanShowCases = companySettings.CustomerUseCases;
            HasPallets = true;

            // Nothing else runs the load for this dialog: the handed orders' pallets and items load here.
            await RefreshDataInternal();

            // The result does not depend on the load, which reports success itself.
            return true;
        }

        /// <summary>
        /// Reloads from every order in ShipOrders that has an id, including orders added through
        /// the linked-orders dialog; the externalRefresh flag does not change what is loaded. A
        /// fresh list is passed, so the load can extend it without touching ShipOrders.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await LoadPalletsDataInternalAsync(ShipOrders.Select(x => x.Id).Where(x => x.HasValue).Select(x => x.Value).ToList());
        }

        /// <summary>
        /// Save succeeds exactly when the bulk assignment call reports success; a false result
        /// reaches the base as a failed save.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            var result = await SaveInternalAsync();

            if (!result)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A shipped set of orders cannot be saved even when the base allows it.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return base.CanSave(window) && !IsShipped;
        }

        /// <summary>
        /// Builds one unassigned row per order line from the lines with quantity left. DTO rows
        /// that agree on every key field are merged: TotalQty adds their NotAssignedQty and
        /// CasesQty divides that sum by UnitPerCase through NumberHelper.DivideIfNotNullOrZero.
        /// Example: two DTO rows of one line with 6 and 6 left and UnitPerCase 12 give TotalQty 12
        /// and CasesQty 1. Amount and Tags come from the first row of each group.
        /// </summary>
        private IList<BulkAssignPalletItemViewModel> MapUnassignedItems(IList<BulkAssignPalletItemDto> bulkAssignInfo, bool isLinkedOrder = false)
        {
            var mapped = bulkAssignInfo
                .Where(x => x.NotAssignedQty > 0)
                .GroupBy(x => new
                {
                    x.ItemId,
                    x.ShipOrderItemId,
                    x.ShipOrderId,
                    x.ShipOrderNumber,
                    x.CustomerId,
                    x.CustomerName,
                    x.ImageId,
                    x.ItemName,
                    x.ItemDescription,
                    x.SkuBarcode,
                    x.UpcBarcode,
                    x.BarcodeForPrint,
                    x.ManufacturerPartNumber,
                    x.UnitOfMeasureId,
                    x.UnitPerCase,
                    x.Brands,
                    x.CanCreateLabel
                })
                .Select(x => new BulkAssignPalletItemModel
                {
                    ItemId = x.Key.ItemId,
                    ImageId = x.Key.ImageId,
                    ShipOrderItemId = x.Key.ShipOrderItemId,
                    ShipOrderId = x.Key.ShipOrderId,
                    ShipOrderNumber = x.Key.ShipOrderNumber,
                    CustomerId = x.Key.CustomerId,
                    CustomerName = x.Key.CustomerName,
                    ItemName = x.Key.ItemName,
                    ItemDescription = x.Key.ItemDescription,
                    UnitPerCase = x.Key.UnitPerCase,
                    Amount = x.FirstOrDefault()?.Amount ?? 0,
                    SkuBarcode = x.Key.SkuBarcode,
                    UpcBarcode = x.Key.UpcBarcode,
                    BarcodeForPrint = x.Key.BarcodeForPrint,
                    ManufacturerPartNumber = x.Key.ManufacturerPartNumber,
                    CasesQty = NumberHelper.DivideIfNotNullOrZero(x.Sum(c => c.NotAssignedQty), x.Key.UnitPerCase),
                    TotalQty = x.Sum(c => c.NotAssignedQty),
                    Brand = string.Join(", ", x.Key.Brands.Select(a => a.Name)),
                    Tags = x.FirstOrDefault()?.Tags,
                    CanCreateLabel = x.Key.CanCreateLabel
                })
                .ToList();

            var unassignedItems = new List<BulkAssignPalletItemViewModel>();

            foreach (var mappedItem in mapped)
            {
                // Each row gets its own view model from the container; Initialize is started
                // without awaiting, so a row can still be initialising when it is shown.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletItemViewModel>();
                viewModel.Model = mappedItem;
                viewModel.ParentViewModel = this;
                // The flag comes only from the caller here; unlike assigned rows, it is not
                // derived from ShipOrders.
                viewModel.IsLinkedOrder = isLinkedOrder;
                viewModel.Initialize().Forget();
                unassignedItems.Add(viewModel);
            }

            return unassignedItems;
        }

        /// <summary>
        /// Builds one assigned row per DTO row with a positive AssignedQty, without merging,
        /// keeping the DTO's PalletId. CasesQty is AssignedQty divided by UnitPerCase; TotalQty is
        /// taken from the DTO as it is.
        /// </summary>
        private IList<BulkAssignPalletItemViewModel> MapAssignedItems(IList<BulkAssignPalletItemDto> bulkAssignInfo, bool isLinkedOrder = false)
        {
            var mapped = bulkAssignInfo.Where(x => x.AssignedQty > 0).Select(x => new BulkAssignPalletItemModel
            {
                ItemId = x.ItemId,
                ItemName = x.ItemName,
                ImageId = x.ImageId,
                ItemDescription = x.ItemDescription,
                CasesQty = NumberHelper.DivideIfNotNullOrZero(x.AssignedQty, x.UnitPerCase),
                UnitPerCase = x.UnitPerCase,
                PalletId = x.PalletId,
                CustomerId = x.CustomerId,
                CustomerName = x.CustomerName,
                ShipOrderItemId = x.ShipOrderItemId,
                ShipOrderId = x.ShipOrderId,
                ShipOrderNumber = x.ShipOrderNumber,
                TotalQty = x.TotalQty,
                Amount = x.Amount,
                SkuBarcode = x.SkuBarcode,
                UpcBarcode = x.UpcBarcode,
                BarcodeForPrint = x.BarcodeForPrint,
                ManufacturerPartNumber = x.ManufacturerPartNumber,
                Tags = x.Tags,
                Brand = string.Join(", ", x.Brands.Select(b => b.Name)),
                CanCreateLabel = x.CanCreateLabel
            }).ToList();

            var assignedItems = new List<BulkAssignPalletItemViewModel>();

            // Every order in ShipOrders counts here, not only InitialOrder ones, so orders already
            // added from the linked dialog are not marked linked by this check.
            var initialOrders = ShipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            foreach (var mappedItem in mapped)
            {
                var linkedOrder = mappedItem.ShipOrderId;
                // A row is linked when the caller says so or when its order is not in ShipOrders.
                // Example: ShipOrders {10, 12} and a row of order 11 on a loaded unit gives
                // IsLinkedOrder true.
                var isLinked = !initialOrders.Contains(linkedOrder);

                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletItemViewModel>();

                viewModel.Model = mappedItem;
                viewModel.ParentViewModel = this;
                viewModel.IsLinkedOrder = isLinkedOrder | isLinked;

                viewModel.Initialize().Forget();
                assignedItems.Add(viewModel);
            }

            return assignedItems;
        }

        /// <summary>
        /// Unit view models are numbered from 1 in list order and initialised one after another,
        /// each awaited before the next starts.
        /// </summary>
        private async Task<IList<BulkAssignPalletViewModel>> MapPalletsAsync(IList<PalletListModel> pallets, bool linkedPallet = false)
        {
            var palletViewModels = new List<BulkAssignPalletViewModel>();

            for (var i = 0; i < pallets.Count; i++)
            {
                var model = pallets[i];
                var palletViewModel = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletViewModel>();
                palletViewModel.ParentViewModel = this;
                palletViewModel.Model = model;
                palletViewModel.Index = i + 1;
                palletViewModel.IsLinkedPallet = linkedPallet;
                await palletViewModel.Initialize();
                palletViewModels.Add(palletViewModel);
            }

            return palletViewModels;
        }

        /// <summary>
        /// Loads the whole screen state for the given orders. Order of steps: company defaults,
        /// units of the orders, optional generation of new units, widening of the order set with
        /// orders found on those units, unassigned lines and not-reserved state, assigned lines by
        /// unit, then new collections, views and filters. The list passed in is extended in place.
        /// </summary>
        private async Task<bool> LoadPalletsDataInternalAsync(IList<long> shipOrderIds)
        {
            // The backing field is cleared without a change notification; SelectedPallet is set
            // with notification at the end of the load.
            _selectedPallet = null;

            var companySettings = await _companySettingsProvider.Get();

            PickAndGenerateLabel = companySettings.ByDefaultPickAndGenerateLabelAfterAssigningPallets;
            CanShowCases = companySettings.CustomerUseCases;
            HasPallets = true;

            // Units are found through the orders, so a unit shared with other orders comes back
            // too.
            var allPallets = await _palletService.LoadByShipOrdersAsync(shipOrderIds);
            var pallets = allPallets.ToList();

            #region Packaging

            var shouldCreatePallets = await _shipOrderService.NeedToGeneratePallets(shipOrderIds);

            // The ship order service decides whether units should be generated for these orders
            // and suggests a count, which prefills the dialog.
            if (shouldCreatePallets.NeedToCreatePallets)
            {
                // The count dialog reads its start values from ViewParams under "InputParameter",
                // so this must be written before the dialog is created.
                ViewParams["InputParameter"] = new PrintLabelsCountInputModel { Count = shouldCreatePallets.PalletsCount, BusinessObjectType = BusinessObjectType.ShipOrder };
                var dialogPrint = new DialogControl<object>(typeof(PrintLabelsCountDialog));
                var dialogResult = await dialogPrint.ShowDialog<object>(title: OMS.Resources.Dictionary.t_PrintLabel);

                switch (dialogResult)
                {
                    // Only an int result creates units; cancelling or any other result leaves the
                    // loaded units as they are.
                    case int printLabels:
                        {
                            var warehouse = await _warehouseService.Get(WarehouseId);

                            // One generated number per requested unit. Example: entering 3 returns
                            // three names and saves three available carton units in the screen's
                            // warehouse.
                            var inputNumbers = await _palletService.GenerateNumbersAsync(printLabels);

                            var newPallets = inputNumbers.Select(x => new PalletDto
                            {
                                Name = x,
                                Status = OMS.Shared.Common.Enums.Pallet.PalletStatus.Available,
                                Type = FreightPackingType.Carton,
                                Warehouse = warehouse
                            }).ToList();

                            var newSavedPallets = await _palletService.BulkSaveAsync(newPallets);

                            // The saved units join the loaded ones, so they get view models and
                            // numbering with the rest.
                            pallets.AddRange(newSavedPallets);

                            break;
                        }
                }
            }

            #endregion Packaging

            // Collects the orders already standing on any loaded unit. Example: order 10 is handed
            // in and its unit also holds order 11, so ids {10, 11} are loaded, and the lines of
            // order 11 show up as well.
            var allReOpenedShipOrders = new List<long>();

            foreach (var pallet in pallets)
            {
                var palletShipOrderIds = pallet.ShipOrders?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

                if (palletShipOrderIds != null && palletShipOrderIds.Any())
                {
                    allReOpenedShipOrders.AddRange(palletShipOrderIds);
                }
            }

            if (allReOpenedShipOrders.Any())
            {
                foreach (var shipOrderId in allReOpenedShipOrders)
                {
                    shipOrderIds.Add(shipOrderId);
                }

                // Distinct keeps each order once even when it sits on several units or was handed
                // in.
                shipOrderIds = shipOrderIds.Distinct().ToList();
            }

            var bulkAssignInfo = await _palletService.LoadBulkAssignPalletInfoAsync(shipOrderIds);

            // The not-reserved check covers the widened order set, and its result feeds both
            // IsNegativeIssue and HasNegative.
            var notReserved = await _shipOrderItemService.HasNotReserved(shipOrderIds);

            IsNegativeIssue = notReserved;
            HasNegative = notReserved;

            // Only lines with quantity left to place can become unassigned rows.
            bulkAssignInfo = bulkAssignInfo.Where(x => x.NotAssignedQty > 0).ToList();

            var items = MapUnassignedItems(bulkAssignInfo);

            UnassignedItems = new ObservableRangeCollection<BulkAssignPalletItemViewModel>(items);

            var palletIds = pallets.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Assigned lines are loaded by unit, not by order, so lines of every order on those
            // units appear; MapAssignedItems marks the ones whose order is not in ShipOrders as
            // linked.
            var assignedItems = await _palletService.LoadAssignedItemsByPallets(palletIds);

            var mappedAssignedItems = MapAssignedItems(assignedItems);

            AssignedItems = new ObservableRangeCollection<BulkAssignPalletItemViewModel>(mappedAssignedItems);

            var palletViewModels = await MapPalletsAsync(pallets);

            Pallets = new ObservableRangeCollection<BulkAssignPalletViewModel>(palletViewModels);

            // Because the collections are new objects, each needs its own default view, and the
            // filters must be attached again on every load.
            AssignedItemsView = CollectionViewSource.GetDefaultView(AssignedItems);
            AssignedItemsView.Filter = AssignedItemsFilter;

            UnassignedItemsView = CollectionViewSource.GetDefaultView(UnassignedItems);
            UnassignedItemsView.Filter = UnassignedItemsFilter;

            // With no units, SelectedPallet is null; SearchItemAsync then creates a unit before
            // scanning.
            SelectedPallet = Pallets?.FirstOrDefault();

            // Re-runs the filter so the current linked-order setting and item filter apply to the
            // new rows.
            UnassignedItemsView.Refresh();

            RaiseCanExecuteChanged();

            return true;
        }

        /// <summary>
        /// Sends the full in-memory state to the ship order item service: every assigned and
        /// unassigned row (hidden linked rows included, since the raw collections are used), the
        /// saved units split by whether any assigned row points at them, and the ids of the launch
        /// orders. Example: units 5, 6 and 7 with rows only on 5 and 7 give newPalletIds [5, 7] and
        /// unsaveOldPallets [6].
        /// </summary>
        private async Task<bool> SaveInternalAsync()
        {
            var items = AssignedItems.Select(x => x.Model).ToList();

            var assignedToPallets = items.Where(x => x.PalletId.HasValue)
                .Select(x => x.PalletId)
                .ToList();

            var unassignedItems = UnassignedItems.Select(x => x.Model).ToList();

            // Units without an id take no part in the split.
            var itemsPallets = Pallets
                .Where(x => x.Model.Id.HasValue)
                .ToList();

            var newsPallets = itemsPallets.Where(x => assignedToPallets.Any(p => p == x.Model.Id)).ToList();
            var oldPallets = itemsPallets.Where(x => assignedToPallets.All(p => p != x.Model.Id)).ToList();

            var newPalletIds = newsPallets.Select(x => x.Model.Id.Value).ToList();
            var unsaveOldPallets = oldPallets.Select(x => x.Model.Id.Value).ToList();

            // Orders added from the linked dialog lack InitialOrder and are therefore not in this
            // list.
            var shipOrderInitialIds = ShipOrders.Where(x => x.InitialOrder && x.Id.HasValue).Select(x => x.Id.Value).ToList();

            return await _shipOrderItemService.BulkAssignPalletAsync(items, unassignedItems, newPalletIds, unsaveOldPallets, shipOrderInitialIds);
        }

        /// <summary>
        /// Handles a move of several ticked rows to one unit. Their TotalQty values are summed for
        /// display (rows 4 and 6 give 10), and the dialog opens read-only, so it serves as a
        /// confirmation.
        /// </summary>
        private async Task MoveToPallet(BulkAssignPalletViewModel pallet)
        {
            var selectedUnassignedItems = UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>()
                .Where(x => x.Selected)
                .ToList();

            if (selectedUnassignedItems.Count == 0)
            {
                return;
            }

            // A null TotalQty counts as zero in the sum.
            var qty = selectedUnassignedItems.Sum(x => x.TotalQty ?? 0);

            ViewParams["InputModel"] = new AssignItemToPalletDialogInputModel
            {
                ItemName = SelectedUnassignedItem.ItemName,
                PalletName = pallet.Name,
                UseCases = false,
                Qty = qty,
                IsReadOnly = true
            };

            var dialog = new DialogControl<object>(typeof(AssignItemToPalletDialog));
            var result = await dialog.ShowDialog<object>(title: OMS.Resources.Dictionary.t_AssignToPallet);

            // Any decimal result moves every ticked row in full through MoveItemsInternal; the
            // decimal itself is not used.
            if (result is decimal unit)
            {
                MoveItemsInternal(pallet, selectedUnassignedItems);
            }
            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Moves the ticked visible rows to SelectedPallet without a dialog, or every visible row
        /// when none is ticked; rows hidden by the filters stay where they are.
        /// </summary>
        private void MoveAll()
        {
            var itemsToAssign = UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>()
                .Where(x => x.Selected)
                .ToList();

            if (itemsToAssign.Count == 0)
            {
                itemsToAssign = UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>().ToList();
            }

            MoveItemsInternal(SelectedPallet, itemsToAssign);
        }

        /// <summary>
        /// Each row moves its whole remaining quantity through ScanItem. The loop runs over a
        /// separate list, so ScanItem removing emptied rows from UnassignedItems does not disturb
        /// the iteration. Passing false keeps SelectedAssignedItem from jumping to each new row.
        /// </summary>
        private void MoveItemsInternal(BulkAssignPalletViewModel pallet, IList<BulkAssignPalletItemViewModel> unassignedItems)
        {
            foreach (var unassignedItem in unassignedItems)
            {
                ScanItem(unassignedItem.GetFullQty(CanShowCases), unassignedItem, pallet, false);
            }
            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Creates one unit and selects it. With a default unit location for the warehouse, the
        /// unit is generated, saved and added without asking. Without one, the unit edit dialog
        /// opens. It can return a single unit, a list of units through ViewParams, or both.
        /// </summary>
        private async Task CreatePalletAsync()
        {
            // Wait(true) here is matched by Wait(false) on both exit paths below.
            Wait(true);

            var companySettings = await _companySettingsProvider.Get();
            var defaultPalletPackageItem = companySettings.DefaultPalletPackageItem;
            var defaultPalletLocation = await _inventoryLocationService.LoadDefaultPalletLocationByWarehouseAsync(WarehouseId);
            var warehouse = await _warehouseService.Get(WarehouseId);

            if (defaultPalletLocation != null)
            {
                // The numbering call receives the distinct orders of the rows still unassigned;
                // once everything is placed, this list is empty.
                var shipOrderIds = UnassignedItems.Select(x => x.ShipOrderId).Distinct().ToList();
                var name = await _palletService.GenerateNumberAsync(shipOrderIds, _terms.NumberSubType, warehouse?.Id);

                var newPallet = new PalletDto
                {
                    Name = name,
                    Warehouse = warehouse,
                    InventoryLocation = defaultPalletLocation,
                    Status = OMS.Shared.Common.Enums.Pallet.PalletStatus.Available,
                    Package = defaultPalletPackageItem,
                    Type = FreightPackingType.Carton
                };

                // SaveAsync returns the stored unit, whose barcode is used to read it back as a
                // list model.
                newPallet = await _palletService.SaveAsync(newPallet);

                var newSavedPallet = await _palletService.LoadByBarcodeAsync(newPallet.Barcode);

                // AddPalletInternalAsync needs the list model loaded by barcode, not the saved
                // entity, and numbers the unit after the existing ones.
                var palletViewModel = await AddPalletInternalAsync(newSavedPallet);
                SelectedPallet = palletViewModel;
                Wait(false);
                // The linked-order counter is refreshed in the background; the method does not
                // wait for it.
                LoadOrdersToAssignAsync().Forget();
                // This path ends here, so it clears the Wait state itself and skips the focus
                // reset at the end of the method.
                return;
            }
            else
            {
                // The dialog reads its start values from ViewParams: a carton type, the warehouse
                // record, no id for a new unit, and the current orders as name entries.
                ViewParams["AdditionalData"] = FreightPackingType.Carton;
                ViewParams["Warehouse"] = warehouse;
                ViewParams["Id"] = null;
                ViewParams["InputParameter"] = true;

                ViewParams["ShipOrderNumbers"] = ShipOrders.Select(x => (NameDto) x).ToList();
                ViewParams["IsOutboundHandlingUnitContext"] = true;

                OMS.View.Core.Models.DialogResult createAndOpenPallets;

                // The finally block clears the context flag even if the dialog throws, so later
                // dialogs reading the shared ViewParams do not see it.
                try
                {
                    createAndOpenPallets = _navigationExplorer.ShowGeneratePalletDialog(UnitEditDialogTitle);
                }
                finally
                {
                    ViewParams["IsOutboundHandlingUnitContext"] = false;
                }

                // A single unit returned by the dialog is read back by barcode and selected, just
                // as on the automatic path.
                if (createAndOpenPallets.OutputResult is PalletDto pallet)
                {
                    var newSavedPallet = await _palletService.LoadByBarcodeAsync(pallet.Barcode);

                    var palletViewModel = await AddPalletInternalAsync(newSavedPallet);
                    SelectedPallet = palletViewModel;
                    LoadOrdersToAssignAsync().Forget();
                }

                // Units that the dialog leaves under "OutputParameter" are added as well; the
                // first of them becomes the selected unit, replacing a unit selected just above.
                if (ViewParams.HasValue<IList<PalletListModel>>("OutputParameter"))
                {
                    var resultPallet = ViewParams.Get<IList<PalletListModel>>("OutputParameter");

                    var viewModels = await AddPalletListInternalAsync(resultPallet);

                    SelectedPallet = viewModels.FirstOrDefault();
                }
            }

            Wait(false);
            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Units are added one at a time, so each gets the next Index in turn.
        /// </summary>
        private async Task<IList<BulkAssignPalletViewModel>> AddPalletListInternalAsync(IList<PalletListModel> pallets)
        {
            var result = new List<BulkAssignPalletViewModel>();

            foreach (var pallet in pallets)
            {
                var viewModel = await AddPalletInternalAsync(pallet);
                result.Add(viewModel);
            }

            return result;
        }

        private async Task<BulkAssignPalletViewModel> AddPalletInternalAsync(PalletListModel palletListDto)
        {
            var palletViewModel = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletViewModel>();
            palletViewModel.ParentViewModel = this;
            palletViewModel.Model = palletListDto;
            // Index is computed before the add. Example: with 2 units on screen, the new one gets
            // Index 3.
            palletViewModel.Index = Pallets.Count + 1;

            // The view model is initialised before it is added to Pallets.
            await palletViewModel.Initialize();
            Pallets.Add(palletViewModel);

            return palletViewModel;
        }

        /// <summary>
        /// New units are blocked only by IsShipped.
        /// </summary>
        private bool CanCreatePallet()
        {
            return !IsShipped;
        }

        /// <summary>
        /// Opens the assign dialog for one row, or hands over to MoveToPallet when more than one
        /// visible row is ticked. With one or no ticked rows, the highlighted row is used, and
        /// nothing happens if no row is highlighted or no unit is given. The dialog is prefilled in
        /// cases when cases are shown and the row has a non-zero case quantity, otherwise in
        /// pieces. Example: CasesQty 2, TotalQty 24 and cases on prefill 2.
        /// </summary>
        private async Task<bool> AssignItemToPalletAsync(BulkAssignPalletViewModel pallet)
        {
            if (pallet == null)
            {
                return false;
            }

            var itemCount = UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>().Count(x => x.Selected);
            if (itemCount > 1)
            {
                await MoveToPallet(pallet);
                return true;
            }

            if (SelectedUnassignedItem == null)
            {
                return false;
            }

            ViewParams["InputModel"] = new AssignItemToPalletDialogInputModel
            {
                ItemName = SelectedUnassignedItem.ItemName,
                PalletName = pallet.Name,
                UseCases = CanShowCases && SelectedUnassignedItem.CasesQty.HasValue,
                Qty = CanShowCases && SelectedUnassignedItem.CasesQty.GetValueOrDefault() != 0 ? SelectedUnassignedItem.CasesQty : SelectedUnassignedItem.TotalQty
            };

            var dialog = new DialogControl<object>(typeof(AssignItemToPalletDialog));
            var result = await dialog.ShowDialog<object>(title: OMS.Resources.Dictionary.t_AssignToPallet);

            // The entered decimal is passed to ScanItem, which counts it in cases or pieces
            // according to CanShowCases.
            if (result is decimal unit)
            {
                ScanItem(unit, SelectedUnassignedItem, pallet);
            }

            SetFocusOnSearchQuery();
            return true;
        }

        /// <summary>
        /// Rows of linked orders are hidden unless ShowLinkedOrders is on; the remaining rows pass
        /// when there is no item filter or when their item is in it. Example: _itemIds [42] shows
        /// only rows of item 42, and a non-row object never passes.
        /// </summary>
        private bool UnassignedItemsFilter(object obj)
        {
            if (obj is BulkAssignPalletItemViewModel model)
            {
                if (model.IsLinkedOrder && !ShowLinkedOrders)
                {
                    return false;
                }

                if (_itemIds == null || _itemIds.Count == 0)
                {
                    return true;
                }

                return _itemIds.Contains(model.Model.ItemId);
            }

            return false;
        }

        /// <summary>
        /// The assigned grid follows the same linked-order and item filters as the unassigned one.
        /// </summary>
        private bool AssignedItemsFilter(object obj)
        {
            return UnassignedItemsFilter(obj);
        }

        /// <summary>
        /// The barcode a scanned or typed input stands for: the input without surrounding blanks;
        /// blank input gives an empty result.
        /// </summary>
        private static string CheckBarcodeScan(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();
        }

        /// <summary>
        /// Closes the screen; without a confirmation asked for, the close confirmation is skipped.
        /// </summary>
        private void Close(bool confirm)
        {
            ForceClose = !confirm;
            NavigationManager.CloseOwnerByViewModel(this);
        }

        /// <summary>
        /// Handles a scanned or typed barcode. Exactly one matching item is checked by
        /// HasErrorMessage, and on error a beep plays and the field clears. Otherwise a unit is
        /// made available and a quantity moves to the selected unit. Several matches or none set
        /// the matching message and beep. Every path clears the field and puts focus back, so the
        /// next scan can follow.
        /// </summary>
        private async Task SearchItemAsync(string value)
        {
            var barcode = CheckBarcodeScan(value);

            if (string.IsNullOrEmpty(barcode))
            {
                return;
            }

            var filter = new SellingItemFilter
            {
                Name = barcode,
                UomType = UnitOfMeasureBusinessObjectType.Piece,
                IncludeAssemblyItems = true,
                SearchOnlyByBarcode = true,
                Skip = 0,
                Take = int.MaxValue
            };

            var items = await _itemService.Search(filter);
            if (items.Count == 1)
            {
                var item = items.First();

                // The single result is expected to carry an id; the cast uses it directly.
                var itemId = (long)item.Id;

                if (await HasErrorMessage(itemId))
                {
                    _soundManager.PlayPosErrorBeepSound();

                    ClearSearchField();
                    SetFocusOnSearchQuery();
                    return;
                }

                // HasErrorMessage has already rejected items without an unassigned row, so a row
                // is found here. It is the first one for the item in the whole collection, which
                // can belong to any order and can be a hidden linked row.
                var unassignedItem = UnassignedItems.FirstOrDefault(x => x.ItemId == item.Id);

                // The first scan on a screen without units creates one; if creation ends with no
                // unit selected (for example a cancelled dialog), the scan is dropped with a beep.
                if (Pallets.Count == 0)
                {
                    await CreatePalletAsync();

                    if (SelectedPallet == null)
                    {
                        ClearSearchField();
                        ClearErrorMessage();
                        SetFocusOnSearchQuery();
                        _soundManager.PlayPosErrorBeepSound();

                        return;
                    }
                }

                // One scan moves one case or one piece, capped at what the row has left. Example:
                // 0.5 cases left gives 0.5; with AssignFullQty on, the whole remainder moves.
                var casesQty = 1.0m;
                var totalQty = unassignedItem?.GetFullQty(CanShowCases) ?? 0;

                if (AssignFullQty || casesQty > totalQty)
                {
                    casesQty = totalQty;
                }

                ScanItem(casesQty, unassignedItem, SelectedPallet);
                ClearSearchField();
                SetFocusOnSearchQuery();
            }
            else if (items.Count > 1)
            {
                ClearSearchField();
                // The message is set without awaiting, before the beep; with a count above one,
                // the method returns on its first check.
                HasErrorMessage(null, items.Count).Forget();
                SetFocusOnSearchQuery();
                _soundManager.PlayPosErrorBeepSound();
            }
            else
            {
                ClearSearchField();
                HasErrorMessage(null).Forget();
                SetFocusOnSearchQuery();
                _soundManager.PlayPosErrorBeepSound();
            }
        }

        /// <summary>
        /// An item counts as fully scanned when no unassigned row of it is left but at least one
        /// assigned row exists, across all orders and units, hidden rows included.
        /// </summary>
        private bool IsFullyScanned(long itemId)
        {
            var hasUnassignedItems = UnassignedItems.Any(x => x.ItemId == itemId);
            var hasAssignedItemsItems = AssignedItems.Any(x => x.ItemId == itemId);

            return !hasUnassignedItems && hasAssignedItemsItems;
        }

        /// <summary>
        /// Deletes a saved unit after a Yes answer. Lines of orders in scope are unlinked at the
        /// service and their full quantity returns to the unassigned rows. Lines of linked orders
        /// simply leave the assigned collection. Then the unit goes, the rest are renumbered, and
        /// the service unassigns it from the affected and launch orders.
        /// </summary>
        private async Task<bool> DeletePalletAsync(BulkAssignPalletViewModel selectedPallet)
        {
            if (selectedPallet?.Model?.Id == null)
            {
                return false;
            }

            var message = _messageDialog.Show(OMS.Resources.Dictionary.m_deletePallet, MessageType.Question, MessageBoxButton.YesNo);

            if (message != MessageBoxResult.Yes)
            {
                return false;
            }

            var palletId = selectedPallet.Model.Id.Value;
            var items = AssignedItems.Where(x => x.PalletId == palletId).ToList();

            // Only non-linked rows are unlinked at the service here; linked rows keep their place
            // on the unit in stored data.
            var unassingedOrderItems = items.Where(x => x.IsLinkedOrder == false).Select(x => x.ShipOrderItemId).ToList();

            await _palletService.UnlinkPalletAsync(palletId, unassingedOrderItems);

            var unassignedItems = items.Where(x => x.IsLinkedOrder == false).ToList();

            var unassignOrders = unassignedItems.Select(x => x.ShipOrderId).Distinct().ToList();
            var initialShipOrders = ShipOrders.Where(x => x.Id.HasValue && x.InitialOrder).Select(x => x.Id.Value).ToList();

            // The launch orders are always included. Example: rows of order 10 with launch orders
            // 10 and 12 give [10, 12].
            unassignOrders.AddRange(initialShipOrders);
            unassignOrders = unassignOrders.Distinct().ToList();

            foreach (var unassignedItem in unassignedItems)
            {
                // Each row returns its whole quantity and is removed once empty, through the same
                // path as the row's remove command.
                RemoveAssignedItem(unassignedItem);
            }

            var linkedItems = items.Where(x => x.IsLinkedOrder).ToList();

            foreach (var item in linkedItems)
            {
                AssignedItems.Remove(item);
            }

            Pallets.Remove(selectedPallet);
            // Renumbering keeps Index continuous. Example: deleting unit 2 of 3 leaves the former
            // 1 and 3 as 1 and 2.
            for (var i = 0; i < Pallets.Count; i++)
            {
                Pallets[i].Index = i + 1;
            }

            // Runs after the local state is updated, so a failure here leaves the screen already
            // showing the unit removed.
            await _palletService.UnassignPalletsAsync(selectedPallet.Model.Id.Value, unassignOrders);

            SelectedPallet = Pallets.FirstOrDefault();

            LoadOrdersToAssignAsync().Forget();
            SetFocusOnSearchQuery();
            return true;
        }

        /// <summary>
        /// Returns the row's entire quantity to its unassigned line; the row leaves the assigned
        /// collection once it reaches zero.
        /// </summary>
        private void RemoveAssignedItem(BulkAssignPalletItemViewModel assignedItem)
        {
            var fullQty = assignedItem.GetFullQty(CanShowCases);

            DecreaseQtyInternal(assignedItem, fullQty);
            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Clears the item search text and returns focus to the scan field; the item filter from
        /// the last search is left as it is.
        /// </summary>
        private void ClearSearchQuery()
        {
            SearchItemsQuery = null;

            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Returns one case or one piece, depending on CanShowCases, from an assigned row to its
        /// unassigned line.
        /// </summary>
        private void DecreaseQty(BulkAssignPalletItemViewModel assignedItem)
        {
            DecreaseQtyInternal(assignedItem);
            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Reverses ScanItem. The assigned row is decreased by qty, and the unassigned row of the
        /// same order line and item is increased by the same amount. If that row no longer exists,
        /// a zero row is rebuilt from the assigned row's data and then increased, which is how a
        /// fully placed line reappears. Example: 3 pieces on unit A with no unassigned row;
        /// decreasing 1 leaves 2 on A and a new unassigned row with 1.
        /// </summary>
        private void DecreaseQtyInternal(BulkAssignPalletItemViewModel assignedItem, decimal qty = 1.0m)
        {
            assignedItem.Decrease(CanShowCases, qty);

            // Units are not part of the match, so returns from rows of the same line on different
            // units all flow into one unassigned row.
            var unassingedItem = UnassignedItems.FirstOrDefault(x =>
                (x.ShipOrderItemId == assignedItem.ShipOrderItemId &&
                x.ItemId == assignedItem.ItemId));

            if (unassingedItem != null)
            {
                unassingedItem.Increase(CanShowCases, qty);
            }
            else
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletItemViewModel>();

                viewModel.Model = new BulkAssignPalletItemModel
                {
                    ItemId = assignedItem.ItemId.Value,
                    ImageId = assignedItem.ImageId,
                    ShipOrderItemId = assignedItem.Model.ShipOrderItemId,
                    ShipOrderId = assignedItem.Model.ShipOrderId,
                    ShipOrderNumber = assignedItem.Model.ShipOrderNumber,
                    CustomerId = assignedItem.Model.CustomerId,
                    CustomerName = assignedItem.Model.CustomerName,
                    ItemName = assignedItem?.ItemName,
                    ItemDescription = assignedItem?.ItemDescription,
                    CasesQty = (long)0,
                    TotalQty = (long)0,
                    UnitPerCase = assignedItem?.UnitPerCase,
                    PalletId = null,
                    Amount = assignedItem?.Model.Amount ?? 0,
                    SkuBarcode = assignedItem.SkuBarcode,
                    UpcBarcode = assignedItem.UpcBarcode,
                    BarcodeForPrint = assignedItem.BarcodeForPrint,
                    ManufacturerPartNumber = assignedItem.ManufacturerPartNumber,
                    Brand = assignedItem.Brand,
                    Tags = assignedItem.Tags,
                    CanCreateLabel = assignedItem.CanCreateLabel
                };
                viewModel.ParentViewModel = this;
                // A rebuilt row keeps the linked flag, so the filter treats it as it treated the
                // assigned row.
                viewModel.IsLinkedOrder = assignedItem.IsLinkedOrder;

                viewModel.Increase(CanShowCases, qty);
                viewModel.Initialize().Forget();
                UnassignedItems.Add(viewModel);
            }

            // An assigned row leaves the collection only when it has reached zero; a partial
            // decrease keeps it.
            if (assignedItem.IsZeroQty())
            {
                AssignedItems.Remove(assignedItem);
            }

            UpdateRowsCount();
        }

        /// <summary>
        /// Moves qty from an unassigned row to the assigned row of the same order line, item and
        /// unit. The assigned row is created at zero and increased when it is missing. The
        /// unassigned row is removed when it reaches zero. Example: 5 pieces left, qty 2, unit A
        /// without a row gives a new assigned row of 2 on A and 3 left unassigned. The error state
        /// is cleared and the counts refreshed.
        /// </summary>
        private void ScanItem(decimal qty, BulkAssignPalletItemViewModel unassignedItem, BulkAssignPalletViewModel pallet, bool moveSelectedAssignedItem = true)
        {
            var assignedItem = AssignedItems.FirstOrDefault(x =>
                x.ShipOrderItemId == unassignedItem.ShipOrderItemId
                && x.ItemId == unassignedItem?.ItemId
                && x.PalletId == pallet.Model.Id);

            if (assignedItem == null)
            {
                assignedItem = DependencyLocatorBase.DependencyContainer.Resolve<BulkAssignPalletItemViewModel>();

                assignedItem.Model = new BulkAssignPalletItemModel
                {
                    ItemId = unassignedItem.ItemId.Value,
                    ImageId = unassignedItem.ImageId,
                    ShipOrderItemId = unassignedItem.Model.ShipOrderItemId,
                    ShipOrderId = unassignedItem.Model.ShipOrderId,
                    ShipOrderNumber = unassignedItem.Model.ShipOrderNumber,
                    CustomerId = unassignedItem.Model.CustomerId,
                    CustomerName = unassignedItem.Model.CustomerName,
                    ItemName = unassignedItem.ItemName,
                    ItemDescription = unassignedItem.ItemDescription,
                    SkuBarcode = unassignedItem.SkuBarcode,
                    UpcBarcode = unassignedItem.UpcBarcode,
                    BarcodeForPrint = unassignedItem.BarcodeForPrint,
                    ManufacturerPartNumber = unassignedItem.ManufacturerPartNumber,
                    CasesQty = (long)0,
                    TotalQty = (long)0,
                    UnitPerCase = unassignedItem?.UnitPerCase,
                    PalletId = pallet.Model.Id,
                    Brand = unassignedItem.Brand,
                    Tags = unassignedItem.Tags,
                    CanCreateLabel = unassignedItem.CanCreateLabel
                };
                assignedItem.ParentViewModel = this;
                // The new assigned row inherits the linked flag, so both grids filter it the same
                // way.
                assignedItem.IsLinkedOrder = unassignedItem.IsLinkedOrder;

                assignedItem.Increase(CanShowCases, qty);
                assignedItem.Initialize().Forget();
                AssignedItems.Add(assignedItem);
            }
            else
            {
                assignedItem.Increase(CanShowCases, qty);
            }

            // The decrease uses the same qty and case mode as the increase above, so the total
            // over both collections stays the same.
            unassignedItem.Decrease(CanShowCases, qty);

            if (unassignedItem.IsZeroQty())
            {
                UnassignedItems.Remove(unassignedItem);
            }

            // The target unit and scanned row become the current selection; bulk moves pass false
            // so the assigned selection stays where it was.
            SelectedPallet = pallet;
            SelectedUnassignedItem = unassignedItem;

            if (moveSelectedAssignedItem)
            {
                SelectedAssignedItem = assignedItem;
            }

            ClearErrorMessage();

            UpdateRowsCount();
        }

        /// <summary>
        /// Despite the query-like name, this also reports the problem: it sets ErrorMessage, or
        /// IsNegativeIssue for unreserved stock, and returns true. Checks in order: more than one
        /// match, no id, already fully scanned, not reserved in the orders of ShipOrders, and no
        /// row of the item at all. Returns false only when the item has quantity left to place.
        /// </summary>
        private async Task<bool> HasErrorMessage(long? itemId, int itemsCount = 1)
        {
            if (itemsCount > 1)
            {
                ErrorMessage = OMS.Resources.Dictionary.m_BulkAssignPallet_FoundMoreThanOneItem;
                return true;
            }

            if (!itemId.HasValue)
            {
                ErrorMessage = OMS.Resources.Dictionary.m_BulkAssignPallet_ItemDoesNotExist;
                return true;
            }

            if (IsFullyScanned(itemId.Value))
            {
                ErrorMessage = OMS.Resources.Dictionary.m_BulkAssignPallet_ItemAlreadyAded;
                return true;
            }

            var shipOrderIds = ShipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // An unreserved item is reported through IsNegativeIssue alone, without a message.
            if (await _shipOrderItemService.IsNotReserved(itemId.Value, shipOrderIds))
            {
                IsNegativeIssue = true;
                return true;
            }

            var hasUnassignedItems = UnassignedItems.Any(x => x.ItemId == itemId);
            var hasAssignedItemsItems = AssignedItems.Any(x => x.ItemId == itemId);

            // An item without any row in either collection is not part of these orders.
            if (!hasUnassignedItems && !hasAssignedItemsItems)
            {
                ErrorMessage = OMS.Resources.Dictionary.m_BulkAssignPallet_ItemDoesNotExist;
                return true;
            }

            return false;
        }

        /// <summary>
        /// HasNegative is left untouched, so the load-time warning survives a cleared scan error.
        /// </summary>
        private void ClearErrorMessage()
        {
            ErrorMessage = null;
            IsNegativeIssue = false;
        }

        /// <summary>
        /// Writes the backing fields and raises both properties, so the bound fields clear without
        /// going through any setter logic.
        /// </summary>
        private void ClearSearchField()
        {
            _searchQuery = null;
            _externalSearchQuery = string.Empty;

            RaisePropertyChanged(() => SearchQuery);
            RaisePropertyChanged(() => ExternalSearchQuery);
        }
        #endregion Private Methods


        /// <summary>
        /// One packaging entry is built for each carton label per unit (the company's default carton
        /// label quantity for units) from the default package item. With no default package item,
        /// the list stays empty.
        /// </summary>
        private async Task PrintCaseLabelAsync()
        {
            // Only ticked rows visible in the assigned grid are printed.
            var selectedItems = GetCurrentAssignedItems().Where(x => x.Selected).ToList();

            #region Packaging

            var companySettings = await _companySettingsProvider.Get();
            PackageItemDto packagingItem = companySettings.DefaultPackageItem;

            var packages = new List<PackagingItemModel>();
            if (packagingItem != null)
            {
                // A missing setting counts as one entry; a setting of 0 gives no entries, so the
                // labels print without boxes. Example: 3 gives three entries.
                for (var i = 0; i < (companySettings.DefaultCartonLabelQtyForPallets ?? 1); i++)
                {
                    var packagingItemModel = new PackagingItemModel
                    {
                        Item = packagingItem,
                        ShippingTypeDescription = OMS.Resources.Dictionary.t_UPSCarton
                    };

                    packages.Add(packagingItemModel);
                }
            }

            #endregion Packaging

            await PrintLabelsAsync(selectedItems, packages);
        }

        /// <summary>
        /// Prints the case labels of the rows on the case label printer. With packaging entries the
        /// cases print in their boxes, one copy for each entry.
        /// </summary>
        private async Task PrintLabelsAsync(IList<BulkAssignPalletItemViewModel> items, IList<PackagingItemModel> packages)
        {
            // The case label helper receives the row models. The flag that follows is set by
            // whether any packaging entries exist. Example: 3 entries pass true and labelsCount 3;
            // none pass false and labelsCount 1.
            var models = items.Select(x => x.Model).ToList();

            await _shipOrderLabelPrintHelper.PrintCaseLabelsByPallets(null, models, packages.Count > 0, false, null,
                labelsCount: packages.Count > 0 ? packages.Count : 1);
        }

        #region Check

        /// <summary>
        /// The case label command is available while at least one visible assigned row is ticked.
        /// </summary>
        private bool PrintCaseLabel()
        {
            return GetCurrentAssignedItems().Any(x => x.Selected);
        }

        /// <summary>
        /// Collects the ticked visible rows of both grids, asks for a copy count, and prints item
        /// labels for all of them; a cancelled dialog prints nothing but still returns focus to the
        /// scan field.
        /// </summary>
        private async Task BulkPrintItemLabelAsync()
        {
            var selectedItems = UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>().Where(x => x.Selected).ToList();
            var selectedAssignedItems = AssignedItemsView.OfType<BulkAssignPalletItemViewModel>().Where(x => x.Selected).ToList();

            selectedItems.AddRange(selectedAssignedItems);

            var companySettings = await _companySettingsProvider.Get();

            var dialogPrint = new DialogControl<object>(typeof(PrintLabelsCountDialog));
            var dialogResult = await dialogPrint.ShowDialog<object>(title: OMS.Resources.Dictionary.t_PrintLabel);

            switch (dialogResult)
            {
                case int printLabelsCount:
                    await PrintItemLabelInternalAsync(selectedItems, printLabelsCount);
                    break;
            }

            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Before the first load both views are null and the command is off; otherwise any ticked
        /// visible row in either grid enables it.
        /// </summary>
        private bool CanBulkPrintItemLabel()
        {
            if (UnassignedItemsView == null && AssignedItemsView == null)
            {
                return false;
            }

            var hasSelectedUnassignedItems = GetCurrentUnassignedItems().Any(x => x.Selected);

            return hasSelectedUnassignedItems || GetCurrentAssignedItems().Any(x => x.Selected);
        }

        /// <summary>
        /// Prints for the highlighted unassigned row, not for the ticked rows.
        /// </summary>
        private async Task PrintItemLabelAsync()
        {
            var selectedItem = SelectedUnassignedItem;

            var companySettings = await _companySettingsProvider.Get();

            var dialogPrint = new DialogControl<object>(typeof(PrintLabelsCountDialog));
            var dialogResult = await dialogPrint.ShowDialog<object>(title: OMS.Resources.Dictionary.t_PrintLabel);

            switch (dialogResult)
            {
                case int printLabelsCount:
                    await PrintItemLabelInternalAsync(new List<BulkAssignPalletItemViewModel> { selectedItem }, printLabelsCount);
                    break;
            }

            SetFocusOnSearchQuery();
        }

        /// <summary>
        /// Builds one label entry per row, with price hidden, the current time and the company
        /// name, and sends the entries to the item label printer and size from the local printer
        /// settings. Example: 2 rows with count 3 give two entries, each with CopiesCount 3; the
        /// count is also passed to the print call.
        /// </summary>
        private async Task PrintItemLabelInternalAsync(IList<BulkAssignPalletItemViewModel> items, int labelsCount = 1)
        {
            var companySettings = await _companySettingsProvider.Get();

            var printerDeviceSetting = _printerSettingManager.Settings;
            var printerName = printerDeviceSetting.ItemBarCodeLabelPrinter;

            var dataSource = new List<ItemLabelDataSource>();

            foreach (var item in items)
            {
                // The row decides which barcode is printed.
                var barcode = item.GetPrintBarcode();

                var itemLabelDataSource = new ItemLabelDataSource
                {
                    Id = item.ItemId,
                    Barcode = barcode,
                    Name = item.ItemName,
                    Description = item.ItemDescription,
                    CopiesCount = labelsCount,
                    HidePrice = true,
                    Brand = item.Brand,
                    Date = DateTime.Now,
                    CompanyName = companySettings.CompanyName,
                    ManufacturerPartNumber = item.ManufacturerPartNumber,
                };

                dataSource.Add(itemLabelDataSource);
            }

            await _labelPrintProvider.PrintItemLabel(printerDeviceSetting.ItemBarCodeLabelSize, dataSource, printerName, labelsCount);
        }


        #endregion Check

        /// <summary>
        /// The label is printed first because CreatePalletAsync then changes SelectedPallet to the
        /// new unit.
        /// </summary>
        private async Task PrintPalletLabelAndCreatePallet()
        {
            await PrintPalletLabelAsync();
            await CreatePalletAsync();
        }

        /// <summary>
        /// Two paths. If the current unit has an order with a cart, address labels are printed for
        /// each such order, either with the built-in address layout or with the custom address
        /// layout of the printer's label size when one exists. If not, one address label per copy is printed for an order on
        /// the unit, chosen from the selected assigned rows, or from all rows when none are
        /// selected.
        /// </summary>
        private async Task PrintPalletLabelAsync()
        {
            // A unit with no order list gives null here, which the comparison below treats like
            // having no carts.
            var validCarts = SelectedPallet.ShipOrders?.Where(x => x.ShipOrderId.HasValue && x.CartId.HasValue).Any();

            if (validCarts == true)
            {
                var companySettings = await _companySettingsProvider.Get();

                var dialogPrint = new DialogControl<object>(typeof(PrintLabelsCountDialog));
                var dialogResult = await dialogPrint.ShowDialog<object>(title: OMS.Resources.Dictionary.t_PrintLabel);

                switch (dialogResult)
                {
                    case int printLabels:
                        PrinterSettingsModel printerDeviceSetting = _printerSettingManager.Settings;

                        var shipOrderPallets = SelectedPallet.ShipOrders.Where(x => x.ShipOrderId.HasValue && x.CartId.HasValue).ToList();

                        // Each copy reloads the address data and the custom layout list before
                        // printing. Example: 2 copies run the whole round twice.
                        for (var i = 0; i < printLabels; i++)
                        {
                            var sSource = await _shipOrderReportService.LoadPalletAddressDataSourcesByShipOrders(shipOrderPallets.Select(x => x.ShipOrderId.Value).ToList());

                            var isLabelPrinted = false;
                            var reports = await _customReportService.Load(new CustomReportFilter
                            {
                                Type = ReportTypes.PalletAddressLabel,
                                ReportSubType = (int?)printerDeviceSetting.PalletAddressLabelSize
                            });

                            #region Default Label Types Printing
                            // With no custom layout, each address row prints on the built-in label
                            // of the configured size.
                            if (reports.Count == 0)
                            {
                                foreach (var row in sSource)
                                {
                                    await _labelPrintProvider.PrintLabel(row, printerDeviceSetting.PalletAddressLabelSize);

                                    isLabelPrinted = true;
                                }
                                // If there are no address rows, the method ends at once, skipping
                                // the remaining copies.
                                if (isLabelPrinted == false)
                                    return;
                            }
                            #endregion

                            #region Custom Label Types Printing
                            else
                            {
                                // The custom address layout of the printer's label size is used.
                                CustomReportDto report = reports.FirstOrDefault();

                                var reportBase = await _reportSettingsCacheManager.GetById(report?.Id);

                                // When the layout cannot be loaded, the built-in address label of
                                // that size is used.
                                var reportControl = reportBase ?? _reportTypeInitializer.GetPalletAddressLabel((int?)printerDeviceSetting.PalletAddressLabelSize);

                                // The custom or built-in layout prints all address rows at once on
                                // the configured address label printer.
                                reportControl.DataSource = sSource.ToArray();

                                await PrintHelperEx.PrintReportAsync(reportControl, null, printerDeviceSetting.PalletAddressLabelPrinter);
                            }
                            #endregion

                        }

                        break;
                }
            }
            #region ReportType NotFound
            else
            {
                // The rows used to pick the order are the ticked visible assigned rows, or every
                // visible assigned row when none is ticked.
                var assignedItems = GetCurrentAssignedItems()
                    .Where(x => x.Selected)
                    .ToList();

                if (assignedItems.Count == 0)
                {
                    assignedItems = GetCurrentAssignedItems()
                      .ToList();
                }
                var dialogPrint = new DialogControl<object>(typeof(PrintLabelsCountDialog));
                var dialogResult = await dialogPrint.ShowDialog<object>(title: OMS.Resources.Dictionary.t_PrintLabel);

                switch (dialogResult)
                {
                    case int printLabels:
                        PrinterSettingsModel printerDeviceSetting = _printerSettingManager.Settings;

                        // Picks the first order on the unit that matches a chosen row by order id
                        // or order number; if none matches, the unit's first order is used.
                        var shipOrderPallet = SelectedPallet.ShipOrders.FirstOrDefault(x =>
                            (x.ShipOrderId.HasValue && x.CartId.HasValue) ||
                            assignedItems.Any(item => item.Model.ShipOrderId == x.Id || item.Model.ShipOrderNumber.Equals(x.Name)))
                            ?? SelectedPallet.ShipOrders.FirstOrDefault();

                        // A unit without orders prints nothing.
                        if (shipOrderPallet == null)
                        {
                            return;
                        }

                        for (var i = 0; i < printLabels; i++)
                        {
                            // One call per copy, each asking for a single label. The unit id goes
                            // along only when the unit is saved.
                            await _labelPrintProvider.PrintPalletAddressLabel(new PalletAddressLabelPrintModel
                            {
                                ShipOrderIds = new List<long> { shipOrderPallet.ShipOrderId.Value },
                                PalletIds = SelectedPallet.Model.Id.HasValue ? new List<long> { SelectedPallet.Model.Id.Value } : null,
                                LabelsCount = 1
                            });
                        }

                        break;
                }
            }
            #endregion

        }

        /// <summary>
        /// Saves, prints, shows the confirmation and closes without the close confirmation; if the
        /// save fails, nothing prints and the screen stays open.
        /// </summary>
        private async Task<bool> PickAndGenerateLabelAsync(BaseChildControl window)
        {
            var result = await AssignAndPrintPalletsAsync(window);

            if (!result)
            {
                return false;
            }

            await _messageDialog.ShowAsync(OMS.Resources.Dictionary.ShipOrder_AddressLabelsPrinted, MessageType.Info);

            Close(false);

            return true;
        }

        /// <summary>
        /// Enabled when any assigned row, ticked or not, can create a label. The second check holds
        /// whenever such a row exists, because that row's own order is in the set; with no such
        /// row, the command is disabled. Hidden rows count too, as the raw collection is read.
        /// </summary>
        private bool CanPick(BaseChildControl window)
        {
            var selectedItemsCanCreateLabel = AssignedItems.Any(x =>
                x.Selected && x.CanCreateLabel);

            if (selectedItemsCanCreateLabel)
            {
                return true;
            }

            var canCreateLabelShipOrderIds = AssignedItems
                .Where(x => x.CanCreateLabel)
                .Select(x => x.ShipOrderId)
                .Distinct();

            return AssignedItems.Any(x => canCreateLabelShipOrderIds.Contains(x.ShipOrderId));
        }

        /// <summary>
        /// Saves first; a failed save stops everything. It then picks the orders still without
        /// labels and loads address information for them and the saved units, keeping entries for
        /// orders in ShipOrders. Address, generic and unit labels print by the built-in or a custom
        /// route. Printed orders and units leave the screen, and the linked-order counter is
        /// refreshed.
        /// </summary>
        private async Task<bool> AssignAndPrintPalletsAsync(BaseChildControl window)
        {
            var result = await SaveInternalAsync();

            if (!result)
            {
                return false;
            }

            var companySettings = await _companySettingsProvider.Get();
            var printerSettings = _printerSettingManager.Settings;

            var palletIds = new List<NameDto>();
            var palletAddressInfo = new List<PalletAddressInfoDto>();

            // The list first receives one entry per order, then one per unit, each tagged with its
            // business object type.
            palletIds.AddRange(ShipOrders.Select(x => new NameDto
            {
                Id = x.Id,
                Name = x.Name,
                BusinessObjectType = BusinessObjectType.ShipOrder
            }));

            palletIds.AddRange(Pallets.Select(x => new NameDto
            {
                Id = x.Model.Id,
                Name = x.Model.Name,
                BusinessObjectType = BusinessObjectType.Pallet
            }));

            var shipOrders = await _shipOrderService.List(ShipOrders.Select(x => x.Id.Value).ToList());
            // Keeps only order entries whose order, matched by barcode against the entry name, has
            // no labels yet or was not returned. Example: A has labels, B has none, C is missing,
            // so B and C stay; all unit entries drop out here.
            palletIds = palletIds.Where(x => x.Id.HasValue)
                .Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.ShipOrder &&
                        ((shipOrders.FirstOrDefault(s => s.Barcode == x.Name) != null &&
                        (shipOrders.FirstOrDefault(s => s.Barcode == x.Name)).HasLabels != true) ||
                        shipOrders.FirstOrDefault(s => s.Barcode == x.Name) == null))
                .ToList();

            palletAddressInfo.AddRange(
                await _palletService.LoadPalletsAddressInfoByShipOrdersAsync(
                    Pallets.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList(),
                    palletIds.Select(x => x.Id.Value).ToList()));
            // Address entries of orders outside ShipOrders, compared by order number, are
            // discarded.
            palletAddressInfo = palletAddressInfo.Where(x => ShipOrders.Any(s => s.Name.Equals(x.ShipOrderNumber)))
                .ToList();

            // The printer's address label size chooses the custom layout subtype below.
            var palletAddress = printerSettings.PalletAddressLabelSize;

            // Each address label prints as many times as the company's label quantity for units;
            // an empty or zero setting means once.
            var labelsCount = companySettings.DefaultPalletLabelQtyForPallets is null or 0 ? 1 : companySettings.DefaultPalletLabelQtyForPallets.Value;

            var pallets = Pallets.Where(x => x.Model.Id.HasValue).Select(x => x.Model).ToList();

            var reports = await _customReportService.Load(new CustomReportFilter
            {
                Type = ReportTypes.PalletAddressLabel,
                ReportSubType = (int?)palletAddress
            });
            // A custom unit address layout switches to the custom report path. Without one, the
            // built-in address label report is used.
            CustomReportDto report = reports.FirstOrDefault();
            // Without a custom layout, all orders' address labels print in one batch after the
            // loop.
            if (report == null)
            {
                // Groups address entries by order. Example: (order 10, unit 1), (10, 2), (11, 2)
                // give 10 with [1, 2] and 11 with [2].
                var groupPalletAddressInfo = palletAddressInfo.GroupBy(
                    x => x.ShipOrderId,
                    (id, addressInfos) => new { ShipOrderId = id, PalletIds = addressInfos.Select(x => x.PalletId).ToList() });

                // Collects order ids for the single batch print after the loop.
                var dataSourceRows = new List<long>();
                foreach (var addressInfo in groupPalletAddressInfo)
                {
                    if (addressInfo.ShipOrderId.HasValue)
                    {
                        dataSourceRows.Add(addressInfo.ShipOrderId.Value);
                    }

                    // Each order's generic label print is wrapped in its own
                    // Wait(true)/Wait(false) pair.
                    Wait(true);

                    #region Packaging

                    var shipOrder = shipOrders.FirstOrDefault(so => so.Id == addressInfo.ShipOrderId);
                    // Generic labels print for orders that are not of the outbound handling unit
                    // type; an order missing from the loaded list also gets them, since the
                    // null-conditional makes the comparison unequal.
                    if (shipOrder?.ShipOrderType != OMS.Shared.Common.Enums.ShipOrders.ShipOrderType.OutboundHandlingUnit && addressInfo.ShipOrderId.HasValue)
                        await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(new List<long> { addressInfo.ShipOrderId.Value });

                    #endregion Packaging

                    Wait(false);
                }

                // Prints once for all orders with labelsCount copies; with no order ids, the batch
                // print is skipped.
                if (dataSourceRows.Count > 0)
                {
                    await _labelPrintProvider.PrintPalletAddressLabel(new PalletAddressLabelPrintModel
                    {
                        ShipOrderIds = dataSourceRows,
                        LabelsCount = labelsCount
                    });
                }

                // One information label is printed for each unit.
                await _labelPrintProvider.PrintLabelPallet(pallets.Select(x => x.Id));
            }
            else
            {
                // Same grouping as the built-in path, but each order prints on its own here.
                var groupPalletAddressInfo = palletAddressInfo.GroupBy(
                    x => x.ShipOrderId,
                    (id, addressInfos) => new { ShipOrderId = id, PalletIds = addressInfos.Select(x => x.PalletId).ToList() });

                // Each order gets its own address label call followed by its generic labels.
                foreach (var addressInfo in groupPalletAddressInfo)
                {
                    Wait(true);

                    // Each order's label is tied to its first unit only, and prints with the
                    // custom layout.
                    var firstPalletId = addressInfo.PalletIds.FirstOrDefault();
                    if (addressInfo.ShipOrderId.HasValue)
                    {
                        await _labelPrintProvider.PrintPalletAddressLabel(new PalletAddressLabelPrintModel
                        {
                            ShipOrderIds = new List<long> { addressInfo.ShipOrderId.Value },
                            PalletIds = firstPalletId.HasValue ? new List<long> { firstPalletId.Value } : null,
                            LabelsCount = labelsCount
                        });
                    }

                    #region Packaging

                    // The same type rule as the built-in path decides on generic labels.
                    var shipOrder = shipOrders.FirstOrDefault(so => so.Id == addressInfo.ShipOrderId);
                    if (shipOrder?.ShipOrderType != OMS.Shared.Common.Enums.ShipOrders.ShipOrderType.OutboundHandlingUnit && addressInfo.ShipOrderId.HasValue)
                        await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(new List<long> { addressInfo.ShipOrderId.Value });

                    #endregion Packaging

                    Wait(false);
                }

                // One information label is printed for each unit.
                await _labelPrintProvider.PrintLabelPallet(pallets.Select(x => x.Id));
            }

            // Every order and unit named in the printed address information leaves ShipOrders and
            // Pallets. Example: an entry for order "SO1" on unit 5 removes SO1 and unit 5. The
            // counter reload is awaited, unlike elsewhere.
            foreach (var blOrderNumber in palletAddressInfo)
            {
                var shipOrdersToRemove = ShipOrders.Where(x => x.Name.Equals(blOrderNumber.ShipOrderNumber)).ToList();

                foreach (var s in shipOrdersToRemove)
                {
                    ShipOrders.Remove(s);
                }

                var palletsToRemove = Pallets.Where(x => x.Model.Id == blOrderNumber.PalletId).ToList();

                foreach (var pallet in palletsToRemove)
                {
                    Pallets.Remove(pallet);
                }
            }

            await LoadOrdersToAssignAsync();

            return true;
        }

        /// <summary>
        /// A snapshot of the visible assigned rows in view order; an empty list before the first
        /// load.
        /// </summary>
        private IList<BulkAssignPalletItemViewModel> GetCurrentAssignedItems()
        {
            if (AssignedItemsView == null)
            {
                return new List<BulkAssignPalletItemViewModel>();
            }

            return AssignedItemsView.OfType<BulkAssignPalletItemViewModel>().ToList();
        }

        /// <summary>
        /// Same as GetCurrentAssignedItems for the unassigned grid.
        /// </summary>
        private IList<BulkAssignPalletItemViewModel> GetCurrentUnassignedItems()
        {
            if (UnassignedItemsView == null)
            {
                return new List<BulkAssignPalletItemViewModel>();
            }

            return UnassignedItemsView.OfType<BulkAssignPalletItemViewModel>().ToList();
        }

        /// <summary>
        /// Counts follow the filters, not the full collections.
        /// </summary>
        private void UpdateRowsCount()
        {
            AssignedRowsCount = GetCurrentAssignedItems().Count;
            UnassignedRowsCount = GetCurrentUnassignedItems().Count;
        }

        /// <summary>
        /// Only visible rows change their tick; rows hidden by the filters keep their state.
        /// </summary>
        private void SetSelectionAllAssignedItems(bool selected)
        {
            GetCurrentAssignedItems().ForEach(x => x.SetSelected(selected));
        }

        private void SetSelectionAllUnAssignedItems(bool selected)
        {
            GetCurrentUnassignedItems().ForEach(x => x.SetSelected(selected));
        }

        /// <summary>
        /// A fresh SetFocusModel with Focus true is assigned on every call, so the bound field
        /// receives a new object and a change notification each time.
        /// </summary>
        private void SetFocusOnSearchQuery()
        {
            _searchFieldFocusModel = null;
            SearchFieldFocusModel = new SetFocusModel { Focus = true };
        }

        /// <summary>
        /// Sends the customer ids, the ids of saved units on screen and the warehouse to the pallet
        /// service and shows the count it returns.
        /// </summary>
        private async Task LoadOrdersToAssignAsync()
        {
            var palletIds = Pallets.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();

            ShipOrdersToAssignCount = await _palletService.LoadLinkedShipOrdersCounters(_customerIds, palletIds, WarehouseId);
        }

        private async Task OpenLinkedShipOrdersAsync()
        {
            var skippedPalletIds = Pallets.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();

            // The order picker's view reads these when it starts, and closes with the ticked orders
            // through its dialog container, as the assign-to-pallet dialog does.
            ViewParams["CustomerId"] = _customerIds;
            // The saved units already on screen are handed over under "Ids".
            ViewParams["Ids"] = skippedPalletIds;
            ViewParams["WarehouseId"] = WarehouseId;

            var dialog = new DialogControl<IList<ShipOrderPalletDto>>(typeof(LinkedPalletOrdersDialog));
            var viewResult = await dialog.ShowDialog<object>();

            // A cancelled dialog leaves everything unchanged.
            if (viewResult == null)
            {
                return;
            }

            // The chosen orders are gathered by the unit they stand on.
            var pallets = viewResult
                .GroupBy(x => x.PalletId)
                .Select(x => new PalletListModel { Id = x.Key, Name = x.First().PalletName })
                .ToList();

            // For each chosen unit with an id, its assigned lines are loaded and processed line by
            // line.
            foreach (var pallet in pallets)
            {
                if (pallet?.Id == null)
                {
                    continue;
                }

                IList<BulkAssignPalletItemDto> viewModel = await _palletService.LoadAssignedItemsByPallets(new List<long> { pallet.Id.Value });

                foreach (var bulkAssignPalletItemDto in viewModel)
                {
                    // A line whose order number already matches an order in ShipOrders, compared
                    // ordinally, does not add an order; the loop moves on to the next line.
                    if (ShipOrders.Any(s => string.Equals(s.Name, bulkAssignPalletItemDto.ShipOrderNumber, System.StringComparison.Ordinal)))
                    {
                        var matchingShipOrderItems = AssignedItems
                            .Where(x => x.ShipOrderId == bulkAssignPalletItemDto.ShipOrderId)
                            .ToList();

                        matchingShipOrderItems.AddRange(
                            UnassignedItems.Where(x => x.ShipOrderId == bulkAssignPalletItemDto.ShipOrderId));

                        var result = MapAssignedItems(viewModel);

                        foreach (var mappedItem in result)
                        {
                            mappedItem.PalletId = pallet.Id;
                        }

                        matchingShipOrderItems.AddRange(result);

                        continue;
                    }

                    // The first line of a new order adds it to ShipOrders without InitialOrder.
                    // Later lines of that order then match the check above. Example: a unit with
                    // three lines of order 20 adds 20 once, on its first line.
                    var palletOrderModel = new PalletShipOrderModel
                    {
                        Name = bulkAssignPalletItemDto.ShipOrderNumber,
                        Id = bulkAssignPalletItemDto.ShipOrderId,
                        BusinessObjectType = OMS.Shared.Common.Enums.BusinessObjectType.ShipOrder,
                    };

                    ShipOrders.Add(palletOrderModel);

                    // The unit's lines are mapped as linked, and only those of this order with
                    // quantity left join the unassigned rows.
                    var unassignedItemsAdd = MapUnassignedItems(viewModel, true);
                    unassignedItemsAdd = unassignedItemsAdd.Where(x => x.ShipOrderId == bulkAssignPalletItemDto.ShipOrderId)
                        .ToList();

                    // Rows go straight into the backing collections, which are the same objects
                    // the views show.
                    _unassignedItems.AddRange(unassignedItemsAdd.ToList());

                    // Assigned rows are built as linked; those of this order get the chosen unit's
                    // id.
                    var assignedItems = MapAssignedItems(viewModel, true);

                    var mappedAssignedItems = assignedItems.Where(x => x.Model.ShipOrderId == bulkAssignPalletItemDto.ShipOrderId).ToList();

                    foreach (var model in mappedAssignedItems)
                    {
                        model.PalletId = pallet.Id;
                    }

                    _assignedItems.AddRange(assignedItems.ToList());
                }
            }

            // The counter refresh runs in the background; the refresh below re-runs the filter so
            // the new linked rows show or stay hidden by ShowLinkedOrders.
            LoadOrdersToAssignAsync().Forget();
            UnassignedItemsView.Refresh();
        }

        /// <summary>
        /// Opens the document by its business object type and id; an entry without an id does
        /// nothing.
        /// </summary>
        private void OpenDocument(OMS.Shared.Common.Models.INameModel model)
        {
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
        }
    }
}

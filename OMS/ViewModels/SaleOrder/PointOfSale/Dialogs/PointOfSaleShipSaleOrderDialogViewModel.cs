/*
 * Runs a point-of-sale dialog that ships lines of one sale order. It loads the company settings,
 * the order and the ship orders already made for it, wraps each order line in an item view model,
 * and shows the lines through a filtered collection view. The user selects lines and quantities,
 * may send them through the allocation management dialog, and then either saves, which can
 * reallocate changed lines before shipping, or packs and prints, which fills quantities, ships and
 * prints a receipt. Filter inputs such as NotShipped and SelectedLabels trigger a delayed view
 * refresh, and the allocation, notes, SMS and email dialogs get their input from keys written to
 * the shared view parameters just before each dialog opens.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.Params;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.Navigation;
using OMS.Core.Base.Security;
using OMS.Utils.Settings;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.ViewModels.Core.Managers;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using OMS.Core.Providers;
using OMS.Reports.ReportDesigner;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    using Dialogs = OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
    using Dictionary = OMS.Resources.Dictionary;

    public partial class PointOfSaleShipSaleOrderDialogViewModel : EditViewModel<SaleOrderModel>
    {
        private readonly ItemService _itemService;
        private readonly NavigationManager _navigationManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ShipOrderService _shipOrderService;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly PalletService _palletService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly WarehouseService _warehouseService;
        private readonly ShipOrderItemService _shipOrderItemService;
        private readonly SaleOrderService _saleOrderService;
        private readonly ShipOrderReportService _shipOrderReportService;
        private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SaleOrderPrintService _saleOrderPrintService;
        /// <summary>
        /// The same ViewParams instance is passed to the base class; the keys written to it here
        /// (CheckAvailabilityInputModel, Id, IsSms, SendEmailModel) carry input to the dialogs
        /// opened right afterwards.
        /// </summary>
        private readonly ViewParams _viewParams;
        private readonly SecurityManager _securityManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;
        private readonly ReportTypeInitializer _reportTypeInitializer;

        /// <summary>
        /// Each dependency is injected and kept in a field; the validation manager, view params,
        /// navigation manager and messenger are also passed to the EditViewModel base.
        /// </summary>
        public PointOfSaleShipSaleOrderDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ItemService itemService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            ShipOrderService shipOrderService,
            PrinterSettingManager printerSettingManager,
            PalletService palletService,
            InventoryLocationService inventoryLocationService,
            WarehouseService warehouseService,
            ShipOrderItemService shipOrderItemService,
            SaleOrderService saleOrderService,
            ShipOrderReportService shipOrderReportService,
            ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
            CompanySettingsProvider companySettingsProvider,
            SaleOrderPrintService saleOrderPrintService,
            SecurityManager securityManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            SaleOrderItemService saleOrderItemService,
            IReportSettingsCacheManager reportSettingsCacheManager,
            CustomReportService customReportService,
            ReportTypeInitializer reportTypeInitializer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationManager = navigationManager;
            _itemService = itemService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _shipOrderService = shipOrderService;
            _printerSettingManager = printerSettingManager;
            _palletService = palletService;
            _inventoryLocationService = inventoryLocationService;
            _warehouseService = warehouseService;
            _shipOrderItemService = shipOrderItemService;
            _saleOrderService = saleOrderService;
            _shipOrderReportService = shipOrderReportService;
            _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
            _companySettingsProvider = companySettingsProvider;
            _saleOrderPrintService = saleOrderPrintService;
            _viewParams = viewParams;
            _securityManager = securityManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _saleOrderItemService = saleOrderItemService;
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _customReportService = customReportService;
            _reportTypeInitializer = reportTypeInitializer;
        }

        #region Commands

        /// <summary>
        /// Has no can-execute check, so quantities can be loaded whatever is selected.
        /// </summary>
        public DelegateCommand LoadQtyCommand => GetCommand(() => LoadQtyCommand, LoadQty);

        /// <summary>
        /// Closes with a null result, while save and pack-and-print close with true.
        /// </summary>
        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        /// <summary>
        /// Enabled only while some selected line can ship; SelectionChanged re-evaluates it.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> PackAndPrintCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(
            () => PackAndPrintCommand, PackAndPrint, CanPackAndPrint);

        /// <summary>
        /// CanSave checks only the lines visible in the filtered view.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(
        () => SaveDialogCommand, SaveDialog, CanSave);

        public SimpleAsyncDelegateCommand OpenNotesDialogCommand => GetAsyncCommand(
           () => OpenNotesDialogCommand, OpenNotesDialog);

        public SimpleAsyncDelegateCommand PrintReceiptCommand => GetAsyncCommand(
           () => PrintReceiptCommand, PrintReceipt);

        public SimpleAsyncDelegateCommand SendSmsCommand => GetAsyncCommand(
           () => SendSmsCommand, SendSms);

        public SimpleAsyncDelegateCommand SendEmailCommand => GetAsyncCommand(
           () => SendEmailCommand, SendEmail);

        /// <summary>
        /// Runs the reallocation directly, without the role check and confirmation that SaveDialog
        /// applies.
        /// </summary>
        public SimpleAsyncDelegateCommand ReallocateCommand => GetAsyncCommand(
        () => ReallocateCommand, Reallocate);

        #endregion

        #region Properties

        public bool UseLabels { get; set; }

        #region Search Properties

        private ObservableRangeCollection<SellingItemModel> _scanItems;
        public ObservableRangeCollection<SellingItemModel> ScanItems => _scanItems;

        #endregion Search Properties

        #region Sale Order Properties

        public string SaleOrderNumber => Model.Number;
        public DateTime? SaleOrderDate => Model.SalesOrderDate;

        #endregion Sale Order Properties

        #region ListView Properties

        // List of Items

        private PointOfSaleShipSaleOrderDialogItemViewModel _selectedModel;
        public PointOfSaleShipSaleOrderDialogItemViewModel SelectedModel => _selectedModel;

        private ObservableCollection<PointOfSaleShipSaleOrderDialogItemViewModel> _items;
        /// <summary>
        /// Replacing this collection raises a notification, but OrderItemsView is built over the
        /// collection present at initialization and is not rebuilt by this setter.
        /// </summary>
        public ObservableCollection<PointOfSaleShipSaleOrderDialogItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        private bool _selectAll;
        /// <summary>
        /// Recomputed by SelectionChanged: true when every line, filtered or not, is selected.
        /// </summary>
        public bool SelectAll => _selectAll;

        #endregion ListView Properties

        /// <summary>
        /// Read from ViewParams under "InputModel"; without it initialization only creates an empty
        /// item list. SendSms and SendEmail read its EmailTemplateActionType.
        /// </summary>
        private PointOfSaleShipSaleOrderDialogInputModel _param;


        private string _scanItemQuery;
        public string ScanItemQuery => _scanItemQuery;

        private bool _notShipped;
        /// <summary>
        /// The setter starts a refresh without awaiting it; because RefreshView waits 50 ms and
        /// resumes on the captured context, InitializeInternal can set this before it creates
        /// OrderItemsView and the view still exists when Refresh runs.
        /// </summary>
        public bool NotShipped
        {
            get => _notShipped;
            set
            {
                _notShipped = value;
                RaisePropertyChanged(() => NotShipped);
                _ = RefreshView();
            }
        }

        private bool _isReadyToShip;
        /// <summary>
        /// When true, FilterItems keeps only lines that can ship and have stock or, with negative
        /// inventory, a qualifying status.
        /// </summary>
        public bool IsReadyToShip => _isReadyToShip;

        public List<LabelDto> OrderLabels => Model.Labels;

        public OrderAddressDto OrderBillingAddress => Model.OrderBillingAddress;
        /// <summary>
        /// Replaces "\r\n" first so a Windows line break becomes one space rather than two; for
        /// example "1 Main St\r\nTown" becomes "1 Main St Town". Null when there is no billing
        /// address or no formatted text.
        /// </summary>
        public string OneRowBillingAddress => OrderBillingAddress?.FormattedAddress?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");

        public OrderAddressDto OrderShippingAddress => Model.OrderShippingAddress;

        public string ShippingDateTimeInfo => Model.ShippingDateTimeInfo;

        /// <summary>
        /// Returns the date part of the shipment date; the order's own sales order date is exposed
        /// by SaleOrderDate.
        /// </summary>
        public DateTime? SalesOrderDate => Model.ShipmentDate?.Date;

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        public string WarehouseName => Model.Warehouse?.Name;


        private string _noteText;
        /// <summary>
        /// Set at initialization from the first note with text and updated by OpenNotesDialog.
        /// </summary>
        public string NoteText
        {
            get => _noteText;
            set
            {
                _noteText = value;
                RaisePropertyChanged(() => NoteText);
            }
        }

        private ObservableRangeCollection<LabelDto> _labels;
        /// <summary>
        /// Holds one entry per tag on every order line, so a tag shared by two lines appears twice.
        /// </summary>
        public ObservableRangeCollection<LabelDto> Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                RaisePropertyChanged(() => Labels);
            }
        }

        private ObservableRangeCollection<LabelDto> _selectedLabels;
        /// <summary>
        /// Assigning a new selection schedules a view refresh so the label filter is applied.
        /// </summary>
        public ObservableRangeCollection<LabelDto> SelectedLabels
        {
            get => _selectedLabels;
            set
            {
                _selectedLabels = value;
                RaisePropertyChanged(() => SelectedLabels);
                _ = RefreshView();
            }
        }

        private PointOfSaleProcessingActionType? _selectedProcessingActionType;
        /// <summary>
        /// Null or All means the processing action filter is off.
        /// </summary>
        public PointOfSaleProcessingActionType? SelectedProcessingActionType => _selectedProcessingActionType;

        private string _searchQuery;
        public string SearchQuery => _searchQuery;

        public bool UseCases { get; set; }

        private bool _isScanItemTextFieldFocused;
        /// <summary>
        /// Set to true at the start of initialization.
        /// </summary>
        public bool IsScanItemTextFieldFocused
        {
            get => _isScanItemTextFieldFocused;
            set
            {
                _isScanItemTextFieldFocused = value;
                RaisePropertyChanged(() => IsScanItemTextFieldFocused);
            }
        }

        private ICollectionView _orderItemsView;
        /// <summary>
        /// The default view over Items with FilterItems attached; CanSave iterates this view, so
        /// only visible lines count there.
        /// </summary>
        public ICollectionView OrderItemsView
        {
            get => _orderItemsView;
            set
            {
                _orderItemsView = value;
                RaisePropertyChanged(() => OrderItemsView);
            }
        }

        /// <summary>
        /// Copied from the company settings during initialization.
        /// </summary>
        public bool DontAutomaticallyAllocateFromStorageLocation { get; set; }

        /// <summary>
        /// Computed once at initialization and announced explicitly, because this auto-property
        /// raises no change notification of its own.
        /// </summary>
        public bool ShowNumOfCases { get; set; }

        public bool ShowUnitPerCase { get; set; }

        /// <summary>
        /// Copied from the company settings; it changes which lines the ready-to-ship filter keeps.
        /// </summary>
        public bool IsSupportNegativeInventory { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Rebuilds Labels from the current tags of every order line, then keeps only the selected
        /// labels whose Id is still present; for example, with Ids 3 and 7 selected and only tag 3
        /// left, the selection becomes just 3. Assigning SelectedLabels also schedules a view
        /// refresh.
        /// </summary>
        public void UpdateLabels()
        {

            var labels = new List<LabelDto>();

            foreach (var item in Model.OrderItems)
            {
                labels.AddRange(item.Tags.Select(tag => new LabelDto
                {
                    Id = tag.Id,
                    Name = tag.Text
                }));
            }

            Labels = new ObservableRangeCollection<LabelDto>(labels);

            SelectedLabels = new ObservableRangeCollection<LabelDto>(SelectedLabels?.Where(x => Labels.Any(y => y.Id == x.Id)) ?? new List<LabelDto>());
        }

        /// <summary>
        /// Passes all lines to the allocation management dialog through the view parameters, then
        /// copies the dialog's decisions back onto the matching item view models. toActionsManger
        /// goes through as ContinueToActionsManager, and selectedItem names the line the user
        /// started from.
        /// </summary>
        public async Task CheckAllocationInfo(bool toActionsManger, PointOfSaleShipSaleOrderDialogItemViewModel selectedItem = null)
        {

            var items = Items.Select(x => x.Model).ToList();

            // Returned items are matched to lines by reference, so they may be the same objects
            // the dialog changed in place; the old allocation types are captured here so a change
            // can still be detected afterwards.
            var previousItemsActionTypes = items.Select(x => new { x.Id, x.AllocationType }).ToList();


            var availabilityInputModel = new SaleOrderAllocationManagerInputModel()
            {
                ContinueToActionsManager = toActionsManger,
                OrderId = Model.Id,
                SaleOrderType = Model.SaleOrderType,
                Items = items,
                WarehouseId = Model.Warehouse?.Id,
                SelectedItem = selectedItem?.Model,
                CheckOtherStores = Model.CheckOtherStores,
                IsWalkInCustomer = Model.Customer?.IsAnonymous ?? false,
                CustomerId = Model.Customer?.Id,
                IsExternalModifySaleOrder = true,
            };
            
            // Status is copied only when the order has one; otherwise the input keeps its default
            // value.
            if (Model.Status.HasValue)
            {
                availabilityInputModel.SaleOrderStatus = Model.Status.Value;
            }

            // This key must be written before the dialog is shown.
            _viewParams["CheckAvailabilityInputModel"] = availabilityInputModel;

            var result = _navigationExplorer.ShowPointOfSaleAllocationManagementDialog().GetOutputResult<IList<SaleOrderItemModel>>();

            //The dialog was closed just skip
            if (result == null)
            {
                return;
            }

            // Only returned items that are the same instance as a line's Model are applied; other
            // results are ignored.
            foreach (var resolvedItem in result)
            {
                var itemViewModel = Items.FirstOrDefault(x => x.Model == resolvedItem);

                if (itemViewModel != null)
                {
                    // A line whose AllocationType differs from its snapshot is flagged; SaveDialog
                    // uses the flag to offer reallocation, and Reallocate clears it.
                    var previousAllocationType = previousItemsActionTypes.FirstOrDefault(x => x.Id == itemViewModel.Model.Id)?.AllocationType;
                    if (previousAllocationType != null)
                    {
                        if (previousAllocationType != itemViewModel.AllocationType)
                        {
                            itemViewModel.ChangedAllocationType = true;
                        }
                    }

                    if (resolvedItem.PointOfSaleProcessingActionType != itemViewModel.ActionType)
                    {
                        itemViewModel.ActionType = resolvedItem.PointOfSaleProcessingActionType;
                    }

                    itemViewModel.Warehouse = resolvedItem.Warehouse;

                    // A none-reserved result gets the point-of-sale sub-type, and any other type
                    // resets the sub-type to None, so switching away does not leave the old
                    // marker.
                    if (resolvedItem.AllocationType == AllocationType.NoneReserved)
                    {
                        itemViewModel.Model.AllocationType = AllocationType.NoneReserved;
                        itemViewModel.Model.NotReserveAllocationSubType = NotReserveAllocationSubType.PointOfSale;
                    }
                    else
                    {
                        itemViewModel.Model.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                    }

                    // Transfer reservation info is copied only for sub-order allocations; for
                    // other types the line keeps its previous value.
                    if (resolvedItem.AllocationType == AllocationType.SubOrder)
                    {
                        itemViewModel.Model.TransferRequestReservationInfo = resolvedItem.TransferRequestReservationInfo;
                    }

                    // Line properties depend on the changed model, so all bindings are refreshed.
                    itemViewModel.RaisePropertiesChanged();
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Leaves _param unchanged when the key is absent.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<PointOfSaleShipSaleOrderDialogInputModel>("InputModel"))
            {
                _param = ViewParams.Get<PointOfSaleShipSaleOrderDialogInputModel>("InputModel");
            }
        }

        /// <summary>
        /// Loads the settings, the order and its ship orders under a wait indicator, then builds
        /// one item view model per order line, taking its shipped locations and available quantity
        /// from those ship orders. The case columns, note, labels, items and filtered view are set
        /// up only after every item has been initialized.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            IsScanItemTextFieldFocused = true;

            if (_param?.SaleOrderId != null)
            {
                Wait(true);

                CompanySettingsDto companySettings;
                IList<ShipOrderModel> shippedOrders;
                try
                {
                    // If any load throws, the finally block clears the wait indicator and the
                    // exception leaves this method before any item is built.
                    companySettings = await _companySettingsProvider.Get();
                    IsSupportNegativeInventory = companySettings.SupportNegativeInventory;
                    Model = await _saleOrderService.Get(_param.SaleOrderId, OrderLoadType.Default);

                    shippedOrders = await _shipOrderService.ListBySaleOrder(_param.SaleOrderId, false);
                }
                finally
                {
                    // The wait indicator is cleared before the per-item Initialize calls, even if an
                    // awaited load throws.
                    Wait(false);
                }

                var ordersItem = new List<PointOfSaleShipSaleOrderDialogItemViewModel>();

                var labels = new List<LabelDto>();

                if (Model.OrderItems?.Count > 0)
                {
                    foreach (SaleOrderItemModel item in Model.OrderItems)
                    {
                        var itemViewModel = DependencyLocatorBase.Resolve<PointOfSaleShipSaleOrderDialogItemViewModel>();

                        itemViewModel.ParentViewModel = this;
                        itemViewModel.Model = item;

                        labels.AddRange(item.Tags.Select(tag => new LabelDto
                        {
                            Id = tag.Id,
                            Name = tag.Text
                        }));

                        // Locations come only from the first ship order containing this line, and
                        // only from its first matching item; a line with no ship order item keeps
                        // whatever Locations it had.
                        var order = shippedOrders.FirstOrDefault(x => x.ShipOrderItems.Any(a => a.SaleOrderItemId == item.Id));
                        var orderItem = order?.ShipOrderItems.FirstOrDefault(x => x.SaleOrderItemId == item.Id);

                        if (orderItem != null)
                        {
                            itemViewModel.Locations = new List<NameDto>();

                            foreach (var location in orderItem.InventoryLocations)
                            {
                                itemViewModel.Locations.Add(new NameDto
                                {
                                    Id = location.Id,
                                    Name = location.Name
                                });
                            }
                        }
                        // Sums Available over every matching ship order item in every ship order;
                        // for example, 2 in one ship order and 3 in another give 5, and a line
                        // with none gets 0 rather than null.
                        decimal? availableQty = 0;
                        foreach (var shipOrderModel in shippedOrders)
                        {
                            availableQty += shipOrderModel?.ShipOrderItems.Where(x => x.SaleOrderItemId == item.Id).Sum(x => x.Available) ?? decimal.Zero;
                        }

                        itemViewModel.ShipOrderItemAvailableQty = availableQty;

                        await itemViewModel.Initialize();

                        ordersItem.Add(itemViewModel);
                    }
                }

                // UseCases must be set before the two column checks, because both return false
                // while it is false.
                UseCases = companySettings.CustomerUseCases;
                DontAutomaticallyAllocateFromStorageLocation = companySettings.DontAutomaticallyAllocateFromStorageLocation;
                ShowUnitPerCase = ShowUnitPerCaseColumn();
                RaisePropertyChanged(() => ShowUnitPerCase);
                ShowNumOfCases = ShowNumOfCasesColumn();
                RaisePropertyChanged(() => ShowNumOfCases);


                // Takes the first note that has text, whatever its reference type.
                NoteText = Model.Notes?.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text))?.Text;
                Labels = new ObservableRangeCollection<LabelDto>(labels);
                Items = new ObservableCollection<PointOfSaleShipSaleOrderDialogItemViewModel>(ordersItem);

                // The dialog opens filtered to lines that can ship.
                NotShipped = true;
                // The filter goes on the default view, which WPF shares with any control bound to
                // the same Items collection.
                OrderItemsView = CollectionViewSource.GetDefaultView(Items);
                OrderItemsView.Filter = FilterItems;
            }
            else
            {
                Items = new ObservableCollection<PointOfSaleShipSaleOrderDialogItemViewModel>();
            }

            return true;
        }

        /// <summary>
        /// Fills ShipQty with the available quantity for the selected lines, or, when nothing is
        /// selected, selects and fills every line that can ship. It works on Items, so lines hidden
        /// by the filter are included. For example, with nothing selected, line A shippable with 4
        /// available and line B not shippable, A becomes selected with 4 and B is left alone; a
        /// selected line that cannot ship stays selected with its quantity unchanged.
        /// </summary>
        private void LoadQty()
        {
            var selected = Items.Where(x => x.Selected).ToList();

            if (!selected.Any())
            {
                selected = Items.Where(x => x.CanShip).ToList();
            }

            foreach (var orderItem in selected)
            {
                orderItem.Selected = true;

                if (orderItem.CanShip)
                {
                    orderItem.ShipQty = orderItem.ShipOrderItemAvailableQty;
                }
            }
        }

        /// <summary>
        /// A selected line hidden by the filter does not block saving. Returns false until
        /// OrderItemsView exists.
        /// </summary>
        private bool CanSave(BaseDialogContent dialog)
        {
            if (OrderItemsView == null)
            {
                return false;
            }

            return OrderItemsView.Cast<PointOfSaleShipSaleOrderDialogItemViewModel>().All(x => !x.Selected || x.CanShip);
        }

        /// <summary>
        /// Checks Items, hidden lines included, and returns false while Items is null.
        /// </summary>
        private bool CanPackAndPrint(BaseDialogContent dialog)
        {
            return Items?.Any(x => x.Selected && x.CanShip) == true;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        /// <summary>
        /// Checks in order: the order has an id, a line is selected, then selected lines with
        /// errors, where SkipQtyValidation picks the message. The first failing check shows its
        /// message and returns false without setting a dialog result.
        /// </summary>
        private async Task<bool> SaveDialog(BaseDialogContent dialog)
        {
            if (Model.Id == null)
            {
                return false;
            }

            if (Items == null || Items.All(x => !x.Selected))
            {
                _messageDialog.Show(Dictionary.PleaseSelectAtLeastOneItemToShipOrderMessage);

                return false;
            }

            if (Items.Any(x => x.Selected && x.HasErrors && !x.SkipQtyValidation))
            {
                _messageDialog.Show(Dictionary.PleaseEnterShipQtyForTheCheckedMessage);

                return false;
            }

            if (Items.Any(x => x.Selected && x.HasErrors && x.SkipQtyValidation))
            {
                _messageDialog.Show(Dictionary.ShipQtyCanNotMoreShipAvailableQty);

                return false;
            }

            // Only users in the inventory manager role are asked; for other users, or on No, the
            // changed lines ship without reallocation.
            if (Items.Any(x => x.Selected && x.ChangedAllocationType) && _securityManager.CurrentUser.Roles.Contains(UserRoles.INVENTORY_MANAGER))
            {
                var count = Items.Count(x => x.Selected && x.ChangedAllocationType);

                if (_messageDialog.Show(String.Format(Resources.Dictionary.m_InventoryActionWasChangedNItemsDoYouWantSaveChanges, count), MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    await Reallocate();
                }
            }

            // If shipping throws, the dialog result is not set.
            await Ship();

            dialog?.DialogContainer.SetResult(true);

            return true;
        }

        /// <summary>
        /// Ships the selected quantities of the order's lines; the lines shipped are taken
        /// without a further action.
        /// </summary>
        private async Task Ship()
        {
            // Only selected lines with a positive quantity are sent; when none remain, no request
            // is made.
            var itemsQty = GetSelectedItemsWithQty();
            if (itemsQty.Count == 0)
            {
                return;
            }

            await _saleOrderItemService.ShipSaleOrderItems(new ShipSaleOrderItemsModel
            {
                ItemsQty = itemsQty
            });
        }

        /// <summary>
        /// Allocates again the selected lines whose inventory action was changed, for the quantity
        /// to ship in their unit of measure.
        /// </summary>
        private async Task Reallocate()
        {
            // Qty is 0 when no ship quantity is set, and OrderId is 0 when the order has no id.
            var changed = Items?
                .Where(x => x.Selected && x.ChangedAllocationType)
                .Select(x => new IdUomQtyDto
                {
                    Id = x.Model.Id,
                    OrderId = Model.Id.GetValueOrDefault(),
                    Qty = x.ShipQty.GetValueOrDefault(),
                    UnitOfMeasureId = x.Model.UnitOfMeasure?.Id
                })
                .ToList();

            if (changed == null || changed.Count == 0)
            {
                return;
            }

            await _saleOrderItemService.Reallocate(changed);

            // Flags are cleared only after the service call returns, so a failed call leaves them
            // set for another try.
            foreach (var item in Items.Where(x => x.Selected && x.ChangedAllocationType))
            {
                item.ChangedAllocationType = false;
            }
        }

        /// <summary>
        /// Ships the selected lines that can ship, prints the order's receipt and closes the
        /// dialog.
        /// </summary>
        private async Task<bool> PackAndPrint(BaseDialogContent dialog)
        {
            // LoadQty runs first so that, with nothing selected, every shippable line is selected
            // and filled. Unlike SaveDialog, this path runs no validation and offers no
            // reallocation.
            LoadQty();
            await Ship();
            await PrintReceipt();

            dialog?.DialogContainer.SetResult(true);
            return true;
        }

        /// <summary>
        /// Prints the receipt of the order on the receipt printer.
        /// </summary>
        private async Task PrintReceipt()
        {
            if (Model?.Id == null)
            {
                return;
            }

            // Prints only this order's id with isPos set; the other arguments are null.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { Model.Id.Value }, null, isPos: true);
        }

        /// <summary>
        /// ShipQty &gt; 0 is false for a null quantity, so unset lines are left out; a selected
        /// line with a quantity is included even if it cannot ship.
        /// </summary>
        private IList<IdQtyDto> GetSelectedItemsWithQty()
        {
            return Items.Where(x => x.Selected && x.ShipQty > 0).Select(item => new IdQtyDto()
            {
                Id = item.Model.Id,
                OrderId = Model.Id.GetValueOrDefault(),
                Qty = item.ShipQty.GetValueOrDefault(decimal.Zero)
            }).ToList();
        }

        /// <summary>
        /// Public so other code can report selection changes. SelectAll covers every line,
        /// including hidden ones, and is true for an empty list; the can-execute states of the
        /// commands are then re-evaluated.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Waits 50 ms, then refreshes on the synchronization context current at the call, which
        /// comes from the setter's caller. Each setter call schedules its own refresh, so quick
        /// changes refresh more than once.
        /// </summary>
        private async Task RefreshView()
        {
            await Task.Delay(50).ContinueWith(e =>
            {
                _orderItemsView.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// A line is kept only when every active criterion passes: the not-shipped and
        /// ready-to-ship checks, a search match on any of name, descriptions or barcode
        /// (case-insensitive), the label filter and the processing action filter. Objects of any
        /// other type pass, because all flags start true.
        /// </summary>
        private bool FilterItems(object obj)
        {
            var allowNotShip = true;
            var allowPositiveInventoryAvailableQty = true;
            var allowReadyToShip = true;
            var anySearchQueryProp = true;
            var anySearchQueryDescriptions = true;
            var anySearchQueryBarcode = true;
            var allSelectedTags = true;
            var allSelectedProcessingInventoryActions = true;

            // With no criterion active, every item passes at once.
            if (string.IsNullOrEmpty(SearchQuery) && !NotShipped && !IsReadyToShip
                && (SelectedLabels == null || SelectedLabels.Count == 0)
                && (SelectedProcessingActionType == null || SelectedProcessingActionType == PointOfSaleProcessingActionType.All))
            {
                return true;
            }

            if (obj is PointOfSaleShipSaleOrderDialogItemViewModel poItem)
            {
                if (NotShipped)
                {
                    allowNotShip = poItem.CanShip;
                }

                // With negative inventory supported, a shippable line also passes on status
                // partially shipped, shipped or partially reserved, even with no available
                // quantity; otherwise available quantity must be positive. For example, a
                // shippable line with 0 available and status Shipped passes only in the first
                // case.
                if (IsReadyToShip && IsSupportNegativeInventory)
                {
                    allowPositiveInventoryAvailableQty = poItem.CanShip
                                                         && (poItem.ShipOrderItemAvailableQty > 0
                                                             || poItem.Status == SaleOrderItemStatus.PartialShipped
                                                             || poItem.Status == SaleOrderItemStatus.Shipped
                                                             || poItem.Status == SaleOrderItemStatus.PartiallyReserved);
                }

                if (IsReadyToShip && !IsSupportNegativeInventory)
                {
                    allowPositiveInventoryAvailableQty = (poItem.CanShip && poItem.ShipOrderItemAvailableQty > 0);
                }

                if (!string.IsNullOrEmpty(SearchQuery))
                {
                    if (string.IsNullOrEmpty(poItem.Name) ||
                        !poItem.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    {
                        anySearchQueryProp = false;
                    }

                    if (poItem.Descriptions == null || poItem.Descriptions.Count == 0 ||
                        poItem.Descriptions.Count(x => !string.IsNullOrEmpty(x.Text) && x.Text.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant())) == 0)
                    {
                        anySearchQueryDescriptions = false;
                    }

                    if (string.IsNullOrEmpty(poItem.Barcode) ||
                        !poItem.Barcode.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                    {
                        anySearchQueryBarcode = false;
                    }
                }

                // A line passes when at least one of its tags has the same text as some selected
                // label; labels are compared by Name here, while UpdateLabels matches them by Id.
                if (SelectedLabels != null && SelectedLabels.Count > 0)
                {
                    if (poItem.Tags == null || poItem.Tags.All(y => SelectedLabels.All(c => c.Name != y.Text)))
                    {
                        allSelectedTags = false;
                    }
                }

                if (SelectedProcessingActionType != null
                    && SelectedProcessingActionType != PointOfSaleProcessingActionType.All
                    && poItem.ActionType != SelectedProcessingActionType)
                {
                    allSelectedProcessingInventoryActions = false;
                }
            }

            return allowNotShip && allowPositiveInventoryAvailableQty && (anySearchQueryProp || anySearchQueryDescriptions || anySearchQueryBarcode) && allSelectedTags && allSelectedProcessingInventoryActions;
        }

        /// <summary>
        /// Opens the notes dialog for this order and syncs the order-level note into Notes: empty
        /// text removes the existing order note and sets NoteText to a default caption, and
        /// non-empty text adds or replaces it. A dialog result that is not an
        /// EditPosNotesDialogModel changes nothing.
        /// </summary>
        private async Task OpenNotesDialog()
        {
            // Measured before the dialog opens, so it reflects the notes as they were before
            // editing.
            var isEmptyNote = Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order) == null;

            _viewParams["Id"] = Model.Id;

            var editViewModel = await new DialogControl<object>(typeof(Dialogs.PosNotesDialog)).ShowDialog<object>(
                               null, "Order Note", null, true, true) as EditPosNotesDialogModel;

            if (editViewModel != null)
            {
                if (string.IsNullOrEmpty(editViewModel.Note.Text))
                {
                    // Empty text with no existing order note leaves everything unchanged.
                    if (isEmptyNote)
                    {
                        return;
                    }

                    NoteText = Resources.Dictionary.m_OrderNote;
                    Notes.RemoveAt(Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)));

                    return;
                }

                NoteText = editViewModel.Note.Text;

                if (isEmptyNote)
                {
                    Notes.Add(editViewModel.Note);

                    return;
                }

                var index = Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order));
                Notes[index] = editViewModel.Note;
            }
        }

        /// <summary>
        /// Flags the request as SMS in the view parameters and opens the shared send dialog with an
        /// order model and no attachments. The wait indicator stays on while the dialog is open and
        /// is cleared in finally even if it throws.
        /// </summary>
        private async Task SendSms()
        {
            try
            {
                this.Wait(true);

                _viewParams["IsSms"] = true;

                // The current user's name is set on the order before it is passed as
                // TemplateOrder.
                base.Model.UserName = _securityManager.CurrentUser?.FullName;

                var sendEmailModel = new SendEmailModel()
                {
                    OrderId = Model.Id,
                    CustomerId = Model.Customer?.Id,
                    TemplateOrder = Model,
                    FilePaths = Array.Empty<string>(),
                    PageType = PageType.PointOfSale,
                    EmailTemplateActionType = _param.EmailTemplateActionType
                };

                _viewParams["SendEmailModel"] = sendEmailModel;

                await new DialogControl<object>(typeof(Dialogs.PosSendEmailOrSmsDialog)).ShowDialog<object>(
                    null, Resources.Dictionary.t_SendSms, null, true, false);
            }
            finally
            {
                this.Wait(false);
            }
        }

        /// <summary>
        /// Creates the receipt report file first, then opens the shared send dialog with the
        /// contact-card emails as recipients and the report attached when a path came back. The
        /// wait indicator is cleared in finally.
        /// </summary>
        private async Task SendEmail()
        {
            try
            {
                this.Wait(true);
                base.Model.UserName = _securityManager.CurrentUser?.FullName;
                var receiptPath = _saleOrderPrintService.GetReceiptFileName(base.Model);

                var createReportResult = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long>
                {
                    Model.Id.GetValueOrDefault()
                }, Model.ReceivePayment, receiptPath, false, false, true, true);

                // Cards with blank emails are skipped; Email is null when the order has no contact
                // cards.
                var sendEmailModel = new SendEmailModel()
                {
                    OrderId = Model.Id,
                    CustomerId = Model.Customer?.Id,
                    TemplateOrder = Model,
                    FilePaths = Array.Empty<string>(),
                    PageType = PageType.PointOfSale,
                    Email = Model.ContactCards?.Where(c => !string.IsNullOrWhiteSpace(c.Email)).Select(c => c.Email).ToArray(),
                    EmailTemplateActionType = _param.EmailTemplateActionType
                };

                // A null or empty report path leaves FilePaths empty.
                if (!string.IsNullOrEmpty(createReportResult))
                {
                    List<string> files = new List<string>() { createReportResult };
                    sendEmailModel.FilePaths = files.ToArray();
                }

                _viewParams["SendEmailModel"] = sendEmailModel;

                await new DialogControl<object>(typeof(Dialogs.PosSendEmailOrSmsDialog)).ShowDialog<object>(
                    null, Dictionary.tSendEmail, null, true, false);
            }
            finally
            {
                this.Wait(false);
            }
        }

        /// <summary>
        /// True only when cases are used and the units-per-case setting lists the Cases display
        /// option; a missing setting anywhere along the chain counts as false.
        /// </summary>
        private bool ShowUnitPerCaseColumn()
        {
            var columnSettings = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?
                                                            .Any(x => x.Type == DisplaySelectorType.Cases);
            var result = columnSettings == true;

            return UseCases && result;
        }

        /// <summary>
        /// Same rule as ShowUnitPerCaseColumn, applied to the number-of-cases setting.
        /// </summary>
        private bool ShowNumOfCasesColumn()
        {
            var columnSettings = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?
                                                            .Any(x => x.Type == DisplaySelectorType.Cases);
            var result = columnSettings == true;

            return UseCases && result;
        }

        #endregion Private Methods
    }
}

/*
 * Backs the ship order edit screen: it holds the services and managers the screen uses, exposes
 * bindable lists and flags that raise a change notification on each set, and builds the commands
 * that round up quantities and delete the order or its lines. When a line's ship quantity changes,
 * RoundUpItem may round it up. It then spreads the new quantity over the line's pallets and
 * recalculates cases, with a shared flag that stops the handler from re-entering itself. Deleting
 * the order asks for one or two confirmations, reverts the status of the original items, calls the
 * delete service, and then leaves for the shipping list. Deleting lines only removes them from the
 * grid and adds their Ids to the model's ItemsToDelete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using MireDex.Client.Commands;
using OMS.Controls.Helpers;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Pallet;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Workspace.Project;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.ShipOrders.Edit.Managers;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        public const int EmptyItemsCount = 30;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShipOrderService _shipOrderService;
        private readonly ShipOrderPrintService _shipOrderPrintService;
        private readonly BillOfLadingPrintService _billOfLadingPrintService;
        private readonly CarrierService _carrierService;
        private readonly UserOrderActivityService _userOrderActivityService;
        private readonly TruckTypeService _truckTypeService;
        private readonly CustomerService _customerService;
        private readonly AddShippingInstructionsProvider _addShippingInstructionsProvider;
        private readonly MessageDialog _messageDialog;
        private readonly IErrorsResultProvider _errorsResultProvider;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly TransferOrderService _transferRequestService;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly ShipOrderItemService _shipOrderItemService;
        private readonly AddressMapper _addressMapper;
        private readonly TransferOrderItemService _transferOrderItemService;
        private readonly ScanLogService _scanLogService;
        private readonly ShippingTypeService _shippingTypeService;
        private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
        private readonly UserTaskService _userTaskService;
        private readonly InvoiceService _invoiceService;
        private readonly InvoicePrintService _invoicePrintService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SecurityManager _securityManager;
        private readonly CreateLtlLabelManager _createLtlLabelManager;
        private readonly ZoneService _zoneService;
        private readonly PalletService _palletService;
        private readonly DriverService _driverService;
        private readonly SaleOrderService _saleOrderService;
        private readonly OrderChecklistService _orderChecklistService;
        private readonly OrderChecklistManager _orderChecklistManager;
        private readonly AddressManager _addressManager;
        private readonly UserService _userService;
        private readonly SaleOrderEditAbilityManager _saleOrderEditAbilityManager;
        private readonly HoldOrderManager _holdOrderManager;
        private readonly ShipBeforePrintManager _shipBeforePrintManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly OMS.Utils.Settings.PrinterSettingManager _printerSettingManager;
        private readonly OMS.ViewModels.Customer.AccountLock.ApiProxyRegistry _apiProxyRegistryMain;
        private readonly OMS.ViewModels.CashRegister.CashDrawerManager _cashDrawerManager;
        private const string ShipActionCommandTag = "ShipOrderShipAction";
        private ColumnSelectorViewModel _columnSelector;
        /// <summary>
        /// Re-entrancy guard for RoundUpItem. It is set while pallet resolving and case calculation
        /// run for one quantity change and cleared in a finally block. A nested quantity-change
        /// callback raised by that work therefore skips the pallet and case steps instead of
        /// running them a second time.
        /// </summary>
        private bool _isShipQtyLostFocus;
        private ShipOrderItemViewModel _selectedShipOrderItem;
        private ShipOrderExpenseItemViewModel _selectedExpense;
        private ObservableRangeCollection<ShipOrderItemViewModel> _shipOrderItems;
        private ObservableRangeCollection<ShipOrderExpenseItemViewModel> _expenses;
        private ObservableRangeCollection<CustomerAddressDto> _shippingAddresses;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private ObservableRangeCollection<NameDto> _zones;
        private TransactionPanelViewModel _transactionPanel;
        private bool _isView;
        private bool _hasUom;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
        private bool _isDisableScacCodeValidation;
        private bool _scacCodeIsRequired;
        private ColumnSelectorViewModel _expensesColumnSelector;
        private ObservableRangeCollection<OrderChecklistDto> _checklists;
        private ObservableRangeCollection<CustomerContactCardShortModel> _contactCardModels;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableRangeCollection<CarrierDto> _carriers;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        private readonly ShipOrderInitManager _shipOrderInitManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private string _searchQuery;
        private string _searchExpenseQuery;
        private ICollectionView _orderItemsView;
        private ICollectionView _expensesView;
        private UnitOfMeasureDto _weightUnitOfMeasure;
        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        private long _itemsCount;
        private long _expensesCount;
        private string _customerName;
        private bool _infoTabHasErrors;
        private bool _itemsTabHasErrors;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private readonly LocationTagsController _locationTagsController;
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        private readonly AccountLockService _accountLockService;
        private bool _printWithoutPackingSlipByDefault;
        private ObservableRangeCollection<DriverListDto> _drivers;
        private ObservableCollection<UserListItemDto> _users;
        private ObservableCollection<UserListItemDto> _checkers;
        private ObservableCollection<ShippingTypeDto> _shippingTypes;
        private bool _hideCustomerNameOnShipToAddress;
        private bool _showOnlyNotValidItems;
        private bool _isOpenTasksWebPopupOpen;
        private string _formattedBillingAddress;
        private ObservableCollection<BrandDto> _brands;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _ltlPaymentTerms;
        private bool _canEditUnitPerCaseOnShipOrder;
        private ObservableCollection<PalletListDto> _pallets;
        private bool _canIncreaseMoreThanOrderQty;
        private IList<ProjectShortDto> _projects;
        private IList<string> _viewingUserNames;
        private readonly FreightPackingService _freightPackingService;
        private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
        private readonly LabelPrintProvider _labelPrintProvider;
        private bool _useFreight;
        private bool _useCases;
        private bool _showServiceItemOnPackingSlipPdfAndFreight;
        private bool _hideCasesLabelsOnShipOrder;
        private string _packingItemsInfo;
        private bool _enableCasesForShipOrder;
        private bool _isShippingLocked;
        private string _shippingLockTypeLabel;
        private string _shippingLockReason;
        private string _shippingLockedBy;
        private DateTime? _shippingLockedAt;
        private string _shippingLockOrigin;
        private bool _shippingLockInherited;
        private bool _isLockDetailsExpanded;
        private bool _isShippingOverridden;
        private string _shippingOverrideApprovedBy;
        private string _shippingOverrideModeLabel;
        private string _shippingOverrideReason;
        private bool _isRefreshedPastDue;
        private bool _isShippingPaymentRequired;
        private string _shippingPaymentMessage;
        private string _refreshedPastDueMessage;

        /// <summary>
        /// Every property below follows the same pattern: the setter stores the value and raises
        /// OnPropertyChanged with no equality check. Assigning the same value again still notifies
        /// bindings, and replacing a collection notifies for the new instance.
        /// </summary>
        public ColumnSelectorViewModel ColumnSelector
        {
            get => _columnSelector;
            set { _columnSelector = value; OnPropertyChanged(nameof(ColumnSelector)); }
        }

        public ShipOrderItemViewModel SelectedShipOrderItem
        {
            get => _selectedShipOrderItem;
            set { _selectedShipOrderItem = value; OnPropertyChanged(nameof(SelectedShipOrderItem)); }
        }

        public ObservableRangeCollection<ShipOrderItemViewModel> ShipOrderItems
        {
            get => _shipOrderItems;
            set { _shipOrderItems = value; OnPropertyChanged(nameof(ShipOrderItems)); }
        }

        public ObservableRangeCollection<ShipOrderExpenseItemViewModel> Expenses
        {
            get => _expenses;
            set { _expenses = value; OnPropertyChanged(nameof(Expenses)); }
        }

        public ObservableRangeCollection<NameDto> TruckTypes
        {
            get => _truckTypes;
            set { _truckTypes = value; OnPropertyChanged(nameof(TruckTypes)); }
        }

        public TransactionPanelViewModel TransactionPanel
        {
            get => _transactionPanel;
            set { _transactionPanel = value; OnPropertyChanged(nameof(TransactionPanel)); }
        }

        public bool IsView
        {
            get => _isView;
            set { _isView = value; OnPropertyChanged(nameof(IsView)); }
        }

        public bool HasUom
        {
            get => _hasUom;
            set { _hasUom = value; OnPropertyChanged(nameof(HasUom)); }
        }

        public ColumnSelectorViewModel ExpensesColumnSelector
        {
            get => _expensesColumnSelector;
            set { _expensesColumnSelector = value; OnPropertyChanged(nameof(ExpensesColumnSelector)); }
        }

        public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels
        {
            get => _contactCardModels;
            set { _contactCardModels = value; OnPropertyChanged(nameof(ContactCardModels)); }
        }

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set { _carriers = value; OnPropertyChanged(nameof(Carriers)); }
        }

        public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries
        {
            get => _customDictionaries;
            set { _customDictionaries = value; OnPropertyChanged(nameof(CustomDictionaries)); }
        }

        public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields
        {
            get => _customFields;
            set { _customFields = value; OnPropertyChanged(nameof(CustomFields)); }
        }

        public ICollectionView OrderItemsView
        {
            get => _orderItemsView;
            set { _orderItemsView = value; OnPropertyChanged(nameof(OrderItemsView)); }
        }

        public ICollectionView ExpensesView
        {
            get => _expensesView;
            set { _expensesView = value; OnPropertyChanged(nameof(ExpensesView)); }
        }

        public bool InfoTabHasErrors
        {
            get => _infoTabHasErrors;
            set { _infoTabHasErrors = value; OnPropertyChanged(nameof(InfoTabHasErrors)); }
        }

        public bool ItemsTabHasErrors
        {
            get => _itemsTabHasErrors;
            set { _itemsTabHasErrors = value; OnPropertyChanged(nameof(ItemsTabHasErrors)); }
        }

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            set { _tagSuggestions = value; OnPropertyChanged(nameof(TagSuggestions)); }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            set { _attentionNeededReasonSuggestions = value; OnPropertyChanged(nameof(AttentionNeededReasonSuggestions)); }
        }

        public ObservableRangeCollection<DriverListDto> Drivers
        {
            get => _drivers;
            set { _drivers = value; OnPropertyChanged(nameof(Drivers)); }
        }

        public ObservableCollection<ShippingTypeDto> ShippingTypes
        {
            get => _shippingTypes;
            set { _shippingTypes = value; OnPropertyChanged(nameof(ShippingTypes)); }
        }

        public bool HideCustomerNameOnShipToAddress
        {
            get => _hideCustomerNameOnShipToAddress;
            set { _hideCustomerNameOnShipToAddress = value; OnPropertyChanged(nameof(HideCustomerNameOnShipToAddress)); }
        }

        public bool IsOpenTasksWebPopupOpen
        {
            get => _isOpenTasksWebPopupOpen;
            set { _isOpenTasksWebPopupOpen = value; OnPropertyChanged(nameof(IsOpenTasksWebPopupOpen)); }
        }

        public ObservableRangeCollection<DynamicDictionaryItemDto> LtlPaymentTerms
        {
            get => _ltlPaymentTerms;
            set { _ltlPaymentTerms = value; OnPropertyChanged(nameof(LtlPaymentTerms)); }
        }

        public ObservableCollection<PalletListDto> Pallets
        {
            get => _pallets;
            set { _pallets = value; OnPropertyChanged(nameof(Pallets)); }
        }
        /// <summary>
        /// The button can run only while UseCases is true. The command is fetched through
        /// GetCommand keyed by this property, so one command instance is reused.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCases);

        /// <summary>
        /// Runs after a ship quantity edit. The bool result is false only when the text-edit
        /// lost-focus check rejects the event.
        /// </summary>
        public AsyncDelegateCommand<ShipOrderItemViewModel> RoundUpItemCommand => GetAsyncCommand(() => RoundUpItemCommand, RoundUpItem);

        /// <summary>
        /// Its parameter is the row the button belongs to. Null or ineligible rows are ignored by
        /// RoundUpSelectedItem.
        /// </summary>
        public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, ShipOrderItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

        /// <summary>
        /// Can execute only when CanDeleteOrder allows it. The window argument is passed to both
        /// the check and the delete, and neither of them reads it.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> DeleteOrderCommand
            => GetAsyncCommand(() => DeleteOrderCommand, DeleteOrder, CanDeleteOrder);

        /// <summary>
        /// Uses the same rule as deleting the whole order, with a null window. Lines cannot be
        /// removed from an order that could not itself be deleted.
        /// </summary>
        public DelegateCommand DeleteOrderItemsCommand
            => GetCommand(() => DeleteOrderItemsCommand, DeleteOrderItems, () => CanDeleteOrder(null));

        private void BulkRoundUp()
        {
            // Skips the placeholder empty rows and rows that are read-only because they are
            // already shipped, so only real editable lines are rounded.
            foreach (var item in ShipOrderItems.Where(x => !x.IsEmptyItem && !x.IsReadOnlyShipped))
            {
                item.Roundup();
            }
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(ShipOrderItemViewModel item)
        {
            // The property pattern fails for a null item as well as for an empty or shipped line,
            // so a click with no row does nothing.
            if (item is { IsEmptyItem: false, IsReadOnlyShipped: false })
            {
                item.Roundup();
            }
        }

        private async Task<bool> RoundUpItem(ShipOrderItemViewModel item)
        {
            // If the lost-focus event did not come from a proper text edit, the method does
            // nothing: no rounding, no pallet resolving and no case calculation.
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
            {
                return false;
            }

            // Auto round-up needs both cases and the automatic setting to be on, and only applies
            // to editable, non-empty lines. The one-second delay runs before Roundup, so the
            // rounded value replaces what the user typed after a short pause.
            if (UseCases && AutomaticallyRoundUpQty && !item.IsReadOnlyShipped && !item.IsEmptyItem)
            {
                await Task.Delay(1000);
                item.Roundup();
            }

            // Pallet and case work only happens when the quantity really changed and no earlier
            // call is still inside this block.
            if (item.HasQtyChanged() && !_isShipQtyLostFocus)
            {
                _isShipQtyLostFocus = true;
                try
                {
                    // The quantity was lowered but not to zero, for example Qty 8 against
                    // QtyDisplay 10. With one pallet, all 8 goes to that pallet. With several, the
                    // user picks how to split it.
                    if (item.HasPallets() && item.HasQtyChanged() && item.Qty > 0 && item.Qty < item.QtyDisplay)
                    {
                        if (!item.HasManyPallets())
                        {
                            // update quantity for only pallet available
                            ApplyResolvingPallets(item, new List<ResolvePalletQtyModel>(1)
                            {
                                new ResolvePalletQtyModel()
                                {
                                    // Reads the only pallet's Id through .Value. This requires the
                                    // Id to be set, or Nullable throws InvalidOperationException.
                                    PalletId = item.Pallets[0].Id.Value,
                                    ShipQty = item.Qty.GetValueOrDefault()
                                }
                            });
                        }
                        else
                        {
                            // user needs to choose the pallet to which quantity will be set
                            var resolvePalletDialogResult = ShowResolvePalletsDialog(item);

                            // A cancelled dialog leaves the pallets as they were, but case
                            // calculation below still runs for the changed quantity.
                            if (!resolvePalletDialogResult.Canceled)
                            {
                                ApplyResolvingPallets(item, resolvePalletDialogResult.Pallets);
                            }
                        }
                    }
                    else if (item.HasManyPallets() && item.Qty == 0 && item.HasQtyChanged())
                    {
                        ApplyResolvingPallets(item, item.Pallets.Select(x => new ResolvePalletQtyModel()
                        {
                            PalletId = x.Id.Value,
                            ShipQty = 0,
                        }).ToList());
                    }
                    else if (item.HasManyPallets() && item.Qty >= item.QtyDisplay && item.HasQtyChanged())
                    {
                        // we must divide qty by available pallet quantity
                        ApplyResolvingPallets(item, item.Pallets.Select(x => new ResolvePalletQtyModel()
                        {
                            PalletId = x.Id.Value,
                            ShipQty = x.Qty,
                        }).ToList());
                    }

                    // Runs for every changed quantity, whether or not a pallet branch matched. It
                    // is awaited inside the guarded block, so the flag stays set until cases are
                    // recalculated.
                    await AutoCalculateCases(item, true);
                }
                finally
                {
                    // Cleared in finally so that an exception in resolving or case calculation
                    // does not leave later quantity edits skipped forever.
                    _isShipQtyLostFocus = false;
                }
            }

            return true;
        }

        private bool CanDeleteOrder(BaseChildControl window)
        {
            // Deletion is blocked when either the order or its original order is InProgress,
            // Shipped or Pending. It is also blocked when the order's Id equals
            // OriginalShipOrderId. The window parameter plays no part in the result.
            return Model.ShipOrderStatus is not (ShipOrderStatus.InProgress or ShipOrderStatus.Shipped or ShipOrderStatus.Pending) && Model.OriginalShipOrderId != Model.Id && Model.OriginalShipOrderStatus is not (ShipOrderStatus.InProgress or ShipOrderStatus.Shipped or ShipOrderStatus.Pending);
        }

        private async Task<bool> DeleteOrder(BaseChildControl window)
        {
            // First confirmation. Any answer other than Yes stops before anything is reverted or
            // deleted.
            if (Messages.DeleteOrderNoPrint(OrderResources.ShipOrder) != MessageBoxResult.Yes)
            {
                return false;
            }

            // A second confirmation is only asked for an order that already has an Id and
            // has unsaved changes; answering No cancels the delete.
            if (IsChanged && Model.Id.HasValue)
            {
                MessageBoxResult saveDocumentMessageBoxResult = _messageDialog.Show(OrderResources.DeleteWithChangesMessage, MessageType.Warning, MessageBoxButton.YesNo);

                // Only an explicit No cancels here. Any other result from the dialog goes on to
                // the delete.
                if (saveDocumentMessageBoxResult == MessageBoxResult.No)
                {
                    return false;
                }
            }

            // Statuses of the original order's items are reverted before the delete call, and this
            // runs whether or not the delete that follows succeeds.
            _shipOrderItemService.RevertItemsStatus(Model.OriginalShipOrderItems);
            // Sends the Ids of the grid lines that are not in SelectedShipOrderSafe, the order Id
            // from ShipOrderIdSafe, and false. The result carries both the success flag and the
            // message shown to the user.
            ShipOrderService.DeleteResult result = await _shipOrderService.Delete(ShipOrderItems.Except(SelectedShipOrderSafe).Select(m => m.Id).ToList(), ShipOrderIdSafe, false);
            if (result.IsSuccess)
            {
                _messageDialog.Show(result.Message, MessageType.Info);
                // On success the screen leaves the order and opens the shipping schedule list. The
                // true result reports that the command completed.
                _navigationExplorer.NavigateTo<OMS.Models.Schedule.Shipping.ShipOrderShortModel>();
                return true;
            }

            // On failure the service message is shown as an error and the editor stays open with
            // its current state.
            _messageDialog.Show(result.Message, MessageType.Error);
            return false;
        }

        private void DeleteOrderItems()
        {
            // Collects the checked rows, leaving out the placeholder empty rows.
            List<ShipOrderItemViewModel> selectedOrderItems = ShipOrderItems.Where(x => x.Selected && !x.IsEmptyItem).ToList();

            // If no row is checked, the focused row is used instead. That row is not filtered for
            // emptiness here.
            if (!selectedOrderItems.Any() && SelectedShipOrderItem != null)
            {
                selectedOrderItems.Add(SelectedShipOrderItem);
            }

            // Only the Ids that NotEmptyList produces are kept for the model. The grid removal
            // below still uses the full selection.
            List<long> result = selectedOrderItems.NotEmptyList(x => x.Id);

            // With no Id to record, the user is asked to select an item and nothing is removed
            // from the grid.
            if (result.Count == 0)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_selectItem, MessageType.Info);
                return;
            }

            // The list is created on first use and then only appended to. Deletes from several
            // calls accumulate on the model until it is consumed elsewhere.
            Model.ItemsToDelete ??= new List<long>();
            Model.ItemsToDelete.AddRange(result);
            // Removes the rows from the bound collection only. The server-side removal is not done
            // here but recorded through ItemsToDelete above.
            ShipOrderItems.RemoveRange(selectedOrderItems);
        }
    }
}

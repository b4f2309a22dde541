using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Resources;
using Microsoft.VisualStudio.Threading;
using OMS.Reports.Client;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using ZXing.Rendering;
using Convert = System.Convert;
using MireDex.Client.Commands;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Workspace.Project;
using OMS.Quoting.Models.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
		ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel,
		ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
	{
		/// <summary>
		/// Command property getters go through GetAsyncCommand/GetCommand with the property
		/// expression as the key, so each read should return the same command instance; the search
		/// handlers receive the editor's SearchFilterModel.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand => GetAsyncCommand((() => SearchDriversByNameCommand),
			SearchDriversByName);

		public DelegateCommand ShowTrackingInfoCommand
			=> GetCommand(() => ShowTrackingInfoCommand, ShowTrackingInfo);

		public DelegateCommand ShowCommissionsCommand
			=> GetCommand(() => ShowCommissionsCommand, ShowCommissions, CanShowCommissions);

		public SimpleAsyncDelegateCommand SaveSalesOrderDateCommand
			=> GetAsyncCommand(() => SaveSalesOrderDateCommand, SaveSalesOrderDate, CanSaveSalesOrderDate);

		public DelegateCommand OpenItemQuickViewCommand
			=> GetCommand(() => OpenItemQuickViewCommand, (long? id) => ItemQuickViewDetailedPanel.Show(id));

		public AsyncDelegateCommand<SearchFilterModel> SearchChecklistsCommand
			=> GetAsyncCommand(() => SearchChecklistsCommand, SearchChecklists);

		public AsyncDelegateCommand<SaleOrderItemViewModel> MarkItemAttentionNeededCommand
			=> GetAsyncCommand(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);

		public AsyncDelegateCommand<SaleOrderItemViewModel> RemoveItemAttentionNeededCommand
			=> GetAsyncCommand(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);

		public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand((() => SearchTagsByNameCommand),
			SearchTagsByName);

		public DelegateCommand AddNewTagCommand => GetCommand(() => AddNewTagCommand, AddNewTag);

		public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand((() => SearchAttentionNeededReasonsByNameCommand),
			SearchAttentionNeededReasonsByName);

		public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

		public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand
			=> GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

		/// <summary>
		/// The header reason counts as at most one entry, and each flagged item adds one; a reason
		/// plus three flagged items gives 4. A null OrderItems adds zero.
		/// </summary>
		public int AttentionEntriesCount => (HasAttentionNeededReason ? 1 : 0) + (OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0);

		public ObservableRangeCollection<DocumentTagDto> TagSuggestions => _tagSuggestions;

		public DocumentTagDto SelectedTag => _selectedTag;

		public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions => _attentionNeededReasonSuggestions;

		public AttentionNeededReasonListItemDto SelectedAttentionNeededReason => _selectedAttentionNeededReason;

		public bool IsSorted => _isSorted;

		public bool InfoTabHasErrors => _infoTabHasErrors;

		public bool ItemsTabHasErrors => _itemsTabHasErrors;

		public AsyncSerialNumbers SerialNumbers { get; }

		/// <summary>
		/// Holds the parent document through a weak reference so this view model does not keep the
		/// document alive; the getter returns null once the target is collected or was never set.
		/// </summary>
		public SaleOrderDocumentViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			// Every set makes a new weak wrapper, including for null, and that wrapper then yields
			// null.
			set => _parentViewModel = new WeakReferenceEx<SaleOrderDocumentViewModel>(value);
		}

		public ColumnSelectorViewModel ExpensesColumnSelector => _expensesColumnSelector;

		public string PiecesPerUnitWarningMessage => _piecesPerUnitWarningMessage;

		public bool AskAboutAutoSaveBeforeEmailAndPrintSalesOrder => _askAboutAutoSaveBeforeEmailAndPrintSalesOrder;

		public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

		public bool AutomaticallyTaxRecalculation { get; set; }

		public bool CantEditSoWithLinkedPickOrder => _cantEditSoWithLinkedPickOrder;

		public bool HasPickOrders => _hasPickOrders;

		public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

		public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

		public bool ThreadAssemblyItemAsInventoryIfHasStock { get; set; }

		public bool AutoAddItemToExistingPO { get; set; }

		public bool AutoAddItemToExistingPOAndMergeQty { get; set; }

		public int? SaleOrderDoNotReserveAfterHoursValue { get; set; }

		public bool InsertHeaderLineOnSaleOrder => _insertHeaderLineOnSaleOrder;

		public bool RequiredPaymentTerm { get; set; }

		public bool RequiredEmail { get; set; }

		public bool CustomerPoRequired { get; set; }

		/// <summary>
		/// The customer's PO requirement is only enforced while suppression is off; with
		/// suppression on, this is false whatever CustomerPoRequiredByCustomer says.
		/// </summary>
		public bool CustomerPoRequiredByCustomerValidationEnabled => !_isCustomerPoRequirementValidationSuppressed &&
																	 CustomerPoRequiredByCustomer;

		public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries => _customDictionaries;

		public bool UsePallets { get; set; }

		/// <summary>
		/// Editing is blocked only when both conditions hold: the order has pick orders and the
		/// setting forbids editing such orders. With no pick orders, editing is always allowed
		/// here.
		/// </summary>
		public bool IsEditingEnabledWithLinkedPickOrders => !HasPickOrders || !CantEditSoWithLinkedPickOrder;

		public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields => _customFields;

		public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel => _itemQuickViewDetailedPanel;

		public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel => _priceHistoryDetailedPanelViewModel;

		public OrderPrintConfigurationPanelViewModel OrderPrintConfigurationPanelViewModel => _orderPrintConfigurationPanelViewModel;

		public ModulesViewModel ModulesViewModel => _modulesViewModel;

		public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel => _itemChannelInfoDetailedPanel;

		public ECommerceTrackingInfoDetailedPanelViewModel TrackingInfoPanel => _trackingInfoPanel;

		public ObservableRangeCollection<DriverListDto> Drivers => _drivers;

		public bool IsSaleOrderComparePricesShowing => _isSaleOrderComparePricesShowing;

		public bool IsDropShip => _isDropShip;

		public bool CanSetDropShip => _canSetDropShip;

		public ObservableRangeCollection<UserModel> Users => _users;

		public decimal LastSumNumberOfCases { get; set; }

		public ObservableRangeCollection<CarrierDto> Carriers => _carriers;

		public bool CarrierIsRequired { get; set; }

		public string CarrierName { get; set; }

		/// <summary>
		/// Prices are hidden for every cancelled status; a null status is not one of the listed
		/// values, so prices are shown.
		/// </summary>
		public bool CanShowCustomerPrice => SalesOrderStatus is not (SaleOrderStatus.CanceledAfterShipmentCreated or SaleOrderStatus.CanceledBeforeShipmentCreated or SaleOrderStatus.CanceledFromMobile);

		public decimal InitialTotal { get; set; }

		public CustomerShortDto InitCustomerModel { get; set; }

		public List<ShortAddSaleOrderItemModel> InitPopularItems { get; set; }

		public SaleOrderModel InitOrderModel { get; set; }

		/// <summary>
		/// True when at least one item has one or more linked documents; null items, models or
		/// lists count as none.
		/// </summary>
		public bool HasLinkedDocuments => OrderItems?.Where(x => x.Model?.LinkedDocuments?.Count > 0)?.Any() == true;

		public int NotesCount => Notes?.Count ?? 0;

		public bool CanShowSubtotalTitle { get; set; }

		public bool CanShowSubtotalDescription { get; set; }
		
		public bool HideHeaderSubtotalForItemFromWizardPanel { get; set; }

		public bool OpenItemListTabByDefaultOnWizardPanel { get; set; }
		
		public bool AutoOpenWizardPanelAndPrefillItemSetFromSaleOrder { get; set; }
		 
		public bool AllowUpdateExistingInTransitShoOnSoQtyChangeAndNotCreateNewShoOnIncrease { get; set; }
		
		public string SearchQuery => _searchQuery;

		public string SearchExpenseQuery => _searchExpenseQuery;

		public SaleOrderItemStatus? Status => _status;

		public bool CanNotEditOpenPrintedOrder => _canNotEditOpenPrintedOrder;

		public IList<ProjectShortDto> Projects => _projects;

		public ObservableRangeCollection<SaleOrderItemStatus> Statuses => _statuses;

		public ICollectionView OrderItemsView => _orderItemsView;

		public string InvoicedColumnName { get; set; }

		public ObservableRangeCollection<NameDto> TruckTypes => _truckTypes;

		public bool ShowArea { get; set; }

		public string AreaDictionaryName { get; set; }

		public bool SelectedAll => _selectedAll;

		public bool SelectedAllExpenses => _selectedAllExpenses;

		public long? PaymentId { get; set; }

		public new bool CanWriteOffPayment { get; set; }

		public bool ShowPaymentsPanel { get => _showPaymentsPanel; set => SetProperty(() => ShowPaymentsPanel, ref _showPaymentsPanel, value); }

		public IPaymentPanelViewModel PaymentPanel => _paymentPanel;

		/// <summary>
		/// Write-only; each assignment is forwarded to OpenComparePricingOnProcessChanged.
		/// </summary>
		public bool OpenComparePricingOnProcess { set => OpenComparePricingOnProcessChanged(value); }

		public bool IsDisplayOverrideBtnBlock { get => _isDisplayOverrideBtnBlock; set => SetProperty(() => IsDisplayOverrideBtnBlock, ref _isDisplayOverrideBtnBlock, value); }

		/// <summary>
		/// An order on hold for a past due account does not count here; only a hold whose
		/// AccountPastDue is not true makes this true.
		/// </summary>
		public bool IsOnHold => SalesOrderStatus == SaleOrderStatus.OnHold && CustomerHoldOnInfo?.AccountPastDue != true;

		public ObservableRangeCollection<TaxItemDto> TaxItems => _taxItems;

		/// <summary>
		/// Hides the base member. Needs CanCreateInvoice, and customer approval only when
		/// acknowledgment is required.
		/// </summary>
		public new bool CanCreateSaleOrder => CanCreateInvoice && (!RequireCustomerAcknowledgment || IsApprovedByCustomer);

		public bool CanUnHoldOrder { get; set; }

		public bool CanShipAndInvoice => _canShipAndInvoice;

		public bool NeedReorganizeDiscount { get; set; }

		/// <summary>
		/// Returns a message only while nothing is checked; null means no tooltip.
		/// </summary>
		public string CanCreateRequestTooltip
		{
			get
			{
				if (!HasSelectedItems)
				{
					return "At least one item must be checked.";
				}

				return null;
			}
		}

		/// <summary>
		/// Only an estimate in one of the cancelled statuses can be reopened. The HasValue check is
		/// redundant with the pattern but harmless.
		/// </summary>
		public bool CanReopenEstimate => IsEstimate && SalesOrderStatus.HasValue && SalesOrderStatus is SaleOrderStatus.CanceledAfterShipmentCreated
																						  or SaleOrderStatus.CanceledBeforeShipmentCreated
																						  or SaleOrderStatus.CanceledFromMobile;

		public string SaleOrderTypeTabName => _saleOrderTypeTabName;

		public bool CanShowChannels => _canShowChannels;

		public bool CanProcessSoWithQuoting => GetCanProcessSoWithQuotingStatus();

		public bool ManagePiecePerUnitOnSaleOrder => _managePiecePerUnitOnSaleOrder;

		public bool ViewDiscountAsHorizontalLine => _viewDiscountAsHorizontalLine;

		/// <summary>
		/// Cancelled orders count as shipped together with the statuses that the extension reports
		/// as shipped.
		/// </summary>
		public bool IsShipped => SaleOrderStatusExtension.IsShipped(SalesOrderStatus) ||
								 SalesOrderStatus is SaleOrderStatus.CanceledAfterShipmentCreated
									 or SaleOrderStatus.CanceledBeforeShipmentCreated
									 or SaleOrderStatus.CanceledFromMobile;

		public OrderDateModel OriginalShipmentDate { get; set; }

		public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

		public bool ContactCardRequiredOnAddressPopup { get; set; }

		public ObservableRangeCollection<SaleOrderItemRealtedQuoteInfoModel> RealtedQuoteInfo { get; set; }

		public bool IsVisibleInfoPanel => _isVisibleInfoPanel;

		public bool IsValidInfoPanel => _isValidInfoPanel;

		public ObservableRangeCollection<CustomerShortDto> Customers => _customers;

		public new bool HasSelectedItems => _hasSelectedItems;

		/// <summary>
		/// Validation rule for the Info tab; Order 0 makes it the first customer check.
		/// </summary>
		[RequiredRule("“Customer” field is required", Order = 0, RuleGroup = "Info Tab")]
		public CustomerShortDto SelectedCustomer
		{
			get => _selectedCustomer;
			// The setter starts an async customer switch and does not wait for it; the backing
			// field may still hold the old customer right after assignment. Exceptions are left to
			// the async method, since Forget does not observe them.
			set => SetCustomerInternal(value).Forget();
		}

		/// <summary>
		/// Null until a customer is selected.
		/// </summary>
		public long? CustomerId => SelectedCustomer?.Id;

		public ObservableCollection<ShippingTypeDto> ShippingTypes => _shippingTypes;

		public ObservableCollection<PresetTimeSettingDto> PresetTimes => _presetTimes;

		public ObservableCollection<PresetDaySettingDto> PresetDays => _presetDays;

		public bool ShowTax => _showTax;

		public bool IsCustomerPoNumberUnique => _isCustomerPoNumberUnique;

		/// <summary>
		/// The setter triggers the ValidateShippingAddress action rule in the Info tab group.
		/// </summary>
		[ActionRule(Order = 0, Action = "ValidateShippingAddress", RuleGroup = "Info Tab")]
		public OrderAddressDto OrderShippingAddress
		{
			// Write-only: the assignment starts a background address update, passing true, and
			// returns before it finishes.
			set => UpdateShippingAddressAsync(value, true).Forget();
		}

		public bool SimulatePaymentEdit { get; set; }

		/// <summary>
		/// Fixed at false, so credit card overpayment validation always runs for this screen.
		/// </summary>
		public bool SkipCreditCardOverpaymentValidation => false;

		public ObservableRangeCollection<PaymentTermDto> PaymentTerms => _paymentTerms;

		/// <summary>
		/// Payment term, sales representative and contact changes need both update rights and a
		/// selected customer.
		/// </summary>
		public bool CanChangePaymentTerm => IsAllowUpdate && SelectedCustomer != null;

		public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives => _salesRepresentatives;

		public SalesRepresentativeDto PrefilledSalesRepresentative { get; set; }

		public bool CanChangeSalesRepresentative => IsAllowUpdate && SelectedCustomer != null;

		public bool CanChangeСontact => IsAllowUpdate && SelectedCustomer != null;

		public bool IsView => _isView;

		public bool HideCustomerNameOnShipToAddress => _hideCustomerNameOnShipToAddress;

		public bool DontChangeShippingZoneAfterShippingAddressChangingOnSoSho { get; set; }

		public bool DoNotPreFillDefaultShippingAddress { get; set; }

		public SaleOrderType InitOrderTypeParam { get; set; }

		public IList<InitSaleOrderItemParamModel> RequestedItems { get; set; }

		public long?[] RequestedItemIds { get; set; }

		public TransactionPanelViewModel TransactionPanel => _transactionPanel;

		public ObservableRangeCollection<CustomerAddressDto> ShippingAddresses => _shippingAddresses;

		public bool TakeCustomerNameFromShipTo { get; set; }

		public CustomerAddressDto SelectedShippingAddress
		{
			// Write-only: the selected customer address is applied asynchronously and not awaited,
			// in the same way as OrderShippingAddress.
			set => UpdateSelectedShippingAddressAsync(value, true).Forget();
		}

		public ObservableRangeCollection<CustomerContactCardShortModel> ContactCardModels => _contactCardModels;

		public ObservableCollection<CustomerContactCardShortModel> ContactCards => _contactCards;

		/// <summary>
		/// The email rule only applies when RequiredEmail is true; ValidateSelectedContactCard then
		/// reports EmailRequiredErrorMessage.
		/// </summary>
		[ActionRule(Action = "ValidateSelectedContactCard", ErrorMessageCode = nameof(ValidationMessages.EmailRequiredErrorMessage), IsEnableValidationProperty = nameof(RequiredEmail), RuleGroup = "Info Tab")]
		public ObservableCollection<CustomerContactCardShortModel> SelectedContactCard => _selectedContactCard;

		public bool CanChangeShippingDate => IsAllowUpdate;

		public bool TimeSelectorIsOpen => _tmeSelectorIsOpen;

		public bool IsAllowUpdate => _isAllowUpdate;

		public bool ExpensesIsNotFullyApplied => _expensesIsNotFullyApplied;

		public SaleOrderAdditionalItemInfo.SaleOrderAdditionalItemInfoViewModel ItemAdditionInfo => _itemAdditionInfo;

		public ActionsManager.SaleOrderActionsManagerPanelViewModel SaleOrderActionsManagerPanelViewModel => _saleOrderActionsManagerPanelViewModel;

		public OrderCurrencyViewModel<SaleOrderModel> OrderCurrencyViewModel => _orderCurrencyViewModel;

		public ShipOrderScheduleViewItemsDetailedPanelViewModel ShipOrdersDetailedPanelViewModel => _shipOrdersDetailedPanelViewModel;

	}
}

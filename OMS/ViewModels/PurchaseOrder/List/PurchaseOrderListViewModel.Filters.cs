/*
 * Holds the purchase-order list's filter state, bulk commands and load lifecycle, and hands the
 * selected values to the shared list base class. Most filter properties store a field and raise a
 * change notification. PoDateRange keeps one date range for the Closed tab and another for every
 * other tab. InitializeInternal reads company settings, preselects the current user for the
 * MyOrders role and registers messenger handlers. It then either loads items straight away in
 * Regular view mode or fills counters and filter dictionaries instead. Each load bumps a
 * generation counter beforehand and afterwards loads sync statuses for the current page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation.Messages;
using OMS.ViewModels.Item;
using OMS.ViewModels.Orders;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Models.Note;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Domain.Models.User;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Base.Enums;

namespace OMS.ViewModels.PurchaseOrder.List
{
    using Dictionary = OMS.Resources.Dictionary;
	public partial class PurchaseOrderListViewModel :
		ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>,
		IListViewModelWithStatuses
	{
		public SimpleAsyncDelegateCommand SaveNotesDialogCommand => GetAsyncCommand(() => SaveNotesDialogCommand, SaveNotesDialog);

		/// <summary>
		/// Both print commands use CanPrintLabel as their can-execute check, so they are enabled
		/// and disabled together.
		/// </summary>
		public SimpleAsyncDelegateCommand PrintLabelWithPriceCommand => GetAsyncCommand(() => PrintLabelWithPriceCommand, PrintLabelWithPrice, CanPrintLabel);

		public SimpleAsyncDelegateCommand PrintLabelWithoutPriceCommand => GetAsyncCommand(() => PrintLabelWithoutPriceCommand, PrintLabelWithoutPrice, CanPrintLabel);

		public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);

		/// <summary>
		/// Bulk tagging is gated by CanBulkAssignTag, while the per-row tag command has no
		/// can-execute check and receives the row view model as its parameter.
		/// </summary>
		public SimpleAsyncDelegateCommand BulkAssignTagCommand => GetAsyncCommand(() => BulkAssignTagCommand, BulkAssignTag, CanBulkAssignTag);

		public AsyncDelegateCommand<PurchaseOrderListItemViewModel> AssignTagToRowCommand => GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderListItemViewModel>, PurchaseOrderListItemViewModel>(() => AssignTagToRowCommand, AssignTagToRow);

		public SimpleAsyncDelegateCommand MarkAttentionNeededCommand => GetAsyncCommand(() => MarkAttentionNeededCommand, MarkAttentionNeeded);

		public SimpleAsyncDelegateCommand MarkNoAttentionNeededCommand => GetAsyncCommand(() => MarkNoAttentionNeededCommand, MarkNoAttentionNeeded);

		/// <summary>
		/// The parent is held through a WeakReferenceEx. The getter returns null when nothing was
		/// ever set; setting null still stores a new wrapper around null rather than clearing the
		/// field.
		/// </summary>
		public PurchaseOrdersAndRequestsListViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<PurchaseOrdersAndRequestsListViewModel>(value);
		}

		public OrderLinkedDocumentsViewModel ParentOrderLinkedDocumentsModel
		{
			get => _parentOrderLinkedDocumentsModel?.Target;
			set => _parentOrderLinkedDocumentsModel = new WeakReferenceEx<OrderLinkedDocumentsViewModel>(value);
		}

		public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

		public BulkSendEmailViewModel BulkSendEmailDialog { get; set; }

		/// <summary>
		/// Like the other filter properties here, this setter assigns and raises the notification
		/// every time, even when the new value equals the old one.
		/// </summary>
		public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

		public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

		public ObservableRangeCollection<NameDto> PoNumbers { get => _poNumbers; set { _poNumbers = value; RaisePropertyChanged(() => PoNumbers); } }

		public NameDto SelectedPoNumber { get => _selectedPoNumber; set { _selectedPoNumber = value; RaisePropertyChanged(() => SelectedPoNumber); } }

		public string SoNumber { get => _soNumber; set { _soNumber = value; RaisePropertyChanged(() => SoNumber); } }

		/// <summary>
		/// Reads and writes go to ClosedPoDateRange on the Closed tab and to OtherPoDateRange on
		/// any other tab. A range set on Closed therefore stays there and reappears on return,
		/// while the Open tab keeps its own range. Changing SelectedTab does not raise PoDateRange
		/// here.
		/// </summary>
		public DateRange PoDateRange
		{
			get
			{
				if (SelectedTab == PurchaseOrderListTab.Closed)
				{
					return ClosedPoDateRange;
				}

				return OtherPoDateRange;
			}
			set
			{
				if (SelectedTab == PurchaseOrderListTab.Closed)
				{
					ClosedPoDateRange = value;
				}
				else
				{
					OtherPoDateRange = value;
				}

				RaisePropertyChanged(() => PoDateRange);
			}
		}

		public DateRange OtherPoDateRange { get => _otherPoDateRange; set { _otherPoDateRange = value; RaisePropertyChanged(() => OtherPoDateRange); } }

		public DateRange ClosedPoDateRange { get => _closedPoDateRange; set { _closedPoDateRange = value; RaisePropertyChanged(() => ClosedPoDateRange); } }

		public DateRange ExpectedDateRange { get => _expectedDateRange; set { _expectedDateRange = value; RaisePropertyChanged(() => ExpectedDateRange); } }

		public DateRange CancelDateRange { get => _cancelDateRange; set { _cancelDateRange = value; RaisePropertyChanged(() => CancelDateRange); } }

		public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

		public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

		public string VendorPoNumber { get => _vendorPoNumber; set { _vendorPoNumber = value; RaisePropertyChanged(() => VendorPoNumber); } }

		public ObservableCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(() => Brands); } }

		public ObservableCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }

		public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(() => Categories); } }

		public ObservableCollection<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

		public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); } }

		public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); } }

		public ObservableRangeCollection<NameDto> Departments { get => _departments; set { _departments = value; RaisePropertyChanged(() => Departments); } }

		public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); } }

		public ObservableCollection<NameDescriptionDto> Colors { get => _colors; set { _colors = value; RaisePropertyChanged(() => Colors); } }

		public ObservableRangeCollection<NameDescriptionDto> SelectedColors { get => _selectedColors; set { _selectedColors = value; RaisePropertyChanged(() => SelectedColors); } }

		public ObservableCollection<NameDescriptionDto> Sizes { get => _sizes; set { _sizes = value; RaisePropertyChanged(() => Sizes); } }

		public ObservableRangeCollection<NameDescriptionDto> SelectedSizes { get => _selectedSizes; set { _selectedSizes = value; RaisePropertyChanged(() => SelectedSizes); } }

		public ObservableRangeCollection<WarehouseShortDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

		public WarehouseShortDto SelectedWarehouse { get => _selectedWarehouse; set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); } }

		public ObservableRangeCollection<UserModel> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

		public UserModel SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

		public DateRange DiscountDateRange { get => _discountDateRange; set { _discountDateRange = value; RaisePropertyChanged(() => DiscountDateRange); } }

		public bool ViewWithDiscount { get => _viewWithDiscount; set { _viewWithDiscount = value; RaisePropertyChanged(() => ViewWithDiscount); } }

		public bool ShowOnlyOrdersWithNotChangedPrice { get => _showOnlyOrdersWithNotChangedPrice; set { _showOnlyOrdersWithNotChangedPrice = value; RaisePropertyChanged(() => ShowOnlyOrdersWithNotChangedPrice); } }

		/// <summary>
		/// ExcludeVoid, ShowEmailed, ShowNotEmailed and ShowWithClt count toward IsEmptyFilter; the
		/// payment and deposit flags below do not.
		/// </summary>
		public bool ExcludeVoid { get => _excludeVoid; set { _excludeVoid = value; RaisePropertyChanged(() => ExcludeVoid); } }

		public bool ShowEmailed { get => _showEmailed; set { _showEmailed = value; RaisePropertyChanged(() => ShowEmailed); } }

		public bool ShowNotEmailed { get => _showNotEmailed; set { _showNotEmailed = value; RaisePropertyChanged(() => ShowNotEmailed); } }

		public bool ShowWithClt { get => _showWithClt; set { _showWithClt = value; RaisePropertyChanged(() => ShowWithClt); } }

		public bool Paid { get => _paid; set { _paid = value; RaisePropertyChanged(() => Paid); } }

		public bool Unpaid { get => _unpaid; set { _unpaid = value; RaisePropertyChanged(() => Unpaid); } }

		public bool PartiallyPaid { get => _partiallyPaid; set { _partiallyPaid = value; RaisePropertyChanged(() => PartiallyPaid); } }

		public bool OnlySuggestedDeposit { get => _onlySuggestedDeposit; set { _onlySuggestedDeposit = value; RaisePropertyChanged(() => OnlySuggestedDeposit); } }

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so this is true when buckets are in use with the
		/// Dropship bucket selected. It is also true whenever the DropShip tab is selected,
		/// whatever UseBuckets is.
		/// </summary>
		public bool IsDropShip => UseBuckets && SelectedBucket == PurchaseOrderBucket.Dropship || SelectedTab == PurchaseOrderListTab.DropShip;

		public PurchaseOrderBucket? SelectedBucket { get => _selectedBucket; set { _selectedBucket = value; RaisePropertyChanged(() => SelectedBucket); } }

		public PurchaseOrderStatus SelectedStatus { get => _selectedStatus; set { _selectedStatus = value; RaisePropertyChanged(() => SelectedStatus); } }

		public override string NoItemsMessage => Dictionary.l_purchaseOrdersNotFound;

		/// <summary>
		/// Mirrors the company DropShip setting copied in InitializeInternal; it raises no
		/// notification of its own.
		/// </summary>
		public bool DropShip => _dropShip;

		public ObservableCollection<SelectableViewModel<DocumentTagDto>> Tags { get => _tags; set { _tags = value; RaisePropertyChanged(() => Tags); } }

		public ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>> AttentionNeededReasons { get => _attentionNeededReasons; set { _attentionNeededReasons = value; RaisePropertyChanged(() => AttentionNeededReasons); } }

		public bool AttentionNeededOnly { get => _attentionNeededOnly; set { _attentionNeededOnly = value; RaisePropertyChanged(() => AttentionNeededOnly); } }

		public bool NoAttentionNeededOnly { get => _noAttentionNeededOnly; set { _noAttentionNeededOnly = value; RaisePropertyChanged(() => NoAttentionNeededOnly); } }

		public PurchaseOrderCounters Counters { get => _counters; set { _counters = value; RaisePropertyChanged(() => Counters); } }

		/// <summary>
		/// Get-only; IsEmptyFilter reads it with ?. so a null value counts as no item selected.
		/// </summary>
		public SearchItemViewModel SearchItemViewModel { get; }

		public long? LinkedSaleOrderId { get; set; }

		public bool ForceLinkedSaleOrder { get; set; }

		public bool UseBrands { get; set; }

		public bool UseCategories { get; set; }

		/// <summary>
		/// Filled from company settings in InitializeInternal; it raises no change notification.
		/// </summary>
		public bool CanReceiveWithInvoiceFromPurchaseOrder { get; set; }

		/// <summary>
		/// With buckets, the reason shows only for the Dropship bucket with OnHold status selected,
		/// e.g. Dropship + Open gives false. Without buckets, the DropShip tab alone decides it,
		/// whatever the status.
		/// </summary>
		public bool ShowDropShipHoldOnReason
		{
			get
			{
				if (UseBuckets)
				{
					return SelectedBucket == PurchaseOrderBucket.Dropship && SelectedStatus == PurchaseOrderStatus.OnHold;
				}

				return SelectedTab == PurchaseOrderListTab.DropShip;
			}
		}

		/// <summary>
		/// An auto-property, so InitializeInternal raises its notification by hand after assigning
		/// it.
		/// </summary>
		public bool ShowCustomerDisplayName { get; set; }

		public ObservableCollection<OrderNoteModel> NotesToSave { get => _notesToSave; set { _notesToSave = value; RaisePropertyChanged(() => NotesToSave); } }

		/// <summary>
		/// True only when all statuses are selected and every listed criterion is unset. A null
		/// date range or one with IsEmpty counts as unset, as does a null or zero-count brand or
		/// category list. Item classes, departments, colors, sizes, warehouse, discount range,
		/// payment flags, tags and attention flags are not checked, so selecting only a warehouse
		/// still leaves this true.
		/// </summary>
		public bool IsEmptyFilter
		{
			get
			{
				if (!(AllStatusesSelected &&
				      SearchItemViewModel?.SelectedItem is null &&
				      SelectedVendor is null &&
				      SelectedPoNumber is null &&
				      string.IsNullOrEmpty(SoNumber) &&
				      PoDateRange is null or { IsEmpty: true } &&
				      ExpectedDateRange is null or { IsEmpty: true } &&
				      CancelDateRange is null or { IsEmpty: true } &&
				      SelectedCustomer is null &&
				      string.IsNullOrEmpty(VendorPoNumber) &&
				      SelectedBrands is not { Count: > 0 } &&
				      SelectedCategories is not { Count: > 0 } &&
				      SelectedUser is null &&
				      !ExcludeVoid &&
				      !ShowEmailed &&
				      !ShowNotEmailed &&
				      !ShowWithClt))
				{
					return false;
				}

				return true;
			}
		}

		public PurchaseOrderMethod? Method { get; set; }

		public IList<PurchaseOrderStatus> OverrideStatuses { get; set; }

		public async Task RefreshData(PurchaseOrderBucket? bucket)
		{
			SelectedBucket = bucket;
			// The statuses follow a new bucket before the search sends them; the same bucket keeps its ticks.
			InitAvailableStatusesOnChange();

			await RefreshData();
		}

		/// <summary>
		/// The tab is assigned before InitAvailableStatusesOnChange so the status list is rebuilt
		/// for the new tab before the reload sends it.
		/// </summary>
		public async Task RefreshData(PurchaseOrderListTab tab)
		{
			SelectedTab = tab;
			InitAvailableStatusesOnChange();

			await RefreshData();
		}

		/// <summary>
		/// A null message leaves every filter untouched. Otherwise only the sale order number is
		/// copied, and a null SaleOrderNumber clears SoNumber. The field is written directly and
		/// the notification is raised once afterwards.
		/// </summary>
		public void SetFilter(FilterPoMessage filter)
		{
			if (filter is null)
			{
				return;
			}

			_soNumber = filter.SaleOrderNumber;

			RaisePropertyChanged(() => SoNumber);
		}

		/// <summary>
		/// The base refresh finishes before the column selector is refreshed. The tag and
		/// attention-reason counters then start without being awaited, so the refresh returns
		/// without waiting for them.
		/// </summary>
		protected override async Task RefreshDataInternal(bool externalRefresh = false)
		{
			await base.RefreshDataInternal(externalRefresh);

			ColumnSelector.Refresh();
			RefreshTagCounters().Forget();
			RefreshAttentionNeededReasonCounters().Forget();
		}

		/// <summary>
		/// The quick view panel is initialized, events attached and statuses set up before Filter
		/// and Counters are created. Company settings are read once and copied into several flags
		/// before any loading starts.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			await PurchaseOrderQuickViewDetailedPanel.Initialize();

			this.AttachEvents();

			InitStatuses();

			CanLoad = true;

			Filter = new PurchaseOrderFilter();

			Counters = new PurchaseOrderCounters();

			Customers = new ObservableRangeCollection<CustomerShortDto>();

			var settings = await _companySettingsProvider.Get();

			CanReceiveWithInvoiceFromPurchaseOrder = settings.CanReceiveWithInvoiceFromPurchaseOrder;

			UseBuckets = settings.ShowBucketsAsTabs;

			_dropShip = settings.DropShip;

			// UseBuckets is assigned without a notification of its own, so it is raised here.
			RaisePropertyChanged(() => UseBuckets);

			// A null Roles list counts as not having MyOrders. With the role, the current user is
			// fetched and preselected as SelectedUser, which also makes IsEmptyFilter false.
			if (_securityManager.CurrentUser.Roles?.Contains(UserRoles.MyOrders) ?? false)
			{
				var userId = _securityManager.CurrentUser.Id.Value;

				var user = await _userService.Get(userId);

				SelectedUser = user;
			}

			ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
			RaisePropertyChanged(() => ShowCustomerDisplayName);

			// Runs after SelectedUser may have been set and before the column picker is
			// initialized.
			ApplySearchParams();

			await InitColumnPicker();

			// Binds Ctrl+T to ApplyTagsCommand for this view model.
			_hotKeysService.Register(this, ApplyTagsCommand, Key.T, ModifierKeys.Control, false);

			// PurchaseOrderUpdated is registered twice, once for a single nullable id and once for
			// a list of ids. Saved and save-draft messages share one handler, and the three
			// merge-related messages share another.
			Messenger.Register<long?>(EventMessageTypes.PurchaseOrderUpdated, UpdatePurchaseOrder, this);
			Messenger.Register<IList<long>>(EventMessageTypes.PurchaseOrderUpdated, UpdatePurchaseOrder, this);

			Messenger.Register<long?>(EventMessageTypes.PurchaseOrderDeleted, DeletePurchaseOrder, this);

			Messenger.Register<PurchaseOrderModel>(EventMessageTypes.PurchaseOrderSaveDraft, SaveDraftPurchaseOrder, this);
			Messenger.Register<long[]>(EventMessageTypes.PurchaseOrderUpdateMergedDrafts, UpdateMergedDraftPurchaseOrders, this);
			Messenger.Register<PurchaseOrderModel>(EventMessageTypes.PurchaseOrderSaved, SaveDraftPurchaseOrder, this);
			Messenger.Register<long[]>(EventMessageTypes.DraftPurchaseOrdersMerged, UpdateMergedDraftPurchaseOrders, this);
			Messenger.Register<long[]>(EventMessageTypes.RemoveMerge, UpdateMergedDraftPurchaseOrders, this);
			Messenger.Register<IList<PurchaseOrderListItemModel>>(EventMessageTypes.CreatedFromRequestsDraftPurchaseOrders, CreatedFromRequestsDraftPurchaseOrders, this);

			// Regular mode loads items immediately. Other modes skip the item load and instead
			// start the counters and fill the filter dictionaries.
			if (ViewMode == ViewMode.Regular)
			{
				await LoadInternal(false, false, false);
			}
			else
			{
				RefreshCounters().Forget();

				UseBrands = settings.VendorUseBrands;
				RaisePropertyChanged(() => UseBrands);

				UseCategories = settings.VendorUseCategories;
				RaisePropertyChanged(() => UseCategories);

				// Brands and Categories are loaded only when the matching vendor setting is on.
				// Otherwise they keep whatever value they had before this call.
				if (UseBrands)
				{
					var brands = await _brandService.GetAll();

					Brands = new ObservableCollection<BrandDto>(brands);
				}

				if (UseCategories)
				{
					IList<CategoryDto> categories = await _categoryService.GetAll(false, false);

					Categories = new ObservableCollection<NameDescriptionDto>(categories);
				}

				// ToList materializes the service result before it is wrapped in the range
				// collection.
				var itemClassesAndStyles = (await _itemClassService.GetAll()).ToList();
				ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClassesAndStyles);

				var departments = await _departmentService.GetAll();

				Departments = new ObservableRangeCollection<NameDto>(departments);

				Colors = await LoadDictionaryItems(DynamicDictionaryType.Color);
				Sizes = await LoadDictionaryItems(DynamicDictionaryType.Size);

				await LoadPurchaseOrderTags();

				await LoadAttentionNeededReasons();

				// Called with ?. here, unlike the unconditional ColumnSelector.Refresh in
				// RefreshDataInternal.
				ColumnSelector?.Refresh();
			}

			return true;
		}

		/// <summary>
		/// The base preparation runs first, then the generation is incremented, so every load gets
		/// a distinct _relatedOrderLoadGeneration value.
		/// </summary>
		protected override async Task ActionBeforeLoad(bool concat)
		{
			await base.ActionBeforeLoad(concat);
			_relatedOrderLoadGeneration++;
		}

		/// <summary>
		/// Only the current page window is taken from Items, cast to int from Filter.Skip and
		/// Filter.Take. For example, Skip 50 and Take 50 over 120 items yields items 51 to 100.
		/// Rows that do not implement ISyncEntityViewModel are dropped.
		/// </summary>
		protected override async Task ActionAfterLoad(bool concat)
		{
			var visibleItemsWithStatuses = Items
				.Skip((int)Filter.Skip)
				.Take((int)Filter.Take)
				.OfType<ISyncEntityViewModel>()
				.ToList();

			await _syncEntityManager.LoadStatuses(visibleItemsWithStatuses);

			// Sync statuses are awaited first. The related-order indicators then start without
			// being awaited, so the load completes before they do.
			LoadRelatedOrderIndicators().Forget();
		}
	}
}

/*
 * Builds the purchase order list's columns, turns its search controls into the shared Filter,
 * resets those controls, reads view parameters and opens orders. InitColumnPicker loads the
 * enabled modules and form builder settings once, then registers columns whose visibility is given
 * by lambdas. ApplySearchParams copies every control's current value into Filter, so Filter
 * reflects the screen only after it runs. ClearFilter resets the controls and then starts a search
 * itself. InitViewParamsInternal sets ViewMode and LinkedSaleOrderId, which feed the column
 * picker's last argument and the linked-order filter.
 */
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.PurchaseOrder.List
{
	public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses, IListViewModel
	{
		/// <summary>
		/// Each showCondition is a lambda, so role checks run whenever the selector calls it, while
		/// the module list and form settings are read once here. The last argument is false only in
		/// modal selector mode.
		/// </summary>
		protected override async Task<bool> InitColumnPicker()
		{
			var modules = await _modulesSettingsStorage.GetEnabledModules();

			var formBuilderSettings = await _formBuilderSettingsProvider.Get();
			// Captured once, so the Store column follows the module state at initialization, not
			// later changes.
			var enabledMultiStoreModule = modules.Contains(Shared.Common.Modules.ModuleType.MultiStore);

			// The Cancel Date column passes a lambda returning the configured display name, so its
			// heading follows the form builder settings loaded above.
			return await ColumnSelector.Init(
				new List<ColumnSelectorItemViewModel>
				{
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("PO #"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("SLT #", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.EvretecAdmin)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("PO Date"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Expect Date"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Cancel Date", true, null, () => formBuilderSettings.PurchaseOrder.CancelDate.DisplayName),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor PO #"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Amount", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.PurchaseOrderManager)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Payment", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.PurchaseOrderManager)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.PurchaseOrderManager)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Suggest Payment", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.PurchaseOrderManager)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("PO Status"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Receipt Status"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Qty Ordered"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Received Amount", showCondition: () => ShowReceivedAmountColumn()),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Memo"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.CustomerHolder)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Hold on Reason", showCondition: () => ShowHoldOnReasonColumn()),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipping Address", showCondition: () => ShowShippingAddressColumn()),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sales Order #", showCondition: () => _securityManager.CurrentUser.Roles.Contains(Shared.Common.Enums.UserRoles.SalesOrderSettingsManager)),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", showCondition: () => enabledMultiStoreModule),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", showCondition: () => ShowBrandColumn()),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category", showCondition: () => ShowCategoryColumn()),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("User"),
					DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Route #")
				},
				"PurchaseOrders", ViewMode != ViewMode.ModalSelector);
		}

		/// <summary>
		/// Assigns every Filter field on each call, so values from an earlier search never carry
		/// over. A control left null gives a null filter value.
		/// </summary>
		protected override void ApplySearchParams()
		{
			Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;

			Filter.CustomerId = SelectedCustomer?.Id;

			// A new list each time: with no PO number selected the list is empty, not null.
			// Selecting a PO with Id 42 gives [42].
			Filter.PurchaseOrderIds = new List<long>();

			if (SelectedPoNumber?.Id != null)
			{
				Filter.PurchaseOrderIds.Add(SelectedPoNumber.Id.Value);
			}

			Filter.PODateFrom = PoDateRange?.StartDate;
			Filter.PODateTo = PoDateRange?.EndDate;

			Filter.ExpectedDateFrom = ExpectedDateRange?.StartDate;
			Filter.ExpectedDateTo = ExpectedDateRange?.EndDate;

			Filter.VendorId = SelectedVendor?.Id;

			Filter.SoNumber = SoNumber;
			Filter.VendorPoNumber = VendorPoNumber;

			// A null selection leaves the id list null, and entries without an Id are dropped. For
			// example, brands with ids 3, null and 7 give [3, 7].
			Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value)
				.ToList();
			Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value)
				.ToList();
			Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value)
				.ToList();
			Filter.ColorIds = SelectedColors?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			Filter.SizeIds = SelectedSizes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

			Filter.CancelDateFrom = CancelDateRange?.StartDate;
			Filter.CancelDateTo = CancelDateRange?.EndDate;

			Filter.ShowEmailedOnly = ShowEmailed;
			Filter.ShowNotEmailedOnly = ShowNotEmailed;
			Filter.ShowWithClt = ShowWithClt;
			Filter.Paid = Paid;
			Filter.Unpaid = Unpaid;
			Filter.PartiallyPaid = PartiallyPaid;
			Filter.OnlySuggestedDeposit = OnlySuggestedDeposit;

			Filter.Buckets = GetSelectedBuckets();

			// A non-empty OverrideStatuses wins; when it is null or empty, the statuses checked in
			// the UI are used instead.
			Filter.Statuses = OverrideStatuses?.Count > 0 ? OverrideStatuses : GetSelectedStatuses();

			// May be replaced below when a fixed Method is set.
			Filter.Methods = GetSelectedMethods();
			Filter.ExcludeVoid = ExcludeVoid;

			Filter.WarehouseId = SelectedWarehouse?.Id;
			Filter.UserId = SelectedUser?.Id;

			Filter.DiscountDateFrom = DiscountDateRange?.StartDate;
			Filter.DiscountDateTo = DiscountDateRange?.EndDate;
			Filter.ViewWithDiscount = ViewWithDiscount;

			Filter.ShowOnlyOrdersWithNotChangedPrice = ShowOnlyOrdersWithNotChangedPrice;

			// Only tags that are selected and carry an id are sent; the same rule applies to
			// attention-needed reasons.
			Filter.TagIds = Tags?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value)
				.ToList();

			Filter.AttentionNeededReasonIds = AttentionNeededReasons?.Where(x => x.Selected && x.Value?.Id != null).Select(x => x.Value.Id.Value)
				.ToList();

			Filter.AttentionNeededOnly = AttentionNeededOnly;
			Filter.NoAttentionNeededOnly = NoAttentionNeededOnly;

			// A fixed Method replaces whatever methods the user selected with that single method.
			if (Method.HasValue)
			{
				Filter.Methods = new List<PurchaseOrderMethod>
				{
					Method.Value
				};
			}

			// The linked sale order id applies only when forced. Otherwise it is cleared so an id
			// from an earlier search does not stay in Filter.
			if (ForceLinkedSaleOrder)
			{
				Filter.LinkedSaleOrderId = LinkedSaleOrderId;
			}
			else
			{
				Filter.LinkedSaleOrderId = null;
			}

			// Always true, so every search from this list excludes orders hidden from purchasing.
			Filter.ExcludeHidedFromPurchasing = true;
		}

		/// <summary>
		/// Sets the linked id without checking ForceLinkedSaleOrder, unlike ApplySearchParams.
		/// </summary>
		protected override void ApplyLinkedInfoFilterParams()
		{
			Filter.LinkedSaleOrderId = LinkedSaleOrderId;
		}

		protected override async Task ClearFilter()
		{
			SearchItemViewModel.Clear();
			// Only the date range of the active tab is reset; the other tab keeps its range.
			if (SelectedTab == PurchaseOrderListTab.Closed)
			{
				ClosedPoDateRange = null;
			}
			else
			{
				OtherPoDateRange = null;
			}

			SelectedCustomer = null;
			SelectedPoNumber = null;
			SelectedVendor = null;
			SoNumber = null;
			PoDateRange = null;
			ExpectedDateRange = null;
			CancelDateRange = null;
			VendorPoNumber = null;

			// Empty collections rather than null, so the next ApplySearchParams yields empty id
			// lists.
			SelectedCategories = new();
			SelectedBrands = new();
			SelectedItemClasses = new();
			SelectedDepartments = new();
			SelectedColors = new();
			SelectedSizes = new();

			ExcludeVoid = false;
			SelectedWarehouse = null;

			ShowEmailed = false;
			ShowNotEmailed = false;
			ShowWithClt = false;
			Paid = false;
			Unpaid = false;
			PartiallyPaid = false;
			OnlySuggestedDeposit = false;

			DiscountDateRange = null;
			ViewWithDiscount = false;

			ShowOnlyOrdersWithNotChangedPrice = false;

			// Only users with this role get their user selection reset; a null Roles list counts
			// as not having it.
			if (_securityManager.CurrentUser.Roles?.Contains(Shared.Common.Enums.UserRoles.InventorySettingsManager) ?? false)
			{
				SelectedUser = null;
			}

			if (Tags != null)
			{
				foreach (var item in Tags)
				{
					item.Selected = false;
				}
			}

			// Writes the backing fields and raises the notifications by hand, so whatever logic
			// the property setters hold does not run, yet bound views still refresh.
			_attentionNeededOnly = false;
			this.RaisePropertyChanged(nameof(AttentionNeededOnly), false, true);
			_noAttentionNeededOnly = false;
			this.RaisePropertyChanged(nameof(NoAttentionNeededOnly), false, true);

			if (AttentionNeededReasons != null)
			{
				foreach (var item in AttentionNeededReasons)
				{
					item.Selected = false;
				}
			}

			// The all-statuses flag is set through its field before each individual status is
			// deselected.
			_allStatusesSelected = true;
			this.RaisePropertyChanged(nameof(AllStatusesSelected), false, true);

			foreach (var availableStatus in AvailableStatuses)
			{
				availableStatus.SetSelection(false);
			}

			// Runs a search right away with the reset values; the true argument is passed through
			// as given.
			await Search(true);
		}

		/// <summary>
		/// Base parameters are read first. A missing key leaves ViewMode or LinkedSaleOrderId
		/// unchanged.
		/// </summary>
		protected override void InitViewParamsInternal()
		{
			base.InitViewParamsInternal();

			if (ViewParams.HasValue<ViewMode>("ViewMode"))
			{
				ViewMode = ViewParams.Get<ViewMode>("ViewMode");
			}

			if (ViewParams.HasValue<long?>("LinkedOrderId"))
			{
				LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
			}
		}

		protected override void EditModel()
		{
			// Opens the selected order by its id, so SelectedModel must be set before this is
			// called.
			_transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.PurchaseOrders, SelectedModel.Id);
		}

		protected override Task NewModel()
		{
			// Opens a new purchase order with no id. The work is synchronous, so a completed task
			// is returned.
			_transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.PurchaseOrders);
			return Task.CompletedTask;
		}
	}
}

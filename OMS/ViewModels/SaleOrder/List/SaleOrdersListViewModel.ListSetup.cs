/*
 * Sets up the sale order list screen from its navigation parameters and builds its configurable
 * column set. It reads the view mode, linked order, customer, date range, warehouse, order type,
 * tab, bucket and status selections into backing fields, then routes edit and new actions to the
 * transaction screen. InitViewParamsInternal and InitFilterParams write fields directly and raise
 * change notifications once at the end, so listeners see the settled state rather than each
 * intermediate assignment. Column visibility is given as lambdas over the current tab, bucket and
 * settings, so it is evaluated when asked rather than fixed at setup. A refresh reloads parameters
 * only when it comes from outside.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using MoreLinq;
using OMS.Domain.Models.SaleOrders;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel :
        SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>,
        IListViewModelWithStatuses
{
    protected IList<CompanySize> DefaultCompanySizes { get; set; }

    /// <summary>
    /// Each key is applied only when ViewParams reports a value of the expected type, so absent
    /// keys leave earlier values in place; the base parameters are read first.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<ViewMode>("ViewMode")) ViewMode = ViewParams.Get<ViewMode>("ViewMode");
        if (ViewParams.HasValue<long?>("LinkedOrderId")) LinkedSaleOrderId = ViewParams.Get<long?>("LinkedOrderId");
        if (ViewParams.HasValue<IList<long>>("CustomerTypeIds")) _initCustomerTypeIds = ViewParams.Get<IList<long>>("CustomerTypeIds");
        if (ViewParams.HasValue<IList<long>>("SalesRepIds")) _initSalesRepIds = ViewParams.Get<IList<long>>("SalesRepIds");
        if (ViewParams.HasValue<IList<long>>("AltSalesRepIds")) _initAltSalesRepIds = ViewParams.Get<IList<long>>("AltSalesRepIds");
        if (ViewParams.HasValue<bool>("OpenedFromDashboard")) _openedFromDashboard = ViewParams.Get<bool>("OpenedFromDashboard");
        if (ViewParams.HasValue<bool>("ShowHoldOnly"))
        {
            _showOnlyHold = ViewParams.Get<bool>("ShowHoldOnly");
            // Extended search mirrors the hold-only flag, so a ShowHoldOnly of false also switches
            // extended search off.
            _isExtendedSearch = _showOnlyHold;
        }
    }

    /// <summary>
    /// Handler for item property changes; it re-queries command availability so command enablement
    /// follows edits to an item.
    /// </summary>
    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        RaiseCanExecuteChanged();
    }

    public override void ChildSelectionChanged()
    {
        // The base selection update runs first so the CanExecute checks triggered next see the new
        // selection.
        base.ChildSelectionChanged();
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Local factory that resolves a new column view model from the container for each key
            // and passes the default flag, the optional visibility predicate and the optional
            // display-name provider through to Map.
            ColumnSelectorItemViewModel CreateColumn(string key, bool isDefault, Func<bool> isVisible = null, Func<string> displayName = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(key, isDefault, isVisible, displayName);
                return column;
            }

            columns.Add(CreateColumn("Customer", true));
            columns.Add(CreateColumn("Sales Rep", true));
            columns.Add(CreateColumn("Alternative Rep", true));
            // ShowExtendedColumns is passed as a method group used as the visibility predicate;
            // the label comes from the form-builder settings, and the null-conditional chain
            // yields null when the SaleOrder or Store settings are absent.
            columns.Add(CreateColumn("Store", true, ShowExtendedColumns, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Store?.DisplayName));
            columns.Add(CreateColumn("Create Date", true));
            columns.Add(CreateColumn("Order Date", true));
            columns.Add(CreateColumn("Requested Ship Date", true, () => SelectedTab != SaleOrderListTab.DraftOrders));
            // A null visibility predicate is passed here so the column only receives a
            // settings-driven display name.
            columns.Add(CreateColumn("Cancel Date", true, null, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.CancelDate?.DisplayName));
            columns.Add(CreateColumn("Aging", true));
            columns.Add(CreateColumn("Order #", true));
            columns.Add(CreateColumn("Customer PO #", true));
            columns.Add(CreateColumn("Order Status", true));
            columns.Add(CreateColumn("Ship Order Status", true, () => CanFilterByShipOrderStatus));
            // The column keeps the key "Request Label" for storage while its display name provider
            // always returns "Request Tags".
            columns.Add(CreateColumn("Request Label", true, ShowRequestLabelColumn, () => "Request Tags"));
            columns.Add(CreateColumn("Inventory Status", true, ShowExtendedColumns));
            columns.Add(CreateColumn("Memo", true));
            columns.Add(CreateColumn("Account Status", true, () => IsExtendedSearch));
            columns.Add(CreateColumn("Purchase Order #", true, () => SelectedTab != SaleOrderListTab.EcomDrafts && SelectedTab != SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Expected From PO", true, () => SelectedTab != SaleOrderListTab.EcomDrafts && SelectedTab != SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Sale Order Amount", true));
            columns.Add(CreateColumn("Amount processed", true, () => SelectedTab == SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Balance to be Processed", true, () => SelectedTab == SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Balance to Ship", true, () => SelectedTab != SaleOrderListTab.DraftOrders));
            // With buckets shown, the column is visible for the All, Unprocessed, Unshipped and
            // Invoiced buckets; without buckets it is visible only on the Unshipped or Invoiced
            // tab. For example, the Draft bucket hides it, and so does the DraftOrders tab when
            // buckets are off.
            columns.Add(CreateColumn("Shipped & Invoiced", true, () => ShowBuckets ? (SelectedBucket == SaleOrderBucket.All || SelectedBucket == SaleOrderBucket.Unprocessed || SelectedBucket == SaleOrderBucket.Unshipped || SelectedBucket == SaleOrderBucket.Invoiced) : (SelectedTab == SaleOrderListTab.Unshipped || SelectedTab == SaleOrderListTab.Invoiced)));
            columns.Add(CreateColumn("Tax Amount", true));
            columns.Add(CreateColumn("Payment", true, () => SelectedTab != SaleOrderListTab.EcomDrafts && SelectedTab != SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Payment Term", true, ShowExtendedColumns));
            columns.Add(CreateColumn("Deposit Due", true, () => ShowDepositDue && SelectedTab != SaleOrderListTab.Invoiced && SelectedTab != SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Open Balance", true, () => SelectedTab != SaleOrderListTab.EcomDrafts && SelectedTab != SaleOrderListTab.DraftOrders));
            columns.Add(CreateColumn("Zone", true, ShowExtendedColumns));
            columns.Add(CreateColumn("Created By", true));
            columns.Add(CreateColumn("Assigned To", true, ShowExtendedColumns));
            columns.Add(CreateColumn("Brand", true, ShowBrandColumn));
            columns.Add(CreateColumn("Category", true, ShowCategoryColumn));
            columns.Add(CreateColumn("Tag", true, ShowLabelColumn));

            // Columns are registered under the "SaleOrders" key; the third argument is true in
            // every mode except Select.
            var result = await ColumnSelector.Init(columns, "SaleOrders", ViewMode != ViewMode.Select);

            // This runs after Init, so it acts on the columns Init produced. Any key containing
            // "tax" in any letter case, such as "Tax Amount", is hidden when tax is not supported.
            var taxColumns = ColumnSelector.Columns.Where(x => x.ColumnKey.Contains("tax", StringComparison.InvariantCultureIgnoreCase)).ToList();
            if (!SupportTax)
                taxColumns.ForEach(x => x.Show = false);

            return result;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            // Parameters are reloaded only for an external refresh; the search itself runs on
            // every refresh.
            if (externalRefresh)
                await LoadParamsAsync();

            await Search(true);
        }

        /// <summary>
        /// Steps run in order and later keys overwrite earlier ones. For example, a Customer
        /// parameter sets bucket and status to All, but an OrderType parameter read afterwards sets
        /// them to the matching bucket and Open.
        /// </summary>
        protected override void InitFilterParams()
        {
            var userRoles = _securityManager.CurrentUser.Roles;
            if (ViewParams.HasValue<CustomerShortDto>("Customer"))
            {
                _selectedCustomer = ViewParams.Get<CustomerShortDto>("Customer");
                _selectedBucket = SaleOrderBucket.All;
                _selectedStatus = SaleOrderStatus.All;
            }

            if (ViewParams.HasValue<DateRange>("OrderDateRange"))
                _otherOrderDateRange = ViewParams.Get<DateRange>("OrderDateRange");

            // The warehouse parameter is ignored unless the current user has the WarehouseMember
            // role.
            if (ViewParams.HasValue<WarehouseDto>("Warehouse") && userRoles.Contains(UserRoles.WarehouseMember))
                _selectedWarehouse = ViewParams.Get<WarehouseDto>("Warehouse");

            // This key also sets the selected customer and, when both keys are present, replaces
            // the value read from "Customer".
            if (ViewParams.HasValue<CustomerShortDto>("CustomerId"))
            {
                _selectedCustomer = ViewParams.Get<CustomerShortDto>("CustomerId");
            }

            if (ViewParams.HasValue<SaleOrderType>("OrderType"))
            {
                // Draft goes to the Draft bucket, Estimate to Estimates and every other type to
                // Orders; either way the status is reset to Open and overrides any Customer
                // parameter read above.
                if (ViewParams.Get<SaleOrderType>("OrderType") == SaleOrderType.Draft)
                {
                    _selectedBucket = SaleOrderBucket.Draft;
                    _selectedStatus = SaleOrderStatus.Open;
                }
                else if (ViewParams.Get<SaleOrderType>("OrderType") == SaleOrderType.Estimate)
                {
                    _selectedBucket = SaleOrderBucket.Estimates;
                    _selectedStatus = SaleOrderStatus.Open;
                }
                else
                {
                    _selectedBucket = SaleOrderBucket.Orders;
                    _selectedStatus = SaleOrderStatus.Open;
                }

                // Without buckets the tab carries the draft state, so it must follow the bucket; a
                // stale Drafts or Estimates tab falls back to Unprocessed for any other type.
                if (!ShowBuckets)
                {
                    if (SelectedBucket == SaleOrderBucket.Draft)
                    {
                        _selectedTab = SaleOrderListTab.DraftOrders;
                    }
                    else if (SelectedBucket == SaleOrderBucket.Estimates)
                    {
                        _selectedTab = SaleOrderListTab.Estimates;
                    }
                    else if (_selectedTab is SaleOrderListTab.DraftOrders or SaleOrderListTab.Estimates)
                    {
                        _selectedTab = SaleOrderListTab.Unprocessed;
                    }

                    // The tab may have changed above, so the status list is rebuilt for it.
                    InitAvailableStatuses();
                }

                RaisePropertyChanged(() => SelectedBucket);
                RaisePropertyChanged(() => SelectedStatus);
                RaisePropertyChanged(() => SelectedTab);
            }

            // The SelectedTab key is checked here as a bucket and below as a list tab, and each
            // assignment happens only when HasValue reports the key for that type.
            if (ViewParams.HasValue<SaleOrderBucket>("SelectedTab"))
                _selectedBucket = ViewParams.Get<SaleOrderBucket>("SelectedTab");

            if (ViewParams.HasValue<SaleOrderListTab>("SelectedTab"))
            {
                _selectedTab = ViewParams.Get<SaleOrderListTab>("SelectedTab");
                // The available statuses depend on the tab, so they are rebuilt here, before
                // SelectedStatuses is applied to them below.
                InitAvailableStatuses();
            }

            if (ViewParams.HasValue<List<SaleOrderStatus>>("SelectedStatuses"))
            {
                var statuses = ViewParams.Get<List<SaleOrderStatus>>("SelectedStatuses");
                // Each available status is selected only if its value is in the list, and every
                // other entry is cleared. Entries that are not StatusViewModel<SaleOrderStatus>
                // are always cleared.
                AvailableStatuses.ForEach(x =>
                {
                    if (x is StatusViewModel<SaleOrderStatus> availableStatus && statuses.Contains(availableStatus.Value))
                        availableStatus.SetSelection(true);
                    else
                        x.SetSelection(false);
                });
                _isExtendedSearch = true;
                // The "all statuses" flag is cleared unless the list itself contains All; when it
                // does contain All, the flag is left as it was.
                if (!statuses.Contains(SaleOrderStatus.All))
                    _allStatusesSelected = false;
            }

            if (ViewParams.HasValue<SaleOrderInventoryStatus>("SelectedInventoryStatus"))
            {
                var status = ViewParams.Get<SaleOrderInventoryStatus>("SelectedInventoryStatus");
                // Exactly the entries whose value equals the single requested inventory status
                // stay selected.
                InventoryStatuses.ForEach(x =>
                {
                    if (x is StatusViewModel<SaleOrderInventoryStatus> availableStatus && availableStatus.Value == status)
                        availableStatus.SetSelection(true);
                    else
                        x.SetSelection(false);
                });
                _isExtendedSearch = true;
                _allInventoryStatusesSelected = false;
            }

            if (ViewParams.HasValue<IList<SaleOrderInventoryStatus>>("SelectedInventoryStatuses"))
            {
                var statuses = ViewParams.Get<IList<SaleOrderInventoryStatus>>("SelectedInventoryStatuses");
                // This runs after the single-status key, so when both are present the list decides
                // the final selection.
                InventoryStatuses.ForEach(x =>
                {
                    if (x is StatusViewModel<SaleOrderInventoryStatus> availableStatus && statuses.Contains(availableStatus.Value))
                        availableStatus.SetSelection(true);
                    else
                        x.SetSelection(false);
                });
                _isExtendedSearch = true;
                _allInventoryStatusesSelected = false;
            }

            if (ViewParams.HasValue<string>("Number"))
                OrderNumber = ViewParams.Get<string>("Number");

            // These flags were set through fields above, so notifications are raised here in one
            // pass; SetIsDraftTab runs last so it sees the final tab and bucket.
            RaisePropertyChanged(() => IsExtendedSearch);
            RaisePropertyChanged(() => AllStatusesSelected);
            RaisePropertyChanged(() => AllInventoryStatusesSelected);
            SetIsDraftTab();
        }

        protected override void InitCounters()
        {
            // A fresh SaleOrderCounters instance replaces any previous counters.
            Counters = new SaleOrderCounters();
        }

        protected override void EditModel()
        {
            // Opens the selected order; when nothing is selected, a null id is passed through.
            _transactionNavigationHelper.OpenTransaction(OMS.Shared.Common.Enums.BusinessObjectType.SaleOrder, SelectedModel?.Id);
        }

        protected override Task NewModel()
        {
            // A Draft order type is written into ViewParams when the Draft bucket is active (with
            // buckets) or the DraftOrders tab is active (without buckets). In every other case the
            // OrderType entry is left as it is.
            if (ShowBuckets)
            {
                if (SelectedBucket == SaleOrderBucket.Draft)
                {
                    ViewParams["OrderType"] = SaleOrderType.Draft;
                }
            }
            else if (SelectedTab == SaleOrderListTab.DraftOrders)
            {
                ViewParams["OrderType"] = SaleOrderType.Draft;
            }
            _transactionNavigationHelper.OpenTransaction(OMS.Shared.Common.Enums.BusinessObjectType.SaleOrder);
            // Navigation is started synchronously, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }

/*
 * Sets up the shipping schedule list's column picker, its counters and its filter defaults.
 * InitColumnPicker builds one ColumnSelectorItemViewModel per column, each resolved from the
 * dependency container and mapped with a key. Some columns also get a visibility delegate or a
 * display-name delegate. Most of those delegates read state when they are invoked, such as
 * SelectedBucket, IsExtendedSearch, the current user's roles or the form-builder settings, so the
 * same column can be visible for one bucket and hidden for another. InitCounters and
 * InitFilterParams reset the counts object and apply the default date range.
 */
using OMS.Controls.Extensions;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Domain;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

public partial class ShipOrderScheduleListViewModel :
    SelectableListViewModel
    <OMS.Models.Schedule.Shipping.ShipOrderScheduleListItemModel,
        ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
    /// <summary>
    /// The column list goes to ColumnSelector.Init under the "Shipping Schedule" name, and its bool
    /// result is handed straight back to the caller. Columns that are mapped without a showAction
    /// rely on whatever default Map gives them.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        // Roles may be null when the user has no roles; the canViewRoutes line checks for that.
        var roles = _securityManager.CurrentUser.Roles;

        // The route permission is read once, when the picker is built, and the "Route #" delegate
        // reuses that captured value. A role change after this point does not affect that column.
        // The "Total", "Pallet", "Project" and "Pallet Assign" delegates are different: they
        // re-read CurrentUser.Roles every time they run.
        var canViewRoutes = roles != null && roles.Contains(UserRoles.MODULE_ROUTINGS);

        // The entries are listed in the order they are passed to the selector. Visibility rules
        // worth knowing: "Route #" is hidden in the AllActive and HoldOrder buckets even for users
        // with the routing role. "Stop" is hidden only in AllActive. "Awaiting PO" is hidden in
        // Completed and ReadyForPacking. "Inventory Status" appears only in All or
        // HoldForInventory. For example, with SelectedBucket set to HoldForInventory, "Inventory
        // Status" shows and "Awaiting PO" shows. "Carrier" and "Pickers" compare DisplayOnUi with
        // true, so a missing ShippingSchedule or field setting makes the null-propagated result
        // fail that comparison and hides the column. The "Store", "Carrier" and "Pickers" name
        // delegates can return null when the matching form-builder setting is absent. The "Pallet"
        // label comes from the configured outbound handling unit type's singular term.
        var columnSelection = new List<ColumnSelectorItemViewModel>
        {
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order #"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Shipping Sched.", showAction: () => ShowScheduledColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Date"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Requested Ship Date",
                showAction: () => ShowRequestedShipDateColumns(), getDisplayName: () => "Requested Date"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Create Date"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer PO"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("SHO#"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Route #",
                showAction: () => canViewRoutes && SelectedBucket != ShipOrderSchedulingBucket.AllActive &&
                              SelectedBucket != ShipOrderSchedulingBucket.HoldOrder),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store",
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Store?.DisplayName),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Payment Term", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Total", showAction: () => _securityManager.CurrentUser.Roles != null && _securityManager.CurrentUser.Roles.Contains(UserRoles.GENERAL_VIEWTOTALS)),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice Total"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Invoice Open Balance"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ship To"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Pallet",
                showAction: () => _securityManager.CurrentUser.Roles != null && _securityManager.CurrentUser.Roles.Contains(UserRoles.VAL_HIDE_PALLET_COLUMN_ON_UI),
                getDisplayName: () => OutboundHandlingUnitTerms.For(OutboundHandlingUnitTypeSetting).Singular),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Carrier",
                showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.Carrier
                    ?.DisplayOnUi == true,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.Carrier
                    ?.DisplayName),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Pre-Shipping", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Confirm.", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Zone"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Pickers",
                showAction: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.Picker
                    ?.DisplayOnUi == true,
                getDisplayName: () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShippingSchedule?.Picker
                    ?.DisplayName),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Truck / Driver"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Stop",
                showAction: () => SelectedBucket != ShipOrderSchedulingBucket.AllActive),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Note"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Awaiting PO",
                showAction: () => SelectedBucket != ShipOrderSchedulingBucket.Completed &&
                              SelectedBucket != ShipOrderSchedulingBucket.ReadyForPacking),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Status"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Inventory Status",
                showAction: () => SelectedBucket == ShipOrderSchedulingBucket.All ||
                              SelectedBucket == ShipOrderSchedulingBucket.HoldForInventory),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Picked Status"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Project", showAction: () => _securityManager.CurrentUser.Roles != null &&
                _securityManager.CurrentUser.Roles.Contains(UserRoles.ENABLE_SALES_ORDER_PROJECT_DISTRIBUTION)),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Pallet Assign",
                showAction: () => _securityManager.CurrentUser.Roles != null && _securityManager.CurrentUser.Roles.Contains(UserRoles.VAL_HIDE_PALLET_COLUMN_ON_UI)),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("LTL Status"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Created By"),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Amount To Collect", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Credit Hold",
                showAction: () => IsExtendedSearch),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", showAction: () => ShowBrandColumn()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category",
                showAction: () => ShowCategoryColumn()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Invent. Avail", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Purchase Order #", showAction: () => ShowExtendedColumns()),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Reference #", showAction: () => ShowExtendedColumns())
        };

        // The list is passed in full, and visibility is left to the delegates captured above,
        // which the selector can evaluate later.
        return await ColumnSelector.Init(columnSelection, "Shipping Schedule", true);
    }

    /// <summary>
    /// Replaces the counts holder whenever the base class asks for counters to be initialised.
    /// </summary>
    protected override void InitCounters()
    {
        // A new ShippingScheduleCountDto replaces any earlier counts object, so counts from a
        // previous load are not carried over through this reference.
        Counters = new OMS.Models.Schedule.Shipping.ShippingScheduleCountDto();
    }

    /// <summary>
    /// Filter parameter setup for this list does only one thing: it applies the default date range,
    /// and nothing else on the filter is touched here.
    /// </summary>
    protected override void InitFilterParams()
    {
        // Delegates the actual range values to SetDefaultDateRange, so changing the default window
        // means changing that method rather than this override.
        SetDefaultDateRange();
    }
}

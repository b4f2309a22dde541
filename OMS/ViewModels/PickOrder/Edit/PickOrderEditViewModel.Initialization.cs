/*
 * Loads everything the pick order edit screen needs, then fills the view model from the loaded
 * order and the company settings. Settings load first, the side panels initialize one after
 * another, and the order is fetched by Id or taken from a merged order. Company flags are then
 * copied into view properties, and each order line is wrapped in a PickOrderItemViewModel behind a
 * filtered collection view. Model must be set before the totals, the flags and Items are built,
 * since all of them read from it.
 */
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Data;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
{
    protected async override Task<bool> InitializeInternal()
    {
        // Only this result is returned at the end, so the success reported depends on the settings
        // load alone; the rest runs either way.
        var isSettingsLoaded = await HandleLoadSettings();

        // Turns on the busy state; it is turned off by Wait(false) once company settings have been
        // fetched.
        Wait();

        // Each panel is awaited in turn, so one starts only after the previous one finishes.
        await UnreserveOrderItemsPanelViewModel.Initialize();
        await OrderListViewItemsPanelViewModel.Initialize();
        await PickOrderFlipLotsPanelViewModel.Initialize();
        await BulkIncreasePickOrderItemsPanel.Initialize();
        await SubstituteItemsPanelViewModel.Initialize();
        await SaleOrderActionsManagerPanelViewModel.Initialize();

        // Not awaited; location tags load in the background while initialization continues.
        InitLocationTags().Forget();

        // Initialization is started but not awaited, and the panel is exposed at once so the UI
        // can bind to it while it loads.
        _transactionLogsDetailedPanel.Initialize().Forget();
        TransactionLogsDetailedPanel = _transactionLogsDetailedPanel;

        await ScanItemsDetailedPanelViewModel.Initialize();
        await ItemQuickViewDetailedPanel.Initialize();
        await ShipOrderQuickViewDetailedPanel.Initialize();

        var simpleDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);
        // A null dictionary or null Items makes the comparison false, so the area stays hidden.
        // The name is also used below as the fallback anchor for custom field columns.
        if (simpleDictionary?.Items?.Count > 0)
        {
            ShowArea = true;
            AreaDictionaryName = simpleDictionary.Name;
        }

        // An Id takes precedence. The merged order is used only when there is no Id; otherwise
        // Model keeps its current value.
        if (Id != null)
        {
            Model = await _service.Get(Id.Value);
        }
        else
        {
            if (_mergedOrder != null)
            {
                Model = _mergedOrder;
            }
        }

        // Falls back to the enum name as the title when Number is blank, for example on a new
        // order.
        var entityName = string.IsNullOrWhiteSpace(Number) ? BusinessObjectType.PickOrder.GetEnumName() : Number;

        ChangeTitle(entityName);

        // These totals are derived from Model, which was just replaced, so bindings are told to
        // re-read them.
        RaisePropertyChanged(() => TotalCases);
        RaisePropertyChanged(() => TotalWeight);
        RaisePropertyChanged(() => TotalPallets);
        RaisePropertyChanged(() => TotalCBM);

        RaisePropertyChanged(() => ShoSummaryTotalQty);
        RaisePropertyChanged(() => ShoSummaryPickedQty);
        RaisePropertyChanged(() => ShoSummaryTotalPallets);
        RaisePropertyChanged(() => ShoSummaryTotalWeight);

        RaisePropertyChanged(() => TotalQtyPicked);

        RaisePropertyChanged(() => IsPicked);

        AttachFilesList.StorageSourceType = StorageSourceType.Documents;
        // Attachments are keyed by the order Id, which is null when the order has not been saved.
        AttachFilesList.SourceId = Model?.Id;
        await AttachFilesList.Initialize();

        var users = await _userService.LoadActiveByCompanyRoles(new UserCompanyRole[] { UserCompanyRole.Picker }, 0, 0);

        // Every setting-based flag below reads from this fresh copy.
        _settings = await _companySettingsProvider.Get();
        Wait(false);

        SplitShippingZone = null;
        SupportNegativeInventory = _settings.SupportNegativeInventory;
        DoNotRecalculateQtyAfterUnitPerCaseUpdated = _settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
        PickOrderEnableCases = _settings.PickOrderEnableCases;
        PickOrderShowServiceItemPdf = _settings.PickOrderShowServiceItemPdf;
        UseCases = _settings.CustomerUseCases;
        AutomaticallyRoundUpQty = _settings.AutomaticallyRoundUpQty;
        UsePallets = _settings.CustomerUsePallets;
        AlwaysDisplayDefaultPickLocationFromItem = _settings.AlwaysDisplayDefaultPickLocationFromItem;
        // The stored setting is negated: reserving is allowed unless automatic allocation from
        // storage locations is turned off.
        CanReserveFromStorageLocations = !_settings.DontAutomaticallyAllocateFromStorageLocation;
        RaisePropertyChanged(() => UsePallets);
        PickOrderAddNotProcessedShipOrderItems = _settings.PickOrderAddNotProcessedShipOrderItems;
        EnablePickOrderCategorySort = _settings.EnablePickOrderCategorySort;
        PickOrderAllowPickMoreThanOrderQty = _settings.PickOrderAllowPickMoreThanOrderQty;
        PickOrderSuggestSplitOrderedQtyForOverPicking = _settings.PickOrderSuggestSplitOrderedQtyForOverPicking;
        // Uses "lb" when no package weight unit is configured.
        WeightUnitOfMeasureAbbreviation = _settings.PackageWeightUnitOfMeasure?.Abbreviation ?? "lb";
        ShowTotalQtyToPick = ShowTotalQtyToPickColumn();
        ShowTotalWeight = ShowTotalWeightColumn();
        // With no form builder setting present, the case and pallet totals are shown by default.
        ShowTotalCases = PickOrderFormBuilderSettings?.ShowNumOfCasesOnPdf?.DisplayOnUi ?? true;
        ShowTotalPallets = PickOrderFormBuilderSettings?.ShowNumOfPalletsOnPdf?.DisplayOnUi ?? true;

        // Lot flipping requires an Open order and lot numbers enabled for inventory items.
        CanFlipLot = Status == PickOrderStatus.Open && _settings.EnableLotNumberForSomeInventoryItems;
        RaisePropertyChanged(() => CanFlipLot);

        OrderListViewItemsPanelViewModel.OrderListViewItemsPageType = OrderListViewItemsPageType.PickOrder;

        // Editing is blocked when the order is Closed or its sub-status is InProcess.
        IsAllowUpdate = Model.Status != PickOrderStatus.Closed && Model.SubStatus != PickOrderSubStatus.InProcess;

        IsQCVerificationEnabled = _settings.EnablePickOrderQCVerification;
        RaisePropertyChanged(() => IsQCVerificationEnabled);
        RaisePropertyChanged(() => IsQCVerificationMode);
        RaisePropertyChanged(() => IsAllowVerification);
        RaisePropertyChanged(() => ShowVerifiedColumn);

        RaisePropertyChanged(nameof(SaveDraftButtonDisplayName), false, true);
        UpdateStatusDisplayName();
        Users = new ObservableRangeCollection<UserListItemDto>(users);

        var checkers = await _userService.LoadActiveByCompanyRoles(new UserCompanyRole[] { UserCompanyRole.Checker }, 0, 0);

        Checkers = new ObservableRangeCollection<UserListItemDto>(checkers);

        // Each line gets its own resolved view model with this as its parent. Its Initialize is
        // not awaited. When cases are enabled, the unit is cased and no case pack quantity is
        // stored, the case count is computed from the quantity.
        List<PickOrderItemViewModel> items = Model.Items.Select(x => {
            var item = DependencyLocatorBase.Resolve<PickOrderItemViewModel>();
            item.Model = x;
            item.ParentViewModel = this;
            item.Initialize().Forget();
            item.IsEmptyItem = false;

            if (PickOrderEnableCases && item.IsCasedUom && x.QtyCasePack is null)
            {
                item.CalculateCasesByQty();
            }

            return item;
        }).ToList();

        // The column picker is awaited before Items is assigned.
        await InitColumnPicker();
        Items = new ObservableRangeCollection<PickOrderItemViewModel>(items);

        UpdateRouteInfo();

        // Custom data columns go after the column named by the form builder settings, or else
        // after the area column; with no area dictionary, that name is still unset.
        var customFieldAfterColumnName = (PickOrderFormBuilderSettings as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
        if (string.IsNullOrEmpty(customFieldAfterColumnName))
        {
            customFieldAfterColumnName = AreaDictionaryName;
        }

        CustomOrderDataManager.MapCustomOrderDataToViewModel(this, Items, customFieldAfterColumnName);

        // Must follow the Items assignment because the default view is tied to that collection
        // instance; FilterItems then decides which rows are shown.
        OrderItemsView = CollectionViewSource.GetDefaultView(Items);
        OrderItemsView.Filter = FilterItems;

        if (EnablePickOrderCategorySort)
        {
            // Category sort also renumbers the rows so row numbers follow the sorted order.
            IsSortedByCategory = true;
            UpdateRowNumbers();
        }

        RaiseCanExecuteChanged();
        // Scan results sent as ScanItemsCompleted are handed to ApplyScannedItems, with this view
        // model as the registered recipient.
        Messenger.Register<IList<ScanItemModel>>(OMS.Utils.Helpers.Messenger.EventMessageTypes.ScanItemsCompleted, ApplyScannedItems, this);

        // These lists supply the pick status and verification filter choices.
        ItemStatuses = new ObservableRangeCollection<ItemPickStatus>
        {
            ItemPickStatus.Open,
            ItemPickStatus.Paused,
            ItemPickStatus.PartiallyPicked,
            ItemPickStatus.Short,
            ItemPickStatus.Picked,
            ItemPickStatus.FullyPicked
        };

        VerifiedStatuses = new ObservableRangeCollection<PickOrderItemVerifiedFilter>
        {
            PickOrderItemVerifiedFilter.Verified,
            PickOrderItemVerifiedFilter.NotVerified,
        };

        // Serial numbers load in the background; the column selector is refreshed last, after the
        // columns have been set up.
        InitSerialNumbers().Forget();
        ColumnSelector.Refresh();

        return isSettingsLoaded;
    }
}

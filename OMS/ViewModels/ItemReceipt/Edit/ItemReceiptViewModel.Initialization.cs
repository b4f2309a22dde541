/*
 * Prepares the item receipt editor once the base order view model has loaded. Side panels are
 * started without waiting for them. Company settings drive the unique-id column, the date picker
 * and the preset day and time lists, and the enabled modules and the area dictionary decide
 * whether the channel and area fields show. The receipt is then loaded by the init manager, totals
 * and channel marks are refreshed, and scan results are subscribed through the messenger. The
 * changed flag is cleared last so that setup does not count as an edit.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.DetailedPanels;

namespace OMS.ViewModels.ItemReceipt.Edit;
/// <summary>
/// Represents the view model for editing an item receipt.
/// </summary>
public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel,
        ItemReceiptItemViewModel>,
    IOrderViewModel
    , IHandleEscOrder 
    , IAskAndQuickSaveViewModel<ItemReceiptModel>
    , IContainsMarkerDetailedPanel
{
    /// <summary>
    /// Both steps always run, because InitInternal is the left operand of the &amp;&amp;; the
    /// result is true only when the base step and this one both succeed.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        return await InitInternal() && result;
    }

    public async Task<bool> InitInternal() {
        // These panel initializations are started but not awaited, so the panels may still be
        // loading while the rest of this method runs.
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(PriceDetailsPanelViewModel.Initialize());

        Microsoft.VisualStudio.Threading.TplExtensions.Forget(DeleteItemReceiptPanelViewModel.Initialize());
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(ConvertToDraftPanelViewModel.Initialize());
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(ItemReceiptActionsManagerPanelViewModel.Initialize());
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(ItemQuickViewDetailedPanel.Initialize());
        // The property must be assigned from the field before Initialize is called on it below.
        ItemReceiptItemWarehouseInfoDetailedPanelViewModel =
            _itemReceiptItemWarehouseInfoDetailedPanelViewModel;
        Microsoft.VisualStudio.Threading.TplExtensions.Forget(
            ItemReceiptItemWarehouseInfoDetailedPanelViewModel.Initialize());

        _uploadSerialNumbersManager.SetViewModel(this);
    
        // The flag is set before req so that the refresh, when a lines view exists, already
        // applies it.
        _excludeZeroItems = true;
        await req();

        var companySettings =
            await _companySettingsProvider.Get();

        ShowUniqueId = companySettings.ItemReceiptSupportSerializedUniqueId;

        // Unlike the panels above, this panel is resolved from the container here, and its
        // initialization is awaited.
        PriceHistoryDetailedPanelViewModel =
            DependencyLocatorBase.DependencyContainer.Resolve<
                ItemVendorPriceHistoryDetailedViewModel>();
        await PriceHistoryDetailedPanelViewModel.Initialize();

        OrderAllocationPanelViewModel.PrintAllocationInfo.Add(PrintOrderAllocationInfo);
        await ScanItemsDetailedPanelViewModel.Initialize();
        ScanItemsDetailedPanelViewModel.Saved.Add(ScanItemsDetailedPanelViewModelOnAddedItems);
        ScanItemsDetailedPanelViewModel.RefreshedOrder.Add(ScanItemsDetailedPanelViewModelRefreshedOrder);
        
        OrderDateSettings = new OrderDateSettingsModel {
            CanSetTime = true, ShowTimeSelector = true, ShowDateSelector = true, ShowExtendedTimeSelector = false,
            ShowMessage = false, AutoOpenOptions = companySettings.AutoOpenOptions,
            PromptForShippingTime = companySettings.PromptForShippingTime,
            Title = "DELIVERY DATE & TIME"
        };

        var presetTimes =
            await _companySettingsProvider.GetPresetTimesSettings();

        var presetDays = await _companySettingsProvider.GetFilteredPresetDaysSettings();
            
        // The delivery-date lists come from a second fetch of the same settings. Each list gets
        // its own collection object, so the two pickers never share one instance.
        PresetDays = new ObservableCollection<PresetDaySettingDto>(presetDays);
        PresetTimes = new ObservableCollection<PresetTimeSettingDto>(presetTimes);
        
        presetTimes = await _companySettingsProvider.GetPresetTimesSettings();
        var presetDeliveryTimes = await _companySettingsProvider.GetFilteredPresetDaysSettings();

        DeliveryDateDays = new ObservableCollection<PresetDaySettingDto>(presetDeliveryTimes);
        DeliveryDateTimes = new ObservableCollection<PresetTimeSettingDto>(presetTimes);

        // CanShowChannels becomes true only when ECommerce is among the enabled modules, and false
        // when EnabledModules is null. Without a modules view model it keeps its current value.
        if (ModulesViewModel != null)
        {
            await ModulesViewModel.InitCoreModules();

            CanShowChannels = ModulesViewModel.EnabledModules
                ?.Where(x => x == ModuleType.ECommerce).Any()
                ?? false;
        }
            
        var areaDicitonary = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);

        // A null dictionary or null item list makes the comparison false, so ShowArea and the name
        // keep their current values.
        if (areaDicitonary?.Items?.Count > 0) {
            ShowArea = true;
            AreaDictionaryName = areaDicitonary.Name;
        }
        
        // UpdateTotal and UpdateChannelsInfo come after this call because they read the lines it
        // loads.
        await _itemReceiptInitManager.Init(this, Id);

        UpdateTotal();
        
        await UpdateChannelsInfo();
        
        Messenger.Register<ScanItemModel>(EventMessageTypes.ScanItem, ApplyScannedItems, this);
        await InitColumnPicker();
        ColumnSelector.Refresh();
        RaisePropertyChanged(nameof(ColumnSelector), false, true);
        // Cleared after every setting above, so initialization leaves the receipt unmodified.
        Changed = false;
        
        if (ViewParams.Get<bool>(nameof(QuickAddStartParams.OpenUploadSerialNumbersDialog))) {
            // This is not awaited, so initialization returns true while the dialog is still open.
            Microsoft.VisualStudio.Threading.TplExtensions.Forget(UploadLotSerialNumbersCommand.ExecuteAsync());
        }

        return true;
    }
    
    /// <summary>
    /// Re-applies the line filters (such as hiding zero lines) once the lines are shown.
    /// </summary>
    private Task req() {
        return ItemsView == null ? Task.CompletedTask : RefreshView();
    }

    /// <summary>
    /// Marks the lines whose item is listed on a sales channel; skipped while the channel column
    /// is hidden.
    /// </summary>
    public async Task UpdateChannelsInfo() {
        if (!CanShowChannels) {
            return;
        }

        // Lines without an item are skipped, and Distinct queries each item once. For example,
        // lines for items 5, 5 and 7 plus an empty line give ids [5, 7].
        var ids = OrderItems.Where(x => x.Model?.ItemId != null).Select(x => x.Model.ItemId.Value).Distinct().ToList();
        if (ids.Count == 0) {
            return;
        }

        var channelsCountInfoList = await _eCommerceChannelService.GetChannelsCountByItem(new OMS.Models.Shared.Base.IdsModel { Ids = ids });

        foreach (var item in OrderItems) {
            // Every line is reassigned, so a line whose item has no entry in the result loses an
            // earlier mark.
            item.HasChannels = channelsCountInfoList.Any(c => c.Id == item.Model?.ItemId);
        }
    }

    /// <summary>
    /// Applies what the scan window returned to the line it was scanned for (by line id, else by
    /// item): the scanned quantity becomes the line's scanned and received quantity, and a
    /// location given by the scan replaces the line's.
    /// </summary>
    private Task ApplyScannedItems(ScanItemModel scanned) {
        // A match on line id wins. The item fallback takes the first non-empty line with that
        // item, so when two lines share an item only the first one gets the scan.
        var line = OrderItems.FirstOrDefault(x => !x.IsEmptyItem && scanned.EntityId != null && x.Model.Id == scanned.EntityId)
                   ?? OrderItems.FirstOrDefault(x => !x.IsEmptyItem && scanned.ItemId != null && x.Model.ItemId == scanned.ItemId);
        if (line == null) {
            return Task.CompletedTask;
        }

        // A null quantity leaves both quantities unchanged, and a null location keeps the line's
        // current location.
        if (scanned.ScannedQty != null) {
            line.ScannedQty = scanned.ScannedQty;
            line.ReceivedQty = scanned.ScannedQty;
        }

        if (scanned.Location != null) {
            line.SelectedLocation = scanned.Location;
        }

        // These run even when the scan changed nothing on the line.
        line.CheckScannedQty();
        UpdateTotal();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Recalculates the pallet and case packing of the lines with a received quantity; with
    /// onlyIfChanged, only when the receipt has unsaved changes.
    /// </summary>
    private async Task RecalculateShipping(bool onlyIfChanged) {
        // With onlyIfChanged false, the recalculation always runs.
        if (onlyIfChanged && !IsChanged) {
            return;
        }

        // ToList takes a snapshot of the lines before the awaits, so the loop is not run over
        // OrderItems while it may change.
        foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.ReceivedQty > 0).ToList()) {
            await RecalculatePackingItems(item);
        }
    }

    /// <inheritdoc />
    public async Task<bool> AskAndQuickSave(string message, bool isPrintingOrEmailing = false) {
        // When printing or emailing, this returns true without saving; otherwise it returns the
        // result of QuickSave.
        return isPrintingOrEmailing || (await QuickSave());
    }
    
    /// <inheritdoc />
    public async Task<bool> AskAndClose(BaseChildControl window) {
        // Packing is recalculated only when there are unsaved changes, and this happens before the
        // window is closed.
        await RecalculateShipping(true);

        return await CloseOrder(window, false);
    }
}

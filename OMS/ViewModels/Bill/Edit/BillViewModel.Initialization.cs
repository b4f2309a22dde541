using System.Windows.Input;
using MireDex.Client;
using Microsoft.VisualStudio.Threading;
using NLog;
using NLog.Fluent;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Settings;
using OMS.Remote;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;

namespace OMS.ViewModels.Bill.Edit;
/// <summary>
/// ViewModel for Bill Edit Screen
/// </summary>
public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel {
    #region Public Methods

    /// <summary>
    /// Initializes this view model
    /// </summary>
    protected override async Task<bool> InitializeInternal() {
        // Registers this view model as suppressed for the whole initialization; the matching
        // release runs in the finally block, so it happens on every exit.
        _suppressViewModelManager.AddSuppressedViewModel(this);
        try {

        // The layout result is what this method returns, so a failed layout load is reported even
        // though initialization continues.
        var layoutResult = await base.InitializeInternal();

        // An existing bill, a passed-in model or a merge with at least one bill id starts on the
        // items tab, as a brand-new bill does; the load's Items / Expenses radios then choose the
        // tab of its lines. The backing field is set directly, so the change notification is
        // raised by hand.
        if (Id is not null || BillModelParam is not null || BillMergeModel?.BillIds?.Count > 0) {
            _selectedTabMenu = BillEditTabMenu.OrderItems;
            RaisePropertyChanged(nameof(SelectedTabMenu));
        }

        // Fire-and-forget: the side panel loads alongside the rest of initialization, and its
        // failures are not awaited here.
        InitSidePanel().Forget();

        // Loads the bill itself; the tags, assignment selections and dictionaries that follow are
        // read after it completes.
        await _billInitManager.Init(this, Id);

        await LoadRelatedGeneralTags();

        PopulateInlineAssignmentSelections();

        await InitDictionaries();

        //Message to update the tasks count
        Messenger.Register<UpdateUserTasksCountModel>(EventMessageTypes.UpdateUserTasksCount, UpdateTasksCount, this);

        // Refreshed after the bill and dictionaries are loaded, so the column list reflects the
        // loaded state.
        ColumnSelector.Refresh();

        // Ctrl+N opens the notes dialog while this view model is registered with the hotkey
        // service.
        _hotKeysService.Register(this, OpenNotesDialogCommand, Key.N, ModifierKeys.Control, false);

        // Releases only after tags, assignment selections, dictionaries, messenger and hotkey
        // setup are done, so the screen is not treated as ready while its lookup data is still
        // loading.
        return layoutResult;
        } finally {
        _suppressViewModelManager.ReleaseSuppressedViewModels();
        }
    }

    private async Task InitDictionaries() {

        // Only the carrier code dictionary is loaded here; SCACNumberInfo stays null when the
        // service returns no entry of that type.
        var dictionaryTypes = new[] { DynamicDictionaryType.ScacNumber };

        var tempData = await _dynamicDictionaryService.LoadDictionaryInfo(dictionaryTypes);

        SCACNumberInfo = tempData.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.ScacNumber);


        // Hooks allocation printing into the allocation panel; each run of this method adds the
        // handler again.
        OrderAllocationPanelViewModel.PrintAllocationInfo.Add(PrintOrderAllocationInfo);

        PriceHistoryDetailedPanelViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>();
        // Not awaited; the price history panel finishes loading in the background.
        PriceHistoryDetailedPanelViewModel.Initialize().Forget();

        // Clearance areas and classes are fetched in one call, then split by dictionary type
        // below.
        var items = await _dynamicDictionaryService.GetByTypesWithItems(new[] { DynamicDictionaryType.ClearanceAreaInfo, DynamicDictionaryType.DynamicDictionaryClassInfo });

        //Value to check if the area should be showed, if so the info should come from the dictionary
        var Area = items.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.ClearanceAreaInfo);
        // The area field is shown only when the dictionary exists and has at least one item; a
        // missing or empty dictionary leaves ShowArea unchanged.
        if (Area?.Items?.Count > 0) {
            ShowArea = true;
            AreaDictionaryName = Area.Name;

        }

        //Value to check if the class should be showed, if so the dictionary will be used
        var DynamicDictionaryClass = items.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.DynamicDictionaryClassInfo);
        // Same rule for classes: the id and name are stored only when the dictionary has items,
        // otherwise ShowDynamicDictionaryClass, ClassDictionaryName and ClassDictionaryId keep
        // their previous values.
        if (DynamicDictionaryClass?.Items?.Count > 0) {
            ShowDynamicDictionaryClass = true;
            ClassDictionaryName = DynamicDictionaryClass.Name;
            ClassDictionaryId = DynamicDictionaryClass.Id;

        }
    }
    #endregion
}

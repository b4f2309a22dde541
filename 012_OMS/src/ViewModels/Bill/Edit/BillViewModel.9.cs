using System.Windows.Input;
using MireDex.Client;
using Microsoft.VisualStudio.Threading;
using NLog;
using NLog.Fluent;
using OMS.Attachments.Cache;
using OMS.Attachments.Queue;
using OMS.Attachments.Services;
using OMS.Attachments.Services.HTTPEndpoints;
using OMS.CashRegister.Models.ECommerce;
using OMS.Core.Base.Enums;
using OMS.Core.Base.Extensions;
using OMS.DataServices.Client.DataService.Authentication;
using OMS.DataServices.Client.DataService.Bill;
using OMS.DataServices.Client.DataService.Conditions;
using OMS.DataServices.Client.DataService.Contacts;
using OMS.DataServices.Client.DataService.Dictionaries;
using OMS.DataServices.Client.DataService.Item;
using OMS.DataServices.Client.DataService.Opportunity;
using OMS.DataServices.Client.DataService.Settings;
using OMS.DataServices.Client.Extensions;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Base.Interfaces.Attachments;
using OMS.Domain.Base.Models.Common;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Opportunity;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.UserTask;
using OMS.ECommerce.Models.Order;
using OMS.Lookup.Utils.Enums;
using OMS.Models.Opportunity.Trigger;
using OMS.Models.Opportunity.Trigger.Response;
using OMS.Models.Shared;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Bill.Response;
using OMS.Models.Shared.Core.Attachment;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.BinLocation;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.PriceLevel;
using OMS.Models.Shared.Dictionaries.Prioritization;
using OMS.Models.Shared.Dictionaries.PublishingConfiguration;
using OMS.Models.Shared.Dictionaries.ReportMessage;
using OMS.Models.Shared.Dictionaries.TaxAuthorities;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Matrix;
using OMS.Models.Shared.Item.Response;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Wizards;
using OMS.ObjectMapper.Shared.Mappers.BillMerge;
using OMS.Pdf;
using OMS.Pdf.Interfaces;
using OMS.Quoting.Models.Rates;
using OMS.Remote;
using OMS.Reports.DataSources.BillOfLadingHistory;
using OMS.Reports.DataSources.CustomReports;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.Bill;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Accounting;
using OMS.Shared.Common.Enums.Accounting.Refund;
using OMS.Shared.Common.Enums.Accounting.Refund.BillRefund;
using OMS.Shared.Common.Enums.Accounting.Refund.PickUpRefund;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.CustomReports;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Integration.Email;
using OMS.Shared.Common.Enums.OrderAllocationInfo;
using OMS.Shared.Common.Enums.Order.OrderAssignment;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Comparers.Bill;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Lock;
using OMS.Utils.Helpers.Messenger.MessageTypes;
using OMS.Utils.Helpers.Prompt;
using OMS.Utils.Managers;
using OMS.Utils.Managers.CollectionSort;
using OMS.ViewModels.Core.Base.Collections;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.EventArgs;
using OMS.ViewModels.Core.Base.EventArgs.Print;
using OMS.ViewModels.Core.Base.EventArgs.Tax;
using OMS.ViewModels.Core.Base.Filters;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.TabPanels.Attachments;
using OMS.ViewModels.Core.Base.UIContext;
using OMS.ViewModels.Core.EventArgs.InitEventArgs.Camera;
using OMS.ViewModels.Core.EventArgs.InitEventArgs.ClassDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Packaging;
using OMS.ViewModels.Core.Packaging.ProductPackaging;
using OMS.ViewModels.Core.Packaging.ProductPackaging.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.UIContext.Commands;
using OMS.ViewModels.Core.UIContext.Interfaces.Markup;
using OMS.ViewModels.Core.UIContext.Menu.BarButtonItems;
using OMS.ViewModels.Core.UIContext.Menu.BarButtonItems.Splits.Orders;
using OMS.ViewModels.Core.UIContext.Menu.BarButtonItems.Splits.Templates;
using OMS.ViewModels.Core.UIContext.Menu.ContextMenu;
using OMS.ViewModels.Core.UIContext.Menu.ContextMenu.Orders;
using OMS.ViewModels.CRM.DetailedPanels;
using OMS.ViewModels.CRM.EventArgs;
using OMS.ViewModels.CRM.EventArgs.Trigger;
using OMS.ViewModels.CRM.Models;
using OMS.ViewModels.CRM.Screen;
using OMS.ViewModels.Ecommerce.Order;
using OMS.ViewModels.Inventory.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Location.EditScreen;
using OMS.ViewModels.Scheduling.Create.VerticalCalendar;
using OMS.ViewModels.Shared.Dictionaries.AttentionNeededReason;
using OMS.ViewModels.Shared.Filters;
using TaskExtensions = Microsoft.VisualStudio.Threading.TaskExtensions;

namespace OMS.ViewModels.Bill.Edit;
/// <summary>
/// ViewModel for Bill Edit Screen
/// </summary>
public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel {
    #region Public Methods

    /// <summary>
    /// Initializes this view model
    /// </summary>
    public override async Task<bool> Initialize() {
        // Registers this view model as suppressed for the whole initialization; the matching
        // release comes just before the return, so any early exit or exception in between leaves
        // it suppressed.
        _suppressViewModelManager.AddSuppressedViewModel(this);

        // The layout result is what this method returns, so a failed layout load is reported even
        // though initialization continues.
        var layoutResult = await SLTLayout();

        // An existing bill, a passed-in model or a merge with at least one bill id opens on the
        // pick-ups and delivery tab; a brand-new bill keeps the default tab. The backing field is
        // set directly, so the change notification is raised by hand.
        if (Id is not null || BillModelParam is not null || BillMergeModel?.BillIds?.Count > 0) {
            _selectedTabMenu = BillEditTabMenu.PickUpsAndDelivery;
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
        _suppressViewModelManager.ReleaseSuppressedViewModels();

        return layoutResult;
    }

    private async Task InitDictionaries() {

        // Only the carrier code dictionary is loaded here; SCACNumberInfo stays null when the
        // service returns no entry of that type.
        var dictionaryTypes = new[] { DynamicDictionaryType.SCACNumberInfo };

        var tempData = await _dynamicDictionaryService.LoadDictionaryInfo(dictionaryTypes);

        SCACNumberInfo = tempData.FirstOrDefault(x => x.DictionaryType == DynamicDictionaryType.SCACNumberInfo);


        // Hooks allocation printing into the allocation panel; each run of this method adds the
        // handler again.
        OrderAllocationPanelViewModel.PrintAllocationInfo.Add(PrintOrderAllocationInfo);

        PriceHistoryDetailedPanelViewModel = BillLocator.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>();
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

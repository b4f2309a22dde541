using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.ContractLock;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Invoice.JournalEntry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ZXing;
using ZXing.Common;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
{
    /// <summary>
    /// Sets up the screen: panels, dictionary and company settings, the invoice load, journal
    /// entry, sorting and task counts. Returns the result of the invoice init manager; every
    /// earlier and later step runs regardless of that result.
    /// </summary>
    /// <summary>
    /// Whether the current user may edit the invoice's exchange rate; set by
    /// IsUserAllowedToEditExchangeRate when the invoice opens.
    /// </summary>
    public bool CanEditExchangeRate { get; private set; }

    /// <summary>
    /// A super admin, or a holder of the EditExchangeRate permission, may edit the exchange rate.
    /// </summary>
    private Task IsUserAllowedToEditExchangeRate()
    {
        var roles = _securityManager.CurrentUser?.Roles;
        CanEditExchangeRate = roles != null && (roles.Contains(UserRoles.SuperAdmin) || roles.Contains(UserRoles.EditExchangeRate));
        RaisePropertyChanged(() => CanEditExchangeRate);
        return Task.CompletedTask;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Registers this view model as suppressed until ReleaseSuppressedViewModels runs at the
        // end, so every step in between runs while it is suppressed. The release runs in a
        // finally block, so an exception in between still releases it.
        _suppressViewModelManager.AddSuppressedViewModel(this);

        bool result;
        try
        {

        // The base start makes the model and attaches the events before anything writes to it.
        await base.InitializeInternal();

        await InvoiceActionsManagerPanelViewModel.Initialize();

        await CustomerQuickViewDetailedPanel.Initialize();

        await ItemQuickViewDetailedPanel.Initialize();

        await OrderLandedCostLinkedDetailedPanelViewModel.Initialize();

        await IsUserAllowedToEditExchangeRate();

        var area = await _dynamicDictionaryService.Get(DynamicDictionaryType.Area);

        // The area column is shown only when the Area dictionary exists and has at least one item.
        // A null dictionary, null items or an empty list leave ShowArea unchanged.
        if (area?.Items?.Count > 0)
        {
            ShowArea = true;
            AreaDictionaryName = area.Name;
        }

#pragma warning disable VSTHRD110
        // Fire-and-forget, so the expenses column picker may still be loading when the settings
        // below and the invoice load run.
        InitExpensesColumnPicker().Forget();
#pragma warning restore VSTHRD110

        var companySettings = await _companySettingsProvider.Get();
        _companySettings = companySettings;

        // The Show... settings are negated into Exclude... flags for the store dropdowns. Only
        // UseExpenses raises a change notification here.
        UseExpenses = companySettings.UseExpensesForCustomerFlowOrders;
        ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown;
        ExcludeSalesTypeInAllocationStores = !companySettings.ShowSalesTypeStoreInAllocationStoreDropdown;
        RaisePropertyChanged(() => UseExpenses);
        ShowOrderTotalOnWebAndPdf = companySettings.ShowInvoiceOrderTotalOnWebAndPdf;
        ShowItemAmountOnWebAndPdf = companySettings.ShowInvoiceItemAmountTotalOnWebAndPdf;
        ViewDiscountAsHorizontalLine = companySettings.ViewDiscountAsHorizontalLine;

        // "InputParameter" is shared: anything but a List<long> there (another screen's id) leaves
        // InvoiceIds null, and then only Id or InputModel can select the Details tab.
        InvoiceIds = ViewParams.Get<List<long>>("InputParameter");
        if (Id.HasValue || InputModel != null || InvoiceIds != null)
        {
            // Writes the backing field and raises the change by hand, so only bindings hear about
            // it and any logic in the SelectedTabMenu setter is skipped. This happens before Init,
            // so the tab is already chosen when the invoice loads.
            _selectedTabMenu = InvoiceEditTabMenu.Details;
            RaisePropertyChanged(nameof(SelectedTabMenu));
        }

        // Loads the invoice or invoices. The panels, journal entry and sorting below run after
        // this call, so they see the loaded order.
        result = await _invoiceInitManager.Init(this);

        // Registered after the invoice load, so task-count updates sent during Init do not reach
        // UpdateTasksCount.
        Messenger.Register<UpdateUserTasksCountModel>(EventMessageTypes.UpdateUserTasksCount, UpdateTasksCount, this);

        await InvoiceQuickViewPanel.Initialize();

        await FreightPanel.Initialize();

        await PriceHistoryDetailedPanelViewModel.Initialize();

        // Resolved from the container rather than injected, and given this view model as parent
        // before Initialize, because its initialization may read the parent.
        InvoiceJournalEntry = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceJournalEntryViewModel>();
        InvoiceJournalEntry.ParentViewModel = this;
        await InvoiceJournalEntry.Initialize();
        RaisePropertyChanged(nameof(InvoiceJournalEntry));

        TryInitInvoiceCostViewModel();

        TagAttention.PopulateInlineAssignmentSelections();

        #pragma warning disable VSTHRD110
        // Fire-and-forget: the contract lock state can arrive after Initialize has returned and
        // after the suppression is released. Exceptions from it are not observed here.
        LoadContractLockState().Forget();
        #pragma warning restore VSTHRD110

        // Refreshing the columns before reading CanToggleItemSortField lets the sort check see the
        // columns as they are now.
        ColumnSelector.Refresh();
        RaisePropertyChanged(() => CanToggleItemSortField);

        if (CanToggleItemSortField)
        {
            // The default field sort is applied only when no group header rows are present, so
            // grouped item lists keep their grouping order.
            if (!OrderItems.Any(x => x is IGroupHeaderItem))
            {
                ApplyItemFieldSort(DefaultItemSortField);
            }
        }

        }
        finally
        {
            _suppressViewModelManager.ReleaseSuppressedViewModels();
        }

#pragma warning disable VSTHRD110
        // Started after the suppression is released and not awaited. Task counts can fill in after
        // the screen is already shown.
        UserTasks.LoadUserTaskCounts().Forget();
#pragma warning restore VSTHRD110

        return result;
    }

    private void UpdateTasksCount(UpdateUserTasksCountModel updateModel)
    {
        long? taskEntityId = updateModel.TaskEntity?.Id;
        // Updates for other invoices or other entity kinds are ignored.
        if (taskEntityId.HasValue && taskEntityId == Model.Id && updateModel.EntityType == OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.Invoices)
        {
            UserTasks.OpenUserTasksCount = updateModel.OpenUserTasksCount;
            UserTasks.CompletedUserTasksCount = updateModel.CompletedUserTasksCount;
        }
    }
}

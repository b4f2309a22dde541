using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.VisualStudio.Threading;
using OMS.Accounts.API.Client;
using OMS.Addresses.API.Client;
using OMS.Assets.API.Client;
using OMS.Autocomplete.API.Client;
using OMS.BillOfMaterials.API.Client;
using OMS.BillOfMaterials.Models;
using OMS.CashRegister.ViewModels.Interfaces;
using OMS.Common.Given.Consts;
using OMS.Common.Utils.CustomCode;
using OMS.Common.Utils.Extensions;
using OMS.Components.API.Client;
using OMS.Contacts.API.Client;
using OMS.Currencies.API.Client;
using OMS.Custom.Client;
using OMS.CustomerMemo.Client;
using OMS.Data.Setup.API.Client;
using OMS.Discounts.API.Client;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Location;
using OMS.Domain.Models.Mapping;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Utils;
using OMS.ECommerce.API.Client;
using OMS.Estimates.API.Client;
using OMS.Expenses.API.Client;
using OMS.FolderRoller.API.Client;
using OMS.Geography.API.Client;
using OMS.GL.API.Client;
using OMS.Import.Export.API.Client;
using OMS.IntelligentTrackingSystem.API.Client.Order;
using OMS.Inventory.API.Client;
using OMS.ITS.API.Client;
using OMS.ITS.ModelsV2;
using OMS.Items.API.Client;
using OMS.LandedCost.API.Client;
using OMS.Layouts.API.Client;
using OMS.Measurements.API.Client;
using OMS.Measurements.DataAccessServices;
using OMS.Models.Shared;
using OMS.Models.Shared.Attention_Needed.Section;
using OMS.Models.Shared.Autocomplete;
using OMS.Models.Shared.Autocomplete.Items.Dropdown;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.BillOfMaterials;
using OMS.Models.Shared.Contacts;
using OMS.Models.Shared.Custom;
using OMS.Models.Shared.Data.Setup;
using OMS.Models.Shared.Data.Setup.Dictionary.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Discounts;
using OMS.Models.Shared.Estimate;
using OMS.Models.Shared.FolderRoll.Interface;
using OMS.Models.Shared.general;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.ContractLock;
using OMS.Models.Shared.ITS.Feature.Relocation;
using OMS.Models.Shared.Item.ImportExport;
using OMS.Models.Shared.Item.Popups;
using OMS.Models.Shared.Items.Characteristics;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Layout;
using OMS.Models.Shared.Locations;
using OMS.Models.Shared.Measurements;
using OMS.Models.Shared.Measurements.Actions.General;
using OMS.Models.Shared.Measurements.Actions.Invoice;
using OMS.Models.Shared.Measurements.Actions.Payment;
using OMS.Models.Shared.Order;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Action;
using OMS.Models.Shared.PickList;
using OMS.Models.Shared.Pricing;
using OMS.Models.Shared.Pricing.Items.Order;
using OMS.Models.Shared.PriceList;
using OMS.Models.Shared.Promotions;
using OMS.Models.Shared.Quoting.General;
using OMS.Models.Shared.Response;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Stores;
using OMS.Models.Shared.UserTasks;
using OMS.Offers.API.Client;
using OMS.OrderFooter.API.Client;
using OMS.Orders.API.Client;
using OMS.Orders.Base.API.Client;
using OMS.Orders.Base.API.Client.Remote;
using OMS.Orders.Base.Shared.Models;
using OMS.Orders.Base.Shared.Models.Header;
using OMS.Packaging.API.Client;
using OMS.PickList.API.Client;
using OMS.PriceList.API.Client;
using OMS.Print.API.Client;
using OMS.Promotions.API.Client;
using OMS.Quoting.API.Client;
using OMS.Quoting.Models;
using OMS.Reports.Client;
using OMS.Reports.Enums;
using OMS.Resources;
using OMS.Server.API.Client.Query.Client;
using OMS.ServiceManager.API.Client;
using OMS.SerialNumber.API.Client;
using OMS.Settings.API.Client;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Discount.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Order;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Dashboard;
using OMS.Shared.Common.Models.Order;
using OMS.Shared.General.Enums;
using OMS.Stores.API.Client;
using OMS.Suppliers.API.Client;
using OMS.System.API.Client;
using OMS.Taxes.API.Client;
using OMS.Transactions.API.Client;
using OMS.Transfers.API.Client;
using OMS.Units.API.Client;
using OMS.User.API.Client;
using OMS.UserPrivileges.API.Client;
using OMS.UserSetting.API.Client;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Modules.RollSerialNumbers.Models;
using OMS.View.Core.Extensions;
using OMS.View.Core.Modules.Dialogs;
using OMS.View.Core.Modules.Printing;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.ViewModels.Accounts.Edit.Models;
using OMS.View.Core.WindowEventArgs;
using OMS.Vip.API.Client;
using OMS.Warranties.API.Client;
using OMS.Web.API.Client;
using OMS.ViewModels.Core.Attention;
using OMS.ViewModels.Core.Managers.Orders.Interfaces;
using OMS.Components.UI.Locale;
using OMS.Measurements.DataAccessServices.Interfaces;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Enums;
using OMS.ViewModels.Core.Ecommerce;
using OMS.ViewModels.Core.Ecommerce.Include;
using OMS.ViewModels.Core.Extensions;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Messaging.Resurrection;
using OMS.ViewModels.Core.Order.Header;
using OMS.ViewModels.Core.Order.Sections;
using OMS.ViewModels.Core.Payments.Create;
using OMS.ViewModels.Core.Includes.Regional_Settings;
using OMS.ViewModels.Core.Layout;
using OMS.ViewModels.Core.Messaging.Order;
using OMS.ViewModels.Core.Messaging.Payment;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Edit;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Quoting.Include.SendEmail;
using OMS.ViewModels.Core.Quoting.Send_Email;
using OMS.ViewModels.Core.UserTasks;
using OMS.ViewModels.Core.UserTasks.Enums;
using OMS.ViewModels.Invoice.JournalEntry;
using OMS.ViewModels.Invoice.Messaging.Measurements;
using OMS.ViewModels.Invoice.Payment;
using OMS.ViewModels.Invoice.Payment.Edit;
using ServiceReference1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ZXing;
using ZXing.Common;
using GlCode = OMS.Shared.Common.Enums.GlCode;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
{
    /// <summary>
    /// Sets up the screen: panels, dictionary and company settings, the invoice load, journal
    /// entry, sorting and task counts. Returns the result of the invoice init manager; every
    /// earlier and later step runs regardless of that result.
    /// </summary>
    public override async Task<bool> Initialize()
    {
        // Registers this view model as suppressed until ReleaseSuppressedViewModels runs at the
        // end, so every step in between runs while it is suppressed. An exception before the
        // release leaves it registered.
        _suppressViewModelManager.AddSuppressedViewModel(this);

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

        // The cast throws if "InputParameter" holds something other than a List<long>. A null
        // entry leaves InvoiceIds null, and then only Id or InputModel can select the Details tab.
        InvoiceIds = (List<long>)ViewParams["InputParameter"];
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
        var result = await _invoiceInitManager.Init(this);

        // Registered after the invoice load, so task-count updates sent during Init do not reach
        // UpdateTasksCount.
        Messenger.Register<UpdateUserTasksCountModel>(EventMessageTypes.UPDATE_USER_TASKS_COUNT, UpdateTasksCount, this);

        await InvoiceQuickViewPanel.Initialize();

        await FreightPanel.Initialize();

        await PriceHistoryDetailedPanelViewModel.Initialize();

        // Resolved from the container rather than injected, and given this view model as parent
        // before Initialize, because its initialization may read the parent.
        InvoiceJournalEntry = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceJournalEntryViewModel>();
        InvoiceJournalEntry.ParentViewModel = this;
        await InvoiceJournalEntry.Initialize();
        RaisePropertyChanged(nameof(InvoiceJournalEntry));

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

        _suppressViewModelManager.ReleaseSuppressedViewModels();

#pragma warning disable VSTHRD110
        // Started after the suppression is released and not awaited. Task counts can fill in after
        // the screen is already shown.
        UserTasks.LoadUserTaskCounts().Forget();
#pragma warning restore VSTHRD110

        return result;
    }
}

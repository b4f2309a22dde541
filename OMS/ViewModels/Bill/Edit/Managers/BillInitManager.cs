/*
 * Loads a bill editor's view model from the server and from company settings, for an existing
 * bill, a merge of several bills or a new bill. Init is the entry point. It creates the
 * transaction panel, copies the settings flags and then chooses InitSingle, InitMerge or InitNew.
 * InitItems and InitExpenses turn the models into row view models. After the branch, Init pads the
 * grids with empty rows, computes flags for landed cost, the journal tab and profit and loss, adds
 * default journal entries where needed, and loads the sync status last.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Managers;
#nullable enable
namespace OMS.ViewModels.Bill.Edit.Managers;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.ViewModels;
using Domain.Extensions;
using Domain.Models.Note;
using Extensions;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Bill.Edit.CustomerSales;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.TransactionPanel;
using Remote.Mappers;
using Remote.Services.Orders.Bill;
using OMS.Models.Shared.Enums.UserTask;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Bill;
using OMS.Helpers.AttachFiles;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.Models.Shared.Files;
using OMS.Domain.Enums;

public class BillInitManager : BaseViewModelManager<BillViewModel>
{
    /// <summary>
    /// Used only in the catch block of Init, to log the exception before the result is decided.
    /// </summary>
    private readonly LoggerFactory _logger;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly BillService _billService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly WarehouseService _warehouseService;
    private readonly AddressManager _addressManager;
    private readonly AddressMapper _addressMapper;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly CustomFieldService _customFieldService;
    private readonly CustomDictionaryService _customDictionaryService;
    private readonly UserTaskService _userTaskService;

    /// <summary>
    /// Stores the injected services. All later work happens in Init and the private helpers it
    /// calls.
    /// </summary>
    public BillInitManager(LoggerFactory logger, CompanySettingsProvider companySettingsProvider,
        BillService billService, BrandService brandService, CategoryService categoryService,
        WarehouseService warehouseService, AddressManager addressManager, AddressMapper addressMapper,
        SyncEntityManager syncEntityManager, CustomFieldService customFieldService,
        CustomDictionaryService customDictionaryService, UserTaskService userTaskService)
    {
        this._logger = logger;
        this._warehouseService = warehouseService;
        this._addressManager = addressManager;
        this._addressMapper = addressMapper;
        this._syncEntityManager = syncEntityManager;
        this._customFieldService = customFieldService;
        this._customDictionaryService = customDictionaryService;
        this._companySettingsProvider = companySettingsProvider;
        this._billService = billService;
        this._brandService = brandService;
        this._categoryService = categoryService;
        this._userTaskService = userTaskService;
    }

    /// <summary>
    /// Returns true on success. On an exception it logs, clears the wait state and rethrows only if
    /// the view model reports IsInitialized; otherwise it swallows the error and returns false.
    /// </summary>
    public async Task<bool> Init(BillViewModel viewModel, long? id)
    {
        try
        {
            // Binds the manager to this view model before any other step.
            this.SetViewModel(viewModel);

            // Starts each load with an empty list of deleted items, so removals from an earlier
            // load are not carried over.
            viewModel.DeletedItems = new List<BillItemModel>();

            viewModel.TransactionPanel = DependencyContainer.Resolve<TransactionPanelViewModel>();
            viewModel.TransactionPanel.ParentViewModel = viewModel;
            viewModel.TransactionPanel.PageType = PageType.Bills;
            viewModel.TransactionPanel.CanUseUserTasks = true;
            viewModel.TransactionPanel.HideDeliveryTotalsOnTransactionPanel = true;
            // Subscribes before any branch calls TransactionPanel.Initialize, so
            // TransactionPanel_Initialized can react when the panel finishes.
            viewModel.TransactionPanel.Initialized.Add(this.TransactionPanel_Initialized);

            // These settings are read once here and reused below. The helper branches fetch their
            // own copy.
            var settings = await this._companySettingsProvider.Get();
            viewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.BillDoNotRecalculateQtyAfterUnitPerCaseUpdated;
            viewModel.LinkItemDescriptionToVendor = settings.LinkItemDescriptionToVendor;
            viewModel.AutomateLinkingItemDescriptionToVendor = settings.AutomateLinkingItemDescriptionToVendor;
            viewModel.SupportNegativeInventory = settings.SupportNegativeInventory;
            // Resets the vendor, item, expense and journal collections before the branch. A branch
            // that builds no rows leaves them empty rather than null.
            viewModel.Vendors = new ();
            viewModel.UseBrands = settings.VendorUseBrands;
            viewModel.RaisePropertyChanged(() => viewModel.UseBrands);
            viewModel.UseCategories = settings.VendorUseCategories;
            viewModel.RaisePropertyChanged(() => viewModel.UseCategories);
            viewModel.UsePallets = settings.VendorUsePallets;
            viewModel.RaisePropertyChanged(() => viewModel.UsePallets);
            viewModel.UseCartons = settings.VendorUseCartons;
            viewModel.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
            viewModel.OrderItems = new();
            viewModel.Expences = new();
            viewModel.BillJournalEntryItemViewModels = new();

            // An explicit id or a model passed in selects the single-bill path; a merge needs at
            // least one bill id. For example, id null with BillMergeModel.BillIds = [5, 7] goes to
            // InitMerge, and with nothing set InitNew runs.
            if (id.HasValue || viewModel.BillModelParam is not null)
            {
                await InitSingle(viewModel, id, viewModel.BillModelParam);

                // Open user tasks are fetched only when an id was given and the loaded model
                // counts at least one. A bill supplied only through BillModelParam keeps whatever
                // OpenUserTasks it already holds.
                if (id.HasValue && viewModel.Model is not null && viewModel.Model.OpenUserTasksCount > 0)
                {
                    var userTasks = await this._userTaskService.GetByItemId(
                        id,
                        UserTaskEntityType.BillTransactionPanel,
                        UserTaskStatus.New);

                    viewModel.Model.OpenUserTasks = userTasks?.ToList();
                }
            }
            else if (viewModel.BillMergeModel?.BillIds?.Count > 0)
            {
                await this.InitMerge(viewModel);
            }
            else
            {
                await this.InitNew(viewModel);
            }

            CustomOrderDataManager.MapCustomOrderDataToViewModel<BillModel, BillItemModel>(viewModel, viewModel.OrderItems);

            // The ??= makes sure the model's list is non-null, so later code sees an empty list
            // instead of null. Each value gets its own selector, and the selector's Initialize is
            // not awaited.
            viewModel.CustomDictionaries = new(
                (viewModel.Model.CustomDictionaries ??= new List<CustomDictionaryOrderValueModel>()).Select(x =>
                {
                    var selector = DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                    selector.Model = x;
                    selector.ParentViewModel = viewModel;
                    selector.Initialize().Forget();
                    return selector;
                }));

            // Built the same way as the custom dictionaries above, one selector per custom field
            // value, with the model's list created if missing.
            viewModel.CustomFields = new (
                (viewModel.Model.CustomFields ??= new List<CustomFieldValueModel>()).Select(x =>
                {
                    var selector = DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                    selector.Model = x;
                    selector.ParentViewModel = viewModel;
                    selector.Initialize().Forget();
                    return selector;
                }));

            // The freight company vendor type is set only for bills linked to quote requests.
            if (viewModel.Model.LinkedToQuoteRequests)
            {
                viewModel.FreightCompanyVendorTypeId = settings.FreightCompanyVendorTypeId;
            }

            // The loop runs 36 - Count times when Count is 35 or less. For example, with 10 items
            // it makes 26 calls, and the extra call after the loop makes 27. With 40 items the
            // loop makes no calls and only the single call below runs.
            for (int i = viewModel.OrderItems.Count; i <= 35; i++)
            {
                viewModel.AddNewEmptyOrderItem(true);
            }

            viewModel.AddNewEmptyOrderItem(true);

            // Uses < 35, so the loop makes 35 - Count calls. For example, with 3 expenses it makes
            // 32 calls, and with 35 or more it makes none.
            for (int i = viewModel.Expences.Count; i < 35; i++)
            {
                viewModel.AddNewEmptyExpense(true);
            }

            // Delivery totals load in the background and are not awaited, while UpdateTotal runs
            // synchronously on the current rows.
            viewModel.InitDeliveryTotals().Forget();
            viewModel.UpdateTotal();

            // Counts only real rows, because the padding rows added above are empty items.
            int itemsCount = viewModel.OrderItems.Count(x => !x.IsEmptyItem);
            int expenseCount = viewModel.Expences.Count(x => !x.IsEmptyItem);
            // Bills with only items select the items radio, and bills with only expenses select
            // expenses. When both or neither exist, items is checked and the expenses flag is left
            // as it was.
            if (itemsCount > 0 && expenseCount == 0)
            {
                viewModel.ItemsRadioButtonIsChecked = true;
                viewModel.ExpensesRadioButtonIsChecked = false;
            }
            else if (itemsCount == 0 && expenseCount > 0)
            {
                viewModel.ItemsRadioButtonIsChecked = false;
                viewModel.ExpensesRadioButtonIsChecked = true;
            }
            else
            {
                viewModel.ItemsRadioButtonIsChecked = true;
            }

            // GetDefaultView is tied to the current collection instance. These views and filters
            // are set after the padding and must be rebuilt if OrderItems or Expences is replaced
            // later.
            viewModel.OrderItemsView = CollectionViewSource.GetDefaultView(viewModel.OrderItems);
            viewModel.OrderItemsView.Filter = viewModel.FilterItems;

            viewModel.ExpensesView = CollectionViewSource.GetDefaultView(viewModel.Expences);
            viewModel.ExpensesView.Filter = viewModel.FilterExpenses;

            viewModel.UpdateCounts();

            viewModel.VendorEmail = viewModel.Model?.Email;

            viewModel.Validate(() => viewModel.Number);

            // Landed cost eligibility is computed only for Bill, CashBill and Credit types, and
            // only when landed cost was not already added.
            if (viewModel.Type == BillType.Bill || viewModel.Type == BillType.CashBill || viewModel.Type == BillType.Credit)
            {
                if (!viewModel.LandedCostWasAdded)
                {
                    // Sums expense amounts and the amounts of Regular or Service items, and
                    // compares the total with the landed cost already linked. For example,
                    // expenses of 100, items of 50 and linked amounts of 120 give true. Linked
                    // amounts of 150 give false, and so would exactly 150 of linked cost, because
                    // the comparison is strict.
                    var totalExpenses = viewModel.Expences
                        .Where(x => !x.IsEmptyItem && x.Amount.HasValue)
                        .Sum(x => x.Amount!.Value);

                    var totalItems = viewModel.OrderItems
                        .Where(x => !x.IsEmptyItem && x.SelectedItem is not null && x.Amount.HasValue && (x.SelectedItem.Type == ItemType.Regular || x.SelectedItem.Type == ItemType.Service))
                        .Sum(x => x.Amount!.Value);

                    var totalLinkedToInvoices = viewModel.Model?.LandedOrderLinkedToDocuments?.Sum(x => x.LandedCostAmount) ?? 0;

                    viewModel.CanUseAsLandedCost = totalExpenses + totalItems > totalLinkedToInvoices;
                }
            }

            if (viewModel.UseBrands)
            {
                var brands = await this._brandService.GetAll();
                viewModel.Brands = new(brands);
            }

            if (viewModel.UseCategories)
            {
                var categories = await this._categoryService.GetAllShort(false);
                viewModel.Categories = new(categories);
            }

            // Fills an empty shipping address from the warehouse. For a new bill this is the
            // user's default warehouse set in InitNew.
            if (AddressHelper.IsEmptyAddress(
                    viewModel.OrderShippingAddress))
            {
                viewModel.OrderShippingAddress = this._addressMapper.CopyFromWarehouse(
                    viewModel.Warehouse,
                    BusinessObjectType.Bill,
                    viewModel.OrderShippingAddress);
            }

            // The source of the journal flag depends on a setting. Without the asset journal it is
            // AppliedAsLandedCost; with it, it is whether any journal entry view models exist.
            // Those exist only if InitSingle mapped some, because the defaults further down are
            // added after this point.
            bool isAllowedBillType = viewModel.Type == BillType.Bill || viewModel.Type == BillType.CashBill;
            bool anyJournalItems = !settings.UseLandedCostAssetJournal ? viewModel.AppliedAsLandedCost : viewModel.BillJournalEntryItemViewModels?.Any() == true;
            viewModel.ShowJournalEntryTab = settings.UseBillLandedCostJournalEntry && anyJournalItems && isAllowedBillType;

            // A bill counts as saved only when its Id is greater than zero. Null or zero means it
            // is unsaved.
            var billSaved = viewModel.Model?.Id is > 0;
            var showProfitAndLoss = billSaved && viewModel.CanViewBillProfitAndLoss;

            viewModel.ShowProfitAndLossTab = showProfitAndLoss;
            // The customer sales panel is attached once. A view model that already has one keeps
            // it.
            if (billSaved && viewModel.CustomerSalesPanel is null)
            {
                viewModel.AttachCustomerSalesPanel(DependencyContainer.Resolve<BillCustomerSalesDetailedPanelViewModel>());
                await viewModel.CustomerSalesPanel.Initialize();
            }

            // The profit and loss view model needs the saved bill's Id, which billSaved
            // guarantees, and it is awaited before the transaction panel totals are started.
            if (showProfitAndLoss && viewModel.ProfitAndLoss is null)
            {
                viewModel.ProfitAndLoss = DependencyContainer.Resolve<BillProfitAndLossViewModel>();
                viewModel.ProfitAndLoss.BillId = viewModel.Model.Id!.Value;
                viewModel.ProfitAndLoss.BillNumber = viewModel.Model.Number;

                await viewModel.ProfitAndLoss.Initialize();
            }

            if (viewModel.TransactionPanel is not null)
            {
                viewModel.TransactionPanel.ShowBillProfitAndLoss = showProfitAndLoss;
                if (showProfitAndLoss)
                {
                    // The totals load is started and not awaited.
                    viewModel.TransactionPanel.BillProfitAndLossTotals.LoadAsync(viewModel.Model.Id!.Value).Forget();
                }
            }

            // Without the asset journal and with no entries, a default debit and credit pair is
            // created. The amount is the landed cost linked to bill order items. For example,
            // links of 30 and 20 give a debit of 50 and a credit of -50. When the matching chart
            // of account is null, that side's amount is 0 instead.
            if (settings.UseBillLandedCostJournalEntry && !settings.UseLandedCostAssetJournal && (viewModel.BillJournalEntryItemViewModels is null || !viewModel.BillJournalEntryItemViewModels.Any()))
            {
                var list = new List<BillJournalEntryItemViewModel>();

                var debitEntry = DependencyContainer.Resolve<BillJournalEntryItemViewModel>();
                var totalLandedOrderAmount = viewModel.Model.LandedOrderLinkedToDocuments?.Where(x => x.LinkedToOrderItemType == BusinessObjectType.BillOrderItem).Sum(x => x.LandedCostAmount) ?? 0;
                var debitChartOfAccount = settings.DebitBillLandedCostJournalChartOfAccount;
                debitEntry.Model = new BillJournalEntryItemDto
                {
                    TransactionType = TransactionType.Debit,
                    ChartOfAccount = debitChartOfAccount,
                    Amount = debitChartOfAccount is not null ? totalLandedOrderAmount : 0,
                };
                debitEntry.IsChartOfAccountReadOnly = false;
                debitEntry.ParentViewModel = viewModel;
                list.Add(debitEntry);

                var creditEntry = DependencyContainer.Resolve<BillJournalEntryItemViewModel>();
                creditEntry.Model = new BillJournalEntryItemDto
                {
                    TransactionType = TransactionType.Credit,
                    ChartOfAccount = settings.CreditBillLandedCostJournalChartOfAccount,
                    Amount = settings.CreditBillLandedCostJournalChartOfAccount is not null ? -totalLandedOrderAmount : 0,
                };
                creditEntry.IsChartOfAccountReadOnly = false;
                creditEntry.ParentViewModel = viewModel;
                list.Add(creditEntry);

                viewModel.BillJournalEntryItemViewModels = list;
            }

            // Cleared after all the assignments above, so the view model starts out unchanged. The
            // remaining awaits only load sync status.
            viewModel.Changed = false;

            await this._syncEntityManager.LoadStatus(viewModel);

            // Each journal entry takes the bill's id, which is null for a new or merged bill,
            // before its own sync status is loaded.
            foreach (var journalEntry in viewModel.BillJournalEntryItemViewModels)
            {
                journalEntry.Id = id;
                await this._syncEntityManager.LoadStatus(journalEntry);
            }

            return true;
        }
        catch (Exception ex)
        {
            this._logger.Logger.Error(ex);

            // Clears the busy indicator that InitSingle or InitMerge may have left on when they
            // failed.
            viewModel?.Wait(false);

            if (viewModel?.IsInitialized ?? false)
            {
                throw;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires id to have a value when modelParam is null. Init's branch condition guarantees
    /// this. A supplied model is used as is, without a server call.
    /// </summary>
    private async Task InitSingle(BillViewModel viewModel, long? id, BillModel? modelParam)
    {
        viewModel.Wait(true);

        var model = modelParam ?? await this._billService.Get(id!.Value);

        // A model without an Id, for example one passed in but never saved, is treated as new.
        viewModel.IsNew = !model.Id.HasValue;

        // The address checks are started only for saved bills, and neither is awaited.
        if (model.Id.HasValue)
        {
            this._addressManager.CheckAddress(
                    model.OrderShippingAddress,
                    model.Id.Value,
                    BusinessObjectType.Bill,
                    AddressType.ShippingAddress,
                    model.Vendor?.Name)
                .Forget();
            this._addressManager.CheckAddress(
                    model.OrderBillingAddress,
                    model.Id.Value,
                    BusinessObjectType.Bill,
                    AddressType.Billing,
                    model.Vendor?.Name)
                .Forget();
        }

        // The title falls back to the bill type's name when the number is blank.
        var title = string.IsNullOrWhiteSpace(model.Number) ? BusinessObjectType.Bill.GetEnumName() : model.Number;
        viewModel.ChangeTitle(title);

        var settings = await this._companySettingsProvider.Get();

        viewModel.Model = model;
        viewModel.Total = model.Total;
        viewModel.Notes = model.TryInitOrderNotes(viewModel.BusinessObjectType, string.Empty);
        viewModel.TermsAndConditions = model.TermsAndConditions;
        // Existing bills allow item changes but not vendor changes or deleting items and expenses.
        viewModel.IsView = false;
        viewModel.СanChangeItem = !viewModel.IsView;
        viewModel.СanChangeVendor = false;
        viewModel.CanDeleteExpence = viewModel.CanDeleteItems = false;
        viewModel.TransactionPanel.VendorId = viewModel.Model.Vendor?.Id;
        viewModel.TransactionPanel.ParentViewModel = viewModel;
        viewModel.TransactionPanel.ParentId = viewModel.Model.Id;
        viewModel.TransactionPanel.Initialize().Forget();

        // The busy indicator is cleared here, before the item and expense rows are built.
        viewModel.Wait(false);

        await this.InitItems(viewModel.Model.OrderItems, viewModel, settings);
        this.InitExpenses(viewModel.Model.Expences, viewModel);

        // Linked attachment sources are set only when the bill has order items.
        if (viewModel.Model?.OrderItems?.Any()==true)
        {
            viewModel.AttachFilesList.LinkedSources = AttachmentLinkedSourceHelper.ForBill(viewModel.Model);
        }

        ((IEditViewModelWithPayment)viewModel.PaymentPanel).PaymentViewModel.SetModel(model.Payment);

        viewModel.AttachFilesList.StorageSourceType = StorageSourceType.Bill;
        viewModel.AttachFilesList.SourceId = viewModel.Id;
        viewModel.AttachFilesList.Initialize().Forget();

        if (model.BillJournalEntryItems?.Any() == true)
        {
            // With the asset journal setting on, the chart of account on loaded entries is
            // read-only.
            viewModel.BillJournalEntryItemViewModels = model.BillJournalEntryItems.Select(x =>
            {
                var journalEntryViewModel = DependencyContainer.Resolve<BillJournalEntryItemViewModel>();
                journalEntryViewModel.Model = x;
                journalEntryViewModel.IsChartOfAccountReadOnly = settings.UseLandedCostAssetJournal;
                journalEntryViewModel.ParentViewModel = viewModel;
                return journalEntryViewModel;
            }).ToList();
        }
    }

    /// <summary>
    /// Merge always produces a new bill, with the model built by the bill service from the selected
    /// bill ids. BillMergeModel must be non-null here, which Init's branch condition ensures.
    /// </summary>
    private async Task InitMerge(BillViewModel viewModel)
    {
        viewModel.Wait(true);

        viewModel.IsNew = true;

        var model = await this._billService.InitMerge(viewModel.BillMergeModel!);

        viewModel.Model = model;

        // The title is taken from the view model's Number after Model is assigned, and falls back
        // to the bill type's name when blank.
        var title = string.IsNullOrWhiteSpace(viewModel.Number) ? BusinessObjectType.Bill.GetEnumName() : viewModel.Number;
        viewModel.ChangeTitle(title);

        var settings = await this._companySettingsProvider.Get();
        // The BillClearDateOnMerge setting empties both the bill date and the due date, so the
        // user must enter them again.
        if (settings.BillClearDateOnMerge)
        {
            viewModel.BillDate = null;
            viewModel.DueDate = null;
        }

        viewModel.IsView = false;
        viewModel.СanChangeVendor = false;
        viewModel.CanDeleteExpence = viewModel.CanDeleteItems = false;
        viewModel.Notes = model.TryInitOrderNotes(viewModel.BusinessObjectType, string.Empty);
        viewModel.TransactionPanel.VendorId = viewModel.Model.Vendor?.Id;
        viewModel.TransactionPanel.ParentViewModel = viewModel;
        // The transaction panel gets every merged bill id instead of a single ParentId.
        viewModel.TransactionPanel.ParentIds = viewModel.BillMergeModel!.BillIds;
        viewModel.TransactionPanel.Initialize().Forget();

        viewModel.Wait(false);

        // Rows are built only when the merged model has them. Otherwise the empty collections
        // created in Init remain.
        if (viewModel.Model.OrderItems?.Count > 0)
        {
            await this.InitItems(viewModel.Model.OrderItems, viewModel, settings);
        }

        if (viewModel.Model.Expences?.Count > 0)
        {
            this.InitExpenses(viewModel.Model.Expences, viewModel);
        }

        // One linked attachment source is created per merged bill, so the files of every source
        // bill are available.
        viewModel.AttachFilesList.LinkedSources = viewModel.BillMergeModel!.BillIds
            .Select(x => new LinkedAttachmentSourceModel { LinkedSourceId = x, SourceType = StorageSourceType.Bill })
            .ToArray();

        viewModel.AttachFilesList.StorageSourceType = StorageSourceType.Bill;
        viewModel.AttachFilesList.Initialize().Forget();

        // Custom fields and dictionaries are loaded here and in InitNew, but not in InitSingle.
        await this.LoadCustomDataAsync(viewModel);
    }

    /// <summary>
    /// A new bill allows every change: item, vendor, deleting rows, ship-to and warehouse.
    /// </summary>
    private async Task InitNew(BillViewModel viewModel)
    {
        viewModel.IsNew = true;
        viewModel.IsView = false;
        viewModel.СanChangeItem = true;
        viewModel.СanChangeVendor = true;
        viewModel.CanDeleteExpence = viewModel.CanDeleteItems = true;

        var settings = await this._companySettingsProvider.Get();
        var warehouse = await this._warehouseService.GetDefaultByUser();

        // The bill date is preset to the current local time only when the setting is on.
        if (settings.PresetDateOnBill)
        {
            viewModel.BillDate = DateTime.Now;
        }

        viewModel.TermsAndConditions = settings.PurchasesTermsAndConditionsTemplate;

        viewModel.Notes = viewModel.Model.TryInitOrderNotes(viewModel.BusinessObjectType, string.Empty);

        viewModel.TransactionPanel.ParentViewModel = viewModel;
        viewModel.TransactionPanel.Initialize().Forget();

        // A vendor given before init is selected. Otherwise the selection stays as it was.
        if (viewModel.InitVendor is not null)
        {
            viewModel.SelectedVendor = viewModel.InitVendor;
        }

        viewModel.AttachFilesList.StorageSourceType = StorageSourceType.Bill;
        viewModel.AttachFilesList.Initialize().Forget();

        viewModel.CanChangeShipTo = true;
        viewModel.CanChangeWarehouse = true;

        // The default warehouse for the user is assigned after the vendor, and Init's shipping
        // address fallback then reads it.
        viewModel.Warehouse = warehouse;

        await this.LoadCustomDataAsync(viewModel);
    }

    /// <summary>
    /// Replaces Expences with one view model per model, in the same order. Initialize runs in the
    /// background while Validate runs at once.
    /// </summary>
    private void InitExpenses(IList<BillExpenseModel> expenses, BillViewModel viewModel)
    {
        var result = new List<BillExpenseViewModel>();

        foreach (var model in expenses)
        {
            var expenseViewModel = DependencyContainer.Resolve<BillExpenseViewModel>();

            expenseViewModel.ParentViewModel = viewModel;
            expenseViewModel.Model = model;
            expenseViewModel.Initialize().Forget();
            expenseViewModel.Validate();
            result.Add(expenseViewModel);
        }

        viewModel.Expences = new (result);
    }

    /// <summary>
    /// Builds a flat row list. A plain item is one row. A group item becomes a header, then its
    /// sub-items in source order, then a footer. Rows with a GroupId are skipped at the top level
    /// because they are added under their header, so a sub-item whose GroupId matches no group
    /// row's Id is never added.
    /// </summary>
    private async Task InitItems(IList<BillItemModel> billItems, BillViewModel viewModel, CompanySettingsDto settings)
    {
        var list = new List<BillItemViewModel>();

        foreach (var billItem in billItems)
        {
            if (billItem.GroupId is not null)
            {
                continue;
            }

            // A row whose Item is null is treated as a plain item.
            if (billItem.Item?.Type == ItemType.Group)
            {
                var header = DependencyContainer.Resolve<BillGroupItemViewModel>();
                header.ParentViewModel = viewModel;
                header.SupportNegativeInventory = settings.SupportNegativeInventory;
                header.Initialize().Forget();
                header.Map(billItem);
                list.Add(header);

                // Sub-items are matched on the group row's model Id, then linked to the header
                // view model both ways.
                foreach (var item in billItems.Where(x => x.GroupId == billItem.Id).ToList())
                {
                    var groupItem = DependencyContainer.Resolve<BillGroupSubItemViewModel>();
                    groupItem.ParentViewModel = viewModel;
                    groupItem.SupportNegativeInventory = settings.SupportNegativeInventory;
                    groupItem.Initialize().Forget();
                    groupItem.Map(item);
                    groupItem.HeaderItem = header;
                    groupItem.GroupId = header.Id;
                    header.GroupItems.Add(groupItem);
                    list.Add(groupItem);
                }

                var footer = DependencyContainer.Resolve<BillGroupFooterItemViewModel>();
                footer.ParentViewModel = viewModel;
                footer.SupportNegativeInventory = settings.SupportNegativeInventory;
                footer.Initialize().Forget();
                footer.GroupId = header.Id;
                header.FooterItem = footer;
                footer.HeaderItem = header;
                list.Add(footer);

                // Runs after all sub-items are attached, so the footer amount covers the whole
                // group.
                header.UpdateFooterAmount();
            }
            else
            {
                var item = DependencyContainer.Resolve<BillItemViewModel>();
                item.ParentViewModel = viewModel;
                item.SupportNegativeInventory = settings.SupportNegativeInventory;
                item.Initialize().Forget();
                item.Map(billItem);
                list.Add(item);
            }
        }

        viewModel.OrderItems = new(list);
    }

    /// <summary>
    /// Ignores senders that are not transaction panels or whose parent is not a BillViewModel.
    /// Otherwise it refreshes the panel data without awaiting and shows the bill number in the
    /// order info.
    /// </summary>
    private void TransactionPanel_Initialized(object sender, EventArgs e)
    {
        if (sender is TransactionPanelViewModel transactionPanel)
        {
            if (transactionPanel.ParentViewModel is not BillViewModel viewModel)
            {
                return;
            }

            viewModel.TransactionPanel.RefreshDataAsync(true).Forget();
            transactionPanel.OrderInfo.ItemName = viewModel.Model.Number;
        }
    }

    /// <summary>
    /// Starts the three loads together and waits for all of them. For a new bill, Model?.Id is
    /// null. If any load fails, WhenAll throws and none of the three results is assigned to the
    /// model.
    /// </summary>
    protected async Task LoadCustomDataAsync(BillViewModel viewModel)
    {
        var customFieldsTask = this._customFieldService.LoadOrderCustomFields(viewModel.Model?.Id, BusinessObjectType.Bill);
        var customDictionaryTask = this._customDictionaryService.LoadOrderCustomDictionaries(viewModel.Model?.Id, BusinessObjectType.Bill);
        var customDataTask = this._customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.BillOrderItem);

        await Task.WhenAll(customFieldsTask, customDictionaryTask, customDataTask);

        // These awaits only read the results of tasks that have already completed.
        viewModel.Model.CustomFields = await customFieldsTask;
        viewModel.Model.CustomDictionaries = await customDictionaryTask;
        viewModel.Model.CustomDataInfoModel = await customDataTask;
    }
}

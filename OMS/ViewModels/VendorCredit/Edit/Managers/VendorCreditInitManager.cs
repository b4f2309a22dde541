/*
 * Prepares the vendor credit editor. It takes the credit model from one of three sources: a saved
 * credit loaded by id, an input model handed over, or a blank credit with the given vendor and
 * today's return date. It then fills the view model step by step: custom fields and dictionaries
 * first, then line rows, expense rows, journal entry rows and the transaction panel, in that
 * order. Each row view model is resolved from the dependency container and given the editor as
 * ParentViewModel. The journal step reads company settings fetched at the start of Init and runs
 * after the model and rows are in place.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.Core.Providers;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorCredit;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Locators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.VendorCredit;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.VendorCredit.Edit.Managers
{
    public class VendorCreditInitManager : BaseViewModelManager<VendorCreditViewModel>
    {
        private const int EmptyItemsCount = 30;

        private readonly LoggerFactory _logger;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly VendorCreditService _vendorCreditService;
        private readonly WarehouseService _warehouseService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly LabelService _labelService;
        private readonly AddressManager _addressManager;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly CustomFieldService _customFieldService;
        private readonly CustomDictionaryService _customDictionaryService;
        private readonly VendorCreditMapper _vendorCreditMapper;

        public VendorCreditInitManager(LoggerFactory loggerFactory, CompanySettingsProvider companySettingsProvider, VendorCreditService vendorCreditService, WarehouseService warehouseService,
            BrandService brandService, CategoryService categoryService, AddressManager addressManager, LabelService labelService, SyncEntityManager syncEntityManager,
            CustomFieldService customFieldService, CustomDictionaryService customDictionaryService, VendorCreditMapper vendorCreditMapper
        )
        {
            _logger = loggerFactory;
            _companySettingsProvider = companySettingsProvider;
            _vendorCreditService = vendorCreditService;
            _warehouseService = warehouseService;
            _brandService = brandService;
            _categoryService = categoryService;
            _addressManager = addressManager;
            _labelService = labelService;
            _syncEntityManager = syncEntityManager;
            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;
            _vendorCreditMapper = vendorCreditMapper;
        }

        /// <summary>
        /// Returns false only when a saved credit can't be loaded. A new credit starts from the
        /// model handed over (for example one built from a bill) or empty, with the vendor passed
        /// in, if any.
        /// </summary>
        public async Task<bool> Init(VendorCreditViewModel viewModel, long? id)
        {
            // Read once here and passed to the journal entry step, which decides from it whether
            // to show, reuse or auto-create journal rows.
            var settings = await _companySettingsProvider.Get();

            VendorCreditModel model;
            if (id.HasValue)
            {
                model = await _vendorCreditService.Get(id.Value);
                if (model == null)
                {
                    // Returns before anything is written to the view model, so a missing credit
                    // leaves it untouched.
                    return false;
                }
            }
            else if (viewModel.InputModel != null)
            {
                // As VendorCreditService.Get maps a loaded credit: the header, then its lines and expenses.
                model = _vendorCreditMapper.Map(viewModel.InputModel);
                model.Items = viewModel.InputModel.Items?.Select(_vendorCreditMapper.Map).ToList();
                model.Expenses = _vendorCreditMapper.Map(viewModel.InputModel.Expenses);
            }
            else
            {
                model = new VendorCreditModel
                {
                    Vendor = viewModel.InitVendorModel,
                    ReturnDate = DateTime.Today,
                    Notes = new ObservableCollection<OrderNoteModel>()
                };
            }

            viewModel.Model = model;
            // A credit with no Id yet, such as a blank one, is treated as new.
            viewModel.IsNew = !model.Id.HasValue;

            // Must follow the Model assignment above, since it reads Model.Id and writes the
            // custom fields onto the model.
            await LoadCustomDataAsync(viewModel);
            // The rows go into the grid's collection, which a reload has cleared, as the order base adds a batch.
            var items = await InitItems(model.OrderItems ?? new List<VendorCreditItemModel>(), viewModel);
            if (viewModel.OrderItems == null)
            {
                // On a first load there is no collection yet, so one is created holding the rows.
                viewModel.OrderItems = new ObservableRangeCollection<VendorCreditItemViewModel>(items);
            }
            else
            {
                viewModel.OrderItems.AddRange(items);
            }

            // A credit with no expenses still gets the blank entry row that InitExpenses adds at
            // the end.
            await InitExpenses(model.Expenses ?? new List<VendorCreditExpenseModel>(), viewModel);

            // The journal entry is built last, because the auto-created lines read the landed cost
            // links and the AppliedAsLandedCost value of the loaded model.
            InitJournalEntry(viewModel, settings);

            // The transaction panel shows this credit's vendor and the credit itself, as the customer credit's does.
            viewModel.TransactionPanel.PageType = OMS.Domain.Enums.PageType.VendorCredit;
            viewModel.TransactionPanel.VendorId = model.Vendor?.Id;
            viewModel.TransactionPanel.ParentId = model.Id;
            // Initialize runs before the refresh, so the panel is set up with the vendor and
            // parent ids assigned above.
            await viewModel.TransactionPanel.Initialize();
            await viewModel.TransactionPanel.RefreshDataAsync(initNew: true);

            return true;
        }

        /// <summary>
        /// Sets the journal rows in one of three ways. It wraps the credit's saved entries, or
        /// leaves an empty list when the landed cost journal is off or the asset journal is used,
        /// or creates one credit row and one debit row from the linked landed costs.
        /// </summary>
        private void InitJournalEntry(VendorCreditViewModel viewModel, CompanySettingsDto settings)
        {

            // 1) If there is already a journal entry on the credit, use it
            var useAssetJournal = settings.UseLandedCostAssetJournal;
            var hasExistingEntries = viewModel.Model.VendorCreditJournalEntryItems?.Any() == true;

            // With the asset journal on, the tab appears only for saved entries; otherwise it
            // follows AppliedAsLandedCost. Both cases also need the vendor credit landed cost
            // journal setting.
            viewModel.ShowJournalEntryTab = settings.UseVendorCreditLandedCostJournalEntry
                                            && (useAssetJournal ? hasExistingEntries : viewModel.AppliedAsLandedCost); // Do not show the tab if there is no existing data

            if (hasExistingEntries)
            {
                viewModel.VendorCreditJournalEntryItemViewModels = viewModel.Model.VendorCreditJournalEntryItems
                    .Select(x =>
                    {
                        var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditJournalEntryItemViewModel>();

                        vm.Model = x;
                        // Saved rows keep their account fixed when the asset journal is used and
                        // stay editable otherwise.
                        vm.IsChartOfAccountReadOnly = useAssetJournal;
                        vm.ParentViewModel = viewModel;

                        return vm;
                    })
                    .ToList();

                // Saved rows take priority, so no rows are auto-created next to them.
                return;
            }

            // 2) We auto-create the items only when: UseForLandedCostJournal without the asset journal and there is no existing journal

            if (!settings.UseVendorCreditLandedCostJournalEntry || useAssetJournal)
            {
                viewModel.VendorCreditJournalEntryItemViewModels = new List<VendorCreditJournalEntryItemViewModel>();
                return;
            }

            var items = new List<VendorCreditJournalEntryItemViewModel>();

            // Sums the landed cost amounts of the matching links and takes the absolute value:
            // with amounts of -40 and -60 the total is 100, and with no links it is 0.
            var totalLandedCost = Math.Abs(viewModel.Model.LandedOrderLinkedToDocuments?.Where(x => x.LinkedToOrderItemType == BusinessObjectType.CustomerCreditNote).Sum(x => x.LandedCostAmount) ?? 0);

            // Credit chartOfAccount
            var creditChartOfAccount = settings.CreditVendorCreditLandedCostJournalChartOfAccount;
            var creditItemVm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditJournalEntryItemViewModel>();

            // Each side gets the amount only when its account is configured in the settings;
            // otherwise it starts at 0.
            creditItemVm.Model = new VendorCreditJournalEntryItemDto()
            {
                TransactionType = TransactionType.Credit,
                ChartOfAccount = creditChartOfAccount,
                Amount = creditChartOfAccount != null
                    ? totalLandedCost
                    : 0,
            };

            creditItemVm.IsChartOfAccountReadOnly = false;

            creditItemVm.ParentViewModel = viewModel;
            items.Add(creditItemVm);

            // Debit chartOfAccount
            var debitChartOfAccount = settings.DebitVendorCreditLandedCostJournalChartOfAccount;
            var debitItemVm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditJournalEntryItemViewModel>();

            // The debit row carries the negated total, so with a total of 100 the rows are +100
            // credit and -100 debit.
            debitItemVm.Model = new VendorCreditJournalEntryItemDto()
            {
                TransactionType = TransactionType.Debit,
                ChartOfAccount = debitChartOfAccount,
                Amount = debitChartOfAccount != null
                    ? -totalLandedCost
                    : 0,
            };

            debitItemVm.IsChartOfAccountReadOnly = false;

            debitItemVm.ParentViewModel = viewModel;
            items.Add(debitItemVm);

            viewModel.VendorCreditJournalEntryItemViewModels = items;
        }

        /// <summary>
        /// Turns the saved lines into a flat row list in display order. A group line becomes a
        /// header followed by its footer, a line with a GroupId becomes a sub-item placed inside
        /// its group, and any other line becomes a plain row. For input G (Id 5), S1 and S2
        /// (GroupId 5), then P, the result grows to [G, F], then [G, S1, F], then [G, S1, S2, F],
        /// then [G, S1, S2, F, P].
        /// </summary>
        private async Task<List<VendorCreditItemViewModel>> InitItems(IList<VendorCreditItemModel> items, VendorCreditViewModel viewModel)
        {
            var result = new List<VendorCreditItemViewModel>();

            foreach (var orderItem in items)
            {
                if (orderItem.Item?.Type == ItemType.Group)
                {
                    var groupVM = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupItemViewModel>();
                    groupVM.ParentViewModel = viewModel;

                    // Each row is initialized before Map, so mapping fills a row that is already
                    // set up.
                    await groupVM.Initialize();

                    groupVM.Map(orderItem, orderItem.Item);
                    result.Add(groupVM);

                    if (orderItem.Item.Type == ItemType.Group)
                    {
                        var footerVm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupFooterItemViewModel>();
                        footerVm.ParentViewModel = viewModel;

                        await footerVm.Initialize();

                        // The footer's GroupId comes from the header's Id, the same value that
                        // sub-items' GroupId is matched against below.
                        footerVm.GroupId = groupVM.Id;
                        footerVm.HeaderItem = groupVM;
                        groupVM.FooterItem = footerVm;

                        result.Add(footerVm);
                        // The footer total is recomputed now and again as each sub-item joins the
                        // group.
                        groupVM.UpdateFooterAmount();
                    }
                }
                else if (orderItem.GroupId != null)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditGroupSubItemViewModel>();
                    vm.ParentViewModel = viewModel;

                    await vm.Initialize();

                    vm.Map(orderItem, orderItem.Item);

                    var index = 0;
                    // Finds the group's last sub-item so far, so the new one goes right after it
                    // and sub-items keep their input order.
                    var headerItem = result.LastOrDefault(x => x is VendorCreditGroupSubItemViewModel subItemVm && subItemVm.GroupId == orderItem.GroupId);
                    if (headerItem is VendorCreditGroupSubItemViewModel hI)
                    {
                        index = result.IndexOf(hI);
                        // The new sub-item shares the header of the sub-item it follows.
                        vm.HeaderItem = hI.HeaderItem;

                        hI.HeaderItem.GroupItems.Add(vm);
                        hI.HeaderItem.UpdateFooterAmount();
                    }
                    else
                    {
                        // With no earlier sub-item, the new one goes right after the group header.
                        // The header must come before its sub-items in the input, since First
                        // throws when nothing matches.
                        headerItem ??= result.First(x => x is VendorCreditGroupItemViewModel subItemVm && subItemVm.Id == orderItem.GroupId);
                        index = result.IndexOf(headerItem);
                        vm.HeaderItem = headerItem as VendorCreditGroupItemViewModel;
                        vm.HeaderItem.GroupItems.Add(vm);
                        vm.HeaderItem.UpdateFooterAmount();
                    }

                    // Inserting at index + 1 keeps the sub-item ahead of the group footer instead
                    // of appending it after the footer.
                    result.Insert(++index, vm);

                    continue;
                }
                else
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditItemViewModel>();
                    vm.ParentViewModel = viewModel;

                    await vm.Initialize();

                    vm.Map(orderItem, orderItem.Item);
                    // A line with no item is shown as a header row and skips validation.
                    vm.IsHeader = vm.DisableValidation = orderItem.Item == null;
                    result.Add(vm);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps each saved expense in a row view model, setting Model before Initialize, and
        /// appends the rows to the editor's expense list in input order.
        /// </summary>
        private async Task InitExpenses(IList<VendorCreditExpenseModel> expenses, VendorCreditViewModel vm)
        {
            foreach (var expense in expenses)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<VendorCreditExpenseViewModel>();
                viewModel.ParentViewModel = vm;
                viewModel.Model = expense;

                await viewModel.Initialize();

                vm.Expences.Add(viewModel);
            }

            // A blank row follows the loaded lines, so an expense can be entered.
            await vm.AddNewEmptyExpence();
        }

        private async Task LoadCustomDataAsync(VendorCreditViewModel viewModel)
        {
            // Both loads start before either is awaited, so they run together; a new credit passes
            // a null Id.
            var customFieldsTask =  _customFieldService.LoadOrderCustomFields(viewModel.Model?.Id, BusinessObjectType.VendorCredit);
            var customDictionaryTask = _customDictionaryService.LoadOrderCustomDictionaries(viewModel.Model?.Id, BusinessObjectType.VendorCredit);
            
            await Task.WhenAll(customFieldsTask, customDictionaryTask);

            // Awaiting tasks that WhenAll has already finished just returns their results.
            viewModel.Model.CustomFields = await customFieldsTask;
            viewModel.Model.CustomDictionaries = await customDictionaryTask;

            // The selectors the editor shows are built from them, as the purchase order does.
            var customDictionaries = new List<ICustomDictionaryOrderSelectorViewModel>();
            foreach (var model in viewModel.Model.CustomDictionaries ?? new List<CustomDictionaryOrderValueModel>())
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                item.Model = model;
                item.ParentViewModel = viewModel;
                // Initialization is not awaited, so each selector is added to the list while its
                // own setup may still be running.
                item.Initialize().Forget();
                customDictionaries.Add(item);
            }

            // A null list from the service leaves an empty selector collection rather than a null
            // one.
            viewModel.CustomDictionaries = new(customDictionaries);

            var customFields = new List<ICustomFieldOrderSelectorViewModel>();
            foreach (var model in viewModel.Model.CustomFields ?? new List<CustomFieldValueModel>())
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                item.Model = model;
                item.ParentViewModel = viewModel;
                item.Initialize().Forget();
                customFields.Add(item);
            }

            viewModel.CustomFields = new(customFields);
        }
    }
}

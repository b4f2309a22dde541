/*
 * Builds an invoice edit screen's view model from company settings and one of three sources: one
 * saved or supplied invoice, a merge of several invoices, or a new blank invoice. Init applies the
 * settings flags and wires the payment and transaction panels. It then picks the source model and
 * turns its lines and expenses into row view models, with group headers, children and footers. It
 * pads both grids with blank rows and attaches filtered collection views. On the merge path,
 * MergeInvoices and ApplyInvoiceDiscountToItems alter the loaded invoice data before any rows are
 * built. Several loads start without being awaited, so Init can return before serial numbers, sync
 * status or transaction data arrive.
 */
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Helpers.AttachFiles;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Primitives.Scalar;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Invoice.Edit.Managers
{
    public partial class InvoiceInitManager : BaseViewModelManager<InvoiceViewModel>
    {
        /// <summary>
        /// Padding target for both grids. The loops near the end add blank rows from the current
        /// count up to and including this value. A grid with 5 real rows gets 26 blanks (indexes 5
        /// to 30) and ends at 31 rows; a grid with 31 or more rows gets none.
        /// </summary>
        private const int EmptyItemsCount = 30;
        private readonly InvoiceService _invoiceService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly AddressManager _addressManager;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly WarehouseService _warehouseService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly SalesRepresentativeService _salesRepresentativeService;

        /// <summary>
        /// Only stores the injected services; no loading happens until Init is called.
        /// </summary>
        public InvoiceInitManager(InvoiceService invoiceService,
            CompanySettingsProvider companySettingsProvider,
            BrandService brandService,
            CategoryService categoryService,
            AddressManager addressManager,
            SyncEntityManager syncEntityManager,
            ICartonCaseManager cartonCaseManager,
            WarehouseService warehouseService,
            DynamicDictionaryService dynamicDictionaryService,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            SalesRepresentativeService salesRepresentativeService)
        {
            _invoiceService = invoiceService;
            _companySettingsProvider = companySettingsProvider;
            _brandService = brandService;
            _categoryService = categoryService;
            _addressManager = addressManager;
            _syncEntityManager = syncEntityManager;
            _cartonCaseManager = cartonCaseManager;
            _warehouseService = warehouseService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _salesRepresentativeService = salesRepresentativeService;
        }

        /// <summary>
        /// Returns true when every step completes. If any step throws, the catch discards the
        /// exception and returns false, and whatever had already been assigned to the view model
        /// stays in place. Id, InputModel and InvoiceIds must be set before the call, because they
        /// choose which of the three source paths runs.
        /// </summary>
        public async Task<bool> Init(InvoiceViewModel viewModel)
        {
            try
            {
                var settings = await _companySettingsProvider.Get();
                viewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated = settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
                // Set true here and set back to false only after all rows, discounts and group
                // footers exist, just before the single UpdateTotal call near the end.
                viewModel.SuppressCalculateAmount = true;
                viewModel.AddressValidationSettingsRule = settings.InvoiceShipToSettings;
                viewModel.ContactCardRequiredOnAddressPopup = settings.ContactCardRequiredOnInvoiceAddressPopup;
                viewModel.IsVisibleInfoPanel = ResolveDefaultVisibleInfoPanel(settings);
                viewModel.SupportTax = settings.SupportTax;
                viewModel.RaisePropertyChanged(nameof(viewModel.SupportTax));
                viewModel.UseBrands = settings.CustomerUseBrands;
                viewModel.RaisePropertyChanged(() => viewModel.UseBrands);
                viewModel.UseCategories = settings.CustomerUseCategories;
                viewModel.RaisePropertyChanged(() => viewModel.UseCategories);
                viewModel.UseCases = settings.CustomerUseCases;
                viewModel.AutomaticallyRoundUpQty = settings.AutomaticallyRoundUpQty;
                viewModel.UsePallets = settings.CustomerUsePallets;
                viewModel.SupportNegativeInventory = settings.SupportNegativeInventory;
                viewModel.ShowActionManagerSettings = settings.InvoiceShowActionsManagerOnSave;
                viewModel.AutomaticallyTaxRecalculation = settings.AutomaticallyTaxRecalculationOnSaleOrder;

                await viewModel.PaymentPanel.Initialize();
                // The panel comes from the dependency container. Its Initialized handler is added
                // before Initialize is awaited, so the handler is already registered when the
                // panel finishes initializing.
                viewModel.TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
                viewModel.TransactionPanel.ParentViewModel = viewModel;
                viewModel.TransactionPanel.PageType = PageType.InvoiceEdit;
                viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
                await viewModel.TransactionPanel.Initialize();
                viewModel.TransactionPanel.CanUseUserTasks = true;
                viewModel.OrderItems = new ObservableRangeCollection<InvoiceItemViewModel>();
                viewModel.Expenses = new ObservableRangeCollection<InvoiceExpenseItemViewModel>();
                viewModel.DeletedItemIds = new List<long>();
                // Busy state goes on here. The merge path turns it off at its own step, and every
                // path that reaches the row building turns it off again after the rows exist.
                viewModel.Wait(true);

                IList<InvoiceItemModel> transactionItems;
                IList<InvoiceItemModel> transactionExpenses;

                // An Id or an InputModel means a single existing invoice. A non-empty InvoiceIds
                // list means a merge. Anything else creates a blank invoice with defaults.
                if (viewModel.Id != null || viewModel.InputModel != null)
                {
                    if (viewModel.Id != null)
                    {
                        // Id takes precedence over InputModel. The saved invoice is fetched by its
                        // id, and both of its addresses go through the address manager before it
                        // replaces the model.
                        viewModel.Model.Id = viewModel.Id.Value;
                        var invoice = await _invoiceService.Get(viewModel.Model.Id.Value);
                        await _addressManager.CheckInvoiceAddress(invoice.OrderBillingAddress, invoice, AddressType.Billing);
                        await _addressManager.CheckInvoiceAddress(invoice.OrderShippingAddress, invoice, AddressType.ShippingAddress);
                        viewModel.Model = invoice;
                        // The discount reorganization flag is set only when the loaded discount
                        // amount is positive; a null or zero amount leaves it false.
                        viewModel.NeedReorganizeDiscount = viewModel.DiscountAmount > 0;
                    }
                    else
                    {
                        viewModel.Model = viewModel.InputModel;
                    }

                    // Credit invoices open in view mode. Payments can be added or written off only
                    // for Commited or Completed invoices that also allow modification; otherwise
                    // the payment view is read-only.
                    viewModel.IsView = viewModel.Model.Type == InvoiceType.Credit;
                    viewModel.CanAddPayment = (viewModel.Model.Type == InvoiceType.Commited || viewModel.Model.Type == InvoiceType.Completed) && viewModel.CanModify;
                    viewModel.PaymentPanel.PaymentViewModel.IsView = !viewModel.CanAddPayment;
                    viewModel.CanWriteOffPayment = viewModel.CanAddPayment;
                    viewModel.ShowPaymentsPanel = true;

                    viewModel.TransactionPanel.ParentId = viewModel.Model.Id;
                    viewModel.TransactionPanel.Customer = viewModel.Model.Customer;
                    // The refresh is not awaited. The order info name and payment terms are set
                    // here only if the panel already has order info, and
                    // TransactionPanel_Initialized sets the same fields once the panel reports
                    // that it is ready.
                    viewModel.TransactionPanel.RefreshDataAsync(true).Forget();
                    if (viewModel.TransactionPanel.OrderInfo != null)
                    {
                        viewModel.TransactionPanel.OrderInfo.ItemName = viewModel.Model.Number;
                        viewModel.TransactionPanel.OrderInfo.InitOrderPaymentTermSettings(viewModel.Model.OrderPaymentTermSettings);
                    }

                    transactionItems = viewModel.Model.OrderItems.ToList();
                    transactionExpenses = viewModel.Model.Expenses.ToList();

                    await viewModel.ReloadPayment(true, null);
                }
                else if (viewModel.InvoiceIds != null && viewModel.InvoiceIds.Count > 0)
                {
                    // Merge path: all the listed invoices are loaded, and a copy sorted by
                    // descending Id fixes the order of the rows.
                    var invoices = (await _invoiceService.Load(viewModel.InvoiceIds)).ToList();

                    var orderedInvoices = invoices.OrderByDescending(x => x.Id).ToList();

                    // Each invoice gets a MergeGroup equal to its position in the sorted list, and
                    // all its lines and then its expenses get one running Index. For example, with
                    // Id 7 (two lines, one expense) and Id 5 (one line), the Id 7 rows get group 0
                    // and indexes 0 to 2, and the Id 5 line gets group 1 and index 3.
                    int index = 0;

                    for (int i = 0; i < orderedInvoices.Count; i++)
                    {
                        var invoice = orderedInvoices[i];

                        foreach (var item in invoice.OrderItems.Concat(invoice.Expenses))
                        {
                            item.MergeGroup = i;
                            item.Index = index++;
                        }
                    }

                    var model = MergeInvoices(invoices, viewModel);

                    // This runs after MergeInvoices, which zeroes DiscountAmount but leaves each
                    // DiscountRate intact. Every invoice's rate, including that of the invoice the
                    // merged model was built from, reaches its lines here before the model-level
                    // discount is cleared just below.
                    foreach (var invoice in invoices)
                    {
                        ApplyInvoiceDiscountToItems(invoice);
                    }

                    // After the rates have moved onto the lines, the merged header carries no
                    // discount of its own, so the same discount is not applied at both header and
                    // line level.
                    model.DiscountRate = null;
                    model.DiscountAmount = null;
                    model.DiscountTaxable = false;

                    await _addressManager.CheckInvoiceAddress(model.OrderBillingAddress, model, AddressType.Billing);
                    await _addressManager.CheckInvoiceAddress(model.OrderShippingAddress, model, AddressType.ShippingAddress);

                    // The merged result cannot be deleted and hides the action manager on save,
                    // whatever the company setting says.
                    viewModel.Wait(false);
                    model.CanDelete = false;
                    viewModel.ShowActionManagerSettings = false;

                    viewModel.Model = model;
                    viewModel.UpdateTotal();

                    // Rows are built from the sorted invoices, so lines from the invoice with the
                    // larger Id come first. The merged model's own item list is not used for the
                    // rows.
                    transactionItems = orderedInvoices.SelectMany(x => x.OrderItems).ToList();
                    transactionExpenses = orderedInvoices.SelectMany(x => x.Expenses).ToList();

                    viewModel.TransactionPanel.Customer = viewModel.Model.Customer;
                    viewModel.TransactionPanel.ParentIds = viewModel.InvoiceIds;
                    // Unlike the single-invoice path, this refresh and the payment reload are
                    // awaited, and they cover every merged invoice id.
                    await viewModel.TransactionPanel.RefreshData(true);
                    await viewModel.ReloadPayment(true, viewModel.InvoiceIds);
                }
                else
                {
                    // New invoice defaults: Completed type, the user's default warehouse, today's
                    // date and a number generated by the invoice service.
                    transactionItems = new List<InvoiceItemModel>();
                    transactionExpenses = new List<InvoiceItemModel>();

                    viewModel.OrderShippingAddress = new OrderAddressDto();
                    viewModel.Type = InvoiceType.Completed;

                    viewModel.Warehouse = await _warehouseService.GetDefaultByUser();

                    viewModel.InvoiceDate = DateTime.Now;

                    viewModel.Number = await _invoiceService.GenerateNumber();
                    viewModel.IsAllowUpdate = true;

                    var model = viewModel.Model;
                    // Invoice custom fields and dictionaries go on the model. The Payment ones are
                    // reduced to id, name and index pairs and passed to InitCustomOrderData, which
                    // places them as extra columns.
                    model.CustomFields = await _dynamicDictionaryService.GetFieldRelation(BusinessObjectType.Invoice);
                    model.CustomDictionaries = await _dynamicDictionaryService.GetDictionaries(BusinessObjectType.Invoice);

                    var customFields = await _dynamicDictionaryService.GetFieldRelation(BusinessObjectType.Payment);
                    var fields = customFields.Select(x => new NameIndexDto
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Index = x.Index
                    }).ToList();

                    var dictionaries = (await _dynamicDictionaryService.GetDictionaries(BusinessObjectType.Payment)).Select(x => new NameIndexDto
                    {
                        Id = x.Dictionary.Id,
                        Name = x.Dictionary.Name,
                        Index = x.Dictionary.Index
                    }).ToList();

                    // The columns go after the column the form builder settings name, as for the
                    // invoice lines below.
                    viewModel.InitCustomOrderData(fields, dictionaries,
                        (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.Invoice as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName());

                    model.CustomDataInfoModel = new OrderCustomDataInfoModel
                    {
                        Dictionaries = dictionaries,
                        Fields = fields
                    };

                    viewModel.CanAddPayment = true;
                    viewModel.ShowPaymentsPanel = true;
                }

                // A new invoice always gets the modify, approve and warehouse-change permissions,
                // whatever the loaded or supplied model carried.
                if (viewModel.IsNew)
                {
                    viewModel.Model.CanModify = true;
                    viewModel.Model.CanApprove = true;
                    viewModel.Model.CanChangeWarehouse = true;
                }

                viewModel.ShowJournalEntryTab = settings.UseInvoiceJournalEntry;
                viewModel.CompanyNameFromSettings = settings.CompanyName;
                // Top-level rows are built here. A group line produces a header row, then its
                // child rows, then a footer row, in that order.
                var items = new List<InvoiceItemViewModel>();

                foreach (var item in transactionItems)
                {
                    // Lines with a GroupId are skipped at this level because their group header
                    // adds them as children. Skipped lines also never reach CalculateWeight at the
                    // bottom of this loop.
                    if (item.GroupId != null)
                    {
                        continue;
                    }

                    if (item.Item?.Type == ItemType.Group)
                    {
                        var group = DependencyLocatorBase.DependencyContainer
                            .Resolve<InvoiceGroupItemViewModel>();
                        // Initialize is started but not awaited, and the parent, model and item
                        // are assigned after it starts. Code that waits for initialization to
                        // finish must not rely on this order.
                        _ = group.Initialize();
                        group.ParentViewModel = viewModel;
                        group.Model = item;
                        group.SetItem(item);
                        group.CanShowSubtotalTitle = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Item?.DisplayOnUi ?? false;
                        group.CanShowSubtotalDescription = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayOnUi ?? false;

                        if (group.Model.DiscountAmount != null)
                        {
                            group.IsDiscountApplied = true;
                        }

                        items.Add(group);
                        // Children are matched only when the group line has a saved Id. A group
                        // without an Id gets a header and a footer but no child rows from this
                        // query.
                        var children = transactionItems.Where(x => item.Id != null && x.GroupId == item.Id).ToList();
                        foreach (var child in children)
                        {
                            var vm = DependencyLocatorBase.DependencyContainer
                                .Resolve<InvoiceGroupSubItemViewModel>();
                            vm.ParentViewModel = viewModel;
                            vm.Model = child;
                            vm.SetItem(child);
                            _ = vm.Initialize();
                            vm.GroupId = child.GroupId;
                            vm.CanShowSubtotalTitle = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Item?.DisplayOnUi ?? false;
                            vm.CanShowSubtotalDescription = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayOnUi ?? false;

                            // A row counts as discounted whenever the stored DiscountAmount is
                            // non-null, including zero.
                            if (vm.Model.DiscountAmount != null)
                            {
                                vm.IsDiscountApplied = true;
                            }

                            items.Add(vm);
                        }

                        var footer = DependencyLocatorBase.DependencyContainer
                            .Resolve<InvoiceGroupFooterItemViewModel>();
                        _ = footer.Initialize();
                        footer.ParentViewModel = viewModel;
                        // The footer is linked to its group only through the group line's Id,
                        // which the footer discount check below uses for matching.
                        footer.GroupId = group.Model.Id;
                        items.Add(footer);
                    }
                    else
                    {
                        var vm = DependencyLocatorBase.DependencyContainer
                            .Resolve<InvoiceItemViewModel>();
                        _ = vm.Initialize();
                        vm.ParentViewModel = viewModel;
                        vm.Model = item;
                        vm.SetItem(item);
                        vm.CanShowSubtotalTitle = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Item?.DisplayOnUi ?? false;
                        vm.CanShowSubtotalDescription = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayOnUi ?? false;

                        if (vm.Model.DiscountAmount != null)
                        {
                            vm.IsDiscountApplied = true;
                        }

                        items.Add(vm);
                    }

                    // Weight is derived from the carton and case data and written back onto the
                    // line model, for both group lines and plain lines.
                    CalculateWeight(item);
                }

                var expenses = new List<InvoiceExpenseItemViewModel>();

                foreach (var item in transactionExpenses)
                {
                    // Expenses with a GroupId are dropped entirely; expenses have no group rows.
                    if (item.GroupId != null)
                    {
                        continue;
                    }

                    var vm = DependencyLocatorBase.DependencyContainer
                        .Resolve<InvoiceExpenseItemViewModel>();
                    _ = vm.Initialize();
                    vm.ParentViewModel = viewModel;
                    vm.Model = item;
                    vm.SetItem(item);

                    expenses.Add(vm);
                }

                // The window title uses the invoice number, or the name of the Invoice business
                // object type when the number is blank, as on a new unsaved invoice.
                string templateType = string.IsNullOrWhiteSpace(viewModel.Number) ? BusinessObjectType.Invoice.GetEnumName() : viewModel.Number;
                viewModel.ChangeTitle(templateType);
                viewModel.Wait(false);

                // Consignment orders never show the action manager on save, even when the settings
                // or the merge path allowed it.
                if (viewModel.ConsignmentOrder)
                {
                    viewModel.ShowActionManagerSettings = false;
                }

                for (int index = items.Count; index <= EmptyItemsCount; index++)
                {
                    var emptyItem = await viewModel.AddNewEmptyItem();
                    items.Add(emptyItem);
                }

                for (int index = expenses.Count; index <= EmptyItemsCount; index++)
                {
                    var emptyItem = await viewModel.AddNewEmptyExpense();
                    expenses.Add(emptyItem);
                }

                // The collections are replaced with new ones holding the built rows. The default
                // collection views are attached and their filters set, so the grids use the view
                // model's item and expense filters.
                viewModel.OrderItems = new ObservableRangeCollection<InvoiceItemViewModel>(items);
                viewModel.OrderItemsView = CollectionViewSource.GetDefaultView(viewModel.OrderItems);
                viewModel.OrderItemsView.Filter = viewModel.ItemsFilter;

                viewModel.Expenses = new ObservableRangeCollection<InvoiceExpenseItemViewModel>(expenses);
                viewModel.ExpensesView = CollectionViewSource.GetDefaultView(viewModel.Expenses);
                viewModel.ExpensesView.Filter = viewModel.FilterExpenses;

                viewModel.UpdateCounts();
                viewModel.ItemsRadioButtonIsChecked = true;
                viewModel.RaisePropertyChanged(() => viewModel.OrderItemsView);

                // Only merged invoices reapply line discounts. Each line that received a rate from
                // ApplyInvoiceDiscountToItems passes its rate, current amount and taxable flag to
                // ApplyDiscount. The amount is passed by reference, so ApplyDiscount can change
                // the local copy.
                if (viewModel.InvoiceIds?.Count > 0)
                {
                    foreach (var item in viewModel.OrderItems.Where(x => x.DiscountRate != null))
                    {
                        var amount = item.DiscountAmount;
                        item.ApplyDiscount(item.DiscountRate.Value, ref amount, item.DiscountTaxable);
                    }
                }

                // A footer shows a group discount only when every child row of its group carries
                // the group-applied discount; the footer takes the first child's rate. Saved
                // groups match on GroupId, and unsaved groups match on TempGroupId. A group with
                // no children shows no group discount.
                foreach (var item in viewModel.OrderItems.Where(x => x is InvoiceGroupFooterItemViewModel).ToList())
                {
                    var footer = (InvoiceGroupFooterItemViewModel)item;
                    var groupItems = viewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel copy && (
                        (footer.GroupId != null && copy.GroupId == footer.GroupId) ||
                        (footer.GroupId == null && copy.TempGroupId == footer.TempGroupId)))
                    .ToList();
                    if (groupItems.Count > 0 && groupItems.All(x => x.DiscountAppliedToGroup))
                    {
                        footer.IsDiscountApplied = true;
                        footer.DiscountRate = groupItems.First().DiscountRate;
                        footer.InitGroupDiscount();
                    }
                }

                // Group headers recompute their header and footer amounts, then
                // ChangeItemsVisibility is called with false. This runs after the footer discount
                // setup above, so the amounts include any group discount.
                foreach (var item in viewModel.OrderItems.Where(x => x is InvoiceGroupItemViewModel).ToList())
                {
                    (item as InvoiceGroupItemViewModel)?.UpdateFooterAndHeaderAmount(true);
                    (item as InvoiceGroupItemViewModel)?.ChangeItemsVisibility(false);
                }

                // Delivery totals load without being awaited. The suppression flag is cleared
                // before UpdateTotal, so this is the first total computed with all rows in place.
                viewModel.InitDeliveryTotals().Forget();
                viewModel.SuppressCalculateAmount = false;
                viewModel.UpdateTotal();
                viewModel.RaiseCanExecuteChanged();
                viewModel.CheckAddNewEmptyOrderItem();
                viewModel.Notes = viewModel.Model.TryInitOrderNotes(BusinessObjectType.Invoice);

                if (viewModel.UseBrands)
                {
                    var brands = await _brandService.GetAll();
                    viewModel.Brands = new ObservableCollection<BrandDto>(brands);
                }

                if (viewModel.UseCategories)
                {
                    var categories = await _categoryService.GetAllShort(false);
                    viewModel.Categories = new List<NameDescriptionDto>(categories);
                }

                // Take is int.MaxValue, so every sales representative is loaded in one search.
                var representatives = await _salesRepresentativeService.Search(new OMS.Models.Shared.SalesRepresentative.SalesRepresentativeFilter { Skip = 0, Take = int.MaxValue });
                viewModel.AltSalesReps = representatives.ToList();

                if (viewModel.Id != null)
                {
                    // Linked attachment sources are set only for an invoice opened by Id; merged,
                    // supplied and new invoices skip this, and their SourceId may be null.
                    viewModel.AttachFilesList.LinkedSources = AttachmentLinkedSourceHelper.ForInvoice(viewModel.Model);
                }

                viewModel.AttachFilesList.StorageSourceType = StorageSourceType.Invoice;
                viewModel.AttachFilesList.SourceId = viewModel.Id;
                _ = viewModel.AttachFilesList.Initialize();
                viewModel.LinkItemDescriptionToCustomer = settings.LinkItemDescriptionToCustomer;
                viewModel.AutomateLinkingItemDescriptionToCustomer = settings.AutomateLinkingItemDescriptionToCustomer;
                viewModel.SelectedAll = false;

                // One selector view model is built for each custom dictionary and each custom
                // field on the model. A null list on the model gives an empty collection rather
                // than a null one.
                var customDictionaries = new List<CustomDictionaryOrderSelectorViewModelViewModel>();

                if (viewModel.Model?.CustomDictionaries != null)
                {
                    foreach (var customDictionary in viewModel.Model.CustomDictionaries)
                    {
                        var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
                        vm.Model = customDictionary;
                        vm.ParentViewModel = viewModel;

                        _ = vm.Initialize();
                        customDictionaries.Add(vm);
                    }
                }

                viewModel.CustomDictionaries = new ObservableCollection<ICustomDictionaryOrderSelectorViewModel>(customDictionaries);
                viewModel.RaisePropertyChanged(() => viewModel.CustomDictionaries);

                var customFieldsList = new List<CustomFieldOrderSelectorViewModelViewModel>();

                if (viewModel.Model?.CustomFields != null)
                {
                    foreach (var customField in viewModel.Model.CustomFields)
                    {
                        var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();
                        vm.Model = customField;
                        vm.ParentViewModel = viewModel;

                        _ = vm.Initialize();
                        customFieldsList.Add(vm);
                    }
                }

                viewModel.CustomFields = new ObservableCollection<ICustomFieldOrderSelectorViewModel>(customFieldsList);
                viewModel.RaisePropertyChanged(() => viewModel.CustomFields);
                viewModel.RaisePropertyChanged(() => viewModel.IsNew);

                viewModel.HideCustomerNameOnShipToAddress = settings.HideCustomerNameOnShipTo;
                viewModel.TakeCustomerNameFromShipTo = settings.TakeCustomerNameFromShipTo;

                viewModel.DontAutomaticallyAllocateFromStorageLocation = settings.DontAutomaticallyAllocateFromStorageLocation;
                viewModel.ShippingAddress = AddressHelper.FormatOrderAddressEx(viewModel.OrderShippingAddress, viewModel.HideCustomerNameOnShipToAddress);
                viewModel.BillingAddress = AddressHelper.FormatOrderAddress(viewModel.OrderBillingAddress);

                // Tax is shown when the company supports tax or the invoice already carries a tax
                // item, so an older taxed invoice still shows its tax.
                viewModel.ShowTax = settings.SupportTax || viewModel.TaxItem != null;

                var customer = viewModel.Model.Customer;
                // The customer PO requirement applies only to an unsaved, unmerged invoice that is
                // not linked to sale orders and has a customer. It is true if the customer or its
                // additional info requires a PO. In every other case null is passed.
                bool isCustomerPoRequiredOnInvoice = viewModel.Model.Id == null && !viewModel.IsMergedInvoice && !(viewModel.Model.SaleOrderNumbers?.Count > 0) && customer != null;
                viewModel.SetCustomerPoRequirement(isCustomerPoRequiredOnInvoice ? customer.RequireCustomerPo || (customer.AdditionalInfo?.RequireCustomerPo ?? false) : (bool?)null);

                viewModel.ValidateInfoPanel();
                viewModel.CheckItemsHasDiscount();

                // Custom order data is placed after the column named in the form builder invoice
                // settings, or after the area dictionary column when no name is set.
                var putCustomFieldKey = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.Invoice as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
                if (string.IsNullOrEmpty(putCustomFieldKey))
                    putCustomFieldKey = viewModel.AreaDictionaryName;

                CustomOrderDataManager.MapCustomOrderDataToViewModel(viewModel, items, putCustomFieldKey);

                // Sync status and serial numbers load in the background; Init does not wait for
                // them.
                _syncEntityManager.LoadStatus(viewModel).Forget();

                InitSerialNumbers(viewModel).Forget();

                // The changed flag is cleared last, after every assignment above, so the view
                // model starts out unchanged once setup finishes.
                viewModel.Changed = false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Serial numbers are fetched one line at a time, and only for saved, non-blank rows, using
        /// the line's model Id. Each result becomes a not-for-save tag, appended to a tags list
        /// that is created when missing.
        /// </summary>
        private async Task InitSerialNumbers(InvoiceViewModel viewModel)
        {
            foreach (var orderItem in viewModel.OrderItems.Where(x => !x.IsEmptyItem && x.Model.Id.HasValue))
            {
                var serialNumbers = await viewModel.SerialNumbers.Value(orderItem.Model.Id.Value);
                orderItem.Model.Tags ??= [];
                orderItem.Model.Tags.AddRange(serialNumbers.Select(Tags.CreateNotForSave));
            }
        }

        /// <summary>
        /// Builds the merged invoice starting from the last invoice in load order and clears its
        /// Id. Warehouses come from the first invoice, even if that value is null. Dates and type
        /// are taken across all invoices, and COGS is summed. Customer POs are combined, and the
        /// addresses come from the invoice with the latest invoice date. Notes and tax data on the
        /// input invoices are changed in the process.
        /// </summary>
        public InvoiceModel MergeInvoices(List<InvoiceModel> invoices, InvoiceViewModel viewModel)
        {
            var model = invoices.Last();
            model.Id = null;

            model.Warehouse = invoices.Select(x => x.Warehouse).FirstOrDefault();
            model.AllocationWarehouse = invoices.Select(x => x.AllocationWarehouse).FirstOrDefault();

            var noteSources = invoices.Where(c => c.Notes != null).SelectMany(c => c.Notes);

            var notes = noteSources.ToList();

            // Only the first note of reference type Order is kept; other types are all kept. Every
            // kept note's Id is then cleared.
            if (notes.Count(c => c.NoteReferenceType == NoteReferenceType.Order) > 1)
            {
                foreach (var note in notes.Where(c => c.NoteReferenceType == NoteReferenceType.Order).Skip(1).ToList())
                    notes.Remove(note);
            }

            notes.ForEach(c => c.Id = null);

            model.Notes = new ObservableCollection<Domain.Models.Note.OrderNoteModel>(notes);

            model.TryInitOrderNotes(BusinessObjectType.Invoice);
            // The sale order numbers of all invoices are concatenated, and duplicates are not
            // removed.
            model.SaleOrderNumbers = invoices.SelectMany(x => x.SaleOrderNumbers).ToList();

            // If any invoice's tax item differs from the base invoice's, including one being null
            // and the other not, the merged invoice gets no tax item and a zero rate, and every
            // line's tax amount is set to 0.
            var taxItemId = model.TaxItem?.Id;
            if (invoices.Any(x => x.TaxItem?.Id != taxItemId))
            {
                model.TaxItem = null;
                model.TaxRate = 0;

                foreach (var orderItem in invoices.SelectMany(x => x.OrderItems).ToList())
                {
                    orderItem.TaxAmount = 0;
                }
            }

            // Latest due date and latest invoice date; when all invoice dates are null, the
            // current time is used. Type is the lowest enum value among the invoices.
            model.DueDate = invoices.Max(x => x.DueDate);
            model.InvoiceDate = invoices.Max(x => x.InvoiceDate) ?? DateTime.Now;
            model.DiscountAmount = 0;
            model.Type = invoices.Min(x => x.Type);
            model.TotalCogs = invoices.Where(x => x.TotalCogs != null).Sum(x => x.TotalCogs.Value);

            // Distinct non-empty POs are joined with "; ". If the joined text is longer than 25
            // characters, CustomerPO becomes the marker text, and a customer-facing note lists
            // each distinct PO on its own line, leaving out any PO equal to the marker. Otherwise
            // the joined text is used as the PO.
            var poString = string.Join("; ", invoices.Where(x => !string.IsNullOrEmpty(x.CustomerPO)).Select(x => x.CustomerPO).Distinct().ToList());

            if (model.Notes == null)
                model.Notes = new ObservableCollection<Domain.Models.Note.OrderNoteModel>();

            if (!string.IsNullOrEmpty(poString) && poString.Length > 25)
            {
                model.CustomerPO = "Merged to order Note";
                model.Notes.Add(new()
                {
                    ToCustomer = true,
                    NoteReferenceType = NoteReferenceType.Customer,
                    Text = string.Join("\r\n", invoices.Where(x => !string.IsNullOrEmpty(x.CustomerPO) && x.CustomerPO != "Merged to order Note").Select(x => x.CustomerPO).Distinct().ToList())
                });
            }
            else
            {
                model.CustomerPO = poString;
            }

            // Both addresses come together from the invoice with the greatest InvoiceDate, so the
            // shipping and billing address always belong to the same source invoice.
            var recentInvoice = invoices.MaxBy(x => x.InvoiceDate);

            if (recentInvoice != null)
            {
                model.OrderShippingAddress = recentInvoice.OrderShippingAddress;
                model.OrderBillingAddress = recentInvoice.OrderBillingAddress;
            }

            viewModel.ShowPaymentsPanel = true;

            return model;
        }

        public bool ResolveDefaultVisibleInfoPanel(CompanySettingsDto settings)
            => settings.ExtendedHeaderViewOnSalesOrderByDefault;

        /// <summary>
        /// Copies the invoice-level discount rate and taxable flag onto each plain line, or onto
        /// the child items of each group line. The group line itself is left unchanged. Invoices
        /// without a rate are left as they are.
        /// </summary>
        private void ApplyInvoiceDiscountToItems(InvoiceModel invoice)
        {
            if (invoice.DiscountRate == null)
            {
                return;
            }

            foreach (var line in invoice.OrderItems)
            {
                if (line.Item.Type == ItemType.Group)
                {
                    var lines = line.ChildItems;

                    foreach (var group in lines)
                    {
                        group.DiscountRate = invoice.DiscountRate;
                        group.DiscountTaxable = invoice.DiscountTaxable;
                    }
                }
                else
                {
                    line.DiscountRate = invoice.DiscountRate;
                    line.DiscountTaxable = invoice.DiscountTaxable;
                }
            }
        }

        /// <summary>
        /// Weight comes from the carton case manager, using the line's case pack, pallet, quantity,
        /// unit of measure and carton CBM rule.
        /// </summary>
        private void CalculateWeight(InvoiceItemModel item)
        {
            var cartonCaseManagerModel = GetCartonCaseManagerModel(item);
            item.Weight = _cartonCaseManager.CalculateWeight(cartonCaseManagerModel);
        }

        private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel(InvoiceItemModel item)
        {
            return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
            {
                QtyCasePack = item.QtyCasePack,
                CasePack = item.CasePack,
                CasePerPallet = item.CasePerPallet,
                NumberOfPallets = item.NumberOfPallets,
                Qty = item.Qty,
                UnitOfMeasure = item.UnitOfMeasure,
                CaseUnitOfMeasures = item.CaseUnitOfMeasures?.Cast<OMS.Shared.Common.Interfaces.IUnitOfMeasure>().ToList(),
                CartonCbmRule = item.CartonCBMRule
            };
        }

        /// <summary>
        /// Runs when the transaction panel reports that it is initialized. It acts only when the
        /// sender is a transaction panel whose parent is an invoice view model. It awaits a data
        /// refresh, then sets the order info name to the invoice number and applies the payment
        /// term settings.
        /// </summary>
        private async void TransactionPanel_Initialized(object sender, EventArgs e)
        {
            if (sender is TransactionPanelViewModel transactionViewModel
                && transactionViewModel.ParentViewModel is InvoiceViewModel viewModel)
            {
                await viewModel.TransactionPanel.RefreshDataAsync(true);
                transactionViewModel.OrderInfo.ItemName = viewModel.Model.Number;
                transactionViewModel.OrderInfo.InitOrderPaymentTermSettings(viewModel.Model.OrderPaymentTermSettings);
            }
        }
    }
}

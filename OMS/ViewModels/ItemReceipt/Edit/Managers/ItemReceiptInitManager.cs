/*
 * Prepares an ItemReceiptViewModel for display or editing. Init is the entry point: it applies
 * company settings, then picks one of five sources for the receipt (an id to load, a mapped DTO, a
 * ready model, non-empty parameters sent to the service, or a blank receipt). After that it builds
 * the item rows, the custom field and dictionary selectors, notes, brand and category lists and
 * totals. Shared steps go through InitParams, which sets the edit and vendor rules, and
 * InitSingleInternal, which turns model items into row view models through InitItems and wires the
 * transaction and attachment panels. Change notifications stay suppressed for the whole of Init
 * and are released in its finally block.
 */
namespace OMS.ViewModels.ItemReceipt.Edit.Managers;

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

using Microsoft.VisualStudio.Threading;

using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.TransactionPanel;

using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Helpers.AttachFiles;
using OMS.Models.Shared.Settings;
using OMS.Remote.Mappers;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Dictionary.CustomField;

/// <summary>
/// Represents a manager for initializing the ItemReceipt view model.
/// </summary>
public class ItemReceiptInitManager(
    ItemReceiptService itemReceiptService,
    WarehouseService warehouseService,
    BrandService brandService,
    CategoryService categoryService,
    CompanySettingsProvider companySettingsProvider,
    ItemReceiptMapper itemReceiptMapper,
    ItemReceiptItemMapper itemReceiptItemMapper,
    AddressManager addressManager,
    IFormBuilderSettingsManager formBuilderSettingsManager,
    CustomFieldService customFieldService,
    CustomDictionaryService customDictionaryService,
    ViewParams viewParams) : BaseViewModelManager<ItemReceiptViewModel>
{
    /// <summary>
    /// Threshold for padding the grid with blank rows. FillEmptyItems keeps adding rows while the
    /// running index is at most this value, then adds one more.
    /// </summary>
    private const int EmptyItemsCount = 35;

    private readonly ItemReceiptService _itemReceiptService = itemReceiptService;
    private readonly WarehouseService _warehouseService = warehouseService;
    private readonly BrandService _brandService = brandService;
    private readonly CategoryService _categoryService = categoryService;
    private readonly CustomFieldService _customFieldService = customFieldService;
    private readonly CustomDictionaryService _customDictionaryService = customDictionaryService;
    private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager = formBuilderSettingsManager;
    private readonly ItemReceiptMapper _itemReceiptMapper = itemReceiptMapper;
    private readonly ItemReceiptItemMapper _itemReceiptItemMapper = itemReceiptItemMapper;
    private readonly AddressManager _addressManager = addressManager;

    private readonly ViewParams _viewParams = viewParams;
    /// <summary>
    /// Copied from company settings in Init before any branch runs, and read by InitItems when
    /// mapping rows. InitItems must therefore run only after Init has set it.
    /// </summary>
    private bool _autoFillReceiveQty;

    /// <summary>
    /// The label reports the receipt can print, by key; filled by InitAvailableReports.
    /// </summary>
    public IDictionary<string, ItemReceiptReportViewModel> AvailableReports { get; } = new Dictionary<string, ItemReceiptReportViewModel>();

    /// <summary>
    /// How many copies of each item label are printed; 0 prints one per received unit.
    /// </summary>
    public int PrintedLabelQty { get; set; }

    /// <summary>
    /// Makes the receipt's label reports available: the item barcode labels and the production
    /// (door sticker) labels.
    /// </summary>
    public Task InitAvailableReports()
    {
        // Resolved on each call rather than injected. The report keys come from this service, so
        // AvailableReports stays keyed the same way the print service names its reports.
        var printService = OMS.ViewModels.DependencyContainer.Resolve<OMS.Helpers.Report.ItemReceiptPrintService>();

        // Indexer assignment overwrites an existing entry, so calling this method again replaces
        // the two reports instead of adding duplicates.
        AvailableReports[printService.BarcodeLabels] = new ItemReceiptReportViewModel { Key = printService.BarcodeLabels, Name = "Item Barcode Labels" };
        AvailableReports[printService.ReceiveVendorPO] = new ItemReceiptReportViewModel { Key = printService.ReceiveVendorPO, Name = "Production Labels" };

        // The work is synchronous. The Task return only fits callers that await it.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns true only when every step completes. Any exception propagates to the caller, but the
    /// finally block still runs first.
    /// </summary>
    public async Task<bool> Init(ItemReceiptViewModel vm, long? id)
    {
        try
        {
            // suppress change flag for prevent OnChange event firing on initializing
            AddSuppressedViewModel(vm);

            // One settings snapshot drives the feature flags below. InitParams and InitItems fetch
            // settings again through the same provider.
            var companySettings = await _companySettingsProvider.Get();
            vm.AddressValidationSettingsRule = companySettings.ItemReceiptShipToSettings;
            vm.DoNotRecalculateQtyAfterUnitPerCaseUpdated = companySettings.ItemReceiptDoNotRecalculateQtyAfterUnitPerCaseUpdated;
            vm.LinkItemDescriptionToVendor = companySettings.LinkItemDescriptionToVendor;
            vm.AutomateLinkingItemDescriptionToVendor = companySettings.AutomateLinkingItemDescriptionToVendor;
            vm.UsePallets = companySettings.VendorUsePallets;
            vm.UseBrands = companySettings.VendorUseBrands;
            vm.UseCategories = companySettings.VendorUseCategories;
            vm.UseFreight = companySettings.EnableItemReceiptFreightPanel;
            vm.UseCases = companySettings.EnableCasesForItemReceipt;
            vm.UseCartons = companySettings.VendorUseCartons;
            vm.AutomaticallyRoundUpQty = companySettings.AutomaticallyRoundUpQty;
            // Stored on the manager rather than the view model because only InitItems uses it, to
            // decide how received quantities are filled when rows are mapped.
            _autoFillReceiveQty = companySettings.AutoFillItemReceiptQty;
            vm.UseConsignment = companySettings.VendorConsignment;
            vm.IsMarginFlow = companySettings.UseMarginForSellingPrice;
            vm.InsertHeaderLineOnItemReceipt = companySettings.InsertHeaderLineOnItemReceipt;

            // Items and its view are recreated before any branch adds rows. Rows added later by
            // InitItems and FillEmptyItems therefore pass through ItemsFilter.
            vm.Items = new ObservableRangeCollection<ItemReceiptItemViewModel>();
            // GetDefaultView returns the view WPF binds to for this collection, so the filter set
            // next applies to what the grid shows.
            vm.ItemsView = CollectionViewSource.GetDefaultView(vm.Items);
            vm.ItemsView.Filter = vm.ItemsFilter;

            vm.TransactionPanel = DependencyLocatorBase.DependencyContainer.Resolve<TransactionPanelViewModel>();
            vm.TransactionPanel.ParentViewModel = vm;
            vm.TransactionPanel.PageType = OMS.Domain.Enums.PageType.SuppliersTransaction;
            // Not awaited: the transaction panel loads in the background while Init continues.
            // InitSingleInternal later sets its vendor and parent ids and refreshes it.
            vm.TransactionPanel.Initialize().Forget();

            // The partial receive panel and delivery totals also initialize without being awaited,
            // so Init does not wait for them.
            vm.PartialReceivePanel.Initialize().Forget();

            vm.InitDeliveryTotals().Forget();

            // Branch order matters. An explicit id wins over any parameter model, then a DTO, then
            // a ready model, then non-empty parameters; only when none applies is a blank receipt
            // created. The id and DTO branches skip LoadCustomDataAsync, so their custom fields
            // and dictionaries are only those already on the model.
            if (id.HasValue)
            {
                await InitSingle(vm, id.Value);
            }
            else if (vm.ItemReceiptParamModel?.Dto is not null)
            {
                // The header and its items are mapped separately. The items are set after mapping,
                // so whatever the header mapping put there is replaced.
                vm.Model = _itemReceiptMapper.Map(vm.ItemReceiptParamModel.Dto);
                vm.Model.Items = vm.ItemReceiptParamModel.Dto.Items.Select(_itemReceiptItemMapper.Map).ToList();

                await InitParams(vm);
                await InitSingleInternal(vm);
            }
            else if (vm.ItemReceiptParamModel?.Model is not null)
            {
                // The supplied model is used as is, without a service call. It still goes through
                // the same InitParams and InitSingleInternal steps as a loaded receipt.
                vm.Model = vm.ItemReceiptParamModel.Model;

                await InitParams(vm);
                await InitSingleInternal(vm);
                await LoadCustomDataAsync(vm);
            }
            else if (vm.ItemReceiptParamModel is not null && !vm.ItemReceiptParamModel.IsEmpty)
            {
                // Parameters that are present but not IsEmpty are sent to the service, which
                // builds the new receipt model.
                await InitNewByParam(vm);
                await LoadCustomDataAsync(vm);
            }
            else
            {
                await InitNew(vm);
                await LoadCustomDataAsync(vm);
            }

            // A receipt with a number shows it as the title; a blank or whitespace number falls
            // back to the business object type's name.
            var businessObjectTypeName = string.IsNullOrWhiteSpace(vm.Number) ? BusinessObjectType.ItemReceipt.GetEnumName() : vm.Number;
            vm.ChangeTitle(businessObjectTypeName);

            // The form builder setting decides which column custom item fields are placed after.
            // When it is null or empty, the area dictionary column is used.
            var customViewOptionPutAfterColumnName = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemReceipt as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();

            if (string.IsNullOrEmpty(customViewOptionPutAfterColumnName))
            {
                customViewOptionPutAfterColumnName = vm.AreaDictionaryName;
            }

            // Called after the branch so vm.Items already holds the rows built by InitItems when a
            // model was loaded.
            CustomOrderDataManager.MapCustomOrderDataToViewModel(vm, vm.Items, customViewOptionPutAfterColumnName);

            // Create collection of custom dictionaries for displaying
            var customDictionaries = new List<CustomDictionaryOrderSelectorViewModelViewModel>();
            // Runs after LoadCustomDataAsync in the branches that call it, so the selectors built
            // here also cover merged templates. For the parameter branch, these selectors replace
            // the ones InitNewByParam built earlier.
            vm.Model.CustomDictionaries ??= [];

            foreach (var expenseCategory in vm.Model.CustomDictionaries)
            {
                var customDictionaryVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();

                customDictionaryVm.Model = expenseCategory;
                customDictionaryVm.ParentViewModel = vm;
                // Each selector gets its model and parent before it starts initializing in the
                // background.
                customDictionaryVm.Initialize().Forget();

                customDictionaries.Add(customDictionaryVm);
            }

            vm.CustomDictionaries = new(customDictionaries);

            var customFields = new List<CustomFieldOrderSelectorViewModelViewModel>();
            vm.Model.CustomFields ??= [];

            foreach (var customField in vm.Model.CustomFields)
            {
                var customFieldVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();

                customFieldVm.Model = customField;
                customFieldVm.ParentViewModel = vm;
                customFieldVm.Initialize().Forget();

                customFields.Add(customFieldVm);
            }

            vm.CustomFields = new(customFields);

            // Related ship orders are looked up only when the company setting asks for them, and
            // without blocking Init.
            if (companySettings.ItemReceiptOpenShippingScheduledAfterReceiving)
            {
                LoadRelatedShipOrders(vm).Forget();
            }

            vm.InitLocationTags().Forget();

            if (vm.IsReceive)
            {
                // The received total is shown on receive receipts only when at least one row has a
                // positive PO received quantity, for example 3 of 10 already received.
                vm.ShowTotalReceived = vm.Items.Count(x => x.POReceivedQty.HasValue && x.POReceivedQty.Value > 0) > 0;
            }

            if (vm.Warehouse is null)
            {
                // Falls back to the user's default warehouse only when no branch set one, so a
                // loaded receipt keeps its own warehouse.
                vm.Warehouse = await _warehouseService.GetDefaultByUser();
            }

            // The orders column appears as soon as any row is linked to a purchase order.
            vm.ShowOrdersColumn = vm.Items.Count(x => x.PurchaseOrderId.HasValue) > 0;

            vm.Notes = vm.Model.TryInitOrderNotes(BusinessObjectType.ItemReceipt, string.Empty);

            if (vm.UseBrands)
            {
                // Brands and categories are fetched only when their feature flags are on;
                // otherwise the lists are left untouched.
                var brands = await _brandService.GetAll();
                vm.Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (vm.UseCategories)
            {
                var categories = await _categoryService.GetAllShort();
                vm.Categories = new List<NameDescriptionDto>(categories);
            }

            // Serial numbers are enabled when either the all-items or the some-items setting is
            // on.
            vm.SerialNumberEnabled = companySettings.EnableSerializedNumberForAllInventoryItems
                || companySettings.EnableSerializedNumberForSomeInventoryItems;

            // Totals and validation run last, after every row and setting is in place, so they see
            // the final state.
            vm.UpdateTotal();

            vm.Validate();

            return true;
        }
        finally
        {
            // Clear suppress collection and raise change vm changed notification
            ReleaseSuppressedViewModels(vm);
            // After suppression is released, a single notification refreshes the bindings. This
            // runs even if initialization failed part way.
            vm.RaisePropertiesChanged();
        }
    }

    private async Task LoadRelatedShipOrders(ItemReceiptViewModel vm)
    {
        // Builds two id lists from the item rows: purchase order item ids for rows with a positive
        // received quantity, and transfer order item ids for rows linked to a purchase order. A
        // null view model or row list gives null lists.
        var poList = vm?.OrderItems?
            .Where(x => x.POReceivedQty.HasValue && x.POReceivedQty.Value > 0)
            .Select(x => x.Model.PurchaseOrderItemId.Value)
            .ToList();

        var toList = vm?.OrderItems?
            .Where(x => x.PurchaseOrderId.HasValue)
            .Select(x => x.Model.TransferOrderItemId.Value)
            .ToList();

        // The service is called unless both lists are null or empty. A receipt with only transfer
        // rows still triggers the lookup.
        if (poList is null || poList.Count == 0)
        {
            if (toList is null || toList.Count == 0)
            {
                return;
            }
        }

        vm.RelatedShipOrders = await _itemReceiptService.LoadRelatedShipOrders(poList, toList);
    }

    private async Task InitSingle(ItemReceiptViewModel vm, long id)
    {
        // The receipt is loaded from the service by id, then goes through the same two setup steps
        // as the DTO and model branches.
        var itemReceiptModel = await _itemReceiptService.Get(id);
        vm.Model = itemReceiptModel;

        await InitParams(vm);
        await InitSingleInternal(vm);
    }

    private async Task InitSingleInternal(ItemReceiptViewModel vm)
    {
        // Allocation display is enabled for every receipt built from a model, whether it was
        // loaded or created from parameters.
        vm.CanShowAllocation = true;

        // Initialize order items
        await InitItems(vm.Model.Items, false, vm);

        // A receipt counts as a work order when any item carries a production scheduling id; for
        // work orders the transaction panel hides vendor details.
        vm.IsWorkOrder = vm.Model.Items.Count(x => x.ProductionSchedulingId.HasValue) > 0;

        vm.TransactionPanel.VendorId = vm.Model.Vendor?.Id;
        vm.TransactionPanel.ParentId = vm.Model.Id;
        vm.TransactionPanel.HideVendorInfo = vm.IsWorkOrder;
        vm.TransactionPanel.RefreshData(true).Forget();

        // The attachment list is bound to this receipt's id and linked sources before loading in
        // the background. For an unsaved receipt the SourceId is whatever the model's Id holds.
        vm.AttachFilesList.StorageSourceType = Shared.Common.Enums.Storage.StorageSourceType.ItemReceipt;
        vm.AttachFilesList.SourceId = vm.Model.Id;
        vm.AttachFilesList.LinkedSources = AttachmentLinkedSourceHelper.ForItemReceipt(vm.Model);
        vm.AttachFilesList.Initialize().Forget();
    }

    private async Task InitNew(ItemReceiptViewModel vm)
    {
        // A blank receipt gets the next auto-number, status New and type Receive, with any partial
        // receive state cleared.
        var companySettings = await _companySettingsProvider.Get();
        var warehouse = await _warehouseService.GetDefaultByUser();

        vm.Number = AutoNumberStrategyLocator.For(BusinessObjectType.ItemReceipt).GetNumber();
        vm.Status = ItemReceiptStatus.New;
        vm.Type = ItemReceiptType.Receive;
        vm.ClearPartialReceive();

        var customViewOptionPutAfterColumnName = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemReceipt as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();

        if (string.IsNullOrEmpty(customViewOptionPutAfterColumnName))
        {
            customViewOptionPutAfterColumnName = vm.AreaDictionaryName;
        }

        CustomOrderDataManager.MapCustomOrderDataToViewModel(vm, vm.Items, customViewOptionPutAfterColumnName);

        // The date is preset only when the view was not opened with a nonzero Id and the company
        // setting asks for it.
        if ((_viewParams.Get<long?>("Id") is null || _viewParams.Get<long?>("Id") == 0) && companySettings.PresetDateOnItemReceipt)
        {
            vm.ReceiptReturnDate = DateTime.Now;
        }
    }

    private async Task InitNewByParam(ItemReceiptViewModel vm)
    {
        var inputData = vm.ItemReceiptParamModel;
        // The service builds the whole model from the input parameters. Partial receive state is
        // cleared after the shared setup has run.
        vm.Model = await _itemReceiptService.InitNew(inputData);

        await InitParams(vm);
        await InitSingleInternal(vm);
        vm.ClearPartialReceive();

        var customViewOptionPutAfterColumnName = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemReceipt as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();

        if (string.IsNullOrEmpty(customViewOptionPutAfterColumnName))
        {
            customViewOptionPutAfterColumnName = vm.AreaDictionaryName;
        }

        CustomOrderDataManager.MapCustomOrderDataToViewModel(vm, vm.Items, customViewOptionPutAfterColumnName);

        // Create collection of custom dictionaries for displaying
        var customDictionaries = new List<CustomDictionaryOrderSelectorViewModelViewModel>();
        vm.Model.CustomDictionaries ??= [];

        foreach (var expenseCategory in vm.Model.CustomDictionaries)
        {
            var customDictionaryVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();

            customDictionaryVm.Model = expenseCategory;
            customDictionaryVm.ParentViewModel = vm;
            customDictionaryVm.Initialize().Forget();

            customDictionaries.Add(customDictionaryVm);
        }

        vm.CustomDictionaries = new(customDictionaries);

        var customFields = new List<CustomFieldOrderSelectorViewModelViewModel>();
        vm.Model.CustomFields ??= [];

        foreach (var customField in vm.Model.CustomFields)
        {
            var customFieldVm = DependencyLocatorBase.DependencyContainer.Resolve<CustomFieldOrderSelectorViewModelViewModel>();

            customFieldVm.Model = customField;
            customFieldVm.ParentViewModel = vm;
            customFieldVm.Initialize().Forget();

            customFields.Add(customFieldVm);
        }

        vm.CustomFields = new(customFields);
    }

    private async Task InitParams(ItemReceiptViewModel vm)
    {
        var companySettings = await _companySettingsProvider.Get();

        // IsView and IsEdit are always opposites. A new receipt or one in New or Completed status
        // is editable; a saved receipt in any other status is view only. For example, a saved
        // receipt in Completed status gives IsEdit true.
        vm.IsView = vm.Model.Id.HasValue && vm.Status != ItemReceiptStatus.New && vm.Status != ItemReceiptStatus.Completed;
        vm.IsEdit = !vm.Model.Id.HasValue || vm.Status == ItemReceiptStatus.New || vm.Status == ItemReceiptStatus.Completed;
        // Items can be swapped only before the receipt has been saved, which happens when the
        // model has no Id.
        vm.CanChangeItem = !vm.Model.Id.HasValue;
        vm.СanDeleteItems = vm.IsEdit;

        // A null item list is replaced with an empty one, so the All and Count calls below and
        // InitItems can enumerate it.
        if (vm.Model.Items == null)
        {
            vm.Model.Items = new List<ItemReceiptItemModel>();
        }

        // The vendor is locked once the receipt is view only, comes from production, or has any
        // item tied to a purchase order or transfer order item.
        vm.СanChangeVendor = vm.IsEdit && !vm.Model.FromProduction && vm.Model.Items.All(x => !x.PurchaseOrderId.HasValue && !x.TransferOrderItemId.HasValue);

        if (vm.Model.Id.HasValue)
        {
            vm.IsWorkOrder = vm.Model.Items.Count(x => x.ProductionSchedulingId.HasValue) > 0;
        }

        // Vendor validation is skipped for production receipts and work orders, where a vendor is
        // not required.
        vm.DisableVendorValidation = vm.Model.FromProduction || vm.IsWorkOrder;
        vm.IsReceive = vm.Model.Type == ItemReceiptType.Receive;

        if (!vm.Model.Id.HasValue && companySettings.PresetDateOnItemReceipt)
        {
            vm.ReceiptReturnDate = DateTime.Now;
        }
    }

    private async Task InitItems(IList<ItemReceiptItemModel> receiveItems, bool isNew, ItemReceiptViewModel viewModel)
    {
        // Group rows expand into a header, its child rows and a footer, and the footer must sit
        // after the last child. Other items become one row each.
        var settings = await _companySettingsProvider.Get();

        viewModel.PackingItems ??= [];
        var orderItems = new List<ItemReceiptItemViewModel>(receiveItems.Count);

        foreach (var receiveItem in receiveItems)
        {
            var sellingItem = receiveItem.Item;

            if (sellingItem.Type == ItemType.Group)
            {
                var groupHeaderViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupItemViewModel>();

                // Each created row is registered for suppression so that mapping values into it
                // does not raise change events during Init.
                AddSuppressedViewModel(groupHeaderViewModel);

                groupHeaderViewModel.ParentViewModel = viewModel;
                groupHeaderViewModel.CompanySettings = settings;
                groupHeaderViewModel.Map(receiveItem, sellingItem);

                orderItems.Add(groupHeaderViewModel);

                var groupFooterVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupFooterItemViewModel>();

                groupFooterVm.ParentViewModel = viewModel;
                // The footer is initialized before the children are inserted, so
                // UpdateFooterAmount below has an initialized footer to write to.
                await groupFooterVm.Initialize();

                groupFooterVm.CompanySettings = settings;
                groupFooterVm.GroupId = groupHeaderViewModel.Id;

                orderItems.Add(groupFooterVm);

                groupHeaderViewModel.FooterItem = groupFooterVm;
                groupFooterVm.HeaderItem = groupHeaderViewModel;

                foreach (var childItemModel in receiveItem.ChildItems)
                {
                    var subItem = childItemModel.Item;

                    var subItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupSubItemViewModel>();
                    AddSuppressedViewModel(subItemViewModel);

                    subItemViewModel.ParentViewModel = viewModel;
                    subItemViewModel.CompanySettings = settings;
                    subItemViewModel.HeaderItem = groupHeaderViewModel;
                    subItemViewModel.GroupId = groupHeaderViewModel.Id;
                    subItemViewModel.Map(childItemModel, subItem, _autoFillReceiveQty);

                    await subItemViewModel.Initialize();

                    // invalidate all received qty fields for 'Completed' receive items
                    subItemViewModel.IsAttention = !(receiveItem.Qty == receiveItem.PurchaseOrderItemQty)
                        && viewModel.Status == ItemReceiptStatus.Completed;

                    // Children are inserted after the last child already added, or after the
                    // header for the first one. Trace: [header, footer] becomes [header, child1,
                    // footer], then [header, child1, child2, footer]; the footer stays last.
                    var footerNextIndex = groupHeaderViewModel.GroupItems.LastOrDefault<ItemReceiptItemViewModel>() ?? groupHeaderViewModel;

                    var index = orderItems.IndexOf(footerNextIndex);
                    orderItems.Insert(index += 1, subItemViewModel);

                    groupHeaderViewModel.GroupItems.Add(subItemViewModel);

                    // The footer amount is recalculated after each child is added, so it reflects
                    // all children once the loop ends.
                    groupHeaderViewModel.UpdateFooterAmount(viewModel.IsReceive);
                }
            }
            else
            {
                var orderItem = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptItemViewModel>();
                AddSuppressedViewModel(orderItem);

                orderItem.ParentViewModel = viewModel;
                orderItem.CompanySettings = settings;
                orderItem.Map(receiveItem, sellingItem, _autoFillReceiveQty);
                // Plain rows initialize without being awaited, unlike group footers and child
                // rows, which are awaited.
                orderItem.Initialize().Forget();
                orderItem.IsEdit = viewModel.IsEdit;

                // invalidate all received qty fields for 'Completed' receive items
                orderItem.IsAttention = !(receiveItem.Qty == receiveItem.PurchaseOrderItemQty)
                    && viewModel.Status == ItemReceiptStatus.Completed;
                orderItems.Add(orderItem);
            }

            // migrate Packaging to new Packing Module
            foreach (var packingItem in viewModel.PackingItems.Where(x => x.OrderItemId.HasValue && x.OrderItemId == receiveItem.Id))
            {
                packingItem.OrderItemUniqueIdentifier = receiveItem.UniqueIdentifier;
            }
        }

        // The row list is replaced as a whole, so calling InitItems again does not duplicate rows.
        // Row numbers are set after all rows are in place.
        viewModel.OrderItems.Clear();
        viewModel.OrderItems.AddRange(orderItems);
        viewModel.IsWorkOrder = receiveItems.Count(x => x.ProductionSchedulingId.HasValue) > 0;
        viewModel.UpdateRowNumbers();

        FillEmptyItems(viewModel);
    }

    private void FillEmptyItems(ItemReceiptViewModel vm)
    {
        var items = new List<ItemReceiptItemViewModel>();

        // The loop runs from the current count up to EmptyItemsCount inclusive, then one more row
        // is always added. With 10 rows, indexes 10 through 35 add 26 rows, plus 1 makes 27; with
        // 40 rows, only the final one is added.
        for (var i = vm.Items.Count; i <= EmptyItemsCount; i++)
        {
            items.Add(vm.AddNewEmptyItem());
        }
        items.Add(vm.AddNewEmptyItem());

        // The blank rows are added in one AddRange call after being collected.
        vm.Items.AddRange(items);
    }

    /// <summary>
    /// Loads and updates custom data for Item receipt and its items.
    /// </summary>
    /// <param name="viewModel">Item receipt view model.</param>
    protected async Task LoadCustomDataAsync(ItemReceiptViewModel viewModel)
    {
        // All three loads are started before any await, so they can run concurrently; each result
        // is awaited only where it is needed.
        var allCustomFields = _customFieldService.LoadOrderCustomFields(null, BusinessObjectType.ItemReceipt);
        var customDictionaryTask = _customDictionaryService.LoadOrderCustomDictionaries(null, BusinessObjectType.ItemReceipt);
        var customDataTask = _customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.ItemReceiptItem);

        var customFields = await allCustomFields;

        // Bind existing Custom Fields
        if (viewModel?.Model?.CustomFields?.Count > 0)
        {
            // Templates whose Id already exists on the model are dropped, and the model's own
            // fields are appended, so saved values win. Templates 1, 2, 3 with field 2 saved give
            // 1, 3, then the saved 2.
            customFields = customFields
                .WhereNotInBy(viewModel.Model.CustomFields, (template, existing) => template.Id == existing.Id)
                .Concat(viewModel.Model.CustomFields)
                .ToList();
        }

        var customDictionaries = await customDictionaryTask;

        if (viewModel?.Model?.CustomDictionaries?.Count > 0)
        {
            // Dictionaries are merged the same way but matched by the inner Dictionary Id rather
            // than the entry's own Id.
            customDictionaries = customDictionaries
                .WhereNotInBy(viewModel.Model.CustomDictionaries, (template, existing) => template.Dictionary.Id == existing.Dictionary.Id)
                .Concat(viewModel.Model.CustomDictionaries)
                .ToList();
        }

        // The merged lists replace the model's lists. Init builds its selector view models from
        // them afterwards.
        viewModel.Model.CustomFields = customFields;
        viewModel.Model.CustomDictionaries = customDictionaries;

        // Load custom data for item receipt items
        viewModel.Model.CustomDataInfoModel = await customDataTask;
    }
}

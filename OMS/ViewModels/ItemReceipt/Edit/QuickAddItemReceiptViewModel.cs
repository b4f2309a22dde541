/*
 * Backs a quick-add dialog that builds one item receipt, either from a picked purchase order or
 * from receipts the server creates for an assembly order. Initialization reads company settings,
 * asks the service for a new model, optionally loads brands and defaults the receive date. The
 * lookup searches for warehouses, vendors, PO numbers and assembly orders are paged: a request
 * with Skip 0 replaces the bound list, and a later page appends to it. Picking a PO rebuilds Model
 * from that order and then regenerates its number. The assembly-order path confirms a production
 * start, has the server prepare receipts, lets the user pick one, loads it into Model and closes
 * the window.
 */
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared;
using OMS.Models.Shared.AssemblyOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Warehouse;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Server.ApiResponse.Shared.Models.ItemReceipt;
using OMS.Models.Shared.Vendor;
using OMS.ViewModels.Core.Attributes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Core.Providers;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.UserControls.ItemReceipt.Dialogs;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.ViewModels.ItemReceipt.Edit.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.ItemReceipt.Edit;

/// <summary>
/// Vendor, Warehouse and ReceiveDate read and write straight through Model, so each time Model is
/// replaced those properties return the new model's values.
/// </summary>
public class QuickAddItemReceiptViewModel : EditViewModel<ItemReceiptModel>
{
    private readonly ItemReceiptService _itemReceiptService;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly BrandService _brandService;
    private readonly AssemblyOrderService _assemblyOrderService;
    private readonly MessageDialog _messageDialog;
    private readonly CommandExecutionManager _commandExecutionManager;
    private OMS.Utils.ObservableRangeCollection<WarehouseDto> _warehouses;
    private OMS.Utils.ObservableRangeCollection<VendorListDto> _vendors;
    /// <summary>
    /// Backing field for SelectedPoNumber. The property setter triggers a model rebuild, so code
    /// that only needs to test the current PO reads this field.
    /// </summary>
    private NameDto _selectedPoNumber;

    private OMS.Utils.ObservableRangeCollection<NameDto> _poNumbers;
    /// <summary>
    /// Copied from the company settings during initialization.
    /// </summary>
    private bool _autoFillItemReceiptQty;
    private bool _useBrands;
    private System.Collections.ObjectModel.ObservableCollection<BrandDto> _brands;
    /// <summary>
    /// Backs SelectedBrands, which becomes the BrandIds of the PO search. A null list sends no
    /// brand filter, because the ?. chain yields null.
    /// </summary>
    private List<BrandDto> _selectedBrands;
    /// <summary>
    /// Decides which receipt source is active, read through IsAssemblyOrderSource.
    /// </summary>
    private QuickAddItemReceiptSource _itemReceiptSource;
    private OMS.Utils.ObservableRangeCollection<AssemblyOrderListItemDto> _assemblyOrders;
    private AssemblyOrderListItemDto _selectedAssemblyOrder;
    /// <summary>
    /// Ids of the receipts the server created for the chosen assembly order. The list is readonly,
    /// so it is cleared and refilled on each prepare rather than replaced, and
    /// LoadPreparedItemReceipts reads it afterwards.
    /// </summary>
    private readonly List<long> _preparedItemReceiptIds = new();

    public QuickAddItemReceiptViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemReceiptService itemReceiptService,
        VendorService vendorService,
        WarehouseService warehouseService,
        PurchaseOrderService purchaseOrderService,
        CompanySettingsProvider companySettingsProvider,
        BrandService brandService,
        AssemblyOrderService assemblyOrderService,
        MessageDialog messageDialog,
        CommandExecutionManager commandExecutionManager) : base(
        validationManager,
        viewParams,
        navigationManager,
        messenger)
    {
        _itemReceiptService = itemReceiptService;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _purchaseOrderService = purchaseOrderService;
        _companySettingsProvider = companySettingsProvider;
        _brandService = brandService;
        _assemblyOrderService = assemblyOrderService;
        _messageDialog = messageDialog;
        _commandExecutionManager = commandExecutionManager;
    }
    /// <summary>
    /// Lookup commands for the search controls. Each handler receives the typed text and the
    /// Skip/Take paging and returns true when the page held any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchPONumberByNameCommand =>
        GetAsyncCommand(() => SearchPONumberByNameCommand, SearchPONumberByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchAssemblyOrdersByNameCommand =>
        GetAsyncCommand(() => SearchAssemblyOrdersByNameCommand, SearchAssemblyOrdersByName);
    /// <summary>
    /// Enabled only while CanCreateItemReceiptFromAssemblyOrder holds for the current selection.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> CreateItemReceiptFromAssemblyOrderCommand =>
        GetAsyncCommand(() => CreateItemReceiptFromAssemblyOrderCommand, CreateItemReceiptFromAssemblyOrderAsync, CanCreateItemReceiptFromAssemblyOrder);

    public QuickAddItemReceiptSource ItemReceiptSource => _itemReceiptSource;
    public bool IsAssemblyOrderSource => ItemReceiptSource == QuickAddItemReceiptSource.AssemblyOrder;

    /// <summary>
    /// Set from the CustomerUseBrands company setting. Brands are fetched only when this is true.
    /// </summary>
    public bool UseBrands
    {
        get => _useBrands;
        set => _useBrands = value;
    }

    public ObservableRangeCollection<NameDto> PoNumbers
    {
        get => _poNumbers;
        set => _poNumbers = value;
    }

    public NameDto SelectedPoNumber
    {
        get => _selectedPoNumber;
        // Picking a PO rebuilds the receipt from it.
        set
        {
            _selectedPoNumber = value;
            RaisePropertyChanged(() => SelectedPoNumber);
            // The discard starts the rebuild without awaiting it, so the setter returns before
            // Model is replaced. Setting null also rebuilds, with no PO ids.
            _ = InitReceiptByPoAsync();
        }
    }

    public ObservableRangeCollection<AssemblyOrderListItemDto> AssemblyOrders
    {
        get => _assemblyOrders;
        set => _assemblyOrders = value;
    }

    public AssemblyOrderListItemDto SelectedAssemblyOrder
    {
        get => _selectedAssemblyOrder;
        set
        {
            // Raising the change matters because the create command's enabled state depends on
            // this selection.
            _selectedAssemblyOrder = value;
            RaisePropertyChanged(() => SelectedAssemblyOrder);
        }
    }

    public System.Collections.ObjectModel.ObservableCollection<BrandDto> Brands
    {
        get => _brands;
        set => _brands = value;
    }

    /// <summary>
    /// Read by SearchPONumberByName to limit POs to these brands.
    /// </summary>
    public List<BrandDto> SelectedBrands => _selectedBrands;

    [RequiredRule(Order = 0)]
    public VendorListDto Vendor
    {
        get => Model.Vendor;
        // Validation requires a vendor. The value is stored on Model.Vendor, not in a field here.
        set => SetProperty(() => Vendor, () => Model.Vendor, Model, value);
    }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set => _vendors = value;
    }

    [RequiredRule(Order = 0)]
    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => _warehouses = value;
    }

    [RequiredRule(Order = 0)]
    public DateTime? ReceiveDate
    {
        // Maps onto the model's ReceiptReturnDate.
        get => Model.ReceiptReturnDate;
        set => SetProperty(() => ReceiveDate, () => Model.ReceiptReturnDate, Model, value);
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Settings are read before the model is created so that UseBrands is known when the brand
        // step runs.
        var companySettings = await _companySettingsProvider.Get();
        _autoFillItemReceiptQty = companySettings.AutoFillItemReceiptQty;
        UseBrands = companySettings.CustomerUseBrands;

        // The initial model is requested with type Return and no purchase order ids.
        var model = await _itemReceiptService.InitNew(new ItemReceiptParamModel
        {
            ItemReceiptType = ItemReceiptType.Return
        });

        // Model is assigned before the date default so that the ReceiveDate setter writes into
        // this new model.
        Model = model;

        if (UseBrands)
        {
            var brands = await _brandService.GetAll();
            Brands = new System.Collections.ObjectModel.ObservableCollection<BrandDto>(brands);
        }

        // The date defaults to now only when the server left it empty.
        if (!Model.ReceiptReturnDate.HasValue)
        {
            ReceiveDate = DateTime.Now;
        }

        // Returns true even when settings or brands changed nothing.
        return true;
    }

    /// <summary>
    /// Save stores the receipt as a draft and closes the dialog with it (SaveDraftAsync).
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window) => SaveDraftAsync(window);

    private async Task<bool> SaveDraftAsync(BaseChildControl window)
    {
        var response = await _itemReceiptService.Save(Model);

        // Only the Success state closes the dialog; any other state returns false and keeps it
        // open. If the response carries no model, the current Id is kept.
        if (response.Response.State == SaveItemReceiptResponseModel.SaveItemReceiptResponseState.Success)
        {
            // The stored receipt's id goes onto the model, and the dialog closes with the model as
            // its result, which the opener looks up by number.
            Model.Id = response.Model?.Id ?? Model.Id;
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = Model });

            return true;
        }

        return false;
    }

    /// <summary>
    /// All three must hold: the source is assembly order, an order with an Id is selected, and the
    /// helper accepts its status. For example, a selected order without an Id disables the command.
    /// </summary>
    private bool CanCreateItemReceiptFromAssemblyOrder(BaseChildControl window)
    {
        return IsAssemblyOrderSource
            && SelectedAssemblyOrder?.Id != null
            && AssemblyOrderReceiveHelper.IsReceivable(SelectedAssemblyOrder.Status);
    }

    private async Task<bool> CreateItemReceiptFromAssemblyOrderAsync(BaseChildControl window)
    {
        // The pattern both checks for a null selection or Id and captures the value.
        if (SelectedAssemblyOrder?.Id is not long assemblyOrderId)
        {
            return false;
        }

        // The confirmation runs before anything is created on the server, so answering No leaves
        // no prepared receipts.
        if (!await ConfirmProductionStartIfNeeded(assemblyOrderId))
        {
            return false;
        }

        if (!await PrepareAssemblyOrderItemReceipts(assemblyOrderId))
        {
            return false;
        }

        var preparedItemReceipts = await LoadPreparedItemReceipts();

        ShortItemReceiptInfoDto itemReceipt;

        // A single prepared receipt is used without asking. Any other count opens the selection
        // dialog, and a null choice shows a warning and stops.
        if (preparedItemReceipts.Count == 1)
        {
            itemReceipt = preparedItemReceipts[0];
        }
        else
        {
            itemReceipt = await SelectPreparedItemReceipt(preparedItemReceipts);

            if (itemReceipt == null)
            {
                await _messageDialog.ShowWarningAsync(Languages.BackOffice.Global.NoItemReceiptCreatedMessage);
                return false;
            }
        }

        // The full model is fetched by id, and GetValueOrDefault sends 0 when the short info has
        // no Id. The window is closed through its DialogResult instead of
        // NavigationManager.CloseWindow, so no CloseParameter result is passed.
        Model = await _itemReceiptService.Get(itemReceipt.Id.GetValueOrDefault());
        window.Window.DialogResult = true;
        window.Window.Close();

        return true;
    }

    /// <summary>
    /// Returns false when the server created no receipt with an id or when the call throws. A
    /// failure shows an error that adds the exception message after a blank line.
    /// </summary>
    private async Task<bool> PrepareAssemblyOrderItemReceipts(long assemblyOrderId)
    {
        try
        {
            var itemReceiptModels = await _itemReceiptService.CreateFromAssemblyOrder(
                new ItemReceiptCreateFromAssemblyOrderRequestModel
                {
                    AssemblyOrderId = assemblyOrderId
                });

            // Cleared first so that ids from an earlier attempt never mix with this order's
            // receipts. Models without an Id are dropped.
            _preparedItemReceiptIds.Clear();
            _preparedItemReceiptIds.AddRange(
                itemReceiptModels
                    .Where(model => model.Id.HasValue)
                    .Select(model => model.Id!.Value));

            return _preparedItemReceiptIds.Any();
        }
        catch (Exception ex)
        {
            await _messageDialog.ShowErrorAsync(
                $"{Languages.BackOffice.Global.NoItemReceiptCreatedMessage}{Environment.NewLine}{Environment.NewLine}{ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Returns true without asking when the helper says the order's status and bucket status need
    /// no production start. Otherwise it returns the user's Yes or No.
    /// </summary>
    private async Task<bool> ConfirmProductionStartIfNeeded(long assemblyOrderId)
    {
        var detail = await _assemblyOrderService.GetById(assemblyOrderId);

        if (!AssemblyOrderReceiveHelper.RequiresProductionStart(detail.Status, detail.BucketStatus))
        {
            return true;
        }

        return await _messageDialog.ShowYesNoQuestionAsync(
            "This assembly order will be set to \"Production Started\" when you receive goods. Do you want to proceed?");
    }

    /// <summary>
    /// Fetches one short record per prepared id, in list order. Results whose Val is null are
    /// skipped, so the returned list can be shorter than the id list.
    /// </summary>
    private async Task<IList<ShortItemReceiptInfoDto>> LoadPreparedItemReceipts()
    {
        var itemReceipts = new List<ShortItemReceiptInfoDto>();

        foreach (var itemReceiptId in _preparedItemReceiptIds)
        {
            var result = await _itemReceiptService.GetShortItemReceiptById(itemReceiptId);

            if (result.Val != null)
            {
                itemReceipts.Add(result.Val);
            }
        }

        return itemReceipts;
    }

    /// <summary>
    /// Shows SelectItemReceiptDialog with the given receipts under the title "Item Receipt". The
    /// caller treats a null result as no choice.
    /// </summary>
    private async Task<ShortItemReceiptInfoDto> SelectPreparedItemReceipt(IList<ShortItemReceiptInfoDto> itemReceipts)
    {
        var dialogControl = new DialogControl<ShortItemReceiptInfoDto>(typeof(SelectItemReceiptDialog));
        return await dialogControl.ShowDialog<OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models.SelectItemReceiptInputParam>(
            new OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models.SelectItemReceiptInputParam { ItemReceipts = itemReceipts },
            "Item Receipt");
    }

    /// <summary>
    /// Clears the state of whichever source is not in use. On the assembly-order side it clears the
    /// PO only if one is set, because assigning SelectedPoNumber always triggers a model rebuild.
    /// On the PO side it drops the assembly order selection and its list.
    /// </summary>
    private void ResetInactiveSourceState()
    {
        _preparedItemReceiptIds.Clear();

        if (IsAssemblyOrderSource)
        {
            if (_selectedPoNumber != null)
            {
                SelectedPoNumber = null;
            }
        }
        else
        {
            SelectedAssemblyOrder = null;
            AssemblyOrders = null;
        }
    }

    private async Task UpdateVendorInfoAsync()
    {
        // The number is regenerated for a new item receipt from the current vendor id, and the
        // model's existing number is passed along with it.
        Model.Number = await _vendorService.GenerateNumber(
            BusinessObjectType.ItemReceipt,
            BusinessObjectState.New,
            Vendor?.Id,
            Model.Number);
    }

    private async Task InitReceiptByPoAsync()
    {
        // The whole Model is rebuilt from the selected PO, handed as the purchase order list hands it (its ids, which
        // the mapper sends). A null SelectedPoNumber hands no ids.
        Model = await _itemReceiptService.InitNew(new ItemReceiptParamModel
        {
            ItemReceiptType = ItemReceiptType.Receive,
            PurchaseOrderIds = SelectedPoNumber?.Id is { } poId ? new List<long> { poId } : null
        });

        // Runs after the rebuild because InitNew returns a fresh model whose number must be
        // generated against the vendor now on Model.
        await UpdateVendorInfoAsync();
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // Materialized once so that the same rows feed both the collection and the Any check.
        var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

        // The property setter raises no change, so a replaced list is announced explicitly. Later
        // pages append to the list from the first page.
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(
            VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

        // Same paging rule as the warehouse search: Skip 0 replaces and announces the list, and
        // later pages append.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private async Task<bool> SearchPONumberByName(SearchFilterModel filter)
    {
        // The PO search is narrowed by the vendor, warehouse and brands chosen so far. Unset
        // values go as null, and brands whose Id is null are left out. Only open orders are
        // requested.
        var purchaseFilter = new ShortPurchaseOrdersFilter
        {
            Name = filter.Search,
            VendorId = Vendor?.Id,
            WarehouseId = Warehouse?.Id,
            BrandIds = SelectedBrands
                ?.Where(x => x.Id != null)
                .Select(x => x.Id.Value)
                .ToList(),
            OnlyOpen = true,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var poNumbers = await _purchaseOrderService.SearchPurchaseOrdersByName(purchaseFilter);

        // Same paging rule: the first page replaces and announces the list, and later pages
        // append.
        if (filter.Skip == 0)
        {
            PoNumbers = new ObservableRangeCollection<NameDto>(poNumbers);
            RaisePropertyChanged(() => PoNumbers);
        }
        else
        {
            PoNumbers.AddRange(poNumbers);
        }

        return poNumbers.Any();
    }

    private async Task<bool> SearchAssemblyOrdersByName(SearchFilterModel filter)
    {
        // Only assembly orders in the buckets the helper treats as receivable are searched, with
        // ViewAll set.
        var assemblyOrders = await _assemblyOrderService.Search(new AssemblyOrderFilter
        {
            AssemblyOrderNumber = filter.Search,
            Buckets = AssemblyOrderReceiveHelper.ReceivableBuckets.ToList(),
            ViewAll = true,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // A null list is also replaced, for example after ResetInactiveSourceState clears it, so
        // that a later page never calls AddRange on null.
        if (filter.Skip == 0 || AssemblyOrders == null)
        {
            AssemblyOrders = new ObservableRangeCollection<AssemblyOrderListItemDto>(assemblyOrders);
            RaisePropertyChanged(() => AssemblyOrders);
        }
        else
        {
            AssemblyOrders.AddRange(assemblyOrders);
        }

        return assemblyOrders.Any();
    }
}

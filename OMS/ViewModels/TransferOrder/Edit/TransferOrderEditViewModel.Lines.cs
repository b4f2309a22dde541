using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// The result of saving a transfer order.
/// </summary>
public class TransferOrderSaveResult
{
}

/// <summary>
/// Finds the items a transfer order takes: by their barcodes (EAN), and again with the stock and
/// units of the order's warehouse.
/// </summary>
public class TransferOrderSellingItemService
{
    private readonly ItemService _itemService;
    private readonly long? _warehouseId;

    public TransferOrderSellingItemService(ItemService itemService, long? warehouseId)
    {
        _itemService = itemService;
        _warehouseId = warehouseId;
    }

    /// <summary>
    /// The items whose barcode or code is one of the codes.
    /// </summary>
    public async Task<IList<SellingItemModel>> ListByEanCodesAsync(IList<string> codes)
    {
        var items = new List<SellingItemModel>();

        foreach (var code in codes.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct())
        {
            var found = await _itemService.Search(new SellingItemFilter { Name = code, WarehouseId = _warehouseId, Skip = 0, Take = 10 });
            items.AddRange(found.Where(x => x.Barcode == code || x.Code == code || x.SKUNumber == code));
        }

        return items;
    }

    /// <summary>
    /// The item again, with the units of transfer order lines and the stock of the warehouse.
    /// </summary>
    public async Task<SellingItemModel> ReloadForTransferOrderAsync(SellingItemModel item)
    {
        if (item?.Id == null)
        {
            return item;
        }

        var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = new List<long> { item.Id.Value },
            UomType = UnitOfMeasureBusinessObjectType.TransferOrder,
            WarehouseId = _warehouseId
        });

        return items.FirstOrDefault() ?? item;
    }
}

/// <summary>
/// The suppliers of items: the vendors linked to them.
/// </summary>
public class TransferOrderSupplierService
{
    private readonly ItemService _itemService;

    public TransferOrderSupplierService(ItemService itemService)
    {
        _itemService = itemService;
    }

    public async Task<IList<SupplierDto>> FindSuppliersForItemId(long? itemId)
    {
        if (itemId == null)
        {
            return new List<SupplierDto>();
        }

        var vendorIds = await _itemService.GetVendorIds(itemId.Value);
        return vendorIds.Select(x => new SupplierDto { Id = x }).ToList();
    }
}

/// <summary>
/// Prints the items of a transfer order: the order's report.
/// </summary>
public class TransferOrderItemsPrintService
{
    public void Print(string number, long orderId, IList<TransferOrderItemModel> items)
    {
        DependencyLocatorBase.Resolve<OMS.Helpers.Report.TransferOrderPrintService>()
            .PrintReportByIds(null, new List<long> { orderId })
            .ContinueWith(_ => { }, TaskScheduler.Default);
    }
}

/// <summary>
/// Makes the line view models of a transfer order editor.
/// </summary>
public class TransferOrderItemViewModelFactory
{
    private readonly TransferOrderEditViewModel _owner;

    public TransferOrderItemViewModelFactory(TransferOrderEditViewModel owner)
    {
        _owner = owner;
    }

    public TransferOrderItemViewModel Create(TransferOrderModel order)
    {
        var item = DependencyLocatorBase.Resolve<TransferOrderItemViewModel>();
        item.ParentViewModel = _owner;
        item.Model = new TransferOrderItemModel { TransferOrderId = order?.Id ?? 0 };
        item.IsEmptyItem = false;

        return item;
    }
}

public partial class TransferOrderEditViewModel
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private TransferOrderSellingItemService _sellingItemService => new(_itemService, WarehouseFrom?.Id);

    private TransferOrderSupplierService _supplierService => new(_itemService);

    private TransferOrderItemsPrintService _sellingItemHistoryService => new();

    private TransferOrderItemViewModelFactory _transferOrderItemViewModelFactory => new(this);

    /// <summary>
    /// The company settings as cached; the defaults until they are loaded.
    /// </summary>
    private CompanySettingsDto _settings => _companySettingsProvider.GetCached() ?? new CompanySettingsDto();

    /// <summary>
    /// The editing session of this editor; lines added here carry it.
    /// </summary>
    public Guid? OrderInstanceId { get; } = Guid.NewGuid();

    /// <summary>
    /// True when the selected line came from the marker wizard, whose results then apply to that line
    /// alone.
    /// </summary>
    public bool IsDetailItemFromMarker { get; set; }

    public bool IsDetailItemFromItemMarker => IsDetailItemFromMarker;

    /// <summary>
    /// Whether the field for the difference entered on a barcode print or ticket is shown.
    /// </summary>
    public bool IsEnterDifferenceVisible { get; set; }

    /// <summary>
    /// The marker the wizard created goes on the first line it edited.
    /// </summary>
    private void MarkedItemCreatedHandler(NameDto marker, TransferOrderItemViewModel line)
    {
        if (line != null)
        {
            line.Model.Marker = marker;
        }
    }

    /// <summary>
    /// Shows the editor of the order whose id is in the view parameters.
    /// </summary>
    private Task TryShowDialogAsync()
    {
        _navigationExplorer.ShowTransferOrderEdit();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Adds the item scanned by its barcode (EAN); true when a line holds it.
    /// </summary>
    private async Task<bool> ScanFoundEanHandler(string code, bool fromMarker)
    {
        var item = (await _sellingItemService.ListByEanCodesAsync(new List<string> { code })).FirstOrDefault();

        if (item == null)
        {
            _messageDialog.Show($"No item has the barcode {code}.", MessageType.Warning);
            return false;
        }

        IsDetailItemFromMarker = fromMarker;
        return await EnsureItemAddedToTransferOrder(item) != null;
    }

    /// <summary>
    /// The order can be acted on: it passes the checks of a save.
    /// </summary>
    private bool ValidateOrder(bool showErrors = false) => ValidateCanSave();

    /// <summary>
    /// True when other users have the order open, whose changes the action would cut across.
    /// </summary>
    private bool ChangedHasAnyUser(OrderInstanceChangeType changeType) => ViewingUserNames?.Count > 0;

    /// <summary>
    /// Runs a command's work; an error is shown to the user instead of thrown.
    /// </summary>
    private async Task TryCatchCommand(Func<Task> work)
    {
        try
        {
            await work();
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            Wait(false);
            _messageDialog.Show(ex);
        }
    }

    private async Task<bool> TryCatchCommand(Func<Task<bool>> work)
    {
        try
        {
            return await work();
        }
        catch (Exception ex)
        {
            Logger.Error(ex);
            Wait(false);
            _messageDialog.Show(ex);
            return false;
        }
    }

    /// <summary>
    /// Opens the item in its editor; gives back the order's line of the item, when there is one.
    /// </summary>
    private Task<TransferOrderItemViewModel> ShowItemDialog(SellingItemModel item)
    {
        ViewParams["Id"] = item.Id;
        _navigationExplorer.ShowItemEditDialog();

        return Task.FromResult(OrderItems.FirstOrDefault(x => x.Model.ItemId == item.Id));
    }

    /// <summary>
    /// No line may have received or shipped more than its quantity; with showErrors the lines that
    /// did are named.
    /// </summary>
    private bool ValidateItemsForReceivedOrShipped(bool showErrors)
    {
        var invalid = OrderItems
            .Where(x => !x.IsEmptyItem && (x.Model.ReceivedQty > (x.Qty ?? 0) || x.Model.ShippedQty > (x.Qty ?? 0)))
            .ToList();

        if (invalid.Count > 0 && showErrors)
        {
            _messageDialog.Show($"More was received or shipped than ordered on: {string.Join(", ", invalid.Select(x => x.SelectedItem?.Name))}", MessageType.Warning);
        }

        return invalid.Count == 0;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.TransferOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// Limits of the editors.
/// </summary>
public static class StaticData
{
    /// <summary>
    /// The most lines an order takes from an import. This version sets no limit.
    /// </summary>
    public const int MaxItems = int.MaxValue;
}

/// <summary>
/// The rows of a parsed transfer order sheet on their way to becoming new order lines.
/// </summary>
public class TransferOrderImportRows<T>
{
    private readonly IList<T> _rows;
    private readonly Task<IList<TransferOrderItemStatus>> _validStatuses;
    private readonly Func<T, string> _getKey;
    private readonly Func<T, NewTransferOrderItemModel> _create;

    public TransferOrderImportRows(IList<T> rows, Task<IList<TransferOrderItemStatus>> validStatuses, Func<T, string> getKey, Func<T, NewTransferOrderItemModel> create)
    {
        _rows = rows;
        _validStatuses = validStatuses;
        _getKey = getKey;
        _create = create;
    }

    /// <summary>
    /// The new lines: one per row that names its item (by key) and has a status the order accepts.
    /// </summary>
    public async Task<IList<NewTransferOrderItemModel>> ToObjectsResult()
    {
        var validStatuses = await _validStatuses;

        return _rows
            .Where(x => !string.IsNullOrWhiteSpace(_getKey(x)))
            .Select(_create)
            .Where(x => validStatuses.Contains(x.Status))
            .ToList();
    }
}

/// <summary>
/// The steps from a parsed sheet to new transfer order lines.
/// </summary>
public static class TransferOrderImportExtensions
{
    public static Task<IList<T>> AsTask<T>(this IList<T> items) => Task.FromResult(items);

    /// <summary>
    /// Prepares the rows for the new lines. Every row gets a number (its position in the sheet) and,
    /// when it has no key of its own, the first id the item can still be known by. The warehouse
    /// columns name where the rows move from and to; the rows are of the order's warehouses, so they
    /// take no part here, nor does the time zone the sheet's dates are read in.
    /// </summary>
    public static TransferOrderImportRows<T> ToNewObjectCollectionWarehouse<T>(this ParseExcelResultModel<T> parsed,
        Task<IList<TransferOrderItemStatus>> validStatuses,
        string mappingFrom,
        string mappingTo,
        Func<IList<ItemIdSettingDto>, ItemIdSettingDto> firstAvailableIdSetting,
        Func<T, string> getKey,
        Action<T, string> setKey,
        Func<T, NewTransferOrderItemModel> create,
        Func<T, T> newRow,
        Action<T, string> setNumber,
        TimeZoneInfo timeZone)
        where T : class
    {
        var rows = parsed?.Result ?? new List<T>();

        for (var i = 0; i < rows.Count; i++)
        {
            setNumber(rows[i], (i + 1).ToString());
        }

        if (parsed is TransferOrderParseExcelResultModel<T> withSettings)
        {
            foreach (var row in rows.Where(x => string.IsNullOrWhiteSpace(getKey(x))))
            {
                var setting = withSettings.IdSettings.TryGetValue(row, out var settings) ? firstAvailableIdSetting(settings) : null;
                if (setting != null)
                {
                    setKey(row, setting.Sku);
                }
            }
        }

        return new TransferOrderImportRows<T>(rows, validStatuses, getKey, create);
    }
}

/// <summary>
/// A parsed transfer order sheet with the ids each row's item can be known by.
/// </summary>
public class TransferOrderParseExcelResultModel<T> : ParseExcelResultModel<T>
    where T : class
{
    public Dictionary<T, IList<ItemIdSettingDto>> IdSettings { get; } = new();
}

public partial class TransferOrderEditViewModel
{
    /// <summary>
    /// The line statuses an imported row may have: those of a line not shipped yet.
    /// </summary>
    private IList<TransferOrderItemStatus> ValidOrderStatuses => new List<TransferOrderItemStatus>
    {
        TransferOrderItemStatus.None,
        TransferOrderItemStatus.New,
        TransferOrderItemStatus.ReadyToProcess,
        TransferOrderItemStatus.CheckStock,
        TransferOrderItemStatus.ReadyToShip,
        TransferOrderItemStatus.PartiallyAllocated
    };

    /// <summary>
    /// The rows read from the sheet, each with the ids its item can be known by.
    /// </summary>
    private async Task<ParseExcelResultModel<T>> ParseItemsExcelAsync<T>(IList items, Func<long, Task<IList<ItemIdSettingDto>>> loadIdSettings)
        where T : OMS.Models.Shared.ExcelModels.TransferOrderItemUploadInfo
    {
        var result = new TransferOrderParseExcelResultModel<T> { Result = items.OfType<T>().ToList() };

        foreach (var row in result.Result.Where(x => x.ItemId.HasValue))
        {
            result.IdSettings[row] = await loadIdSettings(row.ItemId!.Value);
        }

        return result;
    }

    /// <summary>
    /// The first id the item can still be given by.
    /// </summary>
    private static ItemIdSettingDto GetFirstAvailableIdSetting(IList<ItemIdSettingDto> settings)
    {
        return settings?.FirstOrDefault(x => x.Available);
    }

    /// <summary>
    /// The time zone the sheet's dates are read in: the computer's.
    /// </summary>
    private static Task<TimeZoneInfo> TimeZoneData() => Task.FromResult(TimeZoneInfo.Local);

    /// <summary>
    /// Appends the new lines to the order.
    /// </summary>
    private async Task TransferOrderAppendItems(Task<IList<NewTransferOrderItemModel>> newItems)
    {
        foreach (var item in await newItems)
        {
            await AppendNewOrderItemAsync(item);
        }
    }

    /// <summary>
    /// Takes out the blank lines standing between the lines and keeps the single entry line at the end.
    /// </summary>
    private void RemoveEmptyItem()
    {
        foreach (var emptyItem in OrderItems.Where(x => x.IsEmptyItem).ToList())
        {
            OrderItems.Remove(emptyItem);
        }

        CheckAddEmptyItem();
    }

    /// <summary>
    /// The line of a new imported item: the item with its quantity, status and earlier quantity.
    /// </summary>
    private async Task<TransferOrderItemViewModel> BuildNewItemViewModel(NewTransferOrderItemModel item)
    {
        var line = CreateEmptyItem();
        line.Model = new TransferOrderItemModel { Status = item.Status };
        line.IsEmptyItem = false;

        if (item.Item != null)
        {
            await line.SetItemInternal(item.Item, false, true);
        }

        line.Qty = item.Qty;
        line.OriginalQty = item.OrigQty;

        return line;
    }

    /// <summary>
    /// Puts the line in front of the blank entry line.
    /// </summary>
    private void AppendNewOrderItem(TransferOrderItemViewModel line, TransferOrderModel order)
    {
        var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
        var index = emptyItem != null ? OrderItems.IndexOf(emptyItem) : OrderItems.Count;
        OrderItems.Insert(index, line);

        CheckAddEmptyItem();
        UpdateItemIndexes();
        UpdateTotal();
    }
}

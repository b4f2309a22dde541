using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using NLog;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Report;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// How the words of an item search are combined: And keeps the items that match every word.
/// </summary>
public enum SearchMergeType
{
    And = 0,
}

/// <summary>
/// Searches the items a transfer order can take, by name, with the stock of the warehouse it ships
/// from.
/// </summary>
public class TransferOrderItemSearchPool
{
    private readonly ItemService _itemService;
    private readonly long? _warehouseId;

    public TransferOrderItemSearchPool(ItemService itemService, long? warehouseId)
    {
        _itemService = itemService;
        _warehouseId = warehouseId;
    }

    /// <summary>
    /// The items whose name matches the search text: with And, every word of it.
    /// </summary>
    public async Task<IList<SellingItemModel>> Search(string searchQuery, SearchMergeType mergeType)
    {
        if (string.IsNullOrWhiteSpace(searchQuery))
        {
            return new List<SellingItemModel>();
        }

        var words = searchQuery.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var items = await _itemService.Search(new SellingItemFilter
        {
            Name = words[0],
            WarehouseId = _warehouseId,
            Skip = 0,
            Take = 50
        });

        return items
            .Where(x => words.All(w => x.Name?.Contains(w, StringComparison.InvariantCultureIgnoreCase) == true))
            .ToList();
    }

    /// <summary>
    /// The same search, for a scanned or typed code.
    /// </summary>
    public Task<IList<SellingItemModel>> DoSearch(string searchQuery, SearchMergeType mergeType) => Search(searchQuery, mergeType);
}

/// <summary>
/// A task whose failure is handed to a handler instead of thrown.
/// </summary>
public static class TaskExceptionExtensions
{
    /// <summary>
    /// The task's result; when it fails the exception goes to the handler and the result is default.
    /// </summary>
    public static async Task<T> OnException<T>(this Task<T> task, Action<Exception> handler)
    {
        try
        {
            return await task;
        }
        catch (Exception ex)
        {
            handler(ex);
            return default;
        }
    }
}

/// <summary>
/// A document produced from the transfer order: where its file was written.
/// </summary>
public class TransferOrderDocumentExport
{
    public string FileName { get; set; }

    public string FilePath { get; set; }
}

/// <summary>
/// An order the reports are made for: its id and kind.
/// </summary>
public class Order
{
    public Order(long? id, BusinessObjectType type)
    {
        Id = id;
        Type = type;
    }

    public long? Id { get; }

    public BusinessObjectType Type { get; }
}

/// <summary>
/// The print of a transfer order from its editor: the order, the child view it is shown in, whether
/// it prints straight away, and the date printed on it.
/// </summary>
public class TransferOrderReportService
{
    public TransferOrderReportService(NavigationExplorer navigator, Order order, string viewName, bool quickPrint, DateTime printDate)
    {
        Navigator = navigator;
        Order = order;
        ViewName = viewName;
        QuickPrint = quickPrint;
        PrintDate = printDate;
    }

    public NavigationExplorer Navigator { get; }
    public Order Order { get; }
    public string ViewName { get; }
    public bool QuickPrint { get; }
    public DateTime PrintDate { get; }
}

/// <summary>
/// The allocation information of a transfer order as a report, shown in the document viewer.
/// </summary>
public class TransferOrderAllocationInfoReportService
{
    private readonly IList<OrderAllocationInfoGroupDto> _groups;

    public TransferOrderAllocationInfoReportService(NavigationExplorer navigator, Order order, string viewName, bool quickPrint, int copies, IList<OrderAllocationInfoGroupDto> groups)
    {
        _groups = groups;
    }

    /// <summary>
    /// Shows the report of the allocation groups.
    /// </summary>
    public Task<bool> ShowInDocumentViewerAsync()
    {
        return DependencyLocatorBase.Resolve<OMS.Helpers.Report.ReportsPrintService>().PrintOrderAllocationInfoReport(_groups);
    }
}

/// <summary>
/// The menus the editor's reports are opened from.
/// </summary>
public static class Menus
{
    public const string OrderAllocationInfoChild = "OrderAllocationInfoChild";
}

public partial class TransferOrderEditViewModel
{
    private static readonly Logger ModuleLogger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The names of the child views the editor's reports are shown in.
    /// </summary>
    private const string TransferOrderEditChildView = nameof(TransferOrderEditChildView);
    private const string OrderAllocationInformationEditChildView = nameof(OrderAllocationInformationEditChildView);

    private TransferOrderItemSearchPool SearchPoolService => new(_itemService, WarehouseFrom?.Id);

    /// <summary>
    /// The id of the order the reports are made for.
    /// </summary>
    public long? OrderId => Model?.Id;

    /// <summary>
    /// What the order's line search is scoped to: the warehouse the order ships from, and the order.
    /// </summary>
    public long? HostId => WarehouseFrom?.Id;

    public long? ParentId => Model?.Id;

    #region Item search

    /// <summary>
    /// Puts the one item the search found on the blank entry line; true when the search found any.
    /// </summary>
    private async Task<bool> HandleSearchResponse(IList<SellingItemModel> items)
    {
        if (items == null || items.Count == 0)
        {
            return false;
        }

        if (items.Count == 1)
        {
            await AddSearchedItem(items[0]);
        }

        return true;
    }

    private void HandleSearchPool(IList<SellingItemModel> items)
    {
        HandleSearchResponse(items).Forget();
    }

    /// <summary>
    /// Starts a new scan: the search text is cleared, so the next scan starts empty.
    /// </summary>
    private void UpdateScanId()
    {
        _searchQuery = null;
        RaisePropertyChanged(() => SearchQuery);
    }

    private async Task AddSearchedItem(SellingItemModel item)
    {
        var line = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

        if (line == null)
        {
            line = CreateEmptyItem();
            OrderItems.Add(line);
        }

        await line.SetItemInternal(item);
        line.IsEmptyItem = false;

        CheckAddEmptyItem();
        UpdateItemIndexes();
        UpdateTotal();
    }

    #endregion

    #region Reports

    /// <summary>
    /// Runs a report shown from one of the editor's menus, with the wait indicator on.
    /// </summary>
    private async Task ViewExcelTask(string menu, Func<Task> showReport)
    {
        Wait();
        try
        {
            await showReport();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Reports need a stored order with lines.
    /// </summary>
    private bool ValidateReportParams()
    {
        if (Model?.Id == null || !OrderItems.Any(x => !x.IsEmptyItem))
        {
            _messageDialog.Show("Save the transfer order with its lines before printing it.", MessageType.Warning);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The 3PL report needs both warehouses and at least one line.
    /// </summary>
    private bool Is3PlFieldFilled()
    {
        if (WarehouseFrom == null || WarehouseTo == null || !OrderItems.Any(x => !x.IsEmptyItem))
        {
            _messageDialog.Show("Fill in the warehouses and the lines of the transfer order before the 3PL report.", MessageType.Warning);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Prints the order of the report service.
    /// </summary>
    private async Task PrintReportTask(BaseChildControl window, bool quickPrint, TransferOrderReportService reportService)
    {
        ViewParams["PrintDate"] = reportService.PrintDate;
        await _transferOrderPrintService.PrintReport(window, Model, Model.Items ?? OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(), quickPrint);
    }

    /// <summary>
    /// The file the order's document is written to, named after the order.
    /// </summary>
    private TransferOrderDocumentExport SaveDocExport()
    {
        return new TransferOrderDocumentExport { FileName = string.IsNullOrEmpty(Number) ? "TransferOrder" : Number };
    }

    /// <summary>
    /// Writes the order's document (its 3PL Excel sheet when asked, its PDF otherwise) to a file and
    /// hands it on; a quick save writes beside the other quick saves without asking where.
    /// </summary>
    private async Task<bool> SaveReportInternal(BaseChildControl window, bool quickPrint, string[] additionalFiles,
        TransferOrderDocumentExport export, Func<TransferOrderDocumentExport, Task<bool>> afterSave, bool is3Pl = false)
    {
        var items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

        if (is3Pl)
        {
            var dialog = new SaveFileDialog { FileName = $"{export.FileName}.xlsx", Filter = "Excel|*.xlsx" };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            await using var stream = await _transferOrder3PlPrintService.Create3PlExcelReport(Model, items);
            await using var file = File.Create(dialog.FileName);
            await stream.CopyToAsync(file);
            export.FilePath = dialog.FileName;
        }
        else
        {
            export.FilePath = await _transferOrderPrintService.SaveReport(new BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel>
            {
                Model = Model,
                Items = items,
                QuickSave = quickPrint,
                AdditionalFiles = additionalFiles
            }, quickPrint);
        }

        if (string.IsNullOrEmpty(export.FilePath))
        {
            return false;
        }

        return await afterSave(export);
    }

    private void SaveReportSuccess(BaseChildControl window)
    {
        _dialogHelper.SuccessNotification("The report was saved.");
    }

    /// <summary>
    /// Opens the written document.
    /// </summary>
    private void DownloadReport(TransferOrderDocumentExport export)
    {
        if (!string.IsNullOrEmpty(export?.FilePath))
        {
            FileHelperEx.OpenFile(export.FilePath);
        }
    }

    /// <summary>
    /// E-mails the order's PDF through the send e-mail dialog.
    /// </summary>
    private async Task<bool> EmailReportInternal(BaseChildControl window, bool quickPrint)
    {
        return await _transferOrderPrintService.EmailReport(new BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel>
        {
            Model = Model,
            Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList()
        });
    }

    /// <summary>
    /// Sends the order's document through the send step (the 3PL sheet when asked); the step after
    /// sending gets the To addresses the send dialog sent to (it writes them on the e-mail model it
    /// was handed), or null when nothing was sent.
    /// </summary>
    private async Task<bool> EmailReportInternal(BaseChildControl window, bool quickPrint, TransferOrderDocumentExport export,
        Func<TransferOrderDocumentExport, Task<bool>> send, Func<string, Task<bool>> afterSend, bool is3Pl = false)
    {
        if (!await send(export))
        {
            return false;
        }

        var sentTo = ViewParams.Get<OMS.Domain.Models.Email.SendEmailModel>("SendEmailModel")?.Email;
        return await afterSend(sentTo?.Length > 0 ? string.Join("; ", sentTo) : null);
    }

    /// <summary>
    /// E-mails the order's 3PL sheet to the warehouse system through the send e-mail dialog.
    /// </summary>
    private async Task<bool> EmailTo3PlReportToWms(BaseChildControl window, bool quickPrint)
    {
        return await _transferOrder3PlPrintService.EmailReport(new BaseOrderReportParam<TransferOrderModel, TransferOrderItemModel>
        {
            Model = Model,
            Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList()
        });
    }

    /// <summary>
    /// Keeps the addresses the order's document was sent to.
    /// </summary>
    private void UpdateEmailAddresses(string emailTo)
    {
        Model.EmailAddresses = emailTo;
    }

    private Task<bool> SaveOrder() => QuickSave();

    /// <summary>
    /// Prints the order straight to its printer.
    /// </summary>
    private Task<bool> PrintContent()
    {
        return _transferOrderPrintService.PrintReport(null, Model, OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList(), true);
    }

    #endregion
}

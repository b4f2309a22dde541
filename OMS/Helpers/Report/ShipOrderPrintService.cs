/*
 * Builds, prints, saves and emails DevExpress packing-slip reports for ship orders, and also
 * prints pick lists and vendor pick-up reports and loads outbound address label data. Most
 * packing-slip paths first turn models, ship order ids or sale order ids into
 * ShipOrderDataSourceRow objects through the ship order report service. They then pass those rows
 * to the private BuildReport. That method fills each row's image streams, renders one copy per
 * requested repeat with either a cloned custom layout or a plain ShipOrderReport, and merges the
 * copies into a single XtraReport per row. Print methods fall back to a printer from the local
 * printer settings when none is given: the packing-slip printer for slips, the pick-order printer
 * for pick lists. CreatePdfReport exports a PDF and passes its path to an after-save action;
 * EmailReport's action adds staged signature and proof-of-delivery files and sends through the
 * base EmailReportAction.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.ShipOrders;
using OMS.Managers.Reports;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ShipOrderReport;
using OMS.Reports.DataSources.ShipOrderReport.PickList;
using OMS.Reports.ReportDesigner;
using OMS.Reports.ShipOrder;
using OMS.Reports.ShipOrder.ShipOrderPickList;
using OMS.Reports.ShipOrder.ShipOrderVendorPickUp;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report.ShipOrder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Reports.DataSources.Label;
using OMS.Core.Base.Security;
using OMS.ViewModels.Core.Report;
using Stream = System.IO.Stream;

namespace OMS.Helpers.Report;

/// <summary>
/// Ship-order specialisation of the base order report service; company settings are fetched from
/// the provider on each call rather than kept in a field.
/// </summary>
public class ShipOrderPrintService :
    BaseOrderReportService<ShipOrderModel, ShipOrderItemModel, ShipOrderReportParam>,
    IShipOrderReport
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly FileStorageService _fileStorageService;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ShipOrderReportService _shipOrderReportService;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly ShippingScheduleReportService _shippingScheduleReportService;
    private readonly SecurityManager _securityManager;
    private readonly ShipOrderService _shipOrderService;
    private readonly CustomReportService _customReportService;
    /// <summary>
    /// Cache of custom report layouts by id; both GetById calls pass true for the cloneReport flag
    /// so a copy comes back, not the shared cached layout.
    /// </summary>
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;

    /// <summary>
    /// The dialog helper, logger factory, view params and send manager go to the base class; the
    /// rest are kept for the report, storage, printer-setting and layout lookups below.
    /// </summary>
    public ShipOrderPrintService(DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        CompanySettingsProvider companySettingsProvider,
        ViewParams viewParams,
        UniqueFileNameChecker uniqueFileNameChecker,
        ISendEmailManager sendManager,
        FileStorageService fileStorageService,
        PrinterSettingManager printerSettingManager,
        ShipOrderReportService shipOrderReportService,
        ReportStreamManager reportStreamManager,
        ShippingScheduleReportService shippingScheduleReportService,
        SecurityManager securityManager,
        ShipOrderService shipOrderService,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager) :
        base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _fileStorageService = fileStorageService;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _printerSettingManager = printerSettingManager;
        _shipOrderReportService = shipOrderReportService;
        _reportStreamManager = reportStreamManager;
        _shippingScheduleReportService = shippingScheduleReportService;
        _securityManager = securityManager;
        _shipOrderService = shipOrderService;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
    }

    /// <summary>
    /// Renders one merged packing slip for the given model and items and sends it to the
    /// quick-print helper; the method returns true whatever the print outcome.
    /// </summary>
    public async Task<bool> PrintReport(BaseChildControl window, ShipOrderModel model,
        IList<ShipOrderItemModel> items, bool hideEmpty, bool showPreview = true, string? selectedPrinter = null,
        bool quickPrint = false, bool printByOrderQty = false, bool checkCopiesCount = false)
    {
        // With checkCopiesCount set and the company's PrintTwoShipOrders setting on, the merged
        // report holds two copies of the slip.
        var report = await BuildReport(model, items, hideEmpty, printByOrderQty,
            checkCopiesCount);
        // A null or empty printer name falls back to the configured packing-slip PDF printer.
        if (string.IsNullOrEmpty(selectedPrinter))
        {
            var printerSetting = _printerSettingManager.Settings;
            selectedPrinter = printerSetting.PackingSlipPdfPrinter;
        }

        PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        return true;
    }

    /// <summary>
    /// Prints the packing slips of one sale order, either from a POS draft or from the sale order's
    /// saved ship orders, and returns true in every case.
    /// </summary>
    public async Task<bool> PrintReportBySaleOrder(BaseChildControl window, long saleOrderId, bool hideEmpty,
        bool showPreview = true, string? selectedPrinter = null,
        bool quickPrint = false, bool printByOrderQty = false, int copiesCount = 1, bool isPosDraft = false)
    {
        // A POS draft has no saved ship orders, so its data source is built straight from the sale
        // order id.
        if (isPosDraft)
        {
            var dataSources = await _shipOrderReportService.CreateDataSourcesBySaleOrderIds(new List<long>
            {
                saleOrderId
            });
            // The positional true sets checkCopiesCount, so the two-copy company setting applies
            // here, and copiesCount then multiplies each copy again.
            var reports = await BuildReport(dataSources: dataSources, true, hideEmpty, copiesCount);
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSetting = _printerSettingManager.Settings;
                selectedPrinter = printerSetting.PackingSlipPdfPrinter;
            }

            // BuildReport returns one report per data source row, so an empty row list yields no
            // report and nothing is printed, yet true is still returned.
            var report = reports.FirstOrDefault();
            if (report == null)
            {
                return true;
            }

            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
            return true;
        }
        
        // Saved ship orders are printed one by one, each as a separate quick-print call, without
        // the two-copy setting (checkCopiesCount is false).
        var models = await _shipOrderService.ListBySaleOrder(saleOrderId, false);
        foreach (var model in models)
        {
            var report = await BuildReport(model, model.ShipOrderItems, hideEmpty,
                printByOrderQty, false, copiesCount);

            // After the first pass fills selectedPrinter from settings, later ship orders reuse
            // that printer without reading settings again.
            if (string.IsNullOrEmpty(selectedPrinter))
            {
                var printerSetting = _printerSettingManager.Settings;
                selectedPrinter = printerSetting.PackingSlipPdfPrinter;
            }

            PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        }

        return true;
    }

    /// <summary>
    /// Prints the packing slips of several sale orders as a single merged document in one print
    /// call; returns true after printing.
    /// </summary>
    public async Task<bool> PrintReportBySaleOrderIds(BaseChildControl window, IList<long> saleOrderIds, bool hideEmpty,
        bool showPreview = true, string? selectedPrinter = null,
        bool quickPrint = false, bool printByOrderQty = false, bool checkCopiesCount = false, int copiesCount = 1, bool isPosDraft = false)
    {
        IList<ShipOrderDataSourceRow> dataSources = new List<ShipOrderDataSourceRow>();

        // POS drafts build data sources from the sale order ids; otherwise the ship orders of
        // those sale orders are loaded and their ids used.
        if (isPosDraft)
        {
            dataSources = await _shipOrderReportService.CreateDataSourcesBySaleOrderIds(saleOrderIds);
        }
        else
        {
            // Short ship order records without an id are dropped, so they never reach the
            // data-source request.
            var shipOrderIds = (await _shipOrderService.LoadShortBySaleOrders(saleOrderIds)).Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value).ToList();
            dataSources = await _shipOrderReportService.CreateOrderDataSourceByIds(shipOrderIds, printByOrderQty);
        }

        // An empty report whose document is created first, so ModifyDocument has a document to
        // append the other reports' pages to.
        var reportMerge = new XtraReport();
        // Turning off continuous numbering lets each merged packing slip keep its own page numbers
        // instead of counting through the whole batch.
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        await reportMerge.CreateDocumentAsync();

        var reports = await BuildReport(dataSources, checkCopiesCount, hideEmpty, copiesCount);

        reportMerge.ModifyDocument(x =>
        {
            // Pages are appended in data-source order, and each row's copies are already adjacent
            // inside its own merged report.
            x.AddPages(reports.SelectMany(r => r.Pages));
        });

        if (string.IsNullOrEmpty(selectedPrinter))
        {
            var printerSetting = _printerSettingManager.Settings;
            selectedPrinter = printerSetting.PackingSlipPdfPrinter;
        }

        await PrintHelperEx.PrintReportAsync(reportMerge, window, selectedPrinter);
        return true;
    }

    /// <summary>
    /// Writes the packing-slip PDF of a sale order to disk and returns the path, or null when no
    /// path was chosen. The service returns the rendered stream, so this path does not apply local
    /// company settings or custom layouts.
    /// </summary>
    public async Task<string?> CreateReportBySaleOrderId(long saleOrderId, string fileName, bool needShowDialog = false,
        bool ignoreShowDialog = true,
        bool printByOrderQty = false, bool checkCopiesCount = false, bool isPosDraft = false)
    {
        string? path = null;
        // A save dialog appears only when needShowDialog is true and ignoreShowDialog is false;
        // with the default ignoreShowDialog of true, the dialog is skipped.
        if (needShowDialog && !ignoreShowDialog)
        {
            var sfd = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            // Cancelling the dialog leaves path null, so no report is requested and null is
            // returned.
            if (sfd.ShowDialog().GetValueOrDefault())
            {
                path = sfd.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            // A failure from the unique-name checker is logged and leaves path null, so the method
            // returns null instead of throwing.
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error(e);
            }
        }

        if (!string.IsNullOrWhiteSpace(path))
        {
            // Both the report stream and the file stream are disposed when the block ends, after
            // the copy completes.
            await using var stream = await _shipOrderReportService.CreateOrderReportBySaleOrderId(saleOrderId, printByOrderQty,
                checkCopiesCount, isPosDraft);
            await using var fs = File.Create(path);
            StreamHelper.CopyStream(stream, fs);
        }

        return path;
    }

    /// <summary>
    /// Builds the merged packing slip for one model. The single-row list gives BuildReport exactly
    /// one row, so the result is that row's merged report.
    /// </summary>
    public async Task<XtraReport?> BuildReport(ShipOrderModel model, IList<ShipOrderItemModel> items,
        bool hideEmpty, bool printByOrderQty = false,
        bool checkCopiesCount = false, int copiesCount = 1)
    {
        // The model's own PackingItems are used for packing lines, so callers may need
        // CheckPackingItems first when a model has none.
        var dataSource =
            await _shipOrderReportService.CreateOrderDataSource(model, items, model.PackingItems,
                printByOrderQty);
        var dataSources = new List<ShipOrderDataSourceRow> { dataSource };
        return (await BuildReport(dataSources, checkCopiesCount, hideEmpty, copiesCount)).FirstOrDefault();
    }

    /// <summary>
    /// Builds one merged packing slip from a request model, taking the two-copy check from the
    /// request's CheckPrintTwoInvoicesAndPackingSlipsSetting; hideEmpty is passed as false.
    /// </summary>
    public async Task<XtraReport?> BuildReportByRequestModel(ShipOrderReportRequestModel requestModel)
    {
        var dataSource =
            await _shipOrderReportService.CreateOrderDataSourceByRequestModel(requestModel);
        var dataSources = new List<ShipOrderDataSourceRow> { dataSource };
        return (await BuildReport(dataSources, requestModel.CheckPrintTwoInvoicesAndPackingSlipsSetting, false))
            .FirstOrDefault();
    }

    /// <summary>
    /// Returns one merged report per data source the service builds for the given ship order ids,
    /// in the order the service returns them.
    /// </summary>
    public async Task<IList<XtraReport>> BuildReport(IList<long> ids, bool hideEmpty, bool printByOrderQty = false, bool checkCopiesCount = false, bool printByDeposit = false)
    {
        var dataSources =
            await _shipOrderReportService.CreateOrderDataSourceByIds(ids, printByOrderQty,false,printByDeposit);

        return await BuildReport(dataSources, checkCopiesCount, hideEmpty);
    }

    /// <summary>
    /// For each model with a null or empty packing list, builds one packing line per shippable
    /// item; models that already have packing items are left as they are.
    /// </summary>
    public void CheckPackingItems(IList<ShipOrderModel> models)
    {
        foreach (var model in models)
        {
            if (model.PackingItems == null || model.PackingItems.Count == 0)
            {
                // Removed lines, section rows and service-type items are skipped. Each remaining
                // item is packed at its full Qty with an undefined freight packing type and linked
                // back by OrderItemId.
                model.PackingItems = model.ShipOrderItems.Where(x =>
                        x.Status != ShipOrderItemStatus.Removed && x.ItemType != ItemType.Section &&
                        !x.ItemType.IsServiceType())
                    .Select(x => new ShipOrderPackingItemDto
                    {
                        FreightPacking = new FreightPackingDto
                            { Type = FreightPackingType.Undefined },
                        Qty = x.Qty,
                        OrderItemId = x.Id,
                    }).ToList();
            }
        }
    }

    #region Schedule Shipping Print

    /// <summary>
    /// Prints a pick list with one data-source row per group, all in one report. The given
    /// printerName goes straight to the print helper with no fallback to settings.
    /// </summary>
    public async Task<bool> PrintPickReport(BaseChildControl window,
        IList<KeyValuePair<long?, IList<ScheduleShippingItemDto>>> groupedItems, bool showPreview = true,
        string printerName = null)
    {
        var settings = await _companySettingsProvider.Get();

        var dataSources = new List<ShipOrderPickListDataSourceRow>();

        foreach (var groupedItem in groupedItems)
        {
            // Each group's item list becomes its own pick-list row, fetched one group after
            // another.
            var dataSource = await _shippingScheduleReportService.CreatePickListDataSource(groupedItem.Value);
            dataSources.Add(dataSource);
        }

        // Item names are hidden only when the company display mode is NotShowSkuOrItemName; the
        // cases and freight columns follow the matching ship-order settings.
        var report = new ShipOrderPickListReport
            {
                DataSource = dataSources.ToArray(),
                HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NotShowSkuOrItemName,
                UseCases = settings.EnableCasesForShipOrder,
                UseFreight = settings.EnableShipOrderFreightPanel
            };

        PrintHelperEx.PrintReport(report, window, printerName);

        return true;
    }

    /// <summary>
    /// Builds (and renders) the vendor pick-up report of one ship order from the vendor's pick-up
    /// lines, without printing it, so callers can merge its pages with others.
    /// </summary>
    public async Task<XtraReport> BuildVendorPickUpItemsReport(ShipOrderModel shipOrder, NameDto vendor, IList<ShipOrderVendorPickUpItemDto> items)
    {
        var settings = await _companySettingsProvider.Get();
        // The Select below captures and increments this counter, so rows are numbered 1, 2, 3…
        // over the filtered items only; ToArray runs the query once.
        var rowNumber = 0;
        var dataSource = new ShipOrderVendorPickUpDataSourceRow
        {
            ReportDate = DateTime.Now,
            Items = (items ?? new List<ShipOrderVendorPickUpItemDto>())
                .Where(x => vendor?.Id == null || x.VendorId == vendor.Id)
                .Select(x => new ShipOrderVendorPickUpItemDataSourceRow
                {
                    Name = x.Name,
                    Description = x.Description,
                    ItemImageFileId = x.ImageId,
                    OrderedQty = x.Ordered,
                    ShippedQty = x.ShippedQty,
                    UnitOfMeasureName = x.UnitOfMeasureName,
                    QtyPerCase = x.QtyCasePack,
                    Cases = x.CasePack,
                    RowNumber = ++rowNumber
                })
                .ToArray()
        };

        // Loads the streams for the header row, then each item's image; both calls run before the
        // report is created so the streams exist when it renders.
        await _reportStreamManager.FillStream(dataSource);
        await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());

        var report = new ShipOrderVendorPickUpReport
        {
            DataSource = new[]
            {
                dataSource
            },
            HideCases = !settings.EnableCasesForShipOrder
        };

        // Rendering here produces the pages that callers merge into their own document.
        await report.CreateDocumentAsync();
        return report;
    }

    /// <summary>
    /// Prints the vendor pick-up report for the given ship orders on the packing-slip printer.
    /// Returns false and prints nothing when the service gives no data or no items.
    /// </summary>
    public async Task<bool> PrintVendorPickUpItemsReport(BaseChildControl window, IList<long> shipOrderIds)
    {
        var newReportModel = await _shipOrderReportService.BuildShipOrderVendorPickUpReportDataSource(shipOrderIds);

        if (newReportModel == null || newReportModel.Items?.Any() != true)
        {
            return false;
        }
        var settings = await _companySettingsProvider.Get();
        var printerSetting = _printerSettingManager.Settings;
        var printerName = printerSetting.PackingSlipPdfPrinter;

        await _reportStreamManager.FillStream(newReportModel);

        // Item images are loaded only when the form-builder settings show the image column; a null
        // settings object counts as hidden.
        if (newReportModel.FormBuilderFields?.ShowImageColumn ?? false)
        {
            await _reportStreamManager.FillStream(newReportModel.Items.Select(x => (IItemImage)x).ToList());
        }

        var report = new ShipOrderVendorPickUpReport
        {
            DataSource = new[]
            {
                newReportModel
            },
            HideCases = !settings.EnableCasesForShipOrder
        };

        PrintHelperEx.PrintReport(report, window, printerName);

        return true;
    }

    /// <summary>
    /// Prints the selected schedule items as one pick-list row through the shared pick-list printer
    /// path.
    /// </summary>
    public async Task<bool> PrintPickReport(BaseChildControl window, IList<ScheduleShippingItemDto> selectedItems)
    {
        var dataSource = await _shippingScheduleReportService.CreatePickListDataSource(selectedItems);

        return await PrintPickReportInternal(window, dataSource);
    }

    /// <summary>
    /// Prints the listed schedule items as a pick list, titled with the options' window title (or the
    /// given title). The pick list sums its own rows and has no window of its own, so the totals and
    /// the window id the caller passes are not needed.
    /// </summary>
    public async Task<bool> PrintDetailedReport(IList<ScheduleShippingItemDto> items, string title, PrintReportOptions options,
        string windowId, decimal? totalQty, decimal? totalAvailableQty)
    {
        // An empty or null item list prints nothing and returns false.
        if (items == null || items.Count == 0)
        {
            return false;
        }

        var dataSource = await _shippingScheduleReportService.CreatePickListDataSource(items);
        var settings = await _companySettingsProvider.Get();

        var report = new ShipOrderPickListReport
        {
            DataSource = new[] { dataSource },
            DisplayName = options?.WindowTitle ?? title,
            HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NotShowSkuOrItemName,
            UseCases = settings.EnableCasesForShipOrder,
            UseFreight = settings.EnableShipOrderFreightPanel
        };

        // A null window is passed, and the printer always comes from the pick-order setting.
        await PrintHelperEx.PrintReportAsync(report, null, _printerSettingManager.Settings.PickOrderPdfPrinter);

        return true;
    }

    /// <summary>
    /// Same as the schedule-item overload, but the service builds the single pick-list row from
    /// ship order ids.
    /// </summary>
    public async Task<bool> PrintPickReportByShipOrderIds(BaseChildControl window, IList<long> selectedOrderIds)
    {
        var dataSource = await _shippingScheduleReportService.CreatePickListDataSourceByShipOrderIds(selectedOrderIds);

        return await PrintPickReportInternal(window, dataSource);
    }

    /// <summary>
    /// Wraps one pick-list row in a report with the company's name, cases and freight display
    /// settings and prints it on the pick-order printer; returns true after printing.
    /// </summary>
    public async Task<bool> PrintPickReportInternal(BaseChildControl window, ShipOrderPickListDataSourceRow dataSource)
    {
        var settings = await _companySettingsProvider.Get();
        var printerName = _printerSettingManager.Settings.PickOrderPdfPrinter;

        var report = new ShipOrderPickListReport
        {
            DataSource = new[]
            {
                dataSource
            },
            HideItemName = settings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NotShowSkuOrItemName,
            UseCases = settings.EnableCasesForShipOrder,
            UseFreight = settings.EnableShipOrderFreightPanel
        };

        await PrintHelperEx.PrintReportAsync(report, window, printerName);

        return true;
    }

    #endregion

    /// <summary>
    /// Stages the ship order's stored signature and proof-of-delivery files as local files grouped
    /// by email shortcut type. It then saves the packing slip and, in the after-save callback,
    /// emails it with those files; it returns true.
    /// </summary>
    public override async Task<bool> EmailReport(ShipOrderReportParam param)
    {
        // Only attachments of the Signature and ProofOfDelivery document types are requested for
        // this ship order.
        var files = await _fileStorageService.List(param.Model.Id, StorageSourceType.ShipOrder, Array.Empty<LinkedAttachmentSourceModel>(),
            new[] { AttachmentDocumentType.Signature, AttachmentDocumentType.ProofOfDelivery });

        var filesMap = new Dictionary<EmailShortcutType, IList<string>>();

        foreach (var fileModel in files)
        {
            var fileName = fileModel.OriginalFileName;
            // The file is loaded before its type is checked, so a file with an unmapped type is
            // loaded and then skipped.
            var stream = await _fileStorageService.Load(fileModel.Id);

            var shortcutType = MapShortcutType(fileModel.AttachmentType);

            if (!shortcutType.HasValue) continue;

            try
            {
                // Each attachment is copied to a unique local path under its original name; the
                // stream is rewound first so the copy starts at byte zero.
                var uniqueFileName = _uniqueFileNameChecker.CheckFile(fileName);
                stream.Seek(0, SeekOrigin.Begin);
                await using var fs = File.Create(uniqueFileName);
                StreamHelper.CopyStream(stream, fs);
                // Files with the same shortcut type share one list; signature and
                // proof-of-delivery files both end up under ProofOfDelivery.
                if (filesMap.ContainsKey(shortcutType.Value))
                {
                    filesMap[shortcutType.Value].Add(uniqueFileName);
                }
                else
                {
                    filesMap.Add(shortcutType.Value, new List<string> { uniqueFileName });
                }

            }
            catch (Exception e)
            {
                // A file that fails to stage is logged and left out; the remaining files are still
                // processed.
                LoggerFactory.Logger.Error(e);
            }
        }

        await SaveReportInternal((m, filePath) =>
        {
            // The saved report paths come first, followed by any extra files the caller supplied.
            var resultFilePath = new List<string>(filePath);
            if (param.AdditionalFiles?.Any() == true)
            {
                resultFilePath.AddRange(param.AdditionalFiles);
            }

            // FilesMap is set on the model so that Map can copy the staged files into the email's
            // ReportPaths.
            param.Model.FilesMap = filesMap;
            return base.EmailReportAction(param.Model, resultFilePath.ToArray(), param.Ext, param.LinkedSources);
        }, param, true);

        return true;
    }

    /// <summary>
    /// Saves the packing-slip PDF for param.Model and returns its path, or null when the save
    /// dialog is cancelled. QuickSave opens the file; otherwise the path goes to afterSaveAction.
    /// </summary>
    protected override async Task<string?> CreatePdfReport(string fileName,
        Func<ShipOrderModel, string[], bool> afterSaveAction,
        ShipOrderReportParam param, bool ignoreShowDialog = false)
    {
        var settings = await _companySettingsProvider.Get();

        // The dialog branch writes the stream the service renders and skips the custom layout,
        // company display flags and watermark that the other branch applies locally.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var sfd = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            if (sfd.ShowDialog().GetValueOrDefault())
            {
                var stream = await _shipOrderReportService.CreateOrderReport(param.Model, param.Items,
                    param.Model.PackingItems, param.PrintByOrderQty);
                await using var fs = File.Create(sfd.FileName);
                StreamHelper.CopyStream(stream, fs);
                if (param.QuickSave)
                {
                    FileHelperEx.OpenFile(sfd.FileName);
                }
                else
                {
                    afterSaveAction(param.Model, [sfd.FileName]);
                }

                return sfd.FileName;
            }
        }
        else
        {
            // The file name is made unique before export, so an existing file with that name is
            // not overwritten.
            var fullPath = _uniqueFileNameChecker.CheckFile(fileName);

            // Unlike the dialog branch, this data source honours PrintByDeposit; its image,
            // signature and proof-of-delivery streams are filled as in BuildReport.
            var dataSource = await _shipOrderReportService.CreateOrderDataSource(param.Model, param.Items,
                param.Model.PackingItems, param.PrintByOrderQty, false, param.PrintByDeposit);
            await _reportStreamManager.FillStream(dataSource);

            if (dataSource.FormBuilderFields?.ShowImageColumn ?? false)
            {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }

            if (dataSource.SignatureImageFileId != null)
            {
                dataSource.SignatureStream = await _reportStreamManager.FillStream(dataSource.SignatureImageFileId.Value);
            }

            if (dataSource.ProofOfDeliveryImageFileId != null)
            {
                dataSource.ProofOfDeliveryStream = await _reportStreamManager.FillStream(dataSource.ProofOfDeliveryImageFileId.Value);
            }

            // The first custom layout of the ship-order report type is used; when none exists, or
            // the cache returns none, the built-in ShipOrderReport is used.
            var reportModel = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.ShipOrderReport }))
                .FirstOrDefault();

            // GetById with cloneReport true already returns a copy of the cached layout, so this
            // export binds its data source to its own instance.
            var report = await _reportSettingsCacheManager.GetById(reportModel?.Id, true) ??
                         new ShipOrderReport();

            report.DataSource = new[] { dataSource };
            // A custom layout that is not a ShipOrderReport does not get these company display
            // flags.
            if (report is ShipOrderReport shipOrderReport)
            {
                shipOrderReport.UseCases = settings.EnableCasesForShipOrder;
                shipOrderReport.UseFreight = settings.EnableShipOrderFreightPanel;
                shipOrderReport.DoNotHideEmptyColumnsOnPackingSlipPdf = settings.DoNotHideEmptyColumnsOnPackingSlipPdf;
                shipOrderReport.HideBoxesAndPallets = !settings.EnableShipOrderFreightPanel;
                shipOrderReport.HideBillToAddress = settings.HideCustomerBillToAddressOnPackingSlipPdf;
                shipOrderReport.ShowSalesRep = settings.ShowSalesRepOnPackingSlipAndRoutePdf;
            }
            // The watermark is assigned before export so that it appears in the written PDF.
            ReportWatermarkHelper.AssignWatermarkToReport(report);
            await report.ExportToPdfAsync(fullPath);
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(fullPath);
            }
            else
            {
                afterSaveAction(param.Model, [fullPath]);
            }

            return fullPath;
        }

        return default;
    }

    /// <summary>
    /// Builds the send-email model for a ship order. It also sets the model's UserName to the
    /// current user's full name, or null when no user is signed in, for the template to use.
    /// </summary>
    protected override SendEmailModel Map(ShipOrderModel model, string[] filePath, SendEmailExtModel? ext = null,
        IList<KeyValuePair<long, StorageSourceType>>? linkedSources = null)
    {
        model.UserName = _securityManager.CurrentUser?.FullName;

        return new SendEmailModel
        {
            CustomerId = model.CustomerId,
            PageType = PageType.ShipOrder,
            EmailTemplateActionType = EmailTemplateActionType.Send,
            FilePaths = filePath,
            Email = model.Email?.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries),
            TemplateOrder = model,
            OrderId = model.Id,
            ReportPaths = model.FilesMap
        };
    }

    /// <summary>
    /// For ship order number 1042 with no company name this yields "PackingSlip_1042.pdf"; with a
    /// company name the formatted name is added after "_from_".
    /// </summary>
    protected override string GetFileName(ShipOrderModel model)
    {
        if (string.IsNullOrEmpty(model.CompanyNameSettings))
        {
            return $"PackingSlip_{model.ShipOrderNumber}.pdf";
        }

        return
            $"PackingSlip_{model.ShipOrderNumber}_from_{StringHelper.GetEmailFormattedCompanyName(model.CompanyNameSettings)}.pdf";
    }

    /// <summary>
    /// Receiving documents map to a plain attachment, signature and proof of delivery both map to
    /// ProofOfDelivery, and any other type returns null so the caller skips it.
    /// </summary>
    private EmailShortcutType? MapShortcutType(AttachmentDocumentType type)
    {
        switch (type)
        {
            case AttachmentDocumentType.ReceivingDocument:
                return EmailShortcutType.Attachment;

            case AttachmentDocumentType.Signature:
            case AttachmentDocumentType.ProofOfDelivery:
                return EmailShortcutType.ProofOfDelivery;
        }

        return null;
    }

    /// <summary>
    /// Returns one merged XtraReport per data-source row, in input order; an empty input gives an
    /// empty list. Each merged report holds every requested copy of that row.
    /// </summary>
    private async Task<IList<XtraReport>> BuildReport(
        IList<ShipOrderDataSourceRow> dataSources,
        bool checkCopiesCount, bool hideEmpty, int copiesCount = 1)
    {
        var settings = await _companySettingsProvider.Get();

        var reports = new List<XtraReport>();

        foreach (var dataSource in dataSources)
        {
            // The row's own image streams are loaded first, and item images only when the image
            // column is shown; the signature and proof-of-delivery streams are stored on the row
            // for the layout to bind.
            await _reportStreamManager.FillStream(dataSource);

            if (dataSource.FormBuilderFields?.ShowImageColumn ?? false)
            {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }
            
            if (dataSource.SignatureImageFileId != null)
            {
                dataSource.SignatureStream = await _reportStreamManager.FillStream(dataSource.SignatureImageFileId.Value);
            }

            if (dataSource.ProofOfDeliveryImageFileId != null)
            {
                dataSource.ProofOfDeliveryStream = await _reportStreamManager.FillStream(dataSource.ProofOfDeliveryImageFileId.Value);
            }

            var thisDataSources = new List<ShipOrderDataSourceRow> { dataSource };
            // Copies multiply. With checkCopiesCount true, PrintTwoShipOrders on and copiesCount
            // 3, the single row becomes 2 and then 2 × 3 = 6 copies; a copiesCount of 1 or less
            // adds none.
            if (checkCopiesCount && settings.PrintTwoShipOrders)
            {
                thisDataSources = thisDataSources.SelectMany(t => Enumerable.Repeat(t, 2)).ToList();
            }
            if (copiesCount > 1)
            {
                thisDataSources = thisDataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }

            var reportMerge = new XtraReport();
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            await reportMerge.CreateDocumentAsync();
            var thisReports = new List<XtraReport>();
            // The custom layout lookup runs once per data-source row, not once for the whole
            // batch.
            var reportModel = (await _customReportService.Load(new CustomReportFilter{Type = ReportTypes.ShipOrderReport}))
                .FirstOrDefault();

            var cachedReport = await _reportSettingsCacheManager.GetById(reportModel?.Id, true);
            
            foreach (var tmpDataSource in thisDataSources)
            {
                // Each copy gets its own clone of the cached layout, or a new ShipOrderReport, so
                // copies never share one report instance or data source.
                var report = cachedReport != null
                    ? ReportCopyHelper.Clone(cachedReport)
                    : new ShipOrderReport();
                report.DataSource = new[]
                {
                    tmpDataSource
                };
                if (report is ShipOrderReport shipOrderReport)
                {
                    shipOrderReport.UseCases = settings.EnableCasesForShipOrder;
                    shipOrderReport.UseFreight = settings.EnableShipOrderFreightPanel;
                    shipOrderReport.DoNotHideEmptyColumnsOnPackingSlipPdf =
                        settings.DoNotHideEmptyColumnsOnPackingSlipPdf;
                    shipOrderReport.HideBoxesAndPallets = !settings.EnableShipOrderFreightPanel;
                    shipOrderReport.HideBillToAddress = settings.HideCustomerBillToAddressOnPackingSlipPdf;
                    shipOrderReport.ShowSalesRep = settings.ShowSalesRepOnPackingSlipAndRoutePdf;
                }

                // Every copy is rendered before the merge, because the merge step takes pages from
                // already-built documents.
                await report.CreateDocumentAsync();
                ReportWatermarkHelper.AssignWatermarkToReport(report);
                thisReports.Add(report);
            }

            // The copies' pages are appended to a fresh document with separate page numbering, so
            // each copy keeps its own page count.
            reportMerge.ModifyDocument(x =>
            {
                x.AddPages(thisReports.SelectMany(r => r.Pages));
            });

            reports.Add(reportMerge);
        }

        return reports;
    }

    // The ship order quick view's outbound address labels: the label data comes
    // from the report service, the size from the local printer settings.
    public Task<AddressLabelsPrintCountDto> LoadAddresLabelsPrintCount(IList<long> shipOrderIds)
        => _shipOrderReportService.LoadAddressLabelsPrintCount(shipOrderIds);

    /// <summary>
    /// The label size comes from local printer settings and is wrapped in a completed task to match
    /// the async signature.
    /// </summary>
    public Task<PalletAddressLabelSize?> LoadOutboundAddressLabelSize()
        => Task.FromResult(_printerSettingManager.Settings.PalletAddressLabelSize);

    /// <summary>
    /// A null print count is sent as zero printed labels.
    /// </summary>
    public Task<IList<PalletAddressLabelDataSourceRow>> LoadOutboundAddressDataLabels(IList<long> shipOrderIds, AddressLabelsPrintCountDto printCount)
        => _shipOrderReportService.LoadOutboundAddressDataLabels(shipOrderIds, printCount?.PrintedLabelsCount ?? 0);

    /// <summary>
    /// Master-case store labels for a single ship order come straight from the report service.
    /// </summary>
    public Task<IList<PalletAddressLabelDataSourceRow>> LoadMasterCaseStoreLabels(long shipOrderId)
        => _shipOrderReportService.LoadMasterCaseStoreLabels(shipOrderId);
}

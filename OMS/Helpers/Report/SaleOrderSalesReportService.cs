/*
 * Builds an XLSX sales report for one sale order and can save it to disk or describe it as an
 * outgoing email. BuildSalesReport writes a single sheet with one 16-column table, one row per
 * order line, where set items are replaced by their child items. SaveSalesReport returns that
 * stream directly, while CreatePdfReport writes it to a file and then runs the caller's after-save
 * action. Map turns the order and saved file paths into an email model, and GetFileName supplies
 * the report's name.
 */
using DevExpress.Export.Xl;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Report;
using System.Globalization;
using System.IO;

namespace OMS.Helpers.Report;

public class SaleOrderSalesReportService 
    : BaseOrderReportService<SaleOrderModel, SaleOrderItemModel, BaseOrderReportParam<SaleOrderModel, SaleOrderItemModel>>
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly FormBuilderSettingsProvider _formBuilderSettingsProvider;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly SecurityManager _securityManager;

    public SaleOrderSalesReportService(
    DialogHelper dialogHelper,
    LoggerFactory loggerFactory,
    CompanySettingsProvider companySettingsProvider,
    ViewParams viewParams,
    UniqueFileNameChecker uniqueFileNameChecker,
    ISendEmailManager sendManager,
    SecurityManager securityManager,
    FormBuilderSettingsProvider formBuilderSettingsProvider
    ) :
    base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _companySettingsProvider = companySettingsProvider;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _securityManager = securityManager;
        _formBuilderSettingsProvider = formBuilderSettingsProvider;
    }

    /// <summary>
    /// Returns the workbook stream without touching disk; the stream is rewound to position 0 and
    /// the caller owns it.
    /// </summary>
    public Task<Stream> SaveSalesReport(SaleOrderModel model, IList<SaleOrderItemModel> items)
    {
        return BuildSalesReport(model, items);
    }

    protected override async Task<string> CreatePdfReport(
        string fileName, 
        Func<SaleOrderModel, string[], bool> afterSaveAction, 
        BaseOrderReportParam<SaleOrderModel, SaleOrderItemModel> param,
        bool ignoreShowDialog = false)
    {
        try
        {
            // The file name is turned into a full path before the report is built, so the write
            // below targets that path.
            var fullPath = _uniqueFileNameChecker.CheckFile(fileName);
            // The stream is the XLSX workbook from BuildSalesReport, even though this override is
            // the base class's PDF hook.
            Stream stream = await BuildSalesReport(param.Model, param.Items);

            // FileMode.CreateNew throws if the path already exists; that exception, like any other
            // here, is logged and the method returns null without calling afterSaveAction.
            using (var fs = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, true))
            {
                await stream.CopyToAsync(fs);
            }

            // Runs only after the file is fully written and closed, passing the single saved path.
            afterSaveAction(param.Model, [fullPath]);
            return fullPath;
        }
        catch (Exception e)
        {
            LoggerFactory.Logger.Error(e);
            return null;
        }
    }

    protected override SendEmailModel Map(
        SaleOrderModel model, 
        string[] filePath, 
        SendEmailExtModel? ext = null,
        IList<KeyValuePair<long, StorageSourceType>>? linkedSources = null)
    {
        // Both assignments change the passed model itself, which is then embedded as
        // TemplateOrder, so the email template sees the change list and current user's name.
        model.OrderModifications = ext?.Changes;
        model.UserName = _securityManager.CurrentUser?.FullName;

        // Unprocessed orders are sent as New and all others as Modified; with no warehouse email
        // the recipient list is empty rather than null.
        var email = new SendEmailModel
        {
            OrderId = model.Id,
            TemplateOrder = model,
            PageType = model.IsEstimate ? PageType.Estimate : PageType.SalesOrders,
            EmailTemplateActionType = model.Status.IsNotProcessed() ? EmailTemplateActionType.New : EmailTemplateActionType.Modified,
            FilePaths = filePath,
            Email = string.IsNullOrEmpty(model.WarehouseEmail) ? [] : [model.WarehouseEmail],
            HideEnvelopeButtons = true
        };

        return email;
    }

    protected override string GetFileName(SaleOrderModel model)
    {
        // Uses the local date, so an order numbered SO-7 yields Sales_Report_SO-7_ followed by
        // today's yyyy-MM-dd and .xlsx.
        return $"Sales_Report_{model.Number}_{DateTime.Now:yyyy-MM-dd}.xlsx";
    }

    private async Task<Stream> BuildSalesReport(SaleOrderModel orderModel, IList<SaleOrderItemModel> itemsList)
    {
        // Awaited before the document is built.
        await _formBuilderSettingsProvider.Get(); 
        
        // формируем документ
        var memoryStream = new MemoryStream();
        using (IXlDocument document = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(memoryStream))
        {
            // The current culture controls how dates and numbers are formatted in the workbook.
            document.Options.Culture = CultureInfo.CurrentCulture;
            // создаем 1-ый лист
            using (IXlSheet sheet = document.CreateSheet())
            {
                #region "Настройки листа"

                sheet.Name = "Sales Report";
                // Sixteen widths, one per column name below, applied left to right.
                foreach (int width in new[] { 100, 95, 120, 85, 110, 140, 120, 130, 120, 120, 100, 105, 105, 105, 135, 110 })
                {
                    using (IXlColumn column = sheet.CreateColumn())
                    {
                        column.WidthInPixels = width;
                    }
                }

                #endregion
                #region "Генерация таблицы данных товаров"
                
                //FieldNames1-16
                var columnNames = new[]
                {
                    "ORDERNO", "INTITEMNO", "PRODUCTID", "QUANTITY", "CUSTOMERNO",
                    "SHIPPING_METHOD", "SHIP_TO_NAME", "SHIP_TO_ADDR1", "SHIP_TO_CITY", "SHIP_TO_STATE",
                    "SHIP_TO_ZIP", "REFORDERNO", "ORDER_DATE", "CUSTOMERPO", "SHIP_AFTER_DATE", "CANCEL_DATE"
                };

                IXlTable table;
                // генерация заголовка таблицы
                using (var titleRow = sheet.CreateRow())
                {
                    titleRow.ApplyFormatting(new XlFont { Bold = true });    
                    // The true argument makes this row the table's header, filled with the column
                    // names.
                    table = titleRow.BeginTable(columnNames, true);
                    table.Style.Name = "";
                    // Indices 12, 14 and 15 are ORDER_DATE, SHIP_AFTER_DATE and CANCEL_DATE, so
                    // only those columns get a short-date format.
                    table.Columns[12].DataFormatting = XlNumberFormat.ShortDate;
                    table.Columns[14].DataFormatting = XlNumberFormat.ShortDate;
                    table.Columns[15].DataFormatting = XlNumberFormat.ShortDate;
                }

                // Counts written rows, not order lines, so INTITEMNO stays consecutive even when
                // sets expand into several rows.
                int i = 1; //порядковый номер строки в таблице
                // Replaces every "SO-" occurrence, so order number SO-1042 becomes SLS1042; a null
                // Number would throw here.
                var orderNumber = orderModel.Number.Replace("SO-", "SLS");
                foreach (var item in itemsList)
                {
                    // Если родительский товар является комплектом, то распечатываем дочерние товары комплекта
                    if (item?.Item?.Type == ItemType.Set) 
                    {
                        foreach (var childItem in item.ChildItems) 
                        {
                            GenerateTableRow(sheet, orderModel, orderNumber, childItem, i);
                            i++;
                        }
                    }
                    else 
                    {
                        GenerateTableRow(sheet, orderModel, orderNumber, item, i);
                        i++;
                    }
                }
                
                using (var titleEndRow = sheet.CreateRow())
                {
                    titleEndRow.ApplyFormatting(new XlFont { Bold = true });
                    // Closes the table on this extra row; false means no totals row is written.
                    titleEndRow.EndTable(table, false);
                }

                #endregion
            }
        }

        // Rewinding is required because the exporter leaves the position at the end; CopyToAsync
        // in CreatePdfReport would otherwise copy nothing.
        memoryStream.Seek(0, SeekOrigin.Begin);
        return memoryStream;
    }

    //заполнить строку таблицы
    private void GenerateTableRow(IXlSheet sheet, SaleOrderModel orderModel, string orderNumber, SaleOrderItemModel item, int i)
    {
        // Each call appends exactly one row in the sixteen-column order; only PRODUCTID, QUANTITY
        // and INTITEMNO vary per row, while the rest repeat order-level values.
        using (var xlRow = sheet.CreateRow())
        {
            xlRow.BulkCells(
                new object[]
                {
                    orderNumber,   //ORDERNO Номер заказа на Sales OrderNo
                    i,    //INTITEMNO - порядковый номер строки
                    item.Item?.Name,    //PRODUCTID
                    item.Qty,    //QUANTITY - заполняется QTY по каждой позиции заказа
                    "SLS",   //CUSTOMERNO
                    "FRE-L-T",  // SHIPPING_METHOD
                    orderModel.OrderShippingAddress?.Name,   //SHIP_TO_NAME
                    orderModel.OrderShippingAddress?.Address1,   //SHIP_TO_ADDR1 Address
                    orderModel.OrderShippingAddress?.City,   //SHIP_TO_CITY City
                    orderModel.OrderShippingAddress?.State,   //SHIP_TO_STATE State
                    orderModel.OrderShippingAddress?.Zip,  //SHIP_TO_ZIP Zip
                    orderModel.Number,   //REFORDERNO Номер заказа на Sales OrderNo
                    orderModel.SalesOrderDate,   //ORDER_DATE
                    orderModel.CustomerPO, //CUSTOMERPO Customer PO в Sales Order
                    orderModel.ShipmentDate?.Date,    //SHIP_AFTER_DATE Shipment Date в Sales Order
                    orderModel.CancelDate,   //CANCEL_DATE
                });
        }
    }
}

/*
 * Runs a print station: it receives print jobs as messages, either live through the messenger or
 * by loading the jobs still pending for the configured station id, and prints each one locally.
 * Every job goes through Print, which claims it by id, hands it to DispatchPrint and then sends an
 * acknowledgement with the outcome and any error message. DispatchPrint picks a branch by report
 * type and by which payload shape the JSON parameters deserialize into, then calls the matching
 * label helper or print service. The station id and printer names come from the shared printer
 * settings, and a 0/1 flag stops pending-job runs from overlapping. Initialize must be called to
 * start listening, and Dispose removes both subscriptions.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.Invoice;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Invoice;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Reports.Pallet;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Reports.ShippingRoute;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.Reports.Bill;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.VendorCredit;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Print;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Managers.Print;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.ShipOrders;
using OMS.Shared.Common.Helpers;
using NLog;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.PurchaseOrders;

namespace OMS.ViewModels.Managers;

/// <summary>
/// Coordinates station registration, job intake and dispatch. Apart from the overlap flag it keeps
/// no job state, so each job is handled from its own message alone.
/// </summary>
public class PrintStationManager
{
    private readonly Messenger _messenger;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
    private readonly ShippingRoutePrintManager _shippingRoutePrintManager;
    private readonly SaleOrderPrintManager _saleOrderPrintManager;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly ShipOrderPrintManager _shipOrderPrintManager;
    private readonly BillOfLadingPrintService _billOfLadingPrintService;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly InvoiceMapper _invoiceMapper;
    private readonly CustomerCreditPrintService _customerCreditPrintService;
    private readonly CustomerCreditMapper _customerCreditMapper;
    private readonly CustomerCreditItemMapper _customerCreditItemMapper;
    private readonly PurchaseOrderPrintService _purchaseOrderPrintService;
    private readonly PurchaseOrderMapper _purchaseOrderMapper;
    private readonly PurchaseOrderItemMapper _purchaseOrderItemMapper;
    private readonly ContainerLoadTrackingPrintService _containerLoadTrackingPrintService;
    private readonly ItemReceiptPrintService _itemReceiptPrintService;
    private readonly BillPrintService _billPrintService;
    private readonly VendorCreditPrintService _vendorCreditPrintService;
    /// <summary>
    /// 0 when no pending-jobs run is active and 1 while one is. It is only changed through
    /// Interlocked calls, so startup and reconnect threads see a consistent value.
    /// </summary>
    private int _pendingCycleRunning;
    private readonly PrintStationService _printStationService;
    /// <summary>
    /// Source of the station id, the station label and the per-report printer names checked before
    /// some report types print. It is read on each use, so changed settings apply to the next job.
    /// </summary>
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly PalletService _palletService;

    /// <summary>
    /// Only stores the injected services; nothing is subscribed or contacted until Initialize runs.
    /// </summary>
    public PrintStationManager(Messenger messenger,
        LabelPrintProvider labelPrintProvider,
        ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
        ShippingRoutePrintManager shippingRoutePrintManager,
        SaleOrderPrintManager saleOrderPrintManager,
        SaleOrderPrintService saleOrderPrintService,
        ShipOrderPrintService shipOrderPrintService,
        ShipOrderPrintManager shipOrderPrintManager,
        BillOfLadingPrintService billOfLadingPrintService,
        PickOrderPrintService pickOrderPrintService,
        InvoicePrintService invoicePrintService,
        InvoiceMapper invoiceMapper,
        CustomerCreditPrintService customerCreditPrintService,
        CustomerCreditMapper customerCreditMapper,
        CustomerCreditItemMapper customerCreditItemMapper,
        PurchaseOrderPrintService purchaseOrderPrintService,
        PurchaseOrderMapper purchaseOrderMapper,
        PurchaseOrderItemMapper purchaseOrderItemMapper,
        ContainerLoadTrackingPrintService containerLoadTrackingPrintService,
        ItemReceiptPrintService itemReceiptPrintService,
        BillPrintService billPrintService,
        VendorCreditPrintService vendorCreditPrintService,
        PrintStationService printStationService,
        PrinterSettingManager printerSettingManager,
        PalletService palletService)
    {
        _messenger = messenger;
        _labelPrintProvider = labelPrintProvider;
        _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
        _shippingRoutePrintManager = shippingRoutePrintManager;
        _saleOrderPrintManager = saleOrderPrintManager;
        _saleOrderPrintService = saleOrderPrintService;
        _shipOrderPrintService = shipOrderPrintService;
        _shipOrderPrintManager = shipOrderPrintManager;
        _billOfLadingPrintService = billOfLadingPrintService;
        _pickOrderPrintService = pickOrderPrintService;
        _invoicePrintService = invoicePrintService;
        _invoiceMapper = invoiceMapper;
        _customerCreditPrintService = customerCreditPrintService;
        _customerCreditMapper = customerCreditMapper;
        _customerCreditItemMapper = customerCreditItemMapper;
        _purchaseOrderPrintService = purchaseOrderPrintService;
        _purchaseOrderMapper = purchaseOrderMapper;
        _purchaseOrderItemMapper = purchaseOrderItemMapper;
        _containerLoadTrackingPrintService = containerLoadTrackingPrintService;
        _itemReceiptPrintService = itemReceiptPrintService;
        _billPrintService = billPrintService;
        _vendorCreditPrintService = vendorCreditPrintService;
        _printStationService = printStationService;
        _printerSettingManager = printerSettingManager;
        _palletService = palletService;
    }

    /// <summary>
    /// Subscriptions come first. Registration and the pending-jobs run then start without being
    /// awaited, so Initialize returns at once and any failure in those tasks stays inside them.
    /// </summary>
    public void Initialize()
    {
        // Live print messages go straight to Print, the same entry point the pending-jobs run
        // uses, so both paths get the claim and acknowledgement steps.
        _messenger.Register<PrintMessageDto>(EventMessageTypes.Print, Print, this);
        // Re-register the station and drain pending jobs whenever the server
        // connection is re-established.
        _messenger.Register<bool>(EventMessageTypes.ServerReconnected, OnPrintStationReconnected, this);
        // The discard starts the task without awaiting it; RegisterStation catches its own
        // exceptions.
        _ = RegisterStation();
        // Drain jobs that were queued while this station was offline.
        _ = RunPendingPrintJobsCycle();
    }

    /// <summary>
    /// Announces this station to the server under its id and a display name. It does nothing when
    /// no station id is configured and ignores any failure of the request.
    /// </summary>
    private async Task RegisterStation()
    {
        var settings = _printerSettingManager.Settings;
        // A null or empty Guid means this machine has no station id, so there is nothing to
        // register under.
        if (settings.PrintStationId is null || settings.PrintStationId == Guid.Empty) return;

        // A blank or whitespace-only label falls back to the machine name, so the station always
        // registers with some name.
        var name = string.IsNullOrWhiteSpace(settings.PrintStationLabel) ? Environment.MachineName : settings.PrintStationLabel;
        // Errors are swallowed here; the next reconnect calls RegisterStation again.
        try { await _printStationService.RegisterPrintStation(settings.PrintStationId.Value, name); }
        catch { }
    }

    /// <summary>
    /// Removes both subscriptions made in Initialize, keyed by this instance as recipient, so no
    /// further live jobs or reconnect signals reach it.
    /// </summary>
    public void Dispose()
    {
        _messenger.Unregister(EventMessageTypes.Print, this);
        _messenger.Unregister(EventMessageTypes.ServerReconnected, this);
    }

    /// <summary>
    /// Runs the same two steps as startup, whatever value the bool carries.
    /// </summary>
    private void OnPrintStationReconnected(bool connected)
    {
        _ = RegisterStation();
        _ = RunPendingPrintJobsCycle();
    }

    /// <summary>
    /// Overlap guard: startup and reconnect signals can fire a pending-jobs run at nearly
    /// the same instant. Only one run is active at a time; the flag is cleared when it finishes.
    /// </summary>
    private async Task RunPendingPrintJobsCycle()
    {
        // CompareExchange writes 1 only if the flag is 0, and it returns the prior value. Example:
        // startup finds 0, sets it to 1 and proceeds; a reconnect arriving during that run gets 1
        // back and exits, so its signal is dropped rather than queued.
        if (Interlocked.CompareExchange(ref _pendingCycleRunning, 1, 0) != 0) return;
        // The finally resets the flag even when ProcessPendingPrintJobs throws; otherwise every
        // later run would be skipped.
        try { await ProcessPendingPrintJobs(); }
        finally { Interlocked.Exchange(ref _pendingCycleRunning, 0); }
    }

    /// <summary>
    /// Loads the jobs still pending for this station's id and prints each of them.
    /// </summary>
    private async Task ProcessPendingPrintJobs()
    {
        try
        {
            // The station id is read at run time, so an id set after startup is used on the next
            // reconnect.
            var stationId = _printerSettingManager.Settings.PrintStationId;
            if (stationId is null || stationId == Guid.Empty) return;

            // Jobs are printed one after another in the order returned, each awaited before the
            // next, so a slow printer delays the rest of the list.
            var pending = await _printStationService.LoadPendingPrintJobs(stationId.Value);
            // Print turns dispatch failures into failed acknowledgements, so one bad job does not
            // stop the loop; any exception that does escape ends the run at the outer catch.
            foreach (var model in pending)
            {
                // Print() handles claim -> dispatch -> ACK for each job.
                await Print(model);
            }
        }
        catch
        {
            // The server may be unreachable at startup; the next reconnect retries.
        }
    }

    /// <summary>
    /// Claims a job by id before printing/acknowledging, so a job already taken is not
    /// printed twice. A failed claim request returns true (best-effort).
    /// </summary>
    private async Task<bool> TryClaimPrintJob(PrintMessageDto model)
    {
        // A job without an id cannot be claimed on the server, so it is treated as claimed and
        // printed. The same id check in SendAck means such a job is never acknowledged.
        if (model.Id is null || model.Id == Guid.Empty) return true;
        // The server's answer decides here: false means the job was already taken, and Print then
        // skips it.
        try { return await _printStationService.TryClaimPrintJob(model.Id.Value, model.PrintStationId); }
        catch { return true; }
    }

    /// <summary>
    /// The steps run in a fixed order: validate, claim, dispatch, acknowledge. Claiming before
    /// printing is what keeps a job that arrives both live and through the pending list from
    /// printing twice.
    /// </summary>
    private async Task Print(PrintMessageDto model)
    {
        // A null model or empty PrintParams returns before the claim, so such a job is neither
        // printed nor acknowledged.
        if (string.IsNullOrEmpty(model?.PrintParams)) return;

        // Claim the job first so a job already claimed elsewhere is skipped.
        if (!await TryClaimPrintJob(model)) return;

        // success becomes true only when DispatchPrint completes without throwing. A report type
        // that matches no branch also completes, so it is acknowledged as successful.
        var success = false;
        string? error = null;
        try
        {
            await DispatchPrint(model);
            success = true;
        }
        catch (Exception e)
        {
            // Only the exception message is kept and sent as the failure reason, which is why the
            // dispatch branches throw InvalidOperationException with readable text.
            error = e.Message;
        }

        // The acknowledgement is sent after both success and failure, so the server learns the
        // outcome either way.
        await SendAck(model, success, error);
    }

    /// <summary>
    /// Reports the outcome of a job by its id. It is skipped for jobs without an id, and a failed
    /// request is ignored.
    /// </summary>
    private async Task SendAck(PrintMessageDto model, bool success, string? error)
    {
        if (model.Id is null || model.Id == Guid.Empty) return;
        try { await _printStationService.AckPrintJob(model.Id.Value, model.PrintStationId, success, error); }
        catch { }
    }

    /// <summary>
    /// Branches are tested top to bottom and the first match wins. Several report types have two
    /// branches, one for each payload shape; the later one is reached only when the earlier
    /// deserialization yields null or its extra condition fails. A payload that fits no branch
    /// prints nothing and throws nothing, except where a branch throws on purpose.
    /// </summary>
    private async Task DispatchPrint(PrintMessageDto model)
    {
        // The report type is compared first, so the payload is deserialized only for a matching
        // type; the is { } pattern then both tests the result for null and binds it.
        if (model.ReportType == ReportTypes.Item &&
            JsonExtensions.DeserializeOrNull<ItemPrintLabelReportModel>(model.PrintParams) is { } itemPrintModel)
        {
            // The whole deserialized item model is passed on, so copies and layout come from the
            // payload.
            await _labelPrintProvider.PrintItemLabelByReportModel(itemPrintModel);
        }
        else if (model.ReportType == ReportTypes.SaleOrderTiny &&
                 JsonExtensions.DeserializeOrNull<SaleOrderTinyLabelReportRequestModel>(model.PrintParams) is { } saleOrderTinyPrintModel)
        {
            await _saleOrderPrintManager.PrintTinyLabel(saleOrderTinyPrintModel);
        }
        else if (model.ReportType == ReportTypes.PalletAddressLabel &&
                 JsonExtensions.DeserializeOrNull<OMS.Models.Shared.Reports.Pallet.PalletAddressLabelPrintModel>(model.PrintParams) is { } addressLabelModel)
        {
            // The full address-label model is tried first; when it does not deserialize, the next
            // branch accepts a bare JSON list of pallet ids.
            await _labelPrintProvider.PrintPalletAddressLabel(addressLabelModel);
        }
        else if (model.ReportType == ReportTypes.PalletAddressLabel &&
                 JsonExtensions.DeserializeOrNull<List<long>>(model.PrintParams) is { } ids)
        {
            // Builds the model from the bare id list and takes the copy count from the message's
            // NumberOfCopies. Example: payload [12, 15] with NumberOfCopies 2 gives PalletIds {12,
            // 15} and LabelsCount 2.
            var palletAddressLabelPrintModel = new OMS.Models.Shared.Reports.Pallet.PalletAddressLabelPrintModel
            {
                PalletIds = ids,
                LabelsCount = model.NumberOfCopies
            };
            await _labelPrintProvider.PrintPalletAddressLabel(palletAddressLabelPrintModel);
        }
        else if (model.ReportType == ReportTypes.CartonLabel)
        {
            // Checked before anything is loaded, so a station without a carton label printer fails
            // the job with a readable message.
            if (string.IsNullOrEmpty(_printerSettingManager.Settings.CartonLabelPrinter))
            {
                throw new InvalidOperationException("Carton Label printer is not configured on this Print Station.");
            }

            // Unlike most branches, an unreadable payload here fails the job, so the server gets a
            // failure acknowledgement rather than a success.
            var labelModel = JsonExtensions.DeserializeOrNull<ShipOrderPalletReportPrintModel>(model.PrintParams);
            if (labelModel is null)
            {
                throw new InvalidOperationException("Carton Label print job has a missing or unreadable payload; nothing was printed.");
            }

            // A null or empty id list also fails the job; the ids are passed to the pallet service
            // as pallet ids.
            if (labelModel.Ids == null || labelModel.Ids.Count == 0)
            {
                throw new InvalidOperationException("Carton Label print job carries no unit Ids; nothing was printed.");
            }

            // Assigned items are loaded for the given pallets, then carton labels are printed from
            // them with the payload's LabelsCount.
            var palletItems = await _palletService.LoadAssignedItemsByPallets(labelModel.Ids);
            var printed = await _shipOrderLabelPrintHelper.PrintCartonLabelsByPalletsAsync(null, palletItems, labelModel.LabelsCount);

            // The helper's false result becomes an exception, so the acknowledgement reports the
            // job as failed.
            if (!printed)
            {
                throw new InvalidOperationException("Carton Label print job produced no labels - the requested units have no cartons assigned.");
            }
        }
        else if (model.ReportType == ReportTypes.BulkPalletLabels &&
                 JsonExtensions.DeserializeOrNull<ShipOrderPalletReportPrintModel>(model.PrintParams) is { } palletLabelModel)
        {
            // Pallet labels are printed for the ids in the payload, using the payload's label
            // count.
            await _shipOrderLabelPrintHelper.PrintPalletLabels(null, palletLabelModel.Ids, null, palletLabelModel.LabelsCount);
        }
        else if (model.ReportType == ReportTypes.BulkPalletLabels &&
                 JsonExtensions.DeserializeOrNull<ShipOrderDto>(model.PrintParams) is { } shipOrder &&
                 shipOrder.Id is not null)
        {
            // Fallback for a ship order payload: its single id is passed as the id list and
            // exactly one copy is printed.
            await _shipOrderLabelPrintHelper.PrintPalletLabels(null, [shipOrder.Id.Value], null, 1);
        }
        else if (model.ReportType == ReportTypes.SoPoAddressLabel &&
                 JsonExtensions.DeserializeOrNull<BuildSoPoAddressLabelReportByIdsModel>(model.PrintParams) is { } soPoAddressLabelModel)
        {
            await _shipOrderLabelPrintHelper.PrintSoPoAddressLabels(null, soPoAddressLabelModel.Ids, null, soPoAddressLabelModel.ReportCount);
        }
        else if (model.ReportType == ReportTypes.PalletBarcodeLabel &&
                 JsonExtensions.DeserializeOrNull<PrintPalletBarcodeLabelModel>(model.PrintParams) is { } palletBarcodeLabelModel)
        {
            // Only the pallet id comes from the payload; the number of copies comes from the
            // message's NumberOfCopies.
            await _labelPrintProvider.PrintPalletBarcodeLabelById(palletBarcodeLabelModel.PalletId, model.NumberOfCopies);
        }
        else if (model.ReportType == ReportTypes.GenericLabel &&
                 JsonExtensions.DeserializeOrNull<BuildGenericLabelsReportModel>(model.PrintParams) is { } genericLabelReportModel)
        {
            // A full generic-label build model is tried first, then a model carrying ship order
            // ids and a label count.
            await _labelPrintProvider.PrintGenericLabels(genericLabelReportModel);
        }
        else if (model.ReportType == ReportTypes.GenericLabel &&
                 JsonExtensions.DeserializeOrNull<BuildGenericLabelsByShipOrderIdsReportModel>(model.PrintParams) is
                     { } genericLabelByShipOrderIdsReportModel)
        {
            await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(genericLabelByShipOrderIdsReportModel.Ids.ToList(), genericLabelByShipOrderIdsReportModel.LabelsCount);
        }
        else if (model.ReportType == ReportTypes.SaleOrderReceipt &&
                 JsonExtensions.DeserializeOrNull<SaleOrderReceiptReportRequestModel>(model.PrintParams) is
                     { } saleOrderReceiptReportModel &&
                 saleOrderReceiptReportModel.Model.Id is not null)
        {
            // The single-receipt form needs the embedded model to have an id. Only that id is
            // sent, with copiesCount fixed at 1 and the payload's POS flag.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, [saleOrderReceiptReportModel.Model.Id.Value], null, false, copiesCount: 1, isPos: saleOrderReceiptReportModel.IsPos);
        }
        else if (model.ReportType == ReportTypes.SaleOrderReceipt &&
                 JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is
                     { } saleOrderReceiptReportByIdsModel)
        {
            // The id-list form of the receipt accepts any number of ids, still with copiesCount
            // fixed at 1.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, saleOrderReceiptReportByIdsModel.Ids, null, false, copiesCount: 1, isPos: saleOrderReceiptReportByIdsModel.IsPos);
        }
        else if (model.ReportType == ReportTypes.SaleOrderReport &&
                 JsonExtensions.DeserializeOrNull<SaleOrderReportRequestModel>(model.PrintParams) is { } saleOrderReportModel &&
                 saleOrderReportModel.Model.Id is not null)
        {
            // The single-order report uses only the model's id and print currency; the id-list
            // form below also carries ShowItemCost and IsPosDraft.
            await _saleOrderPrintService.PrintReport(null, [saleOrderReportModel.Model.Id.Value], saleOrderReportModel.PrintCurrency, copiesCount: 1);
        }
        else if (model.ReportType == ReportTypes.SaleOrderReport &&
                 JsonExtensions.DeserializeOrNull<SaleOrderReportRequestByIdsModel>(model.PrintParams) is
                     { } saleOrderReportByIdsModel)
        {
            await _saleOrderPrintService.PrintReport(null, saleOrderReportByIdsModel.Ids, saleOrderReportByIdsModel.PrintCurrency, saleOrderReportByIdsModel.ShowItemCost, copiesCount: 1, isPosDraft: saleOrderReportByIdsModel.IsPosDraft);
        }
        else if (model.ReportType == ReportTypes.ShipOrderReport)
        {
            var settings = _printerSettingManager.Settings;
            if (string.IsNullOrEmpty(settings.PackingSlipPdfPrinter))
            {
                // The exception is thrown before deserialization, so even a valid payload fails on
                // a station without a packing slip printer.
                throw new InvalidOperationException("Packing Slip printer is not configured on this Print Station.");
            }

            var reportShipOrderModel = JsonExtensions.DeserializeOrNull<ShipOrderReportRequestModel>(model.PrintParams);
            // The single-request shape is used when it has a model or a sale order id; with
            // neither, the id-list shape is tried.
            if (reportShipOrderModel?.Model is not null || reportShipOrderModel?.SaleOrderId is not null)
            {
                // When both are present, the sale order id takes precedence over the embedded
                // model.
                if (reportShipOrderModel.SaleOrderId is not null)
                {
                    await _shipOrderPrintService.PrintReportBySaleOrderIds(
                        null,
                        [reportShipOrderModel.SaleOrderId.Value],
                        false,
                        true,
                        null,
                        false,
                        reportShipOrderModel.PrintByOrderQty,
                        reportShipOrderModel.CheckPrintTwoInvoicesAndPackingSlipsSetting,
                        copiesCount: 1,
                        isPosDraft: reportShipOrderModel.IsPosDraft);
                }
                else
                {
                    // Without a sale order id, the report is built from the full request model by
                    // the print service.
                    var report = await _shipOrderPrintService.BuildReportByRequestModel(reportShipOrderModel);
                }
            }
            else if (JsonExtensions.DeserializeOrNull<ShipOrderReportRequestByIdsModel>(model.PrintParams) is
                     { } reportShipOrderByIdsModel)
            {
                // In the id-list form, the printer name and collate flag come from this station's
                // settings, not from the payload.
                await _shipOrderPrintManager.PrintReport(
                    null,
                    reportShipOrderByIdsModel.Ids,
                    settings.PackingSlipPdfPrinter,
                    reportShipOrderByIdsModel.PrintByOrderQty,
                    reportShipOrderByIdsModel.CheckPrintTwoInvoicesAndPackingSlipsSetting,
                    reportShipOrderByIdsModel.PrintByDeposit,
                    settings.PackingSlipPdfPrinterCollate
                );
            }
        }
        else if (model.ReportType == ReportTypes.BillOfLadingReport &&
                 JsonExtensions.DeserializeOrNull<ShipOrderReportRequestModel>(model.PrintParams) is { } reportBolModel)
        {
            // Bill of lading reports are built from the request's model and items; no printer
            // setting is checked for this type.
            var reports = await _billOfLadingPrintService.BuildReportsList(reportBolModel.Model, reportBolModel.Items);
        }
        else if (model.ReportType == ReportTypes.PickOrderReport)
        {
            // As with packing slips, a missing pick order printer fails the job before the payload
            // is read.
            var settings = _printerSettingManager.Settings;
            if (string.IsNullOrEmpty(settings.PickOrderPdfPrinter))
            {
                throw new InvalidOperationException("Pick Order printer is not configured on this Print Station.");
            }

            var pickOrderModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<PickOrderDto, PickOrderItemDto>>(model.PrintParams);
            // The model-and-items shape is used when its model is present; otherwise the id-list
            // shape is tried.
            if (pickOrderModel?.Model is not null)
            {
                await _pickOrderPrintService.PrintReportByDto(
                    null,
                    pickOrderModel.Model,
                    pickOrderModel.Items,
                    false);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is
                     { } pickOrderByIdsModel &&
                     pickOrderByIdsModel.Ids?.Count > 0)
            {
                // At least one id is needed; a null or empty list falls through and the job ends
                // with nothing printed. The printer and collate flag come from settings, and
                // SuppressRouteStopNumbers comes from the payload.
                await _pickOrderPrintService.PrintMultiReport(
                    null,
                    pickOrderByIdsModel.Ids,
                    settings.PickOrderPdfPrinter,
                    false,
                    settings.PickOrderPdfPrinterCollate,
                    false,
                    pickOrderByIdsModel.SuppressRouteStopNumbers);
            }
        }
        else if (model.ReportType == ReportTypes.InvoiceReport)
        {
            // The invoice printer must be configured, although neither path below passes its name
            // on.
            var settings = _printerSettingManager.Settings;
            if (string.IsNullOrEmpty(settings.InvoicePdfPrinter))
            {
                throw new InvalidOperationException("Invoice printer is not configured on this Print Station.");
            }

            var invoiceReportModel = JsonExtensions.DeserializeOrNull<InvoiceReportRequestModel>(model.PrintParams);
            if (invoiceReportModel?.Model is not null)
            {
                // The header and each item are mapped from the transferred DTOs to the models the
                // invoice print service takes.
                var invoiceModel = _invoiceMapper.Map(invoiceReportModel.Model);
                // A null Items list throws here, which Print reports as a failed job with that
                // message.
                var items = invoiceReportModel.Items.Select(x => _invoiceMapper.Map(x)).ToList();
                await _invoicePrintService.PrintReport(
                    null,
                    invoiceModel,
                    items,
                    null,
                    invoiceReportModel.PrintCurrency,
                    invoiceReportModel.SortItems,
                    false,
                    null,
                    invoiceReportModel.CheckPrintTwoInvoicesAndPackingSlipsSetting);
            }
            else if (JsonExtensions.DeserializeOrNull<InvoiceReportRequestByIdsModel>(model.PrintParams) is
                      { } invoiceReportByIdsModel)
            {
                // Id-list invoices also carry an item sort field that the single-invoice path does
                // not.
                await _invoicePrintService.PrintReport(
                    null,
                    invoiceReportByIdsModel.Ids,
                    invoiceReportByIdsModel.PrintCurrency,
                    invoiceReportByIdsModel.SortItems,
                    true,
                    null,
                    invoiceReportByIdsModel.CheckPrintTwoInvoicesAndPackingSlipsSetting,
                    invoiceReportByIdsModel.ItemSortField);
            }
        }
        else if (model.ReportType == ReportTypes.CustomerCredit)
        {
            // For customer credits, purchase orders, container loads, item receipts, bills and
            // vendor credits, the full model shape is tried first and the id-list shape only when
            // that returns null. If both return null, the job completes with nothing printed.
            var reportModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<CustomerCreditDto, CustomerCreditItemDto>>(model.PrintParams);
            if (reportModel is not null)
            {
                // The header and items are mapped before printing, as for invoices.
                var customerCreditModel = _customerCreditMapper.Map(reportModel.Model);
                var items = reportModel.Items.Select(x => _customerCreditItemMapper.Map(x)).ToList();
                await _customerCreditPrintService.PrintReport(
                    null,
                    customerCreditModel,
                    items,
                    reportModel.PrintCurrency);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is { } reportByIdsModel)
            {
                await _customerCreditPrintService.PrintReportByIds(
                    null,
                    reportByIdsModel.Ids,
                    reportByIdsModel.PrintCurrency);
            }
        }
        else if (model.ReportType == ReportTypes.PurchaseOrderReport)
        {
            var reportModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>>(model.PrintParams);
            if (reportModel is not null)
            {
                var purchaseOrderModel = _purchaseOrderMapper.Map(reportModel.Model);
                var purchaseOrderItems = reportModel.Items.Select(x => _purchaseOrderItemMapper.Map(x)).ToList();
                await _purchaseOrderPrintService.PrintReport(
                    null,
                    purchaseOrderModel,
                    purchaseOrderItems,
                    null,
                    reportModel.PrintCurrency);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is { } reportByIdsModel)
            {
                // Only the ids are passed on; the print currency in the id-list payload is not
                // used here.
                await _purchaseOrderPrintService.PrintReport(reportByIdsModel.Ids);
            }
        }
        else if (model.ReportType == ReportTypes.ContainerLoadOrder)
        {
            var reportModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<ContainerLoadOrderDto, ContainerLoadOrderItemDto>>(model.PrintParams);
            if (reportModel is not null)
            {
                await _containerLoadTrackingPrintService.PrintReportByDto(
                    null,
                    reportModel.Model,
                    reportModel.Items,
                    false);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is { } reportByIdsModel)
            {
                // Only the ids are taken from the id-list payload.
                await _containerLoadTrackingPrintService.PrintReportByIds(reportByIdsModel.Ids);
            }
        }
        else if (model.ReportType == ReportTypes.ItemReceiptReport)
        {
            var reportModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>>(model.PrintParams);
            if (reportModel is not null)
            {
                await _itemReceiptPrintService.PrintReportByDto(
                    null,
                    reportModel.Model,
                    reportModel.Items,
                    false,
                    false);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is { } reportByIdsModel)
            {
                await _itemReceiptPrintService.PrintReport(null, reportByIdsModel.Ids);
            }
        }
        else if (model.ReportType == ReportTypes.BillReport)
        {
            // Follows the same two-shape order, but the id-list form uses a bill-specific model
            // that also carries PrintByDeposit.
            var dto = JsonExtensions.DeserializeOrNull<ReportRequestModel<BillDto, BillItemDto>>(model.PrintParams);
            if (dto != null)
            {
                await _billPrintService.PrintReportByDto(null, dto.Model, dto.Items, dto.PrintCurrency);
            }
            else
            {
                var reportByIdsModel = JsonExtensions.DeserializeOrNull<BillReportRequestByIdsModel>(model.PrintParams);
                if (reportByIdsModel != null)
                {
                    await _billPrintService.PrintReport(null, reportByIdsModel.Ids, reportByIdsModel.PrintCurrency, reportByIdsModel.PrintByDeposit);
                }
            }
        }
        else if (model.ReportType == ReportTypes.VendorCreditReport)
        {
            var reportModel = JsonExtensions.DeserializeOrNull<ReportRequestModel<VendorCreditDto, VendorCreditItemDto>>(model.PrintParams);
            if (reportModel is not null)
            {
                await _vendorCreditPrintService.PrintReportByDto(
                    null,
                    reportModel.Model,
                    reportModel.Items,
                    reportModel.PrintCurrency,
                    false);
            }
            else if (JsonExtensions.DeserializeOrNull<ReportRequestByIdsModel>(model.PrintParams) is { } reportByIdsModel)
            {
                await _vendorCreditPrintService.PrintReportByIds(reportByIdsModel.Ids);
            }
        }
        else if (model.ReportType == ReportTypes.ShippingRouteReport &&
                 JsonExtensions.DeserializeOrNull<BuildShippingRouteReportInputModel>(model.PrintParams) is { } buildModel)
        {
            // Shipping route reports pass the whole build model through; no printer setting is
            // checked for this type.
            await _shippingRoutePrintManager.PrintShippingRouteReportByIds(buildModel);
        }
    }
}

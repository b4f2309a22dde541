/*
 * Prints, saves and e-mails invoice reports, and prints the packing slips linked to an invoice.
 * Most public entry points first call SaveResultValid so the view model can quick-save pending
 * changes, and they stop if that returns false. Next, for saved non-estimate invoices, they load
 * the payment record and copy it into the invoice model. Last, they hand a parameter object to
 * InvoicePrintService. Packing slips come from ShipOrderService by invoice id; a ship order with
 * no packing items is first given one case-type packing line per eligible item. The e-mail paths
 * also gather linked sale order and packing slip ids for the mail parameters.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Report.ShipOrder;
using System.Collections.Generic;
using System.IO;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Files;
using OMS.Models.Shared.Packing;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using ReceivePaymentModel = OMS.Domain.Models.Payment.ReceivePaymentModel;

#nullable enable

namespace OMS.ViewModels.Invoice.Managers;

/// <summary>
/// Keeps no state of its own beyond the injected services; each call works on the invoice passed in
/// and changes its Model (Payment, Refund, PaymentParts) in place before the report is built.
/// </summary>
public class InvoiceReportsManager : IInvoiceReportsManager
{
    private readonly PaymentService _paymentService;
    private readonly MessageDialog _messageDialog;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly ShipOrderService _shipOrderService;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly PrinterSettingManager _printerSettingManager;

    public InvoiceReportsManager(
        PaymentService paymentService,
        MessageDialog messageDialog,
        InvoicePrintService invoicePrintService,
        ShipOrderService shipOrderService,
        ShipOrderPrintService shipOrderPrintService,
        PrinterSettingManager printerSettingManager)
    {
        _paymentService = paymentService;
        _messageDialog = messageDialog;
        _invoicePrintService = invoicePrintService;
        _shipOrderService = shipOrderService;
        _shipOrderPrintService = shipOrderPrintService;
        _printerSettingManager = printerSettingManager;
    }

    public async Task PrintReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl? window = null,
        ReceivePaymentModel? receivePaymentModel = null, bool notNeedSetPaymentParts = false)
    {
        // Standard print: no currency, unsorted items, with checkCopiesCount switched on.
        await PrintReportInternal(model, orderItems, expenses, window, receivePaymentModel, notNeedSetPaymentParts, false,
            checkCopiesCount: true);
    }

    public async Task PrintWithSortedItemsReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses,
        BaseChildControl? window = null, ReceivePaymentModel? receivePaymentModel = null,
        bool notNeedSetPaymentParts = false)
    {
        await PrintReportInternal(model, orderItems, expenses, window, receivePaymentModel, notNeedSetPaymentParts, false,
            sortItems: true, checkCopiesCount: true);
    }

    /// <summary>
    /// Unlike PrintReport, this sets quickPrint and leaves checkCopiesCount at its default of
    /// false.
    /// </summary>
    public async Task QuickPrintReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl? window = null,
        ReceivePaymentModel? receivePaymentModel = null, bool notNeedSetPaymentParts = false)
    {
        await PrintReportInternal(model, orderItems, expenses, window, receivePaymentModel, notNeedSetPaymentParts, false,
            quickPrint: true);
    }

    public async Task PrintCurrencyReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses,
        BaseChildControl? window = null, ReceivePaymentModel? receivePaymentModel = null,
        bool notNeedSetPaymentParts = false)
    {
        // Sets only printCurrency, so quickPrint, sortItems and checkCopiesCount all stay false.
        await PrintReportInternal(model, orderItems, expenses, window, receivePaymentModel, notNeedSetPaymentParts, true);
    }

    public async Task PrintPackingSlipReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model)
    {
        // Without an Id there is nothing to pass to LoadByInvoiceId, so the same message as the
        // empty result is shown.
        if (!model.Model.Id.HasValue)
        {
            _messageDialog.Show("There is no linked packing slips");
            return;
        }

        var shipOrders = await _shipOrderService.LoadByInvoiceId(model.Model.Id.Value);
        if (!shipOrders.Any())
        {
            _messageDialog.Show("There is no linked packing slips");
            return;
        }

        // Builds a default packing list for each order that has none: one Case entry per ship
        // order item, with Qty and OrderItemId copied. Cancelled items, SubCategory items and
        // Deposit items are skipped. For example, an order with three items, one cancelled and one
        // a deposit, gets one packing entry.
        foreach (var order in shipOrders.Where(order => order.PackingItems == null || order.PackingItems.Count == 0))
        {
            order.PackingItems = [.. order.ShipOrderItems
                .Where(x => x.Status != ShipOrderItemStatus.Cancel && x.ItemType != ItemType.SubCategory && x.ItemType != ItemType.Deposit) //exclude canceled and subcategory items
                .Select(x => new ShipOrderPackingItemDto
                {
                    FreightPacking = new FreightPackingDto { Type = FreightPackingType.Case },
                    Qty = x.Qty,
                    OrderItemId = x.Id,
                })];
        }

        // A single slip is printed with no printer name; the multi-order branch below always
        // passes one.
        if (shipOrders.Count == 1)
        {
            await _shipOrderPrintService.PrintReport(
                new BaseChildControl(),
                shipOrders[0],
                shipOrders[0].ShipOrderItems,
                false,
                true,
                null,
                checkCopiesCount: true);
        }
        else
        {
            // With several slips, one printer is used for the whole batch: the configured
            // InvoicePdfPrinter, or else the printer the user picks once in the dialog.
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.InvoicePdfPrinter;

            if (string.IsNullOrEmpty(selectedPrinter))
            {
                using var printerDialog = new System.Windows.Forms.PrintDialog();
                // If the dialog is cancelled, nothing is printed and no message is shown.
                if (printerDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var printerName = printerDialog.PrinterSettings.PrinterName;
                    foreach (var order in shipOrders)
                    {
                        // Each print is awaited in turn, so slips go out in the order
                        // LoadByInvoiceId returned them.
                        await _shipOrderPrintService.PrintReport(new BaseChildControl(), order, order.ShipOrderItems, false, false, printerName,
                            checkCopiesCount: true);
                    }
                }
            }
            else
            {
                foreach (var order in shipOrders)
                {
                    await _shipOrderPrintService.PrintReport(new BaseChildControl(), order, order.ShipOrderItems, false, false, selectedPrinter,
                        checkCopiesCount: true);
                }
            }
        }
    }

    public async Task SaveReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model, IList<InvoiceItemModel> orderItems,
        IList<InvoiceItemModel> expenses)
    {
        await SaveReportInternal(model, orderItems, expenses, false, false);
    }

    public async Task SaveReportWithSortedItems(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses)
    {
        await SaveReportInternal(model, orderItems, expenses, false, true);
    }

    public async Task QuickSaveReport(
        IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems,
        IList<InvoiceItemModel> expenses
        )
    {
        // Passes the same arguments as SaveReport: no currency and no sorting.
        await SaveReportInternal(model, orderItems, expenses, false, false);
    }

    public async Task SaveCurrencyReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model, IList<InvoiceItemModel> orderItems,
        IList<InvoiceItemModel> expenses)
    {
        await SaveReportInternal(model, orderItems, expenses, true, false);
    }

    /// <summary>
    /// Shared print path. The receivePaymentModel argument is accepted, but payments are always
    /// reloaded from PaymentService here.
    /// </summary>
    private async Task PrintReportInternal(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model,
        IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses,
        BaseChildControl? window = null, ReceivePaymentModel? receivePaymentModel = null,
        bool notNeedSetPaymentParts = false, bool printCurrency = false, bool quickPrint = false, bool sortItems = false, bool checkCopiesCount = false)
    {
        var saveResultValid = await SaveResultValid(model);
        if (!saveResultValid)
            return;

        // Estimates skip payment loading entirely. Non-estimates do so only once they have an Id.
        if (model.Model.Type != InvoiceType.Estimate)
        {
            if (model.Model.Id.HasValue)
            {
                var payment = await _paymentService.LoadPayments(new List<long> { model.Model.Id.Value }, withRefund: true);

                // When notNeedSetPaymentParts is true, PaymentParts keeps its current value, but
                // Payment and Refund are still refreshed below.
                if (!notNeedSetPaymentParts)
                    SetPaymentPartsToModel(model.Model, payment);

                model.Model.Payment = payment;
                // If no payment record comes back, Refund is reset to zero rather than left at its
                // old value.
                model.Model.Refund = payment?.Refund ?? decimal.Zero;
            }
        }

        // A fresh BaseChildControl stands in when the caller supplies no window.
        await _invoicePrintService.PrintReport(window ?? new BaseChildControl(), model.Model, orderItems, expenses, printCurrency, sortItems,
            quickPrint, checkCopiesCount: checkCopiesCount);
    }

    /// <summary>
    /// Replaces PaymentParts only when the invoice has an Id, a payment was loaded and
    /// WriteOffAmount is above zero; otherwise PaymentParts is left as it was. A "Write Off" line
    /// is appended last. For example, one check for 100 plus a write-off of 5 gives [Check …: 100,
    /// Write Off: 5].
    /// </summary>
    private void SetPaymentPartsToModel(Domain.Models.Invoice.InvoiceModel model, ReceivePaymentModel? payment = null)
    {
        if (!model.Id.HasValue || payment == null || payment.WriteOffAmount <= decimal.Zero)
            return;

        model.PaymentParts = GetPaymentParts(payment);
        model.PaymentParts.Add(new CommonPaymentPartDto
        {
            Name = "Write Off",
            Amount = payment.WriteOffAmount
        });
    }

    /// <summary>
    /// Flattens every payment source into a list of display lines, in a fixed order: checks, cards,
    /// cash, applied credits, customer credits, split payments. Null collections are skipped, and
    /// an empty payment gives an empty list.
    /// </summary>
    public IList<CommonPaymentPartDto> GetPaymentParts(ReceivePaymentModel payment)
    {
        var paymentParts = new List<CommonPaymentPartDto>();

        if (payment.WithChecks != null)
        {
            paymentParts.AddRange(payment.WithChecks.Select(x => new CommonPaymentPartDto { Amount = x.Amount, Name = "Check " + x.CheckNumber }));
        }

        if (payment.ByCards != null)
        {
            // Card lines carry CardType instead of a Name.
            paymentParts.AddRange(payment.ByCards.Select(x => new CommonPaymentPartDto { Amount = x.Amount, CardType = x.CardType }));
        }

        if (payment.InCash != null)
        {
            // Cash lines are numbered from 1 by the position IndexOf finds, so two cash entries
            // become "Cash 1" and "Cash 2".
            paymentParts.AddRange(payment.InCash.Select(x => new CommonPaymentPartDto { Amount = x.Amount, Name = $"Cash {payment.InCash.IndexOf(x) + 1}" }));
        }

        // Apply Credits
        if (payment.CreditAmounts != null)
        {
            paymentParts.AddRange(payment.CreditAmounts.Select(x => new CommonPaymentPartDto { Amount = x.Amount, Name = "Credit" }));
        }

        // Generate Refund
        if (payment.CustomerCredits != null)
        {
            // Customer credit lines take their label from each credit's own CreditName.
            paymentParts.AddRange(payment.CustomerCredits.Select(x => new CommonPaymentPartDto { Amount = x.Amount, Name = x.CreditName }));
        }

        // Payment Split
        if (payment.SplitPayments != null)
        {
            paymentParts.AddRange(payment.SplitPayments.Select(x => new CommonPaymentPartDto { Amount = x.Amount, Name = "Split" }));
        }

        return paymentParts;
    }

    /// <summary>
    /// This overload does not quick-save. It sets only PaymentParts, not Payment or Refund, which
    /// the print path does set.
    /// </summary>
    public async Task EmailReport(Domain.Models.Invoice.InvoiceModel model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses)
    {
        if (model.Id.HasValue)
        {
            var payment = await _paymentService.LoadPayments(new List<long> { model.Id.Value }, withRefund: true);
            SetPaymentPartsToModel(model, payment);
        }

        var additionalFiles = new List<string>();
        var linkedSources = new List<LinkedAttachmentSourceModel>();

        if (model.Id.HasValue)
        {
            if (model.OrderItems?.Any() == true)
            {
                // Each distinct sale order id found on the invoice items becomes one SaleOrder
                // source; items with SaleOrderId 7, 7 and 9 give two sources.
                linkedSources.AddRange(model.OrderItems.Where(x => x.SaleOrderId.HasValue).Select(x => x.SaleOrderId).Distinct().Select(x => new LinkedAttachmentSourceModel
                {
                    LinkedSourceId = x,
                    SourceType = StorageSourceType.SaleOrder,
                }));
            }

            var salesOrders = await _shipOrderService.LoadByInvoiceId(model.Id.Value);
            // Every ship order linked to the invoice is added as a ShipOrderPackingSlip source.
            linkedSources.AddRange(salesOrders.Select(x => x.Id).Distinct().Select(x => new LinkedAttachmentSourceModel
            {
                LinkedSourceId = x,
                SourceType = StorageSourceType.ShipOrderPackingSlip
            }));
        }

        // Entries without an id are dropped, and the rest become id/type pairs. The same id can
        // appear twice if it is linked under two source types.
        var linkedSourcesMap = linkedSources.Where(x => x.LinkedSourceId.HasValue).Select(x => new KeyValuePair<long, StorageSourceType>(x.LinkedSourceId!.Value, x.SourceType))
            .ToList();

        // Plain e-mail: no currency and unsorted items.
        var modelParsed = GetReportParamModel(model, orderItems, expenses, false);

        modelParsed.AdditionalFiles = additionalFiles.ToArray();
        modelParsed.LinkedSources = linkedSourcesMap;

        await _invoicePrintService.EmailReport(modelParsed);
    }

    /// <summary>
    /// Quick-saves first, then defers to the overload that takes the bare invoice model.
    /// </summary>
    public async Task EmailReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses)
    {
        var saveResultValid = await SaveResultValid(model);

        if (!saveResultValid)
            return;

        await EmailReport(model.Model, orderItems, expenses);
    }

    /// <summary>
    /// Unlike EmailReport, this also exports each linked ship order's packing slip to a file and
    /// adds those files to the e-mail parameters.
    /// </summary>
    public async Task EmailCurrencyReport(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses)
    {
        var saveResultValid = await SaveResultValid(model);

        if (!saveResultValid)
            return;

        // The exported packing slip paths are gathered here and passed into the e-mail parameters
        // built below.
        var additionalFiles = new List<string>();
        var linkedSources = new List<LinkedAttachmentSourceModel>();

        if (model.Model.Id.HasValue)
        {
            var payment = await _paymentService.LoadPayments(new List<long> { model.Model.Id.Value }, withRefund: true);
            SetPaymentPartsToModel(model.Model, payment);

            if (model.Model.OrderItems?.Any() == true)
            {
                linkedSources.AddRange(model.Model.OrderItems.Where(x => x.SaleOrderId.HasValue).Select(x => x.SaleOrderId).Distinct().Select(x => new LinkedAttachmentSourceModel
                {
                    LinkedSourceId = x,
                    SourceType = StorageSourceType.SaleOrder,
                }));
            }

            // No Distinct is applied here, so each returned ship order adds its own packing slip
            // source and its own exported file.
            var saleOrders = await _shipOrderService.LoadByInvoiceId(model.Model.Id.Value);

            // Export ShipOrderPrintService Packing Slip report
            foreach (var order in saleOrders)
            {
                // Same default packing rule as PrintPackingSlipReport, so the exported slip
                // matches a printed one.
                if (order.PackingItems == null || order.PackingItems.Count == 0)
                {
                    order.PackingItems = [.. order.ShipOrderItems
                        .Where(x => x.Status != ShipOrderItemStatus.Cancel && x.ItemType != ItemType.SubCategory && x.ItemType != ItemType.Deposit)   //exclude canceled and subcategory items
                        .Select(x => new ShipOrderPackingItemDto
                        {
                            FreightPacking = new FreightPackingDto { Type = FreightPackingType.Case },
                            Qty = x.Qty,
                            OrderItemId = x.Id
                        })];
                }

                // Slips are exported with currency under ApplicationData/<AppName setting, or
                // "OMS">/Reports.
                var reportParameter = new ShipOrderReportParam
                {
                    Model = order,
                    PrintCurrency = true,
                    Items = order.ShipOrderItems,
                    Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.Configuration.ConfigurationManager.AppSettings["AppName"] ?? "OMS", "Reports")
                };

                // Exports run one after another; each returned path is attached and the order is
                // linked as a packing slip source.
                var packingSlipPath = await _shipOrderPrintService.SaveReport(reportParameter);
                additionalFiles.Add(packingSlipPath);
                linkedSources.Add(new LinkedAttachmentSourceModel
                {
                    LinkedSourceId = order.Id,
                    SourceType = StorageSourceType.ShipOrderPackingSlip
                });
            }
        }

        // The invoice itself is rendered with currency; the packing slip files are attached next
        // to it.
        var modelParsed = GetReportParamModel(model.Model, orderItems, expenses, printCurrency: true);
        modelParsed.AdditionalFiles = additionalFiles.ToArray();
        modelParsed.LinkedSources = linkedSources.Where(x => x.LinkedSourceId.HasValue)
            .Select(x => new KeyValuePair<long, StorageSourceType>(x.LinkedSourceId!.Value, x.SourceType)).ToList();

        await _invoicePrintService.EmailReport(modelParsed);
    }

    /// <summary>
    /// Bundles the invoice and its lists into the print service's parameter type. Only
    /// SaveReportWithSortedItems passes sortItems as true.
    /// </summary>
    private BaseOrderReportParam<Domain.Models.Invoice.InvoiceModel, InvoiceItemModel> GetReportParamModel(
        Domain.Models.Invoice.InvoiceModel model,
        IList<InvoiceItemModel> orderItems,
        IList<InvoiceItemModel> expenses,
        bool printCurrency,
        bool sortItems = false)
    {
        return new BaseOrderReportParam<Domain.Models.Invoice.InvoiceModel, InvoiceItemModel>
        {
            Model = model,
            Items = orderItems,
            Expenses = expenses,
            PrintCurrency = printCurrency,
            SortItems = sortItems,
        };
    }

    private async Task SaveReportInternal(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model, IList<InvoiceItemModel> orderItems,
        IList<InvoiceItemModel> expenses, bool printCurrency, bool sortItems)
    {
        var saveResultValid = await SaveResultValid(model);

        if (!saveResultValid)
            return;

        // Non-estimates need an Id at this point; Id!.Value throws InvalidOperationException if it
        // is still null. Refund is not refreshed on this path, unlike printing.
        if (model.Model.Type != InvoiceType.Estimate)
        {
            var payment = await _paymentService.LoadPayments(new List<long> { model.Model.Id!.Value }, withRefund: true);
            SetPaymentPartsToModel(model.Model, payment);
            model.Model.Payment = payment;
        }

        var modelParsed = GetReportParamModel(model.Model, orderItems, expenses, printCurrency, sortItems);
        await _invoicePrintService.SaveReport(modelParsed);
    }

    /// <summary>
    /// Callers go on only when the view model's CheckChangedAndQuickSave returns true.
    /// </summary>
    private async Task<bool> SaveResultValid(IAskAndQuickSaveViewModel<Domain.Models.Invoice.InvoiceModel> model)
    {
        return await model.CheckChangedAndQuickSave();
    }
}

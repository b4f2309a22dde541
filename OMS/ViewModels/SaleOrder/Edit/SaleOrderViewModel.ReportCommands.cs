/*
 * Prints, emails and saves to PDF the reports of the ship orders and item shipping orders linked
 * to a sale order's payment terms, and exposes the report commands the view binds to. Each of the
 * three payment-term handlers accepts either one row view model, meaning a single order, or a
 * BusinessObjectType, meaning every related order of that type taken from
 * RelatedPaymentTermOrders. It then dispatches by order type to the ship order or item shipping
 * services. Each handler calls Wait() first and Wait(false) in a finally block, so the busy state
 * is cleared on early returns and on exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using Microsoft.Win32;
using NLog;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.ItemShipping;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Report.ItemShipping;
using OMS.ViewModels.Core.Report.ShipOrder;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.List;
using OMS.ViewModels.ShipOrders;
using Newtonsoft.Json;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        IInvoiceDetailedPanelParent,
        ISaleOrderViewModel,
        ICustomerHoldOrder, IContainsMarkerDetailedPanel, IAddFreightParentViewModel, ICustomerPaymentBasedViewModel, IHandleEscOrder
    {
        /// <summary>
        /// Returns false only when no order id was collected, and true otherwise. For example, if
        /// the model is BusinessObjectType.ShipOrder and the related rows hold ids 5, 5 and 7, ids
        /// becomes [5, 7] and one print call covers both orders. A row of any other order type
        /// leaves ids empty, so the method returns false.
        /// </summary>
        private async Task<bool> PrintPaymentTermsOrderReport(object model)
        {
            try
            {
                Wait();

                // Printer settings are read once. Only the ship order branch uses them, taking the
                // packing slip printer and its collate flag.
                var printSettings = _printerSettingManager.Settings;
                var ids = new List<long>();
                // Stays null when the model is neither a row view model nor a BusinessObjectType.
                // In that case ids is also empty and the count check returns false.
                BusinessObjectType? type = null;
                if (model is SaleOrderPaymentTermOrderViewModel saleOrderPaymentTermOrderViewModel)
                {
                    type = saleOrderPaymentTermOrderViewModel.OrderType;
                    // Only ShipOrder and ItemShippingOrder rows add an id. Any other row type
                    // leaves the list empty.
                    if (type.Value == BusinessObjectType.ShipOrder)
                    {
                        ids.Add(saleOrderPaymentTermOrderViewModel.OrderId);
                    }
                    else if (type.Value == BusinessObjectType.ItemShippingOrder)
                        ids.Add(saleOrderPaymentTermOrderViewModel.OrderId);
                }
                else if (model is BusinessObjectType objType)
                {
                    type = objType;
                    ids = RelatedPaymentTermOrders.Where(x => x.OrderType == objType).Select(x => x.OrderId).Distinct().ToList();
                }

                // This return sits inside the try block, so the finally block still runs
                // Wait(false).
                if (ids.Count == 0) return false;

                if (type != null)
                {
                    switch (type.Value)
                    {
                        case BusinessObjectType.ShipOrder:
                            // A single call prints every collected id together, using the saved
                            // packing slip printer and its collate setting.
                            await _shipOrderPrintManager.PrintReport(null, ids, printSettings.PackingSlipPdfPrinter, false, false, true, printSettings.PackingSlipPdfPrinterCollate);
                            break;
                        case BusinessObjectType.ItemShippingOrder:
                            // Passes this sale order's Id along with the ids, so the item shipping
                            // report is produced in the context of this order.
                            await _itemShippingPrintService.PrintReportByIds(ids, null, true, this.Id);
                            break;
                    }
                }
            }
            finally
            {
                Wait(false);
            }
            return true;
        }

        /// <summary>
        /// A single row emails that order's report directly through the helper for its type. A
        /// BusinessObjectType instead opens the bulk send panel, listing each related order of that
        /// type once. Always returns true, including when the row type matches no case or no orders
        /// exist.
        /// </summary>
        private async Task<bool> EmailPaymentTermsOrderReport(object model)
        {
            try
            {
                Wait();

                if (model is SaleOrderPaymentTermOrderViewModel saleOrderPaymentTermOrderViewModel)
                {
                    switch (saleOrderPaymentTermOrderViewModel.OrderType)
                    {
                        case BusinessObjectType.ShipOrder:
                            await EmailShipOrderReport(saleOrderPaymentTermOrderViewModel.OrderId);
                            break;
                        case BusinessObjectType.ItemShippingOrder:
                            await EmailItemShippingReport(saleOrderPaymentTermOrderViewModel.OrderId);
                            break;
                    }
                }
                else if (model is BusinessObjectType type)
                {
                    // As in print and save, orders are made distinct by id, so an order linked by
                    // several rows appears once in the bulk panel.
                    var orders = RelatedPaymentTermOrders.Where(x => x.OrderType == type).GroupBy(x => x.OrderId).Select(g => g.First()).ToList();
                    if (orders.Count > 0)
                    {
                        var emails = new List<EmailModel>();
                        // The panel is initialized on first use only; later calls reuse the
                        // initialized panel.
                        if (!BulkSendEmailPanel.IsInitialized)
                        {
                            await BulkSendEmailPanel.Initialize();
                        }

                        // Stays null for types other than the two handled here. Every order in the
                        // bulk list carries the same JSON string.
                        string additionalJson = null;
                        switch (type)
                        {
                            case BusinessObjectType.ShipOrder:
                                additionalJson = JsonConvert.SerializeObject(new ShipOrderEmailAdditionalModel(false, true));
                                break;
                            case BusinessObjectType.ItemShippingOrder:
                                // Prefills order info but not the recipients by customer, and ties
                                // the notification to this sale order with deposit printing.
                                additionalJson = JsonConvert.SerializeObject(new ItemShippingOrderNotificationInfo()
                                {
                                    PrefillOrderInfo = true,
                                    PrefillSendToByCustomer = false,
                                    SaleOrderId = Id,
                                    PrintByDeposit = true,
                                });
                                break;
                        }

                        // Every listed order is attributed to the currently selected customer; a
                        // customer whose Id is null gives OwnerId 0. The panel uses the Deposit
                        // template and groups the mail by order.
                        this.BulkSendEmailPanel.Show(new BulkSendEmailModel()
                        {
                            Orders = orders.Select(x => new BulkSendEmailOrderModel()
                            {
                                OrderId = x.OrderId,
                                OrderNumber = x.OrderNumber,
                                OwnerId = SelectedCustomer.Id ?? 0,
                                OwnerName = SelectedCustomer.Name,
                                AdditionalInfoJSON = additionalJson
                            }),
                            ObjectType = type,
                            EmailTemplateActionType = EmailTemplateActionType.Deposit,
                            GroupByOrders = true
                        });

                        await _emailService.Save(emails, true);
                    }
                }
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Loads the ship order fresh from the service, so the email reflects the stored order. If
        /// none is found, nothing is emailed and no message is shown. The report items are the ship
        /// order's own items, printed by deposit.
        /// </summary>
        private async Task EmailShipOrderReport(long orderId)
        {
            var shipOrder = await _shipOrderService.Get(orderId);
            if (shipOrder == null) return;

            var printParam = new ShipOrderReportParam()
            {
                Model = shipOrder,
                Items = shipOrder.ShipOrderItems,
                PrintByDeposit = true,
            };
            await _shipOrderPrintService.EmailReport(printParam);
        }
        /// <summary>
        /// Loads the item shipping order fresh and emails its report, linked to this sale order and
        /// printed by deposit. A missing order silently ends the call.
        /// </summary>
        private async Task EmailItemShippingReport(long orderId)
        {
            var itemShippingModel = await _itemShippingOrderService.Load(orderId);
            if (itemShippingModel == null) return;

            var printParam = new ItemShippingReportParam()
            {
                Model = itemShippingModel,
                Items = itemShippingModel.Items,
                SaleOrderId = this.Id,
                PrintByDeposit = true,
            };
            await _itemShippingPrintService.EmailReport(printParam);
        }

        /// <summary>
        /// Chooses the file name from the case. A single ship order row numbered 1042 suggests
        /// "PackingSlip_1042.pdf", while the bulk case uses the sale order's Number, for example
        /// "SO100_PackingSlips.pdf". Returns false for unhandled types or when no id is found.
        /// Returns true once the dialog is shown, whether the user saves or cancels.
        /// </summary>
        private async Task<bool> SavePaymentTermsOrderReport(object model)
        {
            try
            {
                Wait();

                List<long> ids = new List<long>();
                // Every path that reaches the dialog has assigned both type and name; all other
                // paths return before it.
                BusinessObjectType type;
                string name;
                if (model is SaleOrderPaymentTermOrderViewModel saleOrderPaymentTermOrderViewModel)
                {
                    type = saleOrderPaymentTermOrderViewModel.OrderType;
                    switch (type)
                    {
                        case BusinessObjectType.ShipOrder:
                            ids.Add(saleOrderPaymentTermOrderViewModel.OrderId);
                            name = $"PackingSlip_{saleOrderPaymentTermOrderViewModel.OrderNumber}.pdf";
                            break;
                        case BusinessObjectType.ItemShippingOrder:
                            ids.Add(saleOrderPaymentTermOrderViewModel.OrderId);
                            name = $"Item_Shipping_{saleOrderPaymentTermOrderViewModel.OrderNumber}.pdf";
                            break;
                        default:
                            return false;
                    }
                }
                else if (model is BusinessObjectType type2)
                {
                    type = type2;
                    ids = RelatedPaymentTermOrders.Where(x => x.OrderType == type2).Select(x => x.OrderId).Distinct().ToList();
                    switch (type)
                    {
                        case BusinessObjectType.ShipOrder:
                            name = $"{Number}_PackingSlips.pdf";
                            break;
                        case BusinessObjectType.ItemShippingOrder:
                            name = $"{Number}_Item_Shippings.pdf";
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }

                // A bulk request with no related orders of the type returns here, before any
                // dialog appears.
                if (ids.Count == 0) return false;

                var sfd = new SaveFileDialog
                {
                    FileName = name,
                    Filter = "PDF|*.pdf"
                };

                // ShowDialog returns a nullable bool. Only an explicit confirm writes the file; a
                // cancel falls through and the method returns true.
                if (sfd.ShowDialog() == true)
                {
                    Stream stream = null;

                    switch (type)
                    {
                        case BusinessObjectType.ShipOrder:
                            // A single stream holds the report for all collected ship order ids.
                            stream = await _shipOrderReportService.CreateOrderReportByShipOrderIds(ids, false);
                            break;
                        case BusinessObjectType.ItemShippingOrder:
                            // As in printing, item shipping reports are built with this sale
                            // order's Id.
                            stream = await _itemShippingPrintService.CreateOrderReportByIds(ids, null, true, Id);
                            break;
                        default:
                            return false;
                    }

                    // Both streams are disposed after the copy. File.Create replaces any existing
                    // file at the chosen path.
                    using (stream)
                    using (var fileStream = File.Create(sfd.FileName))
                    {
                        // Rewinding makes the copy start at the first byte, whatever position the
                        // returned stream was left at.
                        stream.Seek(0, SeekOrigin.Begin);
                        await stream.CopyToAsync(fileStream);
                    }

                    // Hands the saved path to the dialog helper only after the file is fully
                    // written and closed.
                    _dialogHelper.OpenFolder(sfd.FileName);
                }
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Each command pairs an execute method with a can-execute predicate. The print and save
        /// report commands share CanPrint, so they are enabled and disabled together.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> PrintCombineInvoiceReportCommand => GetAsyncCommand(() => PrintCombineInvoiceReportCommand, PrintCombineInvoiceReport, CanPrint);
        /// <summary>
        /// Unlike the print commands, this command is gated by CanExportItemBarcodes, defined
        /// below.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes, CanExportItemBarcodes);

        public AsyncDelegateCommand<BaseChildControl> PrintCurrencyReportCommand => GetAsyncCommand(() => PrintCurrencyReportCommand, PrintCurrencyReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> QuickPrintReportCommand => GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport, CanPrint);
        /// <summary>
        /// The sales receipt command has its own predicate instead of CanPrint.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintSalesReceiptCommand => GetAsyncCommand(() => PrintSalesReceiptCommand, PrintSalesReceipt, CanPrintSalesReceipt);
        /// <summary>
        /// The only command here built with GetCommand, as a DelegateCommand rather than an async
        /// command.
        /// </summary>
        public DelegateCommand PrintTinyLabelCommand => GetCommand(() => PrintTinyLabelCommand, PrintTinyLabel, CanPrint);
        /// <summary>
        /// No can-execute predicate is passed, so this predicate does not restrict the command.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintSpecSheetReportCommand => GetAsyncCommand(() => PrintSpecSheetReportCommand, PrintSpecSheetReport);
        public AsyncDelegateCommand<BaseChildControl> SaveReportCommand => GetAsyncCommand(() => SaveReportCommand, SaveReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> SaveCombineInvoiceReportCommand => GetAsyncCommand(() => SaveCombineInvoiceReportCommand, SaveCombineInvoiceReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> QuickSaveReportCommand => GetAsyncCommand(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> SaveCurrencyReportCommand => GetAsyncCommand(() => SaveCurrencyReportCommand, SaveCurrencyReport, CanPrint);
        public AsyncDelegateCommand<BaseChildControl> SaveSalesReportCommand => GetAsyncCommand(() => SaveSalesReportCommand, SaveSalesReport, CanPrint);

        /// <summary>
        /// Like the spec sheet print command, it is built without a can-execute predicate.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SaveSpecSheetReportCommand => GetAsyncCommand(() => SaveSpecSheetReportCommand, SaveSpecSheetReport);
        /// <summary>
        /// All three email commands, including the one sent to 3PL, share the CanEmail predicate.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand => GetAsyncCommand(() => EmailReportCommand, EmailReport, CanEmail);
        public AsyncDelegateCommand<BaseChildControl> EmailCurrencyReportCommand => GetAsyncCommand(() => EmailCurrencyReportCommand, EmailCurrencyReport, CanEmail);
        public AsyncDelegateCommand<BaseChildControl> EmailTo3PlCommand => GetAsyncCommand(() => EmailTo3PlCommand, EmailTo3Pl, CanEmail);

        // The barcode export is built on the server from the saved order, so an unsaved order has
        // nothing to export.
        private bool CanExportItemBarcodes() => Model?.Id != null;
    }
}

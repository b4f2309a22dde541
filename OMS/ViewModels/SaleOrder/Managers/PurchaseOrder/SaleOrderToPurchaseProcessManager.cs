/*
 * Finishes the purchase-order side of a saved sale order, driven by the choices in a
 * CheckPriceCostModel. It either loads or approves the draft purchase orders linked to the sale
 * order, which yields a list of purchase-order ids. It optionally emails each of those purchase
 * orders with a vendor-specific or shared template. It then sends a FilterPo message on the UI
 * dispatcher so the purchase-order list opens on a matching bucket and tab for the sale order
 * number.
 */
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation.Messages;

namespace OMS.ViewModels.SaleOrder.Managers.PurchaseOrder;

public class SaleOrderToPurchaseProcessManager
{
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly PurchaseOrderPrintService _purchaseOrderPrintService;
    private readonly LoggerFactory _loggerFactory;
    private readonly Messenger _messenger;

    public SaleOrderToPurchaseProcessManager(PurchaseOrderService purchaseOrderService, PurchaseOrderPrintService purchaseOrderPrintService,
        LoggerFactory loggerFactory, Messenger messenger)
    {
        _purchaseOrderService = purchaseOrderService;
        _purchaseOrderPrintService = purchaseOrderPrintService;
        _loggerFactory = loggerFactory;
        _messenger = messenger;
    }

    /// <summary>
    /// Returns false only when checkPriceCostModel is null, and true after a normal run. Exceptions
    /// are logged and rethrown rather than turned into false.
    /// </summary>
    public async Task<bool> ProcessPurchases(SaveSaleOrderResultModel saveResult, string saleOrderNumber, CheckPriceCostModel? checkPriceCostModel)
    {
        try
        {
            if (checkPriceCostModel is not null)
            {
                IList<long> ids;
                // SkipPOProcessing decides between just listing the draft orders and approving
                // them. Either call returns the ids that the email and navigation steps use.
                if (checkPriceCostModel.SkipPOProcessing)
                    ids = await _purchaseOrderService.LoadDraftPurchaseOrdersBySaleOrder(saveResult.SaleOrderId);
                else
                    ids = await _purchaseOrderService.ApproveDraftPurchaseOrdersBySaleOrder(saveResult.SaleOrderId);

                // Emails go out only when sending is not skipped and approval-time sending is
                // enabled. Each order is reloaded in full to get its vendor, items and expenses.
                if (!checkPriceCostModel.SkipEmailSending && checkPriceCostModel.ApprovedSendEmail)
                    foreach (var id in ids)
                    {
                        var poModel = await _purchaseOrderService.Get(id);
                        // A template chosen for the order's vendor takes precedence. For each
                        // field, a null vendor value falls back to the shared template, subject or
                        // text on checkPriceCostModel.
                        var emailTemplate =
                            checkPriceCostModel.ApproveVendorQuoteModel?.FirstOrDefault(x => x.VendorId == poModel.Vendor.Id)?.EmailTemplate;
                        var emailModel = new SendEmailExtModel()
                        {
                            EmailTemplate = emailTemplate ?? checkPriceCostModel?.EmailTemplate,
                            Subject = emailTemplate?.Subject ?? checkPriceCostModel?.Subject,
                            Body = emailTemplate?.EmailText ?? checkPriceCostModel?.EmailText,
                        };
                        // Only expenses flagged ShowOnPdf are included in the emailed report.
                        var expensesToPrint = poModel.PurchaseOrderExpenses.Where(x => x.ShowOnPdf).ToList();
                        await _purchaseOrderPrintService.EmailReportInBackground(poModel, poModel.OrderItems, expensesToPrint, checkPriceCostModel.OpenOutlook, emailModel);
                    }

                // Navigation happens only when at least one purchase order was returned. With
                // none, no message is sent and the method still returns true.
                if (ids.Count > 0)
                {
                    var poList = await _purchaseOrderService.LoadShortOrdersByIds(ids);

                    PurchaseOrderBucket? purchaseOrderBucket;
                    PurchaseOrderListTab? purchaseOrderTab;
                    // Skipped processing points to New/Drafts. Otherwise, if any order is not
                    // Completed, the target is InProcess/Open, and only when every order is
                    // Completed is it Completed/Completed. For example, statuses {Completed,
                    // InProcess} give InProcess/Open.
                    if (checkPriceCostModel?.SkipPOProcessing ?? false)
                    {
                        purchaseOrderBucket = PurchaseOrderBucket.New;
                        purchaseOrderTab = PurchaseOrderListTab.Drafts;
                    }
                    else if (poList.Count(x => x.Bucket != PurchaseOrderBucket.Completed) > 0)
                    {
                        purchaseOrderBucket = PurchaseOrderBucket.InProcess;
                        purchaseOrderTab = PurchaseOrderListTab.Open;
                    }
                    else
                    {
                        purchaseOrderBucket = PurchaseOrderBucket.Completed;
                        purchaseOrderTab = PurchaseOrderListTab.Completed;
                    }

                    // The message is sent synchronously on the WPF dispatcher thread. When
                    // Application.Current is null, nothing is sent.
                    Application.Current?.Dispatcher.Invoke(() =>
                        _messenger.Send(EventMessageTypes.FilterPo, new FilterPoMessage
                        {
                            Bucket = purchaseOrderBucket,
                            Tab = purchaseOrderTab,
                            SaleOrderNumber = saleOrderNumber
                        }));
                }
            }
            else
            {
                return false;
            }
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e);
            throw;
        }

        return true;
    }
}

/*
 * Report parameters for a purchase order, made of the base order report parameters plus the
 * order's list of expenses.
 */
using OMS.Domain.Models.PurchaseOrders;
using OMS.ViewModels.Core.Report;
using System.Collections.Generic;

namespace OMS.Helpers.Report.Models;

public class PurchaseOrderReportParam : BaseOrderReportParam<PurchaseOrderModel, PurchaseOrderItemShortModel>
{
    public IList<PurchaseOrderExpenseModel> Expenses { get; set; }
}

/*
 * Returns the transaction completed dialog's choices: lists of document types to print, email or
 * create orders for, and a copy count.
 */
using System.Collections.Generic;
using OMS.Domain.Enums.Orders;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleTransactionCompletedDialogResultModel
{
    public IList<OrderPrintDialogTypes> ToPrint { get; set; }

    public IList<OrderPrintDialogTypes> ToEmail { get; set; }

    public IList<OrderPrintDialogTypes> ToCreateOrder { get; set; }

    public int CopiesCount { get; set; }
}

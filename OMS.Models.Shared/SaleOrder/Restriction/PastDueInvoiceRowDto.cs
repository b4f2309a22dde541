/*
 * One overdue invoice: its number, date, days overdue and remaining open balance.
 */
using System;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class PastDueInvoiceRowDto
{
    public string InvoiceNumber { get; set; }

    public DateTime InvoiceDate { get; set; }

    public int OverdueDays { get; set; }

    public decimal OpenBalance { get; set; }
}

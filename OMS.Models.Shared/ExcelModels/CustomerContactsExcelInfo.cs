/*
 * Holds one contact row of a spreadsheet. It names the customer the contact belongs to and gives
 * the contact's title, group, phones, fax and email. Five Copy flags cover sale orders, ship
 * orders, invoices, statements and payment links. The row also carries the Qb id and sync token
 * and its error state.
 */
namespace OMS.Models.Shared.ExcelModels;

public class CustomerContactsExcelInfo
{
    public string CustomerName { get; set; }
    public string ContactName { get; set; }
    public string Title { get; set; }
    public string ContactGroupName { get; set; }
    public string Phone { get; set; }
    public string Mobile { get; set; }
    public string Fax { get; set; }
    public string Email { get; set; }
    public bool CopySaleOrder { get; set; }
    public bool CopyShipOrder { get; set; }
    public bool CopyInvoice { get; set; }
    public bool CopyStatements { get; set; }
    public bool CopyPaymentLinks { get; set; }

    public string QBId { get; set; }
    public string QBSyncToken { get; set; }

    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}

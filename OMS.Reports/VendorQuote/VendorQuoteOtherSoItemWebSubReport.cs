/*
 * Renders a second item table for a vendor quote with the same column rules as the quote items
 * sub-report: rate and amount text built from expressions, item name and unit-of-measure columns
 * dropped from body and header tables together when HideItemName or HideUom is set, and a fixed
 * width for the number column in both tables.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Shared.Common;
using System.ComponentModel;

namespace OMS.Reports.VendorQuote;

public partial class VendorQuoteOtherSoItemWebSubReport : XtraReport, IItemConfigurableReport
{
    public bool HideItemName { get; set; }
    public bool HideUom { get; set; }
    
    public VendorQuoteOtherSoItemWebSubReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // Gives empty text for a null Rate or Amount, otherwise the RoundConstants rate or total
        // format.
        xrTableCellRate.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Rate]), '', FormatString('{RoundConstants.RateWithCurrencySymbolStringFormat}', [Rate]))"));
        xrTableCellAmount.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Amount]), '', FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [Amount]))"));


        xrOtherItemsTable.BeginInit();
        foreach (var row in xrOtherItemsTable.Rows)
        {
            if (row is not XRTableRow tableRow) continue;
            if (HideItemName)
            {
                tableRow.DeleteCell(xrTableCellItemName);
            }

            if (HideUom)
            {
                tableRow.DeleteCell(xrTableCellUom);
            }
        }
        xrOtherItemsTable.EndInit();
        
        // Header cells are deleted under the same flags as the body cells so each title stays over
        // its own column.
        xrHeaderOtherItemsTable.BeginInit();
        foreach (var row in xrHeaderOtherItemsTable.Rows)
        {
            if (row is not XRTableRow tableRow) continue;
            if (HideItemName)
            {
                tableRow.DeleteCell(xrTableItemNameTitle);
            }

            if (HideUom)
            {
                tableRow.DeleteCell(xrTableCellUomTitle);
            }
        }
        xrHeaderOtherItemsTable.EndInit();
        
        xrTableCellNumber.BeforePrint -= xrTableCellNumber_BeforePrint;
        xrTableCellNumber.BeforePrint += xrTableCellNumber_BeforePrint;
        xrTableCellNumberTitle.BeforePrint -= xrTableCellNumber_BeforePrint;
        xrTableCellNumberTitle.BeforePrint += xrTableCellNumber_BeforePrint;
        
        this.SetHebrew();
    }

    private void xrTableCellNumber_BeforePrint(object sender, CancelEventArgs e)
    {
        if (sender is XRTableCell cell)
        {
            // Both the number cell and its title use this handler, so the column is 34 wide in
            // header and body alike.
            cell.Width = 34;
        }
    }
}

/*
 * Renders the item rows of a vendor quote as a body table with a matching header table, with rate
 * and amount text built from expressions. Before printing, the item name and unit-of-measure
 * columns are removed from both tables when HideItemName or HideUom is set, so header and body
 * keep the same columns, and the number cells in both get one fixed width. The description cell is
 * styled per data row: header rows bold, others regular, with top padding chosen from the current
 * and previous rows.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.VendorQuoteReport.Web;
using OMS.Shared.Common;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraPrinting;
using Drawing = DevExpress.Drawing;

namespace OMS.Reports.VendorQuote;

public partial class VendorQuoteItemsWebSubReport : XtraReport, IItemConfigurableReport
{
    public bool HideItemName { get; set; }
    public bool HideUom { get; set; }
    
    public VendorQuoteItemsWebSubReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        // A null Rate prints as an empty cell rather than a formatted zero; otherwise the value
        // goes through the rate format string from RoundConstants, and Amount below uses the total
        // format the same way.
        xrTableCellRate.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Rate]), '', FormatString('{RoundConstants.RateWithCurrencySymbolStringFormat}', [Rate]))"));
        xrTableCellAmount.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Amount]), '', FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [Amount]))"));


        // BeginInit and EndInit bracket the cell deletions so the table settles its layout once
        // after they are done.
        xrQuoteItemsTable.BeginInit();
        foreach (var row in xrQuoteItemsTable.Rows)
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
        xrQuoteItemsTable.EndInit();
        
        xrHeaderQuoteItemsTable.BeginInit();
        foreach (var row in xrHeaderQuoteItemsTable.Rows)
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
        xrHeaderQuoteItemsTable.EndInit();
        
        // Removing the handler before adding it keeps a single subscription per cell even if
        // OnBeforePrint runs more than once.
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
            cell.Width = 34;
        }
    }
    
    private void xrTableCellDescription_BeforePrint(object sender, CancelEventArgs e)
    {
        var current = GetCurrentRow() as VendorQuoteWebDataSourceItemRow;
        var isFisrt = current == GetPreviousRow();
        if (current == null)
            return;

        var cell = sender as XRTableCell;

        // Header rows get a top padding of 30 to set them apart from the rows above, except when
        // isFisrt is true (the current row equals the row GetPreviousRow returns), where the top
        // padding is 10 like ordinary rows.
        if (current.IsHeader)
        {
            cell.Padding = isFisrt
                ? new PaddingInfo(8, 8, 10, 8)
                : new PaddingInfo(8, 8, 30, 8);
            cell.Font = new Drawing.DXFont("Segoe UI", 9, Drawing.DXFontStyle.Bold, Drawing.DXGraphicsUnit.Point);
        }
        else
        {
            cell.Padding = new PaddingInfo(8, 8, 10, 8);
            cell.Font = new Drawing.DXFont("Segoe UI", 9, Drawing.DXFontStyle.Regular, Drawing.DXGraphicsUnit.Point);
        }
    }
}

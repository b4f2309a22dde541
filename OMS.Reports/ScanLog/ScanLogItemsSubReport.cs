/*
 * Prints scan log item rows and their column header as two tables, trimming both to the columns
 * the caller asked for. The caller sets UseCases, UsePallets, UnitsName and ColumnSelector on the
 * instance before it prints, and OnBeforePrint reads them to delete cells from every row of the
 * value table and the header table. Each value cell and its title cell get the same condition, so
 * the header stays aligned with the data. The UPC, item name and status cells have no condition
 * and are never removed.
 */
using System.ComponentModel;

namespace OMS.Reports.ScanLog;

using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.ScanLog;

public partial class ScanLogItemsSubReport : XtraReport
{
    public ScanLogItemsSubReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Gate the per-case and per-pallet columns: when false, those columns are removed even if
    /// ColumnSelector asks for them.
    /// </summary>
    public bool UseCases { get; set; }
    public bool UsePallets { get; set; }

    public string UnitsName { get; set; }

    /// <summary>
    /// Must be assigned before printing, because OnBeforePrint reads its flags without a null
    /// check; each false flag removes one column from both tables.
    /// </summary>
    public ScanLogColumnSelectorDataSourceRow ColumnSelector { get; set; }
    
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        
        // BeginInit and EndInit bracket the deletions so the table layout is updated once, after
        // all cells are gone, rather than after each removal.
        xrMainTable.BeginInit();
        // Rows is walked as plain objects, and any entry that is not an XRTableRow is skipped.
        foreach (object tableRow in xrMainTable.Rows)
        {
            DevExpress.XtraReports.UI.XRTableRow xrTableRow = tableRow as DevExpress.XtraReports.UI.XRTableRow;
            
            if (xrTableRow != null)
            {
                if (!ColumnSelector.ShowDate)
                    xrTableRow.DeleteCell(xrTableCellDate);
                if (!ColumnSelector.ShowManufacturePartNumber)
                    xrTableRow.DeleteCell(xrTableCellMPNumber);
                if (!ColumnSelector.ShowDescription)
                    xrTableRow.DeleteCell(xrTableCellItemDescription);
                if (!ColumnSelector.ShowExceptionLog)
                    xrTableRow.DeleteCell(xrTableCellExceptionLog);
                if (!ColumnSelector.ShowSecondaryLog)
                    xrTableRow.DeleteCell(xrTableCellSecondaryLog);
                if (!ColumnSelector.ShowSize)
                    xrTableRow.DeleteCell(xrTableCellSize);
                if (!ColumnSelector.ShowWeight)
                    xrTableRow.DeleteCell(xrTableCellWeight);
                if (!ColumnSelector.ShowTotalQty)
                    xrTableRow.DeleteCell(xrTableCellTotalQty);
                if (!ColumnSelector.ShowTotalUnits)
                    xrTableRow.DeleteCell(xrTableCellTotalUnits);
                if (!ColumnSelector.ShowUnits)
                    xrTableRow.DeleteCell(xrTableCellUnits);
                // Case columns need both the report-level switch and the selector flag. With
                // UseCases false, QtyPerCase is deleted even when ShowUnitsPerCase is true, and
                // with UseCases true and ShowUnitsPerCase false it is deleted too, so it stays
                // only when both are true.
                if (!UseCases || !ColumnSelector.ShowUnitsPerCase)
                    xrTableRow.DeleteCell(xrTableCellQtyPerCase);
                if (!UseCases || !ColumnSelector.ShowNumOfCases)
                    xrTableRow.DeleteCell(xrTableCellNumOfCases);
                // Cases per pallet depends on UsePallets, not on UseCases.
                if (!UsePallets || !ColumnSelector.ShowCasesPerPallet)
                    xrTableRow.DeleteCell(xrTableCellCasesPerPallet);
                if (!ColumnSelector.ShowLocation)
                    xrTableRow.DeleteCell(xrTableCellLocation);
                if (!ColumnSelector.ShowPallet)
                    xrTableRow.DeleteCell(xrTableCellPallet);
                if (!ColumnSelector.ShowPalletTo)
                    xrTableRow.DeleteCell(xrPalletTo);
                if (!ColumnSelector.ShowExpirationDate)
                    xrTableRow.DeleteCell(xrTableCellExpDate);
                if (!ColumnSelector.ShowUser)
                    xrTableRow.DeleteCell(xrTableCellUser);
                if (!ColumnSelector.ShowAction)
                    xrTableRow.DeleteCell(xrTableCellAction);
            }
        }

        xrMainTable.EndInit();

        xrHeaderTable.BeginInit();

        // The units title takes UnitsName before the header cells are trimmed; if ShowUnits is
        // false this cell is deleted below and the text is never printed.
        xrTableCellUnitsTitle.Text = UnitsName;

        foreach (object tableRow in xrHeaderTable.Rows)
        {
            DevExpress.XtraReports.UI.XRTableRow xrTableRow = tableRow as DevExpress.XtraReports.UI.XRTableRow;
            if (xrTableRow != null)
            {
                // These conditions mirror the value-table block one for one. A column added or
                // removed there needs its matching title cell handled here, or the headers shift
                // against the data.
                if (!ColumnSelector.ShowDate)
                    xrTableRow.DeleteCell(xrTableCellDateTitle);
                if (!ColumnSelector.ShowManufacturePartNumber)
                    xrTableRow.DeleteCell(xrTableCellMPNumberTitle);
                if (!ColumnSelector.ShowDescription)
                    xrTableRow.DeleteCell(xrTableCellItemDescriptionTitle);
                if (!ColumnSelector.ShowExceptionLog)
                    xrTableRow.DeleteCell(xrTableCellExceptionLogTitle);
                if (!ColumnSelector.ShowSecondaryLog)
                    xrTableRow.DeleteCell(xrTableCellSecondaryLogTitle);
                if (!ColumnSelector.ShowSize)
                    xrTableRow.DeleteCell(xrTableCellSizeTitle);
                if (!ColumnSelector.ShowWeight)
                    xrTableRow.DeleteCell(xrTableCellWeightTitle);
                if (!ColumnSelector.ShowTotalQty)
                    xrTableRow.DeleteCell(xrTableCellTotalQtyTitle);
                if (!ColumnSelector.ShowTotalUnits)
                    xrTableRow.DeleteCell(xrTableCellTotalUnitsTitle);
                if (!ColumnSelector.ShowUnits)
                    xrTableRow.DeleteCell(xrTableCellUnitsTitle);
                if (!UseCases || !ColumnSelector.ShowUnitsPerCase)
                    xrTableRow.DeleteCell(xrTableCellQtyPerCaseTitle);
                if (!UseCases || !ColumnSelector.ShowNumOfCases)
                    xrTableRow.DeleteCell(xrTableCellNumOfCasesTitle);
                if (!UsePallets || !ColumnSelector.ShowCasesPerPallet)
                    xrTableRow.DeleteCell(xrTableCellCasesPerPalletTitle);
                if (!ColumnSelector.ShowLocation)
                    xrTableRow.DeleteCell(xrTableCellLocationTitle);
                if (!ColumnSelector.ShowPallet)
                    xrTableRow.DeleteCell(xrTableCellPalletTitle);
                if (!ColumnSelector.ShowPalletTo)
                    xrTableRow.DeleteCell(xrTableCellPalletToTitle);
                if (!ColumnSelector.ShowExpirationDate)
                    xrTableRow.DeleteCell(xrTableCellExpDateTitle);
                if (!ColumnSelector.ShowUser)
                    xrTableRow.DeleteCell(xrTableCellUserTitle);
                if (!ColumnSelector.ShowAction)
                    xrTableRow.DeleteCell(xrTableCellActionTitle);
            }
        }
        xrHeaderTable.EndInit();
    }
}

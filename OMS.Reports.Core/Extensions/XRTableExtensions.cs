using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Helpers;

namespace OMS.Reports.Core.Extensions
{
    public static class XRTableExtensions
    {
        /// <summary>Adds columnsCount value cells of the given width to every row of the table.</summary>
        public static bool CreateValuesTableCells(this XRTable table, int columnsCount, int columnWidth)
        {
            return ReportTableCellHelper.CreateValuesTableCells(table, columnsCount, columnWidth);
        }

        /// <summary>Sets the table's width to the width of its widest row (the sum of its cells).</summary>
        public static void AdjustSize(this XRTable table)
        {
            float width = 0;
            foreach (var row in table.Rows)
            {
                float rowWidth = 0;
                foreach (var cell in row.Cells)
                {
                    rowWidth += cell.WidthF;
                }
                width = System.Math.Max(width, rowWidth);
            }
            table.WidthF = width;
        }
    }
}

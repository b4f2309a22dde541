/*
 * Builds styled XRTableCell objects for report tables. Header cells have a filled background, bold
 * white text and a right border. Value cells have black regular text, padding and a bottom border.
 * CreateValuesTableCells appends new value cells to the end of each row of an existing table, so
 * every row grows by the same number of columns.
 */
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Drawing;
using Color = System.Drawing.Color;

namespace OMS.Reports.Core.Helpers
{
    public class ReportTableCellHelper
    {
        /// <summary>
        /// Appends columnsCount value cells, each columnWidth wide, to every XRTableRow in the
        /// table. Rows are counted from 0 among XRTableRow items only, and the row whose index
        /// equals currentRow gets a right border added to its new cells. For example, currentRow 1
        /// on a three-row table marks the second row, while -1 or any index past the end marks
        /// none. The method always returns true.
        /// </summary>
        public static bool CreateValuesTableCells(XRTable table, int columnsCount, int columnWidth, int currentRow)
        {
            int rowCounter = 0;
            foreach (var row in table.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    for (int i = 0; i < columnsCount; i++)
                    {
                        var valueCell = CreateValueTableCell();
                        if (rowCounter == currentRow)
                        { 
                            // The OR keeps the default bottom border and adds the right one.
                            valueCell.Borders = valueCell.Borders | BorderSide.Right;
                        }
                        valueCell.Width = columnWidth;
                        tableRow.Cells.Add(valueCell);
                    }
                    rowCounter++;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds columnsCount value cells to every row of the table, none of them with the extra
        /// right border.
        /// </summary>
        public static bool CreateValuesTableCells(XRTable table, int columnsCount, int columnWidth)
        {
            return CreateValuesTableCells(table, columnsCount, columnWidth, -1);
        }

        public static XRTableCell CreateHeaderTableCell(string? text = null)
        {
            var headerCell = new XRTableCell
            {
                Text = text,
                BackColor = Color.FromArgb(255, 0, 79, 133),
                TextAlignment = TextAlignment.MiddleCenter,
                ForeColor = Color.White,
                Font = new DXFont("Segoe UI", 9, DXFontStyle.Bold, DXGraphicsUnit.Point),
                Borders = BorderSide.Right,
                BorderColor = Color.FromArgb(255, 225, 225, 225)
            };
            return headerCell;
        }

        /// <summary>
        /// PaddingInfo is left, right, top, bottom here, giving 2 on the sides and 8 above and
        /// below the text.
        /// </summary>
        public static XRTableCell CreateValueTableCell(string? text = null)
        {
            var valueCell = new XRTableCell
            {
                Text = text,
                TextAlignment = TextAlignment.TopCenter,
                
                ForeColor = Color.Black,
                Font = new DXFont("Segoe UI", 9, DXFontStyle.Regular, DXGraphicsUnit.Point),
                Borders = BorderSide.Bottom,
                Padding = new PaddingInfo(2, 2, 8, 8),
                BorderColor= Color.FromArgb(255, 204, 204, 203)
            };
            return valueCell;
        }
    }
}

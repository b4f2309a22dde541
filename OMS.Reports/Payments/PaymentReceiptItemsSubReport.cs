/*
 * Prints the line items of a payment receipt as a DevExpress sub-report, with a header table of
 * column titles above a table of values. InitializeComponent loads the layout from an embedded
 * report definition and binds each band, table, row and cell to a field by name. OnBeforePrint
 * then adds the amount formatting and drops columns according to HideNumberColumn, IsVendor and
 * VendorFormBuilderFields. For vendors it also replaces the header captions, and finally it
 * applies SetHebrew. Both tables lose the same matching cells, so titles stay above their values;
 * callers must set the three properties before printing starts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.Payments;
using OMS.Shared.Common;

namespace OMS.Reports.Payments
{
    public class PaymentReceiptItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow xrTableRowValue;
        private XRTableCell xrTableCellRowNumber;
        private XRTableCell xrTableCellDate;
        private XRTableCell xrTableCellNumber;
        private XRTableCell xrTableCellDocumentNumber;
        private XRTableCell xrTableCellReference;
        private XRTableCell xrTableCellAmount;
        private XRTable xrHeaderTable;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCellRowNumberTitle;
        private XRTableCell xrTableCellDateTitle;
        private XRTableCell xrTableCellNumberTitle;
        private XRTableCell xrTableCellDocumentNumberTitle;
        private XRTableCell xrTableCellReferenceTitle;
        private XRTableCell xrTableCellAmountTitle;
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// Only hide number column, skip hiding parameter.
        /// </summary>
        public bool HideNumberColumn { get; set; } = false;

        /// <summary>
        /// When false, the reference column is removed from both tables and the vendor header
        /// captions are not applied.
        /// </summary>
        public bool IsVendor { get; set; } = false;

        /// <summary>
        /// When null, every `== false` visibility check fails, so those columns stay, but the
        /// reference column is still removed because its check falls back to false.
        /// </summary>
        public BillPaymentFormBuilderDataSourceRow VendorFormBuilderFields { get; set; }

        public PaymentReceiptItemsSubReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Null amounts print as empty text, and other amounts are formatted with the shared
            // currency format string; the binding is added on each call to OnBeforePrint.
            xrTableCellAmount.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new ExpressionBinding("BeforePrint", "Text", $"Iif(IsNull([Amount]), '', FormatString('" + RoundConstants.TotalWithCurrencySymbolStringFormat + "', [Amount]))")
        });

            // Unsubscribing before subscribing keeps one handler per cell even if OnBeforePrint
            // runs more than once.
            xrTableCellRowNumber.BeforePrint -= xrTableCellRowNumber_BeforePrint;
            xrTableCellRowNumber.BeforePrint += xrTableCellRowNumber_BeforePrint;
            xrTableCellRowNumberTitle.BeforePrint -= xrTableCellRowNumber_BeforePrint;
            xrTableCellRowNumberTitle.BeforePrint += xrTableCellRowNumber_BeforePrint;
            xrMainTable.BeginInit();
            // Each check compares a nullable setting with false, so an unset setting keeps its
            // column and only an explicit false removes it.
            foreach (var row in xrMainTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (VendorFormBuilderFields?.ShowLineNumberColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellRowNumber);
                    }

                    if (VendorFormBuilderFields?.ShowBillDateColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellDate);
                    }

                    if (VendorFormBuilderFields?.ShowDocumentColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellDocumentNumber);
                    }

                    // The reference column survives only when both IsVendor and
                    // ShowReferenceColumn are true; for example, IsVendor true with null fields
                    // gives `!(null ?? false)`, which is true, so the cell is deleted.
                    if (!IsVendor || !(VendorFormBuilderFields?.ShowReferenceColumn ?? false))
                    {
                        tableRow.DeleteCell(xrTableCellReference);
                    }

                    if (VendorFormBuilderFields?.ShowAmountApplied == false)
                    {
                        tableRow.DeleteCell(xrTableCellAmount);
                    }

                    if (HideNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellNumber);
                    }
                }
            }

            xrMainTable.EndInit();

            // Captions are assigned after the deletions through the kept field references, so a
            // title cell removed above still receives text but is no longer in the table.
            if (IsVendor && VendorFormBuilderFields != null)
            {
                xrTableCellDateTitle.Text = VendorFormBuilderFields.BillDateName;
                xrTableCellDocumentNumberTitle.Text = VendorFormBuilderFields.DocumentName;
                xrTableCellReferenceTitle.Text = VendorFormBuilderFields.ReferenceName;
                xrTableCellAmountTitle.Text = VendorFormBuilderFields.AmountAppliedName;
            }

            // Repeats the value-table deletions on the title cells in the same order, so header
            // and value columns line up.
            xrHeaderTable.BeginInit();
            foreach (var row in xrHeaderTable.Rows)
            {
                if (row is XRTableRow tableRow)
                {
                    if (VendorFormBuilderFields?.ShowLineNumberColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellRowNumberTitle);
                    }

                    if (VendorFormBuilderFields?.ShowBillDateColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellDateTitle);
                    }

                    if (VendorFormBuilderFields?.ShowDocumentColumn == false)
                    {
                        tableRow.DeleteCell(xrTableCellDocumentNumberTitle);
                    }

                    if (!IsVendor || !(VendorFormBuilderFields?.ShowReferenceColumn ?? false))
                    {
                        tableRow.DeleteCell(xrTableCellReferenceTitle);
                    }

                    if (VendorFormBuilderFields?.ShowAmountApplied == false)
                    {
                        tableRow.DeleteCell(xrTableCellAmountTitle);
                    }

                    if (HideNumberColumn)
                    {
                        tableRow.DeleteCell(xrTableCellNumberTitle);
                    }
                }
            }

            xrHeaderTable.EndInit();

            // Runs last, after both tables have their final set of cells.
            this.SetHebrew();
        }

        /// <summary>
        /// Gives the row-number cell and its title the same fixed width of 34 each time either
        /// prints, so the two columns match regardless of the widths the layout assigned.
        /// </summary>
        private void xrTableCellRowNumber_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is XRTableCell xrTableCell)
            {
                xrTableCell.Width = 34;
            }
        }

        /// <summary>
        /// Gives the first title cell only a right border and the last one none; it reads Cells[0],
        /// so it expects the row to have at least one cell.
        /// </summary>
        private void trTitles_BeforePrint(object sender, CancelEventArgs e)
        {
            if (sender is not XRTableRow titles)
            {
                return;
            }

            var count = titles.Cells.Count;
            var firstCell = titles.Cells[0];
            var lastCell = titles.Cells[count - 1];

            firstCell.Borders = BorderSide.Right;
            lastCell.Borders = BorderSide.None;
        }

        /// <summary>
        /// Each control name must match a control in the embedded definition, because the fields
        /// used by OnBeforePrint are filled only through these lookups; the data source is then
        /// typed to the item row class.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Payments.PaymentReceiptItemsSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            xrTableRowValue = initializer.GetControl<XRTableRow>("xrTableRowValue");
            xrTableCellRowNumber = initializer.GetControl<XRTableCell>("xrTableCellRowNumber");
            xrTableCellDate = initializer.GetControl<XRTableCell>("xrTableCellDate");
            xrTableCellNumber = initializer.GetControl<XRTableCell>("xrTableCellNumber");
            xrTableCellDocumentNumber = initializer.GetControl<XRTableCell>("xrTableCellDocumentNumber");
            xrTableCellReference = initializer.GetControl<XRTableCell>("xrTableCellReference");
            xrTableCellAmount = initializer.GetControl<XRTableCell>("xrTableCellAmount");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            xrTableRow2 = initializer.GetControl<XRTableRow>("xrTableRow2");
            xrTableCellRowNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellRowNumberTitle");
            xrTableCellDateTitle = initializer.GetControl<XRTableCell>("xrTableCellDateTitle");
            xrTableCellNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellNumberTitle");
            xrTableCellDocumentNumberTitle = initializer.GetControl<XRTableCell>("xrTableCellDocumentNumberTitle");
            xrTableCellReferenceTitle = initializer.GetControl<XRTableCell>("xrTableCellReferenceTitle");
            xrTableCellAmountTitle = initializer.GetControl<XRTableCell>("xrTableCellAmountTitle");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(PaymentReceiptDataSourceItemRow);
        }
    }
}

/*
 * Backs a detail panel listing the rows behind one dashboard figure: sync exceptions, balance
 * mismatches or QuickBooks records needing resync. InitData receives one list, copies it into the
 * matching observable collection and sets IsOrderNumber and IsDisplayName. Those flags pick the
 * exception layout and whether the export button shows. Row commands hand a clicked exception or
 * mismatch to the transaction navigation helper to open that transaction. Export builds the
 * exception rows into an in-memory xlsx with the DevExpress XL export API, saves it where the user
 * picks and then asks the dialog helper to open the folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Export;
using DevExpress.Export.Xl;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.QuickBooks;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace OMS.ViewModels.Dashboard.Quickbooks
{
    public class QuickbooksDetailedPanelViewModel : DetailedPanelViewModel
    {
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        public QuickbooksDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper, DialogHelper dialogHelper) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
        }

        #region Data Properties
        /// <summary>
        /// Set when any exception has a Number, and also used as the fallback layout. When both
        /// flags are true, the export uses the order-number columns because IsOrderNumber is
        /// checked first.
        /// </summary>
        public bool IsOrderNumber { get; set; }
        public bool IsDisplayName { get; set; }

        /// <summary>
        /// After InitData this is false only when param is a QbRecordModel list and no held
        /// exception has a Number or DisplayName.
        /// </summary>
        public bool ShouldShowExportButton => IsOrderNumber || IsDisplayName;
        public ObservableRangeCollection<SyncLogExceptionDto> ExceptionItems { get; set; }
        public ObservableRangeCollection<SyncerBalanceDto> BalanceMismatchItems { get; set; }
        public ObservableRangeCollection<QbRecordModel> QBNeedResyncItems { get; set; }
        #endregion Data Properties

        protected override Task InitData(object param)
        {

            // Each pattern match fills only the collection for that element type. The other
            // collections and both flags keep whatever they held, and ClearDataInternal is what
            // sets them back to null and false.
            if (param is IList<SyncLogExceptionDto> list)
            {
                ExceptionItems = new ObservableRangeCollection<SyncLogExceptionDto>();
                ExceptionItems.AddRange(list);
            }

            if (param is IList<SyncerBalanceDto> balanceList)
            {
                BalanceMismatchItems = new ObservableRangeCollection<SyncerBalanceDto>();
                BalanceMismatchItems.AddRange(balanceList);
            }

            if (param is IList<QbRecordModel> recordList)
            {
                QBNeedResyncItems = new ObservableRangeCollection<QbRecordModel>();
                QBNeedResyncItems.AddRange(recordList);
            }

            // These checks read ExceptionItems rather than param, so they also see exceptions kept
            // from an earlier call if the data was not cleared in between.
            if (ExceptionItems != null)
            {
                if (ExceptionItems.Any(x => x.Number != null))
                {
                    IsOrderNumber = true;
                }
            }

            if (ExceptionItems != null)
            {
                if (ExceptionItems.Any(x => x.DisplayName != null))
                {
                    IsDisplayName = true;
                }
            }

            // Example: a SyncerBalanceDto list leaves ExceptionItems null, so both checks above
            // are skipped and IsOrderNumber becomes true here. Exceptions with neither Number nor
            // DisplayName get the same fallback.
            if (!IsOrderNumber && !IsDisplayName && !(param is IList<QbRecordModel>))
            {
                IsOrderNumber = true;
            }

            // The collections were replaced with new instances rather than refilled, so bindings
            // need this notification to pick them up.
            RaisePropertiesChanged();
            return Task.CompletedTask;
        }

        protected override void ClearDataInternal()
        {
            IsOrderNumber = false;
            IsDisplayName = false;
            ExceptionItems = null;
            QBNeedResyncItems = null;
            ExceptionItems = null;
            BalanceMismatchItems = null;
        }

        /// <summary>
        /// The command is typed to SyncLogExceptionDto, so it resolves to this overload; the
        /// mismatch command below binds the SyncerBalanceDto one.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, (SyncLogExceptionDto param) => OpenOrder(param));
        private void OpenOrder(SyncLogExceptionDto param)
        {
            // An exception without an EntityType has no transaction to open, so nothing happens.
            if (param.EntityType == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(param.EntityType.Value, param.OrderId);
        }

        public DelegateCommand OpenMismatchOrderCommand => GetCommand(() => OpenMismatchOrderCommand, (SyncerBalanceDto param) => OpenOrder(param));
        private void OpenOrder(SyncerBalanceDto param)
        {
            // Type is passed directly, with no null check like the exception overload has.
            _transactionNavigationHelper.OpenTransaction(param.Type, param.OMSId);
        }

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        private async Task ExportExcel()
        {
            // Only exceptions are exported; balance and resync lists produce no file.
            if (ExceptionItems == null || ExceptionItems.Count == 0)
            {
                return;
            }

            var timeNow = DateTime.Now;
            // The "HH" pattern gives a 24-hour clock, so 09:05 and 21:05 give different
            // file names. For example, 2024-03-01 21:05:07 becomes
            // Quickbooks_Exceptions_Report_2024-03-01-21_05_07.xlsx.
            string reportName = $"Quickbooks_Exceptions_Report_{timeNow:yyyy-MM-dd-HH_mm_ss}.xlsx";

            var sfd = new SaveFileDialog
            {
                FileName = reportName,
                Filter = @"XLSX|*.xlsx"
            };

            // Cancelling the dialog writes nothing and opens no folder.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // ToList takes a snapshot, so the workbook is built from the rows present at this
                // moment.
                var report = BuildExceptionsExcelReport(ExceptionItems.ToList());
                // File.Create overwrites an existing file of that name, and the dialog's overwrite
                // prompt is the only warning.
                await using (var fs = System.IO.File.Create(sfd.FileName))
                {
                    report.Seek(0, SeekOrigin.Begin);
                    await report.CopyToAsync(fs);
                }

                _dialogHelper.OpenFolder(sfd.FileName, true);
            }
        }

        /// <summary>
        /// Returns the xlsx in a MemoryStream positioned at its start, which ExportExcel then
        /// copies to disk.
        /// </summary>
        private Stream BuildExceptionsExcelReport(List<SyncLogExceptionDto> items)
        {
            var stream = new MemoryStream();
            using (var workbook = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(stream))
            {
                // The current culture governs how values such as CreateDate are formatted in the
                // workbook.
                workbook.Options.Culture = CultureInfo.CurrentCulture;
                using (var sheet = workbook.CreateSheet())
                {
                    sheet.Name = "Exceptions";
                    List<string> headers;
                    List<int> widths;

                    // The headers and widths lists are parallel: entry i of widths sizes the
                    // column under header i, so both must change together. Example: the order
                    // layout gives Number 150 px, QbId 150, Date 150 and Issues 400.
                    if (IsOrderNumber)
                    {
                        headers = new List<string>() { "Number", "QbId", "Date", "Issues" };
                        widths = new List<int>() { 150, 150, 150, 400 };
                    }
                    else
                    {
                        headers = new List<string>() { "Name", "Date", "Exception" };
                        widths = new List<int>() { 200, 150, 400 };
                    }

                    // The exporter writes sequentially, so all columns are declared before the
                    // first row is created.
                    foreach (var width in widths)
                    {
                        using var column = sheet.CreateColumn();
                        column.WidthInPixels = width;
                    }
                    
                    using (var headerRow = sheet.CreateRow())
                    {
                        // Bold is applied to the whole header row rather than to each cell.
                        var fontBold = new XlFont { Bold = true };
                        headerRow.ApplyFormatting(fontBold);

                        foreach (var header in headers)
                        {
                            using var cell = headerRow.CreateCell();
                            cell.Value = header;
                        }
                    }
                    foreach (var dailySalesModel in items)
                    {
                        using (var dataRow = sheet.CreateRow())
                        {
                            if (IsOrderNumber)
                            {
                                // Cell order must match the headers: CreateDate goes under Date,
                                // and the Exception text goes under Issues in this layout.
                                dataRow.BulkCells(new object[]
                                {
                                    dailySalesModel.Number, dailySalesModel.QbId, dailySalesModel.CreateDate, dailySalesModel.Exception
                                });
                            }
                            else
                            {
                                dataRow.BulkCells(new object[]
                                {
                                    dailySalesModel.DisplayName, dailySalesModel.CreateDate, dailySalesModel.Exception
                                });
                            }
                        }
                    }
                }
            }

            // Disposing the sheet and workbook finishes writing the file into the stream, so it is
            // rewound only after both using blocks end.
            stream.Position = 0;
            return stream;
        }
    }
}

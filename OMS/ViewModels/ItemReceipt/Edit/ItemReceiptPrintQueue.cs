using System.Collections.Generic;
using OMS.Domain.Models.ItemReceipt;
using OMS.ViewModels.Core.Report;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The receipt's label reports and the print queue they go through.

    /// <summary>
    /// What a queued report is made into.
    /// </summary>
    public enum ReportOutputType
    {
        Printer = 0,
        Preview = 1
    }

    /// <summary>
    /// A report the receipt can print: its key and name.
    /// </summary>
    public class ItemReceiptReportViewModel
    {
        public string Key { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The receipt's report parameters with the reports it can print and how they are output.
    /// </summary>
    public class ItemReceiptReportParamModel : BaseOrderReportParam<ItemReceiptModel, ItemReceiptItemModel>
    {
        public IDictionary<string, ItemReceiptReportViewModel> ReportViewModels { get; set; } = new Dictionary<string, ItemReceiptReportViewModel>();

        public ReportOutputType ReportOutputType { get; set; }
    }

    /// <summary>
    /// A report made ready to print: what it prints (the label request or the lines) and how.
    /// </summary>
    public class ItemReceiptReportFileModel
    {
        public object Content { get; set; }

        public ReportOutputType OutputType { get; set; }
    }

    /// <summary>
    /// A job of the print queue: the report, its prepared content and the receipt it belongs to.
    /// </summary>
    public class ItemReceiptPrintQueueItemModel
    {
        public ItemReceiptReportViewModel Report { get; set; }

        public ItemReceiptReportFileModel File { get; set; }

        public string DocumentNumber { get; set; }
    }

    /// <summary>
    /// How the receipt is being worked on: checked in (a draft), started (in progress) or past
    /// that.
    /// </summary>
    public enum OrderStateType
    {
        Other = 0,
        CheckIn = 1,
        Started = 2
    }

    /// <summary>
    /// An answer of the delete question.
    /// </summary>
    public enum ResponseResultType
    {
        No = 0,
        Yes = 1,
        YesQuickDelete = 2
    }

    /// <summary>
    /// The answer of the delete question.
    /// </summary>
    public class DeleteDialogResponse
    {
        public ResponseResultType Result { get; set; }
    }
}

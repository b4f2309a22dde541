using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.Invoice.Managers
{
    /// <summary>
    /// Представляет класс для работы с отчетами по счетам.
    /// </summary>
    public interface IInvoiceReportsManager
    {
        /// <summary>
        /// Печатает отчет по счету
        /// </summary>
        Task PrintReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl window = null, ReceivePaymentModel receivePaymentModel = null, bool notNeedSetPaymentParts = false);

        /// <summary>
        /// Печатает отчет по счету с сортировкой по CategoryItem.
        /// </summary>
        Task PrintWithSortedItemsReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl window = null, ReceivePaymentModel receivePaymentModel = null, bool notNeedSetPaymentParts = false);

        /// <summary>
        /// Печатать отчет по счету (с выбором печатающего устройства).
        /// </summary>
        Task QuickPrintReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl window = null, ReceivePaymentModel receivePaymentModel = null, bool notNeedSetPaymentParts = false);

        /// <summary>
        /// Печатает отчет по счету на иностранной валюте.
        /// </summary>
        Task PrintCurrencyReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses, BaseChildControl window = null, ReceivePaymentModel receivePaymentModel = null, bool notNeedSetPaymentParts = false);

        /// <summary>
        /// Печатает упаковочный лист
        /// </summary>
        Task PrintPackingSlipReport(IAskAndQuickSaveViewModel<InvoiceModel> model);

        /// <summary>
        /// Сохраняет отчет по счету в PDF.
        /// </summary>
        Task SaveReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Сохраняет отчет по счету с сортировкой по CategoryItem.
        /// </summary>
        Task SaveReportWithSortedItems(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Сохраняет отчет по счету в PDF.
        /// </summary>
        Task QuickSaveReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Сохраняет отчет по счету в иностранной валюте в PDF.
        /// </summary>
        Task SaveCurrencyReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Email отчет по счету
        /// </summary>
        Task EmailReport(InvoiceModel model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Email отчет по счету
        /// </summary>
        Task EmailReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// Email отчет по счету в иностранной валюте.
        /// </summary>
        Task EmailCurrencyReport(IAskAndQuickSaveViewModel<InvoiceModel> model, IList<InvoiceItemModel> orderItems, IList<InvoiceItemModel> expenses);

        /// <summary>
        /// One report line per payment part of the payment.
        /// </summary>
        IList<OMS.Models.Shared.Payment.CommonPaymentPartDto> GetPaymentParts(ReceivePaymentModel payment);
    }
}

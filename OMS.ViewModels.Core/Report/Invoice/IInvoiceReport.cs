/*
 * Saves a report for the given invoice ids and returns a list of strings.
 */
namespace OMS.ViewModels.Core.Report.Invoice;

public interface IInvoiceReport
{
    Task<IList<string>> SaveReport(IList<long> invoiceIds, bool printCurrency = false, bool sortItems = false);
}

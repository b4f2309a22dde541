/*
 * Prints the bulk payment report, but only after the payment panel's payment passes validation.
 */
using OMS.View.Core.UserControls.Base;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    partial class InvoiceBulkPaymentsViewModel
    {
        #region panel navigation
        public async Task Print(BaseChildControl window, bool quickPrint = false)
        {
            // Validate is called with true, and a failed check skips printing without any further
            // action.
            if (await PaymentPanel.PaymentViewModel.Validate(true))
                await PrintReportInternal(window, quickPrint);
        }
        #endregion
    }
}

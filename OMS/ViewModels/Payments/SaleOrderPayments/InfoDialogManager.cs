using System.Windows;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    /// <summary>
    /// Asks the user a yes/no question about a payment.
    /// </summary>
    public class InfoDialogManager
    {
        private readonly MessageDialog _messageDialog;

        public InfoDialogManager(MessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// The answer, and whether it was Yes.
        /// </summary>
        public (MessageBoxResult Result, bool Confirmed) ShowQuestionDialog(string message)
        {
            var result = _messageDialog.Show(message, MessageBoxButton.YesNo);

            return (result, result == MessageBoxResult.Yes);
        }
    }
}

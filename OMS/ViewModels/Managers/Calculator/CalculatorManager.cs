/*
 * Opens the amount calculator dialog for a plus key press or a calculator button, and returns the
 * decimal the dialog yields or the original amount. The starting amount and the display mode reach
 * the dialog through the shared ViewParams.
 */
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using System.Windows.Input;
using System.Threading.Tasks;

namespace OMS.ViewModels.Managers.Calculator
{
    using Dictionary = OMS.Resources.Dictionary;
    public class CalculatorManager : ICalculatorManager
    {
        private readonly ViewParams _viewParams;

        public CalculatorManager(ViewParams viewParams)
        {
            _viewParams = viewParams;
        }

        public async Task<decimal?> OpenAmountCalculatorDialog(KeyEventArgs args, decimal? amount, bool showAsQty = false)
        {
            // A calculator button hands no key and opens the calculator as the + key does.
            if (args != null && args.Key != Key.OemPlus && args.Key != Key.Add)
            {
                // Any key other than the plus keys leaves the amount unchanged and opens no
                // dialog.
                return amount;
            }

            // Both entries have to be written before ShowDialog, because the dialog reads them
            // from the same ViewParams instance under these keys.
            _viewParams["Total"] = amount;
            _viewParams["ShowAsQty"] = showAsQty;

            var result = await new DialogControl<object>(typeof(AmountCalculatorDialog)).ShowDialog<object>(null, Dictionary.t_Calculator, null);

            // Any result that is not a decimal, null included, keeps the original amount.
            if (result is decimal)
            {
                var totalAmount = (decimal)result;

                return totalAmount;
            }

            return amount;
        }
    }
}

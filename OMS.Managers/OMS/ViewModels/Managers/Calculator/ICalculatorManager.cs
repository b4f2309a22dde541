/*
 * Contract for opening an amount calculator dialog from a key event, yielding a nullable amount.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.Managers.Calculator
{
	public interface ICalculatorManager
	{
		Task<decimal?> OpenAmountCalculatorDialog(KeyEventArgs args, decimal? amount, bool showAsQty = false);
	}
}

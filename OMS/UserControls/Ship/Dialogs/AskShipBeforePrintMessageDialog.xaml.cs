/*
 * Two-choice dialog: the string passed at initialization becomes the caption of the confirm
 * button, and the two buttons resolve the dialog container with true or false.
 */
using OMS.View.Core.Controls.Dialog;

using System.Threading.Tasks;
using System.Windows;

namespace OMS.UserControls.Ship.Dialogs
{
	/// <summary>
	/// Interaction logic for AskShipBeforePrintMessageDialog.xaml
	/// </summary>
	public partial class AskShipBeforePrintMessageDialog : BaseDialogContent<string>
	{
		public AskShipBeforePrintMessageDialog()
		{
			InitializeComponent();
		}

		public override Task InitializeAsync(string param)
		{
			ShipAndPrintButton.Content = param;
			return base.InitializeAsync(param);
		}

		private void CancelButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Resolves the dialog with false; the confirm handler below resolves it with true.
			DialogContainer.SetResult(false);
		}

		private void ShipAndPrintButton_OnClick(object sender, RoutedEventArgs e)
		{
			DialogContainer.SetResult(true);
		}
	}
}

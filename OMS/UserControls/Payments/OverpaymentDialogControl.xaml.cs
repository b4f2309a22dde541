using System.Windows.Controls;

namespace OMS.UserControls.Payments;

/// <summary>
/// Interaction logic for OverpaymentDialogControl.xaml
/// </summary>
public partial class OverpaymentDialogControl : UserControl
{
	/// <summary>
	/// InitializeComponent builds the XAML tree; named elements are unusable before it.
	/// </summary>
	public OverpaymentDialogControl()
	{
		InitializeComponent();
	}
}

/*
 * Deposit list code-behind; it only initializes the XAML-defined components.
 */
namespace OMS.UserControls.Deposit;

public partial class DepositListControl
{
    public DepositListControl()
    {
        InitializeComponent();
    }
}

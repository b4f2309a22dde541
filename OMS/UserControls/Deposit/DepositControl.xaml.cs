/*
 * Deposit view code-behind that only builds its XAML-defined content.
 */
namespace OMS.UserControls.Deposit;

public partial class DepositControl
{
    public DepositControl()
    {
        InitializeComponent();
    }
}

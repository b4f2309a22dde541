namespace OMS.UserControls.CashRegister;

using OMS.View.Core.UserControls.Base;

/// <summary>
/// Interaction logic for PayOutsControl.xaml
/// </summary>
public partial class PayOutsControl : BaseChildControl
{
    /// <summary>
    /// Code-behind only loads the XAML; payout logic is not held here.
    /// </summary>
    public PayOutsControl()
    {
        InitializeComponent();
    }
}

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.CashRegister;

/// <summary>
/// Interaction logic for CashRegisterBalanceControl.xaml
/// </summary>
public partial class CashRegisterBalanceControl : BaseChildControl
{
    /// <summary>
    /// Code-behind only loads the XAML; balance logic is not held here.
    /// </summary>
    public CashRegisterBalanceControl()
    {
        InitializeComponent();
    }
}

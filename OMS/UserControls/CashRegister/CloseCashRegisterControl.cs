using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.CashRegister;

/// <summary>
/// Interaction logic for CloseCashRegisterControl.xaml
/// </summary>
public partial class CloseCashRegisterControl : BaseChildControl
{
    /// <summary>
    /// Code-behind only loads the XAML; closing logic is not held here.
    /// </summary>
    public CloseCashRegisterControl()
    {
        InitializeComponent();
    }
}

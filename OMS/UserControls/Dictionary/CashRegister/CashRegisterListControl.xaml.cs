using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CashRegister;

/// <summary>
/// Interaction logic for CashRegisterListControl.xaml
/// </summary>
public partial class CashRegisterListControl : BaseChildControl
{
    public CashRegisterListControl()
    {
        InitializeComponent();
    }
}

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.CashRegister;

/// <summary>
/// Interaction logic for CashRegisterEditWindow.xaml
/// </summary>
public partial class CashRegisterEditWindow : BaseChildControl
{
    public CashRegisterEditWindow()
    {
        InitializeComponent();
    }
}

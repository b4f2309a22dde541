using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Currency;

/// <summary>
/// Interaction logic for CurrencyEditWindow.xaml
/// </summary>
public partial class CurrencyEditWindow : BaseChildControl
{
    public CurrencyEditWindow()
    {
        InitializeComponent();
    }
}

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Currency;

/// <summary>
/// Interaction logic for CurrencyListControl.xaml
/// </summary>
public partial class CurrencyListControl : BaseChildControl
{
    public CurrencyListControl()
    {
        InitializeComponent();
    }
}

using System.Windows.Controls;

namespace OMS.UserControls.Orders;

/// <summary>
/// Interaction logic for MultiCurrencyControl.xaml
/// </summary>
public partial class MultiCurrencyControl : UserControl
{
    /// <summary>
    /// InitializeComponent loads the XAML; named elements exist only after this call.
    /// </summary>
    public MultiCurrencyControl()
    {
        InitializeComponent();
    }
}

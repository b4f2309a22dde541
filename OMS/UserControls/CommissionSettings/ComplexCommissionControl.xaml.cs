using System.Windows.Controls;


namespace OMS.UserControls.CommissionSettings;

/// <summary>
/// Interaction logic for ComplexCommissionControl.xaml
/// </summary>
public partial class ComplexCommissionControl : UserControl
{
    /// <summary>
    /// Code-behind only loads the XAML; this control adds no behaviour of its own.
    /// </summary>
    public ComplexCommissionControl()
    {
        this.InitializeComponent();
    }
}

/*
 * Settings tab control whose constructor only loads its XAML-defined content.
 */
namespace OMS.UserControls.Settings;

public partial class OrderPaymentTermRulesTab : System.Windows.Controls.UserControl
{
    public OrderPaymentTermRulesTab()
    {
        this.InitializeComponent();
    }
}

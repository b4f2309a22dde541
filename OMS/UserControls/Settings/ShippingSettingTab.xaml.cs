/*
 * Code-behind for a UserControl; the constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class ShippingSettingTab : UserControl
{
    public ShippingSettingTab()
    {
        this.InitializeComponent();
    }

}

using System.Windows.Controls;
using static OMS.Core.ViewModels.SessionViewModel;

namespace OMS.UserControls.Settings;

public partial class ShippingSettingTab : UserControl
{
    public ShippingSettingTab()
    {
        this.InitializeComponent();
    }

}

/*
 * Code-behind for a XAML-defined BaseChildControl. It calls the base constructor and then loads
 * the markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.EcommerceShippingSchedule;

/// <summary>
/// Interaction logic for EcommerceShippingScheduleWindow.xaml
/// </summary>
public partial class EcommerceShippingScheduleWindow : BaseChildControl
{
    public EcommerceShippingScheduleWindow() : base()
    {
        InitializeComponent();
    }
}

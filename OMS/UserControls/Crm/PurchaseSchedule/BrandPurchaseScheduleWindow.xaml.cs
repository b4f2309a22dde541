using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Crm.PurchaseSchedule;

/// <summary>
/// Interaction logic for BrandPurchaseScheduleWindow.xaml
/// </summary>
public partial class BrandPurchaseScheduleWindow : BaseChildControl
{
    public BrandPurchaseScheduleWindow()
    {
        InitializeComponent();
    }
}

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls;

/// <summary>
/// Interaction logic for AdminVerification.xaml
/// </summary>
public partial class AdminVerification : BaseChildControl
{
    public AdminVerification()
    {
        InitializeComponent();
    }
}

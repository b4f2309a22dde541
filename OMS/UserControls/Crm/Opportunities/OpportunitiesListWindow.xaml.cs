using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Crm.Opportunities;

/// <summary>
/// Interaction logic for OpportunitiesListWindow.xaml
/// </summary>
public partial class OpportunitiesListWindow : BaseChildControl
{
    public OpportunitiesListWindow()
    {
        InitializeComponent();
    }
}

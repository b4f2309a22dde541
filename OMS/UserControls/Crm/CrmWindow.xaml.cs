using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Crm;

/// <summary>
/// Interaction logic for CrmWindow.xaml
/// </summary>
public partial class CrmWindow : BaseChildControl
{
    public CrmWindow()
    {
        InitializeComponent();
    }
}

using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ChartOfAccount;

/// <summary>
/// Interaction logic for ChartOfAccountListControl.xaml
/// </summary>
public partial class ChartOfAccountListControl : BaseChildControl
{
    public ChartOfAccountListControl()
    {
        InitializeComponent();
    }
}

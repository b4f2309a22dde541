using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ChartOfAccount;

/// <summary>
/// Interaction logic for ChartOfAccountEditWindow.xaml
/// </summary>
public partial class ChartOfAccountEditWindow : BaseChildControl
{
    public ChartOfAccountEditWindow()
    {
        InitializeComponent();
    }
}

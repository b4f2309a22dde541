/*
 * Detailed deposit edit panel whose code only loads its XAML layout.
 */
namespace OMS.UserControls.Deposit.DetailedPanels;

public partial class DepositEditViewDetailedPanel
{
    public DepositEditViewDetailedPanel()
    {
        this.InitializeComponent();
    }
}

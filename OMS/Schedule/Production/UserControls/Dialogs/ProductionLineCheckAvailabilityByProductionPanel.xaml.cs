namespace OMS.Schedule.Production.UserControls.Dialogs;

/// <summary>
/// Interaction logic for ProductionLineCheckAvailabilityByProductionPanel.xaml
/// </summary>
public partial class ProductionLineCheckAvailabilityByProductionPanel
{
    public ProductionLineCheckAvailabilityByProductionPanel()
    {
        InitializeComponent();
    }
}

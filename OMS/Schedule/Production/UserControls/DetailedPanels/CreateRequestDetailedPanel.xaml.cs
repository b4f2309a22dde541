/*
 * Code-behind for a detailed panel; the constructor only calls InitializeComponent, so the panel's
 * content is defined by its markup.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel;

namespace OMS.Schedule.Production.UserControls.DetailedPanels;

/// <summary>
/// Interaction logic for CreateRequestDetailedPanel.xaml
/// </summary>
public partial class CreateRequestDetailedPanel
{
    public CreateRequestDetailedPanel()
    {
        // This must stay the first call, because named elements from the markup are null until it
        // runs.
        InitializeComponent();
    }
}

/*
 * Code-behind that adds no behavior; constructing the panel only runs InitializeComponent, which
 * builds the element tree declared in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Schedule.Production.UserControls.DetailedPanels;

/// <summary>
/// Interaction logic for CompleteProductionDetailedPanel.xaml
/// </summary>
public partial class CompleteProductionDetailedPanel
{
    public CompleteProductionDetailedPanel()
    {
        InitializeComponent();
    }
}

/*
 * Code-behind that only builds the panel from its markup in the constructor; no event handlers or
 * state are defined here.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.View.Core;
using DataControlBase = DevExpress.Xpf.Grid.DataControlBase;

namespace OMS.Schedule.Production.UserControls.DetailedPanels;

/// <summary>
/// Interaction logic for ProductionScheduleDetailedPanel.xaml
/// </summary>
public partial class ProductionScheduleDetailedPanel
{
    public ProductionScheduleDetailedPanel()
    {
        // Any later constructor code that uses markup elements must come after this call.
        InitializeComponent();
    }
}

/*
 * Window code-behind with no logic of its own; the constructor only builds the window from its
 * markup.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Production.UserControls;

/// <summary>
/// Interaction logic for ProductionLineScheduleWindow.xaml
/// </summary>
public partial class ProductionLineScheduleWindow
{
    public ProductionLineScheduleWindow()
    {
        InitializeComponent();
    }
}

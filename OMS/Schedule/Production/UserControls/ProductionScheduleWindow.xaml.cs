using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Production.UserControls;

/// <summary>
/// Interaction logic for ProductionScheduleWindow.xaml
/// </summary>
public partial class ProductionScheduleWindow
{
    /// <summary>
    /// Only calls InitializeComponent. The window's data must come through binding, since no
    /// DataContext is set here.
    /// </summary>
    public ProductionScheduleWindow()
    {
        InitializeComponent();
    }
}

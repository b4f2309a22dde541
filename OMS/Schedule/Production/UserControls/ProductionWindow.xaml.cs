using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Production.UserControls;

/// <summary>
/// Interaction logic for ProductionWindow.xaml
/// </summary>
public partial class ProductionWindow
{
    /// <summary>
    /// Only calls InitializeComponent, which builds the element tree from the XAML.
    /// </summary>
    public ProductionWindow()
    {
        InitializeComponent();
    }
}

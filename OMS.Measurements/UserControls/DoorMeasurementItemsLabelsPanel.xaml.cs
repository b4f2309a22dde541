/*
 * WPF user control whose code-behind only loads its XAML-defined layout when constructed.
 */
using System.Windows.Controls;

namespace OMS.Measurements.UserControls;

public partial class DoorMeasurementItemsLabelsPanel : UserControl
{
    public DoorMeasurementItemsLabelsPanel()
    {
        InitializeComponent();
    }
}

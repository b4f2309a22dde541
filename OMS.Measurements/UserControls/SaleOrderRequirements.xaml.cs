/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace OMS.Measurements.UserControls;

public partial class SaleOrderRequirements : UserControl
{
    public SaleOrderRequirements()
    {
        InitializeComponent();
    }
}

/*
 * Plain user control; all its code does is load the layout from markup.
 */
namespace OMS.UserControls.ContainerLoadTracking.DetailedPanels;

using System.Windows.Controls;

public partial class ContainerLoadTrackingQuickViewDetailedPanel : UserControl
{
    public ContainerLoadTrackingQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}

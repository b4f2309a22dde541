/*
 * Plain user control whose constructor only builds its markup layout.
 */
using System.Windows.Controls;

namespace OMS.UserControls.ContainerLoadTracking;

public partial class ContainerLoadTrackingTopPanelControl : UserControl
{
    public ContainerLoadTrackingTopPanelControl()
    {
        InitializeComponent();
    }
}

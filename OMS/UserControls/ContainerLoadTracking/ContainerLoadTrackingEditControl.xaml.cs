/*
 * Code-behind for a control derived from BaseChildControl; the constructor does nothing beyond
 * InitializeComponent, so its visual content comes from the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ContainerLoadTracking;

namespace OMS.UserControls.ContainerLoadTracking
{
    /// <summary>
    /// Interaction logic for ContainerLoadTrackingEditControl.xaml
    /// </summary>
    public partial class ContainerLoadTrackingEditControl : BaseChildControl
    {
        public ContainerLoadTrackingEditControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF code-behind for a control derived from BaseChildControl, whose constructor only calls
 * InitializeComponent to build the element tree declared in its XAML markup.
 */
using OMS.ViewModels.ContainerLoadTracking;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace OMS.UserControls.ContainerLoadTracking
{
    /// <summary>
    /// Interaction logic for ContainerLoadTrackingItemControl.xaml
    /// </summary>
    public partial class ContainerLoadTrackingItemControl : BaseChildControl
    {
        public ContainerLoadTrackingItemControl()
        {
            InitializeComponent();
        }
    }
}

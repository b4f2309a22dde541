/*
 * Code-behind for a plain WPF UserControl panel; its constructor only calls InitializeComponent,
 * which builds the element tree declared in its XAML.
 */
using OMS.ViewModels.ContainerLoadTracking;
using System.Windows.Controls;

namespace OMS.UserControls.ContainerLoadTracking
{
    /// <summary>
    /// Interaction logic for ContainerLoadOrderItemsDetailedPanel.xaml
    /// </summary>
    public partial class ContainerLoadOrderItemsDetailedPanel : UserControl
    {
        public ContainerLoadOrderItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}

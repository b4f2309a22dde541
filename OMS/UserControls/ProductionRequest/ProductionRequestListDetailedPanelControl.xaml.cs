/*
 * Code-behind for a UserControl whose constructor does nothing beyond InitializeComponent, so all
 * of its content comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.ProductionRequest
{
    /// <summary>
    /// Interaction logic for ProductionRequestListDetailedPanelControl.xaml
    /// </summary>
    public partial class ProductionRequestListDetailedPanelControl : UserControl
    {
        public ProductionRequestListDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}

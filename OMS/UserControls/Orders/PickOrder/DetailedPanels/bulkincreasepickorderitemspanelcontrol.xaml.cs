/*
 * Plain UserControl: the constructor's single InitializeComponent call loads the paired XAML, and
 * the class adds nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.PickOrder.DetailedPanels
{
    /// <summary>
    /// Interaction logic for BulkIncreasePickOrderItemsPanelControl.xaml
    /// </summary>
    public partial class BulkIncreasePickOrderItemsPanelControl : UserControl
    {
        public BulkIncreasePickOrderItemsPanelControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the notes control; it builds its XAML content immediately in the constructor and
 * adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderNotesControl.xaml
    /// </summary>
    public partial class SaleOrderNotesControl : UserControl
    {
        public SaleOrderNotesControl()
        {
            InitializeComponent();
        }
    }
}

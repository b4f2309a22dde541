/*
 * Code-behind for a UserControl whose constructor only runs InitializeComponent, so its whole
 * appearance comes from its XAML.
 */
using OMS.Domain.Models;
using OMS.View.Core;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.Edit
{
    /// <summary>
    /// Interaction logic for PurchaseOrderAdditionalStatusControl.xaml
    /// </summary>
    public partial class PurchaseOrderAdditionalStatusControl : UserControl
    {
        public PurchaseOrderAdditionalStatusControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Builds the control's markup-defined content in its constructor and adds no code of its own;
 * anything further comes from the XAML or the BaseChildControl base.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs
{
    /// <inheritdoc cref="SaleOrderSplitShippingDialogControl"/>
    /// <summary>
    ///     Логика взаимодействия для SaleOrderSplitShippingDialogControl.xaml
    /// </summary>
    public partial class SaleOrderSplitShippingDialogControl : BaseChildControl
    {
        public SaleOrderSplitShippingDialogControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Loads its XAML content in the constructor and overrides nothing, so the dialog handling comes
 * entirely from BaseDialogContent.
 */
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs
{
    /// <summary>
    ///     Логика взаимодействия для SaleOrderSplitDistributeItemsControl.xaml
    /// </summary>
    public partial class SaleOrderSplitDistributeItemsControl : BaseDialogContent<object>
    {
        public SaleOrderSplitDistributeItemsControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Only builds the control's XAML-defined content at construction; any further behaviour comes from
 * the markup or the BaseChildControl base.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs
{
    /// <summary>
    ///     Логика взаимодействия для ResolveRestrictedItemControl.xaml
    /// </summary>
    public partial class ResolveRestrictedItemControl : BaseChildControl
    {
        public ResolveRestrictedItemControl()
        {
            InitializeComponent();
        }

    }
}

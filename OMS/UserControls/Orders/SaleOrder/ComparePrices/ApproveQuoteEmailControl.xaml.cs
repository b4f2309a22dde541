/*
 * Builds the control's XAML-defined content in its constructor and adds nothing else; any further
 * behaviour comes from the markup or the BaseChildControl base.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.SaleOrder.Edit.DialogModels;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.ComparePrices
{
    /// <inheritdoc cref="ApproveQuoteEmailControl"/>
    /// <summary>
    ///     Логика взаимодействия для ApproveQuoteEmailControl.xaml
    /// </summary>
    public partial class ApproveQuoteEmailControl : BaseChildControl
    {
        public ApproveQuoteEmailControl()
        {
            InitializeComponent();
        }
    }
}

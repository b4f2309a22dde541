/*
 * Builds its markup-defined content at construction and adds no code of its own; anything further
 * comes from the XAML or BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.CreditHold
{
    /// <summary>
    /// Логика взаимодействия для SaleOrderProcessingRestrictionsControl.xaml
    /// </summary>
    public partial class SaleOrderProcessingRestrictionsControl : BaseChildControl
    {
        public SaleOrderProcessingRestrictionsControl()
        {
            InitializeComponent();
        }
    }
}

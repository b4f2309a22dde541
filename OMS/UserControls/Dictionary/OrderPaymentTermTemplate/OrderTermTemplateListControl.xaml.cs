/*
 * Code-behind for an order term template list view; the constructor only loads the XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.OrderPaymentTermTemplate
{
    /// <summary>
    /// Interaction logic for OrderTermTemplateListControl.xaml
    /// </summary>
    public partial class OrderTermTemplateListControl : BaseChildControl
    {
        public OrderTermTemplateListControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * A BaseChildControl whose code-behind only loads its XAML layout; any further behavior comes from
 * markup or the base.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.SuggestPurchaseOrder
{
    /// <summary>
    /// Interaction logic for SuggestStockWindow.xaml
    /// </summary>
    public partial class SuggestStockWindow : BaseChildControl
    {
        public SuggestStockWindow()
        {
            InitializeComponent();
        }
    }
}

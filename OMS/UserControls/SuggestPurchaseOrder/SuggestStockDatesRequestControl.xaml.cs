/*
 * Derives from BaseChildControl rather than a plain UserControl, and adds nothing here beyond
 * loading its XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.SuggestPurchaseOrder
{
    /// <summary>
    /// Interaction logic for SuggestStockDatesRequestControl.xaml
    /// </summary>
    public partial class SuggestStockDatesRequestControl : BaseChildControl
    {
        public SuggestStockDatesRequestControl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels
{
    /// <summary>
    /// The add/edit credit card panel of the customer editor, over its CreditCardDetailPanelViewModel.
    /// </summary>
    public partial class CreditCardDetailPanel : UserControl
    {
        public CreditCardDetailPanel()
        {
            InitializeComponent();
        }
    }
}

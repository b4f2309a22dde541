using System.Windows.Controls;

namespace OMS.UserControls.Customer.DetailedPanels
{
    /// <summary>
    /// The temporary past-due override panel of the customer editor, over its
    /// PastDueOverrideDetailPanelViewModel.
    /// </summary>
    public partial class PastDueOverrideDetailPanel : UserControl
    {
        public PastDueOverrideDetailPanel()
        {
            InitializeComponent();
        }
    }
}
